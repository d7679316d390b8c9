/*
 * Spawns the link effect at this object's position at each time in m_damageTime, facing the con
 * unit's rotation. The control releases right after the last spawn. For normal attacks the times
 * scale with UnitAniSpeed.
 */
using UnityEngine;

public class NNumShotSkillControll : BaseSkillControl {

    public float[] m_damageTime;


    int nShotCount = 0;
    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);
        // Skills that are not normal attacks always use speed 1.
        m_nAniSpeed = 1.0f;
        if (_data != null && _data.con != null && _data.m_bNormalAttack )
        {
            Debug.LogError("Normal Atk Spd!");
            m_nAniSpeed = _data.con.UnitAniSpeed;
        }

        for (int i = 0; i < m_damageTime.Length; i++)
        {
            // Frame counts are converted at 30 fps and divided by animation speed for normal
            // attacks. For example, 30 frames at speed 2 gives 0.4995 s.
            m_damageTime[i] = m_damageTime[i] * 0.0333f / m_nAniSpeed;
        }
        nShotCount = 0;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;
            // nShotCount is compared with the array length only after a spawn, so m_damageTime
            // must hold at least one time; at most one spawn happens per frame.
            if (m_damageTime[nShotCount] <= m_nRunTime)
            {
                SkillManager.instance.makeLinkSkill(linkEffectName, this.transform.position, m_pUnitSkillData, (null == m_pUnitSkillData) ? Quaternion.identity : m_pUnitSkillData.con.get_transform.rotation);

                nShotCount++;
                if (nShotCount >= m_damageTime.Length)
                {
                    Release();
                }
            }
        }
    }
}
