using System.Collections.Generic;
using Xunit;

public class JobsPvETests
{
	static T Open<T>(UI_InfoType type) where T : UIBase
	{
		UIManager.instance.addUIMenu(type, null);
		Settle();
		return Assert.IsType<T>(UIManager.instance.NowUiBase());
	}

	/// <summary>
	/// Busy until no request has been in flight for a few frames (queued ones go out next frame).
	/// </summary>
	static int s_idle;
	static bool NetBusy()
	{
		s_idle = NetManager.instance.bConnecting ? 0 : s_idle + 1;
		return s_idle < 20;
	}

	static void Settle() { s_idle = 0; Assert.True(Harness.RunUntil(() => !NetBusy(), 600)); }

	[Fact]
	public void CaptureStageShowsEntriesAndResetsThemForGems()
	{
		Harness.ToLobby();
		GameData.SelectStage = new StageData(DungeonType.CaptureDungeon, 1, 1);
		var ui = Open<UI_CaptureStgInfo>(UI_InfoType.UI_CaptureStgInfo);
		Assert.Equal("Stage 32833", ui.m_TitleText.text);
		Assert.Equal(DefineClass.MAX_CAPTURECNT, GuildManager.instance.dayCaptureCtn);
		Assert.False(ui.m_ResetPriceObj.activeSelf);
		Assert.False(ui.m_CaptureGuildObj.activeSelf);

		// All entries used: the button turns into a reset priced by the shop row (10 gems).
		Harness.Record.OcptCnt = 0;
		ui.BringIn();
		Settle();
		Assert.True(ui.m_ResetPriceObj.activeSelf);
		Assert.Equal("10", ui.m_ResetPriceText.text);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		ui.m_CmdBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal(DefineClass.MAX_CAPTURECNT, GuildManager.instance.dayCaptureCtn);
		Assert.Equal(0, GuildManager.instance.rsCaptureCtn);
		Assert.False(ui.m_ResetPriceObj.activeSelf);
		Assert.Equal(gems - 10, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
	}

	[Fact]
	public void DailyDungeonListsEntriesAndTicketResetsThem()
	{
		Harness.ToLobby();
		Harness.Record.DgnCnt[2 << 12] = 1;
		Open<Dungeon_Daily>(UI_InfoType.DailyDungeon);
		int world = new StageData(DungeonType.Daily, 1, 0).worldIndex;
		Assert.Equal(1, UserMain.instance.get_DungeonEnterCount(world));
		Assert.Equal("World 8256 info", TableDataManager.instance.get_WorldTableData(world).worldInfo);

		// A reset ticket held on the server (the login's user info carries its count).
		Harness.Record.DgnRsTk[(int)MoneyType.RsWkDgnCnt] = 2;
		UserMain.instance.updateSeverPoint(MoneyType.RsWkDgnCnt, 2);
		GameData.SelectedDungeonType = DungeonType.Daily;
		GameData.SelectedDungeonDetailType = 0;
		var sel = Open<Dungeon_SelectLevel>(UI_InfoType.Dungeon_SelectLevel);
		Assert.Equal("World 8256 info", sel.m_InfoText.text);
		Assert.True(sel.m_ResetBtn.gameObject.activeSelf);
		Assert.Equal("2", sel.m_RsTkCnt.text);
		sel.m_ResetBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal(3, UserMain.instance.get_DungeonEnterCount(world));
		Assert.Equal(1, UserMain.instance.playerPoint(MoneyType.RsWkDgnCnt));
		Assert.Equal(1, Harness.Record.DgnRsTk[(int)MoneyType.RsWkDgnCnt]);
		Assert.Equal("1", sel.m_RsTkCnt.text);
	}

	/// <summary>
	/// Week bits (Monday 1 .. Sunday 64) and hour bits (bit n = hour n) gate a dungeon; 0 means no
	/// limit. The open time is the next allowed day at the first set hour; the close time is today
	/// at the last set hour, or with no hour limit midnight of the first day not allowed.
	/// </summary>
	[Fact]
	public void DungeonOpenAndCloseTimesFollowDayAndHourBits()
	{
		var tm = TimeManager.instance;
		var now = tm.Now;
		int today = 1 << (((int)now.DayOfWeek + 6) % 7);
		int tomorrow = today == 64 ? 1 : today << 1;
		Assert.True(tm.checkDayWeekHourBit(0, 0));
		Assert.True(tm.checkDayWeekHourBit(today, 1 << now.Hour));
		Assert.False(tm.checkDayWeekHourBit(tomorrow, 0));
		Assert.False(tm.checkDayWeekHourBit(today, 0xFFFFFF & ~(1 << now.Hour)));

		Assert.Equal(now.Date.AddDays(1).AddHours(3), tm.checkDayWeekHourOpenTime(tomorrow, (1 << 3) | (1 << 5)));
		Assert.Equal(now.Date.AddHours(5), tm.checkDayWeekHourCloseTime(today, (1 << 3) | (1 << 5)));
		Assert.Equal(now.Date.AddDays(2), tm.checkDayWeekHourCloseTime(today | tomorrow, 0));
	}

	/// <summary>
	/// The record's level reaches the client the way the login does it (GetUserInfo).
	/// </summary>
	static void SetLevel(int lv)
	{
		Harness.Record.Level = lv;
		NetManager.instance.GetUserInfo(UserMain.instance.set_UserData);
		Settle();
		Assert.Equal(lv, UserMain.instance.playerLv);
	}

	[Fact]
	public void CounterAttackNeedsLevel40ThenPlaysIntroAndListsBossStages()
	{
		Harness.ToLobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_CounterAttackBtn.SimulateClick();
		Harness.RunUntil(() => false, 5);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UICounterAttackIntro>());

		SetLevel(40);
		lobby.m_CounterAttackBtn.SimulateClick();
		var intro = UnityEngine.Object.FindObjectOfType<UICounterAttackIntro>();
		Assert.Equal(TextData.CounterAttackUIText[5], intro.TxtContent.text);
		// Each line fades in (1 s), stays 3 s and fades out (1 s) before the next one.
		Harness.RunUntil(() => intro.TxtContent.text == TextData.CounterAttackUIText[6], 3000);
		Assert.Equal(TextData.CounterAttackUIText[6], intro.TxtContent.text);
		intro.BtnSkip.SimulateClick();
		Assert.True(Harness.RunUntil(() => UnityEngine.PlayerPrefs.HasKey("CntAtkIntro"), 300));
		Assert.Equal(UserMain.instance.UserID.ToString(), UnityEngine.PlayerPrefs.GetString("CntAtkIntro"));

		// The stage cards (menu 0 of the counter-attack hub): the first stage is open to start.
		GameData.init_SelectStage();
		var list = Open<UI_CtAtkStgEnterList>(UI_InfoType.UI_CtAtkStgLst);
		Assert.True(list.BattleStartBtn.gameObject.activeSelf);
		Assert.Equal(UserMain.instance.playerPoint(MoneyType.ClrTk).ToString(), list.TxtClrTkHavePoint.text);
		Assert.False(list.TxtClrTkCount.gameObject.activeSelf);
	}

	[Fact]
	public void ElbaTowerBeatFloorOpenChestThenReset()
	{
		Harness.ToLobby();
		var elba = Open<ElbaUI>(UI_InfoType.ElbaUI);
		var em = ElbaManager.instance;
		// 3 stages: a team and a chest each, and a holy place on stage 2.
		Assert.Equal(7, elba.elbaRoomList.Count);
		Assert.Equal(1, em.currentFloor);
		Assert.Equal(1, em.elbaLeftResetCount);
		// Floor 1's team is the first other player on the server, or the player's own when alone.
		GameServer.Player first = null;
		for (long id = 10001; id < Harness.Record.UserID && first == null; id++) first = Harness.s_web.FindPlayer(id);
		Assert.Equal((first ?? Harness.Record).NickName, ((ElbaMonsterData)em.elbaDataList[0]).userNick);
		Assert.True(elba.m_ElbaRoomUI.StartBtn.gameObject.activeSelf);

		// The fight (party screen and battle: other jobs) ends with ElbaEnd; hero HP (index 7, of
		// 10000) carries over. Back from a battle the screen is built anew.
		UIManager.instance.release_UI();
		var hero = new List<object> { 0, 0, 0, 0, 0, 0, 0, 4000, 1 };
		NetManager.instance.Send_ElbaEnd(1, true, new List<object> { hero }, new List<object>(), null);
		Settle();
		elba = Open<ElbaUI>(UI_InfoType.ElbaUI);
		Assert.Equal(2, em.currentFloor);
		Assert.Equal(0.4f, em.get_HeroElbaUnitData(1).hpPer, 3);
		Assert.True(elba.m_ElbaRoomUI.OpentBtn.gameObject.activeSelf);

		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		elba.m_ElbaRoomUI.OpentBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp()?.popupID == PopUpUI.RewardPopUp, 600));
		PopUpManager.instance.getLastPopUp().TouchOkButton();
		Settle();
		Assert.Equal(gold + 100, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(10, UserMain.instance.playerPoint(MoneyType.RedCo));
		Assert.Equal(3, em.currentFloor);

		elba.m_ResetBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal(1, em.currentFloor);
		Assert.Equal(0, em.elbaLeftResetCount);
		Assert.Empty(Harness.Record.ElbaCom);
	}

	[Fact]
	public void ChallengeTowerWinsPortalBuysInShopAndResetsPortals()
	{
		Harness.ToLobby();
		var ct = ChallengeTowerManager.instance;
		// What the counter-attack hub's tower button does.
		ct.LoadPartList();
		NetManager.instance.SendChlTwGetLst(d => { ct.ChallengeTowerData(d); UIManager.instance.addUIMenu(UI_InfoType.ChallengeTower, null); });
		Settle();
		var tower = Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		Assert.Equal(5, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(1, UserMain.instance.playerPoint(MoneyType.ChallegePortalReset));
		Assert.Equal(1, ct.GetConceptData(1).StageNo);
		Assert.Equal(2, ct.GetConceptData(2).StageNo);

		// Portal 1's fight (another job) starts and ends through the manager: 1 stone, 10 eternity stones won.
		ct.SelectListIndex = 1;
		NetManager.instance.SendChlTwCombatStart(ct.StageListIndex(), null);
		Settle();
		ct.EndBattle(true);
		Settle();
		Assert.True(ct.IsComplete(1));
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(10, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(10, ct.RewardItemNum);

		UIManager.instance.release_UI();
		tower = Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		tower.BtnShop.SimulateClick();
		Settle();
		Assert.IsType<ChallengeTowerShop>(UIManager.instance.NowUiBase());
		// Slot 1: five of promotion material 1 for 10 eternity stones.
		string name = new GetItemData(MoneyType.PmtMtr, 1, 5, -1).get_ItemName();
		var item = System.Array.Find(UnityEngine.Object.FindObjectsOfType<ChallengeTowerShopListItem>(), i => i.TxtItemName.text == name);
		int mats = UserMain.instance.get_UpgradeUnitMatCount(1);
		item.BtnBuy.SimulateClick();
		Settle();
		Assert.Equal(0, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(mats + 5, UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.True(item.TxtAlreadyBuy.gameObject.activeSelf);

		// The reset ticket gives fresh portals, each moved on by one concept stage.
		UIManager.instance.release_UI();
		tower = Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		tower.BtnPortalReset.SimulateClick();
		Settle();
		Assert.Equal(0, UserMain.instance.playerPoint(MoneyType.ChallegePortalReset));
		Assert.False(ct.IsComplete(1));
		Assert.Equal(2, ct.GetConceptData(1).StageNo);
	}

	[Fact]
	public void FreeCompanyEntersRerollsBossAndSwapsIt()
	{
		Harness.ToLobby();
		var fc = FreeCompanyManager_2.instance;
		// What the lobby's Guardian button does once the camera has moved.
		NetManager.instance.Send_FreCmyEnter(false, d => { fc.Receive_FreeCompanyEnter(d); fc.startFreeCompany(); });
		Settle();
		var ui = Assert.IsType<FreeCompanyUI_2>(UIManager.instance.NowUiBase());
		Assert.Equal(MainState.FreeCompany, Main.instance.mainState);
		Assert.Equal(1, fc.selectFreeCompanyData.freeCompayIndex);
		Assert.Equal(1000, fc.selectFreeCompanyData.maxHp);
		Assert.True(Harness.RunUntil(() => fc.freeCompanyState == FreeCompanyState.FreeCompanyBattle, 600), "state " + fc.freeCompanyState);

		ui.m_ResetBossBtn.SimulateClick();
		var reset = Assert.IsType<UI_FreeCompanyBossResetInfo>(UIManager.instance.NowUiBase());
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		reset.m_FirstResetBtn.SimulateClick();
		Settle();
		// The first reroll is free and offers a grade-2 boss (current grade 1 + rerolls 0, plus 1).
		Assert.Equal(1, fc.selectFreeCompanyData.monResetCount);
		Assert.Equal(2, fc.freeCompanyList[0].monGradeNum);
		Assert.Equal(gems, UserMain.instance.playerPoint(MoneyType.GoBell));
		reset.m_ChangeBtn.SimulateClick();
		Settle();
		Assert.Equal(2, fc.selectFreeCompanyData.monGradeNum);
		Assert.Equal(2000, fc.selectFreeCompanyData.maxHp);

		// The boss falls (the fight: another job) and the reward request brings its gold and drop.
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		NetManager.instance.Send_FreCmyRwd(1, true, 0, null);
		Settle();
		Assert.Equal(gold + 200, Harness.Record.Gold);
		Assert.Equal(1, Harness.Record.FcRounds[1]["RwdFlg"]);
	}

	[Fact]
	public void TownRoomMakesGoldForItsHeroesAfterItsHours()
	{
		Harness.ToLobby();
		SetLevel(30);
		var tm = TownManager.instance;
		// The lobby's town button (the town screen itself indexes its room array, left empty).
		NetManager.instance.Send_TownEnter(tm.Receive_Town);
		Settle();
		Assert.Equal(3, tm.townDataList.Count);
		Assert.All(tm.townDataList, t => Assert.False(t.bMake));

		// Room 1 (one hero slot) works as a gold mine for 3 hours: the make screen's request.
		NetManager.instance.Send_AlbaStart(TownType.GoldMine, 1, 3, new List<int> { 1 }, null);
		Settle();
		NetManager.instance.Send_TownEnter(tm.Receive_Town);
		Settle();
		var room = tm.get_UserTownData(1);
		Assert.True(room.bMake);
		Assert.Equal(TownType.GoldMine, room.townType);
		Assert.True(tm.check_UseUnit(1));
		// The town alarm is the earliest end of a working room.
		tm.set_TownAlarm();
		Assert.Equal(room.startTime.AddHours(3), tm.townCheckTime);
		Assert.False(tm.check_TownLevel());

		// Three hours on (moved back on the record) the room is collected: 100 gold a hero an hour.
		// (The room's collect button is wired in TownRoomObj.Start, which indexes its empty text array.)
		Harness.Record.Town[1].Start = Harness.Record.Town[1].Start.AddHours(-3);
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		NetManager.instance.Send_AlbaReward(1, null);
		Settle();
		NetManager.instance.GetUserInfo(UserMain.instance.set_UserData);
		NetManager.instance.Send_TownEnter(tm.Receive_Town);
		Settle();
		Assert.Equal(gold + 300, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.False(tm.get_UserTownData(1).bMake);
		Assert.Empty(Harness.Record.Town);
	}

	[Fact]
	public void TownRaidBeatsRivalRoomTakesGoldAndLogsIt()
	{
		// A rival with a working gold mine (one hero, level 30: power 3000).
		Harness.ToLobby();
		SetLevel(30);
		NetManager.instance.Send_AlbaStart(TownType.GoldMine, 1, 6, new List<int> { 1 }, null);
		Settle();
		var rival = Harness.Record;
		long rivalGold = rival.Gold;

		// The raider's own room must work too (the list only offers towns to raid with it).
		Harness.ToLobby();
		SetLevel(30);
		var tm = TownManager.instance;
		NetManager.instance.Send_AlbaStart(TownType.GoldMine, 1, 6, new List<int> { 2 }, null);
		NetManager.instance.Send_TownEnter(tm.Receive_Town);
		Settle();
		// Raid tickets, as the login's user info carries them.
		UserMain.instance.set_PdCnt(Harness.Record.PdCnt, TimeManager.instance.Now.ToString("yyyy-MM-dd HH:mm:ss"));

		NetManager.instance.Send_PlunderLst(tm.Receive_PlunderLst);
		Settle();
		var target = tm.townAttackDataList.Find(t => t.userID == rival.UserID);
		Assert.Equal(rival.NickName, target.userNickName);
		Assert.Equal(3000, target.battlePoint);
		Assert.Equal(TownType.GoldMine, target.townTypeArr[0]);
		Assert.Equal(TownType.Empty, target.townTypeArr[1]);

		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		NetManager.instance.Send_PlunderStart(target.userID, tm.Receive_PlunderStart);
		Settle();
		Assert.Equal(TownBattleResult.Win, tm.townBattleUserData.townBattleDataArr[1].townResult);
		Assert.Equal(gold + 10, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(10, tm.getItemDataList[0].itemCount);
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.PdCnt));
		Assert.Equal(rivalGold - 10, rival.Gold);

		NetManager.instance.Send_PlunderLog(tm.Receive_PlunderLog);
		Settle();
		var log = Assert.Single(tm.townDefenceDataList);
		Assert.Equal(KindAtkDef.Atk, log.AtkFlag);
		Assert.Equal(rival.NickName, log.userNickName);
		// bAllWin holds only when no room was won by the raider.
		Assert.False(log.bAllWin);
		Assert.Equal(10, log.lostValueArr[0]);
		Assert.Equal(Harness.Record.NickName, rival.PdLog.Count == 1 ? (string)((List<object>)rival.PdLog[0])[2] : null);
	}
}
