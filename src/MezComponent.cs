/*
 * Base for crowd-control effects. init cancels skill and attack, starts at Init and sets the
 * controller's skill and move failure flags. destroy clears both flags and removes the effect, so
 * subclasses call base.init and base.destroy to keep the flags paired.
 */
using UnityEngine;

public class MezComponent : ComponentBase {
	
	protected MezType							m_MezType;
	
	protected float								m_fEndTime;
	protected GameObject						m_EffectObj;
	
	public MezComponent(ComponentController _con) 
		: base(_con) {
	}

	public MezType mezType
	{
		get { return m_MezType; }
	}
	
	/// <summary>
	/// Only lengthens the remaining time: reapplying 2 seconds while 3 remain leaves 3.
	/// </summary>
	public void reset_EndTime(float _timeValue){
		if (m_fEndTime < _timeValue) {
			m_fEndTime = _timeValue;
		}
	}
	
	protected GameObject effectObj
	{
		get { return m_EffectObj; }
		set { m_EffectObj = value; }
	}

	public override void InitRound(){}
	
	public override void init()	{
		comType = ComponentType.MezComponent;
		
		controller.Reset_Skill (true);
		controller.reset_Attack ();

		m_State = CompState.Init;

		controller.set_SkillCondiFail(true);
		controller.set_MoveCondiFail (true);
	}
	
	public override void pauseUnit(bool isPause)
	{
		if(isPause){
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else{
			m_State = m_pauseState;
		}
	}
	
	public override void destroy() {
		if(effectObj != null)	{
			Object.Destroy (effectObj);
		}

		controller.set_SkillCondiFail(false);
		controller.set_MoveCondiFail (false);
	}
	
	public override void Update() {}
}
