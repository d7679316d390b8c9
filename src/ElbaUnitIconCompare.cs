/*
 * Sorts ElbaUnitIconObj wrappers by the unit data held in their unitIconObj. The SortType given to
 * the constructor fixes which of three orderings Compare uses. Each ordering falls back to
 * ascending tableID when its main keys tie. A SortType with no case makes every pair compare
 * equal, which leaves the order to the sort.
 */
using System.Collections.Generic;

public class ElbaUnitIconCompare : IComparer<ElbaUnitIconObj>
{
	/// <summary>
	/// Set once in the constructor, so one comparer instance always applies the same ordering.
	/// </summary>
	private SortType m_Type;

	public ElbaUnitIconCompare(SortType _type)
	{
		m_Type = _type;
	}

	public int Compare(ElbaUnitIconObj x, ElbaUnitIconObj y)
	{
		switch (m_Type)
		{
		case SortType.Power:
			return sort_Power(x, y);
		case SortType.Lv:
			return sort_Grade(x, y);
		// SortType.Index selects the attack-range ordering, not an ID ordering.
		case SortType.Index:
			return sort_AtkRange(x, y);
		default:
			return 0;
		}
	}

	/// <summary>
	/// Compares level, then evolutionNum, then upgradeNum, each highest first. For example, level 5
	/// against level 3 returns -1 for the level-5 x, so that unit comes first. The power field is
	/// not read here.
	/// </summary>
	private int sort_Power(ElbaUnitIconObj x, ElbaUnitIconObj y)
	{
		if (y.unitIconObj.m_Data.level > x.unitIconObj.m_Data.level)
		{
			return 1;
		}
		if (y.unitIconObj.m_Data.level < x.unitIconObj.m_Data.level)
		{
			return -1;
		}
		if (y.unitIconObj.m_Data.evolutionNum > x.unitIconObj.m_Data.evolutionNum)
		{
			return 1;
		}
		if (y.unitIconObj.m_Data.evolutionNum < x.unitIconObj.m_Data.evolutionNum)
		{
			return -1;
		}
		if (y.unitIconObj.m_Data.upgradeNum > x.unitIconObj.m_Data.upgradeNum)
		{
			return 1;
		}
		if (y.unitIconObj.m_Data.upgradeNum < x.unitIconObj.m_Data.upgradeNum)
		{
			return -1;
		}
		// The tableID checks are flipped compared with the stat checks, so lower IDs come first
		// among full ties.
		if (y.unitIconObj.tableID < x.unitIconObj.tableID)
		{
			return 1;
		}
		if (y.unitIconObj.tableID > x.unitIconObj.tableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Higher m_GradeCompare first, then ascending tableID.
	/// </summary>
	private int sort_Grade(ElbaUnitIconObj x, ElbaUnitIconObj y)
	{
		if (y.unitIconObj.m_GradeCompare > x.unitIconObj.m_GradeCompare)
		{
			return 1;
		}
		if (y.unitIconObj.m_GradeCompare < x.unitIconObj.m_GradeCompare)
		{
			return -1;
		}
		if (y.unitIconObj.tableID < x.unitIconObj.tableID)
		{
			return 1;
		}
		if (y.unitIconObj.tableID > x.unitIconObj.tableID)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// The signs are reversed from the other orderings, so shorter attackRange comes first. For
	/// example, x with range 1 against y with range 3 returns -1. Equal ranges fall back to
	/// ascending tableID.
	/// </summary>
	private int sort_AtkRange(ElbaUnitIconObj x, ElbaUnitIconObj y)
	{
		if (y.unitIconObj.m_Data.unitTableData.attackRange > x.unitIconObj.m_Data.unitTableData.attackRange)
		{
			return -1;
		}
		if (y.unitIconObj.m_Data.unitTableData.attackRange < x.unitIconObj.m_Data.unitTableData.attackRange)
		{
			return 1;
		}
		if (y.unitIconObj.tableID < x.unitIconObj.tableID)
		{
			return 1;
		}
		if (y.unitIconObj.tableID > x.unitIconObj.tableID)
		{
			return -1;
		}
		return 0;
	}
}
