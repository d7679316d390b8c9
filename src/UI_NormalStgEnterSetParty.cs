/*
 * Runs the pre-battle screen where the player picks a party of up to five units for the selected
 * stage and then starts it or sweeps it. The first BringIn loads stage and world table data and
 * builds one list icon per owned unit with a nonzero upgradeNum. It then restores the saved party
 * for this dungeon type and stage, and set_PartyData lays the party out and totals its battle
 * point. Clicking list or party icons adds or removes members, and each change ends in
 * set_PartyData, which rebuilds partyUnitTableList in slot order. The start button goes through
 * TouchCmdBtn's entry, reset and cost checks to StageStart, whose server reply in
 * receive_StageStart loads the battle. Update presses start once per second while auto retry is
 * on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_NormalStgEnterSetParty : UIBase
{
    #region user_class
    /// <summary>
    /// START_X, START_Y and TERM are the list grid origin and cell spacing used by
    /// get_Position(int, int); TERM also sets the scroll content length in sort_UnitList.
    /// </summary>
    private float START_X = -240;
    private float START_Y = 130;
    private float TERM = 119;
    /// <summary>
    /// Row is party size minus one, column is the icon's index after set_PartyData sorts
    /// m_aPartyList, and the value is the m_aPartyTr slot it goes to. With three members, row
    /// {1,0,2} puts the first icon in slot 1, the second in slot 0 and the third in slot 2. Columns
    /// past the party size are never read.
    /// </summary>
    int[,] UnitPartyPositionIndex = new int[,]{
        {0,0,0,0,0},
        {1,0,0,0,0},
        {1,0,2,0,0},
        {2,1,3,0,0},
        {2,1,3,0,4}
    };
    #endregion

    /// <summary>
    /// Sum of power plus combie battle point over the party, rebuilt by set_PartyData; StageStart
    /// compares it with the stage's recommended battle point.
    /// </summary>
    int m_nTotalBattlePoint = 0;
    /// <summary>
    /// Keeps Update from pressing start again while one auto-retry start is in progress; only
    /// set_AutoRetryCancel clears it.
    /// </summary>
    bool m_bSendAutoRetry = false;
    int m_nStageIndex;
    public int stageIndex
    {
        get { return m_nStageIndex; }
        set { m_nStageIndex = value; }
    }
    /// <summary>
    /// Entries left for limited dungeons. Only set_LimitEnterText writes it, and only for the
    /// EliteStageSetPartyEnter UI type, so in any other case it keeps its earlier value, 0 at
    /// first.
    /// </summary>
    int m_nLeftCount = 0;
    /// <summary>
    /// Seconds gathered by Update between auto-retry presses.
    /// </summary>
    float m_fWaitRetryCount = 0f;
    StageTableData m_StageData;
    WorldTableData m_WorldData = null;
    public TextReSize m_StageTitle;
    public TextMesh m_NeedWtBell;

    TapEquipWindow_RH m_TapEquipWindow_RH = null;
    public GameObject m_pTapEquipObj;
    public Transform m_tapEquipWinTrans;
    /// <summary>
    /// Tap skill slot as it was on the first BringIn; StageStart writes PlayerPrefs only when
    /// GameData.battleTapSkillIDX differs from it.
    /// </summary>
    int m_nStartSelectTapSkillIDX = -1;

    #region Unit List
    public tk2dUIToggleButton m_TribeInfoBtn;

    public tk2dUIItem[] m_aTypeBtn;                                 //! 유닛 타입 정렬 버튼
    public tk2dSlicedSprite[] m_aSp_TypeBtn;                        //! 버튼 그림
    public tk2dSprite[] m_aSP_TypeText;                             //! 버튼 문구 Text
    public List<Unit_IconObj> m_aUnitList = new List<Unit_IconObj>(); //! Unit Icon List
    public GameObject m_UnitIconPrefab;                             //! Unit Icon prefabs
    public Transform m_List;                                        //! Resource Icon Parent Transform
    public tk2dUIScrollableArea m_Scroll;                           //! Icon Scroll

    EnterUISortType m_CurrentSortType = EnterUISortType.All;        //! 현재 정렬 됨 상태
    #endregion

    #region Unit Party
    public List<Unit_IconObj> m_aPartyList = new List<Unit_IconObj>();      //! 파티 유닛 List
    public TextReSize m_PartyPowerTitle;
    public TextMesh m_PartyPower;
    public Transform[] m_aPartyTr;                                  //! 파티 그림 Transform
    /// <summary>
    /// Unit table IDs in party slot order, rebuilt from m_aPartyList on every set_PartyData call.
    /// </summary>
    public List<int> m_PartyUnitTableList;//! 화면에 올라간 파티에 참여하는 유닛들
    public List<int> partyUnitTableList
    {
        get { return m_PartyUnitTableList; }
        set { m_PartyUnitTableList = value; }
    }
    public tk2dSprite[] m_aCombieIcon;

    #endregion

    #region Bot Button
    public tk2dUIItem m_StageStart;     //! 스테이지 시작 버튼
    public tk2dUIItem m_AutoRetry;      //! 오토 리트라이
    public tk2dUIItem m_AutoSet;        //! 자동 파티 세팅
    public tk2dUIItem m_BtnOut;         //! 팝업 뒤로가기가

    public tk2dSprite m_itTypeIcon;
    public tk2dSprite m_btnCmdText;

    public GameObject m_ResetPriceObj;
    #endregion

    /// <summary>
    /// Count used by SweepUI10, clamped in set_BotBtn to the clear tickets owned, a per-dungeon cap
    /// and, for Elite and capture, the entries left.
    /// </summary>
    int m_EnterSweepCount;

    #region Unit Combie
    public tk2dUIItem m_unitCombieBtn;
    public tk2dUIItem m_combieInfoBtn;
    public Transform m_combieInfoTrans;
    PartyCombieInfo m_combieInfoObj;
    #endregion

    #region RecommendBattlePoint
    public TextLabel m_RecommendBattlePointTitleText;
    public TextMesh m_RecommendBattlePointText;
    public tk2dSprite m_RecommendPointSp;
    #endregion
    /// <summary>
    /// minPoint and maxPoint bound a band of 5% either side of the recommended battle point, set in
    /// BringIn and read by set_PartyData.
    /// </summary>
    int minPoint;
    int maxPoint;
    /// <summary>
    /// Set by any party edit; StageStart then saves the party locally and, for Normal dungeons,
    /// tells the server the party changed.
    /// </summary>
    bool m_bPartyChange = false;

    /// <summary>
    /// Keys of qualifying units in descending power order, consumed by AutoSetBtn; it is left
    /// unassigned when no unit qualifies.
    /// </summary>
    List<int> m_BattlePointSortUnitList;
    /// <summary>
    /// Wires every button to its handler, registers the start button with the tutorial under id 3
    /// and sets the combie info button's visibility for the current party.
    /// </summary>
    void Start()
    {
        //! 라벨 정보.
        for (int Kind = 0; Kind < m_aTypeBtn.Length; Kind++)
            m_aTypeBtn[Kind].OnClickUIItem += click_TypeBtn;

        m_TribeInfoBtn.OnToggle += TouchTribeBtnUI;
        m_StageStart.OnClick += TouchCmdBtn;
        m_AutoRetry.OnClick += AutoRetryBtn;
        if (m_AutoSet != null)
            m_AutoSet.OnClick += AutoSetBtn;

        m_unitCombieBtn.OnClick += TouchUnitCombie;
        m_combieInfoBtn.OnDown += TouchDownCombieInfo;
        m_combieInfoBtn.OnUp += TouchUpCombieInfo;
        m_BtnOut.OnClick += TouchBtnOutUI;

        TutoManager.instance.BtnAdd(3, m_StageStart.gameObject);

        reset_CombieBtn();
    }

    Vector3 m_typeBtnPos;
    /// <summary>
    /// Sets the toggle and shows or hides the tribe icon on every list and party icon. Null icons
    /// are skipped, and an icon without unit or table data gets TribeType.None.
    /// </summary>
    private void set_TribeSetting(bool _bShow)
    {
        m_TribeInfoBtn.IsOn = _bShow;
        for (int i = 0; i < m_aUnitList.Count; i++)
        {
            if (m_aUnitList[i] == null)
                continue;

            TribeType type = TribeType.None;
            if (m_aUnitList[i].m_Data != null && m_aUnitList[i].m_Data.unitTableData != null)
                type = m_aUnitList[i].m_Data.unitTableData.tribeType;

            m_aUnitList[i].set_TribeIcon(_bShow, type);
        }

        for (int i = 0; i < m_aPartyList.Count; i++)
        {
            if (m_aPartyList[i] == null)
                continue;

            TribeType type = TribeType.None;
            if (m_aPartyList[i].m_Data != null && m_aPartyList[i].m_Data.unitTableData != null)
                type = m_aPartyList[i].m_Data.unitTableData.tribeType;

            m_aPartyList[i].set_TribeIcon(_bShow, type);
        }
    }

    /// <summary>
    /// The combie info button is shown only while the party holds at least one icon.
    /// </summary>
    private void reset_CombieBtn()
    {
        m_combieInfoBtn.gameObject.SetActive(m_aPartyList.Count > 0);
    }

    /// <summary>
    /// Callback handed to the tap equip window. The chosen slot goes to GameData.battleTapSkillIDX,
    /// which StageStart compares against m_nStartSelectTapSkillIDX.
    /// </summary>
    public void TapSlotChangeDel(int _nIDX)
    {
        GameData.battleTapSkillIDX = _nIDX;
    }

    /// <summary>
    /// Picks the top bar for capture dungeons and shows the normal top UI for anything else. The
    /// one-time setup runs in a fixed order, and that order matters. set_StageData must come before
    /// set_UnitList, because make_UnitIcon reads m_StageData and m_WorldData. minPoint and maxPoint
    /// must be set before set_PartyData reads them. load_PartyData needs m_aUnitList already built
    /// so it can check icons and fill a tutorial party.
    /// </summary>
    public override void BringIn()
    {
        base.BringIn();

        if (GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.CaptureDungeon)
            UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_BlkCo);
        //! 탑 버튼 켜기
        else
            UIManager.instance.hide_TopUI(false);

        // Later BringIn calls only refresh the tap slot list, so icons and party state persist
        // across re-entry.
        if (!m_bInit)
        {
            m_bInit = true;

            m_CurrentSortType = EnterUISortType.All;

            // The tap equip window is instantiated only once and parented under m_tapEquipWinTrans
            // at its origin.
            if (m_TapEquipWindow_RH == null)
            {
                GameObject objEquip;
                
                objEquip = Instantiate(m_pTapEquipObj) as GameObject;
                objEquip.transform.parent = m_tapEquipWinTrans;
                objEquip.transform.localPosition = Vector3.zero;
                m_TapEquipWindow_RH = objEquip.GetComponent<TapEquipWindow_RH>();
            }

            m_TapEquipWindow_RH.set_TapEquipWindow(m_uiInfoType == UI_InfoType.EliteStageSetPartyEnter,
                GameData.battleTapSkillIDX,
                TapSlotChangeDel);

            m_TapEquipWindow_RH.updateSlotListItem();
            m_nStartSelectTapSkillIDX = GameData.battleTapSkillIDX;
            
            set_StageData();    //! 스테이지 데이터 가져오기
            set_UnitList();     //! 유닛 리스트 세팅
            set_TypeBtn();      //! 타입 별 정렬

            m_RecommendBattlePointTitleText.text = TextData.StageUIText[58];
            m_RecommendBattlePointText.text = m_StageData.recommendBattlePoint.ToString();

            float pointPower = m_StageData.recommendBattlePoint;
            // The casts truncate; a recommended value of 10000 gives minPoint 9500 and maxPoint
            // 10500.
            minPoint = (int)(pointPower * (-1 * 0.05f) + pointPower);
            maxPoint = (int)(pointPower * 0.05f + pointPower);

            sort_UnitListBattlePoint();

            //! 기존 파티 유무 검사, 초기 레이드 파티 
            load_PartyData();
            set_PartyData();

            set_TribeSetting(GameData.bTribeInfo);
        }
        else
        {
            m_TapEquipWindow_RH.updateSlotListItem();
        }

        // These run on every BringIn so entry counts and sweep limits reflect any change made
        // while another screen was open.
        set_LimitEnterText();    //! 해당 던전 이용할 수 있는 현재 제한 횟수 표시
        set_BotBtn();

        // Request stages hide the auto retry button and show zero cost, on every BringIn.
        if (GameData.isRequestStage())
        {            
            if (m_AutoRetry != null)
                m_AutoRetry.gameObject.SetActive(false);
            m_NeedWtBell.text = TextData.ZeroText;
        }
    }

    /// <summary>
    /// Collects power per unit key for units with a nonzero upgradeNum, the same filter
    /// set_UnitList uses. It sorts these by descending power and keeps the keys as the auto-set
    /// order. With no such unit it returns early and the field keeps its prior value.
    /// </summary>
    private void sort_UnitListBattlePoint()
    {
        Dictionary<int, int> sortPower = new Dictionary<int, int>();

        foreach (var unit in UserMain.instance.get_UnitDataDic)
        {
            if (unit.Value != null)
            {
                if (unit.Value.upgradeNum != 0)
                    sortPower.Add(unit.Key, unit.Value.power);
            }
        }
        if (sortPower.Count <= 0)
            return;

        sortPower = sortPower.OrderByDescending(node => node.Value).ToDictionary(pair => pair.Key, pair => pair.Value);

        m_BattlePointSortUnitList = sortPower.Keys.ToList();
    }

    /// <summary>
    /// Auto retry is driven here rather than by the UI. Once GameData.bAutoRetry is on and no start
    /// is pending, it waits at least one second with loading unlocked. During a tutorial it cancels
    /// instead, and it presses start only when no popup is open, so a pending dialog stalls the
    /// loop without stopping it.
    /// </summary>
    void Update()
    {
        //! 자동 반복 일 경우 
        if (GameData.bAutoRetry && !m_bSendAutoRetry)
        {
            m_fWaitRetryCount += Time.deltaTime;
            if (m_fWaitRetryCount >= 1 && !UIManager.instance.loadingLock)
            {
                // The timer resets before the checks, so a blocked attempt is retried about one
                // second later.
                m_fWaitRetryCount = 0;

                //! 튜토리얼 중일때 재도전 취소.
                if (TutoManager.instance.IsPlay)
                    set_AutoRetryCancel();
                else
                {
                    //! 띄워진 팝업이 없을 때만 클릭
                    if (PopUpManager.instance.get_PopNum() <= 0)
                    {
                        m_bSendAutoRetry = true;
                        TouchCmdBtn();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Elite and tribe dungeons subtract this stage's used entries from their fixed maximums;
    /// capture dungeons take the guild's daily count directly.
    /// </summary>
    private void set_LimitEnterText()
    {
        if (m_uiInfoType == UI_InfoType.EliteStageSetPartyEnter)
        {
            if (m_StageData.dungeonType == DungeonType.Elite)
                m_nLeftCount = DefineClass.MAX_ELITENUM - UserMain.instance.get_EliteTribeStageEnterCount(m_StageData.stageIndex);
            else if (m_StageData.dungeonType == DungeonType.TribeDungeon)
                m_nLeftCount = DefineClass.MAX_TRIBEENTERNUM - UserMain.instance.get_EliteTribeStageEnterCount(m_StageData.stageIndex);
            else if (m_StageData.dungeonType == DungeonType.CaptureDungeon)
                m_nLeftCount = GuildManager.instance.dayCaptureCtn;
        }
    }

    /// <summary>
    /// Sweep count is the smaller of clear tickets owned and a cap: 3 for Elite, MAX_CAPTURECNT for
    /// capture and 10 otherwise. Elite and capture are also clamped by entries left. For example,
    /// an Elite stage with 7 tickets and 2 entries left gives min(7,3)=3, then min(2,3)=2.
    /// </summary>
    private void set_BotBtn()
    {
        int Ticket = (int)UserMain.instance.playerPoint(MoneyType.ClrTk);
        int CommentTicket = 10;

        if (m_StageData.dungeonType == DungeonType.Elite)
        {
            CommentTicket = 3;
            m_EnterSweepCount = Ticket < CommentTicket ? Ticket : CommentTicket;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
        }
        else if (m_StageData.dungeonType == DungeonType.CaptureDungeon)
        {
            CommentTicket = DefineClass.MAX_CAPTURECNT;
            m_EnterSweepCount = Ticket < CommentTicket ? Ticket : CommentTicket;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
            // Capture dungeons hide the reset price object and move the command text to the front
            // position.
            m_ResetPriceObj.SetActive(false);
            m_btnCmdText.transform.localPosition = DefineClass.gUIZFrontPos;
        }
        else
        {
            m_EnterSweepCount = Ticket < CommentTicket ? Ticket : CommentTicket;
        }
    }

    /// <summary>
    /// Recomputes entry limits and sweep count whenever the base UI asks for a value refresh.
    /// </summary>
    public override void refreshValue()
    {
        base.refreshValue();

        set_LimitEnterText();
        set_BotBtn();
    }

    /// <summary>
    /// Calls Release on the combie info object and on every list and party icon, walking the lists
    /// backward.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();

        if (m_combieInfoObj != null)
            m_combieInfoObj.Release();

        for (int i = m_aUnitList.Count - 1; i >= 0; i--)
            m_aUnitList[i].Release();

        for (int i = m_aPartyList.Count - 1; i >= 0; i--)
            m_aPartyList[i].Release();
    }

    #region stage_data
    /// <summary>
    /// Reads the stage index from GameData.SelectStage and loads the stage and world tables, title
    /// and stamina cost. A stage with zero stars triggers the tutorial story check keyed by
    /// stageIndex plus "_ss". The auto retry button is shown only for the listed dungeon types once
    /// the stage has three or more stars.
    /// </summary>
    private void set_StageData()
    {
        stageIndex = GameData.SelectStage.stageIndex;
        m_StageData = TableDataManager.instance.get_StageTableData(stageIndex);

        m_WorldData = TableDataManager.instance.get_WorldTableData(GameData.SelectStage.worldIndex);

        m_StageTitle.text = m_StageData.stageName;
        m_NeedWtBell.text = m_StageData.needPoint.ToString();

        //! 데이터 가져오기
        int StageStar = UserMain.instance.get_StageStarNum(m_StageData.stageIndex);

        bool isProlog = StageStar == 0;

        if (isProlog)
            TutoManager.instance.TutoStoryStartCheck(m_StageData.stageIndex + "_ss");

        //! 자동 진행 On/Off
        if ((m_StageData.dungeonType == DungeonType.Normal || m_StageData.dungeonType == DungeonType.CtAtk) || m_StageData.dungeonType == DungeonType.CaptureDungeon || m_StageData.dungeonType == DungeonType.TribeDungeon
            || m_StageData.dungeonType == DungeonType.Elite)
        {
            if (UserMain.instance.get_StageStarNum(m_StageData.stageIndex) >= 3)
            {
                set_AutoRetryBtnSetActive(true);
            }
            else
            {
                set_AutoRetryBtnSetActive(false);
            }
        }
        else
        {
            set_AutoRetryBtnSetActive(false);
        }
    }
    #endregion

    #region PositionSetting
    /// <summary>
    /// Horizontal offset for the _cnt-th item, with spacing depending on currency type; Mon with
    /// _cnt 2 gives -160 + 85*2 = 10.
    /// </summary>
    private Vector3 get_Position(MoneyType _type, int _cnt)
    {
        float start;
        float term;
        if (_type == MoneyType.Mon)
        {
            start = -160;
            term = 85;
        }
        else
        {
            start = -155;
            term = 95;
        }
        float StartPos = start + term * _cnt;
        return new Vector3(StartPos, 0.0f, -10f);
    }
    #endregion

    #region UnitList
    /// <summary>
    /// Creates icons for owned units with a nonzero upgradeNum. If the tutorial drew a unit, its
    /// icon is registered under id 7000 and DrawItemMonIdx is reset to 0 so this happens once.
    /// After sorting, a running tutorial also registers each icon under 8500 plus its sorted
    /// position.
    /// </summary>
    private void set_UnitList()
    {
        foreach (var unit in UserMain.instance.get_UnitDataDic)
        {
            if (unit.Value != null)
            {
                if (unit.Value.upgradeNum != 0)
                    make_UnitIcon(unit.Value);
            }
        }

        if (TutoManager.instance.DrawItemMonIdx != 0)
        {
            for (int j = 0; j < m_aUnitList.Count; j++)
            {
                if (m_aUnitList[j].m_Data.unitTableID == TutoManager.instance.DrawItemMonIdx)
                {
                    TutoManager.instance.BtnAdd(7000, m_aUnitList[j].m_UnitIconObj.gameObject);
                    break;
                }
            }

            TutoManager.instance.DrawItemMonIdx = 0;
        }
        
        sort_UnitList();

        if (TutoManager.instance.IsPlay)
        {
            for (int j = 0; j < m_aUnitList.Count; j++)
            {
                TutoManager.instance.BtnAdd(8500 + j, m_aUnitList[j].m_UnitIconObj.gameObject);
            }
        }
    }


    /// <summary>
    /// Parents the icon under m_List and routes its click to set_InOutPartyUnit. The up/down arrow
    /// appears only in tribe-buff dungeons whose world has a tribe, and its direction follows
    /// whether the unit's tribe matches the world's. During tutorials the icon is registered under
    /// 8000 plus its table ID.
    /// </summary>
    private void make_UnitIcon(UnitData _data)
    {
        GameObject newIcon = Instantiate(m_UnitIconPrefab) as GameObject;
        Transform trans = newIcon.transform;
        trans.parent = m_List;  
        trans.localScale = Vector3.one;

        Unit_IconObj iconObj = newIcon.GetComponent<Unit_IconObj>();
        iconObj.set_UnitData(_data, set_InOutPartyUnit);
        iconObj.setUpDownArrow((BattleManager.check_TribeBuffDungeon(m_StageData.dungeonType) && m_WorldData.tribeType != TribeType.None),m_WorldData.tribeType == _data.unitTableData.tribeType);
        iconObj.setAtkType((BattleManager.check_TribeBuffDungeon(m_StageData.dungeonType)), m_WorldData.timeDungeonType);
        if (TutoManager.instance.IsPlay)
        {
            TutoManager.instance.BtnAdd(8000 + _data.unitTableID, iconObj.m_UnitIconObj.gameObject);
        }
        m_aUnitList.Add(iconObj);
    }

    /// <summary>
    /// Highlights the button whose index equals (int)m_CurrentSortType, so button order must match
    /// the enum's numbering. Special dungeon types use the "e" button sprites and the rest use "n".
    /// Ends by re-sorting the list.
    /// </summary>
    private void set_TypeBtn()
    {
        bool isOn = false;

        string str = null;
        string strBtn = null;

        for (int Kind = 0; Kind < m_aTypeBtn.Length; Kind++)
        {
            isOn = Kind == (int)m_CurrentSortType;

            if (m_StageData.dungeonType != DungeonType.TribeDungeon
                && m_StageData.dungeonType != DungeonType.Elite && m_StageData.dungeonType != DungeonType.CaptureDungeon
                && m_StageData.dungeonType != DungeonType.Equip
                && m_StageData.dungeonType != DungeonType.Daily
                && m_StageData.dungeonType != DungeonType.TimeTower
                )
            {
                strBtn = isOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff;
                str = TextData.getSpriteName(TextData.ButtonText_JobTypeOn, Kind);
            }
            else
            {
                strBtn = isOn ? TextData.CommonButton_eOn : TextData.CommonButton_eOff;
                str = TextData.getSpriteName(TextData.ButtonText_JobTypeOn, Kind);
            }

            m_aSp_TypeBtn[Kind].SetSprite(strBtn);
            m_aSP_TypeText[Kind].SetSprite(str);
        }

        sort_UnitList();
    }

    /// <summary>
    /// Maps button positions 0 to 4 onto Tanker, Dealer, Supporter, All and BattlePoint; clicking
    /// the active filter returns without re-sorting.
    /// </summary>
    private void click_TypeBtn(tk2dUIItem _typeBtn)
    {
        EnterUISortType type = EnterUISortType.All;

        if (_typeBtn == m_aTypeBtn[0])
            type = EnterUISortType.Tanker;
        else if (_typeBtn == m_aTypeBtn[1])
            type = EnterUISortType.Dealer;
        else if (_typeBtn == m_aTypeBtn[2])
            type = EnterUISortType.Supporter;
        else if (_typeBtn == m_aTypeBtn[3])
            type = EnterUISortType.All;
        else if (_typeBtn == m_aTypeBtn[4])
            type = EnterUISortType.BattlePoint;

        if (type == m_CurrentSortType)
            return;

        m_CurrentSortType = type;
        set_TypeBtn();
    }
    #endregion

    #region EliteReset
    /// <summary>
    /// Gold bell price of the next elite reset, looked up in the shop table by how many times this
    /// stage's entries have been reset.
    /// </summary>
    private int get_EliteResetGobell(int _nStgIDX)
    {
        return TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt).get_ResetNum(UserMain.instance.EliteStgResetCnt(_nStgIDX));
    }
    #endregion

    /// <summary>
    /// Fills the remaining slots with the strongest unselected units in m_BattlePointSortUnitList
    /// order, placing each in slot m_aPartyTr[current count]. For example, with three members and
    /// top units A (already selected), B, C and D, it adds B and C, then stops at five.
    /// </summary>
    private void AutoSetBtn()
    {
        if (m_aPartyList.Count >= 5)
            return;

        UnitData Data = null;

        for (int j = 0; j < m_BattlePointSortUnitList.Count; j++)
        {
            for (int i = 0; i < m_aUnitList.Count; i++)
            {
                if (m_aUnitList[i].tableID == m_BattlePointSortUnitList[j])
                {
                    Data = UserMain.instance.get_UnitData(m_BattlePointSortUnitList[j]);
                    // Already selected units are skipped, but the inner break still moves on to
                    // the next ranked unit.
                    if (Data != null && m_aUnitList[i] != null && m_aUnitList[i].m_bIsSelect == false)
                    {
                        GameData.PartySelectUnit = Data;
                        m_aUnitList[i].set_CheckSelect(!m_aUnitList[i].m_bIsSelect);
                        make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count]);
                        m_bPartyChange = true;
                    }
                    break;
                }
            }
            if (m_aPartyList.Count >= 5)
                break;
        }

        // Only re-lays out when something was added, or when an earlier edit already set the flag.
        if (m_bPartyChange)
            set_PartyData();
    }

    /// <summary>
    /// Does nothing if auto retry is already on. It sets the pending flag first so Update won't
    /// press start a second time, starts auto retry with count 0 and then presses start itself.
    /// </summary>
    private void AutoRetryBtn()
    {
        if (GameData.bAutoRetry == false)
        {
            m_bSendAutoRetry = true;
            UIManager.instance.start_AutoRetry(m_StageData.dungeonType, 0);
            TouchCmdBtn();
        }

    }

    private void set_AutoRetryBtnSetActive(bool _bActive)
    {
        m_AutoRetry.gameObject.SetActive(_bActive);
    }

    /// <summary>
    /// Clears the pending flag and stops auto retry; every failed start path calls this so the loop
    /// does not keep retrying.
    /// </summary>
    private void set_AutoRetryCancel()
    {
        m_bSendAutoRetry = false;

        UIManager.instance.stop_AutoRetry();
    }

    #region user_event
    /// <summary>
    /// Request stages skip entry limits and need only a non-empty party. For tribe, Elite and
    /// capture dungeons with no entries left, auto retry stops and a reset flow opens instead of
    /// starting. A VIP level below the shop's open level shows the VIP guide. No resets left shows
    /// an alert at max VIP and the guide otherwise. Otherwise a choice popup offers a paid reset.
    /// Everything else goes to StageStartUI.
    /// </summary>
    private void TouchCmdBtn()
    {
        if (GameData.isRequestStage())
        {
            if (partyUnitTableList.Count <= 0)
            {
                PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
                set_AutoRetryCancel();
                return;
            }

            StageStart();
        }
        else
        {
            if (m_StageData.dungeonType == DungeonType.TribeDungeon && m_nLeftCount <= 0)
            {
                if (GameData.bAutoRetry)
                    UIManager.instance.stop_AutoRetry();


                PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
            }
            else if (m_StageData.dungeonType == DungeonType.Elite && m_nLeftCount <= 0)
            {
                if (GameData.bAutoRetry)
                    UIManager.instance.stop_AutoRetry();

                ShopTableData data = TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt);
                if (UserMain.instance.VIPLv < data.openVIPLv)
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], data.openVIPLv)));
                }
                else if (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite - UserMain.instance.EliteStgResetCnt(m_StageData.stageIndex) <= 0)
                {
                    if (UserMain.instance.VIPLv >= TableDataManager.instance.MaxVIPLv)
                    {
                        PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                    }
                    else
                    {
                        PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8], string.Format(TextData.StatInfoText[0], TextData.GlovalText[23], TextData.GlovalText[24]), TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite)));
                    }
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[90], TextData.GlovalText[23], get_EliteResetGobell(m_StageData.stageIndex), TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite - UserMain.instance.EliteStgResetCnt(m_StageData.stageIndex)), resetPopResult));
                }
            }
            else if (m_StageData.dungeonType == DungeonType.CaptureDungeon && m_nLeftCount <= 0)
            {
                if (GameData.bAutoRetry)
                    UIManager.instance.stop_AutoRetry();

                ShopTableData data = TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset);
                if (UserMain.instance.VIPLv < data.openVIPLv)
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], data.openVIPLv)));
                }
                else if (GuildManager.instance.rsCaptureCtn <= 0)
                {
                    if (UserMain.instance.VIPLv >= TableDataManager.instance.MaxVIPLv)
                    {
                        PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                    }
                    else
                    {
                        PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8]
                            , string.Format(TextData.StatInfoText[0], TextData.GuildUIText[121], TextData.GlovalText[24])
                            , (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn))));
                    }
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[114], TextData.GuildUIText[121], TextData.UserPointText[(int)data.resetType], get_CaptureResetPrice(), GuildManager.instance.rsCaptureCtn), resetCapturePopResult));
                }
            }
            else
            {
                StageStartUI();
            }
        }
    }

    /// <summary>
    /// Sends the reset request only on Yes and only if the player can pay the current capture reset
    /// price in the shop's currency.
    /// </summary>
    private void resetCapturePopResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes && UserMain.instance.checkPlayerPoint(TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset).resetType, get_CaptureResetPrice()))
        {
            NetManager.instance.Send_RsOcptCnt(receiveCaptureCntResetDel);
        }
    }

    /// <summary>
    /// Applies the server's currency balance and both capture counters, then recomputes the entry
    /// limit and sweep count from them.
    /// </summary>
    private void receiveCaptureCntResetDel(Dictionary<string, object> _pData)
    {
        MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData);
        UserMain.instance.updateSeverPoint(type, JsonDecode.toLong(JsonKey.ItNum, _pData));

        GuildManager.instance.dayCaptureCtn = JsonDecode.toInt(JsonKey.OcptCnt, _pData);
        GuildManager.instance.rsCaptureCtn = JsonDecode.toInt(JsonKey.RsOcptCnt, _pData);
        set_LimitEnterText();
        set_BotBtn();
    }

    /// <summary>
    /// The price index is the VIP resetCaptureBattle minus rsCaptureCtn; VIP 5 with 3 left gives
    /// get_ResetNum(2).
    /// </summary>
    private int get_CaptureResetPrice()
    {
        int maxResetCnt = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn;
        return TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset).get_ResetNum(maxResetCnt);
    }

    /// <summary>
    /// On Yes, sends the elite entry reset only when the player has enough gold bells for the
    /// current price.
    /// </summary>
    private void resetPopResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
            if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, get_EliteResetGobell(m_StageData.stageIndex)))
                NetManager.instance.SendEliteEnterReset(m_StageData.stageIndex, receiveCntResetDel);
    }

    /// <summary>
    /// Stores the new elite entry count from the server response, then refreshes the limit text and
    /// sweep count.
    /// </summary>
    void receiveCntResetDel(Dictionary<string, object> _pData)
    {
        UserMain.instance.reset_ElitStageEnterCount(m_StageData.stageIndex, _pData);

        set_LimitEnterText();
        set_BotBtn();
    }

    /// <summary>
    /// Checks run in order: a non-empty party, enough WtBell for the stage cost, and entries left
    /// for limited dungeons. Any failure cancels auto retry. A party under five when more units are
    /// owned asks for confirmation, but not during tutorials or auto retry. A party of 3 with 10
    /// units owned prompts; with exactly 3 owned it starts directly.
    /// </summary>
    private void StageStartUI()
    {
        //! 체크
        if (partyUnitTableList.Count <= 0)
        {
            PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
            set_AutoRetryCancel();
            return;
        }
        if (UserMain.instance.checkPlayerPoint(MoneyType.WtBell, TableDataManager.instance.get_StageTableData(m_StageData.stageIndex).needPoint) == false)
        {
            set_AutoRetryCancel();
            return;
        }

        if (m_StageData.dungeonType == DungeonType.Elite || m_StageData.dungeonType == DungeonType.TribeDungeon || m_StageData.dungeonType == DungeonType.CaptureDungeon)
            if (m_nLeftCount <= 0)
        {
            PopUpManager.instance.addTimePopDialog(TextData.StageUIText[26]);
            set_AutoRetryCancel();
            return;
        }

        if (partyUnitTableList.Count < 5)
        {
            if (UserMain.instance.get_UnitCount() > partyUnitTableList.Count)
                if (TutoManager.instance.IsPlay == false)
                {
                    if (!GameData.bAutoRetry)
                    {
                        PopupData popdata = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult);
                        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popdata);
                        return;
                    }
                }
        }

        StageStart();
    }

    /// <summary>
    /// Starts the stage only on Yes.
    /// </summary>
    private void receiveStartResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
            StageStart();
    }

    /// <summary>
    /// Flags a stage power-up when the party's battle point exceeds the recommended value in
    /// Normal, Elite or capture dungeons. It then sends the start request and waits for
    /// receive_StageStart. The changed-party flag sent to the server is true only for Normal
    /// dungeons.
    /// </summary>
    private void StageStart()
    {
        #region check Stage Power
        BattleManager.instance.bStagePowerUp = false;

        if (m_StageData != null)
        {
            if (m_StageData.dungeonType == DungeonType.Normal || m_StageData.dungeonType == DungeonType.Elite
                || m_StageData.dungeonType == DungeonType.CaptureDungeon)
            {
                // @ 공투점프미션
                if (m_nTotalBattlePoint > m_StageData.recommendBattlePoint)
                    BattleManager.instance.bStagePowerUp = true;
            }
        }
        #endregion

        // The server receives a separate array of the slot-ordered table IDs.
        int[] copyTableUnitNum = new int[partyUnitTableList.Count];

        for (int i = 0; i < partyUnitTableList.Count; i++)
            copyTableUnitNum[i] = partyUnitTableList[i];


        if (m_nStartSelectTapSkillIDX != GameData.battleTapSkillIDX)
        {
            PlayerPrefs.SetInt(UserMain.instance.SaveTapSlotName, GameData.battleTapSkillIDX);
        }


        // This assigns the same List object, not a copy, so later edits to partyUnitTableList are
        // visible through GameData.battlePartyList.
        GameData.battlePartyList = partyUnitTableList;

        if (m_bPartyChange)
            UserMain.instance.set_PartyInfo(m_StageData.dungeonType, m_StageData.stageIndex, partyUnitTableList);

        bool pc = m_bPartyChange && m_StageData.dungeonType == DungeonType.Normal;
        // Request stages send the requester's user ID and request index; ordinary starts also
        // report the battle start to the third-party manager.
        if (GameData.isRequestStage())
            NetManager.instance.Send_ReqStageStart(m_StageData.stageIndex, copyTableUnitNum, pc, GameData.SelRequestData.requestUserID, GameData.SelRequestData.requestIdx, receive_StageStart);
        else
        {
            NetManager.instance.Send_StageStart(m_StageData.stageIndex, copyTableUnitNum, pc, receive_StageStart);
            ThirdPartyManager.instance.setDungeonBattlestart(m_StageData);
        }
    }
    #endregion

    #region party_event
    /// <summary>
    /// Loads the saved party for this dungeon type and stage and drops IDs with no unit data. It
    /// walks backward so RemoveAt does not skip entries.
    /// </summary>
    private void load_PartyData()
    {
        partyUnitTableList = UserMain.instance.get_PartyInfo(m_StageData.dungeonType, m_StageData.stageIndex);
        for (int i = partyUnitTableList.Count - 1; i >= 0; i--)
        {
            if (UserMain.instance.get_UnitData(partyUnitTableList[i]) == null)
                partyUnitTableList.RemoveAt(i);
        }

        if (TutoManager.instance.IsPlay)
        {
            #region //210_인벤토리 파밍 튜토리얼
            // In a tutorial past stage 66, a party that is empty or all zeros counts as unset and
            // is filled with the first five icons in sorted list order.
            if (stageIndex > 66)
            {
                bool isAllZero = true;
                for (int i = 0; i < partyUnitTableList.Count; i++)
                {
                    if (partyUnitTableList[i] != 0)
                    {
                        isAllZero = false;
                        break;
                    }
                }
                if (isAllZero)
                {
                    partyUnitTableList.Clear();
                    for (int i = 0; i < 5; i++)
                    {
                        if (i < m_aUnitList.Count)
                            partyUnitTableList.Add(m_aUnitList[i].tableID);
                    }
                }
            }
            #endregion //210_인벤토리 파밍 튜토리얼
        }
        // Icons first go to slots by list index; set_PartyData then moves them to their layout
        // slots.
        for (int i = 0; i < partyUnitTableList.Count; i++)
            make_PartyIcon(UserMain.instance.get_UnitData(partyUnitTableList[i]), m_aPartyTr[i]);

        // Marks each list icon whose unit is in the party as selected.
        for (int i = 0; i < m_aUnitList.Count; i++)
        {
            if (partyUnitTableList.Contains(m_aUnitList[i].tableID))
            {
                m_aUnitList[i].set_CheckSelect(true);
            }
        }
    }

    /// <summary>
    /// Sorts party icons with the Index comparer and reparents each to its slot via
    /// UnitPartyPositionIndex. It rebuilds partyUnitTableList in slot order, refreshes combie icons
    /// and totals the battle point. Every add or remove path ends here.
    /// </summary>
    private void set_PartyData()
    {
        //! 파티 아이콘 정렬.
        m_aPartyList.Sort(new UnitIconCompare(SortType.Index));
        partyUnitTableList.Clear();     //! 파티리스트 초기화

        int[] TempParty = new int[m_aPartyList.Count];
        List<int> unitTableIDs = new List<int>();
        int tempPartyIndex = 0;
        m_nTotalBattlePoint = 0;

        for (int i = 0; i < m_aPartyList.Count; i++)
        {
            // With two members, row {1,0} sends sorted icon 0 to slot 1 and icon 1 to slot 0, so
            // TempParty becomes [id1, id0].
            tempPartyIndex = UnitPartyPositionIndex[m_aPartyList.Count - 1, i];

            Transform icon = m_aPartyList[i].transform;
            icon.parent = m_aPartyTr[tempPartyIndex].transform;
            icon.localScale = Vector3.one;
            icon.localPosition = DefineClass.gUIZFrontPos;

            TempParty[tempPartyIndex] = m_aPartyList[i].m_Data.unitTableID;
            unitTableIDs.Add(m_aPartyList[i].m_Data.unitTableID);
        }

        reset_CombieBtn();
        // Combie data is computed from IDs in sorted icon order, which does not change set
        // membership; partyCombieList then drives the icons below.
        UserMain.instance.setPartyCombieData(unitTableIDs);

        bool nowAction = false;
        for (int i = 0; i < m_aCombieIcon.Length; i++)
        {
            // True only for icons that become visible on this call, so the punch animation plays
            // once when a combo first appears.
            nowAction = i < UserMain.instance.partyCombieList.Count && !m_aCombieIcon[i].gameObject.activeSelf;
            m_aCombieIcon[i].gameObject.SetActive(i < UserMain.instance.partyCombieList.Count);
            if (i < UserMain.instance.partyCombieList.Count)
            {
                m_aCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType));

                if (nowAction)
                {
                    PunchScale.Do(m_aCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f);
                }
            }
        }

        for (int i = 0; i < TempParty.Length; i++)
        {
            partyUnitTableList.Add(TempParty[i]);

            // Each member adds its own power plus its combie battle point.
            m_nTotalBattlePoint += UserMain.instance.get_UnitData(TempParty[i]).power + UserMain.instance.get_UnitData(TempParty[i]).get_UnitCombieBattlePoint();
        }

        m_PartyPowerTitle.text = TextData.StageUIText[3];
        m_PartyPower.text = m_nTotalBattlePoint.ToString();

        

        // Sprite 19 means below the band, 21 above it and 20 within it, with both bounds
        // inclusive; for a recommended 10000, 9400 gives 19, 9500 gives 20 and 10600 gives 21.
        int sprIDX = 20;
        if (m_nTotalBattlePoint < minPoint) sprIDX = 19;
        else if (m_nTotalBattlePoint > maxPoint) sprIDX = 21;
        m_RecommendPointSp.SetSprite(TextData.FormatText(TextData.Storymode, sprIDX));
    }

    //! 파티에 넣거나 뺀다
    public void set_InOutPartyUnit(Unit_IconObj _obj)
    {
        // Selected icons go through set_OutPartyUnit, which already calls set_PartyData, so that
        // path lays out twice.
        if (_obj.m_bIsSelect)
            set_OutPartyUnit();
        else
        {
            // The unit added is GameData.PartySelectUnit, not _obj's own data, and it goes into
            // the slot at index equal to the current party size.
            if (m_aPartyList.Count < 5)
            {
                _obj.set_CheckSelect(!_obj.m_bIsSelect);
                make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count]);

                m_bPartyChange = true;
            }
            else
                PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
        }

        set_PartyData();
    }

    /// <summary>
    /// Removes the party icon whose ID matches GameData.PartySelectUnit and unchecks matching list
    /// icons. The break is required because Remove shifts the list under the loop index.
    /// </summary>
    private void set_OutPartyUnit()
    {
        for (int i = 0; i < m_aPartyList.Count; i++)
        {
            if (m_aPartyList[i].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
            {
                for (int j = 0; j < m_aUnitList.Count; j++)
                {
                    if (m_aPartyList[i].m_Data.unitTableID == m_aUnitList[j].m_Data.unitTableID)
                    {
                        m_aUnitList[j].set_CheckSelect(false);
                    }
                }

                m_aPartyList[i].Release();
                Destroy(m_aPartyList[i].gameObject);
                m_aPartyList.Remove(m_aPartyList[i]);

                m_bPartyChange = true;
                break;
            }
        }

        set_PartyData();
    }

    /// <summary>
    /// New party icons are created at the origin, parented to the given slot and wired to
    /// set_OutPartyUnit; their tribe icon follows the global tribe toggle.
    /// </summary>
    private void make_PartyIcon(UnitData _data, Transform _tr)
    {
        GameObject newIcon = Instantiate(m_UnitIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        Unit_IconObj tempObj = newIcon.GetComponent<Unit_IconObj>();
        tempObj.transform.parent = _tr;
        tempObj.transform.localScale = Vector3.one;
        tempObj.set_UnitData(_data, set_OutPartyUnit);
        m_aPartyList.Add(tempObj);

        TribeType type = TribeType.None;
        if (_data != null && _data.unitTableData != null && GameData.bTribeInfo)
            type = _data.unitTableData.tribeType;

        tempObj.set_TribeIcon(GameData.bTribeInfo, type);
    }

    /// <summary>
    /// Hides every icon and parks it at x -500, then sorts: stages 65 and 66 use tutorial order,
    /// BattlePoint mode uses battle point, and all else uses power. Icons matching the job filter,
    /// or every icon for All and BattlePoint, are placed in rows of five.
    /// </summary>
    private void sort_UnitList()
    {
        for (int i = m_aUnitList.Count - 1; i >= 0; i--)
        {
            m_aUnitList[i].transform.localPosition = new Vector3(-500f, 0, 0);
            m_aUnitList[i].gameObject.SetActive(false);
        }


        if (m_StageData.stageIndex == 65 || m_StageData.stageIndex == 66)
            m_aUnitList.Sort(new UnitIconCompare(SortType.Tuto));
        else if (m_CurrentSortType == EnterUISortType.BattlePoint)
            m_aUnitList.Sort(new UnitIconCompare(SortType.BattlePoint));
        else
            m_aUnitList.Sort(new UnitIconCompare(SortType.Power));

        int wid = 0;
        int line = 0;

        for (int i = 0; i < m_aUnitList.Count; i++)
        {
            if ((int)m_aUnitList[i].m_Data.unitTableData.jobType == (int)m_CurrentSortType || m_CurrentSortType == EnterUISortType.All || m_CurrentSortType == EnterUISortType.BattlePoint)
            {
                if (wid >= 5)
                {
                    wid = 0;
                    line++;
                }

                m_aUnitList[i].transform.localPosition = get_Position(wid++, line);
                m_aUnitList[i].gameObject.SetActive(true);
            }
        }

        m_Scroll.ContentLength = ((line + 1) * (TERM * 0.8f)) + 15;
    }

    private Vector3 get_Position(int _wid, int _line)
    {
        float fStart_PosX = START_X + _wid * TERM;
        float fStart_PosY = START_Y - _line * TERM;

        return new Vector3(fStart_PosX, fStart_PosY, -10f);
    }
    #endregion

    #region
    /// <summary>
    /// 네트워크 데이터 받은 후 전투진행.
    /// </summary>
    /// <param name="_pData"></param>
    private void receive_StageStart(Dictionary<string, object> _pData)
    {
        // Saves the UI stack, then stores stage events and the currency balance after the stage
        // cost. Daily dungeons load wave data and the rest load stage data. The call then shows
        // loading, releases every UI and switches to the counterattack boss or the normal game
        // state.
        UIManager.instance.save_UI();

        GameData.StageEventData.set_StageEventData(_pData);

        //! 사용자 재화 갱신.
        MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.CnsmGds, _pData);
        int addPoint = JsonDecode.toInt(JsonKey.CnsmGdsptn, _pData);
        UserMain.instance.updateSeverPoint(type, addPoint);

        if (m_StageData.dungeonType == DungeonType.Daily)
        {
            StageManager.instance.load_WaveStageData(JsonDecode.toList(JsonKey.WvLst, _pData));
        }
        else
        {
            StageManager.instance.load_StageData(JsonDecode.toList(JsonKey.WvLst, _pData));
        }

        UIManager.instance.showLoading(true);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.release_AllUI();

        Main.instance.set_State(StageManager.instance.bCounterAttackBoss ? MainState.LoadCTBoss : MainState.LoadGame);

        //! 연속 전투 횟수
        UIManager.instance.set_AutoRetryCount(++GameData.nAutoRetryCount);

        if (GameData.SelectStage != null)
        {
            int firstExpidx = 0;
            // Only Daily, Equip and TimeTower set an index; the first-time-experience report is
            // sent only when that index is positive.
            switch (GameData.SelectStage.dungeonType)
            {
                case DungeonType.Daily:
                    firstExpidx = (int)FirstTimeExperienceType.CloseDaily;
                    break;
                case DungeonType.Equip:
                    firstExpidx = (int)FirstTimeExperienceType.CloseEquip;
                    break;
                case DungeonType.TimeTower:
                    firstExpidx = (int)FirstTimeExperienceType.CloseTimetower;
                    break;
            }
            if (firstExpidx > 0)
                ThirdPartyManager.instance.sendFirstTimeExperience(firstExpidx);
        }
        
    }

    #region SweepEvent
    /// <summary>
    /// Sweeping requires the first Normal world to be cleared. Elite or capture stages with no
    /// entries left go through TouchCmdBtn's reset flow. A single sweep needs one clear ticket and
    /// one stage cost in WtBell.
    /// </summary>
    private void SweepUI()
    {
        #region 일반 던전 체크
        if (!UserMain.instance.check_1WorldClear(DungeonType.Normal))
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[50]);
            return;
        }
        #endregion

        if (m_StageData.dungeonType == DungeonType.Elite || m_StageData.dungeonType == DungeonType.CaptureDungeon)
            if (m_nLeftCount <= 0)
            {
                TouchCmdBtn();
                return;
            }

        if (check_ClearTkCount(1))
            if (UserMain.instance.checkPlayerPoint(MoneyType.WtBell, TableDataManager.instance.get_StageTableData(m_StageData.stageIndex).needPoint))
                Call_SweepUI(1);
    }

    /// <summary>
    /// Also requires the VIP level's open10Sweep flag, and uses m_EnterSweepCount both as the
    /// ticket count and as the WtBell multiplier.
    /// </summary>
    private void SweepUI10()
    {
        #region 일반던전 체크
        if (!UserMain.instance.check_1WorldClear(DungeonType.Normal))
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[50]);
            return;
        }
        if (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).open10Sweep == false)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(TextData.PopUpText[61]));
            return;
        }
        #endregion

        if (check_ClearTkCount(m_EnterSweepCount))
            if (UserMain.instance.checkPlayerPoint(MoneyType.WtBell, TableDataManager.instance.get_StageTableData(m_StageData.stageIndex).needPoint * m_EnterSweepCount))
                Call_SweepUI(m_EnterSweepCount);
    }

    /// <summary>
    /// The popup parameter is expected to be the boxed ticket count.
    /// </summary>
    private void UseGoBellSweepResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
            Call_SweepUI((int)_param);
    }

    /// <summary>
    /// A request for 0 tickets is checked as 10.
    /// </summary>
    private bool check_ClearTkCount(int _useCount)
    {
        if (_useCount == 0)
            _useCount = 10;

        return UserMain.instance.checkPlayerPoint(MoneyType.ClrTk, _useCount);
    }

    /// <summary>
    /// Stores the ticket count in GameData for the sweep result menu it opens.
    /// </summary>
    private void Call_SweepUI(int _ticketNum)
    {
        GameData.UseTicketNum = _ticketNum;

        UIManager.instance.addUIMenu(UI_InfoType.ResultSweep);
    }
    #endregion
    #endregion

    /// <summary>
    /// Opens the party combie book popup.
    /// </summary>
    private void TouchUnitCombie()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.UnitPartyCombieBookPopup);
    }

    /// <summary>
    /// Loads and parents the info prefab on the first press only; later presses reuse it. It stays
    /// visible while held and is hidden on release.
    /// </summary>
    private void TouchDownCombieInfo()
    {
        if (m_combieInfoObj == null)
        {
            GameObject newObj = Resources.Load("UI_RH/UnitUI/PartyCombieInfo") as GameObject;

            GameObject newRes = Instantiate(newObj) as GameObject;
            newRes.transform.parent = m_combieInfoTrans;
            newRes.transform.localPosition = Vector3.zero;
            m_combieInfoObj = newRes.GetComponent<PartyCombieInfo>();
        }

        m_combieInfoObj.gameObject.SetActive(true);
    }

    private void TouchUpCombieInfo()
    {
        m_combieInfoObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes this screen and brings the previous UI back in.
    /// </summary>
    private void TouchBtnOutUI()
    {
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    /// <summary>
    /// The toggle is kept in GameData.bTribeInfo, which make_PartyIcon also reads for new party
    /// icons.
    /// </summary>
    private void TouchTribeBtnUI(tk2dUIToggleButton btn)
    {
        GameData.bTribeInfo = btn.IsOn;
        set_TribeSetting(GameData.bTribeInfo);
    }

    /// <summary>
    /// Takes the combo's unit IDs, drops those already in the party (walking backward for
    /// RemoveAt), and calls PartyAddRemove on the first list icon for each remaining ID.
    /// </summary>
    public override void PartyAdd(PartyCombieTableData _pData)
    {
        List<int> changePartyUnits = _pData.aCombieUnit.ToList<int>();

        //! 파티에 들어간 유닛은 색상바꾸지 않는다
        for (int i = changePartyUnits.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < m_aPartyList.Count; j++)
            {
                if (m_aPartyList[j].m_Data.unitTableID == changePartyUnits[i])
                {
                    changePartyUnits.RemoveAt(i);
                    break;
                }
            }
        }

        for (int i = 0; i < changePartyUnits.Count; i++)
        {
            for (int j = 0; j < m_aUnitList.Count; j++)
            {
                if (m_aUnitList[j].m_Data.unitTableID == changePartyUnits[i])
                {
                    m_aUnitList[j].PartyAddRemove();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Calls PartyAddRemove on every party icon whose ID appears in the combo; there is no break,
    /// so each matching icon is toggled.
    /// </summary>
    public override void PartyRemove(PartyCombieTableData _pData)
    {
        for (int i = 0; i < _pData.aCombieUnit.Length; i++)
        {
            for (int j = 0; j < m_aPartyList.Count; j++)
            {
                if (m_aPartyList[j].m_Data.unitTableID == _pData.aCombieUnit[i])
                {
                    m_aPartyList[j].PartyAddRemove();
                }
            }
        }
    }
}
