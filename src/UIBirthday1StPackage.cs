/*
 * Shows the level package with the fixed number 4 as a purchase popup. The first BringIn wires the
 * buttons and runs init, which fills the texts from table data, builds one reward icon per item
 * that is not VIP_Point and sets the prices and the buy-button state. A buy tap goes through a
 * chain of callbacks: the platform store payment, then NetManager.SendBuyCash with the receipt,
 * then buyCashResult. buyCashResult consumes the product, applies the returned user data and item
 * lists, queues popups and closes the UI. Input is off while the store payment is pending, and
 * backPopUp frees the loaded texture and the created icons.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class UIBirthday1StPackage : UIBase {

    public tk2dUIItem		m_BuyBtn;
	public tk2dUIItem		m_BackBtn;

    public tk2dUIItem		m_NotTodayBtn;
    public TextReSize       m_todayNotShowText;
    
    public tk2dSprite       m_TitleTextImg;
    
    /**<Info Text */
    public TextLabel                    m_InfoText;
    public tk2dTextMesh					m_GLvPointText;
    public Transform					m_GetItemTr; 
    public CustomGrid                   GetItemGrid;
    public GameObject					m_CheckIcon;
    /*Info Text>*/

    public TextReSize       TxtChance;
    public TextReSize       TxtPackagePeriod;
    public TextReSize		m_OriPriceText;
	public TextReSize		m_SalePriceText;
    public tk2dSpriteFromTexture m_UnitBackImg;

    /// <summary>
    /// Package number used by the table lookups, the bought check, the texture load and the
    /// today-not-show preference key; BringIn sets it to 4.
    /// </summary>
    private int                 m_nPackageNum;
    private string				m_sImgName;

    /// <summary>
    /// Each icon created in init is kept here so Release can free it when the popup is closed.
    /// </summary>
    private List<LevelPackageListItem>	m_LevelPackageItemList = new List<LevelPackageListItem>();    
	private LevelPackageTableData		m_LevelPackageTable;

	private CashStoreData				m_CashStoreData;

    /// <summary>
    /// Scratch position reused by get_ItemIconPos; only x is ever written, so y and z stay zero.
    /// </summary>
    private Vector3                     m_vListItemPos   = Vector3.zero;
    /// <summary>
    /// Horizontal spacing between reward icons, in local units.
    /// </summary>
    private float                       m_fListGap          = 112;

    public override void BringIn()
    {
        base.BringIn();

        // m_bInit limits the handler wiring and init to the first BringIn; without it each later
        // BringIn would add every handler again and build the icons again.
        if (!m_bInit)
        {
            m_bInit = true;

            m_nPackageNum           = 4;
            m_LevelPackageTable     = TableDataManager.instance.get_LevelPackage(m_nPackageNum);
            m_CashStoreData         = TableDataManager.instance.get_CashStoreData(MoneyType.LevelPackage, m_nPackageNum);
            
            m_BackBtn.OnClick			    += UIManager.instance.TouchBackUIBtn;
		    m_BuyBtn.OnClick			    += TouchBuyBtn;
            m_NotTodayBtn.OnClick		    += TouchTodayNotShoBtn;

            init();
        }
    }

	#region init()
	private void init ()
	{
		m_GLvPointText.text					= m_CashStoreData.vipPoint.ToString();
        m_InfoText.text                     = TextData.FormatText(TextData.PopUpText[55], m_LevelPackageTable.maxOpenUserLv);
        
        m_todayNotShowText.text             = TextData.GlovalText[32];
        TxtChance.text                      = TextData.EventUIText[26];
        TxtPackagePeriod.text               = TextData.EventUIText[27];


        int iconIndex = 0;
		// VIP_Point entries get no icon because the VIP amount is shown in m_GLvPointText;
		// iconIndex counts only the icons actually created.
		for (int i = 0; i < m_LevelPackageTable.getItemList.Count; i++) {
			GetItemData	_itemData	= m_LevelPackageTable.getItemList [i];

			if (_itemData.itemIconType == MoneyType.VIP_Point) {
				continue;
			}

			GameObject	iconObj	= (GameObject)Instantiate (Resources.Load ("UI_RH/ListItem/LevelPackageListItem"));
			var			item	= iconObj.GetComponent<LevelPackageListItem> ();

			item.set_ItemData (_itemData, true);
			item.transform.parent		= m_GetItemTr;
			// iconIndex++ passes the current index, so the first icon sits at x = 0, the second at
			// -112 and the third at -224.
			item.transform.localPosition	= get_ItemIconPos (iconIndex++);
			item.transform.localScale	= Vector3.one;

			m_LevelPackageItemList.Add (item);
		}
        GetItemGrid.Reposition();

        // Of the store price entries, index 0 is shown as the sale price, index 1 goes into the
        // original-price format, and index 2 is a whole number divided by 1,000,000.
        List<object> priceList = PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);
        if (priceList != null)
        {
            float iapPrice = System.Convert.ToInt64(priceList[2]) / 1000000.0f;
            
            int format = 0;
            // A fractional price switches to format index 43; for example 1990000 becomes 1.99,
            // which leaves 0.99, while 3000000 becomes 3.0 and keeps index 0.
            if (iapPrice - (int)iapPrice > 0.0f)
            {
                format = 43;
            }
            
            // The original price is the store price times the table's VmCh, printed with thousands
            // separators and up to two decimals; for example 1.99 with VmCh 10 gives 19.9.
            m_OriPriceText.text = string.Format(TextData.StatInfoText[format], priceList[1].ToString(), string.Format("{0:#,0.##}", iapPrice * m_LevelPackageTable.VmCh));
            m_SalePriceText.text = priceList[0].ToString();
        }
        else 
        {
            // Without store price data both texts fall back to cashNum, and the original price is
            // shown as ten times it.
            m_OriPriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum * 10);
            m_SalePriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum);
        }
		

        set_BuyBtnState();

		// The returned name is kept so Release can free the texture; the completion callback does
		// nothing.
		m_sImgName = AssetManager.instance.LoadLevelPackageTex ( m_nPackageNum, loadLevelPackageEndDel );
	}

	private void set_BuyBtnState()
	{
		// A package that is already bought disables the buy button and shows the check icon
		// instead.
		if (!LevelPackageManager.instance.isBuyLvPackage (m_nPackageNum)) {
			m_BuyBtn.enabled        = true;
			m_CheckIcon.SetActive (false);
		} else {
			m_BuyBtn.enabled        = false;
			m_CheckIcon.SetActive (true);
		}
	}

    private Vector3 get_ItemIconPos ( int _index )
    {
        // Icons run right to left: each higher index moves x one more m_fListGap in the negative
        // direction.
        m_vListItemPos.x = _index * -m_fListGap;

        return m_vListItemPos;
    }

	private void loadLevelPackageEndDel( string _name )
	{
	}

	#endregion

	#region Touch Button
	private void TouchBuyBtn()
	{
		// With in-app purchase turned off, only a timed popup is shown and no payment starts.
		if (!GameData.InAppOn)
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);
			return;
        }

        // Calls the popup result handler directly with Yes, so no confirmation dialog appears
        // before payment.
        paymentPopUpResultDel( PopResult.Yes, null );
	}
	
	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
        // Besides the Yes check, the guard below also needs CashStoreData, so a missing store
        // entry makes the tap do nothing.
        if (_result != PopResult.Yes)      return;
		
		// 중복결제 대비
		if ( !PlatformManager.instance.isPaymentWait && m_CashStoreData != null)
		{
			SoundManager.instance.playFxSound( SoundIndex.Menu_buy );
			UIManager.instance.showNetConnecting(true);
			
			// UI input stays off until paymentResultDel runs, whether the payment succeeded or
			// failed.
			tk2dUIManager.Instance.inputEnabled = false;

            // The payload is built from 0, the store item type and the item id; paymentResultDel
            // receives the store result.
            PlatformManager.instance.payment( m_CashStoreData.productID, UserMain.instance.make_Payload( 0, (int)m_CashStoreData.itemType, m_CashStoreData.itemID), paymentResultDel );
		}
	}
	
	private void paymentResultDel(bool sucess, string param)
	{
		// The connection indicator and input are restored before success is checked, so a failed
		// or cancelled payment just returns the popup to use.
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;

		if(sucess)
		{
            // On success param is a JSON array whose first element is the receipt and whose second
            // is the developer data; both go to the server with index 0.
            List<object>    data            = (List<object>)Json.Deserialize(param);
            string          receiptValue    = data[0].ToString();          
            string          developerData   = data[1].ToString();
			NetManager.instance.SendBuyCash( 0, receiptValue, developerData, buyCashResult  );
		}
	}

	private void buyCashResult (Dictionary<string, object> _data)
	{
        // Runs only after the server has accepted the receipt, and the store product is consumed
        // first.
        PlatformManager.instance.consumeProduct(m_CashStoreData.productID);

        // VIP level before the update; it is compared with the level after set_UserData to find
        // level-ups.
        int saveVipLv = UserMain.instance.VIPLv;

        UserMain.instance.set_UserData(_data, true);

		// Item lists in the server response are applied after the general user data.
		update_LevelPackage( _data );

		// Vip Lv Up
		int		newVipLv	= UserMain.instance.VIPLv;
		if (newVipLv > saveVipLv) {
			// Queues one level-up popup per gained level, starting from the new level; going from
			// 3 to 5 queues popups for 5 and 4.
			for (int i = newVipLv; i > saveVipLv; --i) {
				PopupData	_popData	= new PopupData (string.Empty);

				_popData.set_Object ( i );
				PopUpManager.instance.addPopDialog (PopUpUI.VipLevelUpPopup, _popData);
			}			
		}
        PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64]);

		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
        // A successful purchase closes this popup.
        UIManager.instance.TouchBackUIBtn();

        ThirdPartyManager.instance.payment(m_CashStoreData.productID);
	}	

	private void update_LevelPackage (Dictionary<string, object> data)
	{
		// Each list below holds [id, count] pairs, except Goods, whose pairs are [money type,
		// amount] with the amount read as a long; a key that is missing skips its list.
		if(data.ContainsKey(JsonKey.SoStn))
		{			
			//save list
			List<object> list = JsonDecode.toList(JsonKey.SoStn, data);			
			for(int i = 0; i < list.Count; i++)
			{
				List<object> pointList = (List<object>)list[i];
				
				int id = System.Convert.ToInt32(pointList[0]);
				int num = System.Convert.ToInt32(pointList[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.SoStn,  id, num);
			}
		}
		
		if(data.ContainsKey(JsonKey.PmtMtrLst))
		{			
			//save list
			List<object> list = JsonDecode.toList(JsonKey.PmtMtrLst, data);			
			for(int i = 0; i < list.Count; i++)
			{
				List<object> pointList = (List<object>)list[i];
				
				int id = System.Convert.ToInt32(pointList[0]);
				int num = System.Convert.ToInt32(pointList[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr,  id, num);
			}
		}
		
		if(data.ContainsKey(JsonKey.UpMtrLst))
		{			
			//save list
			List<object> list = JsonDecode.toList(JsonKey.UpMtrLst, data);			
			for(int i = 0; i < list.Count; i++)
			{
				List<object> pointList = (List<object>)list[i];
				
				int id = System.Convert.ToInt32(pointList[0]);
				int num = System.Convert.ToInt32(pointList[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.UpMtr,  id, num);
			}
		}
		
		if(data.ContainsKey(JsonKey.EtcItLst))
		{
			//save list
			List<object> list = JsonDecode.toList(JsonKey.EtcItLst, data);			
			for(int i = 0; i < list.Count; i++)
			{
				List<object> pointList = (List<object>)list[i];
				
				int id = System.Convert.ToInt32(pointList[0]);
				int num = System.Convert.ToInt32(pointList[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt,  id, num);
			}
		}

		if(data.ContainsKey(JsonKey.Goods))
		{			
			//save list
			List<object> list = JsonDecode.toList(JsonKey.Goods, data);			
			for(int i = 0; i < list.Count; i++)
			{
				List<object> pointList = (List<object>)list[i];
				
				MoneyType type = (MoneyType)System.Convert.ToInt32(pointList[0]);
				long num = System.Convert.ToInt64(pointList[1]);
				
				UserMain.instance.updateSeverPoint( type, num);
			}
		}
	}
    #endregion
	
	#region Todat Not Show
	private void TouchTodayNotShoBtn()
	{
        // Stores TimeManager's value for today under this package's preference key, then closes
        // the popup.
        PlayerPrefs.SetInt(UserMain.instance.get_SaveLevelPackageName(m_nPackageNum), TimeManager.instance.get_TodayValue());
		UIManager.instance.TouchBackUIBtn();
	}
	#endregion

    private void Release()
    {
        // An empty name means no texture was loaded, so there is nothing to release.
        if (!string.IsNullOrEmpty(m_sImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
        }

        if (m_LevelPackageItemList != null)
        {
            for (int i = 0; i < m_LevelPackageItemList.Count; ++i)
            {
                if (m_LevelPackageItemList[i] != null)
                {
                    m_LevelPackageItemList[i].Release();
                }
            }
        }
    }

    public override void backPopUp()
    {
        // Release follows the base close, so the texture and the icons are freed whenever the
        // popup is backed out.
        base.backPopUp();
        Release();
    }    
};
