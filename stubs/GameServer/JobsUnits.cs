// The stand-in game server's answers for the unit and item jobs (section 2).
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// One unit the player holds, in the fields of the client's UnitData server form.
	/// </summary>
	public class OwnedUnit
	{
		public int MonIdx, MonLv = 1, MonExp, EvIdx = 1, PmtRare = 1, SoStn, TrsCnt, SknBits = 1, ApySknNum;
		public int[] SkLv = { 1, 1, 1, 1, 1, 1, 1 };
		public int[] PmtMtr = new int[6];
		public int[] EquiGrds = { 101, 102, 103, 104, 105, 106 };
		public long[] EquiRefs = new long[6];
		public List<int> MonPol = new List<int>();
		public List<int> SpcLst = new List<int>();

		public Dictionary<string, object> form()
		{
			return new Dictionary<string, object>
			{
				{ "MonIdx", MonIdx }, { "MonLv", MonLv }, { "MonExp", MonExp }, { "EvIdx", EvIdx }, { "PmtRare", PmtRare },
				{ "SoStn", SoStn }, { "TrsCnt", TrsCnt }, { "SkLv", SkLv }, { "PmtMtrLst", PmtMtr }, { "EquiGrds", EquiGrds },
				{ "EquiRefs", EquiRefs }, { "MonPol", MonPol }, { "SknNumLst", SknBits }, { "ApySknNum", ApySknNum },
				{ "SpcLst", SpcLst }, { "SvSpcLst", new List<int>() },
			};
		}
	}

	/// <summary>
	/// A new player's units and items: no hero until the tutorial's hero choice, a few of each material.
	/// </summary>
	public partial class Player
	{
		public Dictionary<int, OwnedUnit> Units = new Dictionary<int, OwnedUnit>();
		public Dictionary<int, int> PmtMtr = new Dictionary<int, int> { { 1, 5 }, { 2, 5 }, { 3, 5 }, { 4, 5 }, { 5, 1 }, { 6, 1 } };
		public Dictionary<int, int> EtcIt = new Dictionary<int, int> { { 1, 5 }, { 2, 5 }, { 3, 3 } };
		public Dictionary<int, int> UpMtr = new Dictionary<int, int> { { 1, 10 }, { 2, 10 }, { 3, 2 }, { 4, 10 } };
		public int TrdStn;
		public Dictionary<int, int> TapLv = new Dictionary<int, int>();
		public int PolMon;
		public Dictionary<string, object> PolHis = new Dictionary<string, object>();
		public int AcmPwd, AcmLastIdx;
		public List<List<object>> Acms = new List<List<object>>();
		public List<object> TeamSkTree = new List<object>();
	}

	public partial class WebServer
	{
		const int PieceSvBell = 1;

		/// <summary>
		/// A count list as the client reads it: { Data: [[tableID, count], ...] }.
		/// </summary>
		static Dictionary<string, object> countRows(Dictionary<int, int> counts)
		{
			List<object> rows = new List<object>();
			foreach (KeyValuePair<int, int> kv in counts) rows.Add(new List<object> { kv.Key, kv.Value });
			return new Dictionary<string, object> { { "Data", rows } };
		}

		static List<object> monList(Player p)
		{
			List<object> lst = new List<object>();
			foreach (OwnedUnit u in p.Units.Values) lst.Add(u.form());
			return lst;
		}

		List<object> rowsOf(int id) { return (List<object>)table(id)["Rows"]; }

		List<object> rowOf(int id, Func<List<object>, bool> match)
		{
			foreach (object o in rowsOf(id)) if (match((List<object>)o)) return (List<object>)o;
			return null;
		}

		static int I(object o) { return Convert.ToInt32(o); }

		/// <summary>
		/// A list column: a JSON array or its text.
		/// </summary>
		static List<object> L(object o) { return o is string ? (List<object>)Json.Read((string)o) : (List<object>)o; }

		static int count(Dictionary<int, int> d, int id) { int c; return d.TryGetValue(id, out c) ? c : 0; }

		static Dictionary<string, object> pair(string idKey, int id, string cntKey, int cnt) { return new Dictionary<string, object> { { idKey, id }, { cntKey, cnt } }; }

		/// <summary>
		/// The unit's promotion recipe (table 8) for its grow type and promotion number.
		/// </summary>
		List<object> recipe(OwnedUnit u)
		{
			List<object> unit = rowOf(1, r => I(r[0]) == u.MonIdx);
			return unit == null ? null : rowOf(8, r => I(r[1]) == I(unit[9]) && I(r[2]) == u.PmtRare);
		}

		/// <summary>
		/// Takes one promotion material, making a missing one from its recipe (table 7) for its
		/// cost in gold. False when it cannot be had.
		/// </summary>
		bool takePmtMtr(Player p, int id, List<object> changed)
		{
			if (count(p.PmtMtr, id) > 0)
			{
				p.PmtMtr[id]--;
				changed.Add(pair("PmtMtrIdx", id, "PmtMtrCnt", p.PmtMtr[id]));
				return true;
			}
			List<object> mat = rowOf(7, r => I(r[0]) == id);
			if (mat == null || I(mat[9]) == 0 || p.Gold < I(mat[10])) return false;
			foreach (object part in L(mat[14]))
				for (int n = 0; n < I(((List<object>)part)[1]); n++)
					if (!takePmtMtr(p, I(((List<object>)part)[0]), changed)) return false;
			p.Gold -= I(mat[10]);
			return true;
		}

		object answerUnits(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			OwnedUnit u;
			if (p == null || !p.Units.TryGetValue((int)num(req, "MonIdx"), out u)) u = null;
			switch (name)
			{
				case "PmtMtrWr":
				{
					// Fills one (1-based) promotion slot with the recipe's material.
					int slot = (int)num(req, "PmtMtrSlotIdx") - 1;
					List<object> rcp = u == null ? null : recipe(u);
					if (rcp == null || slot < 0 || slot >= 6 || u.PmtMtr[slot] == 2) return rc(2);
					List<object> changed = new List<object>();
					if (!takePmtMtr(p, I(L(rcp[4])[slot]), changed)) return rc(3);
					u.PmtMtr[slot] = 2;
					r = ok(); r["PmtMtrSlotIdx"] = slot + 1; r["Gold"] = p.Gold; r["PmtMtrLst"] = changed;
					return r;
				}
				case "PmtMtrSnts":
				{
					int id = (int)num(req, "PmtMtrIdx");
					List<object> changed = new List<object>();
					List<object> mat = rowOf(7, row => I(row[0]) == id);
					if (mat == null || I(mat[9]) == 0 || p.Gold < I(mat[10])) return rc(2);
					foreach (object part in L(mat[14]))
					{
						List<object> pr = (List<object>)part;
						if (count(p.PmtMtr, I(pr[0])) < I(pr[1])) return rc(3);
					}
					foreach (object part in L(mat[14]))
					{
						List<object> pr = (List<object>)part;
						p.PmtMtr[I(pr[0])] -= I(pr[1]);
						changed.Add(pair("PmtMtrIdx", I(pr[0]), "PmtMtrCnt", p.PmtMtr[I(pr[0])]));
					}
					p.Gold -= I(mat[10]);
					p.PmtMtr[id] = count(p.PmtMtr, id) + 1;
					r = ok(); r["PmtMtrIdx"] = id; r["PmtMtrCnt"] = p.PmtMtr[id]; r["PmtMtrLst"] = changed; r["Gold"] = p.Gold;
					return r;
				}
				case "MonPmt":
				{
					// Promotion: every slot filled, the recipe's gold paid; the slots start empty again.
					List<object> rcp = u == null ? null : recipe(u);
					if (rcp == null) return rc(2);
					foreach (int st in u.PmtMtr) if (st != 2) return rc(3);
					if (p.Gold < I(rcp[3])) return rc(4);
					p.Gold -= I(rcp[3]);
					u.PmtRare++;
					u.PmtMtr = new int[6];
					r = ok(); r["Gold"] = p.Gold; r["PmtPare"] = u.PmtRare;
					return r;
				}
				case "MonEv":
				{
					// Evolution (table 6): the next star's pieces and gold; any-soul-stones are not kept here.
					List<object> ev = u == null ? null : rowOf(6, row => I(row[0]) == u.EvIdx + 1);
					if (ev == null) return rc(2);
					if (u.SoStn < I(ev[1])) return rc(3);
					if (p.Gold < I(ev[3])) return rc(4);
					u.SoStn -= I(ev[1]);
					p.Gold -= I(ev[3]);
					u.EvIdx++;
					r = ok(); r["Gold"] = p.Gold; r["EvIdx"] = u.EvIdx; r["SoStn"] = u.SoStn;
					return r;
				}
				case "GetTrdStnBreakSoStn":
				{
					// One transcend stone for each piece given.
					int n = (int)num(req, "SoStn");
					if (u == null || n <= 0 || u.SoStn < n) return rc(2);
					u.SoStn -= n;
					p.TrdStn += n;
					r = ok(); r["TrdStn"] = p.TrdStn; r["SoStn"] = u.SoStn;
					return r;
				}
				case "SetMonTrans":
				{
					// Transcend is offered from the top star (UI_UnitMain: evolutionNum 7).
					List<object> tr = u == null || u.EvIdx < 7 ? null : rowOf(32, row => I(row[0]) == u.TrsCnt + 1);
					if (tr == null) return rc(2);
					if (p.TrdStn < I(tr[1])) return rc(3);
					if (p.Gold < I(tr[2])) return rc(4);
					p.TrdStn -= I(tr[1]);
					p.Gold -= I(tr[2]);
					u.TrsCnt++;
					r = ok(); r["TrdCnt"] = u.TrsCnt; r["Gold"] = p.Gold; r["TrdStn"] = p.TrdStn;
					return r;
				}
				case "SaleItem":
				{
					// ItTp: promotion materials (29), equipment materials (30), other items (35, or
					// 3 from the sell-all-gold-stones popup); the price is the table's sellPrice.
					int tp = (int)num(req, "ItTp"), id = (int)num(req, "ItIdx"), n = (int)num(req, "ItNum");
					Dictionary<int, int> bag = tp == 29 ? p.PmtMtr : tp == 30 ? p.UpMtr : (tp == 35 || tp == 3) ? p.EtcIt : null;
					List<object> row = bag == null ? null : rowOf(tp == 29 ? 7 : tp == 30 ? 10 : 12, x => I(x[0]) == id);
					if (row == null || n <= 0 || count(bag, id) < n) return rc(2);
					bag[id] -= n;
					p.Gold += (long)n * I(row[tp == 29 ? 11 : tp == 30 ? 8 : 5]);
					r = ok(); r["Gold"] = p.Gold; r["ItNum"] = bag[id];
					return r;
				}
				case "ChgSvBell":
				{
					// Pieces sold for SvBell at the client's UNIT_PIECE_SELL_PRICE_SVBELL each.
					int n = (int)num(req, "SoStn");
					if (u == null || n <= 0 || u.SoStn < n) return rc(2);
					u.SoStn -= n;
					p.SvBell += n * PieceSvBell;
					r = ok(); r["SvBell"] = p.SvBell; r["SoStn"] = u.SoStn;
					return r;
				}
				case "EquiUp":
				{
					// Evolves the (1-based) slot's equipment into its next table row for its materials and cost.
					int slot = (int)num(req, "EquiSlotIdx") - 1;
					if (u == null || slot < 0 || slot >= 6) return rc(2);
					List<object> eq = rowOf(9, row => I(row[0]) == u.EquiGrds[slot]);
					if (eq == null || I(eq[5]) == 0) return rc(2);
					List<object> mats = L(eq[9]);
					foreach (object m in mats) if (count(p.UpMtr, I(((List<object>)m)[0])) < I(((List<object>)m)[1])) return rc(3);
					if (p.Gold < I(eq[6])) return rc(4);
					List<object> changed = new List<object>();
					foreach (object m in mats)
					{
						int id = I(((List<object>)m)[0]);
						p.UpMtr[id] -= I(((List<object>)m)[1]);
						changed.Add(pair("UpMtrIdx", id, "UpMtrCnt", p.UpMtr[id]));
					}
					p.Gold -= I(eq[6]);
					u.EquiGrds[slot] = I(eq[5]);
					u.EquiRefs[slot] = 0;
					r = ok(); r["UpMtrLst"] = changed; r["Gold"] = p.Gold; r["EtcItLst"] = new Dictionary<string, object>();
					return r;
				}
				case "BuySkn":
				{
					// Skin rows (table 42): idx, unit, number, name, buyType (MoneyType), price.
					List<object> skin = rowOf(42, row => I(row[0]) == (int)num(req, "SknIdx"));
					OwnedUnit su;
					if (skin == null || !p.Units.TryGetValue(I(skin[1]), out su)) return rc(2);
					int tp = I(skin[4]), price = I(skin[5]);
					long have = tp == 2 ? p.GoBell : tp == 3 ? p.Gold : -1;
					if (have < price) return rc(3);
					if (tp == 2) p.GoBell -= price; else p.Gold -= price;
					su.SknBits |= 1 << I(skin[2]);
					r = ok(); r["ItTp"] = tp; r["ItNum"] = tp == 2 ? p.GoBell : p.Gold; r["SknNumLst"] = su.SknBits;
					return r;
				}
				case "ChgSkn":
				{
					List<object> skin = rowOf(42, row => I(row[0]) == (int)num(req, "SknIdx"));
					OwnedUnit su;
					if (skin == null || !p.Units.TryGetValue(I(skin[1]), out su) || (su.SknBits & (1 << I(skin[2]))) == 0) return rc(2);
					su.ApySknNum = I(skin[2]);
					return ok();
				}
				case "BrdLst":
				{
					// Posts newest first, ten a page after the (In_Date, BrdIdx) cursor; best = three or more likes.
					int mon = (int)num(req, "MonIdx"), after = (int)num(req, "BrdIdx");
					List<BoardPost> posts = board(mon);
					List<object> best = new List<object>(), page = new List<object>(), mine = new List<object>();
					for (int i = posts.Count - 1; i >= 0; i--)
					{
						BoardPost b = posts[i];
						if (b.Likes.Count >= 3 && best.Count < 3) best.Add(b.row());
						if (b.UserID == p.UserID) mine.Add(b.row());
						if ((after == 0 || b.BrdIdx < after) && page.Count < 10) page.Add(b.row());
					}
					r = ok();
					r["BstLst"] = new Dictionary<string, object> { { "Data", best } };
					r["MyBrd"] = new Dictionary<string, object> { { "Data", mine } };
					r["BrdLst"] = new Dictionary<string, object> { { "Data", page } };
					r["MyBrdInfo"] = dataList();
					r["ItrInfo"] = rating(mon);
					return r;
				}
				case "SetBrd":
				{
					// One post per player and unit: a new one replaces the old.
					int mon = (int)num(req, "MonIdx");
					List<BoardPost> posts = board(mon);
					posts.RemoveAll(b => b.UserID == p.UserID);
					BoardPost post = new BoardPost { BrdIdx = ++m_lastBrdIdx, In_Date = int.Parse(DateTime.Now.ToString("yyyyMMdd")), UserID = p.UserID, UserLv = p.Level, NkNm = p.NickName, BrdTxt = str(req, "BrdTxt"), Lang = (int)num(req, "IdxCd") };
					posts.Add(post);
					r = ok(); r["In_Date"] = post.In_Date; r["BrdIdx"] = post.BrdIdx;
					return r;
				}
				case "DelBrd":
					if (board((int)num(req, "MonIdx")).RemoveAll(b => b.UserID == p.UserID) == 0) return rc(2);
					return ok();
				case "ChkBrd":
				{
					// BrdFlg 1 likes, else dislikes; once per player and post.
					BoardPost post = board((int)num(req, "MonIdx")).Find(b => b.BrdIdx == (int)num(req, "BrdIdx"));
					if (post == null || post.Likes.Contains(p.UserID) || post.Bads.Contains(p.UserID)) return rc(2);
					(num(req, "BrdFlg") == 1 ? post.Likes : post.Bads).Add(p.UserID);
					r = ok(); r["NcNum"] = post.Likes.Count; r["BadNum"] = post.Bads.Count; r["InsBstFlg"] = post.Likes.Count >= 3 ? 1 : 0; r["MyBrdInfo"] = dataList();
					return r;
				}
				case "ChkMon":
				{
					// A player's star rating of a unit (1 to 5); the answer is the unit's average.
					int mon = (int)num(req, "MonIdx"), star = (int)num(req, "ItrNum");
					if (star < 1 || star > 5) return rc(2);
					if (!m_stars.ContainsKey(mon)) m_stars[mon] = new Dictionary<long, int>();
					m_stars[mon][p.UserID] = star;
					r = ok(); r["ItrInfo"] = rating(mon);
					return r;
				}
				case "MonSkLvUp":
				{
					// UseSkPo levels of the (1-based) skill slot, a skill point and the client's price each.
					int slot = (int)num(req, "MonSkIdx") - 1, n = (int)num(req, "UseSkPo");
					if (u == null || slot < 0 || slot >= u.SkLv.Length || n <= 0 || p.SkPo < n) return rc(2);
					long price = 0;
					for (int i = 0; i < n; i++) price += skillPrice(u.SkLv[slot] + i, maxSkillLv(u, slot));
					if (p.Gold < price) return rc(3);
					p.SkPo -= n;
					p.Gold -= price;
					u.SkLv[slot] += n;
					r = ok(); r["SkPo"] = p.SkPo; r["Gold"] = p.Gold; r["SkLv"] = u.SkLv[slot];
					return r;
				}
				case "UseEtcIt":
				{
					// Kind 0: exp potions (etItP1, table 12's val each) for the unit, levelling it up the exp
					// table (5) to the player's level plus five a transcendence; at the cap exp stops one short.
					int id = (int)num(req, "EtcItIdx"), n = (int)num(req, "EtcItCnt");
					List<object> it = rowOf(12, row => I(row[0]) == id);
					if (num(req, "EtcItClssfctn") != 0 || u == null || it == null || I(it[1]) != 1 || n <= 0 || count(p.EtcIt, id) < n) return rc(2);
					int cap = p.Level + u.TrsCnt * 5;
					p.EtcIt[id] -= n;
					u.MonExp += n * I(it[4]);
					for (List<object> lv; (lv = rowOf(5, row => I(row[0]) == u.MonLv)) != null && u.MonExp >= I(lv[2]); u.MonLv++)
						if (u.MonLv >= cap) { u.MonExp = I(lv[2]) - 1; break; }
					r = ok(); r["TarGrd"] = u.MonLv; r["TarExp"] = u.MonExp; r["EtcItIdx"] = id; r["EtcItCnt"] = p.EtcIt[id];
					return r;
				}
				case "MonPolsSetRand":
				{
					// One polish ticket (etc item 64 + n): each capped stat of the grow type's row at this star
					// (table 43) rolls anew within [0, cap]; the change waits in UserPols until committed.
					// PlusFlg (GoBell) keeps every change at or above zero.
					int ev = (int)num(req, "EvIdx"), tk = (int)num(req, "EtcItIdx"), n = (int)num(req, "EtcItCnt");
					bool plus = req.ContainsKey("PlusFlg") && Convert.ToBoolean(req["PlusFlg"]);
					List<object> unit = u == null ? null : rowOf(1, row => I(row[0]) == u.MonIdx);
					List<object> pol = unit == null ? null : rowOf(43, row => I(row[0]) == I(unit[9]) && I(row[1]) == ev);
					if (pol == null || n <= 0 || count(p.EtcIt, tk) < n) return rc(2);
					if (plus && p.GoBell < PlusPolGoBell) return rc(3);
					p.EtcIt[tk] -= n;
					List<object> caps = L(pol[3]);
					int[] his = new int[3];
					for (int i = 0; i < caps.Count && i < 3; i++)
					{
						int cur = polOf(u, ev, i), roll = m_rand.Next(0, I(caps[i]) + 1);
						his[i] = plus ? Math.Max(0, roll - cur) : roll - cur;
					}
					if (plus) p.GoBell -= PlusPolGoBell;
					p.PolMon = u.MonIdx;
					p.PolHis = new Dictionary<string, object> { { ev.ToString(), his } };
					r = ok(); r["UserPols"] = userPols(p); r["EtcItIdx"] = tk; r["EtcItCnt"] = p.EtcIt[tk];
					if (plus) r["GoBell"] = p.GoBell;
					return r;
				}
				case "MonPolsComit":
				{
					int ev = (int)num(req, "EvIdx");
					object his;
					if (u == null || p.PolMon != u.MonIdx || !p.PolHis.TryGetValue(ev.ToString(), out his)) return rc(2);
					while (u.MonPol.Count < ev * 10 + 10) u.MonPol.Add(0);
					for (int i = 0; i < 3; i++) u.MonPol[ev * 10 + i] += ((int[])his)[i];
					p.PolHis = new Dictionary<string, object>();
					r = ok(); r["MonPol"] = u.MonPol; r["UserPols"] = userPols(p);
					return r;
				}
				case "TapRfnmnt":
				{
					// "idx,level|idx,level": the levels set, at most one point a player level in all.
					Dictionary<int, int> tap = new Dictionary<int, int>(p.TapLv);
					foreach (string part in str(req, "TapLst").Split('|', StringSplitOptions.RemoveEmptyEntries))
					{
						string[] kv = part.Split(',');
						tap[int.Parse(kv[0])] = int.Parse(kv[1]);
					}
					int used = 0;
					foreach (int lv in tap.Values) { if (lv < 0) return rc(2); used += lv; }
					if (used > p.Level) return rc(3);
					p.TapLv = tap;
					return ok();
				}
				case "AlchemysDrawItem":
				{
					// ItTp 2 (GoBell) or 79 (alchemy powder) pays Price for DrawCnt stones; the bag must have room.
					bool dia = num(req, "ItTp") == 2;
					int price = (int)num(req, "Price"), cnt = (int)num(req, "DrawCnt");
					if (p.Acms.Count >= p.AcmBagSize) return rc(2);
					if (price < 0 || (dia ? p.GoBell : p.AcmPwd) < price) return rc(3);
					if (dia) p.GoBell -= price; else p.AcmPwd -= price;
					List<object> drawn = new List<object>();
					for (int i = 0; i < cnt; i++) { List<object> st = drawStone(dia, ++p.AcmLastIdx); p.Acms.Add(st); drawn.Add(st); }
					r = ok(); r["GoBell"] = p.GoBell; r["AcmPwd"] = p.AcmPwd; r["Alchemys"] = drawn;
					return r;
				}
				case "SetTeamSkill":
				{
					// One [top, bottom] switch pair per table 17 row; a switched-on skill needs the row's open level.
					List<object> set = req.TryGetValue("TeamSkillLst", out object v) ? v as List<object> : null;
					List<object> rows = rowsOf(17);
					if (set == null || set.Count > rows.Count) return rc(2);
					List<object> tree = new List<object>();
					for (int i = 0; i < set.Count; i++)
					{
						List<object> pair = (List<object>)set[i];
						if (pair.Count != 2 || I(pair[0]) < 0 || I(pair[0]) > 1 || I(pair[1]) < 0 || I(pair[1]) > 1) return rc(2);
						if (I(pair[0]) + I(pair[1]) > 0 && I(((List<object>)rows[i])[1]) > p.Level) return rc(3);
						tree.Add(new List<object> { I(pair[0]), I(pair[1]) });
					}
					p.TeamSkTree = tree;
					r = ok(); r["TeamSkTreeLst"] = tree;
					return r;
				}
			}
			return null;
		}

		readonly Random m_acmRand = new Random();

		/// <summary>
		/// A bag stone [Index, Grade, [[option, value], ...]]: the grade by table 46's odds for the
		/// currency, then as many distinct options as the grade from table 45's rows of that grade,
		/// values in the row's range.
		/// </summary>
		List<object> drawStone(bool dia, int idx)
		{
			List<object> odds = rowsOf(46);
			double roll = m_acmRand.NextDouble() * 100, acc = 0;
			int grade = I(((List<object>)odds[odds.Count - 1])[0]);
			foreach (object o in odds)
			{
				acc += Convert.ToDouble(((List<object>)o)[dia ? 2 : 1]);
				if (roll < acc) { grade = I(((List<object>)o)[0]); break; }
			}
			List<List<object>> pool = new List<List<object>>();
			foreach (object o in rowsOf(45)) if (I(((List<object>)o)[1]) == grade) pool.Add((List<object>)o);
			List<object> opts = new List<object>();
			while (opts.Count < grade && pool.Count > 0)
			{
				List<object> row = pool[m_acmRand.Next(pool.Count)];
				pool.Remove(row);
				opts.Add(new List<object> { I(row[0]), m_acmRand.Next(I(row[2]), I(row[3]) + 1) });
			}
			return new List<object> { idx, grade, opts };
		}

		/// <summary>
		/// Unit_SkillObj.calc_SkillLvUpPrice: table 56's values summed over the level shifted by
		/// 100 - maxSkillLv (the skill row's last column).
		/// </summary>
		long skillPrice(int lv, int maxLv)
		{
			long price = 0;
			foreach (object o in rowsOf(56)) price += (long)I(((List<object>)o)[1]) * Math.Max(0, lv + 100 - maxLv - I(((List<object>)o)[0]));
			return price;
		}

		int maxSkillLv(OwnedUnit u, int slot)
		{
			int skill = I(L(rowOf(1, r => I(r[0]) == u.MonIdx)[26])[slot]);
			List<object> row = rowOf(2, r => I(r[0]) == skill);
			return row == null ? 0 : I(row[19]);
		}

		const int PlusPolGoBell = 100;

		static int polOf(OwnedUnit u, int ev, int i) { return ev * 10 + i < u.MonPol.Count ? u.MonPol[ev * 10 + i] : 0; }

		static Dictionary<string, object> userPols(Player p) { return new Dictionary<string, object> { { "MonIdx", p.PolMon }, { "Data", p.PolHis } }; }

		int m_lastBrdIdx;
		readonly Dictionary<int, List<BoardPost>> m_board = new Dictionary<int, List<BoardPost>>();
		readonly Dictionary<int, Dictionary<long, int>> m_stars = new Dictionary<int, Dictionary<long, int>>();

		List<BoardPost> board(int mon)
		{
			if (!m_board.ContainsKey(mon)) m_board[mon] = new List<BoardPost>();
			return m_board[mon];
		}

		double rating(int mon)
		{
			if (!m_stars.ContainsKey(mon) || m_stars[mon].Count == 0) return 0;
			double sum = 0;
			foreach (int s in m_stars[mon].Values) sum += s;
			return Math.Round(sum / m_stars[mon].Count, 1);
		}
	}

	/// <summary>
	/// A post on a unit's comment board.
	/// </summary>
	public class BoardPost
	{
		public int BrdIdx, In_Date, UserLv, Lang;
		public long UserID;
		public string NkNm, BrdTxt;
		public HashSet<long> Likes = new HashSet<long>(), Bads = new HashSet<long>();

		public List<object> row() { return new List<object> { BrdIdx, In_Date, Likes.Count, Bads.Count, UserLv, NkNm, BrdTxt, Lang }; }
	}
}
