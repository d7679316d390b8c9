using System;
using System.Collections.Generic;

/// <summary>
/// Colosseum of blood monthly reward of a rank. Columns: Rank, then five (MoneyType, index, count) triples.
/// </summary>
public class ColosseumOfBloodMonthRewardData
{
	public int Rank { get; private set; }
	public List<GetItemData> RewardItemData = new List<GetItemData>();

	public ColosseumOfBloodMonthRewardData( List<object> v )
	{
		int i = 0;
		Rank = Convert.ToInt32( v[i++] );
		RewardItemData = TableDataManager.get_ItemList( v, i, 5 );
	}
}
