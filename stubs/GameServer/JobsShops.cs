// The stand-in game server's answers for the gacha, shop, billing, event and mission jobs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Player
	{
		public int DwTk = 0;
		public int DiaDwTk = 0;
		public int DrawGage = 0;
		public DateTime GoldFreeTime = DateTime.MinValue;
		public DateTime GoBellFreeTime = DateTime.MinValue;
		// Premium select draws held, and when the next one comes (a week after the last one it gave).
		public int SelCnt;
		public DateTime SelTime = DateTime.MinValue;
		public Dictionary<int, List<List<object>>> ShopSlots = new Dictionary<int, List<List<object>>>();
		public Dictionary<int, int> ShopResets = new Dictionary<int, int>();
		public int GoGsCnt, RsWtBellCnt;
		public HashSet<string> CashOrders = new HashSet<string>();
		public Dictionary<int, int> MsnCnt = new Dictionary<int, int>();
		public HashSet<int> MsnDone = new HashSet<int>();
		public Dictionary<int, int> AchiStars = new Dictionary<int, int>();
		public Dictionary<int, int> AchiRwd = new Dictionary<int, int>();
		// The stages whose extra reward is taken.
		public HashSet<int> StgBns = new HashSet<int>();
		public Dictionary<string, DateTime> VipBought = new Dictionary<string, DateTime>();
		public DateTime LoginEventDay = DateTime.MinValue;
		public DateTime AtdDrawDay = DateTime.MinValue;
		public bool GrowOwned;
		public long LvPkgBits;
		public int GrowRwdIdx;
		public bool MsnEvDone;
		public int ShopEvBought, PkgBuys;
		public DateTime ShopEvDay;
		// The day the mission periods were last checked, and the player's last sign-in day (the server's clock).
		public DateTime MsnDay, SignInDay;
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
				case "SelDrawItem": return selDrawItem(req, p);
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
				case "GetAllMsnLst": r = ok(); r["InitMsnLst"] = new Dictionary<string, object> { { "Data", missions(p, -1) } }; return r;
				case "GetMsnLst": r = ok(); r["InitMsnLst"] = new Dictionary<string, object> { { "Data", missions(p, (int)num(req, "MsnTp")) } }; return r;
				case "GetMissionReward": return missionReward((int)num(req, "MsnIdx"), p);
				case "GetAchiLst":
					r = ok(); r["AchiLst"] = p.AchiStars.Keys.Select(key => achiEntry(p, key)).ToList<object>();
					return r;
				case "GetAchiReward": return achiReward((int)num(req, "AchiIdx"), p);
				case "GetStgBns": return stageBonus((int)num(req, "StgIdx"), p);
				case "GetAllMsnEvLst":
				{
					// One attendance event runs this week: a reward a day, taken once a day.
					DateTime start = DateTime.Today;
					r = ok();
					r["EvTxt"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> { LoginEventCode, "Attendance", "Log in every day", "" },
						new List<object> { MsnEventCode, "Level up", "Reach team level %d", "" }, new List<object> { TradeEventCode, "Exchange", "Trade materials for gems", "" },
						new List<object> { ShopEventCode, "Shop sale", "A material in the shop while stock lasts", "" } } } };
					// A mission event this week: reach a team level for gems.
					r["MsnEvList"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> {
						MsnEventIdx, MsnEventCode, time(start), time(start.AddDays(7)), MsnEventLevel, new List<object> { new List<object> { TpGoBell, 0, MsnEventGems } } } } } };
					r["LgnEvLst"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> {
						LoginEventIdx, LoginEventCode, time(start), time(start.AddDays(7)), new List<object> { new List<object> { TpGold, 0, LoginEventGold } },
						p.LoginEventDay == DateTime.Today ? EvRewardCom : EvComplete } } } };
					r["FirstBuyRwdLst"] = dataList();
					// A shop sale this week: a material in the normal shop, so many a day.
					r["NumItemLst"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> {
						ShopEventIdx, ShopEventCode, ShopEventShop, TpPmtMtr, ShopEventItem, ShopEventNum, shopEventLeft(p), time(start), time(start.AddDays(7)) } } } };
					// An exchange this week (reset daily): materials for gems, the needs and rewards keyed by the trade.
					r["ChgItemLst"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> { TradeEventIdx, TradeEventCode, TradeOneDay, time(start), time(start.AddDays(7)) } } } };
					r["BuyItemLst"] = new Dictionary<string, object> { { TradeEventIdx.ToString(), new Dictionary<string, object> { { "ShopIdx", TradeEventIdx }, { "Data", TradeNeeds } } } };
					r["ItemLst"] = new Dictionary<string, object> { { TradeEventIdx.ToString(), new Dictionary<string, object> { { "ShopIdx", TradeEventIdx }, { "Data", TradeRewards } } } };
					// The attendance draw (lobby tree button) runs this week, one draw a day.
					if (p.AtdDrawDay != DateTime.Today)
						r["AtdEvLst"] = new Dictionary<string, object> { { AtdEventIdx.ToString(), new Dictionary<string, object> {
							{ "AtdEvIdx", AtdEventIdx }, { "Event_SDay", long.Parse(start.ToString("yyyyMMdd")) }, { "Event_EDay", long.Parse(start.AddDays(6).ToString("yyyyMMdd")) } } } };
					return r;
				}
				case "GetAtdEvRwd":
				{
					if (num(req, "AtdEvIdx") != AtdEventIdx) return rc(2);
					if (p.AtdDrawDay == DateTime.Today) return rc(3);
					p.AtdDrawDay = DateTime.Today;
					List<int> mtrs = tableIds(7, x => true);
					int id = mtrs[m_rand.Next(mtrs.Count)];
					// The client sets the draw's money (ItTp, ItNum: its total) and shows the items: the draw is
					// free, so the money is the gold as it stands.
					r = ok(); r["PmtMtrLst"] = new List<object> { new List<object> { id, grant(p, TpPmtMtr, id, 1 + m_rand.Next(3)) } };
					r["ItTp"] = TpGold; r["ItNum"] = money(p, TpGold);
					return r;
				}
				case "GetMsnEvLst":
					r = ok();
					r["InitEvMsnLst"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> {
						MsnEventIdx, p.Level, p.MsnEvDone ? EvRewardCom : p.Level >= MsnEventLevel ? EvComplete : 0 } } } };
					return r;
				case "GetPkgEvLst":
				{
					// A package sale this week (store row PackageCash 1): gems and gold, one buy, shown at twice its price.
					DateTime start = DateTime.Today;
					r = ok();
					r["PkgEvLst"] = new Dictionary<string, object> { { "Data", new List<object> { new List<object> {
						PkgEventIdx, PkgEventIdx, 1, 2, PkgEventMax, p.PkgBuys, time(start), time(start.AddDays(7)), new List<object> { new List<object> { TpGoBell, 0, PkgEventGems }, new List<object> { TpGold, 0, PkgEventGold } } } } } };
					return r;
				}
				case "GetMsnEvRwd":
					if (num(req, "MsnEvIdx") != MsnEventIdx) return rc(2);
					if (p.MsnEvDone || p.Level < MsnEventLevel) return rc(3);
					p.MsnEvDone = true;
					r = ok(); r["Goods"] = new List<object> { new List<object> { TpGoBell, grant(p, TpGoBell, 0, MsnEventGems) } };
					return r;
				case "GetLgnEvRwd":
				{
					if (num(req, "EvIdx") != LoginEventIdx) return rc(2);
					if (p.LoginEventDay == DateTime.Today) return rc(3);
					p.LoginEventDay = DateTime.Today;
					r = ok(); r["Goods"] = new List<object> { new List<object> { TpGold, grant(p, TpGold, 0, LoginEventGold) } };
					return r;
				}
				case "ShopNumEvtLst":
				{
					DateTime start = DateTime.Today;
					r = ok();
					r["NumItemLst"] = new List<object> { new Dictionary<string, object>
					{
						{ "EvIdx", ShopEventIdx }, { "EvTitCd", ShopEventCode }, { "ShopTp", ShopEventShop }, { "ItTp", TpPmtMtr }, { "ItIdx", ShopEventItem },
						{ "ItNum", ShopEventNum }, { "remainCnt", shopEventLeft(p) }, { "Event_Stime", time(start) }, { "Event_Etime", time(start.AddDays(7)) },
					} };
					return r;
				}
				case "BuyChgItem":
				{
					// The exchange takes the needed items and gives the rewards; the reply carries both new totals.
					if (num(req, "ShopIdx") != TradeEventIdx) return rc(2);
					foreach (object o in TradeNeeds)
					{
						List<object> n = (List<object>)o;
						if (held(p, Convert.ToInt32(n[0]), Convert.ToInt32(n[1])) < Convert.ToInt64(n[2])) return rc(3);
					}
					List<object> goods = new List<object>(), mtr = new List<object>();
					foreach (object o in TradeNeeds.Concat(TradeRewards))
					{
						List<object> n = (List<object>)o;
						int tp = Convert.ToInt32(n[0]), idx = Convert.ToInt32(n[1]);
						long total = grant(p, tp, idx, TradeNeeds.Contains(o) ? -Convert.ToInt64(n[2]) : Convert.ToInt64(n[2]));
						if (tp == TpPmtMtr) mtr.Add(new List<object> { idx, total });
						else goods.Add(new List<object> { tp, total });
					}
					r = ok(); r["PmtMtrLst"] = mtr; r["Goods"] = goods;
					return r;
				}
				case "VIPItemLst":
				{
					int tp = (int)num(req, "ShopTp");
					Dictionary<string, object> items = new Dictionary<string, object>();
					foreach (object o in (List<object>)table(14)["Rows"])
					{
						int lv = Convert.ToInt32(((List<object>)o)[0]);
						int[] offer = vipOffer(tp, lv);
						items[lv.ToString()] = new Dictionary<string, object>
						{
							{ "ShopIdx", lv }, { "ItTp", offer[0] }, { "ItNum", offer[1] }, { "VwCh", offer[1] * 2 }, { "Buyflg", vipBought(p, tp, lv) ? 0 : 1 },
							{ "1", new Dictionary<string, object> { { "ItTp", offer[2] }, { "ItIdx", offer[3] }, { "ItNum", offer[4] } } },
						};
					}
					r = ok(); r["ShopTp"] = tp; r["ItemLst"] = items;
					return r;
				}
				case "BuyVIPItem":
				{
					int tp = (int)num(req, "ShopTp"), lv = (int)num(req, "ShopIdx");
					if (tableRow(14, lv) == null) return rc(2);
					if (p.VIPLv < lv) return rc(4);
					if (vipBought(p, tp, lv)) return rc(5);
					int[] offer = vipOffer(tp, lv);
					if (money(p, offer[0]) < offer[1]) return rc(3);
					addMoney(p, offer[0], -offer[1]);
					p.VipBought[tp + ":" + lv] = DateTime.Today;
					long total = grant(p, offer[2], offer[3], offer[4]);
					r = ok(); r["ItTp"] = offer[0]; r["ItNum"] = money(p, offer[0]);
					if (offer[2] == TpPmtMtr) r["PmtMtrLst"] = new List<object> { new List<object> { offer[3], total } };
					else r["Goods"] = new List<object> { new List<object> { offer[2], total } };
					return r;
				}
			}
			return null;
		}

		const int WtBellTrade = 120, ShopSlotNum = 6, ShopNormal = 1, TpSoStn = 28;
		// A soul stone's price as the client's UNIT_PIECE_BUY_DIA_PRICE, UNIT_PRICE_BUY_GOLD_PRICE and UNIT_PIECE_BUY_OTHER_PRICE.
		const int PieceGoBellPrice = 10, PieceGoldPrice = 1000, PieceOtherPrice = 20;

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
			switch (tp) { case 2: return p.GoBell; case 3: return p.Gold; case 4: return p.PvpActPw; case 5: return p.SvBell; case 6: return p.BlkCo; case 7: return p.RedCo; case 8: return p.WtBell; }
			return 0;
		}

		static void addMoney(Player p, int tp, long n)
		{
			switch (tp) { case 2: p.GoBell += (int)n; break; case 3: p.Gold += n; break; case 4: p.PvpActPw += (int)n; break; case 5: p.SvBell += (int)n; break; case 6: p.BlkCo += (int)n; break; case 7: p.RedCo += (int)n; break; case 8: p.WtBell += (int)n; break; }
		}

		/// <summary>
		/// A shop's slots ([ShopIdx, ItTp, ItIdx, ItNum, BuyItTp, ItKind, SaleRate, Multiple]): promotion
		/// materials from table 7, the last slots the soul stones of the shop row's sale heroes (its
		/// last five columns), held or not; the normal shop sells alternately for gold and
		/// gems, the coin shops (4-7) for the coin they refresh for, the one their screen shows; a
		/// refresh draws new ones for the shop row's reset price.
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
				List<int> heroes = row.GetRange(16, 5).ConvertAll(Convert.ToInt32).FindAll(id => id != 0);
				List<List<object>> slots = new List<List<object>>();
				for (int i = 0; i < ShopSlotNum; i++)
				{
					int coin = tp == ShopNormal ? (i % 2 == 0 ? TpGold : TpGoBell) : Convert.ToInt32(row[5]), stone = i - (ShopSlotNum - heroes.Count);
					slots.Add(stone >= 0 ? new List<object> { i + 1, TpSoStn, heroes[stone], DupSoStn, coin, 0, 0, 1 }
						: new List<object> { i + 1, TpPmtMtr, mtrs[m_rand.Next(mtrs.Count)], 1 + m_rand.Next(3), coin, 0, 0, 1 });
				}
				// The shop sale's material takes the first slot while it has stock.
				if (tp == ShopEventShop && shopEventLeft(p) > 0) slots[0] = new List<object> { 1, TpPmtMtr, ShopEventItem, ShopEventNum, TpGold, 0, 0, 1 };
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
			// The unit price ShopListItem shows for the slot's kind and coin, times the count.
			bool stone = Convert.ToInt32(slot[1]) == TpSoStn;
			long price = (stone ? (buyTp == TpGoBell ? PieceGoBellPrice : buyTp == TpGold ? PieceGoldPrice : PieceOtherPrice)
				: Convert.ToInt64(tableRow(7, itIdx)[buyTp == TpGold ? 12 : 13])) * itNum;
			if (money(p, buyTp) < price) return rc(3);
			addMoney(p, buyTp, -price);
			int total = stone ? addPieces(p, itIdx, itNum) : (p.PmtMtr[itIdx] = (p.PmtMtr.ContainsKey(itIdx) ? p.PmtMtr[itIdx] : 0) + itNum);
			if (tp == ShopEventShop && idx == 1 && itIdx == ShopEventItem && itNum == ShopEventNum && shopEventLeft(p) > 0) p.ShopEvBought++;
			slot[3] = 0;
			Dictionary<string, object> r = ok();
			r["ItIdx"] = itIdx; r["BuyItCnt"] = total; r["ItTp"] = buyTp; r["ItNum"] = money(p, buyTp);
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
			int tp = Convert.ToInt32(row[0]);
			if (tp == TpGrowPay && p.GrowOwned) return rc(803);
			int item = Convert.ToInt32(row[1]);
			if (tp == TpLevelPackage && (p.LvPkgBits & (1L << item)) != 0) return rc(803);
			// The package sale (EvIdx) sells its store row (PackageCash 1) up to its buys.
			bool package = num(req, "EvIdx") == PkgEventIdx && tp == TpPackageCash && item == 1;
			if (package && p.PkgBuys >= PkgEventMax) return rc(803);
			p.CashOrders.Add(order);
			if (tp == 1 || tp == TpGrowPay) p.GoBell += Convert.ToInt32(row[2]) + Convert.ToInt32(row[3]);
			if (tp == TpGrowPay) p.GrowOwned = true;
			if (package)
			{
				p.PkgBuys++;
				p.GoBell += PkgEventGems; p.Gold += PkgEventGold;
			}
			p.VIPP += Convert.ToInt32(row[4]);
			foreach (object o in (List<object>)table(14)["Rows"])
				if (p.VIPP >= Convert.ToInt32(((List<object>)o)[1])) p.VIPLv = Math.Max(p.VIPLv, Convert.ToInt32(((List<object>)o)[0]));
			Dictionary<string, object> r = ok();
			r["UserInfo"] = userInfo(p);
			if (tp == TpGrowPay) r["GwEvt"] = growEvent(p);
			const int TpOverlapPackage = 75, TpEtcIt = 35;
			if (tp == TpLevelPackage || tp == TpOverlapPackage)
			{
				// A level bundle (table 34: id, levels, five [type, id, count]) marks its bit once bought;
				// an overlap package (table 35: id, five [type, id, count], VmCh) sells again.
				if (tp == TpLevelPackage) p.LvPkgBits |= 1L << item;
				List<object> goods = new List<object>(), mtr = new List<object>(), etc = new List<object>(), bundle = tableRow(tp == TpLevelPackage ? 34 : 35, item);
				for (int i = tp == TpLevelPackage ? 3 : 1; bundle != null && i + 2 < bundle.Count; i += 3)
				{
					int gt = Convert.ToInt32(bundle[i]), gid = Convert.ToInt32(bundle[i + 1]);
					if (gt <= 0) continue;
					if (gt == TpEtcIt)
					{
						p.EtcIt[gid] = count(p.EtcIt, gid) + Convert.ToInt32(bundle[i + 2]);
						etc.Add(new List<object> { gid, p.EtcIt[gid] });
						continue;
					}
					long total = grant(p, gt, gid, Convert.ToInt64(bundle[i + 2]));
					if (gt == TpPmtMtr) mtr.Add(new List<object> { gid, total });
					else goods.Add(new List<object> { gt, total });
				}
				r["Goods"] = goods; r["PmtMtrLst"] = mtr;
				if (tp == TpLevelPackage) r["LvPkg"] = p.LvPkgBits;
				else r["EtcItLst"] = etc;
			}
			return r;
		}

		/// <summary>
		/// A premium select draw: a unit of the asked group (MonCft) and job (JobTp), for a held draw,
		/// else for the one whose time has come (the next a week later); a hero held comes as its soul stones.
		/// </summary>
		object selDrawItem(Dictionary<string, object> req, Player p)
		{
			int cft = (int)num(req, "MonCft"), job = (int)num(req, "JobTp");
			List<int> pool = tableIds(1, row => Convert.ToInt32(row[8]) == cft && Convert.ToInt32(row[4]) == job);
			DateTime now = nowSeconds();
			if (pool.Count == 0) return rc(2);
			if (p.SelCnt > 0) p.SelCnt--;
			else if (now >= p.SelTime) p.SelTime = now.AddDays(7);
			else return rc(3);
			int id = pool[m_rand.Next(pool.Count)];
			Dictionary<string, object> r = ok();
			OwnedUnit u;
			if (p.Units.TryGetValue(id, out u))
			{
				u.SoStn += DupSoStn;
				r["SoStn"] = new List<object> { new List<object> { id, u.SoStn } };
			}
			else
			{
				u = p.Units[id] = new OwnedUnit { MonIdx = id, EvIdx = 1 + m_rand.Next(3), SoStn = count(p.Pieces, id) };
				p.Pieces.Remove(id);
				r["MonLst"] = new List<object> { new List<object> { id, u.EvIdx } };
			}
			r["Log"] = new List<object> { new List<object> { TpMon, TpMon, id, 1, u.EvIdx } };
			r["SelCnt"] = p.SelCnt; r["SelTime"] = time(p.SelTime);
			return r;
		}

		/// <summary>
		/// Gem draws give heroes (unit rows below 128) and fill the gauge; gold draws give
		/// promotion materials. Free single draws restart their timer; gem tickets pay first.
		/// </summary>
		object drawItem(Dictionary<string, object> req, Player p)
		{
			int cnt = (int)num(req, "DrawCnt");
			int tp = (int)num(req, "ItTp");
			bool free = flag(req, "FreeFlg");
			if (cnt != 1 && cnt != 10) return rc(2);
			// Free times on the server's clock in whole seconds: a free time the client shows as passed has passed here.
			DateTime now = nowSeconds();
			if (tp == TpGoBell)
			{
				if (p.DiaDwTk >= cnt) p.DiaDwTk -= cnt;
				else if (free && cnt == 1 && now >= p.GoBellFreeTime) p.GoBellFreeTime = now.AddHours(24);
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
				else if (free && cnt == 1 && now >= p.GoldFreeTime) p.GoldFreeTime = now.AddMinutes(10);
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
						u = p.Units[id] = new OwnedUnit { MonIdx = id, EvIdx = 1 + m_rand.Next(3), SoStn = count(p.Pieces, id) };
						p.Pieces.Remove(id);
						log.Add(new List<object> { TpMon, TpMon, id, 1, u.EvIdx });
						monLst.Add(new List<object> { id, u.EvIdx });
						// A new hero is the rare draw the lobby's ticker announces: name, kind, hero, stars.
						DrawLog.Add(new List<object> { DrawLog.Count + 1, p.NickName, TpMon, id, u.EvIdx });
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
			r["GoldFreeTime"] = time(p.GoldFreeTime);
			r["GoBellFreeTime"] = time(p.GoBellFreeTime);
			if (monLst.Count > 0) r["MonLst"] = monLst;
			if (mtrLst.Count > 0) r["PmtMtrLst"] = mtrLst;
			if (stnLst.Count > 0) r["SoStn"] = stnLst;
			return r;
		}
	
		/// <summary>
		/// A reward of any kind into the record; the reply gets the new total in the keys that the
		/// handlers read (ItTp/ItIdx/ItNum, Goods or PmtMtrLst).
		/// </summary>
		long grant(Player p, int tp, int idx, long n)
		{
			if (tp == TpPmtMtr)
			{
				p.PmtMtr[idx] = (p.PmtMtr.ContainsKey(idx) ? p.PmtMtr[idx] : 0) + (int)n;
				return p.PmtMtr[idx];
			}
			addMoney(p, tp, n);
			return money(p, tp);
		}

		/// <summary>
		/// Mission rows of table 18 ([idx, count, state]) of one type (index bits 13 up; -1 all): a
		/// mission shows once the one before it (column 2) is claimed, until it is claimed itself.
		/// </summary>
		List<object> missions(Player p, int type)
		{
			missionPeriods(p);
			List<object> lst = new List<object>();
			foreach (object o in (List<object>)table(18)["Rows"])
			{
				List<object> row = (List<object>)o;
				int idx = Convert.ToInt32(row[0]), before = Convert.ToInt32(row[2]);
				if (type >= 0 && (idx >> 13) != type) continue;
				// The calendar lists this month's set; the growth pass's rows are listed to the players enrolled in it.
				if ((idx >> 13) == MsnLogin && ((idx >> 7) & 0x3F) != (today.Month % 2 == 0 ? LoginEven : LoginOdd)) continue;
				if ((idx >> 13) == MsnGrow && !enrolled(p, MsnGrow)) continue;
				int cnt = p.MsnCnt.ContainsKey(idx) ? p.MsnCnt[idx] : 0;
				// Claimed challenge steps stay listed as complete (its screen fills its seven rows) until every step is claimed.
				if ((idx >> 13) == MsnChallenge7 && p.MsnDone.Contains(idx))
				{
					if (!tableIds(18, x => I(x[0]) >> 13 == MsnChallenge7).All(p.MsnDone.Contains)) lst.Add(new List<object> { idx, cnt, MsnComplete });
					continue;
				}
				if (p.MsnDone.Contains(idx) || (before != 0 && !p.MsnDone.Contains(before))) continue;
				lst.Add(new List<object> { idx, cnt, cnt >= Convert.ToInt32(row[3]) ? 1 : 0 });
			}
			return lst;
		}

		const int VipDailyShop = 14;
		const int AtdEventIdx = 1, LoginEventIdx = 1, LoginEventCode = 1, LoginEventGold = 1000, EvComplete = 1, EvRewardCom = 2;
		const int MsnEventIdx = 1, MsnEventCode = 2, MsnEventLevel = 2, MsnEventGems = 50, PkgEventIdx = 3, PkgEventMax = 1, PkgEventGems = 300, PkgEventGold = 20000, TpPackageCash = 32;
		const int TradeEventIdx = 1, TradeEventCode = 4, TradeOneDay = 1, ShopEventIdx = 1, ShopEventCode = 5, ShopEventShop = 1, ShopEventItem = 2, ShopEventNum = 2, ShopEventStock = 3;
		// The exchange's needs and rewards: [type, id, count].
		static readonly List<object> TradeNeeds = new List<object> { new List<object> { TpPmtMtr, 1, 3 } };
		static readonly List<object> TradeRewards = new List<object> { new List<object> { TpGoBell, 0, 50 } };

		/// <summary>
		/// The shop sale's stock left for the player today.
		/// </summary>
		static int shopEventLeft(Player p)
		{
			if (p.ShopEvDay != DateTime.Today) { p.ShopEvDay = DateTime.Today; p.ShopEvBought = 0; }
			return Math.Max(0, ShopEventStock - p.ShopEvBought);
		}

		static long held(Player p, int tp, int idx) { return tp == TpPmtMtr ? (p.PmtMtr.ContainsKey(idx) ? p.PmtMtr[idx] : 0) : money(p, tp); }

		/// <summary>
		/// The bundle of VIP level lv: [pay type, price, gift type, gift id, gift count]. The daily VIP
		/// shop sells materials for gems, the limited one gems for gold.
		/// </summary>
		static int[] vipOffer(int shopTp, int lv)
		{
			return shopTp == VipDailyShop ? new[] { TpGoBell, 50 * (lv + 1), TpPmtMtr, lv + 1, 2 * (lv + 1) } : new[] { TpGold, 5000 * (lv + 1), TpGoBell, 0, 20 * (lv + 1) };
		}

		/// <summary>
		/// Daily VIP bundles can be bought again the next day; limited ones once.
		/// </summary>
		static bool vipBought(Player p, int shopTp, int lv)
		{
			DateTime day;
			return p.VipBought.TryGetValue(shopTp + ":" + lv, out day) && (shopTp != VipDailyShop || day == DateTime.Today);
		}

		const int MsnLogin = 6, MsnGrow = 7, MsnChallenge7 = 9, GrowCategory = (MsnGrow << 13) | (1 << 7), TpGrowPay = 19, TpLevelPackage = 65;

		/// <summary>
		/// The growth pass (GwEvt of the user info and of a pass purchase): bought once, then its
		/// rows (table 18, type 7, main category 1) are claimed in order from the level in their goal.
		/// </summary>
		public Dictionary<string, object> growEvent(Player p)
		{
			return new Dictionary<string, object> { { "ItIdx", 1 }, { "MsnIdx", GrowCategory }, { "UserGwFlg", p.GrowOwned ? 1 : 0 }, { "RwdMsnIdx", p.GrowRwdIdx }, { "ExeCnt", p.Level } };
		}

		// The server's day; the calendar's sets (main category 2 in even months, 3 in odd ones, as DailyEvent reads them).
		DateTime today => (DateTime.Now + ClockAhead).Date;
		const int LoginEven = 2, LoginOdd = 3, MsnComplete = 2;

		/// <summary>
		/// Daily missions (type 0) start again each day, weekly ones (1) each week and monthly ones (2) each month.
		/// </summary>
		void missionPeriods(Player p)
		{
			DateTime last = p.MsnDay;
			p.MsnDay = today;
			bool[] anew = { last != today, raidWeek(last) != raidWeek(today), last.Month != today.Month || last.Year != today.Year };
			forget(p, i => (i >> 13) < anew.Length && anew[i >> 13]);
		}

		// The counts and claims of the missions that start again.
		static void forget(Player p, Func<int, bool> anew)
		{
			foreach (int idx in p.MsnCnt.Keys.Concat(p.MsnDone).Where(anew).ToList())
			{
				p.MsnCnt.Remove(idx); p.MsnDone.Remove(idx);
			}
		}

		/// <summary>
		/// The first sign-in of a day: the calendar starts again from day 1 in a new month and its open row gets
		/// its count; each challenge step whose day has come (from the join day, day 1) gets its count.
		/// </summary>
		void signIn(Player p)
		{
			if (p.SignInDay == today) return;
			if (p.SignInDay.Month != today.Month || p.SignInDay.Year != today.Year) forget(p, i => (i >> 13) == MsnLogin);
			p.SignInDay = today;
			foreach (List<object> m in missions(p, MsnLogin)) p.MsnCnt[I(m[0])] = I(m[1]) + 1;
			foreach (List<object> m in missions(p, MsnChallenge7))
				if (((I(m[0]) >> 7) & 0x3F) <= challengeDay(p) && I(m[1]) == 0) p.MsnCnt[I(m[0])] = 1;
		}

		// The challenge's day: the join day is day 1.
		int challengeDay(Player p) { return (today - p.JoinTime.Date).Days + 1; }

		/// <summary>
		/// A won fight or sweep run of a stage counts for every listed mission whose code names the stage's kind
		/// (1 normal, 2 elite, 3 daily dungeon, as MissionManager.moveTermMissionUI opens them); the reply
		/// carries the new counts in MsnLst.
		/// </summary>
		void countStage(Player p, int stg, int runs, Dictionary<string, object> r)
		{
			int kind = stg >> 12, code = kind == 0 ? 1 : kind == PvEElite ? 2 : kind == PvEDaily ? 3 : 0;
			if (code == 0) return;
			List<object> lst = new List<object>();
			foreach (List<object> m in missions(p, -1))
				if (I(tableRow(18, I(m[0]))[1]) == code)
				{
					p.MsnCnt[I(m[0])] = I(m[1]) + runs;
					lst.Add(new List<object> { m[0], p.MsnCnt[I(m[0])] });
				}
			if (lst.Count > 0) r["MsnLst"] = lst;
		}

		static bool enrolled(Player p, int type)
		{
			foreach (int k in p.MsnCnt.Keys) if ((k >> 13) == type) return true;
			return false;
		}

		object missionReward(int idx, Player p)
		{
			missionPeriods(p);
			List<object> row = tableRow(18, idx);
			if (row == null || p.MsnDone.Contains(idx)) return rc(2);
			int cnt = p.MsnCnt.ContainsKey(idx) ? p.MsnCnt[idx] : 0;
			if ((idx & ~0x7F) == GrowCategory)
			{
				if (!p.GrowOwned || idx <= p.GrowRwdIdx) return rc(2);
				cnt = p.Level;
				p.GrowRwdIdx = idx;
			}
			if ((idx >> 13) == MsnChallenge7)
			{
				// A step opens on its day counted from the join day (day 1), after the steps before it.
				int day = (idx >> 7) & 0x3F;
				if (day > challengeDay(p)) return rc(3);
				foreach (object o in (List<object>)table(18)["Rows"])
				{
					int other = Convert.ToInt32(((List<object>)o)[0]);
					if ((other >> 13) == MsnChallenge7 && ((other >> 7) & 0x3F) < day && !p.MsnDone.Contains(other)) return rc(3);
				}
			}
			if (cnt < Convert.ToInt32(row[3])) return rc(3);
			p.MsnDone.Add(idx);
			int tp = Convert.ToInt32(row[4]), it = Convert.ToInt32(row[5]);
			Dictionary<string, object> r = ok();
			r["ItTp"] = tp; r["ItIdx"] = it; r["ItNum"] = grant(p, tp, it, Convert.ToInt64(row[6]));
			r["UserLv"] = p.Level; r["UserExp"] = p.Exp; r["WtBell"] = p.WtBell;
			// The mission that opens after this one (column 2 names the one before it), 0 for none.
			r["NextMsnIdx"] = 0;
			foreach (object o in (List<object>)table(18)["Rows"])
				if (Convert.ToInt32(((List<object>)o)[2]) == idx)
				{
					int next = Convert.ToInt32(((List<object>)o)[0]);
					r["NextMsnIdx"] = next; r["ExeCnt"] = p.MsnCnt.ContainsKey(next) ? p.MsnCnt[next] : 0;
				}
			return r;
		}

		/// <summary>
		/// A world's star count as AchiLst lists it: the world's key, its rewards taken (a bit each) and its stars.
		/// </summary>
		static Dictionary<string, object> achiEntry(Player p, int key)
		{
			return new Dictionary<string, object> { { "AchiIdx", key }, { "RwdAchiIdx", p.AchiRwd.ContainsKey(key) ? p.AchiRwd[key] : 0 }, { "ExeCnt", p.AchiStars[key] } };
		}

		/// <summary>
		/// A world's star reward (table 20: idx, type, dungeon, world, step, stars, ItTp, ItIdx, ItNum):
		/// given once the world's stars reach the step's count; its bit (idx & 31) marks it taken.
		/// </summary>
		object achiReward(int achiIdx, Player p)
		{
			List<object> row = tableRow(20, achiIdx);
			if (row == null) return rc(2);
			int key = Convert.ToInt32(row[1]) * 1000 + Convert.ToInt32(row[3]), bit = 1 << (achiIdx & 0x1F);
			int stars = p.AchiStars.ContainsKey(key) ? p.AchiStars[key] : 0, got = p.AchiRwd.ContainsKey(key) ? p.AchiRwd[key] : 0;
			if (stars < Convert.ToInt32(row[5]) || (got & bit) != 0) return rc(3);
			p.AchiRwd[key] = got | bit;
			return rewardReply(p, Convert.ToInt32(row[6]), Convert.ToInt32(row[7]), Convert.ToInt64(row[8]));
		}

		/// <summary>
		/// A reward granted; the reply has the new total in the key for its kind (PmtMtrLst or Goods).
		/// </summary>
		Dictionary<string, object> rewardReply(Player p, int tp, int it, long n)
		{
			long total = grant(p, tp, it, n);
			Dictionary<string, object> r = ok();
			if (tp == TpPmtMtr) r["PmtMtrLst"] = new List<object> { new List<object> { it, total } };
			else r["Goods"] = new List<object> { new List<object> { tp, total } };
			return r;
		}

		/// <summary>
		/// A stage's extra reward (table 37: stage, side, ItTp, ItIdx, ItNum): given once the stage has a star, once.
		/// </summary>
		object stageBonus(int stg, Player p)
		{
			List<object> row = tableRow(37, stg);
			int stars;
			if (row == null) return rc(2);
			if (!p.StageStars.TryGetValue(stg, out stars) || stars <= 0 || !p.StgBns.Add(stg)) return rc(3);
			return rewardReply(p, Convert.ToInt32(row[2]), Convert.ToInt32(row[3]), Convert.ToInt64(row[4]));
		}
	}
}
