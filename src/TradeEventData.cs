using System;
using System.Collections.Generic;

/// <summary>
/// Trade event. Row: [index, title code, InitKind, start, end]. Needed items and rewards arrive
/// separately as { "ShopIdx", "Data": [[type, index, count], ...] }.
/// </summary>
public class TradeEventData : GSEventData
{
	public TradeEventInitKind InitKind;
	public List<EventRewardData> needItemList = new List<EventRewardData>();

	public TradeEventData( KEventType _type ) : base( _type )
	{
	}

	public override void InitEventData( List<object> _values, EventTitleData _titleData )
	{
		int i = 0;
		nIDX = Convert.ToInt32( _values[i++] );
		nTitleCode = Convert.ToInt32( _values[i++] );
		InitKind = (TradeEventInitKind)Convert.ToInt32( _values[i++] );
		read_Period( _values, i );
		set_TitleData( _titleData );
		m_ComSta = KEventComSta.Run;
		updateEventState();
	}

	public void set_NeedItemList( Dictionary<string, object> _data )
	{
		needItemList.Clear();
		if( _data.ContainsKey( JsonKey.Data ) )	needItemList.AddRange( EventRewardData.get_List( _data[ JsonKey.Data ] ) );
		updateEventState();
	}

	/// <summary>
	/// A running trade can be made (Complete) while every needed item is held.
	/// </summary>
	public override void updateEventState()
	{
		if( m_ComSta == KEventComSta.Complete )	m_ComSta = KEventComSta.Run;
		base.updateEventState();
		if( m_ComSta == KEventComSta.Run && needItemList.Count > 0
			&& needItemList.TrueForAll( n => UserMain.instance.get_ItemCount( (MoneyType)n.ItTp, n.ItIdx ) >= n.ItNum ) )
			m_ComSta = KEventComSta.Complete;
	}

	public void set_RewardItemList( Dictionary<string, object> _data )
	{
		rewardItemList.Clear();
		if( _data.ContainsKey( JsonKey.Data ) )	rewardItemList.AddRange( EventRewardData.get_List( _data[ JsonKey.Data ] ) );
	}
}
