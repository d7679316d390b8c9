using System;
using System.Collections.Generic;

/// <summary>
/// One star achievement of a world. Columns: achieveIndex, achieveType, dungeonType, worldNum,
/// smallNum (bit number of the reward flag), achieveCnt (stars needed), moneyType, itemID, itemCount.
/// </summary>
public class AchieveTableData
{
	public int achieveIndex { get; private set; }
	public AchieveType achieveType { get; private set; }
	public DungeonType dungeonType { get; private set; }
	public int worldNum { get; private set; }
	public int smallNum { get; private set; }
	public int achieveCnt { get; private set; }
	public MoneyType moneyType { get; private set; }
	public int itemID { get; private set; }
	public int itemCount { get; private set; }

	public AchieveTableData( List<object> v )
	{
		int i = 0;
		achieveIndex = Convert.ToInt32( v[i++] );
		achieveType = (AchieveType)Convert.ToInt32( v[i++] );
		dungeonType = (DungeonType)Convert.ToInt32( v[i++] );
		worldNum = Convert.ToInt32( v[i++] );
		smallNum = Convert.ToInt32( v[i++] );
		achieveCnt = Convert.ToInt32( v[i++] );
		moneyType = (MoneyType)Convert.ToInt32( v[i++] );
		itemID = Convert.ToInt32( v[i++] );
		itemCount = Convert.ToInt32( v[i++] );
	}
}
