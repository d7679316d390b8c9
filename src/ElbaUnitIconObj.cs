/*
 * Shows one unit icon in an Elba party with HP and skill gauges taken from its ElbaUnitData. Each
 * setup method creates the inner unit icon under m_UnitIconTr and passes it the click delegate.
 * The two methods differ in delegate type. Only set_ElbaClickUnitIcon also updates the dead
 * overlay.
 */
using UnityEngine;

public class ElbaUnitIconObj : MonoBehaviour {

    private ElbaUnitData m_ElbaUnitData;
    private Unit_IconObj m_UnitIconObj;

    public tk2dUIProgressBar m_HpGaugeBar;
    public tk2dUIProgressBar m_SkillGaugeBar;
    public Transform m_UnitIconTr;
    public GameObject m_DeadObj;

    public ElbaUnitData elbaUnitData
    {
        get { return m_ElbaUnitData; }
    }
    public Unit_IconObj unitIconObj
    {
        get { return m_UnitIconObj; }
    }

    /// <summary>
    /// Turns the dead overlay on or off; the branch after it adds nothing.
    /// </summary>
    public void set_Die(bool _bDie)
    {
        m_DeadObj.SetActive(_bDie);

        if (_bDie)
        {
            
        }
    }

    public void set_ElbaClickUnitIcon(UnitData _unitData, ElbaUnitData _elbaUnitData, UnitIcon_ClickDel _del)
    {
        m_ElbaUnitData = _elbaUnitData;
        m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
        m_UnitIconObj.set_UnitData(_unitData, _del);
        // Both gauges take their values straight from the data: hpPer for HP, and the first
        // skillCoolPerArr entry for the skill gauge.
        m_HpGaugeBar.Value = elbaUnitData.hpPer;
        m_SkillGaugeBar.Value = elbaUnitData.skillCoolPerArr[0];
        set_Die(false);
        // Any hpPer of zero or below shows the dead overlay, e.g. 0 after set_Die(false) above.
        if(elbaUnitData.hpPer <= 0)
        {
            set_Die(true);
        }
    }
    public void set_ElbaUnitIcon(UnitData _unitData, ElbaUnitData _elbaUnitData, PartyIcon_ClickDel _del)
    {
        m_ElbaUnitData = _elbaUnitData;
        m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
        m_UnitIconObj.set_UnitData(_unitData, _del);
        m_HpGaugeBar.Value = elbaUnitData.hpPer;
        m_SkillGaugeBar.Value = elbaUnitData.skillCoolPerArr[0];
    }

    // Update is called once per frame
    void Update () {
	
	}
    public void Release()
    {
        // The icon exists only after a setup method has run.
        if(unitIconObj != null)
        {
            unitIconObj.Release();
        }
    }
}
