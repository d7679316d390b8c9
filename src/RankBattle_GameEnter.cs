/*
 * Party setup screen shown before a rank battle. It displays the player and the rival side by
 * side, lets the player pick up to five owned units, then starts the battle. The first BringIn
 * reads both RankUserData from RankBattleManager, builds icons for owned units with nonzero
 * upgradeNum, builds the rival party, loads the saved Rank party and lays it out.
 * partyUnitTableList is the shared state: set_PartyData rebuilds it in slot order from the party
 * icons, and BattleStart sends it to the server only when it differs from the saved party.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankBattle_GameEnter : UIBase
{
	public tk2dUIToggleButton m_TribeInfoBtn ;//종족표시 토글버튼
	#region User Data
	private UserMain m_pUser ;
	public Transform m_UserIconTrans ;
	private User_IconObj m_pUserIcon = null ;
	public TextReSize m_UserName ;
	public TextMesh m_UserRanking ;
	public TextMesh m_UserRankTitle ;
	public tk2dSprite[] m_aUserCombieIcon ;
	#endregion
	#region Rival Data
	public Transform m_RivalIconTrans ;
	private User_IconObj m_pRivalUserIcon = null ;
	public TextReSize m_RivalName ;
	public TextMesh m_RivalRanking ;
	public TextMesh m_RivalRankTitle;
	public tk2dSprite[] m_aRivalCombieIcon ;
	#endregion
	#region Button
	public tk2dUIItem[] m_aTypeBtn ;
	public tk2dSlicedSprite[] m_aSp_TypeBtn ;
	public tk2dSprite[] m_aSp_TypeText ;
	#endregion
	#region Unit
	public List<Unit_IconObj> m_aUnitList ;
	public Transform m_List ;
	public tk2dUIScrollableArea m_Scroll ;
	/// <summary>
	/// JobType.Max means no job filter: sort_UnitList then shows every unit.
	/// </summary>
	private JobType m_CurrentType = JobType.Max ;
	#endregion
	#region Party Data
	public List<Unit_IconObj> m_aPartyList ;
	public tk2dTextMesh m_PartyPower ;
	public Transform[] m_aPartyTr ;
	public List<int> m_PartyUnitTableList;
	public List<int> partyUnitTableList
	{
		get {return m_PartyUnitTableList;}
		set {m_PartyUnitTableList = value ;}
	}
	#endregion
	#region Rival Party
	public List<Unit_IconObj> m_aRivalPartyList ;
	public tk2dTextMesh m_RivalPartyPower ;
	public Transform[] m_aRivalPartyTr ;
	#endregion

	public tk2dUIItem m_Btn_Start ;
	[Header("[Btn Alchemy Info]")]
	public tk2dUIItem RivalBtnAlchemyInfo ;
	public tk2dUIItem MyBtnAlchemyInfo ;
	private Vector3 paritUnitListPos = Vector3.zero ;
	private RankUserData m_pMyData ;
	private RankUserData m_pEnemyData ;
	private Vector3 m_typeBtnPos ;

	public override void BringIn()
	{
		base.BringIn();

		// The top and bottom UI are set on every BringIn, while data and handlers are set up only
		// once.
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_ActPw) ;
		UIManager.instance.hide_BotBtn(true);
		m_pUser = UserMain.instance ;	

		if(m_bInit == false)
		{
			m_CurrentType = JobType.Max ;
			m_pMyData = RankBattleManager.instance.myRankData;
			m_pEnemyData = RankBattleManager.instance.battleEnemyUser ;
			set_UserInfo() ;
			set_UnitList() ;
			set_TypeBtn() ;
			load_PartyData() ;
			set_PartyData() ;
			for(int i = 0; i < m_aTypeBtn.Length ; i++)
				m_aTypeBtn[i].OnClickUIItem += click_TypeBtn ;

			m_UserRankTitle.text = TextData.RankBattleUIText[7];
			m_RivalRankTitle.text = TextData.RankBattleUIText[7];
			m_Btn_Start.OnClick += BattleStartUI ;
			RivalBtnAlchemyInfo.OnClick += OnClick_RivalAlchemyInfo ;
			MyBtnAlchemyInfo.OnClick += OnClick_MyAlchemyInfo ;

			m_TribeInfoBtn.OnToggle += TouchTribeBtnUI ;
			set_TribeSetting(GameData.bTribeInfo) ;

			m_bInit = true ;
		}
	}

	public override void backPopUp()
	{
		// Icon assets are released before the base class closes the popup.
		Release();
		base.backPopUp ();
	}

	private void set_UserInfo() {
		m_UserName.text = m_pUser.playerNickName ;
		m_UserRanking.text = string.Format(TextData.GlovalText[20], m_pMyData.RkNum) ;
		// The icon object is created once and reused; a reused icon first releases its old asset.
		if(m_pUserIcon == null) {
			m_pUserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTrans, Vector3.zero) ;
		} else {
			m_pUserIcon.Release_Asset();
		}
		m_pUserIcon.set_UserIcon(m_pUser.RepMonIdx, m_pUser.FrmIdx) ;

		m_RivalName.text = m_pEnemyData.NkNm ;
		m_RivalRanking.text = string.Format(TextData.GlovalText[20], m_pEnemyData.RkNum) ; ;
		// The rival's power is the server's MonFP value, while the player's power is summed
		// locally in set_PartyData.
		m_RivalPartyPower.text = m_pEnemyData.MonFP.ToString() ;
		if(m_pRivalUserIcon == null) {
			m_pRivalUserIcon = UIManager.instance.MakeUserIconObj(m_RivalIconTrans, Vector3.zero) ;
		} else {
			m_pRivalUserIcon.Release_Asset();
		}
		m_pRivalUserIcon.set_UserIcon(m_pEnemyData.RepMonIdx, m_pEnemyData.FrmIdx) ;
	}

	private void Release() {
		// Releases every unit, party and rival icon, then both user icons, whose references are
		// cleared.
		for(int i = m_aUnitList.Count - 1 ; i >= 0 ; i--) {
			m_aUnitList[i].Release();
		}
		for(int i = m_aPartyList.Count - 1 ; i >= 0 ; i--) {
			m_aPartyList[i].Release();
		}
		for(int i = m_aRivalPartyList.Count - 1 ; i >= 0 ; i--) {
			m_aRivalPartyList[i].Release();
		}
		if(m_pUserIcon != null) {
			m_pUserIcon.Release_Asset();
		}
		if(m_pRivalUserIcon != null) {
			m_pRivalUserIcon.Release_Asset();
		}
		m_pUserIcon = null;
		m_pRivalUserIcon = null;
	}

	// 종족정보표시에 따른 토글버튼 세팅
	private void TouchTribeBtnUI(tk2dUIToggleButton btn)
	{
		// The setting is stored in GameData so that party icons made later in make_PartyIcon
		// follow it too.
		GameData.bTribeInfo = btn.IsOn ;
		set_TribeSetting(GameData.bTribeInfo) ;
	}

	// 종족정보표시에 따른 유닛 세팅
	private void set_TribeSetting(bool _bShow)
	{
		m_TribeInfoBtn.IsOn = _bShow ;
		
		// 전체 유닛 리스트
		for(int i = 0 ; i < m_aUnitList.Count ; i++ ) {
			if( m_aUnitList[i] == null )
				continue ;
			
			TribeType _value = TribeType.None ;
			// A unit without data or table data gets TribeType.None.
			if(m_aUnitList[i].m_Data != null && m_aUnitList[i].m_Data.unitTableData != null) {
				_value = m_aUnitList[i].m_Data.unitTableData.tribeType ;
			}
			m_aUnitList[i].set_TribeIcon(_bShow, _value) ;
		}
		
		for( int i = 0 ; i < m_aRivalPartyList.Count ; i++ ) {
			if( m_aRivalPartyList[i] == null )
				continue ;
			
			TribeType _value = TribeType.None ;
			if(m_aRivalPartyList[i].m_Data != null && m_aRivalPartyList[i].m_Data.unitTableData != null) {
				_value = m_aRivalPartyList[i].m_Data.unitTableData.tribeType ;
			}
			m_aRivalPartyList[i].set_TribeIcon(_bShow, _value) ;
		}

		for( int i = 0 ; i < m_aPartyList.Count ; i++ ) {
			if( m_aPartyList[i] == null )
				continue ;
			
			TribeType _value = TribeType.None ;
			if(m_aPartyList[i].m_Data != null && m_aPartyList[i].m_Data.unitTableData != null) {
				_value = m_aPartyList[i].m_Data.unitTableData.tribeType ;
			}
			m_aPartyList[i].set_TribeIcon(_bShow, _value) ;
		}
	}

	#region Make Unit
	private void set_UnitList() {
		Dictionary<int, UnitData>.Enumerator iter = UserMain.instance.get_UnitDataDic.GetEnumerator();
		while(iter.MoveNext()) {
			if(iter.Current.Value != null) {
				// Units with upgradeNum 0 are left out of the selectable list.
				if(iter.Current.Value.upgradeNum != 0) {
					make_UnitIcon(iter.Current.Value) ;
				}
			}
		}
		sort_UnitList() ;
	}

	private void make_UnitIcon(UnitData _data) {
		Unit_IconObj iconObj = UIManager.instance.MakeUnitIconObj(m_List, Vector3.zero) ;
		iconObj.set_UnitData(_data, set_InOutPartyUnit) ;
		m_aUnitList.Add(iconObj) ;
	}
	#endregion

	private void set_TypeBtn() {
		bool bOn = false ;
		for(int i = 0; i < m_aTypeBtn.Length ; i++) {
			// The button index is compared with the JobType value cast to int, so the button order
			// must follow the JobType order.
			bOn = ( (int)m_CurrentType == i ) ;
			m_aSp_TypeBtn[i].SetSprite(bOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff) ;
			m_aSp_TypeText[i].SetSprite(TextData.getSpriteName(TextData.ButtonText_JobTypeOn, i)) ;
			m_typeBtnPos = m_aSp_TypeBtn[i].transform.localPosition ;
			// The selected button is raised to y 5, the others sit at y 3.
			m_typeBtnPos.y = bOn ? 5.0f : 3.0f ;
			m_aSp_TypeBtn[i].transform.localPosition = m_typeBtnPos ;
		}
		sort_UnitList() ;
	}

	#region UnitList Position
	private void sort_UnitList() {
		// Every icon is first hidden and parked at x -500, so units filtered out by job stay
		// invisible.
		for(int i = m_aUnitList.Count - 1 ; i >= 0 ; i--) {
			m_aUnitList[i].transform.localPosition = new Vector3(-500f, 0f, 0f) ;
			m_aUnitList[i].gameObject.SetActive(false) ;
		}
		// The list is sorted by power, then only matching units are placed, in rows of five. Seven
		// matches fill row 0 with five and row 1 with two.
		m_aUnitList.Sort(new UnitIconCompare(SortType.Power)) ;
		int nWidCnt = 0 ;
		int totalLineCnt = 0 ;
		for(int i = 0 ; i < m_aUnitList.Count ; i++) {
			if(m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max) {
				if(nWidCnt >= 5) {
					nWidCnt = 0 ;
					totalLineCnt++ ;
				}
				m_aUnitList[i].transform.localPosition = get_Position(nWidCnt++, totalLineCnt) ;
				m_aUnitList[i].gameObject.SetActive(true) ;
			}
		}
		// With totalLineCnt 1 (two rows), the length is 2 * 115 + 20 = 250. An empty list still
		// gets one row's length.
		m_Scroll.ContentLength = ((totalLineCnt + 1) * TERM) + 20 ;
	}

	private float START_X = -230.0f ;
	private float START_Y = 170.0f ;
	private float TERM = 115.0f ;
	/// <summary>
	/// The row is party size minus one and the column is the icon's sorted position; the value is
	/// the slot. For a party of 3, positions 0, 1, 2 go to slots 1, 0, 2.
	/// </summary>
	private int[,] UnitPartyPositionIndex = new int[,] { {0, 0, 0, 0, 0}, {1, 0, 0, 0, 0}, {1, 0, 2, 0, 0}, {2, 1, 3, 0, 0}, {2, 1, 3, 0, 4} } ;
	private Vector3 get_Position(int _wid, int _line) {
		paritUnitListPos.x = START_X + (_wid * TERM) ;
		paritUnitListPos.y = START_Y - (_line * TERM) ;
		return paritUnitListPos ;
	}
	#endregion

	#region PartyData
	private void load_PartyData()
	{
		// Rival icons go into the rival slots in the order of the enemy's unit list.
		for (int i = 0; i < m_pEnemyData.unitList.Count; i++) {
			make_enemyPartyIcon(i, m_pEnemyData.unitList[i]) ;
		}

		// partyCombieList is read straight after this call, so it reflects the rival's units here.
		UserMain.instance.setPartyCombieData(m_pEnemyData.unitList) ; // 조합 체크

		bool bAnim = false ;
		for(int i = 0 ; i < m_aRivalCombieIcon.Length ; i++)
		{
			// Only icons that are becoming visible now get the punch-scale animation.
			bAnim = (i < UserMain.instance.partyCombieList.Count && m_aRivalCombieIcon[i].gameObject.activeSelf == false) ; 
			m_aRivalCombieIcon[i].gameObject.SetActive(i < UserMain.instance.partyCombieList.Count) ;
			if(i < UserMain.instance.partyCombieList.Count)
			{
				m_aRivalCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType)); 
				if(bAnim)
				{
					PunchScale.Do(m_aRivalCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0, null, null);
				}
			}
		}

		// The saved Rank party, set 0, is the starting selection.
		partyUnitTableList = UserMain.instance.get_PartyInfo(DungeonType.Rank, 0);

		// IDs of units the player no longer has are dropped. The loop runs backwards so RemoveAt
		// does not shift unvisited entries.
		for(int i = partyUnitTableList.Count - 1 ; i >= 0 ; i--) {
			if(UserMain.instance.get_UnitData(partyUnitTableList[i]) == null) {
				partyUnitTableList.RemoveAt(i) ;
			}
		}

		for(int i = 0 ; i < partyUnitTableList.Count ; i++) {
			// These icons are placed in slots by list order for now; set_PartyData re-parents them
			// into their final slots.
			make_PartyIcon(UserMain.instance.get_UnitData(partyUnitTableList[i]), m_aPartyTr[i]) ;
		}
		// Units already in the party are shown as selected in the full list.
		for(int i = 0 ; i < m_aUnitList.Count ; i++) {
			if(partyUnitTableList.Contains(m_aUnitList[i].tableID)) {
				m_aUnitList[i].set_CheckSelect(true) ;
			}
		}
	}

	private void set_PartyData()
	{
		// The party is rebuilt from the icons, sorted by Index, so the list is cleared first.
		m_aPartyList.Sort(new UnitIconCompare(SortType.Index)) ;
		partyUnitTableList.Clear() ;

		int[] aList = new int[m_aPartyList.Count] ;
		List<int> tableIDList = new List<int>() ;//조합 체크
		int nIdx = 0 ;
		int nTotalPower = 0 ;
		for(int i = 0; i < m_aPartyList.Count ; i++) {
			nIdx = UnitPartyPositionIndex[m_aPartyList.Count - 1, i] ;
			Transform tempTr = (m_aPartyList[i] as Unit_IconObj).transform ;
			tempTr.parent = m_aPartyTr[nIdx] ;
			tempTr.localPosition = DefineClass.gUIZFrontPos ;

			// aList is filled by slot, so partyUnitTableList ends up in slot order rather than
			// icon order.
			aList[nIdx] = m_aPartyList[i].m_Data.unitTableID ;
			tableIDList.Add(m_aPartyList[i].m_Data.unitTableID) ;//조합 체크
		}

		// The player's combination icons are recomputed from the current party on every change.
		UserMain.instance.setPartyCombieData(tableIDList) ; // 조합 체크

		bool bAnim = false ;
		for(int i = 0 ; i < m_aUserCombieIcon.Length ; i++)
		{
			bAnim = (i < UserMain.instance.partyCombieList.Count && m_aUserCombieIcon[i].gameObject.activeSelf == false) ; 
			m_aUserCombieIcon[i].gameObject.SetActive(i < UserMain.instance.partyCombieList.Count) ;
			if(i < UserMain.instance.partyCombieList.Count)
			{
				m_aUserCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType)); 
				if(bAnim)
				{
					PunchScale.Do(m_aUserCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0, null, null);
				}
			}
		}

		// The total power is each unit's power plus its combination battle points. For example,
		// units 1000+50 and 800+0 give 1850.
		for(int i = 0 ; i < aList.Length ; i++) {
			partyUnitTableList.Add(aList[i]) ;
			nTotalPower += UserMain.instance.get_UnitData(aList[i]).power ;
			nTotalPower += UserMain.instance.get_UnitData(aList[i]).get_UnitCombieBattlePoint() ;
		}

		m_PartyPower.text = nTotalPower.ToString();

	}

	/// <summary>
	/// This is the click callback for icons in the full unit list. A selected unit is removed; an
	/// unselected one is added while the party has fewer than five, otherwise a popup is shown. The
	/// unit added is GameData.PartySelectUnit, placed under slot 0 until set_PartyData repositions
	/// it.
	/// </summary>
	private void set_InOutPartyUnit(Unit_IconObj _obj) {
		if(_obj.m_bIsSelect) {
			set_OutPartyUnit() ;
		} else {
			if(m_aPartyList.Count < 5) {
				_obj.set_CheckSelect(!_obj.m_bIsSelect) ;
				make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[0]) ;
			} else {
				PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]) ;
			}
		}
		set_PartyData() ;
	}

	/// <summary>
	/// Finds the party icon whose table ID matches GameData.PartySelectUnit. It unticks that unit
	/// in the full list, releases and destroys the icon, and removes it. The loop stops after the
	/// first match, so the index shift from Remove does no harm.
	/// </summary>
	private void set_OutPartyUnit() {
		for(int i = 0 ; i < m_aPartyList.Count ; i++) {
			if(m_aPartyList[i].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID) {
				for(int j = 0 ; j < m_aUnitList.Count ; j++) {
					if(m_aPartyList[i].m_Data.unitTableID == m_aUnitList[j].m_Data.unitTableID) {
						m_aUnitList[j].set_CheckSelect(false) ;
					}
				}
				m_aPartyList[i].Release() ;
				Destroy(m_aPartyList[i].gameObject) ;

				m_aPartyList.Remove(m_aPartyList[i]) ;
				break ;
			}
		}
		set_PartyData() ;
	}

	private Unit_IconObj make_PartyIconObj(Transform _parent) {
		return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
	}

	private void make_PartyIcon(UnitData _data, Transform _parent) {
		Unit_IconObj icon = make_PartyIconObj(_parent) ;
		// Clicking a party icon calls set_OutPartyUnit.
		icon.set_UnitData(_data, set_OutPartyUnit) ;

		// 공격 방어 종족 아이콘 출력
		if(_data != null && GameData.bTribeInfo)
		{
			UnitTableData unitTable = TableDataManager.instance.get_UnitTable(_data.unitTableID);
			if(unitTable != null)
			{
				icon.set_TribeIcon(GameData.bTribeInfo, unitTable.tribeType);
			}
		}
		m_aPartyList.Add(icon) ;
	}

	private void make_enemyPartyIcon(int nIndex, UnitData _data) {
		Unit_IconObj icon = make_PartyIconObj(m_aRivalPartyTr[nIndex].transform) ;
		// Rival icons get no click callback.
		icon.set_UnitData(_data) ;
		m_aRivalPartyList.Add(icon) ;
	}
	#endregion

	#region Button Action
	private void click_TypeBtn(tk2dUIItem _typeBtn) {
		JobType curType = JobType.Max ;
		// Buttons 0 to 3 map to Tanker, Dealer, Supporter and all units. Clicking the current type
		// again returns early, with no re-sort.
		if(_typeBtn == m_aTypeBtn[0]) {
			curType = JobType.Tanker ;
		} else if(_typeBtn == m_aTypeBtn[1]) {
			curType = JobType.Dealer ;
		} else if(_typeBtn == m_aTypeBtn[2]) {
			curType = JobType.Supporter ;
		} else if(_typeBtn == m_aTypeBtn[3]) {
			curType = JobType.Max ;
		}
		if(curType == m_CurrentType) return ;
		m_CurrentType = curType ;
		set_TypeBtn() ;
	}

	private void BattleStartUI() {
		if(partyUnitTableList.Count <= 0) {
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]) ;
			return ;
		}
		// The warning appears only when the player owns at least five units, no tutorial is
		// running, and the party has fewer than five. Choosing Yes in the popup starts the battle
		// anyway.
		if(UserMain.instance.get_UnitCount() >= 5 && TutoManager.instance.IsPlay == false && partyUnitTableList.Count < 5) {// 편성미달 알림
			PopupData data = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data);
			return ;
		}
		BattleStart();
	}

	private void receiveStartResult(PopResult _res, object _param) {
		if(_res == PopResult.Yes) {
			BattleStart();
		}
	}

	private void BattleStart() {
		int[] tableIDArray = new int[partyUnitTableList.Count] ;
		List<int> prevPartyData = UserMain.instance.get_PartyInfo(DungeonType.Rank, 0) ;
		// The party counts as unchanged when the count matches and every current ID is in the
		// saved list. Saved [3,5] and current [5,3] are unchanged, so nothing is sent.
		bool isDiffParty = (prevPartyData.Count != partyUnitTableList.Count) ;
		if (isDiffParty == false) {
			for(int i = 0 ; i < partyUnitTableList.Count ; i++) {
				tableIDArray[i] = partyUnitTableList[i] ;
				if(prevPartyData.Contains(partyUnitTableList[i]) == false) {
					isDiffParty = true ;
				}
			}
		}
		if(isDiffParty) {
			NetManager.instance.send_SetParties(0, partyUnitTableList, resultPartySend) ;
		} else {
			UserBattleStart() ;
		}
	}

	private void resultPartySend(Dictionary<string , object> _data) {
		// Once the server has answered, the battle starts and the new party is stored locally as
		// the Rank party.
		UserBattleStart() ;
		UserMain.instance.set_PartyInfo(DungeonType.Rank, 0, partyUnitTableList) ;
	}

	private void UserBattleStart()
	{
		// The battle receives this same list object, not a separate list.
		GameData.battlePartyList = partyUnitTableList ;

		RankBattleManager.instance.startRankBattle();
	}

	private void OnClick_RivalAlchemyInfo()
	{
		List<UnitData> unitList = RankBattleManager.instance.battleEnemyUser.unitList ;
		Dictionary<int, List<AlchemyData>> equipAlchemyDic = RankBattleManager.instance.battleEnemyUser.EquipAlcyemyDic ;
		Open_alchemysInfoLstUI(unitList, equipAlchemyDic) ;
	}

	private void OnClick_MyAlchemyInfo()
	{
		// Built from the current party. Units with no alchemy list get no dictionary entry.
		List<UnitData> unitList = new List<UnitData>() ;
		Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>() ;
		for(int i = 0 ; i < partyUnitTableList.Count ; i++) {
			int tableID = partyUnitTableList[i] ;
			unitList.Add(UserMain.instance.get_UnitData(tableID)) ;
			List<AlchemyData> alchemyList = UserMain.instance.GetEquipAlchemyDataList(tableID) ;
			if(alchemyList != null) {
				equipAlchemyDic[tableID] = alchemyList ;
			}
		}
		Open_alchemysInfoLstUI(unitList, equipAlchemyDic) ;
	}

	private void Open_alchemysInfoLstUI(List<UnitData> _unitList, Dictionary<int, List<AlchemyData>> _equipAlchemyDic)
	{
		// The alchemy popup is created as a child of this UI, at z -1100.
		GameObject obj = Instantiate(Resources.Load("UI_RH/RankBattleUI/UI_RankAlchemyInfo")) as GameObject ;
		obj.transform.parent = transform ;
		obj.transform.localPosition = new Vector3(0f, 0f, -1100f) ;
		UI_RankAlchemyInfo script = obj.GetComponent<UI_RankAlchemyInfo>() ;
		script.SetData(_unitList, _equipAlchemyDic) ;
	}
	#endregion
}
