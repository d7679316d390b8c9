using UnityEngine;

/// <summary>
/// Triggers a boss skill when the unit's attack count exactly equals mainRefValue. The count is
/// re-read only when it has changed, so a count that skips past the value never fires.
/// </summary>
public class RaidBossSkillTypeCont : SkillTypeControl 
{

	int m_nAtkCnt = 0;
	int m_nTmpAtkCnt = 0;

	public RaidBossSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).mainRefValue;	
		SkillDelayTime = skillDelay;
	}

	public override void initRound_Skill()
	{
		base.initRound_Skill();
		m_nAtkCnt = 0;
	}

	public override bool isAvailableSkill()
	{	
		m_nTmpAtkCnt = (int)m_pCon.get_UnitData(StatType.AtkCount);
		if(m_nAtkCnt != m_nTmpAtkCnt)
		{
			m_nAtkCnt = m_nTmpAtkCnt;
			if(m_nAtkCnt == skillDelay)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when one more attack will reach the trigger count. Example: value 5 and count 4.
	/// </summary>
	public bool isNextRunSkill()
	{
		return (m_nAtkCnt+1) == skillDelay;
	}
}
