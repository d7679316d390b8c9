/*
 * Shows a level package popup whose number arrives in m_Obj, with its title, sale period, reward
 * rows, prices and buy button taken from the package and cash store tables. When the table gives a
 * background URL, all content is hidden while the image loads. The image comes from a cached file
 * if one exists, otherwise it is downloaded and saved, and both coroutines show the content again
 * when they end. A purchase runs TouchBuyBtn → paymentPopUpResultDel → PlatformManager.payment →
 * paymentResultDel → SendBuyCash → buyCashResult, which applies the rewards, queues VIP popups,
 * sets BuyOneTimePackege and closes the UI. backPopUp clears the texture and releases the spawned
 * rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIMonthLevelPackage : UIBase {
	/// <summary>
	/// Sprite that receives the background texture. Release clears it.
	/// </summary>
	public tk2dSpriteFromTexture m_BackImgTexture;
	/// <summary>
	/// Root of the popup content. It is hidden while a remote background loads and shown again when
	/// the load coroutine ends.
	/// </summary>
	public GameObject m_AllObj;
	
	public tk2dSprite[] m_TribeIcon;
	public Transform[] m_NewUnitTr;
	public TextReSize  m_NewUnitTitle;

	public tk2dUIItem  m_BuyBtn;
	public tk2dUIItem  m_BackBtn;
	public tk2dUIItem  m_NotTodayBtn;
	public TextReSize  m_todayNotShowText;
	
	public tk2dTextMesh m_GLvPointText;
	public Transform m_GetItemTr;
	public CustomGrid GetItemGrid;
	public GameObject m_CheckIcon;
	public TextReSize TxtTitle;
	public TextReSize TxtChance;
	public TextReSize TxtPackagePeriod;
	public TextReSize m_OriPriceText;
	public TextReSize m_SalePriceText;
	

	private int m_nPackageNum;
	/// <summary>
	/// Package table row loaded once in BringIn. init, the image coroutines and the purchase
	/// callbacks all read it.
	/// </summary>
	private LevelPackageTableData m_LevelPackageTable;
	private CashStoreData m_CashStoreData;
	private List<Unit_IconObj> m_NewUnitIconList = new List<Unit_IconObj>();
	private List<LevelPackageListItem> m_LevelPackageItemList = new List<LevelPackageListItem>();
	/// <summary>
	/// One vector is reused for every reward row, and only its x is written. Each return is a copy
	/// because Vector3 is a struct.
	/// </summary>
	private Vector3 m_vListItemPos = Vector3.zero;
	private  float m_fListGap = 112f; 

	public override void BringIn ()
	{
		base.BringIn ();
		// m_bInit makes setup run once, so the handlers are not added twice and the rows are not
		// spawned twice on a repeated BringIn.
		if(m_bInit == false)
		{
			m_bInit =true;
			// m_Obj must hold a boxed int. The unboxing cast throws for any other type or for
			// null.
			m_nPackageNum = (int)m_Obj;
			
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
		m_GLvPointText.text = m_CashStoreData.vipPoint.ToString(); 

		m_todayNotShowText.text = TextData.GlovalText[32];		
		TxtTitle.text = m_LevelPackageTable.titleText; 
		// The period text takes the start year, month and day followed by the end month and day,
		// in that order, as format arguments.
		TxtPackagePeriod.text = TextData.FormatText(TextData.PackageDayFormat,m_LevelPackageTable.startTime.Year, m_LevelPackageTable.startTime.Month,m_LevelPackageTable.startTime.Day,
		                          m_LevelPackageTable.endTime.Month,m_LevelPackageTable.endTime.Day); 
		
		TxtChance.text = TextData.EventUIText[26];
		int nItemPosPos = 0;
		for(int i=0; i<m_LevelPackageTable.getItemList.Count;i++)
		{
			GetItemData itemData = m_LevelPackageTable.getItemList[i];
			// Entries with no icon type are skipped without advancing nItemPosPos, so the visible
			// rows stay contiguous.
			if(itemData.itemIconType == GetItemData.GetItemIconType.None)
				continue;
			
			GameObject  obj = (GameObject)Instantiate(Resources.Load("UI_RH/ListItem/LevelPackageListItem"));
			LevelPackageListItem script = obj.GetComponent<LevelPackageListItem>();
			script.set_ItemData(itemData, true);
			script.transform.parent = m_GetItemTr;
			// Row n is placed at x = n × -112. For example, the second visible row (index 1) sits
			// at -112.
			script.transform.localPosition = get_ItemIconPos(nItemPosPos++);
			script.transform.localScale = Vector3.one;
			m_LevelPackageItemList.Add(script);
		}	
		GetItemGrid.Reposition();

		
		// The price list is read by index: [0] becomes the sale label, [1] is a format argument,
		// and [2] is an integer divided by 1,000,000. A null list falls back to cashNum.
		List<object> data =  PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);
		if(data != null)
		{
			float price = Convert.ToInt64(data[2])/1000000f;
			int id = 0; 
			// For example, 990000 gives 0.99; its fractional part is above zero, so format 43 is
			// used. A whole-number price uses format 0.
			if( (price-(int)price) >0 )
				id = 43;
			
			// The original price is the store price times VmCh, formatted with thousands
			// separators and at most two decimals.
			m_OriPriceText.text = string.Format(TextData.StatInfoText[id], data[1].ToString(), string.Format("{0:#,0.##}", price*m_LevelPackageTable.VmCh))   ;
			m_SalePriceText.text = data[0].ToString();
		}
		else
		{
			// Fallback: the original shows ten times cashNum. For example, cashNum 5 shows 50
			// against 5.
			m_OriPriceText.text = TextData.FormatText(TextData.ShopUIText[7], (m_CashStoreData.cashNum*10));
			m_SalePriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum);
		}

		
		set_BuyBtnState();
		
		// An empty URL or the ZeroText value means there is no remote image. The default texture
		// is shown and m_AllObj is left as it was.
		if(string.IsNullOrEmpty(m_LevelPackageTable.backImgUrl) || m_LevelPackageTable.backImgUrl  == TextData.ZeroText) {
			m_BackImgTexture.gameObject.SetActive(true);
		}
		else
		{
			m_AllObj.SetActive(false);
			m_BackImgTexture.gameObject.SetActive(false);
			// The cache path is FileDownUrl + "/MonthPackage/" + the Base64 of the URL, so each
			// URL maps to one file. DownLoadImage builds the same path when it saves.
			string filePath = DefineClass.FileDownUrl + "/MonthPackage/"+ UtilMain.getBase64String( m_LevelPackageTable.backImgUrl);
			if(FileDownManager.instance.FileExist(filePath))
				StartCoroutine(LoadImg("file://" + filePath));
			else
			{
				StartCoroutine(DownLoadImage());
			}
				
		}
		
	}
	
	
	
	IEnumerator LoadImg(string url)
	{
		WWW www =  new WWW(url);
		UIManager.instance.showNetConnecting(true);
		yield return www;
		UIManager.instance.showNetConnecting(false);
		m_AllObj.SetActive(true);
		m_BackImgTexture.gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(www.error)){
			
		}else  {
			// WWW is disposed after use, so its texture and bytes must be taken before Dispose.
			if(www.isDone)	{
				m_BackImgTexture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),www.texture, tk2dBaseSprite.Anchor.MiddleCenter, m_BackImgTexture.transform );
				m_BackImgTexture.transform.localPosition = Vector3.zero;
			}
		}
		www.Dispose();
		www = null;
		
	}
	
	/// <summary>
	/// Fetches the table URL. On success it builds the sprite first and then writes the raw bytes
	/// to the cache path, unless the file already exists, so later opens take the LoadImg path.
	/// </summary>
	IEnumerator DownLoadImage()
	{
		
		WWW www =  new WWW(m_LevelPackageTable.backImgUrl);
		UIManager.instance.showNetConnecting(true);
		yield return www;
		UIManager.instance.showNetConnecting(false);
		m_AllObj.SetActive(true);
		m_BackImgTexture.gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(www.error)){
			
		}else  {
			m_BackImgTexture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),www.texture, tk2dBaseSprite.Anchor.MiddleCenter, m_BackImgTexture.transform);
			m_BackImgTexture.transform.localPosition = Vector3.zero;
			string wirteFilePath = DefineClass.FileDownUrl +"/MonthPackage/"+ UtilMain.getBase64String(m_LevelPackageTable.backImgUrl);
			if(FileDownManager.instance.FileExist(wirteFilePath) == false){
				FileDownManager.instance.FileSave(wirteFilePath, www.bytes);
			}
		}
		www.Dispose();
		www = null;
	}
	
	
	
	
	/// <summary>
	/// Shows the buy button as enabled with no check icon until the package is reported bought, and
	/// the reverse after that. It runs only from init.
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
			m_BuyBtn.enabled =false;
			m_CheckIcon.SetActive(true);
		}
		
	}
	
	
	
	private Vector3 get_ItemIconPos(int _index)
	{		
		m_vListItemPos.x = _index*-m_fListGap;
		
		return m_vListItemPos;
	}
	
	
	
	
	/// <summary>
	/// With InAppOn false, only a timed popup is shown. Otherwise it calls the payment handler
	/// directly with Yes.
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
		// isPaymentWait stops a second payment from starting while one is still pending.
		if(_result == PopResult.Yes && PlatformManager.instance.isPaymentWait == false)
		{
			if(m_CashStoreData!=null){
				SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
				UIManager.instance.showNetConnecting(true);
				// Input stays off until paymentResultDel turns it back on, on success and on
				// failure alike.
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
			// The payment result is parsed as a JSON array, and its first two elements go to
			// SendBuyCash.
			List<object> list = (List<object>)Json.Deserialize(param); 
			NetManager.instance.SendBuyCash(0, list[0].ToString(), list[1].ToString(), buyCashResult);
		}
	}
	
	
	private void buyCashResult(Dictionary<string,object> _data)
	{
		PlatformManager.instance.consumeProduct(m_CashStoreData.productID);
		// The VIP level is captured before set_UserData so that levels gained can be counted
		// afterwards.
		int nVipLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData(_data, true);
		update_LevelPackage(_data);
		int nVipLater = UserMain.instance.VIPLv;
		if(nVipLater>nVipLv)
		{
			// One popup is queued per gained level, highest first. For example, going from 2 to 4
			// queues 4 and then 3.
			for(int i = nVipLater; i> nVipLv; --i)
			{
				PopupData popPup =  new  PopupData(string.Empty);
				popPup.set_Object( i);
				PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popPup);
			}
		}
		
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64]);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		LevelPackageManager.instance.BuyOneTimePackege = true;
		UIManager.instance.TouchBackUIBtn();
		ThirdPartyManager.instance.payment(m_CashStoreData.productID);
	}
	
	
	/// <summary>
	/// Each present list key is applied. The id lists are [id, count] int pairs, and Goods is
	/// [money type, count] with a long count.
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
	
	
	
	
	/// <summary>
	/// Clears the background sprite, releases each non-null reward row, then releases each unit
	/// icon.
	/// </summary>
	private void Release()
	{
		if(m_BackImgTexture!= null)
		{
			m_BackImgTexture.Clear();
		}
		
		if(m_LevelPackageItemList != null)
		{
			for(int i=0; i<m_LevelPackageItemList.Count ; ++i)
			{
				if(m_LevelPackageItemList[i] != null)
					m_LevelPackageItemList[i].Release();
			}
		}
		
		for(int i=0 ; i< m_NewUnitIconList.Count; ++i)
		{
			m_NewUnitIconList[i].Release();
		}
		
	}
}
