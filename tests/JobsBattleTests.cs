using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Story stage battle: lobby → world map → stage info → party screen → Send_StageStart →
// StageIn with the server's waves → the fight on the engine's frames (units, attacks and damage by the game's components) → result
// screen → Send_StageEnd → lobby. The screens' arrays, the unit bundles' attack data and the attack
// effect's timings ship as prefab content (Resources/**/*.prefab).
public class JobsBattleTests
{
	[Fact]
	public void StoryStageIsFoughtThroughItsWavesToTheClearScreen()
	{
		Harness.ToLobby();
		long wtBell = UserMain.instance.playerPoint(MoneyType.WtBell), gold = UserMain.instance.playerPoint(MoneyType.Gold);
		int mtr = Harness.Record.PmtMtr[1] + Harness.Record.PmtMtr[2];
		var info = FirstStageInfo();
		// Its info lists the items of its row's item columns; its drop list names gold alone.
		Assert.Equal(4, info.m_aGetItemList.Count(i => i.tableID != 0));
		Assert.All(info.m_aGetItemList, i => Assert.NotEqual(0, i.tableID));
		StartFrom(info);

		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Count > 0, 600));
		Assert.Equal(wtBell - TableDataManager.instance.get_StageTableData(65).needPoint, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(new List<int> { 1, 2, 3 }, GameData.battlePartyList.OrderBy(u => u));
		Assert.Equal(3, UnitManager.instance.heroUnitList.Count);
		var mon = UnitManager.instance.monUnitList[0];
		Assert.Equal(128, mon.get_UnitTable().tableID);
		int hp = mon.get_UnitHpInt();
		// Round 1 is fought with the monsters the server sent for it (stage 65: one unit 128 a round).
		Assert.Equal(BattleRound.Round1, BattleManager.instance.battleRound);
		Assert.Single(UnitManager.instance.monUnitList);
		// The heroes' attacks take the monster's HP down until it falls; the next wave comes.
		Assert.True(Harness.RunUntil(() => mon.get_UnitHpInt() < hp, 300));
		Assert.True(Harness.RunUntil(() => !mon.check_UnitLive(), 900));
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleRound == BattleRound.Round2 && BattleManager.instance.battleState == BattleState.Battle, 900));
		Assert.NotSame(mon, UnitManager.instance.monUnitList[0]);

		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 1500), "" + BattleManager.instance.battleState);
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0, 300));
		Assert.Equal(3, Harness.Record.StageStars[65]);
		Assert.Equal(3, UserMain.instance.get_StageStarNum(65));
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.Gold) == Harness.Record.Gold, 100));
		// Stage 65's row: gold (its drop list) at its recommended power (100) a star, and one unit
		// material of its column 10's 1 and 2 (and one of each other listed item).
		Assert.Equal(gold + 300, Harness.Record.Gold);
		Assert.Equal(mtr + 1, Harness.Record.PmtMtr[1] + Harness.Record.PmtMtr[2]);
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 1));
		Assert.Equal(Harness.Record.PmtMtr[2], UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 2));
		Assert.Equal(Harness.Record.Exp, UserMain.instance.playerExp);
		Assert.True(Harness.Record.Exp > 0);
		Assert.Equal(Harness.Record.Units[2].MonExp, (int)UserMain.instance.get_UnitData(2).exp);

		// The clear screen's damage ranking lists each hero's damage in this battle.
		var clear = (Result_Clear)UIManager.instance.NowUiBase();
		// Its hero icons show no kill mark (only a fallen guild battle hero's shows one).
		Assert.Equal(3, clear.GetComponentsInChildren<StageClear_IconObj>().Count(i => !i.m_UnitIcon.m_KillIcon.gameObject.activeInHierarchy));
		Assert.True(Harness.RunUntil(() => clear.m_BtnDamageInfo.SimulateClick(), 300));
		var ranking = Assert.IsType<DamageRankingPopUp>(PopUpManager.instance.getLastPopUp());
		var rows = ranking.m_ListTr.GetComponentsInChildren<DamageList_Obj>();
		var dmg = UnitManager.instance.heroUnitList.Select(h => (int)h.damageMeter).ToList();
		Assert.Equal(3, rows.Length);
		Assert.True(dmg.Sum() > 0);
		for (int i = 0; i < 3; i++) Assert.StartsWith(TextData.FormatText(TextData.GuildUIText[44], dmg[i]), rows[i].m_DmgInfo.text);
		Assert.True(ranking.m_CloseBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Assert.Equal(BattleState.ReleaseBattle, BattleManager.instance.battleState);
		Assert.Empty(UnitManager.instance.monUnitList);
	}

	// The boss stage's drop is staked on red/blue cards; a win doubles it, Collect claims it
	// through Send_RdCho, then the clear screen follows.
	[Fact]
	public void BossDropIsDoubledByTheCardGameAfterABossStageClear()
	{
		// Test input, read at the next login: a level-15 player 10 short of level 16 (the exp table's
		// team column), hero 2 50 short of its level 2, hero 1 of level 20 (it holds the front through
		// the monsters' skills, so all three clear), who has cleared up to stage 130: the map opens on
		// world 2, whose boss stage 131 is the last of the last world.
		Harness.ToLobby();
		var rec = Harness.Record;
		foreach (int stg in new[] { 65, 66, 67, 68, 69, 129, 130 }) rec.StageStars[stg] = 3;
		(rec.StgIdx, rec.Level, rec.Exp, rec.Units[2].MonExp) = (130, 15, TableDataManager.instance.get_ExpTableData(15).teamExp - 10, 50);
		rec.Units[1].MonLv = 20;
		Harness.Restart(true);
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.Settle(4);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[2].m_BossStageBtn.SimulateClick());
		StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType<Result_Gamble>() != null, 6000), "" + BattleManager.instance.battleState + " " + BattleManager.instance.battleRound);
		var game = Object.FindObjectOfType<Result_Gamble>();
		// The clear screen's OK waits behind its result panel while the cards are in play.
		Assert.False(Assert.IsType<Result_Clear>(UIManager.instance.NowUiBase()).m_Btn_Ok.SimulateClick());
		// The clear's exp (stage 131's stamina times 10) levels the player and hero 2 up by the exp table.
		Assert.Equal((16, 2), (rec.Level, rec.Units[2].MonLv));
		// The boss drops the stage's gold (its row's recommended power a star) as the stake.
		int stake = TableDataManager.instance.get_StageTableData(131).recommendBattlePoint * 3;
		Assert.Equal(stake, Harness.Record.GambleGold);
		Assert.Equal(Harness.Record.GambleMax, GameData.GambleData.maxGambleNum);
		long gold = Harness.Record.Gold;
		// The cards take their choice once the deal (1 s) is over; the server drew the picks: the
		// first wins when 2^1 <= MaxRdCho, and the claim button appears after the flip; else it loses.
		Harness.RunUntil(() => false, 40);
		Assert.False(game.m_ComBtn.gameObject.activeSelf);
		Assert.True(game.m_BlueColorBtn.SimulateClick());
		if (Harness.Record.GambleMax >= 2)
		{
			Assert.True(Harness.RunUntil(() => game.m_ComBtn.gameObject.activeSelf, 300));
			Assert.True(game.m_ComBtn.SimulateClick());
		}
		Assert.True(Harness.RunUntil(() => Harness.Record.GambleGold == 0, 300));
		Assert.Equal(gold + (Harness.Record.GambleMax >= 2 ? 2 * stake : 0), Harness.Record.Gold);
		Assert.True(Harness.RunUntil(() => game == null && UserMain.instance.playerPoint(MoneyType.Gold) == Harness.Record.Gold, 300));
		Assert.Equal((16, 2), (UserMain.instance.playerLv, (int)UserMain.instance.get_UnitData(2).level));
		// The clear screen's Retry leads through the stage's info screen back to its party
		// screen, the party in its slots.
		RetryToParty(Assert.IsType<Result_Clear>(UIManager.instance.NowUiBase()), UI_InfoType.StageSetParty, 131);
	}

	// The clear screen's Retry: back in the lobby's state on the stage's party screen, the party in
	// its slots; its Start starts the stage again.
	static void RetryToParty(Result_Clear clear, UI_InfoType screen, int stage)
	{
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Retry.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		Harness.Settle(4);
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		Assert.Equal((screen, stage), (party.uiInfoType, GameData.SelectStage.stageIndex));
		Assert.Equal(new List<int> { 1, 2, 3 }, party.partyUnitTableList.OrderBy(u => u).ToList());
		Assert.True(party.m_StageStart.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == stage && BattleManager.instance.battleState == BattleState.Battle, 600));
	}

	// In-battle play with the player's buffs and taps, on the boss stage (67: round 1 brings units 128 and
	// 129, round 3 the boss 129): the team skill tree's AD buff raises the heroes' AD in battle; in
	// manual mode the player taps a hero's skill when its icon is ready; a tap on a monster deals the
	// tap damage and one on a hero heals, at the tap skills' learned levels, each for 20 of the gauge
	// (full at a battle's start, filled by 10 a kill); the healer's skill goes to the most hurt hero.
	[Fact]
	public void BossStageFoughtWithATeamSkillBuffTapsAndAHerosSkill()
	{
		Harness.ToLobby();
		// Test input, read at the next login: level 10, tap damage learned to level 2 and tap heal
		// to 1; then the player learns team skill row 1's top (AD +5%) on the tree's screen.
		var rec = Harness.Record;
		rec.Level = 10;
		rec.TapLv[1] = 2;
		rec.TapLv[2] = 1;
		rec.Units[1].SkLv[0] = 100;
		Harness.Restart(true);
		JobsUnitsTests.LearnTeamSkill(JobsUnitsTests.OpenTeamSkills()[0], TeamSkillPosType.Top);
		int ad = UserMain.instance.get_UnitData(1).AD;
		FightToTheBossStage(true);
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Count > 0, 600));
		Assert.Equal(new[] { 128, 129 }, UnitManager.instance.monUnitList.Select(m => m.get_UnitTable().tableID).OrderBy(i => i));
		var hero = UnitManager.instance.heroUnitList.Single(u => u.get_UnitTable().tableID == 1);
		// A party above the stage's recommended power gets the 10% power-up; the team skill adds 5%.
		int up = BattleManager.instance.bStagePowerUp ? (int)(ad * 1.1f) : ad;
		Assert.Equal(up + (int)(up * 5f * 0.01f), hero.get_UnitData().AD);

		// Manual mode: the skill waits for the player's tap on its ready icon, then cools down again;
		// at its level 100 (test input) it hits by its power at that level.
		Assert.False(BattleManager.instance.bAuto);
		var icon = Object.FindObjectsOfType<InGameBotUnitIconObj>().Single(i => i.con == hero);
		SkillHitsByItsPowerAtItsLevel(hero, 100);
		Assert.True(Harness.RunUntil(() => !icon.m_ReadyImgObj.activeSelf, 10));
		// The player taps each hero's skill once it is ready. The next kill (no orb flying) sends an orb
		// to the killer's icon; it lands in a second and the killer's skill, cooling, comes a kill's time closer.
		var icons = Object.FindObjectsOfType<InGameBotUnitIconObj>();
		List<ComponentController> live = null;
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType<SkillCoollTimeSoulControl>() == null && (live = UnitManager.instance.monUnitList.Where(m => m.check_UnitLive()).ToList()).Count > 0, 600));
		Assert.True(Harness.RunUntil(() => { foreach (var i in icons) if (i.m_ReadyImgObj.activeSelf) i.m_SkillBtn.SimulateClick(); return live.Any(m => !m.check_UnitLive()); }, 1500));
		var killer = live.First(m => !m.check_UnitLive()).lastAttacker.get_unitOwner();
		var orb = Object.FindObjectOfType<SkillCoollTimeSoulControl>();
		Assert.NotNull(orb);
		float left = 0;
		Assert.True(Harness.RunUntil(() => { if (orb != null) left = killer.get_SkillCoolTime(false); return orb == null; }, 100));
		// (Or is ready, where less than that was left.)
		Assert.True(left - killer.get_SkillCoolTime(false) >= Mathf.Min(DefineClass.UnitKillCoolTime, left));

		// The gauge, full from the start, stays full through the kills; round 3 brings the boss.
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleRound == BattleRound.Round3 && BattleManager.instance.battleState == BattleState.Battle, 3000));
		Assert.Equal(100, TapManager.instance.nowTapGauge);
		var mon = BattleManager.instance.m_pBossCon;
		Assert.Equal(129, mon.get_UnitTable().tableID);
		int hp = mon.get_UnitHpInt();
		// Table 40: damage 30 + 10 a level, heal 40 + 15 a level; each shows its number.
		Tap(mon);
		Assert.Equal((1, 80), (TapManager.instance.getAtkCnt, TapManager.instance.nowTapGauge));
		Assert.True(hp - mon.get_UnitHpInt() >= 50);
		Assert.Contains(Object.FindObjectsOfType<DamageNumControl>(), d => d.m_DamageTextMesh.text == "50");
		// Hero 1 (level 10: the highest max HP) fights in front; the boss hurts it.
		Assert.True(Harness.RunUntil(() => hero.get_UnitHpInt() < hero.get_UnitData(StatType.MaxHp), 1500));
		hp = hero.get_UnitHpInt();
		int gauge = TapManager.instance.nowTapGauge;
		Tap(hero);
		Assert.Equal((1, gauge - 20), (TapManager.instance.getHealCnt, TapManager.instance.nowTapGauge));
		Assert.Contains(Object.FindObjectsOfType<DamageNumControl>(), d => d.m_DamageTextMesh.text == "55");
		Assert.True(hero.get_UnitHpInt() > hp);
		// The healer's (hero 3) normal attacks hit the monsters and heal nobody: over a swing of its,
		// seen from its start past its hit, no hero's HP rises. Its skill, tapped when ready late in
		// the swing, plays at once and goes to the most hurt hero (the lowest HP share), tapped while
		// that is hero 1, not the one of the lowest max HP.
		var healer = UnitManager.instance.heroUnitList.Single(u => u.get_UnitTable().tableID == 3);
		icon = Object.FindObjectsOfType<InGameBotUnitIconObj>().Single(i => i.con == healer);
		var swing = healer.get_Obj().GetComponentInChildren<Animation>()["Atk1"];
		var hps = UnitManager.instance.heroUnitList.ToDictionary(u => u, u => u.get_UnitHpInt());
		int dealt = healer.damageMeter;
		bool healed = false, seen = false;
		Assert.True(Harness.RunUntil(() =>
		{
			foreach (var u in hps.Keys.ToList()) { healed |= u.get_UnitHpInt() > hps[u]; hps[u] = u.get_UnitHpInt(); }
			seen = swing.enabled && (seen || swing.time < 0.3f);
			return seen && swing.time > 0.8f && icon.m_ReadyImgObj.activeSelf
				&& UnitManager.instance.heroUnitList.Where(u => u.check_UnitLive()).OrderBy(u => u.get_UnitData(StatType.HpPer)).First() == hero;
		}, 3000));
		Assert.False(healed);
		Assert.True(healer.damageMeter > dealt);
		var heroes = UnitManager.instance.heroUnitList.Where(u => u.check_UnitLive()).OrderBy(u => u.get_UnitData(StatType.HpPer)).ToList();
		Assert.Same(hero, heroes[0]);
		Assert.True(hero.get_UnitData(StatType.HpPer) < heroes[1].get_UnitData(StatType.HpPer));
		Assert.True(heroes.Min(u => u.get_UnitData(StatType.MaxHp)) < hero.get_UnitData(StatType.MaxHp));
		var shown = Object.FindObjectsOfType<DamageNumControl>();
		Assert.True(icon.m_SkillBtn.SimulateClick());
		Assert.Equal((AIState.SKILL, AniState.MainSkill), (healer.get_AIState(), healer.get_AniState()));
		Assert.Same(hero, healer.get_TargetUnit());
		// Its heal (skill 49: APPer, power 120 + 0.5 a level, at level 1) is its AP part alone (the
		// boss's hits may land in the same frames).
		string heal = Mathf.CeilToInt(healer.get_UnitData(StatType.AP) * 121 * 0.01f).ToString();
		Assert.True(Harness.RunUntil(() => Object.FindObjectsOfType<DamageNumControl>().Any(d => !shown.Contains(d) && d.m_DamageTextMesh.text == heal), 30));
		// The stage clears through its boss: the boss's drop goes to the card game.
		Assert.True(Harness.RunUntil(() => !mon.check_UnitLive(), 3000));
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType<Result_Gamble>() != null, 3000));
	}

	// In-battle play on elite stage 4163 (five monsters a round), fought on a battle map: a tap on a monster
	// deals the tap damage; a hero pressed and dragged over the ground is sent to where the pointer
	// is let go; the HUD's tap panel fires the special tap skill once the gauge is full.
	[Fact]
	public void EliteStageMonsterIsTappedAndAHeroDraggedOverTheGround()
	{
		Harness.ToLobby();
		// Test input, read at the next login: a level-10 player with heroes of its level, hero 1's
		// skill at level 40.
		foreach (int stg in new[] { 65, 66, 67, 68, 69 }) Harness.Record.StageStars[stg] = 3;
		Harness.Record.Level = 10;
		foreach (var u in Harness.Record.Units.Values) u.MonLv = 10;
		Harness.Record.Units[1].SkLv[0] = 40;
		Harness.Restart(true);
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.Settle(4);
		// A tap on cleared stage 65's icon (not the next stage) opens nothing: the map stays.
		foreach (var b in Object.FindObjectOfType<WorldObj>().aStageObj.First(o => o != null && o.m_nStageIndex == 65).GetComponentsInChildren<tk2dUIItem>()) b.SimulateClick();
		Assert.True(Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase()).m_EliteStageBtn.SimulateClick());
		Harness.Settle(4);
		var stage = Object.FindObjectOfType<WorldObj>().aStageObj.First(o => o != null && o.m_nStageIndex == 4163);
		Assert.True((stage.m_BossStageObj.activeSelf ? stage.m_BossStageBtn : stage.m_NormalStageBtn).SimulateClick());
		StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Count > 0, 600));
		Assert.Equal(11, TableDataManager.instance.get_StageTableData(4163).mapID);
		// Hero 1's skill, at its level 40, hits by its power at that level.
		SkillHitsByItsPowerAtItsLevel(UnitManager.instance.heroUnitList.Single(u => u.get_UnitTable().tableID == 1), 40);

		// The battle starts with the gauge full; a tap on a monster spends 20 of it. The HUD's tap
		// panel's special skill button, tapped before the gauge is full again, casts nothing.
		ComponentController mon = null;
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && (mon = UnitManager.instance.monUnitList.FirstOrDefault(m => m.check_UnitLive())) != null, 3000));
		Assert.Equal(100, TapManager.instance.nowTapGauge);
		int hp = mon.get_UnitHpInt();
		Tap(mon);
		Assert.Equal(1, TapManager.instance.getAtkCnt);
		Assert.True(mon.get_UnitHpInt() < hp);
		var panel = Object.FindObjectOfType<TapInfoUI>();
		int gauge = TapManager.instance.nowTapGauge;
		Assert.True(gauge < 100);
		Assert.True(panel.m_UseSpSkillBtn.SimulateClick());
		Assert.Equal((gauge, 0), (TapManager.instance.nowTapGauge, Object.FindObjectsOfType<WideEnterSkillControl>().Length));
		// The panel follows the gauge and counts the tap; its button stays grey.
		Assert.True(Harness.RunUntil(() => panel.m_tapGaugeText.text == TextData.FormatText(TextData.StatInfoText[11], TapManager.instance.nowTapGauge, 100), 100));
		Assert.Equal(("1", "0", Color.gray), (panel.m_tapAtkCnt.text, panel.m_tapHealCnt.text, panel.m_spSkilIcon.color));

		Harness.DragHero(UnitManager.instance.heroUnitList.First(u => u.check_UnitLive()));
		// Kills fill the gauge to full and the panel's button lights; a tap on it casts the
		// picked special skill (tap skill 1) at its spot, and the gauge is spent. Its hit (table 41's
		// value at the learned level) lands on the monsters in its area: they lose more than the heroes deal.
		Assert.True(Harness.RunUntil(() => TapManager.instance.isSpSkillOn && panel.m_spSkilIcon.color == Color.white, 3000));
		var mons = UnitManager.instance.monUnitList.Where(m => m.check_UnitLive()).ToDictionary(m => m, m => m.get_UnitHpInt());
		int dealt = UnitManager.instance.heroUnitList.Sum(h => (int)h.damageMeter);
		Assert.True(panel.m_UseSpSkillBtn.SimulateClick());
		Assert.Equal(0, TapManager.instance.nowTapGauge);
		Assert.Single(Object.FindObjectsOfType<WideEnterSkillControl>());
		Harness.RunUntil(() => false, 3);
		Assert.True(mons.Sum(m => m.Value - m.Key.get_UnitHpInt()) > UnitManager.instance.heroUnitList.Sum(h => (int)h.damageMeter) - dealt);
	}

	// The HUD's speed button steps x1 → x2 → x3 → x1 through TimeManager's states; pause
	// stops the fight (time scale 0) until Continue; End leaves the battle for the lobby without a
	// stage-end report.
	[Fact]
	public void BattleSpeedPauseAndEndFromTheHud()
	{
		Harness.ToLobby();
		StartFrom(FirstStageInfo());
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
		// The device's back key leaves the HUD to the fight.
		Input.PressKey(KeyCode.Escape);
		Harness.RunUntil(() => false, 2);
		Assert.Same(hud, UIManager.instance.NowUiBase());

		Assert.True(hud.m_PauseBtn.SimulateClick());
		pause = Assert.IsType<GamePausePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.True(pause.m_EndBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Assert.Equal((0, false), (PopUpManager.instance.get_PopNum(), PopUpManager.instance.m_backImg.gameObject.activeSelf));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(BattleState.ReleaseBattle, BattleManager.instance.battleState);
		Assert.Equal(65, Harness.Record.StartedStage);
		Assert.False(Harness.Record.StageStars.ContainsKey(65));
	}

	// Tribe stages: once elite world 1 is cleared, the world map's tribe tab opens tribe
	// world 1, its stage (53315) in the normal world's boss slot; fought to its result, it uses one
	// of its three daily entries (PvETribe) on the server and on the client, with a clean log.
	[Fact]
	public void TribeTabOpensOnceEliteWorld1IsClearedAndItsStageIsFought()
	{
		Harness.ToLobby();
		// Test input, read at the next login: a level-15 player, heroes of its level, who cleared
		// normal world 1 and elite world 1.
		foreach (int stg in new[] { 65, 66, 67, 68, 69, 4163 }) Harness.Record.StageStars[stg] = 3;
		foreach (var u in Harness.Record.Units.Values) u.MonLv = 15;
		(Harness.Record.StgIdx, Harness.Record.Level) = (69, 15);
		Harness.Restart(true);
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
			Harness.Settle(4);
			Assert.True(Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase()).m_TribeBtn.SimulateClick());
			Harness.Settle(4);
			var stages = Object.FindObjectOfType<WorldObj>().aStageObj.Where(o => o != null).ToList();
			Assert.Equal(new[] { 65, 66, 53315, 68, 69 }, stages.Select(o => o.m_nStageIndex));
			Assert.True(stages[2].m_BossStageBtn.SimulateClick());
			var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
			Assert.Equal((53315, TextData.FormatText(TextData.StatInfoText[11], 3, 3)), (GameData.SelectStage.stageIndex, info.m_LimitEnterText.text));
			StartFrom(info);
			FightToClear();
			Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0 && UserMain.instance.get_EliteTribeStageEnterCount(53315) == 1, 300));
			Assert.Equal(1, Harness.Record.StgEnter[53315]);
			// The result's OK leads back to the tribe map, the only world map.
			var clear = (Result_Clear)UIManager.instance.NowUiBase();
			Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
			Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu && UIManager.instance.NowUiBase() is WorldMapUI, 100));
			Assert.Equal(DungeonType.TribeDungeon, ((WorldMapUI)UIManager.instance.NowUiBase()).dungeonType);
			Assert.Equal(new[] { 65, 66, 53315, 68, 69 }, Assert.Single(Object.FindObjectsOfType<WorldObj>()).aStageObj.Where(o => o != null).Select(o => o.m_nStageIndex));
		}));
	}

	// Stage battles past world 1, on the elite, tribe and capture tabs in turn: world 1's stage (in normal
	// boss 67's place) fought to a clear, the result's Next opens world 2's (boss 131's place); back
	// on the tab, now on world 2, that stage's icon opens it and it is fought to a clear, after which
	// Next is hidden (no stage follows). The record keeps each clear's 3 stars, with a clean log.
	[Fact]
	public void EliteTribeAndCaptureGoOnToWorld2ByTheResultsNext()
	{
		// A server of its own, so that the guild founded here holds no capture world on the shared one.
		var web = Harness.NewServer();
		Harness.StartGame();
		Harness.Launch(web);
		Harness.SignIn();
		// Test input, read at the next login: a level-100 guild member, heroes of its level, who
		// cleared normal worlds 1 and 2, with stamina for six stages.
		var rec = web.FindPlayer(UserMain.instance.UserID);
		foreach (int stg in new[] { 65, 66, 67, 68, 69, 129, 130, 131 }) rec.StageStars[stg] = 3;
		foreach (var u in rec.Units.Values) u.MonLv = 100;
		(rec.StgIdx, rec.Level, rec.WtBell) = (131, 100, 100);
		web.FoundGuild(rec, "Holders");
		Harness.Restart(true, web);
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
			Harness.Settle(4);
			// The tab on the map in front (a result's OK builds the map again).
			foreach (var (tab, first, next) in new (System.Func<WorldMapUI, tk2dUIItem>, int, int)[] { (m => m.m_EliteStageBtn, 4163, 4227), (m => m.m_TribeBtn, 53315, 53379), (m => m.m_CaptureStageBtn, 32835, 32899) })
			{
				Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is WorldMapUI map && tab(map).SimulateClick(), 300));
				Harness.Settle(4);
				StartFrom(StageWindow(first));
				var clear = FightToClear();
				Assert.True(Harness.RunUntil(() => clear.m_Btn_Next.SimulateClick(), 300));
				Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_NormalStgEnterInfo && Main.instance.mainState == MainState.Menu, 300));
				Assert.Equal(next, GameData.SelectStage.stageIndex);
				Assert.True(((UI_NormalStgEnterInfo)UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick());
				Harness.Settle(4);
				Assert.Equal(new[] { 129, 130, next }, Object.FindObjectOfType<WorldObj>().aStageObj.Where(o => o != null).Select(o => o.m_nStageIndex));
				StartFrom(StageWindow(next));
				clear = FightToClear();
				Assert.Equal((true, false), (clear.m_Btn_Retry.gameObject.activeSelf, clear.m_Btn_Next.gameObject.activeSelf));
				Assert.True(Harness.RunUntil(() => rec.StartedStage == 0 && clear.m_Btn_Ok.SimulateClick(), 300));
				Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu && UIManager.instance.NowUiBase() is WorldMapUI, 300));
				Assert.Equal((3, 3), (rec.StageStars[first], rec.StageStars[next]));
			}
		}));
		// The progress is the record's: a restart keeps it.
		Harness.Restart(true, web);
		Assert.Equal((4227, 53379, 32899), (UserMain.instance.eliteStageIndex, UserMain.instance.tribeStageIndex, UserMain.instance.captureStageIndex));
	}

	// A stage's icon on the world map → its window (a capture stage's through its guild screen's button).
	static UI_NormalStgEnterInfo StageWindow(int stg)
	{
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj.First(o => o != null && o.m_nStageIndex == stg).m_BossStageBtn.SimulateClick());
		Harness.Settle(5);
		if (UIManager.instance.NowUiBase() is UI_CaptureStgInfo capture)
		{
			Assert.True(capture.m_CmdBtn.SimulateClick());
			Harness.Settle(5);
		}
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal(stg, GameData.SelectStage.stageIndex);
		return info;
	}

	// On each world map tab (normal, elite, tribe; capture in the capture test) the right
	// arrow, tapped through every world it offers, opens each one with a clean log and hides at the
	// tab's last world.
	[Fact]
	public void RightArrowOpensEachWorldItOffersOnEveryTab()
	{
		Harness.ToLobby();
		// Test input: a player who cleared normal world 1 and elite world 1.
		foreach (int stg in new[] { 65, 66, 67, 68, 69, 4163 }) Harness.Record.StageStars[stg] = 3;
		(Harness.Record.StgIdx, Harness.Record.Level) = (69, 15);
		Harness.Restart(true);
		string log = Harness.Logged(() =>
		{
			((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
			Harness.Settle(4);
			var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
			// Each tab's last world (normal and elite 10, tribe 5) by its title, the world row's name.
			foreach (var (tab, last) in new[] { (map.m_NormalStageBtn, 640), (map.m_EliteStageBtn, 4736), (map.m_TribeBtn, 53568) })
				ToLastWorld(map, tab, last);
		});
		Assert.DoesNotContain("[Exception]", log);
		// Elite and tribe world 2 each put a stage of their own in normal boss 131's slot.
		Assert.DoesNotContain("Over StageCount", log);
	}

	/// <summary>Taps a world map tab, then its right arrow until it hides, at the tab's last world.</summary>
	internal static void ToLastWorld(WorldMapUI map, tk2dUIItem tab, int last)
	{
		Assert.True(tab.SimulateClick());
		for (int i = 0; i < 10 && map.m_RightWorldBtn.gameObject.activeSelf; i++) { map.m_RightWorldBtn.SimulateClick(); Harness.RunUntil(() => false, 1); }
		Assert.Equal((false, "World " + last), (map.m_RightWorldBtn.gameObject.activeSelf, map.m_TitleNameText.text));
	}

	// A cleared world's stage is swept from its info screen: x1 spends one clear ticket and
	// the stage's stamina on the server, and the result popup lists one row per run and the totals.
	[Fact]
	public void ClearedStageIsSweptWithATicketFromItsInfoScreen()
	{
		Harness.ToLobby();
		// x10 sweeps from VIP 1 (purchases worth 100 VIP points): test input on the record, read at login.
		Harness.Record.VIPLv = 1;
		// Stamina for the fights to stage 67, a sweep and two more runs. A sweep needs world 1 cleared
		// (a star on its last stage, 69): stages 68 and 69 are starred already.
		Harness.Record.WtBell = 36;
		(Harness.Record.StageStars[68], Harness.Record.StageStars[69]) = (3, 3);
		Harness.Restart();
		int pieces = Harness.Record.Units[1].SoStn;
		// The world's boss stage stays open once cleared (a cleared normal stage's icon does not):
		// the player fights through to it, claims the boss's drop, and opens it again from the map.
		FightToTheBossStage();
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType<Result_Gamble>() != null, 6000));
		var game = Object.FindObjectOfType<Result_Gamble>();
		Harness.RunUntil(() => false, 40);
		Assert.True(game.m_BlueColorBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => game == null || game.m_ComBtn.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 300));
		var clear = (Result_Clear)UIManager.instance.NowUiBase();
		Assert.True(Harness.RunUntil(() => clear.m_RewardListTr.GetComponentsInChildren<Item_IconObj>(true).Any(i => i.type == MoneyType.SoStn && i.tableID == 1), 300));
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		// After the clear the game is back on the world map.
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu && UIManager.instance.NowUiBase() is WorldMapUI, 100));
		Harness.Settle(4);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[2].m_BossStageBtn.SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal((67, 3), (GameData.SelectStage.stageIndex, UserMain.instance.get_StageStarNum(67)));
		// Its info lists hero 1's soul stone (column 12), and its clear gave one piece of it.
		Assert.Contains(info.m_aGetItemList, i => i.type == MoneyType.SoStn && i.tableID == 1);
		Assert.Equal((pieces + 1, pieces + 1L), (Harness.Record.Units[1].SoStn, UserMain.instance.get_ItemCount(MoneyType.SoStn, 1)));
		long tickets = UserMain.instance.playerPoint(MoneyType.ClrTk), gold = Harness.Record.Gold, wtBell = Harness.Record.WtBell;
		int need = TableDataManager.instance.get_StageTableData(67).needPoint;
		Assert.Equal(Harness.Record.ClrTk, tickets);
		Assert.True(info.m_SweepObj.activeSelf);
		Assert.Equal(tickets.ToString(), info.m_Ticket.text);
		Assert.True(info.m_Sweep.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.ClrTk == tickets - 1 && UserMain.instance.playerPoint(MoneyType.ClrTk) == tickets - 1, 300));
		var result = Assert.IsType<Result_Sweep>(UIManager.instance.NowUiBase());
		Assert.Equal(wtBell - need, Harness.Record.WtBell);
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		// A run is a 3-star clear: stage 67's row drops gold (its recommended power a star) and one
		// of each item its info lists, hero 1's piece among them.
		int runGold = TableDataManager.instance.get_StageTableData(67).recommendBattlePoint * 3;
		Assert.Equal((gold + runGold, pieces + 2), (Harness.Record.Gold, Harness.Record.Units[1].SoStn));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Single(Object.FindObjectsOfType<SweepListItem>());
		Assert.True(Harness.RunUntil(() => result.m_OkBtn.gameObject.activeSelf, 600));
		Assert.True(Object.FindObjectOfType<SweepTotalListItem>().gameObject.activeSelf);
		Assert.True(result.m_OkBtn.SimulateClick());
		Harness.Settle(4);
		Assert.Same(info, UIManager.instance.NowUiBase());

		// x10 sweeps as many runs as the tickets, 10 and the stamina allow.
		int runs = (int)System.Math.Min(System.Math.Min(tickets - 1, 10), (wtBell - need) / need);
		Assert.Equal(string.Format(TextData.StageUIText[32], runs), info.m_SweepBtnCount.Text);
		Assert.True(info.m_Sweep10.SimulateClick());
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.ClrTk) == tickets - 1 - runs, 300));
		Assert.Equal((tickets - 1 - runs, wtBell - need * (1 + runs), gold + runGold * (1 + runs)), (Harness.Record.ClrTk, Harness.Record.WtBell, Harness.Record.Gold));
		result = Assert.IsType<Result_Sweep>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => result.m_OkBtn.gameObject.activeSelf, 600));
		Assert.Equal(runs, Object.FindObjectsOfType<SweepListItem>().Length);
		// The totals show each item once, for all the runs.
		var totals = Object.FindObjectOfType<SweepTotalListItem>().GetComponentsInChildren<Item_IconObj>(true);
		Assert.Equal(totals.Length, totals.Select(i => (i.type, i.tableID)).Distinct().Count());
		Assert.Contains(totals, i => i.type == MoneyType.SoStn && i.tableID == 1);
		// Every clear and run gives the stage's stamina times 10 exp: 60 * (3 + 1 + runs) levels the
		// player up by the exp table's team column (level 2 ends at 250, level 3 at 450).
		Assert.Equal((2, 3, 3), (runs, Harness.Record.Level, UserMain.instance.playerLv));
	}

	// A help request is posted from a stage's info screen (its Yes on the price popup), the
	// request board then shows it with its stage; withdrawing waits until the stage is cleared or
	// REQ_NOCANCEL_MIN has passed, then ChgReqBrd(2) takes it off the board. Another player's
	// request, cleared by the player, is claimed on that player's own board, which names the helper
	// and counts it as that player's 3-star clear.
	[Fact]
	public void HelpRequestIsPostedShownOnTheBoardAndWithdrawn()
	{
		// The asker, on a client of its own: a level-15 player who cleared world 1 (its map opens on
		// world 2) asks for help on normal stage 129.
		Harness.ToLobby();
		var asker = Harness.Record;
		string askerData = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		foreach (int stg in new[] { 65, 66, 67, 68, 69 }) asker.StageStars[stg] = 3;
		(asker.Level, asker.StgIdx) = (15, 69);
		Harness.Restart(true);
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.Settle(4);
		PostRequest(129);

		// The player, a new guest on this device, the same. Normal world 1 offers no request button;
		// other worlds' stages do from level 15: elite world 1's, its Yes on the price popup.
		Harness.ToLobby();
		foreach (int stg in new[] { 65, 66, 67, 68, 69 }) Harness.Record.StageStars[stg] = 3;
		Harness.Record.Level = 15;
		// Heroes of its level, so that elite 4163 is cleared with all three alive (3 stars).
		foreach (var u in Harness.Record.Units.Values) u.MonLv = 15;
		Harness.Restart(true);
		Assert.False(FirstStageInfo().m_RequestBtn.gameObject.activeSelf);
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.Settle(4);
		var board = PostRequest(4163);
		Assert.Contains(TableDataManager.instance.get_StageTableData(4163).stageName, board.m_MyRequestAreaName.text);
		Assert.Equal(TextData.RequestText[10], board.m_MyRequestState.text);
		board.m_MyRequestCancel.SimulateClick();
		Assert.Equal(TextData.RequestText[27], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Assert.NotEqual(0, Harness.Record.ReqIdx);

		// The player clears the stage, then goes back to the board from the lobby.
		Assert.True(board.m_BackBtn.SimulateClick());
		Harness.Settle(4);
		StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		var clear = FightToClear();
		// Retry leads back to the elite party screen, the party in its slots, with one of the
		// stage's entries used; the retried clear uses the second.
		RetryToParty(clear, UI_InfoType.EliteStageSetPartyEnter, 4163);
		clear = FightToClear();
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0 && UserMain.instance.get_EliteTribeStageEnterCount(4163) == 2, 300));
		Assert.Equal(2, Harness.Record.StgEnter[4163]);
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		// The player, having also cleared normal stage 129, starts again (its elite clear kept) and goes to the board.
		(Harness.Record.StgIdx, Harness.Record.StageStars[129]) = (129, 3);
		Harness.Restart(true);
		Assert.Equal(4163, UserMain.instance.eliteStageIndex);
		Assert.True(((LobbyUI3)UIManager.instance.NowUiBase()).m_StgRequestBtn.SimulateClick());
		Harness.Settle(3);
		board = Assert.IsType<StgRequestUI>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => board.m_MyRequestObj.activeSelf, 300));
		// The board's tabs name the dungeon types; the Elite tab, then the Normal tab lists that type's requests.
		Assert.Equal(3, board.m_RequestTabBtn.Length);
		Assert.StartsWith(TextData.get_ReqDungeonTypeText(DungeonType.Elite), board.m_RequestTabBtn[1].m_RequestTabBtnText.text);
		Assert.True(board.m_RequestTabBtn[1].m_RequestTabBtn.SimulateClick());
		Assert.Equal((1, Color.white, Color.gray), (GameData.SelRequestDgnTabIndex, board.m_RequestTabBtn[1].m_RequestBtnImg.color, board.m_RequestTabBtn[0].m_RequestBtnImg.color));
		Harness.Settle(3);
		Assert.DoesNotContain(board.m_Scroll.contentContainer.GetComponentsInChildren<RequestListItem>(), r => r.requestData.requestUserID == asker.UserID);
		Assert.True(board.m_RequestTabBtn[0].m_RequestTabBtn.SimulateClick());
		Harness.Settle(3);

		// The Normal tab lists the asker's request; the player's help button checks it and
		// enters its stage for no stamina, and the player's clear fulfils it, with the stage's drops.
		var row = board.m_Scroll.contentContainer.GetComponentsInChildren<RequestListItem>().Single(r => r.requestData.requestUserID == asker.UserID);
		Assert.Contains(asker.NickName, row.m_NickNameText.text);
		Assert.Contains(TableDataManager.instance.get_StageTableData(129).stageName, row.m_RequestAreaName.text);
		(long gold, int wtBell) = (Harness.Record.Gold, Harness.Record.WtBell);
		Assert.True(row.m_HelpBtn.SimulateClick());
		Harness.Settle(3);
		StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		clear = FightToClear();
		Assert.True(Harness.RunUntil(() => Harness.Record.StartedStage == 0, 300));
		Assert.Equal((1, wtBell), (asker.ReqFlg, Harness.Record.WtBell));
		Assert.Equal(gold + 3 * TableDataManager.instance.get_StageTableData(129).recommendBattlePoint, Harness.Record.Gold);
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.Gold) == Harness.Record.Gold, 100));
		// The clear screen's OK leads back to the board, where the request shows cleared.
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		Harness.Settle(3);
		board = Assert.IsType<StgRequestUI>(UIManager.instance.NowUiBase());
		row = board.m_Scroll.contentContainer.GetComponentsInChildren<RequestListItem>().Single(r => r.requestData.requestUserID == asker.UserID);
		Assert.Equal((true, false), (row.m_ComObj.activeSelf, row.m_HelpBtn.gameObject.activeSelf));
		board.m_MyRequestCancel.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => !board.m_MyRequestObj.activeSelf, 300));
		Assert.Equal(0, Harness.Record.ReqIdx);
		Assert.False(UserMain.instance.isMyRequestData());

		// The asker's client: its board shows its request cleared; its claim closes it, names the helper
		// and hides the own-request panel with its claim button; after a restart the stage keeps 3 stars.
		string helper = Harness.Record.NickName;
		System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", askerData);
		Harness.Restart(true);
		Assert.True(((LobbyUI3)UIManager.instance.NowUiBase()).m_StgRequestBtn.SimulateClick());
		Harness.Settle(3);
		board = Assert.IsType<StgRequestUI>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => board.m_MyRequestObj.activeSelf, 300));
		Assert.Equal(TextData.RequestText[12], board.m_MyRequestState.text);
		Assert.True(board.m_MyRequestCom.SimulateClick());
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is NormalPopControl, 300));
		Assert.Equal(TextData.FormatText(TextData.RequestText[18], TextData.Green(helper), TextData.Green(TableDataManager.instance.get_StageTableData(129).stageName)),
			((NormalPopControl)PopUpManager.instance.getLastPopUp()).mainText.text);
		Assert.Equal(0, asker.ReqIdx);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Harness.Settle(4);
		Assert.False(board.m_MyRequestCom.SimulateClick());
		Harness.Restart(true);
		Assert.Equal((3, 129), (UserMain.instance.get_StageStarNum(129), UserMain.instance.normalStageIndex));
	}

	// World map (its elite tab for an elite stage) → the stage's info screen: its request button, Yes
	// on the price popup, then Yes to the board, which shows the posted request.
	static StgRequestUI PostRequest(int stg)
	{
		Assert.True(stg >> 12 == 0 || Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase()).m_EliteStageBtn.SimulateClick());
		Harness.Settle(4);
		var icon = System.Array.Find(Object.FindObjectOfType<WorldObj>().aStageObj, o => o != null && o.m_nStageIndex == stg);
		Assert.True((icon.m_BossStageObj.activeSelf ? icon.m_BossStageBtn : icon.m_NormalStageBtn).SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.True(info.m_RequestBtn.SimulateClick());
		// The choice shows the world's request price (gold), its icon and count; Yes takes it on the
		// server, whose new total the client shows.
		var price = TableDataManager.instance.get_WorldTableData(new StageData(stg).worldIndex).requestPrice;
		var pop = Assert.IsType<PricePopControl>(PopUpManager.instance.getLastPopUp());
		var priceIcon = pop.GetComponentInChildren<Item_IconObj>();
		Assert.Equal((MoneyType.Gold, 0, price.itemCount.ToString()), (priceIcon.type, priceIcon.tableID, priceIcon.m_Have.text));
		Assert.True(price.itemCount > 0);
		long gold = Harness.Record.Gold;
		Assert.True(pop.btn_Yes.SimulateClick());
		Assert.True(Harness.RunUntil(() => UserMain.instance.isMyRequestData(), 300));
		Assert.Equal((gold - price.itemCount, Harness.Record.Gold), (Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold)));
		Assert.Equal((stg, Harness.Record.ReqIdx), (Harness.Record.ReqStg, UserMain.instance.myRequestData.requestIdx));
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Harness.Settle(3);
		var board = Assert.IsType<StgRequestUI>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => board.m_MyRequestObj.activeSelf, 300));
		return board;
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

	/// <summary>
	/// The hero's skill (its first, ADPer in table 2), tapped when ready in manual mode, goes at once
	/// and hits its target for the hero's AD times its power at its level (power + step a level),
	/// through the target's defence as the hero's normal hits on it go: within rounding of the
	/// lowest normal hit seen on it times that share (either of the two may be a crit, 1.5 times).
	/// </summary>
	static void SkillHitsByItsPowerAtItsLevel(ComponentController hero, int lv)
	{
		var icon = Object.FindObjectsOfType<InGameBotUnitIconObj>().Single(i => i.con == hero);
		var row = TableDataManager.instance.get_SkillTableData(hero.get_UnitTable().aSkill[0]);
		int ad = (int)hero.get_UnitData(StatType.AD);
		float share = Mathf.CeilToInt(ad * (row.skillDamage + Mathf.CeilToInt(row.lvUpAddValue * lv)) * 0.01f) / (float)ad;
		// The normal hits seen on each target (the lowest may be a crit).
		var normal = new Dictionary<ComponentController, List<int>>();
		int last = hero.damageMeter;
		ComponentController target = null;
		Assert.True(Harness.RunUntil(() =>
		{
			var t = hero.get_TargetUnit();
			if (hero.damageMeter > last && t == target && t != null && t.check_UnitLive())
				(normal.TryGetValue(t, out var l) ? l : normal[t] = new List<int>()).Add(hero.damageMeter - last);
			(last, target) = (hero.damageMeter, t);
			return icon.m_ReadyImgObj.activeSelf && t != null && normal.TryGetValue(t, out var n) && t.get_UnitHpInt() > n.Min();
		}, 3000));
		Assert.True(icon.m_SkillBtn.SimulateClick());
		Assert.Equal(AIState.SKILL, hero.get_AIState());
		Assert.True(hero.get_SkillCoolTimeGaugeValue() > 0.9f);
		Assert.True(Harness.RunUntil(() => hero.damageMeter != last, 100));
		int hit = hero.damageMeter - last, nor = normal[target].Min();
		Assert.True(new[] { 1f, 1.5f, 1 / 1.5f }.Any(c => System.Math.Abs(hit - nor * share * c) <= 3), hit + " " + nor + " " + share);
	}

	/// <summary>
	/// A finger's tap on a unit on the battle field: down one frame, up the next at its screen point.
	/// </summary>
	static void Tap(ComponentController unit)
	{
		Input.Tap(CameraManager.instance.mainCamera.WorldToScreenPoint(unit.get_Pos()));
		Harness.RunUntil(() => false, 2);
	}

	// From the lobby as the player goes: Story → world 1 → the first stage's icon → its info screen.
	internal static UI_NormalStgEnterInfo FirstStageInfo()
	{
		// The player has chosen its first heroes (the onboarded record); a level above the first
		// gets the lobby's offers, which the player closes.
		Harness.Settle(4);
		Harness.BackToLobby();
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Harness.Settle(4);
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal(65, GameData.SelectStage.stageIndex);
		return info;
	}

	// Stage 67's icon opens once 65 and 66 are cleared: the player fights them, going on with the
	// clear screen's Next, and starts the boss stage; with tapSkill, casts the special tap skill on 66.
	static void FightToTheBossStage(bool tapSkill = false)
	{
		StartFrom(FirstStageInfo());
		foreach (int next in new[] { 66, 67 })
		{
			var clear = FightToClear();
			Assert.True(Harness.RunUntil(() => clear.m_Btn_Next.SimulateClick(), 300));
			Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_NormalStgEnterInfo && Main.instance.mainState == MainState.Menu, 300));
			Assert.Equal(next, GameData.SelectStage.stageIndex);
			StartFrom((UI_NormalStgEnterInfo)UIManager.instance.NowUiBase());
			if (next == 66 && tapSkill) SpecialTapSkillIsCast();
		}
	}

	// Tap skills on story stage 66, whose few kills alone would not fill the gauge: the battle starts
	// with it full, shown so on the tap panel, its button lit; a tap on it casts the picked special
	// skill (tap skill 1) and spends the gauge (its hit on the monsters: the elite stage's tap test).
	static void SpecialTapSkillIsCast()
	{
		TapInfoUI panel = null;
		Assert.True(Harness.RunUntil(() => BattleManager.instance.battleState == BattleState.Battle && UnitManager.instance.monUnitList.Any(m => m.check_UnitLive())
			&& (panel = Object.FindObjectOfType<TapInfoUI>()) != null && panel.m_tapGaugeText.text == TextData.FormatText(TextData.StatInfoText[11], 100, 100) && panel.m_spSkilIcon.color == Color.white, 600));
		Assert.True(panel.m_UseSpSkillBtn.SimulateClick());
		Assert.Equal(0, TapManager.instance.nowTapGauge);
		Assert.Single(Object.FindObjectsOfType<WideEnterSkillControl>());
	}

	// The info screen's Start → the party screen, where the heroes not yet in the party are tapped
	// in, then Start.
	internal static void StartFrom(UI_NormalStgEnterInfo info)
	{
		Assert.True(info.m_StageStart.SimulateClick());
		Harness.Settle(4);
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		// Of the tap skill slots, the picked one alone shows its outline.
		Assert.Single(party.GetComponentsInChildren<TapSlotObj_RH>(), s => s.m_OutLine.activeSelf);
		foreach (var unit in party.m_aUnitList.Where(u => !party.partyUnitTableList.Contains(u.tableID)).ToList())
			Assert.True(unit.m_UnitIconObj.SimulateClick());
		Assert.Equal(new List<int> { 1, 2, 3 }, party.partyUnitTableList.OrderBy(u => u).ToList());
		Assert.True(party.m_StageStart.SimulateClick());
	}

	// The fight to its clear screen; after a boss stage the boss drop's card game comes first (blue,
	// then a claim if it won), the clear's result panel waiting for it.
	internal static Result_Clear FightToClear()
	{
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 3000), "" + BattleManager.instance.battleState);
		var clear = (Result_Clear)UIManager.instance.NowUiBase();
		Assert.True(Harness.RunUntil(() => clear.m_ResultObj.activeSelf || Object.FindObjectOfType<Result_Gamble>() != null, 600));
		var game = Object.FindObjectOfType<Result_Gamble>();
		if (game != null)
		{
			Harness.RunUntil(() => false, 40);
			Assert.True(game.m_BlueColorBtn.SimulateClick());
			Assert.True(Harness.RunUntil(() => game == null || game.m_ComBtn.SimulateClick(), 300));
		}
		return clear;
	}
}
