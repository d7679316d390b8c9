using System;
using System.Collections.Generic;

/// <summary>
/// Draw chance of an alchemy grade. Columns: Grade, PowderProbability, DiaProbability (percent).
/// </summary>
public class AlchemyProbabilityData
{
	public int Grade { get; private set; }
	public float PowderProbability { get; private set; }
	public float DiaProbability { get; private set; }

	public AlchemyProbabilityData( List<object> v )
	{
		Grade = Convert.ToInt32( v[0] );
		PowderProbability = Convert.ToSingle( v[1] );
		DiaProbability = Convert.ToSingle( v[2] );
	}
}
