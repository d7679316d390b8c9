/*
 * Shows one cash-shop product row and turns a tap on it into a purchase request. set_Data stores
 * the product and the click callback, picks the icon, then calls refreshData. refreshData fills
 * the price, locks the row while a subscription is still running, and sets the event sub-text,
 * badges and bonus total. Touch handling separates a tap from a horizontal drag: Touch_Down
 * records the start point, Touch_Move cancels after enough sideways movement, and Touch_Release
 * runs click_Event only for an unlocked tap. set_Data must run before refreshData or any touch,
 * since both read m_pCashData.
 */
using UnityEngine;
using System.Collections.Generic;

public class CashShopListItem : MonoBehaviour {
    /// <summary>
    /// Fixed totals that SetBonusTotalInfo shows for the three subscription types; unlike Cash
    /// items, these are not read from the product data.
    /// </summary>
    private int MONTH_PAY_TOT = 5000;                       // 월정액 5000 Any COin
    private int ANY_SOUL_STN_MONTY_PAY_TOT = 400;           // 애니소울 스톤 300 + 100
    private int PREMIUM_MONTH_PAY = 16500;

    public tk2dSprite m_ItemIcon;
    public tk2dSprite m_BackImg;
    public TextReSize m_ItemName;
    public TextReSize m_VipPointNumText;
    public TextMesh m_ItemPrice;
    public GameObject m_RecommendIcon, m_LimitedIcon;
    public tk2dSprite m_MonthpayMoneyType;
    public TextReSize m_SubText, m_SubTextGoBell;

    [Header("[Bonus Total Info]")]
    public GameObject BonusTotalInfoObj;
    public TextLabel TxtBonusTotalInfo;

    public tk2dUIItem m_Collider;
    public tk2dSlicedSprite m_BtnSprite;
    public tk2dSprite m_SpMonthPayIcon;

    /// <summary>
    /// Both fields are assigned only in set_Data; until then m_pCashData is null, and refreshData
    /// would throw when it reads it.
    /// </summary>
    CashStoreData m_pCashData;
    PaymentClickDel m_clickDel;

    /// <summary>
    /// True while the matching subscription has not yet expired; Touch_Release then ignores the
    /// tap. refreshData recomputes it on every call.
    /// </summary>
    bool m_bTouchLock;

    // Touch Event
    bool bTouch = false;
    /// <summary>
    /// Start position of the current press; with bTouch it decides whether the press is still a
    /// tap.
    /// </summary>
    Vector3 touchStartPos = new Vector3();		//마우스 시작 위치값

    public CashStoreData table {
        get { return m_pCashData; }
    }

    void Start () {
        // Wired once in Start and never unsubscribed here, so the handlers last as long as the
        // collider.
        m_Collider.OnDown += Touch_Down;
        m_Collider.OnRelease += Touch_Release;
    }

    public CashStoreData cashData {
        get { return m_pCashData; }
    }

    public void set_Data(CashStoreData _pCashData, PaymentClickDel _Del) {
        m_pCashData = _pCashData;
        m_clickDel = _Del;
        // Icon index: Cash items use 17 plus itemID (itemID 3 gives 20), the three subscription
        // types use fixed indices, and any other type keeps 17.
        int n = 17;
        if(_pCashData.itemType == MoneyType.Cash)
            n += _pCashData.itemID;
        else if(_pCashData.itemType == MoneyType.MonthPay)
            n = 40;
        else if(_pCashData.itemType == MoneyType.AnySoulStnMonthPay) {
            n = 41;
            m_SpMonthPayIcon.gameObject.SetActive(true);  
            m_SpMonthPayIcon.SetSprite(TextData.FormatText(TextData.LobbyShop, 44));
        }
        else if (_pCashData.itemType == MoneyType.PremiumMonthPay) {
            n = 42;
            m_SpMonthPayIcon.gameObject.SetActive(true);
            m_SpMonthPayIcon.SetSprite(TextData.FormatText(TextData.LobbyShop, 43));
        }
            

        m_ItemIcon.SetSprite(TextData.getSpriteName(TextData.LobbyShop, n));
        m_ItemName.text = _pCashData.itemName;
        m_VipPointNumText.text = TextData.FormatText(TextData.PopUpText[75], _pCashData.vipPoint);
        // Called last so the price, lock state and badges match the product just assigned.
        refreshData();
    }

    // 터치 다운
    void Touch_Down() {
        bTouch = true;
        touchStartPos = Input.mousePosition;		//터치시 해당 위치값 리턴
        // Touch_Move now runs on every tk2d input update until the release removes it.
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
    }

    // 터치 이동
    void Touch_Move() {
        if( bTouch ) {
            float fGap = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
            // Only horizontal distance counts: 20 units or more turns the press into a drag, and
            // it stays cancelled until the next Touch_Down.
            if( fGap >= 20.0f ) {
                bTouch = false;
            }
        }
    }

    // 터치업
    void Touch_Release() {
        // Unsubscribed before the tap check, so a cancelled drag also detaches Touch_Move.
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
        if( bTouch && !m_bTouchLock ) {
            click_Event();
        }
    }

    //***************************************************************************************
    // 빌링 이벤트
    //***************************************************************************************
    void click_Event() {
        // With in-app purchase turned off, a popup is shown and the callback is not called.
        if( !GameData.InAppOn ) {
            PopUpManager.instance.addTimePopDialog( TextData.PopUpText[39] );
            return;
        }
        if( m_clickDel != null ) {
            m_clickDel(m_pCashData);
        }
    }

    //***************************************************************************************
    // 데이타 갱신하기(결제... 패키지 샵...)
    //***************************************************************************************
    public void refreshData() {
        // The lock is cleared first so that an expired subscription becomes clickable again on
        // refresh.
        m_bTouchLock = false;
        // For each subscription type, if the stored end time parses later than Now, the price
        // label shows the time left, taps are locked and the button sprite changes; an end time
        // one day ahead shows roughly a day remaining.
        if(m_pCashData.itemType == MoneyType.MonthPay && TimeManager.instance.ParseExact(UserMain.instance.monthPayEndTime) > TimeManager.instance.Now) {
			m_ItemPrice.text = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(TimeManager.instance.ParseExact(UserMain.instance.monthPayEndTime)), TextData.TimeText[4]);
			m_bTouchLock = true;
            m_BtnSprite.SetSprite( TextData.CommonIcon_cursor01 );
        }
        else if(m_pCashData.itemType == MoneyType.AnySoulStnMonthPay && TimeManager.instance.ParseExact(UserMain.instance.anySoulMonthPayTime) > TimeManager.instance.Now) {
            m_ItemPrice.text = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(TimeManager.instance.ParseExact(UserMain.instance.anySoulMonthPayTime)), TextData.TimeText[4]);
            m_bTouchLock = true;
            m_BtnSprite.SetSprite(TextData.CommonIcon_cursor01);
        }
        else if (m_pCashData.itemType == MoneyType.PremiumMonthPay && TimeManager.instance.ParseExact(UserMain.instance.premiumMonthPayTime) > TimeManager.instance.Now) {
            m_ItemPrice.text = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(TimeManager.instance.ParseExact(UserMain.instance.premiumMonthPayTime)), TextData.TimeText[4]);
            m_bTouchLock = true;
            m_BtnSprite.SetSprite(TextData.CommonIcon_cursor01);
        }
        else {
			m_BtnSprite.SetSprite( TextData.FormatText( TextData.CommonButton, 18 ));
			// For market IDs 2 or 3 the label uses the first entry the platform returns for
			// productID; if that call returns null, the previous text stays. Other markets show
			// cashNum with thousands separators.
			if( PlatformManager.instance.MarketID == 2 || PlatformManager.instance.MarketID == 3 ) {
				List<object> ret = PlatformManager.instance.getCashPrice( m_pCashData.productID);
				if( ret != null ) {
					m_ItemPrice.text = ret[0].ToString();
				}
			}
			else {
				m_ItemPrice.text = string.Format( TextData.ShopUIText[7], UtilMain.NumAddComma( m_pCashData.cashNum ));
			}
		}


        // The first-purchase event applies only when event data exists with buyFlag 0 and EvTp 1;
        // otherwise both helpers get false.
        BuyCashEventData data = EventManager.instance.get_BuyCashEventData(m_pCashData.itemType, m_pCashData.itemID);
        set_FirstBuyItem(data != null ? data.buyFlag == 0 && data.EvTp == 1 : false);
        SetBonusTotalInfo(data != null ? data.buyFlag == 0 && data.EvTp == 1 : false);
	}

    void set_FirstBuyItem(bool _isEvent) {
        // In event mode the second text is hidden and the first is centered with a 225 width
        // limit; otherwise the limit is 0 and the text is left-anchored.
        m_SubTextGoBell.gameObject.SetActive(!_isEvent);
        m_SubText.m_TextMesh.anchor = _isEvent ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
        m_SubText.m_nMaxWidth = _isEvent ? 225 : 0;
        if(_isEvent) {
            m_SubText.text = TextData.UI_Yellow(TextData.ShopUIText[5]);
            m_SubText.gameObject.transform.localPosition = Vector3.zero;

            m_LimitedIcon.SetActive(true);
            m_RecommendIcon.SetActive(true);
        }
        else {
            if(m_pCashData.itemType == MoneyType.Cash) {
                if(m_pCashData.eventBonus > 0) {
                    // A Cash item with a positive eventBonus shows a two-part line with the bonus
                    // amount, laid out by reset_TextSize.
                    reset_TextSize(TextData.UI_Yellow(TextData.ShopUIText[6]), TextData.FormatText(TextData.ShopUIText[2], UtilMain.NumAddComma(m_pCashData.eventBonus)));
                    m_RecommendIcon.SetActive(true);
                }
                else {
                    // A Cash item with no bonus hides both sub texts and the recommend badge.
                    m_SubText.gameObject.SetActive(false);
                    m_SubTextGoBell.gameObject.SetActive(false);
                    m_RecommendIcon.SetActive(false);
                }
            }
            else if(m_pCashData.itemType == MoneyType.MonthPay) {
                reset_TextSize(TextData.UI_Yellow(TextData.ShopUIText[9]), TextData.FormatText(TextData.ShopUIText[2], GameData.MonthPayRewardNum));
                m_RecommendIcon.SetActive(true);
            } else if(m_pCashData.itemType == MoneyType.AnySoulStnMonthPay) {
                reset_TextSize(TextData.UI_Yellow(TextData.ShopUIText[9]), TextData.FormatText(TextData.ShopUIText[2], GameData.MonthPayAnySoulNum));
                m_RecommendIcon.SetActive(true);
            }
            else if (m_pCashData.itemType == MoneyType.PremiumMonthPay) {
                reset_TextSize(TextData.UI_Yellow(TextData.ShopUIText[9]), TextData.FormatText(TextData.ShopUIText[2], GameData.PremiumMonthPayRewardNum));
                m_RecommendIcon.SetActive(true);
            }
            // The limited badge appears only in event mode.
            m_LimitedIcon.SetActive(false);
        }
    }

    void reset_TextSize(string _text1, string _text2) {
        // The currency icon index defaults to 11; only AnySoulStnMonthPay uses 139, and Cash also
        // keeps 11.
        int n = 11;
        switch(m_pCashData.itemType) {
            case MoneyType.MonthPay:
            case MoneyType.PremiumMonthPay:
                n = 11;
                break;
            case MoneyType.AnySoulStnMonthPay:
                n = 139;
                break;
        }
        m_MonthpayMoneyType.SetSprite(TextData.FormatText(TextData.CommonIcon, n));
        
        // The two texts sit side by side with a 27-unit gap and are centered as a pair; their
        // combined width is capped at 225.
        float maxWidth = 225;
        float gap = 27;
        m_SubText.text = _text1;
        m_SubTextGoBell.text = _text2;
        float width1 = m_SubText.renderer.bounds.size.x, width2 = m_SubTextGoBell.renderer.bounds.size.x;
        float width = width1 + width2 + gap;
        Vector3 pos = Vector3.zero;
        if(width > maxWidth) {
            // Fonts shrink by the ratio of the available text width to the measured text width.
            // Example: widths 150 and 102 give 279; size = 198/252 ≈ 0.786, so font size 30
            // becomes 23 after truncation.
            float size = (maxWidth - gap) / (width - gap);
            int fontSize = (int)(m_SubText.m_nFontSize * size);
            m_SubText.m_TextMesh.fontSize = fontSize;
            m_SubTextGoBell.m_TextMesh.fontSize = fontSize;
            // Text is reassigned after the font change so the renderer bounds are measured again
            // for placement.
            m_SubText.text = _text1;
            m_SubTextGoBell.text = _text2;
            // When the line was too wide, it starts at the left edge of the 225 cap, -112.5.
            pos.x = -maxWidth / 2;
            m_SubText.gameObject.transform.localPosition = pos;
            pos.x += m_SubText.renderer.bounds.size.x + gap;
            m_SubTextGoBell.gameObject.transform.localPosition = pos;
        }
        else {
            // When the line fits, it is centered on its own width: widths 80 and 60 give 167, the
            // first text starts at -83.5 and the second at 23.5.
            pos.x = -width / 2;
            m_SubText.gameObject.transform.localPosition = pos;
            pos.x += width1 + gap;
            m_SubTextGoBell.gameObject.transform.localPosition = pos;
        }
    }

    //보너스를 포함한 총 지급량을 표시 한다.
    void SetBonusTotalInfo(bool _isEvent)
    {
        // Cash during the event doubles itemCount (100 gives 200); otherwise eventBonus is added
        // (100 + 20 gives 120). Subscription types use the fixed totals, and any other type shows
        // 0.
        int bonusValue = 0;
        if (m_pCashData.itemType == MoneyType.Cash)
        {
            if (_isEvent)
            {
                bonusValue = (m_pCashData.itemCount * 2);
            }
            else
            {
                bonusValue = (m_pCashData.itemCount + m_pCashData.eventBonus);
            }
        }
        else if (m_pCashData.itemType == MoneyType.MonthPay)
        {
            bonusValue = MONTH_PAY_TOT;
        }
        else if (m_pCashData.itemType == MoneyType.AnySoulStnMonthPay) {
            bonusValue = ANY_SOUL_STN_MONTY_PAY_TOT;
        }
        else if (m_pCashData.itemType == MoneyType.PremiumMonthPay) {
            bonusValue = PREMIUM_MONTH_PAY;
        }

        // AnySoulStnMonthPay uses its own format string; every other type shares the other one.
        if (m_pCashData.itemType == MoneyType.AnySoulStnMonthPay) {
            TxtBonusTotalInfo.text = string.Format(TextData.ShopUIText[22], bonusValue);
        }
        else {
            TxtBonusTotalInfo.text = string.Format(TextData.ShopUIText[21], bonusValue);
        }
    }
}
