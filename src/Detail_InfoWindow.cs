/*
 * Builds a scrollable detail popup for the item picked in GameData (its type and index): a large
 * icon of the item, then up to three panels stacked top to bottom. The panels list what the item
 * combines into, which units use it, and where it can be obtained. BringIn fills the panels on the
 * first show only. set_Window places each panel at WINDOW_Y, then lowers WINDOW_Y and grows the
 * scroll content by that panel's height plus a gap. Every icon created is kept in m_aItemList or
 * m_aUnitList so that backPopUp can release it. Save_UI and Load_UI carry the selected item and
 * the scroll offset across UI changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Detail_InfoWindow : UIBase 
{
	
	/// <summary>
	/// Grid spacing for icons and rows; for example, get_Position(1, 2) gives x = -220 + 270 = 50
	/// and y = -2 * 80 = -160. TERM_Y also spaces navigation rows and sets each panel's height.
	/// </summary>
	private const float START_X = -220.0f;
	private const float START_Y = 0.0f;
	private const float TERM_X = 270.0f;
	private const float TERM_Y = 80.0f;

	Item_IconObj	m_ItemIcon;
	public Transform		m_ItemIconTr;
	public GameObject	m_ItemIcon_Prefab;
	public List<Item_IconObj> m_aItemList;

	public GameObject	m_UnitIcon_Prefab;
	public List<Unit_IconObj> m_aUnitList;

	public GameObject	m_NaviItem_Prefab;

	public tk2dUIScrollableArea m_Scroll;


	public tk2dSlicedSprite m_CombineWindow;
	public tk2dSlicedSprite m_EquipUnitWindow;
	public tk2dSlicedSprite m_NavigationWindow;

	public Transform m_CombineTr;
	public Transform m_EquipUnitTr;
	public Transform m_NavigationTr;
	

	public tk2dUIItem m_Btn_Out;

	public TextMesh combineTitle;
	public TextMesh equipUnitTitle;
	public TextMesh navigationTitle;

	/// <summary>
	/// Top of the next panel to be placed. It is only lowered here, so the layout depends on
	/// set_Window running once per instance, which the m_bInit guard in BringIn provides.
	/// </summary>
	float WINDOW_Y = 250;
	float WINDOW_AddY = 40;

	/// <summary>
	/// These vectors are reused for every position; Vector3 is a struct, so each assignment copies
	/// it and sharing them is harmless.
	/// </summary>
	Vector3	m_naviPos = new Vector3( 0, 0, -1 );
	Vector3	listPos = new Vector3( 0, 0, -1 );
	
	
	//////////////////////////////////////////////////////
	// Process
	//////////////////////////////////////////////////////
	
	public override void BringIn()
	{
		base.BringIn();
		transform.localPosition = new Vector3( 0, 3, -1200 );

		// The first show builds all content and subscribes OutEvent; later shows only call
		// refreshValue, so icons are not duplicated and the click handler is not added twice.
		if(!m_bInit)
		{
			combineTitle.text = TextData.GlovalText[43];
			equipUnitTitle.text = TextData.GlovalText[64];
			navigationTitle.text = TextData.GlovalText[63];
			m_bInit = true;
			
			m_Btn_Out.OnClick += OutEvent;
			
			set_InfoData();
		}
		else
		{
			refreshValue();
		}
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
		
		// Releases the main icon and every created icon. The lists themselves are left as they
		// are.
		m_ItemIcon.Release();
		for(int i=0; i < m_aItemList.Count; i++)
		{
			m_aItemList[i].Release();
		}
		for(int i=0; i < m_aUnitList.Count; i++)
		{
			m_aUnitList[i].Release();
		}
	}
	
	public override void Save_UI()
	{
		List<int> idcList = new List<int>();
		idcList.Add(	GameData.SelectedItemIDX );

		Vector3 scrollPos = m_Scroll.contentContainer.transform.localPosition;
		
		// Stores the item type as an int, the selected index as a one-element list, and the scroll
		// container position, keyed by m_uiInfoType in the save queue.
		m_SaveFormData = new UISaveForm( m_uiInfoType, (int)GameData.SelectedItemType, SortType.Max, null, idcList, scrollPos, null );
		GameData.UISaveQueue.Add( m_uiInfoType, m_SaveFormData );	
	}

	public override void Load_UI()
	{
		// Restores only the scroll offset; the panels must already be built by BringIn for the
		// offset to mean anything.
		m_Scroll.contentContainer.transform.localPosition = m_SaveFormData.ScrollPos;
	}



	
	//////////////////////////////////////////////////////
	// Set Func
	//////////////////////////////////////////////////////
	private void set_InfoData() 
	{
		MoneyType type = GameData.SelectedItemType;
		int idx = GameData.SelectedItemIDX;

		Debug.Log("set_InfoData:" + type + ":" +idx);

		m_ItemIcon = UIManager.instance.MakeItemIconObj( m_ItemIconTr, new Vector3( 0, 0, -2) );
		m_ItemIcon.transform.localScale = Vector3.one ;
		m_ItemIcon.set_IconData( type, idx );
		m_ItemIcon.m_Have.gameObject.SetActive(false);

		// PmtMtr fills all three panels. UpMtr shows its combine list as Equip icons, has no unit
		// panel, and can fall back to an Equip dungeon entry. SoStn uses the unit overload of
		// set_Window. Any other type shows only the icon.
		switch(type)
		{
		    case MoneyType.PmtMtr:
				UpgradeUnitMatTableData upgradeUnitMatTabledata = TableDataManager.instance.get_UpgradeUnitMatTableData( idx );
				set_Window(type, upgradeUnitMatTabledata.highMatList, upgradeUnitMatTabledata.recipeList, upgradeUnitMatTabledata.dropStageList);
			break;
			case MoneyType.UpMtr:
				EquipmentMatTableData equipmentMatTableData = TableDataManager.instance.get_EquipmentMatTableData( idx );
				set_Window(MoneyType.Equip, equipmentMatTableData.highEquipmentList, null, equipmentMatTableData.dropStageList);
			break;
			case MoneyType.SoStn:
				UnitData haveUnitData = UserMain.instance.get_UnitData(idx);
				set_Window( haveUnitData.unitTableData );
			break;
		}
	}

	string set_NameText(string _name, int _cnt)
	{
		// The string builder is shared, so its Length is reset before each of the two AppendFormat
		// passes: first the count suffix, then the name joined with that suffix.
		TextData.commonStringBuilder.Length = 0;
		TextData.commonStringBuilder.AppendFormat( TextData.StatInfoText[36], TextData.UnitUIText[13], _cnt);
		string tempString = TextData.commonStringBuilder.ToString();
		
		TextData.commonStringBuilder.Length = 0;
		TextData.commonStringBuilder.AppendFormat( TextData.StatInfoText[0], _name, tempString );
		return TextData.commonStringBuilder.ToString();
	}

	/// <summary>
	/// Each panel is shown only when its list is non-null and non-empty, and the panels are placed
	/// in order (combine, units, navigation), so a skipped panel leaves no gap.
	/// </summary>
	void set_Window(MoneyType _type, List<int> _combine, List<int> _equipUnit, List<StageData> _navigation)
	{
		if( _combine != null )
		{
			for(int i=0; i<_combine.Count; i++)
				Debug.Log(i + " _combine = " + _combine[i]);
		}
		if( _combine != null && _combine.Count != 0 )
		{
			m_CombineWindow.gameObject.SetActive( true );
			
			for(int i=0; i<_combine.Count; i++)
			{
				make_ItemIcon(_type, _combine[i], m_CombineTr, 0.7f);
			}
			
			// Sorting by level before layout makes the grid order follow the comparer, not the
			// table order.
			m_aItemList.Sort( new ItemIconCompare( SortType.Lv ) );
			
			int wid = 0;
			int line = 0;

			// Two-column wrap. With 5 icons the cells are (0,0), (1,0), (0,1), (1,1), (0,2); line
			// ends at 2, so the panel height is 110 + 3 * 80 = 350.
			for(int i=0; i<m_aItemList.Count; i++)
			{
				if( wid >= 2 )
				{
					wid = 0;
					line += 1;
				}
				m_aItemList[i].transform.localPosition = get_Position(wid++, line);
			}

			m_CombineWindow.transform.localPosition = new Vector3(0, WINDOW_Y, -1);
			m_CombineWindow.dimensions = new Vector2( m_CombineWindow.dimensions.x, 110.0f + (line + 1) * TERM_Y );
			// With WINDOW_Y at 250 and a 350-high panel, the next panel starts at 250 - 390 =
			// -140.
			WINDOW_Y -= m_CombineWindow.dimensions.y + WINDOW_AddY;
			m_Scroll.ContentLength += m_CombineWindow.dimensions.y + WINDOW_AddY;
		}

		if( _equipUnit != null )
		{
			for(int i=0; i<_equipUnit.Count; i++)
				Debug.Log(i + " _equipUnit = " + _equipUnit[i]);
		}
		if( _equipUnit != null && _equipUnit.Count != 0)
		{
			// For each recipe, the units come from the grow table of its growType. Recipes with no
			// grow data and heroes whose monGroupType is not Normal are skipped.
			for(int i = 0; i < _equipUnit.Count; i++)
			{
				UpgradeUnitMatRecipeTableData matData = TableDataManager.instance.get_UpgradeUnitMatRecipeTableData(_equipUnit[i]);
				GrowTableData growData = TableDataManager.instance.get_GrowTableData(matData.growType);
				
				if(growData == null)
					continue;
				
				for( int l=0; l < growData.heroList.Count; l++ )
				{
					if(TableDataManager.instance.get_UnitTable(growData.heroList[l]).monGroupType != MonGroupType.Normal)
						continue;
						
					bool bMake = true;
					// A linear search over existing icons ensures that a hero reached at the same
					// upgradeNum through two recipes appears once; the same hero at different
					// upgrade numbers gets separate icons.
					for(int k=0; k<m_aUnitList.Count; k++)
					{
						if(growData.heroList[l] == m_aUnitList[k].tableID && matData.upgradeNum == m_aUnitList[k].m_GradeCompare)
						{
							bMake = false;
							break;
						}
					}
					if( bMake )
					{
						make_UnitIcon(growData.heroList[l], matData.upgradeNum, m_EquipUnitTr, 0.6f);
					}
				}
			}
			
			
			m_aUnitList.Sort( new UnitIconCompare( SortType.Lv ) );
			
			int wid = 0;
			int line = 0;

			for(int i=0; i<m_aUnitList.Count; i++)
			{
				if( wid >= 2 )
				{
					wid = 0;
					line += 1;
				}
				m_aUnitList[i].transform.localPosition = get_Position(wid++, line);
			}

			m_EquipUnitWindow.gameObject.SetActive( true );
			m_EquipUnitWindow.transform.localPosition = new Vector3(0, WINDOW_Y, -1);
			m_EquipUnitWindow.dimensions = new Vector2( m_EquipUnitWindow.dimensions.x, 110.0f + (line + 1) * TERM_Y );
			WINDOW_Y -= m_EquipUnitWindow.dimensions.y + WINDOW_AddY;
			m_Scroll.ContentLength += m_EquipUnitWindow.dimensions.y + WINDOW_AddY;
		}
	
		if( _navigation != null )
		{
			for(int i=0; i<_navigation.Count; i++)
				Debug.Log(i + " _navigation Stg = " + _navigation[i].stageIndex);
		}
		if( _navigation != null && _navigation.Count != 0 )
		{
			int line = 0;
			m_NavigationWindow.gameObject.SetActive( true );
			
			for(int i=0; i<_navigation.Count; i++)
			{
				make_NaviItem(_navigation[i], i);
				line = i;
			}
			
			m_NavigationWindow.transform.localPosition = new Vector3(0, WINDOW_Y, -1);
			m_NavigationWindow.dimensions = new Vector2( m_NavigationWindow.dimensions.x, 110.0f + (line + 1) * TERM_Y );
			WINDOW_Y -= m_EquipUnitWindow.dimensions.y + WINDOW_AddY;
			m_Scroll.ContentLength += m_NavigationWindow.dimensions.y + WINDOW_AddY;

		}
		else if(_type == MoneyType.Equip)
		{
			int line = 0;
			m_NavigationWindow.gameObject.SetActive( true );
			
			make_NaviItem( DungeonType.Equip, line);
			
			m_NavigationWindow.transform.localPosition = new Vector3(0, WINDOW_Y, -1);
			m_NavigationWindow.dimensions = new Vector2( m_NavigationWindow.dimensions.x, 110.0f + (line + 1) * TERM_Y );
			WINDOW_Y -= m_EquipUnitWindow.dimensions.y + WINDOW_AddY;
			m_Scroll.ContentLength += m_NavigationWindow.dimensions.y + WINDOW_AddY;
		}
	}


	void set_Window(UnitTableData _data)
	{
		m_NavigationWindow.gameObject.SetActive( true );
		int line = 0;

		List<ShopType> shopData = _data.sellShopList;
		if( shopData != null && shopData.Count != 0)
		{
			for(int i=0; i<shopData.Count; i++)
			{
				make_NaviItem(shopData[i], line++);
			}
		}

		List<StageData> visionStageData = _data.dropStageList;
		if( visionStageData != null && visionStageData.Count != 0)
		{
			for(int i=0; i<visionStageData.Count; i++)
			{
				make_NaviItem(visionStageData[i], line++);
			}
		}

		if(line == 0)
			make_NaviItem(0, line++);

		m_NavigationWindow.transform.localPosition = new Vector3(0, WINDOW_Y, -1);
		m_NavigationWindow.dimensions = new Vector2( m_NavigationWindow.dimensions.x, 110.0f + (line + 1) * TERM_Y );
		WINDOW_Y -= m_EquipUnitWindow.dimensions.y + 10.0f;
		m_Scroll.ContentLength += m_NavigationWindow.dimensions.y + 10.0f;
	}

	/// <summary>
	/// The icon's position is not set here; set_Window assigns it after sorting. The name label is
	/// switched on and the owned count is hidden.
	/// </summary>
	void make_ItemIcon(MoneyType _type, int _tableID, Transform _trans, float _size)
	{
		GameObject icon	= Instantiate( m_ItemIcon_Prefab ) as GameObject;
		
		Transform iconTr = icon.transform;
		iconTr.parent	= _trans ;
		iconTr.localScale = new Vector3(_size, _size, 1);
		
		Item_IconObj itemIconObj = icon.GetComponent<Item_IconObj>();
		itemIconObj.m_ItemName.gameObject.SetActive(true);
		itemIconObj.set_IconData(_type, _tableID);
		itemIconObj.m_Have.gameObject.SetActive(false);
		itemIconObj.GlowEffectOn( true );

		m_aItemList.Add(itemIconObj);
	}

	void make_UnitIcon(int _tableID, int _upgradeNum, Transform _trans, float _size)
	{
		GameObject icon	= Instantiate( m_UnitIcon_Prefab ) as GameObject;
		
		Transform iconTr = icon.transform;
		iconTr.parent	= _trans ;
		iconTr.localScale = new Vector3(_size, _size, 1);
		
		Unit_IconObj itemIconObj = icon.GetComponent<Unit_IconObj>();
		itemIconObj.set_UnitData(_tableID, _upgradeNum);

		m_aUnitList.Add(itemIconObj);
	}


	/// <summary>
	/// All rows sit under m_NavigationTr at x 0 and z -1, with y = -line * TERM_Y, so row 2 is at y
	/// -160.
	/// </summary>
	Navigation_Obj make_NaviObj( int _line )
	{
		

		GameObject icon	= Instantiate(m_NaviItem_Prefab ) as GameObject;
		
		Transform iconTr = icon.transform;
		iconTr.parent	= m_NavigationTr ;
		iconTr.localScale = new Vector3(1, 1, 1);
		m_naviPos.y = 0 - _line * TERM_Y;
		iconTr.localPosition = m_naviPos;
		
		return icon.GetComponent<Navigation_Obj>();
	}

	/// <summary>
	/// The four overloads differ only in which setter fills the row; each one also passes the row
	/// index to set_Back.
	/// </summary>
	void make_NaviItem(ShopType _data, int _line)
	{
		Navigation_Obj naviObj = make_NaviObj( _line );
		naviObj.set_ShopData(_data);
		naviObj.set_Back( _line );	
	}

	void make_NaviItem(DungeonType _dungeonType, int _line)
	{
		Navigation_Obj naviObj = make_NaviObj( _line );
		naviObj.set_DungeonData(_dungeonType);
		naviObj.set_Back( _line );	
	}

	void make_NaviItem(StageData _data, int _line)
	{
		Navigation_Obj naviObj = make_NaviObj( _line );
		naviObj.set_StageData(_data);
		naviObj.set_Back( _line );	
	}

	void make_NaviItem(int _data, int _line)
	{
		Navigation_Obj naviObj = make_NaviObj( _line );
		naviObj.set_CustomizeData(MoneyType.SoStn, _data);
		naviObj.set_Back( _line );	
	}

	Vector3 get_Position(int _wid, int _line)
	{
		listPos.x = START_X + TERM_X * _wid;
		listPos.y = 0 - TERM_Y * _line;
		return listPos;
	}


	/// /////////////////////////////////////////
	/// Event
	/// /////////////////////////////////////////
	private void OutEvent()
	{
		// Closes through the UI manager and then calls its BringIn_UI.
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}
}
