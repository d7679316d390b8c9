/*
 * A selectable row for one special tap skill. set_TapSlotObj stores the slot index, data and
 * callback and fills in the icon, name and info text. A click reports the slot index through the
 * callback, and set_Select switches the highlight.
 */
using UnityEngine;
 
public class TapSlotObj_RH : MonoBehaviour
{
    public tk2dSlicedSprite m_btnBackSprite;
    public tk2dUIItem m_SlotBtn;
    public tk2dSprite m_spSkillIcon;
    public TextMesh m_spSkillName;
    public TextLabel m_spSkillInfo;
    public GameObject m_OutLine;

    private Delegate_Int m_TapChangeDel;
    private int m_nSlotIndex;
    private bool m_bSelect;

    private TapSpSkillTableData m_pTableData;

    public int tapSkIDX{
        get { return m_pTableData.TapIdx; }
    }

    public void Start()
    {
        m_SlotBtn.OnClick += SlotBtnUI;
    }

    public void set_TapSlotObj(int _tapSlotIndex, TapSpSkillTableData _pData, Delegate_Int _tapChangeDel )
    {
        m_TapChangeDel = _tapChangeDel; 
        m_nSlotIndex = _tapSlotIndex;
        m_pTableData = _pData;

        // The sprite index is one less than TapIdx, so TapIdx 3 uses sprite 2.
        m_spSkillIcon.SetSprite(TextData.getSpriteName(TextData.TapSkill, m_pTableData.TapIdx - 1 ));
        m_spSkillName.text = m_pTableData.TapSkNm;

        update_TapSlotObj(); 
    }
    public void update_TapSlotObj()
    {
        // The info text is built from TapManager's current value, so calling this again refreshes
        // it without rebinding.
        m_spSkillInfo.text = m_pTableData.get_SkillText(TapManager.instance.getSpSkillVal(m_pTableData.TapIdx));
    }

    private void SlotBtnUI()
    {
        // The delegate is invoked without a null check, so set_TapSlotObj must run before the slot
        // can be clicked.
        m_TapChangeDel(m_nSlotIndex); 
    }

    //// 외부 함수
    public void set_Select(bool _bSelect)
    {
        // m_bSelect starts false, so set_Select(false) on a fresh slot leaves the inspector's
        // sprite and outline as they are.
        if (m_bSelect != _bSelect)
        {
            m_bSelect = _bSelect;
            m_btnBackSprite.SetSprite(m_bSelect ? TextData.CommonButton_eOn : TextData.CommonButton_eOff);
            m_OutLine.SetActive(m_bSelect);
        }
    }
    
}
