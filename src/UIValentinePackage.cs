/*
 * Shows a one-time purchasable package screen for package number 7, lists its rewards and prices,
 * and runs the in-app purchase through to the server grant. BringIn does one-time setup and then
 * calls init. init fills the texts, spawns a list item for each reward that has an icon, formats
 * prices from the platform store or from a local fallback, and loads the package texture. A buy
 * tap goes through paymentPopUpResultDel to the platform payment. Its callback, paymentResultDel,
 * forwards the receipt to the server, and buyCashResult applies the reply and closes the screen.
 * backPopUp calls Release, which frees what init loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIValentinePackage : UIBase
{
    public tk2dUIItem m_BuyBtn;
    public tk2dUIItem m_BackBtn;
    public tk2dUIItem m_NotTodayBtn;

    public TextReSize m_todayNotShowText;
    public tk2dTextMesh m_GLvPointText;

    public Transform m_GetItemTr;
    public CustomGrid GetItemGrid;

    public GameObject m_CheckIcon;

    public TextReSize TxtTitle;
    public TextReSize TxtChance;     
	public TextReSize TxtPackagePeriod;

    public TextReSize m_OriPriceText;
    public TextReSize m_SalePriceText;


    /// <summary>
    /// Holds each reward item spawned by init, so that Release can call Release on every one of
    /// them.
    /// </summary>
    private List<LevelPackageListItem> m_LevelPackageItemList = new List<LevelPackageListItem>();

    /// <summary>
    /// Set to 7 in BringIn. It keys the package table, the cash store row, the purchased check, the
    /// texture load and the "not today" preference.
    /// </summary>
    private int m_nPackageNum;

    /// <summary>
    /// Holds the asset name returned by the texture load in init. Release frees it only when it is
    /// non-empty.
    /// </summary>
    private string  m_sImgName;

    private LevelPackageTableData m_LevelPackageTable;
    private CashStoreData m_CashStoreData;

    /// <summary>
    /// A scratch vector shared by get_ItemIconPos. Only x is rewritten, so y and z stay zero.
    /// </summary>
    private Vector3 m_vListItemPos = Vector3.zero;
    private float m_fListGap = 112f;

    public override void BringIn()
    {
        base.BringIn();

        // m_bInit guards setup, so tables load, click handlers subscribe and items spawn once per
        // instance. Without the guard, a later BringIn would add duplicate handlers and duplicate
        // items.
        if (m_bInit == false)
        {
            m_bInit = true;
			m_nPackageNum = 7;

            // init reads both results without null checks, so both lookups must find data for
            // package 7.
            m_LevelPackageTable = TableDataManager.instance.get_LevelPackage(m_nPackageNum);
            m_CashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.LevelPackage, m_nPackageNum);

            m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
            m_BuyBtn.OnClick += TouchBuyBtn;
            m_NotTodayBtn.OnClick += TouchTodayNotShoBtn;

            init();
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();

        Release();
    }

    private void init()
    {
        m_GLvPointText.text = m_CashStoreData.vipPoint.ToString();

        m_todayNotShowText.text = TextData.GlovalText[32];

        TxtTitle.text = TextData.EventUIText[28];
		TxtChance.text = TextData.EventUIText[26];
        TxtPackagePeriod.text = TextData.EventUIText[29];

        int nIconIndex = 0;
        // Rewards whose icon type is MoneyType.None are skipped without using a slot, because
        // nIconIndex advances only for spawned items. For rewards [A, None, B], B gets index 1 at
        // x = -112.
        for(int i = 0; i < m_LevelPackageTable.getItemList.Count; i++)
        {
            GetItemData item = m_LevelPackageTable.getItemList[i];

			if (item.itemIconType == MoneyType.None)
				continue;

			GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/LevelPackageListItem")) as GameObject;
            LevelPackageListItem listItem = obj.GetComponent<LevelPackageListItem>();
            listItem.set_ItemData(item, true);
            listItem.transform.parent = m_GetItemTr;
            listItem.transform.localPosition = get_ItemIconPos(nIconIndex++);
            listItem.transform.localScale = Vector3.one;
            m_LevelPackageItemList.Add(listItem);
        }
        GetItemGrid.Reposition();        
		
		// A null result selects the local fallback. Otherwise element 0 is shown as the sale
		// price, element 1 is the first format argument, and element 2 is converted to a number.
		List<object> priceInfo = PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);

		if (priceInfo != null)
		{
			// If element 2 is 4990000, the price becomes 4.99, and its fractional part 0.99
			// selects StatInfoText[43]. A value of 5000000 gives 5.0 and keeps StatInfoText[0].
			float convertPrice = (float)System.Convert.ToInt64(priceInfo[2]) / 1000000;
            int pointStringNumber = 0;

            if ((convertPrice - (int)convertPrice) > 0)
               pointStringNumber = 43;

            // "#,0.##" groups thousands and keeps up to two decimals. A price of 4.99 with VmCh 3
            // prints "14.97", and 1000 with VmCh 3 prints "3,000".
            m_OriPriceText.text = string.Format(TextData.StatInfoText[pointStringNumber], priceInfo[1].ToString(), string.Format("{0:#,0.##}", convertPrice * m_LevelPackageTable.VmCh));
            m_SalePriceText.text = priceInfo[0].ToString();
		}
		else
		{
			// Both labels use ShopUIText[7]. A cashNum of 300 shows 3000 as the original price and
			// 300 as the sale price.
			m_OriPriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum * 10);
			m_SalePriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum);
		}

        set_BuyBtnState();
        m_sImgName = AssetManager.instance.LoadLevelPackageTex(m_nPackageNum, null);
    }

    /// <summary>
    /// Disables the buy button and shows the check icon when LevelPackageManager reports package 7
    /// as bought. Otherwise it enables the button and hides the icon.
    /// </summary>
    private void set_BuyBtnState()
    {
        if (LevelPackageManager.instance.isBuyLvPackage(m_nPackageNum) == false)
        {
            m_BuyBtn.enabled = true;
            m_CheckIcon.SetActive(false);
        }
        else
        {
            m_BuyBtn.enabled = false;
            m_CheckIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Places item _index at x = -_index × 112, so index 0 sits at 0 and index 2 at -224, going
    /// left. Vector3 is a struct, so each caller gets its own copy.
    /// </summary>
    private Vector3 get_ItemIconPos(int _index)
    {
        m_vListItemPos.x = (float)_index * -m_fListGap;
        return m_vListItemPos;
    }

	/// <summary>
	/// When purchases are allowed, this calls paymentPopUpResultDel directly with PopResult.Yes, so
	/// this path shows no confirmation dialog.
	/// </summary>
	private void TouchBuyBtn()
	{
		if(GameData.InAppOn == false)	// ipa 인앱구매 막혀 있으면
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);	// 구매 Off 
			return;
		}

		paymentPopUpResultDel(PopResult.Yes, null);
	}

	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		if (_result != PopResult.Yes)
			return;
		
		// Does nothing while the platform reports a pending payment, or when no store row was
		// found, so a second tap cannot start another payment.
		if (PlatformManager.instance.isPaymentWait == false)
        {
            if (m_CashStoreData != null)
            {
                SoundManager.instance.playFxSound (SoundIndex.Menu_buy);
                // The connecting indicator and disabled input stay in place until paymentResultDel
                // undoes both.
                UIManager.instance.showNetConnecting (true);
                tk2dUIManager.Instance.inputEnabled = false;
                PlatformManager.instance.payment (m_CashStoreData.productID, UserMain.instance.make_Payload (0, (int)m_CashStoreData.itemType, m_CashStoreData.itemID), paymentResultDel);
            }
        }
	}

	/// <summary>
	/// Restores the indicator and input on failure as well as on success, so the screen stays
	/// usable. On success, param is parsed as a JSON array, and its first two elements go to the
	/// server with buyCashResult as the callback.
	/// </summary>
	private void paymentResultDel(bool sucess, string param)
	{
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;

		if(sucess)
		{
			List<object> dataList = (List<object>)MiniJSON.Json.Deserialize(param);

			NetManager.instance.SendBuyCash(0, dataList[0].ToString(), dataList[1].ToString(), buyCashResult);
		}
	}

	private void buyCashResult(Dictionary<string, object> _data)
	{            
		PlatformManager.instance.consumeProduct (m_CashStoreData.productID);

		// The VIP level is read before set_UserData so that any rise from this purchase can be
		// measured.
		int nVipLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData (_data, true);

		update_LevelPackage (_data);

		int addVipLv = UserMain.instance.VIPLv;
		if (addVipLv > nVipLv) {
			// Queues one VipLevelUpPopup per level gained, highest first. Going from 3 to 5 queues
			// 5, then 4.
			for (int i = addVipLv; i > nVipLv; i--) {
				PopupData _data1 = new PopupData (string.Empty);
				_data1.set_Object (i);
				PopUpManager.instance.addPopDialog (PopUpUI.VipLevelUpPopup, _data1);
			}
		}

		PopUpManager.instance.addTimePopDialog (TextData.PopUpText [64]);       // 구매가 완료되었습니다

        UIManager.instance.updatePlayerInfo (TopUIControl.UpdateUserInfo.All);
        // Marks the purchase on LevelPackageManager and closes this screen. The third-party
        // payment notice is sent last.
        LevelPackageManager.instance.BuyOneTimePackege = true;
        UIManager.instance.TouchBackUIBtn();


		ThirdPartyManager.instance.payment(m_CashStoreData.productID);
    }

    /// <summary>
    /// Applies the optional reward lists in a server reply and skips any absent key. In the first
    /// four lists each row is an int pair [index, value] under a fixed MoneyType, so the row [3,
    /// 10] under SoStn calls updateSeverPoint(MoneyType.SoStn, 3, 10).
    /// </summary>
    private void update_LevelPackage(Dictionary<string, object> data)
    {
        if (data.ContainsKey (JsonKey.SoStn))
        {
            List<object> rows = JsonDecode.toList (JsonKey.SoStn, data);

            for (int i = 0; i < rows.Count; i++) {
                List<object> row = (List<object>)rows [i];

                int idx1 = System.Convert.ToInt32 (row [0]);
                int val1 = System.Convert.ToInt32 (row [1]);

                UserMain.instance.updateSeverPoint (MoneyType.SoStn, idx1, val1);
            }
        }

        if (data.ContainsKey (JsonKey.PmtMtrLst)) {
            List<object> rows = JsonDecode.toList (JsonKey.PmtMtrLst, data);

            for (int i = 0; i < rows.Count; i++) {
                List<object> row = (List<object>)rows [i];

                int idx1 = System.Convert.ToInt32 (row [0]);
                int val1 = System.Convert.ToInt32 (row [1]);

                UserMain.instance.updateSeverPoint (MoneyType.PmtMtr, idx1, val1);
            }
        }

        if (data.ContainsKey (JsonKey.UpMtrLst)) {
            List<object> rows = JsonDecode.toList (JsonKey.UpMtrLst, data);

            for (int i = 0; i < rows.Count; i++) {
                List<object> row = (List<object>)rows [i];

                int idx1 = System.Convert.ToInt32 (row [0]);
                int val1 = System.Convert.ToInt32 (row [1]);

                UserMain.instance.updateSeverPoint (MoneyType.UpMtr, idx1, val1);
            }
        }

        if (data.ContainsKey (JsonKey.EtcItLst)) {
            List<object> rows = JsonDecode.toList (JsonKey.EtcItLst, data);

            for (int i = 0; i < rows.Count; i++) {
                List<object> row = (List<object>)rows [i];

                int idx1 = System.Convert.ToInt32 (row [0]);
                int val1 = System.Convert.ToInt32 (row [1]);

                UserMain.instance.updateSeverPoint (MoneyType.EtcIt, idx1, val1);
            }
        }

        // Goods rows carry their own MoneyType in element 0 and a 64-bit amount in element 1.
        if (data.ContainsKey (JsonKey.Goods)) {
            List<object> rows = JsonDecode.toList (JsonKey.Goods, data);

            for (int i = 0; i < rows.Count; i++) {
                List<object> row = (List<object>)rows [i];

                MoneyType type = (MoneyType)System.Convert.ToInt32 (row [0]);
                long val1 = System.Convert.ToInt64 (row [1]);

                UserMain.instance.updateSeverPoint (type, val1);
            }
        }

    }

    /// <summary>
    /// Saves today's value from TimeManager under the key for package 7, then closes the screen.
    /// </summary>
    private void TouchTodayNotShoBtn()
    {
        PlayerPrefs.SetInt(UserMain.instance.get_SaveLevelPackageName(m_nPackageNum), TimeManager.instance.get_TodayValue());
        UIManager.instance.TouchBackUIBtn();
    }

    #region ==================== Release ====================

    /// <summary>
    /// Frees the loaded texture, then calls Release on each spawned item and skips null entries.
    /// </summary>
    private void Release()
    {
        if (string.IsNullOrEmpty(m_sImgName) == false)
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
        }

        if (m_LevelPackageItemList != null)
        {
            for (int i = 0; i < m_LevelPackageItemList.Count; i++)
            {
                if (m_LevelPackageItemList[i] != null)
                {
                    m_LevelPackageItemList[i].Release();
                }
            }
        }
    }

    #endregion


}
