/*
 * Skill trigger that scans the caster's own side (heroes or monsters, by team type) for any live
 * unit whose HP percent is at or below the table threshold. The cooldown runs down in Update and
 * is cleared each round.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires when a live unit of its own team is at or below the table's HP percent (mainRefValue),
/// once per cooldown.
/// </summary>
public class TeamHPLowSkillTypeCont : SkillTypeControl
{
	int m_nHpPer;

	public TeamHPLowSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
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
		List<ComponentController> _team = m_pCon.get_TeamType() == TeamType.Hero ? UnitManager.instance.heroUnitList : UnitManager.instance.monUnitList;
		for (int i = 0; i < _team.Count; i++)
		{
			ComponentController _unit = _team[i];
			if (_unit == null || !_unit.check_UnitLive())
				continue;
			float _max = _unit.get_UnitData(StatType.MaxHp);
			// The max > 0 check keeps a zero max HP from dividing. For example, 300 of 1000 HP is
			// 30 percent, so the skill fires when the threshold is 30 or more.
			if (_max > 0f && _unit.get_UnitData(StatType.Hp) / _max * 100f <= m_nHpPer)
				return true;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		if (SkillDelayTime > 0f)
			SkillDelayTime -= Time.deltaTime;
	}
}
