/*
 * A projectile that flies straight along its facing at m_nShotSpd. On arrival it spawns the link
 * effect at the aim point and is destroyed on the next frame. Each frame it first releases if it
 * has arrived or outlived m_nEffRunTime, then checks for a live enemy breaker ahead, then moves.
 * Without a target it keeps its spawn facing and measures arrival against the world origin.
 */
using UnityEngine;

public class ShotBombSkillControl : BaseSkillControl
{
    public float m_nShotSpd = 90;
    public float m_nHitLength = 4;

    Vector3 m_shotPos = Vector3.zero;
    bool m_bIsOut = false;
    public bool isGround;

    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);

        if (m_pUnitSkillData.m_target != null)
        {
            m_shotPos = m_pUnitSkillData.m_target.get_Pos();

            if (isGround)
            {
                // Ground shots aim 0.02 above the target's position; other shots aim at the unit's
                // center.
                m_shotPos.y += 0.02f;
            }
            else
            {
                m_shotPos = m_pUnitSkillData.m_target.get_UnitCenterPos();
            }

            m_Trans.LookAt(m_shotPos);
        }
    }

    public override void Release()
    {
        if (!m_bDestroy)
        {
            m_bDestroy = true;
            Destroy(this.gameObject);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;
            if (m_bIsOut || m_nRunTime > m_nEffRunTime)
            {
                Release();
                return;
            }

            if (Check_Breaker())
            {
                BreakSkill();
                Release();
            }

            m_Trans.position += m_Trans.forward * Time.deltaTime * m_nShotSpd;

            // Arrival is a radius test: at 90 units per second and 60 frames per second a step is
            // 1.5 units, well inside the default radius of 4.
            if (Vector3.Distance(m_Trans.position, m_shotPos) <= m_nHitLength)
            {
                SkillManager.instance.makeLinkSkill(linkEffectName, m_shotPos, m_pUnitSkillData, Quaternion.identity);
                m_bIsOut = true;
            }
        }
    }

    RaycastHit[] m_RayCastHitArr;
    
    float tempRage;
    BreakerControl tempBreakerCon;
    private bool Check_Breaker()
    {
        // The ray covers only this frame's step, so a breaker between two frames is not passed
        // over; a zero step is raised to 0.0001.
        tempRage = Time.deltaTime * m_nShotSpd;

        if (tempRage <= 0)
        {
            tempRage = 0.0001f;
        }

        m_RayCastHitArr = Physics.RaycastAll(this.transform.position, m_Trans.forward, tempRage );

        for ( int i = 0 ; i < m_RayCastHitArr.Length; i ++ )
        {
            if ( m_RayCastHitArr[i].collider.tag == TextData.BREAKER )
            {
                tempBreakerCon = m_RayCastHitArr[i].collider.gameObject.GetComponent(typeof(BreakerControl)) as BreakerControl;
                if (null != tempBreakerCon)
                {
                    // Only a breaker of the other team that is still alive stops the shot.
                    if (tempBreakerCon.bHeroTeam != bHeroSkill && tempBreakerCon.isLive)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
