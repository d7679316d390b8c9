/*
 * Tracks one timed buff and reports when it runs out. Each Update call adds the frame's
 * Time.deltaTime to the run time. When the run time reaches the duration, the buff is marked ended
 * and the destroy delegate given at construction is called with the buff itself. Setting updateSec
 * gives the buff a new duration and restarts the timer from zero.
 */
using UnityEngine;

public class BuffData
{
	// 버프 상황
	enum State
	{
		Run = 0,
		End,
	}

	private int m_nBuffSkillID;
	private BuffSkillType m_BuffSkillType;
	private BuffType m_BuffType;
	private BuffStatType m_BuffStatType;
	private float m_fBuffValue;
	/// <summary>
	/// Seconds gathered since construction or since the last updateSec assignment; it starts at 0.
	/// </summary>
	private float m_fRunTime;
	/// <summary>
	/// Duration in seconds; the buff ends once m_fRunTime reaches this value.
	/// </summary>
	private float m_fEndTime;
	private State m_State;
	private DestroyBuffEventDel m_DestroyBuffEventDel;

	// 버프 시작
	public BuffData( int _buffSkillID, BuffSkillType _buffSkillType, BuffType _buffType, BuffStatType _buffStatType, float _buffValue, float _endTime, DestroyBuffEventDel _buffDestroyDel )
	{
		m_nBuffSkillID = _buffSkillID;
		m_BuffSkillType = _buffSkillType;
		m_BuffType = _buffType;
		m_BuffStatType = _buffStatType;
		m_fBuffValue = _buffValue;
		m_fEndTime = _endTime;
		m_DestroyBuffEventDel = _buffDestroyDel;
		m_State = State.Run;
	}

	public int buffSkillID
	{
		get{ return m_nBuffSkillID; }
	}

	public BuffSkillType buffSkillType
	{
		get { return m_BuffSkillType; }
	}

	public BuffType buffType
	{
		get { return m_BuffType; }
	}

	public float buffValue
	{
		get { return m_fBuffValue; }
	}

	public BuffStatType buffStatType
	{
		get { return m_BuffStatType; }
	}

	State state
	{
		get { return m_State; }
		set { m_State = value; }
	}

	DestroyBuffEventDel destroyBuffDel
	{
		get { return m_DestroyBuffEventDel; }
	}


	public void Update()
	{
		// Nothing sets the state back to Run after it becomes End, so the destroy delegate is
		// called at most once.
		if( state == State.End )
			return;

		m_fRunTime += Time.deltaTime;
		// Because the test is >=, a duration of 0 or less ends the buff on its first Update.
		if( m_fRunTime >= m_fEndTime )
		{
			// The state is set before the delegate is called, so any Update reached during the
			// callback returns early.
			state = State.End;
			destroyBuffDel( this );
		}
	}

	public void Destroy()
	{
	}

	public int remainSec
	{
		// The cast truncates toward zero, so a duration of 5 with 2.7 seconds run gives 2.
		get { return (int)( m_fEndTime - m_fRunTime ); }
	}

	public float updateSec
	{
		set
		{
			m_fEndTime = value;
			// The new duration is counted from zero, not from the time already run.
			m_fRunTime = 0f;
		}
	}
}
