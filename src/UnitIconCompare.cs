/*
 * Sorts unit icons by the key the constructor's SortType fixes. The choices are level progress,
 * grade, attack range with job, one stat, battle power, or a tutorial order. Most keys run highest
 * first and end with ascending tableID, so distinct units rarely tie. The attack-range key runs
 * ascending. A SortType with no case makes every pair equal.
 */
using System;
using System.Collections.Generic;

public class UnitIconCompare : IComparer<Unit_IconObj>
{
	private SortType m_Type;

	public UnitIconCompare(SortType _type)
	{
		m_Type = _type;
	}

	public int Compare(Unit_IconObj x, Unit_IconObj y)
	{
		switch (m_Type)
		{
		case SortType.Power:
			return sort_Power(x, y);
		case SortType.Lv:
			return sort_Grade(x, y);
		// SortType.Index selects the attack-range ordering, not a plain ID ordering.
		case SortType.Index:
			return sort_AtkRange(x, y);
		case SortType.CON:
			return sort_CON(x, y);
		case SortType.INT:
			return sort_INT(x, y);
		case SortType.DEX:
			return sort_DEX(x, y);
		case SortType.Tuto:
			return sort_TUTO(x, y);
		case SortType.BattlePoint:
			return sort_BattlePoint(x, y);
		default:
			return 0;
		}
	}

	/// <summary>
	/// Higher CON first, then ascending tableID. sort_INT and sort_DEX follow the same pattern with
	/// their own stat.
	/// </summary>
	private int sort_CON(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.CON > x.m_Data.CON)
		{
			return 1;
		}
		if (y.m_Data.CON < x.m_Data.CON)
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
	/// Higher INT first, then ascending tableID.
	/// </summary>
	private int sort_INT(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.INT > x.m_Data.INT)
		{
			return 1;
		}
		if (y.m_Data.INT < x.m_Data.INT)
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
	/// Higher DEX first, then ascending tableID.
	/// </summary>
	private int sort_DEX(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.DEX > x.m_Data.DEX)
		{
			return 1;
		}
		if (y.m_Data.DEX < x.m_Data.DEX)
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
	/// Power decides first, then the level, evolutionNum and upgradeNum chain that sort_Power uses.
	/// For example, with equal power, levels 10 and 8 put the level-10 unit first.
	/// </summary>
	private int sort_BattlePoint(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.power > x.m_Data.power)
		{
			return 1;
		}
		if (y.m_Data.power < x.m_Data.power)
		{
			return -1;
		}
		if (y.m_Data.level > x.m_Data.level)
		{
			return 1;
		}
		if (y.m_Data.level < x.m_Data.level)
		{
			return -1;
		}
		if (y.m_Data.evolutionNum > x.m_Data.evolutionNum)
		{
			return 1;
		}
		if (y.m_Data.evolutionNum < x.m_Data.evolutionNum)
		{
			return -1;
		}
		if (y.m_Data.upgradeNum > x.m_Data.upgradeNum)
		{
			return 1;
		}
		if (y.m_Data.upgradeNum < x.m_Data.upgradeNum)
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
	/// Reads level, evolutionNum and upgradeNum, each highest first, then ascending tableID. The
	/// power field is not compared here.
	/// </summary>
	private int sort_Power(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.level > x.m_Data.level)
		{
			return 1;
		}
		if (y.m_Data.level < x.m_Data.level)
		{
			return -1;
		}
		if (y.m_Data.evolutionNum > x.m_Data.evolutionNum)
		{
			return 1;
		}
		if (y.m_Data.evolutionNum < x.m_Data.evolutionNum)
		{
			return -1;
		}
		if (y.m_Data.upgradeNum > x.m_Data.upgradeNum)
		{
			return 1;
		}
		if (y.m_Data.upgradeNum < x.m_Data.upgradeNum)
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
	/// Higher m_GradeCompare first, then ascending tableID.
	/// </summary>
	private int sort_Grade(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_GradeCompare > x.m_GradeCompare)
		{
			return 1;
		}
		if (y.m_GradeCompare < x.m_GradeCompare)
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
	/// Shorter attackRange first, then lower jobType value, then ascending tableID. For example, x
	/// with range 1 against y with range 3 takes the y-greater branch and returns -1, so x comes
	/// first.
	/// </summary>
	private int sort_AtkRange(Unit_IconObj x, Unit_IconObj y)
	{
		if (y.m_Data.unitTableData.attackRange > x.m_Data.unitTableData.attackRange)
		{
			return -1;
		}
		if (y.m_Data.unitTableData.attackRange < x.m_Data.unitTableData.attackRange)
		{
			return 1;
		}
		if (y.m_Data.unitTableData.jobType > x.m_Data.unitTableData.jobType)
		{
			return -1;
		}
		if (y.m_Data.unitTableData.jobType < x.m_Data.unitTableData.jobType)
		{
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
	/// Units that pass TutoUnitCheck come before all others. Within each group, tableID.CompareTo
	/// gives ascending order.
	/// </summary>
	private int sort_TUTO(Unit_IconObj x, Unit_IconObj y)
	{
		if (TutoUnitCheck(x.tableID) && !TutoUnitCheck(y.tableID))
		{
			return -1;
		}
		if (!TutoUnitCheck(x.tableID) && TutoUnitCheck(y.tableID))
		{
			return 1;
		}
		return x.tableID.CompareTo(y.tableID);
	}

	/// <summary>
	/// Matches exactly three fixed table IDs; any other ID returns false.
	/// </summary>
	private bool TutoUnitCheck(int _unittableid)
	{
		return _unittableid == 23 || _unittableid == 34 || _unittableid == 46;
	}
}
