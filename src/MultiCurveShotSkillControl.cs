/*
 * Spawns one curved shot for each group of three transforms during InitSkill, then releases on its
 * first Update.
 */
using UnityEngine;

public class MultiCurveShotSkillControl : BaseSkillControl
{
    public Transform[] multiShotArr;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        makeAllShotSkill();
    }

    void makeAllShotSkill()
    {
        int infoArrIdx = 0;
        // Each group is a spawn point followed by two curve points; integer division drops
        // leftovers, so seven transforms give two shots and the seventh is ignored.
        for (int i = 0; i < multiShotArr.Length / 3; i++)
        {
            BaseSkillControl tempSkill = SkillManager.instance.makeLinkSkill(linkEffectName, 
                multiShotArr[infoArrIdx].position,
                m_pUnitSkillData,  multiShotArr[infoArrIdx].rotation);
            if (tempSkill != null)
            {
                
                // The cast needs linkEffectName to produce a CurceShotSkillControl.
                CurceShotSkillControl cur = (CurceShotSkillControl)tempSkill;
                cur.setCurveData(multiShotArr[infoArrIdx + 1].position, multiShotArr[infoArrIdx + 2].position);

            }
            infoArrIdx = infoArrIdx + 3;
        }
    
    }

    void Update()
    {
        Release();
        m_bInit = true;
    }
}
