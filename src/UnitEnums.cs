/// <summary>
/// 유닛 능력치 타입. The number is the key of TextData.StatTypeText and the stat id in the
/// equipment, polishing and party-combo tables. Keys 17 to 20 name STR, CON, INT and DEX, which
/// have no StatType member; SkillLevel1 must stay 32 (DataComponent reads aSkill[type - 32]).
/// </summary>
public enum StatType
{
	None = 0,
	NONE = 0,
	AD = 1,
	AP = 2,
	AdDefence = 3,
	ApDefence = 4,
	Hp = 5,
	MainSkillDelay = 6,
	Cri = 7,
	Reflect = 8,
	AdAvoid = 9,
	ApAvoid = 10,
	AttackDelay = 11,
	RegenHp = 12,
	LifeSteal = 13,
	ReduceAdDefence = 14,
	ReduceApDefence = 15,
	MaxHp = 16,
	CriPer = 21,
	AdAvoidPer,
	ApAvoidPer,
	HpPer,
	ReduceDmg,
	IncreaseHitDamage,
	Range,
	UnitRadius,
	AtkCount,
	TotalDmg,
	StunUnitAdDmg,
	SkillLevel1 = 32,
	SkillLevel2,
	SkillLevel3,
	SkillLevel4,
	SkillLevel5,
	SkillLevel6,
	ReduceAdDefencePer,
	ReduceApDefencePer,
	Incapacitation,
	IncapacitationTime,
	BleedingAddReduceDef,
	BleedingAddReduceDefTime,
	BuffAtkSpeedMaxPer,
	BuffAtkSpeedMaxPerMax,
	BuffAdAtkMaxTime,
	BuffAdAtkMaxPer,
	BuffAdAtkMaxPerMax,
	MainSkLvUP,
	MoveSpeed = 51,
	AttackSpeed = 52,
	CounterDamageUp,
	CounterReduceDamage,
	ReversCounterDamageUp,
	ReversCounterReduceDamage,
	ManAddDmg,
	WomanAddDmg,
	DevilAddDmg,
	MonAddDmg,
	ManAddDef,
	WomanAddDef,
	DevilAddDef,
	MonAddDef,
	/// <summary>
	/// One per skill slot: ActiveSkillBuff01 + slot index.
	/// </summary>
	ActiveSkillBuff01,
}

/// <summary>
/// 팀 구분. Enemy is the monster team seen from a hero; Max also means "any team" when touching
/// units.
/// </summary>
public enum TeamType
{
	Hero,
	Monster,
	HeroAI,
	Max,
}

/// <summary>
/// 종족 (unit table id)
/// </summary>
public enum TribeType
{
	None,
	HumanMale,
	HumanFemale,
	Devil,
	Monster,
}

/// <summary>
/// Who a unit on the field belongs to. A unit made from a party or stage (Player) is also called
/// Master, Unit, User and Hero in the code; 0 is that plain unit (TutoManager checks == 0).
/// </summary>
public enum UNIT_OWNER
{
	Player,
	SummonUnit,
	CopyUnit,
}

/// <summary>
/// Unit list sort keys. Lv, Upgrade and Evolution are buttons 0 to 2 of the unit list; the value
/// indexes GameData.UnitListSortFlag.
/// </summary>
public enum SortType
{
	Lv,
	Upgrade,
	Evolution,
	Power,
	Index,
	SoStone,
	BattlePoint,
	Tuto,
	CON,
	INT,
	DEX,
	Max,
}

/// <summary>
/// Tanker, Dealer and Supporter equal the JobType values; the value is also the button index.
/// </summary>
public enum SkinSortType
{
	Tanker,
	Dealer,
	Supporter,
	Have,
	Max,
}

/// <summary>
/// Skin bonus kind; the stats start at 1 after None.
/// </summary>
public enum SkinOptionType
{
	None,
	STR,
	CON,
	INT,
	DEX,
	Dia,
	RedCoin,
}

public enum UpgradeMatState
{
	None,
	HAVE,
	SET,
}

/// <summary>
/// Three-way battle side: 0 is the home (blue) side.
/// </summary>
public enum TeamZone
{
	Blue,
	Red,
}
