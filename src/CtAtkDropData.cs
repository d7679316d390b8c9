using System;
using System.Collections.Generic;

/// <summary>
/// One drop of a counter attack stage. Columns: StgIdx, ItTp, ItIdx.
/// </summary>
public class CtAtkDropData
{
	public int StgIdx { get; private set; }
	public int ItTp { get; private set; }
	public int ItIdx { get; private set; }

	public CtAtkDropData( List<object> v )
	{
		StgIdx = Convert.ToInt32( v[0] );
		ItTp = Convert.ToInt32( v[1] );
		ItIdx = Convert.ToInt32( v[2] );
	}
}
