using UnityEngine;

/// <summary>
/// Resets the skill before every run, and always passes false to the base run as the guild-battle
/// flag, whatever the caller sent.
/// </summary>
public class MainTogetherTypeCont : SkillTypeControl
{
	public MainTogetherTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) 
		: base(nSkillID, _pCon, _pAtkData)
	{
	}

	public override void run_Skill(bool _bGuildBattleChange, int _rndSeed = 0)
	{
		reset_Skill(false);
		base.run_Skill(false, _rndSeed);
	}
}
