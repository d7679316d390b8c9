using UnityEngine;

/// <summary>
/// Makes a skill ready at the start of each round, with skillDelay fixed at 1. Each check while it
/// is ready also makes the controller look for a target.
/// </summary>
public class FirstSkillTypeCont : SkillTypeControl 
{
	public FirstSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) 
		: base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = 1;
		SkillDelayTime = 0f;
	}

	public override void initRound_Skill()
	{
		base.reset_Skill(true);
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		if(SkillDelayTime <= 0f)
		{
			m_pCon.find_Target();
		}
		return SkillDelayTime <= 0f;
	}

}
