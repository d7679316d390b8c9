// The stand-in game server's answers for the social, guild and ranking jobs: mailbox,
// chat blocks, friends ("Bro"), guild list/create/join and the guild record.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// A letter: header, five (type, index, count) reward slots, date. PasIdx 23 is a friend invite.
	/// </summary>
	public class Post
	{
		public long Idx;
		public string From = "GM";
		public string Text = "";
		public int PasIdx = 1;
		public bool Read;
		public int[] Type = new int[5], Index = new int[5];
		public long[] Num = new long[5];
		public DateTime Time = DateTime.Now;
		public long FromUserID;
	}

	public class Bro
	{
		public int ConIdx;
		public long UserID;
		public DateTime GiftDay;
		public int StartLv;
		public int RewardLv;
	}

	public class Guild
	{
		public int Idx;
		public string Name, Intro = "", Notice = "";
		public long Leader;
		public int JoinType = 1, MinLv = 1, Points, Lv = 1, Exp;
		public long[] Subs = new long[2];
		public List<long> Members = new List<long>(), Recruits = new List<long>();
		public List<int> Vanguard = new List<int>();
		public int BattleGot, BattleLost;
		public List<List<object>> BattleHis = new List<List<object>>();
		/// <summary>The battle order packed 4 bits a slot: member list numbers (1-based).</summary>
		public long PackedVanguard() { long v = 0; for (int i = 0; i < Vanguard.Count && i < 15; i++) v |= (long)Vanguard[i] << (i * 4); return v; }
	}

	public partial class Player
	{
		public List<Post> Posts = new List<Post>();
		public Dictionary<long, string> ChatBlocks = new Dictionary<long, string>();
		public List<Bro> Bros = new List<Bro>();
		/// <summary>Friend history rows: number, the other's id, name and level, text, time.</summary>
		public List<List<object>> BroHistory = new List<List<object>>();
		public int GuildIdx;
		public DateTime GuildJoined;
		public int CheerPoints;
		/// <summary>
		/// The guild exp the member brought, one a deed, by way (the exp window's five rows): cheers,
		/// guild battle fights, guild boss raids, the fourth row's way, capture stages.
		/// </summary>
		public int[] GuildExpBy = new int[5];
		public int GuildExp { get { int n = 0; foreach (int e in GuildExpBy) n += e; return n; } }
		public DateTime CheerDay;
		public List<long> Cheered = new List<long>();
		public List<Dictionary<string, object>> CheerHistory = new List<Dictionary<string, object>>();
		public int GbTickets = 3, GbResets, GbEnterResets, GbKillsToday, GbKills, GbShift, GbLooted;
		public List<int> GbMatch = new List<int>();
		/// <summary>The unit dispatched to the guild (0: none, the representative hero stands) and since when.</summary>
		public int DspMonIdx;
		public DateTime DspTime;

		static long s_nextPost = 1;
		public Post AddPost(string from, int pasIdx, params long[] typeIndexNum)
		{
			Post post = new Post { Idx = s_nextPost++, From = from, PasIdx = pasIdx };
			for (int i = 0; i * 3 + 2 < typeIndexNum.Length && i < 5; i++)
			{
				post.Type[i] = (int)typeIndexNum[i * 3];
				post.Index[i] = (int)typeIndexNum[i * 3 + 1];
				post.Num[i] = typeIndexNum[i * 3 + 2];
			}
			Posts.Add(post);
			return post;
		}
	}

	public partial class WebServer
	{
		const int GuildCreateCost = 1000, GuildRenameCost = 50;
		readonly List<Guild> m_guilds = new List<Guild>();
		int m_nextBroCon = 1;

		public Guild FindGuild(string name)
		{
			lock (m_lock) return m_guilds.Find(g => g.Name == name);
		}

		/// <summary>A guild led by the player (also test input, set on the record before a login).</summary>
		public Guild FoundGuild(Player leader, string name)
		{
			lock (m_lock)
			{
				Guild g = new Guild { Idx = m_guilds.Count + 1, Name = name, Leader = leader.UserID };
				g.Members.Add(leader.UserID);
				m_guilds.Add(g);
				leader.GuildIdx = g.Idx;
				leader.GuildJoined = DateTime.Now;
				return g;
			}
		}

		public Player FindNick(string nick)
		{
			lock (m_lock) foreach (Player o in m_players.Values) if (o.NickName == nick) return o;
			return null;
		}

		Player byID(long id) { foreach (Player o in m_players.Values) if (o.UserID == id) return o; return null; }
		Guild guild(int idx) { return m_guilds.Find(g => g.Idx == idx); }

		/// <summary>Adds to a currency of the record and gives the new total (MoneyType numbers).</summary>
		static long addGoods(Player p, int type, long n)
		{
			switch (type)
			{
				case 2: return p.GoBell += (int)n;
				case 3: return p.Gold += n;
				case 5: return p.SvBell += (int)n;
				case 8: return p.WtBell += (int)n;
			}
			return n;
		}

		/// <summary>
		/// A letter's attachment into the record by the server's grant rules, its new total in the
		/// reply under the key that the claim's handler reads: a hero not held joins at the letter's
		/// count of stars (MonLst), one held comes as soul stones as a draw gives them (SoStn); soul
		/// stones, materials and items (SoStn, PmtMtrLst, UpMtrLst, EtcItLst); a currency that the
		/// record keeps (Goods).
		/// </summary>
		void claimAttachment(Player p, int type, int idx, long n, Dictionary<string, object> r)
		{
			string key;
			long total;
			if (type == 27 && !p.Units.ContainsKey(idx))
			{
				p.Units[idx] = new OwnedUnit { MonIdx = idx, EvIdx = (int)n, SoStn = count(p.Pieces, idx) };
				p.Pieces.Remove(idx);
				key = "MonLst"; total = n;
			}
			else if (type == 27 || type == 28) { key = "SoStn"; total = addPieces(p, idx, type == 27 ? DupSoStn : (int)n); }
			else if (type == 29 || type == 30 || type == 35)
			{
				Dictionary<int, int> bag = type == 29 ? p.PmtMtr : type == 30 ? p.UpMtr : p.EtcIt;
				total = bag[idx] = count(bag, idx) + (int)n;
				key = type == 29 ? "PmtMtrLst" : type == 30 ? "UpMtrLst" : "EtcItLst";
			}
			else if (type >= 2 && type <= 8) { key = "Goods"; idx = type; total = grant(p, type, 0, n); }
			else return;
			if (!r.ContainsKey(key)) r[key] = new List<object>();
			// One entry an item: a later letter's replaces its total.
			((List<object>)r[key]).RemoveAll(e => Convert.ToInt32(((List<object>)e)[0]) == idx);
			((List<object>)r[key]).Add(new List<object> { idx, total });
		}

		static List<object> postRow(Post o)
		{
			List<object> row = new List<object> { o.Idx.ToString(), o.From, o.Text, o.PasIdx, o.Read ? 1 : 0 };
			for (int i = 0; i < 5; i++) { row.Add(o.Type[i]); row.Add(o.Index[i]); row.Add(o.Num[i]); }
			row.Add(time(o.Time));
			return row;
		}

		/// <summary>Recommended/search row: UserID, name, level, VIP level, rep. unit, border, last login.</summary>
		static List<object> userRow(Player o) { return new List<object> { o.UserID, o.NickName, o.Level, o.VIPLv, o.RepMonIdx, 0, time(DateTime.Now) }; }

		List<object> broRow(Player p, Bro b)
		{
			Player o = byID(b.UserID);
			List<object> row = userRow(o);
			row.AddRange(new object[] { b.ConIdx, b.GiftDay == DateTime.Today ? 1 : 0, b.StartLv, b.RewardLv, 0 });
			return row;
		}

		void makeBros(Player a, Player b)
		{
			if (a.Bros.Exists(x => x.UserID == b.UserID)) return;
			int con = m_nextBroCon++;
			a.Bros.Add(new Bro { ConIdx = con, UserID = b.UserID, StartLv = b.Level });
			b.Bros.Add(new Bro { ConIdx = con, UserID = a.UserID, StartLv = a.Level });
		}

		static List<object> broHis(Player p, Player other, string text)
		{
			return new List<object> { p.BroHistory.Count + 1, other != null ? other.UserID : 0, other != null ? other.NickName : "", other != null ? other.Level : 0, text, time(DateTime.Now) };
		}

		/// <summary>
		/// Member row: id, list number, base coins, name, the guild unit (dispatched, else the
		/// representative hero: index, level, intimacy, exp, grade), VIP, level, kills today, last
		/// login, kills, dispatch time, points made today, points looted in guild battles.
		/// </summary>
		List<object> memberRow(Guild g, Player o)
		{
			OwnedUnit u = guildUnit(o);
			DateTime now = DateTime.Now + ClockAhead;
			return new List<object> { o.UserID, g.Members.IndexOf(o.UserID) + 1, 0, o.NickName, u.MonIdx, u.MonLv, 0, u.MonExp, u.PmtRare, o.VIPLv, o.Level, o.GbKillsToday, time(now), o.GbKills, time(o.DspMonIdx != 0 ? o.DspTime : now.AddDays(-1)), madeToday(o), o.GbLooted };
		}

		static OwnedUnit guildUnit(Player o) { return o.Units.TryGetValue(o.DspMonIdx, out OwnedUnit u) ? u : repUnit(o); }

		/// <summary>Guild points a dispatched unit made today: its level for each whole hour it has stood since midnight.</summary>
		int madeToday(Player o)
		{
			if (o.DspMonIdx == 0) return 0;
			DateTime now = DateTime.Now + ClockAhead;
			DateTime from = o.DspTime > now.Date ? o.DspTime : now.Date;
			return Math.Max(0, (int)(now - from).TotalHours) * guildUnit(o).MonLv;
		}

		int guildMade(Guild g)
		{
			int n = 0;
			foreach (long id in g.Members) { Player o = byID(id); if (o != null) n += madeToday(o); }
			return n;
		}

		/// <summary>The guild's place by guild points (ties by age), as the guild ranking lists them.</summary>
		int guildRank(Guild g) { return 1 + m_guilds.FindAll(x => x.Points > g.Points || x.Points == g.Points && x.Idx < g.Idx).Count; }

		/// <summary>List row: idx, rank, points, join flag, name, intro, members, power, level, min level.</summary>
		List<object> guildRow(Guild g, bool search)
		{
			List<object> row = new List<object> { g.Idx, guildRank(g), g.Points, g.JoinType, g.Name, g.Intro, g.Members.Count, guildPower(g) };
			if (!search) row.Add(g.Lv);
			row.Add(g.MinLv);
			return row;
		}

		object answerSocial(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			if (p == null) return null;
			switch (name)
			{
				case "GetPostLst":
				{
					List<object> lst = new List<object>();
					foreach (Post o in p.Posts) lst.Add(postRow(o));
					r = ok(); r["PostLst"] = lst;
					return r;
				}
				case "GetPostRecv":
				{
					// GbPstIdx -1 claims every letter with rewards; GetFlg 1 deletes a letter, or on an
					// invite (PasIdx 23) accepts it.
					string idx = str(req, "GbPstIdx");
					int flag = (int)num(req, "GetFlg");
					r = ok();
					foreach (Post o in p.Posts.ToArray())
					{
						if (idx != "-1" && o.Idx.ToString() != idx) continue;
						if (o.PasIdx == 23)
						{
							if (idx == "-1") continue;
							Player from = byID(o.FromUserID);
							if (flag == 1 && from != null) makeBros(p, from);
						}
						else if (flag == 0)
						{
							// A letter without goods is only read; Delete (flag 1) removes it.
							if (Array.TrueForAll(o.Type, t => t == 0)) { if (idx != "-1") o.Read = true; continue; }
							for (int i = 0; i < 5; i++) if (o.Type[i] != 0) claimAttachment(p, o.Type[i], o.Index[i], o.Num[i], r);
						}
						p.Posts.Remove(o);
					}
					return r;
				}
				case "GetChatBlc":
				{
					List<object> lst = new List<object>();
					foreach (KeyValuePair<long, string> kv in p.ChatBlocks) lst.Add(new List<object> { kv.Key, 0, 0, 0, kv.Value });
					r = ok(); r["ChatBlcLst"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "SetChatBlc":
				{
					// BlcClrTp 0 blocks, 1 unblocks.
					long id = num(req, "BlcClrUserID");
					Player o = byID(id);
					if (num(req, "BlcClrTp") == 0) p.ChatBlocks[id] = o != null ? o.NickName : id.ToString();
					else p.ChatBlocks.Remove(id);
					return ok();
				}
				case "MyBroLst":
				{
					List<object> lst = new List<object>();
					foreach (Bro b in p.Bros) lst.Add(broRow(p, b));
					r = ok(); r["ApprntInfo"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "BroLstRecm":
				{
					List<object> lst = new List<object>();
					// Up to 10 players not yet friends, newest first.
					List<Player> all = new List<Player>(m_players.Values);
					all.Reverse();
					foreach (Player o in all)
						if (o != p && !p.Bros.Exists(b => b.UserID == o.UserID) && lst.Count < 10) lst.Add(userRow(o));
					r = ok(); r["ApprntLst"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "BroNickFind":
				{
					Player o = null;
					foreach (Player x in m_players.Values) if (x.NickName == str(req, "NickName")) o = x;
					if (o == null) return rc(842);
					r = ok(); r["UserInfo"] = new Dictionary<string, object> { { "Data", new List<object> { userRow(o) } } };
					return r;
				}
				case "BroInvite":
				{
					Player o = byID(num(req, "SBUserID"));
					if (o == null) return rc(842);
					o.AddPost(p.NickName, 23).FromUserID = p.UserID;
					return ok();
				}
				case "BroCut":
				{
					int con = (int)num(req, "ConIdx");
					foreach (Player o in m_players.Values) o.Bros.RemoveAll(b => b.ConIdx == con);
					return ok();
				}
				case "BroActPwGift":
				{
					// ConIdx is one index or a comma list; each friend not yet gifted today gets 20 WtBell by mail.
					List<object> done = new List<object>();
					foreach (string s in str(req, "ConIdx").Split(',', StringSplitOptions.RemoveEmptyEntries))
					{
						Bro b = p.Bros.Find(x => x.ConIdx.ToString() == s.Trim());
						if (b == null || b.GiftDay == DateTime.Today) continue;
						b.GiftDay = DateTime.Today;
						Player o = byID(b.UserID);
						if (o != null) { o.AddPost(p.NickName, 1, 8, 0, 20); o.BroHistory.Add(broHis(o, p, p.NickName + " sent a gift")); }
						p.BroHistory.Add(broHis(p, o, "gift to " + (o != null ? o.NickName : "")));
						done.Add(b.ConIdx);
					}
					r = ok(); r["ApprntInfo"] = done;
					return r;
				}
				case "BroHis":
				{
					List<object> lst = new List<object>();
					foreach (List<object> row in p.BroHistory) lst.Add(row);
					r = ok(); r["ApprntHis"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "BroRewardRecv":
				{
					// Bond reward (table 48: level, SvBell) for a friend's level, claimed in level order.
					Bro b = p.Bros.Find(x => x.ConIdx == (int)num(req, "ConIdx"));
					Player o = b != null ? byID(b.UserID) : null;
					int lv = (int)num(req, "RwdUserLv");
					long reward = -1;
					bool skipped = false;
					foreach (object row in (List<object>)table(48)["Rows"])
					{
						int l = Convert.ToInt32(((List<object>)row)[0]);
						if (l == lv) reward = Convert.ToInt64(((List<object>)row)[1]);
						else if (o != null && l < lv && l > b.StartLv && l > b.RewardLv) skipped = true;
					}
					if (o == null || reward < 0 || skipped || lv > o.Level || lv <= b.StartLv || lv <= b.RewardLv) return rc(1);
					b.RewardLv = lv;
					r = ok(); r["SvBell"] = addGoods(p, 5, reward);
					return r;
				}

				case "FindBldAlcLst":
				{
					// Pages of 10 open guilds, page CallCnt (1-based).
					List<object> lst = new List<object>();
					int page = Math.Max(1, (int)num(req, "CallCnt"));
					for (int i = (page - 1) * 10; i < m_guilds.Count && i < page * 10; i++) lst.Add(guildRow(m_guilds[i], false));
					r = ok(); r["GuildCrtCost"] = GuildCreateCost; r["GudIdx"] = p.GuildIdx;
					r["GudLst"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "FindBldAlc":
				{
					Guild g = m_guilds.Find(x => x.Name == str(req, "GudNm"));
					if (g == null) return rc(812);
					r = ok(); r["GudInfo"] = new Dictionary<string, object> { { "Data", new List<object> { guildRow(g, true) } } };
					return r;
				}
				case "BldAlcDetail":
				{
					Guild g = guild((int)num(req, "GudIdx"));
					if (g == null) return rc(812);
					List<object> vgd = new List<object>();
					foreach (long id in g.Members) { Player o = byID(id); if (o != null) vgd.Add(new List<object> { o.NickName, repUnit(o).MonIdx, repUnit(o).MonLv, 0, repUnit(o).PmtRare }); }
					r = ok();
					r["MatchBldAlcLst"] = new List<object> { new Dictionary<string, object>
					{
						{ "PtnNum", 0 }, { "GudIdx", g.Idx }, { "GudRk", guildRank(g) }, { "GudMonFP", guildPower(g) }, { "GudNm", g.Name },
						{ "GudMonNum", g.Members.Count }, { "GudP", g.Points }, { "VgdInfo", vgd }, { "GudLv", g.Lv },
					} };
					return r;
				}
				case "CreateBldAlc":
				{
					string gname = str(req, "GudNm");
					if (p.GuildIdx != 0) return rc(801);
					if (gname == "" || m_guilds.Exists(x => x.Name == gname)) return rc(803);
					if (p.Gold < GuildCreateCost) return rc(2);
					Guild g = FoundGuild(p, gname);
					g.Intro = str(req, "GudDec");
					p.Gold -= GuildCreateCost;
					r = ok(); r["GudIdx"] = g.Idx; r["Gold"] = p.Gold;
					return r;
				}
				case "BldAlcJoin":
				{
					// An open guild (join flag 1) takes the player at once; otherwise the request waits.
					Guild g = guild((int)num(req, "GudIdx"));
					if (g == null) return rc(812);
					if (p.GuildIdx != 0) return rc(801);
					if (g.JoinType == 1) { g.Members.Add(p.UserID); p.GuildIdx = g.Idx; p.GuildJoined = DateTime.Now; }
					else if (!g.Recruits.Contains(p.UserID)) g.Recruits.Add(p.UserID);
					r = ok(); r["NowJoinFlg"] = g.JoinType;
					return r;
				}
				case "BldAlcLobby":
				{
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					List<object> mem = new List<object>();
					foreach (long id in g.Members) { Player o = byID(id); if (o != null) mem.Add(memberRow(g, o)); }
					r = ok();
					r["GudNm"] = g.Name; r["GudDec"] = g.Intro; r["GudNoti"] = g.Notice; r["GudRk"] = guildRank(g); r["GudP"] = g.Points;
					r["NowJoinFlg"] = g.JoinType; r["MinUserLv"] = g.MinLv; r["GudUserID"] = g.Leader; r["Sub1UserID"] = g.Subs[0]; r["Sub2UserID"] = g.Subs[1];
					r["RefBlkCo"] = 0; r["AllVgdLst"] = g.PackedVanguard(); r["GudMemLst"] = mem; r["GudWspP"] = p.CheerPoints; r["EncgLst"] = cheeredToday(p);
					r["TotDayGudP"] = guildMade(g); r["TotGetGudP"] = g.BattleGot; r["TotLosGudP"] = g.BattleLost;
					r["GudExp"] = g.Exp; r["GudLv"] = g.Lv; r["IsTodayJoinGuild"] = p.GuildJoined.Date == DateTime.Today;
					return r;
				}
				case "BldAlcChgOpt":
				{
					// Leader or sub-leader only; a new name is refused as at creation and costs 50 gems
					// (the option window's price); the reply echoes the stored options and the gems.
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					if (g.Leader != p.UserID && Array.IndexOf(g.Subs, p.UserID) < 0) return rc(810);
					string gname = str(req, "GudNm");
					bool rename = gname != g.Name;
					if (gname == "" || rename && m_guilds.Exists(x => x.Name == gname)) return rc(803);
					if (rename && p.GoBell < GuildRenameCost) return rc(2);
					if (rename) p.GoBell -= GuildRenameCost;
					g.Name = gname; g.Intro = str(req, "GudDec"); g.Notice = str(req, "GudNoti");
					g.JoinType = (int)num(req, "NowJoinFlg"); g.MinLv = (int)num(req, "MinUserLv");
					r = ok(); r["GudNm"] = g.Name; r["GudDec"] = g.Intro; r["GudNoti"] = g.Notice; r["NowJoinFlg"] = g.JoinType; r["MinUserLv"] = g.MinLv; r["GoBell"] = p.GoBell;
					return r;
				}
				case "BldAlcJoinLst":
				{
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					List<object> lst = new List<object>();
					foreach (long id in g.Recruits) { Player o = byID(id); if (o != null) lst.Add(new List<object> { g.Idx, o.UserID, 0, o.Level, o.VIPLv, 0, o.RepMonIdx, o.NickName, time(DateTime.Now) }); }
					r = ok(); r["GudAppUserLst"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "BldAlcApprvl":
				case "BldAlcRjctn":
				{
					Guild g = guild(p.GuildIdx);
					long id = num(req, name == "BldAlcApprvl" ? "ApprvlUserID" : "RjctnUserID");
					Player o = byID(id);
					if (g == null || !g.Recruits.Remove(id) || o == null) return rc(811);
					if (name == "BldAlcApprvl" && o.GuildIdx == 0) { g.Members.Add(id); o.GuildIdx = g.Idx; o.GuildJoined = DateTime.Now; }
					return ok();
				}
				case "BldAlcOut":
				{
					// Leaving (own id) or expelling (leader/sub-leader); the last member closes the guild.
					Guild g = guild(p.GuildIdx);
					long id = num(req, "OutUserID");
					Player o = byID(id);
					if (g == null || o == null || !g.Members.Contains(id)) return rc(809);
					if (id != p.UserID && g.Leader != p.UserID && Array.IndexOf(g.Subs, p.UserID) < 0) return rc(810);
					if (id == g.Leader && g.Members.Count > 1) return rc(813);
					g.Members.Remove(id);
					for (int i = 0; i < 2; i++) if (g.Subs[i] == id) g.Subs[i] = 0;
					o.GuildIdx = 0;
					if (g.Members.Count == 0) m_guilds.Remove(g);
					return ok();
				}
				case "ChgSubHeadUser":
				{
					Guild g = guild(p.GuildIdx);
					if (g == null || g.Leader != p.UserID) return rc(810);
					List<object> subs = req.TryGetValue("SubUserLst", out object l) && l is List<object> x ? x : new List<object>();
					for (int i = 0; i < 2; i++) g.Subs[i] = i < subs.Count ? Convert.ToInt64(subs[i]) : 0;
					return ok();
				}
				case "ChgBldAlcHead":
				{
					Guild g = guild(p.GuildIdx);
					long id = num(req, "HeadUserID");
					if (g == null || g.Leader != p.UserID || !g.Members.Contains(id)) return rc(810);
					g.Leader = id;
					for (int i = 0; i < 2; i++) if (g.Subs[i] == id) g.Subs[i] = 0;
					return ok();
				}
				case "MonDsp":
				{
					// The unit the member stands in the guild with (listed in the member row).
					if (guild(p.GuildIdx) == null) return rc(809);
					int mon = (int)num(req, "MonIdx");
					if (!p.Units.ContainsKey(mon)) return rc(2);
					p.DspMonIdx = mon; p.DspTime = DateTime.Now + ClockAhead;
					r = ok(); r["Status"] = 0; r["DspTm"] = time(p.DspTime);
					return r;
				}
				case "BldAlcRank":
				{
					// Guild ranking by guild points (GudRkFlg 1): top 100 rows of rank, idx, name, points, level.
					List<Guild> order = new List<Guild>(m_guilds);
					order.Sort((x, y) => y.Points != x.Points ? y.Points.CompareTo(x.Points) : x.Idx.CompareTo(y.Idx));
					List<object> lst = new List<object>();
					for (int i = 0; i < order.Count && i < 100; i++) lst.Add(new List<object> { i + 1, order[i].Idx, order[i].Name, order[i].Points, order[i].Lv });
					Guild g = guild(p.GuildIdx);
					r = ok(); r["GudRkFlg"] = 1; r["GudLst"] = lst;
					r["GudIdx"] = p.GuildIdx; r["GudRk"] = g != null ? order.IndexOf(g) + 1 : 0; r["GudP"] = g != null ? g.Points : 0; r["GudLv"] = g != null ? g.Lv : 0;
					return r;
				}
				case "BldAlcUserEncg":
				{
					// Kind 1 cheers with 10000 gold for 5 WtBell, else 50 gems for 20 (the cheer window's
					// values); each member once a day, not on the day one joined; the member gets as many
					// cheer points (WtBell to claim).
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					if (p.GuildJoined.Date == DateTime.Today) return rc(815);
					cheeredToday(p);
					bool gold = num(req, "EncgKind") == 1;
					foreach (object o in req.TryGetValue("EncgUserIDLst", out object l) && l is List<object> ids ? ids : new List<object>())
					{
						long id = Convert.ToInt64(o);
						Player m = byID(id);
						if (m == null || id == p.UserID || !g.Members.Contains(id) || p.Cheered.Contains(id)) continue;
						if (gold ? p.Gold < 10000 : p.GoBell < 50) break;
						if (gold) { p.Gold -= 10000; p.WtBell += 5; } else { p.GoBell -= 50; p.WtBell += 20; }
						p.Cheered.Add(id);
						m.CheerPoints += gold ? 5 : 20;
						addGuildExp(p, g, 0);
						m.CheerHistory.Add(new Dictionary<string, object> { { "NkNm", p.NickName }, { "BdIdx", 0 }, { "RepMonIdx", p.RepMonIdx }, { "EncgKind", gold ? 1 : 2 }, { "EncgTm", time(DateTime.Now) } });
					}
					r = ok(); r["Gold"] = p.Gold; r["GoBell"] = p.GoBell; r["WtBell"] = p.WtBell; r["EncgLst"] = cheeredToday(p);
					return r;
				}
				case "BldAclLvContributionLst":
				{
					// Members by the guild exp they brought (cheers, guild battle fights), most first.
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					List<Player> mem = g.Members.ConvertAll(byID).FindAll(o => o != null);
					mem.Sort((x, y) => y.GuildExp.CompareTo(x.GuildExp));
					List<object> lst = new List<object>();
					for (int i = 0; i < mem.Count; i++)
						lst.Add(new List<object> { i + 1, mem[i].UserID, g.Members.IndexOf(mem[i].UserID), mem[i].NickName, mem[i].RepMonIdx, 1, mem[i].Level, mem[i].GuildExp });
					r = ok(); r["GudLv"] = g.Lv; r["GudExp"] = g.Exp; r["GudIdx"] = g.Idx; r["GudMemLst"] = lst;
					return r;
				}
				case "BldAclLvContributionView":
				{
					Guild g = guild((int)num(req, "GudIdx"));
					int at = (int)num(req, "GudMemIdx");
					Player o = g != null && at >= 0 && at < g.Members.Count ? byID(g.Members[at]) : null;
					if (o == null) return rc(809);
					// The total, then the exp of each way (the window skips the first).
					List<object> exp = new List<object> { o.GuildExp };
					foreach (int e in o.GuildExpBy) exp.Add(e);
					r = ok(); r["GudMemExp"] = exp;
					return r;
				}
				case "BldAlcGetEncg":
					p.WtBell += p.CheerPoints; p.CheerPoints = 0;
					r = ok(); r["WtBell"] = p.WtBell; r["GudWspP"] = 0;
					return r;
				case "BldAlcMatchPtn":
				case "BldAlcMatchReset":
				{
					// Up to three rival guilds (the screen's slots); a paid reset (shop 16, by resets
					// used) shows the next ones in turn.
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					r = ok();
					if (name == "BldAlcMatchReset")
					{
						int cost = resetCost(16, p.GbResets);
						if (p.GoBell < cost) return rc(2);
						p.GoBell -= cost; p.GbResets++; p.GbShift++;
						r["ItTp"] = 2; r["ItNum"] = p.GoBell;
					}
					List<Guild> others = m_guilds.FindAll(x => x != g && x.Members.Count > 0);
					p.GbMatch.Clear();
					Dictionary<string, object> lst = new Dictionary<string, object>();
					for (int i = 0; i < others.Count && i < 3; i++)
					{
						Guild o = others[(i + p.GbShift) % others.Count];
						if (p.GbMatch.Contains(o.Idx)) break;
						p.GbMatch.Add(o.Idx);
						List<object> vgd = new List<object>();
						foreach (long id in o.Members) { Player m = byID(id); if (m != null) vgd.Add(new List<object> { m.NickName, repUnit(m).MonIdx, repUnit(m).MonLv, 0, repUnit(m).PmtRare }); }
						lst[i.ToString()] = new Dictionary<string, object>
						{
							{ "PtnNum", p.GbMatch.Count }, { "GudIdx", o.Idx }, { "GudRk", guildRank(o) }, { "GudMonFP", guildPower(o) }, { "GudNm", o.Name },
							{ "GudMonNum", o.Members.Count }, { "GudP", o.Points }, { "VgdInfo", vgd }, { "GudLv", o.Lv },
						};
					}
					r["MyGudLv"] = g.Lv; r["MyGudExp"] = g.Exp; r["GudRkTk"] = p.GbTickets; r["RsCnt"] = p.GbResets; r["RsGudRkTk"] = p.GbEnterResets;
					r["TotDayGudP"] = guildMade(g); r["TotGetGudP"] = g.BattleGot; r["TotLosGudP"] = g.BattleLost; r["MatchBldAlcLst"] = lst;
					return r;
				}
				case "RsGudRkCnt":
				{
					// Buys the day's attacks back (shop 15, by restores used).
					int cost = resetCost(15, p.GbEnterResets);
					if (p.GbTickets > 0 || p.GoBell < cost) return rc(2);
					p.GoBell -= cost; p.GbEnterResets++; p.GbTickets = 3;
					r = ok(); r["GoBell"] = p.GoBell; r["GudRkTk"] = p.GbTickets; r["RsGudRkTk"] = p.GbEnterResets;
					return r;
				}
				case "BldAlcVanguard":
				{
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					if (g.Leader != p.UserID && Array.IndexOf(g.Subs, p.UserID) < 0) return rc(810);
					List<object> order = req.TryGetValue("GudMemLst", out object l) && l is List<object> x ? x : new List<object>();
					g.Vanguard = order.ConvertAll(v => Convert.ToInt32(v));
					r = ok(); r["AllVgdLst"] = g.PackedVanguard();
					return r;
				}
				case "BldAlcFightStart":
				{
					// The rival's members' lead units, listed with their member numbers, and its order.
					int at = (int)num(req, "PtnNum") - 1;
					Guild o = at >= 0 && at < p.GbMatch.Count ? guild(p.GbMatch[at]) : null;
					if (o == null) return rc(812);
					if (p.GbTickets <= 0) return rc(816);
					p.GbTickets--;
					List<object> units = new List<object>(), worn = new List<object>();
					foreach (long id in o.Members)
					{
						Player m = byID(id);
						if (m == null) continue;
						OwnedUnit u = repUnit(m);
						worn.AddRange(wornRows(m, mon => mon == u.MonIdx));
						List<object> row = new List<object> { u.MonIdx, u.MonExp, u.EvIdx, 0 };
						foreach (int sk in u.SkLv) row.Add(sk);
						row.AddRange(new object[] { u.PmtRare, 0, 0 });
						for (int i = 0; i < 12; i++) row.Add(i < 6 ? u.EquiGrds[i] : 0);
						row.AddRange(new object[] { 0, o.Members.IndexOf(id) + 1, 0, m.NickName, m.Level, 0, 0, 0, 0, 0 });
						units.Add(row);
					}
					r = ok(); r["AllVgdLst"] = o.PackedVanguard(); r["GudPtnInfo"] = new Dictionary<string, object> { { "Data", units } };
					r["WearAlchemys"] = worn;
					return r;
				}
				case "BldAlcFightEnd":
				{
					// Each kill loots one guild point from the rival and brings one black coin.
					int at = (int)num(req, "PtnNum") - 1;
					Guild o = at >= 0 && at < p.GbMatch.Count ? guild(p.GbMatch[at]) : null;
					Guild g = guild(p.GuildIdx);
					if (o == null || g == null) return rc(812);
					int kills = (int)Math.Min(Math.Max(0, num(req, "KillMonCnt")), o.Members.Count);
					int got = Math.Min(kills, o.Points);
					o.Points -= got; o.BattleLost += got; g.Points += got; g.BattleGot += got;
					p.BlkCo += kills; p.GbKills += kills; p.GbKillsToday += kills; p.GbLooted += got;
					addGuildExp(p, g, 1);
					OwnedUnit u = repUnit(p);
					List<object> his = new List<object> { g.BattleHis.Count + 1, kills == o.Members.Count ? 1 : 0, 0, p.NickName, u.MonIdx, u.TrsCnt, u.PmtRare, kills, got, 0 };
					g.BattleHis.Add(new List<object>(his) { o.Name, time(DateTime.Now), 1 });
					o.BattleHis.Add(new List<object>(his) { g.Name, time(DateTime.Now), 2 });
					r = ok(); r["BlkCo"] = p.BlkCo; r["GetGudP"] = got; r["totGudP"] = g.Points;
					return r;
				}
				case "BldAlcFightHis":
				{
					Guild g = guild(p.GuildIdx);
					if (g == null) return rc(809);
					List<object> att = new List<object>(), def = new List<object>();
					foreach (List<object> h in g.BattleHis) (Convert.ToInt32(h[h.Count - 1]) == 1 ? att : def).Add(h.GetRange(0, h.Count - 1));
					r = ok(); r["AttData"] = att; r["DefData"] = def;
					return r;
				}
				case "BldAlcEncgHis":
					r = ok(); r["RevWspHis"] = new List<object>(p.CheerHistory);
					return r;
			}
			return null;
		}

		/// <summary>
		/// A guild exp that a member brings by a way (GuildExpBy's index); the guild levels up table 21
		/// (a level's row names the exp that ends it) up to its last row.
		/// </summary>
		void addGuildExp(Player p, Guild g, int way)
		{
			p.GuildExpBy[way]++; g.Exp++;
			for (List<object> lv; (lv = rowOf(21, row => I(row[0]) == g.Lv)) != null && g.Exp >= I(lv[1]) && rowOf(21, row => I(row[0]) == g.Lv + 1) != null; ) g.Lv++;
		}

		static OwnedUnit repUnit(Player p) { return p.Units.TryGetValue(p.RepMonIdx, out OwnedUnit u) ? u : new List<OwnedUnit>(p.Units.Values)[0]; }

		/// <summary>A reset price from the shop table (13): ten tiers of resets used (&lt;2, &lt;5, &lt;9, ...).</summary>
		int resetCost(int shop, int used)
		{
			int[] tiers = { 2, 5, 9, 14, 20, 30, 50, 100, 200 };
			int t = 0;
			while (t < tiers.Length && used >= tiers[t]) t++;
			foreach (object row in (List<object>)table(13)["Rows"])
				if (Convert.ToInt32(((List<object>)row)[0]) == shop) return Convert.ToInt32(((List<object>)row)[6 + t]);
			return int.MaxValue;
		}

		static List<object> cheeredToday(Player p)
		{
			if (p.CheerDay != DateTime.Today) { p.CheerDay = DateTime.Today; p.Cheered.Clear(); }
			return p.Cheered.ConvertAll(x => (object)x);
		}
	}
}
