using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// Mailbox, friends, chat, guild and session safety, driven from the lobby.
public class JobsSocialTests
{
	static readonly HttpClient s_http = new HttpClient();

	/// <summary>Another player on the stand-in server, signed up and logged in over its web API.</summary>
	static GameServer.Player NewPlayer(string nick)
	{
		string kakao = "T" + Guid.NewGuid().ToString("N");
		Post("SetMemberJoin", "{\"KakaoID\":\"" + kakao + "\",\"NickName\":\"" + nick + "\"}");
		Post("SetMemberLogin", "{\"KakaoID\":\"" + kakao + "\"}");
		return Harness.s_web.FindNick(nick);
	}

	static string Post(string request, string json)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", json } });
		return s_http.PostAsync(Harness.s_web.WebURL + "/Member/" + request + "/", form).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>A request of that player's session.</summary>
	static string PostAs(GameServer.Player p, string request, string json) =>
		Post(request, "{\"UserID\":" + p.UserID + ",\"SessionID\":\"" + p.SessionID + "\"," + json + "}");

	static T Front<T>() where T : UIBase => Assert.IsType<T>(UIManager.instance.NowUiBase());

	/// <summary>The top bar's chat and mail buttons.</summary>
	static TopRightUIControl TopRight => UIManager.instance.TopUiCont.m_pRightUI;

	/// <summary>The top bar's back button.</summary>
	static void Back() => Tap(UIManager.instance.TopUiCont.m_menuBackBtn);

	/// <summary>The lobby's friends button.</summary>
	static UI_Bro OpenFriends()
	{
		Tap(UnityEngine.Object.FindObjectOfType<LobbyUI3>().m_BroBtn);
		return Front<UI_Bro>();
	}

	static Chatting_Window OpenChat()
	{
		Tap(TopRight.m_ChattingBtn);
		return Front<Chatting_Window>();
	}

	/// <summary>The box tapped, the text typed on the device keyboard, which closes with Done.</summary>
	internal static void Type(tk2dUITextInput box, string text) => Type(box.selectionBtn, text);

	internal static void Type(tk2dUIItem box, string text)
	{
		Idle();
		Assert.True(box.SimulateClick());
		TouchScreenKeyboard.current.text = text;
		TouchScreenKeyboard.current.Done();
		Harness.RunUntil(() => false, 2);
	}

	/// <summary>
	/// The lobby at a team level (and other record values): the client reads the record at sign-in,
	/// so the record is changed and the app started again.
	/// </summary>
	static void LobbyAt(int lv, Action<GameServer.Player> record = null)
	{
		Harness.ToLobby();
		Harness.Record.Level = lv;
		record?.Invoke(Harness.Record);
		Harness.Restart();
	}

	/// <summary>A second chat client on the socket: LOGIN, then frames of int size | int kind | fields.</summary>
	internal sealed class SockUser : IDisposable
	{
		readonly TcpClient m_tcp = new TcpClient();
		readonly string m_nick;
		public SockUser(int userId, string nick)
		{
			m_nick = nick;
			m_tcp.Connect(SocketData.ServerIp, SocketData.ServerPort);
			Send(NETKIND.LOGIN, w => { w.Write(3u); w.Write(userId); Str(w, nick); w.Write((byte)10); w.Write(1); });
		}
		static void Str(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write((ushort)b.Length); w.Write(b); }
		void Send(NETKIND kind, Action<BinaryWriter> body)
		{
			var m = new MemoryStream();
			var w = new BinaryWriter(m);
			w.Write(0); w.Write((int)kind); body(w);
			byte[] b = m.ToArray();
			BitConverter.GetBytes(b.Length).CopyTo(b, 0);
			m_tcp.GetStream().Write(b, 0, b.Length);
		}
		public void Say(string msg) => Send(NETKIND.CHANEL_MESSAGE, w => Str(w, msg));
		/// <summary>Its lobby unit (hero, 1 star, no skin, level 10) walks from one point to another.</summary>
		public void LobbyMove(byte mon, Vector3 from, Vector3 to) => Send(NETKIND.LOBBY_MOVE, w =>
		{
			w.Write(mon); w.Write((byte)1); w.Write((byte)0); w.Write((byte)10); Str(w, m_nick);
			foreach (Vector3 v in new[] { from, to }) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
		});
		public void Dispose() => m_tcp.Close();
	}

	/// <summary>Runs frames until no request is in flight, so taps are taken.</summary>
	static void Idle()
	{
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Harness.RunUntil(() => !NetManager.instance.bConnecting && tk2dUIManager.Instance.InputEnabled, 300));
			EngineHost.Step();
		}
	}

	static void Tap(tk2dUIItem button)
	{
		Idle();
		Assert.True(button.SimulateClick());
	}

	/// <summary>Frames until the socket's reply is in: the engine's frames take no real time, a socket's do.</summary>
	static bool SockWait(Func<bool> done)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 5000) { EngineHost.Step(); System.Threading.Thread.Sleep(1); }
		return done();
	}

	static bool HasLine(ChattingKind kind, string msg) => NetSockets.instance.GetListData(kind).Exists(c => c.Message == msg);

	/// <summary>The chat window's row of a line.</summary>
	static MsgListItem Row(Chatting_Window chat, string msg) =>
		Array.Find(chat.m_List.GetComponentsInChildren<MsgListItem>(), m => (m.m_MsgText.text ?? "").EndsWith(msg));

	[Fact]
	public void ChatLineSentThroughSocketComesBackToSendersChatList()
	{
		LobbyAt(10, p => p.GoBell = 15);
		Assert.True(SockWait(() => NetSockets.instance.ConnectCheck()));
		var chat = OpenChat();
		Type(chat.m_InputText, "hello channel");
		Assert.True(SockWait(() => HasLine(ChattingKind.Chanel, "hello channel")));
		ChattingData line = NetSockets.instance.GetListData(ChattingKind.Chanel).Find(c => c.Message == "hello channel");
		Assert.Equal((int)UserMain.instance.UserID, line.UserID);
		Assert.Equal(UserMain.instance.playerNickName, line.NickName);

		// The whisper tab: the name in the small box, then the line.
		Tap(chat.m_aTabBtn[2]);
		Type(chat.m_SubInputText, "nobody");
		Type(chat.m_InputText, "psst");
		Assert.True(SockWait(() => NetSockets.instance.GetListData(ChattingKind.SecretTalk).Count > 0));
		Assert.Equal(0, NetSockets.instance.GetListData(ChattingKind.SecretTalk)[0].UserID);
		// The channel tab's small box moves to another channel.
		Tap(chat.m_aTabBtn[0]);
		Type(chat.m_SubInputText, "7");
		Assert.True(SockWait(() => NetSockets.instance.ChanelPosSave == 7));

		// The paid shout popup sends to every user; it lands in the channel tab. The server takes
		// its 10 gems and the top bar follows; with 5 left the next shout is refused.
		Tap(chat.m_ShotBtn);
		var shout = UnityEngine.Object.FindObjectOfType<Chatting_Shout>();
		Type(shout.m_InputText, "hear me");
		Tap(shout.m_ShoutBtn);
		Assert.True(SockWait(() => NetSockets.instance.GetListData(ChattingKind.Chanel).Exists(c => c.Message == "hear me" && c.NetKind == NETKIND.SHOUT_MESSAGE)));
		Assert.True(SockWait(() => UserMain.instance.playerPoint(MoneyType.GoBell) == 5));
		Assert.Equal(5, Harness.Record.GoBell);
		Tap(chat.m_ShotBtn);
		var again = Array.Find(UnityEngine.Object.FindObjectsOfType<Chatting_Shout>(), x => x != shout);
		Type(again.m_InputText, "hear me again");
		Tap(again.m_ShoutBtn);
		Assert.Equal(PopUpUI.TimePop, PopUpManager.instance.getLastPopUp().popupID);
		Assert.Equal(5, Harness.Record.GoBell);
	}

	[Fact]
	public void BlockedUsersChannelLinesAreDroppedAfterTheBlockButton()
	{
		LobbyAt(10);
		Assert.True(SockWait(() => NetSockets.instance.ConnectCheck()));
		var other = NewPlayer("Chatter");
		using var sock = new SockUser((int)other.UserID, other.NickName);
		var chat = OpenChat();
		sock.Say("first");
		MsgListItem line = null;
		Assert.True(SockWait(() => (line = Row(chat, "first")) != null));

		// The name on his line opens his card; its block button.
		Tap(line.m_NickCollider.GetComponent<tk2dUIItem>());
		var pop = UnityEngine.Object.FindObjectOfType<Chatting_UserInfoPop>();
		Tap(pop.m_BlockBtn);
		Assert.True(SockWait(() => NetSockets.instance.Check_BlockUser(other.UserID)));
		Assert.Equal(other.NickName, Harness.Record.ChatBlocks[other.UserID]);

		sock.Say("second");
		Type(chat.m_InputText, "mine");
		Assert.True(SockWait(() => HasLine(ChattingKind.Chanel, "mine")));
		Assert.False(HasLine(ChattingKind.Chanel, "second"));

		// The block list shows him, its only row; his row's button unblocks him and empties the list.
		Tap(chat.m_BlkListBtn);
		Idle();
		var blocked = UnityEngine.Object.FindObjectOfType<Chatting_BlockList>();
		var row = Assert.Single(blocked.GetComponentsInChildren<BlockListItem>());
		Assert.Equal((other.NickName, blocked.ScrollParent), (row.BlockText.text, row.transform.parent));
		Tap(row.BlockBtn);
		Assert.True(SockWait(() => !NetSockets.instance.Check_BlockUser(other.UserID) && blocked.GetComponentsInChildren<BlockListItem>().Length == 0));
		Assert.Empty(Harness.Record.ChatBlocks);
	}

	[Fact]
	public void MailboxClaimAllAddsGoodsAndEmptiesTheList()
	{
		Harness.ToLobby();
		long gold = Harness.Record.Gold;
		int gems = Harness.Record.GoBell;
		Harness.Record.AddPost("GM", 1, (int)MoneyType.Gold, 0, 500);
		Harness.Record.AddPost("GM", 2, (int)MoneyType.GoBell, 0, 30, (int)MoneyType.Gold, 0, 100);
		Harness.Record.AddPost("GM", 1);
		Harness.Record.AddPost("GM", 1, (int)MoneyType.Mon, 12, 1);
		Harness.Record.AddPost("GM", 1, (int)MoneyType.Mon, 12, 1);

		Tap(TopRight.m_PostBtn);
		var ui = Front<UI_Post>();
		Assert.True(Harness.RunUntil(() => UserMain.instance.get_PostDataList().Count == 5, 300));
		// A letter with hero 12, not held: its OK brings the hero to the record and the hero list and opens its new-unit popup.
		PostListItem_Obj heroRow = null;
		Assert.True(Harness.RunUntil(() => (heroRow = Array.Find(UnityEngine.Object.FindObjectsOfType<PostListItem_Obj>(), r => r.postData != null && r.postData.itemType[0] == MoneyType.Mon)) != null, 300));
		Tap(heroRow.m_Obj);
		Post_InfoWindow heroLetter = null;
		Assert.True(Harness.RunUntil(() => (heroLetter = PopUpManager.instance.getLastPopUp() as Post_InfoWindow) != null, 300));
		Tap(heroLetter.m_Btn_OK);
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is GetUnitPopUp, 300));
		Assert.True(Harness.Record.Units.ContainsKey(12) && UserMain.instance.get_UnitDataDic.ContainsKey(12));
		Tap(((GetUnitPopUp)PopUpManager.instance.getLastPopUp()).m_Mask);
		Assert.False(ui.m_NullText.gameObject.activeSelf);
		// The letter with gold, opened: no Delete beside its OK; its back closes it unclaimed.
		PostListItem_Obj goldRow = null;
		Assert.True(Harness.RunUntil(() => (goldRow = Array.Find(UnityEngine.Object.FindObjectsOfType<PostListItem_Obj>(), r => r.postData != null && r.postData.itemNum[0] == 500)) != null, 300));
		Tap(goldRow.m_Obj);
		Post_InfoWindow goldLetter = null;
		Assert.True(Harness.RunUntil(() => (goldLetter = PopUpManager.instance.getLastPopUp() as Post_InfoWindow) != null, 300));
		Assert.True(goldLetter.m_Btn_OK.gameObject.activeInHierarchy);
		Assert.False(goldLetter.m_Btn_Delete.gameObject.activeInHierarchy);
		Tap(goldLetter.m_Btn_Back);
		Assert.Equal(0, PopUpManager.instance.get_PopNum());

		// Claim-all takes the other letter with hero 12, now held, as its soul stones.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			Tap(ui.m_AllPostGetItemBtn);
			Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.Gold) == gold + 600, 300));
			Idle();
		}));
		Assert.Equal(gems + 30, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal((10, 10L), (Harness.Record.Units[12].SoStn, UserMain.instance.get_ItemCount(MoneyType.SoStn, 12)));
		Assert.Equal(gold + 600, Harness.Record.Gold);
		Assert.Equal(PopUpUI.PostGetItemPop, PopUpManager.instance.getLastPopUp().popupID);
		// The letter without rewards stays; the list is reloaded after the claim.
		Assert.True(Harness.RunUntil(() => UserMain.instance.get_PostDataList().Count == 1, 300));
		Assert.Single(Harness.Record.Posts);

		// Opened, it is read and kept; its window's Delete removes it.
		Tap(((RewardPopUp)PopUpManager.instance.getLastPopUp()).m_OkBtn);
		PostListItem_Obj row = null;
		Assert.True(Harness.RunUntil(() => (row = Array.Find(UnityEngine.Object.FindObjectsOfType<PostListItem_Obj>(), r => r.postData != null)) != null, 300));
		Tap(row.m_Obj);
		Post_InfoWindow letter = null;
		Assert.True(Harness.RunUntil(() => (letter = PopUpManager.instance.getLastPopUp() as Post_InfoWindow) != null, 300));
		Idle();
		Assert.True(Assert.Single(Harness.Record.Posts).Read);
		Assert.True(letter.m_Btn_OK.transform.localPosition.x < letter.m_Btn_Delete.transform.localPosition.x);
		Tap(letter.m_Btn_Delete);
		Assert.True(Harness.RunUntil(() => Harness.Record.Posts.Count == 0 && row == null, 300));
		// The window closed itself: no popup is counted and the backdrop is off.
		Assert.Equal((0, false), (PopUpManager.instance.get_PopNum(), PopUpManager.instance.m_backImg.gameObject.activeSelf));
	}

	/// <summary>The mailbox's friend invite letter from that player, opened and accepted.</summary>
	static UI_Post AcceptInviteByMail(string from)
	{
		Tap(TopRight.m_PostBtn);
		var ui = Front<UI_Post>();
		PostListItem_Obj row = null;
		Assert.True(Harness.RunUntil(() => (row = Array.Find(UnityEngine.Object.FindObjectsOfType<PostListItem_Obj>(), r => r.postData != null && r.postData.oriSendName == from)) != null, 300));
		Assert.Equal(23, row.postData.pstPasIDX);
		Tap(row.m_Obj);
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is Post_BroInviteWindow, 300));
		Tap(((Post_BroInviteWindow)PopUpManager.instance.getLastPopUp()).m_PermitBtn);
		Assert.True(Harness.RunUntil(() => Harness.Record.Bros.Count == 1, 300));
		return ui;
	}

	[Fact]
	public void FriendInviteLetterAcceptedMakesBothFriendsThenGiftReachesAndRemovalEndsIt()
	{
		Harness.ToLobby();
		var other = NewPlayer("Inviter");
		PostAs(other, "BroInvite", "\"SBUserID\":" + UserMain.instance.UserID);
		PostAs(NewPlayer("Second"), "BroInvite", "\"SBUserID\":" + UserMain.instance.UserID);

		var ui = AcceptInviteByMail("Inviter");
		Assert.Equal(other.UserID, Harness.Record.Bros[0].UserID);
		Assert.Equal(Harness.Record.UserID, Assert.Single(other.Bros).UserID);
		// The second letter refused under the first toast: once both toasts have timed out no popup
		// or backdrop is left, and one back key closes the mailbox.
		PostListItem_Obj row = Array.Find(UnityEngine.Object.FindObjectsOfType<PostListItem_Obj>(), r => r.postData != null && r.postData.oriSendName == "Second");
		Tap(row.m_Obj);
		Assert.True(Harness.RunUntil(() => PopUpManager.instance.getLastPopUp() is Post_BroInviteWindow, 300));
		Tap(((Post_BroInviteWindow)PopUpManager.instance.getLastPopUp()).m_RejectBtn);
		Assert.True(SockWait(() => PopUpManager.instance.getLastPopUp() == null));
		Assert.False(PopUpManager.instance.m_backImg.gameObject.activeSelf);
		Assert.Empty(Harness.Record.Posts);
		Input.PressKey(KeyCode.Escape);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() != ui, 300));

		// Back in the lobby, the friends screen's friends tab: the daily gift to every friend not yet
		// gifted, then the send-all button hides. The friend gifted first: the history shows it.
		PostAs(other, "BroActPwGift", "\"ConIdx\":\"" + other.Bros[0].ConIdx + "\"");
		var bro = OpenFriends();
		Assert.True(Harness.RunUntil(() => BroManager.instance.myBroDataList.Count == 1, 300));
		Tap(bro.m_aBotBtn[1]);
		var my = (MyBroUI)bro.m_aBroUIBase[1];
		string[] History() => Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<BroHistoryListItem>(), h => h.m_MsgTextLabel.text);
		Assert.True(Harness.RunUntil(() => History().Length == 1, 300));
		Assert.Equal("Inviter sent a gift", History()[0]);
		MyBroListItem item = null;
		Assert.True(Harness.RunUntil(() => (item = UnityEngine.Object.FindObjectOfType<MyBroListItem>()) != null && item.broData != null, 300));
		Assert.True(my.m_AllSendWtBell.gameObject.activeSelf);
		Tap(my.m_AllSendWtBell);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => BroManager.instance.myBroDataList[0].TodayPresent, 300));
		Assert.False(my.m_AllSendWtBell.gameObject.activeSelf);
		Assert.Contains(other.Posts, p => p.Type[0] == (int)MoneyType.WtBell && p.Num[0] == 20);
		// The tab opened again lists both gifts.
		Tap(bro.m_aBotBtn[0]);
		Tap(bro.m_aBotBtn[1]);
		Assert.True(Harness.RunUntil(() => History().Length == 2, 300));
		Assert.Contains("gift to Inviter", History());
		Assert.True(Harness.RunUntil(() => (item = UnityEngine.Object.FindObjectOfType<MyBroListItem>()) != null && item.broData != null, 300));

		// The friend's info button: his detail shows his name and his party's heroes; back closes it.
		Tap(item.m_broInfoBtn);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is BroDetailInfo, 300));
		var detail = Front<BroDetailInfo>();
		Assert.Equal("Inviter", detail.m_BroInfo.m_BroName.text);
		Assert.Equal(new[] { 1, 2, 3 }, Array.ConvertAll(detail.m_UnitListTr.GetComponentsInChildren<Unit_IconObj>(), i => i.m_Data.unitTableID));
		Tap(detail.m_BackBtn);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() == bro, 300));
		Assert.True(Harness.RunUntil(() => (item = UnityEngine.Object.FindObjectOfType<MyBroListItem>()) != null && item.broData != null, 300));

		// Removed from the friends tab: no longer friends on either side.
		Tap(item.m_BroCutBtn);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => item == null, 300));
		Assert.Empty(Harness.Record.Bros);
		Assert.Empty(other.Bros);
	}

	[Fact]
	public void RecommendTabSearchesAndInvitesAndTheInviteIsAccepted()
	{
		Harness.ToLobby();
		var buddy = NewPlayer("Buddy");
		var list = (BroListUI)OpenFriends().m_aBroUIBase[0];
		Assert.True(Harness.RunUntil(() => BroManager.instance.recBroDataList.Exists(b => b.UserID == buddy.UserID), 300));
		var recommended = new List<BroInviteListItem>(UnityEngine.Object.FindObjectsOfType<BroInviteListItem>());
		Type(list.m_SearchText, "Buddy");
		Tap(list.m_SearchBtn);
		BroInviteListItem row = null;
		Assert.True(Harness.RunUntil(() => (row = Array.Find(UnityEngine.Object.FindObjectsOfType<BroInviteListItem>(), r => !recommended.Contains(r))) != null, 300));
		Assert.All(recommended, r => Assert.True(r == null));
		EngineHost.Step();
		Tap(row.m_InviteBtn);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => GameData.InviteBroList.Contains(buddy.UserID), 300));
		Assert.Contains(buddy.Posts, p => p.PasIdx == 23 && p.FromUserID == UserMain.instance.UserID);
		// One list refresh every 5 seconds.
		Tap(list.m_RefreshBtn);
		Assert.Equal(TextData.BroUIText[22], PopUpManager.instance.getLastPopUp().popupData.subtext);

		// Accepted by the buddy (from the mail on his side).
		PostAs(buddy, "GetPostRecv", "\"GbPstIdx\":\"" + buddy.Posts[0].Idx + "\",\"Month\":1,\"GetFlg\":1");
		Assert.Single(Harness.Record.Bros);
		Assert.Single(buddy.Bros);
	}

	[Fact]
	public void BondRewardsAreClaimedInLevelOrderForTheFriendsLevel()
	{
		Harness.ToLobby();
		var buddy = NewPlayer("Bond");
		PostAs(buddy, "BroInvite", "\"SBUserID\":" + UserMain.instance.UserID);
		Tap(AcceptInviteByMail("Bond").m_BtnClose);
		buddy.Level = 20;	// bond rewards at 10 (100 SvBell) and 20 (200) are open
		// The friends screen loads the friends list; its bond tab.
		var bro = OpenFriends();
		Assert.True(Harness.RunUntil(() => BroManager.instance.myBroDataList.Count == 1 && BroManager.instance.myBroDataList[0].UserLv == 20, 300));
		Assert.True(BroManager.instance.check_BroReward());
		Tap(bro.m_aBotBtn[2]);
		var rows = UnityEngine.Object.FindObjectsOfType<BroGetRewardListItem>();
		BroGetRewardListItem Row(int lv) => Array.Find(rows, r => r.m_TableData.level == lv);
		Assert.Equal(3, rows.Length);
		Assert.False(Row(30).m_GetRewardBtn.gameObject.activeSelf);
		long sv = UserMain.instance.playerPoint(MoneyType.SvBell);
		// Level 20 first is refused: 10 has to be claimed before it.
		Tap(Row(20).m_GetRewardBtn);
		Assert.Equal(TextData.PopUpText[36], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Tap(Row(10).m_GetRewardBtn);
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.SvBell) == sv + 100, 300));
		Tap(Row(20).m_GetRewardBtn);
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.SvBell) == sv + 300, 300));
		Assert.Equal(sv + 300, Harness.Record.SvBell);
		Assert.Equal(20, Harness.Record.Bros[0].RewardLv);
	}

	/// <summary>The lobby map's guild gate (level 20): the guild list without a guild.</summary>
	static void GuildEntrance() => JobsShopsTests.Gate(DungeonMapType.Guild);

	static UI_Guild JoinThroughList(int guildIdx, int members)
	{
		GuildEntrance();
		Front<UI_GuildList>();
		GuildListItem item = null;
		// Earlier tests' guilds may fill the first pages: Refresh turns to the next.
		for (int page = 0; page < 5 && !Harness.RunUntil(() => (item = Array.Find(UnityEngine.Object.FindObjectsOfType<GuildListItem>(), g => g.guildIDX == guildIdx)) != null, 100); page++)
			Tap(Front<UI_GuildList>().m_RefreshBtn);
		Assert.NotNull(item);
		Assert.Equal(members, item.userCnt);
		// The page's guilds stand top down by members, then power, then index.
		var rows = UnityEngine.Object.FindObjectsOfType<GuildListItem>().OrderByDescending(g => g.transform.localPosition.y).ToList();
		Assert.Equal(rows.OrderByDescending(g => g.userCnt).ThenByDescending(g => g.guildPower).ThenBy(g => g.guildIDX), rows);
		// A row's detail shows that guild's info, without the own guild's exp-method and contribution buttons; the back key returns.
		Tap(item.m_DetailInfoBtn);
		Idle();
		var info = Front<GuildBattleEnemyInfo>();
		Assert.Equal((guildIdx, members, null, null), (Harness.s_web.FindGuild(info.m_GuildInfo.m_GuildName.text)?.Idx, info.guildData.guildUserList.Count, info.m_GuildInfo.ViewExpGetMethodBtn, info.m_GuildInfo.ContributionRatioBtn));
		UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
		Idle();
		var list = Front<UI_GuildList>();
		// The make tab hides the search panel: no row's Join, no Refresh is shown or taken; the search tab shows them again.
		Tap(list.m_MenuTapBtn[1]);
		Assert.DoesNotContain(true, new[] { item.m_JoinBtn, list.m_RefreshBtn, list.m_SearchBtn }.Select(b => b.gameObject.activeInHierarchy || b.SimulateClick()));
		Tap(list.m_MenuTapBtn[0]);
		Tap(item.m_JoinBtn);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => UserMain.instance.GuildIdx == guildIdx, 300));
		return Front<UI_Guild>();
	}

	[Fact]
	public void GuildListJoinsAnOpenGuildAndOpensTheGuildScreen()
	{
		LobbyAt(20);
		var leader = NewPlayer("Leader");
		PostAs(leader, "CreateBldAlc", "\"GudNm\":\"Wolves\",\"GudDec\":\"hi\"");
		Assert.NotEqual(0, leader.GuildIdx);
		// Lynxes, founded after Wolves, has two members: the list puts it above (most members first).
		var lynx = NewPlayer("Lynx");
		PostAs(lynx, "CreateBldAlc", "\"GudNm\":\"Lynxes\"");
		PostAs(NewPlayer("Cub"), "BldAlcJoin", "\"GudIdx\":" + lynx.GuildIdx);
		JoinThroughList(leader.GuildIdx, 1);
		Assert.Equal(leader.GuildIdx, Harness.Record.GuildIdx);
		Assert.IsType<UI_Guild>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.guildUserList.Count == 2, 300));
		Assert.Equal("Wolves", GuildManager.instance.myGuildData.name);
		// Loading the guild joins its socket room, so guild chat comes back to the guild tab.
		var chat = OpenChat();
		Tap(chat.m_aTabBtn[3]);
		Type(chat.m_InputText, "hi wolves");
		Assert.True(SockWait(() => HasLine(ChattingKind.Guild, "hi wolves")));
	}

	static UI_Guild CreateGuildThroughList(string name)
	{
		GuildEntrance();
		var ui = Front<UI_GuildList>();
		Harness.RunUntil(() => NetManager.instance.bConnecting, 30);
		Assert.True(Harness.RunUntil(() => !NetManager.instance.bConnecting, 300));
		long gold = Harness.Record.Gold;
		Tap(ui.m_MenuTapBtn[1]);
		Type(ui.m_NameInputText, name);
		Tap(ui.m_GuildMakeBtn);
		Assert.True(Harness.RunUntil(() => UserMain.instance.GuildIdx != 0, 300));
		// The cost comes from the list reply (1000 gold).
		Assert.Equal(gold - 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(gold - 1000, Harness.Record.Gold);
		Assert.Equal(UserMain.instance.GuildIdx, Harness.Record.GuildIdx);
		// The reply opens the guild screen.
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.name == name, 300));
		return Front<UI_Guild>();
	}

	[Fact]
	public void GuildCreatedThenLeaderSetsApprovalAcceptsAndRejectsApplicantsAndSeesMembersOnline()
	{
		// Out of the guild battle hours (20:00 to 22:00), when a unit may be dispatched.
		try { GuildManagedAtTen(); }
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
	}

	static void GuildManagedAtTen()
	{
		LobbyAt(20, p => Harness.s_web.ClockAhead = DateTime.Today.AddHours(10) - DateTime.Now);
		var guild = CreateGuildThroughList("Hawks");
		Assert.True(GuildManager.instance.myGuildData.isLeader);

		// Options: a rename (confirmed) is refused when the typed name is taken or empty, as at
		// creation; a free one is stored as typed for 50 gems. An intro is stored as typed; the join
		// type goes from open (1) to approval (0).
		Tap(guild.m_GuildOptionBtn);
		var option = UnityEngine.Object.FindObjectOfType<GuildOption>();
		PostAs(NewPlayer("Namer"), "CreateBldAlc", "\"GudNm\":\"Taken\"");
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		Tap(option.m_ChangeNameBtn);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		var win = UnityEngine.Object.FindObjectOfType<ChangeGuildInfoWindow>();
		foreach (string refused in new[] { "Taken", "" })
		{
			Type(win.m_SearchText, refused);
			Tap(win.m_OKBtn);
			Idle();
			Assert.Equal(NetManager.instance.ErrText.getResultCodeMsg(803), PopUpManager.instance.getLastPopUp().popupData.subtext);
		}
		Type(win.m_SearchText, "Kites");
		Tap(win.m_OKBtn);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.name == "Kites", 300));
		Assert.Equal("Kites", option.m_GuildNameText.text);
		Assert.Equal((gems - 50, gems - 50), (UserMain.instance.playerPoint(MoneyType.GoBell), (long)Harness.Record.GoBell));
		Tap(option.m_ChangeIntroBtn);
		win = UnityEngine.Object.FindObjectOfType<ChangeGuildInfoWindow>();
		Type(win.m_SearchText, "We fly high");
		Tap(win.m_OKBtn);
		Tap(option.m_JoinType_RB);
		Tap(option.m_OutBtn);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.joinType == 0, 300));
		Assert.Equal(("Kites", "We fly high"), (Harness.s_web.FindGuild("Kites").Name, Harness.s_web.FindGuild("Kites").Intro));

		var a = NewPlayer("Applicant");
		var b = NewPlayer("Rejected");
		PostAs(a, "BldAlcJoin", "\"GudIdx\":" + Harness.Record.GuildIdx);
		PostAs(b, "BldAlcJoin", "\"GudIdx\":" + Harness.Record.GuildIdx);
		Assert.Equal(0, a.GuildIdx);

		Tap(guild.m_GuildRecruitBtn);
		var recruits = UnityEngine.Object.FindObjectOfType<RecruitWindow>();
		RecruitListItem[] rows = null;
		Assert.True(Harness.RunUntil(() => (rows = UnityEngine.Object.FindObjectsOfType<RecruitListItem>()).Length == 2, 300));
		Tap(Array.Find(rows, r => r.userID == a.UserID).m_AcceptBtn);
		Assert.True(Harness.RunUntil(() => a.GuildIdx == Harness.Record.GuildIdx, 300));
		Tap(Array.Find(rows, r => r.userID == b.UserID).m_RejectBtn);
		Assert.True(Harness.RunUntil(() => UnityEngine.Object.FindObjectsOfType<RecruitListItem>().Length == 0, 300));
		Assert.Equal(0, b.GuildIdx);
		Assert.True(recruits.m_NullText.gameObject.activeSelf);

		// Closed, the guild screen comes back and reloads two members; the socket's online list holds
		// the player.
		Tap(recruits.m_OutBtn);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.guildUserList.Count == 2, 300));
		Assert.True(SockWait(() => GuildManager.instance.GuildContLst.ContainsKey((int)UserMain.instance.UserID)));

		// The own card: hero 2 dispatched in the guild, and the card still shows it after a restart,
		// at its level.
		Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<GuildUnitIconObj>(), c => c.userData != null && c.userData.bMyUnit).m_Collider);
		var mine = Front<GuildMyInfoWindow>();
		Tap(Array.Find(mine.GetComponentsInChildren<Unit_IconObj>(), u => u.m_Data != null && u.m_Data.unitTableID == 2).m_UnitIconObj);
		Tap(mine.m_OKBtn);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => Harness.Record.DspMonIdx == 2, 300));
		Harness.Record.Units[2].MonLv = 7;
		Harness.Restart(true);
		JobsShopsTests.Gate(DungeonMapType.Guild);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData?.get_MyGuildUserData() != null, 300));
		UnitData unit = GuildManager.instance.myGuildData.get_MyGuildUserData().guildUnitData.unitData;
		Assert.Equal((2, 7), (unit.unitTableID, (int)unit.level));
	}

	[Fact]
	public void GuildCheerSpendsGoldOrGemsOncePerMemberAndCheerPointsAreClaimed()
	{
		// A VIP 2 team cheers twice a day.
		LobbyAt(20, p => p.VIPLv = 2);
		var mate = NewPlayer("Mate");
		PostAs(mate, "CreateBldAlc", "\"GudNm\":\"Crows\"");
		// Three cheers short of level 2 (table 21's level 1 row).
		Harness.s_web.FindGuild("Crows").Exp = 997;
		var hen = NewPlayer("Hen");
		PostAs(hen, "BldAlcJoin", "\"GudIdx\":" + mate.GuildIdx);
		var guild = JoinThroughList(mate.GuildIdx, 2);
		// Neither may cheer on the day they joined; both joined yesterday here.
		Harness.Record.GuildJoined = mate.GuildJoined = DateTime.Today.AddDays(-1);
		PostAs(mate, "BldAlcUserEncg", "\"EncgUserIDLst\":[" + UserMain.instance.UserID + "],\"EncgKind\":2");
		// The guild screen that the join opened loads the guild after this: a gem cheer's 20 points.
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.encouragePoint == 20, 300));

		long gold = UserMain.instance.playerPoint(MoneyType.Gold), gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		long wt = UserMain.instance.playerPoint(MoneyType.WtBell);
		Tap(guild.m_GuildTopMenu.m_aBtn[3]);
		var ui = Front<UI_GuildEncourage>();
		Assert.Equal("20", ui.m_RewardCntText.text);
		// Hen's row: its window offers 50 gems for 20 stamina.
		EncourageListItem Row(long id) => Array.Find(UnityEngine.Object.FindObjectsOfType<EncourageListItem>(), r => r.userData.userID == id);
		Tap(Row(hen.UserID).m_EncourageBtn);
		var window = UnityEngine.Object.FindObjectOfType<EncourageWindow>();
		Assert.Equal("50", window.m_GoBellEncouragePrice.text);
		Tap(window.m_GoBellEncourageBtn);
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.GoBell) == gems - 50, 300));
		Assert.Equal((gems - 50, wt + 20, 20), (Harness.Record.GoBell, Harness.Record.WtBell, hen.CheerPoints));
		Assert.Equal(wt + 20, UserMain.instance.playerPoint(MoneyType.WtBell));
		// All the others (the mate) with gold.
		Tap(ui.BtnEncourageAll);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.Gold) == gold - DefineClass.ENCOURAGE_GOLD, 300));
		Assert.Equal(wt + 25, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(5, mate.CheerPoints);
		Assert.False(Row(mate.UserID).m_EncourageBtn.gameObject.activeSelf);
		Assert.False(Row(hen.UserID).m_EncourageBtn.gameObject.activeSelf);

		Tap(ui.m_RewardBtn);
		Assert.True(Harness.RunUntil(() => ui.m_RewardCntText.text == "0", 300));
		Assert.Equal(wt + 45, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.Equal(wt + 45, Harness.Record.WtBell);

		Tap(ui.m_RewardHisBtn);
		var his = Front<UI_GuildEncourageHis>();
		Assert.True(Harness.RunUntil(() => UnityEngine.Object.FindObjectOfType<EncourageHisListItem>() != null, 300));
		Assert.False(his.m_EmptyText.gameObject.activeSelf);
		// The mate's gem cheer, by name.
		Assert.Contains(mate.NickName, UnityEngine.Object.FindObjectOfType<EncourageHisListItem>().m_InfoText.text);

		// Back on the guild screen: each cheer brought the guild one exp; the contribution list ranks
		// members by it.
		Back();
		Back();
		Assert.Same(guild, Front<UI_Guild>());
		Tap(guild.m_GuildInfo.ContributionRatioBtn);
		var ratio = UnityEngine.Object.FindObjectOfType<UI_GuildContributionRatio>();
		// Hidden from its first frame until the list is in.
		Harness.Settle(5);
		Assert.True(ratio.gameObject.activeSelf);
		// The guild reached level 2 (1000 exp on the server) and counts to level 3's 3000.
		Assert.Equal(("1000/3000", "2", 2), (ratio.TxtExp.text, ratio.TxtLevel.text, Harness.s_web.FindGuild("Crows").Lv));
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ContributionRatioItem>().Length);
		// How guild exp is earned: five ways, one exp a deed; a member's row shows what each way
		// brought (the mate: a cheer).
		Tap(ratio.BtnGetExpMethod);
		var ways = UnityEngine.Object.FindObjectOfType<UI_GuildExpGetMethod>();
		Assert.Equal(new[] { "1", "1", "1", "1", "1" }, ways.TxtValueList.ConvertAll(t => t.text));
		Assert.All(ways.TxtClassficationList.Concat(ways.TxtContentList), t => Assert.NotEmpty(t.text));
		Tap(ways.BtnExit);
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<ContributionRatioItem>(), r => r.TxtNickname.text == mate.NickName).BtnDetailInfo);
			Assert.True(Harness.RunUntil(() => (ways = UnityEngine.Object.FindObjectOfType<UI_GuildExpGetMethod>()) != null, 300));
		}));
		Assert.Contains(mate.NickName, ways.TxtUserInfo.text);
		Assert.Equal(new[] { "1", "0", "0", "0", "0" }, ways.TxtValueList.ConvertAll(t => t.text));
		Tap(ways.BtnExit);
		// Its buff screen lists level 2's seven effects, level 1's five (table 21).
		Tap(ratio.BtnCheckBuff);
		var buff = UnityEngine.Object.FindObjectOfType<UI_GuildBuffCheck>();
		Assert.Equal("- " + string.Format(TextData.GuildBuffText[5], 2f), buff.TxtEffList[0].text);
		Assert.All(buff.TxtEffList, t => Assert.NotEmpty(t.text));
		Tap(buff.BtnLeft);
		Assert.Equal(5, buff.TxtEffList.FindAll(t => t.text != "").Count);
	}

	[Fact]
	public void GuildRankingTabListsGuildsByPointsAfterTheOwnGuildRow()
	{
		LobbyAt(20);
		var rival = NewPlayer("Rival");
		PostAs(rival, "CreateBldAlc", "\"GudNm\":\"Bears\"");
		var host = NewPlayer("Host");
		PostAs(host, "CreateBldAlc", "\"GudNm\":\"Foxes\"");
		Harness.s_web.FindGuild("Bears").Points = 200;
		Harness.s_web.FindGuild("Foxes").Points = 50;
		var guild = JoinThroughList(host.GuildIdx, 1);
		Assert.True(Harness.RunUntil(() => GuildManager.instance.myGuildData.name == "Foxes", 300));

		// The guild screen's ranking tab opens the ranking's guild tab on its guild battle list.
		Tap(guild.m_GuildTopMenu.m_aBtn[4]);
		var ui = Front<UI_Ranking>();
		var tab = RankingSmallTabType.GuildBattle;
		Assert.True(Harness.RunUntil(() => RankBattleManager.instance.haveRanking(RankingTabType.Guild, tab) && ui.m_Scroll.gameObject.activeSelf, 300));
		var list = RankBattleManager.instance.getRankList(RankingTabType.Guild, tab);
		Assert.True(list[0].isMyRank);
		Assert.Equal(("Foxes", 2, 50), (list[0].GuildName, list[0].GuildRanking, list[0].GuildRankingPoint));
		// The guild screen showed the same place.
		Assert.Equal(2, GuildManager.instance.myGuildData.rankNum);
		Assert.Equal(("Bears", 1), (list[1].GuildName, list[1].GuildRanking));
		Assert.Equal(("Foxes", 2), (list[2].GuildName, list[2].GuildRanking));
		// The week tabs are named after the six guild raid boss stages.
		Assert.Equal("Stage 24646", ui.m_aSubTapEasyText[(int)RankingSmallTabType.GuildBossWeekReward6].text);
	}

	[Fact]
	public void GuildBattleListsRivalsSetsTheOrderAndAFightLootsTheirPoints()
	{
		try { GuildBattleAtHalfPastEight(); }
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
	}

	static void GuildBattleAtHalfPastEight()
	{
		// A main party needs five units: the record holds two more. Battles run 20:00 to 22:00 by the
		// client's clock, which the server's sets at sign-in. Hero 1 (level 10) has stood in the
		// guild since 17:30, transcended twice.
		LobbyAt(20, p =>
		{
			p.Units[1].TrsCnt = 2;
			p.Units[12] = new GameServer.OwnedUnit { MonIdx = 12 };
			p.Units[26] = new GameServer.OwnedUnit { MonIdx = 26 };
			p.DspMonIdx = 1;
			p.DspTime = DateTime.Today.AddHours(17.5);
			Harness.s_web.ClockAhead = DateTime.Today.AddHours(20.5) - DateTime.Now;
		});
		var rival = NewPlayer("Raider");
		foreach (var u in rival.Units.Values) u.PmtRare = 3;
		PostAs(rival, "CreateBldAlc", "\"GudNm\":\"Ravens\"");
		// Three members: each stands on its own spot of the field.
		foreach (var nick in new[] { "Crow", "Rook" })
		{
			var member = NewPlayer(nick);
			foreach (var u in member.Units.Values) u.PmtRare = 3;
			PostAs(member, "BldAlcJoin", "\"GudIdx\":" + rival.GuildIdx);
		}
		Harness.s_web.FindGuild("Ravens").Points = 40;
		var guild = CreateGuildThroughList("Owls");

		Tap(guild.m_GuildTopMenu.m_aBtn[1]);
		var ui = Front<UI_GuildBattle>();
		GuildBattleListItem row = null;
		// Guilds of earlier tests on the shared server may be listed too: the rival's row is looked up by name.
		Assert.True(Harness.RunUntil(() => (row = System.Array.Find(UnityEngine.Object.FindObjectsOfType<GuildBattleListItem>(), x => x.m_GuildName.text.StartsWith("Ravens"))) != null, 300));
		Assert.Equal(3, GuildManager.instance.guildBattleCount);
		// The rival's power (each member's heroes: levels 10, 1 and 1); the points the guild made
		// today: hero 1's level for each of its three hours.
		Assert.Equal(3600, GuildManager.instance.battleEnemyList.Find(x => x.name == "Ravens").totalBattlePoint);
		Assert.Equal(30, GuildManager.instance.makeBlk);
		// The coin button: coins made, looted and lost today and their net.
		Tap(ui.m_BlkMakeInfoBtn[0]);
		var coins = Assert.IsType<GuildBattleCoinInfoPopup>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(new[] { "30", "0", "0", "30" }, Array.ConvertAll(coins.m_BlkNumText, t => t.text));
		Tap(coins.m_BackBtn);
		Assert.Null(PopUpManager.instance.getLastPopUp());
		// A list refresh costs the first tier of shop 16 (20 gems).
		long gems = UserMain.instance.playerPoint(MoneyType.GoBell);
		Assert.Equal("20", ui.m_ResetPointText.text);
		Tap(ui.m_ListResetBtn);
		Assert.True(Harness.RunUntil(() => UserMain.instance.playerPoint(MoneyType.GoBell) == gems - 20, 300));
		Assert.Equal(1, Harness.Record.GbResets);

		// The leader's battle order, saved from the order screen.
		Tap(ui.m_FirstTeamBtn);
		var order = Front<GuildBattleFirstTeamSetUI>();
		Tap(order.m_GuildUnitIconStartTr.GetComponentInChildren<GuildUnitIconObj>().m_Collider);
		Tap(order.m_SetBtn);
		Assert.True(Harness.RunUntil(() => Harness.s_web.FindGuild("Owls").Vanguard.Count == 1, 300));
		Assert.Equal(1, Harness.s_web.FindGuild("Owls").Vanguard[0]);
		Tap(order.m_OutBtn);

		row = System.Array.Find(UnityEngine.Object.FindObjectsOfType<GuildBattleListItem>(), x => x.m_GuildName.text.StartsWith("Ravens"));
		Tap(row.m_AttackBtn);
		var battle = Front<UI_GuildBattleEnter>();
		Assert.Equal("Ravens", GuildManager.instance.enemyGuildData.name);
		Tap(battle.m_AutoSetBtn);
		Tap(battle.m_StartBtn);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.LoadGuildBattle, 300));
		Assert.Equal(5, GameData.battlePartyList.Count);
		Assert.Equal(new[] { "Raider", "Crow", "Rook" }, GuildManager.instance.enemyGuildUnitList.Select(u => u.userNick));
		Assert.Equal(2, Harness.Record.GbTickets);

		// Fought on the engine's frames: five against the rival's three. Its end report loots a guild
		// point and a black coin for each kill.
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_GuildBattle, 6000), "" + BattleManager.instance.battleState);
		Assert.Equal(3, BattleManager.instance.m_nGuildBattleKillCount);
		// The rival's hero shows its grade from the record: grade 3's frame and its level.
		var foe = ((Result_GuildBattle)UIManager.instance.NowUiBase()).m_EnemyTeamUnitIconTr.GetComponentInChildren<Unit_IconObj>();
		Assert.Equal(("Hero_thumbnail_3", true), (foe.m_Border.CurrentSprite.name, foe.m_Level.gameObject.activeSelf));
		Assert.Equal(37, Harness.s_web.FindGuild("Ravens").Points);
		Assert.Equal((3L, 3), (UserMain.instance.playerPoint(MoneyType.BlkCo), GuildManager.instance.getGuildPoint));
		// And the fight brings the guild an exp, the fighter's by the guild battle way.
		Assert.Equal((1, 1), (Harness.s_web.FindGuild("Owls").Exp, Harness.Record.GuildExpBy[1]));

		// Back in the lobby the guild battle screen comes back; its third menu button opens the log.
		Tap(((Result_GuildBattle)UIManager.instance.NowUiBase()).m_OkBtn);
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UI_GuildBattle, 300));
		Tap(Front<UI_GuildBattle>().m_BtnArr[2]);
		Assert.True(Harness.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuildBattleHistoryListItem>() != null, 300));
		// The attacker's hero shows its promotion grade and transcend count, as owned.
		var fighter = UnityEngine.Object.FindObjectOfType<GuildBattleHistoryListItem>().GetComponentInChildren<Unit_IconObj>().m_Data;
		Assert.Equal((1, 2), ((int)fighter.upgradeNum, (int)fighter.TranscendCount));
		// The guild screen loads its members again: the battle's reward rows show the points looted.
		Back();
		Back();
		Tap(Front<UI_Guild>().m_GuildTopMenu.m_aBtn[1]);
		Tap(Front<UI_GuildBattle>().m_RewardRuleBtn);
		Assert.Equal("3", Assert.Single(UnityEngine.Object.FindObjectsOfType<GuildBattleUserRewardListItem>()).m_LootNumText.text);
	}

	[Fact]
	public void FriendsScreenOpensOnRecommendationsAndRefusesTheFriendsTabWithoutFriends()
	{
		Harness.ToLobby();
		var buddy = NewPlayer("Pal");
		// Three tabs (recommend, friends, bond rewards) and their buttons, in BroTabType order.
		var ui = OpenFriends();
		Assert.True(ui.m_aBroUIBase[0].gameObject.activeSelf);
		Assert.False(ui.m_aBroUIBase[1].gameObject.activeSelf);
		Assert.True(Harness.RunUntil(() => BroManager.instance.recBroDataList.Exists(b => b.UserID == buddy.UserID), 300));
		Tap(ui.m_aBotBtn[1]);
		Assert.Equal(TextData.PopUpText[103], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Assert.True(ui.m_aBroUIBase[0].gameObject.activeSelf);
		Tap(ui.m_aBotBtn[2]);
		Assert.True(ui.m_aBroUIBase[2].gameObject.activeSelf);
		Assert.False(ui.m_aBroUIBase[0].gameObject.activeSelf);
	}

	[Fact]
	public void ChatWindowShowsIncomingLinesAndRefusesSendingBelowLevelTen()
	{
		Harness.ToLobby();
		Assert.True(SockWait(() => NetSockets.instance.ConnectCheck()));
		// Five tabs (channel, lobby, whisper, guild, system: ChattingKind order) with sprite and label.
		var ui = OpenChat();
		Assert.Equal(TextData.ChattingText[5], ui.m_aTabBtnText[3].text);
		var other = NewPlayer("Talker");
		using var sock = new SockUser((int)other.UserID, other.NickName);
		sock.Say("hi all");
		Assert.True(SockWait(() => Row(ui, "hi all") != null));

		// A player under level 10 may not talk; the line is not sent.
		Type(ui.m_InputText, "me too");
		Assert.Equal(string.Format(TextData.PopUpText[4], 10), PopUpManager.instance.getLastPopUp().popupData.subtext);
		Harness.RunUntil(() => false, 30);
		Assert.False(HasLine(ChattingKind.Chanel, "me too"));

		// No guild: the guild tab is refused; the system tab hides the input box.
		Tap(ui.m_aTabBtn[3]);
		Assert.Equal(TextData.PopUpText[88], PopUpManager.instance.getLastPopUp().popupData.subtext);
		Tap(ui.m_aTabBtn[4]);
		Assert.False(ui.MsgInputBoxObj.activeSelf);
		Assert.Equal(ChattingKind.System, GameData.ChattingTab);
	}

	/// <summary>
	/// A web address in front of the stand-in server: its control page lists the server with this
	/// address, and requests go on to the server until the test scripts the replies (null: never
	/// answer); then it keeps each request's name and data.
	/// </summary>
	sealed class ScriptedWeb : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		public Func<string, string> Reply;
		public readonly List<(string name, string data)> Requests = new List<(string, string)>();
		public readonly string Url;
		public string ControlUrl => Url.Replace("/game", "/control_web/GetServerList.php");
		public ScriptedWeb()
		{
			string server = Harness.s_web.WebURL;
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Url = "http://127.0.0.1:" + port + "/game";
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_listener.Start();
			new System.Threading.Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext ctx = m_listener.GetContext();
						string[] seg = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
						string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
						string data = body.StartsWith("data=") ? WebUtility.UrlDecode(body.Substring(5).Split('&')[0]) : body;
						string reply;
						if (Reply == null)
						{
							string to = server.Replace("/game", "") + ctx.Request.Url.PathAndQuery;
							reply = s_http.PostAsync(to, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result.Replace(server, Url);
						}
						else
						{
							lock (Requests) Requests.Add((seg[seg.Length - 1], data));
							reply = Reply(seg[seg.Length - 1]);
						}
						if (reply == null) continue;
						byte[] b = Encoding.UTF8.GetBytes(reply);
						ctx.Response.OutputStream.Write(b, 0, b.Length);
						ctx.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}
		public int Count(string name) { lock (Requests) return Requests.FindAll(r => r.name == name).Count; }
		public List<string> Names() { lock (Requests) return Requests.ConvertAll(r => r.name); }
		public void Dispose() { m_listener.Abort(); }
	}

	/// <summary>The game started at a scripted web address's control page, signed in to the lobby through it.</summary>
	static ScriptedWeb ToLobbyThrough()
	{
		Harness.StartGame();
		var web = new ScriptedWeb();
		URLData.m_BaseURL = web.ControlUrl;
		Harness.SignIn();
		Assert.Equal(web.Url, URLData.WebServerURL);
		return web;
	}

	[Fact]
	public void FailedReplyDropsTheQueuedRequestsAndIsReportedByErrLog()
	{
		using var web = ToLobbyThrough();
		// The friends list answers a page that is not JSON (1000 characters), the recommendations an
		// error code.
		web.Reply = name => name == "MyBroLst" ? new string('x', 1000) : name == "BroLstRecm" ? "{\"ErrCode\":7}" : "{\"Data\":{\"ResultCode\":0}}";
		// The friends screen asks for its friends list, then the recommendations: the failed first
		// drops the queued second.
		var bro = OpenFriends();
		Assert.True(Harness.RunUntil(() => web.Count("ErrLog") == 1, 300));
		Harness.RunUntil(() => false, 10);
		Assert.Equal(new[] { "MyBroLst", "ErrLog" }, web.Names());
		using (var log = System.Text.Json.JsonDocument.Parse(web.Requests[1].data))
		{
			Assert.Equal((int)NetRequest.MyBroLst, log.RootElement.GetProperty("protocol").GetInt32());
			Assert.Equal(new string('x', 320), log.RootElement.GetProperty("receive").GetString());
			Assert.Equal(UserMain.instance.UserID, log.RootElement.GetProperty("UserID").GetInt64());
		}

		// The recommend tab's refresh asks again; the error code is reported too.
		Tap(((BroListUI)bro.m_aBroUIBase[0]).m_RefreshBtn);
		Assert.True(Harness.RunUntil(() => web.Count("ErrLog") == 2, 300));
		Assert.Equal(new[] { "MyBroLst", "ErrLog", "BroLstRecm", "ErrLog" }, web.Names());
		using (var log = System.Text.Json.JsonDocument.Parse(web.Requests[3].data))
			Assert.Equal("{\"ErrCode\":7}", log.RootElement.GetProperty("receive").GetString());
	}

	[Fact]
	public void ClockFollowsTheServerTimeGapAndZeroTimesMeanNone()
	{
		// The sign-in asks for the server's time: its clock runs 90 s ahead.
		try { LobbyAt(1, p => Harness.s_web.ClockAhead = TimeSpan.FromSeconds(90)); }
		finally { Harness.s_web.ClockAhead = TimeSpan.Zero; }
		Assert.True(Harness.RunUntil(() => TimeManager.instance.timeGapSec > 0, 300));
		Assert.InRange(TimeManager.instance.timeGapSec, 88, 91);
		Assert.InRange((TimeManager.instance.Now - DateTime.Now).TotalSeconds, 88, 91);
		Assert.Equal(DateTime.MinValue, TimeManager.instance.ParseExact(""));
		Assert.Equal(DateTime.MinValue, TimeManager.instance.ParseExact("0000-00-00 00:00:00"));
		Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), TimeManager.instance.ParseExact("2020-01-02 03:04:05"));
	}

	[Fact]
	public void IdleHeartbeatAfterSixMinutesAndUnansweredRequestRetriesThenRelogsIn()
	{
		using var silent = ToLobbyThrough();
		silent.Reply = name => null;
		Time.timeScale = 30f;	// one engine second a frame
		Harness.RunUntil(() => !NetManager.instance.bConnecting, 100);
		float t0 = Time.time;
		Harness.RunUntil(() => Time.time - t0 >= 355f, 400);
		Assert.Equal(0, silent.Count("HeartBeat"));
		Assert.True(Harness.RunUntil(() => NetManager.instance.getNowNetReq == NetRequest.HeartBeat, 20));
		Assert.InRange(Time.time - t0, 360f, 362f);
		// The request is in flight; its arrival takes real time, not frames.
		Assert.True(System.Threading.SpinWait.SpinUntil(() => silent.Count("HeartBeat") == 1, 5000));

		// No answer: the retry popup comes 20 s (engine time) after the send, not before.
		float t1 = Time.time;
		PopupControl Retry() => PopUpManager.instance.getLastPopUp() is PopupControl c && c.popupData.subtext == TextData.PopUpText[2] ? c : null;
		Assert.True(Harness.RunUntil(() => Retry() != null, 40));
		Assert.InRange(Time.time - t1, 19f, 22f);
		var pop = Retry();
		Assert.Equal(PopupType.Choise, pop.popupData.type);
		pop.TouchYesButton();
		Assert.True(SockWait(() => silent.Count("HeartBeat") == 2));
		Assert.True(Harness.RunUntil(() => Retry() != null && Retry() != pop, 420));

		// "No" drops the request and logs in again from the title.
		Time.timeScale = 1f;
		Retry().TouchBackButton();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState != MainState.Menu, 300));
		Assert.Equal(NetRequest.BaseURL, NetManager.instance.getNowNetReq);
	}
}
