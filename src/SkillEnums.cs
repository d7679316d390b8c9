/// <summary>
/// 스킬 명령 타입. The number is the skill table's command column and indexes
/// TextData.StateEffectName, so every value below MAX has a slot there (143 slots). Values not
/// named here have no command yet; values after MAX have no state effect.
/// TimeTowerMageBuff and TimeTowerAssBuff are 32 and 33, the shields that BattleManager adds by
/// number for the time tower.
/// </summary>
public enum SkillCommandType
{
	none,
	Damage,
	Dot_Damage,
	Push,
	Grab,
	KnockBack,
	Buff_Atk,
	Buff_Dual_AD,
	Buff_Dual_AP,
	Debuff_Atk,
	Buff_Dual_Util,
	Debuff_Dual,
	Buff_AtkSpeed,
	Debuff_AtkSpeed,
	Buff_Cri,
	Buff_Def,
	Debuff_Def,
	Buff_Move,
	Debuff_Move,
	Stun,
	Silence,
	Binding,
	Airborn,
	Blind,
	GrabKnockBack,
	PushEndStun,
	Fear,
	Debuff_Cri,
	Aggressive,
	Traite,
	Dispel,
	ChangeAnimal,
	TimeTowerMageBuff,
	TimeTowerAssBuff,
	AD_Shild,
	AP_Shild,
	AllDmg_Shild,
	AntiMagic_Shild,
	Heal,
	Dot_Heal,
	Revival,
	ChainHeal,
	Debuff_Dodge,
	Blood_Shild,
	Buff_Dodge,
	Debuff_DefAll,
	Damage_Zone,
	Meteor,
	MultiLaser,
	Berserk,
	RotateLaser,
	Change_Pos,
	Tei_Dash,
	buff_ReduceDmg,
	AttackSpeed,
	Reduce_CoolTime,
	DisturbanceSkill,
	Damage_Vamp,
	Add_CoolTime,
	GrabStun,
	GrabBinding,
	Summon,
	GrabSilence,
	AirbornStun,
	Dispel_Stun,
	Buff_ReduceDef,
	DeBuff_ReduceDef,
	Return_Dmg,
	SpellDame,
	Buff_Atk_ReduceDmg,
	Totem_Dmg,
	Aggressive_ReduceDmg,
	Totem_Heal,
	Debuff_IncreaseHitDamage,
	Totem_debuff,
	Frozen,
	TargetHpPerHeal,
	Totem_Clean,
	Summon_Various,
	Clean,
	Chain_Damage,
	Summon_Time,
	TimeBomb,
	Share_Damage,
	ReplaceDamage,
	Buff_EnemyKillApUp,
	Overheating,
	Debuff_AtkMoveSpd,
	Buff_AntiMagicShield_buff_ReduceDmg,
	Buff_Move_ReduceDmg,
	Buff_MaxHp,
	Suicide_AddCool,
	Summon_RaidMap,
	All_Dodge,
	RemoveShield,
	Frozen_Removeshield,
	Swamp,
	SwampMon_Attache,
	Aggressive_AllDmgShild,
	Aggressive_Unbeatable_Shild,
	Buff_Atk_Unbeatable_Shild,
	Asura_Shild,
	Zhonya,
	ChangeMummy,
	Unbeatable_Gold,
	Buff_AtkVamp,
	Invisibility,
	Petrifying,
	Copy,
	Hax,
	DmgAfterSec,
	Buff_AntiMagicShield_MaxHpUp,
	DotHeal_AtkSpeed,
	immolation,
	Jangsi,
	Styx_Damage,
	BurnExplosion,
	LR_KnockBack_DamageAndDot,
	DamageAndDot,
	DotBleeding_DamageVamp,
	AllDmgAllHeal,
	HpPerDmg,
	UseNowHp,
	NorAtkChange,
	MonSelect,
	HS_MultiShot,
	FreezingSkill,
	ShotCreate,
	AttackSpeedFixed,
	DuranSatellite,
	History,
	BossShield,
	ShildTogether,
	Unbeatable_Shild = 138,
	Recovery_Shild = 140,
	ChargeMagicDmg = 142,
	MAX,
	AddAggro,
	ReduceAggro,
	APibackBuff,
	SkillAPibackBuff,
	BleedBuff,
	BurnBuff,
	PoisonBuff,
	StunBuff,
	FaintBuff,
	SleepBuff,
	SilenceBuff,
	InkBuff,
	curseBuff,
	PetFlyBuff,
	HWTackBuff,
	HWMonHP,
	HpRecoveryUpBuff,
	KILaspRecoveryBuff,
	SpSkUpDebuff,
	SpriSkBleedBuff,
	SpriSkBurnBuff,
	SpriSkDmgBuff,
	SpriSkDotBuff,
	SpriSkHitHpBuff,
	SpriSkPoisonBuff,
	Passive_MezReduceDmgBuff,
	Incapacitation_Buff_Cutoff,
	SilencePetSkill,
	SilenceSp,
	CriticalResistOverlap,
	DgenOverlap,
	FleeOverlap,
	HitHpOverlap,
	HitResistOverlap,
	HpOverlap,
	RegenOverlap,
	SpiritAcceOverlap,
	WgenOverlap,
	FaintResist,
	FreezeResist,
	stunResist,
	resistDeBuff,
	castTime,
	worldrankUp,
}

/// <summary>
/// 스킬 발동 방식. Values below 20 (except Passive) are shown as skills (SkillTableData.isSkillView).
/// </summary>
public enum SkillMainType
{
	Main,
	Passive,
	Sub_Add,
	Main_Together,
	Main_SkillUp,
	AddType,
	CoolTime,
	HpLow,
	HpPerOrCoolTime,
	Death,
	DeathEnemy,
	DeathTeam,
	FirstSkill,
	RoundStartBuff,
	NAtkChance,
	NAtkPer,
	NAtkTargetHpLow,
	TargetHpLow,
	TargetMe,
	TargetNoControl,
	TeamHPLow,
	TotalDmg,
	TombStone,
	NSecNoTagetMe,
	NSecNotDmg,
	RaidBossAtkPer,
	RaidBossReadySkill,
	RaidBossSkillPer,
}

/// <summary>
/// 스킬 대상 팀
/// </summary>
public enum SkillTarget
{
	MyTeam,
	EnemyTeam,
	All,
}

/// <summary>
/// 스킬 대상 조건
/// </summary>
public enum SkillTargetCondi
{
	CurrentTarget,
	Random,
	All,
	HpHigh,
	HpLow,
	NowHpLow,
	NowHpLow_NotMe,
	NowHpLow_Mem_2,
	ADHigh,
	ADLow,
	ApHigh,
	APLow,
	LongRange,
	NoControl,
	Die,
}

/// <summary>
/// 스킬 데미지 계산 방식, one bit each (table 2's damage type column). ADFixed and APFixed are
/// flat values, the rest percentages.
/// </summary>
public enum SkillDamageType
{
	ADFixed = 1,
	ADPer = 2,
	APFixed = 4,
	APPer = 8,
	TargetMaxHpPer = 16,
	ADTargetHpPer = 32,
	APTargetHpPer = 64,
}

/// <summary>
/// 스킬 레벨업 시 오르는 값. 0 raises the skill power.
/// </summary>
public enum SkillLvUpType
{
	Power,
	CoolTime,
}

public enum SkillShape
{
	Circle,
	Rect,
}

/// <summary>
/// 소환 위치 (skill value 2)
/// </summary>
public enum SummonType
{
	SkillPos,
	Owner,
	StartPos,
	StartPosIndex,
	HighHpEnemyBack,
	tomb,
}

/// <summary>
/// Sprite number of the state text shown over a unit.
/// </summary>
public enum StateTextType
{
	Avoid,
	Miss,
	Resist,
	Shield,
	Unbeatable,
	Revival,
	Silence,
	Blind,
	Charm,
	Angry,
	Berserk,
	Buff,
	ReduceCool,
	AddCool,
	NorAtkChange,
	Invisibility,
}

public enum TargetLineMode
{
	None,
	Select,
	Target,
	Move,
	MoveLine,
}

public enum TribeDamageType
{
	None,
	Add,
	Min,
}

/// <summary>
/// 유닛 이펙트 부착 위치
/// </summary>
public enum UnitEffPos
{
	None,
	Head,
	Center,
	Waist,
	Bot,
	Ground,
}
