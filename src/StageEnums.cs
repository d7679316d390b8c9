/// <summary>
/// 스테이지 종류 (stage table)
/// </summary>
public enum StageType
{
	Normal,
	Boss,
}

/// <summary>
/// Stage, guild and team-skill buff kinds; the number is the key the server sends in BufLst and
/// BufEvtLst and the team skill table's buff type.
/// </summary>
public enum StageEventType
{
	None,
	StageGold,
	StageExp,
	AD,
	AP,
	AttackSpeed,
	ReduceCoolTime,
	EquipUpgradeSale,
}

/// <summary>
/// How the world map was opened: from the scenario menu or to show where an item drops.
/// </summary>
public enum WorldOpenType
{
	Scenario,
	DropPos,
}

/// <summary>
/// Special dungeon kind; the server's type is this value minus one.
/// </summary>
public enum SpDungeonType
{
	None,
	SpStory,
	SpDaily,
}

/// <summary>
/// 시간의 탑 구역 (world table). Max means no time tower.
/// </summary>
public enum TimeDungeonType
{
	Main,
	Wizard,
	Assassin,
	Max,
}

/// <summary>
/// Battle speed state kept by TimeManager.
/// </summary>
public enum TimeState
{
	Normal,
	GamePause,
	GameResume,
	Slow,
	SkillSlow,
	TutoSlow,
	SpeedUp2,
	SpeedUp3,
	UIFast,
	UserControl,
}

/// <summary>
/// Position of a team skill icon in a tree row: Top is slot 0, Bottom slot 1.
/// </summary>
public enum TeamSkillPosType
{
	Top,
	Bottom,
	Center,
}

/// <summary>
/// Result stored per challenge tower stage (ChallengeTowerStgData.StageResult); 0 is not cleared.
/// </summary>
public enum StageResult
{
	None,
	Win,
}
