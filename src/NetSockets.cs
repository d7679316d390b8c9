/*
 * Keeps one TCP connection to the socket server for chat, lobby, raid and pvp, with a single
 * persistent instance. ConnectServer starts a background thread that connects, sends the login,
 * then splits the stream into packets by their size field and queues them. Update runs on the main
 * thread: it empties the queue through Dispatch, which passes each kind to the right manager or
 * chat list and then to any handler registered for that kind. Update also sends a keepalive while
 * connected and runs the reconnect countdown otherwise. Send methods fill one shared buffer and
 * write to the stream under a lock, because the receive thread writes the login too.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Client of the socket server (chat, lobby, real raid, live pvp). Packets are NETPACKET frames;
/// a background thread reads them into a queue that Update drains on the main thread.
/// </summary>
public class NetSockets : MonoBehaviour
{
	static NetSockets m_instance;
	/// <summary>
	/// The first access creates a GameObject that survives scene loads, so every caller gets the
	/// same instance.
	/// </summary>
	public static NetSockets instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject _obj = new GameObject("NetSockets");
				DontDestroyOnLoad(_obj);
				m_instance = _obj.AddComponent<NetSockets>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Each chat list keeps at most this many entries and drops the oldest first.
	/// </summary>
	const int ChatListMax = 30;
	const float ConCheckTime = 30f;

	/// <summary>
	/// Set by the receive thread after it connects, and cleared by NetClose.
	/// </summary>
	TcpClient m_Client;
	NetworkStream m_Stream;
	Thread m_RecvThread;
	/// <summary>
	/// The main thread and the receive thread both write to the stream, so writes are serialized.
	/// </summary>
	readonly object m_SendLock = new object();
	ByteQue m_RecvQue = new ByteQue();
	/// <summary>
	/// volatile because the receive thread writes the state and the main thread reads it.
	/// </summary>
	volatile NETSTATE m_NetState = NETSTATE.NONE;
	/// <summary>
	/// Reused by every main-thread send; the login uses its own buffer.
	/// </summary>
	byte[] m_SendBuf = new byte[NETPACKET.MaxSize];

	int m_nUserID;
	string m_sNickName = string.Empty;
	float m_fConCheckTime;

	/// <summary>
	/// Reconnects once this counts down past zero; zero means no retry is pending.
	/// </summary>
	public float RetryServerConnectTimer = 0f;
	public bool ResultUIOpen = false;
	public DateTime InvteTimer = DateTime.Now;
	/// <summary>
	/// Channel sent in the login, then updated by the server's LOGIN and CHANEL_MOVE replies.
	/// </summary>
	public int ChanelPosSave = 1;

	public DelServerMessage delServerMessage;
	public DelSocketRecv delChanelMove;

	public Dictionary<long, string> BlockList = new Dictionary<long, string>();
	public List<string> raidChattingList = new List<string>();

	Dictionary<ChattingKind, List<ChattingData>> m_ChatLists = new Dictionary<ChattingKind, List<ChattingData>>();
	Dictionary<NETKIND, DelNetReceiveCall> m_EventCalls = new Dictionary<NETKIND, DelNetReceiveCall>();

	public NETSTATE netState { get { return m_NetState; } }

	/// <summary>
	/// Closes any connection and empties the queues and chat lists. Event handlers are cleared as
	/// well, so AddEventCall must come after Init.
	/// </summary>
	public void Init()
	{
		NetClose();
		m_RecvQue.Clear();
		m_ChatLists.Clear();
		raidChattingList.Clear();
		m_EventCalls.Clear();
		foreach (ChattingKind _kind in Enum.GetValues(typeof(ChattingKind)))
			m_ChatLists[_kind] = new List<ChattingData>();
		m_NetState = NETSTATE.START;
	}

	public void ConnectServer(int _userID, string _nickName)
	{
		m_nUserID = _userID;
		m_sNickName = _nickName;
		// Without an address no thread starts and the state becomes SERVER_DOWN.
		if (string.IsNullOrEmpty(SocketData.ServerIp) || SocketData.ServerPort == 0)
		{
			Debug.LogWarning("NetSockets : no socket address");
			m_NetState = NETSTATE.SERVER_DOWN;
			return;
		}
		m_NetState = NETSTATE.SERVER_CONNENTING;
		// The address and language are read here on the main thread and passed to the thread.
		string _ip = SocketData.ServerIp;
		int _port = SocketData.ServerPort;
		byte _language = language;
		m_RecvThread = new Thread(() => ConnectAndReceive(_ip, _port, _language));
		m_RecvThread.IsBackground = true;
		m_RecvThread.Start();
	}

	void ConnectAndReceive(string _ip, int _port, byte _language)
	{
		TcpClient _client = new TcpClient();
		try
		{
			_client.NoDelay = true;
			_client.Connect(_ip, _port);
			// The client is published only after Connect succeeds.
			m_Client = _client;
			m_Stream = _client.GetStream();
			m_NetState = NETSTATE.CONNECT;
			// The login is the first packet, sent before the read loop starts.
			SendLogin(_language);

			byte[] _head = new byte[4];
			while (true)
			{
				// Each frame is a 4-byte size and then the rest; a size of 20 means 16 more bytes.
				// The size field is copied to the front so NETPACKET sees the whole frame.
				if (!ReadAll(m_Stream, _head, 0, 4))
					break;
				int _size = BitConverter.ToInt32(_head, 0);
				// A size below the 8-byte header or over 1 MiB ends the connection.
				if (_size < NETPACKET.HeaderSize || _size > 1 << 20)
					break;
				byte[] _packet = new byte[_size];
				Buffer.BlockCopy(_head, 0, _packet, 0, 4);
				if (!ReadAll(m_Stream, _packet, 4, _size - 4))
					break;
				m_RecvQue.Enqueue(_packet);
			}
		}
		catch (Exception e)
		{
			// A read that fails, including one caused by NetClose closing the client, ends the
			// loop here.
			Debug.Log("NetSockets : " + e.Message);
		}
		// The state changes only if this thread's client is still the current one, or none is, so
		// a newer connection is not marked closed. A failed connect gives SERVER_DOWN; a dropped
		// connection gives CLOSE.
		if (m_Client == _client || m_Client == null)
		{
			m_NetState = m_NetState == NETSTATE.SERVER_CONNENTING ? NETSTATE.SERVER_DOWN : NETSTATE.CLOSE;
		}
		_client.Close();
	}

	/// <summary>
	/// Read can return fewer bytes than asked, so it loops; a return of 0 means the peer closed the
	/// connection.
	/// </summary>
	static bool ReadAll(NetworkStream _stream, byte[] _buf, int _offset, int _count)
	{
		while (_count > 0)
		{
			int _read = _stream.Read(_buf, _offset, _count);
			if (_read <= 0)
				return false;
			_offset += _read;
			_count -= _read;
		}
		return true;
	}

	public void NetClose()
	{
		// The fields are cleared before Close, so Write and the receive thread stop using the old
		// stream.
		TcpClient _client = m_Client;
		m_Client = null;
		m_Stream = null;
		if (_client != null)
			_client.Close();
		// A socket that was never started stays NONE.
		if (m_NetState != NETSTATE.NONE)
			m_NetState = NETSTATE.CLOSE;
	}

	void OnDestroy()
	{
		NetClose();
	}

	void OnApplicationQuit()
	{
		NetClose();
	}

	public bool ConnectCheck()
	{
		return m_NetState == NETSTATE.CONNECT;
	}

	/// <summary>Real-time modes need the socket; a closed one is retried at once.</summary>
	public bool Check_RaidConnect()
	{
		if (ConnectCheck())
			return true;
		Debug.LogWarning("NetSockets : not connected");
		// Schedules a reconnect on the next frame unless one is already in progress or no user has
		// logged in (ID 0).
		if (m_NetState != NETSTATE.SERVER_CONNENTING && m_nUserID != 0)
			RetryServerConnectTimer = 0.01f;
		return false;
	}

	void Update()
	{
		// Empties the whole queue each frame; each packet has its own try, so one bad packet does
		// not stop the rest.
		while (m_RecvQue.Count > 0)
		{
			byte[] _data = m_RecvQue.Dequeue();
			try
			{
				Dispatch(new NETPACKET(_data));
			}
			catch (Exception e)
			{
				Debug.LogError("NetSockets recv : " + e);
			}
		}

		if (m_NetState == NETSTATE.CONNECT)
		{
			m_fConCheckTime += Time.deltaTime;
			if (m_fConCheckTime > ConCheckTime)
			{
				m_fConCheckTime = 0f;
				SendEmpty(NETKIND.CON_CHECK);
			}
		}
		else if (RetryServerConnectTimer > 0f)
		{
			RetryServerConnectTimer -= Time.deltaTime;
			// The retry fires when the countdown crosses zero, with the nickname refreshed from
			// UserMain if it is set.
			if (RetryServerConnectTimer <= 0f && m_NetState != NETSTATE.SERVER_CONNENTING)
			{
				RetryServerConnectTimer = 0f;
				if (UserMain.instance != null && !string.IsNullOrEmpty(UserMain.instance.playerNickName))
					m_sNickName = UserMain.instance.playerNickName;
				ConnectServer(m_nUserID, m_sNickName);
			}
		}
	}

	#region send
	/// <summary>
	/// Returns 8, the index where the fields start.
	/// </summary>
	int Begin(NETKIND _kind)
	{
		return NETPACKET.MakeHeader(m_SendBuf, _kind);
	}

	void Send(int _size)
	{
		Write(NETPACKET.EndPacket(m_SendBuf, _size));
	}

	void Write(byte[] _packet)
	{
		// The stream is copied locally; packets are dropped without error when not connected, and
		// a failed write closes the connection.
		NetworkStream _stream = m_Stream;
		if (_stream == null || m_NetState != NETSTATE.CONNECT)
			return;
		try
		{
			lock (m_SendLock)
			{
				_stream.Write(_packet, 0, _packet.Length);
			}
		}
		catch (Exception e)
		{
			Debug.Log("NetSockets send : " + e.Message);
			NetClose();
		}
	}

	void SendEmpty(NETKIND _kind)
	{
		Send(Begin(_kind));
	}

	void SendInt(NETKIND _kind, int _value)
	{
		int i = Begin(_kind);
		NETPACKET.InPutByte(m_SendBuf, ref i, _value);
		Send(i);
	}

	void SendString(NETKIND _kind, string _value)
	{
		int i = Begin(_kind);
		NETPACKET.InPutByte(m_SendBuf, ref i, _value);
		Send(i);
	}

	byte language { get { return (byte)Application.systemLanguage; } }

	// runs on the receive thread, so it has its own buffer
	void SendLogin(byte _language)
	{
		// Layout: server version, user ID, nickname, language byte, channel.
		byte[] _buf = new byte[512];
		int i = NETPACKET.MakeHeader(_buf, NETKIND.LOGIN);
		NETPACKET.InPutByte(_buf, ref i, SocketData.SocketServerVer);
		NETPACKET.InPutByte(_buf, ref i, m_nUserID);
		NETPACKET.InPutByte(_buf, ref i, m_sNickName);
		NETPACKET.InPutByte(_buf, ref i, _language);
		NETPACKET.InPutByte(_buf, ref i, ChanelPosSave);
		Write(NETPACKET.EndPacket(_buf, i));
	}

	public void ChattingMessageSend(NETKIND _kind, string _msg)
	{
		SendString(_kind, _msg);
	}

	public void SendSecretMessage(string _toNickName, string _msg)
	{
		int i = Begin(NETKIND.USER_SECRET_TALK);
		NETPACKET.InPutByte(m_SendBuf, ref i, _toNickName);
		NETPACKET.InPutByte(m_SendBuf, ref i, _msg);
		Send(i);
	}

	public void SendChanelMove(int _chanel)
	{
		SendInt(NETKIND.CHANEL_MOVE, _chanel);
	}

	public void ShoutMessageSend(string _msg)
	{
		SendString(NETKIND.SHOUT_MESSAGE, _msg);
	}

	/// <summary>
	/// Packet: type byte, table ID and count, 8 + 1 + 4 + 4 = 17 bytes.
	/// </summary>
	public void CardBuyMessageSend(MoneyType _type, int _tableID, int _count)
	{
		int i = Begin(NETKIND.BUYCARD_MESSAGE);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)_type);
		NETPACKET.InPutByte(m_SendBuf, ref i, _tableID);
		NETPACKET.InPutByte(m_SendBuf, ref i, _count);
		Send(i);
	}

	public void Send_ChtNtcSht(ChtNtcKind _kind, int _value)
	{
		Send_ChtNtcSht(_kind, _value, 0);
	}

	/// <summary>
	/// The one-value overload sends 0 as the second value.
	/// </summary>
	public void Send_ChtNtcSht(ChtNtcKind _kind, int _value, int _value2)
	{
		int i = Begin(NETKIND.CHAT_NTC_SHOUT);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)_kind);
		NETPACKET.InPutByte(m_SendBuf, ref i, _value);
		NETPACKET.InPutByte(m_SendBuf, ref i, _value2);
		Send(i);
	}

	/// <summary>
	/// Last positions sent, so the no-argument overload can resend them; both are zero before the
	/// first move.
	/// </summary>
	Vector3 m_LobbyStartPos = Vector3.zero;
	Vector3 m_LobbyEndPos = Vector3.zero;

	/// <summary>Enters the lobby, or repeats the last move.</summary>
	public void Send_LOBBY_MOVE()
	{
		Send_LOBBY_MOVE(LobbyManager.instance.UnitIdx, m_LobbyStartPos, m_LobbyEndPos);
	}

	public void Send_LOBBY_MOVE(int _unitIdx, Vector3 _startPos, Vector3 _endPos)
	{
		m_LobbyStartPos = _startPos;
		m_LobbyEndPos = _endPos;
		byte _evol = 0, _skin = 0;
		// Evolution and skin stay 0 when the unit is not in the user's unit list. The unit index
		// and level are cut to one byte.
		if (UserMain.instance.get_UnitDataDic.ContainsKey(_unitIdx))
		{
			_evol = (byte)UserMain.instance.get_UnitData(_unitIdx).evolutionNum;
			_skin = (byte)UserMain.instance.get_UnitData(_unitIdx).useSkinNo;
		}
		int i = Begin(NETKIND.LOBBY_MOVE);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)_unitIdx);
		NETPACKET.InPutByte(m_SendBuf, ref i, _evol);
		NETPACKET.InPutByte(m_SendBuf, ref i, _skin);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)UserMain.instance.playerLv);
		NETPACKET.InPutByte(m_SendBuf, ref i, UserMain.instance.playerNickName);
		NETPACKET.InPutByte(m_SendBuf, ref i, _startPos);
		NETPACKET.InPutByte(m_SendBuf, ref i, _endPos);
		Send(i);
	}

	public void SendGuildJoin(string _guildName)
	{
		SendString(NETKIND.GUILD_JOIN, _guildName);
	}

	public void SendGuildOut()
	{
		SendEmpty(NETKIND.GUILD_OUT);
	}

	public void Send_GuildContLst()
	{
		SendEmpty(NETKIND.GUILD_CONNECT_CHECK);
	}

	public void Send_DGN_SUPOORT_REQUEST(int _stgIdx)
	{
		SendInt(NETKIND.DGN_SUPOORT_REQUEST, _stgIdx);
	}
	#endregion

	#region raid / pvp send
	public void RaidInit()
	{
		raidChattingList.Clear();
		RaidManager.instance.init_Room();
	}

	public void Send_RaidJoin(NETKIND _kind, int _raidIndex)
	{
		int i = Begin(_kind);
		NETPACKET.InPutByte(m_SendBuf, ref i, _raidIndex);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)UserMain.instance.playerLv);
		NETPACKET.InPutByte(m_SendBuf, ref i, UserMain.instance.playerNickName);
		NETPACKET.InPutByte(m_SendBuf, ref i, RaidManager.instance.RaidUnitTableID);
		Send(i);
	}

	public void SendReadyFlag(bool _ready)
	{
		int i = Begin(NETKIND.RAID_READY);
		NETPACKET.InPutByte(m_SendBuf, ref i, _ready);
		Send(i);
	}

	public void SendHeroChange()
	{
		SendInt(NETKIND.RAID_HEROCHANGE, RaidManager.instance.RaidUnitTableID);
	}

	public void SendRaidChattingMsg(string _msg)
	{
		SendString(NETKIND.RAID_ROOM_CHATTING, _msg);
	}

	public void SendRoomOut()
	{
		SendEmpty(NETKIND.ROOM_OUT);
	}

	public void SendRaidRoomForceOut(int _userID)
	{
		SendInt(NETKIND.RAID_ROOM_FORCE_OUT, _userID);
	}

	/// <summary>Opens a secret room to quick join.</summary>
	public void ReceiveRaidRoomRecruit()
	{
		SendEmpty(NETKIND.ROOM_STATE_RECRUIT);
	}

	public void SendFriendInvite(string _nickName)
	{
		SendString(NETKIND.ROOM_INVITE_FRIEND, _nickName);
	}

	public void SendLoadingEnd(NETKIND _kind)
	{
		SendEmpty(_kind);
	}

	/// <summary>
	/// Reused for every GAME_DATA send.
	/// </summary>
	RaidPacketData m_RaidHeroPacket = new RaidPacketData();
	RaidBossPacket m_RaidBossPacket = new RaidBossPacket();

	/// <summary>
	/// GAME_DATA (RaidBossState): this member's damage so far (the boss's HP is the server's) and
	/// hero, and from the room master the boss.
	/// </summary>
	public void SendRaidGameData()
	{
		int i = Begin(NETKIND.GAME_DATA);
		NETPACKET.InPutByte(m_SendBuf, ref i, RaidManager.instance.myDamage);
		m_RaidHeroPacket.set_RaidPacketData(UnitManager.instance.get_NetHero(TeamType.Hero, RaidManager.instance.MyUnitIndex));
		m_RaidHeroPacket.GetByteData(m_SendBuf, ref i);
		// Only the room master appends the boss block, so the packets from other members are
		// shorter.
		if (RaidManager.instance.RoomMasterIdx == RaidManager.instance.MyUnitIndex)
		{
			m_RaidBossPacket.set_RaidBossPacket(BattleManager.instance.m_pBossCon);
			m_RaidBossPacket.GetByteData(m_SendBuf, ref i);
		}
		Send(i);
	}

	public void RaidBossTargetChange(float _time)
	{
		int i = Begin(NETKIND.RAID_BOSS_TARGET);
		NETPACKET.InPutByte(m_SendBuf, ref i, RaidManager.instance.MyUnitIndex);
		NETPACKET.InPutByte(m_SendBuf, ref i, _time);
		Send(i);
	}

	public void SendPvpMatchJoin()
	{
		int i = Begin(NETKIND.PVP_MATCH_JOIN);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)UserMain.instance.playerLv);
		NETPACKET.InPutByte(m_SendBuf, ref i, UserMain.instance.playerNickName);
		Send(i);
	}

	public void SendPvpFriendInvite(string _nickName)
	{
		// Set 60 seconds ahead of the send time.
		InvteTimer = DateTime.Now.AddSeconds(60);
		SendString(NETKIND.PVP_INVITE_FRIEND, _nickName);
	}

	public void SendFriendPvpMatchUnitData()
	{
		SendEmpty(NETKIND.PVP_INVITE_SETUNIT);
	}

	public void sendPvpGameData(byte[] _data)
	{
		int i = Begin(NETKIND.PVP_MATCH_GAMEDATA);
		// The blob goes straight after the header; the receive side strips the same 8 bytes back
		// off.
		Buffer.BlockCopy(_data, 0, m_SendBuf, i, _data.Length);
		Send(i + _data.Length);
	}

	public void PvpRoomOut()
	{
		SendEmpty(NETKIND.PVP_MATCH_OUT);
	}

	public void SendGiveUp()
	{
		SendEmpty(NETKIND.PVP_MATCH_GIVEUP);
	}

	public void Send_AiGameResult(int _result)
	{
		int i = Begin(NETKIND.PVP_AIGAME_RESULT);
		NETPACKET.InPutByte(m_SendBuf, ref i, (byte)_result);
		Send(i);
	}
	#endregion

	#region receive
	/// <summary>
	/// One handler per kind; a new one replaces the old, and null removes it.
	/// </summary>
	public void AddEventCall(NETKIND _kind, DelNetReceiveCall _del)
	{
		if (_del == null)
			m_EventCalls.Remove(_kind);
		else
			m_EventCalls[_kind] = _del;
	}

	void CallEvent(NETKIND _kind)
	{
		DelNetReceiveCall _del;
		if (m_EventCalls.TryGetValue(_kind, out _del) && _del != null)
			_del();
	}

	public bool Check_BlockUser(long _userID)
	{
		return BlockList.ContainsKey(_userID);
	}

	public List<ChattingData> GetListData(ChattingKind _kind)
	{
		List<ChattingData> _list;
		if (!m_ChatLists.TryGetValue(_kind, out _list))
		{
			_list = new List<ChattingData>();
			m_ChatLists[_kind] = _list;
		}
		return _list;
	}

	/// <summary>
	/// Kinds not listed here, ALLMESSAGESEND among them, go to the System list.
	/// </summary>
	static ChattingKind ListKind(NETKIND _kind)
	{
		switch (_kind)
		{
			case NETKIND.LOBBY_CHANEL_MESSAGE: return ChattingKind.Lobby;
			case NETKIND.USER_SECRET_TALK: return ChattingKind.SecretTalk;
			case NETKIND.GUILD_MESSAGE:
			case NETKIND.GUILD_LOGIN_LOGOUT: return ChattingKind.Guild;
			case NETKIND.CHANEL_MESSAGE:
			case NETKIND.SHOUT_MESSAGE: return ChattingKind.Chanel;
			default: return ChattingKind.System;
		}
	}

	void AddChatting(ChattingData _chat)
	{
		// Messages with a UserID of 0 or the user's own ID are never blocked.
		if (_chat.UserID != 0 && _chat.UserID != m_nUserID && Check_BlockUser(_chat.UserID))
			return;
		List<ChattingData> _list = GetListData(ListKind(_chat.NetKind));
		_list.Add(_chat);
		// The 31st entry pushes out the oldest one.
		if (_list.Count > ChatListMax)
			_list.RemoveAt(0);
		if (delServerMessage != null)
			delServerMessage(_chat);
	}

	void AddSystemText(NETKIND _kind, string _text)
	{
		ChattingData _chat = new ChattingData(_text);
		_chat.NetKind = _kind;
		AddChatting(_chat);
	}

	void Dispatch(NETPACKET _net)
	{
		switch (_net.Kind)
		{
			case NETKIND.LOGIN:
				ChanelPosSave = _net.Getint();
				break;
			case NETKIND.CON_CHECK:
				break;
			case NETKIND.CHANEL_MESSAGE:
			case NETKIND.GUILD_MESSAGE:
			case NETKIND.LOBBY_CHANEL_MESSAGE:
			case NETKIND.SHOUT_MESSAGE:
			case NETKIND.USER_SECRET_TALK:
			case NETKIND.ALLMESSAGESEND:
				{
					ChattingData _chat = new ChattingData();
					// SetData reads from a copy of the index, so the packet's own cursor does not
					// move.
					int _index = _net.index;
					_chat.SetData(_net.Kind, _net.data, ref _index);
					AddChatting(_chat);
				}
				break;
			case NETKIND.GUILD_LOGIN_LOGOUT:
				{
					string _nick = string.Empty;
					_net.OutPutVariable(ref _nick);
					bool _login = false;
					_net.OutPutVariable(ref _login);
					AddSystemText(NETKIND.GUILD_LOGIN_LOGOUT, _nick + (_login ? " : login" : " : logout"));
				}
				break;
			case NETKIND.CHAT_NTC_SHOUT:
			case NETKIND.BUYCARD_MESSAGE:
			case NETKIND.DGN_SUPOORT_REQUEST:
				{
					string _nick = string.Empty;
					_net.OutPutVariable(ref _nick);
					string _text = string.Empty;
					_net.OutPutVariable(ref _text);
					// Filed as ALLMESSAGESEND, so it lands in the System list; with an empty
					// nickname only the text is shown.
					AddSystemText(NETKIND.ALLMESSAGESEND, string.IsNullOrEmpty(_nick) ? _text : _nick + " : " + _text);
				}
				break;
			case NETKIND.CALL_SHOUT_MESSAGE:
				// The gems left after the shout's price.
				UserMain.instance.updateSeverPoint(MoneyType.GoBell, _net.Getint());
				break;
			case NETKIND.CHANEL_MOVE:
				ChanelPosSave = _net.Getint();
				if (delChanelMove != null)
					delChanelMove();
				break;
			case NETKIND.LOBBY_MOVE:
				LobbyManager.instance.Recv_Data(_net);
				break;
			case NETKIND.GUILD_CONNECT_CHECK:
				GuildManager.instance.Recv_GuildContLst(_net);
				break;
			case NETKIND.RAID_ROOM_CHATTING:
				{
					string _nick = string.Empty, _msg = string.Empty;
					_net.OutPutVariable(ref _nick);
					_net.OutPutVariable(ref _msg);
					raidChattingList.Add(_nick + " : " + _msg);
				}
				break;
			case NETKIND.MATCH_SET_USER:
				RaidManager.instance.Recv_RoomData(_net);
				break;
			case NETKIND.RAID_ROOM_FORCE_OUT:
			case NETKIND.ROOM_OUT:
				RaidManager.instance.Recv_RoomData(_net);
				break;
			case NETKIND.GAME_START:
				// Sent when every member is ready (the room loads the battle) and again when every
				// member has loaded it (the battle starts).
				if (BattleManager.instance.battleState == BattleState.WaitRealRaidLoadCom || BattleManager.instance.battleState == BattleState.WaitThreeBattleLoadCom)
					BattleManager.instance.reciveSocketGameStart();
				else
					RaidManager.instance.roomState = RoomState.LOAD_WAIT;
				break;
			case NETKIND.PVP_MATCH_GAMEDATA:
				{
					// Everything after the 8-byte header is passed on as the blob.
					byte[] _blob = new byte[_net.data.Length - NETPACKET.HeaderSize];
					Buffer.BlockCopy(_net.data, NETPACKET.HeaderSize, _blob, 0, _blob.Length);
					ThreeBattleManager.instance.ReceiveGameData(_blob);
				}
				break;
			case NETKIND.PVP_MATCH_RESULT:
				ThreeBattleManager.instance.SetSocketData(_net);
				break;
			case NETKIND.PVP_GAME_RESULT:
				{
					string _json = string.Empty;
					_net.OutPutVariable(ref _json);
					ThreeBattleManager.instance.setPvpResult((Dictionary<string, object>)MiniJSON.Json.Deserialize(_json));
				}
				break;
			case NETKIND.GAME_DATA:
				// Another member's game data (RaidBossState): its slot, damage so far and hero.
				if (BattleManager.instance.battleState == BattleState.RealRaidBattle)
				{
					// Reads the slot, skips the damage bytes and reads the hero data; any boss
					// block that follows is not read.
					int _slot = _net.Getbyte();
					int _index = _net.index + RaidBossState.DamageSize;
					UnitManager.instance.ReceiveRaidData(_slot, new RaidPacketData(_net.data, ref _index));
				}
				break;
			case NETKIND.RAID_BOSS_TARGET:
				if (BattleManager.instance.battleState == BattleState.RealRaidBattle)
					RaidManager.instance.Recv_BossData(_net);
				break;
			case NETKIND.RAID_RESULT:
				// The server keeps the boss's HP; its result ends a raid still being fought.
				RaidManager.instance.result = (RaidResult)_net.Getbyte();
				if (BattleManager.instance.battleState == BattleState.RealRaidBattle)
					BattleManager.instance.set_RaidBattleEnd();
				break;
		}
		// Runs for every kind, including ones the switch ignores, after the built-in handling, so
		// handlers see the updated state.
		CallEvent(_net.Kind);
	}
	#endregion
}
