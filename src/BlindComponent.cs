/*
 * Blinds the host for a limited time. The first Update spawns a head effect, and Run counts the
 * remaining time down. The component ends when the time drops below zero or the host dies.
 * reset_EndTime can only lengthen the remaining time.
 */
using UnityEngine;

public class BlindComponent : ComponentBase
{
    float m_fEndTime = 0.0f;
	GameObject m_EffectObj = null;

	public BlindComponent(ComponentController _con, float _timeValue) : base(_con)
	{
		m_fEndTime = _timeValue;
		init ();
	}

	GameObject effectObj
	{
		set
		{
			m_EffectObj = value;	
		}
		get
		{
			return m_EffectObj;
		}
	}

	public float endTime
	{
		get{return m_fEndTime;}
	}

	public void reset_EndTime(float _endTime)
	{
		// Only a longer time replaces the current one. With 2 seconds left, a reset to 1.5 is
		// ignored and a reset to 3 sets 3.
		if (m_fEndTime < _endTime)
		{
			m_fEndTime = _endTime;	
		}
	}

	public override void init() {

		comType = ComponentType.BlindComponent;
		m_State = CompState.Init;


	}

	public override void InitRound()
    {
		set_Destroy ();
    }
	
	public override void cleanUnit()
	{
		set_Destroy ();
	}

	public override void pauseUnit(bool isPause)
	{
		if( isPause )
		{
			m_pauseState = m_State;
			m_State  = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}

	public override void destroy()
	{
		if (effectObj != null) 
		{
			GameObject.Destroy (effectObj);
		}
	}

	void set_Destroy()
	{
		// Zeroing the time makes endTime read 0 once the component has ended.
		m_fEndTime = 0;

		controller.remove_ComponentInGame (ComponentType.BlindComponent);
		GameObject.Destroy (effectObj);

		m_State = CompState.End;
	}

	public override void Update() {
		if (m_State == CompState.Init) {
			effectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Blind, controller, UnitEffPos.Head);

			m_State = CompState.Run;
		} 
		
		if (m_State == CompState.Run) {
			if(!controller.check_UnitLive()) 
			{
				set_Destroy();
				return;
			}

			m_fEndTime -= Time.deltaTime;
			// The check is strict, so a time of exactly 0 runs for one more frame.
			if (m_fEndTime < 0.0f) 
			{
				set_Destroy();			
			}
		}
	}
}
