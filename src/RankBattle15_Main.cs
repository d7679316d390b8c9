/*
 * Drives the ranking battle lobby screen. On the first BringIn it builds five rival slots,
 * subscribes the buttons and auto-fills the three round parties if any is empty. Every BringIn
 * then rebuilds the player's party data and redraws rank, points, total power, entry count,
 * cooldown and current-rank reward. setCoolTime picks one of three command-button states, and
 * Update re-runs it during a cooldown alongside the weekly reset countdown. TouchCmdBtn acts on
 * that state: it refreshes rivals, or asks to confirm a GoBell purchase of a cooldown skip or an
 * entry reset. Network callbacks store results in the manager singletons, then redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class RankBattle15_Main : UIBase {
	
	enum RankBattleSta : int
	{
		BattleOn = 0,
		CoolTime,
		BuyBattleCnt,
		Max
	}
	
	/// <summary>
	/// Starts at Max so the first setCoolTime always sees a change and sets up the button sprite
	/// and price.
	/// </summary>
	RankBattleSta m_sta = RankBattleSta.Max;

	List< RankBattle15_RivalListItem> m_aRivalList = new List<RankBattle15_RivalListItem>();
	Vector3 m_rivalListStartPos = new Vector3(0, 145, -1);
	float m_rivalListHei = 125;
	Vector3 cmdPriceOnPos = new Vector3(0, 15, -1);


	public tk2dUIItem m_Btn_5Battle;

	public TextMesh m_clsTitleText;

	public tk2dTextMesh m_RankingPoint;
	public TextLabel m_RankInfoTxt;

	public TextMesh m_LeftTimeText;
	TimeSpan m_TimeSpan;

	public TextMesh m_BattlePointTitle;
	public tk2dTextMesh m_BattlePointText;
	public TextMesh m_MyPointText;
	GameObject m_pMarkIcon;

	public tk2dUIItem m_Btn_Rule;
	public tk2dUIItem m_Btn_RankReward;
	public tk2dUIItem m_Btn_BattleHistory ;
	public tk2dUIItem m_Btn_Top100;
	public tk2dUIItem m_Btn_RankShop;

	public TextMesh m_EnterNum;
	public TextReSize m_EnterCoolTime;
	
	public tk2dUIItem m_Btn_RivalRefresh;
	public tk2dSprite m_cmdSprite;
	public GameObject m_priceObj;
	public TextMesh m_priceText;
	
	public tk2dUIScrollableArea m_scroll;
	public Transform m_rivalListTrans;

	// Cooltime
	bool m_bCoolTimeOn;
	/// <summary>
	/// Seconds until the next cooldown refresh; starting at 0 makes the first Update during a
	/// cooldown refresh immediately.
	/// </summary>
	float m_nCoolTime;

	// Now My Rank
	[Header("[Now My Rank]")]
	public TextLabel TxtNowRank;
	public TextMesh TxtGoBell;
	public TextMesh TxtGold;
	public TextMesh TxtActPw;


	void Release() {
		for(int i=0; i<m_aRivalList.Count; i++) {
			m_aRivalList[i].Release();
		}
	}

	public override void BringIn() {
		base.BringIn();
		
		UIManager.instance.hide_BotBtn(false);
		
		if(m_bInit == false) {
			makeRivalList();
			
			m_Btn_Rule.OnClickUIItem += click_Tab;
			m_Btn_RankReward.OnClickUIItem += click_Tab;
			m_Btn_BattleHistory.OnClickUIItem += click_Tab;
			m_Btn_Top100.OnClickUIItem += click_Tab;
			m_Btn_RankShop.OnClickUIItem += click_Tab;
			m_Btn_RivalRefresh.OnClick += TouchCmdBtn;
			m_Btn_5Battle.OnClick += BattleTab5;


			// 파티 1라운드 유닛 리스트가 비었을때 or 2,3라운드 하나라도 비었을때 오토파티 
			bool bAutoParty = false;
			// Auto-fill triggers if any of the three rounds has no units.
			for(int i=0; i< 3;i++){
				if( UserMain.instance.get_PartyInfo(DungeonType.Rank15, i).Count < 1){
					bAutoParty = true;
					break;
				}
			}
			if( bAutoParty){   // 배틀 유닛셋팅 자동으로 해주기. 전투력이 높은 것으로 넣어주기.
				set_AutoParty();
			}
		}

		
		
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_ActPw);
		UIManager.instance.hide_BotBtn(true);
		
		RankBattle15_UserData data = RankBattle15Manager.instance.myRankData;
		
		m_RankInfoTxt.text = string.Format(TextData.RankBattleUIText[17], 15);
		
		m_RankingPoint.text = data.rkNum.ToString();
		m_BattlePointTitle.text = TextData.RankBattleUIText[7];
		m_MyPointText.text = TextData.FormatText(TextData.RankBattleUIText[16], data.point);
		
		// The player's party data is rebuilt from the saved parties on every visit, so total power
		// reflects the latest edits.
		data.partyDataList.Clear();
		for(int i=0; i<3; i++) {
			data.set_MyPartySet(i, UserMain.instance.get_PartyInfo(DungeonType.Rank15, i));
		}
		data.reset_BattlePoint();
		
		m_BattlePointText.text = data.totalPower.ToString();
		
		setCoolTime();
		
		m_EnterNum.text = TextData.FormatText(TextData.StatInfoText[8], TextData.UnitUIText[33],
			string.Format(TextData.StatInfoText[11], RankBattle15Manager.instance.todayBattleCnt, DefineClass.Max_DayUserBattle15Cnt));
		
		int userNum = RankBattle15Manager.instance.rankUserList.Count;
		// Rivals are fetched from the server only on the first visit when fewer than two are
		// cached; otherwise the cached list is redrawn.
		if(m_bInit == false && userNum < 2){
			NetManager.instance.Send_getRankMatchUsers15(recive_RankUserList);
		}else{
			update_RivalList();
		}
		
		
		// Now My Rank Rewards
		TxtNowRank.text = TextData.RankBattleUIText[20];
		// The reward row for the current rank supplies three counts, read by index in the order
		// GoBell, gold, action power.
		RankBattle15RewardTable RTable = TableDataManager.instance.get_RankBattle15RewardNowRank( data.rkNum);
		TxtGoBell.text = (RTable.getItemData[0].itemCount).ToString();
		TxtGold.text = (RTable.getItemData[1].itemCount).ToString();
		TxtActPw.text = (RTable.getItemData[2].itemCount).ToString();


		m_bInit = true;

		EventManager.instance.set_SysOpEventDicIcon( Con_Nomal_Idx.RK15_REWARD, dic_evtIconObj, transform, new Vector3( -319, 220, -30), 1f);
	}


	void set_AutoParty()
	{
		// 레벨 30이상유닛을 전투력이 높은 것으로  15개 뽑기
		Dictionary<int,int> DicUnit = new Dictionary<int, int>();  // unittableid / power   
		// Only units with evolutionNum above zero are candidates; the dictionary is keyed by
		// unitTableID with power as the value.
		foreach( var unit in UserMain.instance.get_UnitDataDic)
		{
			if( unit.Value.evolutionNum > 0)   // Lv30
			{
				DicUnit.Add( unit.Value.unitTableID, unit.Value.power); 
			}
		}

		// 전투력순으로 정렬 
		DicUnit = DicUnit.OrderByDescending(node => node.Value).ToDictionary(pair => pair.Key, pair => pair.Value);  // unittableid / 정렬된power

		List<int> unitList = new List<int>();
		unitList = DicUnit.Keys.ToList();

        
		// leftNum is how many candidates remain after the current one. Each call returns true once
		// all three parties hold five units, which stops the loop after the top 15.
		for(int i=0; i< unitList.Count; i++)
		{
			if( set_AutoPartyUnitTableID( unitList[i], unitList.Count- (i+1))) // 마지막 남은 것에 따라. 남음이 1 이면 2라운드의 첫자리에
				break;
		}

		// The three filled lists are sent as the round parties; the reply handler copies them into
		// local party data.
		NetManager.instance.send_SetParties(3, party1, party2, party3, ReceiveRankBattle15PartySetReceive);
	}

	List<int> party1 =new List<int>();
	List<int> party2 =new List<int>();
	List<int> party3 =new List<int>();


	List<int> get_PartyUnitTableList( int _round)
	{
		switch(_round) {
		case 0: return party1;
		case 1: return party2;
		case 2: return party3; }
		return null;
	}

	void ReceiveRankBattle15PartySetReceive(Dictionary< string, object> _data) 
	{

		for (int i=0; i<3; i++) 
		{
			// Saves the auto-filled parties locally, then rebuilds the rank data's party list from
			// them.
			UserMain.instance.set_PartyInfo(DungeonType.Rank15, i, get_PartyUnitTableList(i));
		}

		RankBattle15Manager.instance.myRankData.partyDataList.Clear();
		for(int i=0; i<3; i++) {
			RankBattle15Manager.instance.myRankData.set_MyPartySet(i, get_PartyUnitTableList(i));
		}
		
		// Re-runs BringIn so the screen shows the new parties and their power.
		BringIn();
	}


	/// <summary>
	/// Trace for 4 candidates: leftNum 3 and 2 go to party1, leftNum 1 goes to the empty party2,
	/// and leftNum 0 goes to the empty party3, so every round gets at least one unit. With 2
	/// candidates, party2 and party3 get one each and party1 stays empty.
	/// </summary>
	bool set_AutoPartyUnitTableID( int _unitTableID, int leftNum)
	{
		// 구해진 unittableid를 파티에 채워넣어준다.
		if( leftNum == 1 && party2.Count <= 0){
			party2.Add( _unitTableID);
		}
		else if( leftNum == 0 && party3.Count <= 0){
			party3.Add( _unitTableID);
		}
		else if( leftNum == 0 && party2.Count <= 0){
			party2.Add( _unitTableID);
		}
		else if( party1.Count < 5) {
			party1.Add( _unitTableID);
		}
		else if( party2.Count < 5) {
			party2.Add( _unitTableID);
		}
		else if( party3.Count < 5) {
			party3.Add( _unitTableID);
		}
		else return true;   // round까지 다 참.

		return false;
	}


	
	public override void backPopUp() {
		Release();
		base.backPopUp();
	}
	public override void Save_UI() {
		base.Save_UI();
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	public override void Load_UI() {
		base.Load_UI();	
	}
	
	int get_ResetCntGoBell() {
		// Passes the VIP table's resetRankBattle15 minus todayResetBattleCnt to the shop table's
		// get_ResetNum, which returns the GoBell price of the next entry reset.
		int nufResetCnt = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetRankBattle15 - RankBattle15Manager.instance.todayResetBattleCnt;
		return TableDataManager.instance.get_ShopTableData(ShopType.RsRk15Cnt).get_ResetNum(nufResetCnt);
	}
	
	
	void setCoolTime() {
		RankBattleSta nextSta = RankBattleSta.BattleOn; 
		
		// A cooldown counts only while battles remain; with zero battles left, the reset-purchase
		// branch applies instead.
		m_bCoolTimeOn = RankBattle15Manager.instance.BattleCoolTime > TimeManager.instance.Now 
			&& RankBattle15Manager.instance.todayBattleCnt > 0;
		
		if( m_bCoolTimeOn) {
			m_EnterCoolTime.text = string.Format(TextData.StatInfoText[0]
				,TextData.UnitUIText[34],
				TextData.UI_Orange( TimeManager.instance.getCountDownText( RankBattle15Manager.instance.BattleCoolTime) ));
			
			// During a cooldown the button offers a paid skip only if the VIP level allows it;
			// otherwise the state stays BattleOn.
			if( TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).openRkSkipTm) { 
				nextSta = RankBattleSta.CoolTime;
			}
			
		}else{
			if(RankBattle15Manager.instance.todayBattleCnt > 0) {
				nextSta = RankBattleSta.BattleOn;
			}else if(RankBattle15Manager.instance.todayResetBattleCnt > 0) {
				nextSta = RankBattleSta.BuyBattleCnt;
			}
			m_EnterCoolTime.text = TextData.UI_Orange( TextData.RankBattleUIText[4]);
		}
		
		// The sprite, position and price are touched only when the state changes, not on every 0.5
		// s refresh.
		if(m_sta != nextSta) {
			
			m_sta = nextSta;
			
			// BattleOn centres the sprite; the paid states move it up to make room for the price.
			m_cmdSprite.transform.localPosition = (m_sta == RankBattleSta.BattleOn) 
				? DefineClass.gUIZFrontPos : cmdPriceOnPos;
			
			int nSprIdx = 0;
			int nGoBellPrice = 0;
			
			switch(m_sta) {
			case RankBattleSta.BattleOn:			
				nSprIdx = 141;
				break;
			case RankBattleSta.BuyBattleCnt:		
				nSprIdx = 181;
				nGoBellPrice = get_ResetCntGoBell();
				break;
			case RankBattleSta.CoolTime:		
				nSprIdx = 182;

				nGoBellPrice = DefineClass.RankCoolTimeGoBell;
				break;
			}
			
			m_cmdSprite.SetSprite(TextData.getSpriteName(TextData.ButtonText, nSprIdx));
			// The price label shows only for paid states with a positive price.
			m_priceObj.SetActive(nGoBellPrice > 0);
			if(nGoBellPrice > 0) {
				m_priceText.text = nGoBellPrice.ToString();
			}
		}
	}
	
	void Update() {
		
		if(m_bCoolTimeOn) {
			m_nCoolTime -= Time.deltaTime;
			// Throttles setCoolTime to about twice a second while a cooldown runs.
			if(m_nCoolTime <= 0) {
				setCoolTime();
				m_nCoolTime = 0.5f;
			}
		}
		
		// Once the reset moment passes, it is pushed forward one week; if several weeks behind, it
		// catches up by one week per frame.
		if(RankBattle15Manager.instance.rankResetTime < TimeManager.instance.Now)
		{
			RankBattle15Manager.instance.rankResetTime = RankBattle15Manager.instance.rankResetTime.AddDays(7);
		}

		m_TimeSpan = RankBattle15Manager.instance.rankResetTime - TimeManager.instance.Now;

		// One day or more uses the day format; below that only hours, minutes and seconds are
		// shown.
		if(m_TimeSpan.Days >= 1)
		{
			m_LeftTimeText.text = String.Format(TextData.TimeInfoTextDay, m_TimeSpan.Days , TextData.TimeText[8],
			                                    m_TimeSpan.Hours.ToString(TextData.TimeNumFormat), 
			                                    m_TimeSpan.Minutes.ToString(TextData.TimeNumFormat), 
			                                    m_TimeSpan.Seconds.ToString(TextData.TimeNumFormat));
		}
		else
		{
			m_LeftTimeText.text = TextData.FormatText( TextData.StatInfoText[19] , m_TimeSpan.Hours , m_TimeSpan.Minutes , m_TimeSpan.Seconds);
		}
	}
	
	
	void makeRivalList() {
		GameObject obj = null;
		Vector3 pos = m_rivalListStartPos;
		
		// Builds five fixed slots once, each placed 125 units below the previous one starting at y
		// = 145.
		for(int i=0; i<5; i++) {
			obj = Instantiate(Resources.Load("UI_RH/ListItem/RankBattle15RivalListItem")) as GameObject;
			obj.transform.parent = m_rivalListTrans;
			obj.transform.localPosition = pos;
			pos.y -= m_rivalListHei;
			
			m_aRivalList.Add(obj.GetComponent<RankBattle15_RivalListItem>());
		}
	}
	
	void update_RivalList() {

		if( bRefreshSound) SoundManager.instance.playFxSound( SoundIndex.skillGaugeEffectSound);
		// The refresh sound plays only when set_RivalList requested this redraw.
		bRefreshSound = false;

		int userNum = RankBattle15Manager.instance.rankUserList.Count;
		int tmp = 0;
		for(int i=0; i<5; i++) {
			// Slots beyond the number of cached rivals are hidden.
			m_aRivalList[i].gameObject.SetActive(i < userNum);
			
			if(i < userNum) {
				m_aRivalList[i].setRankUserData(RankBattle15Manager.instance.rankUserList[i]);
				tmp++;
			}
		}
		
		// Sorting reorders the slot list itself, so slot indices no longer follow rivalList order
		// afterwards.
		m_aRivalList.Sort(new Rank15UserDataCompare());
		
		Vector3 pos = m_rivalListStartPos;
		int rink = 0;
		// Active slots are re-stacked from the top in their sorted order, ignoring hidden ones.
		for(int i=0; i<m_aRivalList.Count; i++) {
			if(m_aRivalList[i].gameObject.activeSelf) {
				pos = m_rivalListStartPos;
				pos.y -= m_rivalListHei * rink++;
				
				m_aRivalList[i].transform.localPosition = pos;
			}
		}
		
		// 3 rivals give 3*125 + 10 = 385; the scroll then resets to the top.
		m_scroll.ContentLength = tmp * m_rivalListHei + 10;
		m_scroll.Value = 0;
	}
	
	bool bRefreshSound = false;
	void TouchCmdBtn() {
		
		ShopTableData data = TableDataManager.instance.get_ShopTableData(ShopType.RsRkCnt);
		// The shop data used here supplies only the VIP level needed to skip the cooldown or buy
		// resets.
		switch(m_sta) {
		case RankBattleSta.BattleOn:
			set_RivalList();
			break;
		case RankBattleSta.CoolTime:
			if(UserMain.instance.VIPLv < data.openVIPLv) {
				PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], data.openVIPLv)));
			}else {
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[89], TextData.GlovalText[22] , DefineClass.RankCoolTimeGoBell ), resetPopResult));
			}
			break;
		case RankBattleSta.BuyBattleCnt:
			if(UserMain.instance.VIPLv < data.openVIPLv) {
				PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], data.openVIPLv)));
			}else if(RankBattle15Manager.instance.todayResetBattleCnt <= 0) {
				PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8],
					string.Format(TextData.StatInfoText[0],TextData.GlovalText[22],TextData.GlovalText[24]),
					TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetRankBattle15)));
			}else {
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null
					, string.Format(TextData.PopUpText[90],TextData.GlovalText[22],get_ResetCntGoBell(),RankBattle15Manager.instance.todayResetBattleCnt)
					, resetPopResult));
			}
			break;
		}


	}
	
	void resetPopResult(PopResult _res, System.Object param) {
		if(_res == PopResult.Yes) {
			// Branches on the state at confirmation time; the request is sent only if
			// checkPlayerPoint passes for the GoBell price.
			if(m_sta == RankBattleSta.CoolTime) {
				if(UserMain.instance.checkPlayerPoint(MoneyType.GoBell, DefineClass.RankCoolTimeGoBell)) {
					NetManager.instance.SendRankBattle15CoolReset( reciveCoolResetDel);
				}
			}else {
				if(UserMain.instance.checkPlayerPoint(MoneyType.GoBell, get_ResetCntGoBell())) {
					NetManager.instance.SendRankBattle15EnterReset( reciveCntResetDel);
				}
			}
		}
	}
	
	void reciveCntResetDel(Dictionary< string, object> _pData) {
		SoundManager.instance.playFxSound( SoundIndex.skillGaugeEffectSound);

		RankBattle15Manager.instance.setResetCntData(_pData);
		setCoolTime();
		// Entry count text is redrawn because a reset changes todayBattleCnt.
		m_EnterNum.text = TextData.FormatText(TextData.StatInfoText[8], TextData.UnitUIText[33],
			string.Format(TextData.StatInfoText[11], RankBattle15Manager.instance.todayBattleCnt, DefineClass.Max_DayUserBattle15Cnt));
	}
	
	void reciveCoolResetDel(Dictionary< string, object> _pData) {
		SoundManager.instance.playFxSound( SoundIndex.skillGaugeEffectSound);

		RankBattle15Manager.instance.setResetCoolData(_pData);
		setCoolTime();
	}
	
	void set_RivalList() {
		bRefreshSound = true;
		for(int i=0; i<m_aRivalList.Count; i++) {
			// Removes the displayed rivals from the cached pool so the next redraw shows others.
			RankBattle15Manager.instance.removeRankUserData(m_aRivalList[i].userData);
		}
		
		int userNum = RankBattle15Manager.instance.rankUserList.Count;
		// Below two remaining, new rivals are fetched from the server before redrawing.
		if(userNum < 2) {
			NetManager.instance.Send_getRankMatchUsers15(recive_RankUserList);
		}else {
			update_RivalList();
		}
	}
	
	void recive_RankUserList(Dictionary< string, object> _pData) {
		
		RankBattle15Manager.instance.updateRankUserBattle15List(JsonDecode.toList(JsonKey.Ptn15RkInfos, _pData));
		update_RivalList();
	}
	void BattleTab5() {
		NetManager.instance.Send_PvpEnter(setRankUserBattleDataOpenUI);
	}


	public void setRankUserBattleDataOpenUI(Dictionary<string,object> _data)
	{	
		RankBattleManager.instance.setRankUserBattleData(_data);
		// Closes this screen and opens the RankBattle_Main menu with the battle data stored by
		// RankBattleManager.
		UIManager.instance.release_UI();
		UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Main);
	}
	
	void click_Tab(tk2dUIItem _Btn) {
		if(_Btn == m_Btn_Rule) {
			UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_Rule);
		}else if(_Btn == m_Btn_RankReward) {
			UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_RankReward);

		}else if(_Btn == m_Btn_BattleHistory) {
			UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_BattleHistory);

		}else if(_Btn == m_Btn_Top100) {
			// Top 100 and shop dismiss this screen before opening theirs; rule, reward and history
			// open on top of it.
			UIManager.instance.Dismiss_UI();
			
			GameData.LinkRankingType = RankingTabType.RankBattle15;
			
			UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main);
		}else if(_Btn == m_Btn_RankShop) {
			GameData.SelectedShopType = ShopType.RankShop;
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
		}
	}


	Dictionary< Con_Nomal_Idx , EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();
}
