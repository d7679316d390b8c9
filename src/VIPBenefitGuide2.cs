/*
 * Extends the VIP benefit pager with the player's VIP points, a link to the cash shop and the
 * special shop entry for the level shown. Setup waits until EventManager holds the special shop
 * list: if the list is empty, it is requested and init runs from the reply. Each page change
 * redraws the text, the buttons, the shop entry and the scroll length.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPBenefitGuide2 : PopupControl {

    #region UI
    public TextMesh  		m_TitleText;
    public TextLabel  		m_GuideText;
    public tk2dUIItem		m_PrevBtn;
    public tk2dUIItem		m_NextBtn;
    public tk2dUIItem		m_OutBtn;
    public tk2dUIItem		m_BuyCashBtn;
    public VIPSpShopObjUI	m_VipSpShopObjUI;
    public TextMesh			m_VipPointText;
    public tk2dUIScrollableArea	m_ScrollArea; 
    public GameObject		m_BuySpShopBtnObj;
    #endregion

    int m_nVIPLv;

    public override void initPopUp(PopupData _popupData) {
        base.initPopUp(_popupData);
        if (_popupData != null) {
            // The popup's int callback is passed on to the shop entry, which calls it with the
            // entry's ShopIdx after a purchase.
            m_VipSpShopObjUI.set_Del(_popupData.intDel);
        }
        if (EventManager.instance.VIPSpecialShopList.Count > 0) {
            init();
        }
        else {
            EventManager.instance.send_VIPSpShopData(Receive_VIPSpShopData);
        }


    }

    void init() {
        m_PrevBtn.OnClickUIItem += change_VIPData;
        m_NextBtn.OnClickUIItem += change_VIPData;
        m_OutBtn.OnClick += TouchOkButton;
        m_BuyCashBtn.OnClick += TouchCashShopBtn;

        m_nVIPLv = UserMain.instance.VIPLv;
        if (m_nVIPLv == 0) m_nVIPLv = 1;

        set_GuideText();
    }

    void Receive_VIPSpShopData(Dictionary<string, object> data) {

        EventManager.instance.VIPShopListReceive(data);
        init();
    }

    void TouchCashShopBtn() {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.CashShopUI, null);
    }

    void set_GuideText() {
        VIPTableData vipData = TableDataManager.instance.get_VIPTableData(m_nVIPLv);
        m_TitleText.text = string.Format(TextData.ShopUIText[13], m_nVIPLv);
        m_GuideText.text = vipData.vipText;
        if (m_nVIPLv <= 1) {
            m_PrevBtn.gameObject.SetActive(false);
        }
        else {
            m_PrevBtn.gameObject.SetActive(true);
        }

        if (m_nVIPLv >= TableDataManager.instance.MaxVIPLv) {
            m_NextBtn.gameObject.SetActive(false);
        }
        else {
            m_NextBtn.gameObject.SetActive(true);
        }

        m_VipPointText.text = UserMain.instance.VIPPoint.ToString();

        // Shop entries are indexed by level minus one, so level 1 shows entry 0. When the list has
        // no entry for the current level, the buy area is hidden.
        if (EventManager.instance.VIPSpecialShopList.Count > m_nVIPLv - 1) {
            m_BuySpShopBtnObj.SetActive(true);
            m_VipSpShopObjUI.set_Data(EventManager.instance.VIPSpecialShopList[m_nVIPLv - 1]);
        }
        else {
            m_BuySpShopBtnObj.SetActive(false);
        }

        // Scroll length follows the rendered height of the guide text plus 20 units of padding.
        m_ScrollArea.ContentLength = m_GuideText.renderer.bounds.size.y + 20f;
    }

    void change_VIPData(tk2dUIItem _Btn) {
        if (_Btn == m_PrevBtn) {
            m_nVIPLv--;
        }
        else if (_Btn == m_NextBtn) {
            m_nVIPLv++;
        }

        set_GuideText();
    }
}
