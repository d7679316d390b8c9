// The stand-in game server's answers for the PvP jobs and raids and bosses.
// Rivals are the other players on this server plus a few stored rival teams kept here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Player
	{
		// RkNum 0: not ranked yet; the record takes the next free rank (within the rank table) when ranks are first read.
		public int RkNum, DayRkCnt = 5, FreeRsCnt = 1, TopRkIdx = 100, PvpActPw, PtnNum;
		public long RkPartner;
		public List<object> RkHis = new List<object>();
		public int Rk15P = 1000, Rk15Cnt = 5, Rs15RkCnt = 1;
		public long Rk15Partner;
		public List<object> Rk15His = new List<object>();
		public int BldCls = 1, BldP = 1000, BldRkCnt = 10, RsBldRkCnt, CtnWins;
		public long BldPartner;
		public List<int> BldClsWin = new List<int>();
		public List<object> BldHis = new List<object>();
		public long WbTotalDmg, WbTodayDmg;
		// Today's damage reward: taken once today's damage reaches its threshold.
		public long WbRewardDmg = 10000;
		public bool WbRewarded;
		public List<int> WbAttacked = new List<int>();
		// The server's day that the world boss's heroes, damage and reward above are of.
		public DateTime WbDay;
		public int CbrFreCnt = 5, BlkCo, GrLeft = 3, PvpTk = 5;
		public DateTime GrDay;
		public List<List<int>>[] Parties = new List<List<int>>[8];
	}

	public partial class WebServer
	{
		List<Player> m_rivals;

		/// <summary>
		/// The other players on this server and the stored rival teams, each with heroes 1 to 3.
		/// </summary>
		List<Player> rivals(Player p)
		{
			if (m_rivals == null)
			{
				m_rivals = new List<Player>();
				for (int i = 1; i <= 3; i++)
					m_rivals.Add(new Player { UserID = 90000 + i, NickName = "Rival" + i, Level = 10 * i, RkNum = i, Rk15P = 1400 - 100 * i, BldP = 1000 + 50 * i, RepMonIdx = i,
						Units = new Dictionary<int, OwnedUnit> { { 1, new OwnedUnit { MonIdx = 1, MonLv = i } }, { 2, new OwnedUnit { MonIdx = 2, MonLv = i } }, { 3, new OwnedUnit { MonIdx = 3, MonLv = i } } } });
			}
			List<Player> lst = new List<Player>();
			foreach (Player o in m_players.Values.OrderBy(o => o.UserID))
			{
				// The screen reads the rank table's row of the rank held: past its last row, ranks share that one.
				if (o.RkNum == 0) o.RkNum = Math.Min(((List<object>)table(30)["Rows"]).Max(x => Convert.ToInt32(((List<object>)x)[0])),
					1 + Math.Max(m_rivals.Max(x => x.RkNum), m_players.Values.Max(x => x.RkNum)));
				if (o != p) lst.Add(o);
			}
			lst.AddRange(m_rivals);
			return lst;
		}

		/// <summary>
		/// A stored rival team by id, as the server holds it.
		/// </summary>
		public Player FindRival(long id)
		{
			lock (m_lock) return rival(null, id);
		}

		/// <summary>
		/// The live PvP's AI rival: the stored team whose level is nearest the player's.
		/// </summary>
		public Player PvpAiRival(int level)
		{
			lock (m_lock)
			{
				rivals(null);
				Player best = m_rivals[0];
				foreach (Player o in m_rivals) if (Math.Abs(o.Level - level) < Math.Abs(best.Level - level)) best = o;
				return best;
			}
		}

		/// <summary>
		/// A live PvP match's end on the player's record (WinFlg 1 win, 0 loss, 2 draw): a ticket
		/// spent and team experience (the player levels by the exp table): a win pays the RealPVP
		/// table's row (level, world, week, hour, exp, (unused), five rewards [type, id, count]), its
		/// rewards listed for the result screen (GetUserData) with the new totals as a letter's are
		/// sent (Goods, SoStn, ...; PvpTk); otherwise 20 experience.
		/// </summary>
		public Dictionary<string, object> RealPvpResult(long userId, int winFlg)
		{
			lock (m_lock)
			{
				// A player or a stored team (a second client may play as one).
				Player p = rival(null, userId);
				p.PvpTk = Math.Max(0, p.PvpTk - 1);
				Dictionary<string, object> r = ok();
				// The client keeps the table's last row.
				List<object> row = (List<object>)((List<object>)table(28)["Rows"]).Last();
				p.Exp += winFlg == 1 ? Convert.ToInt64(row[4]) : 20;
				levelUp(p);
				if (winFlg == 1)
				{
					List<object> got = new List<object>();
					for (int i = 6; i + 2 < row.Count; i += 3)
					{
						int tp = Convert.ToInt32(row[i]), idx = Convert.ToInt32(row[i + 1]), n = Convert.ToInt32(row[i + 2]);
						if (tp == 0) continue;
						if (tp == PvpTkType) p.PvpTk += n;
						else claimAttachment(p, tp, idx, n, r);
						got.Add(new List<object> { tp, idx, n });
					}
					r["GetUserData"] = got;
				}
				r["WinFlg"] = winFlg; r["PvpTk"] = p.PvpTk; r["WtBell"] = p.WtBell; r["UserLv"] = p.Level; r["UserExp"] = p.Exp;
				return r;
			}
		}

		// MoneyType.PvPTk: a live PvP ticket.
		const int PvpTkType = 20;

		Player rival(Player p, long id)
		{
			foreach (Player o in rivals(p)) if (o.UserID == id) return o;
			return null;
		}

		static int power(Player p)
		{
			int fp = 0;
			foreach (OwnedUnit u in p.Units.Values) fp += 100 * u.MonLv;
			return fp;
		}

		/// <summary>
		/// RankUserData's list form: UserID, UserLv, (unused), NkNm, RkNum, MonFP, RepMonIdx, FrmIdx, GuildNm.
		/// The screen lists five rivals: the best-ranked five.
		/// </summary>
		List<object> rankRows(Player p)
		{
			List<object> rows = new List<object>();
			List<Player> lst = rivals(p);
			lst.Sort((a, b) => a.RkNum.CompareTo(b.RkNum));
			foreach (Player o in lst.GetRange(0, Math.Min(5, lst.Count)))
				rows.Add(new List<object> { o.UserID, o.Level, 0, o.NickName, o.RkNum, power(o), o.RepMonIdx, 0, "" });
			return rows;
		}

		/// <summary>
		/// RankBattle15 rank: 1 + the number of players and rivals with more points.
		/// </summary>
		int rank15(Player p)
		{
			int rk = 1;
			foreach (Player o in rivals(p)) if (o.Rk15P > p.Rk15P) rk++;
			return rk;
		}

		/// <summary>
		/// RankBattle15_UserData's list form: UserID, UserLv, NkNm, RkNum, power, point, RepMonIdx, FrmIdx.
		/// The five with the most points.
		/// </summary>
		List<object> rank15Rows(Player p)
		{
			List<object> rows = new List<object>();
			List<Player> lst = rivals(p);
			lst.Sort((a, b) => b.Rk15P.CompareTo(a.Rk15P));
			foreach (Player o in lst.GetRange(0, Math.Min(5, lst.Count)))
				rows.Add(new List<object> { o.UserID, o.Level, o.NickName, rank15(o), power(o), o.Rk15P, o.RepMonIdx, 0 });
			return rows;
		}

		/// <summary>
		/// The colosseum ticket reset price: shop row 20's price step for the resets already bought.
		/// </summary>
		int bloodResetPrice(Player p)
		{
			int[] steps = { 2, 5, 9, 14, 20, 30, 50, 100, 200 };
			int n = 0;
			while (n < steps.Length && p.RsBldRkCnt >= steps[n]) n++;
			foreach (object row in (List<object>)table(13)["Rows"])
				if (Convert.ToInt32(((List<object>)row)[0]) == 20) return Convert.ToInt32(((List<object>)row)[6 + n]);
			return 0;
		}

		Dictionary<string, object> bloodTickets(Player p)
		{
			Dictionary<string, object> r = ok();
			r["BldRkCnt"] = p.BldRkCnt; r["RsBldRkCnt"] = p.RsBldRkCnt; r["BldRkCntaTime"] = time(DateTime.Now.AddHours(1));
			return r;
		}

		const long WorldBossHp = 1000000;
		long m_worldBossDmg;
		public long WorldBossHpLeft { get { lock (m_lock) return WorldBossHp - m_worldBossDmg; } }

		/// <summary>
		/// The world boss rank: 1 + the number of players who dealt more damage in total.
		/// </summary>
		Dictionary<string, object> worldBoss(Player p)
		{
			worldBossDay(p);
			int rk = 1, cnt = 0;
			foreach (Player o in m_players.Values)
			{
				if (o.WbTotalDmg > 0) cnt++;
				if (o.WbTotalDmg > p.WbTotalDmg) rk++;
			}
			Dictionary<string, object> r = ok();
			r["UserRk"] = p.WbTotalDmg > 0 ? rk : 0; r["RkLstCnt"] = cnt; r["UserTotalDmg"] = p.WbTotalDmg; r["UserTodayDmg"] = p.WbTodayDmg;
			r["UserTodayAttackedMonIdxs"] = p.WbAttacked; r["RewardWorldBossDMG"] = p.WbRewarded;
			r["WorldBossHp"] = WorldBossHp; r["WorldBossDmg"] = m_worldBossDmg; r["WorldBossDmgK"] = m_worldBossDmg / 1000;
			r["WorldbBossTodayRewardDmg"] = p.WbRewardDmg; r["WorldBossBuffInfo"] = new List<object> { 0, 0 };
			r["WorldBossNextApperDay"] = time(today.AddDays(1)); r["StgIdx"] = 65;
			// Unit 132 is the table's ServerWorldBoss.
			r["WorldBossInfo"] = new Dictionary<string, object> { { "MonIdx", 132 } };
			return r;
		}

		/// <summary>
		/// The world boss's day goes by the server's clock: a new day clears the heroes that attacked,
		/// today's damage and today's reward.
		/// </summary>
		void worldBossDay(Player p)
		{
			if (p.WbDay == today) return;
			p.WbAttacked.Clear(); p.WbTodayDmg = 0; p.WbRewarded = false;
			p.WbDay = today;
		}

		/// <summary>
		/// A guild's boss raid: the stage set for it, the stage open now, boss HP left and each member's damage.
		/// </summary>
		class GuildRaid
		{
			public int SetStg, OpenStg, BossHp;
			public long JinUser;
			public DateTime Day, Week;
			public Dictionary<long, long> Dmg = new Dictionary<long, long>();
			// Yesterday's raid (YesterdayStg 0: none): its stage, whether the boss fell, each member's damage.
			public int YesterdayStg;
			public bool YesterdayClear;
			public Dictionary<long, long> YesterdayDmg = new Dictionary<long, long>();
			// This week's damage and kills by boss stage (a stronger form's go to its normal boss).
			public Dictionary<int, long> WeekDmg = new Dictionary<int, long>();
			public Dictionary<int, int> WeekKills = new Dictionary<int, int>();
		}

		/// <summary>
		/// The raid week starts on Monday.
		/// </summary>
		static DateTime raidWeek(DateTime day) { return day.AddDays(-(((int)day.DayOfWeek + 6) % 7)); }
		readonly Dictionary<int, GuildRaid> m_guildRaids = new Dictionary<int, GuildRaid>();
		public int GuildBossHp(int guildIdx) { lock (m_lock) return m_guildRaids[guildIdx].BossHp; }

		/// <summary>
		/// GuildRaidStage table rows: stage index, black coin reward, boss unit, boss HP, clear power.
		/// </summary>
		List<object> guildRaidRow(int stg)
		{
			foreach (object row in (List<object>)table(23)["Rows"])
				if (Convert.ToInt32(((List<object>)row)[0]) == stg) return (List<object>)row;
			return null;
		}

		GuildRaid guildRaid(Player p)
		{
			// The raid's days go by the server's clock.
			DateTime today = (DateTime.Now + ClockAhead).Date;
			if (!m_guildRaids.TryGetValue(p.GuildIdx, out GuildRaid g))
			{
				List<object> first = (List<object>)((List<object>)table(23)["Rows"])[0];
				int stg = Convert.ToInt32(first[0]);
				g = m_guildRaids[p.GuildIdx] = new GuildRaid { SetStg = stg, OpenStg = stg, BossHp = Convert.ToInt32(first[3]), Day = today, Week = raidWeek(today) };
			}
			// A new day opens the stage set for it; the day before is kept for its ranking.
			if (g.Day != today)
			{
				bool yesterday = g.Day == today.AddDays(-1);
				g.YesterdayStg = yesterday ? g.OpenStg : 0;
				g.YesterdayClear = yesterday && g.BossHp == 0;
				g.YesterdayDmg = new Dictionary<long, long>(g.Dmg);
				g.OpenStg = g.SetStg;
				g.BossHp = Convert.ToInt32(guildRaidRow(g.SetStg)[3]);
				g.Dmg.Clear();
				g.Day = today;
			}
			if (g.Week != raidWeek(today)) { g.WeekDmg.Clear(); g.WeekKills.Clear(); g.Week = raidWeek(today); }
			// A new raid day gives the player DefineClass.MAX_BossRaidNUM entries again.
			if (p.GrDay != today) { p.GrLeft = 3; p.GrDay = today; }
			return g;
		}

		/// <summary>
		/// The raid runs from noon to midnight by the server's clock; before noon the guild's boss
		/// list is up, to pick the boss of the raid. BossHp is the open stage's full HP, beside the
		/// members' damage dealt so far.
		/// </summary>
		Dictionary<string, object> guildRaidInfo(GuildRaid g, Player p)
		{
			DateTime day = (DateTime.Now + ClockAhead).Date;
			List<object> dmg = new List<object>();
			foreach (KeyValuePair<long, long> kv in g.Dmg) dmg.Add(new List<object> { kv.Key.ToString(), kv.Value });
			// Members yet to hit the boss are ranked too, at 0 (the raid HUD's rank reads the player's row).
			foreach (long m in guild(p.GuildIdx).Members) if (!g.Dmg.ContainsKey(m)) dmg.Add(new List<object> { m.ToString(), 0L });
			Dictionary<string, object> r = ok();
			r["SetStgIdx"] = g.SetStg; r["OpenStgIdx"] = g.OpenStg; r["BossHp"] = guildRaidRow(g.OpenStg)[3]; r["RaidEnterCnt"] = p.GrLeft;
			r["RaidEnterMemCnt"] = g.Dmg.Count; r["JinUserID"] = g.JinUser; r["StartTm"] = time(day.AddHours(12)); r["EndTm"] = time(day.AddDays(1));
			r["DmgLst"] = dmg;
			return r;
		}

		object answerPvP(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			switch (name)
			{
				case "Enter":
					rivals(p);
					r = ok();
					r["RkNum"] = p.RkNum; r["FreeRsCnt"] = p.FreeRsCnt; r["TopRkIdx"] = p.TopRkIdx;
					r["RkRsTm"] = time(DateTime.Today); r["DayRkCnt"] = p.DayRkCnt; r["PtnRkInfos"] = rankRows(p);
					return r;
				case "MatchPtn":
					r = ok(); r["PtnRkInfos"] = rankRows(p);
					return r;
				case "RkFight":
				{
					if (p.DayRkCnt <= 0 || rival(p, num(req, "PtnUserID")) == null) return rc(2);
					p.DayRkCnt--;
					p.RkPartner = num(req, "PtnUserID");
					r = ok(); r["DayRkCnt"] = p.DayRkCnt; r["PtnNum"] = ++p.PtnNum;
					return r;
				}
				case "RkEnd":
				{
					Player o = rival(p, p.RkPartner);
					if (o == null || num(req, "PtnNum") != p.PtnNum) return rc(2);
					bool win = num(req, "WinFlg") == 1;
					int before = p.RkNum;
					// A win over a better-ranked rival swaps the two ranks.
					if (win && o.RkNum < p.RkNum) { p.RkNum = o.RkNum; o.RkNum = before; }
					// The rank table's row for the rank now held (the last row below it for a rank past
					// the table): a win takes its gems and activity points, a loss a fifth and a half.
					List<object> row = null;
					foreach (object o2 in (List<object>)table(30)["Rows"])
						if (Convert.ToInt32(((List<object>)o2)[0]) <= p.RkNum) row = (List<object>)o2;
					int gobell = row == null ? 0 : Convert.ToInt32(row[3]) / (win ? 1 : 5);
					p.GoBell += gobell;
					p.PvpActPw += row == null ? 0 : Convert.ToInt32(row[5]) / (win ? 1 : 2);
					p.TopRkIdx = Math.Min(p.TopRkIdx, p.RkNum);
					p.RkHis.Insert(0, new List<object> { p.RkHis.Count + 1, win ? 1 : 0, before - p.RkNum, o.UserID, o.NickName, time(DateTime.Now) });
					p.RkPartner = 0;
					r = ok(); r["RkNum"] = p.RkNum; r["MaxScvWin"] = win ? 1 : 0; r["GoBell"] = gobell;
					r["ActPw"] = p.PvpActPw; r["TopRkIdx"] = p.TopRkIdx;
					return r;
				}
				case "RkHIs":
					r = ok(); r["RkHis"] = new Dictionary<string, object> { { "Data", p.RkHis } };
					return r;
				case "RsRkCTm":
					if (p.GoBell < 10) return rc(3);
					p.GoBell -= 10;
					r = ok(); r["GoBell"] = p.GoBell;
					return r;
				case "RsRkCnt":
				{
					if (p.FreeRsCnt <= 0) return rc(3);
					int cost = 20 * (2 - p.FreeRsCnt);
					if (p.GoBell < cost) return rc(3);
					p.GoBell -= cost;
					p.FreeRsCnt--;
					p.DayRkCnt = 5;
					r = ok(); r["RsRkCnt"] = p.FreeRsCnt; r["DayRkCnt"] = p.DayRkCnt; r["ItTp"] = 2; r["ItNum"] = p.GoBell;
					return r;
				}
				case "Rk15_Enter":
					r = ok();
					r["User15Rk"] = rank15(p); r["Rk15P"] = p.Rk15P; r["Rk15Cnt"] = p.Rk15Cnt; r["Rs15RkCnt"] = p.Rs15RkCnt;
					r["Rk15RsTm"] = time(DateTime.Today); r["Ptn15RkInfos"] = rank15Rows(p);
					return r;
				case "Rk15MatchPtn":
					r = ok(); r["Ptn15RkInfos"] = rank15Rows(p);
					return r;
				case "Rk15Fight":
					if (p.Rk15Cnt <= 0 || rival(p, num(req, "PtnID")) == null) return rc(2);
					p.Rk15Cnt--;
					p.Rk15Partner = num(req, "PtnID");
					r = ok(); r["Rk15Cnt"] = p.Rk15Cnt;
					return r;
				case "Rk15End":
				{
					Player o = rival(p, num(req, "PtnID"));
					if (o == null || o.UserID != p.Rk15Partner) return rc(2);
					string lst = str(req, "WinLst");
					int wins = 0, rounds = 0;
					foreach (string w in lst.Split(',')) { rounds++; if (w == "1") wins++; }
					// Each round won takes 10 points from the rival; each round lost gives him 5.
					int change = 10 * wins - 5 * (rounds - wins);
					p.Rk15P += change; o.Rk15P -= change;
					p.Gold += 100 * wins;
					p.Rk15His.Insert(0, new List<object> { p.Rk15His.Count + 1, lst, change, o.UserID, o.NickName, time(DateTime.Now) });
					p.Rk15Partner = 0;
					r = ok(); r["Rk15P"] = p.Rk15P;
					r["UserInfo"] = new Dictionary<string, object> { { "3", new List<object> { 100 * wins, p.Gold } } };
					return r;
				}
				case "Rk15His":
					r = ok(); r["Rk15His"] = new Dictionary<string, object> { { "Data", p.Rk15His } };
					return r;
				case "RsRk15CTm":
					if (p.GoBell < 10) return rc(3);
					p.GoBell -= 10;
					r = ok(); r["GoBell"] = p.GoBell;
					return r;
				case "RsRk15Cnt":
				{
					if (p.Rs15RkCnt <= 0 || p.GoBell < 20) return rc(3);
					p.GoBell -= 20;
					p.Rs15RkCnt--;
					p.Rk15Cnt = 5;
					r = ok(); r["Rs15RkCnt"] = p.Rs15RkCnt; r["Rk15Cnt"] = p.Rk15Cnt; r["ItTp"] = 2; r["ItNum"] = p.GoBell;
					return r;
				}
				case "BloodsEnter":
				{
					r = bloodTickets(p);
					int rk = 1;
					Dictionary<string, object> counts = new Dictionary<string, object>();
					List<Player> all = rivals(p);
					all.Add(p);
					foreach (Player o in all)
					{
						string k = o.BldCls.ToString();
						counts[k] = (counts.ContainsKey(k) ? (int)counts[k] : 0) + 1;
						if (o != p && o.BldCls == p.BldCls && o.BldP > p.BldP) rk++;
					}
					r["BldCls"] = p.BldCls; r["BldP"] = p.BldP; r["BldRk"] = rk; r["BldClassNumLst"] = counts;
					r["BldClsUpFlg"] = p.BldClsWin.Count > 0; r["BldClsWin"] = p.BldClsWin; r["CtnWins"] = p.CtnWins;
					r["BldWeeklyRewardTime"] = time(DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek));
					r["BldMonthlyRewardTime"] = time(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1));
					return r;
				}
				case "BloodsGetPartner":
				{
					// The rival whose points are nearest the player's.
					Player best = null;
					foreach (Player o in rivals(p))
						if (best == null || Math.Abs(o.BldP - p.BldP) < Math.Abs(best.BldP - p.BldP)) best = o;
					if (best == null) return rc(707);
					Dictionary<string, object> part = new Dictionary<string, object>();
					int slot = 1;
					foreach (OwnedUnit u in best.Units.Values) part[(slot++).ToString()] = u.form();
					// The client adds each partner hero's own power to PtnMonFP; the rest would be their combo
					// points, which the stand-in keeps for no other player.
					r = ok();
					r["PtnID"] = best.UserID; r["PtnNkNm"] = best.NickName; r["PtnRepMonIdx"] = best.RepMonIdx; r["BdIdx"] = 0;
					r["PtnBldCls"] = best.BldCls; r["PtnBldP"] = best.BldP; r["PtnMonFP"] = 0; r["PtnSerIdx"] = ServerIndex;
					r["PartMonLst"] = part;
					return r;
				}
				case "BloodsCombatStart":
					if (p.BldRkCnt <= 0 || rival(p, num(req, "PtnID")) == null) return rc(2);
					p.BldRkCnt--;
					p.BldPartner = num(req, "PtnID");
					return ok();
				case "BloodsCombatEnd":
				{
					Player o = rival(p, num(req, "PtnID"));
					if (o == null || o.UserID != p.BldPartner) return rc(2);
					bool win = str(req, "WinFlg").ToLower() == "true" || str(req, "WinFlg") == "1";
					int before = p.BldP;
					p.CtnWins = win ? p.CtnWins + 1 : 0;
					// A win gives 20 points plus 5 for each earlier win in the streak; a loss takes 10.
					int streak = win ? 5 * (p.CtnWins - 1) : 0;
					p.BldP = Math.Max(0, p.BldP + (win ? 20 + streak : -10));
					int wt = win ? 2 : 1, pol = win ? 10 : 2;
					p.WtBell += wt;
					p.EtcIt[65] = (p.EtcIt.ContainsKey(65) ? p.EtcIt[65] : 0) + pol;
					p.BldHis.Insert(0, new Dictionary<string, object> { { "WinLose", win ? 1 : 0 }, { "AddBldP", p.BldP - before },
						{ "PtnID", o.UserID }, { "PtnNkNm", o.NickName }, { "mTime", time(DateTime.Now) }, { "PtnSerIdx", ServerIndex } });
					p.BldPartner = 0;
					// A promotion series fills its first unplayed slot (1 win, 2 loss); two wins move the
					// player up a league, two losses end the series in the same league.
					int slotAt = p.BldClsWin.IndexOf(0);
					if (slotAt >= 0)
					{
						p.BldClsWin[slotAt] = win ? 1 : 2;
						if (p.BldClsWin.FindAll(x => x == 1).Count >= 2) { p.BldCls++; p.BldClsWin.Clear(); }
						else if (p.BldClsWin.FindAll(x => x == 2).Count >= 2) p.BldClsWin.Clear();
					}
					r = ok();
					r["BldP"] = p.BldP; r["PerBldP"] = before; r["RwdWtBell"] = wt; r["RwdPol"] = pol;
					r["CtnWins"] = p.CtnWins; r["CtnWinsPoint"] = streak;
					return r;
				}
				case "BloodsCombatRecords":
					r = ok(); r["BldsHis"] = p.BldHis;
					return r;
				case "BloodsCombatTicketReset":
				{
					int price = bloodResetPrice(p);
					if (p.GoBell < price) return rc(3);
					p.GoBell -= price;
					p.RsBldRkCnt++;
					p.BldRkCnt = 10;
					return bloodTickets(p);
				}
				case "WorldBossEnter":
					return worldBoss(p);
				case "WorldBossTodayReward":
					worldBossDay(p);
					if (p.WbRewarded || p.WbTodayDmg < p.WbRewardDmg) return rc(2);
					p.WbRewarded = true; p.GoBell += 100;
					r = ok(); r["GetUserData"] = new List<object> { 2, 0, p.GoBell };
					return r;
				case "WorldBossCombatStart":
				{
					List<int> ids = new List<int>();
					if (req.TryGetValue("MonLst", out object v) && v is List<object> l) foreach (object id in l) ids.Add(Convert.ToInt32(id));
					worldBossDay(p);
					foreach (int id in ids) if (p.WbAttacked.Contains(id) || !p.Units.ContainsKey(id)) return rc(2);
					if (ids.Count == 0) return rc(2);
					p.WbAttacked.AddRange(ids);
					return ok();
				}
				case "WorldBossCombatEnd":
				{
					// DmgLst: [unit table id, damage] per hero.
					long dmg = 0;
					if (req.TryGetValue("DmgLst", out object v) && v is List<object> l)
						foreach (object row in l) dmg += Convert.ToInt64(((List<object>)row)[1]);
					bool last = m_worldBossDmg < WorldBossHp && m_worldBossDmg + dmg >= WorldBossHp;
					m_worldBossDmg += dmg;
					worldBossDay(p);
					p.WbTotalDmg += dmg; p.WbTodayDmg += dmg;
					r = worldBoss(p);
					r["WrdBosLstAttacker"] = last;
					if (last) { p.GoBell += 100; r["GetUserData"] = new List<object> { 2, 0, p.GoBell }; }
					return r;
				}
				case "CbrStart":
					if (p.CbrFreCnt <= 0) return rc(2);
					p.CbrFreCnt--;
					r = ok(); r["CbrFreCnt"] = p.CbrFreCnt;
					return r;
				case "CbrEnd":
				{
					// A win gives the raid row's team experience (RealRaid table: type, level, world, week, hour, exp);
					// the player levels by the exp table.
					if (num(req, "WinFlg") == 1)
						foreach (object row in (List<object>)table(27)["Rows"])
						{
							List<object> v = (List<object>)row;
							if (Convert.ToInt64(v[1]) == num(req, "InUserLv") && Convert.ToInt64(v[2]) == num(req, "CbrIdx")) p.Exp += Convert.ToInt64(v[5]);
						}
					levelUp(p);
					r = ok(); r["UserLv"] = p.Level; r["UserExp"] = p.Exp;
					return r;
				}
				case "BldAlcRaid":
					if (p.GuildIdx == 0) return rc(2);
					return guildRaidInfo(guildRaid(p), p);
				case "BldAlcRaidStart":
				{
					if (p.GuildIdx == 0) return rc(2);
					GuildRaid g = guildRaid(p);
					// RaidEnterCnt is the player's entries left today (of DefineClass.MAX_BossRaidNUM).
					if (num(req, "StgIdx") != g.OpenStg || g.BossHp <= 0 || p.GrLeft <= 0) return rc(2);
					p.GrLeft--;
					List<object> row = guildRaidRow(g.OpenStg);
					r = ok(); r["RaidEnterCnt"] = p.GrLeft; r["BossHp"] = row[3];
					r["RaidBoss"] = new Dictionary<string, object> { { "MonIdx", row[2] }, { "MonLv", 10 }, { "EvIdx", 1 }, { "PmtRare", 1 } };
					return r;
				}
				case "BldAlcRaidResult":
				{
					if (p.GuildIdx == 0) return rc(2);
					GuildRaid g = guildRaid(p);
					long dmg = Math.Min(num(req, "RaidDmg"), g.BossHp);
					g.BossHp -= (int)dmg;
					g.Dmg[p.UserID] = (g.Dmg.ContainsKey(p.UserID) ? g.Dmg[p.UserID] : 0) + dmg;
					int boss = g.OpenStg >> 12 == JinRaidBoss ? g.OpenStg - (1 << 12) : g.OpenStg;
					g.WeekDmg[boss] = g.WeekDmg.GetValueOrDefault(boss) + dmg;
					if (dmg > 0 && g.BossHp == 0) g.WeekKills[boss] = g.WeekKills.GetValueOrDefault(boss) + 1;
					// The boss's black coins go to the one who brings its HP to zero.
					if (g.BossHp == 0) p.BlkCo += Convert.ToInt32(guildRaidRow(g.OpenStg)[1]);
					r = guildRaidInfo(g, p); r.Remove("DmgLst"); r["BlkCo"] = p.BlkCo;
					return r;
				}
				case "GetMonParties":
				{
					// The player's own id: the party of the asked type as the record holds it (its first round).
					Player o = num(req, "PtnID") == p.UserID ? p : rival(p, num(req, "PtnID"));
					if (o == null) return rc(707);
					Dictionary<string, object> part = new Dictionary<string, object>();
					int slot = 1, tp = (int)num(req, "MonPtTp");
					List<List<int>> own = tp >= 0 && tp < p.Parties.Length ? p.Parties[tp] : null;
					if (o != p) foreach (OwnedUnit u in o.Units.Values) part[(slot++).ToString()] = u.form();
					else if (own != null && own.Count > 0) foreach (int id in own[0]) if (p.Units.TryGetValue(id, out OwnedUnit u)) part[(slot++).ToString()] = u.form();
					r = ok(); r["MonPartLst"] = part; r["WearAlchemys"] = wornRows(o, id => part.Values.Any(f => I(((Dictionary<string, object>)f)["MonIdx"]) == id));
					return r;
				}
				case "SetParties":
				{
					int tp = (int)num(req, "MonPtTp");
					List<List<int>> lst = new List<List<int>>();
					if (req.TryGetValue("MonLst", out object v) && v is List<object> rounds)
						foreach (object round in rounds)
						{
							List<int> ids = new List<int>();
							foreach (object id in (List<object>)round) ids.Add(Convert.ToInt32(id));
							lst.Add(ids);
						}
					if (tp >= 0 && tp < p.Parties.Length) p.Parties[tp] = lst;
					return ok();
				}
				case "BldAlcSetRaidStg":
				{
					// The leader or a sub-leader picks the boss of the next raid day; a Jin boss costs its
					// stage's price in gems and names its buyer. A stage changed meanwhile (NowStgIdx) stays.
					Guild gd = guild(p.GuildIdx);
					if (gd == null) return rc(809);
					if (gd.Leader != p.UserID && Array.IndexOf(gd.Subs, p.UserID) < 0) return rc(810);
					GuildRaid g = guildRaid(p);
					int stg = (int)num(req, "SetStgIdx");
					if (guildRaidRow(stg) == null) return rc(2);
					r = ok();
					if (num(req, "NowStgIdx") == g.SetStg)
					{
						if (stg >> 12 == JinRaidBoss)
						{
							List<object> st = stageRow(stg);
							int price = st == null ? 0 : Convert.ToInt32(st[2]);
							if (st == null || p.GoBell < price) return rc(3);
							p.GoBell -= price;
							g.JinUser = p.UserID;
							r["ItTp"] = 2; r["ItNum"] = p.GoBell;
						}
						else g.JinUser = 0;
						g.SetStg = stg;
					}
					r["SetStgIdx"] = g.SetStg; r["RaidUserID"] = g.JinUser;
					return r;
				}
				case "BldAlcRaidRwdRk":
				{
					// Yesterday's raid by member damage, when its boss fell (876: it did not).
					if (p.GuildIdx == 0) return rc(809);
					GuildRaid g = guildRaid(p);
					if (g.YesterdayStg == 0 || !g.YesterdayClear) return rc(876);
					List<object> rows = new List<object>();
					foreach (KeyValuePair<long, long> kv in g.YesterdayDmg.OrderByDescending(x => x.Value))
					{
						Player o = byID(kv.Key);
						if (o == null) continue;
						OwnedUnit u = repUnit(o);
						rows.Add(new List<object> { rows.Count + 1, kv.Value, o.Level, o.NickName, u.MonIdx, u.MonLv, 0, u.EvIdx, 0, u.PmtRare });
					}
					r = ok(); r["OpenStgIdx"] = g.YesterdayStg; r["RaidRkLst"] = rows;
					return r;
				}
				case "BldAlcRaidJoinInfo":
				{
					// The guild's week on each boss it fought: its rank among the guilds by damage, damage, kills, guilds ranked.
					if (p.GuildIdx == 0) return rc(809);
					GuildRaid g = guildRaid(p);
					List<object> lst = new List<object>();
					foreach (KeyValuePair<int, long> kv in g.WeekDmg)
					{
						List<KeyValuePair<int, long>> order = raidWeekOrder(kv.Key);
						lst.Add(new List<object> { kv.Key, order.FindIndex(x => x.Key == p.GuildIdx) + 1, kv.Value, g.WeekKills.GetValueOrDefault(kv.Key), order.Count });
					}
					r = ok(); r["RaidWeekBossEndDate"] = time(g.Week.AddDays(7)); r["RaidInfoLst"] = new Dictionary<string, object> { { "Data", lst } };
					return r;
				}
				case "BldAlcRaidWeekRkLst":
				{
					// A boss's week: guilds by damage ([rank, guild, -, -, damage, -, -, -, name, level]) and the player's guild.
					int stg = (int)num(req, "StgIdx");
					List<KeyValuePair<int, long>> order = raidWeekOrder(stg);
					List<object> rows = new List<object>();
					foreach (KeyValuePair<int, long> kv in order.Take(100))
					{
						Guild o = guild(kv.Key);
						rows.Add(new List<object> { rows.Count + 1, o.Idx, 0, 0, kv.Value, 0, 0, 0, o.Name, o.Lv });
					}
					int mine = order.FindIndex(x => x.Key == p.GuildIdx);
					r = ok(); r["RaidWeekRkLst"] = new Dictionary<string, object> { { "Data", rows } };
					r["GudIdx"] = p.GuildIdx; r["MyRk"] = mine + 1; r["MyRkVal"] = mine < 0 ? 0 : order[mine].Value;
					return r;
				}
				case "RnRkLiveLst":
				case "RnRkLst":
				{
					// RankBattle by rank, with team power as the value; the live tab adds the player's own row.
					List<Player> all = everyone(p);
					all.Sort((a, b) => a.RkNum.CompareTo(b.RkNum));
					r = ok(); r["RnRkLst"] = rankingRows(all, o => o.RkNum, o => power(o));
					if (name == "RnRkLiveLst") { r["MyRk"] = p.RkNum; r["MyRkVal"] = power(p); }
					return r;
				}
				case "RnRk15LiveLst":
				{
					// RankBattle15 by points: [rank, UserID, level, -, nickname, -, -, points, rep. unit, frame, guild].
					List<Player> all = everyone(p);
					all.Sort((a, b) => b.Rk15P.CompareTo(a.Rk15P));
					List<object> rows = new List<object>();
					foreach (Player o in all.Take(100))
						rows.Add(new List<object> { rank15(o), o.UserID, o.Level, 0, o.NickName, 0, 0, o.Rk15P, o.RepMonIdx, o.BdIdx, guildName(o) });
					r = ok(); r["RnRkLst"] = new Dictionary<string, object> { { "Data", rows } }; r["MyRk"] = rank15(p); r["MyRkVal"] = p.Rk15P;
					return r;
				}
				case "RnRk15Lst":
				case "WorldBossLstRkLst":
					// Last week's and the last boss's standings: this server keeps no earlier period.
					r = ok(); r[name == "RnRk15Lst" ? "RnRkLst" : "WorldBossLstRkLst"] = dataList();
					return r;
				case "MonFPPkLst":
				case "PTMonFPPkLst":
				{
					// Power of all units, or of the main party.
					Func<Player, long> fp = name == "MonFPPkLst" ? o => power(o) : partyPower;
					List<Player> all = everyone(p);
					all.Sort((a, b) => fp(b).CompareTo(fp(a)));
					r = ok(); r["RnRkLst"] = rankingRows(all, o => all.IndexOf(o) + 1, fp);
					r["MyRk"] = all.IndexOf(p) + 1; r["MyRkVal"] = fp(p);
					return r;
				}
				case "BldAlcFPRk":
				{
					// Guilds by their members' power: [rank, guild, name, power, level] (GudRkFlg 0).
					List<Guild> order = new List<Guild>(m_guilds);
					order.Sort((a, b) => guildPower(b).CompareTo(guildPower(a)));
					List<object> rows = new List<object>();
					foreach (Guild o in order.Take(100)) rows.Add(new List<object> { rows.Count + 1, o.Idx, o.Name, guildPower(o), o.Lv });
					Guild g = guild(p.GuildIdx);
					r = ok(); r["GudRkFlg"] = 0; r["GudLst"] = rows;
					r["GudIdx"] = p.GuildIdx; r["GudFPRk"] = g == null ? 0 : order.IndexOf(g) + 1; r["GudMonFP"] = g == null ? 0 : guildPower(g); r["GudLv"] = g == null ? 0 : g.Lv;
					return r;
				}
				case "WorldBossRkLst":
				{
					// Players by damage to the world boss: [rank, level, frame, rep. unit, damage, UserID, -, nickname, guild].
					List<Player> all = m_players.Values.Where(o => o.WbTotalDmg > 0).OrderByDescending(o => o.WbTotalDmg).ToList();
					List<object> rows = new List<object>();
					foreach (Player o in all.Take(100))
						rows.Add(new List<object> { rows.Count + 1, o.Level, o.BdIdx, o.RepMonIdx, o.WbTotalDmg, o.UserID, 0, o.NickName, guildName(o) });
					r = ok(); r["WorldBossRkLst"] = new Dictionary<string, object> { { "Data", rows } };
					r["MyRk"] = all.IndexOf(p) + 1; r["MyRkVal"] = p.WbTotalDmg;
					return r;
				}
				case "BloodsChallengersLst":
				{
					// The colosseum's best by league then points: the first are its challengers, the next its diamonds.
					List<Player> all = everyone(p);
					all.Sort((a, b) => a.BldCls != b.BldCls ? b.BldCls.CompareTo(a.BldCls) : b.BldP.CompareTo(a.BldP));
					Dictionary<string, object> challengers = new Dictionary<string, object>(), diamonds = new Dictionary<string, object>();
					for (int i = 0; i < all.Count && i < BldChallengers + BldDiamonds; i++)
					{
						Player o = all[i];
						(i < BldChallengers ? challengers : diamonds)[i.ToString()] = new Dictionary<string, object>
						{
							{ "SerIdx", ServerIndex }, { "BldRk", i + 1 }, { "UserID", o.UserID }, { "UserLv", o.Level }, { "NkNm", o.NickName }, { "GudNm", guildName(o) },
							{ "MonFP", power(o) }, { "BldCls", o.BldCls }, { "BdIdx", o.BdIdx }, { "RepMonIdx", o.RepMonIdx }, { "BldP", o.BldP },
						};
					}
					r = ok(); r["ChallengerLst"] = challengers; r["DiaLst"] = diamonds;
					return r;
				}
			}
			return null;
		}

		const int JinRaidBoss = 7, BldChallengers = 1, BldDiamonds = 2;

		List<Player> everyone(Player p) { List<Player> all = rivals(p); all.Add(p); return all; }

		string guildName(Player o) { Guild g = guild(o.GuildIdx); return g == null ? "" : g.Name; }

		/// <summary>
		/// The main party's power (the first round of party 0), else all units'.
		/// </summary>
		static long partyPower(Player o)
		{
			List<List<int>> party = o.Parties[0];
			if (party == null || party.Count == 0) return power(o);
			long fp = 0;
			foreach (int id in party[0]) if (o.Units.TryGetValue(id, out OwnedUnit u)) fp += 100 * u.MonLv;
			return fp;
		}

		long guildPower(Guild g)
		{
			long fp = 0;
			foreach (long id in g.Members) { Player o = byID(id); if (o != null) fp += power(o); }
			return fp;
		}

		/// <summary>
		/// RankingData's list form: rank, UserID, level, nickname, (unused), rep. unit, frame, value, guild.
		/// </summary>
		Dictionary<string, object> rankingRows(List<Player> order, Func<Player, int> rank, Func<Player, long> value)
		{
			List<object> rows = new List<object>();
			foreach (Player o in order.Take(100))
				rows.Add(new List<object> { rank(o), o.UserID, o.Level, o.NickName, 0, o.RepMonIdx, o.BdIdx, value(o), guildName(o) });
			return new Dictionary<string, object> { { "Data", rows } };
		}

		/// <summary>
		/// Guilds by damage to a boss stage this week (those that hit it).
		/// </summary>
		List<KeyValuePair<int, long>> raidWeekOrder(int stg)
		{
			List<KeyValuePair<int, long>> order = new List<KeyValuePair<int, long>>();
			foreach (KeyValuePair<int, GuildRaid> kv in m_guildRaids)
				if (kv.Value.Week == raidWeek((DateTime.Now + ClockAhead).Date) && kv.Value.WeekDmg.GetValueOrDefault(stg) > 0 && guild(kv.Key) != null)
					order.Add(new KeyValuePair<int, long>(kv.Key, kv.Value.WeekDmg[stg]));
			order.Sort((a, b) => b.Value.CompareTo(a.Value));
			return order;
		}
	}
}
