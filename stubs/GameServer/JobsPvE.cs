// The stand-in game server's answers for the PvE jobs 39-46.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public DateTime PvEDay;
		public int OcptCnt, RsOcptCnt, OcptClrCnt;
		public Dictionary<long, int> DgnCnt = new Dictionary<long, int>();
		public Dictionary<int, int> DgnRsTk = new Dictionary<int, int>();
	}

	public partial class WebServer
	{
		object answerPvE(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			if (p != null) pveDaily(p);
			switch (name)
			{
				case "OcptRkLst":
					r = ok();
					r["OcptGudIdx"] = 0; r["AdBlkCo"] = 0;
					r["MyOcptRkVw"] = p.OcptClrCnt > 0 ? 1 : 0; r["MyStgClrCnt"] = p.OcptClrCnt;
					r["OcptCnt"] = p.OcptCnt; r["RsOcptCnt"] = p.RsOcptCnt;
					r["OcptRkLst"] = dataList(); r["LastOcptRkLst"] = dataList();
					return r;
				case "RsOcptCnt":
				{
					if (p.RsOcptCnt <= 0) return rc(2);
					List<object> shop = pveRow(13, 19);
					long price = pveResetPrice(shop, pveVIP(p, 8) - p.RsOcptCnt);
					int type = Convert.ToInt32(shop[5]);
					if (!pveSpend(p, type, price)) return rc(3);
					p.RsOcptCnt--; p.OcptCnt = 5;
					r = ok(); r["ItTp"] = type; r["ItNum"] = pveMoney(p, type); r["OcptCnt"] = p.OcptCnt; r["RsOcptCnt"] = p.RsOcptCnt;
					return r;
				}
				case "GetDgnLst":
				{
					// Every world row of the type, with the entries left appended.
					long type = num(req, "DgnTp");
					List<object> lst = new List<object>();
					foreach (object o in (List<object>)table(4)["Rows"])
					{
						List<object> row = new List<object>((List<object>)o);
						long world = Convert.ToInt64(row[0]);
						if (world >> 12 != type) continue;
						row.Add(pveDgnCnt(p, world));
						lst.Add(row);
					}
					r = ok(); r["ComStgLst"] = lst;
					return r;
				}
				case "RsSpcDgnCnt":
				{
					long type = num(req, "DgnTp"), code = num(req, "StgIdx");
					int tk = type == 2 ? 14 : type == 3 ? 15 : 60, have;
					p.DgnRsTk.TryGetValue(tk, out have);
					if (have <= 0) return rc(2);
					p.DgnRsTk[tk] = have - 1;
					p.DgnCnt[pveDgnKey(code)] = PvEDgnMax;
					r = ok();
					r["Goods"] = new List<object> { new List<object> { tk, have - 1 } };
					r["StgCnt"] = new List<object> { new List<object> { code, PvEDgnMax } };
					return r;
				}
			}
			return null;
		}

		const int PvEDgnMax = 3;

		/// <summary>
		/// Daily and equipment dungeons share one count per type; other dungeons count per world.
		/// </summary>
		static long pveDgnKey(long worldIndex)
		{
			long type = worldIndex >> 12;
			return type == 2 || type == 3 ? type << 12 : worldIndex & ~63L;
		}

		int pveDgnCnt(Player p, long worldIndex)
		{
			int n;
			return p.DgnCnt.TryGetValue(pveDgnKey(worldIndex), out n) ? n : PvEDgnMax;
		}

		/// <summary>
		/// Daily counters refill on the first request of a new day.
		/// </summary>
		void pveDaily(Player p)
		{
			if (p.PvEDay == DateTime.Today) return;
			p.PvEDay = DateTime.Today;
			p.OcptCnt = 5; p.RsOcptCnt = pveVIP(p, 8);
			p.DgnCnt.Clear();
		}

		List<object> pveRow(int tableId, long key)
		{
			foreach (object row in (List<object>)table(tableId)["Rows"])
				if (Convert.ToInt64(((List<object>)row)[0]) == key) return (List<object>)row;
			return null;
		}

		int pveVIP(Player p, int column) { List<object> row = pveRow(14, p.VIPLv); return row == null ? 0 : Convert.ToInt32(row[column]); }

		/// <summary>
		/// A shop row's reset price by resets already used (ShopTableData.get_ResetNum's steps).
		/// </summary>
		static long pveResetPrice(List<object> shop, int used)
		{
			int[] steps = { 2, 5, 9, 14, 20, 30, 50, 100, 200 };
			int i = 0;
			while (i < steps.Length && used >= steps[i]) i++;
			return Convert.ToInt64(shop[6 + i]);
		}

		static long pveMoney(Player p, int type)
		{
			switch (type) { case 2: return p.GoBell; case 3: return p.Gold; case 5: return p.SvBell; }
			return 0;
		}

		static bool pveSpend(Player p, int type, long n)
		{
			if (pveMoney(p, type) < n) return false;
			switch (type) { case 2: p.GoBell -= (int)n; break; case 3: p.Gold -= n; break; case 5: p.SvBell -= (int)n; break; }
			return true;
		}
	}
}
