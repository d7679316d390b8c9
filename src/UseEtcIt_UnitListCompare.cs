/*
 * Sorts UseExpItemUnit_CardObj cards by a chain of level, upgrade and evolution keys, led by
 * whichever key the constructor's SortType names. The direction comes from the constructor flag,
 * stored inverted, so a caller value of true means ascending. Fixed tiebreaks follow: piece
 * highest first, then unitTableID ascending. The Index type sorts by table ID ascending.
 */
using System.Collections.Generic;

public class UseEtcIt_UnitListCompare : IComparer<UseExpItemUnit_CardObj>
{
	private SortType sortType;

	private bool sortFlag;

	public UseEtcIt_UnitListCompare(SortType _type, bool _flag)
	{
		sortType = _type;
		// Stored inverted, so a stored true puts higher stat values first.
		sortFlag = !_flag;
	}

	public int Compare(UseExpItemUnit_CardObj x, UseExpItemUnit_CardObj y)
	{
		int result = 0;
		// A SortType with no case returns 0, so all cards tie.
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
	/// Compares level, then evolutionNum, then upgradeNum under the flag. For example, with stored
	/// flag false, x at level 3 against y at level 6 returns -1, so the lower level comes first.
	/// </summary>
	private int sort_Level(UseExpItemUnit_CardObj x, UseExpItemUnit_CardObj y, bool _flag)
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
		// Piece sorts larger first whatever the flag says.
		if (y.m_Data.piece > x.m_Data.piece)
		{
			return 1;
		}
		if (y.m_Data.piece < x.m_Data.piece)
		{
			return -1;
		}
		// The final tiebreak is ascending unitTableID.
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
	/// Compares upgradeNum first, then level, then evolutionNum, all under the flag, then the fixed
	/// piece and unitTableID tiebreaks.
	/// </summary>
	private int sort_Upgrade(UseExpItemUnit_CardObj x, UseExpItemUnit_CardObj y, bool _flag)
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
	/// Compares evolutionNum first, then level, then upgradeNum, all under the flag, then the fixed
	/// piece and unitTableID tiebreaks.
	/// </summary>
	private int sort_Evolution(UseExpItemUnit_CardObj x, UseExpItemUnit_CardObj y, bool _flag)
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
	/// Ascending tableID read from m_TableData; the flag is ignored.
	/// </summary>
	private int sort_Index(UseExpItemUnit_CardObj x, UseExpItemUnit_CardObj y)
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
