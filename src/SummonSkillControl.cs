/*
 * Summons one unit per skill data entry at this object's position through the caster, then ends at
 * once. With no caster, nothing is summoned but the skill still ends.
 */
using UnityEngine;


/// <summary>
/// SkillCommandType.Summon 
/// </summary>
public class SummonSkillControl : BaseSkillControl 
{	
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill(_data);
		
		if(m_pUnitSkillData.con!=null)
		{
			for(int i=0; i<m_pUnitSkillData.unitSkillDataList.Count;i++)
			{
				m_pUnitSkillData.con.makeSummonUnit(m_pUnitSkillData.unitSkillDataList[i], this.transform.position);
			}
		}
		
		Release();
	}
}
