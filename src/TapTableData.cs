using System;
using System.Collections.Generic;

/// <summary>
/// One tap skill row. Columns: TapIdx, TapNm, TapInfo (text with {0} for the value).
/// </summary>
public class TapTableData
{
	public int TapIdx { get; private set; }
	public string TapNm { get; private set; }
	string m_sInfo;

	public TapTableData( List<object> v )
	{
		TapIdx = Convert.ToInt32( v[0] );
		TapNm = Convert.ToString( v[1] );
		m_sInfo = Convert.ToString( v[2] );
	}

	public string get_SkillText( float _value )
	{
		return string.Format( m_sInfo, _value );
	}
}
