using UnityEngine;
using Xunit;

// The reward tables of the ranked modes: their rows show each reward's icon.
public class JobsRewardsTests
{
	static void Settle() => Harness.Settle(4);

	[Fact]
	public void ColosseumMonthRewardsShowTheEquipmentRewardsIcon()
	{
		// A level-40 player: the lobby's counter attack, its intro skipped, the hub's colosseum, Reward.
		Harness.ToLobby();
		Harness.Record.Level = 40;
		Harness.Restart(true);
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

		// The week tab, tapped: a row for each of the six leagues, the top league's first, each with its reward.
		Assert.True(reward.m_aBtn_RuleTab[1].SimulateClick());
		Settle();
		var week = reward.WeekRewardTr.GetComponentsInChildren<ColosseumOfBloodMonthReward_Obj>();
		Assert.Equal(6, week.Length);
		Assert.All(week, r => Assert.True(r.m_ItemCount[0].gameObject.activeInHierarchy));
		Assert.Equal(("FloorName 1", "100", "50"), (week[0].m_RankingText.text, week[0].m_ItemCount[0].text, week[5].m_ItemCount[0].text));
	}
}
