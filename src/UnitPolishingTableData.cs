using System;
using System.Collections.Generic;

/// <summary>
/// Polishing caps of a grow type at an evolution number. Columns: growType, evolNum,
/// statTypeList [json], optionMaxList [json].
/// </summary>
public class UnitPolishingTableData
{
	public int growType { get; private set; }
	public int evolNum { get; private set; }
	public List<StatType> statTypeList = new List<StatType>();
	public List<int> optionMaxList = new List<int>();

	public UnitPolishingTableData( List<object> v )
	{
		growType = Convert.ToInt32( v[0] );
		evolNum = Convert.ToInt32( v[1] );
		int[] types = TableDataManager.get_IntArray( v[2] );
		for( int i = 0; i < types.Length; ++i )
			statTypeList.Add( (StatType)types[i] );
		optionMaxList.AddRange( TableDataManager.get_IntArray( v[3] ) );
	}
}
