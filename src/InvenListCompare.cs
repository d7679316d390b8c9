/*
 * Sorts inventory item icons and places AnySoStn items ahead of every other type before any sort
 * key applies. The constructor stores the caller's flags inverted, so a caller value of true gives
 * ascending order and false gives descending. Slot 0 controls grade and slot 1 controls the have
 * count. The type-based keys ignore the flags, and every key ends with ascending tableID.
 */
using System.Collections.Generic;

public class InvenListCompare : IComparer<Item_IconObj>
{
	private SortType sortType;

	private bool[] sortFlag;

	public InvenListCompare(SortType _type, bool[] _flag)
	{
		sortType = _type;
		sortFlag = new bool[_flag.Length];
		for (int i = 0; i < _flag.Length; i++)
		{
			// Each flag is inverted on copy, so a stored true means higher values sort first in
			// sort_Grade and sort_Have.
			sortFlag[i] = !_flag[i];
		}
	}

	public int Compare(Item_IconObj x, Item_IconObj y)
	{
		int result = 0;
		// If only y is AnySoStn, x sorts after it; the next check handles the mirror case.
		if (y.type == MoneyType.AnySoStn && x.type != MoneyType.AnySoStn)
		{
			return 1;
		}
		if (x.type == MoneyType.AnySoStn && y.type != MoneyType.AnySoStn)
		{
			return -1;
		}
		if (x.type == MoneyType.AnySoStn && y.type == MoneyType.Alchemy)
		{
			return -1;
		}
		if (x.type == MoneyType.AnySoStn && y.type == MoneyType.TranscendStone)
		{
			return -1;
		}
		// Two AnySoStn items reach this switch and are ordered by the key like any other pair. A
		// SortType with no case returns 0.
		switch (sortType)
		{
		case SortType.Lv:
			result = sort_Grade(x, y, sortFlag);
			break;
		case SortType.Upgrade:
			result = sort_Have(x, y, sortFlag);
			break;
		case SortType.Evolution:
			result = sort_Type(x, y);
			break;
		case SortType.SoStone:
			result = sort_TypeGrade(x, y);
			break;
		}
		return result;
	}

	/// <summary>
	/// Compares grade under flag slot 0, then have under slot 1, then ascending tableID. For
	/// example, with stored _flag[0] true, x at grade 4 against y at grade 2 takes the y.grade &lt;
	/// x.grade branch and returns -1, so grade 4 comes first.
	/// </summary>
	private int sort_Grade(Item_IconObj x, Item_IconObj y, bool[] _flag)
	{
		if (y.grade > x.grade)
		{
			if (_flag[0])
			{
				return 1;
			}
			return -1;
		}
		if (y.grade < x.grade)
		{
			if (_flag[0])
			{
				return -1;
			}
			return 1;
		}
		if (y.have > x.have)
		{
			if (_flag[1])
			{
				return 1;
			}
			return -1;
		}
		if (y.have < x.have)
		{
			if (_flag[1])
			{
				return -1;
			}
			return 1;
		}
		if (y.tableID < x.tableID)
		{
			return 1;
		}
		if (y.tableID > x.tableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Uses the same keys and flag slots as sort_Grade, but compares have before grade.
	/// </summary>
	private int sort_Have(Item_IconObj x, Item_IconObj y, bool[] _flag)
	{
		if (y.have > x.have)
		{
			if (_flag[1])
			{
				return 1;
			}
			return -1;
		}
		if (y.have < x.have)
		{
			if (_flag[1])
			{
				return -1;
			}
			return 1;
		}
		if (y.grade > x.grade)
		{
			if (_flag[0])
			{
				return 1;
			}
			return -1;
		}
		if (y.grade < x.grade)
		{
			if (_flag[0])
			{
				return -1;
			}
			return 1;
		}
		if (y.tableID < x.tableID)
		{
			return 1;
		}
		if (y.tableID > x.tableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Compares the MoneyType value, higher first, then ascending tableID; the flags are not used.
	/// </summary>
	private int sort_Type(Item_IconObj x, Item_IconObj y)
	{
		if (y.type > x.type)
		{
			return 1;
		}
		if (y.type < x.type)
		{
			return -1;
		}
		if (y.tableID < x.tableID)
		{
			return 1;
		}
		if (y.tableID > x.tableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Compares grade, then type, then have, each highest first, and last ascending tableID,
	/// whatever the flags say.
	/// </summary>
	private int sort_TypeGrade(Item_IconObj x, Item_IconObj y)
	{
		if (y.grade > x.grade)
		{
			return 1;
		}
		if (y.grade < x.grade)
		{
			return -1;
		}
		if (y.type > x.type)
		{
			return 1;
		}
		if (y.type < x.type)
		{
			return -1;
		}
		if (y.have > x.have)
		{
			return 1;
		}
		if (y.have < x.have)
		{
			return -1;
		}
		if (y.tableID < x.tableID)
		{
			return 1;
		}
		if (y.tableID > x.tableID)
		{
			return -1;
		}
		return 0;
	}
}
