using System;
using System.Collections.Generic;

/// <summary>
/// One event reward or cost: item type, index and count.
/// </summary>
public class EventRewardData
{
	public int ItTp;
	public int ItIdx;
	public int ItNum;

	public EventRewardData( int _itTp, int _itIdx, int _itNum )
	{
		ItTp = _itTp;
		ItIdx = _itIdx;
		ItNum = _itNum;
	}

	/// <summary>
	/// [[type, index, count], ...]
	/// </summary>
	public static List<EventRewardData> get_List( object _value )
	{
		List<EventRewardData> ret = new List<EventRewardData>();
		List<object> lst = _value as List<object>;
		if( lst == null )	return ret;
		for( int i = 0; i < lst.Count; ++i )
		{
			List<object> one = (List<object>)lst[i];
			ret.Add( new EventRewardData( Convert.ToInt32( one[0] ), Convert.ToInt32( one[1] ), Convert.ToInt32( one[2] ) ) );
		}
		return ret;
	}
}
