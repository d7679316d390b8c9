/*
 * Fires the link effect from each transform in multiShotArr, keeping that transform's rotation.
 * With m_nDelayTime zero, all shots fire at once during InitSkill; otherwise one fires every
 * m_nDelayTime seconds in array order. The control releases after the last shot.
 */
using UnityEngine;

public class MultiShotSkillControl : BaseSkillControl
{
    public Transform[] multiShotArr;
    int m_nArrIdx;
    public float m_nDelayTime;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        if (0 == m_nDelayTime)
        {
            makeAllShotSkill();
        }
        // Starting the run time at the delay makes the first timed shot fire on the first Update.
        m_nRunTime = m_nDelayTime;
        if (isDivisionDmg)
        {
            for (int i = 0; i < _data.unitSkillDataList.Count; i++)
            {
                // Every entry's maxAtkCnt becomes the shot count, so four transforms give 4.
                _data.unitSkillDataList[i].damageData.maxAtkCnt = multiShotArr.Length;
            }
        }

    }

    void makeAllShotSkill()
    {

        for (int i = 0; i < multiShotArr.Length; i++)
        {
       
            SkillManager.instance.makeLinkSkill(linkEffectName, multiShotArr[i].position, m_pUnitSkillData, multiShotArr[i].rotation); 

        }
    }

    void Update()
    {
        if (0 == m_nDelayTime)
        {
            // All shots already left during InitSkill, so the control releases straight away.
            Release();
            m_bInit = true;
            return;
        }

        if (m_bDestroy)
        {
            return;
        }

        m_nRunTime += Time.deltaTime;
        if (m_nRunTime >= m_nDelayTime)
        {
            SkillManager.instance.makeLinkSkill(linkEffectName, multiShotArr[m_nArrIdx].position, m_pUnitSkillData, multiShotArr[m_nArrIdx].rotation); 
            m_nRunTime = 0;
            m_nArrIdx++;
            if (m_nArrIdx >= multiShotArr.Length)
            {
                Release();
            }
            
        }
    }

    [Tooltip("Dmg = Dmg / multiShotArr.length")]
    public bool isDivisionDmg;
}
