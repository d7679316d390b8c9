/*
 * Hits one random living unit, then hands off to a new instance of itself that picks another,
 * until the shared attack count reaches RandomTargetSelectCnt. InitSkill picks a target when none
 * is set and moves onto it with a random quarter-turn yaw. OnUpdate sends the hit once after the
 * check start time, then spawns the next link.
 */
using System.Collections.Generic;
using UnityEngine;

public class NNumDmgRandomSkillControl : BaseSkillControl
{
    [Header("[Random Target Select Count]")]
    public int RandomTargetSelectCnt;
    private bool isSendDamage;
    private float[] rotationArr = new float[] { 0f, 90f, 180f, 270f };
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        // m_nAtkCnt lives on the shared skill data and counts hops. If it starts at 0 with
        // RandomTargetSelectCnt 3, the instances see 1, 2 and 3, and the third spawns no more.
        m_pUnitSkillData.m_nAtkCnt++;
        if (m_pUnitSkillData.m_target == null) 
        {
            List<ComponentController> targetUnitList = _data.m_bHeroSkill ? UnitManager.instance.monUnitList : UnitManager.instance.heroUnitList;
            List<int> targetIdxList = new List<int>();
            for (int i = 0; i < targetUnitList.Count; i++)
            {
                if (targetUnitList[i].check_UnitLive())
                {
                    targetIdxList.Add(i);
                }
            }
            if (targetIdxList.Count <= 0) 
            {
                m_pUnitSkillData.m_target = null;
                // With no living target the effect is destroyed at once, and m_bDestroy then keeps
                // OnUpdate from running.
                Release();
            }
            else
            {
                int randomTargetNum = Random.Range(0, targetIdxList.Count);
                m_pUnitSkillData.m_target = targetUnitList[targetIdxList[randomTargetNum]];
            }
        }
        if (m_pUnitSkillData.m_target != null) 
        {
            transform.localPosition = m_pUnitSkillData.m_target.get_Pos();
            // Random.Range(0, 4) picks one of the four yaw angles in rotationArr.
            transform.localRotation = Quaternion.Euler(new Vector3(0, rotationArr[Random.Range(0, 4)], 0));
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
            m_nRunTime += UnityEngine.Time.deltaTime;

            if (m_nRunTime > m_nEffRunTime)
            {
                Release();
                return;
            }
            else if(!isSendDamage && m_pUnitSkillData != null && m_nRunTime >= m_nCheckStartTime)
            {
                sendSkillEventUnit(m_pUnitSkillData.m_target.get_Obj());
                if (m_pUnitSkillData.m_nAtkCnt < RandomTargetSelectCnt) 
                {
                    // Clearing the target before the call makes the new instance choose its own,
                    // which may be the same unit again.
                    m_pUnitSkillData.m_target = null;
                    NNumDmgRandomSkillControl randomSKill = (NNumDmgRandomSkillControl)SkillManager.instance.makeLinkSkill(linkEffectName, this.transform.position, m_pUnitSkillData, Quaternion.identity);
                    randomSKill.RandomTargetSelectCnt = RandomTargetSelectCnt;
                }
                isSendDamage = true;
            }

        }
    }


}
