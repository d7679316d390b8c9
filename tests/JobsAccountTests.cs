using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobsAccountTests
{
	// The table lists the client asked the server for, from the stand-in server's request log.
	static List<string> TableRequests(Action run)
	{
		var lists = new List<string>();
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(Harness.Logged(run), "GetReferenceDB/ \\{\"TableLst\":\"([0-9,]+)\""))
			lists.Add(m.Groups[1].Value);
		return lists;
	}

	[Fact]
	public void SecondStartUsesCachedTablesAndRefetchesOnlyChangedStamp()
	{
		string tables = Directory.CreateTempSubdirectory("tables").FullName;
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "tables")))
			File.Copy(f, Path.Combine(tables, Path.GetFileName(f)));
		var web = Harness.NewServer(tables);
		string data = Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);

		// A start against its own server with its own copy of the tables, and again on the same saved data.
		List<string> batches = TableRequests(() => Harness.Restart(web: web));
		// Batches of 5, table 39 first; the short last batch goes out when the loop reaches 63.
		Assert.Equal(13, batches.Count);
		Assert.Equal("39,1,2,3,4", batches[0]);
		Assert.Equal("5,6,7,8,9", batches[1]);
		Assert.Equal("35,36,37,38,40", batches[7]);
		Assert.Equal("61,62,63", batches[12]);
		string cache = Path.Combine(data, "RefData");
		Assert.Equal("Unit 1", TableDataManager.instance.get_UnitTable(1).name);
		DateTime unitSaved = File.GetLastWriteTimeUtc(Path.Combine(cache, "1.json"));
		DateTime stageSaved = File.GetLastWriteTimeUtc(Path.Combine(cache, "3.json"));

		// Table 1 gets a new stamp; table 3 changes on the server under its old stamp.
		string unit = File.ReadAllText(Path.Combine(tables, "1.json"));
		File.WriteAllText(Path.Combine(tables, "1.json"), System.Text.RegularExpressions.Regex.Replace(unit, "\"RefTm\":\"[^\"]*\"", "\"RefTm\":\"next\"").Replace("\"Unit 1\"", "\"Hero One\""));
		string stage = File.ReadAllText(Path.Combine(tables, "3.json"));
		File.WriteAllText(Path.Combine(tables, "3.json"), stage + " ");
		System.Threading.Thread.Sleep(20);

		batches = TableRequests(() => Harness.Restart(web: web));
		// Only the changed table, 39 (always) and the last id (always) come from the server.
		Assert.Equal(new List<string> { "39,1,63" }, batches);
		Assert.Equal("Hero One", TableDataManager.instance.get_UnitTable(1).name);
		Assert.True(File.GetLastWriteTimeUtc(Path.Combine(cache, "1.json")) > unitSaved);
		Assert.Equal(stageSaved, File.GetLastWriteTimeUtc(Path.Combine(cache, "3.json")));
		Assert.Contains("Hero One", File.ReadAllText(Path.Combine(cache, "1.json")));
	}

	static void Frames(int n = 3) { Harness.RunUntil(() => false, n); }

	[Fact]
	public void ServerListFromItsFileOffersTwoServersAndAClosedOneIsRetried()
	{
		// The server's own copy of the tables with two servers in its list.
		string tables = Directory.CreateTempSubdirectory("tables").FullName;
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "tables")))
			File.Copy(f, Path.Combine(tables, Path.GetFileName(f)));
		string servers = Path.Combine(tables, "servers.json");
		File.WriteAllText(servers, "[{\"Index\":1,\"Name\":\"North\",\"JoinOnOff\":1,\"Status\":1,\"SortNum\":1},{\"Index\":2,\"Name\":\"South\",\"JoinOnOff\":1,\"Status\":0,\"SortNum\":2}]");
		var web = Harness.NewServer(tables);
		Harness.StartGame();
		Harness.Launch(web);
		Assert.True(Replied(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin));
		Frames(5);
		var title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		// The device's back key answers the guest question No; asked again, Yes.
		Assert.True(title.m_GuestLogin.SimulateClick());
		Input.PressKey(KeyCode.Escape);
		Frames(2);
		Assert.Null(PopUpManager.instance.getLastPopUp());
		Assert.Equal(TITLESTATE.PlatformLogin, TitleManager.instance.state);
		Assert.True(title.m_GuestLogin.SimulateClick());
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Replied(() => TitleManager.instance.state == TITLESTATE.GameLoginWait));
		// The server button: two servers take the two-slot picker; the second one is picked.
		Assert.True(title.m_ServerButton.SimulateClick());
		var pick = Assert.IsType<UI_SelectServer2>(UIManager.instance.NowUiBase());
		Assert.Equal(new[] { 1, 2 }, pick.m_ServerList.Select(x => x.serverData.Index));
		Frames(5);
		Assert.True(pick.m_ServerList[1].m_btn.SimulateClick());
		Assert.True(pick.m_OkBtn.SimulateClick());
		Assert.Equal("South", URLData.ServerData.Name);
		Harness.SignIn();
		Assert.Equal(2, URLData.LastPlayServer);

		// Closed (status 2) with a message: Start shows it; the list is asked again every 30 seconds,
		// and once the server is open Start goes in.
		File.WriteAllText(servers, "[{\"Index\":2,\"Name\":\"South\",\"JoinOnOff\":1,\"Status\":2,\"Msg\":\"Back@$at@$noon\",\"Len\":600}]");
		Harness.Launch(web);
		Assert.True(Replied(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.GameLoginWait));
		Frames(5);
		title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		Assert.True(title.m_GameStartButton.SimulateClick());
		Assert.Equal("Back at noon", PopUpManager.instance.getLastPopUp().popupData.subtext);
		File.WriteAllText(servers, "[{\"Index\":2,\"Name\":\"South\",\"JoinOnOff\":1,\"Status\":0}]");
		Assert.False(Harness.RunUntil(() => URLData.ServerData.Status != 2, 600));
		Assert.True(Harness.RunUntil(() => URLData.ServerData.Status == 0, 2000));
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Harness.SignIn();
	}

	static bool Replied(Func<bool> done) { return Harness.RunUntil(done, 600); }

	// The option window, from the lobby's top bar.
	static OptionSetting_Window Options()
	{
		Harness.Settle(3);
		Assert.True(UIManager.instance.TopUiCont.m_pRightUI.m_OptionBtn.SimulateClick());
		return Assert.IsType<OptionSetting_Window>(UIManager.instance.NowUiBase());
	}

	[Fact]
	public void RemovingTheAccountNeedsTheExactPhraseThenQuits()
	{
		// The option window offers it in the EU, to a player who agreed to the terms at the first start.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			SetCulture("en-IE");
			Harness.StartGame();
			Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GDPR_AgreePop, 600));
			Frames();
			((GDPR_AgreePop)PopUpManager.instance.getLastPopUp()).m_AgreeBtn.SimulateClick();
			Harness.SignIn();
			RemoveAccount();
		}
		finally { SetCulture(culture.Name); }
	}

	static void RemoveAccount()
	{
		long uid = UserMain.instance.UserID;
		Assert.True(Options().m_GDPRBtn.SimulateClick());
		Frames();
		Assert.IsType<GDPR_OptionPop>(PopUpManager.instance.getLastPopUp()).m_DisagreeBtn.SimulateClick();
		Frames();
		Assert.IsType<GDPR_AppQuitServer>(PopUpManager.instance.getLastPopUp()).m_YesBtn.SimulateClick();
		Frames();
		var remove = Assert.IsType<GDPR_RemoveAccountPop>(PopUpManager.instance.getLastPopUp());
		Assert.False(remove.m_AccountRemoveBtn.gameObject.activeSelf);

		foreach (string typed in new[] { "remove my account", "Remove my account " })
		{
			JobsSocialTests.Type(remove.m_InputText, typed);
			Assert.False(remove.m_AccountRemoveBtn.gameObject.activeSelf);
		}
		JobsSocialTests.Type(remove.m_InputText, "Remove my account");
		Assert.True(remove.m_AccountRemoveBtn.gameObject.activeSelf);
		Assert.NotNull(Harness.Record);

		remove.m_AccountRemoveBtn.SimulateClick();
		Assert.Equal(0, PlayerPrefs.GetInt(TextData.GDPR_AgreeKey));
		Assert.True(Replied(() => EngineHost.QuitRequested));
		Assert.Null(Harness.s_web.FindPlayer(uid));
	}

	[Fact]
	public void CouponIsRedeemedOnceForItsGems()
	{
		Harness.ToLobby();
		int gems = Harness.Record.GoBell;
		OptionSetting_Window op = Options();
		Assert.True(op.m_couponBtn.SimulateClick());
		var pop = Assert.IsType<CouponPopControl>(PopUpManager.instance.getLastPopUp());
		pop.m_BtnOK.SimulateClick();
		Frames(30);
		Assert.Same(pop, PopUpManager.instance.getLastPopUp());

		JobsSocialTests.Type(pop.m_InputBtn, "welcome2026");
		pop.m_BtnOK.SimulateClick();
		Assert.True(Replied(() => pop == null));
		Assert.Equal(TextData.PopUpText[43], PopUpManager.instance.getLastPopUp().popupData.subtext);
		// The gems wait in the mailbox: claimed there, they reach the top bar and the record.
		PopUpManager.instance.releaseAllPopUp();
		Assert.True(op.m_OutBtn.SimulateClick());
		Assert.True(UIManager.instance.TopUiCont.m_pRightUI.m_PostBtn.SimulateClick());
		var post = Assert.IsType<UI_Post>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => UserMain.instance.get_PostDataList().Count == 1, 300));
		Assert.True(post.m_AllPostGetItemBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.GoBell) == gems + 300, 300));
		Assert.Equal(gems + 300, Harness.Record.GoBell);

		PopUpManager.instance.releaseAllPopUp();
		Assert.True(post.m_BtnClose.SimulateClick());
		op = Options();
		Assert.True(op.m_couponBtn.SimulateClick());
		pop = Assert.IsType<CouponPopControl>(PopUpManager.instance.getLastPopUp());
		JobsSocialTests.Type(pop.m_InputBtn, "WELCOME2026");
		pop.m_BtnOK.SimulateClick();
		Assert.True(Replied(() => PopUpManager.instance.getLastPopUp() != pop));
		Assert.Equal(NetManager.instance.ErrText.getResultCodeMsg(1), PopUpManager.instance.getLastPopUp().popupData.subtext);
		Assert.Equal(gems + 300, Harness.Record.GoBell);
	}

	[Fact]
	public void NicknameChangeIsFreeOnceThenCostsGemsAndWaitsAWeek()
	{
		Harness.ToLobby();
		Frames();
		UIManager.instance.TopUiCont.m_UserInfoBtn.SimulateClick();
		var info = Assert.IsType<User_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.Equal(UserMain.instance.playerNickName, info.m_NickText.text);
		int gems = Harness.Record.GoBell;

		info.m_NickBtn.SimulateClick();
		var nick = Assert.IsType<ChangeNickName_Window>(UIManager.instance.NowUiBase());
		// An empty name is refused on the screen: nothing is sent.
		nick.m_OKBtn.SimulateClick();
		Frames(30);
		Assert.Same(nick, UIManager.instance.NowUiBase());
		Assert.NotEmpty(Harness.Record.NickName);
		JobsSocialTests.Type(nick.m_InputBtn, "Ayla");
		nick.m_OKBtn.SimulateClick();
		Assert.True(Replied(() => UIManager.instance.NowUiBase() == info));
		Assert.Equal("Ayla", UserMain.instance.playerNickName);
		Assert.Equal("Ayla", info.m_NickText.text);
		Assert.Equal("Ayla", Harness.Record.NickName);
		Assert.Equal(gems, Harness.Record.GoBell);

		// A week later the next change costs 100 gems; one within the week is refused (114).
		Harness.Record.NickChangeTime = DateTime.Now.AddDays(-8);
		info.m_NickBtn.SimulateClick();
		nick = Assert.IsType<ChangeNickName_Window>(UIManager.instance.NowUiBase());
		JobsSocialTests.Type(nick.m_InputBtn, "Brann");
		nick.m_OKBtn.SimulateClick();
		Assert.True(Replied(() => UIManager.instance.NowUiBase() == info));
		Assert.Equal("Brann", Harness.Record.NickName);
		Assert.Equal(gems - 100, Harness.Record.GoBell);
		Assert.Equal(gems - 100, UserMain.instance.playerPoint(MoneyType.GoBell));

		info.m_NickBtn.SimulateClick();
		nick = Assert.IsType<ChangeNickName_Window>(UIManager.instance.NowUiBase());
		JobsSocialTests.Type(nick.m_InputBtn, "Cyrus");
		nick.m_OKBtn.SimulateClick();
		Frames(60);
		Assert.Equal("Brann", Harness.Record.NickName);
		Assert.Equal("Brann", UserMain.instance.playerNickName);
	}

	[Fact]
	public void TickerShowsServerNoticesAndRareDrawsAsTheLobbyIsEntered()
	{
		// A server of its own, so only this test's draws are logged. The server's ticker notice and
		// another player's draws are there before the sign-in: a hero new to him with gems (the log's
		// rare draw), then materials with gold.
		var web = Harness.NewServer();
		Harness.StartGame();
		Harness.Launch(web);
		web.TickerNotices.Add("Maintenance at 4:00");
		var rival = ServerAnswersTests.Other(web, "Rival");
		rival.Units.Clear();
		ServerAnswersTests.PostAs(web, rival, "DrawItem", "\"DrawCnt\":1,\"ItTp\":2,\"FreeFlg\":0");
		ServerAnswersTests.PostAs(web, rival, "DrawItem", "\"DrawCnt\":1,\"ItTp\":3,\"FreeFlg\":0");
		int hero = Assert.Single(rival.Units.Keys);
		Harness.SignIn();
		NoticeUIControl ticker = UIManager.instance.NoticeUiCont;
		Assert.True(Replied(() => ticker.m_NoticeText.text == "Maintenance at 4:00"));
		Assert.True(ticker.m_NoticeObj.activeSelf);
		// 8 seconds an entry: then the hero drawn, then hidden.
		Assert.True(Harness.RunUntil(() => ticker.m_NoticeText.text != "Maintenance at 4:00", 2000));
		Assert.Contains("Rival", ticker.m_NoticeText.text);
		Assert.Contains(TableDataManager.instance.get_UnitTable(hero).name, ticker.m_NoticeText.text);
		Assert.True(Harness.RunUntil(() => !ticker.m_NoticeObj.activeSelf, 2000));
		Assert.Contains("Rival", ticker.m_NoticeText.text);

		// The player's own rare draw (each hero held at three stars) asks for the draw logs alone:
		// the rival's next hero comes on the ticker, and the server's notice does not come again.
		var me = web.FindPlayer(UserMain.instance.UserID);
		foreach (int id in TableDataManager.instance.Dic_UnitTable.Keys.Where(id => id < 128))
			me.Units[id] = new GameServer.OwnedUnit { MonIdx = id, EvIdx = 3 };
		rival.Units.Clear();
		ServerAnswersTests.PostAs(web, rival, "DrawItem", "\"DrawCnt\":1,\"ItTp\":2,\"FreeFlg\":1");
		JobsShopsTests.Gate(DungeonMapType.DrawItem);
		Assert.IsType<UI_Gacha>(UIManager.instance.NowUiBase()).m_DiaGacha_1.SimulateClick();
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GetUnitPopUp, 600));
		Assert.True(Replied(() => ticker.m_NoticeObj.activeSelf));
		Assert.Contains("Rival", ticker.m_NoticeText.text);
	}

	[Fact]
	public void NewsOpensOneWebViewAtATime()
	{
		Harness.ToLobby();
		Frames();
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		string news = string.Format("{0}/Info/GetNews?UserID={1}&LggCd={2}", URLData.WebServerURL, UserMain.instance.UserID, Main.instance.language);
		lobby.m_NewsBtn.SimulateClick();
		Assert.Equal(news, NativeBinding.webViewURL);
		// While it is open a second tap opens nothing; once the user closes it, the button works again.
		NativeBinding.webViewURL = null;
		lobby.m_NewsBtn.SimulateClick();
		Assert.Null(NativeBinding.webViewURL);
		NativeListener.instance.webViewClose(string.Empty);
		lobby.m_NewsBtn.SimulateClick();
		Assert.Equal(news, NativeBinding.webViewURL);
	}

	// The login's notice pages open over the lobby in turn, each as its web view closes; the
	// ones ticked "not today" stay shut on a second start that day.
	[Fact]
	public void NoticePagesOpenInTurnAndSkippedOnesStaySkippedToday()
	{
		if (Harness.s_web == null) Harness.StartGame();
		Harness.s_web.NoticePages.AddRange(new[] { new[] { 7, 1 }, new[] { 8, 1 }, new[] { 9, 1 } });
		try
		{
			Harness.ToLobby();
			string page = URLData.WebServerURL + "/Info/GetNotice2/popup/{0}/1";
			Assert.Equal(string.Format(page, 7), NativeBinding.webViewURL);
			NativeListener.instance.webViewClose("True");
			Assert.Equal(string.Format(page, 8), NativeBinding.webViewURL);
			NativeListener.instance.webViewClose("False");
			Assert.Equal(string.Format(page, 9), NativeBinding.webViewURL);
			NativeListener.instance.webViewClose("True");
			Assert.Null(NativeBinding.webViewURL);

			// Same day: 7 and 9 were ticked, so only 8 opens.
			Harness.Restart();
			Assert.Equal(string.Format(page, 8), NativeBinding.webViewURL);
		}
		finally { Harness.s_web.NoticePages.Clear(); }
	}

	[Fact]
	public void LobbyTopBarShowsTheRecordsCurrencies()
	{
		Harness.ToLobby();
		Harness.Record.GoBell += 50;
		// The top bar shows the record's currencies as the lobby is entered at the next start.
		Harness.Restart();
		TopUIControl top = UIManager.instance.TopUiCont;
		Assert.True(top.gameObject.activeSelf);
		Assert.Equal(Harness.Record.GoBell.ToString(), top.m_GoBell.text);
		Assert.Equal(Harness.Record.Gold.ToString(), top.m_Gold.text);
		// The lobby's bar has no title, so no back button to tap; the lobby's Story gate opens the map.
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.False(top.m_menuBackBtn.SimulateClick());
		Assert.True(lobby.m_StoryBtn.SimulateClick());
		Harness.RunUntil(() => false, 5);
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Harness.BackToLobby();

		// Over the profile's nickname window, the profile's back closes the window and leaves the profile in front.
		top.m_UserInfoBtn.SimulateClick();
		var info = Assert.IsType<User_InfoWindow>(UIManager.instance.NowUiBase());
		info.m_NickBtn.SimulateClick();
		var nick = Assert.IsType<ChangeNickName_Window>(UIManager.instance.NowUiBase());
		info.m_BackBtn.SimulateClick();
		Harness.Settle(2);
		Assert.Same(info, UIManager.instance.NowUiBase());
		Assert.True(nick == null);
		// A bottom-bar menu opened over the window closes it and the profile: back shows the lobby.
		info.m_NickBtn.SimulateClick();
		Assert.IsType<ChangeNickName_Window>(UIManager.instance.NowUiBase());
		UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick();
		Harness.Settle(2);
		Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
		top.m_menuBackBtn.SimulateClick();
		Harness.Settle(2);
		Assert.Same(lobby, UIManager.instance.NowUiBase());
		Assert.True(info == null);

		// Back from the cash shop over the portrait window shows the window over its profile as it
		// was left: its icons once, its out button closing it.
		top.m_UserInfoBtn.SimulateClick();
		info = Assert.IsType<User_InfoWindow>(UIManager.instance.NowUiBase());
		info.m_CharacterBtn.SimulateClick();
		var portrait = Assert.IsType<ChangeCharacter_Window>(UIManager.instance.NowUiBase());
		int icons = portrait.m_ListTr.childCount;
		top.m_Btn_GoBell.SimulateClick();
		Assert.IsType<CashShopUI>(UIManager.instance.NowUiBase());
		// The shop's title stands in for the player's name and info button.
		Assert.False(top.m_UserName.gameObject.activeInHierarchy || top.m_UserInfoBtn.gameObject.activeInHierarchy);
		top.m_menuBackBtn.SimulateClick();
		Harness.Settle(2);
		Assert.Same(portrait, UIManager.instance.NowUiBase());
		Assert.True(portrait.gameObject.activeInHierarchy && info.gameObject.activeSelf);
		Assert.Equal(icons, portrait.m_ListTr.childCount);
		Assert.True(portrait.m_OutBtn.SimulateClick());
		Harness.Settle(2);
		Assert.Same(info, UIManager.instance.NowUiBase());
		Assert.True(portrait == null);

		// The device's back key: the popup in front first, then the screen, and on the lobby nothing.
		top.m_Btn_Gold.SimulateClick();
		Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		Harness.Settle(3);
		string log = Harness.Logged(() =>
		{
			Input.PressKey(KeyCode.Escape);
			Harness.Settle(2);
			Assert.Null(PopUpManager.instance.getLastPopUp());
			Assert.Same(info, UIManager.instance.NowUiBase());
			Input.PressKey(KeyCode.Escape);
			Harness.Settle(2);
			Assert.Same(lobby, UIManager.instance.NowUiBase());
			Input.PressKey(KeyCode.Escape);
			Harness.Settle(2);
		});
		Assert.Same(lobby, UIManager.instance.NowUiBase());
		Assert.True(lobby.gameObject.activeSelf);
		Assert.Null(PopUpManager.instance.getLastPopUp());
		Assert.DoesNotContain("[Exception]", log);

		// A fresh gacha screen takes one press back to the lobby; after a draw, one press is the result's OK.
		JobsShopsTests.Gate(DungeonMapType.DrawItem);
		Assert.IsType<UI_Gacha>(UIManager.instance.NowUiBase());
		Harness.Settle(3);
		Input.PressKey(KeyCode.Escape);
		Harness.Settle(2);
		Assert.Same(lobby, UIManager.instance.NowUiBase());
		JobsShopsTests.Gate(DungeonMapType.DrawItem);
		var gacha = Assert.IsType<UI_Gacha>(UIManager.instance.NowUiBase());
		Assert.True(gacha.m_DiaGacha_1.SimulateClick());
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GetUnitPopUp, 600));
		Assert.True(((GetUnitPopUp)PopUpManager.instance.getLastPopUp()).m_Mask.SimulateClick());
		Assert.True(Harness.RunUntil(() => gacha.m_OKBtn.gameObject.activeSelf, 600));
		Input.PressKey(KeyCode.Escape);
		Harness.Settle(2);
		Assert.Same(gacha, UIManager.instance.NowUiBase());
		Assert.False(gacha.m_Mask.activeSelf);
	}

	[Fact]
	public void LevelFifteenPlayerRestartsUnderNoPopupAndEachScreenShowsTheRecord()
	{
		Harness.ToLobby();
		var rec = Harness.Record;
		// Draw tickets, free draws two hours away, a gauge, today's exchanges, coins and activity points.
		(rec.Level, rec.DwTk, rec.DiaDwTk, rec.DrawGage, rec.GoGsCnt, rec.RsWtBellCnt) = (15, 4, 3, 40, 2, 1);
		rec.GoldFreeTime = rec.GoBellFreeTime = DateTime.Now.AddHours(2).AddSeconds(30);
		(rec.BlkCo, rec.RedCo, rec.PvpActPw, rec.SvBell) = (500, 300, 200, 100);
		Harness.Restart();
		Assert.Equal(0, PopUpManager.instance.get_PopNum());
		Harness.BackToLobby();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());

		JobsShopsTests.Gate(DungeonMapType.DrawItem);
		var gacha = Assert.IsType<UI_Gacha>(UIManager.instance.NowUiBase());
		// Under five gold tickets the free draw waits for its time (2 h 0 min away); the three gem tickets count no free draw.
		Assert.StartsWith(TextData.FormatText(TextData.NewGachaUIText[2], 2, 0, "|").Split('|')[0], gacha.m_GoldGachaTime_1.text);
		Assert.Equal(TextData.FormatText(TextData.StatInfoText[0], TextData.GachaUIText[0], 3), gacha.m_DiaGachaTime_1.text);
		Assert.Equal(string.Format(TextData.StatInfoText[9], 40, DefineClass.GACHA_MAXGAGECOUNT), gacha.m_MileageText.text);

		// Gold exchange: the third of three (50000 + 1000 a level + 5000 a trade made); stamina: none left.
		TopUIControl top = UIManager.instance.TopUiCont;
		top.m_Btn_Gold.SimulateClick();
		var trade = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		Assert.Equal("75000", trade.m_Goods.text);
		trade.m_OutBtn.SimulateClick();
		top.m_Btn_WtBell.SimulateClick();
		trade = Assert.IsType<ChargePopUp>(PopUpManager.instance.getLastPopUp());
		Assert.False(trade.m_TradeBtn.gameObject.activeSelf);
		trade.m_OutBtn.SimulateClick();

		// The shop's tabs show their coins; the guild and SoStn shops refresh for their own.
		top.m_menuBackBtn.SimulateClick();
		Harness.RunUntil(() => false, 5);
		JobsShopsTests.Gate(DungeonMapType.Market);
		var shop = Assert.IsType<UI_LobbyShop>(UIManager.instance.NowUiBase());
		foreach (var (tab, text, value) in new[] { (2, top.m_ActPw, 200), (3, top.m_RedCo, 300), (4, top.m_BlkCo, 500), (1, top.m_SvBell, 100) })
		{
			shop.m_aTabBtn[tab].SimulateClick();
			Harness.Settle(3);
			Assert.Equal(value.ToString(), text.text);
			if (tab == 2 || tab == 3) continue;
			shop.m_RefreshBtn.SimulateClick();
			Harness.Settle(3);
			Assert.Equal((value - 10).ToString(), text.text);
		}
		Assert.Equal((490, 90), (rec.BlkCo, rec.SvBell));
	}

	// Back to the lobby from the profile window, as from any screen: the lobby's BringIn runs again.
	static void BackToLobby()
	{
		UIManager.instance.TopUiCont.m_UserInfoBtn.SimulateClick();
		Assert.IsType<User_InfoWindow>(UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
	}

	[Fact]
	public void LobbyShowsTheLoginCalendarOnceWithItsBadge()
	{
		// The day's first sign-in gives the calendar's open row, day 1 of this month's set, its count
		// (index = 6 << 13 | main << 7 | day; main 2 in even months, 3 in odd).
		Harness.ToLobby(keepOffers: true);
		int day1 = (6 << 13) | ((TimeManager.instance.Now.Month % 2 == 0 ? 2 : 3) << 7) | 1;
		var lobby = UnityEngine.Object.FindObjectOfType<LobbyUI3>();
		Assert.Equal(day1, MissionManager.instance.getLoginDayMissionData().idx);
		Assert.True(lobby.m_DailyEventAlarm.activeSelf);
		Assert.False(UIManager.instance.BotUiCont.m_AlarmIcons[1].activeSelf);

		// The 7-step challenge opens first. Once it is closed, the lobby opens the calendar, and
		// opening it claims today's tile.
		Assert.IsType<UI_Challenge7EventRH>(UIManager.instance.NowUiBase()).m_BackBtn.SimulateClick();
		Assert.True(Replied(() => PopUpManager.instance.getLastPopUp() is DailyEvent));
		var calendar = (DailyEvent)PopUpManager.instance.getLastPopUp();
		Assert.True(Replied(() => Harness.Record.MsnDone.Contains(day1)));
		// Once the claim's reply is in (taps wait meanwhile), the player closes it.
		Assert.True(Replied(() => !NetManager.instance.bConnecting));
		Assert.True(calendar.m_OutBtn.SimulateClick());
		Frames(30);
		Assert.Null(PopUpManager.instance.getLastPopUp());

		// Once a visit: the next return shows none.
		BackToLobby();
		Frames(30);
		Assert.Null(PopUpManager.instance.getLastPopUp());
		Assert.True(GameData.OpenDailyEvent);

		// The lobby's calendar button opens it whole, a tile a day of the month with today's checked;
		// it claims nothing more, and its out button closes it.
		string log = Harness.Logged(() => { lobby.m_DailyEventBtn.SimulateClick(); Frames(30); });
		Assert.DoesNotContain("[Exception]", log);
		calendar = Assert.IsType<DailyEvent>(PopUpManager.instance.getLastPopUp());
		var tiles = calendar.GetComponentsInChildren<DailyEventListItem>();
		Assert.Equal(DateTime.DaysInMonth(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month), tiles.Length);
		Assert.True(Array.Find(tiles, t => t.missionData.subCategory == 1).m_CheckMark.activeSelf);
		Assert.Single(Harness.Record.MsnDone, i => i >> 13 == 6);
		Assert.True(calendar.m_OutBtn.SimulateClick());
		Frames(30);
		Assert.Null(PopUpManager.instance.getLastPopUp());
	}

	[Fact]
	public void ProfilePortraitAndFrameComeFromOwnedOnesAndAreSavedOnClose()
	{
		Harness.ToLobby();
		Frames();
		UIManager.instance.TopUiCont.m_UserInfoBtn.SimulateClick();
		var info = Assert.IsType<User_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.True(Replied(() => UserMain.instance.get_haveThumbnailList(2).Count > 0));
		Assert.Equal(new List<int> { 1, 2, 3 }, UserMain.instance.get_haveThumbnailList(0));

		info.m_FrameBtn.SimulateClick();
		var frames = Assert.IsType<ChangeFrame_Window>(UIManager.instance.NowUiBase());
		Frames();
		FrameListItem[] rows = frames.GetComponentsInChildren<FrameListItem>(true);
		Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(rows, r => r.tableID));
		Assert.False(rows[1].m_Button.gameObject.activeSelf);
		rows[0].m_Button.SimulateClick();
		Assert.Equal(1, UserMain.instance.FrmIdx);
		Assert.True(rows[0].m_useDeco.activeSelf);
		frames.m_OutBtn.SimulateClick();
		Frames();
		Assert.Same(info, UIManager.instance.NowUiBase());

		info.m_CharacterBtn.SimulateClick();
		var portraits = Assert.IsType<ChangeCharacter_Window>(UIManager.instance.NowUiBase());
		Frames();
		User_IconObj hero2 = Array.Find(portraits.GetComponentsInChildren<User_IconObj>(true), i => i.tableID == 2);
		hero2.m_IconBtn.SimulateClick();
		Assert.Equal(2, UserMain.instance.RepMonIdx);
		Frames();
		Assert.Same(info, UIManager.instance.NowUiBase());

		// The top bar's profile over its frame window: the window closes, the profile shows.
		info.m_FrameBtn.SimulateClick();
		frames = Assert.IsType<ChangeFrame_Window>(UIManager.instance.NowUiBase());
		Assert.True(UIManager.instance.TopUiCont.m_UserInfoBtn.SimulateClick());
		Frames();
		Assert.True(frames == null);
		Assert.Same(info, UIManager.instance.NowUiBase());
		Assert.True(info.gameObject.activeInHierarchy);

		info.m_BackBtn.SimulateClick();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.True(Replied(() => Harness.Record.RepMonIdx == 2));
	}

	[Fact]
	public void OptionsBindGuestAccountToggleSoundShowHistoryAndRestartOnLanguageChange()
	{
		Harness.ToLobby();
		GameServer.Player rec = Harness.Record;
		OptionSetting_Window op = Options();
		Assert.True(op.m_accPanel.activeSelf);
		Assert.Equal("UserID:" + UserMain.instance.UserID, op.m_userIDText.text);
		Assert.True(op.m_bindingBtn.gameObject.activeSelf);

		// Link the guest account: the notice, the platform choice, Play Games, then setBinding. The
		// platform buttons show only after the question's Yes.
		var linkBtns = new[] { op.m_gpgsLoginBtn, op.m_fbLoginBtn, op.m_bindingCloseBtn };
		Assert.DoesNotContain(linkBtns, b => b.gameObject.activeInHierarchy);
		op.m_bindingBtn.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(op.m_pBindingView.activeSelf);
		Assert.All(linkBtns, b => Assert.True(b.gameObject.activeInHierarchy));
		op.m_gpgsLoginBtn.SimulateClick();
		Assert.True(Replied(() => !op.m_pBindingView.activeSelf));
		Assert.Equal(TextData.PopUpText[34], PopUpManager.instance.getLastPopUp().popupData.subtext);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.False(op.m_bindingBtn.gameObject.activeSelf);
		Assert.Equal(PlatformManager.instance.userID, rec.KakaoID);
		Assert.Equal((int)LgnChnID.GPGS, rec.LgnChn);

		// The option tab: the music switch flips and is stored.
		op.m_opBtn.SimulateClick();
		Assert.True(op.m_opPanel.activeSelf && !op.m_accPanel.activeSelf);
		Assert.False(op.m_couponBtn.gameObject.activeInHierarchy);
		Assert.Equal(TextData.GlovalText[7], op.m_aSystemOptionText[0].text);
		bool music = SoundManager.instance.BgSoundOn;
		op.m_aSystemOptionBtn[0].SimulateClick();
		Assert.Equal(!music, SoundManager.instance.BgSoundOn);
		Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt(TextData.BGSoundkey));
		op.m_accBtn.SimulateClick();

		op.m_histroyBtn.SimulateClick();
		var history = Assert.IsType<HistoryUI>(UIManager.instance.NowUiBase());
		Frames();
		Assert.Equal(ResourceManager.instance.LoadLocalText(SupportLanguage.ENGLISH, "History"), history.m_Text.text);
		Assert.False(string.IsNullOrEmpty(history.m_Text.text));
		history.m_btn.SimulateClick();
		Assert.Same(op, UIManager.instance.NowUiBase());

		// Push settings (the option tab): six rows named from the table; a row's switch turns it off; OK leads back.
		op.m_opBtn.SimulateClick();
		op.m_NotiSetBtn.SimulateClick();
		var push = Assert.IsType<PushOptionWindow>(UIManager.instance.NowUiBase());
		Assert.Equal(TextData.NotificationText[25], push.m_PushText[5].text);
		Assert.True(push.m_PushBtn[0].SimulateClick());
		Assert.Equal((TextData.ButtonText_off, TextData.ButtonText_on), (push.m_OnOffText[0].CurrentSprite.name, push.m_OnOffText[1].CurrentSprite.name));
		Assert.True(push.m_OkBtn.SimulateClick());
		op = Assert.IsType<OptionSetting_Window>(UIManager.instance.NowUiBase());

		// The language popup (the account tab) names the languages; the player taps Chinese and OK.
		op.m_accBtn.SimulateClick();
		op.m_languageBtn.SimulateClick();
		var pop = Assert.IsType<LanguagePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(TextData.LanguageText[2 + (int)SupportLanguage.zh_cn], pop.m_langaugeText[(int)SupportLanguage.zh_cn].text);
		Assert.True(pop.m_toggleGroub.toggleBtns[(int)SupportLanguage.zh_cn].uiItem.SimulateClick());
		pop.m_BtnOK.SimulateClick();
		Assert.True(Replied(() => PopUpManager.instance.getLastPopUp()?.popupData?.subtext == TextData.PopUpText[20]));
		Assert.Equal((int)SupportLanguage.zh_cn, rec.LggCd);
		Assert.Equal((int)SupportLanguage.zh_cn, Main.instance.language);

		// Closing the restart notice restarts: back to the title, signed in as before.
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600), "state " + TitleManager.instance.state);
		Assert.Equal(MainState.Title, Main.instance.mainState);
		Assert.Equal((int)SupportLanguage.zh_cn, Main.instance.language);
	}

	[Fact]
	public void GrowthGuideFromTheWorldMapListsFlaggedStepsAndJumps()
	{
		// The main party as the player makes it: heroes 1 to 3 on the party screen of a stage fought to
		// its clear; hero 1 holds enough pieces to evolve.
		Harness.ToLobby();
		JobsBattleTests.StartFrom(JobsBattleTests.FirstStageInfo());
		var clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Frames();
		List<bool> flags = UserMain.instance.getGuideNavigationCheckList(DungeonType.Normal, 0);
		var expected = new List<NavitaionGuideType>();
		for (int i = 0; i < flags.Count && expected.Count < 4; i++) if (flags[i]) expected.Add((NavitaionGuideType)i);

		// The world map is back after the battle.
		var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.True(map.m_GameGuideBtn.gameObject.activeSelf);
		map.m_GameGuideBtn.SimulateClick();
		var guide = Assert.IsType<GameGuideUI>(UIManager.instance.NowUiBase());
		ResultNavigationObj[] rows = guide.GetComponentsInChildren<ResultNavigationObj>(true);
		Assert.Equal(expected, Array.ConvertAll(rows, r => r.type));
		Assert.Equal(new Vector3(0, 134f - 85f * (rows.Length - 1), 0), rows[rows.Length - 1].transform.localPosition);

		// Unit links wait for the unit menu (a star on stage 69): the guide stays, with a notice.
		Assert.Equal(NavitaionGuideType.UnitEvolution, expected[0]);
		guide.m_RecommendedLinkBtn.SimulateClick();
		Assert.Same(guide, UIManager.instance.NowUiBase());
		Assert.Equal(string.Format(TextData.PopUpText[92], new StageData(69).stageNum), PopUpManager.instance.getLastPopUp().popupData.subtext);
		PopUpManager.instance.getLastPopUp().TouchYesButton();

		// The clear made daily mission 129 claimable: its link jumps, the guide and the map close and the mission list opens.
		Array.Find(rows, r => r.type == NavitaionGuideType.GetMissionReward).m_LinkBtn.SimulateClick();
		var missions = Assert.IsType<MissionMainUI>(UIManager.instance.NowUiBase());
		Frames(2);
		Assert.True(missions.listItems.Find(i => i.missionData.idx == 129).completeObj.activeSelf);
		Assert.True(GameData.WorldMapGuideUIOn);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<WorldMapUI>(), m => m.gameObject.activeInHierarchy);

		// Stage 69, world 1's last (test input: 65 to 68 cleared), won by play opens the guide's unit
		// links: the evolution link leads to the unit list.
		foreach (int stg in new[] { 66, 67, 68 }) Harness.Record.StageStars[stg] = 3;
		Harness.Record.StgIdx = 68;
		Harness.Restart(true);
		((LobbyUI3)UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick();
		Frames();
		Assert.True(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj[4].m_NormalStageBtn.SimulateClick());
		JobsBattleTests.StartFrom(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()));
		clear = JobsBattleTests.FightToClear();
		Assert.True(Harness.RunUntil(() => clear.m_Btn_Ok.SimulateClick(), 300));
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 100));
		Frames();
		Assert.Equal((3, 3), (Harness.Record.StageStars[69], UserMain.instance.get_StageStarNum(69)));
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase()).m_GameGuideBtn.SimulateClick();
		guide = Assert.IsType<GameGuideUI>(UIManager.instance.NowUiBase());
		Array.Find(guide.GetComponentsInChildren<ResultNavigationObj>(true), r => r.type == NavitaionGuideType.UnitEvolution).m_LinkBtn.SimulateClick();
		Frames();
		Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
	}

	// The device country is the region of the current culture (RegionInfo caches it until cleared).
	static void SetCulture(string name)
	{
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(name);
		System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
	}

	[Fact]
	public void ConsentIsAskedInTheEUClosingQuitsAndAStoredYesSkipsTheCheck()
	{
		if (Harness.s_web == null) Harness.StartGame();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("game").FullName);
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			SetCulture("en-IE");
			Harness.Launch(Harness.s_web);
			Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GDPR_AgreePop, 600));
			Frames();
			((GDPR_AgreePop)PopUpManager.instance.getLastPopUp()).m_CloseBtn.SimulateClick();
			Assert.True(EngineHost.QuitRequested);
			Assert.False(PlayerPrefs.HasKey(TextData.GDPR_AgreeKey));

			Harness.Launch(Harness.s_web);
			Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GDPR_AgreePop, 600));
			Frames();
			((GDPR_AgreePop)PopUpManager.instance.getLastPopUp()).m_AgreeBtn.SimulateClick();
			Assert.Equal(1, PlayerPrefs.GetInt(TextData.GDPR_AgreeKey));
			Assert.True(Harness.RunUntil(() => TitleManager.instance.state == TITLESTATE.PlatformLogin, 60));

			// Outside the EU now, but the stored consent still marks the player as EU, with no popup.
			SetCulture("en-US");
			Harness.Launch(Harness.s_web);
			Assert.True(Harness.RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin, 600));
			Assert.True(GameData.bEU_Country);
			Assert.False(PopUpManager.instance.getLastPopUp() is GDPR_AgreePop);
		}
		finally { SetCulture(culture.Name); }
	}

	[Fact]
	public void LobbyMoveShowsThePlayerWithTheUnitTheLobbyPicks()
	{
		Harness.ToLobby();
		// RepMonIdx wins when it is a unit (1..127) that is owned and evolved.
		Harness.Record.RepMonIdx = 2;
		Harness.Restart();
		Assert.Equal(2, LobbyManager.instance.UnitIdx);
		// Otherwise, once the starting heroes are chosen (TtlFlg bit 17, on the onboarded record), the
		// strongest, kept.
		Harness.Record.RepMonIdx = 129;
		Harness.Restart();
		int strongest = 0, power = 0;
		foreach (var kv in UserMain.instance.get_UnitDataDic) if (kv.Value.power > power) { power = kv.Value.power; strongest = kv.Key; }
		Assert.NotEqual(0, strongest);
		Assert.Equal(strongest, LobbyManager.instance.UnitIdx);

		// With no unit of the player's own on the map yet, the lobby asks the server to place it: on
		// the lobby's ground, in the camera's view. The socket's reply takes real time, not frames.
		Assert.True(Harness.RunUntil(() => LobbyManager.instance.lobbyUnitLst.ContainsKey(UserMain.instance.UserID), 30000));
		LobbyUnitData me = LobbyManager.instance.lobbyUnitLst[UserMain.instance.UserID];
		Assert.Equal(UserMain.instance.playerNickName, me.NickName);
		Assert.Equal(strongest, me.MonIdx);
		Assert.Equal(UserMain.instance.playerLv, me.playerLv);
		LobbyUnit mine = null;
		Assert.True(Replied(() => (mine = Array.Find(UnityEngine.Object.FindObjectsOfType<LobbyUnit>(), u => u.unitdata == me)) != null));
		void InView()
		{
			Vector3 seen = CameraManager.instance.mainCamera.WorldToScreenPoint(mine.transform.position);
			Assert.True(seen.x > 0 && seen.x < Screen.width && seen.y > 0 && seen.y < Screen.height, seen.ToString());
			Assert.True(Physics.Raycast(CameraManager.instance.mainCamera.ScreenPointToRay(seen), out RaycastHit ground));
			Assert.Equal("Dimension_Ter_Pre", ground.collider.name);
			Assert.True(Vector3.Distance(ground.point, mine.transform.position) < 0.5f, mine.transform.position.ToString());
		}
		InView();

		// Back from another screen (the unit list), the lobby's camera looks down on the ground from above.
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Frames();
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Assert.True(Replied(() => UIManager.instance.NowUiBase() is LobbyUI3 && !UIManager.instance.GetLoadingUIActive()));
		Frames();
		Assert.True(CameraManager.instance.mainCamera.transform.position.y > 101, CameraManager.instance.mainCamera.transform.position.ToString());
		InView();

		// A tap on the ground walks the player's unit there over the frames.
		Vector3 spot = new Vector3(10, 101, 200);
		Input.Tap(CameraManager.instance.mainCamera.WorldToScreenPoint(spot));
		Assert.True(Harness.RunUntil(() => Vector3.Distance(me.endPos, spot) < 0.5f, 30000), me.endPos.ToString());
		Assert.True(Replied(() => Vector3.Distance(mine.transform.position, me.endPos) < 0.5f));

		// Another player's LOBBY_MOVE brings its unit, which walks to the end over the frames.
		using var other = new JobsSocialTests.SockUser(99, "Walker");
		Vector3 from = new Vector3(60, 101, 120), to = new Vector3(100, 101, 180);
		other.LobbyMove(1, from, to);
		LobbyUnit walker = null;
		Assert.True(Harness.RunUntil(() => (walker = Array.Find(UnityEngine.Object.FindObjectsOfType<LobbyUnit>(), u => u.unitdata.UserID == 99)) != null, 30000));
		float before = Vector3.Distance(walker.transform.position, to);
		Frames(2);
		Assert.True(Vector3.Distance(walker.transform.position, to) < before);
		Assert.True(Replied(() => Vector3.Distance(walker.transform.position, to) < 0.5f));
	}

	[Fact]
	public void ReloadRefillsTablesFromTheCacheWithoutLoggingInAgain()
	{
		Harness.ToLobby();
		int units = TableDataManager.instance.get_UnitTableDic().Count;
		List<string> batches = TableRequests(() =>
		{
			TitleManager.instance.ReloadTableData();
			Assert.Empty(TableDataManager.instance.get_UnitTableDic());
			Assert.True(Replied(() => TableDataManager.instance.get_UnitTableDic().Count == units));
			Frames(30);
		});
		Assert.Equal(new List<string> { "39,63" }, batches);
		Assert.Equal(MainState.Menu, Main.instance.mainState);
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
	}

	// A new player's onboarding, played from a brand-new guest (the stand-in server's own new
	// record: no hero, no tutorial bit): the intro movie, skipped; the tutorial, started once the
	// lobby has loaded, opens the hero choice (three steps, a step undone); its line then sends the
	// player to the first stage. A start in between comes back to the tutorial's line, not the intro.
	[Fact]
	public void NewPlayerSkipsTheIntroChoosesHeroesAndIsSentToTheFirstStage()
	{
		Harness.StartGame(newPlayer: true);
		Assert.True(Harness.RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin, 600));
		Frames(5);
		var title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		title.m_GuestLogin.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600));
		title.m_GameStartButton.SimulateClick();

		// The intro movie plays before the lobby until Skip.
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Intro), "state " + TitleManager.instance?.state + " " + Main.instance.mainState);
		Assert.Equal(0, Harness.Record.TtlFlg);
		Assert.Empty(Harness.Record.Units);
		var movie = Assert.IsType<MoviePlayer>(PopUpManager.instance.getLastPopUp());
		Frames(30);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, movie.mediaControl.GetCurrentState());
		Assert.Null(UIManager.instance.NowUiBase());
		Assert.True(movie.SkipBtn.SimulateClick());
		Assert.Equal(MainState.Menu, Main.instance.mainState);
		Assert.Null(PopUpManager.instance.getLastPopUp());

		// Once the lobby has loaded, the tutorial starts and opens the hero choice over it.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is SetMemberMonUI, 600), "" + UIManager.instance.NowUiBase());
		Assert.True(TutoManager.instance.IsPlay);
		Assert.NotNull(Chatting_LobbyText.instance);
		var ui = (SetMemberMonUI)UIManager.instance.NowUiBase();
		Frames();
		Assert.Equal(string.Format(TextData.UserInfoText[13], 1), ui.TitleStepText.text);
		Assert.Equal(new[] { "Unit 1", "Unit 12" }, Array.ConvertAll(ui.ListUnitName, t => t.text));
		Assert.Equal("Unit 1", ui.NameText.text);
		Assert.False(ui.StartBtn.gameObject.activeSelf);

		// Step 1 keeps the default (column 0); step 2 takes the other candidate; step 3 is undone once.
		ui.SelectOkBtn.SimulateClick();
		Assert.Equal(new[] { "Unit 26", "Unit 60" }, Array.ConvertAll(ui.ListUnitName, t => t.text));
		Assert.True(ui.JobCheckImgLst[0].activeSelf && !ui.JobCheckImgLst[1].activeSelf);
		Frames();
		ui.ListUnitIcon[1].GetComponentInChildren<Unit_IconObj>().m_UnitIconObj.SimulateClick();
		Assert.Equal("Unit 60", ui.NameText.text);
		ui.SelectOkBtn.SimulateClick();
		ui.SelectOkBtn.SimulateClick();
		Assert.True(ui.StartBtn.gameObject.activeSelf);
		ui.SelectBackBtn.SimulateClick();
		Assert.False(ui.StartBtn.gameObject.activeSelf);
		Assert.Equal(string.Format(TextData.UserInfoText[13], 3), ui.TitleStepText.text);
		ui.SelectOkBtn.SimulateClick();
		ui.StartBtn.SimulateClick();

		// The choice is stored on the server's record: the heroes and the tutorial's bit.
		Assert.True(Replied(() => UIManager.instance.NowUiBase() is LobbyUI3));
		Assert.Equal(new[] { 1, 52, 60 }, Harness.Record.Units.Keys.OrderBy(k => k));
		Assert.NotEqual(0, Harness.Record.TtlFlg & (int)TutoBitFlag.TUTO_CHOICE_MONLST);
		Assert.False(TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST));
		Assert.Equal(new List<int> { 1, 60, 52 }, UserMain.instance.get_PartyInfo(DungeonType.Normal, 65));

		// The tutorial goes on with its line to the first stage, which a tap closes.
		Assert.True(TutoManager.instance.IsPlay);
		CloseTutorialLine();

		// Quit and come back: the heroes are there, so no intro; the tutorial comes back to its line
		// until the first stage is cleared.
		Harness.Restart();
		Assert.Null(PopUpManager.instance.getLastPopUp());
		Assert.True(Harness.RunUntil(() => TutoManager.instance.IsPlay, 300));
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		CloseTutorialLine();

		// Story, world 1's first stage, its Start; the party screen has the chosen heroes in, and its
		// Start sends them to the stage.
		var lobby = (LobbyUI3)UIManager.instance.NowUiBase();
		Assert.True(lobby.m_StoryBtn.SimulateClick());
		Frames();
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.True(UnityEngine.Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
		var info = Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase());
		Assert.Equal(65, GameData.SelectStage.stageIndex);
		Assert.True(info.m_StageStart.SimulateClick());
		Frames();
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		Assert.Equal(new List<int> { 1, 52, 60 }, party.partyUnitTableList.OrderBy(u => u).ToList());
		Assert.True(party.m_StageStart.SimulateClick());
		Assert.True(Replied(() => Main.instance.mainState == MainState.LoadGame || Main.instance.mainState == MainState.Game));
		Assert.Equal(65, Harness.Record.StartedStage);
		Assert.Equal(new List<int> { 1, 52, 60 }, Harness.Record.StageParty.OrderBy(u => u).ToList());
		// The chosen heroes fight the first stage through to its clear, a win now that the bit is set.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Clear, 3000), "" + BattleManager.instance.battleState);
		Assert.True(Harness.RunUntil(() => Harness.Record.StageStars.ContainsKey(65), 300));
	}

	// The tutorial's talk box: its line, then a tap, which ends the tutorial.
	static void CloseTutorialLine()
	{
		var talk = UnityEngine.Object.FindObjectOfType<UITalkbox>();
		Assert.Contains("TutoData 4", talk.m_TalkText.text);
		Frames();
		Assert.True(talk.m_NextBtn.SimulateClick());
		Assert.False(TutoManager.instance.IsPlay);
	}
}
