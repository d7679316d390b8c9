/*
 * Runs the guild boss raid entry screen, where the player sees the stage, boss icon and remaining
 * entries, builds a party of up to five units and starts the raid. BringIn sets up the screen
 * once, in this order: stage data, the unit grid, the job filter, the saved party, then the party
 * layout. Clicking a grid icon or a party icon goes to set_InOutPartyUnit or set_OutPartyUnit.
 * Each of these ends in set_PartyData, which rebuilds partyUnitTableList, the combination icons
 * and the party power from m_aPartyList. StageStart sends the raid request, and its reply releases
 * this UI and switches the main state to raid loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UI_BossRaidEnterRH : UIBase
{
	int m_nStageIndex;

	GuildRaidData	m_pRaidData;
	#region boss icon
	public tk2dSprite	m_bossIcon;
	string	m_sImgName;
	/// <summary>
	/// Sprite number from the boss's assetID / 10 that is currently loaded or being loaded. Zero
	/// means none yet.
	/// </summary>
	int	iconSpriteID = 0;
	#endregion
	#region raid cnt
	/// <summary>
	/// Entries still allowed, copied from the raid data. StageStartUI blocks the start when it is
	/// zero or less.
	/// </summary>
	int	m_nLeftCount;
	StageTableData	m_StageData;
	public TextMesh	m_StageTitle;
	public TextMesh	m_EnterCountText;
	#endregion
	#region tap
	TapEquipWindow_RH	m_TapEquipWindow_RH;
	public GameObject	m_pTapEquipObj;
	public Transform	m_tapEquipWinTrans;
	/// <summary>
	/// Tap skill index when the screen first opened. StageStart compares it to decide whether to
	/// write PlayerPrefs.
	/// </summary>
	int	m_nStartSelectTapSkillIDX;
	#endregion
	#region unitList
	public tk2dUIItem[] 	m_aTypeBtn;
	public tk2dSlicedSprite[] m_aSp_TypeBtn;
	public tk2dSprite[]	m_aSP_TypeText;

	public List<Unit_IconObj>	m_aUnitList;
	public GameObject 	m_UnitIconPrefab;
	public Transform	m_List;
	public tk2dUIScrollableArea	m_Scroll;
	JobType	m_CurrentType;
	#endregion
	#region party
	public List<Unit_IconObj>	m_aPartyList;
	public TextMesh	m_PartyPowerTitle;
	public TextMesh	m_PartyPower;
	public Transform[] m_aPartyTr;
	public List<int>	m_PartyUnitTableList;

	// combie
	public tk2dSprite[]	m_aCombieIcon;

	// button
	public tk2dUIItem m_StageStart;
	public tk2dUIItem m_BtnOut;

	// combie btn
	public tk2dUIItem m_unitCombieBtn;
	public tk2dUIItem m_combieInfoBtn;
	public Transform m_combieInfoTrans;		// 최초에는 등록된 것 없음
	PartyCombieInfo m_combieInfoObj;
	#endregion

	Vector3	m_typeBtnPos;

	#region values
	/// <summary>
	/// Grid layout for unit icons: column 0 sits at START_X, row 0 at START_Y, and each step moves
	/// TERM units.
	/// </summary>
	float	START_X = -240;
	float	START_Y = 130;
	float	TERM = 119;
	#endregion

	/// <summary>
	/// Row is the party size minus one and column is the icon's position after sorting by index;
	/// the value is the slot in m_aPartyTr. With three members the row is {1,0,2}, so the first
	/// icon goes to slot 1, the second to slot 0 and the third to slot 2. Every row fills slots 0
	/// to size-1 exactly once.
	/// </summary>
	int[,] UnitPartyPositionIndex  = new[,]{
		{0, 0, 0, 0, 0},
		{1, 0, 0, 0, 0},
		{1, 0, 2, 0, 0},
		{2, 1, 3, 0, 0},
		{2, 1, 3, 0, 4}
	};

	#region property
	public int stageIndex
	{
		get { return m_nStageIndex; }
		set { m_nStageIndex = value; }
	}

	public List<int> partyUnitTableList
	{
		get { return m_PartyUnitTableList; }
		set { m_PartyUnitTableList = value; }
	}

	#endregion

	#region set value
	void Start()
	{
		for(int i = 0; i < m_aTypeBtn.Length; i++)
		{
			m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
		}


		m_StageStart.OnClick		+= StageStartUI;

		// combie unit btn
		m_unitCombieBtn.OnClick		+= TouchUnitCombie;
		m_combieInfoBtn.OnDown		+= TouchDownCombieInfo;
		m_combieInfoBtn.OnUp		+= TouchUpCombieInfo;

		// main
		m_BtnOut.OnClick		+= TouchBtnOutUI;

		reset_CombieBtn();
	}

	void reset_CombieBtn()
	{
		// The hold-to-view combination info button only appears when the party has at least one
		// member.
		m_combieInfoBtn.gameObject.SetActive( m_aPartyList.Count > 0);
	}

	public void TapSlotChangeDel(int _nIDX)
	{
		// Passed to the tap equip window as its slot-change callback, so a selection there goes
		// straight into GameData.
		GameData.battleTapSkillIDX = _nIDX;
	}
	#endregion

	#region default ui
	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_TopUI(false);

		m_pRaidData = GuildManager.instance.guildRaidData;

		// The grid, party and tap window are built only on the first BringIn. Later calls only
		// refresh the tap slots and the entry count.
		if( m_bInit == false )
		{
			m_bInit = true;

			// Max selects the "all jobs" filter, so the first layout shows every unit.
			m_CurrentType = JobType.Max;

			if( m_TapEquipWindow_RH == null )
			{
				GameObject	objEquip = Instantiate(m_pTapEquipObj)as GameObject;
				objEquip.transform.parent = m_tapEquipWinTrans;
				objEquip.transform.localPosition = Vector3.zero;
				m_TapEquipWindow_RH = objEquip.GetComponent<TapEquipWindow_RH>();
			}
			m_TapEquipWindow_RH.set_TapEquipWindow(true, GameData.battleTapSkillIDX, TapSlotChangeDel);
			m_TapEquipWindow_RH.updateSlotListItem();
			m_nStartSelectTapSkillIDX = GameData.battleTapSkillIDX;

			// set_UnitList has to run before load_PartyData, which marks grid icons and in
			// tutorials fills the party from them.
			set_StageData();
			set_UnitList();

			set_TypeBtn();
			load_PartyData();			/* data reset */
			set_PartyData();			/* ui reset */
		}
		else
		{
			m_TapEquipWindow_RH.updateSlotListItem();
		}

		set_LimitEnterText();
	}

	void set_LimitEnterText()
	{
		m_nLeftCount	= m_pRaidData.RaidEnterCnt;
		m_EnterCountText.text = TextData.FormatText( TextData.StatInfoText[9], m_nLeftCount, DefineClass.MAX_BossRaidNUM);
	}

	public override void refreshValue()
	{
		base.refreshValue();

		set_LimitEnterText();
	}

	public override void backPopUp()
	{
		base.backPopUp();

		// Frees the boss icon collection. The grid and party icons are released back to front.
		if( string.IsNullOrEmpty(m_sImgName) == false)
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
		}

		if( m_combieInfoObj != null)
		{
			m_combieInfoObj.Release();
		}

		for (int i = m_aUnitList.Count - 1; i >= 0 ; i--)
		{
			m_aUnitList[i].Release();
		}

		for (int i = m_aPartyList.Count - 1; i >= 0 ; i--)
		{
			m_aPartyList[i].Release();
		}
	}

	void set_StageData()
	{
		stageIndex		= GameData.SelectStage.stageIndex;
		m_StageData		= TableDataManager.instance.get_StageTableData(stageIndex);
		m_StageTitle.text = m_StageData.stageName;

		m_nLeftCount	= m_pRaidData.RaidEnterCnt;
		m_EnterCountText.text = TextData.FormatText( TextData.StatInfoText[9], m_nLeftCount, DefineClass.MAX_BossRaidNUM);

		GuildRaidTableData	rtData	= TableDataManager.instance.get_GuildRaidTableData(m_StageData.stageIndex);
		UnitTableData	uData	= TableDataManager.instance.get_UnitTable(rtData.BossMonIdx);

		// Example: an assetID of 1234 gives sprite 123. The collection is reloaded only when this
		// differs from the current sprite, so an assetID below 10 gives 0 and starts no load.
		int	reqSprIdx = uData.assetID / 10;
		if( reqSprIdx != iconSpriteID )
		{
			iconSpriteID = reqSprIdx;

			if( string.IsNullOrEmpty(m_sImgName) == false)
			{
				AssetManager.instance.ReleaseAsset(m_sImgName);
			}

			// The icon stays hidden until imageLoadComDel runs for the loaded collection.
			m_bossIcon.gameObject.SetActive( false);
			m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);
		}
	}

	void imageLoadComDel(string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		// Picks the sprite named by the decimal form of iconSpriteID inside the loaded collection.
		AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, iconSpriteID.ToString());
	}
		
	Vector3 get_Position(MoneyType _type, int _cnt)
	{
		float	start_X = 0, width = 0;
		if( _type == MoneyType.Mon )
		{
			start_X		= -160;
			width 		= 85;
		}
		else
		{
			start_X		= -155;
			width 		= 95;
		}

		float xPos  = start_X + width * _cnt;
		return new Vector3(xPos, 0, -10);
	}

	#endregion

	#region UnitList
	void set_UnitList()
	{
		var	enumerator = UserMain.instance.get_UnitDataDic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if (enumerator.Current.Value != null)
			{
				// Only units with a non-zero upgradeNum get a grid icon.
				if (enumerator.Current.Value.upgradeNum != 0)
				{
					make_UnitIcon (enumerator.Current.Value);
				}
			}
		}

		sort_UnitList();
	}

	void make_UnitIcon(UnitData _data)
	{
		GameObject obj = Instantiate(m_UnitIconPrefab)as GameObject;
		Transform Ltr = obj.transform;
		Ltr.parent = m_List;
		Ltr.localScale = Vector3.one;
		Unit_IconObj	pObj = obj.GetComponent<Unit_IconObj>();
		// Clicking a grid icon calls set_InOutPartyUnit.
		pObj.set_UnitData(_data, set_InOutPartyUnit);
		m_aUnitList.Add(pObj);
	}
	#endregion

	#region TypeBtn
	void set_TypeBtn()
	{
		bool	IsSelect = false;
		string	selectTypeText = null;
		string	selectSpriteType = null;

		for (int i = 0; i < m_aTypeBtn.Length; i++)
		{
			// A button counts as selected when its array index equals the integer value of
			// m_CurrentType.
			IsSelect = (i == (int)m_CurrentType);

			selectSpriteType = IsSelect ? TextData.CommonButton_eOn : TextData.CommonButton_eOff;
			selectTypeText	= TextData.getSpriteName(TextData.ButtonText_JobTypeOn, i);

			m_aSp_TypeBtn[i].SetSprite(selectSpriteType);
			m_aSP_TypeText[i].SetSprite(selectTypeText);
		}

		// Every filter change lays out the grid again.
		sort_UnitList();
	}

	void click_TypeBtn(tk2dUIItem _typeBtn)
	{
		JobType	newType = JobType.Max;
		// Buttons 0 to 3 map to Tanker, Dealer, Supporter and Max (all). Any other sender also
		// leaves Max.
		if( _typeBtn == m_aTypeBtn[0])
			newType = JobType.Tanker;
		else if( _typeBtn == m_aTypeBtn[1])
			newType = JobType.Dealer;
		else if( _typeBtn == m_aTypeBtn[2])
			newType = JobType.Supporter;
		else if( _typeBtn == m_aTypeBtn[3])
			newType = JobType.Max;


		// Clicking the active filter again does nothing.
		if( newType == m_CurrentType)
			return;

		m_CurrentType = newType;
		set_TypeBtn();
	}

	int get_EliteResetGobell(int _nStgIDX)
	{
		int		reset_cnt	 = UserMain.instance.EliteStgResetCnt(_nStgIDX);
		ShopTableData pData	 = TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt);
		return	pData.get_ResetNum(reset_cnt);
	}
	#endregion

	#region Game_Start
	void StageStartUI()
	{
		// The checks run in order: empty party, then no entries left, then an under-filled party.
		// Only the last one offers a choice instead of just a message.
		if( partyUnitTableList.Count <= 0 )
		{
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}

		if( m_nLeftCount <= 0 )
		{
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[26]);
			return;
		}

		// If the player owns at least five units and no tutorial is running, a party under five
		// asks for confirmation. receiveStartResult continues only on Yes.
		if( UserMain.instance.get_UnitCount() >= 5 && TutoManager.instance.IsPlay == false && partyUnitTableList.Count < 5)
		{
			PopupData	popData = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
			return;
		}

		StageStart();
	}

	void receiveStartResult(PopResult _res, object _param)
	{
		if( _res == PopResult.Yes)
		{
			StageStart();
		}
	}

	void StageStart()
	{
		int[] aPartyList = new int[partyUnitTableList.Count];
		for (int i = 0; i < partyUnitTableList.Count; i++)
		{
			aPartyList[i] = partyUnitTableList[i];
		}

		// The tap slot is written to PlayerPrefs only when it changed since the screen opened.
		if( m_nStartSelectTapSkillIDX != GameData.battleTapSkillIDX)
		{
			PlayerPrefs.SetInt(UserMain.instance.SaveTapSlotName, GameData.battleTapSkillIDX);
		}
		GameData.battlePartyList = partyUnitTableList;
		UserMain.instance.set_PartyInfo(m_StageData.dungeonType, m_StageData.stageIndex, partyUnitTableList);

		// Nothing moves on until the server replies to receive_StageStart.
		NetManager.instance.Send_GuildRaidStart(m_StageData.stageIndex, receive_StageStart);
	}

	void receive_StageStart(Dictionary<string, object> _pData)
	{
		// int	RaidEnterCnt
		// int	BossHp
		// object RaidBoss

		GuildManager.instance.set_GuildRaidData( JsonDecode.toInt(JsonKey.RaidEnterCnt, _pData), JsonDecode.toInt(JsonKey.BossHp, _pData));
		UIManager.instance.save_UI();

		Dictionary<string, object>	pStageData = JsonDecode.toDic(JsonKey.RaidBoss, _pData);
		StageManager.instance.load_BossStageData(pStageData);

		UIManager.instance.showLoading(true);
		UIManager.instance.hide_BotBtn(true);
		// All UI is released before the state switch, so this screen does not stay alive into the
		// battle.
		UIManager.instance.release_AllUI();
		Main.instance.set_State(MainState.LoadRaidBattle);

		ThirdPartyManager.instance.setDungeonBattlestart(m_StageData);
	}

	#endregion

	#region Party

	void load_PartyData()
	{
		partyUnitTableList 	= UserMain.instance.get_PartyInfo(m_StageData.dungeonType, m_StageData.stageIndex);
		for( int i = partyUnitTableList.Count - 1; i >= 0 ; i--)
		{
			// Saved ids whose unit data no longer exists are dropped. The loop runs backwards so
			// RemoveAt does not skip entries.
			if( UserMain.instance.get_UnitData( partyUnitTableList[i]) == null )
			{
				partyUnitTableList.RemoveAt(i);
			}
		}

		// During a tutorial, except on stage 65, a party that is all zeros is replaced with the
		// first five grid units. All() is also true for an empty list, so an empty party is filled
		// too. The grid at this point is sorted by power.
		if( TutoManager.instance.IsPlay && stageIndex != 65 &&
			partyUnitTableList.All(x => x == 0))
		{
			partyUnitTableList.Clear();

			for (int i = 0; i < 5; i++)
			{
				if( i < m_aUnitList.Count)
				{
					partyUnitTableList.Add(m_aUnitList[i].tableID);
				}
			}
		}

		for (int i = 0; i < partyUnitTableList.Count; i++)
		{
			// Icons go into slots 0, 1, 2 in list order, and set_PartyData moves them to their
			// mapped slots afterwards.
			make_PartyIcon( UserMain.instance.get_UnitData(partyUnitTableList[i]), m_aPartyTr[i]);
		}

		for (int i = 0; i < m_aUnitList.Count; i++)
		{
			if( partyUnitTableList.Contains(m_aUnitList[i].tableID))
				m_aUnitList[i].set_CheckSelect(true);
		}
	}

	void set_PartyData()
	{
		m_aPartyList.Sort( new UnitIconCompare(SortType.Index));

		// partyUnitTableList is rebuilt from scratch in slot order. Example: with {1,0,2}, the
		// first sorted unit's id ends up at index 1.
		partyUnitTableList.Clear();

		int[]	aSelectedList = new int[m_aPartyList.Count];
		List<int> aIdxList = new List<int>();

		int	partyNum	= 0;
		int spfp		= 0;
		for (int i = 0; i < m_aPartyList.Count ; i++)
		{
			// set party ui
			partyNum	= UnitPartyPositionIndex[m_aPartyList.Count - 1, i];

			Transform tr = m_aPartyList[i].transform;
			tr.parent = m_aPartyTr[partyNum].transform;
			tr.localScale = Vector3.one;
			tr.localPosition = DefineClass.gUIZFrontPos;

			// set data
			aSelectedList[partyNum] = m_aPartyList[i].m_Data.unitTableID;
			aIdxList.Add(m_aPartyList[i].m_Data.unitTableID);
		}

		reset_CombieBtn();

		UserMain.instance.setPartyCombieData( aIdxList);
		bool IsNewData = false;

		for( int i = 0 ; i < m_aCombieIcon.Length ; ++i )
		{
			// An icon counts as new when its index is inside the combination list and it was
			// hidden before this call. Only those icons get the punch animation.
			IsNewData = (i < UserMain.instance.partyCombieList.Count) && (m_aCombieIcon[i].gameObject.activeSelf == false);

			m_aCombieIcon[i].gameObject.SetActive( i < UserMain.instance.partyCombieList.Count);

			if( i < UserMain.instance.partyCombieList.Count)
			{
				m_aCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData( UserMain.instance.partyCombieList[i]).statType));

				if( IsNewData)
				{
					PunchScale.Do(m_aCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0, null, null);
				}
			}
		}

		for( int i = 0 ; i < aSelectedList.Length ; ++i )
		{
			partyUnitTableList.Add(aSelectedList[i]);

			// Party power adds each member's power and its combination battle point. Every id here
			// must still have unit data.
			spfp += UserMain.instance.get_UnitData( aSelectedList[i]).power +
					UserMain.instance.get_UnitData( aSelectedList[i]).get_UnitCombieBattlePoint();
		}

		m_PartyPowerTitle.text = TextData.StageUIText[3];
		m_PartyPower.text = spfp.ToString();
	}

	public void set_InOutPartyUnit( Unit_IconObj _obj)
	{
		// A unit already selected is removed through set_OutPartyUnit. Otherwise it is added only
		// if the party has fewer than five members.
		if( _obj.m_bIsSelect )
		{
			set_OutPartyUnit();
		}
		else
		{
			if( m_aPartyList.Count < 5 )
			{
				_obj.set_CheckSelect(!_obj.m_bIsSelect);
				// The new party icon is built from GameData.PartySelectUnit, not from _obj. It
				// goes into the next free slot until set_PartyData moves it to its mapped slot.
				make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count]);
			}
			else
			{
				PopUpManager.instance.addTimePopDialog( TextData.StageUIText[4]);
			}
		}

		set_PartyData();
	}

	void set_OutPartyUnit()
	{
		for( int i = 0 ; i < m_aPartyList.Count ; ++i )
		{
			// Finds the party member whose id matches GameData.PartySelectUnit, clears the check
			// on its grid icon, and destroys it. The break stops the loop right after the list has
			// changed.
			if( m_aPartyList[i].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
			{
				for (int n = 0; n < m_aUnitList.Count; n++)
				{
					if( m_aPartyList[i].m_Data.unitTableID == m_aUnitList[n].m_Data.unitTableID)
					{
						m_aUnitList[n].set_CheckSelect(false);
					}
				}

				m_aPartyList[i].Release();
				Destroy(m_aPartyList[i].gameObject);
				m_aPartyList.Remove(m_aPartyList[i]);

				break;
			}
		}

		set_PartyData();
	}

	void make_PartyIcon(UnitData _data, Transform _tr)
	{
		GameObject	obj =  Instantiate(m_UnitIconPrefab, Vector3.zero, Quaternion.identity)as GameObject;
		Unit_IconObj	IconObj = obj.GetComponent<Unit_IconObj>();
		IconObj.transform.parent = _tr;
		IconObj.transform.localScale = Vector3.one;

		// Clicking a party icon removes it through set_OutPartyUnit.
		IconObj.set_UnitData(_data, set_OutPartyUnit);
		m_aPartyList.Add(IconObj);
	}

	#endregion

	#region Sort_ReSizeList

	void sort_UnitList()
	{
		for (int i = (m_aUnitList.Count-1); i >= 0; i--)
		{
			// Every icon is hidden and moved aside first, so icons filtered out stay off the grid.
			m_aUnitList[i].transform.localPosition = new Vector3(-500,0,0);
			m_aUnitList[i].gameObject.SetActive(false);
		}

		m_aUnitList.Sort(new UnitIconCompare(SortType.Power));

		int wid = 0;
		int	line = 0;
		for (int i = 0; i < m_aUnitList.Count; i++)
		{
			if( m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType
				|| m_CurrentType == JobType.Max )
			{
				// Rows hold five icons. With seven matches, the sixth and seventh go to row 1.
				if( wid >= 5)
				{
					wid = 0;
					line++;
				}

				m_aUnitList[i].transform.localPosition = get_Position( wid++, line);

				m_aUnitList[i].gameObject.SetActive(true);
			}
		}

		// Example: two rows give a scroll length of 2 * (119 * 0.8) + 15 = 205.4.
		m_Scroll.ContentLength = (line + 1) * (TERM* 0.8f) + 15;
	}

	Vector3 get_Position(int _wid, int _line)
	{
		// Example: column 2, row 1 gives x = -240 + 238 = -2 and y = 130 - 119 = 11.
		float Xpos = START_X + _wid * TERM;
		float Ypos = START_Y - _line * TERM;
		return new Vector3(Xpos, Ypos ,-10);
	}

	void TouchUnitCombie()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.UnitPartyCombieBookPopup, null);
	}

	void TouchDownCombieInfo()
	{
		if( m_combieInfoObj == null )
		{
			// The info panel is loaded from Resources on the first press and reused afterwards. It
			// shows only while the button is held down.
			GameObject	obj = Instantiate(Resources.Load("UI_RH/UnitUI/PartyCombieInfo")) as GameObject;
			obj.transform.parent			= m_combieInfoTrans;
			obj.transform.localPosition	= Vector3.zero;
			m_combieInfoObj			= obj.GetComponent<PartyCombieInfo>();
		}

		m_combieInfoObj.gameObject.SetActive(true);
	}

	void TouchUpCombieInfo()
	{
		// Relies on TouchDownCombieInfo having created the panel first.
		m_combieInfoObj.gameObject.SetActive(false);
	}

	// main
	void TouchBtnOutUI()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}
	#endregion

	#region receive net
	public override void PartyAdd(PartyCombieTableData _pData)
	{
		// 참여 유닛 추가

		List<int>	tempList = _pData.aCombieUnit.ToList();
		// Leaves only the combination units not yet in the party, then calls PartyAddRemove on
		// their grid icons.
		for (int i = tempList.Count - 1; i >= 0 ; i--)
		{
			for( int m = 0 ; m < m_aPartyList.Count ; ++m )
			{
				if (m_aPartyList[m].m_Data.unitTableID == tempList[i])
				{
					tempList.RemoveAt(i);
					break;
				}
			}
		}

		for (int i = 0; i < tempList.Count; i++)
		{
			for (int n = 0; n < m_aUnitList.Count; n++)
			{
				if( m_aUnitList[n].m_Data.unitTableID == tempList[i])
				{
					m_aUnitList[n].PartyAddRemove();
				}
			}
		}
	}

	public override void PartyRemove(PartyCombieTableData _pData)
	{
		// 참여 유닛 삭제
		for (int i = 0; i < _pData.aCombieUnit.Length; i++)
		{
			// Calls PartyAddRemove on each party icon that belongs to the combination.
			for( int m = 0 ; m < m_aPartyList.Count ; ++m )
			{
				if (m_aPartyList[m].m_Data.unitTableID == _pData.aCombieUnit[i])
				{
					m_aPartyList[m].PartyAddRemove();
				}
			}
		}
	}
	#endregion
}
