/*
 * One row of the VIP shop: it shows the reward icons, the required VIP level and the price, and
 * runs the purchase. set_Data clears the previous icons, copies the row's shop data and sets up
 * the buy button. A tap that does not drag sideways calls pop_BuyItem, which checks state before
 * asking to confirm. On a confirmed purchase, the server reply marks the row bought, updates
 * points, shows the received items and then walks a queue of unit popups one after another.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPShopListItem : MonoBehaviour
{
    private const float TERM = 76f;
    private const int MAX_WIDTH = 3;
    
    VIPShopData m_VIPShopData;
	ShopType	m_ShopType;
	int			m_nListItemIDX;
	MoneyType	m_NeedGoodsType;
	int			m_nNeedGoodsNum;
	/// <summary>
	/// 1 means the row can still be bought and 0 that it was bought; set_BuyFlg and set_BuyBtn both
	/// follow this.
	/// </summary>
	int			m_nBuyFlag;
	
	public TextMesh		m_OriPriceText;

    public Transform    m_ItemIconTr;
    public TextLabel	m_NeedVIPLv;
	public GameObject	m_Price;
    public tk2dSprite   m_PriceIcon;
    public TextMesh		m_PriceText;
	public tk2dUIItem	m_BuyBtn;
	public tk2dSlicedSprite m_BtnSp;
    public TextMesh     m_BtnText;
    public GameObject   m_CheckImg;
    public TextMesh     m_oriPriceText;
    public GameObject   m_arrowObj;

    Object ItemIconObj;
	
	List<Item_IconObj> m_ItemList = new List<Item_IconObj>();

	#region bool
	
	bool existAlchemyItem = false;
	
	#endregion
	
	public int idx {get {return m_nListItemIDX;}}
    
    void Start ()
	{
		m_BuyBtn.OnDown += Touch_Down;
		m_BuyBtn.OnRelease += Touch_Release;
	}

    bool bTouch;
    Vector3 touchStartPos;

    void Touch_Down()
    {
        bTouch = true;
        // Subscribing to the per-frame input update lets Touch_Move watch the drag until release.
        touchStartPos = Input.mousePosition;

        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
    }

    void Touch_Move()
    {
        if (bTouch)
        {
            float distX = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);

            // A horizontal move of 20 pixels or more cancels the tap, so a scroll gesture does not
            // start a purchase.
            if (distX >= 20)
            {
                bTouch = false;
            }
        }
    }

    void Touch_Release()
    {
        // Unsubscribes first, so the move check stops with the press whether or not a purchase
        // follows.
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

        if (bTouch)
        {
            pop_BuyItem();
        }
    }
    
	public void set_Data(VIPShopData _data)
	{
		existAlchemyItem = false;

		// Old icons are released and their objects destroyed before new ones are made, so a reused
		// row does not stack icons.
		Release();
		for(int i = 0; i < m_ItemList.Count; i++)
			if(m_ItemList[i] != null)
				Destroy(m_ItemList[i].gameObject);
		m_ItemList.Clear();

        m_BtnText.text = TextData.ShopUIText[19];
        m_OriPriceText.text = TextData.ShopUIText[18];

        m_VIPShopData = _data;
		m_ShopType 		= m_VIPShopData.ShopType;
		m_nListItemIDX	= m_VIPShopData.ShopIdx;
		m_NeedGoodsType	= (MoneyType)m_VIPShopData.ItTp;
		m_nNeedGoodsNum	= m_VIPShopData.ItNum;
		m_nBuyFlag		= m_VIPShopData.BuyFlg;

        m_oriPriceText.text = m_VIPShopData.VwCh.ToString();

        for(int i = 0; i < m_VIPShopData.GetItemList.Count; i++)
			make_ItemIcon(m_VIPShopData.GetItemList[i], i, m_VIPShopData.GetItemList.Count);

        // The list index doubles as the VIP level needed, the same value pop_BuyItem compares
        // against.
        m_NeedVIPLv.text = string.Format(TextData.GlovalText[31], m_nListItemIDX);

        set_BuyBtn();
    }
	

	
	void set_BuyBtn()
	{
		if(m_nBuyFlag == 1)
		{
			m_BtnSp.SetSprite(TextData.CommonButton_02_off);
			m_BtnText.gameObject.SetActive(false);
            
            m_PriceIcon.SetSprite(TextData.UserPointSpriteName[(int)m_NeedGoodsType]);
			m_PriceText.text		= m_nNeedGoodsNum.ToString();
		}
		else
		{
			m_BtnSp.SetSprite(TextData.CommonButton_Disable);
			m_BtnText.gameObject.SetActive(true);
		}

        // The price and arrow show only while the row is buyable; the check mark shows once it is
        // bought.
        m_Price.SetActive(m_nBuyFlag == 1);

        m_CheckImg.SetActive(!(m_nBuyFlag == 1));

        m_arrowObj.SetActive(m_nBuyFlag == 1);
    }
	
	void make_ItemIcon(GetItemData _data, int _idx, int _maxCount)
	{
		Item_IconObj obj = UIManager.instance.MakeItemIconObj(m_ItemIconTr, get_Position(_idx, _maxCount));
        obj.transform.localScale = DefineClass.g0_75Vector;

        obj.set_IconData(_data.itemIconType, _data.itemID);
		obj.set_HaveNum((int)_data.itemCount);
			
		m_ItemList.Add(obj);
		
		if(_data.itemIconType == MoneyType.Alchemy)
			existAlchemyItem = true;
	}

    /// <summary>
    /// Lays icons in rows of three, 76 apart. With more than three items the first row moves up 38,
    /// and indexes from 3 on shift right 38, so the second row is offset by half a step. For index
    /// 4 of 5: column 1, row 1, x = -76 + 38 + 76 = 38, y = 38 - 76 = -38.
    /// </summary>
    Vector3 get_Position(int _idx, int _maxCount)
    {
        int bigIdx = _idx % MAX_WIDTH;
        int smallIdx = _idx / MAX_WIDTH;

        float startX = -TERM;
        float startY = 0f;

        if (_maxCount > MAX_WIDTH)
            startY = 38f;

        if (_idx >= 3)
        {
            startX += 38f;
        }

        return new Vector3(startX + bigIdx * TERM, startY + smallIdx * -TERM, 0f);
    }
	
	private bool IsPossibleBuy()
	{
		int nBagMax	= (int)UserMain.instance.playerPoint(MoneyType.AlchemyBagSize);
		
		// Buying is refused when the alchemy bag already holds as many entries as its size allows.
		if(UserMain.instance.GetBagAlchemyDic().Count >= nBagMax)
			return false;

		return true;
	}
	
    /// <summary>
    /// 아이템 구매
    /// </summary>
	void pop_BuyItem()
	{
		// The checks run in order: already bought, VIP level too low, alchemy bag full when the
		// row gives alchemy items, then enough points. The confirm popup appears only when
		// checkPlayerPoint returns true.
		if(m_nBuyFlag == 0)
		{
            // 구매했음
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[30], true);
        }
		else if(UserMain.instance.VIPLv < m_nListItemIDX)
		{
            // VIP Lv 부족
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[29], true);
		}
		else if(existAlchemyItem && !IsPossibleBuy())
		{
            // 연금 가방 부족
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.AlchemyUIText[35], ResultGoInven));
		}
		else if(UserMain.instance.checkPlayerPoint(m_NeedGoodsType, m_nNeedGoodsNum))
		{
            // 유료 아이템 구매 팝업
            PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.PopUpText[28], m_nNeedGoodsNum), BuyItem);

            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
		}
	}

    /// <summary>
    /// 인벤으로 가는 버튼
    /// </summary>
    void ResultGoInven(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);

            UIBase uiBase = UIManager.instance.NowUiBase();

            // The alchemy tab is selected only if the inventory actually became the current UI.
            if (uiBase.uiInfoType == UI_InfoType.Inventory_Main)
                ((UI_Inventory)uiBase).SetOnClickAlchemyTab();
        }
    }
	
    /// <summary>
    /// 구매창
    /// </summary>
	void BuyItem(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes)
            NetManager.instance.SendBuyVIPItem(m_ShopType, m_nListItemIDX, BuyItemReceive);
	}

    void BuyItemReceive(Dictionary<string, object> data)
    {
        SoundManager.instance.playFxSound(SoundIndex.Star_result);

        // Marks the row bought first, so the button flips before the reward popups appear.
        set_BuyFlg(true);

        if (m_ShopType == ShopType.VIPSpecialShop)
            EventManager.instance.set_BuyVIPSpShop(m_nListItemIDX);

        UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp, data),
                                            JsonDecode.toLong(JsonKey.ItNum, data));

        List<GetItemData> getItemList = new List<GetItemData>();
        UserMain.instance.Receive_CommonGetItem(data, getItemList);
        UIManager.instance.make_GetItemPopup(getItemList);
        
        GetUnitPopup();
    }

    List<List<object>> GetUnitList = new List<List<object>>();
    int GetUnitListIDX = 0;

    /// <summary>
    /// Shows the popup for the next queued unit and advances the index. Its end callback calls back
    /// here, so units appear one at a time until the list runs out.
    /// </summary>
    void GetUnitPopup()
    {
        if (GetUnitListIDX < GetUnitList.Count)
        {
            List<object> getUnitData = GetUnitList[GetUnitListIDX];

            PopupData popData = new PopupData(string.Empty, GetUnitPopEndDel);
            popData.set_Object(getUnitData);
            PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, popData);

            GetUnitListIDX++;
        }
    }

    void GetUnitPopEndDel(PopResult _result, object _param)
    {
        GetUnitPopup();
    }
	
	public void Release()
	{
		for(int i = 0; i < m_ItemList.Count; i++)
			m_ItemList[i].Release();
	}
	
	public void set_BuyFlg(bool _buyFlg)
	{
		m_nBuyFlag = _buyFlg ? 0 : 1;
		set_BuyBtn();
	}
}
