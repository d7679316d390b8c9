/*
 * Fires a skill when the total unit count of its own team drops below the count recorded at round
 * start. Rises are folded into the recorded count, a drop returns true once, and the cooldown
 * starts at zero, so a drop can trigger at once.
 */
using UnityEngine;

public class DeathTeamSkillTypeCont : SkillTypeControl 
{
	int m_nTeamCnt;
	TeamType m_teamType;
	int m_nTmpCnt;


	public DeathTeamSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).coolTime;
		SkillDelayTime = 0f;
		m_teamType = _pCon.get_TeamType();
		reset_Skill(false);
	}

	public override void initRound_Skill()
	{
		base.reset_Skill(true);
		SkillDelayTime = 0f;
		m_nTeamCnt = BattleManager.instance.get_TeamAllUnitNum(m_teamType);
	}


	public override bool isAvailableSkill()
	{
		if(SkillDelayTime <= 0f)
		{
			m_nTmpCnt = BattleManager.instance.get_TeamAllUnitNum(m_teamType);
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
