using System;
using System.Collections.Generic;

/// <summary>
/// The six promotion materials of a grow type at one upgrade number. Columns: tableID, growType,
/// upgradeNum, goldNum, aMatID [json, 6 ids].
/// </summary>
public class UpgradeUnitMatRecipeTableData
{
	public int tableID { get; private set; }
	public int growType { get; private set; }
	public int upgradeNum { get; private set; }
	public int goldNum { get; private set; }
	public int[] aMatID { get; private set; }

	public UpgradeUnitMatRecipeTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		growType = Convert.ToInt32( v[i++] );
		upgradeNum = Convert.ToInt32( v[i++] );
		goldNum = Convert.ToInt32( v[i++] );
		aMatID = TableDataManager.get_IntArray( v[i++], 6 );
	}
}
