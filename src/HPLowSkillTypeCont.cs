/*
 * Fires a skill when Hp falls to or below a table percentage of max Hp. The ratio is checked again
 * only when Hp has changed since the last check, and only once the cooldown has run out.
 */
using UnityEngine;

public class HPLowSkillTypeCont : SkillTypeControl 
{

	int m_nHpPer = 0;
	float m_nHP = 0;
	float m_nMaxHp = 0;

	public HPLowSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData (nSkillID).coolTime;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		m_nMaxHp = m_pCon.get_UnitData(StatType.MaxHp);
		m_nHP = m_nMaxHp;
		reset_Skill(false);
	}

	public override void initRound_Skill()
	{
		m_nHP = m_nMaxHp;
		SkillDelayTime = 0f;
	}
	public override bool isAvailableSkill()
	{
		if(SkillDelayTime <= 0f && m_nHP != m_pCon.get_UnitData(StatType.Hp))
		{
			m_nHP = m_pCon.get_UnitData(StatType.Hp);
			// Example: threshold 30 with MaxHp 1000 and Hp 250 gives 25, which is at most 30, so
			// the check returns true.
			return ((m_nHP/m_nMaxHp)*100f <= m_nHpPer);
		}

		return false;
	}
	public override void Update()
	{
		base.Update();
		// The countdown is clamped at zero, so it never goes negative.
		if(SkillDelayTime > 0f)
		{
			SkillDelayTime -= Time.deltaTime;
			if(SkillDelayTime < 0f)
			{
				SkillDelayTime = 0f;
			}
		}
	}
}
