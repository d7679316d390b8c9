/*
 * Shoves a unit along a direction for up to half a second, with a speed that decays each frame,
 * and can stun it at the end. Steps that would leave the nav mesh end the push early.
 */
using UnityEngine;

public class PushComponent : InterruptComponent {

	private float		m_fPushPower    		= 250;
	private float		m_fPushTime;
	private Transform	m_ObjTr;
	private Vector3		m_movePos;
	private Vector3		m_vDir;

	public PushComponent(ComponentController _con, float _nStunTime, float _nPowerPer, Vector3 _pushPos, bool _isEndStun, Vector3 _pushDir) : base (_con) 
	{
		// The power fraction is clamped to 0.2..1, giving a starting speed between 70 and 350
		// units per second.
		_nPowerPer = Mathf.Clamp (_nPowerPer, 0.2f, 1f);
		m_fPushPower = 350 * _nPowerPer;

		if (_pushDir != Vector3.zero) {
			m_vDir = _pushDir;
		} else {
			// With no direction given, the unit is pushed straight away from the push origin.
			m_vDir = (controller.get_Pos () - _pushPos).normalized;
		}

		m_fPushTime				= 0.5f;
		m_nStunBindTime			= _nStunTime;
		m_bIsEndStun			= _isEndStun;
		m_ObjTr					= _con.get_transform;

		_con.set_LookAtTarget (_pushPos);

		init();
	}

	override public void init() {
		m_InterruptType	= InterruptType.Push;
		m_State			= CompState.Run;

		base.init();
	}

	public override void InitRound(){
		set_Destroy ();
	}

	public override void pauseUnit(bool bPause)
	{
		m_State = bPause ? CompState.Pause : CompState.Run;
	}

	public override void Update()
	{
		if (m_State == CompState.Run) {
			if (m_fPushTime > 0) {
				m_fPushTime -= Time.deltaTime;

				m_movePos = m_ObjTr.position + m_vDir * Time.deltaTime * m_fPushPower;

				UnityEngine.NavMeshHit hit;
				if (UnityEngine.NavMesh.SamplePosition (m_movePos, out hit, 1f, 1)) {
					objTr.position = m_movePos;
				} else {
					set_Destroy ();
					return;
				}

				// Lerping by 5·deltaTime at 60 fps cuts speed by about 8% a frame. From 350 it is
				// still about 26 when the 0.5 second limit ends after 30 frames, while 70 falls
				// below 5 after about 30 frames.
				m_fPushPower = Mathf.Lerp(m_fPushPower, 0, 5 * Time.deltaTime);

				if(m_fPushPower < 5){
					set_Destroy();
				}
			}
			else{
				set_Destroy();
			}
		}
	}

	public void set_Destroy(){
		if (m_bIsEndStun) {
			controller.set_StunOrAirBone(SkillCommandType.Stun, m_nStunBindTime);
		}

		m_State = CompState.End;
		m_fPushTime	= 0;

		controller.remove_ComponentInGame (ComponentType.InterruptComponent);

		// A push that ends during ControlHero returns the unit to IDLE.
		if (controller.get_AIState () == AIState.ControlHero) {
			controller.set_AIState(AIState.IDLE);
		}
	}
}
