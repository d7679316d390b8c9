using System.Collections.Generic;

/// <summary>
/// Attendance event. Row: [index, title code, start, end, rewards].
/// </summary>
public class LoginEventData : GSEventData
{
	public LoginEventData( KEventType _type ) : base( _type )
	{
	}
}
