/*
 * Provides a clock shifted by the gap to the server's time, together with the countdown and
 * elapsed-time texts and cooldown checks built on it. Schedules are encoded as a weekday bitmask
 * plus an hour bitmask, and helpers test them or compute the next open and close times. Other
 * helpers control Unity's time scale through named states, keep the nickname-change cooldown in
 * PlayerPrefs, and trigger the daily event mission update at fixed hours. The MonoBehaviour
 * registers itself as the instance in Awake and survives scene loads. Until GetServerTime's reply
 * arrives the gap is zero, so Now equals device time.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One bit per day, from Monday at bit 0 to Sunday at bit 6, so several days combine with OR.
/// </summary>
public enum DayWeek
{
	Monday = 1 << 0,
	Tuesday = 1 << 1,
	Wednesday = 1 << 2,
	Thursday = 1 << 3,
	Friday = 1 << 4,
	Saturday = 1 << 5,
	Sunday = 1<< 6,

	//function define
	WeekDay = 0x1F,
	/// <summary>
	/// 0x1F covers bits 0 to 4 (Monday to Friday), 0x60 covers bits 5 and 6 (Saturday and Sunday),
	/// and AllWeek equals 0x7F.
	/// </summary>
	WeekEnd = 0x60,
	AllWeek = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday,
}

public class TimeManager : MonoBehaviour
{
	private bool m_bAwake = false;
	private static TimeManager m_pTime = null;
	public static TimeManager instance { get { return m_pTime ; } }

	public DateTime outTime	{ get { return m_OutTime; } set { m_OutTime = value; } }
	public TimeState timeState  { get { return m_TimeState; } set { m_TimeState = value; } }

	private TimeState m_TimeState;
	private float m_nPauseScale;
	private TimeState m_PauseState;

	private DateTime m_OutTime;
	
	public const int WtBellHours = 2; //주간 웰던 타임
	string m_sServerInitTime = "0000-00-00 00:00:00";
	public string m_sTimeParser = "yyyy-MM-dd HH:mm:ss";
	public string m_sPackageTimeParser = "yyyyMMdd";
	private string ChgNickTime = "ChgNickTime";

	//주간 보상 받기
	public DateTime NextWtBellTime = DateTime.MaxValue;

	private double m_timeGapSec;

	public DateTime JoinTime;

	public int[] WtBellCheckHour = { 12, 18, 21 };

	private void Awake() 
	{
		// Guards against a second Awake, so the first component to wake becomes the instance.
		if ( m_bAwake == true ) return;
		m_bAwake = true;
		m_pTime = this;

		DontDestroyOnLoad(this); 
	}

	//시간을 String에서 Date로 변경
	public DateTime ParseExact( string _timeStr )
	{
		// An empty string or the all-zero server placeholder maps to DateTime.MinValue instead of
		// failing to parse.
		if( string.IsNullOrEmpty(_timeStr) || _timeStr.Equals(m_sServerInitTime) )
			return DateTime.MinValue;

		// Requires exactly the yyyy-MM-dd HH:mm:ss format. Any other text makes
		// DateTime.ParseExact throw FormatException.
		return DateTime.ParseExact( _timeStr, m_sTimeParser, null );
	}

	public DateTime Now
	{
		get
		{
			// Every time check in this class that uses Now follows the server-adjusted clock, not
			// the raw device clock.
			return DateTime.Now.AddSeconds( m_timeGapSec );
		}
	}
	public double timeGapSec { get { return m_timeGapSec; } }


	//기본적으로 Client의 시각을 사용하나 데이터 신뢰성을 위애 Server와의 시간 Gap을 만들어 사용
	public void GetServerTime()
	{
		NetManager.instance.getServerTime( ReceiveServerTime );
	}

	void ReceiveServerTime( Dictionary<string, object> _data )
	{
		string _serverTimeStr = JsonDecode.toString( JsonKey.ServerTime, _data );
		// The gap is server minus device time: with the server at 12:00:30 and the device at
		// 12:00:00 the gap is +30, and Now then reads 12:00:30.
		m_timeGapSec = ( ParseExact( _serverTimeStr ) - DateTime.Now ).TotalSeconds;
	}

	//유저의 칭호를 표시해주기 위해 (튜토리얼을 끝낸 시점을 알아보기 위해) 저장
	public void setJoinTime( string _time )
	{
		JoinTime = ParseExact( _time );

		int t_hour = JoinTime.Hour;
		int t_min = JoinTime.Minute;
		int t_sec = JoinTime.Second;

		// Removing hours, minutes and seconds leaves midnight of the join day. The format has no
		// milliseconds, so the result equals the date part.
		JoinTime = JoinTime.AddHours( -t_hour);
		JoinTime = JoinTime.AddMinutes( -t_min);
		JoinTime = JoinTime.AddSeconds( -t_sec);
	}
	
	public int getJoinAfterDay()
	{
		// Whole days since that midnight, so on the join day itself this returns 0.
		return (Now-JoinTime).Days;
	}

	public string getCountDownText( TimeSpan _timegap )
	{
		//---------------------------------------------------------------
		if ( _timegap.Days > 0 ) return string.Format( TextData.TimeText[1], _timegap.Days, _timegap.Hours );
		// Only the largest nonzero unit and the next one are shown: 1 day 3 h gives TimeText[1]
		// with 1 and 3, and 5 min 7 s gives TimeText[3]. Zero or negative spans fall through to
		// the seconds text.
		if ( _timegap.Hours > 0 ) return string.Format( TextData.TimeText[2], _timegap.Hours, _timegap.Minutes );
		if ( _timegap.Minutes > 0 ) return string.Format( TextData.TimeText[3], _timegap.Minutes, _timegap.Seconds );
		return string.Format( TextData.TimeText[13], _timegap.Seconds );
	}

	/// <summary>
	/// Totals are truncated: 2 h 59 min shows 2 hours, and 59 min 59 s shows 59 minutes.
	/// </summary>
	public string getRequestCountDownText(TimeSpan tempSpan)
	{
		if( tempSpan.TotalHours >= 1 )
			return TextData.FormatText( TextData.StatInfoText[0], (int)tempSpan.TotalHours, TextData.TimeText[9] );

		return TextData.FormatText( TextData.StatInfoText[0], (int)tempSpan.TotalMinutes, TextData.TimeText[10] );
	}
	
	public string getCountDownText( DateTime _time )
	{
		// A target time at or before Now returns TimeText[0] instead of a countdown.
		if ( _time <= Now ) return TextData.TimeText[0];
		return getCountDownText( _time - Now );
	}

	public string get_RequestLeftTimeText( DateTime _time )
	{
		// A past time gives RequestText[11]. Otherwise one hour or more of time left is coloured
		// yellow and less is coloured red.
		if( _time < Now ) return TextData.RequestText[11];
		TimeSpan _timegap = _time - Now;
		string _str = TextData.FormatText( TextData.GuildUIText[72], getRequestCountDownText( _timegap ) );

		//시간이 있다면 노란색, 시간 없다면 빨간색으로
		if ( _timegap.TotalHours >= 1 ) return TextData.Yellow( _str );
		else return TextData.Red( _str );
	}

	Color oneHourTimeColor = new Color( 1.0f, 30f / 255f, 30f / 255f );
	public Color get_RequestLeftTimeColor( DateTime _time )
	{
		TimeSpan _timegap = _time - Now;
		// Green only when strictly more than one hour remains; anything else, including past
		// times, gets the red tone defined above.
		return ( _timegap.TotalHours > 1 )? Color.green : oneHourTimeColor;
	}

	// 시간이 지났는가?
	public bool isCoolTimeHour(DateTime startTime, int nHour)
	{
		return isCoolTimeSec( startTime, nHour * 60 * 60 );
	}

	public bool isCoolTimeMin( DateTime startTime, int nMin)
	{
		return isCoolTimeSec(startTime, nMin * 60);
	}

	public bool isCoolTimeSec(DateTime startTime, int nSec)
	{
		// True once start plus the duration has been reached by Now. The hour and minute variants
		// convert to seconds first, so 2 hours become 7200.
		return startTime.AddSeconds(nSec) <= Now;
	}

	// 오늘인가? ( yyyyMMdd )
	public bool isToday(DateTime checkTime)
	{
		// Compares year, month and day against the server-adjusted Now.
		if (checkTime.Year == Now.Year)
			if (checkTime.Month == Now.Month)
				if (checkTime.Day == Now.Day)
					return true;
		return false;
	}

	/// <summary>
	/// Picks the largest nonzero component of the elapsed time and appends TimeText[12]. Days are
	/// capped at 99, so 150 days show as 99.
	/// </summary>
	public string getPassTimeText( DateTime _time )
	{
		TimeSpan _timePass = Now - _time;
		if ( _timePass.Days > 0 ) 
		{
			int _passDay = _timePass.Days;
			if( _passDay > 99 ) _passDay = 99;
			return _passDay + TextData.TimeText[8] + TextData.TimeText[12];
		}
		else if ( _timePass.Hours > 0 ) return _timePass.Hours + TextData.TimeText[9] + TextData.TimeText[12];
		else if ( _timePass.Minutes > 0 ) return _timePass.Minutes + TextData.TimeText[10] + TextData.TimeText[12];
		else return _timePass.Seconds + TextData.TimeText[11] + TextData.TimeText[12];
	}

	//0000-00-00 00:00:00 일 떄 시간이 없다는 생각
	//시간을 파싱하지 않고 문자열을 확인하여 결정 WC-5382
	public bool TimeNullCheck( string _time )
	{
		// Returns true only for a real time string. Empty, the all-zero placeholder and
		// TextData.NullText return false, decided by the text itself without parsing.
		return (_time != string.Empty && _time != m_sServerInitTime && _time != TextData.NullText);
	}

	//날짜 차이
	public string TimeLeftString( TimeSpan _time )
	{
		//---------------------------------------------------------------
		string _str = string.Empty;
		// Uses truncated totals, not components: 36 h gives 1 day and 90 min gives 1 hour.
		// Negative spans fall to the seconds branch with a negative number.
		if ( _time.TotalDays >= 1 ) 
		{
			_str = (int)_time.TotalDays + TextData.TimeText[8];
		}
		else if ( _time.TotalHours >= 1 )
		{
			_str = (int)_time.TotalHours + TextData.TimeText[9];
		}
		else if ( _time.TotalMinutes >= 1 )
		{
			_str = (int)_time.TotalMinutes + TextData.TimeText[10];
		}
		else
		{
			_str = (int)_time.TotalSeconds + TextData.TimeText[11];
		}
		return _str;
	}

	/// <summary>
	/// Same as the TimeSpan overload, measured from Now to _Endtime.
	/// </summary>
	public string TimeLeftString( DateTime _Endtime)
	{
		var _time = (_Endtime-Now);

		string _str = string.Empty;
		if ( _time.TotalDays >= 1 ) 
		{
			_str = (int)_time.TotalDays + TextData.TimeText[8];
		}
		else if ( _time.TotalHours >= 1 )
		{
			_str = (int)_time.TotalHours + TextData.TimeText[9];
		}
		else if ( _time.TotalMinutes >= 1 )
		{
			_str = (int)_time.TotalMinutes + TextData.TimeText[10];
		}
		else
		{
			_str = (int)_time.TotalSeconds + TextData.TimeText[11];
		}
		return _str;
	}

	/// <summary>
	/// Before the start it counts down to the start with TimeText[15], during the event it counts
	/// down to the end with TimeText[16], and once the end is reached it returns TimeText[0].
	/// </summary>
	public string GetEventTimeString( DateTime _StartTime, DateTime _Endtime)
	{
		if(Now >= _Endtime)
		{
			return TextData.TimeText[0];
		}

		TimeSpan _timegap = new TimeSpan(0);
		int _StringIndex = 15;
		if(Now < _StartTime)
		{
			_timegap = _StartTime - Now;
		}
		else
		{
			_timegap = _Endtime - Now;
			_StringIndex = 16;
		}

		return TextData.FormatText( TextData.TimeText[_StringIndex], getCountDownText( _timegap ) );
	}

	/// <summary>
	/// 125 seconds gives 2 minutes and 5 seconds.
	/// </summary>
	public string get_BattleTimeText( int _remainSec )
	{
		int _sec = _remainSec % 60;
		int _min = _remainSec / 60;
		
		return string.Format( TextData.StatInfoText[13], _min, _sec );
	}

	/// <summary>
	/// Takes the state being left. From a slow state it keeps the current scale; from a speed state
	/// it returns a lower scale (0.8, 0.96 or 1.6).
	/// </summary>
	private float get_SkillSlowSpeed( TimeState _state )
	{
		switch( _state )
		{
		case TimeState.Slow			: case TimeState.SkillSlow		: case TimeState.TutoSlow	: return Time.timeScale;
		case TimeState.Normal		: return 0.8f;
		case TimeState.SpeedUp2		: return 0.96f;
		case TimeState.SpeedUp3		: return 1.6f;
		}
		return Time.timeScale;
	}

	public void set_TimeState( TimeState _timeState )
	{
		// Repeating the current state is a no-op. This also keeps GamePause from overwriting the
		// saved scale with 0.
		if ( timeState == _timeState ) return;
		switch( _timeState )
		{
		case TimeState.Normal		: Time.timeScale = 1f; break;
		// The pre-pause scale is kept in m_nPauseScale so that GameResume can restore it. A stored
		// 0 is never restored.
		case TimeState.GamePause	: m_nPauseScale = Time.timeScale; Time.timeScale = 0; break;
		case TimeState.GameResume	: if ( m_nPauseScale != 0 ) Time.timeScale = m_nPauseScale; break;
		// Depends on the previous state: 0.9 when coming from Normal, 1.1 otherwise.
		case TimeState.Slow			: Time.timeScale = timeState == TimeState.Normal? 0.9f : 1.1f; break;
		case TimeState.SkillSlow    : Time.timeScale = get_SkillSlowSpeed( timeState ); break;
		case TimeState.SpeedUp2		: Time.timeScale = 1.2f; break;
		case TimeState.SpeedUp3		: Time.timeScale = 2.0f; break;
		case TimeState.UIFast		: Time.timeScale = 3.0f; break;
		case TimeState.TutoSlow		: Time.timeScale = 0.6f; break;
		// In RealRaid the scale is left as it was, but timeState is still recorded as UserControl
		// below.
		case TimeState.UserControl	: if( Main.instance.mainState != MainState.RealRaid ) Time.timeScale = 0.1f; break;
		}

		timeState = _timeState;
	}

	/// <summary>
	/// Maps System.DayOfWeek to its DayWeek bit. The Monday fallback is reached only for values
	/// outside the seven days.
	/// </summary>
	private DayWeek get_DayWeek( System.DayOfWeek dayWeek )
	{
		switch( dayWeek )
		{
		case System.DayOfWeek.Monday	: return DayWeek.Monday;
		case System.DayOfWeek.Tuesday	: return DayWeek.Tuesday;
		case System.DayOfWeek.Wednesday	: return DayWeek.Wednesday;
		case System.DayOfWeek.Thursday	: return DayWeek.Thursday;
		case System.DayOfWeek.Friday	: return DayWeek.Friday;
		case System.DayOfWeek.Saturday	: return DayWeek.Saturday;
		case System.DayOfWeek.Sunday	: return DayWeek.Sunday;
		}
		return DayWeek.Monday;
	}
	/// <summary>
	/// One bit per hour from 0 to 23: hour 12 gives 4096.
	/// </summary>
	public int get_HourBit( int hour ) { return ( 1 << hour ); }

	//Event Open 일단 무조건 중복 가능하다고 생각, Server Data condition으로 실행

	// joinCondition의 시간 조건
	public bool checkDayWeekHourBit( int weekValue, int hourValue )
	{
		// A mask of 0 means no limit. With weekValue WeekEnd and hours 12 and 18 set, Saturday
		// 12:xx returns true and Saturday 13:xx returns false.
		DayWeek _dayWeek = get_DayWeek( Now.DayOfWeek );
		//Week 진행 확인 0이면 제한 없음
		if( weekValue == 0 || (( weekValue & (int)_dayWeek ) != 0 ) )
			//Hour 진행 확인 0이면 제한 없음
			return ( hourValue == 0 || ( hourValue & get_HourBit( Now.Hour ) ) != 0 );
		//Week - Hour 조건에 맞지 않는다.
		return false;
	}
	//오픈을 위해 다음 열리는 시간을 가져옴
	public DateTime checkDayWeekHourOpenTime( int weekValue, int hourValue )
	{
		DateTime _newDateTime = Now;
		DayWeek _dayWeek = get_DayWeek( Now.DayOfWeek );

		// Tracks the earliest and latest allowed hour. With hourValue 0 the minimum stays 0 and
		// the maximum stays -1, since no bit is found.
		int _minHour = (hourValue == 0)? 0 : 24;
		//오늘 열릴 가능성을 확인하기위해
		int _maxHour = -1;
		for( int i = 0 ; i < 24 ; ++i )
		{
			if( ( hourValue & get_HourBit( i ) ) != 0 )
			{
				if( _minHour > i ) _minHour = i;
				if( _maxHour < i ) _maxHour = i;
			}
		}

		// With no day limit, the next day is used once the current hour is past the latest allowed
		// hour. With hourValue 0 the maximum is -1, so this always moves to the next midnight.
		if( weekValue == 0 )
		{
			//모든날 열림인데 열리는 시간이 지났다면 다음날로
			if( Now.Hour > _maxHour ) _newDateTime = _newDateTime.AddDays( 1 );
		}
		//열리지 않는 요일이거나 오늘 열리는 시간이 지났다면
		if( weekValue != 0 && ( (( weekValue & (int)_dayWeek ) == 0) || ( hourValue != 0 && Now.Hour > _maxHour ) ) )
		{
			//오늘부터 계산
			int _dayWeekValue = (int)_dayWeek;
			
			// Scans forward up to seven days. If only today's bit is set and its hours have
			// passed, the loop ends with _AddDay 7, the same weekday next week.
			int _AddDay = 0;
			//Loop Condition을 돌땐 _addDay가 6이 되지 않아도 _day == weekValue가 보장됨
			for( int i = 0; i < 7; ++i )
			{
				_AddDay++;
				//혹시 모를 상황 대비
				if( _AddDay > 6 )
					break;
							
				// The bit shift walks to the next day, and passing Sunday's bit wraps to Monday.
				// For example, with only Saturday allowed and today Thursday, Friday fails and
				// Saturday matches, so _AddDay is 2.
				_dayWeekValue <<= 1;
				if( _dayWeekValue > (int)DayWeek.AllWeek )
					_dayWeekValue = (int)DayWeek.Monday;
							
				//조건 만족하면 스탑
				if( ( _dayWeekValue & weekValue ) != 0 )
					break;
			}

			_newDateTime = _newDateTime.AddDays( _AddDay );
		}

		// The result falls on the earliest allowed hour of the chosen day, at minute 0. During the
		// last open hour of a day it still returns that day's earliest hour, which has already
		// passed.
		return new DateTime( _newDateTime.Year, _newDateTime.Month, _newDateTime.Day, _minHour, 0, 0 );
	}

	/// <summary>
	/// With an hour mask, the close time is today at the latest allowed hour and the weekday mask
	/// is ignored. Without one, it is midnight of the first day not covered by weekValue.
	/// </summary>
	public DateTime checkDayWeekHourCloseTime( int weekValue, int hourValue )
	{
		DateTime _newDateTime = Now;
		
		int _maxHour = 0;
		if( hourValue == 0 )
		{
			DayWeek _dayWeek = get_DayWeek( Now.DayOfWeek );
			//모든 시간 일때 만큼만 더해진다.
			int _dayWeekValue = (int)_dayWeek;
			
			int _AddDay = 0;
			//Loop Condition을 돌땐 _addDay가 6이 되지 않아도 _day == weekValue가 보장됨
			for( int i = 0; i < 7; ++i )
			{
				// Stops at the first closed day. A weekValue of 0 stops immediately and gives
				// tomorrow at 00:00, while all seven bits set run to _AddDay 7.
				_AddDay++;
				//혹시 모를 상황 대비
				if( _AddDay > 6 )
					break;
				
				_dayWeekValue <<= 1;
				if( _dayWeekValue > (int)DayWeek.AllWeek )
					_dayWeekValue = (int)DayWeek.Monday;
				
				//조건 만족하지않으면 스탑
				if( (_dayWeekValue & weekValue) == 0 )
					break;
			}

			_newDateTime = _newDateTime.AddDays( _AddDay );
		}
		else
		{
			_maxHour = -1;
			//오늘 열릴 가능성을 확인하기위해
			for( int i = 0 ; i < 24 ; ++i )
			{
				if( ( hourValue & instance.get_HourBit( i ) ) != 0 )
				{
					if( _maxHour < i ) _maxHour = i;
				}
			}
		}
		//다음 날 Hour는 Period가 있으니 고려하지 않는다.
		return new DateTime( _newDateTime.Year, _newDateTime.Month, _newDateTime.Day, _maxHour, 0, 0 );
	}

	//다음 날 낮 00시
	public DateTime get_NextDayTime()
	{
		// Midnight after the server-adjusted date. At exactly 00:00 this is a full 24 hours away.
		DateTime _curTime = instance.Now;
		DateTime _curTimeDay = new DateTime( _curTime.Year, _curTime.Month, _curTime.Day );
		//5월 4일 -> 5월 5일
		//5월 4일+1 = 5월 5일
		//5월 4일 00:00시 일 떄 -1 일 해주는 부분 없음
		_curTimeDay = _curTimeDay.AddDays( 1 );

		return _curTimeDay;
	}

	/// <summary>
	/// Formats the Hours and Minutes components as zero-padded HH:mm, dropping days: 1 day 2 h 5
	/// min gives "02:05".
	/// </summary>
	public string get_TimeSpanText( TimeSpan _timeSpan )
	{
		string _retStr = null;
		if( _timeSpan.Hours < 10 ) _retStr += "0" + _timeSpan.Hours + ":";
		else _retStr += _timeSpan.Hours + ":";

		if( _timeSpan.Minutes < 10 ) _retStr += "0" + _timeSpan.Minutes;
		else _retStr += _timeSpan.Minutes;

		return _retStr;
	}

	public void removeNickTime() { PlayerPrefs.DeleteKey(ChgNickTime); }

	/// <summary>
	/// Stores Now plus nDays in the same format that ParseExact reads back in isNickChange.
	/// </summary>
	public void saveNickTime( int nDays )
	{
		DateTime chgableTime = Now.AddDays( nDays );
		PlayerPrefs.SetString( ChgNickTime, chgableTime.ToString(instance.m_sTimeParser) );
	}

	// key가 없어도 true. nick 변경이 가능해짐.
	public bool isNickChange()
	{
		DateTime chgableTime = Now;
		// A missing key leaves the time at Now, so the change is allowed. The literal key matches
		// the ChgNickTime field.
		if( PlayerPrefs.HasKey("ChgNickTime") ) chgableTime = instance.ParseExact( PlayerPrefs.GetString("ChgNickTime") );
		if(chgableTime <= instance.Now) return true;
			
		// While the cooldown runs, a popup shows the remaining time and the method returns false.
		PopUpManager.instance.addTimePopDialog( string.Format( TextData.PopUpText[6], instance.TimeLeftString( chgableTime - instance.Now ) ));
		return false;
	}

	public void reciveDayMissionEventData()
	{
		// Uses the raw device clock, not Now. It picks the first check hour still ahead today, at
		// hh:00:10. After 21:00 it stays MaxValue, and Update does nothing until this method runs
		// again.
		NextWtBellTime = DateTime.MaxValue;
		for( int i=0; i<WtBellCheckHour.Length; i++ )
		{
			//낮 12시
			if( DateTime.Now.Hour < WtBellCheckHour[i] ) 
			{
				NextWtBellTime = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, WtBellCheckHour[i], 0, 10 );
				break;
			}
		}
	}

	/// <summary>
	/// Checks only in the Menu state and only while a trigger time is set.
	/// </summary>
	void Update()
	{
		//일일 이벤트가 조건부로 변경되어 확인이 필요하다.
		if( NextWtBellTime < DateTime.MaxValue && Main.instance.mainState == MainState.Menu )
			checkDayEventTime();
	}

	public void checkDayEventTime()
	{
      	if( DateTime.Now >= NextWtBellTime )
      	{
          	// Cleared before the mission update, so each trigger fires once. The update runs only
          	// when a session id exists.
          	NextWtBellTime = DateTime.MaxValue;    

			if( !string.IsNullOrEmpty( URLData.SessionID ) )
	           	MissionManager.instance.updateDailyEventMission();
	   	}
	}

	/// <summary>
	/// Returns the next reset point: from baseTime, steps of resetTerm hours are added past Now.
	/// With base 6, term 8 and Now 15:00 it goes 06:00, 14:00, 22:00. resetTerm must be positive,
	/// or the loop never advances.
	/// </summary>
	public DateTime get_ResetTime( int baseTime, int resetTerm )
	{
		//오늘 기본 시각을 기준으로 시간 계산
		DateTime _buildTime = new DateTime( Now.Year, Now.Month, Now.Day, baseTime, 0, 0 );
		//현재 시간이 갱신기준 시간보다 늦다면 갱신 시간을 여러번 더해본다.
		while( Now > _buildTime )
		{
			_buildTime = _buildTime.AddHours( resetTerm );
			//날짜가 다르다면 갱신을 하지 않는 상황
			if( _buildTime.Day != Now.Day )
			{
				//쿨타임은 계속 적용되어 더해진 시간이 다음 날 일 수 있으니 강제로
				//날짜만 내일로 만들어 기본 시각으로 맞춘다
				DateTime _tomorrow = Now.AddDays(1);
				// A step that crosses midnight snaps to tomorrow's baseTime: at 23:00 in the
				// example above, 22:00 plus 8 gives 06:00 the next day, so tomorrow 06:00 is
				// returned.
				_buildTime = new DateTime( _tomorrow.Year, _tomorrow.Month, _tomorrow.Day, baseTime, 0, 0 );
				break;
			}
		}

        return _buildTime;
	}

	public int get_TodayValue()
	{
		int _month = DateTime.Now.Month;
		int _day = DateTime.Now.Day;
 
		// Packs the date into one int using the device clock. Day is always below 64, so every
		// month-day pair is distinct: May 4 gives 5 × 64 + 4 = 324.
		return ( ( _month << 6 ) + _day );
	}
}
