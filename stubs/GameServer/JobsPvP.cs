// The stand-in game server's answers for the PvP jobs (section 5) and raids and bosses (section 6).
// Rivals are the other players on this server plus a few stored rival teams kept here.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public int RkNum = 3, DayRkCnt = 5, FreeRsCnt = 1, TopRkIdx = 100, PvpActPw, PtnNum;
		public long RkPartner;
		public List<object> RkHis = new List<object>();
		public List<List<int>>[] Parties = new List<List<int>>[8];
	}

	public partial class WebServer
	{
		List<Player> m_rivals;

		/// <summary>
		/// The other players on this server and the stored rival teams, each with heroes 1 and 2.
		/// </summary>
		List<Player> rivals(Player p)
		{
			if (m_rivals == null)
			{
				m_rivals = new List<Player>();
				for (int i = 1; i <= 3; i++)
					m_rivals.Add(new Player { UserID = 90000 + i, NickName = "Rival" + i, Level = 10 * i, RkNum = i, RepMonIdx = i,
						Units = new Dictionary<int, OwnedUnit> { { 1, new OwnedUnit { MonIdx = 1, MonLv = i } }, { 2, new OwnedUnit { MonIdx = 2, MonLv = i } } } });
			}
			List<Player> lst = new List<Player>();
			foreach (Player o in m_players.Values) if (o != p) lst.Add(o);
			lst.AddRange(m_rivals);
			return lst;
		}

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
		/// </summary>
		List<object> rankRows(Player p)
		{
			List<object> rows = new List<object>();
			foreach (Player o in rivals(p))
				rows.Add(new List<object> { o.UserID, o.Level, 0, o.NickName, o.RkNum, power(o), o.RepMonIdx, 0, "" });
			return rows;
		}

		object answerPvP(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			switch (name)
			{
				case "Enter":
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
					int gobell = win ? 10 : 2;
					p.PvpActPw += win ? 10 : 5;
					p.TopRkIdx = Math.Min(p.TopRkIdx, p.RkNum);
					p.RkHis.Insert(0, new List<object> { win ? 1 : 0, before - p.RkNum, o.UserID, o.NickName, time(DateTime.Now) });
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
				case "GetMonParties":
				{
					Player o = rival(p, num(req, "PtnID"));
					if (o == null) return null;
					Dictionary<string, object> part = new Dictionary<string, object>();
					int slot = 1;
					foreach (OwnedUnit u in o.Units.Values) part[(slot++).ToString()] = u.form();
					r = ok(); r["MonPartLst"] = part; r["WearAlchemys"] = new List<object>();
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
			}
			return null;
		}
	}
}
