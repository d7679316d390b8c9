/*
 * Forces the unit to target one chosen unit for a limited time, with an effect above its head. The
 * constructor and update_Angry reset the timer and target, cancel skills and attacks, set the
 * forced target and put the state at Init. The next Update spawns the effect and moves to Run,
 * then counts down each frame. When the time drops below zero or the target dies, set_Destroy
 * clears the forced target and asks the controller to remove the component; destroy releases the
 * effect object.
 */
using UnityEngine;

public class AngryComponent : ComponentBase {

	protected float				m_fEndTime;
	protected GameObject		m_EffectObj;
	
	private ComponentController	m_TargetUnit;

	public AngryComponent(ComponentController _controller, ComponentController _targetCon, float _timeValue) : base(_controller) 
	{
		init ();

		update_Angry (_targetCon, _timeValue);
	}

	private ComponentController targetUnit
	{
		get { return m_TargetUnit; }
		set { m_TargetUnit = value; }
	}

	public override void init() {
		comType = ComponentType.AngryComponent;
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

	public override void InitRound(){
		set_Destroy ();
	}

	public void update_Angry(ComponentController _targetCon, float _timeValue){
		// Reapplying while active removes the old effect, so the next Update at Init makes a
		// single fresh one.
		if(m_EffectObj != null)	{
			Object.Destroy (m_EffectObj);
		}
		
		m_EffectObj	= null;
		m_fEndTime	= _timeValue;
		m_State		= CompState.Init;
		targetUnit = _targetCon;

		m_State = CompState.Init;

		controller.Reset_Skill (true);
		controller.reset_Attack ();
		controller.set_AngryTarget(targetUnit);
	}

	public override void cleanUnit(){
		set_Destroy ();
	}

	public override void Update() {
		if(m_State == CompState.Init) {
			m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Aggressive, controller, UnitEffPos.Head);

			m_State = CompState.Run;
		}
		else if(m_State == CompState.Run)	{
			m_fEndTime -= Time.deltaTime;

			if(m_fEndTime < 0 || !targetUnit.check_UnitLive()) {
				set_Destroy ();
			}
		}
	}

	private void set_Destroy(){
		m_fEndTime = 0;

		controller.set_AngryTarget(null);
		controller.remove_ComponentInGame(ComponentType.AngryComponent);

		m_State = CompState.End;
	}
	
	public override void destroy() {
		controller.set_AngryTarget(null);

		if(m_EffectObj != null) {
			Object.Destroy (m_EffectObj);
		}

		m_EffectObj = null;
		m_State = CompState.End;
	}
}
