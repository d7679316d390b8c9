/*
 * Builds and runs the grow pass screen. On the first BringIn it wires the buttons, and init loads
 * the current pass data. init then fills the header, makes one GrowEventListItem per mission of
 * the pass's main category, and shows the total diamonds and the price. A purchase goes through
 * the platform payment, the server purchase and then buyCashResult, which marks the pass owned and
 * refreshes the rows and the buy button. All rows share the screen's eventData object. update_List
 * is both the purchase follow-up and the callback each row runs after a claim.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GrowEventUI : UIBase 
{
	public tk2dUIItem							m_BuyBtn;
	public GameObject							m_CheckIcon;
	public tk2dUIItem							m_BackBtn;
	public TextLabel							m_GrowItemInfo;
	public TextLabel							m_BuyInfo;
	public tk2dSpriteFromTexture	m_DecoImg;
	public GrowEventTopObj				m_TopObj;
	public tk2dUIScrollableArea		m_ScrollArea;
	public Transform							m_Tr;
	public TextReSize							m_TodayNotShowText;
	public tk2dUIItem							m_TodayNotShowBtn;
	
	private List<GrowEventListItem>			m_GrowEventList = new List<GrowEventListItem> ();
	private float												START_Y = 6.0f;
	private float												GAP_Y = 100.0f;
	private Vector3											m_ListItemPos = Vector3.zero;
	private CashStoreData								m_pCashStoreData;
	private LevelEventData							eventData;

  public override void BringIn()
  {
    base.BringIn();
    // Setup runs once; later BringIn calls reuse the built rows, so handlers are not attached
    // twice.
    if (!m_bInit)
    {
      m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_BuyBtn.OnClick += TouchBuyBtn;
			m_TodayNotShowBtn.OnClick += TouchTodayNotShowBtn;
			m_TodayNotShowText.text = TextData.GlovalText [32];
			init ();
    }
  }

	private void TouchTodayNotShowBtn ()
	{
		GameData.OpenGrowPackage = true;
		PlayerPrefs.SetInt (UserMain.instance.get_GrowPackageSaveName (), TimeManager.instance.get_TodayValue ());
		UIManager.instance.TouchBackUIBtn ();
	}

	private void init ()
	{
		eventData = EventManager.instance.Get_FindGrowData ();
		// This runs before the null check and returns by itself when eventData is null.
		set_BuyBtnState ();
		m_BuyInfo.text = TextData.EventUIText [11];
		
		if (eventData == null)
		{
			// With no pass data, only a message shows and the header, rows and price stay unset.
			PopUpManager.instance.addTimePopDialog (TextData.PopUpText [31]);
			return;
		}
		
		m_pCashStoreData = TableDataManager.instance.get_CashStoreData ( MoneyType.GrowPay, eventData.ItIdx );
		m_TopObj.set_Data ( m_pCashStoreData.itemType, m_pCashStoreData.itemCount, m_pCashStoreData.vipPoint );
		// The total starts with the purchase's own diamonds and adds each row's reward; e.g. 300
		// plus rows of 50 and 100 gives 450.
		int _nTotDia = m_pCashStoreData.itemCount;
		
		Dictionary<int, MissionTableData> _missionTableDic = TableDataManager.instance.get_MissionTableDic( MissionType.DailyEvent );
		
		GameObject go;
		UnityEngine.Object itemObj = Resources.Load ( "UI_RH/ListItem/GrowEventListItem" );
		
		if ( _missionTableDic != null && _missionTableDic.Count > 0 )
		{
			// Rows are placed in the dictionary's enumeration order; nothing here sorts them by
			// idx.
			Dictionary<int, MissionTableData>.Enumerator e = _missionTableDic.GetEnumerator();
			int _num = 0;
			while ( e.MoveNext () )
			{
				if ( e.Current.Value.mainCategory == eventData.MainCategory )
				{	
					MissionTableData _data = e.Current.Value;
					
					_nTotDia += _data.rewardNum;
					go = Instantiate ( itemObj ) as GameObject;
					go.transform.parent = m_Tr;
					// Row i sits at y = START_Y - i * GAP_Y, so the third row (i 2) is at 6 - 200
					// = -194.
					m_ListItemPos.y = START_Y + ( _num * -GAP_Y );
					go.transform.localPosition = m_ListItemPos;
					go.transform.localScale = Vector3.one;
					GrowEventListItem _item = go.GetComponent<GrowEventListItem>();
					// Every row gets the same eventData instance and update_List, so a claim in
					// one row refreshes all of them.
					_item.set_Data ( eventData, _data, update_List );
					
					m_GrowEventList.Add( _item );
					
					_num ++;
				}
			}
		}
		
		// The length allows one row more than the list holds, plus 15; e.g. 5 rows give 100 * 6 +
		// 15 = 615.
		m_ScrollArea.ContentLength = GAP_Y * ( m_GrowEventList.Count + 1 ) + 15.0f;
		
		List<object> _productPrice = PlatformNativeExtension.Instance.getProductPrice ( m_pCashStoreData.productID );
		
		string _strPrice = string.Empty;
		
		// With store data, its first entry is shown as the price. Otherwise the table's cashNum is
		// formatted with commas.
		if (_productPrice != null) {
			long _lPrice = Convert.ToInt64 (_productPrice [2]);
			float _fPrice = _lPrice / 1000000.0f;
			_strPrice = _productPrice [0].ToString ();
		} else {
			_strPrice = TextData.FormatText( TextData.ShopUIText [7], UtilMain.NumAddComma ( m_pCashStoreData.cashNum ) );
		}
		
		m_GrowItemInfo.text = TextData.FormatText ( TextData.EventUIText [12], UtilMain.NumAddComma ( _nTotDia ), _strPrice );
	}

	private void set_BuyBtnState ()
	{
		if (eventData == null)
			return;
		
		if (eventData.GwFlg == 0)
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
	
	private void TouchBuyBtn ()
	{
		if (m_pCashStoreData == null) {
			Debug.LogError ( "1111111111111" );
		}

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
		if ( PlatformManager.instance.isPaymentWait == false && m_pCashStoreData != null )
		{
			SoundManager.instance.playFxSound (SoundIndex.Menu_buy);
			UIManager.instance.showNetConnecting ( true );
			tk2dUIManager.Instance.inputEnabled = false;
			PlatformManager.instance.payment ( m_pCashStoreData.productID, UserMain.instance.make_Payload ( 0, (int)m_pCashStoreData.itemType, m_pCashStoreData.itemID ), new PlatformResultDel (paymentResultDel) );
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
		PlatformManager.instance.consumeProduct (m_pCashStoreData.productID);
		
		int _nVipLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData ( _data, true );
		int _nVipUPLv = UserMain.instance.VIPLv;
		
		if ( _nVipUPLv > _nVipLv )
		{
			// One level-up popup is queued per level gained, highest first; e.g. going from 2 to 5
			// queues 5, 4 and 3.
			for ( int i = _nVipUPLv; i > _nVipLv; i-- )
			{
				PopupData _popupData = new PopupData(string.Empty);
				_popupData.set_Object ( i );
				PopUpManager.instance.addPopDialog ( PopUpUI.VipLevelUpPopup, _popupData );
			}
		}
		
		PopUpManager.instance.addTimePopDialog (TextData.PopUpText [64]);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		
		// The reply may replace the stored pass data; the screen's own (which its rows hold) is
		// stored again, so claims made now are kept. It is marked as owned locally so the rows
		// below unlock without reloading event data.
		EventManager.instance.levelEventList[eventData.MainCategory] = eventData;
		eventData.GwFlg = 1;
		
		// This runs after GwFlg is set, so every row leaves the locked state if the level allows.
		update_List ();
		set_BuyBtnState ();
		
		SoundManager.instance.playFxSound ( SoundIndex.Skill_levup );
		
		ThirdPartyManager.instance.payment ( m_pCashStoreData.productID );
	}

	void update_List ()
	{
		for ( int i = 0; i < m_GrowEventList.Count; i ++ )
		{
			m_GrowEventList[i].Refresh();
		}
	}
	
	public override void backPopUp ()
	{
		base.backPopUp();
		// Releases row resources and the deco image when the screen is backed out.
		_Release();
	}
	
  void _Release ()
	{	
		for ( int i = 0; i < m_GrowEventList.Count; i++ )
		{
			m_GrowEventList[i].Release();
		}
		
		m_DecoImg.Clear();
	}
}
