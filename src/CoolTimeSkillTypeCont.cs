/*
 * Gates a skill on a cooldown read for the unit's current skill level: the timer starts full,
 * Update counts it down every frame, and the skill is available once it reaches zero.
 */
using UnityEngine;

public class CoolTimeSkillTypeCont : SkillTypeControl 
{
	public CoolTimeSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		SkillTableData pData = TableDataManager.instance.get_SkillTableData (nSkillID);
		skillDelay = pData.get_coolTime(_pCon.get_UnitData().getSkillLv(nSkillID));
		SkillDelayTime = skillDelay;
	}

	public override bool isAvailableSkill()
	{
		return SkillDelayTime <= 0f;
	}

	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}

}
