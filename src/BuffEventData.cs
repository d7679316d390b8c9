using System.Collections.Generic;

/// <summary>
/// Buff event, read from keyed data (EvIdx, EvTitCd, Event_Stime, Event_Etime).
/// </summary>
public class BuffEventData : GSEventData
{
	public BuffEventData( KEventType _type ) : base( _type )
	{
	}
}
