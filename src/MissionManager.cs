/*
 * Keeps the client's missions in lists grouped by mission type, fills them from server replies and
 * keeps them in step with later progress. get_AllEventData clears everything and requests all
 * missions. Its reply handler routes each entry into a list through setMissionData, stores
 * special-dungeon progress, then runs the caller's callback. Later progress arrives as index/count
 * pairs: updateMissionData derives the type from the index, finds or creates the entry, re-sorts,
 * and may show or queue a completion popup or start a tutorial check. Most list changes recompute
 * the claimable state through check_MissionAlramState and pass it to the one registered icon
 * delegate. MissionCompare orders the combined list by the status ranks in SortValue.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MissionManager
{
	#region Value
	/// <summary>
	/// Rank per status, indexed by (int)MissionSta in MissionCompare.sortComplete, where a lower
	/// rank sorts first. For example, status 0 has rank 1 and status 1 has rank 0, so a status-1
	/// mission is placed before a status-0 one. With seven entries, only status values 0 to 6 can
	/// be ranked, and a larger value would throw IndexOutOfRangeException.
	/// </summary>
	public int[] SortValue = new int[]{1 , 0 , 3 , 2 , 4 , 4 , 4};
	/// <summary>
	/// Holds a single icon callback: addAlramDelegate ignores later ones until initMission sets
	/// this back to null.
	/// </summary>
	private AlramIconStateDelegate m_alramDel = null;
	/// <summary>
	/// Has one key for each of Daily, Week and Month, created in initMission. Lookups, sorting and
	/// getDialyMissionData index this dictionary directly, so any other type as a key throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<MissionType,List<MissionData>> m_DialyMissionList = new Dictionary<MissionType, List<MissionData>> ();
	/// <summary>
	/// One shared list for OneTime, Always, Active, OneTime_2 and OneTime_3 missions, sorted with
	/// MissionCompare.
	/// </summary>
	private List<MissionData> m_TotalMissionList = new List<MissionData>();
	private List<MissionData> m_LoginMissionList = new List<MissionData> ();
	private List<MissionData> m_DailyEventMissionList = new List<MissionData>();
	private List<MissionData> m_SpecialMissionList = new List<MissionData>();
	/// <summary>
	/// Per-tab claimable flags rebuilt by check_MissionAlramState: one slot for each of (int)Daily,
	/// Week and Month, with slot 0 also set by daily events and slot 3 by the combined or special
	/// lists.
	/// </summary>
	public bool[] isComMissionTypes = new bool[4]{false,false,false,false};

	/// <summary>
	/// Callback stored by updateLoginMission and run by ReceiveLoginMissionData once the login
	/// mission list is reloaded.
	/// </summary>
	private voidDel m_DailyEventMissionUpdateDel = null;

	private List<MissionData> m_Challenge7MissionList = new List<MissionData>();
	/// <summary>
	/// Recomputed by updateChallengeDay and exposed through onChallengeAlram.
	/// </summary>
	private bool m_bChallenge7Alram = false;
	private List<MissionData> m_ComeBackUserMsnMissionList = new List<MissionData>();
	private bool m_bComeBackUserAlram = false;
	#endregion

	#region 미션 팝업 처리
	public Queue<MissionType> EventPopupType = new Queue<MissionType>();

	/// <summary>
	/// One entry per dungeon type. set_MissionSpDungeonData updates existing entries in place, so a
	/// reference returned by get_MissionSpDungeonData reflects later replies.
	/// </summary>
	private Dictionary<SpDungeonType,MissionSpDungeonData> m_MissionSpDungeonDic = new Dictionary<SpDungeonType, MissionSpDungeonData>();

	/// <summary>
	/// Completion popups held back while certain screens are open, shown and cleared by
	/// showUIEndAlertPop.
	/// </summary>
	public List<PopupData> UICompletePopList = new List<PopupData>();
	#endregion

	#region Instance

	private MissionManager() { }

	private static MissionManager m_pData = null;

	/// <summary>
	/// Created on first access, and the private constructor keeps this the only instance.
	/// </summary>
	public static MissionManager instance 
	{
		get {
			if(m_pData == null) {
				m_pData = new MissionManager();
			}
			return m_pData;
		}
	}
	#endregion

	#region Property

	public MissionData SelectMissionData	{
		get { return selectMissionData; }
		set { selectMissionData = value; }
	}

	public MissionMainUI MsnMainUI {
		get { return missionMainUI; }
		set { missionMainUI = value; }
	}

	public UILobbyToDoList ToDoListUI {
		get { return uiLobbyToDoList; }
		set { uiLobbyToDoList = value; }
	}
	#endregion

	#region Data Init
	private MissionData selectMissionData = null;
	private MissionMainUI missionMainUI = null;
	private UILobbyToDoList uiLobbyToDoList = null;

	/// <summary>
	/// Empties every mission list and drops the icon delegate, then creates an empty list for each
	/// of Daily through Month so later dictionary lookups find their keys. Special-dungeon data and
	/// queued popups are kept.
	/// </summary>
	public void initMission()
	{
		m_alramDel = null;
		m_DialyMissionList.Clear();
		m_TotalMissionList.Clear();
		m_LoginMissionList.Clear();
		m_DailyEventMissionList.Clear ();
		m_Challenge7MissionList.Clear();
		m_ComeBackUserMsnMissionList.Clear ();
		m_SpecialMissionList.Clear ();

		for(MissionType mType = MissionType.Daily ; mType <= MissionType.Month ; mType++) 
		{
			m_DialyMissionList.Add(mType , new List<MissionData>());
		}
	}
	voidDel m_LoadEndDel = null;
	public int AllMissionReciveDay = 0;
	/// <summary>
	/// Starts a full reload: lists are cleared first because setMissionData only appends, and
	/// _comDel runs after the reply is processed. AllMissionReciveDay records only the day of the
	/// month.
	/// </summary>
	public void get_AllEventData(voidDel _comDel)
	{
		initMission ();
		m_LoadEndDel = _comDel;
		AllMissionReciveDay = TimeManager.instance.Now.Day;
		NetManager.instance.GetAllMissionData (this.ReceiveAllMissionData);
	}

	/// <summary>
	/// InitMsnLst must be present, since the cast of a missing key throws, while ProcMsnLst is
	/// optional. TimeManager is notified before the stored load callback runs.
	/// </summary>
	void ReceiveAllMissionData(Dictionary<string,object> _data)
	{
		Dictionary<string,object> tmpData = (Dictionary<string, object>)_data[JsonKey.InitMsnLst];
		instance.setMissionData ((List<object>)tmpData [JsonKey.Data]);

		if(_data.ContainsKey(JsonKey.ProcMsnLst) == true){
			instance.set_MissionSpDungeonData ((List<object>)((Dictionary<string,object>)_data[JsonKey.ProcMsnLst])[JsonKey.Data]);
		}

		TimeManager.instance.reciveDayMissionEventData ();

		if (m_LoadEndDel != null) {
			m_LoadEndDel.Invoke ();
		}
	}

	/// <summary>
	/// Handles the server reply to a reward claim and expects SelectMissionData to be the claimed
	/// mission. The steps run in order: show the reward, remove the mission, apply any follow-up
	/// mission, apply currency, experience and level, then refresh the mission screen and to-do
	/// list so they render the updated lists.
	/// </summary>
	public void reciveMissionReward(Dictionary<string,object> _pData)
	{

		//보상 표시
		if(selectMissionData != null && selectMissionData.missionTable != null) 
		{
			int tmpCnt = selectMissionData.missionTable.rewardNum;

			// For this one daily-event code, the displayed reward count is replaced by maxClrTk
			// from the VIP table at the user's VIP level.
			if(selectMissionData.table.type == MissionType.DailyEvent && selectMissionData.table.code == 772){
				tmpCnt = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).maxClrTk;
			}

			GetItemData tmpData = new GetItemData(selectMissionData.missionTable.moneyType , selectMissionData.missionTable.rewardIdx , tmpCnt);
			UIManager.instance.make_GetItemPopup(tmpData);
		}
		SoundManager.instance.playFxSound (SoundIndex.Menu_buy);

		//완료된 미션은 리스트에서 뺀다.
		removeMission (selectMissionData);

		//다음미션 체크
		int nextIdx = JsonDecode.toInt(JsonKey.NextMsnIdx , _pData);
		// A positive next index means a follow-up mission to add or advance. Passing false keeps
		// it from raising a completion popup.
		if( 0 < nextIdx )	
		{
			int exeCnt = JsonDecode.toInt(JsonKey.ExeCnt , _pData);
			updateMissionData ( nextIdx , exeCnt , false);			
		}

		//미션으로 받은 재화
		MoneyType mType = (MoneyType) JsonDecode.toInt(JsonKey.ItTp , _pData);
		int itIdx = JsonDecode.toInt(JsonKey.ItIdx , _pData);
		long tmpCount = JsonDecode.toLong(JsonKey.ItNum , _pData);
		// The result is kept so units are rechecked only when updateSeverPoint reports a change.
		bool eventUpdate = UserMain.instance.updateSeverPoint(mType , itIdx , tmpCount);

		//미션을 통해서 받는 경험치
		int userExp = JsonDecode.toInt(JsonKey.UserExp , _pData);
		int userLv = JsonDecode.toInt(JsonKey.UserLv , _pData);

		int tmpWtBell = JsonDecode.toInt(JsonKey.WtBell , _pData);
		// The WtBell amount is saved to GameData before it is overwritten with the server value.
		GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);
		UserMain.instance.updateSeverPoint(MoneyType.WtBell , tmpWtBell);

		UserMain.instance.updatePlayerLvExp(userLv , userExp);
		UIManager.instance.updatePlayerInfo (TopUIControl.UpdateUserInfo.All);

		if( eventUpdate ) {
			UserMain.instance.check_ActiveActionAllUnit();
		}

		if(_pData.ContainsKey(JsonKey.ProcMsnLst) == true){
			set_MissionSpDungeonData (JsonDecode.toList(JsonKey.ProcMsnLst , _pData));
		}

		// Each MsnLst item is an [index, count] pair, and this overload lets completions show
		// popups.
		if(_pData.ContainsKey(JsonKey.MsnLst) == true){
			updateMissionData (JsonDecode.toList(JsonKey.MsnLst , _pData));
		}

		if(missionMainUI != null) {
			missionMainUI.MissionTypeChange (missionMainUI.SelectMenuIndex);
		}

		if(uiLobbyToDoList != null) {
			uiLobbyToDoList.RefreshMissionInfo ();
		}

		TutoManager.instance.LevelLvUpTutoPlayCheck ();
		TutoManager.instance.Check_UnitFirstEvolution ();
	}
	/// <summary>
	/// 미션 데이터 설정
	/// </summary>
	/// <param name="_data">미션 데이터.</param>
	public void setMissionData(List<object> _data)
	{
		// Builds a MissionData from each raw entry and appends it to the list for its table type.
		// Entries without a table, OpenEvent entries and unlisted types are not stored, and daily
		// events with mainCategory 8 are skipped. Nothing is cleared here, so callers empty the
		// relevant lists first, or entries would be duplicated.
		MissionData tmpData = null;
		for(int i=0 ; i < _data.Count ; i++ ) 
		{
			tmpData = new MissionData((List<object>)_data[i]);

			if(tmpData.table != null) 
			{
				switch(tmpData.table.type)
				{
				case MissionType.Daily:
				case MissionType.Week:
				case MissionType.Month:
					m_DialyMissionList[tmpData.table.type].Add(tmpData);
					break;
				case MissionType.LogInMission:
					m_LoginMissionList.Add(tmpData);
					break;
				case MissionType.DailyEvent:
					if(tmpData.table.mainCategory != 8){
						m_DailyEventMissionList.Add(tmpData);
					}
					break;
				case MissionType.OneTime: 
				case MissionType.Always: 
				case MissionType.Active: 
				case MissionType.OneTime_2: 
				case MissionType.OneTime_3: 
					m_TotalMissionList.Add(tmpData);
					break;
				case MissionType.OpenEvent: 
					makeOpenMissionList(tmpData);
					break;
				case MissionType.Challenge7:
					m_Challenge7MissionList.Add(tmpData);
					break;
				case MissionType.Special:
				case MissionType.Special_Add:
						m_SpecialMissionList.Add(tmpData);
					break;
				case MissionType.ComeBackUserReward:
					m_ComeBackUserMsnMissionList.Add(tmpData);
					break;
				}
			}
		}

		// The lists are sorted before the alarm state is computed, and challenge availability is
		// adjusted last.
		sortingDialyList();
		sortingTotalList();
		updateAlramState();
		updateChallengeDay ();
	}
	void makeOpenMissionList(MissionData pTmpData)
	{
		Debug.LogError("makeOpenMissionList : " + pTmpData.idx + " : " + pTmpData.missionTable.missionText);
	}
	#endregion

	#region 공략 미션
	/// <summary>
	/// Each item is a raw list parsed by MissionSpDungeonData. A dungeon type seen before updates
	/// the existing object instead of replacing it.
	/// </summary>
	public void set_MissionSpDungeonData(List<object> _data)
	{
		MissionSpDungeonData tmpData = null;
		for(int i=0 ; i < _data.Count ; ++i ) {
			tmpData = new MissionSpDungeonData((List<object>)_data[i]);

			if(m_MissionSpDungeonDic.ContainsKey(tmpData.m_DungeonType) == true){
				m_MissionSpDungeonDic[tmpData.m_DungeonType].updateData(tmpData);
			}else{
				m_MissionSpDungeonDic.Add(tmpData.m_DungeonType , tmpData);
			}
		}
	}
	/// <summary>
	/// Returns null when the server has sent no data for this dungeon type.
	/// </summary>
	public MissionSpDungeonData get_MissionSpDungeonData(SpDungeonType _type)
	{
		if(m_MissionSpDungeonDic.ContainsKey(_type) == true){
			return m_MissionSpDungeonDic[_type];
		}
		return null;
	}

	/// <summary>
	/// Entering clears the enter flag. For SpDaily, today's day is also stored in memory and in
	/// PlayerPrefs under a per-user key, so isEnterEnable stays false for the rest of that day even
	/// after the data is rebuilt.
	/// </summary>
	public void missionSpDungeonEnter(SpDungeonType _type)
	{

		MissionSpDungeonData data = get_MissionSpDungeonData(_type);
		if(data != null) {
			data.m_bEnterOn = false;

			if(_type == SpDungeonType.SpDaily){
				data.m_nComDay = TimeManager.instance.Now.Day;
				PlayerPrefs.SetInt(UserMain.instance.UserID + JsonKey.SpcDgnFlg , data.m_nComDay);
			}
		}
	}
	#endregion 
		
	#region	SortData
	private void sortingDialyList()
	{
		for(MissionType i = MissionType.Daily ; i <= MissionType.Month ; ++i) {			
			// Descending by status value: a status-2 mission is placed before a status-0 one.
			// List.Sort does not keep the order of equal items.
			m_DialyMissionList[i].Sort((a, b) => b.sta.CompareTo (a.sta));
		}							
	}	

	// 미션의 타입이 Always와 Active이므로 정렬은 미션타입으로 해도 된다..
	private void sortingTotalList()
	{
		// Always is passed so that ties are broken by soul stone reward rather than by index.
		m_TotalMissionList.Sort(new MissionCompare(MissionType.Always));
	}
	#endregion

	#region 데이타 처리
	public void updateChallengeDay()
	{
		// The day counter is getJoinAfterDay() plus one. For example, if it returns 2, todayDay is
		// 3: a Close or Clear mission whose mainCategory is 4 is forced to Close, while one with
		// mainCategory 3 keeps Clear and turns the alarm on.
		int todayDay = TimeManager.instance.getJoinAfterDay ()+1;

		m_bChallenge7Alram = false;
		for(int i=0 ; i<m_Challenge7MissionList.Count ; ++i) {
			if(m_Challenge7MissionList [i].sta == MissionSta.Close || m_Challenge7MissionList [i].sta == MissionSta.Clear) {
				if(todayDay < m_Challenge7MissionList [i].table.mainCategory) {
					m_Challenge7MissionList [i].sta = MissionSta.Close;
				}
			}

			if(m_Challenge7MissionList[i].sta == MissionSta.Clear) {
				m_bChallenge7Alram = true;
			}
		}

		// The same day gating and alarm rule applied to the comeback-user list.
		m_bComeBackUserAlram = false;
		for(int i=0 ; i<m_ComeBackUserMsnMissionList.Count ; ++i) {
			if(m_ComeBackUserMsnMissionList [i].sta == MissionSta.Close || m_ComeBackUserMsnMissionList [i].sta == MissionSta.Clear) {
				if(todayDay < m_ComeBackUserMsnMissionList [i].table.mainCategory) {
					m_ComeBackUserMsnMissionList [i].sta = MissionSta.Close;
				}
			}

			if(m_ComeBackUserMsnMissionList[i].sta == MissionSta.Clear) {
				m_bComeBackUserAlram = true;
			}
		}
	}


	/// <summary>
	/// 미션 업데이터
	/// </summary>
	/// <param name="_upDateList">Up date list.</param>
	public void updateMissionData(List<object> _upDateList)
	{
		// Each item is expected as [index, count]. Empty items are skipped, and completions may
		// show popups.
		List<object> upData = null;
		for(int i=0 ; i < _upDateList.Count ; i ++) 
		{
			upData = (List<object>)_upDateList[i];
			if(upData.Count <= 0) {
				continue;
			}

			updateMissionData(Convert.ToInt32(upData[0]) , Convert.ToInt32(upData[1]), true);
		}
	}
	/// <summary>
	/// 미션 업데이터
	/// </summary>
	/// <param name="nIDX">N ID.</param>
	/// <param name="nCount">N count.</param>
	/// <param name="bShowTimePop">표시여부</param>
	public void updateMissionData(int nIDX , int nCount , bool bShowTimePop)
	{		
		// The mission type is taken from the bits above bit 12 of the index. For example, index
		// 8193 (1 << 13 plus 1) gives type value 1.
		MissionType type = (MissionType)(nIDX >> 13);		
		MissionData changeBeforeMis = null;
		// Set from upDateMissionCount, and only when true does this method show popups or check
		// tutorials.
		bool preChangeComFlag = false;
		switch(type)
		{
		case MissionType.Daily:
		case MissionType.Week:
		case MissionType.Month:
			changeBeforeMis = getDialyMissionData(type , nIDX);
			// An index not yet known creates a new entry from the index alone.
			if(changeBeforeMis == null) {
				changeBeforeMis = new MissionData(nIDX);
				m_DialyMissionList[type].Add(changeBeforeMis);
			}

			preChangeComFlag = changeBeforeMis.upDateMissionCount(nCount);			
			sortingDialyList();
			updateAlramState();
			break;
		// Login missions are not updated through this path.
		case MissionType.LogInMission:			
			break;
		case MissionType.DailyEvent:			
			changeBeforeMis = getDialyEvtMissionData(nIDX);
			if(changeBeforeMis == null) {
				changeBeforeMis = new MissionData(nIDX);
				// Entries with mainCategory 8 are neither stored nor counted, which matches
				// setMissionData, so the flag stays false for them.
				if(changeBeforeMis.table.mainCategory != 8)
					m_DailyEventMissionList.Add(changeBeforeMis);
			}
			if(changeBeforeMis.table.mainCategory != 8)
				preChangeComFlag = changeBeforeMis.upDateMissionCount(nCount);
			break;
		case MissionType.OneTime: 
		case MissionType.Always: 
		case MissionType.Active: 
		case MissionType.OneTime_2: 
		case MissionType.OneTime_3:
			changeBeforeMis = getTotalMissionData(nIDX);
			if(changeBeforeMis == null) {
				changeBeforeMis = new MissionData(nIDX);
				m_TotalMissionList.Add(changeBeforeMis);
			}
			preChangeComFlag = changeBeforeMis.upDateMissionCount(nCount);

			sortingTotalList();
			updateAlramState();
			break;
		case MissionType.OpenEvent:
			Debug.LogError("updateMissionData OpenEvent : " + nIDX);
			break;
		// Only existing challenge missions are advanced, and the flag is not set, so no popup
		// follows. updateChallengeDay reapplies day gating to the new state.
		case MissionType.Challenge7:
			changeBeforeMis = getChallengeMissionData(nIDX);
			if(changeBeforeMis != null) {
				changeBeforeMis.upDateMissionCount(nCount);
				updateChallengeDay();
			}
			break;
		case MissionType.Special:
		case MissionType.Special_Add:
			changeBeforeMis = getSpecialMissionData(nIDX);
			if(changeBeforeMis != null) {
				preChangeComFlag = changeBeforeMis.upDateMissionCount(nCount);
				updateAlramState();
			}
			else
			{
				// A new special mission is added only when the special list is empty. Its count
				// result is discarded, so no popup is shown for it.
				if(get_SpecialMission () == null) {
					changeBeforeMis = new MissionData(nIDX);
					m_SpecialMissionList.Add (changeBeforeMis);
					changeBeforeMis.upDateMissionCount (nCount);
				}
			}
			break;
		}

		// Popups need bShowTimePop, a true flag and an active UI. During rank battle entry or
		// gacha they are queued for showUIEndAlertPop, and on the combined mission list screen
		// none is shown. Otherwise MissionComPopup opens at once, with the table index as its
		// payload.
		if(bShowTimePop == true && preChangeComFlag == true && UIManager.instance.NowUiBase () != null )
		{
			PopupData ppData = new PopupData (string.Empty);
			ppData.set_Object (changeBeforeMis.table.idx);
			if(UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.RankBattle_GameEnter){
				addUIEndAlertPop (ppData);
			}else if(UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.GachaUI){
				addUIEndAlertPop ( ppData );
			}else if(UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.MissionList_TotalMission){
			}else {
				PopUpManager.instance.addPopDialog (PopUpUI.MissionComPopup , ppData);
			}

		}

		// Indices 897 and 1025 run their tutorial check only while their tutorial flag check
		// returns true, and the flag is then set. Other indices always go on to the check. Index
		// 897 always uses TutoLvUpCheck, and the others use it only while a tutorial is playing.
		if(preChangeComFlag == true){
			bool TutoMsn = true;
			if(  changeBeforeMis.idx == 897 ){
				TutoMsn = TutoManager.instance.Get_TutoFlagCheck ( TutoBitFlag.TUTO_MISSION_897 );
				if( TutoMsn == true ){
					TutoManager.instance.Set_TutoFlag ( TutoBitFlag.TUTO_MISSION_897 );
				}
			}else if(  changeBeforeMis.idx == 1025 ){
				TutoMsn = TutoManager.instance.Get_TutoFlagCheck ( TutoBitFlag.TUTO_MISSION_1025 );
				if( TutoMsn == true){
					TutoManager.instance.Set_TutoFlag ( TutoBitFlag.TUTO_MISSION_1025 );
				}
			}

			if( TutoMsn == true){
				if( TutoManager.instance.IsPlay == true || changeBeforeMis.idx == 897 ){
					TutoManager.instance.TutoLvUpCheck ( "MSNIDX_"+changeBeforeMis.idx );
				}else {
					TutoManager.instance.TutoStoryStartCheck ( "MSNIDX_"+changeBeforeMis.idx );
				}
			}
		}
	}

	/// <summary>
	/// Linear search by index that returns null when the mission is absent.
	/// </summary>
	private MissionData getDialyEvtMissionData(int nIdx)
	{
		for(int i=0 ; i < m_DailyEventMissionList.Count ; ++i) 
		{
			if(m_DailyEventMissionList[i].idx == nIdx) 
			{
				return m_DailyEventMissionList[i];
			}
		}
		return null;
	}
	/// <summary>
	/// 일회성 & 지속성 리스트 가져오기
	/// </summary>
	/// <returns>The total mission data.</returns>
	/// <param name="nIdx">N index.</param>
	public MissionData getTotalMissionData(int nIdx)
	{
		for(int i=0 ; i < m_TotalMissionList.Count ; ++i) 
		{
			if(m_TotalMissionList[i].idx == nIdx) 
			{
				return m_TotalMissionList[i];
			}
		}
		return null;
	}
	public MissionData getSpecialMissionData(int nIdx)
	{
		for(int i=0 ; i < m_SpecialMissionList.Count ; ++i) 
		{
			if(m_SpecialMissionList[i].idx == nIdx) 
			{
				return m_SpecialMissionList[i];
			}
		}
		return null;
	}


	/// <summary>
	/// 일일 미션 데이터 가져오기
	/// </summary>
	/// <returns>The dialy mission data.</returns>
	/// <param name="_type">Type.</param>
	/// <param name="nIdx">N index.</param>
	public MissionData getDialyMissionData(MissionType _type , int nIdx)
	{
		// _type must be Daily, Week or Month, because other keys are not in the dictionary.
		for(int i=0 ; i < m_DialyMissionList[_type].Count ; ++i) 
		{
			if(m_DialyMissionList[_type][i].idx == nIdx) 
			{
				return m_DialyMissionList[_type][i];
			}
		}
		return null;
	}

	private MissionData getChallengeMissionData(int nIdx)
	{
		for(int i=0 ; i < m_Challenge7MissionList.Count ; i ++)
		{
			if(m_Challenge7MissionList[i].idx == nIdx) 
			{
				return m_Challenge7MissionList[i];
			}
		}

		return null;
	}

	#endregion

	/// <summary>
	/// 일일 이벤트 미션(활력) 업데이트
	/// </summary>
	public void updateDailyEventMission()
	{
		// The reply is handled by ReceiveMissionData.
		NetManager.instance.GetMissionData(MissionType.DailyEvent , this.ReceiveMissionData);
	}

	void ReceiveMissionData(Dictionary<string,object> _data)
	{
		// Only the daily event list is emptied before setMissionData appends the reply's entries.
		m_DailyEventMissionList.Clear ();

		Dictionary<string,object> tmpData = (Dictionary<string, object>)_data[JsonKey.InitMsnLst];
		instance.setMissionData ((List<object>)tmpData [JsonKey.Data]);
		TimeManager.instance.reciveDayMissionEventData ();
	}





	/// <summary>
	/// 친구 로그인 미션 업데이트.
	/// </summary>
	public void updateLoginMission(voidDel _del)
	{
		// The reply handler invokes this delegate without a null check, so callers pass a non-null
		// one.
		m_DailyEventMissionUpdateDel = _del;
		NetManager nm = NetManager.instance;
		nm.GetMissionData(MissionType.LogInMission , this.ReceiveLoginMissionData);
	}

	void ReceiveLoginMissionData(Dictionary<string,object> _data)
	{
		m_LoginMissionList.Clear ();

		Dictionary<string,object> tmpData = (Dictionary<string, object>)_data[JsonKey.InitMsnLst];
		instance.setMissionData ((List<object>)tmpData [JsonKey.Data]);

		m_DailyEventMissionUpdateDel.Invoke ();
	}


	/// <summary>
	/// 타입에 대한 리스트 데이타를 가져온다.
	/// </summary>
	/// <returns>The mission list.</returns>
	/// <param name="_type">Type.</param>
	public List<MissionData> get_MissionList(MissionType _type)
	{
		// Returns the manager's own list, so changes made by a caller alter the stored data.
		// OpenEvent and unlisted types give null.
		switch(_type) {
		case MissionType.Daily:
		case MissionType.Week:
		case MissionType.Month:
			return m_DialyMissionList[_type];
		case MissionType.LogInMission:
			return m_LoginMissionList;
		case MissionType.DailyEvent:
			return m_DailyEventMissionList;
		case MissionType.OneTime: 
		case MissionType.Always: 
		case MissionType.Active: 
		case MissionType.OneTime_2: 
		case MissionType.OneTime_3: 
			return m_TotalMissionList;
		case MissionType.OpenEvent:
			Debug.LogError ("Get Mission List OpenEvent");
			break;
		case MissionType.Challenge7:
			return m_Challenge7MissionList;
		case MissionType.Special:
		case MissionType.Special_Add:
			return m_SpecialMissionList;
		case MissionType.ComeBackUserReward:
			return m_ComeBackUserMsnMissionList;
		}

		return null;
	}

	public MissionData get_SpecialMission()
	{
		// The first special mission, or null when there is none.
		return m_SpecialMissionList.Count > 0 ? m_SpecialMissionList[0] : null;
	}
	/// <summary>
	/// 미션 하나를 삭제한다.
	/// </summary>
	/// <param name="_pData">P data.</param>
	public void removeMission(MissionData _pData)
	{
		// Login, OpenEvent and Challenge7 missions stay in their lists. The alarm is recomputed
		// afterwards in every case.
		switch( _pData.table.type ) 
		{
		case MissionType.Daily:
		case MissionType.Week:
		case MissionType.Month:
			m_DialyMissionList[ _pData.table.type ].Remove (_pData);
			break;
		case MissionType.LogInMission:
			break;
		case MissionType.DailyEvent:
			m_DailyEventMissionList.Remove (_pData);
			break;
		case MissionType.OneTime: 
		case MissionType.Always: 
		case MissionType.Active: 
		case MissionType.OneTime_2: 
		case MissionType.OneTime_3: 
			m_TotalMissionList.Remove ( _pData );
			break;
		case MissionType.OpenEvent:
			break;
		case MissionType.Challenge7:
			break;
		case MissionType.Special:
		case MissionType.Special_Add:
			m_SpecialMissionList.Remove(_pData);
			break;
		}

		updateAlramState();
	}

	/// <summary>
	/// The last stage index of the given normal world, or 0 when the world has no stages.
	/// </summary>
	private int get_WorldLastStageIndex(int _worldNum)
	{
		List<int> stageList= TableDataManager.instance.get_WorldStageList(DungeonType.Normal , _worldNum);
		if(stageList.Count <= 0) {
			return 0;
		}
		return stageList[stageList.Count-1];
	}

	/// <summary>
	/// Maps a mission code to where the player should go. Codes that set tmpUIType open that UI
	/// after dismissing the current one. Others send a network request or show a popup and leave
	/// tmpUIType at Max. Codes 14 and 15 and unlisted codes do nothing.
	/// </summary>
	public void moveTermMissionUI(int _code)
	{
		UI_InfoType tmpUIType = UI_InfoType.Max;
		switch(_code)
		{
		case 1:
			GameData.WorldUIData = new WorldUIData( WorldOpenType.Scenario , DungeonType.Normal );
			tmpUIType = UI_InfoType.NormalWorld;
			break;
		case 2:
			// Elite requires at least one star on the last stage of normal world 1. Otherwise a
			// timed message is shown and the method returns.
			int checkStageIdx = get_WorldLastStageIndex(1);
			if(UserMain.instance.get_StageStarNum(checkStageIdx) <= 0){
				PopUpManager.instance.addTimePopDialog ( TextData.StageUIText[12] );
				return;
			}
			GameData.WorldUIData = new WorldUIData( WorldOpenType.Scenario , DungeonType.Elite );
			tmpUIType = UI_InfoType.EliteWorld;
			break;
		case 3:
			tmpUIType = UI_InfoType.DailyDungeon;
			break;
		case 4:
			tmpUIType = UI_InfoType.EquipDungeon;
			break;
		case 5:
			NetManager.instance.Send_PvpEnter(RankBattleManager.instance.setRankUserBattleDataOpenUI);
			break;
		case 6:
		case 13:
		case 21:
			// The UI opens only when checkMenuEnter allows it with these arguments.
			if(PopUpManager.instance.checkMenuEnter(25 , 3) == true){
				//엘바의 선물 활성화
				tmpUIType = UI_InfoType.ElbaUI;
			}
			break;
		case 7:
		case 16:
			tmpUIType = UI_InfoType.GachaUI;
			break;
		case 8:
			tmpUIType = UI_InfoType.UnitUI;
			break;
		case 9:
			NetManager.instance.Send_TownEnter(TownManager.instance.Receive_TownUIOpen);
			break;
		case 10:
			tmpUIType = UI_InfoType.UnitUI;
			break;
		case 11:
			PopUpManager.instance.addPopDialog(PopUpUI.ChargeGoldPopUp, null);
			break;
		case 12:			
			if(PopUpManager.instance.checkMenuEnter(20 , 13)) {
				// A guild index of 0 opens the join screen, and any other value opens the member
				// screen.
				tmpUIType = (UserMain.instance.GuildIdx == 0) ? UI_InfoType.GuildJoinUI: UI_InfoType.GuildMemberUI;
			}
			break;
		case 14:
		case 15:
			break;
		case 17:
			if(PopUpManager.instance.checkMenuEnter(17 , 10)){
				tmpUIType = UI_InfoType.TimeTowerUI;
			}
			break;
		case 18:
			NetManager.instance.Send_RankBattle15Enter (RankBattle15Manager.instance.setRankUserBattle15DataOpenUI);
			break;
		case 324:
			// The request is sent only when stage index 68 has at least one star.
			if( UserMain.instance.get_StageStarNum( 68 ) > 0 ) {
				NetManager.instance.Send_FreCmyEnter (false , Receive_FreeCmyEnter);
			}
			break;
		}


		// Gacha and unit UI destinations fall back to Max, meaning nothing opens, when their open
		// checks fail.
		if(tmpUIType == UI_InfoType.GachaUI) {
			if(UserMain.instance.check_GachaOpen() == false){
				tmpUIType = UI_InfoType.Max;
			}
		}else if(tmpUIType == UI_InfoType.UnitUI) {
			if(UserMain.instance.check_UnitUIOpen() == false) {
				tmpUIType = UI_InfoType.Max;
			}
		}

		if(tmpUIType != UI_InfoType.Max){
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(tmpUIType , null);
		}
	}
	void Receive_FreeCmyEnter(Dictionary<string , object> _data)
	{
		// The reply is applied before the free company is started.
		FreeCompanyManager_2.instance.Receive_FreeCompanyEnter (_data);
		FreeCompanyManager_2.instance.startFreeCompany ();
	}

	public void addAlramDelegate(AlramIconStateDelegate _del)
	{
		// Only the first delegate is kept, and it is called at once so the icon matches the
		// current state from the moment it registers.
		if(m_alramDel == null) {
			m_alramDel = _del;
			updateAlramState();
		}
	}

	/// <summary>
	/// 메뉴 진입시 - 미션의 경우는 PlayerPrefs에 저장되는 항목이 없으므로.. 현재 해야할 게 있는지 어쩐지만 판단한다.
	/// </summary>
	/// <returns><c>true</c>, if pushalram state was checked, <c>false</c> otherwise.</returns>
	public bool check_MissionAlramState()
	{
		// Clears the tab flags, then marks a tab when any of its missions is Clear. Daily events
		// count toward slot 0 only if no daily mission did. Special missions are scanned only when
		// nothing else was found, so with, for example, a claimable Week mission, special missions
		// are not examined.
		bool bFlag = false;
		for(int i=0 ; i < isComMissionTypes.Length ; i++ ) {
			isComMissionTypes [i] = false;
		}
		for(MissionType i=MissionType.Daily ; i <= MissionType.Month ; ++i) {
			if(m_DialyMissionList.ContainsKey(i) == false){
				continue;
			}
			for(int j=0 ; j < m_DialyMissionList[i].Count ; ++j) {
				if(m_DialyMissionList[i][j].sta == MissionSta.Clear) {				
					bFlag = true;
					isComMissionTypes[(int)i] = true;
					break;
				}
			}
		}

		if (isComMissionTypes [0] == false) {
			for (int i = 0; i < m_DailyEventMissionList.Count; ++i) {
				if (m_DailyEventMissionList [i].sta == MissionSta.Clear) {
					bFlag = true;
					isComMissionTypes [0] = true;
				}
			}
		}

		for(int i=0 ; i < m_TotalMissionList.Count ; i ++)
		{
			if(m_TotalMissionList[i].sta == MissionSta.Clear) 
			{
				isComMissionTypes [3] = true;
				bFlag = true;
				break;
			}
		}

		if( bFlag == false ){
			for(int i=0 ; i < m_SpecialMissionList.Count ; i ++){
				if(m_SpecialMissionList[i].sta == MissionSta.Clear) {
					isComMissionTypes [3] = true;
					bFlag = true;
					break;
				}
			}
		}

		return bFlag;	
	}

	/// <summary>
	/// 상태 처리
	/// </summary>
	private void updateAlramState()
	{
		// Skipped while no delegate is registered, so the state is computed again on registration.
		if(m_alramDel != null) {
			m_alramDel(check_MissionAlramState());
		}
	}

	public bool onChallengeAlram
	{
		get { return m_bChallenge7Alram; }
	}

	public bool onComeBackUserAlram 
	{
		get { return m_bComeBackUserAlram; }
	}


	/// <summary>
	/// 미션 로그인 데이타.
	/// </summary>
	/// <returns>The mission login data.</returns>
	public MissionData getLoginDayMissionData()
	{
		// Returns the first login mission of the even or odd daily-login kind, or null.
		for(int i=0 ; i < m_LoginMissionList.Count ; i ++)
		{
			if(m_LoginMissionList[i].table.isLoginMissionType(LoginMissionType.EvenDailyLogin) 
				||m_LoginMissionList[i].table.isLoginMissionType(LoginMissionType.OddDailyLogin)) {
				return m_LoginMissionList [i];
			}
		}
		return null;
	}



	/// <summary>
	/// UI End Popup start
	/// UI 종료 후 볼수 있도록 한다.
	/// 완료 미션은 여러개일수 있어서 여러개의 리스트 관리
	/// </summary>
	void addUIEndAlertPop(PopupData _pData)
	{
		// Several missions can finish while a screen is open, so each popup is queued.
		UICompletePopList.Add (_pData);
	}
	public void showUIEndAlertPop()
	{
		// Shows every queued popup in order, then empties the queue so none appears twice.
		for (int i=0; i<UICompletePopList.Count; ++i) {
			PopUpManager.instance.addPopDialog (PopUpUI.MissionComPopup, UICompletePopList [i]);
		}
		UICompletePopList.Clear ();
	}
}

/// <summary>
/// Progress for one special dungeon, parsed from a server list ordered as type, total count,
/// current count and enter flag.
/// </summary>
public class MissionSpDungeonData
{
	public int m_nTotalCnt;
	public int m_nNowCnt;
	public bool m_bEnterOn;
	public SpDungeonType m_DungeonType;
	public int m_nComDay;
	public MissionSpDungeonData(List<object> _data) {
		int count = 0;
		// The server type is shifted by one, so a server value of 0 becomes SpDungeonType value 1.
		int nType = Convert.ToInt32(_data[count++]);
		m_nTotalCnt = Convert.ToInt32(_data[count++]);
		// A total of 0 becomes 1 so SpDungeonGauge never divides by zero.
		if(m_nTotalCnt == 0){
			m_nTotalCnt = 1;
		}
		m_nNowCnt = Convert.ToInt32(_data[count++]);
		// A server value of 0 means entry is open, and any other value closes it.
		m_bEnterOn = Convert.ToInt32(_data[count++]) == 0?true:false;

		m_DungeonType = (SpDungeonType)(nType+1);

		// For SpDaily, the stored entry day is restored only if it matches today's day of the
		// month. Otherwise it is reset to 0 and the key is deleted.
		if(m_DungeonType == SpDungeonType.SpDaily){			
			m_nComDay = 0;
			if(PlayerPrefs.HasKey(UserMain.instance.UserID + JsonKey.SpcDgnFlg) == true){
				m_nComDay = PlayerPrefs.GetInt (UserMain.instance.UserID + JsonKey.SpcDgnFlg);
				if(TimeManager.instance.Now.Day != m_nComDay) {
					m_nComDay = 0;
					PlayerPrefs.DeleteKey(UserMain.instance.UserID + JsonKey.SpcDgnFlg);
				}
			}
		}
	}
	/// <summary>
	/// Copies counts and the enter flag but keeps this object's dungeon type. The daily entry day
	/// is reloaded the same way as in the constructor.
	/// </summary>
	public void updateData(MissionSpDungeonData _data)
	{
		m_nTotalCnt = _data.m_nTotalCnt;
		if(m_nTotalCnt == 0){
			m_nTotalCnt = 1;
		}
		m_nNowCnt = _data.m_nNowCnt;
		m_bEnterOn = _data.m_bEnterOn;

		if(_data.m_DungeonType == SpDungeonType.SpDaily){			
			m_nComDay = 0;
			if(PlayerPrefs.HasKey(UserMain.instance.UserID + JsonKey.SpcDgnFlg) == true){
				m_nComDay = PlayerPrefs.GetInt (UserMain.instance.UserID + JsonKey.SpcDgnFlg);
				if(TimeManager.instance.Now.Day != m_nComDay) {
					m_nComDay = 0;
					PlayerPrefs.DeleteKey(UserMain.instance.UserID + JsonKey.SpcDgnFlg);
				}
			}
		}
	}

	public float SpDungeonGauge {
		// Current over total, for example 3 of 5 gives 0.6. It exceeds 1 when the current count
		// passes the total.
		get { return (float)m_nNowCnt / (float)m_nTotalCnt; }
	}

	public bool isEnterEnable {
		// True only when entry is open, the count has reached the total, and the dungeon was not
		// entered today.
		get { return m_bEnterOn == true && m_nNowCnt >= m_nTotalCnt && (m_nComDay != TimeManager.instance.Now.Day); }
	}
}

/// <summary>
/// Orders missions by status rank first and breaks ties by a rule chosen from the type given at
/// construction.
/// </summary>
public class MissionCompare : IComparer<MissionData>
{
	private MissionType m_miType;

	public MissionCompare (MissionType _type) {
		m_miType = _type;
	}

	public int Compare (MissionData x , MissionData y)
	{
		int comValue = sortComplete (x, y);
		if (comValue == 0) {
			// OpenEvent and Special types break ties by table index, and all other types by soul
			// stone reward. Missions tied there compare as equal.
			if (m_miType != MissionType.OpenEvent && m_miType != MissionType.Special && m_miType != MissionType.Special_Add) {
				comValue = sortRewardSoulStonr (x, y);
			} else {				
				comValue = sortMissionIndex (x, y);
			}
		}
		return comValue;
	}

	/// <summary>
	/// 진행상태에 따른 정렬 순서 dataType의 sort는?
	/// </summary>
	/// <returns>The complete.</returns>
	/// <param name="x">The x component.</param>
	/// <param name="y">The y component.</param>
	private int sortComplete (MissionData x , MissionData y)
	{
		// Lower rank comes first. For example, x with status 1 (rank 0) against y with status 0
		// (rank 1) returns -1, so x is placed before y.
		if (MissionManager.instance.SortValue [(int)y.sta] < MissionManager.instance.SortValue [(int)x.sta]) {
			return 1;
		} else if (MissionManager.instance.SortValue [(int)y.sta] > MissionManager.instance.SortValue [(int)x.sta]) {
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// 보상 종류에 따른 정렬 순서 
	/// </summary>
	/// <returns>The reward soul stonr.</returns>
	/// <param name="x">The x component.</param>
	/// <param name="y">The y component.</param>
	private int sortRewardSoulStonr (MissionData x , MissionData y)
	{
		// Missions rewarding SoStn come before those that do not.
		if (y.missionTable.moneyType == MoneyType.SoStn && x.missionTable.moneyType != MoneyType.SoStn) {
			return 1;
		} else if (y.missionTable.moneyType != MoneyType.SoStn && x.missionTable.moneyType == MoneyType.SoStn) {
			return -1;
		}
		return 0;
	}

	private int sortMissionIndex(MissionData x, MissionData y)
	{
		// Ascending by table index, so index 5 comes before index 9.
		if(y.missionTable.idx < x.missionTable.idx) {
			return 1;
		}else if(y.missionTable.idx > x.missionTable.idx) {
			return -1;
		}
		return 0;
	}
}
