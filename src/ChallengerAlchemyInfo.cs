/*
 * Popup showing the alchemy options equipped on a challenger's units, either summed across all
 * units or for one chosen unit. SetData stores the unit list and the per-unit alchemy map, builds
 * up to seven unit buttons, places the cursor and opens the combined view. Clicks set
 * selectBtnIndex, which each view checks to decide whether it applies. Option rows are keyed by
 * option type and reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengerAlchemyInfo : MonoBehaviour {

	[Header("[Object]")]
	public GameObject UnitOptionObj;
	public GameObject OptionAllObj;

	[Header("[Scroll]")]
	public tk2dUIScrollableArea OptionAllScroll;
	public CustomGrid OptionAllGrid;
	public tk2dUIScrollableArea UnitOptionScroll;
	public CustomGrid UnitOptionGrid;

	[Header("[Btns]")]
	public Transform UnitListCursorTr;
	public tk2dUIScrollableArea UnitListScroll;
	public CustomGrid UnitListGrid;
	public tk2dUIItem BtnExit;
	/// <summary>
	/// Index 7 is the combined-view button, so the popup opens on the total; indexes 0 to 6 are
	/// unit slots.
	/// </summary>
	private int selectBtnIndex = 7;

	private List<UnitData> unitList = new List<UnitData>();

	private Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>();

	/// <summary>
	/// SetUnitBtn fills this in slot order, so after one SetData an index here matches the unit's
	/// BtnUnit index.
	/// </summary>
	private List<Unit_IconObj> unitIconList = new List<Unit_IconObj>();

	private Dictionary<int, AlchemyOptionListItem> dicOptionAllListItem = new Dictionary<int, AlchemyOptionListItem>();

	private Dictionary<int, AlchemyOptionListItem> dicUnitOptionListItem = new Dictionary<int, AlchemyOptionListItem>();

	[Header("[EquipAlchemy Info]")]
	public List<EquipAlchemyListItem> EquipAlchemyList = new List<EquipAlchemyListItem>();

	[Header("[Empty Info]")]
	public TextLabel TxtEmptyAlchemy;

	public List<tk2dUIItem> BtnUnit = new List<tk2dUIItem>();
	public List<tk2dSlicedSprite> BtnUnitBg = new List<tk2dSlicedSprite>();



	void Awake()
	{
		BtnExit.OnClick += OnClick_Exit;

		for( int i=0; i<BtnUnit.Count; ++i )
		{
			BtnUnit[i].OnClickUIItem += OnClick_Unit;
		}
	}

	public void SetData( List<UnitData> _unitList, Dictionary<int, List<AlchemyData>> _equipAlchemyDic )
	{
		unitList = _unitList;
		equipAlchemyDic = _equipAlchemyDic;

		TxtEmptyAlchemy.text = TextData.AlchemyUIText[21];

		// SetUnitBtn has to run first because it fills unitIconList, which the single-unit view
		// reads.
		SetUnitBtn();
		SetUnitBtnCursor();

		// 전체 옵션 보여주기
		SetOptionAllView( true );
	}

	private Unit_IconObj make_PartyIconObj( Transform _parent )
	{
		return UIManager.instance.MakeUnitIconObj( _parent, DefineClass.gUIZFrontPos ); 
	}

	private void SetUnitBtn()
	{
		int _playableUnitCnt = 0;

		// The seven slots are fixed, so BtnUnit needs at least seven entries, and units past the
		// seventh get no button.
		for( int i=0; i<7; ++i )
		{
			if( i < unitList.Count )
			{
				Unit_IconObj unitIconObj = make_PartyIconObj( BtnUnit[i].transform );
				unitIconObj.transform.localScale = new Vector3( 0.6f, 0.6f, 1f );
				unitIconObj.transform.localPosition = new Vector3( 0f, 3f, -1f );
				unitIconObj.set_UnitData( unitList[i] );

				unitIconList.Add( unitIconObj );

				BtnUnit[i].gameObject.SetActive( true );
				
				_playableUnitCnt += 1;
			}
			else
			{
				_playableUnitCnt += 1;
				BtnUnit[i].gameObject.SetActive( false );
			}
		}

		// Both branches add one, so the count is always 7 and the length is 8 cell heights plus 8,
		// e.g. 808 at CellHeight 100.
		UnitListScroll.ContentLength = ( _playableUnitCnt + 1 ) * UnitListGrid.CellHeight + 8f;
	}

	private void SetUnitBtnCursor()
	{
		for( int i=0; i<BtnUnit.Count; ++i )
		{
			if( selectBtnIndex == i )
			{
				Vector3 pos = BtnUnitBg[i].transform.localPosition;
				pos.z = -20f;
				UnitListCursorTr.localPosition = pos;
				UnitListCursorTr.localScale = new Vector3( 1.15f, 0.91f, 1f );
			}
		}
	}

	/// <summary>
	/// Each filler returns early when the selection is not its own, so only the view being shown is
	/// rebuilt.
	/// </summary>
	private void SetOptionAllView( bool _view )
	{
		OptionAllObj.SetActive( _view );
		SetOptionAll();

		UnitOptionObj.SetActive( !_view );
		SetSelectUnitOption();
	}

	private void SetOptionAll()
	{
		// 유닛버튼을 선택했으면 리턴
		if( selectBtnIndex < unitList.Count )
			return;

		// It is hidden first so that it shows only when the map is null or empty.
		TxtEmptyAlchemy.gameObject.SetActive( false );

		if( equipAlchemyDic == null || equipAlchemyDic.Count == 0 )
		{
			TxtEmptyAlchemy.gameObject.SetActive( true );
			OptionAllObj.SetActive( false );
		}
		else
		{
			Dictionary<int, List<AlchemyData>>.Enumerator enumerator = equipAlchemyDic.GetEnumerator();

			List<AlchemyOptionData> optionList = new List<AlchemyOptionData>();
			while( enumerator.MoveNext() )
			{
				for( int i=0; i<enumerator.Current.Value.Count; ++i )
				{
					List<AlchemyOptionData> tempDataList = enumerator.Current.Value[i].OptionList;

					for( int j=0; j<tempDataList.Count; ++j )
					{
						optionList.Add( tempDataList[j] );
					}
				}
			}

			optionList.Sort(new AlchemyOptionDataCompare());

			// This advances only when a row is created, so rows are numbered in the order their
			// option first appears after sorting.
			int listIndex = 0;

			// Rows are built only on the first call, and later calls just lay them out again. For
			// example, options A 5, B 3, A 2 give row A created with 5 and then given 2 by
			// AddValue, plus row B created with 3.
			if( dicOptionAllListItem.Count == 0 )
			{
				for( int i=0; i<optionList.Count; ++i )
				{
					// 리스트에 해당 옵션이 있으면 해당 옵션에 더하고
					if( dicOptionAllListItem.ContainsKey((int)optionList[i].Option ))
					{
						dicOptionAllListItem[(int)optionList[i].Option].AddValue( optionList[i].Value );
					}
					else	// 없으면 리스트 만듦
					{
						GameObject obj = Instantiate( Resources.Load("UI_RH/ListItem/AlchemyOptionListItem") ) as GameObject;				
						obj.transform.parent = OptionAllGrid.transform;	
						obj.transform.localPosition = new Vector3( 0f, 0f, -1f );
						obj.transform.localScale = new Vector3( 0.9f, 0.9f, 1f );

						AlchemyOptionListItem optionItem = obj.GetComponent<AlchemyOptionListItem>();
						optionItem.SetData( optionList[i].Option, optionList[i].Value, listIndex++, true );

						dicOptionAllListItem.Add( (int)optionList[i].Option, optionItem );
					}
				}
			}
			// The length is one cell per distinct option plus 10, e.g. 4 rows at CellHeight 60
			// give 250.
			OptionAllScroll.ContentLength = dicOptionAllListItem.Count * OptionAllGrid.CellHeight + 10f;
			OptionAllScroll.Value = 0f;

			OptionAllGrid.Reposition();
		}
	}

	/// <summary>
	/// Returns null when the key has no entry; callers pass a unit table ID.
	/// </summary>
	public List<AlchemyData> UnitAlchemyList( int _unitIndex )
	{
		if( equipAlchemyDic.ContainsKey( _unitIndex ) )
			return equipAlchemyDic[_unitIndex];
		else
			return null;
	}

	private void SetSelectUnitOption()
	{
		// 예외체크
		if( selectBtnIndex >= unitIconList.Count )
			return;

		TxtEmptyAlchemy.gameObject.SetActive( false );

		UnitData tempUnitData = unitIconList[selectBtnIndex].m_Data;

		List<AlchemyData> alchemyList = UnitAlchemyList( tempUnitData.unitTableID );
		if( alchemyList == null )
		{
			TxtEmptyAlchemy.gameObject.SetActive( true );
			UnitOptionObj.SetActive( false );
		}
		else
		{
			// EquipAlchemyList needs one entry for each equipment slot of the unit.
			for( int i=0; i<tempUnitData.equipmentArr.Length; ++i )
			{
				EquipAlchemyList[i].SetData( tempUnitData, i, null );
			}

			List<AlchemyOptionData> optionList = new List<AlchemyOptionData>();
			for( int i=0; i<alchemyList.Count; ++i )
			{
				List<AlchemyOptionData> tempDataList = alchemyList[i].OptionList;

				for( int j=0; j<tempDataList.Count; ++j )
				{
					optionList.Add( tempDataList[j] );
				}
			}

			optionList.Sort(new AlchemyOptionDataCompare());

			// 선택유닛에 장착된 연금술 퍼센트 옵션 리스트에 추가
			Dictionary<int, AlchemyOptionListItem>.Enumerator itemEnumerator = dicUnitOptionListItem.GetEnumerator();
			// Rows persist across unit selections, so each one is reset with InitValue before this
			// unit's values are summed.
			while( itemEnumerator.MoveNext() )
			{
				itemEnumerator.Current.Value.InitValue();
			}

			// This restarts at 0 on each call and numbers only newly created rows.
			int listIndex = 0;
			for( int i=0; i<optionList.Count; ++i )
			{
				// 리스트에 해당 옵션이 있으면 해당 옵션에 더하고
				if( dicUnitOptionListItem.ContainsKey( (int)optionList[i].Option) )
				{
					dicUnitOptionListItem[(int)optionList[i].Option].AddValue( optionList[i].Value );
					dicUnitOptionListItem[(int)optionList[i].Option].gameObject.SetActive( true );
				}
				else	// 없으면 리스트 만듦
				{
					GameObject obj = Instantiate( Resources.Load("UI_RH/ListItem/AlchemyOptionListItem") ) as GameObject;				
					obj.transform.parent = UnitOptionGrid.transform;	
					obj.transform.localPosition = new Vector3( 0f, 0f, -1f );
					obj.transform.localScale = new Vector3( 0.9f, 0.9f, 1f );
					
					AlchemyOptionListItem optionItem = obj.GetComponent<AlchemyOptionListItem>();
					optionItem.SetData( optionList[i].Option, optionList[i].Value, listIndex++, true );

					dicUnitOptionListItem.Add( (int)optionList[i].Option, optionItem );

				}
			}
			
			// Only rows active after this pass count, and no padding is added, e.g. 3 rows at
			// CellHeight 50 give 150.
			int activeCnt = 0;
			itemEnumerator = dicUnitOptionListItem.GetEnumerator();
			while( itemEnumerator.MoveNext() )
			{
				if( itemEnumerator.Current.Value.gameObject.activeSelf )
				{
					activeCnt += 1;
				}
			}

			UnitOptionScroll.ContentLength = activeCnt * UnitOptionGrid.CellHeight;
			UnitOptionScroll.Value = 0f;

			UnitOptionGrid.Reposition();
		}
		
	}

	/// <summary>
	/// Index 7 opens the combined view and any other index opens the unit view, so BtnUnit needs an
	/// eighth entry.
	/// </summary>
	private void OnClick_Unit( tk2dUIItem _item )
	{
		for( int i=0; i<BtnUnit.Count; ++i )
		{
			if( BtnUnit[i] == _item )
			{
				selectBtnIndex = i;
				SetUnitBtnCursor();
				SetOptionAllView( i == 7 ? true : false );
			}
		}
	}

	private void OnClick_Exit()
	{
		// 삭제 하기
		Destroy( this.gameObject );
	}
}
