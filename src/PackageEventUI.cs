/*
 * Purchase screen for one of two package events, chosen by UI type, with a live countdown to the
 * event's end. The first BringIn wires the buttons, picks the event and runs init, which sets the
 * countdown, buy button state, title, prices, reward icons and a trailing VIP point icon. Payment
 * goes to the platform and then to the server SendBuyCash, carrying the event index. On success it
 * marks the event RewardCom, applies user data, queues VIP level-up popups and closes the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PackageEventUI : UIBase {

	
	public tk2dUIItem			m_BuyBtn;
	public tk2dUIItem			m_BackBtn;
	public TextMesh				m_titleText;
	public TextLabel			m_PackageInfo;
	public TextLabel			m_BuyInfo;
	public Transform			m_Tr;
	public TextMesh				m_oriPriceText;
	public TextMesh				m_buyPriceText;
	public GameObject			m_CheckIcon;
	
	private PackageEventData	m_pPackageEventData;
	private CashStoreData		m_pCashStoreData;
	
	
	//오늘하루보지않기
	public tk2dUIItem			m_todayNotShowBtn;
	public TextReSize			m_todayNotShowText;
	
	
	/// <summary>
	/// End time copied from the event in init; Update measures the remaining span against it every
	/// frame.
	/// </summary>
	private DateTime			m_EndTime;
	private TimeSpan			checkSpanTime;
	public TextMesh				m_EndTimeText;
	private string 				tempStr;
	
	
	private Vector3				m_ListItemPos = Vector3.zero;
	/// <summary>
	/// Holds the reward icons plus the VIP icon; all of them are released in _Release.
	/// </summary>
	private List<Item_IconObj> 	m_ItemList = new List<Item_IconObj>();
	private float				ITEM_WID = 95;

	public override void BringIn()
	{
		base.BringIn();
		
		if( !m_bInit )
		{
			m_bInit = true;
			
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_BuyBtn.OnClick += TouchBuyBtn;
			
			m_todayNotShowBtn.OnClick += TouchTodayNotShoBtn;
			
			// PackageUI1 maps to event 0 and every other UI type to event 1.
			m_pPackageEventData = EventManager.instance.packageEventList[ (m_uiInfoType == UI_InfoType.PackageUI1) ? 0 : 1];
			
			m_todayNotShowText.text = TextData.GlovalText[32];
			
			init();
		}
	}
	
	void Update()
	{
		// Once the event has ended the text is hidden, and this check then stops all further
		// updates.
		if( m_EndTimeText.gameObject.activeSelf )
		{
			if( m_EndTime < TimeManager.instance.Now )
			{
				m_EndTimeText.gameObject.SetActive(false);
				return;
			}
			
			checkSpanTime = m_EndTime - TimeManager.instance.Now;
			
			// Spans of a day or more use the day format, for example 1 day 03:05:09.
			// TimeSpan.Hours is only the 0–23 part, so shorter spans use the hours-only format.
			if( 1 <= checkSpanTime.Days )
			{
				tempStr = string.Format(TextData.TimeInfoTextDay, checkSpanTime.Days ,TextData.TimeText[8] , 
				checkSpanTime.Hours.ToString(TextData.TimeNumFormat), 
					checkSpanTime.Minutes.ToString(TextData.TimeNumFormat), 
					checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
			}
			else
			{
				tempStr = string.Format(TextData.TimeInfoText, checkSpanTime.Hours.ToString(TextData.TimeNumFormat), 
					checkSpanTime.Minutes.ToString(TextData.TimeNumFormat), 
					checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
			}
			
			m_EndTimeText.text = TextData.FormatText(TextData.GuildUIText[72], tempStr);
		}
	}
	
	
	void init()
	{
		m_EndTime = m_pPackageEventData.EndTime;
		
		// An event that has already ended shows no countdown.
		if(m_EndTime <= TimeManager.instance.Now )
		{
			m_EndTimeText.gameObject.SetActive(false);
		}
		else
		{
			m_EndTimeText.gameObject.SetActive(true);
		}
		
		set_BuyBtnState();
		
		// The title number counts from 1, so PackageUI1 shows 1.
		m_titleText.text = TextData.FormatText( TextData.StatInfoText[0], TextData.EventUIText[10], (int)m_uiInfoType - (int)UI_InfoType.PackageUI1 + 1 );
		m_PackageInfo.text = TextData.EventUIText[15];
		m_BuyInfo.text = TextData.GlovalText[16];
		
		m_pCashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.PackageCash, m_pPackageEventData.nBuyItIdx );
		
		List<object> productInfo = PlatformNativeExtension.Instance.getProductPrice(m_pCashStoreData.productID);

		if (productInfo != null)
		{
			// The same million scaling as the overlap package: 4990000 becomes 4.99, and a
			// fractional price selects format 43.
			float price = Convert.ToInt64(productInfo[2]) / 1000000.0f;
			
			int resID = 0;
			if(price - (int)price > 0.0f)
				resID = 43;
			
			m_oriPriceText.text = string.Format ( TextData.StatInfoText[resID], productInfo[1].ToString(), string.Format ("{0:#,0.##}", price * m_pPackageEventData.nVwCh));
			// Both labels shrink to size 8 when the original price text exceeds 11 characters; the
			// sale label is sized from the original text's length.
			m_oriPriceText.characterSize = m_oriPriceText.text.Length > 11 ? 8 : 10;
			m_buyPriceText.characterSize = m_oriPriceText.text.Length > 11 ? 8 : 10;
			m_buyPriceText.text = productInfo[0].ToString();
		}
		else
		{
			m_oriPriceText.text = string.Format ( TextData.ShopUIText[7], m_pCashStoreData.cashNum * m_pPackageEventData.nVwCh );
			m_buyPriceText.text = string.Format ( TextData.ShopUIText[7], m_pCashStoreData.cashNum);
		}
		
		
		if( m_ItemList.Count == 0)
		{
			for( int i = 0; i < m_pPackageEventData.rewardItemList.Count; ++i )
			{
				// The maximum count is rewards + 1, leaving the last slot for the VIP point icon
				// added below.
				make_ItemIconObj( m_pPackageEventData.rewardItemList[i] , i, m_pPackageEventData.rewardItemList.Count + 1);
			}
		}
			
		// The VIP icon takes index = reward count, the final slot.
		Item_IconObj iconObj = UIManager.instance.MakeItemIconObj(m_Tr, get_Position(m_pPackageEventData.rewardItemList.Count, m_pPackageEventData.rewardItemList.Count + 1));
		iconObj.transform.localScale = Vector3.one;
		
		iconObj.set_IconData( MoneyType.VIP_Point, 0 );
		
		int vipPoint = m_pCashStoreData.vipPoint;
		
		iconObj.set_HaveNum( vipPoint );
		
		m_ItemList.Add(iconObj);
	}
	
	
	private void make_ItemIconObj(EventRewardData _data, int _idx, int _maxCount)
	{
		Item_IconObj iconObj = UIManager.instance.MakeItemIconObj(m_Tr, get_Position(_idx, _maxCount));
		iconObj.transform.localScale = Vector3.one;
		
		iconObj.set_IconData( (MoneyType)_data.ItTp, _data.ItIdx );
		iconObj.set_HaveNum( _data.ItNum );
		m_ItemList.Add(iconObj);
		
	}
	
	private Vector3 get_Position(int _idx, int _maxCount )
	{
		// Centres maxCount slots of width 95 on x = 190. With maxCount 3, indexes 0, 1 and 2 land
		// at 95, 190 and 285.
		m_ListItemPos.x = 190 - ITEM_WID * (_maxCount) / 2 + _idx * ITEM_WID + ITEM_WID / 2;
		
		return m_ListItemPos;
	}
	
	void set_BuyBtnState()
	{
		// Buying is allowed only while the event is in Run; any other state shows the check icon.
		if( KEventComSta.Run == m_pPackageEventData.comSta)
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
	
	private void TouchBuyBtn() {
		if (!GameData.InAppOn) {
			PopUpManager.instance.addTimePopDialog ( TextData.PopUpText[39] );	
			return;
		}
		paymentPopUpResultDel(PopResult.Yes, null);
	}
	
	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		if ( _result != PopResult.Yes )
			return;
		
		if ( !PlatformManager.instance.isPaymentWait && (null != m_pCashStoreData ) )
		{
			SoundManager.instance.playFxSound(SoundIndex.Menu_buy);

			UIManager.instance.showNetConnecting(true);
			tk2dUIManager.Instance.inputEnabled = false;
			// The payload carries this event's index, unlike the overlap package, which passes 0.
			PlatformManager.instance.payment(m_pCashStoreData.productID, UserMain.instance.make_Payload(m_pPackageEventData.nIDX, (int)m_pCashStoreData.itemType, m_pCashStoreData.itemID), paymentResultDel);
		}
	}
	
	void paymentResultDel ( bool sucess, string param )
	{
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;
		if (sucess)
		{
			List<object> productInfo = (List<object>)MiniJSON.Json.Deserialize ( param );
			NetManager.instance.SendBuyCash ( m_pPackageEventData.nIDX, productInfo[0].ToString(), productInfo[1].ToString(), buyCashResult );
		}
	}
	
	void buyCashResult ( Dictionary<string, object> _data )
	{
		PlatformManager.instance.consumeProduct(m_pCashStoreData.productID);
		
		// The event is marked RewardCom before the user data is applied.
		m_pPackageEventData.updateEventState( KEventComSta.RewardCom );
		
		int curVipLv = UserMain.instance.VIPLv;
		
		UserMain.instance.set_UserData(_data, true);
		
		int nVipLv = UserMain.instance.VIPLv;
		
		if ( nVipLv > curVipLv )
		{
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
		
		ThirdPartyManager.instance.payment(m_pCashStoreData.productID);
	}
	
	
	public override void backPopUp ()
	{
		base.backPopUp ();
		
		_Release();
	}
	
	/// <summary>
	/// Releases every icon, the VIP icon included.
	/// </summary>
	private void _Release()
	{
		
		for( int i = 0; i < m_ItemList.Count;++i )
		{
			m_ItemList[i].Release();
		}
	}
	
	
	//당일 하루 보지 않기 버튼
	void TouchTodayNotShoBtn()
	{
		// Saves the event's key as opened for today, then closes the screen.
		EventManager.instance.PackageEventOpenSave(m_pPackageEventData.saveKey(), true);
		UIManager.instance.TouchBackUIBtn();
	}

}
