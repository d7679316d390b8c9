/*
 * Two tests drive a guest login all the way to the lobby through Harness.ToLobby, then check the
 * result. The first compares the player's nickname, gold and GoBell with the server record and
 * expects the lobby screen with no popups open. The second checks that the downloaded tables
 * answer the world, boss, monster and skill lookups.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void GuestReachesLobbyWithServerRecord()
	{
		Harness.ToLobby();
		var record = Harness.Record;
		Assert.NotNull(record);
		Assert.Equal(record.NickName, UserMain.instance.playerNickName);
		Assert.Equal(record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.Equal(0, PopUpManager.instance.get_PopNum());
	}

	[Fact]
	public void DownloadedTablesAnswerTheLookupsTheStageScreensMake()
	{
		Harness.ToLobby();
		var tables = TableDataManager.instance;
		Assert.Equal(new[] { 65, 66, 67, 68, 69 }, tables.get_WorldStageList(DungeonType.Normal, 1));
		// The next boss after stage 65 is expected to be 67, the third stage of the world-1 list
		// asserted just above.
		Assert.Equal(67, tables.get_NextBossStage(tables.get_StageTableData(65).stageData).stageIndex);
		Assert.Equal(new[] { 128, 129 }, tables.get_StageTableData(67).aMonIndex);
		Assert.NotNull(tables.get_SkillTableData(tables.get_UnitTable(1).aSkill[0]));
	}
}
