/*
 * Caches world boss state from a server reply in a lazily created singleton and starts world boss
 * battles. SetServerWorldBossData overwrites every field from the reply dictionary, so the getters
 * show only the latest reply. BattleStart sends the combat request. Its reply handler resets stage
 * selection and then UserBattleRun saves and releases the UI, prepares the boss waves and switches
 * the main state.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class ServerWorldBossManager
{

	#region Static Methods

	/// <summary>
	/// The private constructor forces access through instance.
	/// </summary>
	private ServerWorldBossManager()
	{
	}

	private static ServerWorldBossManager m_pMain = null;
	public static ServerWorldBossManager instance
	{
		get
		{
			if (m_pMain == null)
			{
				m_pMain = new ServerWorldBossManager();
			}
			return m_pMain;
		}
	}

	#endregion

	public void SetServerWorldBossData(Dictionary<string, object> _data)
	{
		userRk = JsonDecode.toInt(JsonKey.UserRk, _data);
		rkListCnt = JsonDecode.toInt(JsonKey.RkLstCnt, _data);
		userTotalDamage = JsonDecode.toLong(JsonKey.UserTotalDmg, _data);
		userTodayDamage = JsonDecode.toLong(JsonKey.UserTodayDmg, _data);

		// The list is cleared before refilling, so it holds only the units reported by this reply.
		userTodayAttackedUnitIdxList.Clear();

		List<object> attackedMonIdxs = JsonDecode.toList(JsonKey.UserTodayAttackedMonIdxs, _data);
		for (int index = 0; index < attackedMonIdxs.Count; index++)
		{
			userTodayAttackedUnitIdxList.Add(Convert.ToInt32(attackedMonIdxs[index]));
		}

		rewardWorldBossDamage = JsonDecode.toBool(JsonKey.RewardWorldBossDMG, _data);
		worldBossHp = JsonDecode.toUint(JsonKey.WorldBossHp, _data);
		worldBossDamage = JsonDecode.toUint(JsonKey.WorldBossDmg, _data);
		worldBossDamageK = JsonDecode.toUint(JsonKey.WorldBossDmgK, _data);
		worldBossTodayRewardDamage = JsonDecode.toUint(JsonKey.WorldbBossTodayRewardDmg, _data);
		
		List<object> worldBossBuffInfo = JsonDecode.toList(JsonKey.WorldBossBuffInfo, _data);
		// Buff info must be a list of at least two elements: type first, then value.
		worldBossBuffType = Convert.ToInt32(worldBossBuffInfo[0]);
		worldBossBuffValue = Convert.ToInt32(worldBossBuffInfo[1]);
		
		worldBossNextApperDay = TimeManager.instance.ParseExact( JsonDecode.toString(JsonKey.WorldBossNextApperDay, _data) );

		stageIdx = JsonDecode.toInt(JsonKey.StgIdx, _data);
		worldBossInfo = JsonDecode.toDic(JsonKey.WorldBossInfo, _data);
		
		// MonIdx is read from the nested boss info dictionary; Dictionary's indexer throws
		// KeyNotFoundException if the key is absent.
		monIdx = Convert.ToInt32(worldBossInfo["MonIdx"]);
	}

	#region Local Var

	#region User Infomation

	/// <summary> 유저 랭킹 </summary>
	private int userRk; // UserRk
	/// <summary> 월드보스 랭킹 리스트 카운트 </summary>
	private int rkListCnt; // RkLstCnt
	/// <summary> 누적 대미지 </summary>
	private long userTotalDamage; // UserTotalDmg
	/// <summary> 오늘 누적 대미지 </summary>
	private long userTodayDamage; // UserTodayDmg

	private List<int> userTodayAttackedUnitIdxList = new List<int>();
	
	private bool rewardWorldBossDamage; // RewardWorldBossDMG
	#endregion

	#region World Boss Info

	/// <summary> 몬스터 Hp </summary>
	private uint worldBossHp; // WorldBossHp
	/// <summary> 보스 데미지 </summary>
	private uint worldBossDamage; // WorldBossDmg
	/// <summary>
	/// The damage figure in thousands that BossDamage uses when the plain figure exceeds the boss
	/// hp.
	/// </summary>
	private uint worldBossDamageK; // WorldBossDmgK
	private uint worldBossTodayRewardDamage; // WorldbBossTodayRewardDmg

	/// <summary> 보스 버프 타입 </summary>
	private int worldBossBuffType; // WorldBossBuffInfo
	/// <summary> 보스 버프 수치 </summary>
	private int worldBossBuffValue; // WorldBossBuffInfo

	/// <summary> 월드보스 다음 출현 시간 </summary>
	private DateTime worldBossNextApperDay; // WorldBossNextApperDay

	/// <summary> 스테이지 인덱스 </summary>
	private int stageIdx; // StgIdx
	/// <summary> 몬스터 인덱스 </summary>
	private int monIdx; // MonIdx

	private Dictionary<string, object> worldBossInfo = new Dictionary<string, object>(); // WorldBossInfo

	#endregion

	#endregion

	#region Public Methods

	public int UserRk
	{
		get { return userRk; }
	}

	public int RkListCnt
	{
		get { return rkListCnt; }
	}

	public long UserTotalDamage
	{
		get { return userTotalDamage; }
	}

	public long UserTodayDamage
	{
		get { return userTodayDamage; }
	}

	public bool RewardWorldBossDamage
	{
		get { return rewardWorldBossDamage; }
		set { rewardWorldBossDamage = value; }
	}

	/// <summary> 몬스터 Hp </summary>
	public uint WorldBossHp
	{
		get { return worldBossHp; }
	}

	public uint WorldBossTodayRewrardDamage
	{
		get { return worldBossTodayRewardDamage; }
	}

	/// <summary> 보스 버프 타입 </summary>
	public int WorldBossBuffType
	{
		get { return worldBossBuffType; }
	}

	public int WorldBossBuffValue
	{
		// The stored value is divided by 100 with integer division, so 1550 returns 15.
		get { return worldBossBuffValue / 100; }
	}

	public DateTime WorldBossNextApperDay
	{
		get { return worldBossNextApperDay; }
	}

	public int StageIndex
	{
		get { return stageIdx; }
	}

	public int MonIndex
	{
		get { return monIdx; }
	}

	public Dictionary<string, object> WorldBossInfo
	{
		get { return worldBossInfo; }
	}

	public uint BossDamage
	{
		// When the plain damage exceeds boss hp, the thousands field is scaled back up; with hp
		// 50,000, damage 60,000 and K 60, this returns 60,000.
		get { return worldBossDamage > WorldBossHp ? worldBossDamageK * 1000 : worldBossDamage; }
	}

	/// <summary>
	/// Reports whether a unit index was already used in today's attacks.
	/// </summary>
	public bool ExistUserTodayAttackedUnit(int _index)
	{
		if (userTodayAttackedUnitIdxList.Contains(_index))
		{
			return true;
		}
		else
			return false;
	}
	
	public void BattleStart(int[] _idxList)
	{
		NetManager.instance.Send_WorldBossCombatStar(_idxList, ReceiveWorldBossCombatStart);
	}

	/// <summary>
	/// The reply contents are not read; receiving the reply is enough to reset stage selection and
	/// enter the battle.
	/// </summary>
	public void ReceiveWorldBossCombatStart(Dictionary<string, object> _data)
	{
		GameData.init_SelectStage();
		UserBattleRun();
	}

	/// <summary>
	/// The current UI is saved before release_AllUI tears it down, and wave info is prepared before
	/// the main state changes to ServerWorldBoss.
	/// </summary>
	public void UserBattleRun()
	{
		UIManager.instance.save_UI();
		StageManager.instance.SetServerWorldBossWaveInfo();
		UIManager.instance.showLoading(true);
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.release_AllUI();
		Main.instance.set_State(MainState.ServerWorldBoss);
	}
	#endregion
}
