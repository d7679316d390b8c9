using UnityEngine;

/// <summary>
/// The unit's main (active) skill: ready when its level's cooldown (cut by the unit's cool time
/// reduction, in percent) has run out; it starts a round with the cooldown full.
/// </summary>
public class MainSkillTypeControl : SkillTypeControl
{
	public MainSkillTypeControl(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).get_coolTime(_pCon.get_UnitData().getSkillLv(nSkillID))
			* (1f - _pCon.get_UnitData().reduceCoolTime * 0.01f);
		SkillDelayTime = skillDelay;
	}

	public override void Update()
	{
		base.Update();
		if (SkillDelayTime > 0f)
			SkillDelayTime -= Time.deltaTime;
	}
}
