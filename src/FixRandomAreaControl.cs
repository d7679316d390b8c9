/*
 * Picks m_nSelectNum distinct points from m_RandTr once, at init. When the run time enters the
 * check window, it spawns the link effect at each picked point and releases itself. m_SelectList
 * carries the picks from InitSkill to OnUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixRandomAreaControl : BaseSkillControl
{
    public Transform[] m_RandTr;
    public int m_nSelectNum;

    List<int> m_RandList = new List<int>();
    List<int> m_SelectList = new List<int>();
    BaseSkillControl tempBase;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        // Seeding from the command data makes the same rndSeed give the same picks.
        UnityEngine.Random.seed = _data.rndSeed;
        for (int i = 0; i < m_RandTr.Length; i++)
        {
            m_RandList.Add(i);
        }

        int ranSelect = 0;
        // Asking for more points than exist leaves m_SelectList empty, so the window spawns
        // nothing and the control still releases.
        if (m_nSelectNum > m_RandList.Count)
        {
            return;
        }
        for (int i = 0; i < m_nSelectNum; i++ )
        {
            ranSelect = UnityEngine.Random.Range(0, m_RandList.Count);
            m_SelectList.Add(m_RandList[ranSelect]);
            m_RandList.RemoveAt(ranSelect);
        }

    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        m_nRunTime += Time.deltaTime;

        if (m_nRunTime >= m_nCheckStartTime && m_nRunTime < m_nCheckEndTime)
        {
            for (int i = 0; i < m_SelectList.Count; i++)
            {
                tempBase = SkillManager.instance.makeLinkSkill(linkEffectName, m_RandTr[m_SelectList[i]].position, m_pUnitSkillData, this.transform.rotation);
            }
            Release();
        }
        if (m_nRunTime >= m_nEffRunTime)
        {

            Release();
        }
    }
}
