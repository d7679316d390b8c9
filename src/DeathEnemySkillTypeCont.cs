/*
 * Fires a skill when the number of units on the tracked team drops. The count is recorded at round
 * start, any rise is folded into that recorded count, and a drop seen after the cooldown has
 * elapsed returns true once and lowers the recorded count. A drop that happens during the cooldown
 * is caught on the first check after it ends.
 */
using UnityEngine;

public class DeathEnemySkillTypeCont : SkillTypeControl 
{
	int m_nTeamCnt;
	TeamType m_teamType;
	int m_nTmpCnt;


	public DeathEnemySkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).coolTime;
		// Any team other than Hero is counted as Monster.
		m_teamType = (_pCon.get_TeamType() == TeamType.Hero) ? TeamType.Hero : TeamType.Monster;
		reset_Skill(false);
	}

	public override void initRound_Skill()
	{
		base.reset_Skill(true);
		m_nTeamCnt = BattleManager.instance.get_TeamUnitNum(m_teamType);
	}


	public override bool isAvailableSkill()
	{
		if(SkillDelayTime <= 0f)
		{
			m_nTmpCnt = BattleManager.instance.get_TeamUnitNum(m_teamType);
			if(m_nTeamCnt < m_nTmpCnt)
			{
				m_nTeamCnt = m_nTmpCnt;
			}
			else if(m_nTeamCnt > m_nTmpCnt)
			{
				m_nTeamCnt = m_nTmpCnt;
				return true;
			}
		}

		return false;
	}

	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}

}
