/*
 * Hits the con unit's target, captured at init, once at each time in m_damageTime, and releases at
 * m_nEffRunTime. Times are frame counts converted at 0.0333 seconds per frame. Damage entries get
 * maxAtkCnt set to the number of hits.
 */
using UnityEngine;

public class NNumDmgSkillControl : BaseSkillControl
{
    ComponentController m_targetUnit;
    int nShotCount = 0;

    public float[] m_damageTime;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);

        for (int i = 0; i < m_damageTime.Length; i++)
        {
            // The array is rescaled in place, so 30 frames becomes 0.999 seconds.
            m_damageTime[i] = m_damageTime[i] * 0.0333f;
        }
        nShotCount = 0;
        m_targetUnit = _data.con.get_TargetUnit();
        for (int i = 0; i < _data.unitSkillDataList.Count; i++)
        {
            if (_data.unitSkillDataList[i].cmdType == SkillCommandType.Damage)
            {
                _data.unitSkillDataList[i].damageData.maxAtkCnt = m_damageTime.Length;
            }
        }

    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;

            
            // At most one hit fires per frame; a hit on a null target is skipped but still
            // counted.
            if (nShotCount < m_damageTime.Length && m_damageTime[nShotCount] <= m_nRunTime)
            {
                if (m_targetUnit != null)
                {
                    sendSkillEventUnit(m_targetUnit.get_Obj());
                }

                nShotCount++;
            }
            

            if (m_nRunTime >= m_nEffRunTime)
            {
                Release();
            }
        }
    }
}
