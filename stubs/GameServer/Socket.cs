// The stand-in game server's socket part (not the game's own server): chat, lobby moves, raid rooms
// and live-mode relays for NetSockets, framed as int32 size | int32 kind | fields, little endian.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// NETKIND values used here (src/NetDefine.cs order).
	/// </summary>
	enum Kind
	{
		CON_CHECK = 1, LOGIN = 2, ALLMESSAGESEND = 6, CHANEL_MESSAGE = 7, CHANEL_MOVE = 8, GUILD_MESSAGE = 9,
		GUILD_JOIN = 10, GUILD_OUT = 11, USER_SECRET_TALK = 12, BUYCARD_MESSAGE = 16, SHOUT_MESSAGE = 21,
		MATCH_SET_USER = 22, RAID_ROOMJOIN = 23, ROOM_OUT = 24, GAME_DATA = 25, RAID_LOADEND = 26, GAME_START = 27,
		ROOM_STATE_RECRUIT = 29, ROOM_INVITE_FRIEND = 31, RAID_SCERET_ROOMCREATE = 34, RAID_RESULT = 35, RAID_BOSS_TARGET = 37, RAID_READY = 38,
		RAID_HEROCHANGE = 39, RAID_ROOM_FORCE_OUT = 40, RAID_ROOM_CHATTING = 41, PVP_MATCH_JOIN = 42, PVP_MATCH_RESULT = 43,
		PVP_MATCH_LOADEND = 44, PVP_MATCH_GAMEDATA = 45, PVP_GAME_RESULT = 46, PVP_MATCH_OUT = 47, PVP_AIGAME_RESULT = 48, PVP_MATCH_GIVEUP = 55,
		GUILD_CONNECT_CHECK = 54, CHAT_NTC_SHOUT = 56, LOBBY_MOVE = 57, LOBBY_CHANEL_MESSAGE = 59,
		GUILD_LOGIN_LOGOUT = 61, DGN_SUPOORT_REQUEST = 62,
		CALL_SHOUT_MESSAGE = 20,
	}

	class Packet
	{
		readonly MemoryStream m = new MemoryStream();
		readonly BinaryWriter w;
		public Packet(Kind kind) { w = new BinaryWriter(m); w.Write(0); w.Write((int)kind); }
		public Packet B(byte v) { w.Write(v); return this; }
		public Packet Z(bool v) { w.Write(v); return this; }
		public Packet I(int v) { w.Write(v); return this; }
		public Packet L(long v) { w.Write(v); return this; }
		public Packet F(float v) { w.Write(v); return this; }
		public Packet Raw(byte[] v) { w.Write(v); return this; }
		public Packet S(string v) { byte[] b = Encoding.UTF8.GetBytes(v ?? ""); w.Write((ushort)b.Length); w.Write(b); return this; }
		public byte[] Bytes() { byte[] b = m.ToArray(); BitConverter.GetBytes(b.Length).CopyTo(b, 0); return b; }
	}

	class Reader
	{
		readonly BinaryReader r;
		public Reader(byte[] body) { r = new BinaryReader(new MemoryStream(body)); }
		public byte B() { return r.ReadByte(); }
		public bool Z() { return r.ReadBoolean(); }
		public int I() { return r.ReadInt32(); }
		public uint U() { return r.ReadUInt32(); }
		public float F() { return r.ReadSingle(); }
		public string S() { int n = r.ReadUInt16(); return Encoding.UTF8.GetString(r.ReadBytes(n)); }
	}

	class Client
	{
		public TcpClient tcp;
		public int userId;
		public string nick = "";
		public byte lang;
		public int channel = 1;
		public string guild;
		public bool inLobby;
		public byte[] lobbyState;
		public Room room;
		public bool ready, loaded;
		public int damage, heroHp;
		public int unitTableId;
		public byte level;
		public void Send(byte[] b) { try { lock (this) tcp.GetStream().Write(b, 0, b.Length); } catch (Exception) { } }
	}

	class Room
	{
		public int raidIdx;
		// The raid's boss (unit, HP) from its rows, read when the room is first sent.
		public (int unit, int hp) boss;
		public byte state = 1;		// GAME_RECRUIT
		public bool pvp, ai, ended;
		public Client[] slots = new Client[5];
		public int master;
		// A live raid's boss once the master has sent game data: its last body, the state sent on
		// each tick, a taunt's slot and end, and each casting skill's cool time and next raise.
		public byte[] bossData;
		public RaidBossState bossState;
		public int tauntSlot;
		public DateTime tauntEnd;
		public List<(int idx, float cool)> bossSkills;
		public DateTime[] nextCast;
		public IEnumerable<Client> Members() { foreach (Client c in slots) if (c != null) yield return c; }
	}

	public class SocketServer
	{
		readonly TcpListener m_listener;
		readonly object m_lock = new object();
		readonly List<Client> m_clients = new List<Client>();
		readonly List<Room> m_rooms = new List<Room>();
		readonly List<Client> m_pvpQueue = new List<Client>();

		/// <summary>
		/// The web part of this server, which keeps the players' records.
		/// </summary>
		public WebServer Web;

		readonly string m_tableDir;

		// The live raids' boss ticks (raidTick).
		Timer m_raidTimer;
		const int RaidTick = 100;

		/// <summary>
		/// The notices name units and stages from the data tables (tables/ beside the program by default).
		/// </summary>
		public SocketServer(int port) : this(port, Path.Combine(AppContext.BaseDirectory, "tables")) { }

		public SocketServer(int port, string tableDir)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_tableDir = tableDir;
		}

		public void Start()
		{
			m_listener.Start();
			m_raidTimer = new Timer(_ => { lock (m_lock) foreach (Room room in m_rooms) raidTick(room); }, null, RaidTick, RaidTick);
			new Thread(() =>
			{
				while (true)
				{
					// No Nagle delay: a room update sent while the member's last one waits for its
					// (delayed) ack would otherwise wait 40 ms or more.
					Client c = new Client { tcp = m_listener.AcceptTcpClient() };
					c.tcp.NoDelay = true;
					new Thread(() => run(c)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		void run(Client c)
		{
			lock (m_lock) m_clients.Add(c);
			try
			{
				Stream s = c.tcp.GetStream();
				byte[] head = new byte[8];
				while (readAll(s, head, 8))
				{
					int size = BitConverter.ToInt32(head, 0), kind = BitConverter.ToInt32(head, 4);
					byte[] body = new byte[Math.Max(0, size - 8)];
					if (!readAll(s, body, body.Length)) break;
					lock (m_lock) handle(c, (Kind)kind, body);
				}
			}
			catch (Exception e) { Console.WriteLine("socket " + c.nick + " : " + e.Message); }
			lock (m_lock)
			{
				leaveRoom(c);
				m_pvpQueue.Remove(c);
				m_clients.Remove(c);
				if (c.inLobby) sendLobby();
			}
			c.tcp.Close();
		}

		static bool readAll(Stream s, byte[] b, int n)
		{
			int got = 0;
			while (got < n) { int k = s.Read(b, got, n - got); if (k <= 0) return false; got += k; }
			return true;
		}

		byte[] chat(Kind kind, Client from, string msg)
		{
			return new Packet(kind).I(from.userId).B(from.lang).S(from.nick).S(msg).L(DateTime.Now.Ticks).Bytes();
		}

		/// <summary>
		/// A system line (no sender) in the chat's system list.
		/// </summary>
		static byte[] system(string msg) { return new Packet(Kind.ALLMESSAGESEND).I(0).B(0).S("").S(msg).L(DateTime.Now.Ticks).Bytes(); }

		/// <summary>
		/// A notice line for everyone's chat (NetSockets reads the sender's nickname and the text).
		/// </summary>
		static byte[] notice(Kind kind, Client from, string text) { return new Packet(kind).S(from.nick).S(text).Bytes(); }

		/// <summary>
		/// A row's name column in a data table (units: column 2, stages: column 5), or the id.
		/// </summary>
		string tableName(int table, int id, int column)
		{
			try
			{
				Dictionary<string, object> t = (Dictionary<string, object>)Json.Read(File.ReadAllText(Path.Combine(m_tableDir, table + ".json")));
				foreach (object o in (List<object>)t["Rows"])
				{
					List<object> row = (List<object>)o;
					if (Convert.ToInt32(row[0]) == id) return row[column].ToString();
				}
			}
			catch (IOException) { }
			return "#" + id;
		}

		string unitName(int id) { return tableName(1, id, 2); }
		string stageName(int id) { return tableName(3, id, 5); }

		/// <summary>
		/// ChtNtcKind: 1 evolution (unit, stars), 2 team level, 3 stage clear, 4 new portrait, 5 free company boss (grade), 6 rank battle top.
		/// </summary>
		string shoutText(byte kind, int v1, int v2)
		{
			switch (kind)
			{
				case 1: return "evolved " + unitName(v1) + " to " + v2 + " stars";
				case 2: return "reached team level " + v1;
				case 3: return "cleared " + stageName(v1);
				case 4: return "got a new portrait";
				case 5: return "defeated a grade " + v1 + " free company boss";
				case 6: return "took first place in the rank battle";
			}
			return "";
		}

		/// <summary>
		/// A draw or a letter's unit (MoneyType 27: unit and stars), else an item count.
		/// </summary>
		string buyCardText(byte type, int id, int n)
		{
			return type == 27 ? "got " + unitName(id) + " (" + n + " stars)" : "got " + n + " x item " + id;
		}

		void toAll(IEnumerable<Client> to, byte[] b) { foreach (Client c in to) c.Send(b); }
		IEnumerable<Client> where(Func<Client, bool> f) { foreach (Client c in m_clients) if (f(c)) yield return c; }

		void handle(Client c, Kind kind, byte[] body)
		{
			Reader r = new Reader(body);
			switch (kind)
			{
				case Kind.LOGIN:
					r.U(); c.userId = r.I(); c.nick = r.S(); c.lang = r.B(); c.channel = r.I();
					Console.WriteLine("socket login " + c.userId + " " + c.nick);
					c.Send(new Packet(Kind.LOGIN).I(c.channel).Bytes());
					break;
				case Kind.CHANEL_MESSAGE: toAll(where(o => o.channel == c.channel), chat(kind, c, r.S())); break;
				case Kind.LOBBY_CHANEL_MESSAGE: { byte[] b = chat(kind, c, r.S()); toAll(where(o => o.inLobby && o != c), b); c.Send(b); } break;
				case Kind.GUILD_MESSAGE: toAll(where(o => o.guild != null && o.guild == c.guild || o == c), chat(kind, c, r.S())); break;
				case Kind.SHOUT_MESSAGE:
				{
					// A shout costs the sender 10 gems from the record (refused under 10); the sender
					// gets the gems left (CALL_SHOUT_MESSAGE).
					Player p = Web.FindPlayer(c.userId);
					if (p == null || p.GoBell < 10) { c.Send(system("not enough gems to shout")); break; }
					p.GoBell -= 10;
					c.Send(new Packet(Kind.CALL_SHOUT_MESSAGE).I(p.GoBell).Bytes());
					toAll(m_clients, chat(kind, c, r.S()));
					break;
				}
				case Kind.USER_SECRET_TALK:
				{
					string toNick = r.S(), msg = r.S();
					Client to = null;
					foreach (Client o in m_clients) if (o.nick == toNick) to = o;
					if (to == null) { c.Send(secret(c.nick, 0, 0, toNick, 0, 0, toNick + " is not connected")); break; }
					byte[] b = secret(c.nick, c.userId, c.lang, to.nick, to.userId, to.lang, msg);
					to.Send(b); if (to != c) c.Send(b);
					break;
				}
				case Kind.CHANEL_MOVE: c.channel = r.I(); c.Send(new Packet(kind).I(c.channel).Bytes()); break;
				case Kind.CON_CHECK: c.Send(new Packet(kind).Bytes()); break;
				case Kind.CHAT_NTC_SHOUT: { byte k = r.B(); int v1 = r.I(), v2 = r.I(); toAll(m_clients, notice(kind, c, shoutText(k, v1, v2))); } break;
				case Kind.BUYCARD_MESSAGE: { byte m = r.B(); int t = r.I(), n = r.I(); toAll(m_clients, notice(kind, c, buyCardText(m, t, n))); } break;
				case Kind.DGN_SUPOORT_REQUEST:
					toAll(where(o => o != c && (c.guild == null || o.guild == c.guild)), notice(kind, c, "asks for help on " + stageName(r.I())));
					break;
				case Kind.LOBBY_MOVE:
					// An empty move (both spots zero, the last 24 bytes) asks for a place: the middle of the
					// top of Map_1's ground (Dimension_Ter_Pre, a 300x2x200 box at 90,100,150).
					if (Array.TrueForAll(body[(body.Length - 24)..], b => b == 0))
						for (int i = 0; i < 6; i++) BitConverter.GetBytes(new[] { 90f, 101f, 150f }[i % 3]).CopyTo(body, body.Length - 24 + i * 4);
					c.inLobby = true; c.lobbyState = body; sendLobby(); break;
				// The client waits for no reply; the guild's other members see the member come and go.
				case Kind.GUILD_JOIN:
					c.guild = r.S();
					toAll(where(o => o != c && o.guild == c.guild), new Packet(Kind.GUILD_LOGIN_LOGOUT).S(c.nick).Z(true).Bytes());
					break;
				case Kind.GUILD_OUT:
					toAll(where(o => o != c && c.guild != null && o.guild == c.guild), new Packet(Kind.GUILD_LOGIN_LOGOUT).S(c.nick).Z(false).Bytes());
					c.guild = null;
					break;
				case Kind.ROOM_INVITE_FRIEND:
				{
					// The friend gets the invitation in the chat's system list; an absent friend is reported back.
					string toNick = r.S();
					Client to = null;
					foreach (Client o in m_clients) if (o.nick == toNick && o != c) to = o;
					if (to == null) c.Send(system(toNick + " is not connected"));
					else to.Send(chat(Kind.ALLMESSAGESEND, c, "invites you to raid " + (c.room != null ? c.room.raidIdx : 0)));
					break;
				}
				case Kind.GUILD_CONNECT_CHECK:
				{
					List<Client> g = new List<Client>(where(o => o.guild != null && o.guild == c.guild));
					Packet p = new Packet(kind).I(g.Count);
					foreach (Client o in g) p.I(o.userId);
					c.Send(p.Bytes());
					break;
				}
				case Kind.RAID_ROOMJOIN:
				case Kind.RAID_SCERET_ROOMCREATE:
				{
					int raidIdx = r.I(); c.level = r.B(); c.nick = r.S(); c.unitTableId = r.I();
					leaveRoom(c);
					Room room = null;
					if (kind == Kind.RAID_ROOMJOIN)
						foreach (Room o in m_rooms) if (o.raidIdx == raidIdx && o.state == 1 && Array.IndexOf(o.slots, null) >= 0) { room = o; break; }
					if (room == null) { room = new Room { raidIdx = raidIdx, state = (byte)(kind == Kind.RAID_ROOMJOIN ? 1 : 2) }; m_rooms.Add(room); }
					join(room, c);
					sendRoom(room, Kind.MATCH_SET_USER);
					break;
				}
				case Kind.RAID_READY:
					c.ready = r.Z();
					if (c.room == null) break;
					sendRoom(c.room, Kind.MATCH_SET_USER);
					bool all = true;
					foreach (Client o in c.room.Members()) all &= o.ready;
					if (all) { c.room.state = 3; sendRoom(c.room, Kind.MATCH_SET_USER); toAll(c.room.Members(), new Packet(Kind.GAME_START).Bytes()); }
					break;
				case Kind.RAID_HEROCHANGE: c.unitTableId = r.I(); if (c.room != null) sendRoom(c.room, Kind.MATCH_SET_USER); break;
				case Kind.RAID_ROOM_CHATTING: if (c.room != null) toAll(c.room.Members(), new Packet(kind).S(c.nick).S(r.S()).Bytes()); break;
				case Kind.ROOM_OUT:
				case Kind.PVP_MATCH_OUT:
				case Kind.PVP_MATCH_GIVEUP:
					if (kind == Kind.ROOM_OUT) c.Send(new Packet(Kind.ROOM_OUT).Bytes());
					// Giving up loses the match.
					if (kind == Kind.PVP_MATCH_GIVEUP && c.room != null && c.room.pvp) endPvp(c, 0, true);
					m_pvpQueue.Remove(c);
					leaveRoom(c);
					break;
				case Kind.RAID_ROOM_FORCE_OUT:
				{
					int uid = r.I();
					if (c.room == null || c.room.slots[c.room.master] != c) break;
					foreach (Client o in c.room.Members())
						if (o.userId == uid && o != c) { Room room = o.room; remove(o); o.Send(new Packet(kind).Bytes()); sendRoom(room, Kind.MATCH_SET_USER); break; }
					break;
				}
				case Kind.ROOM_STATE_RECRUIT: if (c.room != null) { c.room.state = 1; sendRoom(c.room, Kind.MATCH_SET_USER); } break;
				case Kind.RAID_LOADEND:
				case Kind.PVP_MATCH_LOADEND:
					// The battle starts once every member has loaded it.
					c.loaded = true;
					if (c.room != null && Array.TrueForAll(c.room.slots, o => o == null || o.loaded)) toAll(c.room.Members(), new Packet(Kind.GAME_START).Bytes());
					break;
				case Kind.GAME_DATA:
				{
					// A raid member's damage so far and hero, the master's boss too (RaidBossState), for
					// the room's others: the boss falls when the room's damage adds up to its HP.
					c.damage = RaidBossState.Damage(body);
					c.heroHp = RaidBossState.HeroHp(body);
					int sum = 0;
					if (c.room == null || c.room.ended) break;
					int slot = Array.IndexOf(c.room.slots, c);
					if (slot == c.room.master && RaidBossState.HasBoss(body)) c.room.bossData = body;
					toAll(where(o => o.room == c.room && o != c), new Packet(kind).B((byte)slot).Raw(body).Bytes());
					foreach (Client o in c.room.Members()) sum += o.damage;
					if (sum >= c.room.boss.hp) { c.room.ended = true; toAll(c.room.Members(), new Packet(Kind.RAID_RESULT).B(1).Bytes()); }
					break;
				}
				case Kind.PVP_MATCH_JOIN:
				{
					c.level = r.B(); c.nick = r.S();
					// A player whose record holds no PvP ticket is not matched.
					if (Web.FindRival(c.userId)?.PvpTk <= 0) break;
					leaveRoom(c);
					Client other = m_pvpQueue.Find(o => o != c);
					if (other != null) { m_pvpQueue.Remove(other); matchPvp(other, c); break; }
					if (!m_pvpQueue.Contains(c)) m_pvpQueue.Add(c);
					// No one else in a second: a stored team is the rival, played by the client's AI.
					System.Threading.Tasks.Task.Delay(PvpQueueWait).ContinueWith(_ => { lock (m_lock) if (m_pvpQueue.Remove(c)) matchPvp(c, null); });
					break;
				}
				case Kind.PVP_AIGAME_RESULT:
					// 1 win, 0 loss, 2 draw; the client repeats it until the answer comes.
					if (c.room != null && c.room.ai) { endPvp(c, r.B(), true); remove(c); }
					break;
				case Kind.RAID_BOSS_TARGET:
					// A taunt: the boss attacks the taunter's slot for its time.
					if (c.room != null) { c.room.tauntSlot = r.I(); c.room.tauntEnd = DateTime.Now.AddSeconds(r.F()); }
					break;
				case Kind.PVP_MATCH_GAMEDATA:
					if (c.room != null) toAll(where(o => o.room == c.room && o != c), new Packet(kind).Raw(body).Bytes());
					// Between two players the match ends when one's data shows the other's main tower down.
					if (kind == Kind.PVP_MATCH_GAMEDATA && c.room != null && !c.room.ai && !c.room.ended && rivalMainTowerDown(body))
					{
						c.room.ended = true;
						foreach (Client o in new List<Client>(c.room.Members())) { endPvp(o, o == c ? 1 : 0, true); remove(o); }
					}
					break;
			}
		}

		static byte[] secret(string fromNick, int fromId, byte fromLang, string toNick, int toId, byte toLang, string msg)
		{
			Packet p = new Packet(Kind.USER_SECRET_TALK).S(fromNick).I(fromId);
			if (fromId != 0) p.B(fromLang);
			p.S(toNick).I(toId);
			if (toId != 0) p.B(toLang);
			return p.S(msg).Bytes();
		}

		/// <summary>
		/// LOBBY_MOVE body: byte mon, ev, skin, level, string nick, Vector3 start, Vector3 end.
		/// </summary>
		void sendLobby()
		{
			List<Client> lobby = new List<Client>(where(o => o.inLobby && o.lobbyState != null));
			Packet p = new Packet(Kind.LOBBY_MOVE).B((byte)lobby.Count);
			foreach (Client o in lobby) p.I(o.userId).Raw(o.lobbyState);
			toAll(lobby, p.Bytes());
		}

		void join(Room room, Client c)
		{
			int slot = Array.IndexOf(room.slots, null);
			room.slots[slot] = c;
			c.room = room;
			c.ready = c.loaded = false;
			c.damage = c.heroHp = 0;
			if (room.slots[room.master] == null) room.master = slot;
		}

		void remove(Client c)
		{
			Room room = c.room;
			room.slots[Array.IndexOf(room.slots, c)] = null;
			c.room = null;
			if (room.slots[room.master] == null) room.master = Math.Max(0, Array.FindIndex(room.slots, o => o != null));
			if (Array.FindIndex(room.slots, o => o != null) < 0) m_rooms.Remove(room);
		}

		void leaveRoom(Client c)
		{
			if (c.room == null) return;
			Room room = c.room;
			remove(c);
			// A live match's player who stays wins when the other leaves.
			if (room.pvp) { foreach (Client o in room.Members()) { endPvp(o, 1, false); remove(o); } return; }
			sendRoom(room, Kind.ROOM_OUT);
		}

		const int PvpQueueWait = 1000;

		/// <summary>
		/// PVP_MATCH_GAMEDATA body (ThreeBattleManager.SendGameData): int size, byte count and the
		/// sender's units (PvpPacketData, 37 bytes each), byte count and the rival's units as the
		/// sender sees them (int HP, int net key, int damage). The rival's main tower is key 1.
		/// </summary>
		static bool rivalMainTowerDown(byte[] body)
		{
			int i = 5 + body[4] * 37, n = body[i++];
			for (int k = 0; k < n; k++, i += 12)
				if (BitConverter.ToInt32(body, i + 4) == 1) return BitConverter.ToInt32(body, i) <= 0;
			return false;
		}

		/// <summary>
		/// PVP_MATCH_RESULT: bool AI rival, bool home side, int rival id, byte rival level, string
		/// rival nick, byte tower level. The rival's heroes come from the web part (GetMonParties).
		/// Without a second player, the stored team nearest the player's level is the rival.
		/// </summary>
		void matchPvp(Client home, Client away)
		{
			Room room = new Room { pvp = true, ai = away == null, state = 4 };
			m_rooms.Add(room);
			join(room, home);
			if (away != null) join(room, away);
			Player rival = away == null ? Web.PvpAiRival(home.level) : null;
			byte towerLv = Math.Min(home.level, away != null ? away.level : home.level);
			home.Send(new Packet(Kind.PVP_MATCH_RESULT).Z(room.ai).Z(true).I(away != null ? away.userId : (int)rival.UserID)
				.B(away != null ? away.level : (byte)rival.Level).S(away != null ? away.nick : rival.NickName).B(towerLv).Bytes());
			if (away != null) away.Send(new Packet(Kind.PVP_MATCH_RESULT).Z(false).Z(false).I(home.userId).B(home.level).S(home.nick).B(towerLv).Bytes());
		}

		/// <summary>
		/// PVP_GAME_RESULT: the result as JSON (WinFlg, Con, the player's record after it); Con
		/// false tells that the rival left.
		/// </summary>
		void endPvp(Client c, int winFlg, bool con)
		{
			if (c.room == null || !c.room.pvp) return;
			Dictionary<string, object> r = Web.RealPvpResult(c.userId, winFlg);
			r["Con"] = con;
			c.Send(new Packet(Kind.PVP_GAME_RESULT).S(Json.Write(r)).Bytes());
		}

		/// <summary>
		/// A live raid's boss, every RaidTick ms once its master has sent game data: HP from the room's
		/// damage; its target, a taunt's slot for its time, else the live hero with the most damage;
		/// its casting skills' counters, each raised at once and then whenever its cool time has
		/// passed. Every member gets them (RAID_BOSS_TARGET) with the master's last game data.
		/// </summary>
		void raidTick(Room room)
		{
			if (room.pvp || room.ended || room.bossData == null) return;
			DateTime now = DateTime.Now;
			if (room.bossState == null)
			{
				room.bossState = new RaidBossState();
				room.bossSkills = Web.RealRaidBossSkills(room.boss.unit);
				room.nextCast = new DateTime[room.bossSkills.Count];
			}
			RaidBossState s = room.bossState;
			int target = -1, sum = 0;
			for (int i = 0; i < room.slots.Length; i++)
			{
				Client o = room.slots[i];
				s.damage[i] = o != null ? o.damage : 0;
				sum += s.damage[i];
				if (o != null && o.heroHp > 0 && (target < 0 || o.damage > room.slots[target].damage)) target = i;
			}
			s.hp = Math.Max(0, room.boss.hp - sum);
			if (room.tauntEnd > now && room.slots[room.tauntSlot] != null) s.targetSlot = room.tauntSlot;
			else if (target >= 0) s.targetSlot = target;
			for (int k = 0; k < room.bossSkills.Count && k < RaidBossState.SlotMax; k++)
			{
				if (now < room.nextCast[k]) continue;
				room.nextCast[k] = now.AddSeconds(room.bossSkills[k].cool);
				s.skillCnt[k]++;
				s.skillIdx[k] = room.bossSkills[k].idx;
				s.skillLevel[k] = 1;
			}
			toAll(room.Members(), new Packet(Kind.RAID_BOSS_TARGET).Raw(s.GetByteData()).Raw(room.bossData).Bytes());
		}

		void sendRoom(Room room, Kind kind)
		{
			if (room.boss.unit == 0) room.boss = Web.RealRaidBoss(room.raidIdx);
			for (int i = 0; i < room.slots.Length; i++)
			{
				Client to = room.slots[i];
				if (to == null) continue;
				Packet p = new Packet(kind).B(room.state).I(room.raidIdx).I(room.boss.unit).I(room.boss.hp).B((byte)room.master).B((byte)i).B((byte)room.slots.Length);
				foreach (Client o in room.slots)
				{
					p.Z(o != null);
					if (o == null) continue;
					// The chosen hero (unit flag 1) as the member's record holds it: table id, level, evolution, upgrade, transcend, 7 skill levels.
					OwnedUnit u = null;
					if (o.unitTableId != 0) Web.FindRival(o.userId)?.Units.TryGetValue(o.unitTableId, out u);
					p.I(o.userId).Z(o.ready).Z(false).B(o.level).S(o.nick).Z(false).I(u != null ? 1 : 0);
					if (u != null) { p.I(u.MonIdx).I(u.MonLv).I(u.EvIdx).I(u.PmtRare).I(u.TrsCnt); foreach (int sk in u.SkLv) p.I(sk); }
				}
				to.Send(p.Bytes());
			}
		}
	}
}
