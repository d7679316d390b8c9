using System;
using System.Collections.Generic;

/// <summary>
/// One Elba room buff. Columns: idx, elbaBuffType, value, infoText (with {0} for the value).
/// </summary>
public class ElbaBuffTableData
{
	public int idx { get; private set; }
	public ElbaBuffType elbaBuffType { get; private set; }
	public int value { get; private set; }
	public string infoText { get; private set; }

	public ElbaBuffTableData( List<object> v )
	{
		idx = Convert.ToInt32( v[0] );
		elbaBuffType = (ElbaBuffType)Convert.ToInt32( v[1] );
		value = Convert.ToInt32( v[2] );
		infoText = Convert.ToString( v[3] );
	}
}
