/*
 * Gives a unit an anti-magic shield that either runs for a time or, when flagged infinite, never
 * expires on its own. Update spawns the AntiMagic_Shild effect when leaving Init and then counts
 * down. update_Shild can extend a live shield or restart an ended one by putting it back in Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class AntiMagicComponent : ComponentBase
{
	public AntiMagicComponent(ComponentController control, float _timeValue, bool _isInfinite = false) : base(control)
	{
		init();
		update_Shild(_timeValue ,_isInfinite);
	}

	public bool get_IsInfinite()
	{
		return isInfinite;
	}

	public void update_Shild(float _nTime , bool _isInfinite = false)
	{
		// Once a shield is infinite, later calls change nothing.
		if(isInfinite == true)
			return;

		// The infinite flag is taken even when the new time is not larger.
		isInfinite = _isInfinite;

		// Only a longer time replaces the remaining one. With 3 seconds left, passing 5 gives 5,
		// while passing 2 keeps 3.
		if(m_fEndTime < _nTime)
		{
			m_fEndTime = _nTime;
			if(m_State == CompState.End)
				m_State = CompState.Init;
		}
	}

	public bool isEndAntiMagic()
	{
		return m_State == CompState.End;
	}

	public void updateRemoveShield()
	{
		// Infinite shields ignore removal requests.
		if(isInfinite==true)
			return;
		set_Destroy();
	}

	public override void init()
	{
		comType = ComponentType.AntiMagicComponent;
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
			if(m_EffectObj == null)
				m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.AntiMagic_Shild ,controller ,UnitEffPos.Bot);
			m_State = CompState.Run;
		}
		else if(m_State == CompState.Run)
		{
			m_fEndTime -= Time.deltaTime;
			// An infinite shield keeps counting below zero but is never ended here.
			if(m_fEndTime < 0 && isInfinite == false)
			{
				m_fEndTime = 0;
				set_Destroy();
			}
		}
	}

	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.AntiMagicComponent);
		GameObject.Destroy(m_EffectObj);
		m_State = CompState.End;
	}

	public override void destroy()
	{
		if(m_EffectObj!=null)
			GameObject.Destroy(m_EffectObj);
		m_State = CompState.End;
	}
	float m_fEndTime;
	bool isInfinite;
	GameObject m_EffectObj = null;
}
