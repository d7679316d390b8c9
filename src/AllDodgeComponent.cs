/*
 * Gives a unit a timed all-dodge state. On its first Update it spawns the All_Dodge effect, then
 * counts the time given to the constructor down to zero and removes itself from the controller.
 * State goes Init, then Run, then End; a pause saves the current state and restores it on resume.
 */
using UnityEngine;

public class AllDodgeComponent : ComponentBase
{
	public AllDodgeComponent(ComponentController control, SkillCommandType _type, float _timeValue) : base(control)
	{
		m_fEndTime = _timeValue;
		m_cmdType = _type;
		init();
	}

	public bool isDispelEnable()
	{
		return false;
	}

	public bool isRemoveShieldEnable()
	{
		return false;
	}


	//해제하는군.
	public void updateDispell()
	{
		// Both enable checks return false, so these calls leave the timer unchanged.
		if(isDispelEnable() && m_State == CompState.Run)
		{
			m_fEndTime = 0;
		}
	}

	public void updateRemoveShield()
	{
		if(isRemoveShieldEnable() && m_State == CompState.Run )
		{
			m_fEndTime = 0;
		}
	}

	public override void init()
	{
		comType = ComponentType.AllDodgeComponent;
		m_State = CompState.Init;
	}

	public override void InitRound()
	{
		set_Destroy();
	}

	//일시정지한다.
	public override void pauseUnit(bool isPause)
	{
		if(isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else
			m_State = m_pauseState;
	}

	public override void Update()
	{
		if(m_State == CompState.Init)
		{
			m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.All_Dodge ,controller ,UnitEffPos.Bot);
			m_State = CompState.Run;
		}
		else if(m_State == CompState.Run)
		{
			// With 1.5 passed in, the component ends on the first frame where the summed frame
			// times pass 1.5 seconds.
			m_fEndTime -= Time.deltaTime;
			if(m_fEndTime < 0)
			{
				m_fEndTime = 0;
				set_Destroy();
			}
		}
	}

	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.AllDodgeComponent);
		// Setting End stops Update from counting down after the removal request.
		m_State = CompState.End;
	}

	public override void destroy()
	{
		if(m_EffectObj!=null)
			GameObject.Destroy(m_EffectObj);
		m_State = CompState.End;
	}
	
	private float m_fEndTime;
	private GameObject m_EffectObj;
	private SkillCommandType m_cmdType;
}
