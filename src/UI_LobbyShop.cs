/*
 * Runs the lobby shop window with five tabs, one per shop type, each caching its own list of
 * ShopListItem objects in m_ItemList by tab index. BringIn wires the buttons on first open, picks
 * the starting shop and calls set_ShopTab, which highlights the tab and calls load_ItemList. An
 * empty tab list triggers a server request whose reply, ItemListReceiveDel, destroys the old
 * entries, builds and lays out new ones, then calls load_ItemList(false) to show them. Update
 * redraws the refresh countdown once a second and, when the refresh time passes, empties every tab
 * and reloads the current one. The tab index is shared state: replies and deletions always act on
 * the tab selected when they arrive.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_LobbyShop : UIBase {

	ShopType m_ShopType;
	int m_nTabIdx;
	int m_nShopNum = 5; //4->5 샾안에있는 탭이고 이탭의 갯수는 5개이다.
	/// <summary>
	/// Refresh count per tab, taken from each list reply; it sets the price of the next manual
	/// refresh.
	/// </summary>
	int[] m_nRefreshCount = new int[5];
	ShopTableData m_ShopData;

	/// <summary>
	/// One list per tab, indexed by get_TabIndex; an empty list means nothing is cached for that
	/// tab.
	/// </summary>
	List<ShopListItem>[] m_ItemList;

	public GameObject[] m_aTapObj;
	public tk2dUIItem[] m_aTabBtn;
	public tk2dSprite[] m_aTabTitleTag;
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public GameObject m_RefreshTimeObj;
	public TextMesh m_RefreshTimeText;
	public tk2dUIItem m_RefreshBtn;
	public tk2dSprite m_RefreshPriceIcon;
	public TextMesh m_RefreshPrice;

	const string TitleTag_on = "Shop_Titletag_01_on";
	const string TitleTag_off = "Shop_Titletag_01_off";

	System.DateTime m_CloseTime;
	System.DateTime m_RefreshCheckTime;

	/// <summary>
	/// Stays false until the first load has set m_RefreshCheckTime, so Update cannot trigger a
	/// refresh before that.
	/// </summary>
	bool m_bUpdateFlag = false;

	/// <summary>
	/// Grid layout: items fill two rows top to bottom, then move right one column of WID_TERM.
	/// </summary>
	Vector3 START_POS = new Vector3(-366, 97, 0);
	const float WID_TERM = 256;
	const float HEI_TERM = 194;
	const int MAX_HEI = 2;
	float fRunTime = 0;

	/// <summary>
	/// Holds one event icon per event key so later BringIn calls reuse the icon object instead of
	/// making a new one.
	/// </summary>
	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	public override void BringIn ()
	{
		base.BringIn ();
		UIManager.instance.hide_BotBtn(true);

		if (m_bInit == false) {
			m_bInit = true;
		
			
			for (int i=0; i<m_aTabBtn.Length; i++)
			{
				m_aTabBtn[i].OnClickUIItem += set_ShopType;
			}

			m_RefreshBtn.OnClick += refresh_ItemList;

			ShopTableData shopData = null;
			// Starts on the first shop type from 1 to 7 that has table data and whose open level
			// the player has reached.
			for (int i=1; i<=7; ++i) 
			{
				shopData = TableDataManager.instance.get_ShopTableData((ShopType)i);
				if (shopData != null && UserMain.instance.playerLv >= shopData.openTeamLv) 
				{
					m_ShopType = (ShopType)i;
					break;
				}
			}

			// A shop type chosen elsewhere overrides the default, and it is reset to None
			// afterwards so the next open does not reuse it.
			if(GameData.SelectedShopType == ShopType.SoStnShop)
			{
				m_ShopType = GameData.SelectedShopType;
			}
			if(GameData.SelectedShopType == ShopType.GuildShop)
			{
				m_ShopType = GameData.SelectedShopType;
			}
			else if(GameData.SelectedShopType == ShopType.RankShop)
			{
				m_ShopType = GameData.SelectedShopType;
			}
			else if(GameData.SelectedShopType == ShopType.ElbaShop)
			{
				m_ShopType = GameData.SelectedShopType;
			}

			GameData.SelectedShopType = ShopType.None;

			if(m_ShopType == ShopType.NormalShop || m_ShopType == ShopType.SoStnShop)
			{
				m_ShopData = TableDataManager.instance.get_ShopTableData(m_ShopType);
			}

			m_ItemList = new List<ShopListItem>[m_nShopNum];
			for (int i=0; i<m_ItemList.Length; i++) 
			{
				m_ItemList[i] = new List<ShopListItem>();
			}

			set_ShopTab();

			if( UserMain.instance.check_SellItem())
			{
				PopUpManager.instance.addPopDialog( PopUpUI.GoldItemSellPopup, new PopupData() );
			}

			ThirdPartyManager.instance.sendFirstTimeExperience(25);
		} 
		else 
		{
			// On later opens only the SoStn tab asks the server for a fresh list.
			if (m_ShopType == ShopType.SoStnShop) 
			{
				NetManager.instance.SendLoadItemList(m_ShopType, ItemListReceiveDel);
			}
		}

		// Every tab gets both a point-event icon and a sale-event icon; the array order must match
		// get_TabIndex.
		set_EventIconLst(Con_Nomal_Idx.SPP_GBL, m_aTapObj[0].transform);
		set_EventIconLst(Con_Nomal_Idx.SPP_SOSTN, m_aTapObj[1].transform);
		set_EventIconLst(Con_Nomal_Idx.SPP_ACTPW, m_aTapObj[2].transform);
		set_EventIconLst(Con_Nomal_Idx.SPP_REDCO, m_aTapObj[3].transform);
		set_EventIconLst(Con_Nomal_Idx.SPP_BLKCO, m_aTapObj[4].transform);

		set_EventIconLst(Con_Nomal_Idx.SP_SALE_GBL, m_aTapObj[0].transform);
		set_EventIconLst(Con_Nomal_Idx.SP_SALE_SOSTN, m_aTapObj[1].transform);
		set_EventIconLst(Con_Nomal_Idx.SP_SALE_ACTPW, m_aTapObj[2].transform);
		set_EventIconLst(Con_Nomal_Idx.SP_SALE_REDCO, m_aTapObj[3].transform);
		set_EventIconLst(Con_Nomal_Idx.SP_SALE_BLKCO, m_aTapObj[4].transform);

		set_TopUI();
	}

	public override void backPopUp()
	{
		base.backPopUp();

		// Items are released and their objects destroyed here, and every tab's list is
		// emptied, so the next load fetches from the server.
		for (int i=0; i<m_ItemList.Length; i++) 
		{
			for (int j=0; j<m_ItemList[i].Count; j++) 
			{
				m_ItemList[i][j].Release();
				Destroy(m_ItemList[i][j].gameObject);
			}
			m_ItemList[i].Clear();
		} 
	}


	void Update()
	{
		// Time is accumulated so the body runs about once per second rather than every frame.
		fRunTime+=Time.deltaTime;
		if ( fRunTime >= 1.0f ) 
		{
			fRunTime = 0;

			// Time remaining until the next refresh; a day or more shows days and hours, otherwise
			// hours, minutes and seconds.
			System.TimeSpan pastTime = m_RefreshCheckTime - TimeManager.instance.Now;
			if(pastTime.Days >= 1)
			{
				m_RefreshTimeText.text = string.Format(TextData.StatInfoText[7], (string.Format(TextData.TimeText[1],pastTime.Days,pastTime.Hours)),TextData.TimeText[4]);
			}
			else
			{
				m_RefreshTimeText.text = string.Format(TextData.StatInfoText[19],pastTime.Hours,pastTime.Minutes,pastTime.Seconds);
			}
		
			if ( m_bUpdateFlag && TimeManager.instance.Now >= m_RefreshCheckTime) 
			{
				// The check time moves forward one reset term, and every tab is emptied so
				// load_ItemList finds the list empty and requests it again.
				m_RefreshCheckTime = m_RefreshCheckTime.AddHours(m_ShopData.resetTerm);
				backPopUp();
				load_ItemList();
				PopUpManager.instance.addTimePopDialog( TextData.ShopUIText[1]);
			}
		}
	}

	void set_ShopType(tk2dUIItem _typeBtn)
	{
		// A button that matches none of the other tabs is treated as the normal shop.
		ShopType type = ShopType.NormalShop;
		if (_typeBtn == m_aTabBtn[get_TabIndex(ShopType.SoStnShop)]) 
		{
			type = ShopType.SoStnShop;
		}

		if (_typeBtn == m_aTabBtn[get_TabIndex(ShopType.RankShop)]) 
		{
			type = ShopType.RankShop;
		}
		else if (_typeBtn == m_aTabBtn[get_TabIndex(ShopType.ElbaShop)]) 
		{
			type = ShopType.ElbaShop;
		}
		else if (_typeBtn == m_aTabBtn[get_TabIndex(ShopType.GuildShop)]) 
		{
			type = ShopType.GuildShop;
		}

		// A closed shop shows a popup and leaves the tab unchanged: the SoStn shop uses its own
		// message, others show the required level.
		if (type != ShopType.NormalShop && TableDataManager.instance.get_ShopTableData(type).check_ShopOpen() == false) 
		{
            if (type == ShopType.SoStnShop)
            {
			    PopUpManager.instance.addTimePopDialog( TextData.PopUpText[40], true);
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(string.Format( TextData.PopUpText[4], TableDataManager.instance.get_ShopTableData(type).openTeamLv) , true);
            }
			return;
		}

		// Pressing the current tab does nothing, so cached items are not reloaded.
		if (type == m_ShopType)
		{
			return;
		}

		m_ShopType = type;

		set_ShopTab();
	}

	void set_ShopTab()
	{
		m_nTabIdx = get_TabIndex(m_ShopType);

		for (int i=0; i<m_aTabBtn.Length; i++) 
		{
			// Unselected tabs are scaled down and given the off title sprite; the selected one
			// goes back to full scale with the on sprite.
			m_aTapObj[i].transform.localScale = DefineClass.g0_9Vectro;
			m_aTabTitleTag[i].SetSprite(TitleTag_off);
		}
		m_aTapObj[m_nTabIdx].transform.localScale = Vector3.one;
		m_aTabTitleTag[m_nTabIdx].SetSprite(TitleTag_on);

		// Items of every tab are hidden before the new tab's items are shown.
		hide_AllTabList();

		m_Scroll.ContentLength = 0;
		m_RefreshTimeObj.SetActive(true);
		m_RefreshBtn.gameObject.SetActive(true);

		m_ShopData = TableDataManager.instance.get_ShopTableData(m_ShopType);

		load_ItemList();
	}

	int get_TabIndex(ShopType _type)
	{
		switch(_type)
		{
		case ShopType.NormalShop:
			return 0;
		case ShopType.SoStnShop:
			return 1;
		case ShopType.RankShop:
			return 2;
		case ShopType.ElbaShop:
			return 3;
		case ShopType.GuildShop:
			return 4;
		}
		// An unknown type is logged and falls back to tab 0.
		Debug.LogError("Unkown get_TapIndex:" + _type);
		return 0;
	}

	void set_TopUI()
	{
		switch(m_ShopType)
		{
		case ShopType.NormalShop:
			UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_WtBell);
			break;
		case ShopType.SoStnShop:
			UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_SvBell);
			break;
		case ShopType.ElbaShop:
			UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_RedCo);
			break;
		case ShopType.RankShop:
			UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_ActPw);
			break;
		case ShopType.GuildShop:
			UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_BlkCo);
			break;
		}
	}


	void load_ItemList(bool _bSend = true)
	{
		// An empty list for the tab means nothing is cached, so the items are requested from the
		// server; otherwise cached items are shown again. A reply's own call does not ask again.
		if (m_ItemList[m_nTabIdx].Count == 0 && _bSend) 
		{
			// The reply calls load_ItemList(false), which skips this branch, so an empty reply
			// does not start another request.
			NetManager.instance.SendLoadItemList(m_ShopType, ItemListReceiveDel);	
		}
		else
		{
			for (int i=0; i<m_ItemList[m_nTabIdx].Count; i++) 
			{
				m_ItemList[m_nTabIdx][i].gameObject.SetActive(true);
			}

			// Two items fit in a column, so the count rounds up to columns: five items give three
			// columns, a length of 768.
			int nHei = (m_ItemList[m_nTabIdx].Count + 1) / MAX_HEI;
			m_Scroll.ContentLength = (nHei * WID_TERM);
		}

		set_TopUI();
		// The next refresh is today at the table's base hour, stepped forward by the reset term
		// until it is no longer before now: with base 4 and term 12, at 17:30 it goes 04:00,
		// 16:00, then 04:00 next day. The reset term must be positive for this loop to end.
		m_RefreshCheckTime = new System.DateTime(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month, TimeManager.instance.Now.Day, m_ShopData.baseTime, 0, 0);

		System.DateTime now = TimeManager.instance.Now;
		while (now > m_RefreshCheckTime) 
		{
			m_RefreshCheckTime = m_RefreshCheckTime.AddHours(m_ShopData.resetTerm);
		}

		m_bUpdateFlag = true;

		// Setting the timer to one second makes the next Update redraw the countdown right away.
		fRunTime = 1;

		m_RefreshPriceIcon.SetSprite(TextData.UserPointSpriteName[(int)m_ShopData.resetType]);
		// The refresh price depends on how many times this tab has been refreshed.
		m_RefreshPrice.text = m_ShopData.get_ResetNum(m_nRefreshCount[m_nTabIdx]).ToString();
	}

	bool bRefreshSound = false;
	void refresh_ItemList()
	{
		// The refresh is requested only if the player can pay the current refresh price.
		if (UserMain.instance.checkPlayerPoint(m_ShopData.resetType, m_ShopData.get_ResetNum(m_nRefreshCount[m_nTabIdx]))) 
		{
			bRefreshSound = true;
			NetManager.instance.SendRefreshItemList(m_ShopType, ItemListReceiveDel);
		}
	}

	void ItemListReceiveDel(Dictionary<string, object> data)
	{
		// The sound flag is set only by refresh_ItemList, so plain list loads reply silently.
		if (bRefreshSound) 
		{
			SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
		}
		bRefreshSound = false;

		// A reply that charged for a refresh carries the payment type and new total, which are
		// applied to the player.
		if (data.ContainsKey(JsonKey.ItTp)) 
		{
			UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp,data), JsonDecode.toLong(JsonKey.ItNum,data));
		}

		// Old entries of the current tab are released and destroyed before the new list is built.
		for (int i=0; i<m_ItemList[m_nTabIdx].Count; i++) 
		{
			m_ItemList[m_nTabIdx][i].Release();
			Destroy(m_ItemList[m_nTabIdx][i].gameObject);
		}
		m_ItemList[m_nTabIdx].Clear();

		make_ShopList(data);
		load_ItemList(false);
	}

	void make_ShopList(Dictionary<string, object> data)
	{
		m_nRefreshCount[m_nTabIdx] = JsonDecode.toInt(JsonKey.RsCnt, data);

		// The reply nests the rows under ItemLst, then Data; each row is the list that
		// ShopListItem.set_Data reads.
		Dictionary<string, object> itemLst = JsonDecode.toDic(JsonKey.ItemLst,data);
		
		List<object> aDatas = JsonDecode.toList(JsonKey.Data,itemLst);

		for (int i=0; i<aDatas.Count; i++) 
		{
			make_ShopListItem((List<object>)aDatas[i]);	
		}

		set_ShopList();
	}

	void make_ShopListItem(List<object> _pData)
	{
		// The entry prefab is loaded from Resources and placed under the list transform before its
		// data is set.
		GameObject resObj=(GameObject)Instantiate(Resources.Load("UI_RH/ShopUI/ShopListItem"));
		ShopListItem item = resObj.GetComponent<ShopListItem>();
		item.transform.parent = m_ListTr;
		item.set_Data(m_ShopType, _pData, delete_EventItemList);

		m_ItemList[m_nTabIdx].Add(item);
	}

	void set_ShopList()
	{
		// Entries are sorted by ShopListItemCompare before being placed.
		m_ItemList[m_nTabIdx].Sort(new ShopListItemCompare());

		Vector3 pos = Vector3.zero;

		for (int i=0; i<m_ItemList[m_nTabIdx].Count; i++) 
		{
			// Row is i modulo 2, column is i divided by 2: item 3 goes to row 1, column 1, at x
			// -366+256 = -110 and y 97-194 = -97.
			int nX =  (i % MAX_HEI);
			int nY = (i / MAX_HEI);

			pos = START_POS;
			pos.x += (nY * WID_TERM);
			pos.y += (nX * -HEI_TERM);
			m_ItemList[m_nTabIdx][i].transform.localPosition = pos;
		}
		int nHei = (m_ItemList[m_nTabIdx].Count + 1) / MAX_HEI;
		m_Scroll.ContentLength = (nHei * WID_TERM);
	}

	void delete_EventItemList(ShopListItem _item)
	{
		// Only the current tab is searched; the first entry with the same shop index is destroyed
		// and the grid is laid out again.
		for (int i=0; i<m_ItemList[m_nTabIdx].Count; i++) 
		{
			if (m_ItemList[m_nTabIdx][i].shopIDX == _item.shopIDX) 
			{
				m_ItemList[m_nTabIdx][i].Release();
				Destroy(m_ItemList[m_nTabIdx][i].gameObject);
				m_ItemList[m_nTabIdx].Remove(m_ItemList[m_nTabIdx][i]);
				break;
			}
		}
		set_ShopList();
	}

	void hide_NormalShopList()
	{
		// Hides the entries of every tab, not only the normal shop.
		for (int i=0; i<m_ItemList.Length; i++) 
		{
			for (int j=0; j<m_ItemList[i].Count; j++)
			{
				m_ItemList[i][j].gameObject.SetActive(false);
			}
		}
	}

	void RefreshShopRecieve(Dictionary<string, object> _data)
	{

		// When ItemLst arrives as a plain list, no popup is shown.
		if((_data[JsonKey.ItemLst]).GetType() == (new List<object>()).GetType() )
		{
			return;
		}

		PopUpManager.instance.addTimePopDialog( TextData.ShopUIText[1]);
	}

	void hide_AllTabList()
	{
		hide_NormalShopList();
	}


	void set_EventIconLst(Con_Nomal_Idx _idx, Transform _parent)
	{
		// Sale icons sit at one offset and point-event icons at another, so both can appear on the
		// same tab.
		switch(_idx)
		{
		case Con_Nomal_Idx.SP_SALE_GBL:
		case Con_Nomal_Idx.SP_SALE_BLKCO:
		case Con_Nomal_Idx.SP_SALE_REDCO:
		case Con_Nomal_Idx.SP_SALE_ACTPW:
		case Con_Nomal_Idx.SP_SALE_SOSTN:

			dic_evtIconObj[_idx] = EventManager.instance.set_SysOpEventIcon(_idx, dic_evtIconObj.ContainsKey(_idx) ? dic_evtIconObj[_idx] : null, _parent, new Vector3(41f ,34f , -1f), 1f);

			break;
		default:
			dic_evtIconObj[_idx] = EventManager.instance.set_SysOpEventIcon(_idx, dic_evtIconObj.ContainsKey(_idx) ? dic_evtIconObj[_idx] : null, _parent, new Vector3(26f ,14f , -1f), 1f);
			break;
		}
	}

}
