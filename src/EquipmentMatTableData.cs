/*
 * Turns one material row into a record that callers can only read. The constructor reads the
 * columns in order through a running index and splits the recipe pairs into two parallel arrays.
 * The costs stay behind getters. The two link lists start empty, and clear_LinkData empties them
 * again.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One equipment material row. Columns: tableID, name, groupNum, typeNum, gradeNum, isPiece (0/1),
/// bMake (0/1), upgradeCost, sellPrice, recipe [[matID, matCount], ...].
/// Drop stages and the equipment made from it are linked in by TableDataManager.
/// </summary>
public class EquipmentMatTableData
{
	public int tableID { get; private set; }
	public string name { get; private set; }
	public int groupNum { get; private set; }
	public int typeNum { get; private set; }
	public int gradeNum { get; private set; }
	public bool isPiece { get; private set; }
	public bool bMake { get; private set; }
	int m_nUpgradeCost;
	int m_nSellPrice;
	public int[] matID { get; private set; }
	public int[] matCount { get; private set; }

	public List<StageData> dropStageList = new List<StageData>();
	public List<int> highEquipmentList = new List<int>();

	public EquipmentMatTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		name = Convert.ToString( v[i++] );
		groupNum = Convert.ToInt32( v[i++] );
		typeNum = Convert.ToInt32( v[i++] );
		gradeNum = Convert.ToInt32( v[i++] );
		// Any nonzero value counts as true, not only 1; bMake is read the same way.
		isPiece = Convert.ToInt32( v[i++] ) != 0;
		bMake = Convert.ToInt32( v[i++] ) != 0;
		m_nUpgradeCost = Convert.ToInt32( v[i++] );
		m_nSellPrice = Convert.ToInt32( v[i++] );
		// Each pair fills matID[n] and matCount[n] at the same n, so both arrays have the pair
		// count and an empty recipe gives empty arrays; for example [[5,2],[7,1]] gives matID
		// {5,7} and matCount {2,1}.
		List<int[]> mats = TableDataManager.get_PairList( v[i++] );
		matID = new int[ mats.Count ];
		matCount = new int[ mats.Count ];
		for( int n = 0; n < mats.Count; ++n )
		{
			matID[n] = mats[n][0];
			matCount[n] = mats[n][1];
		}
	}

	public int get_UpgradeCost() { return m_nUpgradeCost; }
	public int get_SellPrice() { return m_nSellPrice; }

	public void clear_LinkData()
	{
		dropStageList.Clear();
		highEquipmentList.Clear();
	}
}
