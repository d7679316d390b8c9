/*
 * Fires a skill once, either when its level-based cooldown runs out or, while the cooldown is
 * still running, when a change in Hp brings it to or below the table percentage of max Hp.
 */
using UnityEngine;

public class HpLowOrCoolTimeSkillTypeCont : SkillTypeControl 
{

	int m_nHpPer = 0;
	float m_nHP = 0;
	float m_nMaxHp = 0;
	bool m_bRun;

	public HpLowOrCoolTimeSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData) : base(nSkillID, _pCon, _pAtkData)
	{
		SkillTableData pData = TableDataManager.instance.get_SkillTableData (nSkillID);
		skillDelay = pData.get_coolTime(_pCon.get_UnitData().getSkillLv(nSkillID));
		SkillDelayTime = skillDelay;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		m_nMaxHp = m_pCon.get_UnitData(StatType.MaxHp);
		m_nHP = m_nMaxHp;
		reset_Skill(false);
	}
		
	public override bool isAvailableSkill()
	{
		// m_bRun latches: after one true result, every later check returns false.
		if(m_bRun)
			return false;

		if(SkillDelayTime <= 0f)
		{
			m_bRun = true;
		}else if(m_nHP != m_pCon.get_UnitData(StatType.Hp))
		{
			m_nHP = m_pCon.get_UnitData(StatType.Hp);
			m_bRun =((m_nHP/m_nMaxHp)*100f <= m_nHpPer);
		}
		return m_bRun;
	}
	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}
}
