/*
 * Runs a shop screen whose item list comes from the server. The list is rebuilt on load, on a paid
 * manual refresh and whenever the scheduled reset time passes. BringIn does one-time setup: it
 * takes the shop from GameData.SelectedShopType, requests the list and computes the next reset
 * time. Update ticks once per second to show the countdown and trigger the timed reload. Every
 * server reply goes through ItemListReceiveDel, which discards the old rows, builds new
 * ShopListItem rows and lays them out in sorted order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UI_Shop : UIBase {
    
    private const float START_Y = 210f;
    private const float TERM = 135f;

    private ShopType m_ShopType;
    private ShopTableData m_ShopData;
    /// <summary>
    /// Number of refreshes already used, read from each server reply; it selects the cost of the
    /// next manual refresh through get_ResetNum.
    /// </summary>
    private int m_nRefreshCount;
    private DateTime m_RefreshCheckTime;
    /// <summary>
    /// Gates the timed reload in Update; it becomes true once setup in BringIn has run.
    /// </summary>
    private bool m_bUpdateFlag;

    #region UI
    public tk2dSprite m_ShopIcon;
    public tk2dSprite m_ShopTitle;

    public tk2dUIScrollableArea m_Scroll;
    public Transform	m_ListTr;
    
    public TextMesh		m_RefreshText;
    public TextMesh		m_RefreshTimeText;
    public tk2dUIItem	m_RefreshBtn;
    public tk2dSprite   m_RefreshPriceIcon;
    public TextMesh		m_RefreshPrice;

    #endregion

    #region List
    List<ShopListItem> m_ItemList = new List<ShopListItem>();
    #endregion

    float fRunTime;

    public override void BringIn() {
        base.BringIn();

        if (!m_bInit) {
            m_RefreshBtn.OnClick += refresh_ItemList;

            m_bInit = true;
            m_ShopType = GameData.SelectedShopType;
            m_ShopData = TableDataManager.instance.get_ShopTableData(m_ShopType);
            load_ItemList();

            switch (m_ShopType) {
                case ShopType.ElbaShop: UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_RedCo); break;
                case ShopType.RankShop: UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_ActPw); break;
                case ShopType.GuildShop: UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_BlkCo); break;
            }

            m_ShopIcon.SetSprite("LobbyShop_" + (int)m_ShopType);
            m_ShopTitle.SetSprite(TextData.getSpriteName(TextData.ImageText, "Store" + (int)m_ShopType));
            m_RefreshText.text = TextData.ShopUIText[0];
			
			// Starts at today's base hour and steps forward one reset term until it lies after
			// now. With baseTime 4, resetTerm 12 and now at 17:30, it goes 04:00, then 16:00, then
			// 04:00 the next day.
			m_RefreshCheckTime = new DateTime(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month, TimeManager.instance.Now.Day, m_ShopData.baseTime, 0, 0);
			DateTime tempN = TimeManager.instance.Now;
			while (tempN > m_RefreshCheckTime) {
				m_RefreshCheckTime = m_RefreshCheckTime.AddHours(m_ShopData.resetTerm);
			}
			
            m_bUpdateFlag = true;
            // Starting at 1 makes the first Update tick at once instead of after a full second.
            fRunTime = 1f;

            // The refresh price icon matches the currency the shop charges for a manual refresh.
            m_RefreshPriceIcon.SetSprite(TextData.UserPointSpriteName[(int)m_ShopData.resetType]);
        }
    }

    public override void backPopUp() {
        base.backPopUp();

        for (int i = 0; i < m_ItemList.Count; i++) {
            m_ItemList[i].Release();
        }
    }

    void Update() {
        fRunTime += Time.deltaTime;
        if (fRunTime >= 1f) {
            fRunTime = 0f;

            TimeSpan tempTIme = m_RefreshCheckTime - TimeManager.instance.Now;
            // A gap of a day or more shows days and hours; a gap under a day shows hours, minutes
            // and seconds.
            if (tempTIme.Days >= 1) {
                m_RefreshTimeText.text = string.Format(TextData.StatInfoText[7], string.Format(TextData.TimeText[1], tempTIme.Days, tempTIme.Hours), TextData.TimeText[4]);
            }
            else {
                m_RefreshTimeText.text = string.Format(TextData.StatInfoText[19], tempTIme.Hours, tempTIme.Minutes, tempTIme.Seconds);
            }

            // Only one term is added per reload, so each new reset time is resetTerm hours after
            // the previous one rather than after the current time.
            if (m_bUpdateFlag && TimeManager.instance.Now >= m_RefreshCheckTime) {
                m_RefreshCheckTime = m_RefreshCheckTime.AddHours(m_ShopData.resetTerm);
                load_ItemList();
                PopUpManager.instance.addTimePopDialog(TextData.ShopUIText[1]);
            }
        }
    }

    void load_ItemList() {
        NetManager.instance.SendLoadItemList(m_ShopType, ItemListReceiveDel);
    }

    void refresh_ItemList() {
        // The cost rises with m_nRefreshCount. The request is sent only when checkPlayerPoint
        // accepts that amount, and the reply is handled by the same ItemListReceiveDel as a normal
        // load.
        if (UserMain.instance.checkPlayerPoint(m_ShopData.resetType, m_ShopData.get_ResetNum(m_nRefreshCount))) {
            NetManager.instance.SendRefreshItemList(m_ShopType, ItemListReceiveDel);
        }
    }

    void ItemListReceiveDel(Dictionary<string, object> data) {

        // Only replies that carry ItTp update a currency total, using the ItNum value that comes
        // with it.
        if (data.ContainsKey(JsonKey.ItTp)) {
            UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp, data), JsonDecode.toLong(JsonKey.ItNum, data));
        }

        // Old rows are released and destroyed before rebuilding, so repeated loads never stack
        // rows.
        for (int i = 0; i < m_ItemList.Count; i++) {
            m_ItemList[i].Release();
            Destroy(m_ItemList[i].gameObject);
        }
        m_ItemList.Clear();

        make_ShopList(data);
    }

    void make_ShopList(Dictionary<string, object> data) {

        m_nRefreshCount = JsonDecode.toInt(JsonKey.RsCnt, data);
        m_RefreshPrice.text = m_ShopData.get_ResetNum(m_nRefreshCount).ToString();

        // Rows are read from ItemLst.Data, one list per row, and each list is passed whole to
        // ShopListItem.set_Data.
        Dictionary<string, object> itemLstData = JsonDecode.toDic(JsonKey.ItemLst, data);
        List<object> arrayLstData = JsonDecode.toList(JsonKey.Data, itemLstData);
        for (int i = 0; i < arrayLstData.Count; i++) {
            make_ShopListItem((List<object>)arrayLstData[i]);
        }

        set_ShopList();
    }

    void make_ShopListItem(List<object> _pData) {
        GameObject itemobj = Instantiate(Resources.Load("UI/ShopUI/ShopListItem")) as GameObject;
        ShopListItem item = itemobj.GetComponent<ShopListItem>();
        item.transform.parent = m_ListTr;
        item.set_Data(m_ShopType, _pData, delete_EventItemList);
        m_ItemList.Add(item);
    }

    void set_ShopList() {
        // ShopListItemCompare decides the display order; positions and scroll length are then
        // recomputed from the sorted indices.
        m_ItemList.Sort(new ShopListItemCompare());

        for (int i = 0; i < m_ItemList.Count; i++) {
            m_ItemList[i].transform.localPosition = get_Position(i);
        }

        // Scroll length is the row count times 135, so 4 rows give 540.
        m_Scroll.ContentLength = m_ItemList.Count * TERM;
    }

    Vector3 get_Position(int _idx) {
        
        // Rows step down by 135 from 210, so index 0 sits at y = 210 and index 2 at y = -60.
        float fYPos = START_Y - TERM * _idx;
        return new Vector3(0f, fYPos, -10f);
    }
	
	/// <summary>
	/// Each row receives this as its callback. It removes only the first row whose shopIDX matches,
	/// then lays out the remaining rows again so no gap is left.
	/// </summary>
	void delete_EventItemList(ShopListItem _item) {
        for (int i = 0; i < m_ItemList.Count; i++) {
            if (m_ItemList[i].shopIDX == _item.shopIDX) {
                m_ItemList[i].Release();
                Destroy(m_ItemList[i].gameObject);
                m_ItemList.Remove(m_ItemList[i]);
                break;
            }
        }
        set_ShopList();
    }
}
