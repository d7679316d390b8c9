/*
 * Sorts inventory item icons by the AlchemyData that UserMain looks up for each icon's tableID.
 * The AlchemySortType given at construction picks the key: grade then total value, attack value,
 * defense value or stat value. Each key reads its own slot of the copied flag array. A true flag
 * gives ascending order and false gives descending.
 */
using System.Collections.Generic;

public class InvenAlchemyCompare : IComparer<Item_IconObj>
{
	private AlchemySortType sortType;

	/// <summary>
	/// Slot 0 drives All, slot 1 Atk, slot 2 Def and slot 3 Stat. The array must reach the slot
	/// that the chosen type uses.
	/// </summary>
	private bool[] sortFlag;

	public InvenAlchemyCompare(AlchemySortType _sortType, bool[] _sortFlag)
	{
		sortType = _sortType;
		// Copying the flags means later edits to the caller's array do not change a comparer
		// already handed to a sort.
		sortFlag = new bool[_sortFlag.Length];
		for (int i = 0; i < _sortFlag.Length; i++)
		{
			sortFlag[i] = _sortFlag[i];
		}
	}

	public int Compare(Item_IconObj x, Item_IconObj y)
	{
		int result = 0;
		// Both lookups run on every comparison, before the sort type is checked.
		AlchemyData alchemy = UserMain.instance.GetAlchemyData(x.tableID, -1);
		AlchemyData alchemy2 = UserMain.instance.GetAlchemyData(y.tableID, -1);
		// An AlchemySortType with no case leaves result at 0, so all items compare equal.
		switch (sortType)
		{
		case AlchemySortType.All:
			result = SortAll(alchemy, alchemy2);
			break;
		case AlchemySortType.Atk:
			result = SortAtk(alchemy, alchemy2);
			break;
		case AlchemySortType.Def:
			result = SortDef(alchemy, alchemy2);
			break;
		case AlchemySortType.Stat:
			result = SortStat(alchemy, alchemy2);
			break;
		}
		return result;
	}

	/// <summary>
	/// Grade decides first, and TotValue is compared only when grades are equal. For example, with
	/// sortFlag[0] false, grade 3 against grade 2 returns -1, so grade 3 comes first.
	/// </summary>
	private int SortAll(AlchemyData _x, AlchemyData _y)
	{
		if (_x.Grade > _y.Grade)
		{
			if (sortFlag[0])
			{
				return 1;
			}
			return -1;
		}
		if (_x.Grade < _y.Grade)
		{
			if (sortFlag[0])
			{
				return -1;
			}
			return 1;
		}
		float xValue = _x.TotValue();
		float yValue = _y.TotValue();
		if (xValue > yValue)
		{
			if (sortFlag[0])
			{
				return 1;
			}
			return -1;
		}
		if (xValue < yValue)
		{
			if (sortFlag[0])
			{
				return -1;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Only AtkValue is compared; equal values return 0 with no tiebreak.
	/// </summary>
	private int SortAtk(AlchemyData _x, AlchemyData _y)
	{
		float xValue = _x.AtkValue();
		float yValue = _y.AtkValue();
		if (xValue > yValue)
		{
			if (sortFlag[1])
			{
				return 1;
			}
			return -1;
		}
		if (xValue < yValue)
		{
			if (sortFlag[1])
			{
				return -1;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Same pattern on DefValue, with direction taken from sortFlag[2].
	/// </summary>
	private int SortDef(AlchemyData _x, AlchemyData _y)
	{
		float xValue = _x.DefValue();
		float yValue = _y.DefValue();
		if (xValue > yValue)
		{
			if (sortFlag[2])
			{
				return 1;
			}
			return -1;
		}
		if (xValue < yValue)
		{
			if (sortFlag[2])
			{
				return -1;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Same pattern on StatValue, with direction taken from sortFlag[3].
	/// </summary>
	private int SortStat(AlchemyData _x, AlchemyData _y)
	{
		float xValue = _x.StatValue();
		float yValue = _y.StatValue();
		if (xValue > yValue)
		{
			if (sortFlag[3])
			{
				return 1;
			}
			return -1;
		}
		if (xValue < yValue)
		{
			if (sortFlag[3])
			{
				return -1;
			}
			return 1;
		}
		return 0;
	}
}
