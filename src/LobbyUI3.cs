/*
 * Runs the lobby screen: it wires the lobby and event buttons, shows and lays out event and
 * package buttons from manager state, and drives the 3D lobby map with its dungeon buttons and
 * other players' units. BringIn loads the lobby map (ID 1) when needed, and checkLoadingEnd polls
 * until the map exists, then requests lobby positions, plays the camera animation, shows a first
 * popup and builds the twelve dungeon buttons. Each frame, Update runs BtnTouch_Update, which
 * calls UpdateUnitCheck; that syncs unit objects with LobbyManager whenever its ChangeFlag is set.
 * Tapping a map building sends the player's unit toward it, may fetch server data, tweens the
 * camera and opens the matching UI in openUI. backPopUp tears the map, units and chat subscription
 * down again.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyUI3 : UIBase
{
    public tk2dUIItem m_SubBtnRanking;
    public tk2dUIItem m_SubBtnTap;

    public tk2dUIItem m_StoryBtn;
    public tk2dUIItem m_CounterAttackBtn;
    public tk2dTextMesh TxtCntAtkLevel;
    public GameObject CntAtkLockObj;

    public tk2dUIItem m_DailyEventBtn;
    public tk2dUIItem m_SpecialEventBtn;

    public tk2dUIItem m_Challenge7Btn; // 채링지 7일 이벤트
    public tk2dUIItem m_ComBackUserBtn; // ComeBackUserReward 이벤트

    public tk2dUIItem m_PackageEvent1Btn;
    public tk2dUIItem m_PackageEvent2Btn;
    public tk2dSprite m_PackageEvent2BtnImg;

    public tk2dUIItem m_BroBtn;
    public tk2dUIItem m_GrowBtn;
    public tk2dUIItem m_UpEvtBtn;

    public tk2dUIItem m_MoreGamesBtn;
    public tk2dUIItem m_OverlapPackage;
    public tk2dUIItem m_NewsBtn;
    public tk2dUIItem m_SocialShareBtn;
    /// <summary>
    /// Chat messages whose text begins with this prefix are skipped by Recv_Chat and never shown as
    /// speech bubbles.
    /// </summary>
    public const string StartColor = "<color=#";
    public tk2dUIItem m_StgRequestBtn;
    public GameObject m_StgRequestAlarm;

    // Dungeon 으로 옮길것
    public GameObject m_eventMenuAlarm;
    /// <summary>
    /// These alarm badges are set in BringIn from the managers' current state; m_eventMenuAlarm is
    /// on when either the Bro or the Daily alarm is on.
    /// </summary>
    public GameObject m_DailyEventAlarm;
    public GameObject m_SpecialEventAlarm;
    public GameObject m_ChallengeAlarm;
    public GameObject m_TapAlarm;
    public GameObject m_BroAlarm;
    public GameObject m_GrowEventAlarm;

    /// <summary>
    /// Local positions of the sliding event panel. OnEnable snaps the panel to the closed one, and
    /// OpenEventUI tweens between the two.
    /// </summary>
    Vector3 m_EvtUIOpenPos = new Vector3(111f, -200f, 0f);
    Vector3 m_EvtUIClosePos = new Vector3(-132f, -200f, 0f);

    public tk2dUIItem EventUIOpenBtn;
    public Transform EventUIArrowTrans;
    public GameObject EventUIOpenObj;

    /// <summary>
    /// Whether the sliding event panel is open. It also sets the arrow's x scale: -1 when open, 1
    /// when closed.
    /// </summary>
    bool m_bEventUIOpen;

    public bool EventUIOpen
    {
        get { return m_bEventUIOpen; }
    }

    public GameObject m_LeftBtnObj;

    // 세계지도 오브젝트들
    Dictionary<long, LobbyUnit> UnitobjDic = new Dictionary<long, LobbyUnit>();
    /// <summary>
    /// Ground decal effects under lobby units, keyed by user ID like UnitobjDic. ReleaseUnit
    /// destroys the effect but leaves the key mapped to null.
    /// </summary>
    Dictionary<long, GameObject> unitBotEffectDic = new Dictionary<long, GameObject>();

    /// <summary>
    /// Asset load state keyed by the asset index as a string. A missing key means the asset was
    /// never requested, false means a load is pending, and true means the prefab is loaded and may
    /// be instantiated.
    /// </summary>
    Dictionary<string, bool> unitAssetNames = new Dictionary<string, bool>();
    public Transform unitParentTrans;

    int[] unitIdList = new int[5];
    public tk2dUIItem GamecenterBtn;
    public tk2dUIItem ArchiveBtn;
    /// <summary>
    /// Toggled by the Game Center button to show or hide the achievements button.
    /// </summary>
    bool m_bArchiveIcon;

    /// <summary>
    /// Set once checkLoadingEnd finishes. Later BringIn calls can then run check_FirstPopup
    /// directly instead of waiting for the map.
    /// </summary>
    bool m_bLoadCom;
    public Transform[] unitPos;

    /// <summary>
    /// Assigned true immediately before the test in OnEnable, so every enable starts
    /// checkLoadingEnd.
    /// </summary>
    bool checkEnableLoadingEnd = false;
    /// <summary>
    /// Set by backPopUp when the lobby is left. Recv_Chat and unitLoadCompleteDel check it to
    /// ignore callbacks that arrive afterwards.
    /// </summary>
    bool DeleteFlag = false;

    public UILobbyToDoList uiLobbyToDoList;
    #region XMasTree Gacha
    public tk2dUIItem BtnXMasGacha;
    #endregion

    /// <summary>
    /// Snapshots taken in BringIn to decide whether event data needs a refresh.
    /// </summary>
    DateTime refTime;
    DateTime curTime;

    bool m_bOpenNew;
    /// <summary>
    /// False until the first camera animation has played. checkLoadingEnd plays the Round1 camera
    /// animation the first time and Battle1 after that.
    /// </summary>
    bool m_bAniPlay;

    #region  Challenge
    Vector3 ChallengeBtnPos = new Vector3(-70f, -44f, -1f);

    #endregion

    /// <summary>
    /// 이벤트 아이콘따라서 버튼옆에 이미지 표시하기
    /// </summary>
    Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

    /// <summary>
    /// Subscribes every lobby button's click handler, registers four buttons as tutorial targets
    /// and initialises the to-do list with this screen. The handlers are attached once here, not on
    /// each BringIn.
    /// </summary>
    void Start()
    {
        //이벤트
        m_SubBtnRanking.OnClick += RankingUI;
        m_SubBtnTap.OnClick += TapInfoUI;
        m_DailyEventBtn.OnClick += DailyEvent;
        m_Challenge7Btn.OnClick += Challenge7BtnUI;
        m_ComBackUserBtn.OnClick += ComeBackUserRewardUI;
        m_SpecialEventBtn.OnClick += SpecialEventUI;
        m_PackageEvent1Btn.OnClickUIItem += PackageEventBtnUI;
        m_PackageEvent2Btn.OnClick += OnClick_MonthPackage;
        m_OverlapPackage.OnClick += OverlapPackageEventBtnUI;
        EventUIOpenBtn.OnClick += OpenEventUI;
        m_NewsBtn.OnClick += OpenNewsUI;
        m_StoryBtn.OnClick += StoryBtnUI;

        m_CounterAttackBtn.OnClick += CounterAttackBtnUI;
        // Runs once at start; after that, Update re-runs it only when UIManager raises
        // RefreshCntAtkLevel.
        RefreshCntAtkLock();

        m_BroBtn.OnClick += BroBtnUI;
        m_GrowBtn.OnClick += GrowBtnUI;
        m_UpEvtBtn.OnClick += UpEvtBtnUI;

        m_MoreGamesBtn.OnClick += MoreGamesBtn;
        GamecenterBtn.OnClick += Touch_GameCenterBtn;
        ArchiveBtn.OnClick += Touch_ArchiveBtn;

        BtnXMasGacha.OnClick += OnClick_XMasGacha;

        // The share button is hidden, but its handler is still attached, so it works if something
        // else activates it.
        m_SocialShareBtn.gameObject.SetActive(false);
        m_SocialShareBtn.OnClick += Touch_SocialShareBnt;

        m_StgRequestBtn.OnClick += TouchStgRequestBtn;

        // 튜토리얼에 버튼연결
        TutoManager.instance.BtnAdd(TutoBtnKind.MENU_1_SecondBtn, m_StoryBtn.gameObject);
        TutoManager.instance.BtnAdd(TutoBtnKind.MENU_1_ThirdBtn, m_SubBtnTap.gameObject);
        TutoManager.instance.BtnAdd(TutoBtnKind.MENU_1_FourthBtn, m_BroBtn.gameObject);
        TutoManager.instance.BtnAdd(TutoBtnKind.MENU_1_FifthBtn, EventUIOpenBtn.gameObject);

        // 투두리스트 버튼초기화
        uiLobbyToDoList.Init(this);
    }

    /// <summary>
    /// Shows the counter-attack lock overlay while the player is below level 40, and fills the lock
    /// label with the value 40 through a format string. CounterAttackBtnUI uses the same threshold
    /// to refuse entry.
    /// </summary>
    void RefreshCntAtkLock()
    {// 40레벨 전
        TxtCntAtkLevel.text = string.Format(TextData.StatInfoText[16], 40);

        if (UserMain.instance.playerLv < 40)
        {
            CntAtkLockObj.SetActive(true);
        }
        else
        {
            CntAtkLockObj.SetActive(false);
        }
    }

    /// <summary>
    /// Each time the object is enabled, this starts the map polling coroutine and resets the event
    /// panel to closed without animation. The arrow scale is set to match, so the panel and arrow
    /// agree when the panel is later toggled.
    /// </summary>
    void OnEnable()
    {
        checkEnableLoadingEnd = true;
        if (checkEnableLoadingEnd)
        {
            StartCoroutine(checkLoadingEnd());
        }

        m_bEventUIOpen = false;
        EventUIOpenObj.transform.localPosition = m_EvtUIClosePos;
        EventUIArrowScale.x = m_bEventUIOpen ? -1f : 1f;
        EventUIArrowTrans.localScale = EventUIArrowScale;
    }

    /// <summary>
    /// Plays a one-shot effect on the Challenge7 button, pops it to double size in front (z -20)
    /// and then bounces its scale back to 1 over one second. The Trans parameter matches the
    /// callback shape used by TransManager, as in openUI.
    /// </summary>
    public void ChallenageTransDel(Trans _trans)
    {
        EffectManager.instance.addUIOneShotEffect("HorizonEffect", m_Challenge7Btn.transform, new Vector3(0f, 0f, -10f));

        Vector3 _pos = m_Challenge7Btn.transform.localPosition;

        m_Challenge7Btn.transform.localScale = Vector3.one * 2;
        m_Challenge7Btn.transform.localPosition = new Vector3(_pos.x, _pos.y, -20f);

        TransManager.instance.Get(m_Challenge7Btn.gameObject, true).Scale.Init();
        TransManager.instance.Get(m_Challenge7Btn.gameObject, true).Scale.set(Vector3.one, 1f, new EasingFunction(TransType.easeInBounce));
    }

    /// <summary>
    /// Called whenever the lobby becomes the active UI. It makes sure the lobby map (ID 1) is
    /// loaded, then recomputes the visibility, badges and positions of every event button,
    /// refreshes time-based event data, and attaches the chat handler once. When the map is already
    /// present, the camera is only moved back to its lobby transform.
    /// </summary>
    public override void BringIn()
    {
        base.BringIn();

        // When another map is loaded (for example after a battle), the battle camera is ended and
        // the map released before map 1 is loaded. Loading stays visible until checkLoadingEnd
        // hides it.
        if (CastleManager.instance.nowMapID != 1)
        {
            UIManager.instance.showLoading(true);
            CameraManager.instance.endBattle();
            CastleManager.instance.releaseMap();

            // 로비 로딩
            CastleManager.instance.LoadMap(1);

            // On the first BringIn, m_bInit is still false, and the coroutine started by OnEnable
            // does the waiting. Later visits start it here.
            if (m_bInit)
            {
                StartCoroutine(checkLoadingEnd());
            }
        }
        else if (CastleManager.instance.isMapInfo())
        {
            CameraManager.instance.setMainCameraTrans(CastleManager.instance.MapCameraTrans(GameData.MapCameraTransNo));
        }

        // Clears the touch lock that RunUIOpenAni set before leaving the lobby, so map buttons
        // respond again. The lock overlay object is not touched here.
        m_bTouchLock = false;

        UIManager.instance.SetTopUserKind(TopUIType.Default);
        UIManager.instance.hide_BotBtn(false);
        UIManager.instance.BotUiCont.update_ListButton();
        UIManager.instance.BotUiCont.check_UnitAlarm();

        // The daily alarm is updated only when login-day mission data exists; otherwise it keeps
        // its previous state.
        if (MissionManager.instance.getLoginDayMissionData() != null)
        {
            m_DailyEventAlarm.SetActive(MissionManager.instance.getLoginDayMissionData().sta == MissionSta.Clear);
        }
        m_SpecialEventAlarm.SetActive(EventManager.instance.check_NewEvent());

        m_TapAlarm.SetActive(TapManager.instance.isTapAlram);
        m_BroAlarm.SetActive(BroManager.instance.check_BroReward());
        SoundManager.instance.PlayBgm(SoundIndex.BGM_Main);

        // The Challenge7 button shows only while Challenge7 missions exist. When it is hidden, the
        // Game Center button moves to its world position to fill the gap.
        bool _visibleChallenge7Btn = (MissionManager.instance.get_MissionList(MissionType.Challenge7).Count > 0);
        m_Challenge7Btn.gameObject.SetActive(_visibleChallenge7Btn);
        if (_visibleChallenge7Btn)
        {
            m_ChallengeAlarm.SetActive(MissionManager.instance.onChallengeAlram);
        }
        else
        {
            GamecenterBtn.transform.position = m_Challenge7Btn.transform.position;
        }
        #region Event 
        bool _visibleComeBackUserBtn = (MissionManager.instance.get_MissionList(MissionType.ComeBackUserReward).Count > 0);
        m_ComBackUserBtn.gameObject.SetActive(_visibleComeBackUserBtn);
        #endregion
        #region 크리스마스 가챠 버튼 
        BtnXMasGacha.gameObject.SetActive(EventManager.instance.IsPossibleXMasGacha());
        #endregion

        // Only the Hour fields are compared. For example, a refresh at 14:05 and a current time of
        // 15:01 give 14 vs 15, which triggers update_EventData. The day check below compares the
        // current day of month with the day all missions were last received.
        refTime = EventManager.instance.refreshTime;
        curTime = TimeManager.instance.Now;

        if (refTime.Hour != curTime.Hour)
        {
            EventManager.instance.update_EventData();
        }
        if (curTime.Day != MissionManager.instance.AllMissionReciveDay)
        {
            MissionManager.instance.get_AllEventData(null);
        }

        refreshValue();

        #region 레벨 관련 이벤트 효과
        bool _checkLvEvent = EventManager.instance.check_LevelEventAlarm();
        m_GrowEventAlarm.SetActive(_checkLvEvent);
        #endregion

        // dungeon 에서 사용할부분
        m_eventMenuAlarm.SetActive(m_BroAlarm.activeSelf || m_DailyEventAlarm.activeSelf);

        #region 패키지 이벤트
        // Package button 2 shows when a month package number above 0 exists and the one-time
        // package has not been bought; its icon sprite name is formatted from that package's table
        // iconNum. If package 1 is hidden, package 2 moves to x -70 to take its place.
        m_PackageEvent1Btn.gameObject.SetActive(EventManager.instance.packageEventList.Count > 0);
        m_PackageEvent2Btn.gameObject.SetActive(false);
        // 15일 이후로 생겨난 월별패키지
        int MaxNum = LevelPackageManager.instance.getLastMonthPackageNum();

        m_PackageEvent2Btn.gameObject.SetActive(MaxNum > 0 && !LevelPackageManager.instance.BuyOneTimePackege);
        if (MaxNum > 0)
        {
            LevelPackageTableData _actdata = TableDataManager.instance.get_LevelPackage(MaxNum);
            if (_actdata != null)
            {
                m_PackageEvent2BtnImg.SetSprite(TextData.FormatText(TextData.PackageIconFormat, _actdata.iconNum));
            }
        }
        if (m_PackageEvent2Btn.gameObject.activeSelf && !m_PackageEvent1Btn.gameObject.activeSelf)
        {
            Vector3 pos = m_PackageEvent2Btn.transform.localPosition;
            pos.x = -70f;
            m_PackageEvent2Btn.transform.localPosition = pos;
        }
        #endregion

        #region ubgrade event btn

        bool hasUpEvt = UserMain.instance.m_upEvtRewardList.Count > 0;
        m_UpEvtBtn.gameObject.SetActive(hasUpEvt);
        #endregion
        #region 고통마차
        bool hasOverlapped = TableDataManager.instance.List_overlap_packages.Count > 0;
        m_OverlapPackage.gameObject.SetActive(hasOverlapped);

        // left MsgGroup
        List<GameObject> objs = new List<GameObject>();
        objs.Add(m_UpEvtBtn.gameObject);
        objs.Add(m_OverlapPackage.gameObject);
        objs.Add(m_GrowBtn.gameObject);
        objs.Add(m_ComBackUserBtn.gameObject);
        // Packs the visible buttons of the left group from right to left at x = -130 - 80 * index,
        // in list order. For example, if only the overlap package and come-back buttons are
        // active, they land at x -130 and -210, and hidden buttons keep their old positions.
        int iViewBtn = 0;
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i].activeSelf)
            {
                objs[i].transform.localPosition = new Vector3(-130.0f - (float)(80 * iViewBtn), 72f, 0);
                iViewBtn++;
            }
        }
        // Before the map has finished loading, checkLoadingEnd shows the first popup instead.
        if (m_bLoadCom)
        {
            check_FirstPopup();
        }
        #endregion
        // m_bInit guards the subscription so the chat handler is added only once. backPopUp
        // removes it.
        if (!m_bInit)
        {
            NetSockets.instance.delServerMessage += Recv_Chat;
        }
        m_bInit = true;

        GuildManager.instance.check_CaptureRankReset();

        uiLobbyToDoList.RefreshMissionInfo();

        // Event indices whose icons are drawn on the story button. The second set is drawn on the
        // counter-attack button; both use 49 units up, middle-centre anchor, 0.8 scale, and the
        // shared dic_evtIconObj dictionary.
        Con_Nomal_Idx[] _arrayIdx = new Con_Nomal_Idx[] {   Con_Nomal_Idx.GENERAL_DGN_REWARD, 
                                                            Con_Nomal_Idx.ELITE_DGN_REWARD, 
                                                            Con_Nomal_Idx.GUILDOCPT_DGN_REWARD, 
                                                            Con_Nomal_Idx.ELITE_RDCHO, 
                                                            Con_Nomal_Idx.STORY_DGN_EVT_ICON};

        EventManager.instance.set_SysOpEventDicImgIcon(_arrayIdx, dic_evtIconObj, m_StoryBtn.transform, new Vector3(0, 49, -10), tk2dBaseSprite.Anchor.MiddleCenter, 0.8f);

        Con_Nomal_Idx[] _arrayIdxs = new Con_Nomal_Idx[] { Con_Nomal_Idx.ACM_DRAWITEM_SALE, Con_Nomal_Idx.ACM_DRAWITEM_PER };
        EventManager.instance.set_SysOpEventDicImgIcon(_arrayIdxs, dic_evtIconObj, m_CounterAttackBtn.transform, new Vector3(0, 49, -10), tk2dBaseSprite.Anchor.MiddleCenter, 0.8f);

        ColosseumOfBloodManager.instance.CheckResetChallengerList();
    }

    public override void refreshValue()
    {
        base.refreshValue();
    }

    /// <summary>
    /// Package-related first popups are offered only from player level 5.
    /// </summary>
    private bool check_BuyLevel()
    {
        if (UserMain.instance.playerLv < 5)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows at most one automatic popup per call, in fixed priority: Challenge7, daily attendance,
    /// grow package, level package, package event, month package, then cross banner. The GameData
    /// flags on the first three keep each of them to one showing while those flags stay set. The
    /// three package checks are called for their own side effects and do nothing else here.
    /// </summary>
    void check_FirstPopup()
    {
        if (TutoManager.instance.IsPlay) return;
        //같은 처리 (매주금요일,화요일리셋,매달1일리셋, 15)모든 이벤트 접속유도시 클라이언트처리 불가  
        //서버시점으로 주기적 default UITopPopup + 남은시간 체크 필요
        if (UserMain.instance.normalStageIndex == 0) return;

        //캐릭 뽑은 후에는 체크 안함 
        if (TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST)) return;

        // Nothing is shown while another UI that is not the lobby menu is on top.
        if (UIManager.instance.NowUiBase() != null && UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.Lobby_Menu)
        {
            return;
        }
        // The Challenge7 UI reads which mission type to show from EventPopupType, so stale entries
        // are cleared before one may be queued.
        MissionManager.instance.EventPopupType.Clear();

        if (!GameData.OpenChallengeEvent && MissionManager.instance.get_MissionList(MissionType.Challenge7).Count > 0 && MissionManager.instance.onChallengeAlram)
        {
            MissionManager.instance.EventPopupType.Enqueue(MissionType.Challenge7);
            UIManager.instance.addUIMenu(UI_InfoType.Challenge7);
            GameData.OpenChallengeEvent = true;
        }
        else if (!GameData.OpenDailyEvent && MissionManager.instance.getLoginDayMissionData() != null && MissionManager.instance.getLoginDayMissionData().sta == MissionSta.Clear)
        {//로비 입장시 단 한번 드랍다운식 이벤트 (출석체크)
            PopUpManager.instance.addPopDialog(PopUpUI.DailyEvent);
            GameData.OpenDailyEvent = true;
        }
        else if ((check_BuyLevel() && !GameData.OpenGrowPackage && UserMain.instance.check_GrowPackagePop()))
        {
            UIManager.instance.addUIMenu(UI_InfoType.GrowEventUI);
            GameData.OpenGrowPackage = true;
        }
        else if ((check_BuyLevel() && LevelPackageManager.instance.check_OpenLevelPackage()))
        {
            //레벨 패키지
        }
        else if ((check_BuyLevel() && EventManager.instance.check_PackageEventPop()))
        {
            //패키지 이벤트
        }
        else if ((check_BuyLevel() && LevelPackageManager.instance.checkMonthPackage()))
        {
            //월별 패키지
        }
        else if (PlatformManager.instance.crossList.Count > 0)
        {// 서버에 크로스 광고 정보가 있을 때 
            // Each call shows the banner popup, then removes whichever key the dictionary
            // enumeration yields first, so every lobby entry uses up one cross-list entry until
            // the list is empty.
            PopUpManager.instance.addPopDialog(PopUpUI.CrossBannerPopUp);
            Dictionary<string, string>.Enumerator e = PlatformManager.instance.crossList.GetEnumerator();
            string _key = null;
            while (e.MoveNext())
            {
                _key = e.Current.Key;
                break;
            }

            if (PlatformManager.instance.crossList.ContainsKey(_key))
            {
                PlatformManager.instance.crossList.Remove(_key);
            }
        }
    }

    /// <summary>
    /// Runs when the lobby is left through back navigation. It ends the battle camera, releases the
    /// map, all unit objects and effect sounds, sets DeleteFlag so late load and chat callbacks are
    /// ignored, and removes the chat handler.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();
        CameraManager.instance.endBattle();
        CastleManager.instance.releaseMap();
        AllDeleteUnit();

        AssetManager.instance.releaseAllFxSound();
        DeleteFlag = true;
        NetSockets.instance.delServerMessage -= Recv_Chat;
    }

    /// <summary>
    /// Queues a save form for this UI type only if none is queued yet, so repeated saves keep the
    /// first entry. The battle camera is ended either way.
    /// </summary>
    public override void Save_UI()
    {
        CameraManager.instance.endBattle();
        if (GameData.UISaveQueue.ContainsKey(m_uiInfoType))
        {
            return;
        }
        m_SaveFormData = new UISaveForm(m_uiInfoType, -1, SortType.Max, null, null, Vector3.zero, null);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }

    /// <summary>
    /// Besides the base restore, hides the loading indicator that BringIn may have shown.
    /// </summary>
    public override void Load_UI()
    {
        base.Load_UI();
        UIManager.instance.showLoading(false);
    }

    /// <summary>
    /// Delegates the level and keep-out gate to PopUpManager; the two arguments are a required
    /// level and a keep-out index.
    /// </summary>
    private bool checkMenuEnter(int nLimitLv, int nKeepOutIndex)
    {
        return PopUpManager.instance.checkMenuEnter(nLimitLv, nKeepOutIndex);
    }

    /// <summary>
    /// Opens the normal world map in scenario mode for normal dungeons after dismissing the current
    /// UI.
    /// </summary>
    void StoryBtnUI()
    {
        GameData.WorldUIData = new WorldUIData(WorldOpenType.Scenario, DungeonType.Normal);

        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.NormalWorld);
    }
    /// <summary>
    /// Below level 40, this shows a timed popup built from two formatted texts and returns. At
    /// level 40 or above, the intro is skipped only when PlayerPrefs "CntAtkIntro" holds this
    /// user's ID as a string. Int64.Parse throws if that stored string is not numeric.
    /// </summary>
    void CounterAttackBtnUI()
    {
        if (UserMain.instance.playerLv < 40)
        {
            string _lvString = string.Format(TextData.PopUpText[4], 40);
            string _popString = string.Format(TextData.StatInfoText[21], _lvString, TextData.KeepOutText[14]);

            PopUpManager.instance.addTimePopDialog(_popString);
            return;
        }

        if (PlayerPrefs.HasKey("CntAtkIntro") && Int64.Parse(PlayerPrefs.GetString("CntAtkIntro")) == UserMain.instance.UserID)
        {
            // 인트로에서 끈 경우에는 바로 들어가기
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addBotUIMenu(UI_InfoType.CounterAttack);
        }
        else
        {
            // 아니면 인트로가서 끄도록 하기
            GameObject uiObj = GameObject.Instantiate(Resources.Load("UI_RH/CounterAttackUI/UICounterAttackIntro")) as GameObject;
            // The intro prefab is instantiated from Resources and initialised; this method does
            // not open the counter-attack menu in that case.
            UICounterAttackIntro uiCounter = uiObj.GetComponent<UICounterAttackIntro>();
            uiCounter.SetInit();
        }
    }
    void DungeonBtnUI()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.DungeonMainUI);
    }

    /// <summary>
    /// The entry level comes from the normal shop's table row, with keep-out index 6, which is the
    /// same index the Market building uses.
    /// </summary>
    void StoreBtnUI()
    {
        ShopTableData shopTable = TableDataManager.instance.get_ShopTableData(ShopType.NormalShop);
        if (checkMenuEnter(shopTable.openTeamLv, 6))
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
        }
    }

    /// <summary>
    /// Players without a guild (GuildIdx 0) get the guild list; members get the guild main screen.
    /// All UI is dismissed and the top bar hidden first.
    /// </summary>
    void GuildBtnUI()
    {
        if (checkMenuEnter(20, 13))
        {
            UIManager.instance.Dismiss_AllUI();
            UIManager.instance.hide_TopUI(true);
            if (UserMain.instance.GuildIdx == 0)
            {
                UIManager.instance.addBotUIMenu(UI_InfoType.GuildList);
            }
            else
            {
                UIManager.instance.addBotUIMenu(UI_InfoType.GuildMain);
            }
        }
    }

    void MailBtnUI()
    {
        UIManager.instance.Dismiss_AllUI();
        UIManager.instance.addUIMenu(UI_InfoType.Post_Main);
    }

    void TapBtnUI()
    {
        setUIOpen(UI_InfoType.TapMainUI);
    }

    /// <summary>
    /// Shared opener for ranking, tap and bro: it dismisses the current UI and hides the top bar
    /// before adding the menu.
    /// </summary>
    void setUIOpen(UI_InfoType _type)
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.addUIMenu(_type);
    }

    void RankingUI()
    {
        setUIOpen(UI_InfoType.Ranking_Main);
    }

    void TapInfoUI()
    {
        setUIOpen(UI_InfoType.TapMainUI);
    }

    void BroBtnUI()
    {
        setUIOpen(UI_InfoType.BroUI);
    }

    /// <summary>
    /// Adds the grow event UI on top, without dismissing the lobby.
    /// </summary>
    void GrowBtnUI()
    {
        UIManager.instance.addUIMenu(UI_InfoType.GrowEventUI);
    }

    void UpEvtBtnUI()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.UpEventPopUp);
    }

    void MoreGamesBtn()
    {
        NativeBinding.shopDeveloperSiteGoogle();
    }

    void DailyEvent()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DailyEvent);
    }

    /// <summary>
    /// Opens the event list only when EventManager reports events; otherwise it shows a timed
    /// notice.
    /// </summary>
    void SpecialEventUI()
    {
        if (EventManager.instance.check_EventCount())
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.EventUI);
        }
        else
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[95]);
        }
    }

    //arrow scale 초기화
    Vector3 EventUIArrowScale = Vector3.one;

    //이벤트 창 슬라이딩
    public void OpenEventUI()
    {
        // Flips the open flag, then mirrors the arrow by setting its x scale to -1 when open and 1
        // when closed.
        m_bEventUIOpen = !m_bEventUIOpen;
        EventUIArrowScale.x = m_bEventUIOpen ? -1f : 1f;
        EventUIArrowTrans.localScale = EventUIArrowScale;

        // Tweens from the panel's current position, so toggling again mid-slide reverses smoothly
        // over 0.2 s with linear easing.
        AnimatePosition.Do(
           EventUIOpenObj, EZAnimation.ANIM_MODE.FromTo,
           EventUIOpenObj.transform.localPosition,
           m_bEventUIOpen ? m_EvtUIOpenPos : m_EvtUIClosePos,
           new EZAnimation.Interpolator(EZAnimation.linear),
           0.2f, 0.0f, null, null);

        // 투두리스트 버튼이 켜저 있으면 꺼준다.
        if (m_bEventUIOpen && UIManager.instance.IsToDoListOpen)
        {
            uiLobbyToDoList.OnClick_Open();
        }
    }

    // 공지 웹뷰 열기
    public void OpenNewsUI()
    {
        // m_bOpenNew blocks a second web view until NewCloseDel runs. The URL carries the user ID
        // and language, and the view fills the whole screen.
        if (m_bOpenNew)
        {
            return;
        }

        float _width = Screen.width;
        float _height = Screen.height;
        // The close callback is registered before the view starts, so a close event always reaches
        // NewCloseDel.
        NativeListener.instance.webCloseEventDel = NewCloseDel;
        string _url = string.Format("{0}/Info/GetNews?UserID={1}&LggCd={2}", URLData.WebServerURL, UserMain.instance.UserID, Main.instance.language);
        NativeBinding.StartWebView(_url, (int)_width, (int)_height, false, string.Empty);
        m_bOpenNew = true;
    }

    /// <summary>
    /// Called by the native layer when the news web view closes. It clears the guard and
    /// unregisters itself so later web views do not call it.
    /// </summary>
    public void NewCloseDel(string param)
    {
        m_bOpenNew = false;
        NativeListener.instance.webCloseEventDel = null;
    }

    #region 이벤트
    //로비 미리보기 이벤트(경험치,보상,골드,펫)
    //이벤트 팝업(매일리셋,매일)
    //타임딜 이벤트
    void PackageEventBtnUI(tk2dUIItem _item)
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.UI_EventPackage);
    }

    /// <summary>
    /// Reads the latest month package number again at click time; at 0 or below, nothing opens. The
    /// number is passed to the menu as its argument.
    /// </summary>
    void OnClick_MonthPackage()
    {
        // 보여주지 말아야할 패키지라면 최근 뽑은 것을 다시 얻어온다
        int MaxNum = LevelPackageManager.instance.getLastMonthPackageNum();
        if (MaxNum <= 0) return;

        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.MonthLevelPackage, (object)MaxNum);
    }

    // 할로윈 월몬 2013년 2월 인덱스
    void OnClick_Holloween()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.MonthPackage_13);
    }
    #endregion
    void OverlapPackageEventBtnUI()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.OverlapPackageUI);
    }

    /// <summary>
    /// Challenge7 and ComeBackUserReward both open the Challenge7 UI; the mission type queued in
    /// EventPopupType decides which content it shows.
    /// </summary>
    void Challenge7BtnUI()
    {
        MissionManager.instance.EventPopupType.Enqueue(MissionType.Challenge7);
        UIManager.instance.addUIMenu(UI_InfoType.Challenge7);
    }

    void ComeBackUserRewardUI()
    {
        MissionManager.instance.EventPopupType.Enqueue(MissionType.ComeBackUserReward);
        UIManager.instance.addUIMenu(UI_InfoType.Challenge7);
    }

    // 맵 로딩이 끝날 때까지 대기 후 로비 초기화
    IEnumerator checkLoadingEnd()
    {
        // Polls every 0.1 s until CastleManager has map info, then performs the lobby setup once
        // and exits through the break. Nothing runs before the first 0.1 s wait.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (!CastleManager.instance.isMapInfo())
            {
                continue;
            }

            // With no units tracked yet, this asks the server for the lobby state; the reply fills
            // LobbyManager.
            if (UnitobjDic.Count == 0)
            {
                NetSockets.instance.Send_LOBBY_MOVE();
            }

            // Iterates a copied key list because ReleaseUnit removes entries from UnitobjDic.
            // Units whose objects were destroyed are released, and live ones are reactivated.
            List<long> _keyLsts = UnitobjDic.Keys.ToList();
            for (int i = 0; i < _keyLsts.Count; i++)
            {
                long _key = _keyLsts[i];
                if (UnitobjDic[_key] == null || UnitobjDic[_key].gameObject == null)
                {
                    ReleaseUnit(_key);
                }
                else
                {
                    UnitobjDic[_key].ReAtive();
                }
            }

            // Raising ChangeFlag makes the next UpdateUnitCheck sync unit objects with
            // LobbyManager's lists.
            LobbyManager.instance.ChangeFlag = true;
            UIManager.instance.loadingCancle();
            UIManager.instance.showLoading(false);

            if (!m_bAniPlay)
            {
                CastleManager.instance.playGameCameraAni(BattleRound.Round1);
            }
            else
            {
                CastleManager.instance.playGameCameraAni(CastleManager.CameraAni.Battle1);
            }
            m_bAniPlay = true;

            TutoManager.instance.Check_TutoStart();
            // The first popup is attempted before m_bLoadCom is set, and the dungeon buttons are
            // built only after that.
            check_FirstPopup();
            m_bLoadCom = true;
            NewLobbyInit();
            break;
        }
    }

    Transform m_selectUnitTrans;
    GameObject m_selectUnitObj;

    bool touchMoveOn = false;

    /// <summary>
    /// Map button handling runs first through BtnTouch_Update, even when other UI is on top. After
    /// that, press and release of the primary button select a lobby unit and play its skill
    /// animation. Two polled flags are also handled here: the counter-attack level refresh and the
    /// Christmas gacha button.
    /// </summary>
    void Update()
    {
        BtnTouch_Update();

        // Unit interaction stops only when both another UI is active and popups are open; the
        // selection is cleared so a later release does nothing.
        if (UIManager.instance.NowUiBase() != this && PopUpManager.instance.get_PopNum() > 0)
        {// 팝업이 출력중일 수 도 있으니 로비일때로 제한
            m_selectUnitObj = null;
            return;
        }

        // Units are picked only when the pointer is not over a UI element. A hit subscribes
        // TouchMoveUpdate to tk2d input so dragging rotates the unit.
        if (Input.GetMouseButtonDown(0))
        {
            if (!CameraManager.instance.checkUIEvent(Input.mousePosition))
            {
                m_selectUnitObj = CameraManager.instance.check_TouchUnit(TeamType.Max);
            }
            else
            {
                m_selectUnitObj = null;
            }

            if (m_selectUnitObj != null)
            {
                m_selectUnitTrans = m_selectUnitObj.transform;
                touchMoveOn = true;

                tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On release, if the unit is still selected (a drag clears it in TouchMoveUpdate), its
            // skill animation plays unless that animation is already running, followed by a queued
            // idle clip.
            if (m_selectUnitObj != null)
            {
                Animation _ani = m_selectUnitObj.GetComponentInChildren<Animation>();

                if (_ani != null)
                {
                    string sAniName = TextData.Unit_AniName[12];
                    if (_ani.GetClip(sAniName) != null && !_ani.IsPlaying(TextData.Unit_AniName[12])) // 이팩트 실행중이아닐때
                    {
                        // Finds the LobbyUnit that owns the tapped object to play the sound of its
                        // first active skill; the loop stops at the first match.
                        using (Dictionary<long, LobbyUnit>.Enumerator e = UnitobjDic.GetEnumerator())
                        {
                            while (e.MoveNext())
                            {
                                if (m_selectUnitObj == e.Current.Value.gameObject)
                                {
                                    UnitTableData _uitd = TableDataManager.instance.get_UnitTable(e.Current.Value.unitdata.MonIdx);
                                    int _skillIdx = _uitd.aSkill[0];
                                    SoundManager.instance.playUnitFxSound(_uitd.mainSkillAddSnd(_skillIdx));
                                    break;
                                }
                            }
                        }
                        _ani.Play(sAniName);
                        _ani.PlayQueued(TextData.Unit_AniName[1]);
                    }
                }
            }

            // touchMoveOn is set on the first grab and not cleared here, so every later release
            // removes the handler again.
            if (touchMoveOn)
                tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
        }

        // UIManager raises this flag elsewhere; it is cleared after the lock overlay is refreshed.
        if (UIManager.instance.RefreshCntAtkLevel)
        {
            RefreshCntAtkLock();
            UIManager.instance.RefreshCntAtkLevel = false;
        }

        // While an attendance event index is above 0 and the gacha button is visible, its
        // visibility is checked again every frame. XMasGachaRewardReceive sets the index to -1,
        // which ends this.
        if (EventManager.instance.AtdEvListIdx > 0 && BtnXMasGacha.gameObject.activeSelf)
        {
            BtnXMasGacha.gameObject.SetActive(EventManager.instance.IsPossibleXMasGacha());
        }
    }

    /// <summary>
    /// Rotates the selected unit around world up by -deltaX * 3 degrees per input update. For
    /// example, a touch delta of +5 px turns it by -15 degrees. A non-zero _moveRY marks the
    /// gesture as a drag, which clears the selection so release does not play the skill animation.
    /// </summary>
    void TouchMoveUpdate()
    {
        float _moveRX = 0f;
        float _moveRY = 0f;
        float speed = 3f;

        // On touch, a drag counts only after the shared touchMoveTime exceeds 0.2 s of Moved
        // phases; any other phase resets the timer.
        if (Input.touchCount > 0)
        {
            _moveRX = -Input.touches[0].deltaPosition.x;
            _moveRY = 0;

            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                UIManager.instance.touchMoveTime += Time.deltaTime;
                if (UIManager.instance.touchMoveTime > 0.2f)
                {
                    _moveRY = -Input.touches[0].deltaPosition.x;
                }
            }
            else
            {
                UIManager.instance.touchMoveTime = 0;
            }
        }
        else
        {
            // With a mouse, _moveRY equals _moveRX, so any horizontal mouse motion cancels the tap
            // action.
            _moveRX = -Input.GetAxis(TextData.MouseX);
            _moveRY = _moveRX;
        }



        // The rotation uses the transform captured on press, so it continues even after
        // m_selectUnitObj has been cleared by an earlier drag frame.
        if (_moveRX != 0 && m_selectUnitTrans != null)
        {
            m_selectUnitTrans.rotation *= Quaternion.AngleAxis(_moveRX * speed, Vector3.up);
        }

        if (_moveRY != 0)
        {
            m_selectUnitObj = null;
        }
    }

    /// <summary>
    /// Each tap toggles the achievements button on or off.
    /// </summary>
    void Touch_GameCenterBtn()
    {
        m_bArchiveIcon = !m_bArchiveIcon;
        ArchiveBtn.gameObject.SetActive(m_bArchiveIcon);
    }

    void Touch_ArchiveBtn()
    {
        // If the platform is already authorised and social login is on, the achievements UI opens
        // at once; otherwise login runs first and reports back to socialLoginResult.
        if (PlatformNativeExtension.Instance.isAuthorized() && PlatformManager.instance.SocialLoginOn)
        {
            socialLoginResult(true, null);
        }
        else
        {
            PlatformManager.instance.SocialLogin(socialLoginResult);
        }
    }

    /// <summary>
    /// On success, this opens the Google Play Games achievements UI; failure does nothing.
    /// </summary>
    void socialLoginResult(bool bSucess, string param)
    {
        if (bSucess)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }
    #region consortium
    void Touch_SocialShareBnt()
    {
        ThirdPartyManager.instance.SocialShare(TextData.SocialText[0], TextData.SocialText[1]);
    }
    #endregion
    bool AutoCheckIng = false;
    /// <summary>
    /// Clears the AutoMissionCheck guard after two seconds.
    /// </summary>
    IEnumerator CoAutoMissionCheck()
    {
        yield return new WaitForSeconds(2f);
        AutoCheckIng = false;
    }

    /// <summary>
    /// Uses the enum's integer value as the daily mission index and moves to that mission's UI by
    /// its table code.
    /// </summary>
    void MoveMissionMenu(AutoMsnLst _idx)
    {
        int _num = (int)_idx;
        MissionData _mission = MissionManager.instance.getDialyMissionData(MissionType.Daily, _num);
        MissionManager.instance.moveTermMissionUI(_mission.table.code);
    }

    //조건을 확인해서 준비간단지령 퀘스트 완료 상태인지 확인
    void AutoMissionCheck()
    {
        // While the guard is set, repeated calls within two seconds return at once. Otherwise all
        // popups are released.
        if (AutoCheckIng) return;
        AutoCheckIng = true;
        PopUpManager.instance.releaseAllPopUp();
        StartCoroutine(CoAutoMissionCheck());
    }


    #region 제국 지도
    /// <summary>
    /// Builds the dungeon buttons if needed, then sets their lock levels. It must run after the map
    /// exists, because makeBtn reads the map object.
    /// </summary>
    void NewLobbyInit()
    {
        makeBtn();
        BtnList_Refresh();
    }

    public GameObject m_btnObj; 						//버튼 오브젝트(본따고)
    public Transform BtnParent;

    /// <summary>
    /// Keeps the existing twelve buttons when all of them and their UIObj are still alive. If any
    /// is missing, all are destroyed and rebuilt, so the list is always the full twelve, indexed by
    /// DungeonMapType.
    /// </summary>
    void makeBtn()
    {
        if (m_DungeBtns.Count > 0)
        {
            bool _refresh = false;
            for (int i = 0; i < m_DungeBtns.Count; i++)
            {
                if (m_DungeBtns[i] == null || m_DungeBtns[i].gameObject == null || m_DungeBtns[i].UIObj == null)
                {
                    _refresh = true;
                    break;
                }

            }
            if (!_refresh)
            {
                return;
            }
            for (int i = 0; i < m_DungeBtns.Count; i++)
            {
                Destroy(m_DungeBtns[i].gameObject);
            }
            m_DungeBtns.Clear();
        }

        GameObject _btnTemp;
        Transform _BtnParent = BtnParent;

        // Twelve is the fixed number of map slots; index i is cast to DungeonMapType throughout
        // this region.
        for (int i = 0; i < 12; i++)
        {
            _btnTemp = Instantiate(m_btnObj) as GameObject;
            _btnTemp.transform.parent = _BtnParent;
            Dungeon_UIBtn _dungeBtns = _btnTemp.GetComponent<Dungeon_UIBtn>();
            m_DungeBtns.Add(_dungeBtns);
        }

        // Position data comes from the DungeonMapPosData component on the current map object.
        initBtn(CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>());
    }

    /// <summary>
    /// Only indices below DungeonObjPos.Length get a position. DungeonEffectObjs is read at the
    /// same index, so it must be at least as long. Buttons without a position stay unset.
    /// </summary>
    void initBtn(DungeonMapPosData pDungeonPosData)
    {
        for (int i = 0; i < 12; i++)
        {
            if (i < pDungeonPosData.DungeonObjPos.Length)
            {
                m_DungeBtns[i].setBtn(pDungeonPosData.DungeonObjPos[i], pDungeonPosData.DungeonEffectObjs[i], (DungeonMapType)i);
                if (TutoManager.instance.IsPlay)
                {
                    // During a tutorial, each placed button is registered as tutorial target
                    // MENU_2_Gate + i. It is seen through the main camera with a fixed arrow
                    // offset.
                    TutoManager.instance.BtnAdd(TutoBtnKind.MENU_2_Gate + i, m_DungeBtns[i].UIObj).SetPosChangeFlag(false).SetViewCamera(CameraManager.instance.mainCamera).ChangeArrowPos = new Vector3(47f, 48f, 0);
                }
            }
        }
    }
    /// <summary>
    /// Pushes each button's lock level from getEnterLv; 0 means the building is open.
    /// </summary>
    void BtnList_Refresh()
    {
        for (int i = 0; i < 12; i++)
        {
            m_DungeBtns[i].updateBtn(getEnterLv((DungeonMapType)i));
        }
    }

    /// <summary>
    /// Returns the required level only while it is above the player's level, otherwise 0. For
    /// example, TimeTower needs 17: a level 10 player gets 17 and a level 20 player gets 0. Types
    /// without a case, such as DrawItem, always get 0.
    /// </summary>
    int getEnterLv(DungeonMapType _type)
    {
        int nLvMenu = 0;
        switch (_type)
        {
            case DungeonMapType.TimeTower:
                {
                    nLvMenu = 17;
                    break;
                }
            case DungeonMapType.Market:
                {

                    nLvMenu = TableDataManager.instance.getDungeonShopOpenLv();
                    break;
                }

            case DungeonMapType.EquipDungeon:
                {
                    nLvMenu = 15;
                    break;
                }
            case DungeonMapType.Elba:
                {
                    nLvMenu = 25;
                    break;
                }
            case DungeonMapType.DayDungeon:
                {
                    nLvMenu = 13;
                    break;
                }
            case DungeonMapType.RankBattle:
                {
                    nLvMenu = 12;
                    break;
                }

            case DungeonMapType.Alchemy:
                {
                    nLvMenu = 30;
                    break;
                }

            case DungeonMapType.Guardian:
                {
                    nLvMenu = 9;
                    break;
                }

            case DungeonMapType.NetMode:
                {
                    nLvMenu = 28;
                    break;
                }
            case DungeonMapType.ServerWorldBoss:
                {
                    nLvMenu = 35;
                    break;
                }
            case DungeonMapType.Guild:
                {
                    nLvMenu = 20;
                    break;
                }
        }

        return nLvMenu > UserMain.instance.playerLv ? nLvMenu : 0;
    }

    #endregion

    /// <summary>
    /// Each dungeon button's original local scale, captured the first time it is pressed, so the
    /// scale can be restored on release.
    /// </summary>
    Dictionary<UnityEngine.Object, Vector3> m_BtnScaleDic = new Dictionary<UnityEngine.Object, Vector3>();

    GameObject m_selectObj;
    Vector3 m_selObjScale;

    /// <summary>
    /// While true, map buttons and ground taps are ignored. set_TouchLock sets it, together with
    /// the overlay and UI animation state.
    /// </summary>
    bool m_bTouchLock = false;
    List<Dungeon_UIBtn> m_DungeBtns = new List<Dungeon_UIBtn>();

    DungeonMapType m_selectType;

    public GameObject m_TouchLockObj;

    /// <summary>
    /// Handles the map layer: a press on a dungeon button records it, and a release over the same
    /// button activates it. Separately, a release that hits no tk2d collider and lands on the named
    /// terrain sends the player's unit there. Unit list sync runs first, on every frame.
    /// </summary>
    void BtnTouch_Update()
    {
        UpdateUnitCheck();

        // During a tutorial, the UI-event check is bypassed so tutorial overlays do not block the
        // highlighted building.
        if (Input.GetMouseButtonDown(0) && (!CameraManager.instance.checkUIEvent(Input.mousePosition) || TutoManager.instance.IsPlay))
        {
            m_selectObj = CameraManager.instance.check_TouchObj(m_DungeBtns);
            if (m_selectObj != null)
            {
                // Objects on the GUI layer are rejected and the rest of this frame's handling is
                // skipped.
                if (m_selectObj.layer == LayerMask.NameToLayer(TextData.GUILayer))
                {
                    m_selectObj = null;
                    return;
                }

                // The stored scale is reapplied at press as well as at release, so a button never
                // stays at a changed scale.
                if (!m_BtnScaleDic.ContainsKey(m_selectObj))
                {
                    m_BtnScaleDic.Add(m_selectObj, m_selectObj.transform.localScale);
                }

                m_selectObj.transform.localScale = m_BtnScaleDic[m_selectObj];
                m_selObjScale = m_BtnScaleDic[m_selectObj];
            }
        }
        else if (Input.GetMouseButtonUp(0) && m_selectObj != null)
        {
            m_selectObj.transform.localScale = m_selObjScale;

            if (!CameraManager.instance.checkUIEvent(Input.mousePosition) || TutoManager.instance.IsPlay)
            {
                GameObject _obj = CameraManager.instance.check_TouchObj(m_DungeBtns);
                // The tap fires only if the same button is under the pointer at release, so
                // sliding off a button cancels it.
                if (_obj != null && _obj == m_selectObj)
                {
                    TouchUIObj(m_selectObj);
                }
            }
            m_selectObj = null;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (!Check_Tk2dUiTouch())
            {
                if (m_bTouchLock)
                {
                    return;
                }

                Ray ray = CameraManager.instance.mainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitie = new RaycastHit();
                if (Physics.Raycast(ray, out hitie))
                {
                    // Only colliders named like the two terrain prefabs accept movement; clicks on
                    // other colliders are ignored.
                    if (hitie.transform.name == "Dimension_Ter_Pre" || hitie.transform.name == "Dimension_Ter_winter_Pre")
                    {
                        if (hitie.transform != null)
                        {
                            UserUnitMove(hitie.point);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when a ray from the GUI camera through the pointer hits any collider.
    /// </summary>
    bool Check_Tk2dUiTouch()
    {
        Ray ray = CameraManager.instance.GUICamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hitie;

        if (Physics.Raycast(ray, out hitie))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends a move from the player's unit's current position to the target. If the player has no
    /// unit object yet, it sends the parameterless request used in checkLoadingEnd.
    /// </summary>
    void UserUnitMove(Vector3 _pos)
    {
        if (UnitobjDic.ContainsKey(UserMain.instance.UserID))
        {
            NetSockets.instance.Send_LOBBY_MOVE(LobbyManager.instance.UnitIdx, UnitobjDic[UserMain.instance.UserID].transform.position, _pos);
        }
        else
        {
            NetSockets.instance.Send_LOBBY_MOVE();
        }
    }

    /// <summary>
    /// Activates a tapped building. During a tutorial, it only proceeds when the current step is a
    /// button touch on this exact object, and it then advances the tutorial. The player's unit
    /// walks toward the building: 20 units along z for Elba and RankBattle, 10 otherwise. Then the
    /// building's handler runs.
    /// </summary>
    void TouchUIObj(GameObject touchObj)
    {
        if (m_bTouchLock)
        {
            return;
        }

        bool bTouchOn = true;

        if (TutoManager.instance.IsPlay)
        {
            bTouchOn = false;
            TutoData _tutoData = TutoManager.instance.TutoNowData;
            if (_tutoData.kind == TutoKind.TOUCH_BTN && _tutoData.touchObj.Obj == touchObj)
            {
                bTouchOn = true;
                TutoManager.instance.TutoNext();
            }
        }


        if (!bTouchOn)
        {
            return;
        }
        for (int i = 0; i < 12; i++)
        {
            if (m_DungeBtns[i].UIObj == touchObj)
            {
                m_selectType = (DungeonMapType)i;
                // Only the first button whose UIObj matches is handled; the break after the
                // switches ends the search.
                switch ((DungeonMapType)i)
                {
                    case DungeonMapType.Elba:
                    case DungeonMapType.RankBattle:
                        UserUnitMove(m_DungeBtns[i].UIObj.transform.position + new Vector3(0, 0, 20));
                        break;
                    default:
                        UserUnitMove(m_DungeBtns[i].UIObj.transform.position + new Vector3(0, 0, 10));
                        break;
                }
                // Each handler either starts the camera animation directly or first fetches server
                // data and starts it from the reply; the destination UI is chosen later in openUI
                // from m_selectType.
                switch ((DungeonMapType)i)
                {
                    case DungeonMapType.TimeTower:
                        TimeDungeonBtnUI();
                        break;
                    case DungeonMapType.Market:
                        {
                            if (this.checkMenuEnter(TableDataManager.instance.getDungeonShopOpenLv(), 6))
                            {
                                RunUIOpenAni();
                            }
                            break;
                        }
                    case DungeonMapType.EquipDungeon:
                        EquipDungeonBtnUI();
                        break;
                    case DungeonMapType.Elba:
                        ElbaBtnUI();
                        break;
                    case DungeonMapType.DayDungeon:
                        DailyDungeonBtnUI();
                        break;
                    case DungeonMapType.RankBattle:   // 마린 | 점령모드 던젼||  아레나
                        m_RankBattleBtnUI();
                        break;
                    case DungeonMapType.Alchemy: TownBtnUI(); break;
                    case DungeonMapType.Guardian:  // Guardian Force
                        FreeCompanyUI();
                        break;
                    case DungeonMapType.NetMode:
                        NetModeUI();
                        break;
                    case DungeonMapType.ServerWorldBoss:
                        {
                            WorldBossBtnUI();
                            break;
                        }
                    case DungeonMapType.Guild:		 //더스트
                        GuildUI();
                        break;

                    case DungeonMapType.DrawItem: DrawItemUI();
                        break;
                }
                break;
            }
        }
    }

    void DailyDungeonBtnUI()
    {
        if (this.checkMenuEnter(13, 1))
        {
            RunUIOpenAni();
        }
    }

    void EquipDungeonBtnUI()
    {
        if (this.checkMenuEnter(15, 2))
        {
            RunUIOpenAni();
        }
    }

    void TimeDungeonBtnUI()
    {
        if (this.checkMenuEnter(17, 10))
        {
            RunUIOpenAni();
        }
    }

    void GuildUI()
    {
        if (this.checkMenuEnter(20, 13))
        {
            this.RunUIOpenAni();
        }
    }

    void DrawItemUI()
    {
        RunUIOpenAni();
    }

    /// <summary>
    /// Gated at level 35, keep-out 12. The data callback stores the world boss data and starts the
    /// camera animation.
    /// </summary>
    void WorldBossBtnUI()
    {
        if (this.checkMenuEnter(35, 12))
        {
            set_TouchLock(true);
            UIManager.instance.TopUiCont.TouchLock = true;
            // The top bar is locked until openUI releases it. A failure result unlocks both the
            // top bar and the lobby touch lock.
            NetManager.instance.Send_WorldBossEnter(ReceiveWorldBossData, ReceiveWorldBossResult);
        }
    }
    /// <summary>
    /// Stores the server's world boss data before the camera tween, so the UI opened at the end of
    /// the tween can read it.
    /// </summary>
    void ReceiveWorldBossData(Dictionary<string, object> _data)
    {
        ServerWorldBossManager.instance.SetServerWorldBossData(_data);
        RunUIOpenAni();
    }
    /// <summary>
    /// Clears both the top bar lock and the lobby lock.
    /// </summary>
    void ReceiveWorldBossResult(Dictionary<string, object> _data)
    {
        UIManager.instance.TopUiCont.TouchLock = false;
        set_TouchLock(false);
    }
    void NetModeUI()
    {
        if (this.checkMenuEnter(28, 11))
        {
            RunUIOpenAni();
        }
    }

    /// <summary>
    /// Gated at level 30, keep-out 7. The lobby is locked while the town data request is pending,
    /// and the reply starts the camera animation.
    /// </summary>
    void TownBtnUI()
    {
        if (this.checkMenuEnter(30, 7))
        {
            set_TouchLock(true);
            NetManager.instance.Send_TownEnter(recive_TownData);
        }
    }

    void recive_TownData(Dictionary<string, object> _pData)
    {
        TownManager.instance.Receive_Town(_pData);
        RunUIOpenAni();
    }

    /// <summary>
    /// Gated at level 9, keep-out 9. The enter request is sent with false as its first argument,
    /// and the reply is stored in FreeCompanyManager_2 before the animation.
    /// </summary>
    void FreeCompanyUI()
    {
        if (this.checkMenuEnter(9, 9))
        {
            this.set_TouchLock(true);
            NetManager.instance.Send_FreCmyEnter(false, Receive_FreeCmyEnter);
        }
    }

    void Receive_FreeCmyEnter(Dictionary<string, object> _data)
    {
        FreeCompanyManager_2.instance.Receive_FreeCompanyEnter(_data);
        RunUIOpenAni();
    }

    void ElbaBtnUI()
    {
        if (this.checkMenuEnter(25, 3))
        {
            RunUIOpenAni();
        }
    }

    /// <summary>
    /// Gated at level 12, keep-out 0. The data reply starts the animation; the result callback only
    /// releases the lock.
    /// </summary>
    void m_RankBattleBtnUI()
    {
        if (this.checkMenuEnter(12, 0))
        {
            set_TouchLock(true);
            NetManager.instance.Send_PvpEnter(reciveRankBattleData, receiveRankBattleResult);
        }
    }

    void reciveRankBattleData(Dictionary<string, object> _pData)
    {
        RankBattleManager.instance.setRankUserBattleData(_pData);
        RunUIOpenAni();
    }

    void receiveRankBattleResult(Dictionary<string, object> _pData)
    {
        set_TouchLock(false);
    }

    /// <summary>
    /// Keeps three things in step: the touch flag, the full-screen lock object and m_UIAniState
    /// (Run while locked, End otherwise).
    /// </summary>
    void set_TouchLock(bool _bLock)
    {
        m_bTouchLock = _bLock;
        m_TouchLockObj.SetActive(_bLock);

        m_UIAniState = _bLock ? UIAniState.Run : UIAniState.End;
    }

    /// <summary>
    /// Locks input, then tweens the main camera over 0.8 s to face the selected building and move
    /// 60 % of the way to it. The rotation tween's completion calls openUI. The world boss target
    /// is raised by 20 on y.
    /// </summary>
    void RunUIOpenAni()
    {
        set_TouchLock(true);
        Vector3 _pos = m_DungeBtns[(int)m_selectType].UIObj.transform.position;
        if (m_selectType == DungeonMapType.ServerWorldBoss)
        {
            _pos += new Vector3(0, 20, 0);
        }
        // The target rotation comes from calling LookAt and then restoring the saved rotation, so
        // the camera does not jump before the tween starts.
        Quaternion _quater = CameraManager.instance.m_mainCameraTrans.rotation;
        CameraManager.instance.m_mainCameraTrans.LookAt(_pos);
        Vector3 _rotA = CameraManager.instance.m_mainCameraTrans.rotation.eulerAngles;
        // Lerp with 0.6 gives the point 60 % along the line: for a camera at (0, 100, 0) and a
        // target at (0, 0, 100), the result is (0, 40, 60).
        Vector3 _posA = Vector3.Lerp(CameraManager.instance.m_mainCameraTrans.position, _pos, 0.6f);
        CameraManager.instance.m_mainCameraTrans.rotation = _quater;
        TransManager.instance.Get(CameraManager.instance.mainCameraTrans.gameObject, false).Rotation.set(_rotA, 0.8f, openUI);
        TransManager.instance.Get(CameraManager.instance.mainCameraTrans.gameObject, false).position.set(_posA, 0.8f);
    }

    /// <summary>
    /// Completion callback of the camera rotation tween. It opens the UI for m_selectType, usually
    /// after dismissing the lobby. Guardian starts the free company mode instead of opening a menu,
    /// Guild goes back through GuildBtnUI with its own level check, and DrawItem adds a bottom menu
    /// without dismissing anything.
    /// </summary>
    void openUI(Trans _trans)
    {
        switch (m_selectType)
        {
            case DungeonMapType.TimeTower:
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.TimeTowerUI);
                    break;
                }
            case DungeonMapType.Market:               //상점
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
                    break;
                }

            case DungeonMapType.EquipDungeon:
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.EquipDungeon);
                    break;
                }

            case DungeonMapType.Elba:
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.ElbaUI);
                    break;
                }

            case DungeonMapType.DayDungeon:
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.DailyDungeon);
                    break;
                }
            case DungeonMapType.RankBattle:           //랭크전
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Select);
                    break;
                }
            case DungeonMapType.Alchemy:            //연금술사
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.TownUI);
                    break;
                }
            case DungeonMapType.Guardian:
                {
                    // The flag is set before the mode starts.
                    GameData.FreeCompanyOut = true;
                    FreeCompanyManager_2.instance.startFreeCompany();
                    break;
                }
            case DungeonMapType.NetMode:
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.NetDungeonMainUI);
                    break;
                }

            case DungeonMapType.ServerWorldBoss:
                {
                    // Releases the top bar lock that WorldBossBtnUI set, now that the world boss
                    // UI is opening.
                    UIManager.instance.TopUiCont.TouchLock = false;
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.ServerWorldBossUITitle);
                    break;
                }
            case DungeonMapType.Guild:
                {
                    GuildBtnUI();
                    break;
                }
            case DungeonMapType.DrawItem:
                {
                    UIManager.instance.addBotUIMenu(UI_InfoType.GachaUI);
                    break;
                }
        }
    }

    #region 유니트 만들기
    bool isMakeUnitLowOption;
    /// <summary>
    /// Runs every frame but does work only when LobbyManager raises ChangeFlag; the flag is cleared
    /// first. It rebuilds all units if the low-quality option changed, releases units whose asset
    /// changed, creates or moves a unit for each entry in lobbyUnitLst, then destroys the units
    /// listed in RemoveLst and empties that list.
    /// </summary>
    void UpdateUnitCheck()
    {
        if (LobbyManager.instance.ChangeFlag)
        {
            LobbyManager.instance.ChangeFlag = false;
            // Units are built with quality-dependent settings in unitLoadCompleteDel, so a change
            // of the low mode option rebuilds all of them.
            if (isMakeUnitLowOption != Main.instance.isLowModeOption)
            {
                isMakeUnitLowOption = Main.instance.isLowModeOption;
                AllDeleteUnit();
            }
            // Releases units whose stored AssetIdx differs from their data's AssetIdx. The SetUnit
            // loop below recreates them with the new asset, because their keys are then missing.
            List<long> endList = UnitobjDic.Keys.ToList();

            for (int i = 0; i < endList.Count; i++)
            {
                long _longn = endList[i];
                LobbyUnit lUnit = UnitobjDic[_longn];
                if (lUnit.AssetIdx != UnitobjDic[_longn].unitdata.AssetIdx)
                {
                    ReleaseUnit(_longn);
                }
            }

            using (Dictionary<long, LobbyUnitData>.Enumerator e = LobbyManager.instance.lobbyUnitLst.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    SetUnit(e.Current.Value);
                }
            }

            // The removals run after SetUnit, so a user who is in both lists ends up without a
            // unit object.
            using (Dictionary<long, LobbyUnitData>.Enumerator e = LobbyManager.instance.RemoveLst.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    ReleaseUnit(e.Current.Key);
                }
            }

            LobbyManager.instance.RemoveLst.Clear();
        }
    }

    /// <summary>
    /// Releases every tracked unit, copying the keys first because ReleaseUnit removes entries.
    /// </summary>
    void AllDeleteUnit()
    {
        List<long> endList = UnitobjDic.Keys.ToList();

        for (int i = 0; i < endList.Count; i++)
        {
            ReleaseUnit(endList[i]);
        }
    }

    /// <summary>
    /// Destroys the user's decal and unit object and forgets the unit. Its asset is then released,
    /// but only if it finished loading and no remaining unit uses the same asset index. When the
    /// user has no unit, assetIdx stays 0 and key "0" is checked.
    /// </summary>
    void ReleaseUnit(long _userID)
    {
        if (unitBotEffectDic.ContainsKey(_userID))
        {
            Destroy(unitBotEffectDic[_userID]);
            unitBotEffectDic[_userID] = null;
        }

        int assetIdx = 0;
        if (UnitobjDic.ContainsKey(_userID))
        {
            assetIdx = UnitobjDic[_userID].AssetIdx;
            if (UnitobjDic[_userID] != null && UnitobjDic[_userID].gameObject != null)
            {
                Destroy(UnitobjDic[_userID].gameObject);
            }
            UnitobjDic.Remove(_userID);
        }

        if (unitAssetNames.ContainsKey(assetIdx.ToString()) && unitAssetNames[assetIdx.ToString()])
        {
            bool bAssetUse = false;
            using (Dictionary<long, LobbyUnit>.Enumerator e = UnitobjDic.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    if (e.Current.Value.AssetIdx == assetIdx)
                    {
                        bAssetUse = true;
                    }
                }
            }

            if (!bAssetUse)
            {
                string _key = assetIdx.ToString();
                AssetManager.instance.ReleaseAsset(_key);
                unitAssetNames.Remove(_key);
            }
        }
    }

    /// <summary>
    /// New users get an object through MakeUnit; existing ones are refreshed and sent toward their
    /// end position.
    /// </summary>
    void SetUnit(LobbyUnitData _unit)
    {
        if (!UnitobjDic.ContainsKey(_unit.UserID))
        {
            MakeUnit(_unit);
        }
        else
        {
            LobbyUnit _unitScript = UnitobjDic[_unit.UserID];
            _unitScript.RefreshUnit();
            _unitScript.Move(_unit.endPos);
        }
    }

    /// <summary>
    /// Instantiation happens only in unitLoadCompleteDel. An asset that is already loaded calls it
    /// at once, a pending load does nothing because its callback will create every unit sharing
    /// that asset, and an unrequested asset is marked pending and loaded.
    /// </summary>
    void MakeUnit(LobbyUnitData _unit)
    {
        string AssetName = _unit.AssetIdx.ToString();
        if (unitAssetNames.ContainsKey(AssetName))
        {
            if (unitAssetNames[AssetName])
                unitLoadCompleteDel(AssetName);
        }
        else
        {
            unitAssetNames[AssetName] = false;
            AssetManager.instance.LoadUnit(AssetName, unitLoadCompleteDel);
        }
    }

    /// <summary>
    /// Shows channel and lobby channel chat as a bubble over the sender's unit, if that unit
    /// exists. After the lobby is left, the first message that arrives unsubscribes this handler.
    /// </summary>
    void Recv_Chat(ChattingData _data)
    {
        if (DeleteFlag)
        {
            NetSockets.instance.delServerMessage -= Recv_Chat;
            return;
        }

        if (_data.NetKind != NETKIND.CHANEL_MESSAGE && _data.NetKind != NETKIND.LOBBY_CHANEL_MESSAGE)
        {
            return;
        }

        // IndexOf == 0 means the message starts with the color prefix; those messages are skipped.
        if (_data.Message.IndexOf(StartColor) == 0)
        {
            return;
        }

        if (UnitobjDic.ContainsKey(_data.UserID))
        {
            UnitobjDic[_data.UserID].unitUi.SetChatText(_data.Message);
        }
    }

    /// <summary>
    /// Asset load callback. Once the prefab exists, it marks the asset as loaded and instantiates a
    /// unit for every lobby user with this asset index who has no object yet. So one load serves
    /// all users who share the asset.
    /// </summary>
    void unitLoadCompleteDel(string _name)
    {
        if (DeleteFlag)
        {
            return;
        }

        UnityEngine.Object _prefab = AssetManager.instance.getAssetPrefab(_name);
        if (_prefab == null)
        {
            return;
        }

        unitAssetNames[_name] = true;
        int assetIdx = System.Convert.ToInt32(_name);

        using (Dictionary<long, LobbyUnitData>.Enumerator e = LobbyManager.instance.lobbyUnitLst.GetEnumerator())
        {
            while (e.MoveNext())
            {
                LobbyUnitData _unit = e.Current.Value;
                if (_unit.AssetIdx != assetIdx)
                {
                    continue;
                }
                if (UnitobjDic.ContainsKey(_unit.UserID))
                {
                    continue;
                }

                GameObject unit = (GameObject)Instantiate(_prefab);
                unit.tag = TextData.HERO;

                // Each lobby unit is parented to the map and placed at its start position with
                // half the prefab's scale.
                Vector3 _size = unit.transform.localScale / 2;

                unit.transform.parent = CastleManager.instance.get_mapObj().transform;
                unit.transform.position = _unit.startPos;
                unit.transform.localRotation = Quaternion.identity;
                unit.transform.localScale = _size;

                LobbyUnit obj = unit.gameObject.AddComponent<LobbyUnit>();
                UnitobjDic[_unit.UserID] = obj;

                obj.Init(_unit);

                // A unit whose start and end positions are equal is stopped; any other unit walks
                // to its end position.
                if (_unit.startPos == _unit.endPos)
                {
                    obj.Stop();
                }
                else
                {
                    obj.Move(_unit.endPos);
                }

                // Outside low mode, skinning uses four bones. Users with EvIdx 6 or more get a
                // ground decal: "_1" for exactly 6 and "_2" above it, at 0.05 scale.
                if (!Main.instance.isLowModeOption)
                {
                    SkinnedMeshRenderer _texture = unit.GetComponentInChildren<SkinnedMeshRenderer>();
                    _texture.quality = SkinQuality.Bone4;

                    if (_unit.EvIdx >= 6)
                    {
                        string _effName = _unit.EvIdx == 6 ? "Lobby_decal_00_1" : "Lobby_decal_00_2";
                        unitBotEffectDic[_unit.UserID] = EffectManager.instance.addUIOneShotEffect(_effName, unit.transform, Vector3.zero);
                        unitBotEffectDic[_unit.UserID].transform.localScale = Vector3.one * 0.05f;
                    }
                }

                // Blood colosseum challengers get their own decal; it is assigned after the EvIdx
                // decal, so it takes that user's dictionary slot.
                if (ColosseumOfBloodManager.instance.IsChallenger(_unit.UserID))
                {
                    unitBotEffectDic[_unit.UserID] = EffectManager.instance.addUIOneShotEffect("Lobby_decal_00_3", unit.transform, Vector3.zero);
                    unitBotEffectDic[_unit.UserID].transform.localScale = Vector3.one * 0.05f;
                }
            }
        }
    }
    #endregion

    #region XMasTree Gacha
    /// <summary>
    /// Requests the reward for the current attendance event index; XMasGachaRewardReceive handles
    /// the reply.
    /// </summary>
    void OnClick_XMasGacha()
    {
        NetManager.instance.SendGetAtdEvRwd(EventManager.instance.AtdEvListIdx, XMasGachaRewardReceive);
    }

    /// <summary>
    /// Applies the gacha reward: it updates the currency named by ItTp/ItNum, collects common items
    /// for one item popup, and queues obtained units for popups shown one at a time. It then sets
    /// the attendance index to -1 and hides the button, which also stops the per-frame check in
    /// Update.
    /// </summary>
    public void XMasGachaRewardReceive(Dictionary<string, object> _data)
    {
        SoundManager.instance.playFxSound(SoundIndex.Star_result);

        UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp, _data), JsonDecode.toLong(JsonKey.ItNum, _data));
        List<GetItemData> _arrayList = new List<GetItemData>();
        UserMain.instance.Receive_CommonGetItem(_data, _arrayList);

        if (_data.ContainsKey(JsonKey.MonLst))
        {
            List<object> _monLstData = JsonDecode.toList(JsonKey.MonLst, _data);
            for (int i = 0; i < _monLstData.Count; i++)
            {
                // Each MonLst entry holds a unit ID at [0] and a second value at [1]. The new flag
                // is appended before queueing, and the ID is recorded once in GetGatchaNewUnit.
                List<object> _monData = (List<object>)_monLstData[i];
                UserMain.instance.set_NewUnit(System.Convert.ToInt32(_monData[0]), System.Convert.ToInt32(_monData[1]));
                _monData.Add(0); // 0신규 1중복
                GetUnitList.Add(_monData);

                if (!GameData.GetGatchaNewUnit.Contains(System.Convert.ToInt32(_monData[0])))
                {
                    GameData.GetGatchaNewUnit.Add(System.Convert.ToInt32(_monData[0]));
                }
            }
        }

        // SoStnLog entries are queued as they come, without the extra flag.
        if (_data.ContainsKey(JsonKey.SoStnLog))
        {
            List<object> _lstData = JsonDecode.toList(JsonKey.SoStnLog, _data);
            for (int i = 0; i < _lstData.Count; i++)
            {
                GetUnitList.Add((List<object>)_lstData[i]);
            }
        }

        // The item popup is requested first, then the first unit popup; each unit popup's close
        // callback shows the next.
        UIManager.instance.make_GetItemPopup(_arrayList);
        GetUnitPopup();

        EventManager.instance.AtdEvListIdx = -1;
        BtnXMasGacha.gameObject.SetActive(false);
    }

    /// <summary>
    /// Queue of unit popup data. GetUnitListIDX only advances, so entries already shown are not
    /// shown again as the list grows across rewards.
    /// </summary>
    List<List<object>> GetUnitList = new List<List<object>>();
    int GetUnitListIDX = 0;
    /// <summary>
    /// Shows the entry at the current index, if any, and advances the index; when the list is used
    /// up, the chain stops.
    /// </summary>
    void GetUnitPopup()
    {
        if (GetUnitListIDX < GetUnitList.Count)
        {
            List<object> _getUnitData = GetUnitList[GetUnitListIDX];
            PopupData _popData = new PopupData(string.Empty, GetUnitPopEndDel);
            _popData.set_Object(_getUnitData);
            PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, _popData);
            GetUnitListIDX++;
        }
    }

    /// <summary>
    /// Close callback of each unit popup. The result is ignored, so closing a popup in any way
    /// moves on to the next one.
    /// </summary>
    void GetUnitPopEndDel(PopResult _result, object _param)
    {
        GetUnitPopup();
    }
    #endregion

    #region EtcMission Btn

    /// <summary>
    /// Opens the stage request UI after dismissing the lobby.
    /// </summary>
    void TouchStgRequestBtn()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.StgRequestUI);
    }
    #endregion
}
