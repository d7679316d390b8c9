/*
 * Shows a boss unit icon over a grade background, with a boss mark that can be switched on or off.
 * The unit icon is created on first use and reused afterwards.
 */
using UnityEngine;

public class FreeCompanyMonIcon : MonoBehaviour {

    public tk2dSprite m_GradeBackImg;
    public Transform m_UnitIconTr;
    public GameObject m_BossMark;

    Unit_IconObj m_UnitIcon;

    public Unit_IconObj UnitIcon
    {
        get { return m_UnitIcon; }
    }

    public void set_UnitData(int _bossIndex, int _grade)
    {
        if (m_UnitIcon == null)
            m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);

        m_GradeBackImg.SetSprite("Grade_" + _grade);
        // The unit icon receives the boss index times ten; for example, 12 becomes 120.
        m_UnitIcon.set_UnitData(_bossIndex*10);

        // The second mask is hidden on every call.
        m_UnitIcon.m_Mask2.gameObject.SetActive(false);
    }

    public void set_ActiveBossMark(bool _bActive)
    {
        m_BossMark.SetActive(_bActive);
    }

    public void Release()
    {
        if (m_UnitIcon != null)
        {
            m_UnitIcon.Release();
        }
    }
}
