/*
 * Keeps an invulnerability state for a set time, according to its command type. The first Update
 * creates the effect and moves to Run, and Run counts the time down and then removes the component
 * from the controller. Dispel and shield removal can end it early only for the three unbeatable
 * types, never for Asura_Shild. Pausing holds the current state until it is resumed.
 */
using UnityEngine;

public class UnbeatableShildComponent : ComponentBase
{
	float m_fEndTime = 0f;
	SkillCommandType m_cmdType;

	GameObject m_EffectObj;

	public UnbeatableShildComponent(ComponentController control, SkillCommandType _type, float _timeValue) : base(control)
	{
		m_fEndTime = _timeValue;
		m_cmdType = _type;
		init();
	}

	/// <summary>
	/// The three listed types can be dispelled, and any other type, including Asura_Shild, returns
	/// false.
	/// </summary>
	public bool isDispelEnable()
	{
		if(m_cmdType == SkillCommandType.Unbeatable_Shild || m_cmdType == SkillCommandType.Aggressive_Unbeatable_Shild ||
			m_cmdType == SkillCommandType.Buff_Atk_Unbeatable_Shild)
		{
			return true;
		}

		return false;
	}

	public bool isRemoveShieldEnable()
	{
		if(m_cmdType == SkillCommandType.Unbeatable_Shild || m_cmdType == SkillCommandType.Aggressive_Unbeatable_Shild ||
			m_cmdType == SkillCommandType.Buff_Atk_Unbeatable_Shild)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Setting the end time to 0 does not destroy anything right away: the next Run update drops
	/// the time below zero and calls set_Destroy. A call made before the first Update, while still
	/// in Init, is ignored.
	/// </summary>
	public void updateDispell()
	{
		if(isDispelEnable() && m_State == CompState.Run)
		{
			m_fEndTime = 0f;
		}
	}

	public void updateRemoveShield()
	{
		if(isRemoveShieldEnable() && m_State == CompState.Run)
		{
			m_fEndTime = 0f;
		}
	}

	public override void init()
	{
		comType = ComponentType.UnbeatableComponent;
		m_State = CompState.Init;
	}

	public override void InitRound()
	{
		set_Destroy();
	}
		
	public override void pauseUnit(bool isPause)
	{
		if (isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}else
		{
			m_State = m_pauseState;
		}
	}		

	public override void Update()
	{
		if (m_State == CompState.Init)
		{
			// All three unbeatable types share one effect and Asura_Shild uses its own, so any
			// other type runs with no effect object.
			if(m_cmdType == SkillCommandType.Unbeatable_Shild || m_cmdType == SkillCommandType.Aggressive_Unbeatable_Shild ||
				m_cmdType == SkillCommandType.Buff_Atk_Unbeatable_Shild)
			{
				m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Unbeatable_Shild, controller, UnitEffPos.Bot);
			}else if(m_cmdType == SkillCommandType.Asura_Shild)
			{
				m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Asura_Shild, controller, UnitEffPos.Bot);
			}
			m_State = CompState.Run;
		}else if (m_State == CompState.Run)
		{
			m_fEndTime -= Time.deltaTime;
			if(m_fEndTime < 0f)
			{
				m_fEndTime = 0f;
				set_Destroy();
			}
		}
	}

	/// <summary>
	/// Only removes the component and ends the state; the effect object is destroyed in destroy().
	/// </summary>
	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.UnbeatableComponent);
		m_State = CompState.End;
	}

	public override void destroy()
	{
		if(m_EffectObj != null)
		{
			GameObject.Destroy(m_EffectObj);
		}
		m_State = CompState.End;
	}
}
