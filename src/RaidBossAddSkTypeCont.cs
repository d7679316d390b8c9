/*
 * Resets the skill state before every run, then passes the guild-battle flag and seed on to the
 * base run unchanged.
 */
using UnityEngine;

public class RaidBossAddSkTypeCont : SkillTypeControl
{
	public RaidBossAddSkTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) 
		: base(nSkillID, _pCon, _pAtkData)
	{
	}

	public override void run_Skill(bool _bGuildBattleChange, int _rndSeed = 0)
	{
		reset_Skill(false);
		base.run_Skill(_bGuildBattleChange, _rndSeed);
	}
}
