/*
 * Reflects a share of incoming damage for a limited time. The first Update creates the effect (a
 * boss shield effect on raid bosses) and moves to Run. Run counts the time down and, once it is
 * used up, calls set_Destroy, which removes the component from the controller. Pausing saves the
 * current state and puts Pause in its place, so nothing ticks or reflects until it is resumed.
 */
using UnityEngine;

public class ReturnDamageComponent : ComponentBase
{


	float m_fEndTime = 0f;
	float m_fReflect = 0;
	GameObject m_EffectObj;

	public ReturnDamageComponent(ComponentController control, float _timeValue, float _nReflect) : base(control)
	{
		m_fEndTime = _timeValue;
		m_fReflect = _nReflect;
		init();
	}

	public override void init()
	{
		comType = ComponentType.ReturnDmgComponent;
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
			if(controller.isRaidBoss)
			{
				m_EffectObj = EffectManager.instance.make_BossReturnShield(controller, UnitEffPos.Ground);
			}
			else
				m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Return_Dmg, controller, UnitEffPos.Bot);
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

	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.ReturnDmgComponent);
		GameObject.Destroy(m_EffectObj);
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

	/// <summary>
	/// Returns the reflected amount, and only while in Run. Example: 200 damage with a reflect of
	/// 25 gives 200 * 25 * 0.01 = 50, truncated to an int.
	/// </summary>
	public int setDamageData(int _nDmg)
	{
		if(m_State == CompState.Run)
			return (int)((float)_nDmg * m_fReflect * 0.01f);
		else
			return 0;
	}


}
