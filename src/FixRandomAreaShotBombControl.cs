/*
 * Chooses m_nSelectNum distinct points from m_RandTr at init, using a draw seeded by rndSeed. In
 * the check window it launches one FixTimeShotBombSkillControl per point from oriPos and then
 * releases. Each bomb gets its landing point after it is created, so it flies from its spawn
 * position to the chosen transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixRandomAreaShotBombControl : BaseSkillControl
{
    public Transform[] m_RandTr;
    public int m_nSelectNum;

    List<int> m_RandList = new List<int>();
    List<int> m_SelectList = new List<int>();

    FixTimeShotBombSkillControl tempBase;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        UnityEngine.Random.seed = _data.rndSeed;
        for (int i = 0; i < m_RandTr.Length; i++)
        {
            m_RandList.Add(i); 
        }

        int randSelect = 0;
        if (m_nSelectNum > m_RandList.Count)
        {
            return;
        }
        for (int i = 0; i < m_nSelectNum; i++)
        {
            // Drawing an index and removing it from m_RandList picks without repeats: with four
            // points, a first draw of 2 leaves [0,1,3] for the second draw.
            randSelect = UnityEngine.Random.Range(0, m_RandList.Count);
            m_SelectList.Add(m_RandList[randSelect]);
            m_RandList.RemoveAt(randSelect);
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
                // The cast needs linkEffectName to produce a FixTimeShotBombSkillControl.
                tempBase = (FixTimeShotBombSkillControl)SkillManager.instance.makeLinkSkill(linkEffectName, m_pUnitSkillData.oriPos, m_pUnitSkillData, this.transform.rotation);
                tempBase.set_TargetPos( m_RandTr[m_SelectList[i]].position);
            }
            Release();
        }
        if (m_nRunTime >= m_nEffRunTime)
        {
            
            Release();
        }
    }
}
