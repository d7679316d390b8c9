using System;
using System.Collections.Generic;

/// <summary>
/// How many of one equipment material the player holds. Row: [tableID, count].
/// </summary>
public class EquipmentMatData
{
	public int tableID;
	public int count;

	public EquipmentMatData( List<object> _values )
	{
		tableID = Convert.ToInt32( _values[0] );
		count = Convert.ToInt32( _values[1] );
	}

	public EquipmentMatData( int _tableID, int _count )
	{
		tableID = _tableID;
		count = _count;
	}

	public void set_Count( int _count )
	{
		count = _count;
	}
}
