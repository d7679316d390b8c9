/// <summary>
/// Which counters the top bar shows (TopUIControl.SetKind). Default is 0, the bar's starting kind.
/// </summary>
public enum TopUIType
{
	Default,
	WorldMap,
	GoBell_Gold_WtBell,
	GoBell_Gold_ActPw,
	GoBell_Gold_RedCo,
	GoBell_Gold_PdCnt,
	GoBell_Gold_BlkCo,
	GoBell_Gold_SvBell,
	AcmPwd,
	ChallengeTower,
}
