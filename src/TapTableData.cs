using System;
using System.Collections.Generic;

/// <summary>
/// One tap skill row. Columns: TapIdx, TapNm, TapInfo (text with {0} for the value),
/// Value (at level 0), LvUpValue (added a level).
/// </summary>
public class TapTableData
{
	public int TapIdx { get; private set; }
	public string TapNm { get; private set; }
	string m_sInfo;
	int m_nValue, m_nLvUpValue;

	public TapTableData( List<object> v )
	{
		TapIdx = Convert.ToInt32( v[0] );
		TapNm = Convert.ToString( v[1] );
		m_sInfo = Convert.ToString( v[2] );
		m_nValue = Convert.ToInt32( v[3] );
		m_nLvUpValue = Convert.ToInt32( v[4] );
	}

	public int get_Value( int _lv )
	{
		return m_nValue + m_nLvUpValue * _lv;
	}

	public string get_SkillText( float _value )
	{
		return string.Format( m_sInfo, _value );
	}
}
