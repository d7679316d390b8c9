using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// Each PvP mode from its enter screen (a lobby map gate, tapped) through a battle fought on
// the engine's frames to its result screen and the server's record.
public class JobsPvPTests
{
	static void Settle() => Harness.Settle(4);

	static T Now<T>() where T : UIBase { Settle(); return Assert.IsType<T>(UIManager.instance.NowUiBase()); }

	/// <summary>
	/// A player at the given level with heroes of that level, as the server's record has it at
	/// login: the record is set and the app restarts; the lobby's first-entry offers are closed.
	/// </summary>
	static GameServer.Player ToLobbyAt(int level, System.Action<GameServer.Player> record = null)
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		rec.Level = level;
		foreach (var u in rec.Units.Values) u.MonLv = level;
		record?.Invoke(rec);
		Harness.Restart(true);
		return rec;
	}

	/// <summary>
	/// A tap on a gate of the lobby's 3D map: the camera turns to it and its screen opens.
	/// </summary>
	static T Gate<T>(DungeonMapType type) where T : UIBase
	{
		Transform gate = CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>().DungeonObjPos[(int)type];
		Input.Tap(Camera.main.WorldToScreenPoint(gate.position));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is T, 300));
		return Now<T>();
	}

	/// <summary>
	/// The battle on the engine's frames: the load state gives way to the battle with the mode's
	/// HUD, and the fight goes on until the mode's result screen is up.
	/// </summary>
	static T Fight<T>(MainState load, UI_InfoType hud) where T : UIBase
	{
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == load, 60000));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == load + 1, 60000), "" + BattleManager.instance.battleState);
		Assert.Equal(hud, UIManager.instance.m_pGameUI.inGameUI.uiInfoType);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is T, 60000), BattleManager.instance.battleState + " " + BattleManager.instance.battleRound);
		return Now<T>();
	}

	/// <summary>
	/// A team's alchemy info opened under a screen: a unit button with each hero's icon (the rest
	/// hidden), the overall view empty with its note unless a hero wears a stone; a hero's button
	/// selects it; the button of the hero with a stone on his weapon (stoneOn) shows it in the
	/// weapon row's slot, held the plain balloon; Exit closes it.
	/// </summary>
	internal static void AlchemyInfoShows(Component screen, List<UnitData> units, int stoneOn = 0)
	{
		var info = Assert.Single(screen.GetComponentsInChildren<UI_RankAlchemyInfo>());
		Assert.Equal(units.Select(u => u.unitTableID), info.BtnUnit.Where(b => b.gameObject.activeSelf).Take(units.Count).Select(b => b.GetComponentsInChildren<Unit_IconObj>().Single().m_Data.unitTableID));
		Assert.Equal(units.Count + 1, info.BtnUnit.Count(b => b.gameObject.activeSelf));
		Assert.Equal((TextData.AlchemyUIText[21], stoneOn == 0), (info.TxtEmptyAlchemy.text, info.TxtEmptyAlchemy.gameObject.activeSelf));
		Assert.True(info.BtnUnit[0].SimulateClick());
		Assert.Equal("CommonButton_nOn", info.BtnUnitBg[0].CurrentSprite.name);
		if (stoneOn != 0)
		{
			Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(info.BtnUnit[units.FindIndex(u => u.unitTableID == stoneOn)].SimulateClick())));
			var weapon = info.EquipAlchemyList[0];
			// His own view: his stone's one option row, not the team totals beside it.
			Assert.Equal((false, false, true, 1), (info.TxtEmptyAlchemy.gameObject.activeSelf, weapon.LockIconList[0].activeSelf, weapon.AlchemyIconTrList[0].GetComponentInChildren<Item_IconObj>().gameObject.activeSelf, info.GetComponentsInChildren<AlchemyOptionListItem>().Length));
			// Held, his stone opens the plain balloon, not one of the player's own stone's options.
			var stone = weapon.AlchemyIconTrList[0].GetComponentInChildren<Item_IconObj>().m_Collider;
			Settle();
			Assert.True(stone.SimulateDown(Vector2.zero));
			Assert.Equal((false, true), (Object.FindObjectOfType<AlchemyPopupInfo>() != null, Object.FindObjectOfType<InfoObj>() != null));
			// Its icon shows his stone's own grade, as the slot's icon does, not a grade of the hero's id.
			Assert.Equal(weapon.AlchemyIconTrList[0].GetComponentInChildren<Item_IconObj>().grade, Object.FindObjectOfType<InfoObj>().GetComponentInChildren<Item_IconObj>().grade);
			stone.SimulateRelease();
			// A hero with no stone after him: his empty note, and no rows or options of the last hero's stones.
			Assert.True(info.BtnUnit[units.FindIndex(u => u.unitTableID != stoneOn)].SimulateClick());
			Assert.Equal((true, 0, 0), (info.TxtEmptyAlchemy.gameObject.activeSelf, info.EquipAlchemyList.Count(r => r.gameObject.activeInHierarchy), info.GetComponentsInChildren<AlchemyOptionListItem>().Length));
		}
		Assert.True(info.BtnExit.SimulateClick());
		Settle();
		Assert.Empty(screen.GetComponentsInChildren<UI_RankAlchemyInfo>());
	}

	[Fact]
	public void RankBattleRivalIsBeatenAndTheRanksSwap()
	{
		// The player wears a stone of his own on hero 2's weapon, where Rival1 wears his.
		var rec = ToLobbyAt(20, r => r.WornAcms.Add(new GameServer.WornStone { MonIdx = 2, TarIdx = 1, WrSlIdx = 1, Stone = new List<object> { 1, 1, new List<object> { new List<object> { 1, 3 } } } }));
		Gate<RankBattle_Select>(DungeonMapType.RankBattle).BtnRank5Enter.SimulateClick();
		var main = Now<RankBattle_Main>();
		// A new record takes the next free rank, after the stored teams (1 to 3) and the players before
		// it, within the rank table's rows (the screen shows the row of the rank held).
		int rank = rec.RkNum;
		Assert.InRange(rank, 3, TableDataManager.instance.Lst_UserBattleRankerTable.Max(t => t.RkNum));
		Assert.Equal(rank.ToString(), main.m_RankingPoint.text);
		long gems = rec.GoBell;
		// The rank reward button lists ranks 1 to 5's gems, a gap (its three point icons hidden), then the rank held; its close leads back.
		Assert.True(main.m_Btn_RankReward.SimulateClick());
		var rewards = Now<RankBattle_RankReward>().GetComponentsInChildren<RankBattleRankReward_Obj>();
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 0, rank }.Select(k => TableDataManager.instance.getUserBattleTable(k)?.GoBell.ToString() ?? "...."), rewards.Select(r => r.m_GoBell.text));
		Assert.Equal(3, rewards[5].m_aPointIcon.Count(i => !i.activeSelf));
		Assert.True(Now<RankBattle_RankReward>().m_closeBtn.SimulateClick());
		main = Now<RankBattle_Main>();

		// Challenge Rival1 (rank 1), who wears a stone on hero 2's weapon, with heroes 1 and 2: the party is saved, an entry is spent.
		var rival1 = Harness.s_web.FindRival(90001);
		rival1.WornAcms.Add(new GameServer.WornStone { MonIdx = 2, TarIdx = 1, WrSlIdx = 1, Stone = new List<object> { 1, 1, new List<object> { new List<object> { 1, 2 } } } });
		var item = main.GetComponentsInChildren<RankBattle_RivalListItem>().First(i => i.userData.NkNm == "Rival1");
		item.m_Btn_Challenge.SimulateClick();
		var enter = Now<RankBattle_GameEnter>();
		Assert.Equal("Rival1", enter.m_RivalName.text);
		foreach (int id in new[] { 1, 2 }) enter.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		// The rival's alchemy info: a button with each of his heroes, hero 2's showing the stone on his weapon; Exit closes it.
		Assert.True(enter.RivalBtnAlchemyInfo.SimulateClick());
		AlchemyInfoShows(enter, RankBattleManager.instance.battleEnemyUser.unitList, 2);
		rival1.WornAcms.Clear();
		enter.m_Btn_Start.SimulateClick();
		var result = Fight<PvpResult_Clear>(MainState.LoadUserBattle, UI_InfoType.InGamePvpUI);
		// The HUD's versus panels name the player and the rival.
		Assert.Equal(new[] { rec.NickName, "Rival1" }, UIManager.instance.m_pGameUI.inGameUI.m_PlayerInfoArr.Select(p => p.m_userName.text));
		Assert.Equal(new List<int> { 1, 2 }, rec.Parties[0][0].OrderBy(i => i).ToList());
		Assert.Equal(4, rec.DayRkCnt);

		// The win takes Rival1's rank 1; he drops to the player's. Rank 1's table row gives its gems
		// (to the record) and activity points.
		Assert.Equal(UI_InfoType.RankBattle_Win, result.uiInfoType);
		Assert.Equal(string.Format(TextData.StatInfoText[14], 1, rank - 1), result.m_getExp.text);
		Assert.Equal(1, rec.RkNum);
		Assert.Equal(rank, Harness.s_web.FindRival(90001).RkNum);
		var row = TableDataManager.instance.getUserBattleTable(1);
		Assert.Equal((gems + row.GoBell, row.GoBell), (rec.GoBell, RankBattleManager.instance.m_nRewardGoBell));
		Assert.Equal((long)row.ActPw, rec.PvpActPw);
		Assert.Equal(rec.PvpActPw, UserMain.instance.playerPoint(MoneyType.ActPw));
		Assert.Equal(new List<object> { 1, 1, rank - 1, 90001L, "Rival1" }, ((List<object>)rec.RkHis[0]).Take(5));
		// The new best rank's popup is over the result; a tap on it closes it.
		var best = PopUpManager.instance.getLastPopUp();
		Assert.Equal(PopUpUI.RankBestPopUp, best.popupID);
		Assert.True(best.GetComponentInChildren<tk2dUIItem>().SimulateClick());
		Settle();
		Assert.True(best == null && PopUpManager.instance.get_PopNum() == 0);
		// On a server of their own, eleven new records each take a rank of their own after the stored teams'.
		var web = Harness.NewServer();
		var ranked = Enumerable.Range(0, 11).Select(i => ServerAnswersTests.Other(web, "Ranked" + i)).ToList();
		ServerAnswersTests.PostAs(web, ranked[0], "Enter", "");
		Assert.Equal(Enumerable.Range(4, 11), ranked.Select(o => o.RkNum));
	}

	[Fact]
	public void RankBattleEntriesAreBoughtWhenNoneAreLeft()
	{
		var rec = ToLobbyAt(20, r => { r.DayRkCnt = 0; r.RkNum = 4; });
		long gems = rec.GoBell;
		Gate<RankBattle_Select>(DungeonMapType.RankBattle).BtnRank5Enter.SimulateClick();
		var main = Now<RankBattle_Main>();
		// At rank 4 the screen shows rank 4's rewards.
		Assert.Equal("4", main.m_RankingPoint.text);
		Assert.Equal("40", main.TxtGoBell.text);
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

		// A fight left from its HUD's pause is given up: the server records the loss; the rank stays.
		main.GetComponentsInChildren<RankBattle_RivalListItem>().First().m_Btn_Challenge.SimulateClick();
		var enter = Now<RankBattle_GameEnter>();
		enter.m_aUnitList.First(u => u.m_Data.unitTableID == 1).m_UnitIconObj.SimulateClick();
		enter.m_Btn_Start.SimulateClick();
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.UserBattle, 60000));
		Assert.True(UIManager.instance.m_pGameUI.inGameUI.m_PauseBtn.SimulateClick());
		Assert.True(Assert.IsType<GamePausePopControl>(PopUpManager.instance.getLastPopUp()).m_EndBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is PvpResult_Clear, 600));
		Assert.Equal(UI_InfoType.RankBattle_Lose, Now<PvpResult_Clear>().uiInfoType);
		Assert.Equal((4, 0), (rec.RkNum, ((List<object>)rec.RkHis[0])[1]));
	}

	[Fact]
	public void RankBattle15IsFoughtOverThreeRoundsForPoints()
	{
		// The 15 mode opens at level 30; rivals hold 1300, 1200 and 1100 points.
		var rec = ToLobbyAt(DefineClass.PVP15_LEVEL);
		Gate<RankBattle_Select>(DungeonMapType.RankBattle).BtnRank15Enter.SimulateClick();
		var main = Now<RankBattle15_Main>();
		Assert.Contains("1000", main.m_MyPointText.text);
		// Rank 4 lies in the band of rank 1's row (1-9): its reward is that row's.
		Assert.Equal(("100", "10000"), (main.TxtGoBell.text, main.TxtGold.text));
		// The rank reward button lists the table's rank bands with their gems and gold columns; its close leads back.
		Assert.True(main.m_Btn_RankReward.SimulateClick());
		var reward = Now<RankBattle15_Reward>();
		Assert.Equal(new[] { TextData.RankBattleUIText[3], TextData.UserPointText[2], TextData.UserPointText[3] }, reward.m_titleText.Take(3).Select(t => t.text));
		Assert.Equal(new[] { (TextData.FormatText(TextData.StatInfoText[18], 1, 9), "100"), (TextData.FormatText(TextData.StatInfoText[18], 10, 99), "50"), (TextData.FormatText(TextData.StatInfoText[48], 100), "10") },
			reward.GetComponentsInChildren<RankBattle15Reward_Obj>().Select(r => (r.m_RankingText.text, r.m_ItemCount[0].text)));
		Assert.True(reward.m_closeBtn.SimulateClick());
		main = Now<RankBattle15_Main>();
		// Rival2's info shows each round's heroes and power (the stored team stands in round 1); a round with
		// heroes has an alchemy button, which shows that round's heroes.
		var rival2 = main.GetComponentsInChildren<RankBattle15_RivalListItem>().First(i => i.userData.nickName == "Rival2");
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => { Assert.True(rival2.m_Btn_Info.SimulateClick()); Settle(); }));
		var info = Now<UI_RankBattle15EnemyInfo>().m_EnemyInfoObj;
		var rounds = rival2.userData.partyDataList;
		Assert.Equal(rounds.Select(r => r.power.ToString()), info.m_PartyPowerText.Select(t => t.text));
		Assert.Equal(rounds.SelectMany(r => r.unitLIst).Select(u => u.unitTableID), new[] { info.m_Round1Tr, info.m_Round2Tr, info.m_Round3Tr }.SelectMany(tr => tr.SelectMany(t => t.GetComponentsInChildren<Unit_IconObj>())).Select(i => i.m_Data.unitTableID));
		Assert.Equal(rounds.Select(r => r.unitLIst.Count > 0), info.BtnsAlchemyInfo.Select(b => b.gameObject.activeSelf));
		Assert.True(info.BtnsAlchemyInfo[0].SimulateClick());
		AlchemyInfoShows(info.transform.parent, rounds[0].unitLIst);
		Assert.True(Now<UI_RankBattle15EnemyInfo>().m_CloseBtn.SimulateClick());
		main = Now<RankBattle15_Main>();

		// Challenge Rival2: the entry screen shows both teams; Start spends an entry.
		main.GetComponentsInChildren<RankBattle15_RivalListItem>().First(i => i.userData.nickName == "Rival2").m_Btn_Challenge.SimulateClick();
		var enter = Now<UI_RankBattle15Enter>();
		Assert.Equal("Rival2", enter.m_EnemyInfo.m_NickName.text);
		// Both teams show each round's power, under its title, and have an alchemy info button for each round that has heroes.
		foreach (var (team, obj) in new[] { (RankBattle15Manager.instance.myRankData, enter.m_MyInfo), (rival2.userData, enter.m_EnemyInfo) })
		{
			Assert.Equal(team.partyDataList.Select(r => (TextData.StageUIText[3], r.power.ToString())), obj.m_PartyPowerTitle.Zip(obj.m_PartyPowerText, (a, b) => (a.text, b.text)));
			Assert.Equal(team.partyDataList.Select(r => r.unitLIst.Count > 0), obj.BtnsAlchemyInfo.Select(b => b.gameObject.activeSelf));
		}
		// The party screen puts each round's team in its slots with its power; Out leads back.
		enter.m_PartySetBtn.SimulateClick();
		var set = Now<UI_RankBattle15PartySet>();
		var round1 = UserMain.instance.get_PartyInfo(DungeonType.Rank15, 0);
		Assert.Equal(round1.First(), set.m_aRound1PartyTr[0].GetComponentInChildren<Unit_IconObj>().m_Data.unitTableID);
		Assert.Equal(round1.Sum(u => UserMain.instance.get_UnitData(u).power).ToString(), set.m_BPNumText[0].text);
		// The three heroes stand one a round (1, 2, 3): 2 and 3 taken out and put back the other way round,
		// Out saves them; the entry screen's own card shows the new rounds and their powers.
		var roster = set.m_List.GetComponentsInChildren<Unit_IconObj>();
		foreach (int id in new[] { 2, 3, 3, 2 }) roster.First(u => u.tableID == id).m_UnitIconObj.SimulateClick();
		set.m_OutBtn.SimulateClick();
		Settle();
		enter = Now<UI_RankBattle15Enter>();
		Assert.Equal(new[] { 1, 3, 2 }, new[] { enter.m_MyInfo.m_Round1Tr, enter.m_MyInfo.m_Round2Tr, enter.m_MyInfo.m_Round3Tr }.Select(tr => tr.SelectMany(t => t.GetComponentsInChildren<Unit_IconObj>()).Single().m_Data.unitTableID));
		Assert.Equal(new[] { 1, 3, 2 }.Select(id => UserMain.instance.get_UnitData(id).power.ToString()), enter.m_MyInfo.m_PartyPowerText.Select(t => t.text));
		int rivalPoints = Harness.s_web.FindRival(90002).Rk15P;
		enter.m_StartBtn.SimulateClick();
		var result = Fight<Result_RankBattle15>(MainState.LoadRankBattle15, UI_InfoType.InGameRankBattle15UI);
		Assert.Equal(4, rec.Rk15Cnt);

		// Three rounds won: 10 points a round from Rival2.
		Assert.Equal(UI_InfoType.RankBattle15_Win, result.uiInfoType);
		Assert.Equal((1030, rivalPoints - 30), (rec.Rk15P, Harness.s_web.FindRival(90002).Rk15P));
		Assert.Equal(string.Format(TextData.StatInfoText[14], 1030, 30), result.m_getPoint.text);
		Assert.Equal("1,1,1", ((List<object>)rec.Rk15His[0])[1]);
		// Back on the mode's screen, the history lists the match: three round wins against Rival2.
		result.m_Btn_Ok.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		Now<RankBattle15_Main>().m_Btn_BattleHistory.SimulateClick();
		var his = Assert.Single(Now<RankBattle15_BattleHistory>().GetComponentsInChildren<RankBattle15History_Obj>());
		Assert.Equal(("Rival2", "30"), (his.m_PtnNickName.text, his.m_Point.text));
		Assert.All(his.m_RoundResultIcon, i => Assert.Equal(TextData.getSpriteName(TextData.ImageText, 244), i.CurrentSprite.name));
	}

	[Fact]
	public void ColosseumWinFillsThePromotionSeriesAndMovesTheLeagueUp()
	{
		// A promotion series with one win already played: slots [win, open, open]; 1150 points, as
		// Rival3 has.
		var rec = ToLobbyAt(40, r => { r.BldClsWin = new List<int> { 1, 0, 0 }; r.BldP = 1150; });
		var mng = ColosseumOfBloodManager.instance;
		// The lobby's counter attack button (level 40), its intro skipped, the hub's colosseum menu.
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_CounterAttackBtn.SimulateClick();
		Object.FindObjectOfType<UICounterAttackIntro>().BtnSkip.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UICounterAttack, 300));
		Now<UICounterAttack>().MenuBtns[3].SimulateClick();
		var screen = Now<UIColosseumOfBlood>();
		Assert.Equal((1150, 10), (mng.LeagueRankScore, mng.TicketCnt));
		Assert.True(screen.TxtEmptyParty.gameObject.activeSelf);
		// The league tab: no challengers' list or its empty note.
		Assert.False(screen.ChallengerRankListTr.gameObject.activeInHierarchy || screen.TxtEmptyChallengerList.gameObject.activeInHierarchy);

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

		// The rule: a row a league, then its rules tab; close.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(screen.BtnRule.SimulateClick())));
		var rule = Now<ColosseumOfBloodRule>();
		var floors = rule.m_RankFloorTr.GetComponentsInChildren<RankBattleRankFloor_Obj>();
		Assert.Equal((6, "FloorName 6"), (floors.Length, floors[5].m_RankFloor.text));
		rule.m_aBtn_RuleTab[1].SimulateClick();
		Assert.Equal((false, true, TextData.CounterAttackUIText[24]), (rule.m_aRuleTab[0].activeSelf, rule.m_aRuleTab[1].activeSelf, rule.m_aSp_RuleTabText[1].text));
		Assert.False(string.IsNullOrEmpty(rule.m_BasicRule.text));
		rule.m_closeBtn.SimulateClick();
		Assert.Same(screen, Now<UIColosseumOfBlood>());

		// The challengers' tab: the first one's details (Rival3 or the player, tied on points, each with
		// hero 2 in his team, who wears a stone on hero 2's weapon), its team's alchemy with a button a
		// hero; hero 2's shows his one option row, not the team totals; hero 1's after him his empty
		// note and no rows; the popup's exit, close.
		screen.BtnChallengerRank.SimulateClick();
		long first = mng.ChallengerDataList.Values.Single().userId;
		var challenger = Harness.s_web.FindRival(first) ?? Harness.s_web.FindPlayer(first);
		challenger.WornAcms.Add(new GameServer.WornStone { MonIdx = 2, TarIdx = 1, WrSlIdx = 1, Stone = new List<object> { 1, 1, new List<object> { new List<object> { 1, 2 } } } });
		screen.ChallengerRankListTr.GetComponentInChildren<ChallengerListItem>().BtnDetail.SimulateClick();
		var foe = Now<ChallengerEnemyInfo>();
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(foe.BtnAlchemyInfo.SimulateClick())));
		var alchemy = foe.GetComponentInChildren<ChallengerAlchemyInfo>();
		Assert.Equal(mng.RankUiUserData.unitList.Take(7).Select(u => u.unitTableID), alchemy.BtnUnit.Take(7).Where(b => b.gameObject.activeSelf).Select(b => b.GetComponentInChildren<Unit_IconObj>().m_Data.unitTableID));
		Assert.False(alchemy.TxtEmptyAlchemy.gameObject.activeSelf);
		alchemy.BtnUnit[mng.RankUiUserData.unitList.FindIndex(u => u.unitTableID == 2)].SimulateClick();
		Assert.Single(alchemy.GetComponentsInChildren<AlchemyOptionListItem>());
		alchemy.BtnUnit[mng.RankUiUserData.unitList.FindIndex(u => u.unitTableID == 1)].SimulateClick();
		Assert.Equal((true, false, 0), (alchemy.TxtEmptyAlchemy.gameObject.activeSelf, alchemy.UnitOptionObj.activeSelf, alchemy.GetComponentsInChildren<AlchemyOptionListItem>().Length));
		alchemy.BtnExit.SimulateClick();
		challenger.WornAcms.Clear();
		foe.m_CloseBtn.SimulateClick();
		Assert.Same(screen, Now<UIColosseumOfBlood>());

		// The series' button: a partner near the player's points, a ticket spent, the entry screen counts down.
		Assert.Equal("O / ─ / ─", screen.TxtBtnLeagueUp_2.text);
		screen.BtnStartLeagueUp.SimulateClick();
		var enter = Now<ColosseumOfBloodGameEnter>();
		Assert.Equal(mng.RivalData.NkNm, enter.m_RivalName.text);
		// The partner's power is its heroes' own power, counted once.
		Assert.Equal(string.Format(TextData.StatInfoText[12], TextData.RankBattleUIText[7], mng.RivalData.unitList.Sum(u => u?.power ?? 0)), enter.TxtRivalPowerTitle.text);
		Assert.Equal(9, rec.BldRkCnt);
		var result = Fight<PvpResult_Clear>(MainState.LoadColosseumOfBloodBattle, UI_InfoType.InGameColosseumUI);

		// The win fills the first open slot only; two wins move the league up.
		Assert.Equal(UI_InfoType.RankBattle_Win, result.uiInfoType);
		Assert.Equal(new List<int> { 1, 1, 0 }, mng.LeagueUpResult);
		Assert.Equal(string.Format(TextData.StatInfoText[55], TextData.CounterAttackUIText[21], "O / O / ─"), result.TxtColosseumLeagueUp.text);
		Assert.Equal("Rival3", mng.RivalData.NkNm);
		Assert.Equal((2, 1170, 0L), (rec.BldCls, rec.BldP, rec.BldPartner));
		Assert.Empty(rec.BldClsWin);
	}

	[Fact]
	public void ServerWorldBossIsFoughtAndItsHpFallsOnTheServer()
	{
		// Hero 3 attacked today.
		var rec = ToLobbyAt(35, r => { r.WbAttacked.Add(3); r.WbDay = System.DateTime.Today; });
		long hp = Harness.s_web.WorldBossHpLeft;
		var title = Gate<ServerWorldBossUITitle>(DungeonMapType.ServerWorldBoss);
		Assert.Equal("0", title.m_RankText.text);
		// The title shows the boss's HP left and today's damage against today's reward threshold;
		// the reward before the threshold is refused.
		Assert.Equal((hp.ToString(), "0 / 10000"), (title.m_BossHpText.text, title.m_TodayDmgText.text));
		title.m_RewardBtn.SimulateClick();
		Settle();
		Assert.Equal(TextData.WorldBossText[3], PopUpManager.instance.getLastPopUp().popupData.subtext);
		long gems = rec.GoBell;
		Assert.False(rec.WbRewarded);

		// Hero 3 is masked and can't be picked; Start with none picked is refused.
		var icons = title.GetComponentsInChildren<Unit_IconObj>();
		Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(id => icons.Single(i => i.tableID == id).m_Mask2.activeSelf));
		icons.Single(i => i.tableID == 3).m_UnitIconObj.SimulateClick();
		title.m_StartBtn.SimulateClick();
		Settle();
		Assert.Equal(TextData.StageUIText[8], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Assert.Single(rec.WbAttacked);

		// Heroes 1 and 2 picked fight the server's boss, a ServerWorldBoss unit.
		foreach (int id in new[] { 1, 2 }) icons.Single(i => i.tableID == id).m_UnitIconObj.SimulateClick();
		title.m_StartBtn.SimulateClick();
		var result = Fight<Result_ServerWorldBoss>(MainState.ServerWorldBoss, UI_InfoType.InGameServerWorldBossUI);
		Assert.Equal(new[] { 1, 2 }, UnitManager.instance.heroUnitList.Where(u => u.unitOwnerType == UNIT_OWNER.Player && !u.isTowerUnit).Select(u => u.get_UnitTable().tableID).OrderBy(i => i));
		Assert.Equal(new List<int> { 1, 2, 3 }, rec.WbAttacked.OrderBy(i => i).ToList());
		Assert.Equal(MonGroupType.ServerWorldBoss, BattleManager.instance.m_pRaidBossCon.get_UnitTable().monGroupType);

		// The end request brings the heroes' damage to the server's boss.
		Assert.True(rec.WbTotalDmg > 0);
		Assert.Equal(hp - rec.WbTotalDmg, Harness.s_web.WorldBossHpLeft);
		Assert.Equal(result.totalDmgText.text, rec.WbTotalDmg.ToString());

		// Past its threshold today's reward is taken once (100 gems); the map's mark goes off.
		Assert.True(rec.WbTodayDmg >= rec.WbRewardDmg, "" + rec.WbTodayDmg);
		result.m_btnOk.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is LobbyUI3 && !UIManager.instance.GetLoadingUIActive(), 3000));
		Settle();
		var gate = CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>().DungeonObjPos[(int)DungeonMapType.ServerWorldBoss].gameObject;
		var mark = Assert.Single(Object.FindObjectsOfType<Dungeon_UIBtn>(), b => b.UIObj == gate).AlramIcon;
		Assert.True(mark.activeSelf);
		title = Gate<ServerWorldBossUITitle>(DungeonMapType.ServerWorldBoss);
		title.m_RewardBtn.SimulateClick();
		Settle();
		Assert.Equal((gems + 100, true), (rec.GoBell, rec.WbRewarded));
		Assert.Equal(PopUpUI.RewardPopUp, PopUpManager.instance.getLastPopUp().popupID);
		title.m_RewardBtn.SimulateClick();
		Settle();
		Assert.Equal(gems + 100, rec.GoBell);
		Harness.BackToLobby();
		Assert.False(mark.activeSelf);

		// Rank opens the ranking's world boss tab, the player ranked by total damage.
		title = Gate<ServerWorldBossUITitle>(DungeonMapType.ServerWorldBoss);
		Assert.True(title.m_RankBtn.SimulateClick());
		var ui = Now<UI_Ranking>();
		Assert.True(Harness.RunUntil(() => RankBattleManager.instance.haveRanking(RankingTabType.WorldBossRank, RankingSmallTabType.WorldBossRealTime) && ui.m_Scroll.gameObject.activeSelf, 300));
		Assert.Equal(rec.WbTotalDmg, RankBattleManager.instance.getRankList(RankingTabType.WorldBossRank, RankingSmallTabType.WorldBossRealTime).Single(r => r.isMyRank).RkVal);

		// The server's next day: no hero is masked, today's damage and reward start again; the boss
		// next comes at the server's next midnight.
		try
		{
			Harness.s_web.ClockAhead = System.TimeSpan.FromDays(1);
			Harness.Restart(true);
			title = Gate<ServerWorldBossUITitle>(DungeonMapType.ServerWorldBoss);
			icons = title.GetComponentsInChildren<Unit_IconObj>();
			Assert.Equal(new[] { false, false, false }, new[] { 1, 2, 3 }.Select(id => icons.Single(i => i.tableID == id).m_Mask2.activeSelf));
			Assert.Equal(("0 / 10000", false), (title.m_TodayDmgText.text, title.m_RewardDoneObj.activeSelf));
			Assert.Equal(System.DateTime.Today.AddDays(2), ServerWorldBossManager.instance.WorldBossNextApperDay);
		}
		finally { Harness.s_web.ClockAhead = System.TimeSpan.Zero; }
	}

	[Fact]
	public void GuildBossRaidIsFoughtAndItsHpFallsOnTheServer()
	{
		try { GuildBossRaidFromMorningToAfternoon(); }
		finally { Harness.s_web.ClockAhead = System.TimeSpan.Zero; }
	}

	static void GuildBossRaidFromMorningToAfternoon()
	{
		// At 9:00 by the server's clock the raid (noon to midnight) has not begun. Heroes 1 (the leader) and 2 at level 85; 2000 gems.
		var rec = ToLobbyAt(20, r => { r.Units[1].MonLv = 85; r.Units[2].MonLv = 85; r.GoBell = 2000; Harness.s_web.ClockAhead = System.DateTime.Today.AddHours(9) - System.DateTime.Now; });
		// Found a guild from the guild gate's list, then the guild menu's boss raid tab.
		var list = Gate<UI_GuildList>(DungeonMapType.Guild);
		Assert.True(list.m_MenuTapBtn[1].SimulateClick());
		JobsSocialTests.Type(list.m_NameInputText, "Raiders");
		list.m_GuildMakeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData?.name == "Raiders", 300));
		Assert.IsType<UI_Guild>(UIManager.instance.NowUiBase()).m_GuildTopMenu.m_aBtn[2].SimulateClick();
		var raid = Now<UI_GuildBossRaidRH>();
		// The boss list, to pick the raid's boss: those within the guild's power (its one member's
		// representative hero, at level 85: 3024 against the third boss's 3000) can be picked.
		Assert.False(raid.m_BattleTimeObj.activeSelf);
		// Its Start can't be tapped before the raid's hours.
		Assert.False(raid.m_StartBtn.SimulateClick());
		var bosses = Object.FindObjectsOfType<BossRaidSelectListItemRH>().OrderBy(b => b.raidTableData.StgIDX).ToArray();
		Assert.Equal(new[] { BossRaidBtnState.Select, BossRaidBtnState.Change, BossRaidBtnState.Change, BossRaidBtnState.NeedBattlePoint }, bosses.Take(4).Select(b => b.btnState));
		// The third boss is picked for the next raid day; its stronger form's price is offered.
		bosses[2].m_cmdBtn.SimulateClick();
		Settle();
		Assert.Equal((24643, "1500"), (GuildManager.instance.guildRaidData.SetStgIdx, raid.m_BossRaidUpgradeWindow.m_JinOpenPrice.text));
		// Its stronger form is bought for that price in gems: the next raid day's boss.
		long gems = rec.GoBell;
		raid.m_BossRaidUpgradeWindow.m_JinOpenBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Settle();
		Assert.Equal((28739, gems - 1500), (GuildManager.instance.guildRaidData.SetStgIdx, rec.GoBell));
		Assert.True(raid.m_BossRaidUpgradeWindow.m_JinObj.activeSelf);

		// At 13:00 the next day by the server's clock the raid is on, on the picked boss.
		Harness.s_web.ClockAhead = System.DateTime.Today.AddDays(1).AddHours(13) - System.DateTime.Now;
		Harness.Restart(true);
		Gate<UI_Guild>(DungeonMapType.Guild).m_GuildTopMenu.m_aBtn[2].SimulateClick();
		raid = Now<UI_GuildBossRaidRH>();
		GuildRaidData data = GuildManager.instance.guildRaidData;
		Assert.True(raid.m_BattleTimeObj.activeSelf);
		Assert.Equal((28739, 450000, 3), (data.OpenStgIdx, data.BossHp, data.RaidEnterCnt));

		// Start: heroes 1 and 2 fight the open stage's RaidBoss unit with one of three entries.
		raid.m_StartBtn.SimulateClick();
		var enter = Now<UI_BossRaidEnterRH>();
		foreach (int id in new[] { 1, 2 }) enter.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		enter.m_StageStart.SimulateClick();
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.GuildRaid, 3000));
		Assert.Equal(2, rec.GrLeft);
		var boss = BattleManager.instance.m_pRaidBossCon;
		Assert.Equal((MonGroupType.RaidBoss, UI_InfoType.InGameRaidUI), (boss.get_UnitTable().monGroupType, UIManager.instance.m_pGameUI.inGameUI.uiInfoType));

		// The heroes and the boss stand apart on the ground, in the camera's view.
		var cam = CameraManager.instance.mainCamera;
		var heroes = UnitManager.instance.heroUnitList;
		Assert.All(heroes.Append(boss), u => Assert.True(cam.WorldToViewportPoint(u.get_Pos()) is var v && v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1 && v.z > 0));
		Assert.All(heroes, h => Assert.True(Vector3.Distance(h.get_Pos(), boss.get_Pos()) > 30f));
		// A tap reaches the boss: its target arrow marks it; it deals the tap damage for 20 of the gauge, full at the start.
		Input.Tap(cam.WorldToScreenPoint(boss.get_Pos()));
		Harness.RunUntil(() => false, 2);
		Assert.Contains(boss.get_Obj().GetComponentsInChildren<Transform>(), t => t.name.StartsWith("TargetArrow"));
		Assert.Equal((80, 1), (TapManager.instance.nowTapGauge, TapManager.instance.getAtkCnt));
		// A hero dragged over the ground walks there.
		Harness.DragHero(heroes[0]);
		// The HUD's boss panel counts the HP the boss has lost as it falls, and the guild's progress bar moves with it.
		var panel = Object.FindObjectOfType<InGameRaidBossInfoUI>();
		Assert.True(Harness.RunUntil(() => !string.IsNullOrEmpty(panel.m_bossTotalDmg.text), 3000));
		int shown = int.Parse(panel.m_bossTotalDmg.text);
		// (Its HP as the float it is kept in: near 1e8 a float steps by 8.)
		Assert.InRange(shown, 1, (int)(boss.get_UnitData(StatType.MaxHp) - boss.get_UnitData(StatType.Hp)));
		Assert.Equal(shown / 450000f, panel.m_progressbar.Value);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_BossRaid, 15000));
		var result = Now<Result_BossRaid>();

		// The end request takes the damage on the screen off the guild's boss on the server.
		Settle();
		int dmg = int.Parse(result.totalDmgText.text);
		Assert.True(dmg > 0);
		Assert.Equal(450000 - dmg, Harness.s_web.GuildBossHp(rec.GuildIdx));

		// The day's second fight: the panel's progress starts from the damage dealt so far against
		// the boss's full HP; the player gives up, and the result shows the HP left, not cleared.
		result.m_btnOk.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_GuildBossRaidRH, 3000));
		Now<UI_GuildBossRaidRH>().m_StartBtn.SimulateClick();
		Now<UI_BossRaidEnterRH>().m_StageStart.SimulateClick();
		Assert.True(Harness.RunUntil(() => (panel = Object.FindObjectOfType<InGameRaidBossInfoUI>()) != null && !string.IsNullOrEmpty(panel.m_bossTotalDmg.text), 3000));
		shown = int.Parse(panel.m_bossTotalDmg.text);
		Assert.Equal((dmg + shown) / 450000f, panel.m_progressbar.Value);
		Assert.Equal((string.Format(TextData.StatInfoText[11], dmg + shown, 450000), false), (panel.m_progressText.text, panel.m_OpenBox.activeSelf));
		Assert.True(UIManager.instance.m_pGameUI.inGameUI.m_PauseBtn.SimulateClick());
		Assert.True(Assert.IsType<GamePausePopControl>(PopUpManager.instance.getLastPopUp()).m_EndBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_BossRaid, 3000));
		result = Now<Result_BossRaid>();
		int dmg2 = int.Parse(result.totalDmgText.text);
		Assert.Equal((false, true), (result.m_clearInfoObj.activeSelf, result.m_failInfoObj.activeSelf));
		Assert.Equal(((450000 - dmg - dmg2).ToString(), 450000 - dmg - dmg2), (result.m_bossProcessText.text, Harness.s_web.GuildBossHp(rec.GuildIdx)));

		// A third entry's fight brings the boss down: its black coins go to the player.
		result.m_btnOk.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_GuildBossRaidRH, 3000));
		Now<UI_GuildBossRaidRH>().m_StartBtn.SimulateClick();
		Now<UI_BossRaidEnterRH>().m_StageStart.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_BossRaid, 15000));
		Settle();
		Assert.Equal((0, 0, 45), (Harness.s_web.GuildBossHp(rec.GuildIdx), rec.GrLeft, rec.BlkCo));
		// The week screen gives the stronger form's damage and kill to its normal boss.
		Now<Result_BossRaid>().m_btnOk.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_GuildBossRaidRH, 3000));
		Now<UI_GuildBossRaidRH>().m_WeekRewardBtn.SimulateClick();
		var weekList = Now<GuildBossWeekRankInfo>().GetComponentsInChildren<BossRaidWeekInfoListItem>();
		var week = weekList.Single(b => b.raidTableData.StgIDX == 24643);
		Assert.Equal((TextData.FormatText(TextData.WorldBossText[2], 450000), "1"), (week.m_TotalDamageText.text, week.m_ComboCtnText.text));
		// Only the boss chosen as the list opens (the first) shows the selection frame.
		Assert.Equal(weekList.Select(b => b.raidTableData.StgIDX == 24641), weekList.Select(b => b.m_SelectObj.activeInHierarchy));
		// Its rank reward button lists the first boss's week rewards by rank band (black coins, gold); the close leads back.
		Assert.True(Now<GuildBossWeekRankInfo>().m_RankRewardBtn.SimulateClick());
		var weekReward = Now<GuildBossWeekRankReward>();
		Assert.Equal(new[] { TableDataManager.instance.get_StageTableData(24641).stageName, TextData.UserPointText[6], TextData.UserPointText[3] }, new[] { weekReward.m_BossName, weekReward.m_titleText[1], weekReward.m_titleText[2] }.Select(t => t.text));
		Assert.Equal(new[] { (TextData.FormatText(TextData.StatInfoText[18], 1, 9), "100"), (TextData.FormatText(TextData.StatInfoText[48], 10), "50") },
			weekReward.GetComponentsInChildren<GuildRaidWeekRankReward_Obj>().Select(r => (r.m_RankingText.text, r.m_ItemCount[0].text)));
		Assert.True(weekReward.m_closeBtn.SimulateClick());
		Now<GuildBossWeekRankInfo>();
		// A tap on another boss moves the frame there.
		Assert.True(week.m_BtnSelect.SimulateClick());
		Assert.Equal(weekList.Select(b => b == week), weekList.Select(b => b.m_SelectObj.activeInHierarchy));

		// The next raid day: yesterday's rank lists the player's damage with the stronger form's rank 1 reward,
		// and the player has all entries again.
		Harness.s_web.ClockAhead = System.DateTime.Today.AddDays(2).AddHours(13) - System.DateTime.Now;
		Harness.Restart(true);
		Gate<UI_Guild>(DungeonMapType.Guild).m_GuildTopMenu.m_aBtn[2].SimulateClick();
		Now<UI_GuildBossRaidRH>().m_YesterDayRankBtn.SimulateClick();
		var row = Now<GuildRaid_YesterdayRank>().GetComponentsInChildren<BossRaidYesterdayRankListItem>().Single();
		Assert.Equal((rec.NickName, TextData.FormatText(TextData.GuildUIText[98], 450000), "450", "4500"),
			(row.m_NickName.text, row.m_DmgInfo.text, row.m_RewardBlkNumText.text, row.m_RewardGoldNumText.text));
		Now<GuildRaid_YesterdayRank>().m_OutBtn.SimulateClick();
		Now<UI_GuildBossRaidRH>().m_StartBtn.SimulateClick();
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[9], 3, 3), Now<UI_BossRaidEnterRH>().m_EnterCountText.text);
	}

	[Fact]
	public void RealRaidRoomFightsTheBossToItsResult()
	{
		// A player past the first raid visit's tutorial, hero 3 a few levels below him and strong enough
		// to beat the boss alone.
		var rec = ToLobbyAt(98, r => { r.TtlFlg |= (int)TutoBitFlag.TUTO_FIRST_RAID_ENTER; r.Units[3].MonLv = 95; });
		Gate<NetworkDungeonMain>(DungeonMapType.NetMode).m_RealRaid.m_Btn.SimulateClick();
		var main = Now<RealRaidMainUI>();
		Assert.True(Harness.RunUntil(() => NetSockets.instance.Check_RaidConnect(), 600));

		// The second raid (its row: entry level 20, world 2); a private room on the socket: the player
		// is its master in a room of one and picks hero 3. The room's boss is world 2's RealRaidBoss of
		// the unit table, with 2000 HP a level of the raid's entry level.
		var raid = main.GetComponentsInChildren<RealRaidBossListItem>()[1];
		raid.m_BtnSelect.SimulateClick();
		main.m_RoomMakeBtn.SimulateClick();
		var room = Now<RealRaidEnterUI>();
		Assert.True(Harness.RunUntil(() => RaidManager.instance.ConnectCount == 1, 60000));
		var bosses = TableDataManager.instance.Dic_UnitTable.Values.Where(u => u.monGroupType == MonGroupType.RealRaidBoss).ToList();
		Assert.Equal(raid.realRaidTableData.index, RaidManager.instance.RaidStageIndex);
		Assert.Equal((bosses[(raid.realRaidTableData.worldNum - 1) % bosses.Count].tableID, raid.realRaidTableData.enterUserLevel * 2000),
			(RaidManager.instance.BossTableID, RaidManager.instance.BossMaxHp));
		Assert.Equal(RaidManager.instance.RoomMasterIdx, RaidManager.instance.MyUnitIndex);
		// The player's slot is tapped (again, as a player does, until the room has set it up).
		Assert.True(Harness.RunUntil(() =>
		{
			room.GetComponentsInChildren<RealRaidEnterListItem>()[RaidManager.instance.MyUnitIndex].m_UnitChangeBtn.SimulateClick();
			Settle();
			return UIManager.instance.NowUiBase() is RealRaidHeroChangeUI;
		}, 20));
		var hero = Now<RealRaidHeroChangeUI>();
		hero.GetComponentsInChildren<Unit_IconObj>().First(u => u.m_Data?.unitTableID == 3).m_UnitIconObj.SimulateClick();
		hero.m_ChangeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => RaidManager.instance.RoomUser[RaidManager.instance.MyUnitIndex]?.unit?.unitTableID == 3, 60000));
		// The room shows the hero as the record holds it.
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[16], 95), Now<RealRaidEnterUI>().GetComponentsInChildren<RealRaidEnterListItem>()[RaidManager.instance.MyUnitIndex].m_UnitLevelText.text);

		// Start = the master's ready: the room loads, CbrStart spends an entry, the raid is fought.
		long exp = rec.Exp;
		Assert.True(Now<RealRaidEnterUI>().m_StartBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadRealRaid, 60000));
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.RealRaidBattle, 60000), "" + BattleManager.instance.battleState);
		Assert.Equal(UI_InfoType.InGameRealRaidUI, UIManager.instance.m_pGameUI.inGameUI.uiInfoType);
		Assert.Equal(4, rec.CbrFreCnt);
		var boss = UnitManager.instance.monUnitList.Single();
		Assert.Equal(MonGroupType.RealRaidBoss, boss.get_UnitTable().monGroupType);
		Assert.Equal(RaidManager.instance.BossMaxHp, boss.get_UnitData(StatType.MaxHp));
		// The boss fights back on the server's target and skill counters, which come on its ticks
		// (every 100 ms of wall time): the fight runs a frame's time a frame until the boss has cast
		// its casting skills (the last one's damage row follows its casting row), whose hits hurt
		// hero 3, out of reach of the boss's swing (within a minute).
		var bossAI = (RaidMonAIComponent)boss.get_Component(ComponentType.AIComponent);
		var hero3 = UnitManager.instance.get_NetHero(TeamType.Hero, RaidManager.instance.MyUnitIndex);
		var casts = new[] { SkillCommandType.Meteor, SkillCommandType.MultiLaser, SkillCommandType.RotateLaser, SkillCommandType.TimeBomb };
		System.Func<bool> castAndHurt = () => TableDataManager.instance.get_SkillTableData(bossAI.useSkillIndex - 1) is SkillTableData cast && casts.Contains(cast.cmdType)
			&& hero3.get_UnitData(StatType.Hp) < hero3.get_UnitData(StatType.MaxHp);
		var wall = System.Diagnostics.Stopwatch.StartNew();
		Assert.True(Harness.RunUntil(() =>
		{
			System.Threading.Thread.Sleep((int)(EngineHost.FixedDeltaTime * 1000));
			return castAndHurt() || wall.Elapsed.TotalMinutes > 1 || UIManager.instance.NowUiBase() is Result_RealRaidWin;
		}, int.MaxValue) && castAndHurt());
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_RealRaidWin, 60000), "" + BattleManager.instance.battleState);
		var result = Now<Result_RealRaidWin>();
		// The win's end request gives the raid row's team experience.
		int teamExp = raid.realRaidTableData.userExp;
		Assert.Equal(exp + teamExp, rec.Exp);
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[4], teamExp), result.m_GetTeamExpText.text);
	}

	[Fact]
	public void ThreeBattleQueueMatchesAStoredTeamAndTheMatchIsPlayedToItsResult()
	{
		// A player past the first live PvP visit's tutorial, with three tickets: the party screen shows them.
		var rec = ToLobbyAt(28, r => { r.TtlFlg |= (int)TutoBitFlag.TUTO_FIRST_PVP_ENTER; r.PvpTk = 3; });
		Gate<NetworkDungeonMain>(DungeonMapType.NetMode).m_Pvp.m_Btn.SimulateClick();
		var party = Now<ThreeBattle_SetParty>();
		Assert.Equal(TextData.FormatText(TextData.RaidText[5], 3), party.m_Wtbell.text);

		// Two heroes are too few; the third fills the stands and Start joins the live match queue.
		foreach (int id in new[] { 1, 2 }) party.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		party.m_Btn_Start.SimulateClick();
		Assert.False(ThreeBattleManager.instance.JoinPvp);
		party.m_aUnitList.First(u => u.m_Data.unitTableID == 3).m_UnitIconObj.SimulateClick();
		Assert.True(Harness.RunUntil(() => NetSockets.instance.Check_RaidConnect(), 600));
		// A second player whose record holds no ticket joins the queue too: the server matches him with no one.
		Harness.s_web.FindRival(90001).PvpTk = 0;
		using var broke = new PvpRival(90001, "Rival1", 10);
		party.m_Btn_Start.SimulateClick();
		Assert.True(ThreeBattleManager.instance.JoinPvp);

		// No other player comes: the server matches the stored team nearest the player's level,
		// played by the client's AI; the entry screen shows its three heroes and counts down.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ThreeBattle_GameEnter, 60000));
		var enter = Now<ThreeBattle_GameEnter>();
		Assert.True(ThreeBattleManager.instance.aiEnemy);
		Assert.Equal("Rival3", enter.m_RivalName.text);
		Assert.All(enter.m_aRivalPartyEffect, e => Assert.True(e.activeSelf));
		long exp = rec.Exp, gold = rec.Gold;
		var result = Fight<Result_RealPvp>(MainState.LoadThreeUserBattle, UI_InfoType.InGameThreeBattleUI);

		// The heroes took the rival's side towers, then his main tower; the server records the win:
		// a ticket spent, and table 28's reward paid and shown: team experience, 1000 gold and a ticket.
		Assert.Equal(BattleResult.Win, ThreeBattleManager.instance.pvpResult);
		Assert.True(result.m_pWinObj.activeSelf);
		Assert.Equal((3, exp + 100, gold + 1000), (rec.PvpTk, rec.Exp, rec.Gold));
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[4], 100), result.m_GetTeamExpText.text);
		Assert.Equal(new[] { (MoneyType.Gold, "1000"), (MoneyType.PvPTk, "1") }, result.m_GetItemTr.GetComponentsInChildren<Item_IconObj>().Select(i => (i.type, i.m_Have.text)));
		Assert.Equal((3, rec.Gold), (UserMain.instance.get_RealPVPFreeCnt(), UserMain.instance.playerPoint(MoneyType.Gold)));

		// The result's OK returns to the live mode's screen as saved, one lobby under it.
		result.m_BtnOk.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		Now<NetworkDungeonMain>();
		Assert.Single(UIManager.instance.GetComponentsInChildren<LobbyUI3>(true));
	}

	/// <summary>
	/// A second player on the socket, as its client speaks the protocol: it joins the live match
	/// queue with a stored team's id, reports its load done once matched, reads everything the
	/// server sends (the relayed game data) and keeps the match's result.
	/// </summary>
	sealed class PvpRival : System.IDisposable
	{
		readonly TcpClient m_tcp = new TcpClient();
		public volatile string Result;
		public PvpRival(int userId, string nick, byte level)
		{
			m_tcp.Connect(SocketData.ServerIp, SocketData.ServerPort);
			Send(NETKIND.LOGIN, w => { w.Write(3u); w.Write(userId); Str(w, nick); w.Write((byte)10); w.Write(1); });
			Send(NETKIND.PVP_MATCH_JOIN, w => { w.Write(level); Str(w, nick); });
			new System.Threading.Thread(Read) { IsBackground = true }.Start();
		}
		static void Str(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write((ushort)b.Length); w.Write(b); }
		void Send(NETKIND kind, System.Action<BinaryWriter> body)
		{
			var m = new MemoryStream();
			var w = new BinaryWriter(m);
			w.Write(0); w.Write((int)kind); body(w);
			byte[] b = m.ToArray();
			System.BitConverter.GetBytes(b.Length).CopyTo(b, 0);
			m_tcp.GetStream().Write(b, 0, b.Length);
		}
		void Read()
		{
			try
			{
				var r = new BinaryReader(m_tcp.GetStream());
				while (true)
				{
					int size = r.ReadInt32();
					var kind = (NETKIND)r.ReadInt32();
					byte[] body = r.ReadBytes(size - 8);
					if (kind == NETKIND.PVP_MATCH_RESULT) Send(NETKIND.PVP_MATCH_LOADEND, w => { });
					if (kind == NETKIND.PVP_GAME_RESULT) Result = Encoding.UTF8.GetString(body, 2, body.Length - 2);
				}
			}
			catch (System.Exception) { }
		}
		public void Dispose() => m_tcp.Close();
	}

	[Fact]
	public void ThreeBattleTwoPlayersAreMatchedAndTheMainTowerDownEndsTheMatch()
	{
		var rec = ToLobbyAt(28, r => r.TtlFlg |= (int)TutoBitFlag.TUTO_FIRST_PVP_ENTER);
		Gate<NetworkDungeonMain>(DungeonMapType.NetMode).m_Pvp.m_Btn.SimulateClick();
		var party = Now<ThreeBattle_SetParty>();
		foreach (int id in new[] { 1, 2, 3 }) party.m_aUnitList.First(u => u.m_Data.unitTableID == id).m_UnitIconObj.SimulateClick();
		Assert.True(Harness.RunUntil(() => NetSockets.instance.Check_RaidConnect(), 600));

		// The player and a second player (Rival2's record) join the queue together: the server pairs them.
		var rival2 = Harness.s_web.FindRival(90002);
		long rivalExp = rival2.Exp;
		party.m_Btn_Start.SimulateClick();
		using var rival = new PvpRival(90002, "Rival2", 20);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is ThreeBattle_GameEnter, 60000));
		Assert.False(ThreeBattleManager.instance.aiEnemy);
		Assert.Equal("Rival2", Now<ThreeBattle_GameEnter>().m_RivalName.text);
		long exp = rec.Exp;
		var result = Fight<Result_RealPvp>(MainState.LoadThreeUserBattle, UI_InfoType.InGameThreeBattleUI);

		// The player's game data showed the rival's main tower down: the server ends the match, a
		// win for the player and a loss for the rival, on both records.
		Assert.False(ThreeBattleManager.instance.enemyMainTower.check_UnitLive());
		Assert.Equal(BattleResult.Win, ThreeBattleManager.instance.pvpResult);
		Assert.True(result.m_pWinObj.activeSelf);
		Assert.Equal((5, exp + 100), (rec.PvpTk, rec.Exp));
		Assert.True(System.Threading.SpinWait.SpinUntil(() => rival.Result != null, 5000));
		Assert.Equal(0L, System.Convert.ToInt64(((Dictionary<string, object>)MiniJSON.Json.Deserialize(rival.Result))["WinFlg"]));
		Assert.Equal(rivalExp + 20, rival2.Exp);
	}
}
