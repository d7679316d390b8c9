using System;
using System.Collections.Generic;

/// <summary>
/// Shop price of an equipment material by grade. Columns: gradeNum, gold, goBell.
/// </summary>
public class EquipmentEvolutionTableData
{
	public int gradeNum { get; private set; }
	public int gold { get; private set; }
	public int goBell { get; private set; }

	public EquipmentEvolutionTableData( List<object> v )
	{
		gradeNum = Convert.ToInt32( v[0] );
		gold = Convert.ToInt32( v[1] );
		goBell = Convert.ToInt32( v[2] );
	}
}
