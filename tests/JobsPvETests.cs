using System.Collections.Generic;
using Xunit;

public class JobsPvETests
{
	static T Open<T>(UI_InfoType type) where T : UIBase => Harness.Open<T>(type, 20);

	static void Settle() => Harness.Settle(20);

	[Fact]
	public void CaptureStageShowsEntriesAndResetsThemForGems()
	{
		Harness.ToLobby();
		EliteStagePrefabs();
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

		// With entries again the button opens the stage window, whose party screen starts the fight.
		ui.m_CmdBtn.SimulateClick();
		var stage = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal("Stage 32833", stage.m_StageTitle.text);
		stage.m_StageStart.SimulateClick();
		StartStageWithFirstHero(DungeonType.CaptureDungeon);
	}

	[Fact]
	public void DailyDungeonListsEntriesAndTicketResetsThem()
	{
		Harness.ToLobby();
		Harness.Record.DgnCnt[2 << 12] = 1;
		// The list: an item for each daily world of the table (world n's first stage is n * 8 + 1).
		var dailyPrefab = Harness.Prefab<Dungeon_Daily>("UI_RH/DailyDungeon");
		int worlds = 0;
		while (TableDataManager.instance.get_WorldTableData(new StageData(DungeonType.Daily, worlds * 8 + 1, 0).worldIndex) != null) worlds++;
		dailyPrefab.m_DungeonList = new DungeonListItem[worlds];
		for (int n = 0; n < worlds; n++) dailyPrefab.m_DungeonList[n] = Part<DungeonListItem>(dailyPrefab, "World" + n);
		EliteStagePrefabs();

		// What the lobby's daily gate does.
		var daily = Open<Dungeon_Daily>(UI_InfoType.DailyDungeon);
		int world = new StageData(DungeonType.Daily, 1, 0).worldIndex;
		Assert.Equal(1, UserMain.instance.get_DungeonEnterCount(world));
		var item = daily.m_DungeonList[0];
		Assert.True(item.isOpen);
		Assert.Equal(string.Format(TextData.ElbaText[1], 1), item.TxtOpenCount.text);
		Harness.RunUntil(() => false, 1);
		item.m_EnterBtn.SimulateClick();
		var sel = Assert.IsType<Dungeon_SelectLevel>(UIManager.instance.NowUiBase());
		Assert.Equal(DungeonType.Daily, GameData.SelectedDungeonType);
		Assert.Equal("World 8256 info", sel.m_InfoText.text);

		// A reset ticket held on the server (the login's user info carries its count).
		Harness.Record.DgnRsTk[(int)MoneyType.RsWkDgnCnt] = 2;
		UserMain.instance.updateSeverPoint(MoneyType.RsWkDgnCnt, 2);
		UIManager.instance.release_UI();
		item.m_EnterBtn.SimulateClick();
		sel = Assert.IsType<Dungeon_SelectLevel>(UIManager.instance.NowUiBase());
		Assert.True(sel.m_ResetBtn.gameObject.activeSelf);
		Assert.Equal("2", sel.m_RsTkCnt.text);
		Harness.RunUntil(() => false, 1);
		sel.m_ResetBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal(3, UserMain.instance.get_DungeonEnterCount(world));
		Assert.Equal(1, UserMain.instance.playerPoint(MoneyType.RsWkDgnCnt));
		Assert.Equal(1, Harness.Record.DgnRsTk[(int)MoneyType.RsWkDgnCnt]);
		Assert.Equal("1", sel.m_RsTkCnt.text);

		// Level 1 at the world's enter level: its stage window, then the party screen starts the fight.
		SetLevel(TableDataManager.instance.get_WorldTableData(world).enterLevel);
		sel.m_LevelBtnTrans.GetComponentsInChildren<SelectLevelBtn>()[0].m_Btn.SimulateClick();
		var stage = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal(TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).stageName, stage.m_StageTitle.text);
		stage.m_StageStart.SimulateClick();
		StartStageWithFirstHero(DungeonType.Daily);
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
		// The hub's content: five menu buttons with titles, and the star panel and story button
		// of its one world.
		var hubPrefab = Harness.Prefab<UICounterAttack>("UI_RH/CounterAttack");
		hubPrefab.MenuBtns = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(hubPrefab, 5));
		hubPrefab.TxtBtnTitle = Labels(hubPrefab, 5);
		hubPrefab.BtnAcheveList = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(hubPrefab, 1));
		hubPrefab.TxtGetStartCountList = new List<UnityEngine.TextMesh>(Harness.Blanks<UnityEngine.TextMesh>(hubPrefab, 1));
		hubPrefab.GetStarComEffList = new List<UnityEngine.GameObject>(Harness.Blanks<UnityEngine.GameObject>(hubPrefab, 1));
		hubPrefab.BtnWorldInfos = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(hubPrefab, 1));
		StagePartyPrefab();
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

		// The hub: the first world's stars, then its menu 0 (the stage cards): the first stage is
		// open to start; its party screen starts the fight.
		var hub = Assert.IsType<UICounterAttack>(UIManager.instance.NowUiBase());
		Assert.Equal(TextData.CounterAttackUIText[0], hub.TxtBtnTitle[0].text);
		int stages = System.Linq.Enumerable.Count(TableDataManager.instance.Dic_StageTableData.Values, t => t.stageData.dungeonType == DungeonType.CtAtk);
		Assert.Equal(string.Format(TextData.StatInfoText[11], 0, 3 * stages), hub.TxtGetStartCountList[0].text);
		hub.MenuBtns[0].SimulateClick();
		Settle();
		var list = Assert.IsType<UI_CtAtkStgEnterList>(UIManager.instance.NowUiBase());
		Assert.True(list.BattleStartBtn.gameObject.activeSelf);
		Assert.Equal(UserMain.instance.playerPoint(MoneyType.ClrTk).ToString(), list.TxtClrTkHavePoint.text);
		Assert.False(list.TxtClrTkCount.gameObject.activeSelf);
		list.BattleStartBtn.SimulateClick();
		StartStageWithFirstHero(DungeonType.CtAtk);
	}

	/// <summary>
	/// The stage party screen's content (four job tabs, five party slots), one hero from its list
	/// and Start: the stage battle loads.
	/// </summary>
	static void StagePartyPrefab(string screen = "NormalStageSetPartyEnter")
	{
		var party = Harness.Prefab<UI_NormalStgEnterSetParty>("UI_RH/" + screen);
		party.m_aTypeBtn = Harness.Blanks<tk2dUIItem>(party, 4);
		party.m_aSp_TypeBtn = Harness.Blanks<tk2dSlicedSprite>(party, 4);
		party.m_aSP_TypeText = Harness.Blanks<tk2dSprite>(party, 4);
		party.m_aPartyTr = Harness.Blanks<UnityEngine.Transform>(party, 5);
	}

	/// <summary>
	/// The dungeon stage window (three stars, three clear-rule labels), then its party screen.
	/// </summary>
	static void EliteStagePrefabs()
	{
		var info = Harness.Prefab<UI_NormalStgEnterInfo>("UI_RH/EliteStageInfoEnter");
		info.m_aStar = Harness.Blanks<tk2dSprite>(info, 3);
		info.TxtClear = Labels(info, 3);
		StagePartyPrefab("EliteStageSetPartyEnter");
	}

	static void StartStageWithFirstHero(DungeonType type)
	{
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		Assert.Equal(type, GameData.SelectStage.dungeonType);
		Harness.RunUntil(() => false, 1);
		var hero = party.m_aUnitList[0];
		hero.m_UnitIconObj.SimulateClick();
		Assert.Equal(new List<int> { hero.tableID }, party.partyUnitTableList);
		party.m_StageStart.SimulateClick();
		// A party smaller than five, with more units owned, is confirmed first.
		Assert.True(UserMain.instance.get_UnitCount() > 1);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadGame, 600), "" + Main.instance.mainState);
		Assert.Equal(new List<int> { hero.tableID }, GameData.battlePartyList);
	}

	[Fact]
	public void ElbaTowerBeatFloorOpenChestThenReset()
	{
		// Floor 1's team is the first other player on the server (a player made here if none),
		// with two monsters more: a full team of five, as the party screen's rival slots expect.
		Harness.ToLobby();
		Harness.ToLobby();
		GameServer.Player first = null;
		for (long id = 10001; id < Harness.Record.UserID && first == null; id++) first = Harness.s_web.FindPlayer(id);
		first.Units[128] = new GameServer.OwnedUnit { MonIdx = 128 };
		first.Units[129] = new GameServer.OwnedUnit { MonIdx = 129 };
		// The party screen's content: four job tabs and five party slots a side.
		var party = Harness.Prefab<UI_ElbaEnterSetParty2>("UI_RH/ElbaEnterSetPartyUI");
		party.m_aTypeBtn = Harness.Blanks<tk2dUIItem>(party, 4);
		party.m_aSp_TypeBtn = Harness.Blanks<tk2dSlicedSprite>(party, 4);
		party.m_aSp_TypeText = Harness.Blanks<tk2dSprite>(party, 4);
		party.m_aPartyTr = Harness.Blanks<UnityEngine.Transform>(party, 5);
		party.m_aRivalPartyTr = Harness.Blanks<UnityEngine.Transform>(party, 5);
		var elba = Open<ElbaUI>(UI_InfoType.ElbaUI);
		var em = ElbaManager.instance;
		// 3 stages: a team and a chest each, and a holy place on stage 2.
		Assert.Equal(7, elba.elbaRoomList.Count);
		Assert.Equal(1, em.currentFloor);
		Assert.Equal(1, em.elbaLeftResetCount);
		Assert.Equal(first.NickName, ((ElbaMonsterData)em.elbaDataList[0]).userNick);
		Assert.True(elba.m_ElbaRoomUI.StartBtn.gameObject.activeSelf);

		// Floor 1's party: a hero from the list, then Start loads the fight.
		elba.m_ElbaRoomUI.StartBtn.SimulateClick();
		var setParty = Assert.IsType<UI_ElbaEnterSetParty2>(UIManager.instance.NowUiBase());
		Assert.Equal(((ElbaMonsterData)em.elbaDataList[0]).userNick, setParty.m_RivalName.text);
		Harness.RunUntil(() => false, 1);
		var icon = setParty.m_List.GetComponentsInChildren<ElbaUnitIconObj>()[0].unitIconObj;
		icon.m_UnitIconObj.SimulateClick();
		Assert.Equal(new List<int> { icon.m_Data.unitTableID }, setParty.partyUnitTableList);
		setParty.m_Btn_Start.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadElbaBattle, 600));
		Assert.Equal(new List<int> { icon.m_Data.unitTableID }, GameData.battlePartyList);

		// The fight (battle: another job) ends with ElbaEnd; hero HP (index 7, of 10000) carries
		// over. Back from a battle the screen is built anew.
		Main.instance.set_State(MainState.EndGame);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		UIManager.instance.release_AllUI();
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

	/// <summary>
	/// Blank text labels, each with the text mesh it wraps.
	/// </summary>
	static List<TextReSize> Labels(UnityEngine.Component prefab, int count)
	{
		var labels = Harness.Blanks<TextReSize>(prefab, count);
		foreach (var l in labels) l.m_TextMesh = l.gameObject.AddComponent<UnityEngine.TextMesh>();
		return new List<TextReSize>(labels);
	}

	[Fact]
	public void ChallengeTowerWinsPortalBuysInShopAndResetsPortals()
	{
		Harness.ToLobby();
		var ct = ChallengeTowerManager.instance;
		// The enter screen's content: a party slot for each start position, a button for each
		// special skill of the table, and four job filters (tanker, dealer, supporter, all).
		var enter = Harness.Prefab<UIChallengeTowerEnter>("UI_RH/ChallengeTowerEnter");
		int skills = TableDataManager.instance.Dic_TapLimitSkTableData.Count;
		enter.PartyPosList = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(enter, 3));
		enter.SpSkillIconList = new List<tk2dSprite>(Harness.Blanks<tk2dSprite>(enter, skills));
		enter.BtnSpSkill = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(enter, skills));
		enter.BtnSort = new List<tk2dUIItem>(Harness.Blanks<tk2dUIItem>(enter, 4));
		enter.BtnSortBg = new List<tk2dSlicedSprite>(Harness.Blanks<tk2dSlicedSprite>(enter, 4));
		enter.BtnSortTxt = Labels(enter, 4);
		// What the counter-attack hub's tower button does.
		UIChallengeTower OpenTower()
		{
			ct.LoadPartList();
			NetManager.instance.SendChlTwGetLst(d => { ct.ChallengeTowerData(d); UIManager.instance.addUIMenu(UI_InfoType.ChallengeTower, null); });
			Settle();
			return Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		}
		var tower = OpenTower();
		Assert.Equal(5, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(1, UserMain.instance.playerPoint(MoneyType.ChallegePortalReset));
		Assert.Equal(1, ct.GetConceptData(1).StageNo);
		Assert.Equal(2, ct.GetConceptData(2).StageNo);

		// Portal 1: a hero from the list takes the first slot, then Start (1 stone) loads the fight.
		tower.GetComponentsInChildren<ChallengeTowerPortalListItem>()[0].BtnPortal.SimulateClick();
		var ui = Assert.IsType<UIChallengeTowerEnter>(UIManager.instance.NowUiBase());
		Assert.Equal("ChallengeTower 1", ui.TxtWaveTitle.text);
		ui.PartyPosList[0].SimulateClick();
		Assert.True(ui.UnitListObj.activeSelf);
		Harness.RunUntil(() => false, 1);
		var hero = ui.UnitListTr.GetComponentsInChildren<Unit_IconObj>()[0];
		hero.m_UnitIconObj.SimulateClick();
		var d = UserMain.instance.get_UnitData(hero.m_Data.unitTableID);
		Assert.Equal((d.power + d.get_UnitCombieBattlePoint()).ToString(), ui.TxtPartyPower.text);
		ui.BtnStart.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadChallengeTower, 600));

		// The fight (another job) ends won: 10 eternity stones.
		ct.EndBattle(true);
		Settle();
		Assert.True(ct.IsComplete(1));
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(10, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(10, ct.RewardItemNum);
		Main.instance.set_State(MainState.EndGame);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));

		UIManager.instance.release_AllUI();
		tower = OpenTower();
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
		// The screen's five squad slots, and the hero choice's five.
		var fcPrefab = Harness.Prefab<FreeCompanyUI_2>("UI_RH/InGameFreeCompanyUI_2");
		fcPrefab.m_HeroIconTrArr = Harness.Blanks<UnityEngine.Transform>(fcPrefab, 5);
		var pickPrefab = Harness.Prefab<UI_FreeCompanySelectHero>("UI_RH/SelectFreeCompanyHero");
		pickPrefab.m_SelectHeroTrArr = Harness.Blanks<UnityEngine.Transform>(pickPrefab, 5);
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
		Assert.Equal("2000", ui.m_BossHpText.text);

		// The boss falls (the fight: another job) and the reward request brings its gold and drop.
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		NetManager.instance.Send_FreCmyRwd(1, true, 0, null);
		Settle();
		Assert.Equal(gold + 200, Harness.Record.Gold);
		Assert.Equal(1, Harness.Record.FcRounds[1]["RwdFlg"]);

		// The squad (the entry's heroes): a squad slot opens the hero choice, where tapping a slot
		// takes its hero out. (Back in the fight the squad is rebuilt, and its hero models need the
		// battle HUD's unit parents, which this mode does not make.)
		var squad = new List<int>(fc.freeCompanyUnitList);
		Assert.NotEmpty(squad);
		ui.ingameUnitList[0].m_Btn.SimulateClick();
		var pick = Assert.IsType<UI_FreeCompanySelectHero>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		pick.m_SelectHeroTrArr[0].GetComponentInChildren<FreeCompanyInGameUnitIconObj>().m_Btn.SimulateClick();
		Assert.Equal(squad.GetRange(1, squad.Count - 1), fc.freeCompanyUnitList);
	}

	/// <summary>
	/// A serialized child object of a screen with its own serialized parts: a placeholder object of
	/// its own, made a child of the screen's prefab.
	/// </summary>
	static T Part<T>(UnityEngine.Component owner, string name) where T : UnityEngine.Component
	{
		var part = Harness.Prefab<T>("UI_RH/" + owner.name + "/" + name);
		part.transform.SetParent(owner.transform);
		return part;
	}

	/// <summary>
	/// The town screen's rooms, placed by room index 1 to 3: each with four kind buttons (kind
	/// i + 1: mercenary, gold, exp, enchant) and three make buttons (1, 3, 6 hours).
	/// </summary>
	static void TownPrefabs()
	{
		var town = Harness.Prefab<TownUI>("UI_RH/TownUI");
		town.m_TownRoomObjArr = new TownRoomObj[4];
		for (int i = 1; i <= 3; i++)
		{
			var room = town.m_TownRoomObjArr[i] = Part<TownRoomObj>(town, "Room" + i);
			room.m_TownTypeBtn = Harness.Blanks<tk2dUIItem>(room, 4);
			room.m_MakeBtn = Harness.Blanks<tk2dUIItem>(room, 3);
			room.m_MakeObjImg = Harness.Blanks<tk2dSprite>(room, 3);
			room.MenuEasyTextLst = Harness.Blanks<EasyFontTextMesh>(room, 3);
		}
		// The make screen: four job tabs, five party slots, two fixed labels.
		var make = Harness.Prefab<UI_TownMakeUI>("UI_RH/TownMakeUI");
		make.m_aTypeBtn = Harness.Blanks<tk2dUIItem>(make, 4);
		make.m_aSp_TypeBtn = Harness.Blanks<tk2dSlicedSprite>(make, 4);
		make.m_aSP_TypeText = Harness.Blanks<tk2dSprite>(make, 4);
		make.m_aPartyTr = Harness.Blanks<UnityEngine.Transform>(make, 5);
		make.UiText = Harness.Blanks<UnityEngine.TextMesh>(make, 2);
	}

	/// <summary>
	/// The town as a mission's link opens it (the lobby's own town gate is a 3D map object).
	/// </summary>
	static TownUI OpenTown()
	{
		NetManager.instance.Send_TownEnter(TownManager.instance.Receive_TownUIOpen);
		Settle();
		return Assert.IsType<TownUI>(UIManager.instance.NowUiBase());
	}

	[Fact]
	public void TownRoomMakesGoldForItsHeroesAfterItsHours()
	{
		Harness.ToLobby();
		SetLevel(30);
		TownPrefabs();
		var town = OpenTown();
		var room = town.m_TownRoomObjArr[1];
		Assert.All(TownManager.instance.townDataList, t => Assert.False(t.bMake));
		Assert.True(room.m_TownTypeObj.activeSelf);

		// Room 1 (one hero slot) as a gold mine for 3 hours, with one hero from the make screen.
		room.m_TownTypeBtn[1].SimulateClick();
		Assert.True(room.m_MakeObj.activeSelf);
		room.m_MakeBtn[1].SimulateClick();
		var make = Assert.IsType<UI_TownMakeUI>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		var hero = make.m_aUnitList[0];
		hero.m_UnitIconObj.SimulateClick();
		Assert.Equal(new List<int> { hero.tableID }, make.partyUnitTableList);
		make.m_StageStart.SimulateClick();
		Settle();
		Assert.IsType<TownUI>(UIManager.instance.NowUiBase());
		Assert.Equal(TownType.GoldMine, TownManager.instance.get_UserTownData(1).townType);
		Assert.True(TownManager.instance.check_UseUnit(hero.tableID));
		Assert.Equal(new List<int> { hero.tableID }, Harness.Record.Town[1].Mons);
		// The town alarm is the earliest end of a working room.
		Assert.Equal(room.townData.startTime.AddHours(3), TownManager.instance.townCheckTime);

		// Three hours on (moved back on the record, with a minute to spare), the town opened again shows the room done;
		// collecting pays 100 gold a hero an hour.
		Harness.Record.Town[1].Start = Harness.Record.Town[1].Start.AddHours(-3).AddMinutes(-1);
		UIManager.instance.release_UI();
		town = OpenTown();
		room = town.m_TownRoomObjArr[1];
		Assert.True(room.bMake);
		Assert.True(room.m_EndTimeText.gameObject.activeSelf);
		Assert.True(Harness.RunUntil(() => room.m_ComObj.activeSelf, 10));
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		room.m_MakeComBtn.SimulateClick();
		Settle();
		PopUpManager.instance.getLastPopUp().TouchOkButton();
		Assert.Equal(gold + 300, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.False(room.bMake);
		Assert.True(room.m_TownTypeObj.activeSelf);
		Assert.Empty(Harness.Record.Town);
	}

	/// <summary>
	/// The raid screens: a list row shows the target's three rooms; the battle screen has a room
	/// for each room index 1 to 3 (the middle one, index 1 of the room objects, comes forward),
	/// both players' panels, a reward icon and text a room, and its reward panel two levels above
	/// the item anchor.
	/// </summary>
	static void RaidPrefabs()
	{
		var row = Harness.Prefab<TownAttackListItem>("UI_RH/ListItem/TownAttackListItem");
		row.m_TownGetItemTr = Harness.Blanks<UnityEngine.Transform>(row, 3);
		row.m_TownGetItemIconSp = Harness.Blanks<tk2dSprite>(row, 3);
		row.m_TownGetItemCountText = Harness.Blanks<UnityEngine.TextMesh>(row, 3);
		var battle = Harness.Prefab<TownBattleUI>("UI_RH/TownBattleUI");
		battle.m_TownRoomObjArr = new TownBattleRoomObj[4];
		battle.RewardIconLst = new tk2dSprite[4];
		battle.RewardTextLst = Harness.Blanks<UnityEngine.TextMesh>(battle, 4);
		battle.RoomObjLst = new UnityEngine.GameObject[3];
		for (int i = 1; i <= 3; i++)
		{
			battle.m_TownRoomObjArr[i] = Part<TownBattleRoomObj>(battle, "Room" + i);
			battle.RoomObjLst[i - 1] = battle.m_TownRoomObjArr[i].gameObject;
			battle.RewardIconLst[i] = Harness.Blanks<tk2dSprite>(Harness.Blanks<UnityEngine.Transform>(battle, 1)[0], 1)[0];
		}
		battle.m_PlayerInfoArr = new[] { Part<PvPPlayerInfo>(battle, "Attacker"), Part<PvPPlayerInfo>(battle, "Defender") };
		var panel = Harness.Blanks<UnityEngine.Transform>(Harness.Blanks<UnityEngine.Transform>(battle, 1)[0], 1)[0];
		battle.m_ItemTr = Harness.Blanks<UnityEngine.Transform>(panel, 1)[0];
	}

	[Fact]
	public void TownRaidBeatsRivalRoomTakesGoldAndLogsIt()
	{
		// A rival with a working gold mine (one hero, level 30: power 3000); its making is job 45.
		Harness.ToLobby();
		SetLevel(30);
		NetManager.instance.Send_AlbaStart(TownType.GoldMine, 1, 6, new List<int> { 1 }, null);
		Settle();
		var rival = Harness.Record;
		long rivalGold = rival.Gold;

		// The raider's own room must work too (the list only offers towns to raid with it).
		Harness.ToLobby();
		SetLevel(30);
		NetManager.instance.Send_AlbaStart(TownType.GoldMine, 1, 6, new List<int> { 2 }, null);
		Settle();
		// Raid tickets, as the login's user info carries them.
		UserMain.instance.set_PdCnt(Harness.Record.PdCnt, TimeManager.instance.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		TownPrefabs();
		RaidPrefabs();
		var tm = TownManager.instance;
		var town = OpenTown();
		town.m_AttackBtn.SimulateClick();
		Settle();
		var list = Assert.IsType<TownAtkLstPopup>(PopUpManager.instance.getLastPopUp());
		var row = System.Array.Find(list.GetComponentsInChildren<TownAttackListItem>(), r => r.m_UserNameText.text == rival.NickName);
		Assert.Equal("3000", row.m_AverageBattlePointText.text);
		Assert.Equal(TownType.GoldMine, tm.townAttackDataList.Find(t => t.userID == rival.UserID).townTypeArr[0]);

		// The raid: the battle screen shows each room's fight (the rooms' fighters are unit
		// assets, left blank, so the fights themselves do not play).
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Harness.RunUntil(() => false, 1);
		row.m_AttackBtn.SimulateClick();
		Settle();
		var battle = Assert.IsType<TownBattleUI>(UIManager.instance.NowUiBase());
		Assert.Equal(rival.NickName, tm.townBattleUserData.userNickName);
		var room = battle.m_TownRoomObjArr[1];
		Assert.Equal(TownBattleResult.Win, room.townBattleData.townResult);
		Assert.Equal("3000", room.m_EnemyBattlePointText.text);
		Assert.Equal(tm.get_TownBattlePointForIndex(1).ToString(), room.m_MyBattlePointText.text);
		Assert.Equal(gold + 10, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(10, tm.getItemDataList[0].itemCount);
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.PdCnt));
		Assert.Equal(rivalGold - 10, rival.Gold);

		// Back in town, the defence button lists the raid (the raider's own row names the defender).
		battle.ReceiveBtn.SimulateClick();
		town = Assert.IsType<TownUI>(UIManager.instance.NowUiBase());
		town.m_DefenceInfoBtn.SimulateClick();
		Settle();
		Assert.IsType<UI_TownDefenceList>(PopUpManager.instance.getLastPopUp());
		var log = Assert.Single(tm.townDefenceDataList);
		Assert.Equal(KindAtkDef.Atk, log.AtkFlag);
		Assert.Equal(rival.NickName, log.userNickName);
		// bAllWin holds only when no room was won by the raider.
		Assert.False(log.bAllWin);
		Assert.Equal(10, log.lostValueArr[0]);
		Assert.Equal(Harness.Record.NickName, rival.PdLog.Count == 1 ? (string)((List<object>)rival.PdLog[0])[2] : null);
	}
}
