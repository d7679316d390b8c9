/*
 * One row of the tap skill list. It shows the skill icon, name sprite, level, gauge and effect
 * text, and has buttons to level up by 1 or by 10. setTapData must run before updateData, because
 * updateData reads m_pTableData without a null check. A click sends a request to the server; on
 * reply the row plays a sound, applies the level change in TapManager, refreshes the menu and
 * plays an effect on this row.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapSkillListItem : MonoBehaviour
{
    public tk2dSprite m_skillIcon;
    public tk2dSprite m_TapNameSp;
    public TextReSize m_useGaugeText;
    public TextLabel m_tapInfoText;
    public TextMesh m_tapLvInfoText;
    public tk2dUIItem m_tapLvUpBtn;
    public tk2dUIItem m_tapLvUp10Btn;

    private TapTableData m_pTableData = null;
    /// <summary>
    /// Level count from the last click, read later in the server callback. A second click before
    /// the reply overwrites it.
    /// </summary>
    private int m_nUpNum;

    /// <summary>
    /// Local position of the single level-up button; only its y is changed, by updateData.
    /// </summary>
    private Vector3 m_lvUpBtnPos = new Vector3(176, 0, -10);



    // Use this for initialization
    void Start()
    {
        m_tapLvUpBtn.OnClickUIItem += TouchLvUpBtn;
        // Both buttons share one handler, which tells them apart by comparing the sender.
        m_tapLvUp10Btn.OnClickUIItem += TouchLvUpBtn;
    }

    public void setTapData(TapTableData _pData)
    {
        m_pTableData = _pData;

        if (m_pTableData != null)
        {
            // The icon index is zero-based (TapIdx - 1), while the name sprite sits at 22 + TapIdx
            // in the image text table.
            m_skillIcon.SetSprite(TextData.getSpriteName(TextData.TapIDX, m_pTableData.TapIdx - 1));
            m_TapNameSp.SetSprite(TextData.getSpriteName(TextData.ImageText, 22 + m_pTableData.TapIdx));
            updateData();
        }
    }

    public void updateData()
    {
        m_tapLvInfoText.text = TextData.FormatText(TextData.StatInfoText[11], TapManager.instance.getSkillLv(m_pTableData.TapIdx), UserMain.instance.playerLv);
        m_useGaugeText.text = string.Format(TextData.StatInfoText[8], TextData.GlovalText[52], TapManager.instance.getUISkillGauge(m_pTableData.TapIdx));

        m_tapInfoText.text = m_pTableData.get_SkillText( TapManager.instance.getUISkillVal(m_pTableData.TapIdx));

        // The 10-level button shows only with at least 10 points. In that case the single button
        // moves up to y 25 to make room; otherwise it stays at 0.
        m_tapLvUp10Btn.gameObject.SetActive(TapManager.instance.haveTapPoint > 9);

        m_lvUpBtnPos.y = TapManager.instance.haveTapPoint > 9 ? 25 : 0;
        m_tapLvUpBtn.transform.localPosition = m_lvUpBtnPos;
    }

    void TouchLvUpBtn(tk2dUIItem _item)
    {
        // Any sender other than m_tapLvUpBtn counts as the 10-level button.
        m_nUpNum = (_item == this.m_tapLvUpBtn) ? 1 : 10;

        // With too few points, nothing is sent.
        if (TapManager.instance.haveTapPoint >= m_nUpNum)
        {
            NetManager.instance.Send_LearnTapSkill(TapManager.instance.getLvUpTapInfo(m_pTableData.TapIdx, m_nUpNum), reciveServerTapSkill);
        }
    }

    void reciveServerTapSkill(Dictionary<string, object> _pData)
    {
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
        TapManager.instance.setServerTapSkill(m_pTableData.TapIdx, m_nUpNum);

        UIManager.instance.refreshMenuControl();
        EffectManager.instance.addUIOneShotEffect("UI_Tap_Box_00", transform, DefineClass.gUIZFrontPos);
    }
}
