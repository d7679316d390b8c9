// The stand-in game server's answers for the account, system and hub jobs.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public int TtlFlg;
		public DateTime NickChangeTime = DateTime.MinValue;
		public HashSet<string> UsedCoupons = new HashSet<string>();
		public HashSet<int> UIRewards = new HashSet<int>();
		public HashSet<int> Frames = new HashSet<int> { 1 };
		public HashSet<int> SpecialIcons = new HashSet<int>();
	}

	public partial class WebServer
	{
		const int NickChangeCost = 100, UIClickReward = 50, FirstNickChange = 1 << 9, ChoiceMonLst = 1 << 17, NickCostItTp = 2;

		/// <summary>
		/// Coupon codes this server hands out and the gems each one gives.
		/// </summary>
		public readonly Dictionary<string, int> Coupons = new Dictionary<string, int> { { "WELCOME2026", 300 } };

		/// <summary>
		/// The ticker: notices posted by the operator and the rare-draw log that the gacha's draws fill
		/// (kind 27 is a unit draw).
		/// </summary>
		public readonly List<string> TickerNotices = new List<string>();
		public readonly List<object> DrawLog = new List<object>();
		public readonly HashSet<string> RemovedAccounts = new HashSet<string>();

		/// <summary>
		/// The web notice pages (GetNotice2): each an id and a page number, shown at login.
		/// </summary>
		public readonly List<int[]> NoticePages = new List<int[]>();

		// The click objects' rewards (ClickUIType 1-4): [type, 1 once paid].
		static List<object> uiRewards(Player p)
		{
			List<object> rows = new List<object>();
			for (int t = 1; t <= 4; t++) rows.Add(new List<object> { t, p.UIRewards.Contains(t) ? 1 : 0 });
			return rows;
		}

		Dictionary<string, object> noticePages()
		{
			List<object> lst = new List<object>();
			foreach (int[] n in NoticePages) lst.Add(new Dictionary<string, object> { { "Idx", n[0] }, { "SubIdx", n[1] } });
			Dictionary<string, object> r = ok(); r["NoticeCnt"] = lst.Count; r["NoticeLst"] = lst;
			return r;
		}

		object answerAccount(string name, Dictionary<string, object> req, Player p)
		{
			Dictionary<string, object> r;
			switch (name)
			{
				case "DrawItemNotice":
				{
					List<object> notices = new List<object>();
					for (int i = 0; i < TickerNotices.Count; i++) notices.Add(new List<object> { i + 1, TickerNotices[i] });
					r = ok(); r["NoticeLst"] = notices; r["Log"] = new List<object>(DrawLog);
					return r;
				}
			}
			if (p == null) return null;
			switch (name)
			{
				case "RemoveMember":
					m_players.Remove(p.KakaoID);
					RemovedAccounts.Add(p.KakaoID);
					return ok();

				case "ChgNkNm":
				{
					string nick = str(req, "NickName");
					if (nick == "") return rc(1);
					if (DateTime.Now < p.NickChangeTime.AddDays(7)) return rc(114);
					foreach (Player o in m_players.Values) if (o != p && o.NickName == nick) return rc(103);
					bool free = (p.TtlFlg & FirstNickChange) == 0;
					if (!free && p.GoBell < NickChangeCost) return rc(1);
					if (!free) p.GoBell -= NickChangeCost;
					p.TtlFlg |= FirstNickChange;
					p.NickName = nick;
					p.NickChangeTime = DateTime.Now;
					r = ok(); r["ItTp"] = NickCostItTp; r["ItNum"] = p.GoBell; r["TtlFlg"] = p.TtlFlg;
					return r;
				}

				case "GetCooponReward":
				{
					string code = str(req, "CpNum").Trim().ToUpperInvariant();
					int gems;
					if (!Coupons.TryGetValue(code, out gems) || !p.UsedCoupons.Add(code)) return rc(1);
					// The reward reaches the player's mailbox (the client reads nothing from this answer).
					p.AddPost("Coupon", 1, 2, 0, gems);
					return ok();
				}

				case "SetMemberMon":
					foreach (string s in str(req, "ChoMonLst").Split(',', StringSplitOptions.RemoveEmptyEntries))
					{
						int id = int.Parse(s);
						if (!p.Units.ContainsKey(id)) p.Units[id] = new OwnedUnit { MonIdx = id };
					}
					p.TtlFlg |= ChoiceMonLst;
					r = ok(); r["MonLst"] = monList(p);
					return r;

				case "GetTbnLst":
				{
					// Three kinds (unit portraits, special icons counted from 128, frames), each a
					// bit set of two 64-bit words: bit n is id n.
					List<int>[] owned = { new List<int>(p.Units.Keys), new List<int>(), new List<int>(p.Frames) };
					foreach (int id in p.SpecialIcons) owned[1].Add(id - 128);
					List<object> rows = new List<object>();
					foreach (List<int> ids in owned)
					{
						long[] bits = new long[2];
						foreach (int id in ids) if (id >= 0 && id < 128) bits[id / 64] |= 1L << (id % 64);
						rows.Add(new List<object> { bits[0], bits[1] });
					}
					r = ok(); r["thumbnails"] = rows;
					return r;
				}

				case "SetTabUI":
					// A screen's first visit (TutoBit, a TtlFlg bit) is stored.
					p.TtlFlg |= (int)num(req, "TutoBit");
					r = ok(); r["TtlFlg"] = p.TtlFlg;
					return r;

				case "GetUIRwd":
					if (!p.UIRewards.Add((int)num(req, "MemIdx"))) return rc(1);
					p.GoBell += UIClickReward;
					r = ok(); r["GoBell"] = p.GoBell;
					return r;
			}
			return null;
		}
	}
}
