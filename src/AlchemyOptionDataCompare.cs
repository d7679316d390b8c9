/*
 * Sorts AlchemyOptionData by Option, smallest first; equal Option values compare as 0.
 */
using System.Collections.Generic;

public class AlchemyOptionDataCompare : IComparer<AlchemyOptionData>
{
	public int Compare(AlchemyOptionData _x, AlchemyOptionData _y)
	{
		if (_x.Option < _y.Option)
		{
			return -1;
		}
		if (_x.Option > _y.Option)
		{
			return 1;
		}
		return 0;
	}
}
