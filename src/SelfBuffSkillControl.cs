/*
 * Sends the skill event to the con unit once the check start time passes, with m_bInit as the sent
 * flag, and releases at m_nEffRunTime; base.OnUpdate is not called.
 */
using UnityEngine;

public class SelfBuffSkillControl : BaseSkillControl 
{
    protected override void OnUpdate()
    {
        m_nRunTime += Time.deltaTime;
        if (!m_bInit && m_nRunTime >= m_nCheckStartTime)
        {
            if (m_pUnitSkillData != null && m_pUnitSkillData.con != null)
            {
                sendSkillEventUnit(m_pUnitSkillData.con.get_Obj());
            }

            m_bInit = true;
        }

        if (m_nRunTime >= m_nEffRunTime)
        {
            Release();
        }
    }
}
