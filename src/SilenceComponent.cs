/*
 * Silences the host. init sets the skill fail flag, and destroy clears it. The first Update spawns
 * a head effect and calls Reset_Skill(true). Later frames count the remaining time down and end
 * the component when it drops below zero. update_Time can only lengthen the time.
 */
using UnityEngine;

public class SilenceComponent : ComponentBase
{
	float m_fEndTime = 0;
	GameObject m_EffectObj = null;

	public SilenceComponent (ComponentController control, float _nRunTime) : base(control)
	{
		// m_fEndTime starts at 0, so any positive time is taken. Zero or below leaves 0, and the
		// component ends on its first Run frame.
		update_Time(_nRunTime);
		init();

	}

	public override void init ()
	{
		comType = ComponentType.SilenceComponent;
		m_State = CompState.Init;

		controller.set_SkillCondiFail (true);
	}
	
	public override void pauseUnit (bool isPause)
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

    public override void InitRound()
    {
        set_Destroy();
    }

    public override void cleanUnit()
    {
		set_Destroy();
    }

	public override void Update ()
	{
		// Because of the else-if, the countdown starts on the frame after the Init frame.
		if (m_State == CompState.Init) 
		{
			m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Silence, controller, UnitEffPos.Head);
			
			controller.Reset_Skill(true);
			m_State = CompState.Run;			
		} 
		else if (m_State == CompState.Run) 
		{
			m_fEndTime -= Time.deltaTime;
			if (m_fEndTime < 0.0f) 
			{
				m_fEndTime = 0.0f;
				set_Destroy();			
			}
		}
	}

	public void update_Time(float _nTime)
	{
		// Only a longer time replaces the current one. With 3 seconds left, update_Time(1) is
		// ignored and update_Time(4) sets 4.
		if (m_fEndTime < _nTime)
		{
			m_fEndTime = _nTime;
		}
	}

	void set_Destroy()
	{
		controller.remove_ComponentInGame (ComponentType.SilenceComponent);

		GameObject.Destroy (m_EffectObj);
		m_State = CompState.End;

        
	}

	public override void destroy ()
	{
		if (m_EffectObj != null) {
			GameObject.Destroy (m_EffectObj);		
		}
		m_State = CompState.End;

		controller.set_SkillCondiFail (false);
	}
}
