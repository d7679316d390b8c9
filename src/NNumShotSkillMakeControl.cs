/*
 * Spawns a link effect at each time in m_damageTime, each shot with its own effect name from
 * m_linkEffectNames. The control releases at m_nEffRunTime, even if shots remain. Times are frame
 * counts converted at 0.0333 seconds per frame and, for normal attacks, divided by UnitAniSpeed.
 */
using UnityEngine;

public class NNumShotSkillMakeControl : BaseSkillControl
{

    public float[] m_damageTime;
    public string[] m_linkEffectNames;

    int nShotCount = 0;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        if (m_linkEffectNames == null || m_linkEffectNames.Length != m_damageTime.Length)
        {
            // A missing or mismatched name array is replaced by a blank one of matching length, so
            // every shot falls back to linkEffectName.
            m_linkEffectNames = new string[m_damageTime.Length];
        }
        if (_data != null && _data.con != null)
        {
            m_nAniSpeed = 1.0f;
            if (_data.m_bNormalAttack)
            {
                m_nAniSpeed = 1.0f/_data.con.UnitAniSpeed;
            }

        }

        for (int i = 0; i < m_damageTime.Length; i++)
        {
            // For example, 15 frames at speed 1.5 gives about 0.333 seconds.
            m_damageTime[i] = m_damageTime[i] * 0.0333f * m_nAniSpeed;
            if (string.IsNullOrEmpty(m_linkEffectNames[i]))
            {
                m_linkEffectNames[i] = linkEffectName;
            }
        }
        nShotCount = 0;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;
           
            if (nShotCount < m_damageTime.Length && m_damageTime[nShotCount] <= m_nRunTime)
            {
                SkillManager.instance.makeLinkSkill(m_linkEffectNames[nShotCount], this.transform.position, m_pUnitSkillData, (null == m_pUnitSkillData) ? Quaternion.identity : m_pUnitSkillData.con.get_transform.rotation);
                nShotCount++;
            }

            if (m_nRunTime >= m_nEffRunTime)
            {
                Release();
            }
        }
    }
}
