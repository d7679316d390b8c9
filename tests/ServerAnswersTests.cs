using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

// Requests the stand-in server used to answer with a bare success: each group played from the
// lobby, the server's data (the player's record, the tables) shown by the client.
public class ServerAnswersTests
{
	static void Frames(int n) => Harness.RunUntil(() => false, n);

	static bool Until(Func<bool> done) => Harness.RunUntil(done, 600);

	static bool Idle() => !NetManager.instance.bConnecting && tk2dUIManager.Instance.InputEnabled;

	static LobbyUI3 Lobby()
	{
		Harness.ToLobby();
		Frames(5);
		return Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
	}

	// A player whose record the server holds with other values: the title's taps, the record set
	// once signed in (the data chain starts with the promotion materials), the chain to the lobby.
	static LobbyUI3 LobbyAs(Action<GameServer.Player> record)
	{
		Harness.StartGame();
		Assert.True(Until(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin));
		Frames(5);
		var title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		Assert.True(title.m_GuestLogin.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Until(() => TitleManager.instance.state == TITLESTATE.GameLoginWait));
		Assert.True(title.m_GameStartButton.SimulateClick());
		Assert.True(Until(() => TitleManager.instance.state == TITLESTATE.UserInfo_PmtMtrList));
		record(Harness.Record);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu));
		Assert.True(Harness.RunUntil(() => CastleManager.instance.isMapInfo() && !UIManager.instance.GetLoadingUIActive(), 600));
		Harness.BackToLobby();
		Harness.Settle(5);
		return Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
	}

	static readonly HttpClient s_http = new HttpClient();

	// Another player of a server, playing from elsewhere: signed up and in through its web API.
	internal static GameServer.Player Other(GameServer.WebServer web, string nick)
	{
		string kakao = "S" + Guid.NewGuid().ToString("N");
		Post(web, "SetMemberJoin", "{\"KakaoID\":\"" + kakao + "\",\"NickName\":\"" + nick + "\"}");
		Post(web, "SetMemberLogin", "{\"KakaoID\":\"" + kakao + "\"}");
		return web.FindNick(nick);
	}

	static string Post(GameServer.WebServer web, string request, string json)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", json } });
		return s_http.PostAsync(web.WebURL + "/Any/" + request + "/", form).Result.Content.ReadAsStringAsync().Result;
	}

	internal static string PostAs(GameServer.WebServer web, GameServer.Player p, string request, string json) =>
		Post(web, request, "{\"UserID\":" + p.UserID + ",\"SessionID\":\"" + p.SessionID + "\"" + (json == "" ? "" : "," + json) + "}");

	// Every ranking tab asks its own list; the rows are the server's standings. A server of
	// its own holds just this player, another player with a guild, and the stored rivals.
	[Fact]
	public void RankingTabsListTheServersStandings()
	{
		var web = Harness.NewServer();
		Harness.StartGame();
		Harness.Launch(web);
		Harness.SignIn();
		Frames(5);
		Harness.BackToLobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		GameServer.Player me = web.FindPlayer(UserMain.instance.UserID);
		// The other player's guild hits the first guild boss this week; the player has world boss damage.
		var lead = Other(web, "Lead");
		PostAs(web, lead, "CreateBldAlc", "\"GudNm\":\"Owls\"");
		PostAs(web, lead, "BldAlcRaidStart", "\"StgIdx\":24641");
		PostAs(web, lead, "BldAlcRaidResult", "\"RaidDmg\":777");
		lead.Rk15P = 1250;
		me.WbTotalDmg = 4321;

		Assert.True(lobby.m_SubBtnRanking.SimulateClick());
		var ui = Assert.IsType<UI_Ranking>(UIManager.instance.NowUiBase());
		List<RankingData> Tab(RankingTabType main, RankingSmallTabType sub)
		{
			if (main != RankingTabType.RankBattle || sub != RankingSmallTabType.RealTimeRanking)
				Assert.True(ui.m_aSubTapBtn[(int)sub].SimulateClick());
			// The list hides until the tab's reply has filled it.
			Assert.True(Until(() => ui.m_Scroll.gameObject.activeSelf && Idle()));
			return RankBattleManager.instance.getRankList(main, sub);
		}
		(string, int, long)[] Rows(List<RankingData> list) => list.Select(r => (r.isMyRank ? "me" : r.NkNm, r.UserRk, r.RkVal)).ToArray();

		// RankBattle by rank, with team power: the player's row first (the next free rank, 4, heroes at
		// levels 10, 1 and 1), then the others by rank.
		Assert.Equal(new[] { ("me", 4, 1200L), ("Rival1", 1, 300L), ("Rival2", 2, 600L), ("Rival3", 3, 900L), ("Lead", 5, 1200L) }, Rows(Tab(RankingTabType.RankBattle, RankingSmallTabType.RealTimeRanking)));
		Assert.Equal(me.NickName, ui.m_ListTrans.GetComponentsInChildren<RankingList_Obj>()[0].m_UserNickName.text);
		// A rival's detail button opens his profile; its alchemy button, his heroes' alchemy info.
		Assert.True(ui.m_ListTrans.GetComponentsInChildren<RankingList_Obj>().First(r => r.m_UserNickName.text == "Rival1").m_userDetailBtn.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is RankBattleEnemyInfo && Idle()));
		var profile = (RankBattleEnemyInfo)UIManager.instance.NowUiBase();
		Assert.True(profile.BtnAlchemyInfo.SimulateClick());
		JobsPvPTests.AlchemyInfoShows(profile, RankBattleManager.instance.UIRankUIUserData.unitList);
		Assert.True(profile.m_CloseBtn.SimulateClick());
		// The top hundred lists everyone.
		var top = Tab(RankingTabType.RankBattle, RankingSmallTabType.TOP100);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, top.Select(r => r.UserRk));
		Assert.Contains(top, r => r.UserID == me.UserID && r.RkVal == 1200 && r.GuildName == "");
		Assert.Contains(top, r => r.NkNm == "Lead" && r.GuildName == "Owls");

		// RankBattle15 by points; last week's list is empty on a server with no earlier week.
		Assert.Equal(new[] { ("me", 5, 1000L), ("Rival1", 1, 1300L), ("Lead", 2, 1250L), ("Rival2", 3, 1200L), ("Rival3", 4, 1100L), ("Player" + me.UserID, 5, 1000L) },
			Rows(Tab(RankingTabType.RankBattle15, RankingSmallTabType.RankBattle15RealTime)));
		Assert.Empty(Tab(RankingTabType.RankBattle15, RankingSmallTabType.RankBattle15PreWeek));

		// Power of all units and of the main party (no party set: all units). The player and Lead
		// share the top two places; the player's own row shows the power the client works out.
		foreach (var sub in new[] { RankingSmallTabType.AllPower, RankingSmallTabType.PartyPower })
		{
			var power = Rows(Tab(RankingTabType.Power, sub));
			Assert.Equal("me", power[0].Item1);
			Assert.Equal(new[] { ("Lead", 3 - power[0].Item2, 1200L), ("Rival3", 3, 900L), ("Rival2", 4, 600L), ("Rival1", 5, 300L) }, power.Skip(1));
		}

		// Guilds by their members' power.
		var guild = Assert.Single(Tab(RankingTabType.Guild, RankingSmallTabType.GuildPower));
		Assert.Equal(("Owls", 1, 1200), (guild.GuildName, guild.GuildRanking, guild.GuildRankingPoint));

		// The first guild boss's week: the guild with its damage.
		var week = Assert.Single(Tab(RankingTabType.GuildBossWeekReward, RankingSmallTabType.GuildBossWeekReward1));
		Assert.Equal(("Owls", 1, 777L), (week.GuildName, week.GuildRanking, week.RkVal));

		// The world boss: the player's row and its row in the list; no earlier boss.
		Assert.Equal(new[] { ("me", 1, 4321L), ("Player" + me.UserID, 1, 4321L) }, Rows(Tab(RankingTabType.WorldBossRank, RankingSmallTabType.WorldBossRealTime)));
		Assert.Empty(Tab(RankingTabType.WorldBossRank, RankingSmallTabType.WorldBossPreTime));
	}

	// The unit screen's skill tab for a hero, from the bottom menu's unit button and the hero's card.
	static UI_UnitSkill SkillTab(int hero)
	{
		Frames(2);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Frames(2);
		var list = Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
		Assert.True(list.Get_UnitList.Find(c => c.m_Data.unitTableID == hero).m_UnitCardObj.SimulateClick());
		Frames(2);
		var main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		Assert.True(main.m_aBtn_Tab[1].SimulateClick());
		Frames(2);
		return (UI_UnitSkill)main.m_aTab[1];
	}

	// A special skill slot (open at unit level 60) rolls a skill for gems, then keeps it.
	[Fact]
	public void SpecialSkillIsRolledForGemsThenKept()
	{
		LobbyAs(record => record.Units[1].MonLv = 60);
		var tab = SkillTab(1);
		Assert.True(tab.m_ShowSpSkillBtn.uiItem.SimulateClick());
		Frames(2);
		var slot = tab.m_spSkillListItem[0];
		Assert.False(slot.m_lockMaskObj.activeSelf);
		Assert.Equal(TextData.UnitUIText[47], slot.m_skillName.text);
		Assert.True(tab.m_spSkillListItem[1].m_lockMaskObj.activeSelf);

		Assert.True(slot.m_CommandBtn.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Until(() => PopUpManager.instance.getLastPopUp() is UnitSpSkillComitPopup && Idle()));
		var pop = (UnitSpSkillComitPopup)PopUpManager.instance.getLastPopUp();
		int rolled = Harness.Record.Units[1].SvSpcLst[0];
		Assert.True(rolled >= 50000 && TableDataManager.instance.get_SkillTableData(rolled) != null);
		Assert.Equal(rolled, (int)UserMain.instance.get_UnitData(1).SvSpSkillIdx[0]);
		Assert.Equal(300 - DefineClass.get_SPC_SK_PRICE(0), UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		// The device's back key leaves the choice open.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => { Input.PressKey(KeyCode.Escape); Frames(2); }));
		Assert.Same(pop, PopUpManager.instance.getLastPopUp());

		Assert.True(pop.ComitBtn.SimulateClick());
		Assert.True(Until(() => Harness.Record.Units[1].SpcLst[0] == rolled && Idle()));
		Frames(2);
		Assert.Equal(0, Harness.Record.Units[1].SvSpcLst[0]);
		Assert.Equal(rolled, (int)UserMain.instance.get_UnitData(1).spSkillIdx[0]);
		Assert.Equal("Sp Skill " + rolled, slot.m_skillName.text);
	}

	// With no skill points left the skill tab's buy button (from team level 5) refills them for gems.
	[Fact]
	public void SkillPointsAreBoughtWithGems()
	{
		LobbyAs(record => { record.Level = 5; record.SkPo = 0; });
		var tab = SkillTab(1);
		Assert.True(Until(() => tab.m_SkPoBuyBtn.gameObject.activeSelf));
		long points = UserMain.instance.playerPoint(MoneyType.SkPo);
		Assert.True(tab.m_SkPoBuyBtn.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Until(() => Harness.Record.BuySkPCnt == 1 && Idle()));
		// A VIP 0 bar (10 points) for the skill point shop row's first price (20 gems).
		Assert.Equal(points + TableDataManager.instance.get_VIPTableData(0).maxSkPo, UserMain.instance.playerPoint(MoneyType.SkPo));
		Assert.Equal(Harness.Record.SkPo, UserMain.instance.playerPoint(MoneyType.SkPo));
		Assert.Equal(300 - TableDataManager.instance.get_ShopTableData(ShopType.SkP).get_ResetNum(0), UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(1, UserMain.instance.BuySkPoCnt);
		Assert.True(Until(() => !tab.m_SkPoBuyBtn.gameObject.activeSelf));
	}

	// An alchemy stone in the bag sells for its grade's gold (table 44).
	[Fact]
	public void AlchemyStoneSellsForItsGradesGold()
	{
		LobbyAs(record => { record.Acms.Add(new List<object> { 1, 2, new List<object> { new List<object> { 1, 5 } } }); record.AcmLastIdx = 1; });
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[0].SimulateClick());
		var inv = Assert.IsType<UI_Inventory>(UIManager.instance.NowUiBase());
		Assert.True(inv.m_TabBtns[(int)UI_Inventory.InvenTab.Alchemy].SimulateClick());
		var icon = Assert.Single(inv.iconList);
		Frames(2);
		Assert.True(icon.m_Collider.SimulateClick());
		var win = UnityEngine.Object.FindObjectsOfType<ItemSellWindow>().Single(w => w.gameObject.activeInHierarchy);
		Assert.Equal("1000", win.m_SellPrice.text);
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Frames(2);
		Assert.True(win.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => Harness.Record.Acms.Count == 0 && Idle()));
		Frames(2);
		Assert.Equal(gold + 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Empty(UserMain.instance.GetBagAlchemyDic());
		Assert.Empty(inv.iconList);
	}

	// The exchange tab trades held materials for gems; the shop sale tab counts down its
	// stock as the shop's first slot is bought.
	[Fact]
	public void ExchangeAndShopSaleEventTabs()
	{
		var lobby = Lobby();
		Assert.True(lobby.m_SpecialEventBtn.SimulateClick());
		var ui = Assert.IsType<UI_Event>(UIManager.instance.NowUiBase());
		Frames(2);
		EventBtnListItem TabOf(KEventType type) => Array.Find(ui.GetComponentsInChildren<EventBtnListItem>(), b => b.eventType == type);

		Assert.True(TabOf(KEventType.TradeEvent).m_Button.SimulateClick());
		Frames(2);
		var trade = Assert.Single(ui.GetComponentsInChildren<TradeEventListItem>());
		// Three of material 1 (five held) for 50 gems: the trade can be made.
		Assert.Equal(string.Format(TextData.StatInfoText[9], 5, 3), trade.m_ItemIconTr.GetComponentsInChildren<Item_IconObj>()[0].m_GachaName.text);
		Assert.Equal(KEventComSta.Complete, trade.m_TradeEventData.getEventState());
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		Assert.True(trade.m_CmdBtn.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Until(() => Harness.Record.PmtMtr[1] == 2 && Idle()));
		Frames(2);
		Assert.Equal(2, UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 1));
		Assert.Equal(gems + 50, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(KEventComSta.RewardCom, trade.m_TradeEventData.getEventState());

		Assert.True(TabOf(KEventType.ShopEvent).m_Button.SimulateClick());
		Frames(2);
		var sale = Assert.Single(ui.GetComponentsInChildren<ShopEventListItem>());
		Assert.Equal(TextData.UI_Orange(string.Format(TextData.EventUIText[3], 3)), sale.m_EventText.text);
		Assert.True(sale.m_CmdBtn.SimulateClick());
		var shop = Assert.IsType<UI_LobbyShop>(UIManager.instance.NowUiBase());
		Assert.True(Until(() => shop.m_ListTr.GetComponentsInChildren<ShopListItem>().Length == 6 && Idle()));
		Frames(2);
		var first = Array.Find(shop.m_ListTr.GetComponentsInChildren<ShopListItem>(), i => i.shopIDX == 1);
		Assert.True(first.m_BuyBtn.SimulateClick());
		Assert.True(Until(() => first.m_SoldOutIcon.activeSelf && Idle()));
		Assert.Equal(1, Harness.Record.ShopEvBought);
		// Back on the events, the sale's row asks its stock again.
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Assert.True(Until(() => sale.m_EventText.text == TextData.UI_Orange(string.Format(TextData.EventUIText[3], 2)) && Idle()));
	}

	// An elite stage's three entries used today are bought back for gems from its window.
	[Fact]
	public void EliteStageEntriesAreBoughtBack()
	{
		var lobby = LobbyAs(record =>
		{
			// World 1 cleared to its last stage (the elite tab opens), team level 15 (world 2 open),
			// elite stage 1 entered three times today.
			foreach (int stg in new[] { 65, 66, 67, 68, 69 }) record.StageStars[stg] = 3;
			record.StgIdx = 69;
			record.Level = 15;
			record.PvEDay = DateTime.Today;
			record.StgEnter[4163] = 3;
		});
		Assert.True(lobby.m_StoryBtn.SimulateClick());
		Frames(3);
		var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		// The map opens on world 2 (the next stage's) with its three stages.
		Assert.Equal(new[] { 129, 130, 131 }, Array.ConvertAll(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj, o => o.m_nStageIndex));
		Assert.True(map.m_EliteStageBtn.SimulateClick());
		Frames(3);
		// The elite map keeps the normal map's places; its stage takes the boss's place.
		var stage = Array.Find(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj, o => o != null && o.m_nStageIndex == 4163);
		Assert.True((stage.m_BossStageObj.activeSelf ? stage.m_BossStageBtn : stage.m_NormalStageBtn).SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.Equal(3, UserMain.instance.get_EliteTribeStageEnterCount(4163));
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[11], 0, DefineClass.MAX_ELITENUM), info.m_LimitEnterText.text);

		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		Assert.True(info.m_StageStart.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Until(() => Harness.Record.StgEnterRs.ContainsKey(4163) && Idle()));
		Frames(2);
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[11], DefineClass.MAX_ELITENUM, DefineClass.MAX_ELITENUM), info.m_LimitEnterText.text);
		Assert.Equal(0, Harness.Record.StgEnter[4163]);
		Assert.Equal(1, UserMain.instance.EliteStgResetCnt(4163));
		Assert.Equal(gems - TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt).get_ResetNum(0), UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
	}

	// The package sale, paid in the store, gives its rewards; its one buy is counted.
	[Fact]
	public void PackageSaleGivesItsRewardsAndCountsTheBuy()
	{
		var lobby = Lobby();
		Assert.True(lobby.m_PackageEvent1Btn.SimulateClick());
		var ui = Assert.IsType<UIEventPackage>(UIManager.instance.NowUiBase());
		Frames(2);
		var item = Assert.Single(ui.GetComponentsInChildren<UIEventPackageItem>());
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell), gold = UserMain.instance.playerPoint(MoneyType.Gold);
		PlatformManager.TestStorePays = true;
		try
		{
			Assert.True(item.BtnBuyObj.SimulateClick());
			Assert.True(Until(() => Harness.Record.PkgBuys == 1 && Idle()));
		}
		finally { PlatformManager.TestStorePays = false; }
		Frames(3);
		// 300 gems and 20000 gold, the store row's 40 VIP points.
		Assert.Equal(gems + 300, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(gold + 20000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal((Harness.Record.GoBell, Harness.Record.Gold), ((int)UserMain.instance.playerPoint(MoneyType.GoBell), UserMain.instance.playerPoint(MoneyType.Gold)));
		Assert.Equal(40, UserMain.instance.VIPPoint);
		Assert.Equal(KEventComSta.RewardCom, EventManager.instance.packageEventList[0].comSta);

		// At the next start the sale lists its buy made: none left.
		Harness.Restart();
		var pkg = Assert.Single(EventManager.instance.packageEventList);
		Assert.Equal(1, pkg.nBuyCnt);
		Assert.Equal(0, pkg.PossibleBuyCnt());
		Assert.Equal(KEventComSta.RewardCom, pkg.comSta);
	}
}
