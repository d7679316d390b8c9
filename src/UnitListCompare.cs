/*
 * Sorts unit cards by level, upgrade or evolution, using the other two as follow-up keys, or by
 * table index. The constructor inverts the caller's flag, so true from the caller gives ascending
 * stats and false gives descending. The flag steers only the stat keys. Piece count then sorts
 * highest first and unitTableID ascending whatever the flag, and the index key always runs
 * ascending.
 */
using System.Collections.Generic;

public class UnitListCompare : IComparer<Unit_CardObj>
{
	private SortType sortType;

	private bool sortFlag;

	public UnitListCompare(SortType _type, bool _flag)
	{
		sortType = _type;
		// After inversion, a stored true means higher stat values sort first.
		sortFlag = !_flag;
	}

	public int Compare(Unit_CardObj x, Unit_CardObj y)
	{
		int result = 0;
		// A SortType with no case leaves result at 0, so all cards compare equal.
		switch (sortType)
		{
		case SortType.Lv:
			result = sort_Level(x, y, sortFlag);
			break;
		case SortType.Upgrade:
			result = sort_Upgrade(x, y, sortFlag);
			break;
		case SortType.Evolution:
			result = sort_Evolution(x, y, sortFlag);
			break;
		case SortType.Index:
			result = sort_Index(x, y);
			break;
		}
		return result;
	}

	/// <summary>
	/// Keys run in the order level, evolutionNum, upgradeNum. For example, with stored flag true, x
	/// at level 7 and y at level 9 returns 1, so the level-9 card comes first.
	/// </summary>
	private int sort_Level(Unit_CardObj x, Unit_CardObj y, bool _flag)
	{
		if (y.m_Data.level > x.m_Data.level)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.level < x.m_Data.level)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.evolutionNum > x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.evolutionNum < x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.upgradeNum > x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.upgradeNum < x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		// Piece ignores the flag and always puts larger counts first.
		if (y.m_Data.piece > x.m_Data.piece)
		{
			return 1;
		}
		if (y.m_Data.piece < x.m_Data.piece)
		{
			return -1;
		}
		// The last tiebreak is ascending unitTableID, also independent of the flag.
		if (y.m_Data.unitTableID < x.m_Data.unitTableID)
		{
			return 1;
		}
		if (y.m_Data.unitTableID > x.m_Data.unitTableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same keys and flag handling, in the order upgradeNum, level, evolutionNum, then piece and
	/// unitTableID.
	/// </summary>
	private int sort_Upgrade(Unit_CardObj x, Unit_CardObj y, bool _flag)
	{
		if (y.m_Data.upgradeNum > x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.upgradeNum < x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.level > x.m_Data.level)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.level < x.m_Data.level)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.evolutionNum > x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.evolutionNum < x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.piece > x.m_Data.piece)
		{
			return 1;
		}
		if (y.m_Data.piece < x.m_Data.piece)
		{
			return -1;
		}
		if (y.m_Data.unitTableID < x.m_Data.unitTableID)
		{
			return 1;
		}
		if (y.m_Data.unitTableID > x.m_Data.unitTableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same keys and flag handling, in the order evolutionNum, level, upgradeNum, then piece and
	/// unitTableID.
	/// </summary>
	private int sort_Evolution(Unit_CardObj x, Unit_CardObj y, bool _flag)
	{
		if (y.m_Data.evolutionNum > x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.evolutionNum < x.m_Data.evolutionNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.level > x.m_Data.level)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.level < x.m_Data.level)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.upgradeNum > x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.m_Data.upgradeNum < x.m_Data.upgradeNum)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		if (y.m_Data.piece > x.m_Data.piece)
		{
			return 1;
		}
		if (y.m_Data.piece < x.m_Data.piece)
		{
			return -1;
		}
		if (y.m_Data.unitTableID < x.m_Data.unitTableID)
		{
			return 1;
		}
		if (y.m_Data.unitTableID > x.m_Data.unitTableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Ascending tableID read from m_TableData rather than m_Data.unitTableID; the flag is not
	/// used.
	/// </summary>
	private int sort_Index(Unit_CardObj x, Unit_CardObj y)
	{
		if (y.m_TableData.tableID < x.m_TableData.tableID)
		{
			return 1;
		}
		if (y.m_TableData.tableID > x.m_TableData.tableID)
		{
			return -1;
		}
		return 0;
	}
}
