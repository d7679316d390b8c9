// The stand-in game server's answers for the PvE jobs.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public DateTime PvEDay;
		public int OcptCnt, RsOcptCnt, OcptClrCnt;
		// Capture clears for the guild by world index.
		public Dictionary<int, int> OcptClears = new Dictionary<int, int>();
		public Dictionary<long, int> DgnCnt = new Dictionary<long, int>();
		public Dictionary<int, int> DgnRsTk = new Dictionary<int, int>();
		// Elite and tribe stages: entries made today and entry resets bought today, per stage.
		public Dictionary<int, int> StgEnter = new Dictionary<int, int>(), StgEnterRs = new Dictionary<int, int>();
		public int RedCo, ElbaIdx, ElbaRst = -1;
		public Dictionary<int, int> ElbaCom = new Dictionary<int, int>();
		public List<object> ElbaHeroes = new List<object>(), ElbaMons = new List<object>();
		public DateTime ElbaRsTm = DateTime.Now;
		public int ChlTwStone, ChlTwRs, ChlTwRot, ChlTwFight, EternityStone;
		public int[] ChlTwWin = new int[3];
		public HashSet<int> ChlTwBought = new HashSet<int>();
		public List<Dictionary<string, object>> FcRounds = new List<Dictionary<string, object>>();
		public DateTime FcRstTime;
		public List<object> FcHeroes = new List<object>();
		public Dictionary<int, TownRoom> Town = new Dictionary<int, TownRoom>();
		public int PdCnt = 5;
		public List<object> PdLog = new List<object>();
	}

	/// <summary>
	/// One town room: what it makes (TownType), the heroes in it and since when, for how long.
	/// </summary>
	public class TownRoom
	{
		public int Kind, Hour;
		public DateTime Start;
		public List<int> Mons = new List<int>();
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
				{
					// The world's guilds by their capture clears; the holder's income is a black coin a clear.
					int world = (int)num(req, "WrdIdx"), holder;
					m_ocptHolder.TryGetValue(world, out holder);
					List<KeyValuePair<int, int>> order = pveOcptOrder(world);
					List<object> rows = new List<object>();
					foreach (KeyValuePair<int, int> kv in order) rows.Add(new List<object> { rows.Count + 1, kv.Key, kv.Value, guild(kv.Key).Name });
					int mine = order.FindIndex(kv => kv.Key == p.GuildIdx);
					r = ok();
					r["OcptGudIdx"] = holder; r["AdBlkCo"] = order.Find(kv => kv.Key == holder).Value;
					r["MyOcptRkVw"] = mine + 1; r["MyStgClrCnt"] = mine < 0 ? 0 : order[mine].Value;
					r["OcptCnt"] = p.OcptCnt; r["RsOcptCnt"] = p.RsOcptCnt;
					r["OcptRkLst"] = new Dictionary<string, object> { { "Data", rows } }; r["LastOcptRkLst"] = dataList();
					return r;
				}
				case "GetOcptGudMem":
				{
					// The guild's members: name, representative hero (id, level, 0, grade), captures on the world.
					int world = (int)num(req, "WrdIdx"), n;
					List<object> rows = new List<object>();
					if (p.GuildIdx != 0)
						foreach (long id in guild(p.GuildIdx).Members)
						{
							Player o = byID(id);
							if (o == null) continue;
							o.OcptClears.TryGetValue(world, out n);
							rows.Add(new List<object> { o.NickName, repUnit(o).MonIdx, repUnit(o).MonLv, 0, repUnit(o).PmtRare, n });
						}
					r = ok(); r["OcptMemLst"] = rows;
					return r;
				}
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
				case "RsDgnCnt":
				{
					// An elite stage's entries back, for the entry reset shop row's (11) price by resets made
					// today, up to the VIP row's resetElite.
					int stg = (int)num(req, "StgIdx"), used, done;
					p.StgEnterRs.TryGetValue(stg, out used);
					p.StgEnter.TryGetValue(stg, out done);
					if (stg >> 12 != PvEElite || done < PvEEliteMax) return rc(2);
					if (used >= pveVIP(p, 10)) return rc(3);
					long price = pveResetPrice(pveRow(13, PvEEliteReset), used);
					int type = Convert.ToInt32(pveRow(13, PvEEliteReset)[5]);
					if (!pveSpend(p, type, price)) return rc(4);
					p.StgEnter[stg] = 0; p.StgEnterRs[stg] = used + 1;
					r = ok(); r["ItTp"] = type; r["ItNum"] = pveMoney(p, type); r["RsElCnt"] = used + 1;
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
				case "ElbaEnter":
					// Resets (VIP resetElba) come back a day after the last one was used, as the screen counts down.
					if (p.ElbaRst < 0 || DateTime.Now >= p.ElbaRsTm.AddHours(24)) { p.ElbaRst = pveVIP(p, 9); p.ElbaRsTm = DateTime.Now; }
					if (pveBool(req, "Reset"))
					{
						if (p.ElbaRst <= 0) return rc(2);
						p.ElbaRst--; p.ElbaIdx = 0; p.ElbaCom.Clear(); p.ElbaHeroes.Clear(); p.ElbaMons.Clear();
						p.ElbaRsTm = DateTime.Now;
					}
					return pveElba(p);
				case "ElbaEnd":
				{
					int idx = (int)num(req, "ElbaIdx");
					if (idx != pveElbaNext(p)) return rc(2);
					// Each hero sent (its table ID last) replaces its own entry; a hero not sent keeps its own.
					List<object> sent = req.TryGetValue("MonStatus", out object h) && h is List<object> hl ? hl : new List<object>();
					p.ElbaHeroes.RemoveAll(o => sent.Exists(e => I(L(e)[L(e).Count - 1]) == I(L(o)[L(o).Count - 1])));
					p.ElbaHeroes.AddRange(sent);
					p.ElbaMons = req.TryGetValue("ElbaMonStatus", out object m) && m is List<object> ml ? ml : new List<object>();
					if (pveBool(req, "ElbaClr")) { p.ElbaCom[idx] = 1; p.ElbaIdx = idx; p.ElbaMons.Clear(); }
					return pveElba(p);
				}
				case "ElbaReward":
				{
					int idx = (int)num(req, "ElbaIdx"), flg;
					p.ElbaCom.TryGetValue(idx, out flg);
					if (flg != 1) return rc(2);
					p.ElbaCom[idx] = 2;
					p.Gold += PvEElbaGold * idx; p.RedCo += PvEElbaRedCo;
					r = ok(); r["Gold"] = p.Gold; r["RedCo"] = p.RedCo; r["PmtMtrLst"] = new List<object>(); r["UpMtrLst"] = new List<object>();
					return r;
				}
				case "ElbaSntmBuf":
				{
					int idx = (int)num(req, "ElbaIdx"), flg;
					p.ElbaCom.TryGetValue(idx, out flg);
					if (flg != 2 || idx % 2 != 0) return rc(2);
					p.ElbaCom[idx] = 3;
					// ElbaBuff row: [index, type, value %]; 2 heals living heroes, 3 revives fallen ones.
					List<object> buf = pveRow(47, idx);
					int type = Convert.ToInt32(buf[1]), val = Convert.ToInt32(buf[2]) * 100;
					foreach (object o in p.ElbaHeroes)
					{
						List<object> h = (List<object>)o;
						long hp = Convert.ToInt64(h[7]);
						if (type == 2 && hp > 0) h[7] = Math.Min(10000, hp + val);
						if (type == 3 && hp == 0) h[7] = val;
					}
					r = ok(); r["ElbaIdx"] = idx; r["MonStatus"] = p.ElbaHeroes; r["MonLst"] = new List<object>();
					return r;
				}
				case "ChlTwGetLst":
					r = pveChlTw(p); r["ChallengeTowerRsTm"] = time(DateTime.Today.AddDays(1)); r["ChallengeTowerEnterCnt"] = p.ChlTwStone;
					return r;
				case "ChlTwReset":
					if (p.ChlTwRs <= 0) return rc(2);
					p.ChlTwRs--; p.ChlTwRot++; p.ChlTwWin = new int[3];
					return pveChlTw(p);
				case "ChlTwCombatStart":
				{
					int idx = (int)num(req, "StgNum");
					List<object> concept = pveChlTwConcept(p, idx);
					if (concept == null || p.ChlTwWin[idx - 1] != 0) return rc(2);
					int need = Convert.ToInt32(concept[6]);
					if (p.ChlTwStone < need) return rc(3);
					p.ChlTwStone -= need; p.ChlTwFight = idx;
					return ok();
				}
				case "ChlTwCombatEnd":
				{
					int idx = (int)num(req, "StgNum");
					if (idx != p.ChlTwFight) return rc(2);
					p.ChlTwFight = 0;
					if (pveBool(req, "StgClr"))
					{
						p.ChlTwWin[idx - 1] = 1;
						p.EternityStone += Convert.ToInt32(pveChlTwConcept(p, idx)[8]);
					}
					r = ok(); r["ChallengeTowerEnterCnt"] = p.ChlTwStone;
					r["RwdItTp"] = 86; r["RwdItIdx"] = 0; r["RwdItNum"] = p.EternityStone;
					return r;
				}
				case "ChlTwShopBuyLst":
					r = ok(); r["ChallengeTowerShopBuySlotLst"] = new List<object>(new List<int>(p.ChlTwBought).ConvertAll(x => (object)x));
					return r;
				case "ChlTwShopBuyItem":
				{
					int slot = (int)num(req, "SlotNum");
					List<object> item = pveRow(52, slot);
					if (item == null || p.ChlTwBought.Contains(slot)) return rc(2);
					int cost = Convert.ToInt32(item[4]), type = Convert.ToInt32(item[1]), n = Convert.ToInt32(item[3]);
					if (p.EternityStone < cost) return rc(3);
					p.EternityStone -= cost; p.ChlTwBought.Add(slot);
					r = ok(); r["ChallengeTowerRubyCnt"] = p.EternityStone;
					// PmtMtr 29, UpMtr 30, EtcIt 35: the bag's new count of that item.
					Dictionary<int, int> bag = type == 29 ? p.PmtMtr : type == 30 ? p.UpMtr : type == 35 ? p.EtcIt : null;
					if (bag != null)
					{
						int idx = Convert.ToInt32(item[2]), have;
						bag.TryGetValue(idx, out have);
						bag[idx] = have + n;
						r[type == 29 ? "PmtMtrLst" : type == 30 ? "UpMtrLst" : "EtcItLst"] = new List<object> { new List<object> { idx, have + n } };
					}
					return r;
				}
				case "FreCmyEnter":
					if (p.FcRounds.Count == 0) pveFcNew(p);
					else if (pveBool(req, "Reset"))
					{
						if (DateTime.Now < p.FcRstTime || p.FcRounds.Exists(x => (int)x["IDX"] > 0 && (int)x["RwdFlg"] == 0)) return rc(2);
						pveFcNew(p);
					}
					r = ok(); r["FreCmyLst"] = p.FcRounds; r["FreCmyRstTime"] = time(p.FcRstTime);
					r["MonLst"] = new List<object>(new List<int>(p.Units.Keys).GetRange(0, Math.Min(5, p.Units.Count)).ConvertAll(x => (object)x));
					return r;
				case "FreCmyStart":
					p.FcHeroes = req.TryGetValue("MonLst", out object heroes) && heroes is List<object> hl2 ? hl2 : new List<object>();
					return ok();
				case "FreCmyRwd":
				{
					int idx = (int)num(req, "LstIdx");
					if (idx < 1 || idx >= p.FcRounds.Count) return rc(2);
					Dictionary<string, object> round = p.FcRounds[idx];
					double dmg; double.TryParse(str(req, "TapDmg"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dmg);
					round["CurHp"] = Math.Max(0, (int)round["CurHp"] - (int)dmg);
					if (!pveBool(req, "Reward")) return ok();
					if ((int)round["RwdFlg"] != 0) return rc(3);
					// The boss falls: its gold and one promotion material of its grade.
					int gold = (int)round["Gold"], mat = (int)round["Grade"], have;
					round["CurHp"] = 0; round["RwdFlg"] = 1;
					p.Gold += gold;
					p.PmtMtr.TryGetValue(mat, out have); p.PmtMtr[mat] = have + 1;
					round["ItemLst"] = new List<object> { new List<object> { 3, 0, gold }, new List<object> { 29, mat, 1 } };
					r = ok();
					r["UserInfo"] = new Dictionary<string, object> { { "3", new Dictionary<string, object> { { "0", p.Gold } } }, { "29", new Dictionary<string, object> { { mat.ToString(), have + 1 } } } };
					r["Log"] = new List<object> { new List<object> { 0, 3, 0, gold }, new List<object> { 1, 29, mat, 1 } };
					return r;
				}
				case "FreCmyBossReset":
				{
					Dictionary<string, object> cur = p.FcRounds.Find(x => (int)x["IDX"] > 0 && (int)x["RwdFlg"] == 0);
					if (cur == null) return rc(2);
					Dictionary<string, object> wait = p.FcRounds[0];
					if (pveBool(req, "Commit"))
					{
						foreach (string k in new[] { "MonIdx", "Grade", "MaxHp", "Gold" }) cur[k] = wait[k];
						cur["CurHp"] = cur["MaxHp"];
					}
					else
					{
						// 1 free reroll (DefineClass.FreeCompanyBossFreeResetCount), then 50 gems each up to the VIP allowance.
						int used = (int)cur["RstCnt"];
						if (used >= 1 + pveVIP(p, 3)) return rc(3);
						if (used >= 1 && !pveSpend(p, 2, 50)) return rc(4);
						cur["RstCnt"] = used + 1;
						pveFcBoss(wait, 0, ((int)cur["Grade"] + used) % 5 + 1);
					}
					r = ok(); r["GoBell"] = p.GoBell; r["FreCmyLst"] = p.FcRounds;
					return r;
				}
				case "AlbaEnter":
				{
					Dictionary<string, object> lst = new Dictionary<string, object>();
					for (int i = 1; i <= PvETownRooms; i++) lst[i.ToString()] = pveRoom(p, i);
					r = ok(); r["AlbaLst"] = lst;
					return r;
				}
				case "AlbaStart":
				{
					int idx = (int)num(req, "AlbaIdx"), kind = (int)num(req, "AlbaKind"), hour = (int)num(req, "AlbaHour");
					if (!pveTownOpen(p, idx) || kind < 1 || kind > 4 || (hour != 1 && hour != 3 && hour != 6)) return rc(2);
					if (p.Town.ContainsKey(idx)) return rc(3);
					// Started in whole seconds of the server's clock, so a run the client shows done is done here.
					TownRoom room = new TownRoom { Kind = kind, Hour = hour, Start = nowSeconds() };
					if (req.TryGetValue("MonLst", out object mons) && mons is List<object> ml)
						foreach (object m in ml) room.Mons.Add(Convert.ToInt32(m));
					if (room.Mons.Count == 0) return rc(4);
					p.Town[idx] = room;
					r = ok(); r["AlbaLst"] = new Dictionary<string, object> { { idx.ToString(), pveRoom(p, idx) } };
					return r;
				}
				case "AlbaReward":
				{
					int idx = (int)num(req, "AlbaIdx");
					TownRoom room;
					if (!p.Town.TryGetValue(idx, out room) || DateTime.Now + ClockAhead < room.Start.AddHours(room.Hour)) return rc(2);
					p.Town.Remove(idx);
					List<object> items = new List<object>();
					pveTownPay(p, null, room, items);
					r = ok(); r["Gold"] = p.Gold; r["GoBell"] = p.GoBell; r["EtcItLst"] = items;
					return r;
				}
				case "PlunderLst":
				{
					List<object> lst = new List<object>();
					foreach (Player o in m_players.Values)
					{
						if (o == p || o.Town.Count == 0) continue;
						int types = 0;
						foreach (KeyValuePair<int, TownRoom> kv in o.Town) types |= kv.Value.Kind << 3 * kv.Key;
						List<object> row = new List<object> { o.UserID, pveTownPower(o), types };
						for (int i = 1; i <= PvETownRooms; i++) row.Add(o.Town.TryGetValue(i, out TownRoom t) ? pveTownMake(t) : 0);
						row.AddRange(new object[] { o.NickName, o.Level, 0, o.RepMonIdx });
						lst.Add(row);
					}
					r = ok(); r["PlunderLst"] = lst;
					return r;
				}
				case "PlunderStart":
				{
					Player target = FindPlayer(num(req, "Target"));
					if (target == null || target == p || target.Town.Count == 0) return rc(2);
					if (p.PdCnt <= 0) return rc(3);
					p.PdCnt--;
					// Room by room: the raid's power (the raider's own rooms) against the room's heroes.
					int power = pveTownPower(p), resultBits = 0, types = 0;
					int[] lost = new int[PvETownRooms];
					List<object> items = new List<object>();
					Dictionary<string, object> rooms = new Dictionary<string, object>(), points = new Dictionary<string, object>();
					for (int i = 1; i <= PvETownRooms; i++)
					{
						TownRoom room;
						if (!target.Town.TryGetValue(i, out room)) { rooms[i.ToString()] = new Dictionary<string, object> { { "AlbaKind", 0 } }; continue; }
						int def = 100 * room.Mons.Count * target.Level;
						bool win = power >= def;
						List<object> team = monList(target).FindAll(u => room.Mons.Contains(Convert.ToInt32(((Dictionary<string, object>)u)["MonIdx"])));
						rooms[i.ToString()] = new Dictionary<string, object> { { "AlbaKind", room.Kind }, { "MonLst", team }, { "RivalPower", def }, { "WinLose", win } };
						resultBits |= (win ? 1 : 2) << 2 * i;
						types |= room.Kind << 3 * i;
						// A won room gives up its make, as the raid list showed it, from the rival to the raider.
						if (win) { pveTownPay(p, target, room, items); points[i.ToString()] = lost[i - 1] = pveTownMake(room); }
					}
					// Both towns log the raid: the defender's row names the raider (Def), the raider's the defender (Atk).
					target.PdLog.Add(new List<object> { p.UserID, p.Level, p.NickName, types, lost[0], lost[1], lost[2], resultBits, 0, p.RepMonIdx, 0, power, time(DateTime.Now) });
					p.PdLog.Add(new List<object> { target.UserID, target.Level, target.NickName, types, lost[0], lost[1], lost[2], resultBits, 1, target.RepMonIdx, 0, pveTownPower(target), time(DateTime.Now) });
					r = ok(); r["Gold"] = p.Gold; r["GoBell"] = p.GoBell; r["EtcItLst"] = items; r["RewardPointLst"] = points;
					r["PlunderLst"] = rooms; r["PdCnt"] = p.PdCnt; r["PdTime"] = time(DateTime.Now);
					return r;
				}
				case "PlunderLog":
					r = ok(); r["Log"] = p.PdLog;
					return r;
			}
			return null;
		}

		const int PvETownRooms = 3;

		/// <summary>
		/// Whether room i is open at the player's level (TownLimit rows: room, slots, level); a room
		/// takes the heroes its make screen sends.
		/// </summary>
		bool pveTownOpen(Player p, int room)
		{
			if (room < 1 || room > PvETownRooms) return false;
			foreach (object o in (List<object>)table(29)["Rows"])
			{
				List<object> row = (List<object>)o;
				if (Convert.ToInt32(row[0]) == room && Convert.ToInt32(row[2]) <= p.Level) return true;
			}
			return false;
		}

		Dictionary<string, object> pveRoom(Player p, int idx)
		{
			TownRoom room;
			if (!p.Town.TryGetValue(idx, out room)) return new Dictionary<string, object> { { "MonLst", new List<object>() } };
			return new Dictionary<string, object>
			{
				{ "MonLst", room.Mons.ConvertAll(x => (object)x) }, { "StartTime", time(room.Start) }, { "AlbaHour", room.Hour },
				{ "AlbaKind", room.Kind }, { "PdTm", time(room.Start) }, { "DefCnt", 0 },
			};
		}

		/// <summary>
		/// A room's make when done: a gold mine 100 gold a hero an hour; exp and enchant mines item 1 or 2 a hero an hour.
		/// </summary>
		static int pveTownMake(TownRoom t) { return (t.Kind == 2 ? 100 : t.Kind > 2 ? 1 : 0) * t.Hour * t.Mons.Count; }

		/// <summary>
		/// Pays a room's make to a player, taken from another's purse or bag (a raid; down to none), and
		/// adds the item's new count to items.
		/// </summary>
		static void pveTownPay(Player to, Player from, TownRoom room, List<object> items)
		{
			int n = pveTownMake(room), it = room.Kind - 2, have;
			if (room.Kind == 2) { to.Gold += n; if (from != null) from.Gold = Math.Max(0, from.Gold - n); }
			if (room.Kind < 3) return;
			to.EtcIt.TryGetValue(it, out have);
			to.EtcIt[it] = have + n;
			items.Add(new List<object> { it, have + n });
			if (from != null && from.EtcIt.TryGetValue(it, out have)) from.EtcIt[it] = Math.Max(0, have - n);
		}

		/// <summary>
		/// A town's power: 100 a hero at work times the owner's level, averaged over working rooms.
		/// </summary>
		static int pveTownPower(Player p)
		{
			int sum = 0;
			foreach (TownRoom room in p.Town.Values) sum += 100 * room.Mons.Count * p.Level;
			return p.Town.Count == 0 ? 0 : sum / p.Town.Count;
		}

		/// <summary>
		/// Entry 0 is the boss waiting to swap in; rounds 1..3 have bosses of grade 1..3, and a new
		/// set can be asked for a day later once all are beaten.
		/// </summary>
		static void pveFcNew(Player p)
		{
			p.FcRounds.Clear();
			for (int i = 0; i <= 3; i++) p.FcRounds.Add(pveFcBoss(new Dictionary<string, object>(), i, Math.Max(1, i)));
			p.FcRstTime = DateTime.Now.AddDays(1);
		}

		static Dictionary<string, object> pveFcBoss(Dictionary<string, object> b, int idx, int grade)
		{
			b["IDX"] = idx; b["MonIdx"] = (grade % 2 == 1 ? 128 : 129) * 10 + grade; b["Grade"] = grade;
			b["MaxHp"] = 1000 * grade; b["CurHp"] = 1000 * grade; b["Gold"] = 100 * grade;
			if (!b.ContainsKey("RstCnt")) { b["RstCnt"] = 0; b["RwdFlg"] = 0; b["ItemLst"] = new List<object>(); }
			return b;
		}

		/// <summary>
		/// Three portals; portal i shows concept stage (i - 1 + resets) of the table, rotating on each reset.
		/// </summary>
		List<object> pveChlTwConcept(Player p, int portal)
		{
			if (portal < 1 || portal > 3) return null;
			List<object> rows = (List<object>)table(50)["Rows"];
			return (List<object>)rows[(portal - 1 + p.ChlTwRot) % rows.Count];
		}

		Dictionary<string, object> pveChlTw(Player p)
		{
			List<object> lst = new List<object>();
			for (int i = 1; i <= 3; i++) lst.Add(new List<object> { i, pveChlTwConcept(p, i)[0], p.ChlTwWin[i - 1] });
			Dictionary<string, object> r = ok();
			r["ChallengeTowerStgLst"] = lst; r["ChallengeTowerRsCnt"] = p.ChlTwRs;
			return r;
		}

		static bool pveBool(Dictionary<string, object> req, string key) { string v = str(req, key).ToLower(); return v == "true" || v == "1"; }

		const int PvEElbaFloors = 3, PvEElbaGold = 100, PvEElbaRedCo = 10;

		/// <summary>
		/// The stage to fight next: the first one not yet beaten, or 0 when all are.
		/// </summary>
		static int pveElbaNext(Player p)
		{
			for (int i = 1; i <= PvEElbaFloors; i++) if (!p.ElbaCom.ContainsKey(i)) return i;
			return 0;
		}

		/// <summary>
		/// The tower: each stage is a team of another player on this server (oneself when alone), a
		/// chest of 100 gold a stage index, and on even stages a holy place with that buff.
		/// </summary>
		Dictionary<string, object> pveElba(Player p)
		{
			// The other players by id, then the stored rival teams.
			List<Player> rivals = this.rivals(p);
			rivals.Sort((a, b) => a.UserID.CompareTo(b.UserID));
			List<object> lst = new List<object>(), fresh = new List<object>();
			for (int i = 1; i <= PvEElbaFloors; i++)
			{
				Player rival = rivals[(i - 1) % rivals.Count];
				// The party screen reads five rival slots: the floor's rival's units (the next rival's if
				// it has none), repeated in order to fill the five.
				List<object> pool = monList(rival), team = new List<object>();
				for (int j = 1; pool.Count == 0 && j < rivals.Count; j++) pool = monList(rivals[(i - 1 + j) % rivals.Count]);
				for (int k = 0; k < 5 && pool.Count > 0; k++) team.Add(pool[k % pool.Count]);
				// The next floor's team at full HP (seven cooldowns, then HP of 10000), until a fight leaves it hurt.
				if (i == pveElbaNext(p))
					foreach (object u in team) fresh.Add(new List<object> { 0, 0, 0, 0, 0, 0, 0, 10000 });
				int flg;
				p.ElbaCom.TryGetValue(i, out flg);
				lst.Add(new Dictionary<string, object>
				{
					{ "ElbaIdx", i }, { "DrGo", PvEElbaGold * i }, { "ComFlg", flg }, { "SntmLoc", i % 2 == 0 ? i : 0 },
					{ "NkNm", rival.NickName }, { "UserLv", rival.Level }, { "RepMonIdx", rival.RepMonIdx }, { "PartMonLst", team },
				});
			}
			Dictionary<string, object> r = ok();
			r["RelayDgnRst"] = p.ElbaRst; r["ElbaIdx"] = p.ElbaIdx; r["ElbaRsTm"] = time(p.ElbaRsTm);
			r["ElbaLst"] = lst; r["MonStatus"] = p.ElbaHeroes; r["ElbaMonStatus"] = p.ElbaMons.Count > 0 ? p.ElbaMons : fresh;
			return r;
		}

		internal const int PvEDgnMax = 3, PvEElite = 1, PvEDaily = 2, PvETribe = 13, PvECapture = 8, PvECtAtk = 10, PvEEliteMax = 3, PvEEliteReset = 11;

		/// <summary>
		/// Adv's entry lists: [stage, count] of today's elite and tribe entries and of their resets.
		/// </summary>
		List<object> pveStageCounts(Player p, Dictionary<int, int> counts)
		{
			pveDaily(p);
			List<object> lst = new List<object>();
			foreach (KeyValuePair<int, int> kv in counts) lst.Add(new List<object> { kv.Key, kv.Value });
			return lst;
		}

		/// <summary>
		/// A stage with no entries left today (elite and tribe: DefineClass.MAX_ELITENUM).
		/// </summary>
		bool pveStageClosed(Player p, int stg)
		{
			pveDaily(p);
			int n, type = stg >> 12;
			p.StgEnter.TryGetValue(stg, out n);
			return (type == PvEElite || type == PvETribe) && n >= PvEEliteMax;
		}

		/// <summary>
		/// A cleared stage uses one daily entry of its dungeon; a capture clear also counts for the
		/// week's ranking. For the stage battle's StgEnd to call.
		/// </summary>
		void pveStageCleared(Player p, int stg)
		{
			pveDaily(p);
			int type = stg >> 12;
			if (type == 8)
			{
				p.OcptCnt = Math.Max(0, p.OcptCnt - 1); p.OcptClrCnt++;
				// A guild's capture clear makes it the world's holder and counts for its ranking.
				if (p.GuildIdx != 0)
				{
					int world = stg & ~63, n;
					m_ocptHolder[world] = p.GuildIdx;
					if (!m_ocptClears.ContainsKey(world)) m_ocptClears[world] = new Dictionary<int, int>();
					m_ocptClears[world].TryGetValue(p.GuildIdx, out n);
					m_ocptClears[world][p.GuildIdx] = n + 1;
					p.OcptClears.TryGetValue(world, out n);
					p.OcptClears[world] = n + 1;
				}
			}
			else if (type == PvEElite || type == PvETribe) { int n; p.StgEnter.TryGetValue(stg, out n); p.StgEnter[stg] = n + 1; }
			else if (type == 2 || type == 3 || type == 5) p.DgnCnt[pveDgnKey(stg)] = Math.Max(0, pveDgnCnt(p, stg) - 1);
		}

		// Capture worlds: each guild's clears by world index, and the world's holder guild.
		readonly Dictionary<int, Dictionary<int, int>> m_ocptClears = new Dictionary<int, Dictionary<int, int>>();
		readonly Dictionary<int, int> m_ocptHolder = new Dictionary<int, int>();

		/// <summary>
		/// A capture world's guilds (index, clears), most clears first.
		/// </summary>
		List<KeyValuePair<int, int>> pveOcptOrder(int world)
		{
			List<KeyValuePair<int, int>> order = new List<KeyValuePair<int, int>>();
			if (m_ocptClears.ContainsKey(world)) order.AddRange(m_ocptClears[world]);
			order.Sort((a, b) => b.Value.CompareTo(a.Value));
			return order;
		}

		/// <summary>
		/// GetOcptGud's holder list: [world index, guild index, its clears there, guild name] a held world.
		/// </summary>
		Dictionary<string, object> pveOcptHolders()
		{
			List<object> rows = new List<object>();
			foreach (KeyValuePair<int, int> kv in m_ocptHolder)
				rows.Add(new List<object> { kv.Key, kv.Value, m_ocptClears[kv.Key][kv.Value], guild(kv.Value).Name });
			return new Dictionary<string, object> { { "Data", rows } };
		}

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
			p.DgnCnt.Clear(); p.StgEnter.Clear(); p.StgEnterRs.Clear();
			p.ChlTwStone = 5; p.ChlTwRs = 1; p.ChlTwWin = new int[3]; p.ChlTwBought.Clear();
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
