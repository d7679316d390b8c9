/*
 * Sorts town defence records by attackTime, latest first; equal times compare as 0.
 */
using System.Collections.Generic;

public class TownDefenceDataCompare : IComparer<TownDefenceData>
{
	public int Compare(TownDefenceData x, TownDefenceData y)
	{
		if (x.attackTime < y.attackTime)
		{
			return 1;
		}
		if (x.attackTime > y.attackTime)
		{
			return -1;
		}
		return 0;
	}
}
