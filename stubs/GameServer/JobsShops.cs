// The stand-in game server's answers for the gacha, shop, billing, event and mission jobs (section 3).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public int DwTk = 0;
		public int DiaDwTk = 0;
		public int DrawGage = 0;
		public DateTime GoldFreeTime = DateTime.MinValue;
		public DateTime GoBellFreeTime = DateTime.MinValue;
		public Dictionary<int, List<List<object>>> ShopSlots = new Dictionary<int, List<List<object>>>();
		public Dictionary<int, int> ShopResets = new Dictionary<int, int>();
		public int GoGsCnt, RsWtBellCnt;
		public HashSet<string> CashOrders = new HashSet<string>();
	}

	public partial class WebServer
	{
		const int GachaGold = 5000, GachaGold10 = 45000, GachaDia = 300, GachaDia10 = 2700, GageMax = 100, DupSoStn = 10;
		const int TpGoBell = 2, TpGold = 3, TpMon = 27, TpPmtMtr = 29;
		readonly Random m_rand = new Random();

		static bool flag(Dictionary<string, object> req, string key) { string s = str(req, key).ToLower(); return s == "true" || s == "1"; }

		/// <summary>
		/// Row ids of a table whose first column passes the filter.
		/// </summary>
		List<int> tableIds(int id, Func<List<object>, bool> keep)
		{
			List<int> ids = new List<int>();
			foreach (object row in (List<object>)table(id)["Rows"])
				if (keep((List<object>)row)) ids.Add(Convert.ToInt32(((List<object>)row)[0]));
			return ids;
		}

		object answerShops(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			switch (name)
			{
				case "DrawItemEventLst": r = ok(); r["EventLst"] = new List<object>(); return r;
				case "DrawItem": return drawItem(req, p);
				case "ItemLst": return shopList((int)num(req, "ShopTp"), p, false);
				case "RsShop": return shopList((int)num(req, "ShopTp"), p, true);
				case "BuyItem": return buyShopItem(req, p);
				case "GoGs": return buyGold(flag(req, "MultiUse"), p);
				case "BuyWtBell":
				{
					int price = resetCost(tableRow(13, 9), p.RsWtBellCnt);
					if (p.RsWtBellCnt >= vipRow(p, 13)) return rc(4);
					if (p.GoBell < price) return rc(3);
					p.GoBell -= price; p.WtBell += WtBellTrade; p.RsWtBellCnt++;
					r = ok(); r["WtBell"] = p.WtBell; r["GoBell"] = p.GoBell; r["RsWtBellCnt"] = p.RsWtBellCnt;
					return r;
				}
				case "CashBuyItem": return buyCash(req, p);
			}
			return null;
		}

		const int WtBellTrade = 120, ShopSlotNum = 6;

		List<object> tableRow(int id, int key)
		{
			foreach (object row in (List<object>)table(id)["Rows"])
				if (Convert.ToInt32(((List<object>)row)[0]) == key) return (List<object>)row;
			return null;
		}

		/// <summary>
		/// A column of the player's VIP row (table 14).
		/// </summary>
		int vipRow(Player p, int col) { List<object> row = tableRow(14, p.VIPLv); return row == null ? 0 : Convert.ToInt32(row[col]); }

		/// <summary>
		/// Shop row cost tiers (columns 6..15) by how many resets were made, as ShopTableData.get_ResetNum.
		/// </summary>
		static int resetCost(List<object> row, int cnt)
		{
			int[] upTo = { 2, 5, 9, 14, 20, 30, 50, 100, 200 };
			int tier = 0;
			while (tier < upTo.Length && cnt >= upTo[tier]) tier++;
			return Convert.ToInt32(row[6 + tier]);
		}

		static long money(Player p, int tp)
		{
			switch (tp) { case 2: return p.GoBell; case 3: return p.Gold; case 5: return p.SvBell; case 8: return p.WtBell; }
			return 0;
		}

		static void addMoney(Player p, int tp, long n)
		{
			switch (tp) { case 2: p.GoBell += (int)n; break; case 3: p.Gold += n; break; case 5: p.SvBell += (int)n; break; case 8: p.WtBell += (int)n; break; }
		}

		/// <summary>
		/// A shop's slots ([ShopIdx, ItTp, ItIdx, ItNum, BuyItTp, ItKind, SaleRate, Multiple]): promotion
		/// materials from table 7, paid alternately in gold and gems; a refresh draws new ones for the
		/// shop row's reset price.
		/// </summary>
		object shopList(int tp, Player p, bool refresh)
		{
			List<object> row = tableRow(13, tp);
			if (row == null) return rc(2);
			Dictionary<string, object> r = ok();
			if (refresh)
			{
				int cnt = p.ShopResets.ContainsKey(tp) ? p.ShopResets[tp] : 0;
				int resetTp = Convert.ToInt32(row[5]), price = resetCost(row, cnt);
				if (money(p, resetTp) < price) return rc(3);
				addMoney(p, resetTp, -price);
				p.ShopResets[tp] = cnt + 1;
				p.ShopSlots.Remove(tp);
				r["ItTp"] = resetTp; r["ItNum"] = money(p, resetTp);
			}
			if (!p.ShopSlots.ContainsKey(tp))
			{
				List<int> mtrs = tableIds(7, x => true);
				List<List<object>> slots = new List<List<object>>();
				for (int i = 0; i < ShopSlotNum; i++)
					slots.Add(new List<object> { i + 1, TpPmtMtr, mtrs[m_rand.Next(mtrs.Count)], 1 + m_rand.Next(3), i % 2 == 0 ? TpGold : TpGoBell, 0, 0, 1 });
				p.ShopSlots[tp] = slots;
			}
			r["RsCnt"] = p.ShopResets.ContainsKey(tp) ? p.ShopResets[tp] : 0;
			r["ItemLst"] = new Dictionary<string, object> { { "Data", p.ShopSlots[tp] } };
			return r;
		}

		object buyShopItem(Dictionary<string, object> req, Player p)
		{
			int tp = (int)num(req, "ShopTp"), idx = (int)num(req, "ShopIdx");
			List<List<object>> slots;
			if (!p.ShopSlots.TryGetValue(tp, out slots)) return rc(2);
			List<object> slot = slots.Find(x => Convert.ToInt32(x[0]) == idx);
			if (slot == null) return rc(628);
			int itIdx = Convert.ToInt32(slot[2]), itNum = Convert.ToInt32(slot[3]), buyTp = Convert.ToInt32(slot[4]);
			if (itNum == 0) return rc(5);
			List<object> mtr = tableRow(7, itIdx);
			long price = Convert.ToInt64(mtr[buyTp == TpGold ? 12 : 13]) * itNum;
			if (money(p, buyTp) < price) return rc(3);
			addMoney(p, buyTp, -price);
			p.PmtMtr[itIdx] = (p.PmtMtr.ContainsKey(itIdx) ? p.PmtMtr[itIdx] : 0) + itNum;
			slot[3] = 0;
			Dictionary<string, object> r = ok();
			r["ItIdx"] = itIdx; r["BuyItCnt"] = p.PmtMtr[itIdx]; r["ItTp"] = buyTp; r["ItNum"] = money(p, buyTp);
			return r;
		}

		/// <summary>
		/// Gems for gold: each trade costs the GoGs shop row's price for the trades made today and gives
		/// 50000 + 1000 a level + 5000 a trade already made; a multi trade repeats while the price stays
		/// the same (at most 20, within the VIP daily limit).
		/// </summary>
		object buyGold(bool multi, Player p)
		{
			List<object> row = tableRow(13, 8);
			int limit = vipRow(p, 14);
			if (p.GoGsCnt >= limit) return rc(4);
			int price = resetCost(row, p.GoGsCnt), n = 0, cost = 0;
			long gold = 0;
			do
			{
				gold += 50000 + p.Level * 1000 + p.GoGsCnt * 5000;
				cost += price;
				p.GoGsCnt++;
				n++;
			} while (multi && n < 20 && p.GoGsCnt < limit && resetCost(row, p.GoGsCnt) == price);
			if (p.GoBell < cost) { p.GoGsCnt -= n; return rc(3); }
			p.GoBell -= cost;
			p.Gold += gold;
			Dictionary<string, object> r = ok();
			r["Gold"] = p.Gold; r["GoBell"] = p.GoBell; r["GoGsCnt"] = p.GoGsCnt;
			r["Log"] = new List<object> { new Dictionary<string, object> { { "GoBell", cost }, { "MulNum", n }, { "Gold", gold } } };
			return r;
		}

		/// <summary>
		/// A store purchase: the receipt (the store's order JSON) names the product of the cash store
		/// table (39); an order counts once. Gems and VIP points go to the player.
		/// </summary>
		object buyCash(Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> receipt;
			try { receipt = Json.Read(str(req, "Result")) as Dictionary<string, object>; }
			catch (Exception) { return rc(801); }
			if (receipt == null || str(req, "Signature") == "" || !receipt.ContainsKey("productId") || !receipt.ContainsKey("orderId")) return rc(801);
			string order = receipt["orderId"].ToString();
			if (p.CashOrders.Contains(order)) return rc(802);
			List<object> row = null;
			foreach (object o in (List<object>)table(39)["Rows"])
				if (((List<object>)o)[6].ToString() == receipt["productId"].ToString()) row = (List<object>)o;
			if (row == null) return rc(801);
			p.CashOrders.Add(order);
			if (Convert.ToInt32(row[0]) == 1) p.GoBell += Convert.ToInt32(row[2]) + Convert.ToInt32(row[3]);
			p.VIPP += Convert.ToInt32(row[4]);
			foreach (object o in (List<object>)table(14)["Rows"])
				if (p.VIPP >= Convert.ToInt32(((List<object>)o)[1])) p.VIPLv = Math.Max(p.VIPLv, Convert.ToInt32(((List<object>)o)[0]));
			Dictionary<string, object> r = ok();
			r["UserInfo"] = userInfo(p);
			return r;
		}

		/// <summary>
		/// Gem draws give heroes (unit table rows with a hero kind) and fill the gauge; gold draws give
		/// promotion materials. Free single draws restart their timer; gem tickets pay first.
		/// </summary>
		object drawItem(Dictionary<string, object> req, Player p)
		{
			int cnt = (int)num(req, "DrawCnt");
			int tp = (int)num(req, "ItTp");
			bool free = flag(req, "FreeFlg");
			if (cnt != 1 && cnt != 10) return rc(2);
			if (tp == TpGoBell)
			{
				if (p.DiaDwTk >= cnt) p.DiaDwTk -= cnt;
				else if (free && cnt == 1 && DateTime.Now >= p.GoBellFreeTime) p.GoBellFreeTime = DateTime.Now.AddHours(24);
				else
				{
					int price = cnt == 1 ? GachaDia : GachaDia10;
					if (p.GoBell < price) return rc(3);
					p.GoBell -= price;
				}
			}
			else if (tp == TpGold)
			{
				if (free && cnt == 10 && p.DwTk >= 14) p.DwTk -= 14;
				else if (free && cnt == 1 && DateTime.Now >= p.GoldFreeTime) p.GoldFreeTime = DateTime.Now.AddMinutes(10);
				else if (free && cnt == 1 && p.DwTk >= 5) p.DwTk -= 5;
				else
				{
					int price = cnt == 1 ? GachaGold : GachaGold10;
					if (p.Gold < price) return rc(3);
					p.Gold -= price;
				}
			}
			else return rc(2);

			List<object> log = new List<object>(), monLst = new List<object>(), mtrLst = new List<object>(), stnLst = new List<object>();
			// monsters are the unit rows from 128 on
			List<int> heroes = tableIds(1, row => Convert.ToInt32(row[0]) < 128);
			List<int> mtrs = tableIds(7, row => true);
			int draws = cnt;
			if (tp == TpGoBell && p.DrawGage + cnt >= GageMax) draws++;
			for (int i = 0; i < draws; i++)
			{
				if (tp == TpGoBell)
				{
					// A hero already held comes as soul stones of that hero.
					int id = heroes[m_rand.Next(heroes.Count)];
					OwnedUnit u;
					if (p.Units.TryGetValue(id, out u))
					{
						u.SoStn += DupSoStn;
						log.Add(new List<object> { TpMon, TpMon, id, 1, u.EvIdx });
						stnLst.Add(new List<object> { id, u.SoStn });
					}
					else
					{
						u = p.Units[id] = new OwnedUnit { MonIdx = id, EvIdx = 1 + m_rand.Next(3) };
						log.Add(new List<object> { TpMon, TpMon, id, 1, u.EvIdx });
						monLst.Add(new List<object> { id, u.EvIdx });
					}
				}
				else
				{
					int id = mtrs[m_rand.Next(mtrs.Count)];
					p.PmtMtr[id] = (p.PmtMtr.ContainsKey(id) ? p.PmtMtr[id] : 0) + 1;
					log.Add(new List<object> { TpPmtMtr, TpPmtMtr, id, 1 });
					mtrLst.Add(new List<object> { id, p.PmtMtr[id] });
				}
			}
			if (tp == TpGoBell) p.DrawGage = (p.DrawGage + cnt) % GageMax;

			Dictionary<string, object> r = ok();
			r["Gold"] = p.Gold; r["GoBell"] = p.GoBell; r["DiaDwTk"] = p.DiaDwTk; r["GoldTwTk"] = p.DwTk;
			r["Gage"] = p.DrawGage; r["SaleDrawGoBell"] = 0; r["Log"] = log;
			r["GoldFreeTime"] = time(p.GoldFreeTime < DateTime.Now ? DateTime.Now : p.GoldFreeTime);
			r["GoBellFreeTime"] = time(p.GoBellFreeTime < DateTime.Now ? DateTime.Now : p.GoBellFreeTime);
			if (monLst.Count > 0) r["MonLst"] = monLst;
			if (mtrLst.Count > 0) r["PmtMtrLst"] = mtrLst;
			if (stnLst.Count > 0) r["SoStn"] = stnLst;
			return r;
		}
	}
}
