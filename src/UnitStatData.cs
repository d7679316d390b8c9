using System.Collections.Generic;

/// <summary>
/// A snapshot of a unit's shown stats, to list what changed between two snapshots.
/// </summary>
public class UnitStatData
{
	static readonly StatType[] s_Types = { StatType.MaxHp, StatType.AD, StatType.AP, StatType.AdDefence, StatType.ApDefence, StatType.Cri, StatType.AdAvoid, StatType.ApAvoid };
	int[] m_aValue;

	public UnitStatData( UnitData _data )
	{
		m_aValue = new int[] { _data.maxHp, _data.AD, _data.AP, _data.AdDefence, _data.ApDefence, _data.cri, _data.adAvoid, _data.apAvoid };
	}

	/// <summary>
	/// One line "stat +n" for each stat that differs from the earlier snapshot.
	/// </summary>
	public List<string> get_StatList( UnitStatData _pre )
	{
		List<string> ret = new List<string>();
		for( int i = 0; i < s_Types.Length; ++i )
		{
			int diff = m_aValue[i] - ( _pre != null ? _pre.m_aValue[i] : 0 );
			if( diff != 0 )
				ret.Add( string.Format( TextData.StatInfoText[0], TextData.StatTypeText[(int)s_Types[i]], string.Format( TextData.StatInfoText[diff > 0 ? 4 : 5], System.Math.Abs( diff ) ) ) );
		}
		return ret;
	}
}
