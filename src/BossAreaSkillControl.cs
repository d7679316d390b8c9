/*
 * Spawns the linked effect once at each m_nMakePos point when its matching m_nMakeTime has passed,
 * then releases itself after m_nEffRunTime.
 */
using UnityEngine;

public class BossAreaSkillControl : BaseSkillControl {

	bool[] m_bMake;

	public float[] m_nMakeTime;
	public Transform[] m_nMakePos;

	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill (_data);

		// One flag per spawn time; m_nMakePos needs at least as many entries as m_nMakeTime.
		m_bMake = new bool[m_nMakeTime.Length];
	}

	void Update()
	{
		if (!m_bDestroy) {
			m_nRunTime += Time.deltaTime;

			for (int i=0;i<m_bMake.Length;i++) {
				if (!m_bMake [i]) {
					if (m_nRunTime >= m_nMakeTime [i]) {
						makeSpell (i);
					}
				}
			}

			if (m_nRunTime >= m_nEffRunTime) {
				Release ();
			}
		}
	}

	void makeSpell( int _nIndex)
	{
		SkillManager.instance.makeLinkSkill (linkEffectName, m_nMakePos [_nIndex].position, m_pUnitSkillData, m_Trans.rotation);
		m_bMake [_nIndex] = true;
	}
}
