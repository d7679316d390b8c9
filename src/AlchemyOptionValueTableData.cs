using System;
using System.Collections.Generic;

/// <summary>
/// Value range of an alchemy option at a grade. Columns: Option, Grade, OptionMinValue, OptionMaxValue.
/// </summary>
public class AlchemyOptionValueTableData
{
	public AlchemyOption Option { get; private set; }
	public EquipmentGrade Grade { get; private set; }
	public int OptionMinValue { get; private set; }
	public int OptionMaxValue { get; private set; }

	public AlchemyOptionValueTableData( List<object> v )
	{
		Option = (AlchemyOption)Convert.ToInt32( v[0] );
		Grade = (EquipmentGrade)Convert.ToInt32( v[1] );
		OptionMinValue = Convert.ToInt32( v[2] );
		OptionMaxValue = Convert.ToInt32( v[3] );
	}
}
