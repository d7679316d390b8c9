using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's root: it starts the title flow, switches MainState between the title, the lobby and
/// each battle's load and battle states, drives BattleManager during a battle, and holds the
/// language, the low-spec option, logout, restart and quit.
/// </summary>
public partial class Main
{
    const string LanguageKey = "Language";
    const string LowModeKey = "LowMode";

    SupportLanguage m_language = SupportLanguage.Max;
    bool m_bLowMode = false;

    GameObject m_titleUIObj = null;

    // The BattleManager state the current battle was loaded in; Init while no battle runs.
    BattleState m_loadBattleState = BattleState.Init;
    MainState m_battleState = MainState.None;

    void Start()
    {
        make_SceneObjects();
        set_State(MainState.CheckLang);
    }

    /// <summary>
    /// The managers that sat beside Main in the first scene, found there by FindObjectOfType.
    /// </summary>
    void make_SceneObjects()
    {
        if (GetComponent<AntiCheatMain>() == null) gameObject.AddComponent<AntiCheatMain>();
        if (SoundManager.instance == null) make_SceneObject<SoundManager>("Prefabs/SoundManager");
        if (ResourceManager.instance == null) make_SceneObject<ResourceManager>("Prefabs/ResourceManager");
        if (AssetManager.instance == null) make_SceneObject<AssetManager>("Prefabs/AssetManager");
        if (CameraManager.instance == null) make_SceneObject<CameraManager>("Prefabs/CameraManager");
        if (TimeManager.instance == null) gameObject.AddComponent<TimeManager>();
        if (SkillManager.instance == null) gameObject.AddComponent<SkillManager>();
        // UIManager reads the device's back key in its Update, from the title on.
        UIManager.instance.enabled = true;
    }

    T make_SceneObject<T>(string _path) where T : Component
    {
        GameObject obj = Instantiate(Resources.Load(_path)) as GameObject;
        obj.transform.parent = transform;
        return obj.GetComponent<T>();
    }

    void OnApplicationQuit()
    {
        // The plain singletons are not MonoBehaviours, so their reset is called from here. The
        // title loads every table again on the next start, and list tables would add their rows
        // a second time to the ones still held.
        TitleManager.instance.OnApplicationQuit();
        AccountManager.instance.OnApplicationQuit();
        TableDataManager.instance.ReloadTableDataDicClear();
    }

    public void set_State(MainState _state)
    {
        if (TextData.debug) Debug.Log("MainState : " + _state);
        m_state = _state;

        switch (_state)
        {
            case MainState.CheckLang:
                load_Option();
                // The text tables of the chosen language, before any screen reads them.
                TextData.InitTextData();
                TextData.LoadTextData(ResourceManager.instance.LoadLocalText(m_language, "TextData"));
                set_State(MainState.Title);
                break;

            case MainState.Title:
                m_titleUIObj = Instantiate(Resources.Load("UI_RH/TitleUI/TitleUI")) as GameObject;
                m_titleUIObj.GetComponent<TitleUIControl>();
                TitleManager.instance.setState(TITLESTATE.Init);
                break;

            case MainState.Intro:
                // The intro movie; the lobby comes once it ends or is skipped.
                PopUpManager.instance.addPopDialog(PopUpUI.MoviePlayerPop, new PopupData(string.Empty, (r, o) => set_State(MainState.Menu)));
                break;

            case MainState.Menu:
                m_loadBattleState = BattleState.Init;
                Time.timeScale = 1f;
                UIManager.instance.hide_TopUI(false);
                UIManager.instance.hide_BotBtn(false);
                // After a battle the screens saved before it open again.
                UIManager.instance.Load_SaveUI();
                if (UIManager.instance.NowUiBase() == null)
                {
                    UIManager.instance.addUIMenu(UI_InfoType.Lobby_Menu, null);
                }
                // the ticker fetches the server's notices and draw logs as the lobby is entered
                UIManager.instance.NoticeUiCont.GetNoticeList();
                break;

            case MainState.EndGame:
                // The battle's objects are destroyed at the end of this frame; the lobby comes
                // back on the next one. The mode's screens close with it, as a battle's release
                // closes them (FreeCompany's does not); a result opens its next screen after this.
                m_loadBattleState = BattleState.Init;
                UIManager.instance.release_AllUI();
                memoryGC();
                break;

            case MainState.FreeCompany:
                // FreeCompany runs its own loop from its UI and has no loading state.
                break;

            default:
                BattleState loadState = get_LoadBattleState(_state);
                if (loadState != BattleState.Init)
                {
                    m_loadBattleState = loadState;
                    m_battleState = get_BattleMainState(_state);
                    // A battle with a stage is fought on the stage's map (its camera anchor is taken as the
                    // battle is set up) and the loading view goes once it is there; a battle without one
                    // (rivals, the world boss) has no map to wait for.
                    if (GameData.SelectStage != null)
                        CastleManager.instance.LoadMap(TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).mapID);
                    BattleManager.instance.set_BattleState(loadState);
                    UIManager.instance.showLoading(GameData.SelectStage != null && !CastleManager.instance.isMapInfo());
                }
                break;
        }
    }

    /// <summary>
    /// The BattleManager load state for each MainState load state; Init for the others.
    /// </summary>
    static BattleState get_LoadBattleState(MainState _state)
    {
        switch (_state)
        {
            case MainState.LoadGame:                    return BattleState.LoadUnit;
            case MainState.LoadUserBattle:              return BattleState.LoadUserBattleUnit;
            case MainState.LoadElbaBattle:              return BattleState.LoadElbaBattleUnit;
            case MainState.LoadGuildBattle:             return BattleState.LoadGuildBattleUnit;
            case MainState.LoadRaidBattle:              return BattleState.LoadGuildRaidUnit;
            case MainState.LoadRealRaid:                return BattleState.LoadRealRaidUnit;
            case MainState.LoadThreeUserBattle:         return BattleState.LoadThreeBattleUnit;
            case MainState.LoadRankBattle15:            return BattleState.LoadRankBattle15Unit;
            case MainState.ServerWorldBoss:             return BattleState.LoadServerWorldBossBattleUnit;
            case MainState.LoadCTBoss:                  return BattleState.Load_CTBossUnit;
            case MainState.LoadColosseumOfBloodBattle:  return BattleState.LoadColosseumOfBloodBattleUnit;
            case MainState.LoadChallengeTower:          return BattleState.LoadChallengeTowerBattleUnit;
        }
        return BattleState.Init;
    }

    /// <summary>
    /// Each load state is followed by the battle state declared right after it.
    /// </summary>
    static MainState get_BattleMainState(MainState _loadState)
    {
        return _loadState + 1;
    }

    void Update()
    {
        if (m_state == MainState.EndGame)
        {
            set_State(MainState.Menu);
            return;
        }

        if (m_loadBattleState == BattleState.Init)
        {
            return;
        }

        checkBattleTouchTarget(false);
        BattleManager.instance.Update_BattleManager();

        // The load state gives way to the battle state once BattleManager has left its loading.
        if (m_state != m_battleState && m_loadBattleState != BattleState.Init
            && BattleManager.instance.battleState != m_loadBattleState)
        {
            m_state = m_battleState;
        }
    }

    /// <summary>
    /// Passes a press and a release in the battle on to BattleManager. The tutorial calls it with
    /// true while it holds the battle paused; otherwise a paused battle takes no touch.
    /// </summary>
    public void checkBattleTouchTarget(bool _bForce)
    {
        if (!_bForce && BattleManager.instance.isPauseBattle())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            BattleManager.instance.TouchDownSelectUnit();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            BattleManager.instance.TouchUp();
        }
    }

    #region 타이틀
    public void endTitleUI()
    {
        if (m_titleUIObj != null)
        {
            Destroy(m_titleUIObj);
            m_titleUIObj = null;
        }
        UIManager.instance.showLoading(false);
        // A new player, who has no hero before the tutorial's hero choice, starts with the intro.
        set_State(UserMain.instance.get_UnitCount() == 0 ? MainState.Intro : MainState.Menu);
        // the login's notices open over the lobby as it is first entered
        UserMain.instance.noticeData.showNotice();
    }

    /// <summary>
    /// The device gave no EU country: the region of the system settings decides.
    /// </summary>
    public void checkEU()
    {
        if (TextData.check_EU(System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName))
        {
            make_AgreePopup();
        }
        else
        {
            GameData.bEU_Country = false;
            TitleManager.instance.setState(TITLESTATE.PlatformLogin);
        }
    }

    public void make_AgreePopup()
    {
        GameData.bEU_Country = true;
        PopUpManager.instance.addPopDialog(PopUpUI.GDPR_AgreePop, new PopupData(string.Empty, null));
    }
    #endregion

    #region 옵션
    public SupportLanguage supportLanguage
    {
        get { return m_language; }
    }

    public int language
    {
        get { return (int)m_language; }
    }

    public bool isLowModeOption
    {
        get { return m_bLowMode; }
    }

    /// <summary>
    /// A stored choice wins; the first run takes the device language.
    /// </summary>
    void load_Option()
    {
        if (PlayerPrefs.HasKey(LanguageKey))
        {
            m_language = (SupportLanguage)PlayerPrefs.GetInt(LanguageKey);
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:             m_language = SupportLanguage.ko; break;
                case SystemLanguage.ChineseSimplified:  m_language = SupportLanguage.zh_cn; break;
                case SystemLanguage.ChineseTraditional: m_language = SupportLanguage.zh_tw; break;
                default:                                m_language = SupportLanguage.ENGLISH; break;
            }
        }
        m_bLowMode = PlayerPrefs.GetInt(LowModeKey) == 1;
    }

    /// <summary>
    /// Takes effect on the restart that follows the language popup.
    /// </summary>
    public void setLanguage(SupportLanguage _language)
    {
        m_language = _language;
        PlayerPrefs.SetInt(LanguageKey, (int)_language);
    }

    public void setLowModeOption(bool _bLowMode)
    {
        m_bLowMode = _bLowMode;
        PlayerPrefs.SetInt(LowModeKey, _bLowMode ? 1 : 0);
    }
    #endregion

    #region 종료, 재시작
    public void memoryGC()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void ApplicationQuit()
    {
        NetSockets.instance.NetClose();
        Application.Quit();
    }

    /// <summary>
    /// Goes back to the title (the text and the tables are loaded again there, in the language now
    /// chosen, so the tables held are dropped) and signs in again. With _bSaveOption the options
    /// are written out first.
    /// </summary>
    public void restartGame(bool _bSaveOption)
    {
        if (_bSaveOption)
        {
            PlayerPrefs.Save();
        }
        NetSockets.instance.NetClose();
        UIManager.instance.release_AllUI();
        PopUpManager.instance.releaseAllPopUp();
        if (m_loadBattleState != BattleState.Init)
        {
            BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
            m_loadBattleState = BattleState.Init;
        }
        if (m_titleUIObj != null)
        {
            Destroy(m_titleUIObj);
            m_titleUIObj = null;
        }
        URLData.SessionID = string.Empty;
        Time.timeScale = 1f;
        TitleManager.instance.OnApplicationQuit();
        AccountManager.instance.OnApplicationQuit();
        TableDataManager.instance.ReloadTableDataDicClear();
        set_State(MainState.CheckLang);
    }

    /// <summary>
    /// After the platform logout the title asks for a sign-in again.
    /// </summary>
    public void set_LogOut()
    {
        restartGame(false);
    }

    /// <summary>
    /// Another server was picked on the title: the last server's session and chat do not carry
    /// over.
    /// </summary>
    public void set_ChannelChange()
    {
        URLData.SessionID = string.Empty;
        NetSockets.instance.NetClose();
    }

    public void NetErrorReLogin(PopResult _res, object _param)
    {
        restartGame(false);
    }

    /// <summary>
    /// An iOS app may not quit itself, so the game goes back to its start instead.
    /// </summary>
    public void init_IOS()
    {
        restartGame(false);
    }
    #endregion
}
