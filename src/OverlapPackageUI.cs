/*
 * Purchase screen for an in-app package. On the first BringIn it derives a package number from its
 * UI type, loads the package table and store entry, and builds item rows, prices and a background
 * texture. A purchase runs TouchBuyBtn, paymentPopUpResultDel and the platform payment, then
 * paymentResultDel and the server SendBuyCash, and ends in buyCashResult. That last step consumes
 * the product, applies the returned user data and material lists, queues VIP level-up popups and
 * closes the screen. UI input is disabled from the payment request until the platform answers.
 * backPopUp releases the texture and rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OverlapPackageUI : UIBase {

	public tk2dUIItem			m_BuyBtn;
	public tk2dUIItem			m_BackBtn;
	public tk2dUIItem			m_NotTodayBtn;
	public TextReSize 			m_todayNotShowText;
	
	public tk2dSprite			m_TitleTextImg;
	public TextLabel			m_InfoText;
	public TextMesh				m_GLvPointText;
	public Transform			m_GetItemTr;
	public GameObject			m_CheckIcon;
	
	public TextReSize			m_OriPriceText;
	public TextReSize			m_SalePriceText;


	public tk2dSpriteFromTexture m_UnitBackImg;
	private string			 m_sImgName;

	/// <summary>
	/// Derived from the UI type in BringIn and also used to pick the store entry and background
	/// texture.
	/// </summary>
	private int				 m_nPackageNum;
	/// <summary>
	/// The first overlap package table entry is used for every package number.
	/// </summary>
	private OverlapPackageTableData		 m_LevelPackageTable;
	private CashStoreData	m_CashStoreData;
	/// <summary>
	/// Rows created in init and released in Release.
	/// </summary>
	private List<LevelPackageListItem> 	m_LevelPackageItemList = new List<LevelPackageListItem>();
	
	/// <summary>
	/// Reused position vector; only x is changed, and rows step left by m_fListGap.
	/// </summary>
	private Vector3			m_vListItemPos = Vector3.zero;
	private float			m_fListGap = 112f;


	public override void BringIn()
	{
		base.BringIn();
		
		// One-time setup, so repeated BringIn calls do not stack extra button handlers or rebuild
		// rows.
		if (!m_bInit)
		{
			m_bInit = true;

			// OverlapPackgeUI1 gives 2, and a UI type whose value is one higher gives 3.
			m_nPackageNum = (int)m_uiInfoType - (int)UI_InfoType.OverlapPackgeUI1 + 2;
			m_LevelPackageTable = TableDataManager.instance.List_overlap_packages[0];
			m_CashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.OvlPkg, m_nPackageNum);
			// Logs the missing store entry and pauses play in the editor.
			if (m_CashStoreData == null)
			{
				Debug.LogError("m_CashStoreData  is NULL");
				Debug.Break();
			}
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

	void init()
	{
		int nimgId = 337;
		m_TitleTextImg.SetSprite(TextData.FormatText(TextData.ImageText, nimgId));
		m_GLvPointText.text = m_CashStoreData.vipPoint.ToString();
		m_todayNotShowText.text = TextData.GlovalText[32];
		
		int index = 0;
		for ( int i = 0; i < m_LevelPackageTable.getItemList.Count; ++i)
		{
			GetItemData data = m_LevelPackageTable.getItemList[i];
			
			// Entries of type None are skipped, and index advances only for shown rows, so the
			// visible rows leave no gaps.
			if (data.itemIconType == MoneyType.None)
				continue;
			
			GameObject pObj = (GameObject)GameObject.Instantiate(Resources.Load("UI_RH/ListItem/LevelPackageListItem"));
			LevelPackageListItem listItem = pObj.GetComponent<LevelPackageListItem>();
			listItem.set_ItemData(data, false);
			listItem.transform.parent = m_GetItemTr;
			listItem.transform.localPosition = get_ItemIconPos(index++);
			listItem.transform.localScale = Vector3.one;
			
			m_LevelPackageItemList.Add(listItem);
		}
		
		
		// Price info from the native store; when it is null the table's cashNum is shown instead.
		List<object> productInfo = PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);

		if (productInfo != null)
		{
			// The raw value is scaled down by a million, so 4990000 becomes 4.99. A fractional
			// part selects format 43 instead of format 0.
			float price = Convert.ToInt64(productInfo[2]) / 1000000.0f;
			
			int resID = 0;
			if(price - (int)price > 0.0f)
				resID = 43;
			
			// The original price is the store price times VmCh. For example, 4.99 × 3 formats as
			// "14.97", and "#,0.##" drops trailing zeros and groups thousands, as in 1,000.
			m_OriPriceText.text = string.Format ( TextData.StatInfoText[resID], productInfo[1].ToString(), string.Format ("{0:#,0.##}", price * m_LevelPackageTable.VmCh));
			m_SalePriceText.text = productInfo[0].ToString();
		}
		else
		{
			m_OriPriceText.text = TextData.FormatText ( TextData.ShopUIText[7], m_CashStoreData.cashNum * m_LevelPackageTable.VmCh );
			m_SalePriceText.text = TextData.FormatText ( TextData.ShopUIText[7], m_CashStoreData.cashNum);
		}
		
		// In this screen the buy button is always enabled and the check icon hidden.
		set_BuyBtnState();
		
		// Hidden until loadLevelPackageEndDel receives the texture; the returned name is kept so
		// Release can free it.
		m_UnitBackImg.gameObject.SetActive(false);
		m_sImgName = AssetManager.instance.LoadLevelPackageTex(m_nPackageNum, loadLevelPackageEndDel);
	}
	
	void set_BuyBtnState()
	{
		m_BuyBtn.enabled = true;
		m_CheckIcon.SetActive(false);
	}
	
	Vector3 get_ItemIconPos(int _index)
	{
		// Index 2 gives x = -224. Vector3 is a struct, so callers receive a copy of the shared
		// field.
		m_vListItemPos.x = _index * -m_fListGap;
		return m_vListItemPos;
	}

	private void loadLevelPackageEndDel(string _name)
	{
		m_UnitBackImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture(_name), tk2dBaseSprite.Anchor.MiddleCenter, m_UnitBackImg.transform);
		m_UnitBackImg.gameObject.SetActive(true);
	}

	private void TouchBuyBtn() {
		// With in-app purchases off, only a notice popup appears.
		if (!GameData.InAppOn) {
			PopUpManager.instance.addTimePopDialog ( TextData.PopUpText[39] );	
			return;
		}
		// Calls the result handler directly with Yes, so no confirmation dialog is shown.
		paymentPopUpResultDel(PopResult.Yes, null);
	}
	
	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		if ( _result != PopResult.Yes )
			return;
		
		// isPaymentWait blocks a second payment while one is pending.
		if ( !PlatformManager.instance.isPaymentWait && (null != m_CashStoreData ) )
		{
			SoundManager.instance.playFxSound(SoundIndex.Menu_buy);

			UIManager.instance.showNetConnecting(true);
			// Input stays off until paymentResultDel restores it.
			tk2dUIManager.Instance.inputEnabled = false;
			// The payload's first argument is 0 here, whereas PackageEventUI passes its event
			// index.
			PlatformManager.instance.payment(m_CashStoreData.productID, UserMain.instance.make_Payload(0, (int)m_CashStoreData.itemType, m_CashStoreData.itemID), paymentResultDel);
		}
	}
	
	private void paymentResultDel ( bool sucess, string param )
	{
		// UI and input are restored whether the payment succeeded or failed.
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;
		if (sucess)
		{
			// The platform result is a JSON list whose first two entries are forwarded to the
			// server.
			List<object> productInfo = (List<object>)MiniJSON.Json.Deserialize ( param );
			NetManager.instance.SendBuyCash ( 0, productInfo[0].ToString(), productInfo[1].ToString(), buyCashResult );
		}
	}
	
	private void buyCashResult ( Dictionary<string, object> _data )
	{
		PlatformManager.instance.consumeProduct(m_CashStoreData.productID);
		
		// Captured before set_UserData so the level gained by this purchase can be measured.
		int curVipLv = UserMain.instance.VIPLv;
		
		UserMain.instance.set_UserData(_data, true);
		
		update_LevelPackage(_data);
		
		int nVipLv = UserMain.instance.VIPLv;
		
		if ( nVipLv > curVipLv )
		{
			// One popup per level gained, highest first; going from 3 to 5 queues 5, then 4.
			for ( int i = nVipLv; i > curVipLv; --i)
			{
				PopupData popData = new PopupData(string.Empty);
				popData.set_Object(i);
				PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popData);
			}
		}

		PopUpManager.instance.addTimePopDialog ( TextData.PopUpText[64] );

		UIManager.instance.updatePlayerInfo ( TopUIControl.UpdateUserInfo.All );
		UIManager.instance.TouchBackUIBtn();
		ThirdPartyManager.instance.payment(m_CashStoreData.productID);
	}
	
	private void update_LevelPackage ( Dictionary<string, object> data )
	{
		// Each material list holds [index, count] pairs applied to its own money type.
		if (data.ContainsKey(JsonKey.SoStn)) {
			List<object> list = JsonDecode.toList ( JsonKey.SoStn, data );
			
			for ( int i = 0; i < list.Count; ++i)
			{
				List<object> itemData = (List<object>)list[i];
				int index = Convert.ToInt32(itemData[0]);
				int getCount = Convert.ToInt32(itemData[1]);
				UserMain.instance.updateSeverPoint(MoneyType.SoStn, index, getCount);
			}
		}

		if (data.ContainsKey(JsonKey.PmtMtrLst)) {
			List<object> list = JsonDecode.toList ( JsonKey.PmtMtrLst, data );
			
			for ( int i = 0; i < list.Count; ++i)
			{
				List<object> itemData = (List<object>)list[i];
				int index = Convert.ToInt32(itemData[0]);
				int getCount = Convert.ToInt32(itemData[1]);
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, index, getCount);
			}
		}

		if (data.ContainsKey(JsonKey.UpMtrLst)) {
			List<object> list = JsonDecode.toList ( JsonKey.UpMtrLst, data );
			
			for ( int i = 0; i < list.Count; ++i)
			{
				List<object> itemData = (List<object>)list[i];
				int index = Convert.ToInt32(itemData[0]);
				int getCount = Convert.ToInt32(itemData[1]);
				UserMain.instance.updateSeverPoint(MoneyType.UpMtr, index, getCount);
			}
		}

		if (data.ContainsKey(JsonKey.EtcItLst)) {
			List<object> list = JsonDecode.toList ( JsonKey.EtcItLst, data );
			
			for ( int i = 0; i < list.Count; ++i)
			{
				List<object> itemData = (List<object>)list[i];
				int index = Convert.ToInt32(itemData[0]);
				int getCount = Convert.ToInt32(itemData[1]);
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, index, getCount);
			}
		}
		
		// Goods entries are [money type, amount] pairs, with the amount read as long.
		if (data.ContainsKey(JsonKey.Goods)) {
		
			List<object> list = JsonDecode.toList ( JsonKey.Goods, data );
		
			for ( int i = 0; i < list.Count; ++i)
			{
				List<object> rewardItem = (List<object>)list[i];
				MoneyType type = (MoneyType)Convert.ToInt32( rewardItem[0] );
				long value = Convert.ToInt64( rewardItem[1] );
			
				UserMain.instance.updateSeverPoint( type, value );
			}
		}
	}	
	
	private void TouchTodayNotShoBtn()
	{	
		// Stores today's value under the per-user save key, then closes the screen.
		PlayerPrefs.SetInt(UserMain.instance.get_OverlapPackageSaveName(), TimeManager.instance.get_TodayValue());
		UIManager.instance.TouchBackUIBtn();
	}
	
	
	private void Release()
	{
		// Each step is guarded so Release also works when init did not finish, for example when no
		// texture name was recorded.
		if (m_UnitBackImg != null)
		{
			m_UnitBackImg.Clear();
		}
		
		if (!string.IsNullOrEmpty(m_sImgName))
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
		}
		
		if (null != m_LevelPackageItemList)
		{
			for ( int i = 0; i < m_LevelPackageItemList.Count; ++i)
			{
				if (m_LevelPackageItemList[i] != null)
				{
					m_LevelPackageItemList[i].Release();
				}
			}
		}
	}
}
