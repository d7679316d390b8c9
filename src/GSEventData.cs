/*
 * Holds the common data of a timed event and fills it from either a keyed JSON dictionary or a
 * positional table row. Both paths copy the texts from the given EventTitleData, reset the state
 * to Run and then run the period check, so an event loaded after its end starts as Closed.
 * Subclasses override the virtual methods and reuse read_Period and read_Rewards.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the game's timed events: index, title code, period, texts, rewards and progress state.
/// </summary>
public class GSEventData
{
	public KEventType evtType;
	public int nIDX;
	public int nTitleCode;
	public DateTime StartTime;
	public DateTime EndTime;
	public string Title = string.Empty;
	public string Text = string.Empty;
	public string URL = string.Empty;
	public List<EventRewardData> rewardItemList = new List<EventRewardData>();
	protected KEventComSta m_ComSta = KEventComSta.Run;

	public GSEventData( KEventType _type )
	{
		evtType = _type;
	}

	public KEventComSta comSta { get { return m_ComSta; } }
	public KEventComSta getEventState() { return m_ComSta; }

	public virtual void InitEventData( Dictionary<string, object> _values, EventTitleData _titleData )
	{
		nIDX = JsonDecode.toInt( JsonKey.EvIdx, _values );
		nTitleCode = JsonDecode.toInt( JsonKey.EvTitCd, _values );
		StartTime = TimeManager.instance.ParseExact( JsonDecode.toString( JsonKey.Event_Stime, _values ) );
		EndTime = TimeManager.instance.ParseExact( JsonDecode.toString( JsonKey.Event_Etime, _values ) );
		set_TitleData( _titleData );
		m_ComSta = KEventComSta.Run;
		updateEventState();
	}

	/// <summary>
	/// Row: [index, title code, start, end, rewards [[type, index, count], ...]].
	/// </summary>
	public virtual void InitEventData( List<object> _values, EventTitleData _titleData )
	{
		int i = 0;
		nIDX = Convert.ToInt32( _values[i++] );
		nTitleCode = Convert.ToInt32( _values[i++] );
		// read_Period returns the index after the two time columns, so the reward column is read
		// at index 4.
		i = read_Period( _values, i );
		read_Rewards( _values, i );
		set_TitleData( _titleData );
		m_ComSta = KEventComSta.Run;
		updateEventState();
	}

	protected int read_Period( List<object> _values, int _i )
	{
		StartTime = TimeManager.instance.ParseExact( Convert.ToString( _values[_i++] ) );
		EndTime = TimeManager.instance.ParseExact( Convert.ToString( _values[_i++] ) );
		return _i;
	}

	protected void read_Rewards( List<object> _values, int _i )
	{
		rewardItemList.Clear();
		// A row without the reward column leaves the list empty instead of throwing.
		if( _i >= _values.Count )	return;
		rewardItemList.AddRange( EventRewardData.get_List( _values[_i] ) );
	}

	protected void set_TitleData( EventTitleData _titleData )
	{
		// Without title data, the texts keep their earlier values, which are empty strings on a
		// new object.
		if( _titleData == null )	return;
		Title = _titleData.title;
		Text = _titleData.text;
		URL = _titleData.URL;
	}

	public bool isEventEnable()
	{
		DateTime now = TimeManager.instance.Now;
		// The start time is inclusive and the end time exclusive, so at exactly EndTime the event
		// is no longer enabled.
		return StartTime <= now && now < EndTime;
	}

	/// <summary>
	/// Period check: an event past its end is closed.
	/// </summary>
	public virtual void updateEventState()
	{
		// This check only ever closes the event and never sets Run. A different state can come
		// only from the overload below, InitEventData or a subclass.
		if( TimeManager.instance.Now >= EndTime )
			m_ComSta = KEventComSta.Closed;
	}

	public virtual void updateEventState( KEventComSta _comSta )
	{
		// The given state is set first and the period check runs after it, so an ended event is
		// Closed whatever state was passed.
		m_ComSta = _comSta;
		updateEventState();
	}
}
