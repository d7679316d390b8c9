/*
 * Builds an event screen with a sorted column of tab buttons and a center area for the selected
 * event. There is one tab per open event, grouped by title code, or by key for mission events.
 * Selecting a tab in set_EventUI destroys the previous center items and records the event kind
 * through an Initialize overload. set_Data then sends each kind to its builder, which either
 * instantiates list items from prefabs loaded on demand or fills an info text. Buy-cash and buff
 * events keep m_pEventData, which Update uses for a once-per-second countdown. Later BringIn calls
 * only refresh what exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class UI_Event : UIBase
{
    private enum BtnSettingType
    {
        None,
        MoveShop,
        LockedMoveShop,
        GetReward,
        LockedGetReward,
        Complete,
    }

    public tk2dUIScrollableArea m_TopScroll;
    public Transform m_EventListTr;

    public tk2dSprite   m_BannerImg;
    public TextLabel    m_evtTitleText;
    public GameObject   m_timeObj;
    public TextMesh     m_timeText;
    /// <summary>
    /// Seconds until the next countdown refresh; set_Data sets it to zero so the first Update after
    /// a timed event is selected redraws at once.
    /// </summary>
    private float       m_nUpdateTime;

    /// <summary>
    /// Selection state read by set_Data and the per-kind builders; only the fields used by the
    /// current kind are meaningful.
    /// </summary>
    KEventType m_EventType;
    int m_EventTitleCode;
    string m_MissionEventDataKey;
    BuyCashEventData m_BuyCashEventData;
    BuffEventData m_BuffEventData;

    /// <summary>
    /// Index of the selected tab in m_EventBtnList; it starts at 0, and set_EventUI compares
    /// against that index before changing it.
    /// </summary>
    int m_CurrentEventIndex;

    /// <summary>
    /// Set only by the buy-cash and buff builders; Update shows the countdown only while it is
    /// non-null.
    /// </summary>
    GSEventData m_pEventData;

    public tk2dUIScrollableArea m_CenterScroll;
    public Transform m_RewardListTr;
    public TextLabel m_EventInfoText;

    /// <summary>
    /// List-item prefabs are loaded on first use by the make_ methods and set to null in Release,
    /// so they load again after the screen is released.
    /// </summary>
    Object m_TapMenuObj;
    Object m_MissionListObj;
    Object m_ShopListObj;
    Object m_LoginListObj;
    Object m_TradeListObj;

    List<EventBtnListItem> m_EventBtnList = new List<EventBtnListItem>();
    List<EventListItem> m_EventItemList = new List<EventListItem>();

    /// <summary>
    /// Shared vector that both position helpers overwrite in y and return by value, so each caller
    /// gets its own copy with x 0 and z -10.
    /// </summary>
    Vector3 TabBasePos = new Vector3(0, 0, -10);
    /// <summary>
    /// Tab i sits at y = 210 - 100 * i; for example, the third tab (i = 2) is at y = 10.
    /// </summary>
    float TAB_START_Y = 210f;
    float TAB_TERM = 100f;

    /// <summary>
    /// Center item i sits at y = 65 - 170 * i through get_ListItemtPosition, so item 1 is at -105.
    /// </summary>
    float CENTER_START_Y = 65f;
    float CENTER_TERM = 170f;
    float CENTER_MISSIONEVENT_TERM = 170f;

    Vector3 EVENTINFOTEXT_BASEPOS = new Vector3(-270, 20, -10);

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.set_AllUI();
        UIManager.instance.hide_BotBtn(true);

        // The first BringIn builds the tabs and selects the first one after sorting. Passing false
        // skips the already-selected check, so content is built even though m_CurrentEventIndex is
        // already 0.
        if (!m_bInit)
        {
            m_bInit = true;

            m_TapMenuObj = Resources.Load("UI_RH/EventUI/EventBtnListItem");

            set_TopEventBtnList();

            if (m_EventBtnList.Count != 0)
                set_EventUI(m_EventBtnList[0], false);
        }
        else
        {
            // Later calls keep the existing tabs and items and only refresh them; events that
            // opened or closed since the first build are not added or removed here.
            for (int i = 0; i < m_EventBtnList.Count; i++)
            {
                m_EventBtnList[i].Refresh();
            }

            refresh_ListEvent();
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        Release();
    }

    EventBtnListItem makeTapBtnListItem()
    {
        GameObject obj = Instantiate(m_TapMenuObj) as GameObject;

        return obj.GetComponent<EventBtnListItem>();
    }

    /// <summary>
    /// Returns true when no tab with this title code exists. The check spans tabs of every kind, so
    /// events sharing a title code get a single tab, which comes from whichever kind is built
    /// first.
    /// </summary>
    bool createCheckEvtTitleCodeList(int nTitleCode)
    {
        for (int i = 0; i < m_EventBtnList.Count; i++)
        {
            if (nTitleCode == m_EventBtnList[i].titleCode)
                return false;
        }

        return true;
    }

    void set_TopEventBtnList()
    {
        List<LoginEventData> _loginEvtList = EventManager.instance.loginEventList;
        List<MissionEventData> _missionEvtlist = EventManager.instance.missionEventList;
        List<BuyCashEventData> _buyCashEvtlist = EventManager.instance.buyCashEventList;
        List<ShopEventData> _shopEvtlist = EventManager.instance.shopEventList;
        List<TradeEventData> _tradeEvtlist = EventManager.instance.tradeEventList;
        List<BuffEventData> _buffEvtlist = EventManager.instance.buffEventList;

        EventBtnListItem EvtBtnListItem = null;

        bool bCheckEvt = true;

        for (int i = 0; i < _loginEvtList.Count; i++)
        {
            // Login events must also pass isEventEnable; the other kinds only need to be not
            // Closed.
            if (!_loginEvtList[i].isEventEnable() || _loginEvtList[i].getEventState() == KEventComSta.Closed)
                continue;

            if (createCheckEvtTitleCodeList(_loginEvtList[i].nTitleCode))
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(KEventType.LoginEvent, _loginEvtList[i].nTitleCode, set_EventUI);

                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        for (int i = 0; i < _missionEvtlist.Count; i++)
        {
            if (_missionEvtlist[i].getEventState() == KEventComSta.Closed)
                continue;

            // Mission events are deduplicated by mission key among mission tabs, not by title
            // code.
            bCheckEvt = true;
            for(int j = 0; j < m_EventBtnList.Count; j++)
            {
                if(m_EventBtnList[j].eventType == KEventType.MissionEvent
                && m_EventBtnList[j].missionEventKey.Equals(_missionEvtlist[i].get_MissionEventKey()))
                {
                    bCheckEvt = false;
                    break;
                }
            }

            if (bCheckEvt)
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(_missionEvtlist[i], set_EventUI);
                
                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        for (int i = 0; i < _buyCashEvtlist.Count; i++)
        {
            // Buy-cash events with EvTp equal to 1 get no tab.
            if (_buyCashEvtlist[i].getEventState() == KEventComSta.Closed || _buyCashEvtlist[i].EvTp == 1)
                continue;

            if (createCheckEvtTitleCodeList(_buyCashEvtlist[i].nTitleCode))
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(_buyCashEvtlist[i], set_EventUI);

                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        for (int i = 0; i < _shopEvtlist.Count; i++)
        {
            if (_shopEvtlist[i].getEventState() == KEventComSta.Closed)
                continue;

            if (createCheckEvtTitleCodeList(_shopEvtlist[i].nTitleCode))
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(KEventType.ShopEvent, _shopEvtlist[i].nTitleCode, set_EventUI);

                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        for (int i = 0; i < _tradeEvtlist.Count; i++)
        {
            if (_tradeEvtlist[i].getEventState() == KEventComSta.Closed)
                continue;

            if (createCheckEvtTitleCodeList(_tradeEvtlist[i].nTitleCode))
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(KEventType.TradeEvent, _tradeEvtlist[i].nTitleCode, set_EventUI);

                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        for (int i = 0; i < _buffEvtlist.Count; i++)
        {
            if (_buffEvtlist[i].getEventState() == KEventComSta.Closed)
                continue;

            if (createCheckEvtTitleCodeList(_buffEvtlist[i].nTitleCode))
            {
                EvtBtnListItem = makeTapBtnListItem();
                EvtBtnListItem.set_EventData(_buffEvtlist[i], set_EventUI);

                m_EventBtnList.Add(EvtBtnListItem);
            }
        }

        // Build order (login, mission, buy-cash, shop, trade, buff) decides which kind owns a
        // shared title code; on-screen order comes from the sort.
        set_TopList();
    }

    void set_TopList()
    {
        // Positions are assigned after sorting, so list index i matches screen slot i and the
        // first entry is the default selection.
        m_EventBtnList.Sort(new EventBtnListItemCompare());
        
        for (int i = 0; i < m_EventBtnList.Count; i++)
        {
            m_EventBtnList[i].transform.parent = m_EventListTr;
            m_EventBtnList[i].transform.localPosition = get_TopListPosition(i);

        }

        // Scroll length is the tab count times 100; for example, 5 tabs give 500.
        m_TopScroll.ContentLength = m_EventBtnList.Count * TAB_TERM;
    }

    Vector3 get_TopListPosition(int _idx)
    {
        TabBasePos.y = TAB_START_Y - TAB_TERM * _idx;

        return TabBasePos;
    }

    void set_EventUI(EventBtnListItem _Btn, bool _check)
    {
        // With _check true, tapping the tab that is already selected does nothing; the initial
        // call passes false to force a build.
        if (_Btn == m_EventBtnList[m_CurrentEventIndex] && _check)
            return;
        
        // IndexOf depends on _Btn being one of the tabs made in set_TopEventBtnList.
        m_CurrentEventIndex = m_EventBtnList.IndexOf(_Btn);

        for (int i = 0; i < m_EventBtnList.Count; i++)
        {
                m_EventBtnList[i].set_Active(false);
        }

        m_EventBtnList[m_CurrentEventIndex].set_Active(true);

        // Previous center items are released and destroyed, and the list is cleared, so the new
        // event's items start at position index 0.
        for (int i = m_EventItemList.Count - 1; i >= 0 ; i--)
        {
            m_EventItemList[i].Release();
            Destroy(m_EventItemList[i].gameObject);
        }
        m_EventItemList.Clear();

        // Info text, its position and the scroll offset are reset so a previous buy-cash or buff
        // text does not remain visible.
        m_EventInfoText.text = string.Empty;
        m_EventInfoText.transform.localPosition = EVENTINFOTEXT_BASEPOS;

        m_CenterScroll.Value = 0f;

        // Login, shop and trade events are keyed by title code, mission events by key, and
        // buy-cash and buff events by the data stored on the tab.
        switch (_Btn.eventType)
        {
            case KEventType.LoginEvent:
            case KEventType.ShopEvent:
            case KEventType.TradeEvent:
                Initialize(_Btn.eventType, _Btn.titleCode);
                break;

            case KEventType.MissionEvent:
                Initialize(_Btn.missionEventKey);
                break;

            case KEventType.BuyCashEvent:
                Initialize((BuyCashEventData)_Btn.eventData);
                break;
            case KEventType.BuffEvent:
                Initialize((BuffEventData)_Btn.eventData);
                break;
        }
    }

    void Initialize(string _missionEventKey)
    {
        m_EventType = KEventType.MissionEvent;
        m_MissionEventDataKey = _missionEventKey;

        set_Data();
    }

    void Initialize(KEventType _type, int _nTitleCode)
    {
        m_EventType = _type;
        m_EventTitleCode = _nTitleCode;

        set_Data();
        // The banner sprite name is formed by putting the event-type number into
        // TextData.EvtBanner. Mission events set their banner inside set_MissionEvent instead.
        m_BannerImg.SetSprite(TextData.FormatText(TextData.EvtBanner, (int)m_EventType)); 
    }

    
    void Initialize(BuyCashEventData _data)
    {
        m_EventType = KEventType.BuyCashEvent;
        m_EventTitleCode = _data.nTitleCode;
        m_BuyCashEventData = _data;
        
        set_Data();
        m_BannerImg.SetSprite(TextData.FormatText(TextData.EvtBanner, 2));

        m_evtTitleText.text = _data.Title;

        // Stores the current time under BuyCashEventKey each time a buy-cash event is shown.
        PlayerPrefs.SetString(TextData.BuyCashEventKey, TimeManager.instance.Now.ToString());
    }

    void Initialize(TradeEventData _data)
    {
        m_EventType = KEventType.TradeEvent;
        m_EventTitleCode = _data.nTitleCode;
        
        set_Data();
        m_BannerImg.SetSprite(TextData.FormatText(TextData.EvtBanner, 4));

        m_evtTitleText.text = _data.Title;
    }

    Vector3 get_TradeEventPosition(int _idx, int _cnt, int _line)
    {
        float xPos = -(75 * (_cnt - 1)) + (150 * _idx);
        float yPos = 140 - (_line * 230);

        return new Vector3(xPos, yPos, -10); 
    }

    void Initialize(BuffEventData _data)
    {
        m_EventType = KEventType.BuffEvent;
        m_EventTitleCode = _data.nTitleCode;
        m_BuffEventData = _data;
        
        set_Data();
        m_BannerImg.SetSprite(TextData.FormatText(TextData.EvtBanner, 5));

        m_evtTitleText.text = _data.Title;
    }

    void set_Data()
    {
        // The countdown object is visible only for buy-cash and buff events.
        m_timeObj.SetActive(m_EventType == KEventType.BuyCashEvent || m_EventType == KEventType.BuffEvent);

        // Cleared before dispatch, so only the buy-cash and buff builders leave a countdown source
        // behind.
        m_pEventData = null;
        m_nUpdateTime = 0f;
        switch (m_EventType)
        {
            case KEventType.LoginEvent:
                set_LoginEvent();
                break;
            case KEventType.MissionEvent:
                set_MissionEvent();
                break;
            case KEventType.BuyCashEvent:
                set_BuyCashEvent();
                break;
            case KEventType.ShopEvent:
                set_ShopEvent();
                break;
            case KEventType.TradeEvent:
                set_TradeEvent();
                break;
            case KEventType.BuffEvent:
                set_BuffEvent();
                break;
        }
    }

    void makeEventListItem(Object _obj, GSEventData _pData, int _idx)
    {
        GameObject obj = Instantiate(_obj) as GameObject;
        EventListItem item = obj.GetComponent<EventListItem>();
        item.transform.parent = m_RewardListTr;
        item.transform.localPosition = get_ListItemtPosition(_idx);

        // set_EventAlarm is passed as the callback, so a change in an item refreshes the selected
        // tab and every center item.
        item.set_MissionData(_pData, set_EventAlarm);

        m_EventItemList.Add(item);
    }

    void set_LoginEvent()
    {
        List<LoginEventData> _pList = EventManager.instance.loginEventList;

        // cnt counts only matching entries, so items get consecutive slots even when other title
        // codes are interleaved.
        int cnt = 0;
        for (int i = 0; i < _pList.Count; i++)
        {
            if (_pList[i].nTitleCode == m_EventTitleCode)
            {
                make_LoginListItem(_pList[i], cnt++);
            }
        }

        // The title comes from the first item, or from TextData.TimeText[0] when no item matched.
        m_evtTitleText.text = m_EventItemList.Count > 0 ? m_EventItemList[0].eventData.Title : TextData.TimeText[0];

        // Content length is the item count times 170 plus 10; for example, 3 items give 520.
        m_CenterScroll.ContentLength = m_EventItemList.Count * CENTER_MISSIONEVENT_TERM + 10f;
    }

    void make_LoginListItem(LoginEventData _data, int _idx)
    {
        if (m_LoginListObj == null)
            m_LoginListObj = Resources.Load("UI_RH/EventUI/LoginEventListItem");

        makeEventListItem(m_LoginListObj, _data, _idx);
    }

    void set_MissionEvent()
    {
        List<MissionEventData> _pList = EventManager.instance.missionEventList;
        List<MissionEventData> _missionList = new List<MissionEventData>();

        for (int i = 0; i < _pList.Count; i++)
        {
            if (_pList[i].get_MissionEventKey().Equals(m_MissionEventDataKey))
                _missionList.Add(_pList[i]);
        }

        m_BannerImg.SetSprite(TextData.FormatText(TextData.EvtBanner, 1));

        // With no matching missions, only the fallback title is set; no items are made and the
        // scroll length is left as it was.
        if (_missionList.Count == 0)
        {
            m_evtTitleText.text = TextData.TimeText[0];
            return;
        }

        // Sorting happens before placement, so slots and the title (taken from entry 0) follow
        // MissionEventDataCompare order.
        _missionList.Sort(new MissionEventDataCompare());

        for (int i = 0; i < _missionList.Count; i++)
        {
            make_MissionEventListItem(_missionList[i], i);
        }

        m_CenterScroll.ContentLength = m_EventItemList.Count * CENTER_MISSIONEVENT_TERM + 10f;

        m_evtTitleText.text = _missionList[0].Title;
    }

    void make_MissionEventListItem(MissionEventData _data, int _idx)
    {
        if (m_MissionListObj == null)
            m_MissionListObj = Resources.Load("UI_RH/EventUI/MissionEventListItem");

        makeEventListItem(m_MissionListObj, _data, _idx);
    }

    Vector3 get_ListItemtPosition(int _idx)
    {
        TabBasePos.y = CENTER_START_Y - CENTER_MISSIONEVENT_TERM * _idx;

        return TabBasePos;
    }

    void refresh_ListEvent()
    {
        for (int i = 0; i < m_EventItemList.Count; i++)
        {
            m_EventItemList[i].Refresh();
        }
    }

    /// <summary>
    /// Item callback that refreshes the current tab's state and then every center item.
    /// </summary>
    void set_EventAlarm()
    {
        m_EventBtnList[m_CurrentEventIndex].Refresh();
        refresh_ListEvent();
    }

    void set_BuyCashEvent()
    {
        m_EventInfoText.text = m_BuyCashEventData.Text;
        m_pEventData = (GSEventData)m_BuyCashEventData;

        // Text-only events size the scroll from the text: visible length minus 200 plus text
        // height. For example, a visible length of 600 and text height of 350 give 750.
        m_CenterScroll.ContentLength = m_CenterScroll.VisibleAreaLength - 200 + m_EventInfoText.GetHeightSize();
    }

    void set_ShopEvent()
    {
        List<ShopEventData> _pList = EventManager.instance.shopEventList;

        int cnt = 0;
        for (int i = 0; i < _pList.Count; i++)
        {
            if (_pList[i].nTitleCode == m_EventTitleCode)
            {
                make_ShopListItem(_pList[i], cnt++);
            }
        }

        m_evtTitleText.text = (m_EventItemList.Count > 0 ? m_EventItemList[0].eventData.Title : TextData.TimeText[0]);

        m_CenterScroll.ContentLength = m_EventItemList.Count * CENTER_MISSIONEVENT_TERM + 10f;
    }

    void make_ShopListItem(ShopEventData _data, int _idx)
    {
        if (m_ShopListObj == null)
            m_ShopListObj = Resources.Load("UI_RH/EventUI/ShopEventListItem");

        makeEventListItem(m_ShopListObj, _data, _idx);
    }

    void set_TradeEvent()
    {
        List<TradeEventData> _pList = EventManager.instance.tradeEventList;

        int cnt = 0;
        for (int i = 0; i < _pList.Count; i++)
        {
            if (_pList[i].nTitleCode == m_EventTitleCode)
            {
                make_TradeListItem(_pList[i], cnt++);
            }
        }

        m_evtTitleText.text = (m_EventItemList.Count > 0 ? m_EventItemList[0].eventData.Title : TextData.TimeText[0]);

        m_CenterScroll.ContentLength = m_EventItemList.Count * CENTER_MISSIONEVENT_TERM + 10f;
    }

    void make_TradeListItem(TradeEventData _data, int _idx)
    {
        if (m_TradeListObj == null)
            m_TradeListObj = Resources.Load("UI_RH/EventUI/TradeEventListItem");

        makeEventListItem(m_TradeListObj, _data, _idx);
    }

    void set_BuffEvent()
    {
        m_EventInfoText.text = m_BuffEventData.Text;
        m_pEventData = (GSEventData)m_BuffEventData;

        m_CenterScroll.ContentLength = m_CenterScroll.VisibleAreaLength - 200 + m_EventInfoText.GetHeightSize();
    }

    Vector3 get_Position(int _idx, int _cnt)
    {
        float xPos = - ((CENTER_TERM / 2) * (_cnt - 1)) + (CENTER_TERM * _idx);

        return new Vector3(xPos, 120, -10);
    }

    bool MoveShopCheckLv(ShopType _type)
    {
        ShopTableData pTable = TableDataManager.instance.get_ShopTableData(_type);

        if (pTable.openVIPLv > UserMain.instance.VIPLv)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[46], pTable.openVIPLv, TextData.ShopTypeText[pTable.shopIDX])));
            return false;
        }

        if (pTable.openTeamLv > UserMain.instance.playerLv)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4], pTable.openTeamLv));
            return false;
        }

        return true;
    }

    void Update()
    {
        // The countdown string is rebuilt at most once per second rather than every frame.
        if ((m_timeText != null) && (m_pEventData != null))
        {
                m_nUpdateTime -= Time.deltaTime;
                if (m_nUpdateTime <= 0f)
                {
                    m_timeText.text = TimeManager.instance.GetEventTimeString(m_pEventData.StartTime, m_pEventData.EndTime);
                    m_nUpdateTime = 1f;
                }
        }
    }

    /// <summary>
    /// Drops the prefab references and releases each center item, but leaves the tab buttons and
    /// item objects in place for a later BringIn to refresh.
    /// </summary>
    void Release()
    {
        m_MissionListObj = null;
        m_ShopListObj = null;
        m_LoginListObj = null;
        m_TradeListObj = null;

        for (int i = 0; i < m_EventItemList.Count; i++)
        {
            m_EventItemList[i].Release();
        }
    }
}
