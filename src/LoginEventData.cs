using System.Collections.Generic;

/// <summary>
/// Attendance event. Row: [index, title code, start, end, rewards, state]; the state
/// (KEventComSta) tells whether today's reward waits (Complete) or was taken (RewardCom).
/// </summary>
public class LoginEventData : GSEventData
{
	public LoginEventData( KEventType _type ) : base( _type )
	{
	}

	public override void InitEventData( List<object> _values, EventTitleData _titleData )
	{
		base.InitEventData( _values, _titleData );
		if( _values.Count > 5 )
			updateEventState( (KEventComSta)System.Convert.ToInt32( _values[5] ) );
	}
}
