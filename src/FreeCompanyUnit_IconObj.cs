/*
 * Wraps a unit icon that is created on the first set_UnitData and reused afterwards. It shows the
 * unit's STR value beside the icon and forwards selection state and clicks to it.
 */
using UnityEngine;

public class FreeCompanyUnit_IconObj : MonoBehaviour
{
    public tk2dTextMesh m_StatText;
    public Transform m_UnitIconTr;

    Unit_IconObj m_UnitIconObj;
    UnitData m_UnitData;

    public UnitData unitData { get { return m_UnitData; } }

    public void set_UnitData(UnitData _data, UnitIcon_ClickDel _del)
    {
        m_UnitData = _data;
        if (m_UnitIconObj == null)
        {
            m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
        }

        m_UnitIconObj.set_UnitData(_data, _del);
        m_StatText.text = _data.STR.ToString();
    }

    /// <summary>
    /// Like GetUnitIconTouchObj, this needs set_UnitData to have run first, because the inner icon
    /// only exists after that call.
    /// </summary>
    public void set_CheckSelect(bool _bChk)
    {
        m_UnitIconObj.set_CheckSelect(_bChk);
    }

    public void Release()
    {
        if (m_UnitIconObj != null)
        {
            m_UnitIconObj.Release();
        }
    }

    public GameObject GetUnitIconTouchObj()
    {
        return m_UnitIconObj.m_UnitIconObj.gameObject;
    }
}
