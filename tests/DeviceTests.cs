using System.Diagnostics;
using UnityEngine;
using Xunit;

/// <summary>
/// Taps that the game reads from Input (the engine's pointer, moved as a finger would be) on its
/// 3D objects, and the anti-cheat warning.
/// </summary>
public class DeviceTests
{
	/// <summary>
	/// A tap on a 3D object at its point on the screen: down one frame, up the next.
	/// </summary>
	static void Tap(Transform target)
	{
		Input.Tap(Camera.main.WorldToScreenPoint(target.position));
		Harness.RunUntil(() => false, 2);
	}

	static Transform Gate(DungeonMapType type) => CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>().DungeonObjPos[(int)type];

	/// <summary>
	/// The player's level is the server's, read at login: the record is raised and the app started again.
	/// </summary>
	static void ToLobbyAtLevel(int level)
	{
		Harness.ToLobby();
		Harness.Record.Level = level;
		Harness.Restart(true);
		Assert.Equal(level, UserMain.instance.playerLv);
	}

	/// <summary>
	/// The Guardian gate (level 9) asks for the squad and the boss, the camera turns to the gate,
	/// and the fight starts.
	/// </summary>
	static FreeCompanyManager_2 ToFreeCompanyFight()
	{
		ToLobbyAtLevel(20);
		Tap(Gate(DungeonMapType.Guardian));
		var fc = FreeCompanyManager_2.instance;
		Assert.True(Harness.RunUntil(() => fc.freeCompanyState == FreeCompanyState.FreeCompanyBattle && fc.monsterCon.bLoadCom, 600), "state " + fc.freeCompanyState);
		Assert.IsType<FreeCompanyUI_2>(UIManager.instance.NowUiBase());
		return fc;
	}

	[Fact]
	public void LobbyClickObjectPaysItsRewardOnce()
	{
		Harness.ToLobby();
		Transform click = Object.FindObjectOfType<UIClickObj>().transform;
		int gems = Harness.Record.GoBell;
		// Talk lines at 1, 10, 30, 50, 70, 100 and 110 taps; the 100th asks for the reward.
		for (int i = 0; i < 110; i++) Tap(click);
		Harness.Settle(10);
		Assert.Equal(gems + 50, Harness.Record.GoBell);
		Assert.Equal(gems + 50, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.True(UserMain.instance.get_UIClickReward(ClickUIType.Lobby));

		// Another hundred taps only talk.
		for (int i = 0; i < 100; i++) Tap(click);
		Harness.Settle(10);
		Assert.Equal(gems + 50, Harness.Record.GoBell);
		Assert.Equal(gems + 50, UserMain.instance.playerPoint(MoneyType.GoBell));
	}

	[Fact]
	public void DailyGateOpensItsDungeonScreen()
	{
		ToLobbyAtLevel(20);
		// The hero comes with the lobby socket's reply to the lobby's entry.
		Transform hero = null;
		Assert.True(Harness.RunUntil(() => (hero = Object.FindObjectOfType<LobbyUnit>()?.transform) != null, 30000));
		Tap(Gate(DungeonMapType.DayDungeon));
		// The camera turns to the gate for 0.8 s, then the lobby gives way to the daily dungeons.
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		// The hero walks on the ground's top (101) toward the spot before the gate (at 120), not up into
		// the air, once the socket's reply to its move is in: that takes real time, so the camera turns at
		// a device's pace (30 frames a second) until the walk has begun; the lobby moves no unit behind
		// the daily dungeons.
		Assert.True(Harness.RunUntil(() => { System.Threading.Thread.Sleep(33); return hero.position.z < 150f; }, 60), "hero at " + hero.position);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Dungeon_Daily, 60));
		Assert.Equal(101f, hero.position.y, 2);
	}

	[Fact]
	public void TappingFreeCompanyBossDealsDamageAndBringsItsLoot()
	{
		var fc = ToFreeCompanyFight();
		Transform boss = fc.monsterCon.obj.transform;
		int hp = fc.monsterCon.hp;
		Tap(boss);
		Assert.True(fc.monsterCon.hp < hp);

		long gold = Harness.Record.Gold;
		for (int i = 0; i < 200 && fc.freeCompanyState == FreeCompanyState.FreeCompanyBattle; i++) Tap(boss);
		Assert.Equal(0, fc.monsterCon.hp);
		// The boss falls: the reward request brings its gold and a promotion material, they drop,
		// then the result screen lists them.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_FreeCompanyResult, 600), "state " + fc.freeCompanyState);
		Assert.Equal(1, Harness.Record.FcRounds[1]["RwdFlg"]);
		Assert.True(Harness.Record.Gold > gold);
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(2, fc.rewardItemList.Count);
	}

	[Fact]
	public void BackKeyInTheGuardianFightClosesOneScreenAPressThenLeaves()
	{
		ToFreeCompanyFight();
		var fight = (FreeCompanyUI_2)UIManager.instance.NowUiBase();
		Assert.True(fight.m_GetItemBtn.SimulateClick());
		Assert.IsType<FreeCompanyGetItemPopup>(UIManager.instance.NowUiBase());
		// The loot window closes itself on the key; the fight stays under it.
		Harness.Settle(3);
		Input.PressKey(KeyCode.Escape);
		Harness.RunUntil(() => false, 2);
		Assert.Same(fight, UIManager.instance.NowUiBase());
		// On the fight the key leaves as its back button does, back to the lobby.
		Harness.Settle(3);
		Input.PressKey(KeyCode.Escape);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu && UIManager.instance.NowUiBase() is LobbyUI3, 600), "state " + Main.instance.mainState);
	}

	[Fact]
	public void MemoryEditedValueShowsHackWarningAndQuits()
	{
		var fc = ToFreeCompanyFight();
		// A memory editor finds the boss's HP as a plain number and writes 1 there.
		var field = typeof(FreeCompanyUnitController).GetField("m_nHp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		object hp = field.GetValue(fc.monsterCon);
		hp.GetType().GetField("fakeValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(hp, 1);
		field.SetValue(fc.monsterCon, hp);

		Tap(fc.monsterCon.obj.transform);
		var warning = Assert.IsType<NormalPopControl>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(TextData.PopUpText[41], warning.mainText.text);
		Assert.False(EngineHost.QuitRequested);
		warning.btn_OK.SimulateClick();
		Assert.True(EngineHost.QuitRequested);
	}

	/// <summary>
	/// The speed-hack detector compares the tick clock with the wall clock about once a second.
	/// The engine's time is no measure: here it runs far ahead (frames are stepped as fast as they
	/// compute), and the game scales it itself.
	/// </summary>
	[Fact]
	public void EngineTimeRunningAheadIsNoSpeedHack()
	{
		Harness.ToLobby();
		var wall = Stopwatch.StartNew();
		float start = Time.time;
		Harness.RunUntil(() => wall.Elapsed.TotalSeconds > 3.3, int.MaxValue);
		Assert.True(Time.time - start > 2 * wall.Elapsed.TotalSeconds);
		Assert.True(CodeStage.AntiCheat.Detectors.SpeedHackDetector.Instance.IsRunning);
		Assert.DoesNotContain(Object.FindObjectsOfType<NormalPopControl>(), p => p.mainText.text == TextData.PopUpText[41]);
		Assert.False(EngineHost.QuitRequested);
	}
}
