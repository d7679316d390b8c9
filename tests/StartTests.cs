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
	}
}
