using System;
using System.Collections.Generic;

/// <summary>
/// Reward for a bro reaching a level. Columns: level, reward.
/// </summary>
public class BroRewardTableData
{
	public int level { get; private set; }
	public int reward { get; private set; }

	public BroRewardTableData( List<object> v )
	{
		level = Convert.ToInt32( v[0] );
		reward = Convert.ToInt32( v[1] );
	}
}
