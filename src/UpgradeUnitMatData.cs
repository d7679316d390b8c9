using System;
using System.Collections.Generic;

/// <summary>
/// A promotion material: held in the bag (row [tableID, count]) or in a unit's slot with its state.
/// </summary>
public class UpgradeUnitMatData
{
	public int tableID;
	public int count;
	public UpgradeMatState state;

	public UpgradeUnitMatData( List<object> _values )
	{
		tableID = Convert.ToInt32( _values[0] );
		count = Convert.ToInt32( _values[1] );
		state = UpgradeMatState.None;
	}

	public UpgradeUnitMatData( int _tableID, UpgradeMatState _state, int _count )
	{
		tableID = _tableID;
		state = _state;
		count = _count;
	}

	public UpgradeUnitMatTableData table
	{
		get { return TableDataManager.instance.get_UpgradeUnitMatTableData( tableID ); }
	}

	public void set_Count( int _count )
	{
		count = _count;
	}
}
