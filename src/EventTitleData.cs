using System;
using System.Collections.Generic;

/// <summary>
/// Texts of an event title code. Row: [code, title, text, URL].
/// </summary>
public class EventTitleData
{
	public int code;
	public string title;
	public string text;
	public string URL;

	public EventTitleData( List<object> _values )
	{
		code = Convert.ToInt32( _values[0] );
		title = Convert.ToString( _values[1] );
		text = Convert.ToString( _values[2] );
		URL = _values.Count > 3 ? Convert.ToString( _values[3] ) : string.Empty;
	}
}
