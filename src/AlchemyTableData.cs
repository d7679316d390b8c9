using System;
using System.Collections.Generic;

/// <summary>
/// Price of an alchemy stone by grade and currency (sale and breakdown). Columns: Grade, MoneyType, Count.
/// </summary>
public class AlchemyTableData
{
	public EquipmentGrade Grade { get; private set; }
	public MoneyType MoneyType { get; private set; }
	public int Count { get; private set; }

	public AlchemyTableData( List<object> v )
	{
		Grade = (EquipmentGrade)Convert.ToInt32( v[0] );
		MoneyType = (MoneyType)Convert.ToInt32( v[1] );
		Count = Convert.ToInt32( v[2] );
	}
}
