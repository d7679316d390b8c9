using System.Collections.Generic;
using System.Linq;
using Xunit;

public class JobsPvETests
{
	static void Settle() => Harness.Settle(20);

	[Fact]
	public void CaptureStageShowsEntriesAndResetsThemForGems()
	{
		// A guild member with world 1 cleared (stars on its last stage), heroes at level 30: the world
		// map's capture tab and its first stage.
		Harness.ToLobby();
		Harness.s_web.FoundGuild(Harness.Record, "Holders");
		Harness.Record.StageStars[69] = 3;
		foreach (var u in Harness.Record.Units.Values) u.MonLv = 30;
		Harness.Restart(true);
		var ui = CaptureStageInfo();
		Assert.Equal("Stage 32835", ui.m_TitleText.text);
		Assert.Equal(DefineClass.MAX_CAPTURECNT, GuildManager.instance.dayCaptureCtn);
		Assert.False(ui.m_ResetPriceObj.activeSelf);
		Assert.False(ui.m_CaptureGuildObj.activeSelf);

		// All entries used (on the server): back from the stage window the screen asks again, and
		// its button turns into a reset priced by the shop row (10 gems).
		Harness.Record.OcptCnt = 0;
		ui.m_CmdBtn.SimulateClick();
		Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		Settle();
		Assert.Same(ui, UIManager.instance.NowUiBase());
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
		Assert.Equal("Stage 32835", stage.m_StageTitle.text);
		stage.m_StageStart.SimulateClick();
		StartStageWithFirstHero(DungeonType.CaptureDungeon);

		// The clear makes the player's guild the world's holder: after the next login the screen
		// shows it, its income (a black coin a clear) and the guild first in the week's ranking.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 6000), "" + BattleManager.instance.battleState);
		Harness.Restart(true);
		ui = CaptureStageInfo();
		Assert.True(ui.m_CaptureGuildObj.activeSelf);
		Assert.Equal(("Holders", "1"), (ui.m_CaptureGuildName.text, ui.m_IncomBlkNumText.text));
		// The guild's own row and its ranking row: rank 1, one clear.
		var rows = ui.GetComponentsInChildren<CaptureGuildRnkListItem>(true);
		Assert.Equal(2, rows.Length);
		Assert.All(rows, r => Assert.Equal(("1", "Holders", "1"), (r.m_RankText.text, r.m_GuildNameText.text, r.m_EnterCountText.text)));
		// The user button ranks the guild's members by their captures on this world: Seizer (two) and
		// the player (one) with the medals of ranks 1 and 2, Idler (none: "-"), each with its share.
		var guild = Harness.s_web.FindGuild("Holders");
		foreach (var (nick, clears) in new[] { ("Seizer", 2), ("Idler", 0) })
		{
			var mate = ServerAnswersTests.Other(Harness.s_web, nick);
			(mate.GuildIdx, mate.OcptClears[GameData.SelectStage.worldIndex]) = (guild.Idx, clears);
			guild.Members.Add(mate.UserID);
		}
		ui.m_CaptureUserInfoBtn.SimulateClick();
		Settle();
		var pop = Assert.IsType<CaptureUserInfoPopup>(PopUpManager.instance.getLastPopUp());
		var members = pop.GetComponentsInChildren<CaptureUserRankListItem>();
		Assert.Equal(new[] { ("Seizer", false, "2", TextData.FormatText(TextData.StatInfoText[3], 66)), (Harness.Record.NickName, false, "1", TextData.FormatText(TextData.StatInfoText[3], 33)), ("Idler", true, "0", TextData.FormatText(TextData.StatInfoText[3], 0)) },
			members.Select(m => (m.m_NickName.text, m.m_RankNumText.gameObject.activeSelf, m.m_EnterCount.text, m.m_ContributePerText.text)));
		Assert.Equal(TextData.Minus, members[2].m_RankNumText.text);
		Assert.Equal(new[] { 43, 44 }.Select(i => TextData.getSpriteName(TextData.CommonIcon, i)), members.Take(2).Select(m => m.m_RankIcon.CurrentSprite.name));
		Assert.True(pop.m_Btn_OK.SimulateClick());
		// Out to the map: the capture tab's right arrow leads through its worlds to world 10.
		ui.m_OutBtn.SimulateClick();
		Settle();
		var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		JobsBattleTests.ToLastWorld(map, map.m_CaptureStageBtn, 33408);
	}

	/// <summary>
	/// From the lobby: Story, the world map's capture tab, world 1's capture stage (32835).
	/// </summary>
	static UI_CaptureStgInfo CaptureStageInfo()
	{
		Assert.True(Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick());
		Settle();
		Assert.True(Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase()).m_CaptureStageBtn.SimulateClick());
		Settle();
		var icon = System.Array.Find(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj, o => o != null && o.m_nStageIndex == 32835);
		Assert.True((icon.m_BossStageObj.activeSelf ? icon.m_BossStageBtn : icon.m_NormalStageBtn).SimulateClick());
		Settle();
		return Assert.IsType<UI_CaptureStgInfo>(UIManager.instance.NowUiBase());
	}

	[Fact]
	public void DailyDungeonListsEntriesAndTicketResetsThem()
	{
		// Test input before a login: one entry left today, two reset tickets (the login's user info
		// carries their count) and the daily world's enter level.
		Harness.ToLobby();
		int world = new StageData(DungeonType.Daily, 1, 0).worldIndex;
		Harness.Record.DgnCnt[2 << 12] = 1;
		Harness.Record.DgnRsTk[(int)MoneyType.RsWkDgnCnt] = 2;
		Harness.Record.Level = TableDataManager.instance.get_WorldTableData(world).enterLevel;
		Harness.Restart(true);
		// The lobby's daily gate is a 3D map object; the one-time mission of code 3 (the daily
		// dungeon) links there: bottom menu, missions, the one-time tab, the mission's Go.
		UIManager.instance.BotUiCont.m_aMenu_ListButton[2].SimulateClick();
		var missions = Assert.IsType<MissionMainUI>(UIManager.instance.NowUiBase());
		missions.m_TabBtns[3].SimulateClick();
		Harness.RunUntil(() => false, 2);
		missions.listItems.Find(i => i.missionData.table.code == 3).btn_command.SimulateClick();
		Settle();
		var daily = Assert.IsType<Dungeon_Daily>(UIManager.instance.NowUiBase());
		Assert.Equal(1, UserMain.instance.get_DungeonEnterCount(world));
		var item = daily.m_DungeonList[0];
		Assert.True(item.isOpen);
		Assert.Equal(string.Format(TextData.ElbaText[1], 1), item.TxtOpenCount.text);
		Harness.RunUntil(() => false, 1);
		item.m_EnterBtn.SimulateClick();
		var sel = Assert.IsType<Dungeon_SelectLevel>(UIManager.instance.NowUiBase());
		Assert.Equal(DungeonType.Daily, GameData.SelectedDungeonType);
		Assert.Equal("World 8256 info", sel.m_InfoText.text);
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

		// Level 1: its stage window, then the party screen starts the fight.
		sel.m_LevelBtnTrans.GetComponentsInChildren<SelectLevelBtn>()[0].m_Btn.SimulateClick();
		var stage = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal(TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).stageName, stage.m_StageTitle.text);
		stage.m_StageStart.SimulateClick();
		StartStageWithFirstHero(DungeonType.Daily);
	}

	// The equipment dungeon's and the time tower's gates, each entered at its first level as the
	// daily dungeon is and fought to the clear screen, one entry spent.
	[Fact]
	public void EquipmentDungeonAndTimeTowerAreEnteredAndFought()
	{
		Harness.ToLobby();
		Harness.Record.Level = 17;
		Harness.Restart(true);
		foreach (var (gate, type) in new[] { (DungeonMapType.EquipDungeon, DungeonType.Equip), (DungeonMapType.TimeTower, DungeonType.TimeTower) })
		{
			JobsShopsTests.Gate(gate);
			Settle();
			var ui = UIManager.instance.NowUiBase();
			var enter = ui is TimeTowerUI tower ? tower.m_listTrans[0].GetComponentInChildren<TowerListItem>().m_btn : Assert.IsType<Dungeon_Equipment>(ui).m_DungeonList[0].m_EnterBtn;
			Assert.True(enter.SimulateClick());
			var sel = Assert.IsType<Dungeon_SelectLevel>(UIManager.instance.NowUiBase());
			Assert.Equal(type, GameData.SelectedDungeonType);
			Harness.RunUntil(() => false, 1);
			sel.m_LevelBtnTrans.GetComponentsInChildren<SelectLevelBtn>()[0].m_Btn.SimulateClick();
			var stage = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
			int world = GameData.SelectStage.worldIndex;
			stage.m_StageStart.SimulateClick();
			StartStageWithFirstHero(type);
			Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 3000), "" + BattleManager.instance.battleState);
			Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0, 300));
			// The equipment dungeon counts its entries for the type, the tower for the world.
			Assert.Equal(2, Harness.Record.DgnCnt[type == DungeonType.Equip ? 3 << 12 : world]);
			Assert.True(Harness.RunUntil(() => ((Result_Clear)UIManager.instance.NowUiBase()).m_Btn_Ok.SimulateClick(), 300));
			// Back on the level window, then the lobby.
			Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu && UIManager.instance.NowUiBase() is Dungeon_SelectLevel, 600));
			if (type == DungeonType.TimeTower)
			{
				// The tower's second floor lists its level, which opens its stage (once the tower's
				// list, asked again on the return, has come).
				Settle();
				Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
				Settle();
				Assert.True(Assert.IsType<TimeTowerUI>(UIManager.instance.NowUiBase()).m_listTrans[1].GetComponentInChildren<TowerListItem>().m_btn.SimulateClick());
				Harness.RunUntil(() => false, 1);
				Assert.True(Assert.IsType<Dungeon_SelectLevel>(UIManager.instance.NowUiBase()).m_LevelBtnTrans.GetComponentsInChildren<SelectLevelBtn>()[0].m_Btn.SimulateClick());
				Assert.Equal(21057, GameData.SelectStage.stageIndex);
			}
			Harness.BackToLobby();
		}
	}

	/// <summary>
	/// Week bits (Monday 1 .. Sunday 64) and hour bits (bit n = hour n) gate a dungeon; 0 means no
	/// limit. The open time is the next allowed day at the first set hour; the close time is today
	/// at the last set hour, or with no hour limit midnight of the first day not allowed.
	/// </summary>
	[Fact]
	public void DungeonOpenAndCloseTimesFollowDayAndHourBits()
	{
		Harness.ToLobby();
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

	[Fact]
	public void CounterAttackNeedsLevel40ThenPlaysIntroAndItsBossStageIsFoughtToTheClear()
	{
		Harness.ToLobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_CounterAttackBtn.SimulateClick();
		Harness.RunUntil(() => false, 5);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UICounterAttackIntro>());

		// At level 40 the player comes back, with the stamina for the two stages' starts and the
		// second one's eight tries below.
		Harness.Record.Level = 40;
		Harness.Record.WtBell = 60;
		Harness.Restart(true);
		lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_CounterAttackBtn.SimulateClick();
		var intro = UnityEngine.Object.FindObjectOfType<UICounterAttackIntro>();
		Assert.Equal(TextData.CounterAttackUIText[5], intro.TxtContent.text);
		// Each line fades in (1 s), stays 3 s and fades out (1 s) before the next one.
		Harness.RunUntil(() => intro.TxtContent.text == TextData.CounterAttackUIText[6], 3000);
		Assert.Equal(TextData.CounterAttackUIText[6], intro.TxtContent.text);
		intro.BtnSkip.SimulateClick();
		Assert.True(Harness.RunUntil(() => UnityEngine.PlayerPrefs.HasKey("CntAtkIntro"), 300));
		Assert.Equal(UserMain.instance.UserID.ToString(), UnityEngine.PlayerPrefs.GetString("CntAtkIntro"));

		// The hub: the first world's stars and its story, then its menu 0 (the stage cards): the
		// first stage is open to start.
		var hub = Assert.IsType<UICounterAttack>(UIManager.instance.NowUiBase());
		Assert.Equal(TextData.CounterAttackUIText[0], hub.TxtBtnTitle[0].text);
		int stages = System.Linq.Enumerable.Count(TableDataManager.instance.Dic_StageTableData.Values, t => t.stageData.dungeonType == DungeonType.CtAtk);
		Assert.Equal(string.Format(TextData.StatInfoText[11], 0, 3 * stages), hub.TxtGetStartCountList[0].text);
		hub.BtnWorldInfos[0].SimulateClick();
		var story = Assert.IsType<StoryPopUp>(PopUpManager.instance.getLastPopUp());
		Assert.Equal("WorldStory 16", story.m_InfoText.text);
		story.m_OkBtn.SimulateClick();
		hub.MenuBtns[0].SimulateClick();
		Settle();
		var list = Assert.IsType<UI_CtAtkStgEnterList>(UIManager.instance.NowUiBase());
		Assert.True(list.BattleStartBtn.gameObject.activeSelf);
		Assert.Equal(UserMain.instance.playerPoint(MoneyType.ClrTk).ToString(), list.TxtClrTkHavePoint.text);
		Assert.False(list.TxtClrTkCount.gameObject.activeSelf);
		// Only the selected card opens its info: its enemy button lists the stage's enemies, the
		// second card's takes no tap.
		var cards = list.GetComponentsInChildren<Item_CtAtkStg>();
		Assert.False(cards[1].BtnEnemyLstPop.SimulateClick());
		Assert.True(cards[0].BtnEnemyLstPop.SimulateClick());
		Assert.True(Assert.IsType<StgEnemyLstPopup>(PopUpManager.instance.getLastPopUp()).m_Btn_OK.SimulateClick());

		// Its party screen: all three heroes; the stage's boss is the counter attack's (unit 133).
		list.BattleStartBtn.SimulateClick();
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		foreach (var u in party.m_aUnitList) u.m_UnitIconObj.SimulateClick();
		Assert.Equal(3, party.partyUnitTableList.Count);
		party.m_StageStart.SimulateClick();
		// The fight, on the engine's frames: three rounds, the boss in the last; the clear screen,
		// and the server keeps the stage's stars; the boss's card game (a pick, then a claim if it
		// won) comes before the clear screen's OK.
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.CTBossBattle, 600));
		Assert.True(Harness.RunUntil(() => UnitManager.instance.monUnitList.Exists(m => m.get_UnitTable().tableID == 133), 3000));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 3000), "" + BattleManager.instance.battleState);
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0, 300));
		Assert.Equal(3, Harness.Record.StageStars[41025]);
		var clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Settle();
		// Back on the stage cards, the first shows its three stars.
		list = Assert.IsType<UI_CtAtkStgEnterList>(UIManager.instance.NowUiBase());
		Assert.Equal(3, UserMain.instance.get_StageStarNum(41025));
		Assert.All(list.GetComponentInChildren<Item_CtAtkStg>().StarLst, star => Assert.True(star.activeSelf));
		// The second stage's card, fought by the same three until a hero falls (the fight's hits land
		// at random; its clear's OK leads back to the card to start it again): that clear earns 2
		// stars, and after the boss's card game its screen shows 2 of its 3.
		Assert.True(list.GetComponentsInChildren<Item_CtAtkStg>()[1].BtnStg.SimulateClick());
		for (int tries = 1; ; tries++)
		{
			list.BattleStartBtn.SimulateClick();
			Harness.RunUntil(() => false, 1);
			Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase()).m_StageStart.SimulateClick();
			// A fight lost (every hero fallen) is one more try, from its result's out button.
			Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear || UIManager.instance.NowUiBase() is Result_Fail, 6000), "" + BattleManager.instance.battleState);
			var lost = UIManager.instance.NowUiBase() as Result_Fail;
			if (lost == null)
			{
				clear = JobsBattleTests.FightToClear();
				Harness.RunUntil(() => false, 60);
				if (GameData.StageStarNum == 2 || tries == 8) break;
			}
			Assert.True(Harness.RunUntil(() => lost == null ? clear.m_Btn_Ok.SimulateClick() : lost.m_OutBtn.SimulateClick(), 300));
			Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
			Settle();
			list = Assert.IsType<UI_CtAtkStgEnterList>(UIManager.instance.NowUiBase());
		}
		Assert.Equal((2, 2), (GameData.StageStarNum, clear.m_aStar.Count(s => s.gameObject.activeSelf)));
	}

	/// <summary>
	/// A tap on a 3D object (a lobby gate, a boss) at its point on the screen: down one frame, up the next.
	/// </summary>
	static void Tap(UnityEngine.Transform target)
	{
		UnityEngine.Input.Tap(UnityEngine.Camera.main.WorldToScreenPoint(target.position));
		Harness.RunUntil(() => false, 2);
	}

	static UnityEngine.Transform Gate(DungeonMapType type) => CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>().DungeonObjPos[(int)type];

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
		// Floor 1's team is the first other player on the server (a player made here if none) with
		// three heroes at level 1, repeated by the server to fill the party screen's five rival slots.
		// The player (level 25, its starting heroes chosen: the tutorial's choice, 1 << 17) has hero 1
		// at level 10, heroes 2 and 3 at 20.
		Harness.ToLobby();
		Harness.ToLobby();
		GameServer.Player first = null;
		for (long id = 10001; id < Harness.Record.UserID && first == null; id++) first = Harness.s_web.FindPlayer(id);
		first.Units.Clear();
		foreach (int id in new[] { 1, 2, 3 }) first.Units[id] = new GameServer.OwnedUnit { MonIdx = id };
		foreach (var u in Harness.Record.Units.Values) u.MonLv = u.MonIdx == 1 ? 10 : 20;
		Harness.Record.Level = 25;
		Harness.Restart(true);
		// The lobby's Elba gate (level 25).
		Tap(Gate(DungeonMapType.Elba));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ElbaUI, 120));
		Settle();
		var elba = (ElbaUI)UIManager.instance.NowUiBase();
		var em = ElbaManager.instance;
		// 3 stages: a team and a chest each, and a holy place on stage 2.
		Assert.Equal(7, elba.elbaRoomList.Count);
		Assert.Equal(1, em.currentFloor);
		Assert.Equal(1, em.elbaLeftResetCount);
		Assert.Equal(first.NickName, ((ElbaMonsterData)em.elbaDataList[0]).userNick);
		Assert.True(elba.m_ElbaRoomUI.StartBtn.gameObject.activeSelf);

		// Floor 1's party: the three heroes from the list; Start loads the fight, fought on the
		// engine's frames: the rival team falls, the clear screen shows and the server has the
		// floor beaten and the heroes' HP (index 7, of 10000), which carries over.
		elba.m_ElbaRoomUI.StartBtn.SimulateClick();
		var setParty = Assert.IsType<UI_ElbaEnterSetParty2>(UIManager.instance.NowUiBase());
		Assert.Equal(first.NickName, setParty.m_RivalName.text);
		Harness.RunUntil(() => false, 1);
		Assert.Equal(5, setParty.m_aRivalPartyList.Count(r => r.unitIconObj?.m_Data != null));
		Assert.Equal(new[] { 1, 2, 3, 1, 2 }, ((ElbaMonsterData)em.elbaDataList[0]).monsterDataList.Select(u => u.unitTableID));
		foreach (var icon in setParty.m_List.GetComponentsInChildren<ElbaUnitIconObj>()) icon.unitIconObj.m_UnitIconObj.SimulateClick();
		Assert.Equal(3, setParty.partyUnitTableList.Count);
		setParty.m_Btn_Start.SimulateClick();
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.ElbaBattle, 600));
		Assert.Equal(5, UnitManager.instance.monUnitList.Count);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ElbaResult_Clear, 6000), "" + BattleManager.instance.battleState);
		Assert.Equal(1, Harness.Record.ElbaCom[1]);
		var hero = (List<object>)Harness.Record.ElbaHeroes[0];
		float hp = System.Convert.ToInt32(hero[7]) / 10000f;

		// The result's OK: EndGame, and back in the menu the game puts back the Elba screen,
		// built anew, on floor 2.
		((ElbaResult_Clear)UIManager.instance.NowUiBase()).m_Btn_Ok.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Settle();
		elba = Assert.IsType<ElbaUI>(UIManager.instance.NowUiBase());
		Assert.Equal(2, em.currentFloor);
		Assert.Equal(hp, em.get_HeroElbaUnitData(System.Convert.ToInt32(hero[8])).hpPer, 3);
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

		// Floor 3 with heroes 2 and 3: hero 1 (hurt on floor 1), taken out of the kept party, sits the
		// floor out and keeps its HP after a restart.
		float hurt = System.Convert.ToInt32(Harness.Record.ElbaHeroes.Cast<List<object>>().Single(h => System.Convert.ToInt32(h[8]) == 1)[7]) / 10000f;
		Assert.InRange(hurt, 0.01f, 0.99f);
		elba.m_ElbaRoomUI.StartBtn.SimulateClick();
		setParty = Assert.IsType<UI_ElbaEnterSetParty2>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		setParty.m_List.GetComponentsInChildren<ElbaUnitIconObj>().Single(i => i.unitIconObj.m_Data.unitTableID == 1).unitIconObj.m_UnitIconObj.SimulateClick();
		Assert.Equal(new[] { 2, 3 }, setParty.partyUnitTableList.OrderBy(i => i));
		setParty.m_Btn_Start.SimulateClick();
		// Won or lost (the floor's rival is another player on the server), the end keeps hero 1's entry.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ElbaResult_Clear || UIManager.instance.NowUiBase() is Result_Fail, 6000), "" + BattleManager.instance.battleState);
		Settle();
		float[] fought = { em.get_HeroElbaUnitData(2).hpPer, em.get_HeroElbaUnitData(3).hpPer };
		Harness.Restart(true);
		Tap(Gate(DungeonMapType.Elba));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ElbaUI, 120));
		Settle();
		elba = (ElbaUI)UIManager.instance.NowUiBase();
		em = ElbaManager.instance;
		Assert.Equal(hurt, em.get_HeroElbaUnitData(1).hpPer, 3);
		// Heroes 2 and 3 come back as they left floor 3.
		Assert.Equal(fought[0], em.get_HeroElbaUnitData(2).hpPer, 3);
		Assert.Equal(fought[1], em.get_HeroElbaUnitData(3).hpPer, 3);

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
		// A level-40 player comes back holding 5 eternity stones.
		Harness.ToLobby();
		Harness.Record.Level = 40;
		Harness.Record.EternityStone = 5;
		foreach (var u in Harness.Record.Units.Values) u.MonLv = 10;
		Harness.Restart(true);
		var ct = ChallengeTowerManager.instance;
		// The counter-attack hub (its intro plays the first time) and its tower button.
		UIChallengeTower OpenTower()
		{
			if (UIManager.instance.NowUiBase() is LobbyUI3 lobby)
			{
				lobby.m_CounterAttackBtn.SimulateClick();
				UnityEngine.Object.FindObjectOfType<UICounterAttackIntro>().BtnSkip.SimulateClick();
				Assert.True(Harness.RunUntil(() => UnityEngine.PlayerPrefs.HasKey("CntAtkIntro"), 300));
			}
			Assert.IsType<UICounterAttack>(UIManager.instance.NowUiBase()).MenuBtns[2].SimulateClick();
			Settle();
			return Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		}
		var tower = OpenTower();
		Assert.Equal(5, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(5, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(1, UserMain.instance.playerPoint(MoneyType.ChallegePortalReset));
		Assert.Equal(1, ct.GetConceptData(1).StageNo);
		Assert.Equal(2, ct.GetConceptData(2).StageNo);

		// The rule: the rules text, then its second tab with the five modes; close.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(tower.BtnRule.SimulateClick())));
		var rule = Assert.IsType<ChallengeTowerRule>(UIManager.instance.NowUiBase());
		Assert.Equal((TextData.RankBattleUIText[3], TextData.ChallengeTowerUIText[1]), (rule.TxtMonthColumTitle[0].text, rule.m_aSp_RuleTabText[1].text));
		Assert.False(string.IsNullOrEmpty(rule.TxtBasicRule.text));
		rule.m_aBtn_RuleTab[1].SimulateClick();
		Assert.Equal((false, true, TextData.ChallengeTowerUIText[1]), (rule.m_aRuleTab[0].activeSelf, rule.m_aRuleTab[1].activeSelf, rule.TxtTitle.text));
		Assert.Equal(TextData.ChallengeTowerUIText[6], rule.WeekRewardTr.GetComponentsInChildren<ChallengeTowerModeListItem>()[4].TxtMode.text);
		rule.m_closeBtn.SimulateClick();
		Assert.Same(tower, UIManager.instance.NowUiBase());

		// Portal 1: the first slot opens the hero list; a hero takes the slot, the list's OK keeps
		// the party, then Start (1 stone) loads the fight.
		tower.GetComponentsInChildren<ChallengeTowerPortalListItem>()[0].BtnPortal.SimulateClick();
		var ui = Assert.IsType<UIChallengeTowerEnter>(UIManager.instance.NowUiBase());
		Assert.Equal("ChallengeTower 1", ui.TxtWaveTitle.text);
		// On the wave view the hero list is closed: a hero's icon takes no tap.
		Harness.RunUntil(() => false, 1);
		Assert.False(ui.UnitListTr.GetComponentsInChildren<Unit_IconObj>(true)[0].m_UnitIconObj.SimulateClick());
		ui.PartyPosList[0].SimulateClick();
		Assert.True(ui.UnitListObj.activeSelf);
		Harness.RunUntil(() => false, 1);
		var heroes = ui.UnitListTr.GetComponentsInChildren<Unit_IconObj>();
		var hero = heroes[0];
		hero.m_UnitIconObj.SimulateClick();
		var d = UserMain.instance.get_UnitData(hero.m_Data.unitTableID);
		Assert.Equal((d.power + d.get_UnitCombieBattlePoint()).ToString(), ui.TxtPartyPower.text);
		heroes[1].m_UnitIconObj.SimulateClick();
		heroes[2].m_UnitIconObj.SimulateClick();
		Assert.False(ui.BtnStart.SimulateClick());
		Assert.True(ui.BtnOk.SimulateClick());
		Assert.True(ui.BtnStart.SimulateClick());
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadChallengeTower, 600));
		Assert.Equal(3, GameData.battlePartyList.FindAll(id => id != 0).Count);

		// The fight, on the engine's frames: both waves fall; the result screen, and the server
		// has the portal won and pays 10 eternity stones.
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.ChallengeTowerBattle, 600));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is PvpResult_Clear, 6000), "" + BattleManager.instance.battleState);
		Settle();
		Assert.Equal(1, Harness.Record.ChlTwWin[0]);
		Assert.True(ct.IsComplete(1));
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.ChallegeStone));
		Assert.Equal(15, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(10, ct.RewardItemNum);
		// Its OK: EndGame, and back in the menu the game puts back the screens saved before the
		// fight, the lobby and the hub.
		((PvpResult_Clear)UIManager.instance.NowUiBase()).m_Btn_Ok.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Assert.IsType<UICounterAttack>(UIManager.instance.NowUiBase());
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
		Assert.Equal(5, UserMain.instance.playerPoint(MoneyType.EternityStone));
		Assert.Equal(5, Harness.Record.EternityStone);
		Assert.Equal(mats + 5, UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.True(item.TxtAlreadyBuy.gameObject.activeSelf);

		// The reset ticket gives fresh portals, each moved on by one concept stage.
		Assert.IsType<ChallengeTowerShop>(UIManager.instance.NowUiBase()).BtnClose.SimulateClick();
		tower = Assert.IsType<UIChallengeTower>(UIManager.instance.NowUiBase());
		tower.BtnPortalReset.SimulateClick();
		Settle();
		Assert.Equal(0, UserMain.instance.playerPoint(MoneyType.ChallegePortalReset));
		Assert.False(ct.IsComplete(1));
		Assert.Equal(2, ct.GetConceptData(1).StageNo);
	}

	[Fact]
	public void FreeCompanyRerollsTheBossSwapsTheSquadAndTapsTheBossDown()
	{
		// A level-20 player comes back; the lobby's Guardian gate (level 9): the camera turns to
		// it, the squad and the boss come, and the fight starts.
		Harness.ToLobby();
		Harness.Record.Level = 20;
		Harness.Restart(true);
		var fc = FreeCompanyManager_2.instance;
		Tap(Gate(DungeonMapType.Guardian));
		Assert.True(Harness.RunUntil(() => fc.freeCompanyState == FreeCompanyState.FreeCompanyBattle && fc.monsterCon.bLoadCom, 600), "state " + fc.freeCompanyState);
		var ui = Assert.IsType<FreeCompanyUI_2>(UIManager.instance.NowUiBase());
		Assert.Equal(MainState.FreeCompany, Main.instance.mainState);
		Assert.Equal(1, fc.selectFreeCompanyData.freeCompayIndex);
		Assert.Equal(1000, fc.selectFreeCompanyData.maxHp);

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

		// The squad (the entry's heroes): a squad slot opens the hero choice, where tapping a slot
		// takes its hero out; back to the fight.
		var squad = new List<int>(fc.freeCompanyUnitList);
		Assert.NotEmpty(squad);
		ui.ingameUnitList[0].m_Btn.SimulateClick();
		var pick = Assert.IsType<UI_FreeCompanySelectHero>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		pick.m_SelectHeroTrArr[0].GetComponentInChildren<FreeCompanyInGameUnitIconObj>().m_Btn.SimulateClick();
		Assert.Equal(squad.GetRange(1, squad.Count - 1), fc.freeCompanyUnitList);
		pick.m_BackBtn.SimulateClick();
		Assert.Same(ui, UIManager.instance.NowUiBase());
		Assert.Equal(2000, fc.monsterCon.hp);

		// The fight: taps on the boss (and the squad's blows) bring it down; the reward request
		// brings its gold and drop, and the result screen lists them.
		long gold = Harness.Record.Gold;
		for (int i = 0; i < 400 && fc.freeCompanyState == FreeCompanyState.FreeCompanyBattle; i++) Tap(fc.monsterCon.obj.transform);
		Assert.Equal(0, fc.monsterCon.hp);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_FreeCompanyResult, 600), "state " + fc.freeCompanyState);
		Assert.Equal(1, Harness.Record.FcRounds[1]["RwdFlg"]);
		Assert.Equal(gold + 200, Harness.Record.Gold);
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(2, fc.rewardItemList.Count);

		// The result's OK, then one back: the mode ends and the lobby is in front, its screen gone.
		Assert.IsType<UI_FreeCompanyResult>(UIManager.instance.NowUiBase()).m_GetItemBtn.SimulateClick();
		ui.m_BackBtn.SimulateClick();
		Settle();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<FreeCompanyUI_2>());
	}

	/// <summary>
	/// A level-30 player comes back: the town's level.
	/// </summary>
	static void ToLobbyAtLevel30()
	{
		Harness.ToLobby();
		Harness.Record.Level = 30;
		Harness.Restart(true);
	}

	/// <summary>
	/// The lobby's town gate: the camera turns to it, then the town comes.
	/// </summary>
	static TownUI OpenTown()
	{
		Tap(Gate(DungeonMapType.Alchemy));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is TownUI, 120));
		Settle();
		return (TownUI)UIManager.instance.NowUiBase();
	}

	[Fact]
	public void TownRoomMakesGoldForItsHeroesAfterItsHours()
	{
		ToLobbyAtLevel30();
		var town = OpenTown();
		var room = town.m_TownRoomObjArr[1];
		Assert.All(TownManager.instance.townDataList, t => Assert.False(t.bMake));
		Assert.True(room.m_TownTypeObj.activeSelf);

		// Room 1 as a gold mine for 3 hours, with two heroes from the make screen.
		room.m_TownTypeBtn[1].SimulateClick();
		Assert.True(room.m_MakeObj.activeSelf);
		room.m_MakeBtn[1].SimulateClick();
		var make = Assert.IsType<UI_TownMakeUI>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		var hero = make.m_aUnitList[0];
		hero.m_UnitIconObj.SimulateClick();
		make.m_aUnitList[1].m_UnitIconObj.SimulateClick();
		var heroes = new List<int> { hero.tableID, make.m_aUnitList[1].tableID }.OrderBy(i => i);
		Assert.Equal(heroes, make.partyUnitTableList.OrderBy(i => i));
		make.m_StageStart.SimulateClick();
		Settle();
		Assert.IsType<TownUI>(UIManager.instance.NowUiBase());
		// The town in front shows the room at work.
		Assert.True(room.bMake);
		Assert.True(room.m_EndTimeText.gameObject.activeSelf);
		Assert.False(room.m_MakeObj.activeSelf);
		// Its collect button sits under the done mark, hidden until the run is done: no early tap.
		Assert.False(room.m_ComObj.activeSelf);
		Assert.False(room.m_MakeComBtn.SimulateClick());
		Assert.Equal(TownType.GoldMine, TownManager.instance.get_UserTownData(1).townType);
		Assert.All(heroes, id => Assert.True(TownManager.instance.check_UseUnit(id)));
		Assert.Equal(heroes, Harness.Record.Town[1].Mons.OrderBy(i => i));
		// The town alarm is the earliest end of a working room.
		Assert.Equal(room.townData.startTime.AddHours(3), TownManager.instance.townCheckTime);

		// Three hours on (the server's clock runs 3 h 1 min ahead; the player comes back and the login
		// takes its time), the town shows the room done; collecting pays 100 gold a hero an hour.
		Harness.s_web.ClockAhead = System.TimeSpan.FromMinutes(181);
		long gold;
		try
		{
			Harness.Restart(true);
			town = OpenTown();
			room = town.m_TownRoomObjArr[1];
			Assert.True(room.bMake);
			Assert.True(room.m_EndTimeText.gameObject.activeSelf);
			Assert.True(Harness.RunUntil(() => room.m_ComObj.activeSelf, 10));
			gold = UserMain.instance.playerPoint(MoneyType.Gold);
			room.m_MakeComBtn.SimulateClick();
			Settle();
		}
		finally { Harness.s_web.ClockAhead = System.TimeSpan.Zero; }
		PopUpManager.instance.getLastPopUp().TouchOkButton();
		Assert.Equal(gold + 600, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.False(room.bMake);
		Assert.True(room.m_TownTypeObj.activeSelf);
		Assert.Empty(Harness.Record.Town);
	}

	/// <summary>
	/// Room 1 of the player's town made a gold mine for 6 hours by the make screen's first hero;
	/// the town in front then shows it at work.
	/// </summary>
	static TownUI MakeGoldMine()
	{
		var town = OpenTown();
		var room = town.m_TownRoomObjArr[1];
		room.m_TownTypeBtn[1].SimulateClick();
		room.m_MakeBtn[2].SimulateClick();
		var make = Assert.IsType<UI_TownMakeUI>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 1);
		make.m_aUnitList[0].m_UnitIconObj.SimulateClick();
		make.m_StageStart.SimulateClick();
		Settle();
		Assert.Equal(6, Harness.Record.Town[1].Hour);
		Assert.Same(town, UIManager.instance.NowUiBase());
		Assert.True(room.bMake);
		return town;
	}

	[Fact]
	public void TownRaidBeatsRivalRoomTakesGoldAndLogsIt()
	{
		// A rival with a working gold mine (one hero, level 30: power 3000), made through town production.
		ToLobbyAtLevel30();
		MakeGoldMine();
		var rival = Harness.Record;
		long rivalGold = rival.Gold;
		// Its room 2, an exp mine for 3 hours with another hero, and 5 of the exp item (EtcIt 1) held.
		rival.Town[2] = new GameServer.TownRoom { Kind = 3, Hour = 3, Start = System.DateTime.Now, Mons = { rival.Units.Keys.First(k => !rival.Town[1].Mons.Contains(k)) } };
		rival.EtcIt[1] = 5;

		// The raider's own room must work too (the list only offers towns to raid with it).
		ToLobbyAtLevel30();
		var town = MakeGoldMine();
		var tm = TownManager.instance;
		town.m_AttackBtn.SimulateClick();
		Settle();
		var list = Assert.IsType<TownAtkLstPopup>(PopUpManager.instance.getLastPopUp());
		var row = System.Array.Find(list.GetComponentsInChildren<TownAttackListItem>(), r => r.m_UserNameText.text == rival.NickName);
		Assert.Equal("3000", row.m_AverageBattlePointText.text);
		Assert.Equal(TownType.GoldMine, tm.townAttackDataList.Find(t => t.userID == rival.UserID).townTypeArr[0]);
		// The mine's make: 100 gold for its hero for each of its six hours.
		Assert.Equal("600", row.m_TownGetItemCountText[0].text);
		Assert.Equal("3", row.m_TownGetItemCountText[1].text);

		// The raid: the battle screen plays each room's fight.
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		int exp = UserMain.instance.get_EtcItemCount(1);
		Harness.RunUntil(() => false, 1);
		row.m_AttackBtn.SimulateClick();
		Settle();
		var battle = Assert.IsType<TownBattleUI>(UIManager.instance.NowUiBase());
		Assert.Equal(rival.NickName, tm.townBattleUserData.userNickName);
		var room = battle.m_TownRoomObjArr[1];
		Assert.Equal(TownBattleResult.Win, room.townBattleData.townResult);
		Assert.Equal("3000", room.m_EnemyBattlePointText.text);
		Assert.Equal(tm.get_TownBattlePointForIndex(1).ToString(), room.m_MyBattlePointText.text);
		Assert.Equal(TownBattleResult.Win, battle.m_TownRoomObjArr[2].townBattleData.townResult);
		// Each won room pays what the list showed, taken from the rival.
		Assert.Equal("600", battle.RewardTextLst[1].text);
		Assert.Equal("3", battle.RewardTextLst[2].text);
		Assert.Equal(gold + 600, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(exp + 3, UserMain.instance.get_EtcItemCount(1));
		Assert.Equal(exp + 3, Harness.Record.EtcIt[1]);
		Assert.Equal(new long[] { 600, 3 }, tm.getItemDataList.Select(i => i.itemCount));
		Assert.Equal(4, UserMain.instance.playerPoint(MoneyType.PdCnt));
		Assert.Equal(rivalGold - 600, rival.Gold);
		Assert.Equal(2, rival.EtcIt[1]);

		// Once the fights are over the result pops up; its OK, then Receive: back in town, the
		// defence button lists the raid (the raider's own row names the defender).
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is TownAttackResultPopControl, 3000));
		Assert.Equal(TownBattleRoomState.End, room.get_TownBattleRoomState());
		PopUpManager.instance.getLastPopUp().TouchOkButton();
		battle.ReceiveBtn.SimulateClick();
		town = Assert.IsType<TownUI>(UIManager.instance.NowUiBase());
		town.m_DefenceInfoBtn.SimulateClick();
		Settle();
		Assert.IsType<UI_TownDefenceList>(PopUpManager.instance.getLastPopUp());
		var log = Assert.Single(tm.townDefenceDataList);
		Assert.Equal(KindAtkDef.Atk, log.AtkFlag);
		Assert.Equal(rival.NickName, log.userNickName);
		// bAllWin holds only when the raider won every room.
		Assert.False(log.bAllWin);
		Assert.Equal(new[] { 600, 3, 0 }, log.lostValueArr);
		Assert.Equal(Harness.Record.NickName, rival.PdLog.Count == 1 ? (string)((List<object>)rival.PdLog[0])[2] : null);
	}
}
