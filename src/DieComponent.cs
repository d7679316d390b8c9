/*
 * Pushes a dying unit away from the point where the damage came from. The constructor caches the
 * transform and NavMeshAgent and derives a horizontal direction pointing away from the damage.
 * With no agent, the state is End at once. Update stops the effect if the unit is no longer in the
 * DIE AI state. Otherwise it turns the unit, then slides it 25 units over 0.3 seconds, keeping it
 * on the navmesh.
 */
using UnityEngine;

public class DieComponent : ComponentBase
{
	private enum State{None,Init,Downing,End,Pause}
	private State m_KnockBackState;
	private State m_PreState;
	
	private float m_knockBackLen = -25.0f;
	private Vector3 m_vKnockBackDir;
	
	Transform m_ObjTr = null;

	float totalTime = 0.3f;

	Vector3 startPos;
	Vector3 targetPos;
	float playTime;

	NavMeshAgent m_navAgent = null;
	NavMeshHit hit;
	
	//넉백 시킬 방향 설정
	public DieComponent (ComponentController _con, Vector3 _dmgPos) : base(_con){
		init ();

		if(m_ObjTr == null)
		{
			m_ObjTr = controller.get_transform;
			m_navAgent = controller.get_NavMeshAgent();
		}
		
		if(m_navAgent == null)
		{
			m_KnockBackState = State.End;
			return;
		}
		// Example: damage at (10,0,0) on a unit at the origin gives the direction (-1,0,0). The y
		// component is zeroed, so the push stays horizontal.
		m_vKnockBackDir = -(_dmgPos - m_ObjTr.position).normalized;
		m_vKnockBackDir.y = 0;
		
		m_KnockBackState = State.Init;
	}
	
	private State state
	{
		get
		{
			return m_KnockBackState;
		}
	}
	
	
    public override void InitRound()
    {
    }
	
	public override void pauseUnit (bool bPause)
	{
		if( bPause )
		{
			m_PreState = m_KnockBackState;
			m_KnockBackState = State.Pause;
		}
		else
		{
			m_KnockBackState = m_PreState;
		}
	}

	public override void init ()
	{
		comType = ComponentType.DieKnockBackComponent;
	}

	public override void Update ()
	{
		// Any AI state other than DIE, for example a revive, cancels the knockback for good.
		if( m_KnockBackState != State.End)
		{
			if ( controller.get_AIState() != AIState.DIE)
			{
				m_KnockBackState = State.End;
				return;
			}
		}

        if(state == State.Init){
			// The unit faces the damage source. Its forward is then the opposite of the knockback
			// direction, so the negative length moves it along the knockback direction. In the
			// example above, the target is (-25,0,0).
			m_ObjTr.localRotation = Quaternion.LookRotation(-m_vKnockBackDir);
			
			m_KnockBackState = State.Downing;
			startPos = m_ObjTr.position;
			targetPos = m_ObjTr.position + m_ObjTr.forward * m_knockBackLen;
        }
        else if(state == State.Downing)
        {
			// playTime can pass totalTime on the last step. Vector3.Lerp clamps t to 1, so the
			// final sample lands on the target.
			if(playTime < totalTime)
			{
				playTime += Time.deltaTime;
				// Each sample is snapped to the nearest navmesh point within the agent's radius,
				// using area mask 1 (bit 0 only). A frame whose point has no match leaves the unit
				// where it is.
				if( NavMesh.SamplePosition(Vector3.Lerp(startPos, targetPos, playTime/totalTime), out hit, m_navAgent.radius, 1))
				{
					m_ObjTr.position = hit.position;
				}
			}
        
        }
	}

	public override void destroy ()
	{

	}
}
