/*
 * A window for spending owned etc items of type etItP1 on units. It shows a row of owned item
 * icons with a cursor on the selected one, plus a two-column scrollable grid of unit cards for
 * units with a non-zero upgradeNum. The grid is filtered by job type and sorted by the shared
 * GameData sort settings. Cards report an item use, freeze and unfreeze through delegates; each
 * use deducts one of the selected item and refreshes icons and cards. Closing or switching items
 * reports the previously selected table ID through ExpItemRefreshDel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Receives the etc item table ID that was selected when the window reports back to its caller.
/// </summary>
public delegate void ExpItemRefreshDel(int _tableID);


public class UseExpItem_Window : MonoBehaviour
{
	/// <summary>
	/// Grid layout: column x starts at -150 and steps by 300, and row y starts at 75 and steps down
	/// by 175.
	/// </summary>
	private const float START_X = -150f;
	private const float START_Y = 75f;
	private const float TERM_X = 300f;
	private const float TERM_Y = 175f;

	private EtcItemTableData m_Data;
	private int  m_TableID;

	public Transform m_ItemIconTr;
	public Transform m_UnitListTr;

	public tk2dUIScrollableArea m_Scroll;

	public Transform CusorIcon;

	public tk2dUIItem m_Btn_Out;	
	private ExpItemRefreshDel m_EtcItemRefreshDel;



	public tk2dUIItem[] m_aBtn_Type;
	public tk2dSlicedSprite[] m_aSp_Type;
	public tk2dSprite[] m_aSp_TypeText;

	public tk2dUIItem[] m_aBtn_Sort;
	public tk2dSprite[] m_aSp_Sort;
	public tk2dSprite[] m_aSp_SortText;
	public tk2dSprite[] m_aSp_SortArrow;
	
	
	private List<UseExpItemUnit_CardObj> m_UnitList = new List<UseExpItemUnit_CardObj>();
	
	public int SelectTableID;
	
	/// <summary>
	/// Icons keyed by etc item table ID. Each is created once and kept even after its count drops
	/// to 0.
	/// </summary>
	public Dictionary<int, Item_IconObj> ItemLst = new Dictionary<int, Item_IconObj>();

	public TextLabel UpInfo_Text;

	private UnityEngine.Object ItemIconObj;

	/// <summary>
	/// Reused by get_Position; callers receive a copy because Vector3 is a struct.
	/// </summary>
	private Vector3 listPos = new Vector3(0f,0f,-1f);

	void Start()
	{
		m_Btn_Out.OnClick += OutEvent;
	}


	/// <summary>
	/// Each call adds the type and sort click handlers again, so a second call would make each
	/// click run them twice.
	/// </summary>
	public void set_Data(MoneyType _type, int _tableID, ExpItemRefreshDel _del)
	{
		set_Data(_tableID);	
			
		m_EtcItemRefreshDel = _del;

		set_itemLst();

		UpInfo_Text.text = TextData.InventoryText[4];

		set_UnitList();
		
		for(int i=0;i<m_aBtn_Type.Length;i++)
		{
			m_aBtn_Type[i].OnClickUIItem += set_UnitType;
		}

		for(int i=0;i<m_aBtn_Sort.Length;i++)
		{
			m_aBtn_Sort[i].OnClickUIItem += set_UnitGrade;
		}
		
		set_UnitTypeBtn();
		set_UnitGradeBtn();
	}

	

	/// <summary>
	/// Selects an item: stores its table ID and table row, then re-initialises every card and
	/// passes it the out-of-items flag.
	/// </summary>
	public void set_Data(int _tableID)
	{
		m_TableID = _tableID;
		
		m_Data = TableDataManager.instance.get_EtcItemTableData(m_TableID);

		SelectTableID = _tableID;

		set_UnitLstEvent( true );
	}


	private void set_UnitLstEvent(bool _init)
	{
		// True when none of the selected item is left; each card receives it through set_Event.
		bool FreezeFlag = (UserMain.instance.get_EtcItemCount( m_TableID ) <= 0);
		
		for(int i=0;i<m_UnitList.Count;i++)
		{
			if(_init)	m_UnitList[i].Init();
			
			m_UnitList[i].set_Event(FreezeFlag);
		}	
	}

	public void set_itemLst()
	{
		// Walks every etc item table row of type etItP1. New icons are placed left to right, 97
		// apart from x -15, so the third new icon in one call lands at x 179.
		Dictionary<int, EtcItemTableData>.Enumerator iter
		  = TableDataManager.instance.Dic_EtcItemTableData.GetEnumerator();
		int count = 0;
		while( iter.MoveNext() )
		{
			if( iter.Current.Value.type != eEtcItemType.etItP1 ) continue;

			 int _tableID = iter.Current.Key;

			 int _num = UserMain.instance.get_EtcItemCount( _tableID );

			 // An icon is created only for an owned item not yet in ItemLst; existing icons are
			 // updated below, even at a count of 0.
			 if( _num > 0 && ItemLst.ContainsKey( _tableID ) == false )
			 {
			 	ItemLst[_tableID] = UIManager.instance.MakeItemIconObj( m_ItemIconTr, new Vector3( count++  * 97 - 15 ,0f,-15f) );

			 	ItemLst[_tableID].transform.localScale = Vector3.one;
					
				ItemLst[_tableID].set_IconData( MoneyType.EtcIt , _tableID, Touch_ItemIcon ); 
			 }

			 if( ItemLst.ContainsKey( _tableID ) )
			 {
			 	// A zero count is written directly and the count label forced visible, so an
			 	// emptied item still reads 0.
			 	if(_num <= 0)
				{
					ItemLst[_tableID].m_Have.text = 0.ToString();

					ItemLst[_tableID].m_Have.gameObject.SetActive(true);
				}
				else
				 	ItemLst[_tableID].set_HaveNum( _num );

				// The cursor follows the icon of the selected item's table row, offset by -5 in z.
				if(iter.Current.Value == m_Data)
				{
					CusorIcon.position = ItemLst[_tableID].transform.position + new Vector3(0f,0f,-5f);
				}
			 }

		}	
	}

	#region callback
	/// <summary>
	/// A tap first reports the previously selected table ID to the caller, then selects the tapped
	/// item and refreshes the icons and cursor.
	/// </summary>
	private void Touch_ItemIcon(Item_IconObj _obj)
	{
		m_EtcItemRefreshDel( m_TableID );

		set_Data( _obj.tableID);
		
		set_itemLst();
	}
	#endregion


	#region 정렬기능
	/// <summary>
	/// Pressing the active sort button flips that type's direction flag. Pressing another button
	/// switches the sort type and keeps that type's stored direction. Button 0 and unmatched
	/// buttons mean Lv.
	/// </summary>
	void set_UnitGrade(tk2dUIItem _gradeBtn)
	{
		SortType _type = SortType.Lv;
		if (_gradeBtn == m_aBtn_Sort[1])		_type = SortType.Upgrade;
		else if (_gradeBtn == m_aBtn_Sort[2])	_type = SortType.Evolution;

		if (_type == GameData.UnitListSortType)
		{
			GameData.UnitListSortFlag[(int)GameData.UnitListSortType] = !GameData.UnitListSortFlag[(int)GameData.UnitListSortType];
		}
		GameData.UnitListSortType = _type;
		set_UnitGradeBtn();
	}
	void set_UnitGradeBtn()
	{
		bool bRo;
		for(int i=0; i<m_aSp_Sort.Length; i++)
		{
			// The highlight follows the integer value of GameData.UnitListSortType, and each arrow
			// is rotated by its own type's flag.
			bRo = (i==(int)GameData.UnitListSortType);
			m_aSp_Sort[i].SetSprite(bRo ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
			m_aSp_SortText[i].color = (m_aSp_SortArrow[i].color = bRo ? Color.white : Color.gray);
		}
		for(int i=0; i<m_aSp_SortArrow.Length; i++)
			m_aSp_SortArrow[i].transform.localRotation = GameData.UnitListSortFlag[i] ? new Quaternion(0, 0, 0, 0) : new Quaternion(0, 0, 180, 0);

		// Every sort change ends here, so the grid is re-filtered and laid out again.
		sort_UnitType();
	}
	#endregion


	/// <summary>
	/// Creates cards only for units with a non-zero upgradeNum, sorts them, and places them two per
	/// row. ContentLength covers every row, so 5 cards take 3 rows and 525.
	/// </summary>
	private void set_UnitList()
	{
		// Unit Data
		Dictionary<int, UnitData>.Enumerator _enumerator = UserMain.instance.get_UnitDataDic.GetEnumerator();		
		while(_enumerator.MoveNext())
		{
			if(_enumerator.Current.Value.upgradeNum != 0)
				make_UnitCard(_enumerator.Current.Value);
		}

		// card List Sort
		m_UnitList.Sort(new UseEtcIt_UnitListCompare(GameData.UnitListSortType, GameData.UnitListSortFlag[(int)GameData.UnitListSortType]));


		// card List Update
		int _width = 0;
		int _line = 0;
		for (int i = 0; i < m_UnitList.Count; i++)
		{
			if (_width >= 2)
			{
				_width = 0;
				_line++;
			}
			m_UnitList[i].transform.parent = m_UnitListTr;
			m_UnitList[i].transform.localPosition = get_Position(_width++, _line);
		}
		m_Scroll.ContentLength = TERM_Y * (_line + 1);


		// tuto
		if( TutoManager.instance.IsPlay )
		{
			UseExpItemUnit_CardObj _tutoCardObj = null;
			for(int i=0;i<m_UnitList.Count;i++)
			{
				_tutoCardObj = m_UnitList[i];
				if(m_UnitList[i].m_Data.level < UserMain.instance.playerLv)
				{
					// Scrolls to the row of the first unit below player level, as a fraction of
					// the row count; with one card it stays at the top.
					m_Scroll.Value = (m_UnitList.Count/2 > 0) ? (float)(i/2) / (float)(m_UnitList.Count/2) : 0f;
					break;
				}
			}

			// If no card is below player level, the tutorial button is attached to the last card
			// checked.
			TutoManager.instance.BtnAdd(63, _tutoCardObj.m_UnitCardObj.gameObject);
		}
	}

	private void make_UnitCard(UnitData _data)
	{
		// Each card is a new instance of the prefab loaded from Resources, given this window and
		// the three callbacks.
		GameObject _upgradeItem = Instantiate(Resources.Load("UI_RH/InventoryUI/UseExpItemUnit_CardObj")) as GameObject;
		UseExpItemUnit_CardObj _pUpgradeItem = _upgradeItem.GetComponent<UseExpItemUnit_CardObj>();
		_pUpgradeItem.set_UnitData(_data, this, HaveCountUpdateDel, FreezingDel, UnFreezingDel);
		m_UnitList.Add(_pUpgradeItem);
	}

	/// <summary>
	/// For example, column 1, row 2 gives (150, -275).
	/// </summary>
	Vector3 get_Position(int _wid, int _line)
	{
		listPos.x = START_X + _wid * TERM_X;
		listPos.y = START_Y - _line * TERM_Y;

		return listPos;
	}

	#region delegate and Def
	/// <summary>
	/// Called by a card after an item is used: it deducts one of the selected item, refreshes icon
	/// counts, then updates card events without re-initialising the cards.
	/// </summary>
	private void HaveCountUpdateDel()
	{
		if( UserMain.instance.get_EtcItemCount(m_TableID) < 0 ) return;

		UserMain.instance.add_EtcItem(m_TableID , -1 );		

		set_itemLst();
		
		set_UnitLstEvent(false);
	}

	/// <summary>
	/// A freeze reported by any card freezes every card, and UnFreezingDel reverses this for all of
	/// them.
	/// </summary>
	private void FreezingDel()
	{
		for(int i=0;i<m_UnitList.Count;i++)
		{
			m_UnitList[i].Freeze();
		}
	}

	private void UnFreezingDel()
	{
		for(int i=0;i<m_UnitList.Count;i++)
		{
			m_UnitList[i].UnFreeze();
		}
	}
	#endregion

	#region release
	public void Release_Asset()
	{
		for(int i=0;i<m_UnitList.Count;i++)
		{
			m_UnitList[i].Release();
		}

		Dictionary<int, Item_IconObj>.Enumerator _enum = ItemLst.GetEnumerator();
		while( _enum.MoveNext() )
		{
			_enum.Current.Value.Release();
		}
	}

	/// <summary>
	/// Reports the selected table ID, releases card and icon assets, destroys the window, then
	/// calls BringIn_UI.
	/// </summary>
	public void OutEvent()
	{
		m_EtcItemRefreshDel( m_TableID );

		Release_Asset();
		
		Destroy(this.gameObject);
		
		UIManager.instance.BringIn_UI();
	}
	#endregion

	#region UI
	/// <summary>
	/// Buttons 0 to 2 choose Tanker, Dealer and Supporter; any other button gives JobType.Max,
	/// which shows every job. Pressing the current type does nothing.
	/// </summary>
	void set_UnitType(tk2dUIItem _typeBtn)
	{
		JobType _type = JobType.Max;
		if (_typeBtn == m_aBtn_Type[0])			_type = JobType.Tanker;
		else if (_typeBtn == m_aBtn_Type[1])	_type = JobType.Dealer;
		else if (_typeBtn == m_aBtn_Type[2])	_type = JobType.Supporter;

		if (_type == GameData.UnitListJobType)	return;
	
		GameData.UnitListJobType = _type;
		
		set_UnitTypeBtn();
	}

	void set_UnitTypeBtn()
	{
		bool bRo;
		for(int i=0; i<m_aBtn_Type.Length; i++)
		{
			bRo = (i==(int)GameData.UnitListJobType);
			m_aSp_Type[i].SetSprite(bRo ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
			m_aSp_TypeText[i].color = bRo ? Color.white : Color.gray;
		}

		sort_UnitType();
	}

	/// <summary>
	/// Moves every card to x -500 and hides it, then re-sorts. Only cards matching the job filter
	/// that have a non-zero upgradeNum are shown again in the two-column grid.
	/// </summary>
	void sort_UnitType()
	{
		for (int i = 0; i < m_UnitList.Count; i++)
		{
			m_UnitList[i].transform.localPosition = new Vector3(-500,0,0);
			m_UnitList[i].gameObject.SetActive(false);
		}


		// display Unit List
		m_UnitList.Sort(new UseEtcIt_UnitListCompare(GameData.UnitListSortType, GameData.UnitListSortFlag[(int)GameData.UnitListSortType]));
		
		int _width = 0;
		int _line = 0;
		for (int i = 0; i < m_UnitList.Count; i++)
		{
			if ((m_UnitList[i].m_TableData.jobType == GameData.UnitListJobType)
				|| GameData.UnitListJobType == JobType.Max)
			{
				if (_width >= 2)
				{
					_width = 0;
					_line++;
				}

				if(m_UnitList[i].m_Data.upgradeNum != 0)
				{
					// display
					m_UnitList[i].transform.localPosition = get_Position(_width++, _line);
					m_UnitList[i].gameObject.SetActive(true);
				}
			}
		}
		// The content length is based on the last row index reached.
		m_Scroll.ContentLength = TERM_Y * (_line + 1);

		// Outside the tutorial the scroll resets to 0; during the tutorial, the value set in
		// set_UnitList is kept.
		if(!TutoManager.instance.IsPlay)
		{
			m_Scroll.Value = 0;
		}
	}

	#endregion


}
