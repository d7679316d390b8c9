using System;
using System.Collections.Generic;

/// <summary>
/// Purchase event (EvTp 1 is the first purchase of an item). Row: [index, title code, EvTp, ItTp,
/// ItIdx, buyFlag, start, end, rewards].
/// </summary>
public class BuyCashEventData : GSEventData
{
	public int EvTp;
	public int ItTp;
	public int ItIdx;
	public int buyFlag;

	public BuyCashEventData( KEventType _type ) : base( _type )
	{
	}

	public override void InitEventData( List<object> _values, EventTitleData _titleData )
	{
		int i = 0;
		nIDX = Convert.ToInt32( _values[i++] );
		nTitleCode = Convert.ToInt32( _values[i++] );
		EvTp = Convert.ToInt32( _values[i++] );
		ItTp = Convert.ToInt32( _values[i++] );
		ItIdx = Convert.ToInt32( _values[i++] );
		buyFlag = Convert.ToInt32( _values[i++] );
		i = read_Period( _values, i );
		read_Rewards( _values, i );
		set_TitleData( _titleData );
		m_ComSta = KEventComSta.Run;
		updateEventState();
	}
}
