/*
 * An area built from several child colliders that report into one hit window. InitSkill points
 * each MultiWideEnterCol at this control's OnTriggerEnter. Every enter between the check start and
 * end times sends a skill event. Nothing tracks earlier hits, so an object entering two child
 * colliders gets two events.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MultiWideEnterControl : BaseSkillControl
{
    public MultiWideEnterCol[] m_MultiWideEnterCol;

    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        if (m_MultiWideEnterCol != null)
        {
            for (int i = 0; i < m_MultiWideEnterCol.Length; i++)
            {
                m_MultiWideEnterCol[i].init(new Delegate_Collider(OnTriggerEnter));
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!m_bDestroy)
        {
            m_nRunTime += UnityEngine.Time.deltaTime;
            if (m_nEffRunTime <= m_nRunTime)
            {
                this.Release();
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Contacts are ignored after release and while m_bUpdateOn is false.
        if (m_bDestroy || !m_bUpdateOn)
            return;

        if (m_nRunTime >= m_nCheckStartTime && m_nRunTime <= m_nCheckEndTime)
        {
            sendSkillEventUnit(col.gameObject);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        OnTriggerEnter(col.collider);
    }
}
