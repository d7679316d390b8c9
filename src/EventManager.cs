/*
 * Keeps the client's event state in one lazily created instance. set_EventData asks the server for
 * the full event list, and EventAllReceive fills one list per event kind from the reply: titles
 * first, because every other kind looks up its title by code, then mission progress and package
 * events through follow-up requests, system-operation constants and an attendance window.
 * initEvent clears the per-kind lists and update_EventData reloads them. Lookup and alarm methods
 * scan these lists by index, title code or state, while a second group builds and toggles event
 * icon objects from the time-checked constants. Level-growth events, VIP shop lists and per-day
 * package popup choices saved in PlayerPrefs are kept here as well.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class EventManager
{
    /// <summary>
    /// Completion callback stored by set_EventData and invoked at the end of BuffEventList, so it
    /// fires inside EventAllReceive before the system-operation constants and the attendance window
    /// of the same reply are loaded.
    /// </summary>
    private voidDel m_LoadEndDel;
    /// <summary>
    /// Title entries looked up by code while the other event kinds are built; they accumulate
    /// across loads until initEvent clears them.
    /// </summary>
    private List<EventTitleData> m_EventTItleList = new List<EventTitleData>();
    private LevelEventData m_levelEventData;
    private List<LoginEventData> m_LoginEventList = new List<LoginEventData>();
    private List<MissionEventData> m_MissionEventList = new List<MissionEventData>();
    private List<BuyCashEventData> m_BuyCashEventList = new List<BuyCashEventData>();
    private List<ShopEventData> m_ShopEventList = new List<ShopEventData>();
    private List<TradeEventData> m_TradeEventList = new List<TradeEventData>();
    private List<BuffEventData> m_BuffEventList = new List<BuffEventData>();
    /// <summary>
    /// Set when the request is sent in set_EventData, not when its reply arrives.
    /// </summary>
    private DateTime m_RefreshTime;



    /// <summary>
    /// Level events keyed by MainCategory; a later set_LevelEventData for the same category
    /// replaces the earlier entry.
    /// </summary>
    private Dictionary<int, LevelEventData> m_LevelEventList = new Dictionary<int, LevelEventData>();
    private List<VIPShopData> m_VIPShopList = new List<VIPShopData>();
    /// <summary>
    /// Filled by VIPShopListReceive through update_VIPShopData, which swaps in a new list object
    /// instead of filling this one.
    /// </summary>
    private List<VIPShopData> m_VIPSpecialShopList = new List<VIPShopData>();
    private List<PackageEventData> m_PackageEventList = new List<PackageEventData>();
    //시스템 운영 이벤트
    public Dictionary<ConType, Dictionary<int, SysOpConEvtData>> Dic_SysOpConEvData = new Dictionary<ConType, Dictionary<int, SysOpConEvtData>>();
    /// <summary>
    /// Per-save-key flags for the package popup; stays null until a package list reply has been
    /// handled, and isTodayOpenPackageEvt and PackageEventOpenSave index into it directly.
    /// </summary>
    private Dictionary<string, object> todayOpenPassPackageEvent;

    //20200513 성탄절 이벤트(산타 가챠)시간 관리
    private long atdStartTime = 0;
    /// <summary>
    /// Start and end of the attendance window, compared in IsPossibleXMasGacha with a year,
    /// two-digit month and two-digit day number.
    /// </summary>
    private long atdEndTime = 0;
    /// <summary>
    /// -1 means no attendance entry has been read; XMasGachaEvent overwrites it and the public
    /// AtdEvListIdx setter can change it too.
    /// </summary>
    private int atdEvListIdx = -1;

    public ConnectMissionState conMissionState = ConnectMissionState.None;

    /// <summary>
    /// Private so that instance is the only way to obtain the object.
    /// </summary>
    private EventManager()
    {
    }

    private static EventManager m_pData = null;
    public static EventManager instance
    {
        get
        {
            // Created on first access and reused afterwards.
            if(m_pData == null)
            {
                m_pData = new EventManager();
            }
            return m_pData;
        }
    }

    public List<LoginEventData> loginEventList { get { return m_LoginEventList; } }
    public List<MissionEventData> missionEventList { get { return m_MissionEventList; } }
    public List<BuyCashEventData> buyCashEventList { get { return m_BuyCashEventList; } }
    public List<ShopEventData> shopEventList { get { return m_ShopEventList; } }
    public List<TradeEventData> tradeEventList { get { return m_TradeEventList; } }
    public List<BuffEventData> buffEventList { get { return m_BuffEventList; } }
    public Dictionary<int, LevelEventData> levelEventList { get { return m_LevelEventList; } }
    public LevelEventData levelEventData
    {
        get
        {
            // Only a non-null result is cached, so the search is retried while no level data
            // exists. Once found, the same object is returned until set_LevelEventData loads
            // new level data.
            if (m_levelEventData == null)
            {
                // 레벨업 업무가 없을때
                m_levelEventData = Get_FindGrowData();
            }
            return m_levelEventData;
        }
    }
    public List<VIPShopData> VIPShopList { get { return m_VIPShopList; } }
    public List<VIPShopData> VIPSpecialShopList { get { return m_VIPSpecialShopList; } }
    public List<PackageEventData> packageEventList { get { return m_PackageEventList; } }

    //이벤트 최근 갱신 시간을 반환합니다.
    public DateTime refreshTime { get { return m_RefreshTime; } }

    public int AtdEvListIdx { get => atdEvListIdx; set => atdEvListIdx = value; }

    //서버에서 보내준 시간이 알맞음...
    public bool IsPossibleXMasGacha()
    {
        // The later test also requires the index to be above zero, so both -1 and 0 give false.
        if (atdEvListIdx < 0)
            return false;

        DateTime now = TimeManager.instance.Now;
        // Builds the year, then the month and the day each padded to two digits; for month 3 and
        // day 7 the string ends in "0307", so a four-digit year yields an eight-digit number that
        // orders the same way as the calendar.
        string strMonth = string.Empty + now.Year.ToString() + (now.Month < 10 ? "0" + now.Month.ToString() : now.Month.ToString()) + (now.Day < 10 ? "0" + now.Day.ToString() : now.Day.ToString());
        // Both bounds are inclusive, so the start day and the end day themselves count as inside
        // the window.
        if (Convert.ToDouble(strMonth) >= atdStartTime && Convert.ToDouble(strMonth) <= atdEndTime && atdEvListIdx > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Clears only the per-kind event lists, the titles, the packages and the system-operation
    /// constants; level events, VIP lists, the attendance fields and the package popup flags are
    /// kept.
    /// </summary>
    public void initEvent()
    {
        m_EventTItleList.Clear();
        m_LoginEventList.Clear();
        m_MissionEventList.Clear();
        m_BuyCashEventList.Clear();
        m_ShopEventList.Clear();
        m_TradeEventList.Clear();
        m_BuffEventList.Clear();
        m_PackageEventList.Clear();
        Dic_SysOpConEvData.Clear();
    }

    //이벤트 정보 가져오기.
    public void set_EventData(voidDel _comDel)
    {
        m_LoadEndDel = _comDel;
        NetManager.instance.SendGetAllEventList(EventAllReceive);
        m_RefreshTime = TimeManager.instance.Now;
    }

    //위로 스크린 당겨서 갱신할 때.
    //이벤트 데이터를 다시 받아옴.
    public void update_EventData()
    {
        // Clearing first matters because each receive method appends to its list, so reloading
        // without it would duplicate entries.
        initEvent();
        set_EventData(null);
    }

    /// <summary>
    /// Returns true as soon as any login, mission, buy-cash, shop, trade or buff event is not
    /// Closed. Login events must also be enabled, and buy-cash events with EvTp 1 never count.
    /// Package and level events are not checked.
    /// </summary>
    public bool check_EventCount()
    {
        for (int i = 0; i < m_LoginEventList.Count; i++)
        {
            if (m_LoginEventList[i].isEventEnable() == false) continue;
            if (m_LoginEventList[i].getEventState() == KEventComSta.Closed) continue;
            return true;
        }
        for (int i = 0; i < m_MissionEventList.Count; i++)
        {
            if (m_MissionEventList[i].getEventState() == KEventComSta.Closed) continue;
            return true;
        }
        for (int i = 0; i < m_BuyCashEventList.Count; i++)
        {
            if (m_BuyCashEventList[i].getEventState() == KEventComSta.Closed) continue;
            if (m_BuyCashEventList[i].EvTp == 1) continue;
            return true;
        }
        for (int i = 0; i < m_ShopEventList.Count; i++)
        {
            if (m_ShopEventList[i].getEventState() == KEventComSta.Closed) continue;
            return true;
        }
        for (int i = 0; i < m_TradeEventList.Count; i++)
        {
            if (m_TradeEventList[i].getEventState() == KEventComSta.Closed) continue;
            return true;
        }
        for (int i = 0; i < m_BuffEventList.Count; i++)
        {
            if (m_BuffEventList[i].getEventState() == KEventComSta.Closed) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Order matters: titles must be in place before every builder that calls get_EventTitleData,
    /// and the trade list must exist before TradeEventReceive attaches item lists to it.
    /// </summary>
    void EventAllReceive(Dictionary<string, object> data)
    {
        EventTItleReceive(data);

        LoginEventReceive(data);

        // Mission events are optional in the reply; without this key no mission or package
        // follow-up request is sent.
        if (data.ContainsKey(JsonKey.MsnEvList))
        {
            MissionEventInfoReceive(data);
        }

        BuyCashEventReceive(data);

        EventAllReceive_ShopEvent(data);
        TradeEventReceive(data);

        // Buff data comes from UserMain, not from this reply, and this call also fires the
        // completion callback.
        BuffEventList();
        load_sysOpconstEventData(data); //시스템 운영 이벤트
                                        //20200513 성탄절 이벤트
        XMasGachaEvent(data);
    }

    //20200513 성탄절 이벤트 시간만 관리
    void XMasGachaEvent(Dictionary<string, object> _data)
    {
        // Each entry overwrites the three fields, so only the last entry enumerated remains;
        // without the key the previous values stay as they were.
        if (_data.ContainsKey(JsonKey.AtdEvLst))
        {
            Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.AtdEvLst, _data);
            foreach(KeyValuePair<string, object> _datas in jsonDic)
            {
                atdEvListIdx = JsonDecode.toInt((JsonKey.AtdEvIdx), (Dictionary<string, object>)_datas.Value);
                // The day values are read as doubles and truncated to long before the comparison
                // in IsPossibleXMasGacha.
                atdStartTime = (long)JsonDecode.toDouble(JsonKey.Event_SDay, (Dictionary<string, object>)_datas.Value);
                atdEndTime = (long)JsonDecode.toDouble(JsonKey.Event_EDay, (Dictionary<string, object>)_datas.Value);
            }
        }
    }

    void EventAllReceive_ShopEvent(Dictionary<string, object> data)
    {
        // Shop rows come from NumItemLst and trade rows from ChgItemLst; each row is a positional
        // list whose element 1 holds the title code.
        Dictionary<string, object> shopJsonDic = JsonDecode.toDic(JsonKey.NumItemLst, data);
        List<object> shopJsonList = (List<object>)shopJsonDic[JsonKey.Data];
        for (int i = 0; i < shopJsonList.Count; i++)
        {
            ShopEventData shopEventData = new ShopEventData(KEventType.ShopEvent);
            List<object> jsonList = (List<object>)shopJsonList[i];
            shopEventData.InitEventData(jsonList, get_EventTitleData(Convert.ToInt32(jsonList[1])));
            m_ShopEventList.Add(shopEventData);
        }
        // Only the trade rows are created here; their need and reward item lists are attached
        // afterwards by TradeEventReceive, matched by index.
        Dictionary<string, object> tradeJsonDic = JsonDecode.toDic(JsonKey.ChgItemLst, data);
        List<object> tradeJsonList = (List<object>)tradeJsonDic[JsonKey.Data];
        for (int i = 0; i < tradeJsonList.Count; i++)
        {
            TradeEventData tradeEventData = new TradeEventData(KEventType.TradeEvent);
            List<object> jsonList = (List<object>)tradeJsonList[i];

            tradeEventData.InitEventData(jsonList, get_EventTitleData(Convert.ToInt32(jsonList[1])));
            m_TradeEventList.Add(tradeEventData);
        }
    }

    //이벤트 제목 데이터를 받아옴.
    public void EventTItleReceive(Dictionary<string, object> data)
    {
        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.EvTxt, data);
        List<object> lsit = (List<object>)jsonDic[JsonKey.Data];
        for (int i = 0; i < lsit.Count; i++)
        {
            EventTitleData eventTitleData = new EventTitleData((List<object>)lsit[i]);
            m_EventTItleList.Add(eventTitleData);
        }
    }

    //이벤트 제목 데이터를 찾음.
    public EventTitleData get_EventTitleData(int _code)
    {
        for (int i = 0; i < m_EventTItleList.Count; i++)
        {
            if (_code == m_EventTItleList[i].code)
            {
                return m_EventTItleList[i];
            }
        }
        return null;
    }

    //출석이벤트 로딩
    public void LoginEventReceive(Dictionary<string, object> data)
    {
        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.LgnEvLst, data);
        List<object> lsit = (List<object>)jsonDic[JsonKey.Data];
        for (int i = 0; i < lsit.Count; i++)
        {
            LoginEventData loginEventData = new LoginEventData(KEventType.LoginEvent);
            List<object> jsonList = (List<object>)lsit[i];
            loginEventData.InitEventData(jsonList, get_EventTitleData(Convert.ToInt32(jsonList[1])));
            m_LoginEventList.Add(loginEventData);
        }
    }

    //미션이벤트 로딩
    public void MissionEventInfoReceive(Dictionary<string, object> data)
    {
        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.MsnEvList, data);
        List<object> lsit = (List<object>)jsonDic[JsonKey.Data];
        for (int i = 0; i < lsit.Count; i++)
        {
            MissionEventData missionEventData = new MissionEventData(KEventType.MissionEvent);
            List<object> jsonList = (List<object>)lsit[i];
            missionEventData.InitEventData(jsonList, get_EventTitleData(Convert.ToInt32(jsonList[1])));
            m_MissionEventList.Add(missionEventData);
        }
        update_MissionEventData();
    }

    //미션의 현재 수행도와, 상태를 업데이트.
    void update_MissionEventData()
    {
        // Both requests are sent back to back and their replies are handled independently by the
        // two callbacks below.
        NetManager.instance.SendGetEventMissionList(ReceiveMissionEventData);
        NetManager.instance.SendGetPackageEventList(ReceivePackageEventData);
    }

    //미션이벤트 진행 상태 로딩
    void ReceiveMissionEventData(Dictionary<string, object> data)
    {
        // A reply without the key leaves the mission progress as it was built from the event list.
        if (data.ContainsKey(JsonKey.InitEvMsnLst) == false)
        {
            return;
        }

        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.InitEvMsnLst, data);
        List<object> dataList = JsonDecode.toList(JsonKey.Data, jsonDic);

        for (int i = 0; i < dataList.Count; i++)
        {
            // Each row is positional: event number, current count, and completion state cast to
            // KEventComSta.
            List<object> list = (List<object>)dataList[i];
            int evntNo = Convert.ToInt32(list[0]);                      //evtNo
            int currCnt = Convert.ToInt32(list[1]);                     //currCnt
            KEventComSta eventState = (KEventComSta)Convert.ToInt32(list[2]); //wrdSt

            //미션 이벤트를 갱신한다.
            get_MissionEventData(evntNo).updateMissionEventData(currCnt);
            // The mission is looked up a second time by the same number to apply the state after
            // the count.
            get_MissionEventData(evntNo).updateEventState(eventState);
        }
    }

    //패키지이벤트 로딩
    void ReceivePackageEventData(Dictionary<string, object> data)
    {
        // The list is replaced only when the key is present; otherwise the previous packages are
        // kept.
        if (data.ContainsKey(JsonKey.PkgEvLst))
        {
            m_PackageEventList.Clear();

            Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.PkgEvLst, data);
            List<object> dataList = JsonDecode.toList(JsonKey.Data, jsonDic);

            PackageEventData ped = null;
            for (int i = 0; i < dataList.Count; i++)
            {
                ped = new PackageEventData((List<object>)dataList[i]);

                m_PackageEventList.Add(ped);
            }

            // Saved popup flags from PlayerPrefs are loaded before the fallback below, so an empty
            // dictionary is created only when nothing matching today was found.
            checkPackageOpenSaveData();

            if (todayOpenPassPackageEvent == null)
            {
                todayOpenPassPackageEvent = new Dictionary<string, object>();
            }
        }
    }

    /// <summary>
    /// Reuses the saved flags only when both keys exist and the stored day-of-month equals
    /// DateTime.Now.Day; otherwise todayOpenPassPackageEvent keeps whatever it held.
    /// </summary>
    void checkPackageOpenSaveData()
    {
        if (PlayerPrefs.HasKey(pkgEvtDayKey) && PlayerPrefs.HasKey(pkgEvtData))
        {
            if (DateTime.Now.Day == PlayerPrefs.GetInt(pkgEvtDayKey))
            {
                string passData = PlayerPrefs.GetString(pkgEvtData);

                todayOpenPassPackageEvent = MiniJSON.Json.Deserialize(passData) as Dictionary<string, object>;
            }
        }
    }

    /// <summary>
    /// PlayerPrefs key for the day-of-month on which the popup flags were last saved.
    /// </summary>
    string pkgEvtDayKey = "pkgEvtDayKey";
    /// <summary>
    /// PlayerPrefs key for the popup flags serialized as JSON.
    /// </summary>
    string pkgEvtData = "pkgEvtData";

    /// <summary>
    /// Records bCheck for key, stamps today's day-of-month, and writes the whole dictionary back as
    /// JSON, so every save also carries the flags of the other keys.
    /// </summary>
    public void PackageEventOpenSave(string key, bool bCheck)
    {
        todayOpenPassPackageEvent[key] = bCheck;

        PlayerPrefs.SetInt(pkgEvtDayKey, DateTime.Now.Day);

        var jsonNest = MiniJSON.Json.Serialize(todayOpenPassPackageEvent);

        PlayerPrefs.SetString(pkgEvtData, jsonNest);
    }

    /// <summary>
    /// A key with no entry returns true (popup should open); a stored true returns false, so saving
    /// true for a key hides that popup for the rest of the day.
    /// </summary>
    public bool isTodayOpenPackageEvt(string _key)
    {
        if (todayOpenPassPackageEvent.ContainsKey(_key))
        {
            return !Convert.ToBoolean(todayOpenPassPackageEvent[_key]);
        }

        return true;
        // 없으면 오픈 필요...
    }

    //구매이벤트 로딩
    public void BuyCashEventReceive(Dictionary<string, object> data)
    {
        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.FirstBuyRwdLst, data);
        List<object> lsit = (List<object>)jsonDic[JsonKey.Data];
        for (int i = 0; i < lsit.Count; i++)
        {
            BuyCashEventData buyCashEventData = new BuyCashEventData(KEventType.BuyCashEvent);
            List<object> jsonList = (List<object>)lsit[i];
            buyCashEventData.InitEventData(jsonList, get_EventTitleData(Convert.ToInt32(jsonList[1])));
            m_BuyCashEventList.Add(buyCashEventData);
        }
    }

    //상점이벤트 로딩. **** 
    public void ShopEventReceive(Dictionary<string, object> data)
    {
        // A keyed variant of shop loading: it replaces the list, reads each entry as a dictionary,
        // and takes the title code from EvTitCd instead of a row position.
        if (data.ContainsKey(JsonKey.NumItemLst))
        {
            m_ShopEventList.Clear();
            List<object> jsonLsit = JsonDecode.toList(JsonKey.NumItemLst, data);
            for (int i = 0; i < jsonLsit.Count; i++)
            {
                ShopEventData shopEventData = new ShopEventData(KEventType.ShopEvent);
                Dictionary<string, object> jsonData = (Dictionary<string, object>)jsonLsit[i];
                shopEventData.InitEventData(jsonData, get_EventTitleData(Convert.ToInt32(jsonData[JsonKey.EvTitCd])));
                m_ShopEventList.Add(shopEventData);
            }
        }
    }

    //교환이벤트 로딩
    public void TradeEventReceive(Dictionary<string, object> data)
    {
        // MiniJSON decodes a JSON array as List<object> and an object as a dictionary, so the list
        // type marks an empty or array payload and is skipped; the key itself must exist because
        // the indexer is used.
        if (data[JsonKey.BuyItemLst].GetType() != (new List<object>()).GetType())
        {
            Dictionary<string, object> jsonLsit = JsonDecode.toDic(JsonKey.BuyItemLst, data);
            foreach (KeyValuePair<string, object> list in jsonLsit)
            {
                Dictionary<string, object> jsonObj = (Dictionary<string, object>)list.Value;
                int nIndex = JsonDecode.toInt(JsonKey.ShopIdx, jsonObj);
                // Every trade entry whose nIDX equals the ShopIdx receives the need-item data, so
                // duplicate indexes all get the same list.
                for (int i = 0; i < m_TradeEventList.Count; i++)
                {
                    if (m_TradeEventList[i].nIDX == nIndex)
                    {
                        m_TradeEventList[i].set_NeedItemList(jsonObj);
                    }
                }
            }
        }
        // Same type check for reward items, which are matched to trade entries the same way.
        if (data[JsonKey.ItemLst].GetType() != (new List<object>()).GetType())
        {
            Dictionary<string, object> jsonLsit = JsonDecode.toDic(JsonKey.ItemLst, data);
            foreach (KeyValuePair<string, object> list in jsonLsit)
            {
                Dictionary<string, object> jsonObj = (Dictionary<string, object>)list.Value;
                int nIndex = JsonDecode.toInt(JsonKey.ShopIdx, jsonObj);
                for (int i = 0; i < m_TradeEventList.Count; i++)
                {
                    if (m_TradeEventList[i].nIDX == nIndex)
                    {
                        m_TradeEventList[i].set_RewardItemList(jsonObj);
                    }
                }
            }
        }
    }

    //버프이벤트 로딩
    void BuffEventList()
    {
        // Each element is read as a dictionary carrying its title code under EvTitCd.
        List<object> eventList = UserMain.instance.get_BuffEventData;


        for (int i = 0; i < eventList.Count; i++)
        {
            BuffEventData buffEventData = new BuffEventData(KEventType.BuffEvent);

            Dictionary<string, object> jsonObj = (Dictionary<string, object>)eventList[i];
            buffEventData.InitEventData(jsonObj, get_EventTitleData(Convert.ToInt32(jsonObj[JsonKey.EvTitCd])));
            m_BuffEventList.Add(buffEventData);
        }
        // Runs after the buff list is filled; update_EventData passes null, so a pull-to-refresh
        // reload calls nothing here.
        if (m_LoadEndDel != null)
        {
            m_LoadEndDel();
        }
    }

    //시스템 운영 이벤트(상수) 로드
    void load_sysOpconstEventData(Dictionary<string, object> data)
    {
        // Cleared on every reply, so constants missing from a later reply disappear even when the
        // key is absent.
        Dic_SysOpConEvData.Clear();
        if (data.ContainsKey(JsonKey.SysConEvList))
        {
            Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.SysConEvList, data);
            List<object> jsonList = (List<object>)jsonDic[JsonKey.Data];
            SysOpConEvtData conEvtData = null;
            for (int i = 0; i < jsonList.Count; i++)
            {
                conEvtData = new SysOpConEvtData((List<object>)jsonList[i]);
                ConType conType = conEvtData.conTp;
                // Groups constants first by conTp, then by conIdx; a second constant with the same
                // pair overwrites the first.
                if (!Dic_SysOpConEvData.ContainsKey(conType))
                {
                    Dic_SysOpConEvData[conType] = new Dictionary<int, SysOpConEvtData>();
                }
                Dic_SysOpConEvData[conType][conEvtData.conIdx] = conEvtData;
            }
        }
    }

    //받아온 이벤트 정보를 update 합니다.
    public void update_EventDataComState(KEventType _type, int _nIDX, KEventComSta _comSta)
    {
        switch (_type)
        {
            case KEventType.LoginEvent:
                {
                    get_LoginEventData(_nIDX).updateEventState(_comSta);
                }
                break;
            case KEventType.MissionEvent:
                {
                    get_MissionEventData(_nIDX).updateEventState(_comSta);
                }
                break;
            case KEventType.ShopEvent:
                {
                    get_ShopEventData(_nIDX).updateEventState(_comSta);
                }
                break;
            case KEventType.TradeEvent:
                {
                    get_TradeEventData(_nIDX).updateEventState(_comSta);
                }
                break;
        }
    }

    //출석이벤트에서 Alram이 있는지 체크
    public bool check_LoginEventAlram(int _nTitleCode)
    {
        for (int i = 0; i < m_LoginEventList.Count; i++)
        {
            if (m_LoginEventList[i].nTitleCode == _nTitleCode &&
                m_LoginEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }
        return false;
    }

    //인덱스에 해당하는 출석이벤트 반환.
    public LoginEventData get_LoginEventData(int _nIndex)
    {
        for (int i = 0; i < m_LoginEventList.Count; i++)
        {
            if (m_LoginEventList[i].nIDX == _nIndex)
            {
                return m_LoginEventList[i];
            }
        }
        return null;
    }

    //인덱스에 해당하는 미션이벤트 반환.
    public MissionEventData get_MissionEventData(int _nIndex)
    {
        for (int i = 0; i < m_MissionEventList.Count; i++)
        {
            if (m_MissionEventList[i].nIDX == _nIndex)
            {
                return m_MissionEventList[i];
            }
        }
        return null;
    }

    // MissionEvent에 해당하는 Key 값에 해당하는 Count를 리턴.
    public int get_MissionEventCount(string _key)
    {
        for (int i = 0; i < m_MissionEventList.Count; i++)
        {
            if (m_MissionEventList[i].get_MissionEventKey().Equals(_key))
            {
                return m_MissionEventList[i].nCount;
            }
        }
        return 0;
    }

    // MissionEventCount를 update.
    public void update_MissionEventCount(List<object> _upDateList)
    {

        List<object> paramList = null;
        for (int i = 0; i < _upDateList.Count; i++)
        {
            if (_upDateList[i] == null) continue;

            paramList = (List<object>)_upDateList[i];
            if (paramList.Count <= 0) continue;

            int nlDX = Convert.ToInt32(paramList[0]);
            int nCnt = Convert.ToInt32(paramList[1]);
            MissionEventData medata = get_MissionEventData(nlDX);
            if (medata != null)
            {
                medata.updateMissionEventData(nCnt);
            }
        }

    }

    //구매 이벤트 데이터
    public BuyCashEventData get_BuyCashEventData(MoneyType _itTp, int _itIDX)
    {
        for (int i = 0; i < m_BuyCashEventList.Count; i++)
        {
            if (m_BuyCashEventList[i].ItTp == (int)_itTp && m_BuyCashEventList[i].ItIdx == _itIDX)
            {
                return m_BuyCashEventList[i];
            }
        }
        return null;
    }

    // 구매 이벤트 구매 여부 업데이트
    // 구매시에 호출함.
    public void update_BuyCashEventBuyFlag(MoneyType _itTp, int _itIDX, int _buyFlg)
    {
        for (int i = 0; i < m_BuyCashEventList.Count; i++)
        {
            if (m_BuyCashEventList[i].ItTp == (int)_itTp && m_BuyCashEventList[i].ItIdx == _itIDX)
            {
                m_BuyCashEventList[i].buyFlag = _buyFlg;
            }
        }
    }


    //상점이벤트에서 Alram이 있는지 체크
    public bool check_ShopEventAlram(int _nTitleCode)
    {
        for (int i = 0; i < m_ShopEventList.Count; i++)
        {
            if (m_ShopEventList[i].nTitleCode == _nTitleCode && m_ShopEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }
        return false;
    }

    //인덱스에 해당하는 ShopEventData 반환.
    public ShopEventData get_ShopEventData(int _nIndex)
    {
        for (int i = 0; i < m_ShopEventList.Count; i++)
        {
            if (m_ShopEventList[i].nIDX == _nIndex)
            {
                return m_ShopEventList[i];
            }
        }
        return null;
    }

    //교환이벤트에서 Alram이 있는지 체크
    public bool check_TradeEventAlram(int _nTitleCode)
    {
        for (int i = 0; i < m_TradeEventList.Count; i++)
        {
            if (m_TradeEventList[i].nTitleCode == _nTitleCode && m_TradeEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }
        return false;
    }

    //인덱스에 해당하는 TradeEventData 반환.
    public TradeEventData get_TradeEventData(int _nIndex)
    {
        for (int i = 0; i < m_TradeEventList.Count; i++)
        {
            if (m_TradeEventList[i].nIDX == _nIndex)
            {
                return m_TradeEventList[i];
            }
        }
        return null;
    }
    // -----------------
    // 이벤트 상수.
    // ------------------
    public SysOpConEvtData get_SysOpConEvtData(ConType _type, Con_Nomal_Idx _conIdx)
    {
        return get_SysOpConEvtData(_type, (int)_conIdx);
    }

    /// <summary>
    /// Returns the constant only while Chk_EventTime passes, so a stored constant outside its time
    /// window reads the same as a missing one (null).
    /// </summary>
    public SysOpConEvtData get_SysOpConEvtData(ConType _type, int _conIdx)
    {
        if (Dic_SysOpConEvData.ContainsKey(_type))
        {
            if (Dic_SysOpConEvData[_type].ContainsKey(_conIdx))
            {
                SysOpConEvtData data = Dic_SysOpConEvData[_type][_conIdx];
                if (data.Chk_EventTime()) return data;
            }
        }
        return null;
    }


    // 이렉트 활성화된 이벤트 데이터 반환.
    List<SysOpConEvtData> get_SysOpAtiveEvtLst(Con_Nomal_Idx[] _idxLst)
    {
        List<SysOpConEvtData> evtLst = new List<SysOpConEvtData>();
        for (int i = 0; i < _idxLst.Length; i++)
        {
            SysOpConEvtData evtData = get_SysOpConEvtData(ConType.NORMAL, _idxLst[i]);
            if (evtData != null && evtData.Chk_EventTime()) evtLst.Add(evtData);
        }
        return evtLst;
    }
    //키값을 넣어줌 Add
    public void set_SysOpEventDicImgIcon(Con_Nomal_Idx[] _idxLst, Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj, Transform _parent, Vector3 _localPos, tk2dBaseSprite.Anchor _anchor = tk2dBaseSprite.Anchor.MiddleCenter, float _scale = 1f)
    {
        List<SysOpConEvtData> activeLst = get_SysOpAtiveEvtLst(_idxLst);
        Con_Nomal_Idx key = _idxLst[0];
        if (activeLst.Count > 0
            && !dic_evtIconObj.ContainsKey(key))
        {
            GameObject evtObj = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ListItem/EventimgIconObj")) as GameObject;
            Transform tr = evtObj.transform;
            tr.parent = _parent;
            tr.localPosition = _localPos;
            tr.localScale = Vector3.one * _scale;
            EventIconObj eventIconObj = evtObj.GetComponent<EventIconObj>();
            dic_evtIconObj[key] = eventIconObj;
        }
        if (dic_evtIconObj.ContainsKey(key))
        {
            dic_evtIconObj[key].gameObject.SetActive((activeLst.Count > 0));
        }
    }

    /// <summary>
    /// Stores the combined icon under Con_Nomal_Idx.NONE, so each dictionary holds at most one
    /// multi-event icon; a null result is stored too and passed back as null next time, which lets
    /// creation be retried.
    /// </summary>
    public void set_SysOpEventDicIcon(Con_Nomal_Idx[] _idxLst, Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj, Transform _parent, Vector3 _localPos, tk2dBaseSprite.Anchor _anchor = tk2dBaseSprite.Anchor.MiddleCenter, float _scale = 1f)
    {
        dic_evtIconObj[Con_Nomal_Idx.NONE] = instance.set_SysOpEventIcon(_idxLst, dic_evtIconObj.ContainsKey(Con_Nomal_Idx.NONE) ? dic_evtIconObj[Con_Nomal_Idx.NONE] : null, _parent, _localPos, _anchor, _scale);
    }

    /// <summary>
    /// Creates the icon only when none is given and at least one constant is active, then hides it
    /// while nothing is active, or shows it and hands it the active list.
    /// </summary>
    public EventIconObj set_SysOpEventIcon(Con_Nomal_Idx[] _idxLst, EventIconObj _evtObj, Transform _parent, Vector3 _localPos, tk2dBaseSprite.Anchor _anchor, float _scale = 1f)
    {
        List<SysOpConEvtData> activeLst = get_SysOpAtiveEvtLst(_idxLst);
        if (_evtObj == null
            && activeLst.Count > 0)
        {
            _evtObj = make_SysOpEventIcon(_parent, _localPos, _scale, Vector3.zero);

            // 앵커가 center가 아니라면.
            if (_anchor != tk2dBaseSprite.Anchor.MiddleCenter)
            {
                // For a non-centre anchor a tk2dCameraAnchor is added and the inner SubTrans is
                // placed at _localPos, on top of the root already placed there by
                // make_SysOpEventIcon.
                tk2dCameraAnchor tk2DAnchor = _evtObj.gameObject.AddComponent<tk2dCameraAnchor>();
                tk2DAnchor.AnchorPoint = _anchor;

                _evtObj.SubTrans.localPosition = _localPos;
            }
        }

        if (_evtObj != null)
        {
            if (activeLst.Count <= 0)
            {
                _evtObj.gameObject.SetActive(false);
            }
            else
            {
                _evtObj.gameObject.SetActive(true);
                _evtObj.SetEvent(activeLst);
            }
        }

        return _evtObj;
    }


    /// <summary>
    /// Z rotation used by the overloads that take no angle.
    /// </summary>
    private static Vector3 evntDefaultAngle = new Vector3(0f, 0f, 336f);

    //각도 넣어주기.
    public void set_SysOpEventDicIcon(Con_Nomal_Idx _conIdx, Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj, Transform _parent, Vector3 _localPos, float _scale, Vector3 _angle)
    {
        dic_evtIconObj[_conIdx] = instance.set_SysOpEventIcon(_conIdx, dic_evtIconObj.ContainsKey(_conIdx) ? dic_evtIconObj[_conIdx] : null, _parent, _localPos, _scale, _angle);
    }

    //각도 지정 안해놓은 overLoading
    public void set_SysOpEventDicIcon(Con_Nomal_Idx _conIdx, Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj, Transform _parent, Vector3 _localPos, float _scale = 1f)
    {
        dic_evtIconObj[_conIdx] = instance.set_SysOpEventIcon(_conIdx, dic_evtIconObj.ContainsKey(_conIdx) ? dic_evtIconObj[_conIdx] : null, _parent, _localPos, _scale);
    }

    public EventIconObj set_SysOpEventIcon(Con_Nomal_Idx _conIdx, EventIconObj _evtObj, Transform _parent, Vector3 _localPos, float _scale = 1f)
    {
        return set_SysOpEventIcon(_conIdx, _evtObj, _parent, _localPos, _scale, evntDefaultAngle);
    }

    /// <summary>
    /// Creates the icon only while the constant is active and no icon is given; afterwards it shows
    /// the icon with that constant's data, or hides it once the constant leaves its window.
    /// </summary>
    public EventIconObj set_SysOpEventIcon(Con_Nomal_Idx _conIdx, EventIconObj _evtObj, Transform _parent, Vector3 _localPos, float _scale, Vector3 _angle)
    {
        SysOpConEvtData evntData = get_SysOpConEvtData(ConType.NORMAL, _conIdx);
        if (_evtObj == null
            && evntData != null)
        {
            _evtObj = make_SysOpEventIcon(_conIdx, _parent, _localPos, _scale, _angle);
        }
        if (_evtObj != null)
        {
            if (evntData == null || !evntData.Chk_EventTime())
            {
                _evtObj.gameObject.SetActive(false);
            }
            else
            {
                _evtObj.gameObject.SetActive(true);
                _evtObj.SetEvent(evntData);
            }
        }

        return _evtObj;
    }

    /// <summary>
    /// Returns null without instantiating when the constant is not active.
    /// </summary>
    private EventIconObj make_SysOpEventIcon(Con_Nomal_Idx _conIdx, Transform _parent, Vector3 _localPos, float _scale, Vector3 _localAngle)
    {
        SysOpConEvtData evntData = get_SysOpConEvtData(ConType.NORMAL, _conIdx);

        if (evntData != null)
        {
            return make_SysOpEventIcon(_parent, _localPos, _scale, _localAngle);
        }
        return null;
    }

    /// <summary>
    /// Loads the EventIconObj prefab; position, scale and angles are set after parenting so they
    /// are relative to _parent.
    /// </summary>
    private EventIconObj make_SysOpEventIcon(Transform _parent, Vector3 _localPos, float _scale, Vector3 _localAngle)
    {
        GameObject evtObj = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ListItem/EventIconObj")) as GameObject;
        Transform tr = evtObj.transform;
        tr.parent = _parent;
        tr.localPosition = _localPos;
        tr.localScale = Vector3.one * _scale;
        tr.localEulerAngles = _localAngle;

        EventIconObj eventIconObj = evtObj.GetComponent<EventIconObj>();

        return eventIconObj;
    }

    /// <summary>
    /// Maps a dungeon type to its reward constant index, Daily mapping to WEEK_DGN_REWARD; any
    /// other type gives NONE, which is not expected to match an active constant.
    /// </summary>
    public Con_Nomal_Idx get_SysOpStgRwdIdx(DungeonType _type)
    {
        switch (_type)
        {
            case DungeonType.TimeTower:
                return Con_Nomal_Idx.TIMETOWER_DGN_REWARD;
            case DungeonType.Equip:
                return Con_Nomal_Idx.EQUIP_DGN_REWARD;
            case DungeonType.Daily:
                return Con_Nomal_Idx.WEEK_DGN_REWARD;
            case DungeonType.Normal:
                return Con_Nomal_Idx.GENERAL_DGN_REWARD;
            case DungeonType.Elite:
                return Con_Nomal_Idx.ELITE_DGN_REWARD;
            case DungeonType.CaptureDungeon:
                return Con_Nomal_Idx.GUILDOCPT_DGN_REWARD;
        }
        return Con_Nomal_Idx.NONE;
    }

    //기존 로드
    public void set_LevelEventData(Dictionary<string, object> data)
    {
        // Resetting the cache makes the next read of levelEventData run Get_FindGrowData again
        // over the updated dictionary.
        LevelEventData eData = new LevelEventData(data);
        m_LevelEventList[eData.MainCategory] = eData;
        m_levelEventData = null;
    }

    /// <summary>
    /// In dictionary enumeration order it returns the first category with GwFlg 0, otherwise the
    /// first that still has a DailyEvent mission in its category with idx above RwdIDX (with RwdIDX
    /// 5, a mission with idx 6 qualifies), otherwise the last category visited, or null when the
    /// dictionary is empty.
    /// </summary>
    public LevelEventData Get_FindGrowData()
    {
        LevelEventData _data = null;
        Dictionary<int, LevelEventData>.Enumerator _enum = m_LevelEventList.GetEnumerator();
        while (_enum.MoveNext())
        {
            LevelEventData data = _enum.Current.Value;
            if (data.GwFlg == 0)
            {
                return data;
            }
            Dictionary<int, MissionTableData> _tableDic = TableDataManager.instance.get_MissionTableDic(MissionType.DailyEvent);
            Dictionary<int, MissionTableData>.Enumerator _tableEnum = _tableDic.GetEnumerator();
            while (_tableEnum.MoveNext())
            {
                MissionTableData tableData = _tableEnum.Current.Value;
                if (tableData.mainCategory == data.MainCategory && tableData.idx > data.RwdIDX)
                {
                    return data;
                }
            }
            _data = data;
        }
        return _data;
    }

    /// <summary>
    /// True when some category with GwFlg 1 has a DailyEvent mission in the same category whose
    /// GlCount the player level meets and whose idx is above RwdIDX; with level 30, GlCount 25, idx
    /// 7 and RwdIDX 6 it returns true.
    /// </summary>
    public bool check_LevelEventAlarm()
    {
        Dictionary<int, LevelEventData>.Enumerator _enum = m_LevelEventList.GetEnumerator();
        while (_enum.MoveNext())
        {
            LevelEventData data = _enum.Current.Value;
            if (data.GwFlg == 1)
            {
                Dictionary<int, MissionTableData> _tableDic = TableDataManager.instance.get_MissionTableDic(MissionType.DailyEvent);
                Dictionary<int, MissionTableData>.Enumerator _tableEnum = _tableDic.GetEnumerator();
                while (_tableEnum.MoveNext())
                {
                    if (_tableEnum.Current.Value.mainCategory == data.MainCategory)
                    {
                        if (UserMain.instance.playerLv >= _tableEnum.Current.Value.GlCount)
                        {
                            if (_tableEnum.Current.Value.idx > data.RwdIDX)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    // VIP SpecailShop 에서 구매한 패키지를 Check하는 함수
    // Guild Shop 에서 쓰는것과 비슷하게...
    public void set_BuyVIPSpShop(int _shopIndex)
    {
        for (int i = 0; i < m_VIPSpecialShopList.Count; i++)
        {
            if (m_VIPSpecialShopList[i].ShopIdx == _shopIndex)
            {
                m_VIPSpecialShopList[i].set_Buy();
                break;
            }
        }
    }

    //vip상점 상품 받아오기.
    public void set_VIPShopData()
    {
        m_VIPShopList.Clear();
        m_VIPSpecialShopList.Clear();
        NetManager.instance.SendLoadVIPItemList(ShopType.VIPShop, VIPShopListReceive);
        NetManager.instance.SendLoadVIPItemList(ShopType.VIPSpecialShop, VIPShopListReceive);
    }

    public void VIPShopListReceive(Dictionary<string, object> data)
    {
        ShopType type = (ShopType)JsonDecode.toInt(JsonKey.ShopTp, data);

        // An item list that decodes as a list is treated as empty and returns early, leaving that
        // shop's list empty after set_VIPShopData cleared it.
        if (data[JsonKey.ItemLst].GetType() == (new List<object>()).GetType())
        {
            return;
        }

        List<VIPShopData> _list = new List<VIPShopData>();
        Dictionary<string, object> jsonLsit = JsonDecode.toDic(JsonKey.ItemLst, data);
        foreach (KeyValuePair<string, object> list in jsonLsit)
        {
            _list.Add(new VIPShopData(type, (Dictionary<string, object>)list.Value));
        }
        instance.update_VIPShopData(type, _list);
    }
    /// <summary>
    /// Requests the special-shop items with the caller's handler, so the stored lists are not
    /// updated by this call.
    /// </summary>
    public void send_VIPSpShopData(netReceiveDataDel del)
    {
        NetManager.instance.SendLoadVIPItemList(ShopType.VIPSpecialShop, del);
    }

    /// <summary>
    /// Replaces the field with _list, so references obtained earlier from VIPShopList or
    /// VIPSpecialShopList keep pointing at the old lists; other shop types are ignored.
    /// </summary>
    public void update_VIPShopData(ShopType _type, List<VIPShopData> _list)
    {
        switch (_type)
        {
            case ShopType.VIPShop:
                {
                    m_VIPShopList = _list;
                }
                break;
            case ShopType.VIPSpecialShop:
                {
                    m_VIPSpecialShopList = _list;
                }
                break;
        }
    }

    // 메인에 알림 표시
    // 이벤트 알림
    public bool check_NewEvent()
    {
        int i = 0;
        for (i = 0; i < m_LoginEventList.Count; i++)
        {
            if (m_LoginEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }

        for (i = 0; i < m_MissionEventList.Count; i++)
        {
            if (m_MissionEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }
        for (i = 0; i < m_TradeEventList.Count; i++)
        {
            if (m_TradeEventList[i].getEventState() == KEventComSta.Complete)
            {
                return true;
            }
        }

        DateTime EventOpenDateTime = DateTime.MinValue;
        if (PlayerPrefs.HasKey(TextData.BuyCashEventKey))
        {
            EventOpenDateTime = DateTime.Parse(PlayerPrefs.GetString(TextData.BuyCashEventKey));
        }
        for (i = 0; i < m_BuyCashEventList.Count; i++)
        {
            if (m_BuyCashEventList[i].EvTp != 1 && EventOpenDateTime < m_BuyCashEventList[i].StartTime)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the package popup at most once while GameData.OpenPackageEvent[0] stays false: the
    /// list must be non-empty, at least one package must be Run, and the first package's save key
    /// must not be hidden for today.
    /// </summary>
    public bool check_PackageEventPop()
    {
        // 그저 하나라도 있으면 된다.      // 이미지 받아와야하므로...
        KEventComSta curComSta = KEventComSta.RewardCom;
        for (int i = 0; i < packageEventList.Count; i++)
        {
            if (packageEventList[i].comSta == KEventComSta.Run)
            {
                curComSta = KEventComSta.Run;
            }
        }

        if (packageEventList.Count > 0 &&
            curComSta == KEventComSta.Run &&
            !GameData.OpenPackageEvent[0] &&
            isTodayOpenPackageEvt(packageEventList[0].saveKey())
           )
        {
            // The flag is set before the UI switch so that later calls return false; the current
            // UI is dismissed, then UI_EventPackage is opened.
            GameData.OpenPackageEvent[0] = true;

            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.UI_EventPackage, null);
            return true;
        }
        return false;
    }

}
