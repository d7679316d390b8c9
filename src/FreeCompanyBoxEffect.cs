/*
 * Holds one effect per box grade: set_Grade shows only the effect whose index equals the grade,
 * and set_Scale rescales every effect's particles, then leaves all of them hidden.
 */
using UnityEngine;

public class FreeCompanyBoxEffect : MonoBehaviour {
    public Transform[] m_EffectTr;

    public void set_Grade(int _gradeNum)
    {
        for (int i = 0; i < m_EffectTr.Length; i++)
        {
            m_EffectTr[i].transform.gameObject.SetActive(_gradeNum == i);
        }
    }

    public void set_Scale(float _scale)
    {
        for (int i = 0; i < m_EffectTr.Length; i++)
        {
            m_EffectTr[i].transform.gameObject.SetActive(true);
            UtilMain.ParticleScaleChange(m_EffectTr[i].gameObject, _scale);
            m_EffectTr[i].transform.gameObject.SetActive(false);
        }
    }
}
