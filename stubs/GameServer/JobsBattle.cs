// The stand-in game server's answers for the story stage battles and in-battle play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Player
	{
		public Dictionary<int, int> StageStars = new Dictionary<int, int>();
		// The last normal stage cleared (UserInfo StgIdx; 0 before the first clear).
		public int StgIdx;
		// The last elite stage cleared (UserInfo EltStgIdx): the highest elite stage with stars.
		public int EltStgIdx => LastStage(WebServer.PvEElite);
		// The last stage cleared of a dungeon type (UserInfo EltStgIdx, TribStgIdx, OcptStgIdx): the highest with stars.
		public int LastStage(int type) => StageStars.Keys.Where(s => s >> 12 == type).DefaultIfEmpty().Max();
		public int StartedStage;
		public List<int> StageParty = new List<int>();
		public int ClrTk = 10;
		public int GambleGold, GambleMax;
		// The posted help request (ReqIdx 0: none); ReqFlg 1 once it is cleared, by ReqHelper (a nickname).
		public int ReqIdx, ReqStg, ReqFlg;
		public string ReqHelper;
		public DateTime ReqEnd;
	}

	public partial class WebServer
	{
		const int StageMoneyGold = 3, StageMoneyWtBell = 8, StageMoneyClrTk = 26;

		object answerBattle(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			if (p == null) return null;
			switch (name)
			{
				case "StgStart":
				{
					List<object> row = stageRow((int)num(req, "StgIdx"));
					if (row == null || pveStageClosed(p, (int)num(req, "StgIdx"))) return rc(1);
					// A run on another player's help request (ReqIdx) costs no stamina, as its party screen shows.
					int need = req.ContainsKey("ReqIdx") ? 0 : Convert.ToInt32(row[2]);
					if (p.WtBell < need) return rc(1);
					p.WtBell -= need;
					p.StartedStage = Convert.ToInt32(row[0]);
					p.StageParty.Clear();
					if (req.TryGetValue("MonLst", out object party) && party is List<object> ids)
						foreach (object id in ids) p.StageParty.Add(Convert.ToInt32(id));
					r = ok(); r["CnsmGds"] = StageMoneyWtBell; r["CnsmGdsptn"] = p.WtBell; r["WvLst"] = waves(row);
					return r;
				}
				case "StgEnd":
				{
					int stg = (int)num(req, "StgIdx");
					List<object> row = stageRow(stg);
					if (row == null || stg != p.StartedStage) return rc(1);
					p.StartedStage = 0;
					int stars = (int)Math.Clamp(num(req, "StgClr"), 0, 3);
					r = ok();
					// The player and each party unit gain the same experience (none without a star) and level up by
					// the exp table; the result screen lists the units in party order.
					if (stars > 0) { p.Exp += Convert.ToInt32(row[2]) * 10; levelUp(p); }
					List<object> mons = new List<object>();
					foreach (int id in p.StageParty)
					{
						OwnedUnit u;
						if (!p.Units.TryGetValue(id, out u)) continue;
						if (stars > 0) { u.MonExp += Convert.ToInt32(row[2]) * 10; levelUp(p, u); }
						mons.Add(new Dictionary<string, object> { { "MonIdx", u.MonIdx }, { "MonExp", u.MonExp }, { "MonLv", u.MonLv } });
					}
					r["MonLst"] = mons;
					if (stars > 0)
					{
						r["AchiLst"] = recordClear(p, stg, stars);
						pveStageCleared(p, stg);
						countStage(p, stg, 1, r);
						// A clear of another player's request stage (Send_ReqStageEnd) fulfils that request.
						Player o = req.ContainsKey("ReqIdx") ? FindPlayer(num(req, "ReqUserID")) : null;
						if (o != null && o != p && o.ReqIdx == (int)num(req, "ReqIdx") && o.ReqStg == stg) { o.ReqFlg = 1; o.ReqHelper = p.NickName; }
						int gold = stageDrops(p, row, stars, new Dictionary<string, object>(), r);
						// A boss stage's (type column, low 2 bits = 1) boss drops the stage's gold again, staked
						// in the double-up card game (Result_Gamble). The server draws each pick (even odds, at
						// most three): MaxRdCho 2^wins lets the picks up to the first loss win.
						if ((Convert.ToInt32(row[1]) & 3) == 1)
						{
							int wins = 0;
							while (wins < 3 && m_rand.Next(2) == 1) wins++;
							p.GambleGold = gold; p.GambleMax = 1 << wins;
							r["RdChoCheck"] = true; r["MaxRdCho"] = p.GambleMax; r["RdChoList"] = "";
							r["BossDrop"] = new Dictionary<string, object> { { "DrGoBell", p.GambleGold } };
						}
					}
					r["UserInfo"] = new Dictionary<string, object> { { "UserLv", p.Level }, { "UserExp", p.Exp }, { "WtBell", p.WtBell } };
					return r;
				}
				case "ClrTk":
				{
					// Sweep: one clear ticket and the stage's stamina per run, on a 3-star stage only.
					int stg = (int)num(req, "StgIdx"), cnt = (int)Math.Max(1, num(req, "ClkCnt"));
					List<object> row = stageRow(stg);
					int stars;
					if (row == null || !p.StageStars.TryGetValue(stg, out stars) || stars < 3) return rc(1);
					int need = Convert.ToInt32(row[2]);
					if (p.ClrTk < cnt || p.WtBell < need * cnt) return rc(1);
					p.ClrTk -= cnt; p.WtBell -= need * cnt;
					// Each run uses an entry of the stage, as a clear does.
					for (int i = 0; i < cnt; i++) pveStageCleared(p, stg);
					List<object> runs = new List<object>();
					r = ok();
					countStage(p, stg, cnt, r);
					for (int i = 0; i < cnt; i++)
					{
						p.Exp += need * 10;
						// A run's drops: a 3-star clear's, each listed in its row.
						Dictionary<string, object> run = new Dictionary<string, object>();
						stageDrops(p, row, stars, run, r);
						runs.Add(run);
					}
					levelUp(p);
					r["ClkList"] = runs; r["Goods"] = new List<object> { new List<object> { StageMoneyGold, p.Gold }, new List<object> { StageMoneyClrTk, p.ClrTk } };
					r["UserInfo"] = new Dictionary<string, object> { { "UserLv", p.Level }, { "UserExp", p.Exp }, { "WtBell", p.WtBell }, { "Gold", p.Gold }, { "ClrTk", p.ClrTk } };
					return r;
				}
				case "SetReqBrd":
				{
					// A help request on a stage (dungeon type = index >> 12), open for an hour, for the world's price.
					int stg = (int)num(req, "StgIdx");
					List<object> row = stageRow(stg), world = tableRow(4, stg & ~63);
					if (row == null || p.ReqIdx != 0) return rc(1);
					int tp = world == null ? 0 : Convert.ToInt32(world[6]), price = world == null ? 0 : Convert.ToInt32(world[7]);
					if (money(p, tp) < price) return rc(1);
					addMoney(p, tp, -price);
					p.ReqIdx = ++s_reqIdx; p.ReqStg = stg; p.ReqFlg = 0; p.ReqEnd = DateTime.Now.AddHours(1);
					r = ok(); r["UserReqInfos"] = myRequest(p); r["Goods"] = new List<object> { new List<object> { tp, money(p, tp) } };
					return r;
				}
				case "NewReqBrdLst":
				{
					// Other players' open requests of the tab's dungeon type, with the player's own.
					int type = (int)num(req, "DgnTp");
					List<object> lst = new List<object>();
					foreach (Player o in players())
						if (o != p && o.ReqIdx != 0 && o.ReqStg >> 12 == type && o.ReqEnd > DateTime.Now)
							lst.Add(new List<object> { o.ReqIdx, type, o.ReqStg, o.UserID, o.NickName, o.BdIdx, o.RepMonIdx, time(o.ReqEnd), o.ReqFlg });
					r = ok(); r["ReqInfosLst"] = lst; r["UserReqInfos"] = myRequest(p);
					return r;
				}
				case "ChgReqBrd":
				{
					// 1 renews the request for another hour; 2 withdraws it.
					if (p.ReqIdx == 0) return rc(1);
					if (num(req, "ChgFlg") == 2) p.ReqIdx = 0;
					else p.ReqEnd = DateTime.Now.AddHours(1);
					r = ok(); r["UserReqInfos"] = myRequest(p);
					return r;
				}
				case "ChkReqBrdStat":
				{
					// Another player's request can be joined while it is open and not yet cleared.
					Player o = FindPlayer(num(req, "ReqUserID"));
					if (o == null || o == p || o.ReqIdx == 0 || o.ReqIdx != (int)num(req, "ReqIdx") || o.ReqFlg != 0 || o.ReqEnd < DateTime.Now) return rc(1);
					return ok();
				}
				case "ClrReqBrd":
				{
					// A cleared request is closed and counts as the player's 3-star clear of its stage; the answer
					// names its helper, with the player's last normal and elite stages cleared.
					if (p.ReqIdx == 0 || p.ReqFlg != 1) return rc(1);
					p.ReqIdx = 0;
					r = ok(); r["AchiLst"] = recordClear(p, p.ReqStg, 3); r["UserReqInfos"] = myRequest(p); r["ClrNkNm"] = p.ReqHelper;
					r["StgIdx"] = p.StgIdx; r["EltStgIdx"] = p.EltStgIdx;
					return r;
				}
				case "RdCho":
				{
					// The client claims the clear bonus times 2^wins (0 after a loss), once, up to the drawn MaxRdCho.
					long mult = Math.Clamp(num(req, "RdChoCnt"), 0, p.GambleMax);
					p.Gold += p.GambleGold * mult;
					p.GambleGold = 0;
					r = ok(); r["Goods"] = new List<object> { new List<object> { StageMoneyGold, p.Gold } };
					return r;
				}
			}
			return null;
		}

		static int s_reqIdx;

		/// <summary>
		/// A clear's record: the stage's best stars, and a normal stage's progress (StgIdx). Stars gained go to
		/// the world's star count (AchiIdx: achievement type * 1000 + world, the type as
		/// UserMain.get_DungeonTypeToAchieveType names it); the answer is its AchiLst entry.
		/// </summary>
		List<object> recordClear(Player p, int stg, int stars)
		{
			int old, kind = stg >> 12;
			p.StageStars.TryGetValue(stg, out old);
			p.StageStars[stg] = Math.Max(old, stars);
			if (kind == 0) p.StgIdx = Math.Max(p.StgIdx, stg);
			int achi = Array.IndexOf(new[] { 0, PvEElite, PvECapture, PvECtAtk, PvETribe }, kind), key = achi * 1000 + ((stg & 0xFFF) >> 6);
			if (achi < 0 || stars <= old) return new List<object>();
			p.AchiStars[key] = (p.AchiStars.ContainsKey(key) ? p.AchiStars[key] : 0) + stars - old;
			return new List<object> { achiEntry(p, key) };
		}

		/// <summary>
		/// The player levels up the exp table's (5) team column (the total that ends a level) to its last level.
		/// </summary>
		void levelUp(Player p)
		{
			for (List<object> lv; (lv = rowOf(5, row => I(row[0]) == p.Level)) != null && p.Exp >= I(lv[3]) && rowOf(5, row => I(row[0]) == p.Level + 1) != null; ) p.Level++;
		}

		/// <summary>
		/// A unit levels up the exp table's (5) unit column to the player's level plus five a
		/// transcendence; at the cap exp stops one short.
		/// </summary>
		void levelUp(Player p, OwnedUnit u)
		{
			int cap = p.Level + u.TrsCnt * 5;
			for (List<object> lv; (lv = rowOf(5, row => I(row[0]) == u.MonLv)) != null && u.MonExp >= I(lv[2]); u.MonLv++)
				if (u.MonLv >= cap) { u.MonExp = I(lv[2]) - 1; break; }
		}

		const int RaidBossHpPerLevel = 2000;

		/// <summary>
		/// The live co-op raid's boss, for the socket's room packets: the raid's row (RealRaid table;
		/// index = entry level << 4 + world) picks its world's RealRaidBoss of the unit table (monster
		/// group 7, in table order), with RaidBossHpPerLevel HP a level of the raid's entry level.
		/// </summary>
		public (int unit, int hp) RealRaidBoss(int raidIdx)
		{
			lock (m_lock)
			{
				List<int> bosses = new List<int>();
				foreach (object o in (List<object>)table(1)["Rows"])
					if (Convert.ToInt32(((List<object>)o)[8]) == 7) bosses.Add(Convert.ToInt32(((List<object>)o)[0]));
				foreach (object o in (List<object>)table(27)["Rows"])
				{
					// A row below type 3 starts with its type; the live PvP's row has none.
					List<object> row = (List<object>)o;
					int at = Convert.ToInt32(row[0]) < 3 ? 1 : 0, level = Convert.ToInt32(row[at]), world = Convert.ToInt32(row[at + 1]);
					if ((level << 4) + world == raidIdx && bosses.Count > 0) return (bosses[(world - 1) % bosses.Count], level * RaidBossHpPerLevel);
				}
				return (0, 0);
			}
		}

		/// <summary>
		/// The live raid boss's casting skills among its unit row's skills (column 26): the kinds that
		/// RaidMonAIComponent casts (command Meteor 47, MultiLaser 48, RotateLaser 50, TimeBomb 82), each
		/// with its cool time in seconds (column 7, in tenths).
		/// </summary>
		public List<(int idx, float cool)> RealRaidBossSkills(int unit)
		{
			lock (m_lock)
			{
				List<(int, float)> skills = new List<(int, float)>();
				foreach (object id in L(rowOf(1, row => I(row[0]) == unit)[26]))
				{
					List<object> sk = rowOf(2, row => I(row[0]) == I(id));
					if (sk != null && Array.IndexOf(new[] { 47, 48, 50, 82 }, I(sk[6])) >= 0) skills.Add((I(id), I(sk[7]) * 0.1f));
				}
				return skills;
			}
		}

		/// <summary>
		/// A clear's drops by the stage row, as its info screen lists them: its drop list (column 9)
		/// names the money kinds, gold (3: the stage's recommended power, column 4, a star) and a clear
		/// ticket (26: drawn, one in two); each of its non-empty item columns, unit materials (10),
		/// equipment materials (11), soul stones (12, held or not) and other items (13), gives one
		/// drawn from it. The run's row gets each drop (DrGo, ClrTk, {index: count}); the answer each
		/// item's new total once. Returns the gold.
		/// </summary>
		int stageDrops(Player p, List<object> row, int stars, Dictionary<string, object> run, Dictionary<string, object> r)
		{
			// A list column is a JSON array or the zero text.
			Func<int, List<object>> list = c => Json.Read(row[c].ToString()) as List<object> ?? new List<object>();
			List<object> kinds = list(9);
			int gold = kinds.Contains((long)StageMoneyGold) ? Convert.ToInt32(row[4]) * stars : 0;
			p.Gold += gold;
			run["DrGo"] = gold; run["ClrTk"] = 0;
			r["Goods"] = new List<object> { new List<object> { StageMoneyGold, p.Gold } };
			if (kinds.Contains((long)StageMoneyClrTk)) { int t = m_rand.Next(2); p.ClrTk += t; run["ClrTk"] = t; ((List<object>)r["Goods"]).Add(new List<object> { StageMoneyClrTk, p.ClrTk }); }
			foreach (int kind in new[] { 28, 29, 30, 35 })
			{
				int col = kind == 28 ? 12 : kind == 29 ? 10 : kind == 30 ? 11 : 13;
				List<int> ids = new List<int>();
				foreach (object m in list(col)) if (Convert.ToInt32(m) != 0) ids.Add(Convert.ToInt32(m));
				if (ids.Count == 0) continue;
				int idx = ids[m_rand.Next(ids.Count)], total;
				if (kind == 28) total = addPieces(p, idx, 1);
				else
				{
					Dictionary<int, int> bag = kind == 29 ? p.PmtMtr : kind == 30 ? p.UpMtr : p.EtcIt;
					bag.TryGetValue(idx, out total);
					bag[idx] = ++total;
				}
				string key = kind == 28 ? "SoStn" : kind == 29 ? "PmtMtrLst" : kind == 30 ? "UpMtrLst" : "EtcItLst";
				run[key] = new Dictionary<string, object> { { idx.ToString(), 1 } };
				if (!r.ContainsKey(key)) r[key] = new List<object>();
				// One entry an item: a sweep's later run replaces its total.
				((List<object>)r[key]).RemoveAll(e => Convert.ToInt32(((List<object>)e)[0]) == idx);
				((List<object>)r[key]).Add(new List<object> { idx, total });
			}
			return gold;
		}

		Dictionary<string, object> myRequest(Player p)
		{
			if (p.ReqIdx == 0) return new Dictionary<string, object>();
			return new Dictionary<string, object> { { "ReqIdx", p.ReqIdx }, { "ReqFlg", p.ReqFlg }, { "ReqDate", time(p.ReqEnd) }, { "StgIdx", p.ReqStg } };
		}

		List<Player> players() { lock (m_lock) return new List<Player>(m_players.Values); }

		List<object> stageRow(int stg)
		{
			foreach (object o in (List<object>)table(3)["Rows"])
			{
				List<object> row = (List<object>)o;
				if (Convert.ToInt32(row[0]) == stg) return row;
			}
			return null;
		}

		/// <summary>
		/// Three rounds of the stage's monsters (column 8); the boss (column 7) joins the last one.
		/// </summary>
		static List<object> waves(List<object> row)
		{
			int boss = Convert.ToInt32(row[7]);
			List<int> mons = new List<int>();
			foreach (object m in (List<object>)Json.Read(row[8].ToString()))
				if (Convert.ToInt32(m) != 0) mons.Add(Convert.ToInt32(m));
			List<object> lst = new List<object>();
			for (int rnd = 1; rnd <= 3; rnd++)
			{
				int pos = 0;
				foreach (int m in mons)
					lst.Add(new Dictionary<string, object> { { "Rnd", rnd }, { "MonIdx", m }, { "MonLv", rnd }, { "EvIdx", 1 }, { "MonLoc", pos++ }, { "DlyTm", 0 } });
				if (rnd == 3 && boss != 0)
					lst.Add(new Dictionary<string, object> { { "Rnd", rnd }, { "MonIdx", boss }, { "MonLv", 3 }, { "EvIdx", 1 }, { "MonLoc", pos }, { "DlyTm", 0 } });
			}
			return lst;
		}
	}
}
