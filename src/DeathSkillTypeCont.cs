/*
 * Lets a skill run once, when its unit reaches DIE or TombStone. m_bUse latches on the first
 * trigger, and no shown method clears it.
 */
using UnityEngine;

public class DeathSkillTypeCont : SkillTypeControl 
{
	bool m_bSkillEndDieCheck;
	bool m_bUse;

	public DeathSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).coolTime;	
		SkillCommandType cmdType = TableDataManager.instance.get_SkillTableData(nSkillID).cmdType;
		// Every command type except Revival has the unit's death checked when the skill ends.
		m_bSkillEndDieCheck = (cmdType == SkillCommandType.Revival) ? false : true; 
	}

	public override void reset_Skill(bool isCancel)
	{
		base.reset_Skill(isCancel);
		// If the skill ends while the unit is still in SKILL state with Hp at zero or less, the
		// death that was held back is applied now.
		if(m_bSkillEndDieCheck && m_pCon.get_AIState() == AIState.SKILL)
		{
			if(m_pCon.get_UnitData(StatType.Hp) <= 0)
			{
				m_pCon.set_UnitDie();
			}


		}	
	}


	public override void initRound_Skill()
	{
		base.reset_Skill(true);
	}


	public override bool isAvailableSkill()
	{
		if(!m_bUse)
		{
			if(m_pCon.get_AIState() == AIState.DIE || m_pCon.get_AIState() == AIState.TombStone)
			{
				m_bUse = true;
				return true;
			}
		}

		return false;
	}



}
