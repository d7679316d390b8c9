/*
 * Holds a unit in place for stun-like commands, and plays an airborne hop for Airborn.
 * applyCommand sets up either the timer or the jump, and can be called again to refresh an active
 * effect. init sets the skill and move failure flags, which destroy clears. Update spawns the
 * effect and calls set_Stun in Init. In Run it counts the timer down and advances the jump, ending
 * once the timer is used up and the unit has landed, or at once if the unit dies.
 */
using UnityEngine;

public class StunComponent : ComponentBase {
	private const float jump_speed 	= 0.25f;
	private const float jump_accell = 0.01f;
	private const float down_accell	= 0.02f;

	private float m_fStunEndTime;
	private int m_nAirDirection;

	private GameObject m_EffectObj;
	private SkillCommandType m_cmdType;
	private Transform m_unitTrans;

	private Vector3 m_airPos;
	private float gravity;

	public StunComponent(ComponentController _con, SkillCommandType _type, float _timeValue)
		: base(_con) {

		applyCommand (_type, _timeValue);

		// init runs after applyCommand and resets the state to Init, so a new component spawns its
		// effect on the first Update.
		init ();
	}

	public void applyCommand(SkillCommandType _type, float _endTime)
	{

		switch (_type) {
		// Airborn sets no timer; it lasts until the hop lands.
		case SkillCommandType.Airborn:
			setJumpState(1);

			if(m_unitTrans == null){
				// The hop moves the child holding the Animation component, leaving the unit's root
				// transform untouched.
				m_unitTrans = controller.get_Obj ().GetComponentInChildren<Animation> ().transform;
			}

			break;
		case SkillCommandType.Stun:
		case SkillCommandType.Frozen:
		case SkillCommandType.Frozen_Removeshield:
		case SkillCommandType.Dispel_Stun:
			m_State = CompState.Run;

			// On reapply, a matching type keeps its effect and just refreshes the time. A
			// different type destroys the effect and returns to Init so Update makes the right
			// one.
			if(m_EffectObj == null)	{
				m_State = CompState.Init;
			}
			else if(m_cmdType != _type){
				m_State = CompState.Init;
				Object.Destroy(m_EffectObj);
			}

			m_fStunEndTime = _endTime;
			break;
		}

		m_cmdType = _type;
	}

	public override void init(){
		comType = ComponentType.StunComponent;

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

	public override void InitRound(){
		set_Destroy ();
	}

	/// <summary>
	/// An airborne unit is left to finish its hop.
	/// </summary>
	public override void cleanUnit(){
		if (m_cmdType != SkillCommandType.Airborn) {
			set_Destroy ();
		}
	}

	public override void destroy(){
		if (m_EffectObj != null) {
			Object.Destroy (m_EffectObj);
		}
		m_EffectObj = null;

		controller.set_SkillCondiFail(false);
		controller.set_MoveCondiFail (false);

		if (m_unitTrans != null) {
			// Puts the animated child back at rest if the component goes away mid-hop.
			m_unitTrans.localPosition = Vector3.zero;
		}
		m_unitTrans = null;
	}

	private void set_Destroy(){
		m_fStunEndTime = 0;

		controller.remove_ComponentInGame (ComponentType.StunComponent);

		if (m_EffectObj != null) {
			Object.Destroy (m_EffectObj);
			m_EffectObj = null;
		}

		m_State = CompState.End;
	}

	public override void Update(){
		if (m_State == CompState.Init) {
			if (m_cmdType != SkillCommandType.Airborn) {
				// Stun shows its effect at the head, other stun types at the waist, and Airborn
				// shows none.
				m_EffectObj = EffectManager.instance.make_SkCmdEffect (m_cmdType, controller, m_cmdType == SkillCommandType.Stun ? UnitEffPos.Head : UnitEffPos.Waist);
			}

			controller.set_Stun (m_cmdType);

			m_State = CompState.Run;
		}

		if(m_State == CompState.Run){

			if(controller.check_UnitLive() == false)	{
				set_Destroy ();
				return;
			}

			if(m_fStunEndTime > 0){
				m_fStunEndTime -= Time.deltaTime;
			}

			if(m_nAirDirection > 0){
				JumpProcess ();
			}

			// A unit stunned while airborne stays until it lands, and a landed hop still waits for
			// any remaining stun time.
			if (m_fStunEndTime <= 0 && m_nAirDirection == 0) {
				set_Destroy ();
			}
		}
	}


	private void setJumpState(int nState){
		m_nAirDirection = nState;

		switch (m_nAirDirection) {
		case 0:
			
			if(m_unitTrans != null){
				m_unitTrans.localPosition = Vector3.zero;
			}
			break;
		case 1:	{
				m_airPos = Vector3.zero;
				gravity = jump_speed;
			}
			break;
		// The fall needs no setup; gravity carries over from the rise, starting at or near zero.
		case 2:


			break;
		}
	}

	private void JumpProcess(){

		switch (m_nAirDirection) {
		case 1:
			// Steps scale by deltaTime·60, so the constants are per frame at 60 fps. Starting at
			// 0.25 and losing 0.01 a frame, the rise lasts about 25 frames and peaks near 3.25
			// units, and the fall takes about as long.
			m_airPos.y += gravity * (Time.deltaTime * 60);
			gravity -= jump_accell * (Time.deltaTime * 60);

			if (gravity <= 0){
				setJumpState (2);
			}

			break;
		case 2:
			m_airPos.y -= gravity * (Time.deltaTime * 60);
			gravity += jump_accell * (Time.deltaTime * 60);

			if(m_airPos.y <= 0){
				setJumpState(0);
				m_airPos.y = 0f;
			}
			break;
		}

		// m_unitTrans is only set for Airborn, which is also the only case that makes
		// m_nAirDirection positive and lets this run.
		m_unitTrans.localPosition = m_airPos;
	}

}
