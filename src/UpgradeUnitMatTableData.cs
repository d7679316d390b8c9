using System;
using System.Collections.Generic;

/// <summary>
/// One unit promotion material row. Columns: tableID, name, matGrade, limitLevel, STR, DEX, INT, CON,
/// eventID, bMake (0/1), upgradeCost, sellPrice, storeGold, storeGoBell, recipe [[matID, matNum], ...].
/// Higher materials, recipes and drop stages are linked in by TableDataManager.
/// </summary>
public class UpgradeUnitMatTableData
{
	public int tableID { get; private set; }
	public string name { get; private set; }
	public int matGrade { get; private set; }
	public int limitLevel { get; private set; }
	public int STR { get; private set; }
	public int DEX { get; private set; }
	public int INT { get; private set; }
	public int CON { get; private set; }
	public int eventID { get; private set; }
	public bool bMake { get; private set; }
	int m_nUpgradeCost;
	int m_nSellPrice;
	public int storeGold { get; private set; }
	public int storeGoBell { get; private set; }
	public int[] aMatID { get; private set; }
	public int[] aMatNum { get; private set; }

	public List<int> highMatList = new List<int>();
	public List<int> recipeList = new List<int>();
	public List<StageData> dropStageList = new List<StageData>();

	public UpgradeUnitMatTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		name = Convert.ToString( v[i++] );
		matGrade = Convert.ToInt32( v[i++] );
		limitLevel = Convert.ToInt32( v[i++] );
		STR = Convert.ToInt32( v[i++] );
		DEX = Convert.ToInt32( v[i++] );
		INT = Convert.ToInt32( v[i++] );
		CON = Convert.ToInt32( v[i++] );
		eventID = Convert.ToInt32( v[i++] );
		bMake = Convert.ToInt32( v[i++] ) != 0;
		m_nUpgradeCost = Convert.ToInt32( v[i++] );
		m_nSellPrice = Convert.ToInt32( v[i++] );
		storeGold = Convert.ToInt32( v[i++] );
		storeGoBell = Convert.ToInt32( v[i++] );
		List<int[]> mats = TableDataManager.get_PairList( v[i++] );
		aMatID = new int[ mats.Count ];
		aMatNum = new int[ mats.Count ];
		for( int n = 0; n < mats.Count; ++n )
		{
			aMatID[n] = mats[n][0];
			aMatNum[n] = mats[n][1];
		}
	}

	public int get_UpgradeCost() { return m_nUpgradeCost; }
	public int get_SellPrice() { return m_nSellPrice; }

	/// <summary>
	/// True when every recipe material is held in the needed number.
	/// </summary>
	public bool check_MakeNoCombine()
	{
		for( int i = 0; i < aMatID.Length; ++i )
			if( aMatID[i] != 0 && UserMain.instance.get_UpgradeUnitMatCount( aMatID[i] ) < aMatNum[i] )
				return false;
		return true;
	}

	public void clear_LinkData()
	{
		highMatList.Clear();
		recipeList.Clear();
		dropStageList.Clear();
	}
}
