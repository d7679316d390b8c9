/*
 * Tap skill screen. The first BringIn sets fixed texts and registers the reset button and tutorial
 * targets. It also builds one TapSkillListItem per TapType and one TapSpSkillListItem per special
 * skill entry, and may tell the server about the first visit. Every BringIn then calls
 * refreshValue, which updates the point counter and redraws each row from TapManager. Reset asks
 * for confirmation and sends a request; on reply it clears the local tap data and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TapMain : UIBase {

    public TextReSize m_haveTapPointTitle;
    public TextMesh m_haveSkPoint;
    public TextLabel m_tapPointInfoText;

    public TextLabel m_spSkTitleText;
    public TextLabel m_spSkInfoText;

    /// <summary>
    /// Holds whichever prefab was loaded last; makeList reuses it for both lists.
    /// </summary>
    Object m_pListObj;
    Vector3 m_mylistPos;

    List<TapSkillListItem> m_TapTypeItemList = new List<TapSkillListItem>();
    List<TapSpSkillListItem> m_SpSkillItemList = new List<TapSpSkillListItem>();

    public tk2dUIScrollableArea m_tapSpSkillScrollList;

    public Transform m_AtkSkillListTrans;
    public Transform m_spSkillListTrans;

    public tk2dUIItem m_resetBtn;

    public override void BringIn()
    {
        base.BringIn();
        
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        UIManager.instance.hide_BotBtn(true);
        if (!m_bInit)
        {
            m_haveTapPointTitle.text = TextData.GlovalText[53];
            m_tapPointInfoText.text = TextData.GlovalText[50];

            m_spSkTitleText.text = TextData.GlovalText[45];
            m_spSkInfoText.text = TextData.GlovalText[51];

            // Lines are counted on the TextLabel's wrapped text. More than three lines drops the
            // font size to 17.
            string[] lines = m_spSkInfoText.text.Split(TextSize.charNewLine);
            if (lines.Length > 3)
                m_spSkInfoText.textMesh.fontSize = 17;

             // Inside the !m_bInit block, so the handler is added only once.
             m_resetBtn.OnClick += TouchResetBtn;

             makeList();

            m_bInit = true;

            // Sent only while this tutorial flag check returns true. The reply stores the updated
            // flag and starts the tap UI tutorial story.
            if (TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_TAB_UI) == true)
                NetManager.instance.Send_SetTabUI(524288, ReceiveFirstTapUI);

            //.........튜토리얼 버튼 등록
            TutoManager.instance.BtnAdd(40, m_haveSkPoint.gameObject);
            TutoManager.instance.BtnAdd(42, m_spSkTitleText.gameObject);
        }
        refreshValue();
    }

    void ReceiveFirstTapUI(Dictionary<string, object> _data)
    {
        JsonDecode.CheckDecode(ref UserMain.instance.m_TtlFlg, JsonKey.TtlFlg, _data);
        TutoManager.instance.TutoStoryStartCheck("tap_ui_first_join");
    }

    public override void refreshValue()
    {
        base.refreshValue();

        // The point counter uses the same format string as the row levels, showing points held
        // against the player level.
        m_haveSkPoint.text = TextData.FormatText(TextData.StatInfoText[11], TapManager.instance.haveTapPoint, UserMain.instance.playerLv);

        int i = 0;
        for (i = 0; i < m_TapTypeItemList.Count; i++)
            m_TapTypeItemList[i].updateData();

        for (i = 0; i < m_SpSkillItemList.Count; i++)
            m_SpSkillItemList[i].updateData();
    }

    public override void backPopUp()
    {
        base.backPopUp();
    }

    void makeList()
    {
        // Rows start at y 132 and step down by 132, so the third row sits at -132.
        m_mylistPos = new Vector3(0, 132, 0);

        m_pListObj = Resources.Load("UI_RH/TapUI/TapSkillListItem");        

        // Covers each TapType from TapDmg up to, but not including, MaxTapNum; the int value is
        // the table key.
        for (TapType _TapType = TapType.TapDmg; _TapType < TapType.MaxTapNum; _TapType = _TapType + 1)
        {
            GameObject listItemObj = Instantiate(m_pListObj) as GameObject;
            listItemObj.transform.parent = m_AtkSkillListTrans;
            listItemObj.transform.localPosition = m_mylistPos;

            TapSkillListItem tapSkillItem = listItemObj.GetComponent<TapSkillListItem>();
            tapSkillItem.setTapData(TableDataManager.instance.get_TapSkillTableData((int)_TapType));
            m_TapTypeItemList.Add(tapSkillItem);
            m_mylistPos.y -= 132;
        }

        //..........튜토리얼 버튼 추가등록
        TutoManager.instance.BtnAdd(41, m_TapTypeItemList[2].m_tapLvUpBtn.gameObject);

        m_mylistPos = new Vector3(0, 100, 0);
        m_pListObj = Resources.Load("UI_RH/TapUI/TapSpSkillListItem");

        // The order of special rows follows the dictionary's enumeration order.
        foreach( KeyValuePair< int, TapSpSkillTableData> _item in TableDataManager.instance.Dic_TapLimitSkTableData)
        {
            GameObject listItemObj = Instantiate(m_pListObj) as GameObject;
            listItemObj.transform.parent = m_spSkillListTrans;
            listItemObj.transform.localPosition = m_mylistPos;

            TapSpSkillListItem tapSkillItem = listItemObj.GetComponent<TapSpSkillListItem>();
            tapSkillItem.setTapData(_item.Value);
            m_SpSkillItemList.Add(tapSkillItem);
            m_mylistPos.y -= 125;
        }

        // 125 per row plus 30; for example, 6 special skills give 780.
        m_tapSpSkillScrollList.ContentLength = 125 * TableDataManager.instance.Dic_TapLimitSkTableData.Count + 30;
    }

    void TouchResetBtn()
    {
        // Reset is offered only when fewer points are held than the player level.
        if (TapManager.instance.haveTapPoint < UserMain.instance.playerLv)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, TextData.PopUpText[10], resetPopResult));
        }
    }

    void resetPopResult(PopResult _res, object _o)
    {
        if (_res == PopResult.Yes)
        {
            NetManager.instance.Send_LearnTapSkill(TapManager.instance.getResetTapInfo(), reciveResetTapSkill);
        }
    }

    void reciveResetTapSkill(Dictionary<string, object> _pData)
    {
        // Local tap data is cleared with null; the reply's contents are not read.
        TapManager.instance.set_TapData(null);
        refreshValue();
    }
}
