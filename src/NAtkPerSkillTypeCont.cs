using UnityEngine;

/// <summary>
/// Fires a skill every N of the unit's attacks, with N taken from mainRefValue. After each run, a
/// separate table cooldown blocks it.
/// </summary>
public class NAtkPerSkillTypeCont : SkillTypeControl
{
	float m_fNAtkCoolTime;
	float m_fNatkRunCoolTime;
	int m_nAtkCnt = 0;
	int m_nUseCnt = 0;
	int m_nTmpAtkCnt = 0;

	public NAtkPerSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).mainRefValue;	
		m_fNAtkCoolTime = TableDataManager.instance.get_SkillTableData (nSkillID).coolTime;
		m_fNatkRunCoolTime = 0f;
		SkillDelayTime = skillDelay;
	}

	/// <summary>
	/// Clears the attack and use counts so that counting starts again each round.
	/// </summary>
	public override void initRound_Skill()
	{
		base.initRound_Skill();
		m_nAtkCnt = 0;
		m_nUseCnt = 0;
		m_fNatkRunCoolTime = 0f;
	}

	public override void run_Skill(bool _bGuildBattleChange, int _rndSeed = 0)
	{
		base.run_Skill(_bGuildBattleChange, _rndSeed);
		// The post-run cooldown starts only after the base run has gone through.
		m_fNatkRunCoolTime = m_fNAtkCoolTime;
	}

	public override void Update()
	{
		base.Update();
		if(m_fNatkRunCoolTime > 0f)
		{
			m_fNatkRunCoolTime -= Time.deltaTime;
			if(m_fNatkRunCoolTime < 0f)
				m_fNatkRunCoolTime = 0f;
		}
	}

	public override bool isAvailableSkill()
	{	
		if(m_fNatkRunCoolTime > 0f)
			return false;
		
		// Example: N = 3. At AtkCount 3, 3 - 0 >= 3, so the skill fires and the use count becomes
		// 3. It fires next at count 6. Each firing uses up only one interval, even if more have
		// built up.
		m_nTmpAtkCnt = (int)m_pCon.get_UnitData(StatType.AtkCount);
		if(m_nAtkCnt != m_nTmpAtkCnt)
		{
			m_nAtkCnt = m_nTmpAtkCnt;
			if(m_nAtkCnt - m_nUseCnt >= skillDelay)
			{
				m_nUseCnt += (int)skillDelay;
				return true;
			}
		}
		return false;
	}

}
