using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void GuestReachesLobbyWithServerRecord()
	{
		Harness.StartGame();
		Assert.True(Harness.RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin, 600));
		var title = Object.FindObjectOfType<TitleUIControl>();
		Harness.RunUntil(() => false, 5);
		title.m_GuestLogin.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600), "state " + TitleManager.instance.state);
		title.m_GameStartButton.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu), "state " + TitleManager.instance?.state + " " + Main.instance.mainState);
		var record = Harness.s_web.FindPlayer(UserMain.instance.UserID);
		Assert.NotNull(record);
		Assert.Equal(record.NickName, UserMain.instance.playerNickName);
		Assert.Equal(record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(record.GoBell, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
	}
}
