using System;
using System.Collections.Generic;

/// <summary>
/// Mission event. Row: [index, title code, start, end, goal count, rewards]. Progress comes later.
/// </summary>
public class MissionEventData : GSEventData
{
	public int nGlCount;
	public int nCount;

	public MissionEventData( KEventType _type ) : base( _type )
	{
	}

	public override void InitEventData( List<object> _values, EventTitleData _titleData )
	{
		int i = 0;
		nIDX = Convert.ToInt32( _values[i++] );
		nTitleCode = Convert.ToInt32( _values[i++] );
		i = read_Period( _values, i );
		nGlCount = Convert.ToInt32( _values[i++] );
		read_Rewards( _values, i );
		set_TitleData( _titleData );
		m_ComSta = KEventComSta.Run;
		updateEventState();
	}

	/// <summary>
	/// The event tab a mission event is shown under: its title code and period.
	/// </summary>
	public string get_MissionEventKey()
	{
		return nTitleCode + "_" + StartTime.Ticks + "_" + EndTime.Ticks;
	}

	public void updateMissionEventData( int _count )
	{
		nCount = _count;
		if( m_ComSta == KEventComSta.Run && nCount >= nGlCount )
			m_ComSta = KEventComSta.Complete;
	}
}
