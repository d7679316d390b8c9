/// <summary>
/// 거점 종류; the number is the town index the server sends.
/// </summary>
public enum TownType
{
	Empty,
	Mercenary,
	GoldMine,
	ExpMine,
	EquipEnchantMine,
	TownType_None,
}

public enum TownBattleResult
{
	None,
	Win,
	Lose,
}

/// <summary>
/// A room's fight; None (the default) is a room given no battle data, which Update leaves alone.
/// </summary>
public enum TownBattleRoomState
{
	None,
	Init,
	MakeHero,
	WaitStart,
	Battle,
	End,
}

public enum TownBattleMonState
{
	IdleLeft,
	IdleRight,
	WaitSummon,
	Summon,
	EndSummon,
	Battle,
	EndBattle,
}

public enum TownBattleAniState
{
	None,
	Idle,
	Move,
	Attack,
	Skill,
	Hit,
	KnockBack,
	Die,
	Win,
}
