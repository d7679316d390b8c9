/*
 * Builds two tabbed scroll lists of party combinations: one from the units in the current party
 * and one from every owned unit. Each list is filled in three passes. The first pass takes the IDs
 * in UserMain.partyCombieList and marks those rows on. The second takes unit combinations whose
 * required units are all owned, as judged by isEnableCombie, and the third takes the remaining
 * unit combinations. makeListItem creates each row and records its ID, so the Contains checks in
 * later passes skip combinations already shown. After filling, the grid is repositioned and the
 * scroll length is set from the row counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPartyCombieBookPopup : PopupControl {
    [Header("[List Item Prefab]")]
	public GameObject ListItemPrefab;

	[Header("[Using Party List]")]
	public tk2dUIScrollableArea UsingScrollList;
	public CustomGrid UsingListGridObj;
	public TextLabel TxtEmptyUsing;
	List<UnitCombieListItem> UsingPartyList = new List<UnitCombieListItem>();
	List<int> usingCombieIDList = new List<int>();

	int usingPartyListActiveCount = 0;

	[Header("[All Party List]")]
	public tk2dUIScrollableArea AllScrollList;
	public CustomGrid AllListGridObj;
	List<UnitCombieListItem> AllPartyList = new List<UnitCombieListItem>();
	List<int> allCombieIDList = new List<int>();

	int allPartyListActiveCount = 0;

	[Header("[Tab Btns]")]
	public Transform ImgTabSelectTr;
	public tk2dUIItem BtnTabUsing;
	public tk2dUIItem BtnTabAll;
	public TextReSize TxtBtnTabUsing;
	public TextReSize TxtBtnTabAll;

	bool isTabUsing = false;

	[Header("[Etc]")]
	public tk2dUIItem m_OutBtn;
	

	public override void initPopUp( PopupData _popupData )
	{
		m_OutBtn.OnClick += TouchOkButton;

		BtnTabUsing.OnClick += OnClick_TabUsing;
		BtnTabAll.OnClick += OnClick_TabAll;

		TxtBtnTabUsing.text = TextData.NewStageUIText[ 4 ];
		TxtBtnTabAll.text = TextData.NewStageUIText[ 5 ];

		TxtEmptyUsing.text = TextData.NewStageUIText[ 9 ];

		// isTabUsing starts false and SetTabPosition flips it, so this first call opens on the
		// using tab.
		SetTabPosition();

		// Rows are built only when a list is empty, so a reopened popup keeps its rows;
		// RefreshPartyList is the path that rebuilds them.
		if( UsingPartyList.Count == 0 )
			MakeUsingPartyList();

		if( AllPartyList.Count == 0 )
			MakeAllPartyList();
	}

	public override void Release()
	{
		base.Release();

		ListClear();
	}

	/// <summary>
	/// Releases and destroys every row in both lists and empties the ID lists, so the next build
	/// starts with no IDs to skip.
	/// </summary>
	void ListClear()
	{
		for( int i = 0; i < UsingPartyList.Count; i++ )
		{
			UsingPartyList[ i ].Release();
			DestroyImmediate( UsingPartyList[ i ].gameObject );
		}
		UsingPartyList.Clear();

		for( int i = 0; i < AllPartyList.Count; i++ )
		{
			AllPartyList[ i ].Release();
			DestroyImmediate( AllPartyList[ i ].gameObject );
		}
		AllPartyList.Clear();

		usingCombieIDList.Clear();
		allCombieIDList.Clear();
	}

	public void RefreshPartyList()
	{
		// Destroys items as well as releasing them, because the lists are
		// rebuilt right after and old items would otherwise stay under the grid.
		for( int i = UsingPartyList.Count - 1; i >= 0; i-- )
		{
			UsingPartyList[ i ].Release();
			DestroyImmediate( UsingPartyList[ i ].gameObject );
		}
		UsingPartyList.Clear();

		for( int i = AllPartyList.Count - 1; i >= 0; i-- )
		{
			AllPartyList[ i ].Release();
			DestroyImmediate( AllPartyList[ i ].gameObject );
		}
		AllPartyList.Clear();

		// The ID lists must be emptied too, or every Contains check in the rebuild would skip the
		// combinations that were just removed.
		usingCombieIDList.Clear();
		allCombieIDList.Clear();

		MakeUsingPartyList();
		MakeAllPartyList();
	}

	void MakeUsingPartyList()
	{
		// The counter is handed out as each row's index and later sizes the scroll content, so it
		// must restart at zero.
		usingPartyListActiveCount = 0;

		// 완성된 조합들 중에 현재 진영에 사용되고 있는 조합을 만든다.
		for( int i = 0; i < UserMain.instance.partyCombieList.Count; i++ )
		{
			PartyCombieTableData tempData = TableDataManager.instance.get_PartyCombieData(
				UserMain.instance.partyCombieList[ i ]
			);

			if( tempData != null )
				makeListItem( usingPartyListActiveCount++, true, tempData, true );
		}


		// 진영에 사용은 중이지만 완성되지 못한 조합을 찾는다.
		int combieID = 0;

		PartyCombieTableData tempCombieData = null;
		// Each party unit carries three combination slots in aPartyCombie; an ID of zero or below
		// marks an empty slot.
		for( int i = 0; i < UserMain.instance.UINowPartyUnitList.Count; i++ )
		{
			for( int j = 0; j < 3; j ++ )
			{
				combieID = UserMain.instance.get_UnitData( UserMain.instance.UINowPartyUnitList[ i ] ).unitTableData.aPartyCombie[ j ];

				if( combieID <= 0 || usingCombieIDList.Contains( combieID ) )
					continue;

				tempCombieData = TableDataManager.instance.get_PartyCombieData( combieID );

				// Only combinations whose material units are all owned go in here; the rest are
				// picked up by the next pass, which lists them as off.
				if( tempCombieData != null && isEnableCombie( tempCombieData ) )
					makeListItem( usingPartyListActiveCount++, false, tempCombieData, true );
			}
		}


		// 진영에 사용 중인 유닛들이 가진 진형 조합 중 재료 유닛이 부족한 진형을 찾는다.
		for( int i = 0; i < UserMain.instance.UINowPartyUnitList.Count; i++ )
		{
			for( int j = 0; j < 3; j ++ )
			{
				combieID = UserMain.instance.get_UnitData( UserMain.instance.UINowPartyUnitList[ i ] ).unitTableData.aPartyCombie[ j ];

				if( combieID <= 0 || usingCombieIDList.Contains( combieID ) )
					continue;

				tempCombieData = TableDataManager.instance.get_PartyCombieData( combieID );

				if( tempCombieData != null )
					makeListItem( usingPartyListActiveCount++, false, tempCombieData );
			}
		}

		// The empty label shows only when the using list ended up with no rows.
		TxtEmptyUsing.gameObject.SetActive( UsingPartyList.Count > 0 ? false : true );
		UsingListGridObj.Reposition();

		// Content length is cell height times rows plus 45; for example a cell height of 100 with
		// 4 rows gives 445.
		UsingScrollList.ContentLength = UsingListGridObj.CellHeight * usingPartyListActiveCount + 45;
	}

	void MakeAllPartyList()
	{
		allPartyListActiveCount = 0;

		// 완성된 조합들을 만든다.
		for( int i = 0; i < UserMain.instance.partyCombieList.Count; i++ )
		{
			PartyCombieTableData tempData = TableDataManager.instance.get_PartyCombieData(
				UserMain.instance.partyCombieList[ i ]
			);

			if( tempData != null )
				makeListItem( allPartyListActiveCount++, true, tempData, false );
		}


		// 유닛들이 가진 조합들 중 재료가 모두 있는 조합 중
		int combieID = 0;
		int unitID = 0;

		PartyCombieTableData tempCombieData = null;
		// Walks every owned unit by dictionary key and reads its three combination slots, as the
		// party pass does.
		foreach( KeyValuePair<int, UnitData> skipData in UserMain.instance.get_UnitDataDic )
		{
			unitID = skipData.Key;

			for( int j = 0; j < 3; j ++ )
			{
				combieID = UserMain.instance.get_UnitData( unitID ).unitTableData.aPartyCombie[ j ];

				if( combieID <= 0 || allCombieIDList.Contains( combieID ) )
					continue;

				tempCombieData = TableDataManager.instance.get_PartyCombieData( combieID );

				if( tempCombieData != null && isEnableCombie( tempCombieData ) )
					makeListItem( allPartyListActiveCount++, false, tempCombieData, false );
			}
		}



		// 유닛들이 가진 조합들 중 재료가 부족한 조합 중
		foreach( KeyValuePair<int, UnitData> skipData in UserMain.instance.get_UnitDataDic )
		{
			unitID = skipData.Key;

			for( int j = 0; j < 3; j ++ )
			{
				combieID = UserMain.instance.get_UnitData( unitID ).unitTableData.aPartyCombie[ j ];

				if( combieID <= 0 || allCombieIDList.Contains( combieID ) )
					continue;

				tempCombieData = TableDataManager.instance.get_PartyCombieData( combieID );

				if( tempCombieData != null )
					makeListItem( allPartyListActiveCount++, false, tempCombieData, false );
			}
		}


		AllListGridObj.Reposition();
		AllScrollList.ContentLength = AllListGridObj.CellHeight * allPartyListActiveCount + 45;
	}
    /// <summary>
    /// Returns false at the first positive unit ID the player does not own; zero or negative
    /// entries are ignored, and an empty array yields true.
    /// </summary>
    bool isEnableCombie( PartyCombieTableData _pData )
    {
        for( int i = 0; i < _pData.aCombieUnit.Length; i++ )
        {
            if( _pData.aCombieUnit[i] > 0 && !UserMain.instance.haveUnit( _pData.aCombieUnit[i] ) )
            {
                return false;
            }
        }
        return true;
    }
	/// <summary>
	/// Creates a row, fills it with the combination, the on flag, the current party and this popup,
	/// and then parents it under the grid chosen by _isUsingList. The combination idx is recorded
	/// in the matching ID list for the duplicate checks. The row starts at local zero, and
	/// Reposition lays the rows out afterwards.
	/// </summary>
	void makeListItem( int _index, bool isOn, PartyCombieTableData _pData, bool _isUsingList = true )
	{
        GameObject tempObj = null;

        tempObj = Instantiate( ListItemPrefab ) as GameObject;
        tempObj.SetActive( true );

		UnitCombieListItem temp = tempObj.GetComponent< UnitCombieListItem >();
		temp.setParyInfoData( _pData, isOn, UserMain.instance.UINowPartyUnitList, this );

		if( _isUsingList )
		{
			tempObj.transform.parent = UsingListGridObj.gameObject.transform;
			UsingPartyList.Add( temp );
			usingCombieIDList.Add( _pData.idx );
		}
		else
		{
			tempObj.transform.parent = AllListGridObj.gameObject.transform;
			AllPartyList.Add( temp );
			allCombieIDList.Add( _pData.idx );
		}

		tempObj.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Toggles rather than sets the tab: the selector moves to x 34 for using or 224 for all, and
	/// only the matching scroll area is shown.
	/// </summary>
	void SetTabPosition()
	{
		isTabUsing = !isTabUsing;

		Vector3 tempPos = ImgTabSelectTr.localPosition;

		if( isTabUsing )
			tempPos.x = 34;
		else
			tempPos.x = 224;

		ImgTabSelectTr.localPosition = tempPos;

		UsingScrollList.gameObject.SetActive( isTabUsing );
		AllScrollList.gameObject.SetActive( !isTabUsing );
	}

	void OnClick_TabUsing()
	{
		// A click on the tab that is already active must return early, because SetTabPosition
		// would otherwise flip to the other tab.
		if( isTabUsing )
			return;

		SetTabPosition();

		Debug.LogWarning( "OnClick_TabUsing()" );
	}

	void OnClick_TabAll()
	{
		if( !isTabUsing )
			return;

		SetTabPosition();

		Debug.LogWarning( "OnClick_TabAll()" );
	}
}
