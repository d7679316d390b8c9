/*
 * Sorts chat entries newest first. Each entry is a List<object> whose last element holds a
 * timestamp string, which TimeManager.ParseExact parses.
 */
using System;
using System.Collections.Generic;

public class ChatDataListCompare : IComparer<object>
{
	public int Compare(object x, object y)
	{
		return sort_DateTime((List<object>)x, (List<object>)y);
	}

	private int sort_DateTime(List<object> x, List<object> y)
	{
		// The timestamp is read from the last slot, so every list passed in must have at least one
		// element.
		DateTime dateTime = TimeManager.instance.ParseExact(Convert.ToString(x[x.Count - 1]));
		DateTime dateTime2 = TimeManager.instance.ParseExact(Convert.ToString(y[y.Count - 1]));
		// A later y returns 1 and puts x after it, which gives descending time order.
		if (dateTime2 > dateTime)
		{
			return 1;
		}
		if (dateTime2 < dateTime)
		{
			return -1;
		}
		return 0;
	}
}
