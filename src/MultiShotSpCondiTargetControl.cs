/*
 * Hits the con unit's current target directly during InitSkill. It then doubles the first entry's
 * AD and AP and fires up to ShotCount shots at the other living units, in the order set by
 * ComponentControllHPSort. Hero skills scan monUnitList and other skills scan heroUnitList, and
 * the control releases before InitSkill returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiShotSpCondiTargetControl : BaseSkillControl 
{
    public int ShotCount;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        List<ComponentController> targetUnitList = _data.m_bHeroSkill ? UnitManager.instance.monUnitList : UnitManager.instance.heroUnitList;
        List<ComponentController> notSelctTargetList = new List<ComponentController>();
        for (int i = 0; i < targetUnitList.Count; i++)
        {
            if (targetUnitList[i] == m_pUnitSkillData.con.get_TargetUnit())
            {
                // This direct hit is sent before the damage is doubled.
                sendSkillEventUnit(targetUnitList[i].get_Obj());
            }
            else
            {
                if (targetUnitList[i] == null || !targetUnitList[i].check_UnitLive())
                    continue;
                notSelctTargetList.Add(targetUnitList[i]);
            }
        }

        notSelctTargetList.Sort(new ComponentControllHPSort());

        set_DamageMultiple(2);
        for (int i = 0; i < notSelctTargetList.Count; i++)
        {
            if (i >= ShotCount)
                break;
            ShotSkillControl tempSkill = (ShotSkillControl)SkillManager.instance.makeLinkSkill(linkEffectName, this.transform.position, m_pUnitSkillData, Quaternion.identity);
            tempSkill.set_Target(notSelctTargetList[i]);
        }
        Release();
    }

    public void set_DamageMultiple(int _MultipleNum)
    {
        // The multiplier is applied in place to the shared skill data, so AD 100 becomes 200, and
        // a second call would make it 400.
        m_pUnitSkillData.unitSkillDataList[0].damageData.AD = m_pUnitSkillData.unitSkillDataList[0].damageData.AD * _MultipleNum;
        m_pUnitSkillData.unitSkillDataList[0].damageData.AP = m_pUnitSkillData.unitSkillDataList[0].damageData.AP * _MultipleNum;
    }
}
