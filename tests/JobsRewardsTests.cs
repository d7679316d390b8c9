using UnityEngine;
using Xunit;

// The reward tables of the ranked modes (jobs 48, 49, 51, 53): their rows show each reward's icon.
public class JobsRewardsTests
{
	static void Settle() => Harness.Settle(4);

	// The player quits and starts again on the same saved data (a new process: the statics as the
	// harness's start leaves them); the login reads the server's record afresh.
	static void ComeBack()
	{
		EngineHost.QuitRequested = true;
		EngineHost.Step();
		EngineHost.Reset();
		var reset = typeof(Harness).GetMethod("ResetStatics", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		reset.Invoke(null, new object[] { typeof(Main).Assembly });
		reset.Invoke(null, new object[] { typeof(tk2dUIItem).Assembly });
		URLData.m_BaseURL = Harness.s_web.ControlURL;
		new GameObject("Main").AddComponent<Main>();
		Assert.True(Harness.RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.GameLoginWait, 600));
		Harness.RunUntil(() => false, 5);
		Object.FindObjectOfType<TitleUIControl>().m_GameStartButton.SimulateClick();
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu));
		Settle();
	}

	[Fact]
	public void ColosseumMonthRewardsShowTheEquipmentRewardsIcon()
	{
		// A level-40 player: the lobby's counter attack, its intro skipped, the hub's colosseum, Reward.
		Harness.ToLobby();
		Harness.Record.Level = 40;
		ComeBack();
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_CounterAttackBtn.SimulateClick();
		Object.FindObjectOfType<UICounterAttackIntro>().BtnSkip.SimulateClick();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is UICounterAttack, 300));
		Settle();
		((UICounterAttack)UIManager.instance.NowUiBase()).MenuBtns[3].SimulateClick();
		Settle();
		Assert.IsType<UIColosseumOfBlood>(UIManager.instance.NowUiBase()).BtnReward.SimulateClick();
		var reward = Assert.IsType<ColosseumOfBloodReward>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 10);

		// Rank 1's row: two items, then equipment 101, drawn from the equipment collection by its id.
		var rows = reward.MonthRewardTr.GetComponentsInChildren<ColosseumOfBloodMonthReward_Obj>();
		Assert.Equal(2, rows.Length);
		var equip = rows[0].m_ItemIconType[2];
		Assert.Equal("101", equip.CurrentSprite.name);
		Assert.Same(((GameObject)AssetManager.instance.getAssetPrefab(TextData.EquipPathFormat)).GetComponent<tk2dSpriteCollectionData>(), equip.Collection);
		Assert.Equal("1", rows[0].m_ItemCount[2].text);
		Assert.Equal("102", rows[1].m_ItemIconType[2].CurrentSprite.name);
		// Items show their own rows' sprites as well.
		Assert.Equal("2", rows[0].m_ItemIconType[1].CurrentSprite.name);
	}
}
