/*
 * One row of the special tap skill list, showing the icon, name and current effect text; it has no
 * buttons. setTapData must receive non-null data before updateData is called.
 */
using UnityEngine;

public class TapSpSkillListItem : MonoBehaviour {

    public tk2dSprite m_skillIcon;
    public TextMesh m_TapName;
    public TextLabel m_tapInfoText;

    private TapSpSkillTableData m_pTableData = null;
	
    public void setTapData(TapSpSkillTableData _pData)
    {
        m_pTableData = _pData;

        if (m_pTableData != null)
        {
            // The icon index is zero-based, so TapIdx 1 selects sprite 0.
            m_skillIcon.SetSprite(TextData.getSpriteName(TextData.TapSkill, m_pTableData.TapIdx - 1));
            m_TapName.text = m_pTableData.TapSkNm;
            updateData();
        }
    }

    public void updateData()
    {
        m_tapInfoText.text = m_pTableData.get_SkillText(TapManager.instance.getSpSkillVal(m_pTableData.TapIdx));
    }
}
