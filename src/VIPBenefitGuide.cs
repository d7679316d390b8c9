/*
 * Popup that pages through VIP level benefits, starting at the player's own level (level 0 is
 * shown as 1). The previous and next buttons share change_VIPData, which steps the level depending
 * on which button fired. set_GuideText then hides each button at its end of the range, keeping the
 * level between 1 and MaxVIPLv.
 */
using UnityEngine;

public class VIPBenefitGuide : PopupControl {

    #region UI
    public TextMesh  	m_TitleText;
    public TextLabel  	m_GuideText;
    public tk2dUIItem	m_PrevBtn;
    public tk2dUIItem	m_NextBtn;
    public tk2dUIItem	m_OutBtn;
    #endregion

    int m_nVIPLv;

    public override void initPopUp(PopupData _popupData) {
        base.initPopUp(_popupData);

        m_PrevBtn.OnClickUIItem += change_VIPData;
        m_NextBtn.OnClickUIItem += change_VIPData;
        m_OutBtn.OnClick += TouchOkButton;

        m_nVIPLv = UserMain.instance.VIPLv;
        if(m_nVIPLv==0) m_nVIPLv = 1;

        set_GuideText();
    }

    void set_GuideText() {
        VIPTableData vipData = TableDataManager.instance.get_VIPTableData(m_nVIPLv);
        m_TitleText.text = string.Format(TextData.ShopUIText[13], m_nVIPLv);
        m_GuideText.text = vipData.vipText;
        // Hiding the edge buttons is what keeps the level from leaving that range, since
        // change_VIPData does no bounds check of its own.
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
