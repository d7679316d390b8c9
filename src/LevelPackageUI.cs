/*
 * Runs the level package purchase screen. On the first BringIn it works out the package number
 * from the UI type and fetches the package table and its store entry. init then lays out the
 * included items in a row, shows the original and sale prices, sets the buy button and starts
 * loading the unit image. A purchase goes through the platform payment, the server purchase and
 * then buyCashResult. buyCashResult applies the user data and the reply's item lists, queues VIP
 * level-up popups and closes the screen. backPopUp frees the image asset and the item icons.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelPackageUI : UIBase 
{
	public tk2dUIItem												m_BuyBtn;
  public tk2dUIItem                       m_BackBtn;
	public tk2dUIItem                       m_NotTodayBtn;
	public TextReSize                      	m_todayNotShowText;
	public tk2dSprite 			                m_TitleTextImg;
	public TextLabel																m_InfoText;
	public TextMesh 														    m_GLvPointText;
	public Transform                        m_GetItemTr;
	public GameObject                       m_CheckIcon;
	public TextReSize                       m_OriPriceText;
	public TextReSize                       m_SalePriceText;
	public tk2dSpriteFromTexture						m_UnitBackImg;
	
	/// <summary>
	/// The package number selects the table row, the store entry, the title sprite, the unit
	/// texture and the save key.
	/// </summary>
	private int																			m_nPackageNum;
	private string                                  m_sImgName;
	private LevelPackageTableData            		  m_LevelPackageTable;
	private CashStoreData                        	m_CashStoreData;
	private List<LevelPackageListItem>              m_LevelPackageItemList = new List<LevelPackageListItem>();
	private Vector3 																	m_vListItemPos = Vector3.zero;
	private float  																	m_fListGap = 112.0f;
	
  public override void BringIn()
  {
    base.BringIn();
    if (!m_bInit)
    {
      m_bInit = true;

			// A m_uiInfoType of 145 gives package 1, and 146 gives package 2.
			m_nPackageNum = ( (int) m_uiInfoType - 145 ) + 1;
			m_LevelPackageTable = TableDataManager.instance.get_LevelPackage ( m_nPackageNum );
			m_CashStoreData = TableDataManager.instance.get_CashStoreData( MoneyType.LevelPackage, m_nPackageNum );

      m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_BuyBtn.OnClick +=  TouchBuyBtn;
			m_NotTodayBtn.OnClick += TouchTodayNotShoBtn;
			
			init();
    }
  }
	
	public override void backPopUp ()
	{
		base.backPopUp();
    Release();
	}
	
	void init ()
	{
		// Title sprites follow the package number; e.g. package 2 uses index 316.
		int _nTitleImgIndex = 314 + m_nPackageNum;
		m_TitleTextImg.SetSprite ( TextData.FormatText ( TextData.ImageText, _nTitleImgIndex ) );

		m_GLvPointText.text = m_CashStoreData.vipPoint.ToString();
		
		m_InfoText.text = TextData.FormatText ( TextData.PopUpText[55], m_LevelPackageTable.maxOpenUserLv );
		
		m_todayNotShowText.text = TextData.GlovalText [32];

		int iConNumber = 0;

		for (int i = 0; i < m_LevelPackageTable.getItemList.Count; i++) {
			GetItemData _tmpGetItem = m_LevelPackageTable.getItemList[i];
			
			// Entries with MoneyType.None are skipped without taking a slot, so the icons shown
			// stay side by side.
			if (_tmpGetItem.itemIconType == MoneyType.None)
				continue;
			
			GameObject go = Instantiate ( Resources.Load( "UI_RH/ListItem/LevelPackageListItem" ) ) as GameObject;
			LevelPackageListItem _item = go.GetComponent<LevelPackageListItem>();
			_item.set_ItemData ( _tmpGetItem, false );
			
			_item.transform.parent = m_GetItemTr;
			_item.transform.localPosition = get_ItemIconPos ( iConNumber++ );
			_item.transform.localScale = Vector3.one;
			
			m_LevelPackageItemList.Add ( _item );
		}

		List<object> productPrice = PlatformNativeExtension.Instance.getProductPrice ( m_CashStoreData.productID );
		
		if (productPrice != null) {
			// Entry [0] is shown as the sale price, [1] is the first format argument, and [2]
			// divided by 1,000,000 is the amount; e.g. 4990000 gives 4.99.
			long wonPrice = Convert.ToInt64 (productPrice [2]);
			float fprice = wonPrice / 1000000.0f;
			
			int _nFormatIndex = 0;
			// A fractional amount selects format 43 instead of 0; e.g. 4.99 uses 43 and 5.0 uses
			// 0.
			if (( fprice - (int)fprice ) > 0) {
				_nFormatIndex = 43;
			}

			// The original price is the amount times the table's VmCh, printed with thousands
			// separators and up to two decimals; e.g. 4.99 * 10 prints 49.9.
			m_OriPriceText.text = string.Format ( TextData.StatInfoText [_nFormatIndex], productPrice [1].ToString (), ( string.Format( "{0:#,0.##}", ( fprice * m_LevelPackageTable.VmCh ) ) ) );
			
			m_SalePriceText.text = productPrice [0].ToString ();
		} else {
			// Without store data, the original price is ten times cashNum and the sale price is
			// cashNum.
			m_OriPriceText.text = TextData.FormatText( TextData.ShopUIText [7], m_CashStoreData.cashNum * 10 );
			m_SalePriceText.text = TextData.FormatText( TextData.ShopUIText [7], m_CashStoreData.cashNum );
		}

		set_BuyBtnState ();
		
		//Unit Image...
		m_UnitBackImg.gameObject.SetActive(false);
		// The returned name is kept so that Release can free the asset.
		m_sImgName = AssetManager.instance.LoadLevelPackageTex( m_nPackageNum, loadLevelPackageEndDel );
	}

	private void set_BuyBtnState ()
	{
		if ( ! LevelPackageManager.instance.isBuyLvPackage ( m_nPackageNum ) )
		{
			m_BuyBtn.enabled = true;
			m_CheckIcon.SetActive (false);
		}
		else
		{
			m_BuyBtn.enabled = false;
			m_CheckIcon.SetActive (true);
		}
	}
	
	private Vector3 get_ItemIconPos ( int _index )
	{
		// Slots run to the left: slot 0 is at x 0 and slot 2 at x -224. y and z stay 0 in the
		// shared vector, which is returned as a copy.
		m_vListItemPos.x = _index * -m_fListGap;
		return m_vListItemPos;
	}

	private void loadLevelPackageEndDel ( string _name )
	{
		m_UnitBackImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture ( _name ), tk2dBaseSprite.Anchor.MiddleCenter, m_UnitBackImg.transform);
		m_UnitBackImg.gameObject.SetActive(true);
	}
	
	private void TouchBuyBtn ()
	{
		if (!GameData.InAppOn) {
			PopUpManager.instance.addTimePopDialog (TextData.PopUpText [39]);
			return;
		}
		
		// There is no confirm dialog: the result handler is called at once with Yes.
		paymentPopUpResultDel ( PopResult.Yes, null );
	}
	
	private void paymentPopUpResultDel ( PopResult _result, object _param )
	{
		if ( _result != PopResult.Yes ) return;
		
		// This is skipped while another payment is pending. Input stays off until paymentResultDel
		// runs.
		if ( PlatformManager.instance.isPaymentWait == false && m_CashStoreData != null )
		{
			SoundManager.instance.playFxSound (SoundIndex.Menu_buy);
			UIManager.instance.showNetConnecting ( true );
			tk2dUIManager.Instance.inputEnabled = false;
			PlatformManager.instance.payment ( m_CashStoreData.productID, UserMain.instance.make_Payload ( 0, (int)m_CashStoreData.itemType, m_CashStoreData.itemID ), new PlatformResultDel (paymentResultDel) );
		}
	}
	
	private void paymentResultDel ( bool sucess, string param )
	{
		UIManager.instance.showNetConnecting ( false );
		// Input is restored on failure as well; only a success goes on to the server.
		tk2dUIManager.Instance.inputEnabled = true;		
		if ( sucess )
		{
			// The platform result is a JSON array, and its first two entries are sent to the
			// server.
			List<object> actual = (List<object>) MiniJSON.Json.Deserialize(param);
			NetManager.instance.SendBuyCash ( (int)CashBuyType.InApp, actual[0].ToString(), actual[1].ToString(), buyCashResult );
		}
	}
	
	private void buyCashResult (Dictionary<string, object> _data)
	{
		// The store product is consumed only after the server has accepted the purchase.
		PlatformManager.instance.consumeProduct (m_CashStoreData.productID);
		
		int _nVipLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData ( _data, true );
		// The item lists are applied between the two VIP reads, and the second read comes after
		// both updates.
		update_LevelPackage ( _data );
		int _nVipUPLv = UserMain.instance.VIPLv;
		
		if ( _nVipUPLv > _nVipLv )
		{
			// One level-up popup is queued per level gained, highest first; e.g. going from 1 to 3
			// queues 3 and then 2.
			for ( int i = _nVipUPLv; i > _nVipLv; i-- )
			{
				PopupData _popupData = new PopupData(string.Empty);
				_popupData.set_Object ( i );
				PopUpManager.instance.addPopDialog ( PopUpUI.VipLevelUpPopup, _popupData );
			}
		}
		
		PopUpManager.instance.addTimePopDialog (TextData.PopUpText [64]);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		
		// The screen closes itself after a purchase, so backPopUp's release runs from here as
		// well.
		UIManager.instance.TouchBackUIBtn();
		
		ThirdPartyManager.instance.payment ( m_CashStoreData.productID );
	}

  private void update_LevelPackage(Dictionary<string, object> data)
	{
		// Each list that is present holds [index, count] pairs, and missing keys are skipped. Each
		// pair goes to updateSeverPoint under its list's item type.
		if ( data.ContainsKey (JsonKey.SoStn) )
		{
			List<object> _stoneList = JsonDecode.toList ( JsonKey.SoStn, data );
			for (int i = 0; i < _stoneList.Count ; i++)
			{
				List<object> _stone = (List<object>) _stoneList[i];
				int stoneIndex = System.Convert.ToInt32 (_stone[0]);
				int stoneNum   = System.Convert.ToInt32 (_stone[1]);
				UserMain.instance.updateSeverPoint( MoneyType.SoStn, stoneIndex, stoneNum );
			}
		}

		if ( data.ContainsKey (JsonKey.PmtMtrLst) )
		{
			List<object> _premiumMatList = JsonDecode.toList ( JsonKey.PmtMtrLst, data );
			for (int i = 0; i < _premiumMatList.Count; i++)
			{
				List<object> _premiumMat = (List<object>) _premiumMatList[i];
				int premiumMatIndex = System.Convert.ToInt32 (_premiumMat[0]);
				int premiumMatNum   = System.Convert.ToInt32 (_premiumMat[1]);

				UserMain.instance.updateSeverPoint( MoneyType.PmtMtr, premiumMatIndex, premiumMatNum );
			}
		}

		if ( data.ContainsKey (JsonKey.UpMtrLst) )
		{
			List<object> _upgradeMatList = JsonDecode.toList ( JsonKey.UpMtrLst, data );
			for (int i = 0; i < _upgradeMatList.Count; i++)
			{
				List<object> _upgradeMat = (List<object>) _upgradeMatList[i];
				int upgradeMatIndex = System.Convert.ToInt32 (_upgradeMat[0]);
				int upgradeMatNum   = System.Convert.ToInt32 (_upgradeMat[1]);

				UserMain.instance.updateSeverPoint( MoneyType.UpMtr, upgradeMatIndex, upgradeMatNum );
			}
		}

		if ( data.ContainsKey (JsonKey.EtcItLst) )
		{
			List<object> _etcItemList = JsonDecode.toList ( JsonKey.EtcItLst, data );
			for (int i = 0; i < _etcItemList.Count; i++)
			{
				List<object> _etcItem = (List<object>) _etcItemList[i];
				int etcItemIndex = System.Convert.ToInt32 (_etcItem[0]);
				int etcItemNum   = System.Convert.ToInt32 (_etcItem[1]);

				UserMain.instance.updateSeverPoint( MoneyType.EtcIt, etcItemIndex, etcItemNum );
			}
		}

		if ( data.ContainsKey (JsonKey.Goods) )
		{
			List<object> _goodsList = JsonDecode.toList ( JsonKey.Goods, data );

			for ( int i = 0; i < _goodsList.Count; i++ )
			{
				List<object> _goods = (List<object>) _goodsList[i];
				// Goods entries carry their own MoneyType and a long amount, and they use the
				// overload with no item index.
				MoneyType type = (MoneyType) System.Convert.ToInt32( _goods [ 0 ] );
				long num = System.Convert.ToInt64( _goods [ 1 ] );
				UserMain.instance.updateSeverPoint ( type, num );
			}
		}
	}

	void TouchTodayNotShoBtn ()
	{
		// Today's value is saved under this package's own key, so dismissing one package leaves
		// the other packages' keys as they were.
		PlayerPrefs.SetInt ( UserMain.instance.get_SaveLevelPackageName ( m_nPackageNum ), TimeManager.instance.get_TodayValue() );
		UIManager.instance.TouchBackUIBtn ();
	}
	
	void Release()
	{
		// Every step checks for null or empty first, so Release also runs when the image name was
		// never set.
		if (m_UnitBackImg != null) {
			m_UnitBackImg.Clear();
		}
		
		if (!string.IsNullOrEmpty ( m_sImgName )) {
			AssetManager.instance.ReleaseAsset ( m_sImgName );
		}

		if (m_LevelPackageItemList != null) {
			for ( int i = 0; i < m_LevelPackageItemList.Count; i++ )
			{
				if (m_LevelPackageItemList[i] != null) {
					m_LevelPackageItemList[i].Release();
				}
			}
		}
	}
}
