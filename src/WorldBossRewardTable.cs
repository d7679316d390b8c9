using System.Collections.Generic;

/// <summary>
/// Reward items of a world boss rank range.
/// </summary>
public class WorldBossRewardTable
{
	public List<GetItemData> getItemData = new List<GetItemData>();
}
