using UnityEngine;

/// <summary>
/// Special skill that fires when enemies die: each check counts the enemies lost since the last
/// one, and the skill fires once per death (runCount) when it has no cooldown.
/// </summary>
public class DeathEnemySpCont : SpSkillTypeControl
{
	TeamType m_enemyTeam;
	int m_nEnemyCnt;
	int m_nRunCount;

	public DeathEnemySpCont(int nSkillID, ComponentController _pCon) : base(nSkillID, _pCon)
	{
		m_bTimeCheck = true;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_enemyTeam = (_pCon.get_TeamType() == TeamType.Hero) ? TeamType.Monster : TeamType.Hero;
		reset_Skill();
	}

	public override int runCount { get { return m_nRunCount; } }

	public override void initRound_Skill()
	{
		base.initRound_Skill();
		m_nEnemyCnt = BattleManager.instance.get_TeamUnitNum(m_enemyTeam);
		m_nRunCount = 0;
	}

	public override bool isAvailableSkill()
	{
		int _now = BattleManager.instance.get_TeamUnitNum(m_enemyTeam);
		m_nRunCount = 0;
		if (_now > m_nEnemyCnt)
		{
			m_nEnemyCnt = _now;
		}
		else if (_now < m_nEnemyCnt)
		{
			m_nRunCount = m_nEnemyCnt - _now;
			m_nEnemyCnt = _now;
			return SkillDelayTime <= 0f;
		}
		return false;
	}
}
