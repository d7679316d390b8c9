/*
 * Sorts shop entries by isEventItem and then isSale, higher values first. Next it places SoStn
 * items ahead of other types, and last it orders by shopIDX, higher first.
 */
using System.Collections.Generic;

public class ShopListItemCompare : IComparer<ShopListItem>
{
	public int Compare(ShopListItem x, ShopListItem y)
	{
		return sort_Type(x, y);
	}

	private int sort_Type(ShopListItem x, ShopListItem y)
	{
		if (y.isEventItem > x.isEventItem)
		{
			return 1;
		}
		if (y.isEventItem < x.isEventItem)
		{
			return -1;
		}
		if (y.isSale > x.isSale)
		{
			return 1;
		}
		if (y.isSale < x.isSale)
		{
			return -1;
		}
		// When both items are SoStn, or neither is, both checks are skipped and shopIDX decides.
		if (y.itemType == MoneyType.SoStn && x.itemType != MoneyType.SoStn)
		{
			return 1;
		}
		if (y.itemType != MoneyType.SoStn && x.itemType == MoneyType.SoStn)
		{
			return -1;
		}
		if (y.shopIDX > x.shopIDX)
		{
			return 1;
		}
		if (y.shopIDX < x.shopIDX)
		{
			return -1;
		}
		return 0;
	}
}
