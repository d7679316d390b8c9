/*
 * Shows a purchase popup for one package and runs its in-app buy flow. The first BringIn fixes the
 * package number, loads that package's level-package table row and cash store row, wires the back,
 * buy and not-today buttons, and calls init to build reward items, price texts, buy-button state
 * and the package texture. A purchase passes through TouchBuyBtn, paymentPopUpResultDel, the
 * platform callback paymentResultDel and the server reply buyCashResult, which applies the
 * returned user data and closes the window. backPopUp releases what init loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Popup for one limited-time bundle; the package number comes from this popup's position after
/// UI_InfoType.MonthPackage, so several popup types share this class.
/// </summary>
public class UIMonthPackage : UIBase {
	public tk2dSprite[]	m_TribeIcon;
	public Transform[] m_NewUnitTr;
	public TextReSize m_NewUnitTitle;
	public tk2dUIItem m_BuyBtn;
	public tk2dUIItem m_BackBtn;
	public tk2dUIItem m_NotTodayBtn;
	public TextReSize m_todayNotShowText;
	public tk2dTextMesh m_GLvPointText;
	public Transform m_GetItemTr;
	public CustomGrid GetItemGrid;

	public GameObject m_CheckIcon;                                      // 구매완료를 표시해 주는 이미지 애니메이션.
	public TextReSize TxtTitle;
	public TextReSize TxtChance;
	public TextReSize TxtPackagePeriod;
	public TextReSize m_OriPriceText;
	public TextReSize m_SalePriceText;

	List<Unit_IconObj>	m_NewUnitIconList		= new List<Unit_IconObj>();				// 신규유닛아이콘 리스트

	List<LevelPackageListItem> m_LevelPackageItemList = new List<LevelPackageListItem>();	// 아이템 리스트.

	/// <summary>
	/// Reused for every reward item; get_ItemIconPos changes only x, so y and z stay 0.
	/// </summary>
	Vector3 m_vListItemPos = Vector3.zero;												// 아이템의 표시 위치.
	/// <summary>
	/// Horizontal step between reward items; with 112, the item at index 2 lands at x = -224.
	/// </summary>
	float 	m_fListGap = 112f;															// 아이템과 아이템의 gap.

	/// <summary>
	/// Drives the table lookups, the bought check, the texture load and the PlayerPrefs key written
	/// by the not-today button.
	/// </summary>
	int m_nPackageNum;																	// 웹에서 전달받을 패키지 번호.
	/// <summary>
	/// Asset name returned by LoadLevelPackageTex in init; Release frees it only when it is
	/// non-empty.
	/// </summary>
	string m_sImgName;

	LevelPackageTableData	m_LevelPackageTable;										// 레벨업 패키지 테이블.
	CashStoreData 			m_CashStoreData;


	public override void BringIn () {
		base.BringIn();
		
		// The guard makes setup run once per instance, so later BringIn calls neither add the
		// button handlers a second time nor create a second set of reward items.
		if(!m_bInit)
		{
			m_bInit = true;					// 초기화 처리가 완료되었음을 표시.

			// 테이블 불러오기.

			m_nPackageNum = 11+(uiInfoType-UI_InfoType.MonthPackage); 									// 패키지 번호 가져오기.

			// The package number is 11 plus this popup's offset from UI_InfoType.MonthPackage, so
			// an info type two past it gives package 13; both lookups here use that number.
			m_LevelPackageTable = TableDataManager.instance.get_LevelPackage(m_nPackageNum);			// 패키지 테이블 불러오기.
			m_CashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.LevelPackage, m_nPackageNum);

			// 버튼에 함수를 연결해 준다.

			m_BackBtn.OnClick		+= UIManager.instance.TouchBackUIBtn;
			m_BuyBtn.OnClick 		+= TouchBuyBtn;
			m_NotTodayBtn.OnClick 	+= TouchTodayNotShoBtn;

			// 텍스트 초기화.
			init();
		}

	}


	public override void backPopUp () {
		base.backPopUp();
		Release();
	}


	///////////////////////////////////////////////////////////////////////////////////////////////
	#region 초기화.
	void init ()
	{
		// Reads m_CashStoreData and m_LevelPackageTable throughout, so it must run after BringIn
		// has loaded them.
		m_GLvPointText.text = m_CashStoreData.vipPoint.ToString();

		// 이 패키지는 오늘 그만보기 버튼을 눌렀을 때 24시간동안 보이지 않도록 변경.
		m_todayNotShowText.text = TextData.GlovalText[32];

		// Each package owns a title and period text pair starting at 34: offset 0 uses 34 and 35,
		// offset 2 uses 38 and 39.
		TxtTitle.text = TextData.EventUIText[34 + (uiInfoType-UI_InfoType.MonthPackage)*2];
		TxtChance.text = TextData.EventUIText[26];
		TxtPackagePeriod.text = TextData.EventUIText[34 + (uiInfoType-UI_InfoType.MonthPackage)*2 + 1];

		// 보상 아이템 표시하기.
		int i = 0;
		// Entries whose icon type is None are skipped without taking a slot, because i advances
		// only for placed items: for entries A, None, B, A goes to x 0 and B to x -112.
		for(int idx = 0; idx < m_LevelPackageTable.getItemList.Count; idx++)
		{
			GetItemData tempIData = m_LevelPackageTable.getItemList[idx];
			if(tempIData.itemIconType == MoneyType.None)	continue;

			GameObject _listItem = Instantiate(Resources.Load("UI_RH/ListItem/LevelPackageListItem")) as GameObject;
			LevelPackageListItem _temp = _listItem.GetComponent<LevelPackageListItem>();
			
			_temp.set_ItemData(tempIData, true);
			
			// Parented to m_GetItemTr before localPosition and localScale are set, so both are
			// relative to the reward container.
			_temp.transform.parent = m_GetItemTr;
			_temp.transform.localPosition = get_ItemIconPos(i++);
			_temp.transform.localScale = Vector3.one;
			
			m_LevelPackageItemList.Add(_temp);
		}

		// The grid is repositioned once, after every reward item has been parented.
		GetItemGrid.Reposition();


		#region 가격 텍스트 설정.

		// With platform price data, element 0 is shown as the sale price, element 1 goes into the
		// format text beside the computed original price, and element 2 is an integer amount
		// divided by 1,000,000. Without data both prices come from cashNum, the original shown as
		// ten times it, e.g. 300 and 3000.
		List<object> lProductPriceData = PlatformNativeExtension.Instance.getProductPrice(m_CashStoreData.productID);
		if(lProductPriceData != null) 
		{
			// 서버로부터 원래 가격을 받아옴.
			float fOriginalPrice = Convert.ToInt64(lProductPriceData[2]) / 1000000f;

			// 원래 가격의 소수점 이하자리를 확인.
			int nAddIndex = 0;
			// A fractional price picks format index 43, otherwise index 0: 4990000 gives 4.99 and
			// picks 43, 5000000 gives 5 and picks 0. The value is then multiplied by VmCh and
			// written with thousands separators and up to two decimals, e.g. 1,234.5.
			if(fOriginalPrice - (int)fOriginalPrice > 0)	nAddIndex = 43;	// 소수점 있으면 소숫점 텍스트 표시.

			m_OriPriceText.text = string.Format(TextData.StatInfoText[nAddIndex], lProductPriceData[1].ToString(), 
				                                string.Format("{0:#,0.##}", fOriginalPrice*m_LevelPackageTable.VmCh) );

			// 판매가격.
			m_SalePriceText.text = lProductPriceData[0].ToString();
		}
		else
		{
			// 원래가격 표시.
			m_OriPriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum * 10);

			// 판매가격.
			m_SalePriceText.text = TextData.FormatText(TextData.ShopUIText[7], m_CashStoreData.cashNum);
		}
		#endregion

		// Only called here, so the buy-button state is set once per window; a purchase closes the
		// window instead of refreshing it.
		set_BuyBtnState();

		// 패키지 이미지 로딩.
		m_sImgName = AssetManager.instance.LoadLevelPackageTex(m_nPackageNum, null);
	}


	// 구매버튼 상태에 따른 아이콘 표시 및 터치 설정.
	private void set_BuyBtnState()
	{
		// 아직 해당 패키지를 구매하지 않았다면.
		if(!LevelPackageManager.instance.isBuyLvPackage(m_nPackageNum))
		{
			// The button's tk2dUIItem stays enabled only while LevelPackageManager reports the
			// package as not yet bought; once bought, the component is off and the check icon
			// shows.
			m_BuyBtn.enabled = true;					// 구매버튼 터치 가능하도록.
			m_CheckIcon.SetActive(false);
		}
		else
		{
			m_BuyBtn.enabled = false;					// 구매버튼 터치 불가능 하도록.
			m_CheckIcon.SetActive(true);				// 체크 애니메이션 활성화.
		}
	}


	private Vector3 get_ItemIconPos(int _index)
	{
		// Items run leftward from the origin: index 0 at x 0, index 1 at -112, index 3 at -336.
		m_vListItemPos.x = _index*-m_fListGap;
		return m_vListItemPos;
	}
	#endregion


	///////////////////////////////////////////////////////////////////////////////////////////////
	#region 구매버튼 터치.
	void TouchBuyBtn()
	{
		// With in-app purchase switched off, only a timed notice appears and no payment starts.
		if(GameData.InAppOn == false)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);
			return;
		}

		// Called directly with Yes, so no confirmation dialog sits between the touch and the
		// payment.
		paymentPopUpResultDel(PopResult.Yes, null);
	}


	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		if(_result != PopResult.Yes)	return;

		// Nothing starts while the platform still waits on a payment or the store row was not
		// found; touch input and the connecting indicator then stay as they were.
		if(!PlatformManager.instance.isPaymentWait && m_CashStoreData != null)
		{
			// 구매하는 소리 재생.
			SoundManager.instance.playFxSound( SoundIndex.Menu_buy );
			// Show net connecting
			UIManager.instance.showNetConnecting(true);
			// Disable touch input
			tk2dUIManager.Instance.inputEnabled = false;

			// Touch input stays off and the connecting indicator on until the platform calls
			// paymentResultDel.
			PlatformManager.instance.payment(m_CashStoreData.productID, 
				UserMain.instance.make_Payload(0, (int)m_CashStoreData.itemType, m_CashStoreData.itemID), paymentResultDel);
		}
	}


	private void paymentResultDel(bool sucess, string param)
	{

		// Restored before the success check, so a failed payment also unlocks the screen.
		UIManager.instance.showNetConnecting(false);
		// Enable touch input
		tk2dUIManager.Instance.inputEnabled = true;
		
		if(sucess)
		{
			// The success parameter is parsed as a JSON array; its first two elements go to
			// SendBuyCash as strings, and the server reply arrives in buyCashResult.
			List<object> lPaymentParam = (List<object>)MiniJSON.Json.Deserialize(param);			
			
			NetManager.instance.SendBuyCash( 
				0, lPaymentParam[0].ToString(), lPaymentParam[1].ToString(), buyCashResult);
		}
	}


	// 구매결과 처리.
	private void buyCashResult(Dictionary<string, object> _data)
	{
		// 구매 소모 처리.
		PlatformManager.instance.consumeProduct(m_CashStoreData.productID);


		// 구매 리턴 처리.
		int beVipLv = UserMain.instance.VIPLv;
		// The VIP level is read before set_UserData so the comparison below sees the change this
		// purchase caused.
		UserMain.instance.set_UserData(_data, true);
		
		// LevelPackage 패키지 수령 상태 갱신.
		update_LevelPackage(_data);
		
		int curVipLv = UserMain.instance.VIPLv;
		// One level-up popup is queued per level gained, highest first: going from 3 to 5 queues
		// 5, then 4.
		if(curVipLv > beVipLv)
		{
			for(int i = curVipLv; i > beVipLv; i--)
			{
				PopupData popupData = new PopupData(string.Empty);
				popupData.set_Object(i);
				PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popupData);  
			}
		}
		
		// UI 텍스트 갱신 처리.
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64]);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);		
		
		// LevelPackage 별도 구매 처리를 위하여 셋팅.
		LevelPackageManager.instance.BuyOneTimePackege = true;

		// 구매 후. 창 닫기.
		UIManager.instance.TouchBackUIBtn();


		ThirdPartyManager.instance.payment(m_CashStoreData.productID);
	}


	// LevelPackage 패키지 수령에 대한 갱신.
	private void update_LevelPackage(Dictionary<string, object> data)
	{
		// Each of the first four keys holds a list of [index, amount] pairs read as ints and
		// applied to the matching money type; a missing key skips that type.
		if(data.ContainsKey(JsonKey.SoStn))
		{
			List<object> lTemp = JsonDecode.toList(JsonKey.SoStn, data);
			
			for(int i=0; i < lTemp.Count; ++i)
			{
				List<object> lStone = (List<object>)lTemp[i];
				int tempIndex = Convert.ToInt32(lStone[0]);
				int tempPoint = Convert.ToInt32(lStone[1]);
				UserMain.instance.updateSeverPoint(MoneyType.SoStn, tempIndex, tempPoint);
			}
		}
		
		if(data.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> lTemp = JsonDecode.toList(JsonKey.PmtMtrLst, data);
			for(int i=0; i < lTemp.Count; ++i)
			{
				List<object> lValue = (List<object>)lTemp[i];
				int tempIndex = Convert.ToInt32(lValue[0]);
				int tempPoint = Convert.ToInt32(lValue[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, tempIndex, tempPoint);
			}
		}
		
		if(data.ContainsKey(JsonKey.UpMtrLst))
		{
			List<object> lTemp = JsonDecode.toList(JsonKey.UpMtrLst, data);
			for(int i=0; i < lTemp.Count; ++i)
			{
				List<object> lValue = (List<object>)lTemp[i];
				int tempIndex = Convert.ToInt32(lValue[0]);
				int tempPoint = Convert.ToInt32(lValue[1]);
				UserMain.instance.updateSeverPoint(MoneyType.UpMtr, tempIndex, tempPoint);
			}
		}
		
		if(data.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> lTemp = JsonDecode.toList(JsonKey.EtcItLst, data);
			for(int i=0; i < lTemp.Count; ++i)
			{
				List<object> lValue = (List<object>)lTemp[i];
				int tempIndex = Convert.ToInt32(lValue[0]);
				int tempPoint = Convert.ToInt32(lValue[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, tempIndex, tempPoint);
			}
		}
		
		if(data.ContainsKey(JsonKey.Goods)) // 골드 or 별
		{
			List<object> lTemp = JsonDecode.toList(JsonKey.Goods, data);
			for(int i=0; i < lTemp.Count; ++i)
			{
				List<object> lValue = (List<object>)lTemp[i];
				// Goods entries differ: the first element is itself the money type and the amount
				// is read as a long.
				MoneyType	 tempType	= (MoneyType)Convert.ToInt32(lValue[0]);
				long		 tempPoint	= Convert.ToInt64(lValue[1]);
				UserMain.instance.updateSeverPoint(tempType, tempPoint);
			}
		}
	}


	#endregion


	///////////////////////////////////////////////////////////////////////////////////////////////
	#region // 오늘 그만보기 버튼.
	void TouchTodayNotShoBtn()
	{
		// 오늘 값을 저장.
		PlayerPrefs.SetInt(UserMain.instance.get_SaveLevelPackageName(m_nPackageNum), TimeManager.instance.get_TodayValue());

		// 창 닫기.
		UIManager.instance.TouchBackUIBtn();
	}
	#endregion


	///////////////////////////////////////////////////////////////////////////////////////////////
	#region 리소스 해제.
	void Release ()
	{
		// 리소스 해제.
		if(!string.IsNullOrEmpty(m_sImgName))
		{	
			// If init never ran, m_sImgName is unset and nothing is released.
			AssetManager.instance.ReleaseAsset(m_sImgName);
		}

		// Each non-null reward item releases itself; the list keeps its entries.
		if(m_LevelPackageItemList != null)
		{
			for(int i = 0; i < m_LevelPackageItemList.Count; i++)
			{
				if(m_LevelPackageItemList[i] != null)
					m_LevelPackageItemList[i].Release();
			}
		}

		// These icons are released without a null check.
		for(int i=0; i<m_NewUnitIconList.Count; ++i)
		{
			m_NewUnitIconList[i].Release();
		}
	}
	#endregion
}
