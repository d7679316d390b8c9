/*
 * Turns one equipment table row, a list of column values in fixed order, into the item's settings,
 * stat options and upgrade materials, read with a running index. check_MakeNoCombine later
 * compares those materials with the counts the player holds in UserMain.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One equipment row. Columns: tableID, name, equipmentType, grade, needLevel, nextTableID,
/// upgradeCost, alchemySlotCnt, aOption [[statType, statNum], ...], aUpgradeMat [[matID, matCount], ...].
/// </summary>
public class EquipmentTableData
{
	public class Option
	{
		public StatType statType;
		public float statNum;
	}
	public class UpgradeMat
	{
		public int matID;
		public int matCount;
	}

	public int tableID { get; private set; }
	public string name { get; private set; }
	public EquipmentType equipmentType { get; private set; }
	public EquipmentGrade grade { get; private set; }
	public int needLevel { get; private set; }
	public int nextTableID { get; private set; }
	/// <summary>
	/// Upgrade cost and alchemy slot count have no properties and are read only through
	/// get_UpgradeCost and AlchemySlotCnt.
	/// </summary>
	int m_nUpgradeCost;
	int m_nAlchemySlotCnt;
	public Option[] aOption { get; private set; }
	public UpgradeMat[] aUpgradeMat { get; private set; }

	public EquipmentTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		name = Convert.ToString( v[i++] );
		equipmentType = (EquipmentType)Convert.ToInt32( v[i++] );
		grade = (EquipmentGrade)Convert.ToInt32( v[i++] );
		needLevel = Convert.ToInt32( v[i++] );
		nextTableID = Convert.ToInt32( v[i++] );
		m_nUpgradeCost = Convert.ToInt32( v[i++] );
		m_nAlchemySlotCnt = Convert.ToInt32( v[i++] );
		// In each pair from TableDataManager.get_PairList, [0] is a stat type id and [1] an
		// integer amount that becomes the float statNum. For example, [3, 15] gives stat type 3
		// with 15.
		List<int[]> opts = TableDataManager.get_PairList( v[i++] );
		aOption = new Option[ opts.Count ];
		for( int n = 0; n < opts.Count; ++n )
			aOption[n] = new Option { statType = (StatType)opts[n][0], statNum = opts[n][1] };
		List<int[]> mats = TableDataManager.get_PairList( v[i++] );
		aUpgradeMat = new UpgradeMat[ mats.Count ];
		for( int n = 0; n < mats.Count; ++n )
			aUpgradeMat[n] = new UpgradeMat { matID = mats[n][0], matCount = mats[n][1] };
	}

	public int get_UpgradeCost() { return m_nUpgradeCost; }
	public int AlchemySlotCnt() { return m_nAlchemySlotCnt; }

	/// <summary>
	/// True when every material is held in the needed number, so nothing has to be crafted first.
	/// </summary>
	public bool check_MakeNoCombine()
	{
		for( int i = 0; i < aUpgradeMat.Length; ++i )
			if( aUpgradeMat[i].matID != 0 && UserMain.instance.get_EquipmentMatCount( aUpgradeMat[i].matID ) < aUpgradeMat[i].matCount )
				return false;
		return true;
	}
}
