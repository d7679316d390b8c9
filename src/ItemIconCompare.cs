/*
 * Sorts item icons by a key fixed at construction: type alone, type then grade, or grade alone.
 * Each key falls back to ascending tableID, and any other SortType makes all items compare equal.
 */
using System.Collections.Generic;

public class ItemIconCompare : IComparer<Item_IconObj>
{
	private SortType m_Type;

	public ItemIconCompare(SortType _type)
	{
		m_Type = _type;
	}

	public int Compare(Item_IconObj x, Item_IconObj y)
	{
		switch (m_Type)
		{
		case SortType.Evolution:
			return sort_Type(x, y);
		case SortType.SoStone:
			return sort_TypeGrade(x, y);
		case SortType.Lv:
			return sort_Grade(x, y);
		default:
			return 0;
		}
	}

	/// <summary>
	/// Compares x against y directly, so lower type values come first, then ascending tableID.
	/// </summary>
	private int sort_Type(Item_IconObj x, Item_IconObj y)
	{
		if (x.type > y.type)
		{
			return 1;
		}
		if (x.type < y.type)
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
	/// Ascending type groups the items, and within a type a higher grade comes first.
	/// </summary>
	private int sort_TypeGrade(Item_IconObj x, Item_IconObj y)
	{
		if (x.type > y.type)
		{
			return 1;
		}
		if (x.type < y.type)
		{
			return -1;
		}
		if (y.grade > x.grade)
		{
			return 1;
		}
		if (y.grade < x.grade)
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
	/// Higher grade first, then ascending tableID.
	/// </summary>
	private int sort_Grade(Item_IconObj x, Item_IconObj y)
	{
		if (y.grade > x.grade)
		{
			return 1;
		}
		if (y.grade < x.grade)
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
