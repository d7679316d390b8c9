/*
 * Sorts ItemIconData by a grade read from the table data for its type, then by type, then by the
 * count the user holds, each highest first, and last by ascending tableID. Grades come from
 * TableDataManager and counts from UserMain, and both are looked up again on every comparison.
 */
using System.Collections.Generic;

public class ItemIconDataCompare : IComparer<ItemIconData>
{
	public int Compare(ItemIconData x, ItemIconData y)
	{
		return sort_Type(x, y);
	}

	private int sort_Type(ItemIconData x, ItemIconData y)
	{
		// Each helper can run twice for the same key, repeating its table or user lookup.
		if (get_Grade(y) > get_Grade(x))
		{
			return 1;
		}
		if (get_Grade(y) < get_Grade(x))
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
		if (get_HaveNum(y) > get_HaveNum(x))
		{
			return 1;
		}
		if (get_HaveNum(y) < get_HaveNum(x))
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
	/// Only PmtMtr, UpMtr and EtcIt read a grade from a table. Every other type gets 0, so it falls
	/// after any item with a positive grade.
	/// </summary>
	private int get_Grade(ItemIconData _data)
	{
		switch (_data.type)
		{
		case MoneyType.PmtMtr:
			return TableDataManager.instance.get_UpgradeUnitMatTableData(_data.tableID).matGrade;
		case MoneyType.UpMtr:
			return TableDataManager.instance.get_EquipmentMatTableData(_data.tableID).gradeNum;
		case MoneyType.EtcIt:
			return TableDataManager.instance.get_EtcItemTableData(_data.tableID).grade;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Counts come from UserMain for the same three types; any other type counts as 0.
	/// </summary>
	private int get_HaveNum(ItemIconData _data)
	{
		switch (_data.type)
		{
		case MoneyType.PmtMtr:
			return UserMain.instance.get_UpgradeUnitMatCount(_data.tableID);
		case MoneyType.UpMtr:
			return UserMain.instance.get_EquipmentMatCount(_data.tableID);
		case MoneyType.EtcIt:
			return UserMain.instance.get_EtcItemCount(_data.tableID);
		default:
			return 0;
		}
	}
}
