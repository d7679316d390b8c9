/*
 * Drags a unit toward a target point over 0.2 seconds, then applies a follow-up effect chosen by
 * the command type. The base init caches the transform and turns off navigation. This init records
 * the start position, starts in Run and turns navigation back on. For types other than
 * GrabKnockBack, a step off the nav mesh ends the grab early. set_Destroy applies the stun,
 * binding or knockback and asks the controller to remove the interrupt component.
 */
using UnityEngine;

public class GrabComponent : InterruptComponent {

	private SkillCommandType	m_cmdType;
	private Vector3				m_movePos;
	private Vector3				m_vKnockBackDir							= Vector3.zero;
	private int					m_nSkillID;

	public GrabComponent(ComponentController control, Vector3 _targetPos, float _nTime, SkillCommandType _type, int _skillID) : base (control) {
		m_nSkillID = _skillID;
		
		moveTargetPos	= _targetPos;
		m_nStunBindTime	= _nTime;
		m_cmdType		= _type;

		if (_type == SkillCommandType.GrabKnockBack) {
			if (control != null) {
				// The knockback direction is fixed here as target minus unit position, so the push
				// carries on along the pull; a null controller leaves it zero.
				m_vKnockBackDir = _targetPos - control.get_Pos ();
			}
		}

		init ();
	}

	override public void init() {
		m_InterruptType	= InterruptType.Grab;

		base.init();
		
		// Must follow base.init, which is where objTr is assigned.
		startPos		= objTr.position;
		m_State			= CompState.Run;
		runTime 		= 0f;
		endTime 		= 0.2f;

		controller.set_NavEnabled(true);
	}

	public override void InitRound(){
		set_Destroy ();
	}

	public override void pauseUnit(bool isPause){
		m_State = isPause ? CompState.Pause : CompState.Run;
	}

	public override void Update(){
		if (m_State == CompState.Run) {
			base.Update ();
			{
				// Lerping from the current position, not startPos, eases the pull out: at runTime
				// 0.1 of 0.2 the unit covers half of the gap that remains.
				m_movePos = Vector3.Lerp (objTr.position, moveTargetPos, runTime / endTime);

				if(m_cmdType != SkillCommandType.GrabKnockBack){
					UnityEngine.NavMeshHit hit;
					if (UnityEngine.NavMesh.SamplePosition (m_movePos, out hit, 1f, 1)) {
						objTr.position = m_movePos;
					} else {
						set_Destroy ();
						return;
					}
				}
				else{
					objTr.position = m_movePos;
				}

				runTime += Time.deltaTime;

				if (endTime <= runTime) {
					if(m_cmdType == SkillCommandType.GrabKnockBack){
						UnityEngine.NavMeshHit knockHit;
						// The knockback pull skips the per-step nav mesh check, so at the end the
						// unit is placed on a nav mesh point found within 100 units.
						UnityEngine.NavMesh.SamplePosition (m_movePos, out knockHit, 100f, 1);
						objTr.position = knockHit.position;
					}

					set_Destroy ();
				}
			}
		}
	}

	public void set_Destroy(){
		switch (m_cmdType) {
		case SkillCommandType.GrabStun:
			controller.set_StunOrAirBone(SkillCommandType.Stun, m_nStunBindTime);
			break;
		case SkillCommandType.GrabBinding:
			controller.set_Binding(m_nStunBindTime, m_nSkillID);
			break;
		case SkillCommandType.GrabKnockBack:
			m_vKnockBackDir.Normalize();
			// Zeroing y after normalizing keeps the knockback horizontal.
			m_vKnockBackDir.y = 0;
			
			controller.set_KnockBack (null, m_vKnockBackDir);
			break;
		}

		controller.remove_ComponentInGame (ComponentType.InterruptComponent);

		if (effectObj != null) {
			Object.Destroy (effectObj);
		}
		m_State = CompState.End;
	}
}
