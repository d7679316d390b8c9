/*
 * Shows level package number 5 as a popup with its reward rows, its prices and a buy button, and
 * sells it through the platform store and then the game server. On the first BringIn it loads the
 * package table row and the cash store row, wires the three buttons and builds the view in init. A
 * purchase runs TouchBuyBtn → paymentPopUpResultDel → PlatformManager.payment → paymentResultDel →
 * NetManager.SendBuyCash → buyCashResult, which applies the server data, queues popups and closes
 * the UI. Every later step reads the two rows loaded in BringIn, so BringIn must run first.
 * backPopUp frees the loaded texture and the spawned rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIHolloweenPackage : UIBase {
	public tk2dUIItem  m_BuyBtn;
	public tk2dUIItem  m_BackBtn;
	public tk2dUIItem  m_NotTodayBtn;
	public TextReSize  m_todayNotShowText;
	public tk2dSprite  m_TitleTextImg;
	public TextLabel  m_InfoText;

	public tk2dTextMesh m_GLvPointText;
	public Transform m_GetItemTr;
	public CustomGrid GetItemGrid;
	public GameObject m_CheckIcon;
	public TextReSize TxtTitle;
	public TextReSize TxtChance;
	public TextReSize TxtPackagePeriod;
	public TextReSize m_OriPriceText;
	public TextReSize m_SalePriceText;
	public tk2dSpriteFromTexture m_UnitBackImg;
	
	
	/// <summary>
	/// Package number used for the table lookups, the bought check, the texture load and the "not
	/// today" key. BringIn sets it to 5.
	/// </summary>
	private int m_nPackageNum;
	/// <summary>
	/// Asset name returned by the texture load. Release frees the asset only when this is
	/// non-empty.
	/// </summary>
	private string  m_sImgName;
	private LevelPackageTableData m_LevelPackageTable;
	private CashStoreData m_CashStoreData;
	/// <summary>
	/// Spawned reward rows are kept here so Release can free each one.
	/// </summary>
	private List<LevelPackageListItem> m_LevelPackageItemList = new List<LevelPackageListItem>();
	/// <summary>
	/// One vector is reused for every reward row, and only its x is ever written, so y and z stay
	/// zero. Vector3 is a struct, so each return hands out a copy.
	/// </summary>
	private Vector3 m_vListItemPos = Vector3.zero;
	private  float m_fListGap = 112f; 

	public override void BringIn ()
	{
		base.BringIn ();
		// m_bInit makes setup run once. Without it, each later BringIn would add the click
		// handlers again and spawn a second set of reward rows.
		if (m_bInit == false) {
			m_bInit =true;
			m_nPackageNum = 5;
			m_LevelPackageTable = TableDataManager.instance.get_LevelPackage(m_nPackageNum);
			m_CashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.LevelPackage, m_nPackageNum);
			
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_BuyBtn.OnClick += TouchBuyBtn;
			m_NotTodayBtn.OnClick += TouchTodayNotShoBtn;
			init();
		}
	}

	
	public override void backPopUp ()
	{
		base.backPopUp ();
		Release();
	}

	
	private void init()
	{
		// VIP points come from the cash store row, not from the package table.
		m_GLvPointText.text = m_CashStoreData.vipPoint.ToString(); 
		m_InfoText.text = TextData.FormatText(TextData.PopUpText[55], m_LevelPackageTable.maxOpenUserLv);
		m_todayNotShowText.text = TextData.GlovalText[32];
		TxtTitle.text =  TextData.EventUIText[28];
		TxtChance.text = TextData.EventUIText[26];
		TxtPackagePeriod.text =  TextData.EventUIText[29];
		
		int nItemPosPos = 0;
		for(int i=0; i<m_LevelPackageTable.getItemList.Count;i++)
		{
			GetItemData itemData = m_LevelPackageTable.getItemList[i];
			// Entries with no icon type are skipped and do not advance nItemPosPos, so the visible
			// rows are laid out without gaps.
			if(itemData.itemIconType == GetItemData.GetItemIconType.None)
				continue;
			
			GameObject  obj = (GameObject)Instantiate(Resources.Load("UI_RH/ListItem/LevelPackageListItem"));
			LevelPackageListItem script = obj.GetComponent<LevelPackageListItem>();
			script.set_ItemData(itemData, true);
			script.transform.parent = m_GetItemTr;
			// The first visible row sits at x 0 and the third at x -224 (2 × -112).
			script.transform.localPosition = get_ItemIconPos(nItemPosPos++);
			script.transform.localScale = Vector3.one;
			m_LevelPackageItemList.Add(script);
		}	
		GetItemGrid.Reposition();
		
		
		// The platform price list is read by index. [0] becomes the sale label, [1] is the first
		// format argument, and [2] is an integer divided by 1,000,000. A null list falls back to
		// cashNum.
		List<object> data =  PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);
		if(data != null)
		{
			// For example, 4990000 gives 4.99; its fractional part is above zero, so format 43 is
			// chosen. 5000000 gives 5.0 and format 0.
			float price = Convert.ToInt64(data[2])/1000000f;
			int id = 0; 
			if( (price-(int)price) >0 )
				id = 43;
			
			// The original price is price × VmCh, shown with thousands separators and at most two
			// decimals. For example, 4.99 × 10 shows as "49.9".
			m_OriPriceText.text = string.Format(TextData.StatInfoText[id], data[1].ToString(), string.Format("{0:#,0.##}", price*m_LevelPackageTable.VmCh)) ;
			m_SalePriceText.text = data[0].ToString();
		}
		else
		{
			// Fallback: the original price shows ten times cashNum. For example, cashNum 30 shows
			// 300 against a sale price of 30.
			m_OriPriceText.text =  TextData.FormatText(TextData.ShopUIText[7], (m_CashStoreData.cashNum*10));
			m_SalePriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum);
		}

		
		set_BuyBtnState();
		
		m_sImgName = AssetManager.instance.LoadLevelPackageTex(m_nPackageNum, loadLevelPackageEndDel);

		
	}
	/// <summary>
	/// Shows the buy button as enabled with no check icon until LevelPackageManager reports the
	/// package bought, and the reverse after that. It runs only from init, so it reflects the state
	/// at open time.
	/// </summary>
	private void set_BuyBtnState()
	{
		
		if(LevelPackageManager.instance.isBuyLvPackage(m_nPackageNum)== false)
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
	
	
	
	private Vector3 get_ItemIconPos(int _index)
	{		
		m_vListItemPos.x = _index*-m_fListGap;
		
		return m_vListItemPos;
	}
	
	
	private void loadLevelPackageEndDel(string _name)
	{
	}
	
	
	/// <summary>
	/// With InAppOn false, only a timed popup is shown. Otherwise it calls the payment handler
	/// directly with Yes, as a confirmation dialog would.
	/// </summary>
	private void TouchBuyBtn()
	{
		if(GameData.InAppOn == false)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[ 39]);
			return;
		}
		paymentPopUpResultDel(PopResult.Yes, null);
		
	}
	
	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		// The isPaymentWait check keeps a second payment from starting while one is pending.
		if(_result == PopResult.Yes && PlatformManager.instance.isPaymentWait == false)
		{
			if(m_CashStoreData!=null){
				SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
				UIManager.instance.showNetConnecting(true);
				// Input stays off and the connecting indicator stays up until paymentResultDel,
				// which restores both on success and on failure.
				tk2dUIManager.Instance.inputEnabled = false;
				PlatformManager.instance.payment(m_CashStoreData.productID, UserMain.instance.make_Payload( 0,(int)m_CashStoreData.itemType,m_CashStoreData.itemID), paymentResultDel);
			}
		}
	}
	
	private void paymentResultDel(bool sucess, string param)
	{
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;
		if( sucess == true)
		{			
			// The result string is parsed as a JSON array and its first two elements go to the
			// server. A failed payment sends nothing.
			List<object> list = (List<object>)Json.Deserialize(param); 
			NetManager.instance.SendBuyCash(0, list[0].ToString(), list[1].ToString(), buyCashResult);  
		}
	}
	
	
	private void buyCashResult(Dictionary<string,object> _data)
	{
		PlatformManager.instance.consumeProduct(m_CashStoreData.productID);
		// The VIP level is read before set_UserData so that a rise can be detected afterwards.
		int nVipLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData(_data, true);
		update_LevelPackage(_data);
		int nVipLater = UserMain.instance.VIPLv;
		if(nVipLater>nVipLv)
		{
			// One popup is queued per level gained, highest first. For example, going from 3 to 5
			// queues 5 and then 4.
			for(int i = nVipLater; i> nVipLv; --i)
			{
				PopupData popPup =  new  PopupData(string.Empty);
				popPup.set_Object( i);
				PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popPup);
			}
		}
		
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64]);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		LevelPackageManager.instance.BuyHalloweenPackage = true;
		UIManager.instance.TouchBackUIBtn();
		ThirdPartyManager.instance.payment(m_CashStoreData.productID);
	}
	
	
	/// <summary>
	/// Applies the reward lists in the server response, and a missing key is simply skipped. The
	/// four item lists hold [id, count] pairs read as int. Goods holds [money type, count] pairs,
	/// with the count read as long.
	/// </summary>
	private void update_LevelPackage(Dictionary<string,object> data)
	{
		
		if(data.ContainsKey(JsonKey.SoStn))
		{
			List<object> pDataList = JsonDecode.toList(JsonKey.SoStn, data); 
			for(int i= 0 ; i<pDataList.Count; ++i)
			{
				List<object> pList = (List<object>)pDataList[i];
				int nID=  Convert.ToInt32(pList[0]);
				int nCount=  Convert.ToInt32(pList[1]);
				UserMain.instance.updateSeverPoint(MoneyType.SoStn, nID, nCount);
			}
			
		}
		
		if(data.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> pDataList = JsonDecode.toList(JsonKey.PmtMtrLst, data); 
			for(int i= 0 ; i<pDataList.Count; ++i)
			{
				List<object> pList = (List<object>)pDataList[i];
				int nID=  Convert.ToInt32(pList[0]);
				int nCount=  Convert.ToInt32(pList[1]);
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, nID, nCount);
			}
			
		} 
		
		if(data.ContainsKey(JsonKey.UpMtrLst))
		{
			List<object> pDataList = JsonDecode.toList(JsonKey.UpMtrLst, data); 
			for(int i= 0 ; i<pDataList.Count; ++i)
			{
				List<object> pList = (List<object>)pDataList[i];
				int nID=  Convert.ToInt32(pList[0]);
				int nCount=  Convert.ToInt32(pList[1]);
				UserMain.instance.updateSeverPoint(MoneyType.UpMtr, nID, nCount);
			}
			
		}
		
		if(data.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> pDataList = JsonDecode.toList(JsonKey.EtcItLst, data); 
			for(int i= 0 ; i<pDataList.Count; ++i)
			{
				List<object> pList = (List<object>)pDataList[i];
				int nID=  Convert.ToInt32(pList[0]);
				int nCount=  Convert.ToInt32(pList[1]);
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, nID, nCount);
			}
			
		}
		if(data.ContainsKey(JsonKey.Goods))
		{
			List<object> pDataList = JsonDecode.toList(JsonKey.Goods, data); 
			for(int i= 0 ; i<pDataList.Count; ++i)
			{
				List<object> pList = (List<object>)pDataList[i];
				MoneyType nType= (MoneyType)Convert.ToInt32(pList[0]);
				long nCount=  Convert.ToInt64(pList[1]);
				UserMain.instance.updateSeverPoint(nType, nCount);
			}
			
		}
		
	}
	
	
	
	private void TouchTodayNotShoBtn()
	{
		// Saves today's value under this package's key, then closes the popup.
		PlayerPrefs.SetInt( UserMain.instance.get_SaveLevelPackageName(m_nPackageNum), TimeManager.instance.get_TodayValue());
		UIManager.instance.TouchBackUIBtn();
	}
	
	
	
	
	private void Release()
	{
		if(string.IsNullOrEmpty(m_sImgName) ==false)
		{
			
			AssetManager.instance.ReleaseAsset(m_sImgName);
		}
		// Rows destroyed elsewhere show up as null entries and are skipped.
		if(m_LevelPackageItemList != null)
		{
			for(int i=0; i<m_LevelPackageItemList.Count ; ++i)
			{
				if(m_LevelPackageItemList[i] != null)
					m_LevelPackageItemList[i].Release();
			}
		}
	}
}
