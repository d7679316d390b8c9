/*
 * Sorts free-company unit icons by unitData.STR, highest first. Equal STR values return 0 and get
 * no further tiebreak.
 */
using System.Collections.Generic;

public class FreeCompanyIconCompare : IComparer<FreeCompanyUnit_IconObj>
{
	public int Compare(FreeCompanyUnit_IconObj x, FreeCompanyUnit_IconObj y)
	{
		if (x.unitData.STR < y.unitData.STR)
		{
			return 1;
		}
		if (x.unitData.STR > y.unitData.STR)
		{
			return -1;
		}
		return 0;
	}
}
