/*
 * Sorts event button items by titleCode ascending; equal codes compare as 0.
 */
using System.Collections.Generic;

public class EventBtnListItemCompare : IComparer<EventBtnListItem>
{
	public int Compare(EventBtnListItem x, EventBtnListItem y)
	{
		if (x.titleCode > y.titleCode)
		{
			return 1;
		}
		if (x.titleCode < y.titleCode)
		{
			return -1;
		}
		return 0;
	}
}
