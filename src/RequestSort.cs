/*
 * Comparer that orders RequestData by state, then by end time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 우편 소트
/// </summary>
public class RequestSort : IComparer<RequestData>
{
	/// <summary>
	/// Lower requestState comes first; within an equal state, the later requestEndTime comes first.
	/// </summary>
	public int Compare(RequestData x, RequestData y)
	{
		if( y.requestState < x.requestState )
			return 1;
		else if( y.requestState > x.requestState )
			return -1;

		if( y.requestEndTime > x.requestEndTime )
			return 1;
		else if( y.requestEndTime < x.requestEndTime )
			return -1;
		
		return 0;
	}
}
