/*
 * Flies this object along a curve from where it stands to a target point over m_fMoveTime seconds.
 * On arrival it spawns the link effect at the target with no rotation and destroys itself.
 * set_TargetPos must be called after the object is placed, because it captures the current
 * position as the start.
 */
using UnityEngine;

public class FixTimeShotBombSkillControl : BaseSkillControl {
    Vector3 m_TargetPos = Vector3.zero;
    Vector3 m_StartPos = Vector3.zero;
    Vector3 m_MidPos = Vector3.zero;
    public float m_fAddY;

    public float m_fMoveTime = 2.0f;

    public void set_TargetPos(Vector3 _pos)
    {
        m_TargetPos = _pos;
        m_StartPos = this.transform.position;
        // The middle control point sits halfway along the path, raised by m_fAddY: start (0,0,0),
        // target (10,0,0) and m_fAddY 3 give (5,3,0).
        m_MidPos = (m_TargetPos + m_StartPos) / 2.0f;
        m_MidPos.y += m_fAddY;
    }

    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);

    }


    public override void Release()
    {
        if (!m_bDestroy)
        {
            m_bDestroy = true;
            // The m_bDestroy guard makes Destroy run only once, however often Release is called.
            Destroy(this.gameObject);
        }
    }


    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!m_bDestroy)
        {
            m_nRunTime += UnityEngine.Time.deltaTime;

            m_Trans.position = UtilMain.getBezier(m_StartPos, m_MidPos, m_TargetPos, m_nRunTime / m_fMoveTime);
     
            if (m_nRunTime >= m_fMoveTime)
            {
                SkillManager.instance.makeLinkSkill(linkEffectName, m_TargetPos, m_pUnitSkillData, Quaternion.identity);
                Release();
            }
        }
    }

}
