using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Gacha, shops, exchange, cash shop and billing, VIP, packages, growth pass, events,
// calendar and challenge, missions, star achievements; each driven from the lobby.
public class JobsShopsTests
{
	static bool Idle() => !NetManager.instance.bConnecting && tk2dUIManager.Instance.InputEnabled;

	static void Frames(int n) => Harness.RunUntil(() => false, n);

	// The lobby's bars start on the next frames.
	static void Lobby()
	{
		Harness.ToLobby();
		Frames(5);
	}

	/// <summary>
	/// A gate of the lobby's 3D map, tapped where it shows on the screen once the map is up; the
	/// camera turns to it before its screen opens.
	/// </summary>
	internal static void Gate(DungeonMapType type)
	{
		Assert.True(Harness.RunUntil(() => CastleManager.instance.isMapInfo() && !UIManager.instance.GetLoadingUIActive(), 300));
		Input.Tap(Camera.main.WorldToScreenPoint(CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>().DungeonObjPos[(int)type].position));
		Frames(60);
	}

	[Fact]
	public void GachaFreeGemDrawRevealsHeroAndPaidGoldTenDrawCostsGold()
	{
		Lobby();
		Gate(DungeonMapType.DrawItem);
		var gacha = Assert.IsType<UI_Gacha>(UIManager.instance.NowUiBase());
		// OK and redraw are parts of the result view: a fresh screen and a screen after OK show neither.
		Func<bool> resultButtons = () => gacha.m_OKBtn.gameObject.activeInHierarchy || gacha.m_ReGachaBtn.gameObject.activeInHierarchy;
		Assert.False(resultButtons());
		int gems = (int)UserMain.instance.playerPoint(MoneyType.GoBell);

		var pieces = new Dictionary<int, int>();
		foreach (var u in Harness.Record.Units.Values) pieces[u.MonIdx] = u.SoStn;
		gacha.m_DiaGacha_1.SimulateClick();
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GetUnitPopUp, 600));
		Assert.Equal(gems, (int)UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.True(UserMain.instance.GoBellGachaTime > TimeManager.instance.Now);
		int drawn = 0;
		foreach (var u in Harness.Record.Units.Values)
			if (!pieces.ContainsKey(u.MonIdx) || pieces[u.MonIdx] != u.SoStn) { drawn++; Assert.Equal(u.SoStn, UserMain.instance.get_ItemCount(MoneyType.SoStn, u.MonIdx)); }
		Assert.Equal(1, drawn);
		Assert.True(((GetUnitPopUp)PopUpManager.instance.getLastPopUp()).m_Mask.SimulateClick());
		Assert.True(Harness.RunUntil(() => gacha.m_OKBtn.gameObject.activeInHierarchy, 600));
		Assert.True(gacha.m_OKBtn.SimulateClick());
		Assert.False(resultButtons());

		int mtrBefore = 0;
		foreach (int n in Harness.Record.PmtMtr.Values) mtrBefore += n;
		// Gold for the ten draws, from the top bar's gem exchange.
		UIManager.instance.TopUiCont.m_Btn_Gold.SimulateClick();
		var trade = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		trade.m_TradeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => UserMain.instance.GoldGooseCount == 1 && Idle(), 300));
		trade.m_OutBtn.SimulateClick();
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		// Fourteen gold draw tickets on the record, which the draw's answer brings to the client.
		Harness.Record.DwTk = 14;
		gacha.m_GoldGacha_10.SimulateClick();
		Assert.True(Harness.RunUntil(() => !gacha.m_OKBtn.gameObject.activeSelf, 300));
		Assert.True(Harness.RunUntil(() => gacha.m_OKBtn.gameObject.activeInHierarchy, 900));
		Assert.True(gacha.m_ReGachaBtn.gameObject.activeInHierarchy);
		Assert.Equal(gold - 45000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(gold - 45000, Harness.Record.Gold);
		int mtr = 0;
		foreach (var kv in Harness.Record.PmtMtr) { mtr += kv.Value; Assert.Equal(kv.Value, UserMain.instance.get_ItemCount(MoneyType.PmtMtr, kv.Key)); }
		Assert.Equal(mtrBefore + 10, mtr);

		// The redraw of the ten is paid with the fourteen tickets and reveals its cards up to OK.
		Assert.True(gacha.m_ReGachaBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => !gacha.m_OKBtn.gameObject.activeSelf, 300));
		Assert.True(Harness.RunUntil(() => gacha.m_OKBtn.gameObject.activeInHierarchy, 900));
		Assert.Equal((0, gold - 45000), (Harness.Record.DwTk, Harness.Record.Gold));

		Assert.True(gacha.m_OKBtn.SimulateClick());
		// The drop-rate button lists the nine prizes with their rates and counts; Exit closes it.
		Assert.True(gacha.BtnGachaProductBtn.SimulateClick());
		Frames(2);
		var rates = UnityEngine.Object.FindObjectOfType<UI_GachaProductInfo>();
		var rows = rates.ListTr.GetComponentsInChildren<GachaProductInfoItem>();
		Assert.Equal(9, rows.Length);
		Assert.Equal(("60%", "5~8"), (rows[1].TxtPer.text, rows[1].TxtCount.text));
		Assert.Equal(TextData.NewGachaUIText[13], rates.TxtTitleList[0].text);
		Assert.True(rates.BtnExit.SimulateClick());
		Frames(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UI_GachaProductInfo>());

		// The premium draw: its Dealer tab lists the dealer heroes; its draw (the week's, whose time
		// has come) gives one of them, new or as soul stones, and the next comes in a week.
		gacha.m_PremiumBtn.SimulateClick();
		var prm = Assert.IsType<PrmDrawItemUI>(UIManager.instance.NowUiBase());
		Assert.True(prm.m_JobBtns[(int)JobType.Dealer].SelectBtn.SimulateClick());
		Frames(1);
		var dealers = TableDataManager.instance.get_UnitTableDic().Values.Where(u => u.monGroupType == MonGroupType.Normal && u.jobType == JobType.Dealer).Select(u => u.tableID).ToList();
		Assert.Equal(dealers, prm.m_ListTr.GetComponentsInChildren<Unit_IconObj>().Select(i => i.tableID));
		Assert.Equal(new[] { "CommonButton_nOn", "CommonButton_18", "CommonButton_nOn" }, prm.m_JobBtns.Select(b => b.BackImg.CurrentSprite.name));
		var stones = Harness.Record.Units.ToDictionary(u => u.Key, u => u.Value.SoStn);
		Assert.True(prm.m_DrawBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GetUnitPopUp, 600));
		int hero = Assert.Single(Harness.Record.Units.Keys, id => !stones.ContainsKey(id) || stones[id] != Harness.Record.Units[id].SoStn);
		Assert.Contains(hero, dealers);
		Assert.Equal(TableDataManager.instance.get_UnitTable(hero).name, ((GetUnitPopUp)PopUpManager.instance.getLastPopUp()).m_unitName.text);
		Assert.True(UserMain.instance.get_UnitDataDic.ContainsKey(hero));
		Assert.True(Harness.Record.SelTime > System.DateTime.Now.AddDays(6));
		Assert.Equal(Harness.Record.SelTime, UserMain.instance.PrmDrawItemTm);
		Assert.True(((GetUnitPopUp)PopUpManager.instance.getLastPopUp()).m_Mask.SimulateClick());
		// None left: the next draw is refused with the time to wait.
		Assert.True(prm.m_DrawBtn.SimulateClick());
		Frames(5);
		Assert.Equal(prm.m_CountText.text, Assert.IsType<TimePopControl>(PopUpManager.instance.getLastPopUp()).popupData.subtext);
		Assert.Equal(stones.Count + (stones.ContainsKey(hero) ? 0 : 1), Harness.Record.Units.Count);
	}

	[Fact]
	public void ShopListBuysAnItemAndPaidRefreshDrawsANewList()
	{
		Lobby();
		Gate(DungeonMapType.Market);
		var shop = Assert.IsType<UI_LobbyShop>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => shop.m_ListTr.GetComponentsInChildren<ShopListItem>().Length == 6 && Idle(), 300));
		Frames(2);
		Assert.Equal(Vector3.one, shop.m_aTapObj[0].transform.localScale);
		var slot = Harness.Record.ShopSlots[(int)ShopType.NormalShop][0];
		var item = System.Array.Find(shop.m_ListTr.GetComponentsInChildren<ShopListItem>(), i => i.shopIDX == Convert.ToInt32(slot[0]));
		var payType = (MoneyType)Convert.ToInt32(slot[4]);
		int itIdx = Convert.ToInt32(slot[2]);
		long price = long.Parse(item.m_NeedGoods.text), before = UserMain.instance.playerPoint(payType);
		long have = UserMain.instance.get_ItemCount(MoneyType.PmtMtr, itIdx);

		item.m_BuyBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => item.m_SoldOutIcon.activeSelf && Idle(), 300));
		Assert.Equal(before - price, UserMain.instance.playerPoint(payType));
		Assert.Equal(Harness.Record.PmtMtr[itIdx], UserMain.instance.get_ItemCount(MoneyType.PmtMtr, itIdx));
		Assert.True(UserMain.instance.get_ItemCount(MoneyType.PmtMtr, itIdx) > have);
		Assert.Equal(0, Convert.ToInt32(slot[3]));

		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		shop.m_RefreshBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.ShopResets.ContainsKey((int)ShopType.NormalShop) && Idle(), 300));
		Frames(3);
		Assert.Equal(gems - 10, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal("10", shop.m_RefreshPrice.text);
		var fresh = shop.m_ListTr.GetComponentsInChildren<ShopListItem>();
		Assert.Equal(6, fresh.Length);
		Assert.All(fresh, i => Assert.False(i.m_SoldOutIcon.activeSelf));

		// The rank shop tab opens at team level 10: a level-1 team gets a notice and stays on the normal shop.
		int pops = PopUpManager.instance.get_PopNum();
		shop.m_aTabBtn[2].SimulateClick();
		Assert.Equal(pops + 1, PopUpManager.instance.get_PopNum());
		Assert.Equal(Vector3.one, shop.m_aTapObj[0].transform.localScale);

		// At level 10 the SoStn shop sells its sale heroes' soul stones (10 pieces) for SvBell, also of
		// hero 3, not held; the coin short for a second slot; the rank shop refreshes for activity points, once.
		Harness.Record.Level = 10; Harness.Record.SvBell = 399; Harness.Record.PvpActPw = 10; Harness.Record.Units.Remove(3);
		Harness.Restart(true);
		Gate(DungeonMapType.Market);
		shop = Assert.IsType<UI_LobbyShop>(UIManager.instance.NowUiBase());
		shop.m_aTabBtn[1].SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.ShopSlots.ContainsKey((int)ShopType.SoStnShop) && Idle(), 300));
		Frames(2);
		var stones = Harness.Record.ShopSlots[(int)ShopType.SoStnShop].FindAll(s => Convert.ToInt32(s[1]) == (int)MoneyType.SoStn);
		Assert.Equal(new[] { 2, 3 }, stones.ConvertAll(s => Convert.ToInt32(s[2])));
		ShopListItem Item(List<object> s) => Array.Find(shop.m_ListTr.GetComponentsInChildren<ShopListItem>(), i => i.shopIDX == Convert.ToInt32(s[0]));
		Assert.Equal("200", Item(stones[1]).m_NeedGoods.text);
		Item(stones[1]).m_BuyBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Item(stones[1]).m_SoldOutIcon.activeSelf && Idle(), 300));
		Assert.Equal((199L, 199), (UserMain.instance.playerPoint(MoneyType.SvBell), Harness.Record.SvBell));
		Assert.Equal((10, 10), (Harness.Record.Pieces[3], UserMain.instance.get_ItemCount(MoneyType.SoStn, 3)));
		Item(stones[0]).m_BuyBtn.SimulateClick();
		Frames(10);
		Assert.False(Item(stones[0]).m_SoldOutIcon.activeSelf);
		Assert.Equal((199, 0), (Harness.Record.SvBell, Harness.Record.Units[2].SoStn));
		shop.m_aTabBtn[2].SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.ShopSlots.ContainsKey((int)ShopType.RankShop) && Idle(), 300));
		for (int i = 0; i < 2; i++) { shop.m_RefreshBtn.SimulateClick(); Harness.Settle(10); }
		Assert.Equal((0L, 0, 1), (UserMain.instance.playerPoint(MoneyType.ActPw), Harness.Record.PvpActPw, Harness.Record.ShopResets[(int)ShopType.RankShop]));
		// The unit list shows hero 3 ready to summon from its new pieces; Summon (1000 gold) makes it
		// held, and held it stays after a restart.
		UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick();
		Frames(5);
		Unit_CardObj Card() => Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase()).Get_UnitList.Find(c => c.m_Data.unitTableID == 3);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Frames(2);
		var card = Card();
		Assert.True(!card.m_bIsHave && card.m_SummonText.gameObject.activeSelf);
		long gold = Harness.Record.Gold;
		Assert.True(card.m_SummonBtn.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => card.m_bIsHave && Idle(), 300));
		Assert.Equal((gold - 1000, 1, 1, 0), (Harness.Record.Gold, Harness.Record.Units[3].EvIdx, Harness.Record.Units[3].PmtRare, Harness.Record.Units[3].SoStn));
		Assert.True(card.m_UnitCardObj.SimulateClick() && UserMain.instance.get_UnitData(3).upgradeNum == 1);
		Harness.Restart(true);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Frames(2);
		Assert.True(Card().m_bIsHave);
	}

	[Fact]
	public void ExchangeGemsForGoldKeepsALogAndForStaminaUpToTheVipLimit()
	{
		Lobby();
		long held = Harness.Record.Gold;
		UIManager.instance.TopUiCont.m_Btn_Gold.SimulateClick();
		var gold = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		gold.m_TradeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => UserMain.instance.GoldGooseCount == 1 && Idle(), 300));
		Assert.Equal(held + 50000 + 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(290, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(held + 51000, Harness.Record.Gold);
		Assert.Equal("56000", gold.m_Goods.text);
		gold.m_OutBtn.SimulateClick();
		// A new exchange popup reads the saved log back.
		UIManager.instance.TopUiCont.m_Btn_Gold.SimulateClick();
		var again = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		Assert.NotSame(gold, again);
		Assert.Single(again.GetComponentsInChildren<GoldChangeHisListItem>());
		again.m_OutBtn.SimulateClick();

		UIManager.instance.TopUiCont.m_Btn_WtBell.SimulateClick();
		var wt = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		long stamina = UserMain.instance.playerPoint(MoneyType.WtBell);
		wt.m_TradeBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => UserMain.instance.resetWtBellCount == 1 && Idle(), 300));
		Assert.Equal(stamina + 120, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(240, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		// VIP 0 allows one stamina exchange a day: the button gives way to the VIP link.
		Assert.False(wt.m_TradeBtn.gameObject.activeSelf);
		Assert.True(wt.m_VIPLinkBtn.gameObject.activeSelf);
		// The exchange's toast comes with no backdrop; when it is tapped away the backdrop is on under
		// the exchange.
		var toast = Assert.IsType<TimePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.False(PopUpManager.instance.m_backImg.gameObject.activeSelf);
		Assert.True(toast.m_Mask.SimulateClick());
		Assert.Same(wt, PopUpManager.instance.getLastPopUp());
		Assert.True(PopUpManager.instance.m_backImg.gameObject.activeSelf);
	}

	[Fact]
	public void CashShopPurchaseFailsUnpaidAndGrantsGemsAndVipPointsWhenTheStorePays()
	{
		// The record has 10 SvBell, one refresh of the soul-stone tab.
		Harness.StartGame();
		Harness.s_web.NewRecord = p => { Harness.Onboarded(p); p.SvBell = 10; };
		Harness.SignIn();
		Frames(5);
		UIManager.instance.TopUiCont.m_Btn_GoBell.SimulateClick();
		var cash = Assert.IsType<CashShopUI>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.False(cash.m_RefreshBtn.gameObject.activeInHierarchy);
		var items = cash.m_ListTr.GetComponentsInChildren<CashShopListItem>();
		Assert.Equal(3, items.Length);
		var first = System.Array.Find(items, i => i.cashData.productID == "cash_1");
		// The store (market 2) prices its products: each row shows the store's price text.
		Assert.Equal("\u20a91,200", first.m_ItemPrice.text);
		Assert.Equal("\u20a917,900", System.Array.Find(items, i => i.cashData.productID == "cash_3").m_ItemPrice.text);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);

		first.m_Collider.SimulateClick();
		Harness.RunUntil(() => false, 30);
		Assert.Equal(gems, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(gems, Harness.Record.GoBell);
		Assert.Empty(Harness.Record.CashOrders);

		PlatformManager.TestStorePays = true;
		try
		{
			first.m_Collider.SimulateClick();
			Assert.True(Harness.RunUntil(() => Harness.Record.CashOrders.Count == 1 && Idle(), 300));
		}
		finally { PlatformManager.TestStorePays = false; }
		Harness.Settle(4);
		Assert.Equal(gems + 60, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(gems + 60, Harness.Record.GoBell);
		Assert.Equal(10, UserMain.instance.VIPPoint);
		Assert.Equal(10, Harness.Record.VIPP);

		// The soul-stone tab shows the refresh; a tap pays 10 SvBell.
		cash.m_CashShopBtnArr[3].SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.ShopSlots.ContainsKey((int)ShopType.SoStnShop) && Idle(), 300));
		Assert.True(cash.m_RefreshBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.ShopResets.ContainsKey((int)ShopType.SoStnShop) && Idle(), 300));
		Assert.Equal((0L, 0), (UserMain.instance.playerPoint(MoneyType.SvBell), Harness.Record.SvBell));
		// The refresh's countdown and price show on that tab; back on the gem tab they are gone with its button.
		var refresh = new Component[] { cash.m_RefreshTimeText, cash.m_RefreshPriceIcon, cash.m_RefreshPrice };
		Assert.All(refresh, c => Assert.True(c.gameObject.activeInHierarchy));
		cash.m_CashShopBtnArr[0].SimulateClick();
		Assert.True(Harness.RunUntil(Idle, 300));
		Assert.All(refresh, c => Assert.False(c.gameObject.activeInHierarchy));
	}

	[Fact]
	public void MissionListClaimsAClearedDailyMissionAndItsGoShortcutChecksTheTarget()
	{
		Lobby();
		// A won normal stage (65) counts for the daily mission of normal stages (129, code 1) only; the
		// clear's reply carries the count.
		JobsBattleTests.StartFrom(JobsBattleTests.FirstStageInfo());
		var clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => Harness.Record.MsnCnt.ContainsKey(129) && Idle(), 300));
		Assert.Equal(1, Harness.Record.MsnCnt[129]);
		Assert.False(Harness.Record.MsnCnt.ContainsKey(130));
		Assert.Equal(1, MissionManager.instance.getDialyMissionData(MissionType.Daily, 129).Count);
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Frames(3);
		Harness.BackToLobby();
		// The lobby's to-do panel shows it done.
		Assert.Equal("1/1", UnityEngine.Object.FindObjectOfType<UILobbyToDoList>().TxtMissionProcess.text.Replace(" ", ""));
		// The bottom menu's mission button.
		UIManager.instance.BotUiCont.m_aMenu_ListButton[2].SimulateClick();
		var ui = Assert.IsType<MissionMainUI>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.Equal(2, ui.listItems.Count);
		var cleared = ui.listItems.Find(i => i.missionData.idx == 129);
		Assert.True(cleared.completeObj.activeSelf);
		Assert.Equal("1/1", cleared.missionProcessText.text.Replace(" ", ""));
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);

		cleared.btn_command.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.MsnDone.Contains(129) && Idle(), 300));
		Frames(2);
		Assert.Equal(gold + 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		var left = Assert.Single(ui.listItems);
		Assert.Equal(130, left.missionData.idx);
		Assert.False(left.completeObj.activeSelf);

		// "Go" on an open mission of code 2 (elite stages) is refused while world 1 has no star.
		int pops = PopUpManager.instance.get_PopNum();
		left.btn_command.SimulateClick();
		Assert.Equal(pops + 1, PopUpManager.instance.get_PopNum());
		Assert.Equal(PopUpUI.TimePop, PopUpManager.instance.getLastPopUp().popupID);
		Assert.IsType<MissionMainUI>(UIManager.instance.NowUiBase());

		// Daily missions start again the next day (the server's clock a day on): 129 is listed at 0/1.
		Harness.s_web.ClockAhead = TimeSpan.FromDays(1);
		try
		{
			Harness.Restart(true);
			UIManager.instance.BotUiCont.m_aMenu_ListButton[2].SimulateClick();
			ui = Assert.IsType<MissionMainUI>(UIManager.instance.NowUiBase());
			Frames(2);
			Assert.Equal("0/1", ui.listItems.Find(i => i.missionData.idx == 129).missionProcessText.text.Replace(" ", ""));
		}
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
	}

	[Fact]
	public void StarRewardIsClaimedOnceTheWorldHasTheStars()
	{
		Lobby();
		// Stage 65 won with three stars gives world 1 three stars: on the record, and on the client by
		// the clear's reply.
		JobsBattleTests.StartFrom(JobsBattleTests.FirstStageInfo());
		var clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => Harness.Record.AchiStars.ContainsKey(1) && Idle(), 300));
		Assert.Equal(3, Harness.Record.AchiStars[1]);
		Assert.Equal(3, UserMain.instance.get_ClearWorldStarAchieveCount(DungeonType.Normal, 1));
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Frames(3);
		// The world map's star box reads world 1's stars of its 15 (stages 65 to 69, 3 each); its
		// button lists table 20's steps at 5, 10 and 15 stars, none reached yet.
		var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.Equal("3/15", map.m_StarAchieveCountText.text);
		Assert.True(map.m_StarAchieveBtn.SimulateClick());
		var pop = Assert.IsType<ClearStarAchievePopControl>(PopUpManager.instance.getLastPopUp());
		Frames(2);
		var steps = pop.GetComponentsInChildren<ClearStarAchieveObj>();
		Assert.Equal(new[] { 5, 10, 15 }, steps.Select(s => s.achieveTable.achieveCnt).OrderBy(n => n));
		Assert.DoesNotContain(steps, s => s.m_GetBtn.enabled);

		// The chapter's extra rewards, by the marker of stage 65 on the map: its reward (500 gold) is
		// taken once; stage 66's, with no star yet, can't be.
		pop.m_OkBtn.SimulateClick();
		Frames(3);
		var marker = System.Array.Find(UnityEngine.Object.FindObjectsOfType<StageExtraRewardObj>(), o => o.GetComponentInParent<StageObj>().m_nStageIndex == 65);
		Assert.True(marker.m_Btn.SimulateClick());
		var extra = Assert.IsType<StageExtraRewardPopup>(PopUpManager.instance.getLastPopUp());
		Frames(2);
		var rows = extra.GetComponentsInChildren<StageExtraRewardListItem>();
		Assert.Equal(3, rows.Length);
		Assert.False(rows[1].m_GetBtn.SimulateClick());
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		rows[0].m_GetBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.StgBns.Contains(65) && Idle(), 300));
		Frames(2);
		Assert.Equal(new[] { 65 }, Harness.Record.StgBns);
		Assert.Equal(gold + 500, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.False(rows[0].m_GetBtn.enabled);
		Assert.True(rows[0].m_ComImg.activeSelf);
		Assert.False(marker.gameObject.activeSelf);

		// World 1 at 12 stars (test input: stages 66 to 68 cleared too): stage 69 won by play with three
		// stars brings it to 15, its box reads "15/15", and the 15-star step's 1000 gold is claimed.
		foreach (int stg in new[] { 66, 67, 68 }) Harness.Record.StageStars[stg] = 3;
		(Harness.Record.StgIdx, Harness.Record.AchiStars[1]) = (68, 12);
		Harness.Restart(true);
		Assert.True(Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick());
		Frames(3);
		Assert.True(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj[4].m_NormalStageBtn.SimulateClick());
		JobsBattleTests.StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => Harness.Record.AchiStars[1] == 15 && Idle(), 300));
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Frames(3);
		map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.Equal("15/15", map.m_StarAchieveCountText.text);
		Assert.True(map.m_StarAchieveBtn.SimulateClick());
		pop = Assert.IsType<ClearStarAchievePopControl>(PopUpManager.instance.getLastPopUp());
		Frames(2);
		var top = System.Array.Find(pop.GetComponentsInChildren<ClearStarAchieveObj>(), o => o.achieveTable.smallNum == 3);
		gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Assert.True(top.m_GetBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Harness.Record.AchiRwd.ContainsKey(1) && Idle(), 300));
		Frames(2);
		Assert.Equal((1 << 3, gold + 1000, gold + 1000), (Harness.Record.AchiRwd[1], Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold)));
		Assert.True(top.m_ComImg.activeSelf);

		// World 2 at nine stars (test input: world 2's three stages cleared, level 15): its map's star
		// button lists table 20's steps, the 9-star one open to claim.
		foreach (int stg in new[] { 129, 130, 131 }) Harness.Record.StageStars[stg] = 3;
		(Harness.Record.StgIdx, Harness.Record.Level, Harness.Record.AchiStars[2]) = (131, 15, 9);
		Harness.Restart(true);
		Assert.True(Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick());
		Frames(3);
		map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.Equal(2, map.worldNum);
		Assert.True(map.m_StarAchieveBtn.SimulateClick());
		pop = Assert.IsType<ClearStarAchievePopControl>(PopUpManager.instance.getLastPopUp());
		Frames(2);
		steps = pop.GetComponentsInChildren<ClearStarAchieveObj>();
		Assert.Equal(new[] { 3, 6, 9 }, steps.Select(s => s.achieveTable.achieveCnt).OrderBy(n => n));
		Assert.True(System.Array.Find(steps, o => o.achieveTable.smallNum == 3).m_GetBtn.enabled);
	}

	[Fact]
	public void LoginCalendarClaimsTodaysTileOnOpeningAndOnlyOnce()
	{
		Harness.ToLobby(keepOffers: true);
		// The month's calendar: even months use main category 2, odd months 3 (index = 6 << 13 | main << 7 | day).
		int Tile(DateTime month, int day) => (6 << 13) | ((month.Month % 2 == 0 ? 2 : 3) << 7) | day;
		DateTime today = TimeManager.instance.Now.Date;
		long gold = Harness.Record.Gold;
		// The day's first sign-in gave day 1 its count: once the challenge is closed the lobby opens the
		// calendar, which claims the tile.
		Assert.IsType<UI_Challenge7EventRH>(UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is DailyEvent, 300));
		var calendar = (DailyEvent)PopUpManager.instance.getLastPopUp();
		Assert.True(Harness.RunUntil(() => Harness.Record.MsnDone.Contains(Tile(today, 1)) && MissionManager.instance.getLoginDayMissionData()?.idx == Tile(today, 2) && Idle(), 300));
		Frames(3);
		Assert.Equal(gold + 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		var tiles = calendar.GetComponentsInChildren<DailyEventListItem>();
		Assert.Equal(DateTime.DaysInMonth(today.Year, today.Month), tiles.Length);
		Assert.True(System.Array.Find(tiles, t => t.missionData.subCategory == 1).m_CheckMark.activeSelf);
		Assert.False(System.Array.Find(tiles, t => t.missionData.subCategory == 2).m_CheckMark.activeSelf);

		// Closing the reward popup tries the next claim: tomorrow's tile is not claimable today.
		UnityEngine.Object.FindObjectOfType<LoginMissionGetItemInfo>().CloseBtnObj.SimulateClick();
		Frames(10);
		Assert.Single(Harness.Record.MsnDone, i => i >> 13 == 6);
		Assert.Equal(gold + 1000, Harness.Record.Gold);

		// The next day's first sign-in (the server's clock a day on) gives the next row its count, and the
		// lobby's calendar claims it: day 2, or in a new month day 1 of its set.
		Harness.s_web.ClockAhead = TimeSpan.FromDays(1);
		try
		{
			Harness.Restart(keepOffers: true);
			DateTime next = today.AddDays(1);
			int tile = next.Month == today.Month ? Tile(today, 2) : Tile(next, 1);
			Assert.IsType<UI_Challenge7EventRH>(UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
			Assert.True(Harness.RunUntil(() => Harness.Record.MsnDone.Contains(tile) && Idle(), 300));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyEvent>());
		}
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
	}

	[Fact]
	public void VipBundleSellsAtTheVipLevelOfItsRowOnly()
	{
		Lobby();
		UIManager.instance.TopUiCont.m_Btn_GoBell.SimulateClick();
		var cash = Assert.IsType<CashShopUI>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => EventManager.instance.VIPShopList.Count == 3 && EventManager.instance.VIPSpecialShopList.Count == 3 && Idle(), 300));
		cash.m_CashShopBtnArr[1].SimulateClick();
		Assert.True(cash.m_ShopInfoObjArr[1].activeSelf);
		Assert.False(cash.m_ShopInfoObjArr[0].activeSelf);
		Frames(2);
		var rows = System.Array.FindAll(cash.m_ListTr.GetComponentsInChildren<VIPShopListItem>(), r => r.gameObject.activeSelf);
		Assert.Equal(3, rows.Length);
		var vip0 = System.Array.Find(rows, r => r.idx == 0);
		var vip1 = System.Array.Find(rows, r => r.idx == 1);
		Assert.False(vip0.m_CheckImg.activeSelf);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell), mtr = UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 1);

		vip1.m_BuyBtn.SimulateClick();
		Assert.Equal(PopUpUI.TimePop, PopUpManager.instance.getLastPopUp().popupID);
		vip0.m_BuyBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => Harness.Record.VipBought.Count == 1 && Idle(), 300));
		Frames(2);
		Assert.Equal(gems - 50, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(mtr + 2, UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 1));
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_ItemCount(MoneyType.PmtMtr, 1));
		Assert.True(vip0.m_CheckImg.activeSelf);
	}

	[Fact]
	public void ShopRefreshPriceStepsThroughTenTiersByResetCount()
	{
		var row = new List<object> { 1, 0, 1, 0, 6, 2, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 0, 0, 0, 0, 0 };
		var shop = new ShopTableData(row);
		Assert.Equal(MoneyType.GoBell, shop.resetType);
		int[] counts = { -1, 0, 1, 2, 4, 5, 8, 9, 13, 14, 19, 20, 29, 30, 49, 50, 99, 100, 199, 200, 5000 };
		int[] prices = { 10, 10, 10, 20, 20, 30, 30, 40, 40, 50, 50, 60, 60, 70, 70, 80, 80, 90, 90, 100, 100 };
		for (int i = 0; i < counts.Length; i++) Assert.Equal(prices[i], shop.get_ResetNum(counts[i]));
	}

	[Fact]
	public void PackedIndexesSplitIntoTheirFields()
	{
		// Mission index: type from bit 13, main category bits 7-12, sub category bits 0-6.
		var m = new MissionTableData(new List<object> { (1 << 13) + (1 << 7) + 5, 2, 0, 10, 3, 0, 5000, 1, 0 });
		Assert.Equal(MissionType.Week, m.type);
		Assert.Equal(1, m.mainCategory);
		Assert.Equal(5, m.subCategory);
		var login = new MissionTableData(new List<object> { (6 << 13) + (3 << 7) + 28, 0, 0, 1, 3, 0, 1000, 1, 0 });
		Assert.Equal(MissionType.LogInMission, login.type);
		Assert.True(login.isLoginMissionType(LoginMissionType.OddDailyLogin));
		Assert.Equal(28, login.subCategory);
		// Star achievement: type * 1000 + world.
		var achi = new AchieveData(2007, 0, 5);
		Assert.Equal(AchieveType.CaptureWorldClear, achi.achieveType);
		Assert.Equal(7, achi.worldNum);
		// Cash store key: money type above bit 10, item id below.
		Assert.Equal(3 * 1024 + 5, new CashStoreData(new List<object> { 3, 5, 100, 0, 10, 1, "p", 0 }).cashStoreIndex);
	}

	[Fact]
	public void AttendanceEventTabGivesTodaysRewardOnce()
	{
		Lobby();
		Assert.True(EventManager.instance.check_EventCount());
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_SpecialEventBtn.SimulateClick();
		var ui = Assert.IsType<UI_Event>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.Equal("Attendance", ui.m_evtTitleText.text);
		var item = Assert.Single(ui.GetComponentsInChildren<LoginEventListItem>());
		Assert.Equal(KEventComSta.Complete, item.m_LoginEventData.getEventState());
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);

		item.m_CmdBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.LoginEventDay == DateTime.Today && Idle(), 300));
		Frames(2);
		Assert.Equal(gold + 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(KEventComSta.RewardCom, item.m_LoginEventData.getEventState());
		item.m_CmdBtn.SimulateClick();
		Frames(10);
		Assert.Equal(gold + 1000, Harness.Record.Gold);

		// The attendance draw on the lobby: once a day, then its button goes.
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Assert.True(lobby.BtnXMasGacha.gameObject.activeSelf);
		int mtr = 0;
		foreach (int n in Harness.Record.PmtMtr.Values) mtr += n;
		lobby.BtnXMasGacha.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.AtdDrawDay == DateTime.Today && Idle(), 300));
		Frames(2);
		int after = 0;
		foreach (var kv in Harness.Record.PmtMtr) { after += kv.Value; Assert.Equal(kv.Value, UserMain.instance.get_ItemCount(MoneyType.PmtMtr, kv.Key)); }
		Assert.True(after > mtr);
		Assert.False(lobby.BtnXMasGacha.gameObject.activeSelf);
		Assert.False(EventManager.instance.IsPossibleXMasGacha());
	}

	[Fact]
	public void GrowthPassIsBoughtOnceThenItsRowsOpenByLevel()
	{
		Lobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_GrowBtn.SimulateClick();
		var grow = Assert.IsType<GrowEventUI>(UIManager.instance.NowUiBase());
		Frames(2);
		var rows = grow.GetComponentsInChildren<GrowEventListItem>();
		Assert.Equal(2, rows.Length);
		Assert.False(grow.m_CheckIcon.activeSelf);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);

		grow.m_BuyBtn.SimulateClick();
		Frames(10);
		Assert.False(Harness.Record.GrowOwned);
		Assert.Equal(gems, UserMain.instance.playerPoint(MoneyType.GoBell));

		PlatformManager.TestStorePays = true;
		try
		{
			grow.m_BuyBtn.SimulateClick();
			Assert.True(Harness.RunUntil(() => Harness.Record.GrowOwned && Idle(), 300));
		}
		finally { PlatformManager.TestStorePays = false; }
		Frames(2);
		Assert.Equal(gems + 500, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.True(grow.m_CheckIcon.activeSelf);
		Assert.False(grow.m_BuyBtn.enabled);

		// Rows: level 1 gives 100 gems, level 5 gives 200.
		var lv1 = System.Array.Find(rows, r => r.m_GetDiaNum.text == "100");
		var lv5 = System.Array.Find(rows, r => r.m_GetDiaNum.text == "200");
		lv1.m_CmdBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.GrowRwdIdx != 0 && Idle(), 300));
		Frames(2);
		Assert.Equal(gems + 600, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		// The level-5 row stays locked for a level-1 team.
		lv5.m_CmdBtn.SimulateClick();
		Frames(10);
		Assert.Equal(gems + 600, Harness.Record.GoBell);
		Assert.Equal(PopUpUI.TimePop, PopUpManager.instance.getLastPopUp().popupID);

		// Closed and opened again in the same visit, then at level 5 after a restart: the level-1 row
		// stays claimed and the level-5 one claims through the server.
		grow.m_BackBtn.SimulateClick();
		Frames(2);
		foreach (bool restart in new[] { false, true })
		{
			if (restart) { Harness.Record.Level = 5; Harness.Restart(true); }
			Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_GrowBtn.SimulateClick();
			grow = Assert.IsType<GrowEventUI>(UIManager.instance.NowUiBase());
			Frames(2);
			rows = grow.GetComponentsInChildren<GrowEventListItem>();
			Assert.True(System.Array.Find(rows, r => r.m_GetDiaNum.text == "100").m_CheckImg.activeSelf);
		}
		System.Array.Find(rows, r => r.m_GetDiaNum.text == "200").m_CmdBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.GoBell == gems + 800 && Idle(), 300));
		Assert.NotEqual(TextData.PopUpText[36], PopUpManager.instance.getLastPopUp()?.popupData?.subtext);
		Frames(2);
		Assert.Equal(gems + 800, UserMain.instance.playerPoint(MoneyType.GoBell));
	}

	[Fact]
	public void LevelBundleOffersOncePerRunHidesForTheDayAndSellsTheTableItems()
	{
		Lobby();
		// The lobby's offers come from level 5 on, once the starting heroes are picked and the first
		// story stage is cleared: the growth pass first, then the bundle whose level range holds the team.
		Harness.Record.Level = 5;
		Harness.Record.StageStars[65] = 3;
		Harness.Restart();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is GrowEventUI, 300));
		((GrowEventUI)UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		var pkg = Assert.IsType<LevelPackageUI>(UIManager.instance.NowUiBase());
		Assert.Equal(UI_InfoType.LevelPackage081, pkg.uiInfoType);
		Frames(2);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell), gold = UserMain.instance.playerPoint(MoneyType.Gold);

		pkg.m_BuyBtn.SimulateClick();
		Frames(10);
		Assert.Equal(0, Harness.Record.LvPkgBits);
		Assert.Equal(gems, UserMain.instance.playerPoint(MoneyType.GoBell));

		PlatformManager.TestStorePays = true;
		try
		{
			pkg.m_BuyBtn.SimulateClick();
			Assert.True(Harness.RunUntil(() => Harness.Record.LvPkgBits != 0 && Idle(), 300));
		}
		finally { PlatformManager.TestStorePays = false; }
		Frames(2);
		Assert.Equal(gems + 100, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(gold + 10000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.True(LevelPackageManager.instance.isBuyLvPackage(1));

		// "Not today" keeps the bundle away for the day and closes the offer; the lobby offers it no
		// more this run.
		pkg.m_NotTodayBtn.SimulateClick();
		Assert.True(UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(1)));
		Frames(2);
		Assert.IsNotType<LevelPackageUI>(UIManager.instance.NowUiBase());

		// At level 25 the lobby offers the second bundle (levels 20-40).
		Harness.Record.Level = 25;
		Harness.Restart();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is GrowEventUI, 300));
		((GrowEventUI)UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		Assert.Equal(UI_InfoType.LevelPackage082, Assert.IsType<LevelPackageUI>(UIManager.instance.NowUiBase()).uiInfoType);
	}

	[Fact]
	public void ChallengeStepsAreClaimedInOrderFromTheirDay()
	{
		Harness.ToLobby(keepOffers: true);
		Frames(5);
		// Seven steps, one a day from the join day (index = 9 << 13 | day << 7 | 1); the join day's
		// sign-in gave day 1 its count.
		int Step(int day) => (9 << 13) | (day << 7) | 1;
		Assert.Equal(7, MissionManager.instance.get_MissionList(MissionType.Challenge7).Count);
		// In the lobby the challenge button shows, and past the onboarding the challenge opens by itself
		// as the lobby is entered.
		Assert.True(UnityEngine.Object.FindObjectOfType<LobbyUI3>().m_Challenge7Btn.gameObject.activeSelf);
		var ui = Assert.IsType<UI_Challenge7EventRH>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.Equal(MissionSta.Clear, ui.m_ChallengeList[0].missionData.sta);
		Assert.Equal(MissionSta.Open, ui.m_ChallengeList[1].missionData.sta);
		Assert.True(ui.m_RewardBtn.gameObject.activeSelf);
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);

		ui.m_RewardBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.MsnDone.Contains(Step(1)) && Idle(), 300));
		Frames(2);
		Assert.Equal(gems + 10, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(MissionSta.Complete, ui.m_ChallengeList[0].missionData.sta);
		Assert.True(ui.m_ChallengeList[0].m_CheckIcon.activeSelf);
		// Nothing else to claim today: the screen closes.
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.False(Harness.Record.MsnCnt.ContainsKey(Step(2)));

		// The next day's first sign-in (the server's clock a day on) gives day 2 its count: the challenge
		// opens again and its step is claimed; day 3's waits.
		Harness.s_web.ClockAhead = TimeSpan.FromDays(1);
		try
		{
			string log = Harness.Logged(() =>
			{
				Harness.Restart(keepOffers: true);
				ui = Assert.IsType<UI_Challenge7EventRH>(UIManager.instance.NowUiBase());
				Frames(2);
				// The claimed step stays listed as complete.
				Assert.Equal(new[] { MissionSta.Complete, MissionSta.Clear, MissionSta.Open }, ui.m_ChallengeList.GetRange(0, 3).ConvertAll(r => r.missionData.sta));
				ui.m_RewardBtn.SimulateClick();
				Assert.True(Harness.RunUntil(() => Harness.Record.MsnDone.Contains(Step(2)) && Idle(), 300));
				Frames(2);
			});
			Assert.DoesNotContain("[Exception]", log);
			Assert.Equal(gems + 10 + 20, Harness.Record.GoBell);
			Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
			Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
			Assert.DoesNotContain(Step(3), Harness.Record.MsnDone);
		}
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
	}

	[Fact]
	public void MissionEventTabPaysItsGemsOnceTheTeamLevelIsReached()
	{
		Lobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_SpecialEventBtn.SimulateClick();
		var ui = Assert.IsType<UI_Event>(UIManager.instance.NowUiBase());
		Frames(2);
		var tab = System.Array.Find(ui.GetComponentsInChildren<EventBtnListItem>(), b => b.eventType == KEventType.MissionEvent);
		tab.m_Button.SimulateClick();
		Frames(2);
		Assert.Equal("Level up", ui.m_evtTitleText.text);
		var item = Assert.Single(ui.GetComponentsInChildren<MissionEventListItem>());
		Assert.Contains("Reach team level 2", item.m_EventText.text);
		// A level-1 team has not reached the goal: the tap asks for nothing.
		Assert.Equal(KEventComSta.Run, item.m_MissionEventData.getEventState());
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		item.m_CmdBtn.SimulateClick();
		Frames(10);
		Assert.False(Harness.Record.MsnEvDone);

		// At level 2 the event list of the next start reports the goal reached.
		Harness.Record.Level = 2;
		Harness.Restart();
		Assert.Equal(KEventComSta.Complete, Assert.Single(EventManager.instance.missionEventList).getEventState());
		lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		lobby.m_SpecialEventBtn.SimulateClick();
		ui = Assert.IsType<UI_Event>(UIManager.instance.NowUiBase());
		Frames(2);
		System.Array.Find(ui.GetComponentsInChildren<EventBtnListItem>(), b => b.eventType == KEventType.MissionEvent).m_Button.SimulateClick();
		Frames(2);
		item = Assert.Single(ui.GetComponentsInChildren<MissionEventListItem>());
		item.m_CmdBtn.SimulateClick();
		Assert.True(Harness.RunUntil(() => Harness.Record.MsnEvDone && Idle(), 300));
		Frames(2);
		Assert.Equal(gems + 50, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(Harness.Record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(KEventComSta.RewardCom, item.m_MissionEventData.getEventState());
	}

	[Fact]
	public void PackageEventOfferShowsItsCountdownAndHidesForTheDay()
	{
		Lobby();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		var pkg = Assert.Single(EventManager.instance.packageEventList);
		Assert.True(lobby.m_PackageEvent1Btn.gameObject.activeSelf);
		lobby.m_PackageEvent1Btn.SimulateClick();
		var ui = Assert.IsType<UIEventPackage>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.True(ui.TxtEndTime.gameObject.activeSelf);
		var item = Assert.Single(ui.GetComponentsInChildren<UIEventPackageItem>());
		Assert.Equal(string.Format(TextData.ShopUIText[11], 1), item.TxtBuyCnt.text);
		// Two rewards and the store row's VIP points.
		Assert.Equal(3, item.ItemGrid.GetComponentsInChildren<Item_IconObj>().Length);
		// "Not today" saves the package's key for the day and closes the offer.
		ui.TodayNotShowBtn.SimulateClick();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.False(EventManager.instance.isTodayOpenPackageEvt(pkg.saveKey()));

		// The overlap package (table 35's row 1: 100 gems and five of item 1) is bought from its lobby button.
		Assert.True(lobby.m_OverlapPackage.gameObject.activeSelf);
		lobby.m_OverlapPackage.SimulateClick();
		var ovl = Assert.IsType<OverlapPackageUI>(UIManager.instance.NowUiBase());
		long gems = Harness.Record.GoBell;
		int items = UserMain.instance.get_EtcItemCount(1);
		PlatformManager.TestStorePays = true;
		try
		{
			ovl.m_BuyBtn.SimulateClick();
			Assert.True(Harness.RunUntil(() => Harness.Record.CashOrders.Count == 1 && Idle(), 300));
		}
		finally { PlatformManager.TestStorePays = false; }
		Frames(3);
		Assert.Equal((gems + 100, items + 5), (Harness.Record.GoBell, Harness.Record.EtcIt[1]));
		Assert.Equal((gems + 100, items + 5), (UserMain.instance.playerPoint(MoneyType.GoBell), UserMain.instance.get_EtcItemCount(1)));
		Assert.Equal(30, Harness.Record.VIPP);
	}
}
