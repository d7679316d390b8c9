using System;
using System.IO;

/// <summary>
/// The live raid's game data on the socket, one definition for both ends: the game (NetSockets)
/// and the stand-in server (stubs/GameServer compiles this file too). After NETPACKET's header:
/// - GAME_DATA, member to server: int damage so far, its hero's RaidPacketData (int HP first) and,
///   from the room master, the boss's RaidBossPacket; server to the room's others: byte slot, then
///   that body as sent.
/// - RAID_BOSS_TARGET, member to server (a taunt): int slot, float seconds; server to every member:
///   this state, then the room master's last GAME_DATA body (its boss packet's position and state).
/// </summary>
public class RaidBossState
{
	public const int SlotMax = 5;

	public int hp;								// the boss's max HP less the members' damage
	public int targetSlot;						// the slot the boss attacks
	public int[] damage = new int[SlotMax];		// each slot's damage so far
	public int[] skillCnt = new int[SlotMax];	// BattleManager's bossSkillCntArr, bossSkillIdxArr, bossSkillLevelArr
	public int[] skillIdx = new int[SlotMax];
	public int[] skillLevel = new int[SlotMax];

	public const int DamageSize = 4;			// GAME_DATA body: int damage so far, then the hero
	public const int HeroSize = 16;				// RaidPacketData.GetByteData's bytes, int HP first

	public static int Damage(byte[] _body) { return BitConverter.ToInt32(_body, 0); }
	public static int HeroHp(byte[] _body) { return BitConverter.ToInt32(_body, DamageSize); }
	/// <summary>A body with the boss's RaidBossPacket after the hero (the room master's).</summary>
	public static bool HasBoss(byte[] _body) { return _body.Length > DamageSize + HeroSize; }

	public RaidBossState() { }

	/// <summary>Reads the fields in the order GetByteData writes them.</summary>
	public RaidBossState(byte[] _data, ref int _index)
	{
		hp = BitConverter.ToInt32(_data, _index);
		targetSlot = BitConverter.ToInt32(_data, _index + 4);
		_index += 8;
		foreach (int[] _arr in new int[][] { damage, skillCnt, skillIdx, skillLevel })
			for (int i = 0; i < SlotMax; ++i, _index += 4)
				_arr[i] = BitConverter.ToInt32(_data, _index);
	}

	/// <summary>int hp, int target slot, then SlotMax ints each of damage, skillCnt, skillIdx, skillLevel.</summary>
	public byte[] GetByteData()
	{
		MemoryStream _m = new MemoryStream();
		BinaryWriter _w = new BinaryWriter(_m);
		_w.Write(hp);
		_w.Write(targetSlot);
		foreach (int[] _arr in new int[][] { damage, skillCnt, skillIdx, skillLevel })
			foreach (int _v in _arr)
				_w.Write(_v);
		return _m.ToArray();
	}
}
