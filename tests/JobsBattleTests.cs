using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 35, story stage battle: lobby → world map → stage info → party screen → Send_StageStart →
// StageIn with the server's waves → the fight on the engine's frames (units, attacks and damage by the game's components) → result
// screen → Send_StageEnd → lobby. The unit bundles, the attack effect and the screens' arrays are
// given the content their prefabs hold in the game, as test data.
public class JobsBattleTests
{
	[Fact]
	public void StoryStageIsFoughtThroughItsWavesToTheClearScreen()
	{
		ToLobbyWithBattlePrefabs();
		long wtBell = UserMain.instance.playerPoint(MoneyType.WtBell), gold = UserMain.instance.playerPoint(MoneyType.Gold);
		OpenPartyAndStart(65);

		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Count > 0, 600));
		Assert.Equal(wtBell - TableDataManager.instance.get_StageTableData(65).needPoint, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(new List<int> { 1, 2, 3 }, GameData.battlePartyList.OrderBy(u => u));
		Assert.Equal(3, UnitManager.instance.heroUnitList.Count);
		var mon = UnitManager.instance.monUnitList[0];
		Assert.Equal(128, mon.get_UnitTable().tableID);
		int hp = mon.get_UnitHpInt();
		// Monsters are made on entering MoveBattle, which BattleManager first enters after round 1's
		// win; round 1 itself is fought with no monsters and won at once.
		BattleRound round = BattleManager.instance.battleRound;
		Assert.Equal(BattleRound.Round2, round);
		// The heroes' attacks take the monster's HP down until it falls; the next wave comes.
		Assert.True(Harness.RunUntil(() => mon.get_UnitHpInt() < hp, 300));
		Assert.True(Harness.RunUntil(() => !mon.check_UnitLive(), 900));
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleRound > round && BattleManager.instance.battleState == BattleState.Battle, 900));
		Assert.Equal(BattleRound.Round3, BattleManager.instance.battleRound);

		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 1500), "" + BattleManager.instance.battleState);
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0, 300));
		Assert.Equal(3, Harness.Record.StageStars[65]);
		Assert.Equal(3, UserMain.instance.get_StageStarNum(65));
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.Gold) == Harness.Record.Gold, 100));
		Assert.Equal(gold + 300, Harness.Record.Gold);
		Assert.Equal(Harness.Record.Exp, UserMain.instance.playerExp);
		Assert.True(Harness.Record.Exp > 0);
		Assert.Equal(Harness.Record.Units[2].MonExp, (int)UserMain.instance.get_UnitData(2).exp);

		var clear = (Result_Clear)UIManager.instance.NowUiBase();
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Assert.Equal(BattleState.ReleaseBattle, BattleManager.instance.battleState);
		Assert.Empty(UnitManager.instance.monUnitList);
	}

	// Job 36: the boss stage's drop is staked on red/blue cards; a win doubles it, Collect claims it
	// through Send_RdCho, then the clear screen follows.
	[Fact]
	public void BossDropIsDoubledByTheCardGameAfterABossStageClear()
	{
		ToLobbyWithBattlePrefabs();
		OpenPartyAndStart(67);
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType<Result_Gamble>() != null, 6000), "" + BattleManager.instance.battleState + " " + BattleManager.instance.battleRound);
		var game = Object.FindObjectOfType<Result_Gamble>();
		Assert.Equal(300, Harness.Record.GambleGold);
		long gold = Harness.Record.Gold;
		// The cards take their choice once the deal (1 s) is over; 2^1 <= MaxRdCho: the first pick
		// wins, and the claim button appears after the flip.
		Harness.RunUntil(() => false, 40);
		Assert.False(game.m_ComBtn.gameObject.activeSelf);
		Assert.True(game.m_BlueColorBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => game.m_ComBtn.gameObject.activeSelf, 300));
		Assert.True(game.m_ComBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.GambleGold == 0, 300));
		Assert.Equal(gold + 600, Harness.Record.Gold);
		Assert.True(Harness.RunUntil(() => game == null && UserMain.instance.playerPoint(MoneyType.Gold) == Harness.Record.Gold, 300));
		Assert.IsType<Result_Clear>(UIManager.instance.NowUiBase());
	}

	// Job 62: the HUD's speed button steps x1 → x2 → x3 → x1 through TimeManager's states; pause
	// stops the fight (time scale 0) until Continue; End leaves the battle for the lobby without a
	// stage-end report.
	[Fact]
	public void BattleSpeedPauseAndEndFromTheHud()
	{
		ToLobbyWithBattlePrefabs();
		OpenPartyAndStart(65);
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Count > 0, 600));
		var hud = UIManager.instance.m_pGameUI.inGameUI;
		Assert.True(hud.m_SpeedBtn.SimulateClick());
		Assert.Equal((TimeState.SpeedUp2, 1.2f, 2), (TimeManager.instance.timeState, Time.timeScale, GameData.nSpeedUp));
		Assert.True(hud.m_SpeedBtn.SimulateClick());
		Assert.Equal((TimeState.SpeedUp3, 2f, "x3"), (TimeManager.instance.timeState, Time.timeScale, hud.m_SpeedText.text));
		Assert.True(hud.m_SpeedBtn.SimulateClick());
		Assert.Equal((TimeState.Normal, 1f, 1), (TimeManager.instance.timeState, Time.timeScale, BattleManager.instance.nSpeedUp));

		var mon = UnitManager.instance.monUnitList[0];
		Assert.True(hud.m_PauseBtn.SimulateClick());
		var pause = Assert.IsType<GamePausePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(0f, Time.timeScale);
		int hp = mon.get_UnitHpInt();
		Harness.RunUntil(() => false, 60);
		Assert.Equal(hp, mon.get_UnitHpInt());
		Assert.True(pause.m_ContinueBtn.SimulateClick());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Harness.RunUntil(() => mon.get_UnitHpInt() < hp, 300));

		Assert.True(hud.m_PauseBtn.SimulateClick());
		pause = Assert.IsType<GamePausePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.True(pause.m_EndBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(BattleState.ReleaseBattle, BattleManager.instance.battleState);
		Assert.Equal(65, Harness.Record.StartedStage);
		Assert.False(Harness.Record.StageStars.ContainsKey(65));
	}

	// Job 37: a cleared world's stage is swept from its info screen: x1 spends one clear ticket and
	// the stage's stamina on the server, and the result popup lists one row per run and the totals.
	[Fact]
	public void ClearedStageIsSweptWithATicketFromItsInfoScreen()
	{
		ToLobbyWithBattlePrefabs();
		foreach (int stg in new[] { 65, 66, 67 }) Harness.Record.StageStars[stg] = 3;
		UserMain.instance.set_StageStarData(Harness.Record.StageStars.Select(st => (object)new List<object> { st.Key, st.Value }).ToList());
		long tickets = UserMain.instance.playerPoint(MoneyType.ClrTk), gold = Harness.Record.Gold, wtBell = Harness.Record.WtBell;
		Assert.Equal(Harness.Record.ClrTk, tickets);
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.RunUntil(() => false, 3);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.True(info.m_SweepObj.activeSelf);
		Assert.Equal(tickets.ToString(), info.m_Ticket.text);
		Assert.True(info.m_Sweep.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.ClrTk == tickets - 1 && UserMain.instance.playerPoint(MoneyType.ClrTk) == tickets - 1, 300));
		var result = Assert.IsType<Result_Sweep>(UIManager.instance.NowUiBase());
		Assert.Equal(wtBell - TableDataManager.instance.get_StageTableData(65).needPoint, Harness.Record.WtBell);
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(gold + 100, Harness.Record.Gold);
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Single(Object.FindObjectsOfType<SweepListItem>());
		Assert.True(Harness.RunUntil(() => result.m_OkBtn.gameObject.activeSelf, 600));
		Assert.True(Object.FindObjectOfType<SweepTotalListItem>().gameObject.activeSelf);
		Assert.True(result.m_OkBtn.SimulateClick());
		Harness.RunUntil(() => false, 3);
		Assert.Same(info, UIManager.instance.NowUiBase());

		// x10 sweeps as many runs as the tickets, 10 and the stamina allow (24 / 6 = 4), from VIP 1 on.
		Assert.Equal(string.Format(TextData.StageUIText[32], 4), info.m_SweepBtnCount.Text);
		Assert.True(info.m_Sweep10.SimulateClick());
		Assert.IsType<VIPGuidePopControl>(PopUpManager.instance.getLastPopUp());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Harness.RunUntil(() => false, 3);
		Harness.Record.VIPLv = 1;
		UserMain.instance.set_UserData(new Dictionary<string, object> { { JsonKey.UserInfo, new Dictionary<string, object> { { JsonKey.VIPLv, 1 } } } }, true);
		Assert.True(info.m_Sweep10.SimulateClick());
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.ClrTk) == tickets - 5, 300));
		Assert.Equal((tickets - 5, 0, gold + 500), (Harness.Record.ClrTk, Harness.Record.WtBell, Harness.Record.Gold));
		result = Assert.IsType<Result_Sweep>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => result.m_OkBtn.gameObject.activeSelf, 600));
		Assert.Equal(4, Object.FindObjectsOfType<SweepListItem>().Length);
	}

	// Job 38: a help request is posted from a stage's info screen (its Yes on the price popup), the
	// request board then shows it with its stage; withdrawing waits until the stage is cleared or
	// REQ_NOCANCEL_MIN has passed, then ChgReqBrd(2) takes it off the board.
	[Fact]
	public void HelpRequestIsPostedShownOnTheBoardAndWithdrawn()
	{
		ToLobbyWithBattlePrefabs();
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.RunUntil(() => false, 3);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		// Normal world 1 offers no request button; the screen's answer to its price popup posts one.
		Assert.False(info.m_RequestBtn.gameObject.activeSelf);
		typeof(UI_NormalStgEnterInfo).GetMethod("RequestPopResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(info, new object[] { PopResult.Yes, null });
		Assert.True(Harness.RunUntil(() => UserMain.instance.isMyRequestData(), 300));
		Assert.Equal((65, Harness.Record.ReqIdx), (Harness.Record.ReqStg, UserMain.instance.myRequestData.requestIdx));
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Harness.RunUntil(() => false, 3);
		var board = Assert.IsType<StgRequestUI>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => board.m_MyRequestObj.activeSelf, 300));
		Assert.Contains(TableDataManager.instance.get_StageTableData(65).stageName, board.m_MyRequestAreaName.text);
		Assert.Equal(TextData.RequestText[10], board.m_MyRequestState.text);

		board.m_MyRequestCancel.SimulateClick();
		Assert.Equal(TextData.RequestText[27], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Assert.NotEqual(0, Harness.Record.ReqIdx);
		Harness.Record.StageStars[65] = 1;
		UserMain.instance.set_StageStarData(new List<object> { new List<object> { 65, 1 } });
		board.m_MyRequestCancel.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => !board.m_MyRequestObj.activeSelf, 300));
		Assert.Equal(0, Harness.Record.ReqIdx);
		Assert.False(UserMain.instance.isMyRequestData());
	}

	// StageManager's rules for the server's wave list: each entry goes to its round, endRound is the
	// highest round seen, and a round's timed queue holds only delayed entries, earliest first.
	[Fact]
	public void WavesGoToTheirRoundsAndOnlyDelayedOnesQueueByDelay()
	{
		Dictionary<string, object> wave(int rnd, int mon, int delay) => new Dictionary<string, object> { { "Rnd", rnd }, { "MonIdx", mon }, { "DlyTm", delay } };
		var stage = new StageManager();
		stage.load_StageData(new List<object> { wave(1, 128, 0), wave(3, 129, 0), wave(1, 129, 7), wave(2, 128, 0), wave(1, 128, 3), wave(1, 128, -1) });
		Assert.Equal(3, stage.endRound);
		Assert.Equal(new[] { 4, 1, 1 }, new[] { BattleRound.Round1, BattleRound.Round2, BattleRound.Round3 }.Select(r => stage.get_WaveList(r).Count));
		Assert.Equal(new[] { 3f, 7f }, stage.get_waveTimeList(BattleRound.Round1).Select(w => w.delayTime));
		Assert.Empty(stage.get_waveTimeList(BattleRound.Round2));
	}

	// From the lobby as the player goes: Story → world 1 → the stage's icon → its info screen's
	// Start → the party screen, where the three heroes are tapped in, then Start.
	static void OpenPartyAndStart(int stage)
	{
		// The player has chosen its first monsters (the account tutorial), so an empty first round is won.
		UserMain.instance.m_TtlFlg |= (int)TutoBitFlag.TUTO_CHOICE_MONLST;
		UnitPrefabs();
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.RunUntil(() => false, 3);
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		if (stage == 65)
		{
			Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
			var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
			Assert.Equal(stage, GameData.SelectStage.stageIndex);
			Assert.True(info.m_StageStart.SimulateClick());
		}
		else
		{
			// A later stage's icon stays locked until the one before is cleared; the stage is chosen
			// and its party screen opened as SelectStageEvent and the info screen's Start do it.
			GameData.SelRequestData = null;
			GameData.SelectStage = new StageData(stage);
			UIManager.instance.addUIMenu(UI_InfoType.NormalStageSetPartyEnter);
		}
		Harness.RunUntil(() => false, 3);
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		foreach (var unit in party.m_aUnitList.ToList())
			Assert.True(unit.m_UnitIconObj.SimulateClick());
		Assert.Equal(new List<int> { 1, 2, 3 }, party.partyUnitTableList.OrderBy(u => u).ToList());
		Assert.True(party.m_StageStart.SimulateClick());
	}

	// Harness.ToLobby's steps, with the battle's scene prefabs given their content before Main makes them.
	static void ToLobbyWithBattlePrefabs()
	{
		Harness.StartGame();
		// The battle camera is the main camera.
		Harness.Prefab<CameraManager>("Prefabs/CameraManager").mainCamera.gameObject.tag = "MainCamera";
		var hud = Harness.Prefab<InGameUI>("UI_RH/InGameUI").m_HeroInfoObjUI;
		hud.m_HeroIconObjTr = Harness.Blanks<Transform>(hud, 3);
		var win = Harness.Prefab<Result_Clear>("UI_RH/BattleWin");
		win.m_aStar = Harness.Blanks<tk2dSprite>(win, 3);
		win.m_aStarBack = Harness.Blanks<tk2dSprite>(win, 3);
		var world = Harness.Prefab<WorldObj>("UI_RH/WorldMapUI/WorldObj_1");
		world.m_aStageTr = Harness.Blanks<Transform>(world, 3);
		var stage = Harness.Prefab<StageObj>("UI_RH/WorldMapUI/StageObj");
		stage.m_StarImg = Harness.Blanks<tk2dSprite>(stage, 3);
		var info = Harness.Prefab<UI_NormalStgEnterInfo>("UI_RH/UI_StageInfo");
		info.m_aStar = Harness.Blanks<tk2dSprite>(info, 3);
		info.TxtClear = Harness.Blanks<TextReSize>(info, 3).ToList();
		foreach (var t in info.TxtClear) t.m_TextMesh = t.gameObject.AddComponent<TextMesh>();
		var party = Harness.Prefab<UI_NormalStgEnterSetParty>("UI_RH/NormalStageSetPartyEnter");
		party.m_aPartyTr = Harness.Blanks<Transform>(party, 5);
		var gamble = Harness.Prefab<Result_Gamble>("UI_RH/ResultUI/Result_Gamble");
		gamble.m_RewardCardTr = Harness.Blanks<Transform>(gamble, 2);
		// The boss's entrance (BattleState.BossEffect) is run by the effect prefab's script.
		Harness.Prefab<BossEffect>("Effect/BossEffect");
		Assert.True(Harness.RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin, 600));
		Harness.RunUntil(() => false, 5);
		var title = Object.FindObjectOfType<TitleUIControl>();
		title.m_GuestLogin.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600));
		title.m_GameStartButton.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu));
		Harness.RunUntil(() => false, 3);
	}

	// The unit bundles (heroes 1-3, monster 128) are loaded ahead and their prefabs given what the
	// game's unit prefab holds: the animation clips and one normal attack that hits at frame 10 with
	// an effect striking its target once.
	static void UnitPrefabs()
	{
		var units = new[] { 1, 2, 3, 128, 129 }.Select(u => TableDataManager.instance.get_UnitTable(u)).ToList();
		foreach (var u in units)
			AssetManager.instance.LoadUnit(u.assetID.ToString(), null);
		Assert.True(Harness.RunUntil(() => units.All(u => AssetManager.instance.getAssetPrefab(u.assetID.ToString()) != null), 300));
		var hit = Harness.Prefab<SingleOnceSkillControl>("Effect/UnitSkill/Atk");
		hit.m_nEffRunTime = 0.5f;
		hit.m_nCheckStartTime = 0.1f;
		foreach (var u in units)
		{
			var unit = (GameObject)AssetManager.instance.getAssetPrefab(u.assetID.ToString());
			var anim = unit.GetComponent<Animation>();
			foreach (string clip in new[] { "Idle", "Atk1", "Hit", "Die", "Run", "Victory" })
				anim[clip].clip.name = clip;
			var data = unit.GetComponent<UnitAttackData>();
			data.m_NorWideAtkData = null;
			var atk = Harness.Blanks<AttackData>(data, 1)[0];
			atk.skillID = u.aSkill[0];
			atk.attackEffectName = "Atk";
			atk.attackFrame = 10;
			atk.atk_spawnPosType = PosType.TargetPos;
			data.m_pAtkDataList = new List<AttackData> { atk };
		}
	}
}
