using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobsPvPTests
{
	static void Settle() => Harness.Settle(4);

	// The lobby's map gates (rank battle, net modes, world boss, guild) are 3D objects picked by a
	// pointer ray, which the engine stand-in's Input does not carry: a gate opens its screen as here.
	static T Open<T>(UI_InfoType type) where T : UIBase => Harness.Open<T>(type, 4);

	// The team level on the server record, read back as the login reads it.
	static void SetLevel(int lv)
	{
		Harness.Record.Level = lv;
		NetManager.instance.GetUserInfo(UserMain.instance.set_UserData);
		Settle();
	}

	static T Now<T>() where T : UIBase { Settle(); return Assert.IsType<T>(UIManager.instance.NowUiBase()); }

	// The battle's load state gives way to the battle: the loading screen lifts once the units are
	// pooled, and the mode's HUD is up. The job tests stop here for now: the heroes are made next,
	// from their unit bundles (assets 10/20/30), whose attack data and animation clips come with the
	// story battle's prefab content.
	static void BattleBegins(MainState load, UI_InfoType hud)
	{
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == load, 600));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == load + 1, 300), "" + BattleManager.instance.battleState);
		Assert.False(UIManager.instance.loadingLock);
		Assert.Equal(hud, UIManager.instance.m_pGameUI.inGameUI.uiInfoType);
	}

	// The boss of the first round is a unit of the given group.
	static void BossIs(int unit, MonGroupType group)
	{
		Assert.Equal(unit, StageManager.instance.get_WaveList(BattleRound.Round1).Single().tableID);
		Assert.Equal(group, TableDataManager.instance.get_UnitTable(unit).monGroupType);
	}

	[Fact]
	public void RankBattleRivalIsChallengedAndTheBattleBegins()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		Open<RankBattle_Select>(UI_InfoType.RankBattle_Select).BtnRank5Enter.SimulateClick();
		var main = Now<RankBattle_Main>();
		Assert.Equal("3", main.m_RankingPoint.text);
		Assert.Equal("UserBattle 3", main.m_myRankCls.text);

		// Challenge Rival1 (rank 1), seat heroes 1 and 2, start: the party is saved and the battle loads.
		var item = main.GetComponentsInChildren<RankBattle_RivalListItem>().First(i => i.userData.NkNm == "Rival1");
		Assert.Equal(1, item.userData.RkNum);
		item.m_Btn_Challenge.SimulateClick();
		var enter = Now<RankBattle_GameEnter>();
		Assert.Equal("Rival1", enter.m_RivalName.text);
		Assert.Equal(2, enter.m_aRivalPartyList.Count);
		foreach (int id in new[] { 1, 2 }) enter.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		enter.m_Btn_Start.SimulateClick();
		BattleBegins(MainState.LoadUserBattle, UI_InfoType.InGamePvpUI);
		Assert.Equal(4, RankBattleManager.instance.todayBattleCnt);
		Assert.Equal(4, rec.DayRkCnt);
		Assert.Equal(rec.RkPartner, RankBattleManager.instance.battleEnemyUser.UserID);
		Assert.Equal(new List<int> { 1, 2 }, rec.Parties[0][0].OrderBy(i => i).ToList());
		Assert.True(RankBattleManager.instance.BattleCoolTime > TimeManager.instance.Now);
	}

	[Fact]
	public void RankBattleEntriesAreBoughtWhenNoneAreLeft()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		rec.DayRkCnt = 0;
		long gems = rec.GoBell;
		Open<RankBattle_Select>(UI_InfoType.RankBattle_Select).BtnRank5Enter.SimulateClick();
		var main = Now<RankBattle_Main>();
		// The rivals are listed; the command button sells the day's entries for the shop row's price.
		Assert.NotEmpty(main.GetComponentsInChildren<RankBattle_RivalListItem>());
		Assert.True(main.m_priceObj.activeSelf);
		Assert.Equal("20", main.m_priceText.text);
		main.m_Btn_RivalRefresh.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal(5, RankBattleManager.instance.todayBattleCnt);
		Assert.Equal((5, gems - 20), (rec.DayRkCnt, (long)rec.GoBell));
		Assert.Equal(rec.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.False(main.m_priceObj.activeSelf);
	}

	[Fact]
	public void RankBattle15RivalIsChallengedAndTheFirstRoundBegins()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// The 15 mode opens at level 30; the entry screen shows each side's three rounds of five.
		SetLevel(DefineClass.PVP15_LEVEL);
		Open<RankBattle_Select>(UI_InfoType.RankBattle_Select).BtnRank15Enter.SimulateClick();
		var main = Now<RankBattle15_Main>();
		// Rivals hold 1300, 1200 and 1100 points, so the new player's 1000 ranks below them.
		Assert.True(int.Parse(main.m_RankingPoint.text) >= 4);
		Assert.Contains("1000", main.m_MyPointText.text);
		Assert.Equal(3, rec.Parties[3].Count);

		// Challenge Rival2: the entry screen shows both teams; Start spends an entry and loads the battle.
		var item = main.GetComponentsInChildren<RankBattle15_RivalListItem>().First(i => i.userData.nickName == "Rival2");
		item.m_Btn_Challenge.SimulateClick();
		var enter = Now<UI_RankBattle15Enter>();
		Assert.Equal("Rival2", enter.m_EnemyInfo.m_NickName.text);
		Assert.NotEmpty(enter.m_EnemyInfo.m_Round1Tr[0].GetComponentsInChildren<Unit_IconObj>());
		enter.m_StartBtn.SimulateClick();
		BattleBegins(MainState.LoadRankBattle15, UI_InfoType.InGameRankBattle15UI);
		Assert.Equal(4, rec.Rk15Cnt);
		Assert.Equal("Rival2", RankBattle15Manager.instance.battleEnemyUser.nickName);
	}

	[Fact]
	public void ColosseumOfBloodTicketIsSpentAndTheBattleBegins()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		var mng = ColosseumOfBloodManager.instance;
		// The lobby's counter attack button (level 40), its intro skipped, the hub's colosseum menu.
		SetLevel(40);
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_CounterAttackBtn.SimulateClick();
		Object.FindObjectOfType<UICounterAttackIntro>().BtnSkip.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UICounterAttack, 300));
		Now<UICounterAttack>().MenuBtns[3].SimulateClick();
		var screen = Now<UIColosseumOfBlood>();
		Assert.Equal(1000, mng.LeagueRankScore);
		Assert.Equal(10, mng.TicketCnt);
		Assert.Equal("FloorName 1", screen.TxtLeagueTitleList[0].text);
		Assert.True(screen.TxtEmptyParty.gameObject.activeSelf);

		// Party: hero 1 in slot 0, hero 2 in slot 1, saved; back on the colosseum it shows.
		screen.BtnPartyChange.SimulateClick();
		var party = Now<ColosseumOfBloodPartySet>();
		var icons = party.GetComponentsInChildren<Unit_IconObj>();
		party.PartyPosList[0].SimulateClick();
		icons.First(u => u.m_Data.unitTableID == 1).m_UnitIconObj.SimulateClick();
		party.PartyPosList[1].SimulateClick();
		icons.First(u => u.m_Data.unitTableID == 2).m_UnitIconObj.SimulateClick();
		party.BtnOk.SimulateClick();
		Assert.Same(screen, Now<UIColosseumOfBlood>());
		Assert.Equal(new List<int> { 1, 2, 0, 0, 0 }, rec.Parties[4][0]);
		Assert.False(screen.TxtEmptyParty.gameObject.activeSelf);

		// Start: a partner near the player's points, a ticket spent, the entry screen counts down, the battle loads.
		screen.BtnStartBattle.SimulateClick();
		var enter = Now<ColosseumOfBloodGameEnter>();
		Assert.Equal(9, rec.BldRkCnt);
		Assert.Equal(mng.RivalData.NkNm, enter.m_RivalName.text);
		BattleBegins(MainState.LoadColosseumOfBloodBattle, UI_InfoType.InGameColosseumUI);
		Assert.Same(mng.RivalData, RankBattleManager.instance.battleEnemyUser);
		Assert.Equal(rec.BldPartner, mng.RivalData.UserID);
	}

	[Fact]
	public void ThreeBattlePartyOfThreeJoinsTheMatchQueue()
	{
		Harness.ToLobby();
		Open<NetworkDungeonMain>(UI_InfoType.NetDungeonMainUI).m_Pvp.m_Btn.SimulateClick();
		var party = Now<ThreeBattle_SetParty>();
		Assert.True(party.m_Btn_Start.gameObject.activeSelf);

		// Two heroes are too few; the third fills the stands and Start joins the live match queue.
		foreach (int id in new[] { 1, 2 }) party.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		Assert.True(party.m_Effect[1].activeSelf);
		Assert.False(party.m_Effect[2].activeSelf);
		party.m_Btn_Start.SimulateClick();
		Assert.False(ThreeBattleManager.instance.JoinPvp);
		party.m_aUnitList.First(u => u.m_Data.unitTableID == 3).m_UnitIconObj.SimulateClick();
		Assert.True(party.m_Effect[2].activeSelf);
		Assert.True(Harness.RunUntil(() => NetSockets.instance.Check_RaidConnect(), 600));
		party.m_Btn_Start.SimulateClick();
		Assert.True(ThreeBattleManager.instance.JoinPvp);
		Assert.Equal(new List<int> { 1, 2, 3 }, UserMain.instance.get_PartyInfo(DungeonType.Three, 0));
		Assert.Same(party.partyUnitTableList, GameData.battlePartyList);
	}

	[Fact]
	public void ServerWorldBossIsFoughtWithHeroesNotUsedToday()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		var mng = ServerWorldBossManager.instance;
		// LobbyUI3's world boss gate: Send_WorldBossEnter, then the title screen.
		NetManager.instance.Send_WorldBossEnter(mng.SetServerWorldBossData, null);
		Settle();
		var title = Open<ServerWorldBossUITitle>(UI_InfoType.ServerWorldBossUITitle);
		Assert.Equal("0", title.m_RankText.text);

		// Start: the strongest heroes not used today fight the server's boss, a ServerWorldBoss unit.
		title.m_StartBtn.SimulateClick();
		BattleBegins(MainState.ServerWorldBoss, UI_InfoType.InGameServerWorldBossUI);
		Assert.Equal(new List<int> { 1, 2, 3 }, rec.WbAttacked.OrderBy(i => i).ToList());
		BossIs(132, MonGroupType.ServerWorldBoss);
	}

	[Fact]
	public void RealRaidSecretRoomReadyStartsTheRaid()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// The hero picked last time (RealRaidHeroChangeUI keeps it in PlayerPrefs).
		UnityEngine.PlayerPrefs.SetInt(UserMain.instance.SaveRealRaidName, 1);
		var net = Open<NetworkDungeonMain>(UI_InfoType.NetDungeonMainUI);
		net.m_RealRaid.m_Btn.SimulateClick();
		var main = Now<RealRaidMainUI>();
		Assert.True(Harness.RunUntil(() => NetSockets.instance.Check_RaidConnect(), 600));

		// A private room on the socket: the player is its master in a room of one.
		main.m_RoomMakeBtn.SimulateClick();
		var room = Now<RealRaidEnterUI>();
		Assert.True(Harness.RunUntil(() => RaidManager.instance.ConnectCount == 1, 600));
		Assert.Equal(RoomState.SECRET_ROOM, RaidManager.instance.roomState);
		Assert.Equal(RaidManager.instance.RoomMasterIdx, RaidManager.instance.MyUnitIndex);
		Assert.True(room.m_InviteBtn.gameObject.activeSelf);
		Assert.Equal(1, RaidManager.instance.RoomUser[RaidManager.instance.MyUnitIndex].unit.unitTableID);
		Assert.True(room.m_StartBtn.gameObject.activeSelf);

		// Start = the master's ready: the room loads, CbrStart spends an entry, the raid loads.
		room.m_StartBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadRealRaid, 900));
		Assert.Equal(4, rec.CbrFreCnt);
		Assert.Equal(rec.CbrFreCnt, UserMain.instance.get_RealRaidFreeCnt());

		// The win result's end request gives the row's team experience.
		long exp = rec.Exp;
		NetManager.instance.Send_CbrEnd(true, null);
		Settle();
		Assert.Equal(exp + 100, rec.Exp);
	}

	[Fact]
	public void ColosseumPromotionSeriesFillsTheFirstOpenSlot()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		var mng = ColosseumOfBloodManager.instance;
		// A promotion series with one win already played: slots [win, open, open].
		rec.BldClsWin = new List<int> { 1, 0, 0 };
		NetManager.instance.SendBloodsEnter(mng.SetData);
		Settle();
		Assert.True(mng.LeagueUp);
		NetManager.instance.SendBloodsGetPartner(mng.SetRivalData, null);
		Settle();
		NetManager.instance.SendBloodsCombatStart(mng.RivalData.UserID, mng.RivalData.ServerIdx, null);
		Settle();

		// The second win fills slot 1 only and promotes the league by one step.
		LeagueInfo before = (LeagueInfo)mng.MyLeage;
		mng.EndBattle(true);
		Settle();
		Assert.Equal(new List<int> { 1, 1, 0 }, mng.LeagueUpResult);
		Assert.True(mng.LeagueUpSuccess);
		Assert.False(mng.LeagueUpFail);
		Assert.Equal(before + 1, mng.AfterLeague);
		Assert.Equal(2, rec.BldCls);
	}

	[Fact]
	public void GuildBossRaidShowsTheBossAndTheRaidBegins()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// Found a guild from the guild list (the guild gate's screen), then the guild menu's boss raid tab.
		UIManager.instance.addBotUIMenu(UI_InfoType.GuildList);
		var list = (UI_GuildList)UIManager.instance.NowUiBase();
		Settle();
		list.m_NameInputText.inputLabel.text = "Raiders";
		list.m_GuildMakeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => UserMain.instance.GuildIdx != 0, 300));
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.name == "Raiders", 300));
		Assert.IsType<UI_Guild>(UIManager.instance.NowUiBase()).m_GuildTopMenu.m_aBtn[2].SimulateClick();
		var raid = Now<UI_GuildBossRaidRH>();
		GuildRaidData data = GuildManager.instance.guildRaidData;
		Assert.True(data.check_GuildRaidTime());
		Assert.True(raid.m_BattleTimeObj.activeSelf);
		Assert.False(raid.m_WaitTimeObj.activeSelf);
		Assert.Equal(24641, data.OpenStgIdx);
		Assert.Equal(100000, data.BossHp);

		Assert.Equal(3, data.RaidEnterCnt);

		// Start: the entry screen with heroes 1 and 2 seated spends one of three entries and loads
		// the raid at the open stage.
		raid.m_StartBtn.SimulateClick();
		var enter = Now<UI_BossRaidEnterRH>();
		Assert.Equal(24641, enter.stageIndex);
		foreach (int id in new[] { 1, 2 }) enter.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		enter.m_StageStart.SimulateClick();
		BattleBegins(MainState.LoadRaidBattle, UI_InfoType.InGameRaidUI);
		Assert.Equal(2, data.RaidEnterCnt);
		Assert.Equal(2, rec.GrLeft);
		Assert.Equal(new List<int> { 1, 2 }, GameData.battlePartyList.OrderBy(i => i).ToList());
		// The stage's boss is the raid row's RaidBoss unit, so the battle is a raid boss battle.
		BossIs(TableDataManager.instance.get_GuildRaidTableData(24641).BossMonIdx, MonGroupType.RaidBoss);
		Assert.True(BattleManager.instance.isRaidBossBattle);
	}
}
