/*
 * Test view that drives one unit with the mouse. On the first Update it finds a child carrying
 * UnitAttackData, along with that object's Animation and NavMeshAgent, and it acts only if all
 * three exist. Releasing the left button on ground more than 10 units away sends the unit there
 * running; on arrival it loops idle. Every frame, the main camera follows the unit from behind and
 * above.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitTestControlView : MonoBehaviour {

	GameObject m_pUnitObj;
	Transform  m_pUnitTrans;
	Animation  m_ani;
	NavMeshAgent m_pNavAgent;

	bool isTestSettingOn = false;

	Vector3 m_TargetPos;
	bool m_bMove;

	AIState aiState;

	bool m_bInit=false;

	public float distance = 100.0f;
	public float height = 120.0f;

	private Vector3 wantedPosition;

	private float damping = 5.0f;

	void Init()
	{
		
		UnitAttackData dt = GetComponentInChildren<UnitAttackData>();
		if( dt != null )
		{
			m_pUnitObj = dt.gameObject;
			if (m_pUnitObj != null )
			{
				m_pUnitTrans = m_pUnitObj.transform;
				m_ani = m_pUnitObj.GetComponentInChildren<Animation>();
				m_pNavAgent = m_pUnitObj.GetComponent<NavMeshAgent>();
				m_pNavAgent.enabled = true;
			}
		}           

		// m_bInit is set even when this is false, so Init runs only once and a missing part leaves
		// the view inactive.
		isTestSettingOn = m_pUnitObj != null && m_ani != null && m_pNavAgent != null;

		m_bInit = true;
	}

	void Update()
	{

		if( !m_bInit )
			Init();

		if( isTestSettingOn )
		{

			if( Input.GetMouseButtonUp(0) )
			{
				TouchRelease();
			}

			if( m_bMove )
			{
				switch( aiState )
				{
					case AIState.ControlHero:
					{
						if( checkMoveArrived() )
						{
							set_AIState( AIState.IDLE, Vector3.zero );
						}
					}
					break;
				}
			}

			CameraUpdate();
		}
	}

	public void TouchRelease()
	{
		GameObject touchUnit = CameraManager.instance.check_TouchUnit( TeamType.Max );
		if( touchUnit == null )
		{
			Vector3 vPos = CameraManager.instance.getTouchGroundPos();
			// A Vector3.zero result counts as no ground hit, and a release over a unit is ignored.
			if( vPos != Vector3.zero  )
			{
				if( Vector3.Distance( m_pUnitTrans.position, vPos ) > 10.0f )
				{
					set_AIState( AIState.ControlHero, vPos );
				}
			}
		}

	}

	public void set_AIState( AIState _state, Vector3 _pos )
	{
		aiState = _state;
		
		switch( aiState )
		{
			case AIState.IDLE:
			{	
				m_bMove = false;
				stop_Move();
				
				m_ani.CrossFade( get_AniName( AniState.IDLE)  );
				m_ani.wrapMode = WrapMode.Loop;
			}
			break;
			case AIState.ControlHero:
			{
				m_pNavAgent.acceleration = 10000.0f;
				m_pNavAgent.speed = 50.0f;
				m_pNavAgent.updatePosition = true;
				m_pNavAgent.updateRotation = true;

				m_TargetPos = _pos;

				m_bMove = true;
				m_pNavAgent.SetDestination( _pos );

				m_ani.CrossFade( get_AniName(AniState.RUN)  );
				m_ani.wrapMode = WrapMode.Loop;
			}
			break;
		}
	}

	string get_AniName( AniState state )
	{
		// The AniState value indexes TextData.Unit_AniName, so the enum order must match that
		// array.
		return TextData.Unit_AniName[ (int)state ];
	}

	void stop_Move()
	{
		m_pNavAgent.velocity = Vector3.zero;
		m_pNavAgent.acceleration = 0.0f;
		m_pNavAgent.updateRotation = false;
	}

	public bool checkMoveArrived()
	{
		float dis = 999.0f;
		
		// While the path is pending or the agent is off, remainingDistance is not usable, so the
		// straight-line distance to the target is used instead.
		if( m_pNavAgent.enabled == false || m_pNavAgent.pathPending )
		{
			dis = Vector3.Distance( m_pUnitTrans.position, m_TargetPos );
		}
		else
		{
			dis = m_pNavAgent.remainingDistance;
		}
		
		// Only an exact zero counts as arrival, and only on a valid path; otherwise the unit stays
		// in ControlHero.
		if( dis != Mathf.Infinity &&
		   dis == 0 )
		{
			return ( m_pNavAgent.pathStatus != NavMeshPathStatus.PathInvalid );
		}
		
		return false;
	}

	void CameraUpdate()
	{
		// With the defaults and an agent height of 2, a unit at the origin puts the camera at
		// (-100, 122, 0).
		wantedPosition.x = m_pUnitTrans.position.x - distance;
		wantedPosition.y = m_pUnitTrans.position.y + (m_pNavAgent.height + height);
		wantedPosition.z = m_pUnitTrans.position.z;
		
		CameraManager.instance.mainCameraTrans.position = wantedPosition;
		
		Quaternion rot = Quaternion.LookRotation(m_pUnitTrans.position - CameraManager.instance.mainCameraTrans.position);
		// Position snaps but rotation eases: at 60 fps, each frame turns about 0.083 (1/60 × 5) of
		// the way toward facing the unit.
		CameraManager.instance.mainCameraTrans.rotation = Quaternion.Slerp(CameraManager.instance.mainCameraTrans.rotation, rot, Time.deltaTime * damping);
	}
}
