// The stand-in game server (not the game's own server): a console program on 127.0.0.1 that serves
// the control page's server list, the web API at {WebServerURL}/{category}/{request}/ and the
// real-time socket, with the player records in memory and the data tables from tables/<id>.json.
//
// usage: GameServer [port] [socketPort]   (or env GAMESERVER_PORT / GAMESERVER_SOCKET_PORT; 0 = free)
// env GAMESERVER_NICKNAME_REQUIRED=1: registering without a nickname is refused (rc 103).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = setting(args, 0, "GAMESERVER_PORT");
			int socketPort = setting(args, 1, "GAMESERVER_SOCKET_PORT");
			if (port == 0) port = freePort();
			if (socketPort == 0) socketPort = freePort();

			string tableDir = Path.Combine(AppContext.BaseDirectory, "tables");
			if (!Directory.Exists(tableDir)) tableDir = Path.Combine(Directory.GetCurrentDirectory(), "tables");

			WebServer web = new WebServer(port, socketPort, tableDir);
			SocketServer sock = new SocketServer(socketPort, tableDir) { Web = web };
			sock.Start();
			web.Start();

			Console.WriteLine("GameServer control: " + web.ControlURL);
			Console.WriteLine("GameServer web:     " + web.WebURL);
			Console.WriteLine("GameServer socket:  127.0.0.1:" + socketPort);
			Console.Out.Flush();

			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		static int setting(string[] args, int index, string env)
		{
			string s = args.Length > index ? args[index] : Environment.GetEnvironmentVariable(env);
			int v;
			return int.TryParse(s, out v) ? v : 0;
		}

		static int freePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}
	}

	/// <summary>
	/// One player on this server, keyed by the platform id (KakaoID) the client signs in with.
	/// </summary>
	public partial class Player
	{
		public long UserID;
		public string KakaoID;
		public string NickName;
		public string SessionID = "";
		public int LgnChn;
		public int LggCd;
		public int Level = 1;
		public long Exp = 0;
		public long Gold = 10000;
		public int GoBell = 300;
		public int WtBell = 30;
		public int SvBell = 0;
		public int SkPo = 10;
		public int RepMonIdx = 0;
		public int BdIdx;
		public int AcmBagSize = 10;
		public int VIPLv = 0;
		public int VIPP = 0;
		public DateTime JoinTime = DateTime.Now;
	}

	public partial class WebServer
	{
		const int ServerIndex = 1;
		const int GameVersion = 41;
		const int Unserved = 1;
		const int MaxTableID = 63;

		readonly HttpListener m_listener = new HttpListener();
		readonly int m_port, m_socketPort;
		readonly string m_tableDir;
		readonly object m_lock = new object();
		readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
		long m_nextUserID = 10001;
		/// <summary>How far the server's clock (its time answer) runs ahead of the machine's.</summary>
		public TimeSpan ClockAhead;

		/// <summary>
		/// Run on each record a sign-up makes, after the new-record defaults (a host's own defaults).
		/// </summary>
		public Action<Player> NewRecord;

		public WebServer(int port, int socketPort, string tableDir)
		{
			m_port = port;
			m_socketPort = socketPort;
			m_tableDir = tableDir;
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public Player FindPlayer(long userID)
		{
			lock (m_lock) foreach (Player p in m_players.Values) if (p.UserID == userID) return p;
			return null;
		}

		public string ControlURL { get { return "http://127.0.0.1:" + m_port + "/control_web/GetServerList.php"; } }
		public string WebURL { get { return "http://127.0.0.1:" + m_port + "/game"; } }

		public void Start()
		{
			m_listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext ctx = m_listener.GetContext();
					ThreadPool.QueueUserWorkItem(_ => serve(ctx));
				}
			}) { IsBackground = true }.Start();
		}

		void serve(HttpListenerContext ctx)
		{
			string reply;
			try
			{
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				Dictionary<string, object> req = readForm(body, ctx.Request.Url.Query);
				string[] seg = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
				if (ctx.Request.Url.AbsolutePath.Contains("GetServerList"))
				{
					reply = Json.Write(serverList());
				}
				else
				{
					string name = seg[seg.Length - 1];
					object data;
					lock (m_lock) data = answer(name, req);
					reply = Json.Write(new Dictionary<string, object> { { "Data", data } });
				}
				Console.WriteLine("<- " + ctx.Request.Url.AbsolutePath + " " + Json.Write(req));
			}
			catch (Exception e)
			{
				Console.WriteLine("error " + ctx.Request.Url + " : " + e);
				reply = Json.Write(new Dictionary<string, object> { { "ErrCode", 1 }, { "Msg", e.Message } });
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>
		/// PacketForm posts one field "data" holding a JSON object of the request's keys.
		/// </summary>
		static Dictionary<string, object> readForm(string body, string query)
		{
			Dictionary<string, object> req = new Dictionary<string, object>();
			foreach (string part in (body + "&" + query.TrimStart('?')).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
				string val = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
				if (key == "data" && val.StartsWith("{"))
				{
					foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)Json.Read(val)) req[kv.Key] = kv.Value;
				}
				else req[key] = val;
			}
			return req;
		}

		/// <summary>
		/// The servers of servers.json beside the tables (Index, Name, JoinOnOff, Status, SortNum, and
		/// for a closed one, Status 2, its Msg and Len); each one's web and socket addresses are this server's.
		/// </summary>
		List<object> serverList()
		{
			List<object> lst = (List<object>)Json.Read(File.ReadAllText(Path.Combine(m_tableDir, "servers.json")));
			foreach (Dictionary<string, object> s in lst) { s["WebUrl"] = WebURL; s["SocketIP"] = "127.0.0.1"; s["SocketPort"] = m_socketPort; }
			return lst;
		}

		static string str(Dictionary<string, object> req, string key) { object v; return req.TryGetValue(key, out v) && v != null ? v.ToString() : ""; }
		static long num(Dictionary<string, object> req, string key) { long l; return long.TryParse(str(req, key), out l) ? l : 0; }
		static string time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }
		// The server's clock in whole seconds, as the client reads it from time().
		DateTime nowSeconds() { DateTime now = DateTime.Now + ClockAhead; return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)); }
		static Dictionary<string, object> ok() { return new Dictionary<string, object> { { "ResultCode", 0 } }; }
		static Dictionary<string, object> rc(int code) { return new Dictionary<string, object> { { "ResultCode", code } }; }
		static Dictionary<string, object> dataList() { return new Dictionary<string, object> { { "Data", new List<object>() } }; }

		/// <summary>
		/// The player of a session request (UserID and SessionID), or null.
		/// </summary>
		Player sessionPlayer(Dictionary<string, object> req)
		{
			long uid = num(req, "UserID");
			foreach (Player p in m_players.Values)
				if (p.UserID == uid && p.SessionID == str(req, "SessionID")) return p;
			return null;
		}

		object answer(string name, Dictionary<string, object> req)
		{
			Dictionary<string, object> r;
			Player p;
			switch (name)
			{
				case "GetVersion":
					r = ok(); r["Version"] = GameVersion; r["MktUrl"] = "market://details"; r["TermsUrl"] = null;
					return r;

				case "GetSerTm":
					r = ok(); r["ServerTime"] = time(DateTime.Now + ClockAhead);
					return r;

				case "GetReferenceDBTime":
				{
					List<object> lst = new List<object>();
					for (int id = 1; id <= MaxTableID; id++) lst.Add(new List<object> { id, tableStamp(id) });
					r = ok(); r["RefTmLst"] = lst;
					return r;
				}

				case "GetReferenceDB":
				{
					// The reply holds only the tables: the client walks every value as a table.
					Dictionary<string, object> tables = new Dictionary<string, object>();
					string ids = str(req, "TableLst");
					if (ids == "") ids = str(req, "TableId");
					foreach (string s in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
						tables[s.Trim()] = table(int.Parse(s));
					return tables;
				}

				case "SetMemberCheck":
				{
					List<object> lst = new List<object>();
					if (m_players.TryGetValue(str(req, "KakaoID"), out p))
						lst.Add(new Dictionary<string, object> { { "ServerID", ServerIndex }, { "NkNm", p.NickName }, { "UserLv", p.Level }, { "RepMonIdx", p.RepMonIdx } });
					r = ok(); r["UserDataLst"] = lst;
					return r;
				}

				case "SetMemberLogin":
					if (RemovedAccounts.Contains(str(req, "KakaoID"))) return rc(107);
					if (!m_players.TryGetValue(str(req, "KakaoID"), out p)) return rc(105);
					p.SessionID = Guid.NewGuid().ToString("N");
					p.LgnChn = (int)num(req, "LgnChn");
					signIn(p);
					r = ok(); r["UserID"] = p.UserID; r["SessionID"] = p.SessionID;
					return r;

				case "SetMemberJoin":
				{
					string kakao = str(req, "KakaoID");
					if (m_players.ContainsKey(kakao)) return rc(104);
					string nick = str(req, "NickName");
					// With GAMESERVER_NICKNAME_REQUIRED=1 a player has to choose a name.
					if (nick == "" && Environment.GetEnvironmentVariable("GAMESERVER_NICKNAME_REQUIRED") == "1") return rc(103);
					foreach (Player o in m_players.Values)
						if (nick != "" && o.NickName == nick) return rc(103);
					p = new Player { UserID = m_nextUserID++, KakaoID = kakao, LgnChn = (int)num(req, "LgnChn"), LggCd = (int)num(req, "LggCd") };
					p.NickName = nick != "" ? nick : "Player" + p.UserID;
					m_players[kakao] = p;
					NewRecord?.Invoke(p);
					return ok();
				}

				case "ChgLgnChn":
				{
					p = sessionPlayer(req);
					if (p == null) return rc(1);
					string kakao = str(req, "KakaoID");
					if (m_players.ContainsKey(kakao) && m_players[kakao] != p) return rc(104);
					m_players.Remove(p.KakaoID);
					p.KakaoID = kakao;
					p.LgnChn = (int)num(req, "LgnChn");
					m_players[kakao] = p;
					return ok();
				}

				case "GetNotice2":
					return noticePages();

				case "ErrLog":
				case "HeartBeat":
					return ok();
			}

			p = sessionPlayer(req);
			if (p == null) return rc(1);

			switch (name)
			{
				case "GetPmtMtrList": r = ok(); r["PmtMtrLst"] = countRows(p.PmtMtr); return r;
				case "GetEtcItLst": r = ok(); r["EtcItLst"] = countRows(p.EtcIt); return r;
				case "GetUpMtrList": r = ok(); r["UpMtrLst"] = countRows(p.UpMtr); return r;
				case "GetMonLst": r = ok(); r["MonLst"] = monList(p).Concat(p.Pieces.Select(kv => (object)new OwnedUnit { MonIdx = kv.Key, EvIdx = 0, PmtRare = 0, SoStn = kv.Value }.form())).ToList(); return r;
				case "GetAlchemys": r = ok(); r["Alchemys"] = p.Acms.Cast<object>().ToList(); r["WearAlchemys"] = wornRows(p, id => true); return r;
				case "GetUserInfo": r = ok(); r["UserInfo"] = userInfo(p); r["GudInfo"] = new Dictionary<string, object> { { "GudIdx", p.GuildIdx } }; r["CbrFreCnt"] = p.CbrFreCnt; r["GwEvt"] = growEvent(p); r["RwdUITcLst"] = uiRewards(p); return r;
				case "SetUserInfo": p.LggCd = (int)num(req, "LggCd"); p.RepMonIdx = (int)num(req, "RepMonIdx"); p.BdIdx = (int)num(req, "BdIdx"); return ok();
				case "GetMonParties" when num(req, "PtnID") == 0: r = ok(); r["MonPartLst"] = new Dictionary<string, object>(); return r;
				case "Adv":
					r = ok();
					r["ComStgLst"] = p.StageStars.Select(st => (object)new List<object> { st.Key, st.Value }).ToList(); r["EnterStgLst"] = pveStageCounts(p, p.StgEnter);
					r["RstStgLst"] = pveStageCounts(p, p.StgEnterRs); r["GetBnsLst"] = p.StgBns.Select(stg => (object)new List<object> { stg, 1 }).ToList();
					return r;
				case "GetOcptGud": r = ok(); r["LastOcptGudLst"] = pveOcptHolders(); r["OcptRkRwdTm"] = time(DateTime.Today); return r;
			}

			p = sessionPlayer(req);
			object job = answerAccount(name, req, p) ?? answerUnits(name, req, p) ?? answerShops(name, req, p)
				?? answerBattle(name, req, p) ?? answerPvE(name, req, p) ?? answerPvP(name, req, p) ?? answerSocial(name, req, p);
			if (job != null) return job;
			// A request this server does not serve fails, and the client reports the code.
			Console.WriteLine("no answer of its own for " + name + ": ResultCode " + Unserved);
			return rc(Unserved);
		}

		Dictionary<string, object> userInfo(Player p)
		{
			return new Dictionary<string, object>
			{
				{ "NkNm", p.NickName }, { "UserLv", p.Level }, { "UserExp", p.Exp }, { "ActPw", p.PvpActPw },
				{ "Gold", p.Gold }, { "GoBell", p.GoBell }, { "WtBell", p.WtBell }, { "SvBell", p.SvBell },
				{ "SkPo", p.SkPo }, { "RepMonIdx", p.RepMonIdx }, { "BdIdx", p.BdIdx }, { "VIPLv", p.VIPLv }, { "VIPP", p.VIPP },
				{ "StgIdx", p.StgIdx }, { "EltStgIdx", p.EltStgIdx }, { "TribStgIdx", p.LastStage(PvETribe) }, { "OcptStgIdx", p.LastStage(PvECapture) }, { "TtlFlg", p.TtlFlg }, { "WtBellatime", time(DateTime.Now) }, { "SkPoTime", time(DateTime.Now) },
				{ "JoinTime", time(p.JoinTime) }, { "TrdStn", p.TrdStn }, { "ChallengeTowerRubyCnt", p.EternityStone }, { "ClrTk", p.ClrTk }, { "AcmBagSize", p.AcmBagSize }, { "AcmPwd", p.AcmPwd }, { "TeamSkTreeLst", p.TeamSkTree },
				{ "RsWkDgnCt", p.DgnRsTk.GetValueOrDefault(14) }, { "RsEquiDgnCt", p.DgnRsTk.GetValueOrDefault(15) },
				{ "PdCnt", p.PdCnt }, { "PdTime", time(DateTime.Now) }, { "ChShopBlc", true }, { "BuySkPCnt", p.BuySkPCnt },
				{ "TapInfo", p.TapLv.Select(t => (object)new List<object> { t.Key, t.Value }).ToList() },
				{ "GoldTwTk", p.DwTk }, { "DiaDwTk", p.DiaDwTk }, { "Gage", p.DrawGage }, { "GoGsCnt", p.GoGsCnt }, { "RsWtBellCnt", p.RsWtBellCnt },
				{ "GoldFreeTime", time(p.GoldFreeTime) }, { "GoBellFreeTime", time(p.GoBellFreeTime) }, { "SelCnt", p.SelCnt }, { "SelTime", time(p.SelTime) },
				{ "BlkCo", p.BlkCo }, { "RedCo", p.RedCo }, { "PvpTk", p.PvpTk },
			};
		}

		string tablePath(int id) { return Path.Combine(m_tableDir, id + ".json"); }

		/// <summary>
		/// A table file's stamp; a table without a file is empty and stamped "0".
		/// </summary>
		string tableStamp(int id)
		{
			string path = tablePath(id);
			if (!File.Exists(path)) return "0";
			Dictionary<string, object> t = (Dictionary<string, object>)Json.Read(File.ReadAllText(path));
			return t.ContainsKey("RefTm") ? t["RefTm"].ToString() : File.GetLastWriteTimeUtc(path).Ticks.ToString();
		}

		Dictionary<string, object> table(int id)
		{
			string path = tablePath(id);
			Dictionary<string, object> t = File.Exists(path)
				? (Dictionary<string, object>)Json.Read(File.ReadAllText(path))
				: new Dictionary<string, object> { { "Rows", new List<object>() } };
			t["TableId"] = id;
			t["RefTm"] = tableStamp(id);
			return t;
		}
	}

	/// <summary>
	/// JSON to and from plain objects: Dictionary, List, string, long, double, bool, null.
	/// </summary>
	public static class Json
	{
		public static object Read(string text) { return toObject(JsonDocument.Parse(text).RootElement); }

		static object toObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = toObject(p.Value);
					return d;
				}
				case JsonValueKind.Array:
				{
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) l.Add(toObject(i));
					return l;
				}
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long v; return e.TryGetInt64(out v) ? v : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Write(object o) { return JsonSerializer.Serialize(o); }
	}
}
