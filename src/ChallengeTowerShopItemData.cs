using System;
using System.Collections.Generic;

/// <summary>
/// One challenge tower shop slot. Columns: SlotNum, ItTp, ItIdx, ItNum, ItCost.
/// </summary>
public class ChallengeTowerShopItemData
{
	public int SlotNum { get; private set; }
	public int ItTp { get; private set; }
	public int ItIdx { get; private set; }
	public int ItNum { get; private set; }
	public int ItCost { get; private set; }

	public ChallengeTowerShopItemData( List<object> v )
	{
		SlotNum = Convert.ToInt32( v[0] );
		ItTp = Convert.ToInt32( v[1] );
		ItIdx = Convert.ToInt32( v[2] );
		ItNum = Convert.ToInt32( v[3] );
		ItCost = Convert.ToInt32( v[4] );
	}
}
