using System;
using UnityEngine;

/// <summary>
/// State of the real raid room (slots, master, own slot, ready flags) and of the raid battle.
/// Room packets from NetSockets fill it.
/// </summary>
public class RaidManager
{
	static RaidManager m_instance;
	public static RaidManager instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new RaidManager();
			return m_instance;
		}
	}

	public const int RoomUserMax = 5;

	public int MaxUserCnt = RoomUserMax;
	public RaidUserData[] RoomUser = new RaidUserData[RoomUserMax];
	public RoomState roomState = RoomState.NONE;
	public int RoomMasterIdx = 0;
	public int MyUnitIndex = 0;
	public int ConnectCount = 0;

	public int RaidStageIndex = 0;
	public int RaidUnitTableID = 0;
	public int BossTableID = 0;
	public int BossMaxHp = 0;

	public RaidResult result = RaidResult.NONE;
	public int myDamage = 0;
	public System.Random raidRandom = new System.Random();

	public void init_Room()
	{
		for (int i = 0; i < RoomUser.Length; i++)
			RoomUser[i] = null;
		roomState = RoomState.NONE;
		RoomMasterIdx = 0;
		MyUnitIndex = 0;
		ConnectCount = 0;
	}

	/// <summary>
	/// Called when the raid battle starts: the shared seed keeps drops equal on every client.
	/// </summary>
	public void init_RealRaid()
	{
		result = RaidResult.NONE;
		myDamage = 0;
		raidRandom = new System.Random(RaidStageIndex);
		roomState = RoomState.GAME_PLAY;
	}

	/// <summary>
	/// The server's boss (RaidBossState): its HP and target, the members' damage and the skill
	/// counters, then the room master's game data, whose boss packet the other members' boss follows.
	/// </summary>
	public void Recv_BossData(NETPACKET _net)
	{
		int _index = _net.index;
		RaidBossState _state = new RaidBossState(_net.data, ref _index);
		// The master's damage and hero come before its boss packet (the hero is relayed on its own).
		_index += RaidBossState.DamageSize;
		new RaidPacketData(_net.data, ref _index);
		RaidBossPacket _boss = new RaidBossPacket(_net.data, ref _index);
		_boss.set_HpData(_state.hp, BossMaxHp);
		BattleManager.instance.m_pBossCon.ReceiveRaidBossData(RoomMasterIdx == MyUnitIndex, _state.targetSlot, _boss);
		_state.skillCnt.CopyTo(BattleManager.instance.bossSkillCntArr, 0);
		_state.skillIdx.CopyTo(BattleManager.instance.bossSkillIdxArr, 0);
		_state.skillLevel.CopyTo(BattleManager.instance.bossSkillLevelArr, 0);
		// Each member's rank by damage and its share of the boss's HP.
		for (int i = 0; i < RaidBossState.SlotMax; i++)
		{
			if (UnitManager.instance.get_NetHero(TeamType.Hero, i) == null)
				continue;
			int _rank = 1;
			foreach (int _damage in _state.damage)
				if (_damage > _state.damage[i])
					_rank++;
			UIManager.instance.m_pGameUI.set_DamageRank(i, _rank, (int)(_state.damage[i] * 100L / BossMaxHp));
		}
	}

	/// <summary>
	/// Room packet: byte state, int raid index, int boss table id, int boss max hp, byte master
	/// slot, byte own slot, byte slot count, then per slot a present flag and, when present,
	/// int user id, bool ready and the RaidUserData fields. An empty body means we left the room.
	/// </summary>
	public void Recv_RoomData(NETPACKET _net)
	{
		if (_net.index >= _net.data.Length)
		{
			init_Room();
			return;
		}
		roomState = (RoomState)_net.Getbyte();
		RaidStageIndex = _net.Getint();
		BossTableID = _net.Getint();
		BossMaxHp = _net.Getint();
		RoomMasterIdx = _net.Getbyte();
		MyUnitIndex = _net.Getbyte();
		int _count = _net.Getbyte();
		ConnectCount = 0;
		for (int i = 0; i < RoomUser.Length; i++)
		{
			RoomUser[i] = null;
			if (i >= _count)
				continue;
			bool _present = false;
			_net.OutPutVariable(ref _present);
			if (!_present)
				continue;
			RaidUserData _user = new RaidUserData();
			_user.UserID = _net.Getint();
			_net.OutPutVariable(ref _user.ReadyFlg);
			int _index = _net.index;
			_user.SetData(_net.data, ref _index);
			_net.index = _index;
			RoomUser[i] = _user;
			ConnectCount++;
		}
	}
}
