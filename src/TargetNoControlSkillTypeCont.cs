/*
 * Skill trigger gated by a cooldown and by the target's state. Update counts the delay down each
 * frame, and initRound_Skill zeroes it so a new round starts ready.
 */
using UnityEngine;

/// <summary>
/// Fires when the unit's target is free: not stunned or mezzed, once per
/// cooldown.
/// </summary>
public class TargetNoControlSkillTypeCont : SkillTypeControl
{
	public TargetNoControlSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		reset_Skill(false);
	}

	public override void initRound_Skill()
	{
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		if (SkillDelayTime > 0f)
			return false;
		ComponentController _target = m_pCon.get_TargetUnit();
		// A missing or dead target blocks the skill, just as a stunned or mezzed one does.
		if (_target == null || !_target.check_UnitLive())
			return false;
		return !_target.check_Component(ComponentType.StunComponent) && !_target.check_Component(ComponentType.MezComponent);
	}

	public override void Update()
	{
		base.Update();
		if (SkillDelayTime > 0f)
			SkillDelayTime -= Time.deltaTime;
	}
}
