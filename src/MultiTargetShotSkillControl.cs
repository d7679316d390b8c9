/*
 * Fires MaxShotCount link effects, one every 0.1 seconds, each at the position of the next living
 * unit that is not in SPAWNCheck. nTargetIndex carries the round-robin place in the target list
 * between shots. Starting m_nLoopTime at the delay makes the first shot come on the first Update.
 * A shot is counted even when no eligible unit is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiTargetShotSkillControl : BaseSkillControl
{
    public int MaxShotCount;
    private int nShotCount = 0;
    private int nTargetIndex = 0;
    private float m_nDelayTime = 0.1f;
    private float m_nLoopTime = 0.0f;
    Vector3 m_TargetPos = Vector3.zero;
    List<ComponentController> targetUnitList;

    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        m_nLoopTime = m_nDelayTime;

        if (_data.m_bHeroSkill)
        {
            targetUnitList = UnitManager.instance.monUnitList;
        }
        else
        {
            targetUnitList = UnitManager.instance.heroUnitList;
        }
    }

    void Update()
    {
        if (!m_bDestroy)
        {

            m_nLoopTime += Time.deltaTime;

            if (m_nLoopTime >= m_nDelayTime)
            {
                makeArrow();
                m_nLoopTime = 0;
                nShotCount += 1;
            }
            if ( nShotCount >= MaxShotCount )
            {
                Release();
            }

        }


    }

    void makeArrow()
    {
        if (targetUnitList == null || targetUnitList.Count == 0)
            return;

        // A saved index past the end of a list that has shrunk starts again at 0.
        int tempIndex = (nTargetIndex >= targetUnitList.Count) ? 0 : nTargetIndex;
        int useConCnt = 0;
        // The scan starts from the saved index and gives up after wrapping past the end twice;
        // setting useConCnt to 10 ends it after a hit. With three units, unit 2 dead and unit 0
        // alive, a scan from 2 wraps once, shoots unit 0 and saves 1 as the next start.
        while (useConCnt < 2)
        {
            if (targetUnitList[tempIndex].check_UnitLive() && targetUnitList[tempIndex].get_AIState() != AIState.SPAWNCheck)
            {
                m_TargetPos = targetUnitList[tempIndex].get_Pos();
                SkillManager.instance.makeLinkSkill(linkEffectName, m_TargetPos, m_pUnitSkillData, Quaternion.identity);
                nTargetIndex = tempIndex + 1;
                useConCnt = 10;
            }

            tempIndex += 1;
            if (tempIndex >= targetUnitList.Count)
            {
                tempIndex = 0;
                useConCnt += 1;
            }
        }
    }


}
