/*
 * Moves a unit with a NavMeshAgent and switches to a NavMeshObstacle when a move is stopped. init
 * decides whether the unit can move at all; raid bosses, NoMove units and towers cannot. set_Move
 * enables the agent and sends it to a NavMesh-snapped target, and stop_Move and pauseUnit freeze
 * it. checkMoveArrived reports arrival, and bStopMove tracks whether a move is active, gating
 * stop_Move and pauseUnit.
 */
using UnityEngine;

public class MoveComponent : ComponentBase {
    private enum MoveState
    {
        Wait,           //대기중
        MoveTargetPos   //타겟 포지션으로 이동
    }



    BreakerControl m_BreakerCon;


    protected NavMeshAgent nav = null;

    protected NavMeshObstacle navObstacle = null;

    public MoveComponent(ComponentController _con) : base(_con)
    {

    }


    //target pos
    public Vector3 targetPos = Vector3.zero;




    //state
    protected bool bStopMove;


    protected bool bNotMoveUnit;

    protected float navHeight;






    protected NavMeshHit hit;
    public override void init()
    {
        bNotMoveUnit = controller.isRaidBoss || controller.NoMove;


        if (!bNotMoveUnit)
        {

            

            nav = controller.get_Obj().GetComponent<NavMeshAgent>();

            navObstacle = controller.get_Obj().GetComponent<NavMeshObstacle>();

            if (navObstacle == null)
            {
                // Units without an obstacle get one that carves the NavMesh.
                navObstacle = controller.get_Obj().AddComponent<NavMeshObstacle>();
                navObstacle.carving = true;
            }



            //navmesh에 벽안에 박히는 애들은 옵스터클 크기를 줄여주서 문제를 해결함.
            if (nav != null)
            {
                float radi = nav.radius;
                // Obstacle radius is scaled down so its world radius stays at most 5. Radius 2 at
                // scale 5 gives 10, so radius becomes 1, giving 5.
                float viewRadi = radi * controller.get_transform.lossyScale.x;

                if (viewRadi > 5f)
                {
                    radi = radi * (5f / viewRadi);
                }

                navObstacle.radius = radi;
            }




            //타워 이동 관련..
            if (controller.isTowerUnit)
            {

                //타워의 경우 미세하게 NavMesh를 이동하기도 하는데 문제는 네비게이션 위에 벗어나지 않게 적절하게 추후 위치를 조정해 주어야 한다
                if(NavMesh.SamplePosition(controller.get_Pos(), out hit, 10f, 1))
                {
                    controller.get_transform.position = hit.position;
                }
                
                
                // set_NavEnabled runs before bNotMoveUnit is set, because it returns early for
                // non-moving units.
                set_NavEnabled(false);
                setNavObstacle(true);

                bNotMoveUnit = true;

                
                
                m_BreakerCon = controller.get_Obj().GetComponentInChildren<BreakerControl>();

                if (m_BreakerCon != null)
                {
                    m_BreakerCon.init(controller);
                }

            }
            else
            {
                setNavObstacle(false);

                
                if (nav != null)
                {
                    nav.autoBraking = true;
                    nav.acceleration = 1000f;
                    navHeight = nav.height;
                    
                }



                
                set_NavEnabled(true);
            }

            
        }
        
    

        // Every unit starts stopped; set_Move clears this.
        bStopMove = true;

        comType = ComponentType.MoveComponent;
        
    }
    
    public override void InitRound()
    {
    }

    //항로 이동 정지
    public override void pauseUnit(bool bPause)
    {
        if (nav == null)
            return;

        // Only a unit with an active move and nonzero speed is frozen or resumed. Resuming
        // re-issues targetPos.
        if (!bStopMove)
        {
            if (nav.speed > 0)
            {
                
                if(bPause)
                {
                    if (nav.enabled)
                        nav.Stop();

                    nav.velocity = Vector3.zero;
                    nav.acceleration = 0;
                    nav.updateRotation = false;
                    nav.updatePosition = false;
                }
                else
                {
                    
                    nav.acceleration = 10000;
                    nav.Resume();
                    nav.updatePosition = true;
                    nav.updateRotation = true;
                    nav.SetDestination(targetPos);
                }
                
            }
        }
    }


    public override void reset_MoveSpeed(float _nMoveSpeed)
    {

        if (controller.get_Obj() == null)
        {
            return;
        }

        if (!controller.get_Obj().activeSelf)
        {
            return;
        }
        if (controller.get_AIState() == AIState.DIE || controller.get_AIState() == AIState.TombStone)
            return;

        if (bNotMoveUnit || nav == null)
            return;
        
        // Does nothing with nav null here; the check above covers the units that have
        // no agent.
        nav.speed = _nMoveSpeed;


       
        // Speed 0 freezes position updates. A later nonzero speed here does not restore them;
        // set_Move does.
        if (_nMoveSpeed == 0)
        {

            nav.updatePosition = false;
            return;
        }
        
       
    }

    //이동 세팅
    public override void set_Move(Vector3 _targetPos, float _nMoveSpeed)
    {
        if (controller.get_Obj() == null)
            return;

        if (!controller.get_Obj().activeSelf)
        {
            return;
        }

        if (controller.get_AIState() == AIState.DIE || controller.get_AIState() == AIState.TombStone)
            return;

        if(bNotMoveUnit)
            return;



        if (nav == null)
            return;

        
        // Enabling the agent also turns the obstacle off.
        set_NavEnabled(true);


        // While a path is still being computed, the new request is dropped.
        if (nav.pathPending)
            return;

        NavMeshHit lastNavHit;
        // The target is snapped to the nearest NavMesh point within 200 units, or kept as given if
        // none is found.
        if(NavMesh.SamplePosition(_targetPos, out lastNavHit, 200f, 1))
        {
            targetPos = lastNavHit.position;
        }
        else
        {
            targetPos = _targetPos;
        }


        nav.speed = _nMoveSpeed;

       
        
        // Returning here leaves bStopMove unchanged, so a stopped unit stays marked stopped.
        if (_nMoveSpeed == 0)
        {
            nav.updatePosition = false;
            return;
        }



        nav.acceleration = 10000;
        nav.Resume();
        nav.updatePosition = true;

        nav.updateRotation = true;

        nav.SetDestination(targetPos);

        

        controller.showRunParticle(true);

        bStopMove = false;
    }

    public override void stop_Move()
    {
        
        // Acts once per move; later calls do nothing until set_Move clears bStopMove again.
        if (!bStopMove)
        {
            if (nav.enabled)
                nav.Stop(false);


            bStopMove = true;



            nav.velocity = Vector3.zero;
            nav.acceleration = 0;
            nav.updateRotation = false;

            // Enabling the obstacle also disables the agent.
            setNavObstacle(true);

            controller.showRunParticle(false);
            

        }
        
        
    }

    public float get_NavHeight()
    {
        return navHeight;
    }

    public NavMeshAgent get_NavMeshAgent()
    {
        return nav;
    }

    public override void Update () {
    }


    public override void destroy()
    {
        
    }



    //네비게이션 이동 처리를 할경우 옵스터클은 끈다 반대는 반대

    protected void setNavObstacle(bool bEnable)
    {
        if (navObstacle.enabled != bEnable)
        {
            // The agent is switched off before the obstacle comes on, so this method never leaves
            // both enabled.
            if (bEnable)
            {
                nav.enabled = false;
            }
            navObstacle.enabled = bEnable;
        }
    }

    /// <summary>
    /// 쓸수 있는 시점에 활성화 해 주어야 한다.
    /// </summary>
    /// <param name="use"></param>
    public virtual void set_NavEnabled(bool use)
    {
        if (bNotMoveUnit)
            return;

        if (nav == null)
            return;

        // The obstacle is always turned off first, even when the agent is being disabled.
        setNavObstacle(false);

        if (nav.enabled != use)
        {
            if (nav.enabled)
                nav.Stop(true);
            nav.enabled = use;
        }
    }

    /// <summary>
    /// 목표 지점에 도착여부
    /// </summary>
    public virtual bool checkMoveArrived(bool isRoundMove)
    {
        if (nav == null)
            return false;

        
        //2015.12.22 이상하게 NavMeshAgent 사용할 경우 근접 공격 타입이 떨리는 오류가 발생... 중간 체크 0.1도 정밀하다 실패.....
        //nav.nextPosition 를 체크

        //네비게이션 목표 지점에 도착했으니 이동을 멈춤
        float remainTargetDist = 999f;

        // A disabled or pending agent falls back to straight-line distance.
        if(nav.enabled == false || nav.pathPending)
        {
            remainTargetDist = Vector3.Distance(controller.get_Pos(), targetPos);
        }
        else if (nav.pathStatus == NavMeshPathStatus.PathInvalid || nav.isOnOffMeshLink == true)
        {
            // An invalid path or off-mesh link warps the unit to the target. The distance stays
            // 999, so this call reports not arrived.
            nav.Warp(targetPos);
        }
        else
        {
            remainTargetDist = nav.remainingDistance;
        }

        


        //2015.10.01 루트가 다시 체크되서 타겟포지션이 눈에 띄게 변경 되는 경우에는 네비게이션 타겟을 다시 지정해 줘야 한다
        //이동 중에만 체크해서 지점변경해 주게 하자...
        //타겟이 다시 생성되는 방어전에서만 적용하자..
        if (isRoundMove && Vector3.Distance(nav.destination, targetPos) > 10f)
        {
            // Re-targets only when the agent's destination has drifted more than 10 units from
            // targetPos.
            nav.SetDestination(targetPos);
        }


        // Arrival needs a remaining distance of exactly 0.
        if (remainTargetDist != float.PositiveInfinity && remainTargetDist == 0)
        {



            //2016.05.11 애니메이션도 SetDestinat 또는 velocity 값을 변경하면 미끄러짐 현상이 나오는 버그가 있따. 체크하면서 그것에 값을 재조정한다

            if (isRoundMove)
            {
                // In a round move, a unit still more than 100 units away in a straight line has
                // not arrived, and a stalled agent is sent to the target again. Remaining 0 while
                // 150 away returns false.
                if(Vector3.Distance(controller.get_Pos(), targetPos) > 100)
                {
                    if(nav.velocity == Vector3.zero)
                        nav.SetDestination(targetPos);
                    return false;
                }
                
            }


            if (nav.pathStatus != NavMeshPathStatus.PathInvalid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            
            return false;
        }
    }

    
}
