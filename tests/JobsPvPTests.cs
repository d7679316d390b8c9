using System.Collections.Generic;
using System.Linq;
using Xunit;

public class JobsPvPTests
{
	static int s_idle;
	static bool NetBusy()
	{
		s_idle = NetManager.instance.bConnecting ? 0 : s_idle + 1;
		return s_idle < 4;
	}

	static void Settle() { s_idle = 0; Assert.True(Harness.RunUntil(() => !NetBusy(), 600)); }

	static T Open<T>(UI_InfoType type) where T : UIBase
	{
		UIManager.instance.addUIMenu(type, null);
		Settle();
		return Assert.IsType<T>(UIManager.instance.NowUiBase());
	}

	static T Now<T>() where T : UIBase { Settle(); return Assert.IsType<T>(UIManager.instance.NowUiBase()); }

	[Fact]
	public void RankBattleRivalsFightAndResult()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// RankBattle_Select's 5v5 button (the screen itself indexes the empty Reward15Tr list).
		NetManager.instance.Send_PvpEnter(RankBattleManager.instance.setRankUserBattleDataOpenUI, null);
		var main = Now<RankBattle_Main>();
		Assert.Equal("3", main.m_RankingPoint.text);
		Assert.Equal("UserBattle 3", main.m_myRankCls.text);
		Assert.Contains(RankBattleManager.instance.rankUserList, u => u.NkNm == "Rival1" && u.RkNum == 1);

		// Challenge Rival1 (rank 1) with heroes 1 and 2: the battle loads.
		RankUserData foe = RankBattleManager.instance.rankUserList.First(u => u.NkNm == "Rival1");
		NetManager.instance.send_SetParties(0, new List<int> { 1, 2 }, null);
		GameData.battlePartyList = new List<int> { 1, 2 };
		RankBattleManager.instance.battleEnemyUser = foe;
		RankBattleManager.instance.startRankBattle();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadUserBattle, 600));
		Assert.Equal(4, RankBattleManager.instance.todayBattleCnt);
		Assert.Equal(new List<int> { 1, 2 }, rec.Parties[0][0]);
		Assert.True(RankBattleManager.instance.BattleCoolTime > TimeManager.instance.Now);

		// A win over rank 1 swaps the ranks and shows the win result.
		RankBattleManager.instance.endRankBattle(true);
		Settle();
		Assert.Equal(1, RankBattleManager.instance.myRankData.RkNum);
		Assert.Equal(1, rec.RkNum);
		Assert.True(RankBattleManager.instance.isBestRank);
		Assert.IsType<PvpResult_Clear>(UIManager.instance.NowUiBase());
		Assert.Equal(rec.PvpActPw, UserMain.instance.playerPoint(MoneyType.ActPw));

		// The history lists the fight.
		NetManager.instance.GetRankHis(RankBattleManager.instance.setRankHis);
		Settle();
		Assert.Equal("Rival1", RankBattleManager.instance.RankHisList[0].ptnNickName);
		Assert.True(RankBattleManager.instance.RankHisList[0].isWin);
	}

	[Fact]
	public void RankBattle15ThreeRoundsChangePoints()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// The 15 button's call (the level-30 gate stands in front of it on the screens).
		NetManager.instance.Send_RankBattle15Enter(RankBattle15Manager.instance.setRankUserBattle15DataOpenUI);
		var main = Now<RankBattle15_Main>();
		// Rivals hold 1300, 1200 and 1100 points, so the new player's 1000 ranks below them.
		Assert.True(int.Parse(main.m_RankingPoint.text) >= 4);
		Assert.Contains("1000", main.m_MyPointText.text);
		Assert.Equal(3, rec.Parties[3].Count);

		RankBattle15_UserData foe = RankBattle15Manager.instance.rankUserList.First(u => u.nickName == "Rival2");
		RankBattle15Manager.instance.battleEnemyUser = foe;
		RankBattle15Manager.instance.RankBattle15Start();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadRankBattle15, 600));
		Assert.Equal(4, rec.Rk15Cnt);

		// Rounds won, lost, won: +20 -5 points and 200 gold; two round wins show the win result.
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		RankBattle15Manager.instance.bRoundResult = new[] { true, false, true };
		RankBattle15Manager.instance.endRankBattle15(new[] { true, false, true });
		Settle();
		Assert.Equal(15, RankBattle15Manager.instance.getPoint);
		Assert.Equal(1015, RankBattle15Manager.instance.myRankData.point);
		Assert.Equal(gold + 200, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(rec.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.IsType<Result_RankBattle15>(UIManager.instance.NowUiBase());

		NetManager.instance.GetRankBattle15His(RankBattle15Manager.instance.setRankBattle15His);
		Settle();
		var his = RankBattle15Manager.instance.RankHisList[0];
		Assert.Equal(new[] { true, false, true }, his.m_bWinArr);
		Assert.Equal("Rival2", his.ptnNickName);
	}

	[Fact]
	public void ColosseumOfBloodTicketFightAndPoints()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		var mng = ColosseumOfBloodManager.instance;
		// UICounterAttack's colosseum gate: party list, BloodsEnter, then the colosseum screen.
		mng.LoadPartList();
		NetManager.instance.SendBloodsEnter(mng.SetData);
		Settle();
		Assert.Equal(1000, mng.LeagueRankScore);
		Assert.Equal(10, mng.TicketCnt);

		// Start: a partner near the player's points, a ticket spent, then the battle loads.
		NetManager.instance.SendBloodsGetPartner(mng.SetRivalData, null);
		Settle();
		Assert.NotNull(mng.RivalData);
		NetManager.instance.SendBloodsCombatStart(mng.RivalData.UserID, mng.RivalData.ServerIdx, null);
		Settle();
		Assert.Equal(9, rec.BldRkCnt);
		GameData.battlePartyList = new List<int> { 1 };
		mng.UserBattleRun();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadColosseumOfBloodBattle, 600));
		Assert.Same(mng.RivalData, RankBattleManager.instance.battleEnemyUser);

		// A win: 20 points, 2 bells, 10 pieces of item 65; the record lists it.
		long wt = UserMain.instance.playerPoint(MoneyType.WtBell);
		mng.EndBattle(true);
		Settle();
		Assert.Equal(1020, mng.LeagueRankScore);
		Assert.Equal(1000, mng.BeforeLeagueRankScore);
		Assert.Equal(wt + 2, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(rec.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(1, mng.Consecutive);
		Assert.IsType<PvpResult_Clear>(UIManager.instance.NowUiBase());
		NetManager.instance.SendBloodsRecords(mng.SetBattleHistory);
		Settle();
		Assert.True(mng.BattleHistoryList[0].isWin);
		Assert.Equal(20, mng.BattleHistoryList[0].addPoint);
	}

	[Fact]
	public void ServerWorldBossFightsWithHeroesNotUsedToday()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		var mng = ServerWorldBossManager.instance;
		// LobbyUI3's world boss gate: Send_WorldBossEnter, then the title screen.
		NetManager.instance.Send_WorldBossEnter(mng.SetServerWorldBossData, null);
		Settle();
		var title = Open<ServerWorldBossUITitle>(UI_InfoType.ServerWorldBossUITitle);
		Assert.Equal("0", title.m_RankText.text);

		title.m_StartBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.ServerWorldBoss, 600));
		Assert.Equal(new List<int> { 1, 2, 3 }, rec.WbAttacked.OrderBy(i => i).ToList());

		// The result screen reports each hero's damage; the next entry shows it and the boss HP left.
		NetManager.instance.Send_WorldBossCombatEnd(new List<int[]> { new[] { 1, 500 }, new[] { 2, 300 } }, null);
		NetManager.instance.Send_WorldBossEnter(mng.SetServerWorldBossData, null);
		Settle();
		Assert.Equal(800, mng.UserTotalDamage);
		Assert.Equal(rec.WbTotalDmg, mng.UserTotalDamage);
		Assert.True(mng.ExistUserTodayAttackedUnit(1));
		Assert.True(mng.BossDamage >= 800);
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
	public void GuildBossRaidShowsTheBossAndRanksMemberDamage()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// Found a guild from the guild list, then the guild menu's boss raid button.
		UIManager.instance.addBotUIMenu(UI_InfoType.GuildList);
		var list = (UI_GuildList)UIManager.instance.NowUiBase();
		Settle();
		list.m_NameInputText.inputLabel.text = "Raiders";
		list.m_GuildMakeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => UserMain.instance.GuildIdx != 0, 300));
		UIManager.instance.addBotUIMenu(UI_InfoType.GuildMain);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.name == "Raiders", 300));
		var raid = Open<UI_GuildBossRaidRH>(UI_InfoType.GuildBossRaid);
		GuildRaidData data = GuildManager.instance.guildRaidData;
		Assert.True(data.check_GuildRaidTime());
		Assert.True(raid.m_BattleTimeObj.activeSelf);
		Assert.False(raid.m_WaitTimeObj.activeSelf);
		Assert.Equal(24641, data.OpenStgIdx);
		Assert.Equal(100000, data.BossHp);

		// UI_BossRaidEnterRH's start and Result_BossRaid's end: one entry, 30000 damage, ranked first.
		NetManager.instance.Send_GuildRaidStart(data.OpenStgIdx, d => GuildManager.instance.set_GuildRaidData(JsonDecode.toInt(JsonKey.RaidEnterCnt, d), JsonDecode.toInt(JsonKey.BossHp, d)));
		Settle();
		Assert.Equal(1, data.RaidEnterCnt);
		NetManager.instance.Send_GuildRaidEnd(data.OpenStgIdx, 30000, 1, new List<int>(), d => GuildManager.instance.set_GuildRaidResult(30000, d));
		Settle();
		Assert.Equal(70000, data.BossHp);
		Assert.Equal(UserMain.instance.UserID, data.RaidDmgRankList[0].UserID);
		Assert.Equal(1, data.RaidDmgRankList[0].Rank);
	}
}
