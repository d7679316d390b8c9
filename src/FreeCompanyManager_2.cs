/*
 * Runs one boss-fight mode as a state machine. set_FreeCompanyState runs a one-time entry method
 * for the new state, and update_FreeCompany runs that state's per-frame method. Server data
 * arrives through Receive_FreeCompanyEnter, which builds the round list and the hero unit list and
 * picks the round to fight. During battle, taps and heroes damage a single monster controller, and
 * tap damage is collected and sent to the server. When the boss dies, the manager either requests
 * a reward, drops the items and shows the result screen, or, on an already rewarded last round,
 * shows the all-clear view. All state lives in one lazily created shared instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;



public class FreeCompanyManager_2 {

    /// <summary>
    /// Tap damage collected since the last send. Send_TapDamage, Receive_CompanyReward,
    /// init_Compnay and set_CompanyRelease set it back to zero.
    /// </summary>
    ObscuredDouble m_dTotalTapDamage = 0;

    /// <summary>
    /// Seconds between refreshes of the DPS text in updateDps; refreshLeftTime below is the
    /// interval for the remaining-time text.
    /// </summary>
    const float refreshTime = 1f;
    const float refreshLeftTime = 0.5f;
    /// <summary>
    /// Tap damage dealt inside the current one-second DPS window. It is added to hero DPS on each
    /// refresh and then cleared.
    /// </summary>
    float m_fDpsTapDamage = 0;
    /// <summary>
    /// Reset to 0 and false by init_Compnay and set_CompanyRelease.
    /// </summary>
    int m_nRewardIndex = 0;
    bool m_bSendReward = false;

    /// <summary>
    /// The round being fought, chosen by set_CurrentRound. Most battle and reward methods use it
    /// without a null check, so it must be set before those states are entered.
    /// </summary>
    FreeCompanyData m_SelectFreeCompanyData = null;

    FreeCompanyState m_FreeCompanyState = FreeCompanyState.Init;

    List<FreeCompanyData> m_FreeCompanyDataList = new List<FreeCompanyData>();

    List<int> m_FreeCompanyUnitList = new List<int>();

    /// <summary>
    /// DateTime.MinValue means no alarm is pending (see check_FreeCompanyAlarm). updateDps moves it
    /// to the predicted kill time.
    /// </summary>
    DateTime m_CheckTimeData = DateTime.MinValue;

    FreeCompanyUI_2 m_FreeCompanyUI;

    FreeCompanyUnitController m_MonsterCon = new FreeCompanyUnitController();

    List<FreeCompanyUnitController> m_HeroConList = new List<FreeCompanyUnitController>();

    FreeCompanyItemManager m_ItemManager = new FreeCompanyItemManager();

    List<GetItemData> m_RewardItemList = new List<GetItemData>();

    Vector3 m_vDropStartPos = Vector3.zero;
    Vector3 m_vDropEndPos = new Vector3(25, 0, 0);
    /// <summary>
    /// Parsed from the server in Receive_FreeCompanyEnter. set_RaidResetBtn counts down to it.
    /// </summary>
    DateTime m_ResetTimeData;

    /// <summary>
    /// Reward items grouped by the item index taken from the server log, filled in
    /// Receive_CompanyReward.
    /// </summary>
    Dictionary<int, List<GetItemData>> m_ResultItemDic = new Dictionary<int, List<GetItemData>>();

    #region 성급 곱하기
    /// <summary>
    /// Crit chance in percent: Random.Range(1, 101) yields 1 to 100, so rolls of 1 to 5 crit, which
    /// is 5%. A crit multiplies tap damage by m_fCriMultipleValue. m_fMultipleNum scales hero STR
    /// for the displayed hero attack.
    /// </summary>
    static ObscuredInt m_CriPer = 5;
    static ObscuredFloat m_fCriMultipleValue = 50f;
    static ObscuredFloat m_fMultipleNum = 8f;
    #endregion

    static FreeCompanyManager_2 m_pFreeCompany = null;
    /// <summary>
    /// Creates the single instance on first access and returns the same one after that.
    /// </summary>
    public static FreeCompanyManager_2 instance {
        get {
            if (m_pFreeCompany == null) {
                m_pFreeCompany = new FreeCompanyManager_2();
            }
            return m_pFreeCompany;
        }
    }

    /// <summary>
    /// Set back to 0 on every state change. update_DropItem compares it against dropTime.
    /// </summary>
    float m_fRunTime = 0;

    /// <summary>
    /// Set to 2 seconds by set_DropItem.
    /// </summary>
    float m_fDropTime = 0;

    float runTime {
        get {
            return m_fRunTime;
        }
        set {
            m_fRunTime = value;
        }
    }

    float dropTime {
        get {
            return m_fDropTime;
        }
        set {
            m_fDropTime = value;
        }
    }

    public List<FreeCompanyData> freeCompanyList {
        get {
            return m_FreeCompanyDataList;
        }
    }

    public FreeCompanyData selectFreeCompanyData {
        get {
            return m_SelectFreeCompanyData;
        }
        set {
            m_SelectFreeCompanyData = value;
        }
    }

    public List<int> freeCompanyUnitList {
        get {
            return m_FreeCompanyUnitList;
        }
    }

    public FreeCompanyState freeCompanyState {
        get {
            return m_FreeCompanyState;
        }
    }

    public FreeCompanyUI_2 freeCompanyUI {
        get {
            return m_FreeCompanyUI;
        }
    }

    public FreeCompanyUnitController monsterCon {
        get {
            return m_MonsterCon;
        }
    }

    public List<FreeCompanyUnitController> heroConList {
        get {
            return m_HeroConList;
        }
    }

    public FreeCompanyItemManager itemManager {
        get {
            return m_ItemManager;
        }
    }

    public List<GetItemData> rewardItemList {
        get {
            return m_RewardItemList;
        }
    }

    public Vector3 dropStartPos {
        get {
            return m_vDropStartPos;
        }
    }

    public Vector3 dropEndPos {
        get {
            return m_vDropEndPos;
        }
    }

    public float multipleNum {
        get {
            return m_fMultipleNum;
        }
    }

    public Dictionary<int, List<GetItemData>> resultItemDic {
        get {
            return m_ResultItemDic;
        }
    }

    public DateTime resetTimeData {
        get {
            return m_ResetTimeData;
        }
    }

    public DateTime checkTimeData {
        get {
            return m_CheckTimeData;
        }
        set {
            m_CheckTimeData = value;
        }
    }

    public double totalTapDamage {
        get {
            return m_dTotalTapDamage;
        }
        set {
            m_dTotalTapDamage = value;
        }
    }

    public float dpsTapDamage {
        get {
            return m_fDpsTapDamage;
        }
        set {
            m_fDpsTapDamage = value;
        }
    }

    public bool bSendReward {
        get {
            return m_bSendReward;
        }
        set {
            m_bSendReward = value;
        }
    }

    public int rewardIndex {
        get {
            return m_nRewardIndex;
        }
        set {
            m_nRewardIndex = value;
        }
    }

    /// <summary>
    /// Returns false while no alarm time is set (MinValue). Otherwise returns true once the current
    /// time has reached or passed checkTimeData, e.g. an alarm at 12:00 checked at 12:00:01 gives
    /// true.
    /// </summary>
    public bool check_FreeCompanyAlarm() {
        if (checkTimeData.CompareTo(DateTime.MinValue) == 0) {
            return false;
        }

        if (checkTimeData <= TimeManager.instance.Now) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reloads the mode from a server response without going through Init: parses the rounds and
    /// units, clears controllers and counters, then enters LoadUnit, whose first update starts the
    /// battle.
    /// </summary>
    public void reset_FreeCompany(Dictionary<string, object> _data) {

        UIManager.instance.showLoading(true);
        Receive_FreeCompanyEnter(_data);
        init_Compnay();
        set_FreeCompanyState(FreeCompanyState.LoadUnit);
    }

    /// <summary>
    /// Entering Init runs init_Compnay and then moves straight into LoadMap within this same call.
    /// </summary>
    public void set_Start(FreeCompanyUI_2 _pFreeCompanyUI) {
        Main.instance.set_State(MainState.FreeCompany);

        m_FreeCompanyUI = _pFreeCompanyUI;

        set_FreeCompanyState(FreeCompanyState.Init);
    }

    /// <summary>
    /// runTime is zeroed and the state is stored before the entry method runs. This lets entry
    /// methods chain into another state (Init goes straight to LoadMap), and lets set_RaidResetBtn
    /// read AllClear while it is being entered.
    /// </summary>
    public void set_FreeCompanyState(FreeCompanyState _state) {
        m_fRunTime = 0;

        m_FreeCompanyState = _state;

        switch (m_FreeCompanyState) {
            case FreeCompanyState.Init:
                set_CompanyInit();
                break;
            case FreeCompanyState.LoadMap:
                set_CompanyLoadMap();
                break;
            case FreeCompanyState.LoadUnit:
                set_CompanyLoadUnit();
                break;
            case FreeCompanyState.FreeCompanyBattle:
                set_CompanyBattle();
                break;
            case FreeCompanyState.SendFreeCompanyReward:
                set_CompanyReward();
                break;
            case FreeCompanyState.DropItem:
                set_DropItem();
                break;
            case FreeCompanyState.ShowResult:
                set_ShowResult();
                break;
            case FreeCompanyState.AllClear:
                set_CompanyAllClear();
                break;
            case FreeCompanyState.ReleaseFreeCompany:
                set_CompanyRelease();
                break;

        }


    }

    /// <summary>
    /// ShowResult has no case here, and ReleaseFreeCompany does nothing, so no per-frame work
    /// happens in either state.
    /// </summary>
    public void update_FreeCompany() {
        switch (m_FreeCompanyState) {
            case FreeCompanyState.Init:
                update_CompanyInit();
                break;
            case FreeCompanyState.LoadMap:
                update_CompanyLoadMap();
                break;
            case FreeCompanyState.LoadUnit:
                update_CompanyLoadUnit();
                break;
            case FreeCompanyState.FreeCompanyBattle:
                update_CompanyBattle();
                break;
            case FreeCompanyState.SendFreeCompanyReward:
                update_CompanyReward();
                break;
            case FreeCompanyState.DropItem:
                update_DropItem();
                break;
            case FreeCompanyState.AllClear:
                update_CompanyAllClear();
                break;
            case FreeCompanyState.ReleaseFreeCompany:
                break;

        }
    }

    #region 기업 초기 셋팅
    /// <summary>
    /// Shared by set_CompanyInit and reset_FreeCompany. It releases the monster and every hero
    /// controller, clears rewards, and restarts the item manager with Release followed by init. It
    /// then zeroes the damage counters and DPS timers so the first DPS refresh comes a full second
    /// after battle starts.
    /// </summary>
    void init_Compnay() {
        monsterCon.release_Monster();

        for (int i = 0; i < heroConList.Count; ++i) {
            heroConList[i].release_Hero();
        }

        rewardItemList.Clear();
        itemManager.Release();
        itemManager.init();

        totalTapDamage = 0;
        m_nRewardIndex = 0;
        m_bSendReward = false;

        accum = 0;
        dpsRunTime = 0;
        dpsTapDamage = 0;
    }
    #endregion 기업 초기 셋팅

    #region 기업 State 함수
    /// <summary>
    /// Frees memory and turns camera updates on before clearing state, then continues into LoadMap
    /// right away.
    /// </summary>
    void set_CompanyInit() {
        Main.instance.memoryGC();

        CameraManager.instance.set_UpdateCamera(true);
        init_Compnay();

        set_FreeCompanyState(FreeCompanyState.LoadMap);
    }

    void set_CompanyLoadMap() {
        EffectManager.instance.load_InGameEffect();
        CastleManager.instance.LoadMap(502);
    }

    /// <summary>
    /// Prepares unit assets and the battle camera. Nothing here changes state;
    /// update_CompanyLoadUnit does that on the next frame.
    /// </summary>
    void set_CompanyLoadUnit() {
        UnitPoolManager.instance.init_UnitAsset();
        CameraManager.instance.initBattle(CastleManager.instance.MapCameraTrans(GameData.MapCameraTransNo));
    }

    /// <summary>
    /// Order matters. set_FreeCompanyInGameUI creates the five hero icons that make_HeroTeam writes
    /// to, and reset_StatInfo needs the heroes in place to compute hero attack and the push time.
    /// Loading is hidden only after all of this.
    /// </summary>
    void set_CompanyBattle() {

        freeCompanyUI.m_ResetBossBtn.gameObject.SetActive(true);

        set_FreeCompanyInGameUI();

        make_Monster();
        make_HeroTeam();
        reset_StatInfo();



        UIManager.instance.loadingCancle();
        UIManager.instance.showLoading(false);
        SoundManager.instance.PlayBgm(SoundIndex.BGM_PVP);
    }

    /// <summary>
    /// Sends the reward request with the collected tap damage and the flag true.
    /// Receive_CompanyReward continues the flow into DropItem.
    /// </summary>
    void set_CompanyReward() {
        rewardItemList.Clear();
        NetManager.instance.Send_FreCmyRwd(selectFreeCompanyData.freeCompayIndex, true, totalTapDamage, Receive_CompanyReward);
    }

    void set_ShowResult() {
        UIManager.instance.addUIMenu(UI_InfoType.FreeCompanyResultUI, null);
    }

    void set_DropItem() {
        SoundManager.instance.playFxSound(SoundIndex.dropSound);

        // The item manager scatters the grouped results between the start and end positions.
        itemManager.set_FreeCompanyResultDropItem(m_ResultItemDic, selectFreeCompanyData.getGoldNum, dropStartPos, dropEndPos, 0.5f, 0f);

        // The drop phase lasts 2 seconds, measured by runTime in update_DropItem.
        m_fDropTime = 2f;
    }

    /// <summary>
    /// The state is already AllClear at this point, so set_RaidResetBtn shows the reset countdown
    /// instead of the remaining round count.
    /// </summary>
    void set_CompanyAllClear() {
        freeCompanyUI.m_ResetBossBtn.gameObject.SetActive(false);
        set_RaidResetBtn();
    }

    #endregion 기업 State 함수

    /// <summary>
    /// Builds the boss from the round's stored current and max HP, so a boss that was already
    /// damaged comes back with the HP it had left.
    /// </summary>
    public void make_Monster() {
        monsterCon.init_Monster(selectFreeCompanyData.freeCompayIndex, selectFreeCompanyData.monIndex, selectFreeCompanyData.currentHp, selectFreeCompanyData.maxHp);
    }

    public void update_MonHp() {

    }

    /// <summary>
    /// Hero attack shown is the sum over heroes with unit data of (int)(STR × 8), truncated per
    /// hero. For example, STR values of 3 and 10 give 24 + 80 = 104. The push time is then
    /// recalculated from the current hero DPS.
    /// </summary>
    public void reset_StatInfo() {
        freeCompanyUI.m_TapAttackNumText.text = get_TapDamage().ToString();

        int damage = 0;

        for (int i = 0; i < heroConList.Count; ++i) {
            if (heroConList[i] != null && heroConList[i].unitData != null) {
                damage += (int)(heroConList[i].unitData.STR * multipleNum);
            }
        }


        freeCompanyUI.m_HeroAttackNumText.text = damage.ToString();

        set_FreeCompanyPushTime();
    }

    /// <summary>
    /// Updates the boss HP text and bar, then writes the HP into the round with a matching index.
    /// An unknown index changes only the UI.
    /// </summary>
    public void reset_Hp(int _index, int _hp, int _maxHp) {
        freeCompanyUI.m_BossHpText.text = _hp.ToString();
        freeCompanyUI.m_BossHpBar.Value = (float)_hp / (float)_maxHp;

        FreeCompanyData data = get_FreeCompanyData(_index);

        if (data != null) {
            data.currentHp = _hp;
        }
    }

    /// <summary>
    /// Linear search. Returns the first round with a matching index, or null.
    /// </summary>
    FreeCompanyData get_FreeCompanyData(int _index) {
        for (int i = 0; i < freeCompanyList.Count; ++i) {
            if (freeCompanyList[i].freeCompayIndex == _index) {
                return freeCompanyList[i];
            }
        }

        return null;
    }

    public void reset_Boss() {
        make_Monster();
    }

    /// <summary>
    /// The five controllers are created only on the first call and reused afterwards. A slot with a
    /// list entry is initialised, with null data when the id is 0 or less. Slots past the end of
    /// the list are released and their icons cleared.
    /// </summary>
    public void make_HeroTeam() {
        if (m_HeroConList.Count <= 0) {
            for (int i = 0; i < 5; ++i) {
                m_HeroConList.Add(new FreeCompanyUnitController());
            }
        }


        for (int i = 0; i < 5; ++i) {
            UnitData data = null;

            if (freeCompanyUnitList.Count > i && freeCompanyUnitList[i] > 0) {
                data = UserMain.instance.get_UnitData(freeCompanyUnitList[i]);
            }

            if (freeCompanyUnitList.Count > i) {
                m_HeroConList[i].init_Hero(data, i);
                freeCompanyUI.ingameUnitList[i].set_FreeCompanyInGameUnitIcon(data, i);
            }
            else {
                m_HeroConList[i].release_Hero();
                freeCompanyUI.ingameUnitList[i].set_FreeCompanyInGameUnitIcon(null, i);
            }
        }
    }

    /// <summary>
    /// Tears down the global in-game systems first, then this manager's controllers, items and
    /// counters. The round list and unit list are kept.
    /// </summary>
    public void set_CompanyRelease() {
        CameraManager.instance.LookAtFinish();
        CameraManager.instance.cancleFocusing();

        InGameItemManager.instance.Release();
        UnitManager.instance.release_Unit();
        AssetManager.instance.releaseAllFxSound();
        UnitPoolManager.instance.releasePool();
        EffectManager.instance.release_InGameEffect();
        CameraManager.instance.endBattle();
        CastleManager.instance.releaseMap();

        monsterCon.release_Monster();

        for (int i = 0; i < heroConList.Count; ++i) {
            heroConList[i].release_Hero();
        }

        rewardItemList.Clear();
        itemManager.Release();

        totalTapDamage = 0;
        m_nRewardIndex = 0;
        m_bSendReward = false;

        Main.instance.memoryGC();
    }

    void update_CompanyInit() {

    }

    void update_CompanyLoadMap() {

    }

    /// <summary>
    /// If the selected round is the last one and has already been rewarded, battle setup still runs
    /// (UI, boss, heroes) and the state then switches to AllClear at once, so the team appears
    /// victorious without fighting. Requires a non-empty round list.
    /// </summary>
    void update_CompanyLoadUnit() {
        if(instance.freeCompanyList[instance.freeCompanyList.Count-1].freeCompayIndex == instance.selectFreeCompanyData.freeCompayIndex && instance.selectFreeCompanyData.bGetItem)
        {
            set_FreeCompanyState(FreeCompanyState.FreeCompanyBattle);
            set_FreeCompanyState(FreeCompanyState.AllClear);
        }
        else
            set_FreeCompanyState(FreeCompanyState.FreeCompanyBattle);
    }

    /// <summary>
    /// True only while the boss is dead and its reward has not been collected.
    /// </summary>
    bool check_DropItem() {
        return (selectFreeCompanyData.currentHp <= 0 && !selectFreeCompanyData.bGetItem);
    }

    /// <summary>
    /// On a press, a touched drop item flies to its UI icon. The same press also counts as a tap on
    /// the boss unless it is over a UI element. Heroes, monster, items and DPS then update every
    /// frame.
    /// </summary>
    void update_CompanyBattle() {

        if (Input.GetMouseButtonDown(0)) {
            GameObject obj = check_TouchDropItemObj();

            if(obj != null)
            {
                FreeCompanyItemCon itemCon = obj.GetComponent<FreeCompanyItemCon>();
                itemCon.move_UIIcon(0);
            }

            if (!CameraManager.instance.checkUIEvent(Input.mousePosition)) {

                set_TouchDamage();
            }
        }

        for (int i = 0; i < heroConList.Count; ++i) {
            heroConList[i].UpdateBattleHero();
        }

        monsterCon.UpdateBattleMon();

        itemManager.Update();

        updateDps();
    }

    float accum = 0f;
    float dpsRunTime = 0f;

    float m_fPreNear = 0f;
    float m_fPreFar = 0f;

    float leftRunTime = 0f;

    /// <summary>
    /// Last displayed DPS. While it is 0, the remaining-time text and alarm are not updated.
    /// </summary>
    int tempDps = 0;

    TimeSpan tempTs;
    /// <summary>
    /// Two independent timers. Subtracting the interval instead of zeroing it carries extra time
    /// into the next window. Every second, DPS = hero DPS + window tap damage / 1; hero DPS 150
    /// plus 30 tap damage shows 180.
    /// </summary>
    private void updateDps() {
        dpsRunTime += Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;

        if (dpsRunTime >= refreshTime) {
            dpsRunTime -= refreshTime;

            tempDps = (int)(get_HeroDPS() + (dpsTapDamage / refreshTime));
            freeCompanyUI.m_DpsTextNum.text = tempDps.ToString();

            dpsTapDamage = 0;
        }


        leftRunTime += Time.deltaTime;
        if (leftRunTime >= refreshLeftTime)
        {
            leftRunTime -= refreshLeftTime;
            
            if (tempDps > 0)
            {

                

                // Remaining seconds use hero DPS only and ignore taps, truncated to whole seconds.
                // For example, 9000 HP at 150 DPS gives 60 seconds, shown as 0 hours, 1 minute, 0
                // seconds, with hours padded only below 10.
                int _min = (int)(instance.selectFreeCompanyData.currentHp / get_HeroDPS());
                if (_min < 0)
                    _min = 0;
                tempTs = new TimeSpan(0, 0, _min);

                int tempHour = (int)tempTs.TotalHours;

                instance.freeCompanyUI.m_LeftTimeText.text = string.Format(TextData.TimeInfoText, tempHour < 10? tempHour.ToString(TextData.TimeNumFormat): tempHour.ToString(), tempTs.Minutes.ToString(TextData.TimeNumFormat), tempTs.Seconds.ToString(TextData.TimeNumFormat));
 

                // A positive estimate replaces the alarm time with now plus the remaining time,
                // overriding the reset time set on entry.
                if (tempTs.TotalMilliseconds > 0)
                {

                    checkTimeData = TimeManager.instance.Now + tempTs;
                }
            }
            
        }

        
        
    }

    /// <summary>
    /// Sum of DPS over hero slots that hold unit data. Empty slots add nothing.
    /// </summary>
    public float get_HeroDPS()
    {
        float damage = 0f;

        for (int i = 0; i < heroConList.Count; ++i)
        {
            if (heroConList[i] != null && heroConList[i].unitData != null)
            {
                damage += heroConList[i].DPS;
            }
        }
        return damage;
    }

    /// <summary>
    /// Casts a ray up to 2000 units from the pointer and returns the first hit in the returned
    /// array tagged as a drop item, or null.
    /// </summary>
    GameObject check_TouchDropItemObj() {
        Ray ray = CameraManager.instance.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] HitResult = Physics.RaycastAll(ray, 2000f);

        for (int i = 0; i < HitResult.Length; ++i) {
            if (HitResult[i].transform.tag.CompareTo(TextData.DROPITEM) == 0) {
                return HitResult[i].transform.gameObject;
            }
        }

        return null;
    }

    void update_CompanyReward() {

    }

    /// <summary>
    /// Items keep animating. Once runTime passes dropTime (2 s), the result screen opens.
    /// </summary>
    void update_DropItem() {
        itemManager.Update();
        runTime += Time.deltaTime;

        if (runTime > dropTime) {
            set_FreeCompanyState(FreeCompanyState.ShowResult);
        }

    }

    /// <summary>
    /// Each loaded hero keeps animating and is switched to WIN once; later frames leave it there.
    /// Items keep updating.
    /// </summary>
    void update_CompanyAllClear() {
        for (int i = 0; i < heroConList.Count; ++i) {
            if (heroConList[i] != null && heroConList[i].unitData != null && heroConList[i].bLoadCom) {
                heroConList[i].UpdateAni();

                if (heroConList[i].aniState != AniState.WIN) {
                    heroConList[i].set_AniState(AniState.WIN);
                }

            }
        }

        itemManager.Update();

    }

    /// <summary>
    /// Marks the round as rewarded and announces the kill with its grade. It clears tap damage,
    /// which was already sent with the request. UserInfo is read as money type → (money number →
    /// count) to update balances.
    /// </summary>
    void Receive_CompanyReward(Dictionary<string, object> _data) {
        selectFreeCompanyData.bGetItem = true;
        NetSockets.instance.Send_ChtNtcSht(ChtNtcKind.FRECMY_KILL, selectFreeCompanyData.monGradeNum);

        totalTapDamage = 0;

        m_ResultItemDic.Clear();

        Dictionary<string, object> jsonDic = JsonDecode.toDic(JsonKey.UserInfo, _data);

        var iter = jsonDic.GetEnumerator();

        int moenyType = 0;
        int moneyNo = 0;
        int itemIndex = 0;
        long count = 0;

        while (iter.MoveNext()) {
            moenyType = Convert.ToInt32(iter.Current.Key);
            var iter2 = ((Dictionary<string, object>)iter.Current.Value).GetEnumerator();

            while (iter2.MoveNext()) {
                moneyNo = Convert.ToInt32(iter2.Current.Key);
                count = Convert.ToInt64(iter2.Current.Value);

                UserMain.instance.updateSeverPoint((MoneyType)moenyType, moneyNo, count);
            }
        }

        // Each log entry is [item index, money type, money number, count]. For example, [3, 1, 7,
        // 500] adds (1, 7, 500) under key 3, to the round's drop history (count cast to int), and
        // to the flat reward list.
        List<object> jsonList = JsonDecode.toList(JsonKey.Log, _data);
        List<object> jsonList2 = null;

        for (int i = 0; i < jsonList.Count; i++) {
            jsonList2 = (List<object>)jsonList[i];
            itemIndex = Convert.ToInt32(jsonList2[0]);
            moenyType = Convert.ToInt32(jsonList2[1]);
            moneyNo = Convert.ToInt32(jsonList2[2]);
            count = Convert.ToInt64(jsonList2[3]);

            if (!m_ResultItemDic.ContainsKey(itemIndex)) {
                m_ResultItemDic.Add(itemIndex, new List<GetItemData>());
            }

            m_ResultItemDic[itemIndex].Add(new GetItemData((MoneyType)moenyType, moneyNo, count));

            selectFreeCompanyData.add_DropItemHisData((MoneyType)moenyType, moneyNo, (int)count);

            rewardItemList.Add(new GetItemData((MoneyType)moenyType, moneyNo, count));
        }

        set_FreeCompanyState(FreeCompanyState.DropItem);
    }

    /// <summary>
    /// Sends the collected tap damage with the reward flag false and no callback, then zeroes it so
    /// the same damage is not sent twice.
    /// </summary>
    public void Send_TapDamage() {
        NetManager.instance.Send_FreCmyRwd(selectFreeCompanyData.freeCompayIndex, false, totalTapDamage, null);
        totalTapDamage = 0;
    }

    public void set_FreeCompanyPushTime(DateTime _time) {
        UserMain.instance.freeCompanyComTime = _time;
    }

    /// <summary>
    /// Uses hero DPS truncated to an int. When it is zero, or the boss is dead or missing, the push
    /// time is cleared to MinValue. Otherwise it is now plus HP / DPS seconds: 1000 HP at DPS 33.7
    /// becomes 1000 / 33, which is 30 seconds.
    /// </summary>
    public void set_FreeCompanyPushTime() {
        float maxDamage = (int)get_HeroDPS();

        if (maxDamage <= 0) {
            set_FreeCompanyPushTime(DateTime.MinValue);
        }
        else if (selectFreeCompanyData != null && selectFreeCompanyData.currentHp > 0) {
            int time = (int)((float)selectFreeCompanyData.currentHp / maxDamage);

            set_FreeCompanyPushTime(TimeManager.instance.Now.AddSeconds(time));
        }
        else {
            set_FreeCompanyPushTime(DateTime.MinValue);
        }
    }

    /// <summary>
    /// Skips the tap when tap damage is 0. Otherwise it spawns a hit effect within 15 units of the
    /// boss and plays the first hero's attack unless it is already attacking. A 5% crit multiplies
    /// damage by 50 (tap damage 40 becomes 2000). The damage value returned by the monster is what
    /// gets added to both totals.
    /// </summary>
    void set_TouchDamage() {
        if (get_TapDamage() <= 0) {
            return;
        }

        UnityEngine.Object.Instantiate(EffectManager.instance.getEffect(TextData.HitEffectPath(false, EffectManager.Tap_fx)), monsterCon.get_EffectPos() + UnityEngine.Random.insideUnitSphere * 15f, Quaternion.identity);

        if (heroConList[0] != null && heroConList[0].unitData != null && heroConList[0].bLoadCom && heroConList[0].aniState != AniState.ATTACK) {
            heroConList[0].attack.reset_Attack();
            heroConList[0].set_AniState(AniState.ATTACK);
            heroConList[0].attack.set_Attack(false);
        }

        float damage = get_TapDamage();
        bool bCri = false;
        if (UnityEngine.Random.Range(1, 101) <= m_CriPer) {
            damage *= m_fCriMultipleValue;
            bCri = true;
        }

        int temp = monsterCon.set_Damage((int)damage, bCri, true);

        totalTapDamage += temp;
        dpsTapDamage += temp;

        SoundManager.instance.playFxSound(SoundIndex.Company_Tap);
    }

    public void set_HeroDamage(int _damage) {
        monsterCon.set_Damage(_damage);
    }

    /// <summary>
    /// An already rewarded last round goes to AllClear; any other death requests the reward.
    /// </summary>
    public void set_BossDie() {
        if(selectFreeCompanyData.bGetItem && selectFreeCompanyData.freeCompayIndex == freeCompanyList[freeCompanyList.Count - 1].freeCompayIndex)
        {
            set_FreeCompanyState(FreeCompanyState.AllClear);
        }
        else
        {
            set_FreeCompanyState(FreeCompanyState.SendFreeCompanyReward);
        }
    }

    /// <summary>
    /// Fixed placeholder shown in the DPS text when battle starts, until the first one-second
    /// refresh.
    /// </summary>
    int get_Dps() {
        return 1;
    }

    int get_TapDamage() {
        return get_TotalTapDamage();
    }

    int get_HeroDamage(int _index) {
        if (heroConList.Count > _index && heroConList[_index] != null && heroConList[_index].unitData != null) {
            return heroConList[_index].attackDamage;
        }

        return 0;
    }

    int get_HeroTapDamage(int _index) {
        if (heroConList.Count > _index && heroConList[_index] != null && heroConList[_index].unitData != null) {
            return heroConList[_index].tapDamage;
        }

        return 0;
    }

    /// <summary>
    /// Sums tapDamage over heroes with unit data, then halves with integer division, e.g. 15 + 20 =
    /// 35 gives 17.
    /// </summary>
    int get_TotalTapDamage() {
        int totalDamage = 0;

        for (int i = 0; i < heroConList.Count; ++i) {
            if (heroConList[i] != null && heroConList[i].unitData != null) {
                totalDamage += heroConList[i].tapDamage;
            }
        }


        return totalDamage / 2;
    }

    /// <summary>
    /// In AllClear, shows time until reset in the largest non-zero unit (days, then hours, then
    /// minutes), or a fixed text once reset time has passed. Otherwise it shows rounds left as list
    /// count minus selected index, e.g. 10 − 4 = 6.
    /// </summary>
    void set_RaidResetBtn() {
        freeCompanyUI.m_AllClearObj.SetActive(freeCompanyState == FreeCompanyState.AllClear);
        freeCompanyUI.m_LeftCountObj.SetActive(freeCompanyState != FreeCompanyState.AllClear);

        if (freeCompanyState == FreeCompanyState.AllClear) {

            if (TimeManager.instance.Now > m_ResetTimeData) {
                freeCompanyUI.m_ResetCountText.text = TextData.FreeCompanyText[12];
            }
            else {
                TimeSpan ts = m_ResetTimeData - TimeManager.instance.Now;

                string time = null;

                if (ts.Days > 0) {
                    time = string.Format(TextData.StatInfoText[7], ts.Days, TextData.TimeText[8]);
                }
                else if (ts.Hours > 0) {
                    time = string.Format(TextData.StatInfoText[7], ts.Hours, TextData.TimeText[9]);
                }
                else {
                    time = string.Format(TextData.StatInfoText[7], ts.Minutes, TextData.TimeText[10]);
                }

                freeCompanyUI.m_ResetCountText.text = string.Format(TextData.FreeCompanyText[6], time);
            }

        }
        else {
            freeCompanyUI.m_ResetCountText.text = ((freeCompanyList.Count) - (selectFreeCompanyData.freeCompayIndex )).ToString();
        }
    }

    #region 인게임 UI
    /// <summary>
    /// Fills boss HP, name and icon, stat labels, and the five hero icons. The unit table key is
    /// monIndex / 10 with integer division, so 1234 looks up 123. The monster icon is created once
    /// and cached on the UI.
    /// </summary>
    public void set_FreeCompanyInGameUI() {

        freeCompanyUI.m_BossHpText.text = selectFreeCompanyData.currentHp.ToString();
        freeCompanyUI.m_BossHpBar.Value = (float)selectFreeCompanyData.currentHp / (float)selectFreeCompanyData.maxHp;

        int _index = selectFreeCompanyData.monIndex / 10;

        UnitTableData data = TableDataManager.instance.get_UnitTable(_index);

        freeCompanyUI.m_BossNameText.text = data.name;

        if (freeCompanyUI.freeCompanyMonIcon == null) {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ListItem/FreeCompanyMonIcon")) as GameObject;
            obj.transform.parent = freeCompanyUI.m_MonIconTr;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            freeCompanyUI.freeCompanyMonIcon = obj.GetComponent<FreeCompanyMonIcon>();
        }

        freeCompanyUI.freeCompanyMonIcon.set_UnitData(_index, selectFreeCompanyData.monGradeNum);


        set_RaidResetBtn();




        freeCompanyUI.m_TapAttackText.text = TextData.TownText[11];
        freeCompanyUI.m_TapAttackNumText.text = get_TapDamage().ToString();

        freeCompanyUI.m_HeroAttackText.text = TextData.TownText[12];

        freeCompanyUI.m_DpsText.text = TextData.TownText[13];
        freeCompanyUI.m_DpsTextNum.text = get_Dps().ToString();

        for (int i = 0; i < 5; ++i) {
            if (freeCompanyUnitList.Count > i && freeCompanyUnitList[i] != 0) {
                set_InGameUnitIcon(i, UserMain.instance.get_UnitData(freeCompanyUnitList[i]));
            }
            else {
                set_InGameUnitIcon(i, null);
            }
        }
    }

    void set_ChangeUnit() {
        UIManager.instance.addUIMenu(UI_InfoType.SelectFreeCompanyHero, null);
    }

    /// <summary>
    /// The first call creates all five icons under the hero icon anchors and wires each click to
    /// open hero selection. It also registers the first icon with the tutorial. Every call then
    /// updates the requested slot.
    /// </summary>
    void set_InGameUnitIcon(int _index, UnitData _data) {
        if (freeCompanyUI.ingameUnitList.Count <= 0) {
            UnityEngine.Object obj = Resources.Load("UI_RH/InGameUI/FreeCompanyInGameUnitIconObj");
            for (int i = 0; i < 5; ++i) {
                GameObject clone = UnityEngine.Object.Instantiate(obj) as GameObject;
                FreeCompanyInGameUnitIconObj uiIcon = clone.GetComponent<FreeCompanyInGameUnitIconObj>();
                uiIcon.m_Btn.OnClick += new Action(set_ChangeUnit);
                uiIcon.transform.parent = freeCompanyUI.m_HeroIconTrArr[i].transform;
                uiIcon.transform.localScale = Vector3.one;
                uiIcon.transform.localPosition = Vector3.zero;
                freeCompanyUI.ingameUnitList.Add(uiIcon);
            }
            TutoManager.instance.BtnAdd(46, freeCompanyUI.ingameUnitList[0].m_Btn.gameObject);
        }

        freeCompanyUI.ingameUnitList[_index].set_FreeCompanyInGameUnitIcon(_data, _index);
    }
    #endregion 인게임 UI

    /// <summary>
    /// Scans from index 1, so the first round is never chosen by the scan, and picks the first
    /// round not yet rewarded. If all are rewarded, it falls back to the last round. Expects a
    /// non-empty list.
    /// </summary>
    void set_CurrentRound() {
        m_SelectFreeCompanyData = null;

        for (int i = 1; i < freeCompanyList.Count; ++i) {
            if (!freeCompanyList[i].bGetItem) {
                m_SelectFreeCompanyData = freeCompanyList[i];
                break;
            }
        }

        if (m_SelectFreeCompanyData == null) {
            m_SelectFreeCompanyData = freeCompanyList[freeCompanyList.Count - 1];
        }
    }

    /// <summary>
    /// Rebuilds the rounds from the server dictionaries, then reselects the current round.
    /// </summary>
    public void Recieve_FreeCompanyLst(List<object> roundList) {
        freeCompanyList.Clear();

        for (int i = 0; i < roundList.Count; ++i) {
            Dictionary<string, object> data = (Dictionary<string, object>)roundList[i];
            freeCompanyList.Add(new FreeCompanyData(data));
        }

        set_CurrentRound();
    }

    /// <summary>
    /// Loads rounds, hero unit ids and the reset time. The alarm time starts as the reset time
    /// until updateDps predicts a kill time.
    /// </summary>
    public void Receive_FreeCompanyEnter(Dictionary<string, object> _data) {
        List<object> roundLst = JsonDecode.toList(JsonKey.FreCmyLst, _data);
        Recieve_FreeCompanyLst(roundLst);

        freeCompanyUnitList.Clear();
        List<object> unitList = JsonDecode.toList(JsonKey.MonLst, _data);
        for (int i = 0; i < unitList.Count; ++i) {
            freeCompanyUnitList.Add(Convert.ToInt32(unitList[i]));
        }

        m_ResetTimeData = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.FreCmyRstTime, _data));

        instance.checkTimeData = m_ResetTimeData;

        set_CurrentRound();
    }

    /// <summary>
    /// In battle or all-clear, it flushes tap damage, saves the push time, releases the scene and
    /// leaves the mode. While a reward request is pending and no connection is in progress, it only
    /// backs out of the top UI. Other states ignore the back action.
    /// </summary>
    public void back_FreeCompany() {
        
        if (m_FreeCompanyState == FreeCompanyState.FreeCompanyBattle || m_FreeCompanyState == FreeCompanyState.AllClear) {
            Send_TapDamage();
            set_FreeCompanyPushTime();
            set_FreeCompanyState(FreeCompanyState.ReleaseFreeCompany);
            
            Main.instance.set_State(MainState.EndGame);
        }
        else if (m_FreeCompanyState == FreeCompanyState.SendFreeCompanyReward && !NetManager.instance.bConnecting) {
                UIManager.instance.TouchBackUIBtn();
        }

    }

    /// <summary>
    /// Saves and hides the current UI behind the loading screen before opening the in-game UI for
    /// this mode.
    /// </summary>
    public void startFreeCompany() {
        UIManager.instance.save_UI();
        UIManager.instance.showLoading(true);
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.release_AllUI();
        
        UIManager.instance.addUIMenu(UI_InfoType.InGameFreeCompanyUI_2, null);
    }


}
