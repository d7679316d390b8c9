// The stand-in game server's answers for the unit and item jobs.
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
		public long[] EquiRefExp = new long[6];
		public List<int> MonPol = new List<int>();
		// The three special skill slots (DefineClass.SPSKILL_OPEN_LV): the skill kept and the one rolled, 0 for none.
		public List<int> SpcLst = new List<int> { 0, 0, 0 };
		public List<int> SvSpcLst = new List<int> { 0, 0, 0 };

		public Dictionary<string, object> form()
		{
			return new Dictionary<string, object>
			{
				{ "MonIdx", MonIdx }, { "MonLv", MonLv }, { "MonExp", MonExp }, { "EvIdx", EvIdx }, { "PmtRare", PmtRare },
				{ "SoStn", SoStn }, { "TrsCnt", TrsCnt }, { "SkLv", SkLv }, { "PmtMtrLst", PmtMtr }, { "EquiGrds", EquiGrds },
				{ "EquiRefs", EquiRefs }, { "EquiRefExp", EquiRefExp }, { "MonPol", MonPol }, { "SknNumLst", SknBits }, { "ApySknNum", ApySknNum },
				{ "SpcLst", SpcLst }, { "SvSpcLst", SvSpcLst },
			};
		}
	}

	/// <summary>
	/// A new player's units and items: no hero until the tutorial's hero choice, a few of each material.
	/// </summary>
	public partial class Player
	{
		public Dictionary<int, OwnedUnit> Units = new Dictionary<int, OwnedUnit>();
		// Pieces (soul stones) of heroes not held, by hero: listed at login at evolution 0 until summoned.
		public Dictionary<int, int> Pieces = new Dictionary<int, int>();
		public Dictionary<int, int> PmtMtr = new Dictionary<int, int> { { 1, 5 }, { 2, 5 }, { 3, 5 }, { 4, 5 }, { 5, 1 }, { 6, 1 } };
		public Dictionary<int, int> EtcIt = new Dictionary<int, int> { { 1, 5 }, { 2, 5 }, { 3, 3 } };
		public Dictionary<int, int> UpMtr = new Dictionary<int, int> { { 1, 10 }, { 2, 10 }, { 3, 2 }, { 4, 10 } };
		public int TrdStn;
		public Dictionary<int, int> TapLv = new Dictionary<int, int>();
		public int PolMon;
		public Dictionary<string, object> PolHis = new Dictionary<string, object>();
		public int AcmPwd, AcmLastIdx;
		public List<List<object>> Acms = new List<List<object>>();
		public List<WornStone> WornAcms = new List<WornStone>();
		public List<object> TeamSkTree = new List<object>();
		public int BuySkPCnt;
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

		/// <summary>
		/// Gives pieces of a hero, held or not; the hero's new count.
		/// </summary>
		static int addPieces(Player p, int id, int n) { OwnedUnit u; return p.Units.TryGetValue(id, out u) ? (u.SoStn += n) : (p.Pieces[id] = count(p.Pieces, id) + n); }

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
					// A hero held only in pieces is summoned (evolution 1) and held from then on (promotion 1).
					int id = (int)num(req, "MonIdx");
					if (u == null && p.Pieces.ContainsKey(id)) u = new OwnedUnit { MonIdx = id, EvIdx = 0, SoStn = p.Pieces[id] };
					List<object> ev = u == null ? null : rowOf(6, row => I(row[0]) == u.EvIdx + 1);
					if (ev == null) return rc(2);
					if (u.SoStn < I(ev[1])) return rc(3);
					if (p.Gold < I(ev[3])) return rc(4);
					u.SoStn -= I(ev[1]);
					p.Gold -= I(ev[3]);
					u.EvIdx++;
					if (p.Pieces.Remove(id)) p.Units[id] = u;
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
					// Evolves the (1-based) slot's equipment into its next table row (nextTableID) for that
					// row's materials and cost, as the client's window shows and checks them.
					int slot = (int)num(req, "EquiSlotIdx") - 1;
					if (u == null || slot < 0 || slot >= 6) return rc(2);
					List<object> cur = rowOf(9, row => I(row[0]) == u.EquiGrds[slot]);
					List<object> eq = cur == null ? null : rowOf(9, row => I(row[0]) == I(cur[5]));
					if (eq == null) return rc(2);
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
					u.EquiGrds[slot] = I(eq[0]);
					u.EquiRefs[slot] = 0;
					u.EquiRefExp[slot] = 0;
					r = ok(); r["UpMtrLst"] = changed; r["Gold"] = p.Gold; r["EtcItLst"] = new Dictionary<string, object>();
					return r;
				}
				case "EquiRef":
				{
					// The forge: reinforce stones (table 12, type RefStone) give their value (column 4) in
					// exp to the (1-based) slot's equipment; each EquipRefExp of it makes a reinforce level,
					// up to the equipment's grade (EquipmentData.get_MaxUpgradeNum), where it stops.
					int slot = (int)num(req, "TarIdx") - 1;
					List<object> eq = u == null || slot < 0 || slot >= 6 ? null : rowOf(9, row => I(row[0]) == u.EquiGrds[slot]);
					List<object> mats = req.TryGetValue("EtcItLst", out object v) ? v as List<object> : null;
					if (eq == null || mats == null || mats.Count == 0 || L(req.GetValueOrDefault("UpMtrLst") ?? "[]").Count > 0 || L(req.GetValueOrDefault("PmtMtrLst") ?? "[]").Count > 0) return rc(2);
					if (u.EquiRefs[slot] >= I(eq[3])) return rc(3);
					Dictionary<int, int> take = new Dictionary<int, int>();
					long exp = 0;
					foreach (object m in mats)
					{
						int id = I(((List<object>)m)[0]), n = I(((List<object>)m)[1]);
						List<object> it = rowOf(12, row => I(row[0]) == id);
						if (it == null || I(it[1]) != RefStone || n <= 0 || count(p.EtcIt, id) < count(take, id) + n) return rc(2);
						take[id] = count(take, id) + n;
						exp += (long)n * I(it[4]);
					}
					Dictionary<string, object> changed = new Dictionary<string, object>();
					foreach (KeyValuePair<int, int> t in take) changed[t.Key.ToString()] = p.EtcIt[t.Key] -= t.Value;
					u.EquiRefExp[slot] += exp;
					while (u.EquiRefs[slot] < I(eq[3]) && u.EquiRefExp[slot] >= EquipRefExp) { u.EquiRefs[slot]++; u.EquiRefExp[slot] -= EquipRefExp; }
					if (u.EquiRefs[slot] >= I(eq[3])) u.EquiRefExp[slot] = 0;
					r = ok(); r["EquiRefs"] = u.EquiRefs[slot]; r["EquiRefExp"] = u.EquiRefExp[slot]; r["EtcItLst"] = changed;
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
					r["MyBrdInfo"] = myBrdInfo(mon, p.UserID);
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
					// BrdFlg 1 likes, else dislikes; CalcFlg 1 takes the player's own back. A player has one
					// like and one dislike a unit, and not both on one post.
					int mon = (int)num(req, "MonIdx");
					bool like = num(req, "BrdFlg") == 1, undo = num(req, "CalcFlg") == 1;
					BoardPost post = board(mon).Find(b => b.BrdIdx == (int)num(req, "BrdIdx"));
					if (post == null || (undo ? !(like ? post.Likes : post.Bads).Contains(p.UserID)
						: board(mon).Exists(b => (like ? b.Likes : b.Bads).Contains(p.UserID)) || post.Likes.Contains(p.UserID) || post.Bads.Contains(p.UserID))) return rc(2);
					if (undo) (like ? post.Likes : post.Bads).Remove(p.UserID); else (like ? post.Likes : post.Bads).Add(p.UserID);
					r = ok(); r["NcNum"] = post.Likes.Count; r["BadNum"] = post.Bads.Count; r["InsBstFlg"] = post.Likes.Count >= 3 ? 1 : 0; r["MyBrdInfo"] = myBrdInfo(mon, p.UserID);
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
					// As Unit_SkillObj.check_SkillLvUp: the hero's level above the last level's shifted one.
					if (u.MonLv <= u.SkLv[slot] + n - 1 + 100 - maxSkillLv(u, slot)) return rc(2);
					if (p.Gold < price) return rc(3);
					p.SkPo -= n;
					p.Gold -= price;
					u.SkLv[slot] += n;
					r = ok(); r["SkPo"] = p.SkPo; r["Gold"] = p.Gold; r["SkLv"] = u.SkLv[slot];
					return r;
				}
				case "UseEtcIt":
				{
					// An item (table 12) goes to the kind its type names, val (column 4) each: exp potions
					// (type 1, etItP1) to kind 0, stamina items (49-51) to kind 2, team exp items (86, 87) to
					// kind 3, boxes (97-100, whose window sends the id >> 4) to kind 6.
					int kind = (int)num(req, "EtcItClssfctn"), id = (int)num(req, "EtcItIdx"), n = (int)num(req, "EtcItCnt");
					List<object> it = rowOf(12, row => I(row[0]) == id);
					if (it == null || I(it[1]) != (kind == 0 ? 1 : kind) || (kind == 0 && u == null) || (kind == 6 && !BoxHolds.ContainsKey(id)) || n <= 0 || count(p.EtcIt, id) < n) return rc(2);
					p.EtcIt[id] -= n;
					r = ok(); r["EtcItIdx"] = id; r["EtcItCnt"] = p.EtcIt[id];
					if (kind == 0)
					{
						// The unit levels up the exp table (5) to the player's level plus five a
						// transcendence; at the cap exp stops one short.
						u.MonExp += n * I(it[4]);
						levelUp(p, u);
						r["TarGrd"] = u.MonLv; r["TarExp"] = u.MonExp;
					}
					else if (kind == 3)
					{
						// The player levels up the exp table's team column (the total that ends a level).
						p.Exp += (long)n * I(it[4]);
						levelUp(p);
						r["TarGrd"] = p.Level; r["TarExp"] = p.Exp;
					}
					else if (kind == 2)
					{
						// The stamina meter rises; TarGrd names the item, TarExp the new meter.
						p.WtBell += n * I(it[4]);
						r["TarGrd"] = id; r["TarExp"] = p.WtBell;
					}
					else
					{
						// The box's contents (BoxHolds) as Receive_CommonGetItem reads them: the new total.
						int[] hold = BoxHolds[id];
						int got = n * I(it[4]);
						if (hold[0] == 3) { p.Gold += got; r["Goods"] = new List<object> { new List<object> { 3, p.Gold } }; }
						else
						{
							Dictionary<int, int> bag = hold[0] == 29 ? p.PmtMtr : hold[0] == 30 ? p.UpMtr : p.EtcIt;
							bag[hold[1]] = count(bag, hold[1]) + got;
							r[hold[0] == 29 ? "PmtMtrLst" : hold[0] == 30 ? "UpMtrLst" : "EtcItLst"] = new List<object> { new List<object> { hold[1], bag[hold[1]] } };
						}
					}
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
					List<object> pol = unit == null || u.EvIdx < ev ? null : rowOf(43, row => I(row[0]) == I(unit[9]) && I(row[1]) == ev);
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
					p.PolHis = polHis(unit, ev, his);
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
					p.PolHis = polHis(rowOf(1, row => I(row[0]) == u.MonIdx), ev, new int[3]);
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
				case "AlchemysDis":
				{
					// Bag stones sold for the alchemy table's (44: grade, currency, price) price of their grade.
					int tp = (int)num(req, "ItTp");
					List<object> ids = req.TryGetValue("AcmIdxLst", out object v) ? v as List<object> : null;
					if (ids == null || ids.Count == 0 || (tp != TpGold && tp != TpAcmPwd)) return rc(2);
					List<List<object>> sold = new List<List<object>>();
					long price = 0;
					foreach (object id in ids)
					{
						List<object> st = p.Acms.Find(x => I(x[0]) == I(id));
						List<object> row = st == null ? null : rowOf(44, x => I(x[0]) == I(st[1]) && I(x[1]) == tp);
						if (row == null || sold.Contains(st)) return rc(2);
						sold.Add(st);
						price += I(row[2]);
					}
					foreach (List<object> st in sold) p.Acms.Remove(st);
					if (tp == TpGold) p.Gold += price; else p.AcmPwd += (int)price;
					r = ok(); r["Gold"] = p.Gold; r["AcmPwd"] = p.AcmPwd;
					return r;
				}
				case "AlchemysWr":
				{
					// A bag stone onto a held hero's equipment slot that the equipment's row (table 9,
					// column 7) opens; a stone already there goes back to the bag.
					int tar = (int)num(req, "TarIdx"), slot = (int)num(req, "WrSlIdx");
					List<object> st = p.Acms.Find(x => I(x[0]) == (int)num(req, "AcmIdx"));
					List<object> eq = u == null || tar < 1 || tar > 6 ? null : rowOf(9, row => I(row[0]) == u.EquiGrds[tar - 1]);
					if (st == null || eq == null || slot < 1 || slot > I(eq[7])) return rc(2);
					WornStone old = p.WornAcms.Find(w => w.MonIdx == u.MonIdx && w.TarIdx == tar && w.WrSlIdx == slot);
					List<object> back = new List<object>();
					if (old != null) { p.WornAcms.Remove(old); p.Acms.Add(old.Stone); back.Add(old.Stone); }
					p.Acms.Remove(st);
					p.WornAcms.Add(new WornStone { MonIdx = u.MonIdx, TarIdx = tar, WrSlIdx = slot, Stone = st });
					r = ok(); r["WearAlchemys"] = wornRows(p, id => id == u.MonIdx); r["Alchemys"] = back;
					return r;
				}
				case "AlchemysStrip":
				{
					// A worn stone back to the bag, while the bag has room.
					WornStone w = u == null ? null : p.WornAcms.Find(x => x.MonIdx == u.MonIdx && x.TarIdx == (int)num(req, "TarIdx") && x.WrSlIdx == (int)num(req, "WrSlIdx"));
					if (w == null) return rc(2);
					if (p.Acms.Count >= p.AcmBagSize) return rc(3);
					p.WornAcms.Remove(w);
					p.Acms.Add(w.Stone);
					r = ok(); r["Alchemys"] = new List<object> { w.Stone };
					return r;
				}
				case "AlchemysBagUp":
				{
					// One more bag slot for AcmBagUpGoBell, up to MaxAcmBagUp above the VIP row's (14,
					// column 16) slots.
					if (p.AcmBagSize - vipRow(p, 16) >= MaxAcmBagUp) return rc(2);
					if (p.GoBell < AcmBagUpGoBell) return rc(3);
					p.GoBell -= AcmBagUpGoBell;
					p.AcmBagSize++;
					r = ok(); r["GoBell"] = p.GoBell; r["AcmBagSize"] = p.AcmBagSize;
					return r;
				}
				case "MonRdSpcIdx":
				{
					// A special skill slot (1-based) opens at its unit level; RandKind 1 rolls for the slot's
					// price, 2 rolls again for 90% of it, 0 drops the rolled skill. The roll waits in SvSpcLst.
					int slot = (int)num(req, "SpcSkIdx") - 1, kind = (int)num(req, "RandKind");
					if (u == null || slot < 0 || slot >= SpcSkOpenLv.Length || kind < 0 || kind > 2) return rc(2);
					if (u.MonLv < SpcSkOpenLv[slot]) return rc(3);
					if (kind == 0) u.SvSpcLst[slot] = 0;
					else
					{
						int price = kind == 1 ? SpcSkPrice[slot] : SpcSkPrice[slot] * 9 / 10;
						List<int> pool = new List<int>();
						foreach (object o in rowsOf(2))
						{
							int id = I(((List<object>)o)[0]);
							if (id >= SpSkillFirst && id != u.SpcLst[slot]) pool.Add(id);
						}
						if (pool.Count == 0) return rc(2);
						if (p.GoBell < price) return rc(4);
						p.GoBell -= price;
						u.SvSpcLst[slot] = pool[m_acmRand.Next(pool.Count)];
					}
					r = ok(); r["GoBell"] = p.GoBell; r["SpcLst"] = u.SpcLst; r["SvSpcLst"] = u.SvSpcLst;
					return r;
				}
				case "MonCmtSpcIdx":
				{
					// The rolled skill takes the slot.
					int slot = (int)num(req, "SpcSkIdx") - 1;
					if (u == null || slot < 0 || slot >= SpcSkOpenLv.Length || u.SvSpcLst[slot] == 0) return rc(2);
					u.SpcLst[slot] = u.SvSpcLst[slot];
					u.SvSpcLst[slot] = 0;
					r = ok(); r["SpcLst"] = u.SpcLst; r["SvSpcLst"] = u.SvSpcLst;
					return r;
				}
				case "BuySkP":
				{
					// A full bar of skill points (the VIP row's maxSkPo) for the skill point shop row's (10) price by buys made.
					int price = resetCost(ShopSkP, p.BuySkPCnt);
					if (p.GoBell < price) return rc(3);
					p.GoBell -= price;
					p.SkPo += vipRow(p, 5);
					p.BuySkPCnt++;
					r = ok(); r["SkPo"] = p.SkPo; r["GoBell"] = p.GoBell; r["BuySkPCnt"] = p.BuySkPCnt;
					return r;
				}
				case "SetTeamSkill":
				{
					// The tree, one [top, bottom] pair a team skill row (table 17: open level in column 1):
					// a row it changes must be open at the player's level and not learned yet.
					List<object> tree = req.TryGetValue("TeamSkillLst", out object v) ? v as List<object> : null;
					List<object> rows = rowsOf(17);
					if (tree == null || tree.Count > rows.Count) return rc(2);
					List<object> set = new List<object>();
					for (int i = 0; i < tree.Count; i++)
					{
						List<object> now = i < p.TeamSkTree.Count ? (List<object>)p.TeamSkTree[i] : new List<object> { 0, 0 };
						List<object> row = (List<object>)tree[i];
						if (I(row[0]) == I(now[0]) && I(row[1]) == I(now[1])) { set.Add(now); continue; }
						if (I(now[0]) + I(now[1]) > 0) return rc(3);
						if (I(((List<object>)rows[i])[1]) > p.Level) return rc(4);
						set.Add(new List<object> { I(row[0]), I(row[1]) });
					}
					p.TeamSkTree = set;
					r = ok(); r["TeamSkTreeLst"] = p.TeamSkTree;
					return r;
				}
			}
			return null;
		}

		const int TpAcmPwd = 79, ShopSkP = 10, SpSkillFirst = 50000;
		// DefineClass.MAX_ACM_BAG_SIZE_UP and ACM_BAG_UP_PRICE: the bag's growth cap and a slot's gems.
		const int MaxAcmBagUp = 10, AcmBagUpGoBell = 100;
		// eEtcItemType.etItRef and DefineClass.EQUIP_REF_EXP: the reinforce stone's type, a level's exp.
		const int RefStone = 4, EquipRefExp = 100;

		/// <summary>
		/// The worn stones of a player's heroes that match.
		/// </summary>
		static List<object> wornRows(Player o, Func<int, bool> hero)
		{
			List<object> rows = new List<object>();
			foreach (WornStone w in o.WornAcms) if (hero(w.MonIdx)) rows.Add(w.row());
			return rows;
		}
		// DefineClass.SPSKILL_OPEN_LV and SPC_SK_PRICE: the slots' unit levels and gem prices.
		static readonly int[] SpcSkOpenLv = { 60, 70, 80 }, SpcSkPrice = { 100, 200, 300 };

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

		/// <summary>
		/// What each box (etc items 97-100) holds: [MoneyType, id]: promotion material 1, equipment
		/// material 1, exp potion 1, gold.
		/// </summary>
		static readonly Dictionary<int, int[]> BoxHolds = new Dictionary<int, int[]>
		{
			{ 97, new[] { 29, 1 } }, { 98, new[] { 30, 1 } }, { 99, new[] { 35, 1 } }, { 100, new[] { 3, 0 } },
		};

		static int polOf(OwnedUnit u, int ev, int i) { return ev * 10 + i < u.MonPol.Count ? u.MonPol[ev * 10 + i] : 0; }

		/// <summary>
		/// The pending changes as the polish tab reads them: one entry for every star of the unit's grow
		/// type (table 43), the rolled star's change and zeros for the others.
		/// </summary>
		Dictionary<string, object> polHis(List<object> unit, int ev, int[] his)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (object o in rowsOf(43))
				if (I(((List<object>)o)[0]) == I(unit[9])) d[I(((List<object>)o)[1]).ToString()] = I(((List<object>)o)[1]) == ev ? his : new int[3];
			return d;
		}

		static Dictionary<string, object> userPols(Player p) { return new Dictionary<string, object> { { "MonIdx", p.PolMon }, { "Data", p.PolHis } }; }

		int m_lastBrdIdx;
		readonly Dictionary<int, List<BoardPost>> m_board = new Dictionary<int, List<BoardPost>>();
		readonly Dictionary<int, Dictionary<long, int>> m_stars = new Dictionary<int, Dictionary<long, int>>();

		List<BoardPost> board(int mon)
		{
			if (!m_board.ContainsKey(mon)) m_board[mon] = new List<BoardPost>();
			return m_board[mon];
		}

		/// <summary>
		/// The player's like and dislike on a unit's board as UnitBoardMain reads them: [Good, In_Date,
		/// BrdIdx] and [Bad, In_Date, BrdIdx], zeros for none.
		/// </summary>
		Dictionary<string, object> myBrdInfo(int mon, long user)
		{
			List<object> data = new List<object>();
			for (int tag = 1; tag <= 2; tag++)
			{
				BoardPost b = board(mon).Find(x => (tag == 1 ? x.Likes : x.Bads).Contains(user));
				data.Add(new List<object> { tag, b == null ? 0 : b.In_Date, b == null ? 0 : b.BrdIdx });
			}
			return new Dictionary<string, object> { { "Data", data } };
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
	/// A bag stone worn on a hero: the equipment type and the slot count from 1, as the requests
	/// send them and the worn rows carry them ([MonIdx, TarIdx, WrSlIdx, Grade, options]).
	/// </summary>
	public class WornStone
	{
		public int MonIdx, TarIdx, WrSlIdx;
		public List<object> Stone;

		public List<object> row() { return new List<object> { MonIdx, TarIdx, WrSlIdx, Stone[1], Stone[2] }; }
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
