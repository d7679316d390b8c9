/*
 * Runs a knockback as a small state machine driven by Update. set_KnockBack arms it and puts the
 * controller's AI into KnockBack. Update then turns the unit and slides it along the push
 * direction over half a second on the NavMesh. The knockback ends when the knock-down animation
 * stops or the AI leaves KnockBack, and pauseUnit parks the state and restores it afterwards.
 */
using UnityEngine;

public class KnockBackComponent : ComponentBase {
    private enum State
    {
        None,
        Init,
        Downing,
        End,
        Pause,
    }

    private float m_knockBackLen = -20f;//넉백 넉다운거리ㅎ 캐릭터는 다불림

    private Vector3 m_vKnockBackDir = Vector3.zero;

    private State m_KnockBackState = State.End;

    private State m_PreState = default(State);

    private State state { get { return m_KnockBackState; } }

    private Transform m_ObjTr = null;

    public KnockBackComponent(ComponentController _con) : base(_con)
    {

        set_State(State.End);
    }

    private Vector3 startPos, targetPos;

    private float playTime;

    private float totalTime = 0.5f;
    private NavMeshAgent m_navAgent;

    NavMeshHit hit;


    public void set_KnockBack(Vector3 _nockBackDir)
    {
        // Transform and agent are fetched once on first use; without an agent the knockback is
        // skipped.
        if(m_ObjTr == null)
        {
            m_ObjTr = controller.get_transform;

            m_navAgent = controller.get_NavMeshAgent();
        }

        if (m_navAgent == null)
        {
            set_State(State.End);
            return;
        }

        m_vKnockBackDir = _nockBackDir;
        if (m_vKnockBackDir == Vector3.zero)
        {
            // A zero vector gives LookRotation no direction, so a small z component is used
            // instead.
            m_vKnockBackDir.z = 0.1f;
        }
        set_State(State.Init);

        controller.set_AIState(AIState.KnockBack);
    }


    void set_State(State _state)
    {
        m_KnockBackState = _state;
    }

    public void end_KnockBack()
    {
        set_State(State.End);

        if (controller.get_AIState() == AIState.KnockBack)
            controller.set_AIState(AIState.IDLE);
    }

    public override void pauseUnit(bool bPause)
    {
        if (bPause)
        {
            m_PreState = m_KnockBackState;
            m_KnockBackState = State.Pause;
        }
        else
        {
            m_KnockBackState = m_PreState;
        }
    }

    public override void init()
    {
        comType = ComponentType.KnockBackComponent;
    }

    public override void InitRound()
    {
        end_KnockBack();
    }




    public override void Update () {

        if (state != State.End)
        {
            if (controller.get_AIState() != AIState.KnockBack)
            {
                set_State(State.End);
                return;
            }
        }


        if (state == State.Init)
        {

            // The unit faces against the push, and the negative length moves it backward.
            // Direction (1,0,0) turns it toward -x, and forward times -20 puts the target 20 units
            // along +x.
            m_ObjTr.localRotation = Quaternion.LookRotation(-m_vKnockBackDir);

            set_State(State.Downing);

            startPos = m_ObjTr.position;
            targetPos = m_ObjTr.position + (m_ObjTr.forward * m_knockBackLen);

            playTime = 0;
           
        }
        else if (state == State.Downing)
        {
            if(playTime < totalTime)
            {
                playTime += Time.deltaTime;

                // Each step samples the NavMesh within the agent radius. If no point is found, the
                // unit stays put for that frame.
                if (NavMesh.SamplePosition(Vector3.Lerp(startPos, targetPos, playTime / totalTime), out hit, m_navAgent.radius, 1))
                {
                    m_ObjTr.position = hit.position;
                }
            }

            

            if (controller.get_AniState() != AniState.KnockDown)
            {
                end_KnockBack();
            }
        }
    }


    public override void destroy()
    {
    }

   
}
