/*
 * Runs the unit detail screen for the unit in GameData.SelectedUnit. It shows the unit's 3D model,
 * name, level, power, equipment slots and upgrade-material slots, and hosts four sub-tabs in
 * m_aTab. BringIn attaches the button handlers once, rebuilds icons, tabs and the model only when
 * the selected unit differs from the cached m_UnitData, and then calls refreshValue to resync
 * every display. Upgrade, evolution, transcendence and all-equip actions show a confirm popup,
 * then send a NetManager request; their receive callbacks update UnitData and UserMain before
 * redrawing. m_PreUnitStatData holds the stats from before an action so that stat deltas can float
 * up afterwards, and check_AllEquip fills allUseMatDic and allEquipSlotList for sendAllEquip to
 * consume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UI_UnitMain : UIBase
{
    /// <summary>
    /// The order matches the m_aTab and m_aBtn_Tab indices; Select_Tab and set_Tab cast between a
    /// button index and this enum.
    /// </summary>
    private enum UnitMainTabType
    {
        UnitStat,
        UnitSkill,
        UnitPolishing,
        UnitAlchemy
    }

    public GameObject m_pUnitMainObj;
    /// <summary>
    /// Indexed by UnitMainTabType. Several methods refresh index 0 (stat) directly, Save_UI and
    /// Load_UI read a UI_UnitSkill component from index 1, and set_Tab releases index 3 whenever
    /// another tab is chosen.
    /// </summary>
    public UI_UnitMainBase[] m_aTab = new UI_UnitMainBase[4];
    /// <summary>
    /// Starts as UnitStat each time BringIn sees a new unit; setNextUnit keeps it, so browsing
    /// stays on the same tab.
    /// </summary>
    private UI_UnitMain.UnitMainTabType m_CurrentTab;
    public tk2dUIItem m_PreUnitButton;
    public tk2dUIItem m_NextUnitButton;
    public UnitData m_UnitData;
    /// <summary>
    /// Snapshot of the unit's stats taken before an upgrade, evolution or all-equip.
    /// get_StatList(m_PreUnitStatData) turns the difference into the lines that OptionTextScrollDel
    /// floats up.
    /// </summary>
    private UnitStatData m_PreUnitStatData;
    public TextLabel m_UnitName;
    public tk2dTextMesh m_unitLv;
    public tk2dSprite m_UnitPlusNum;
    public tk2dSprite m_UnitNameBack;
    public tk2dSprite m_UnitType;
    public Transform m_UnitMainBack;
    public tk2dUIItem[] m_aEquipment;
    public Transform[] m_aEquipTrBack;
    public tk2dSprite[] m_aEquipNullBack;
    public tk2dSprite[] m_aSp_Arrow;
    /// <summary>
    /// make_EquipmentIcon appends icons in creation order, and refresh_EquipmentIcon reads entry i
    /// as slot i. An entry is created only when a slot index reaches past the current count.
    /// </summary>
    public List<Equipment_IconObj> m_EquipList;
    private GameObject m_UnitObj;
    /// <summary>
    /// Key of the loaded model asset, taken from assetID. It is null when no model is tracked.
    /// Setting it to null after a release lets later code skip a second ReleaseAsset.
    /// </summary>
    private string m_UnitAssetName;
    public Transform m_UnitTr;
    public tk2dUIItem m_TouchArea;
    public tk2dUIItem m_TouchUnitInfo;
    public tk2dUIItem m_TouchBoard;
    public tk2dUIItem m_TouchRelationBtn;
    public Transform m_uiStarEffTrans;
    public UnitStarGroundEffect m_unitStarGround;
    private UnitStarEffUI m_pUnitStarEff;
    public TextMesh m_bpText;
    /// <summary>
    /// Set on touch down and cleared once touch_Update sees a drag. If it is still set on release,
    /// the large 3D model popup opens.
    /// </summary>
    private bool m_bPopUp;
    /// <summary>
    /// Raised just before a model reload or an in-place set_UnitData(false) after an upgrade or
    /// evolution, so that animation 7 plays once before the queued one. Both paths clear it
    /// afterwards.
    /// </summary>
    private bool _playPose;
    public tk2dUIItem m_Btn_Upgrade;
    public tk2dUITweenItem m_Btn_UpgradeTw;
    public tk2dSlicedSprite m_Sp_Upgrade;
    public tk2dSprite m_Sp_UpgradeText;
    public tk2dUIItem[] m_aMaterial;
    public Transform[] m_aMatBack;
    public tk2dSprite[] m_aSp_MatPlus;
    public TextReSize[] m_aTxt_Equip;
    public List<Material_IconObj> m_MatList;
    /// <summary>
    /// Per-slot line and glow effects for equipment and materials, six each. Every refresh destroys
    /// the old effect before it may spawn a new one, so effects do not pile up.
    /// </summary>
    private GameObject[] m_aEquipIconEffect = new GameObject[6];
    private GameObject[] m_aEquipGlowEffect = new GameObject[6];
    private GameObject[] m_aMatIconEffect = new GameObject[6];
    private GameObject[] m_aMatGlowEffect = new GameObject[6];
    /// <summary>
    /// Texture asset ids released by ReleaseMatList through TextData.TextureAssetPath, then
    /// cleared.
    /// </summary>
    public List<int> m_MatNullBackTex;
    /// <summary>
    /// True only when every upgrade-material slot is in the SET state. Both material builders
    /// recompute it, and together with the max upgrade check it gates the upgrade button and
    /// Upgrade().
    /// </summary>
    private bool m_bUnitUpgradeOn;
    /// <summary>
    /// Built by check_AllEquip: for each material table id, how many owned pieces are still
    /// unclaimed while slots are planned; check_MatDepth also spends from it.
    /// </summary>
    private Dictionary<int, int> allUseMatDic = new Dictionary<int, int>();
    /// <summary>
    /// Zero-based material slot indices that the all-equip flow will fill, sent in order by
    /// sendAllEquip.
    /// </summary>
    private List<int> allEquipSlotList = new List<int>();
    [Header("[Evolution]")]
    public tk2dUIItem m_Btn_Evolution;
    public tk2dUITweenItem m_Btn_EvolutionTw;

    public tk2dSlicedSprite m_Sp_Evolution;

    public tk2dSprite m_Sp_EvolutionText;

    public tk2dUIProgressBar m_SoStoneBar;

    public tk2dUIItem m_Btn_Navigation;

    public tk2dSlicedSprite m_SoStoneBack;

    public TextMesh m_HaveSoStone;

    public GameObject m_EvolutionEnableEffect;

    public GameObject m_AnySoStoneObj;
    public tk2dUIToggleButton m_AnySoStoneBtn;

    [Header("[Tab Button]")]
    public tk2dUIItem[] m_aBtn_Tab;

    public tk2dSlicedSprite[] m_aSp_Tab;

    public tk2dSprite[] m_aSp_TabText;

    public GameObject m_SkillNewIcon;

    public GameObject m_PolishingNewIcon;
    public tk2dUIItem m_goInvenBtn;
    private int m_nNormalFontSize = 25;
    private int m_nSmallFontSize = 20;
    /// <summary>
    /// Set by setNextUnit so that the following refreshValue passes false as the equip-effect flag,
    /// skipping the material equip animation when only the shown unit changed.
    /// </summary>
    private bool m_bTapRefresh;
    private List<AutoScrollText> m_ScrollTextList = new List<AutoScrollText>();
    public tk2dUIItem m_Btn_AllEquip;
    /// <summary>
    /// Gold total estimated by check_AllEquip for crafting missing materials; shown in the AllEquip
    /// popup and checked against the player's gold before sending.
    /// </summary>
    private int m_userAllPirce;
    /// <summary>
    /// Position in allEquipSlotList of the next request in the chained all-equip send.
    /// </summary>
    private int m_nNetSendIndex;
    /// <summary>
    /// Evolution gold cost, kept so set_EvolutionPopup can show it after the any-soul-stone
    /// question.
    /// </summary>
    private int m_nNeedGold;
    /// <summary>
    /// Whether the evolution request should spend any-soul-stones; set by set_EvolutionPopup and
    /// read when sending.
    /// </summary>
    private bool m_bAnySoulStn;
    [Header("[Combie Popup]")]
    public GameObject UnitPartyCombiePopupPrefab;
    private UnitPartyCombiePopup unitPartyCombiePopup;

    // Alchemy 
    [Header("[Alchemy]")]
    public List<GameObject> StatAlchemyInfo;

    public tk2dUIItem[] AlchemyTabBtns;            // 0: 기본 정보, 1: 연금 정보
    public tk2dSlicedSprite[] AlchemyTabBtnBg;
    public tk2dSprite[] AlchemyTabText;
    public UI_UnitAlchemyOptionInfo uiUnitAlchemyOptionInfo;
    /// <summary>
    /// Which alchemy sub-panel is shown; BringIn resets it to UnitBasicInfo for a newly selected
    /// unit.
    /// </summary>
    private AlchemyTabType alchemyCurrentTab;
    private enum AlchemyTabType
    {
        UnitBasicInfo,
        UnitAlchemyInfo
    }

    // Transcend
    [Header("[Transcend]")]
    public GameObject EvolutionObj;
    public GameObject TranscendObj;
    public tk2dUIItem       BtnTranscend;
    public TextReSize       TxtBtnTranscend;
    public tk2dUIItem       BtnTranscendStoneChange;
    public TextLabel        TxtBtnTranscendStoneChange;
    public tk2dUIProgressBar TranscendBar;
    public TextMesh         TxtHaveTranscend;
    public GameObject       BtnTranscendEff;
    public GameObject       TranscendCntObj;
    public TextMesh         TxtTranscendCnt;

    public UnitData unitdata
    {
        get
        {
            return m_UnitData;
        }
    }
    /// <summary>
    /// The m_bInit guard matters: every hookup below uses +=, so running it on each BringIn would
    /// fire each handler several times per click.
    /// </summary>
    public override void BringIn()
    {
        base.BringIn();
        if (!m_bInit)
        {
            m_bInit = true;
            m_AnySoStoneBtn.OnToggle += TouchAnySoulStoneBtnUI;
            // Both arrows share one handler; setNextUnit tells the direction by comparing the
            // sender with m_PreUnitButton.
            m_PreUnitButton.OnClickUIItem += setNextUnit;
            m_NextUnitButton.OnClickUIItem += setNextUnit;

            for (int i = 0; i < m_aBtn_Tab.Length; i++)
            {
                m_aBtn_Tab[i].OnClickUIItem += Select_Tab;
            }

            for (int i = 0; i < m_aMaterial.Length; i++)
            {
                m_aMaterial[i].OnClickUIItem += pop_MaterialWindow;
            }
            for (int i = 0; i < m_aEquipment.Length; i++)
            {
                m_aEquipment[i].OnClickUIItem += pop_EquipmentWindow;
            }

            m_Btn_Navigation.OnClick += Navigation;

            for (int i = 0; i < AlchemyTabBtns.Length; i++)
            {
                AlchemyTabBtns[i].OnClickUIItem += OnClick_AlchemyTab;
            }

            m_TouchArea.OnDown += touch_Down;
            m_TouchArea.OnRelease += touch_Up;
            m_Btn_Upgrade.OnClick += Upgrade;
            m_Btn_Evolution.OnClick += Evolution;
            m_TouchUnitInfo.OnClick += Touch_UnitBigPop;
            m_TouchBoard.OnClick += Touch_UnitBoard;
            m_TouchRelationBtn.OnClick += Touch_RelationBtn;

            m_Btn_AllEquip.OnClick += AllEquip;
            // Inven
            m_goInvenBtn.OnClick += GoInvenUI;

            // Transcend
            BtnTranscend.OnClick += OnClick_Transcend;
            // Transcend button labels are set once here, not on every refresh.
            TxtBtnTranscend.text = TextData.TranscendenceUIText[0];

            BtnTranscendStoneChange.OnClick += OnClick_TranscendStoneChange;
            TxtBtnTranscendStoneChange.text = TextData.TranscendenceUIText[3];

            // Tuto
            TutoManager.instance.BtnAdd(13, m_Btn_Upgrade.gameObject);
            TutoManager.instance.BtnAdd(25, m_aBtn_Tab[1].gameObject);
            TutoManager.instance.BtnAdd(26, m_aBtn_Tab[2].gameObject);
            TutoManager.instance.BtnAdd(27, m_aBtn_Tab[3].gameObject);
            TutoManager.instance.BtnAdd(55, m_Btn_Evolution.gameObject);

        }
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        UIManager.instance.hide_BotBtn(true);
        // Rebuilds only when the selection changed. With no selected unit it returns early, which
        // skips the bar, transcend and refreshValue updates below.
        if (this.m_UnitData != GameData.SelectedUnit)
        {
            if (GameData.SelectedUnit == null)
            {
                return;
            }
            m_UnitData = GameData.SelectedUnit;
            m_CurrentTab = UI_UnitMain.UnitMainTabType.UnitStat;
            this.set_UnitData(true);
            this.set_EquipmentIcon();
            this.set_MaterialIcon();
            this.set_Tab();

            // The alchemy option panel is switched on around SetData and then hidden again, the
            // same pattern RefreshAlchemyOptionInfo uses, so its data is filled while the object
            // is active.
            alchemyCurrentTab = AlchemyTabType.UnitBasicInfo;
            SetAlchemyTab();
            uiUnitAlchemyOptionInfo.gameObject.SetActive(true);
            uiUnitAlchemyOptionInfo.SetData();
            uiUnitAlchemyOptionInfo.gameObject.SetActive(false);

        }

        // These run on every BringIn, even for an unchanged unit, because stone counts and
        // currencies may have changed while another screen was open.
        this.SetEvolutionTranscendView();
        this.set_SoStoneBar();
        SetTranscendInfo();
        this.refreshValue();

    }
    public override bool Check_BackKeyEvent()
    {
        // The back key is handled by whichever tab is active.
        return m_aTab[(int)m_CurrentTab].Check_BackKeyEvent();
    }
    /// <summary>
    /// Full resync after any change: power popup check, stat snapshot, equipment and material
    /// icons, the active tab, model reload if the asset changed, name, level, power and button
    /// visibility.
    /// </summary>
    public override void refreshValue()
    {
        base.refreshValue();
        //powerUp
        make_PowerUpPopup(m_UnitData);
        //alchemy
        for (int i = 0; i < StatAlchemyInfo.Count; i++)
        {
            StatAlchemyInfo[i].gameObject.SetActive(true);
        }

        // Taken before the material refresh, so the option text built inside refresh_MaterialIcon
        // is relative to the current stats.
        m_PreUnitStatData = m_UnitData.get_UnitStatData();
        m_UnitData.check_ActiveAction();
        this.refresh_EquipmentIcon();
        // After a unit switch m_bTapRefresh is true, so the equip effect is off; it is reset just
        // below so later refreshes animate again.
        this.refresh_MaterialIcon(!this.m_bTapRefresh, true);
        this.m_aTab[(int)this.m_CurrentTab].Refresh();
        this.m_bTapRefresh = false;
        // Reloads the model only when one exists and its asset no longer matches the unit, for
        // example after a skin change. The load is asynchronous and unitLoadComDel fills
        // m_UnitObj.
        if (this.m_UnitObj != null && this.m_UnitAssetName != this.m_UnitData.assetID.ToString())
        {
            UnityEngine.Object.Destroy(this.m_UnitObj);
            AssetManager.instance.ReleaseAsset(this.m_UnitAssetName);
            this.m_UnitAssetName = GameData.SelectedUnit.assetID.ToString();
            AssetManager.instance.LoadUnit(this.m_UnitAssetName, new assetLoadCompleteDel(this.unitLoadComDel));
        }
        // A transcended unit shows its level in red.
        m_unitLv.color = m_UnitData.TranscendCount > 0 ? Color.red : Color.white;
        m_unitLv.text = TextData.FormatText(TextData.StatInfoText[16], m_UnitData.level);
        // The font is reset to normal before each name is set. A name that splits on
        // TextSize.charNewLine into more than one line is set again at the smaller size.
        this.m_UnitName.textMesh.fontSize = this.m_nNormalFontSize;
        this.m_UnitName.text = m_UnitData.unitTableData.getSkinList()[m_UnitData.useSkinNo].m_skinName;
        string[] nameLines = this.m_UnitName.text.Split(TextSize.charNewLine);
        if (nameLines.Length > 1)
        {
            this.m_UnitName.textMesh.fontSize = this.m_nSmallFontSize;
            this.m_UnitName.text = m_UnitData.unitTableData.getSkinList()[m_UnitData.useSkinNo].m_skinName;
        }

        // Keeps the plus badge to the right of the name's centre: a name 120 wide puts the badge
        // at x = 60 + 17 = 77.
        this.m_UnitPlusNum.transform.localPosition = new Vector3(this.m_UnitName.GetWidthSize() / 2f + 17f, -3f, 1f);
        this.m_bpText.text = m_UnitData.power.ToString();
        // The model info button appears only when the unit has more than one skin.
        this.m_TouchUnitInfo.gameObject.SetActive(GameData.SelectedUnit.unitTableData.getSkinList().Count > 1);

        bool _isEnable = check_AllEquip();
        this.m_Btn_AllEquip.gameObject.SetActive(_isEnable);
        this.refresh_SkillOnIcon();
        this.refresh_PuslishingOnIcon();

        // Alchemy
        SetAlchemyTab();
    }
    /// <summary>
    /// Shows the skill badge when the player has skill points and is level 5 or higher, and at
    /// least one owned skill can still be levelled under the unit's level.
    /// </summary>
    private void refresh_SkillOnIcon()
    {
        if (m_UnitData == null || m_UnitData.unitTableData == null)
        {
            this.m_SkillNewIcon.SetActive(false);
            return;
        }
        bool isOn = false;
        if (UserMain.instance.get_SkPoint() > 0 && UserMain.instance.playerLv >= 5)
        {
            SkillTableData pData = null;
            // Walks a fixed 7 skill slots, so aSkill, skillLevelArr and DefineClass.MaxSkillLevel
            // must each hold at least 7 entries. Slots past haveSkillNum are skipped.
            for (int i = 0; i < 7; i++)
            {
                pData = TableDataManager.instance.get_SkillTableData(m_UnitData.unitTableData.aSkill[i]);
                if (pData != null && m_UnitData.haveSkillNum > i)
                {
                    // This is the unit's own level, looked up in UserMain by table id.
                    int playerLv = UserMain.instance.get_UnitData(m_UnitData.unitTableData.tableID).level;
                    // Needed unit level = current skill level plus (100 - max skill level). A
                    // skill at level 3 with max 20 needs 3 + 80 = 83, so a unit at 84 lights the
                    // badge if 3 is below the slot's cap.
                    int needLv = (int)m_UnitData.skillLevelArr[i] + (100 - pData.maxSkillLv);
                    if (playerLv > needLv && (int)m_UnitData.skillLevelArr[i] < DefineClass.MaxSkillLevel[i])
                    {
                        isOn = true;
                        break;
                    }
                }
            }
        }
        this.m_SkillNewIcon.SetActive(isOn);
    }

    /// <summary>
    /// Shows the polishing badge when the player holds a polishing ticket and some star tier from
    /// DefineClass.SUnitPolishingStar up to the unit's evolution has all polishing stats at zero.
    /// </summary>
    private void refresh_PuslishingOnIcon()
    {
        if (m_UnitData == null || m_UnitData.unitTableData == null)
        {
            this.m_PolishingNewIcon.SetActive(false);
            return;
        }
        bool isOn = false;
        if (UserMain.instance.get_PolishingTk(1) > 0)
        {
            // With evolutionNum 5 and a start star of 3, tiers 3, 4 and 5 are checked; the first
            // tier whose stat sum is 0 turns the badge on.
            for (int i = DefineClass.SUnitPolishingStar; i <= this.m_UnitData.evolutionNum; i++)
            {
                int star = i;
                int statSum = 0;
                for (int j = 0; j < DefineClass.UnitPolishingStatNum; j++)
                {
                    statSum += this.m_UnitData.getUnitPolishingData(star, j);
                }
                if (statSum == 0)
                {
                    isOn = true;
                    break;
                }
            }
        }
        this.m_PolishingNewIcon.SetActive(isOn);
    }
    /// <summary>
    /// Tears down the screen state. Nulling m_UnitData means the next BringIn always sees a changed
    /// unit and rebuilds icons and the model.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();
        UnityEngine.Object.Destroy(this.m_UnitObj);
        AssetManager.instance.ReleaseAsset(this.m_UnitAssetName);
        this.m_UnitAssetName = null;
        this.m_UnitData = null;
        this.ReleaseEquipList();
        this.ReleaseMatList();
        for (int i = 0; i < this.m_aTab.Length; i++)
        {
            this.m_aTab[i].Release();
        }
    }

    /// <summary>
    /// Called from outside to redraw the stat tab and run the power change popup check.
    /// </summary>
    public void RefreshUnitStat()
    {
        this.m_aTab[0].Refresh();
        this.make_PowerUpPopup(this.m_UnitData);
    }
    #region Release
    /// <summary>
    /// Each icon is released and its object destroyed before the list is cleared, so a rebuild
    /// starts from an empty list.
    /// </summary>
    private void ReleaseEquipList()
    {
        for (int i = this.m_EquipList.Count - 1; i >= 0; i--)
        {
            this.m_EquipList[i].Release();
            UnityEngine.Object.Destroy(this.m_EquipList[i].gameObject);
        }
        this.m_EquipList.Clear();
    }
    private void ReleaseMatList()
    {
        for (int i = this.m_MatList.Count - 1; i >= 0; i--)
        {
            this.m_MatList[i].Release();
            UnityEngine.Object.Destroy(this.m_MatList[i].gameObject);
        }
        this.m_MatList.Clear();
        // Releases every texture listed in m_MatNullBackTex before emptying it.
        for (int i = this.m_MatNullBackTex.Count - 1; i >= 0; i--)
        {
            AssetManager.instance.ReleaseAsset(TextData.TextureAssetPath(MoneyType.PmtMtr, this.m_MatNullBackTex[i]));
        }
        this.m_MatNullBackTex.Clear();
    }
    #endregion
    #region Save
    /// <summary>
    /// Saves the unit table id, the current tab index and the skill tab's scroll position so
    /// Load_UI can restore the screen.
    /// </summary>
    public override void Save_UI()
    {
        List<int> pInfo = new List<int>();
        pInfo.Add(GameData.SelectedUnit.unitTableID);
        Vector3 value = this.m_aTab[1].gameObject.GetComponent<UI_UnitSkill>().m_ScrollTr.localPosition;
        base.m_SaveFormData = new UISaveForm(base.m_uiInfoType, (int)m_CurrentTab, SortType.Max, null, pInfo, value, null);
        GameData.UISaveQueue.Add(base.m_uiInfoType, base.m_SaveFormData);
    }
    /// <summary>
    /// Restores the saved unit as the selection, then reuses BringIn to draw it.
    /// </summary>
    public override void Load_UI()
    {
        GameData.SelectedUnit = UserMain.instance.get_UnitData(base.m_SaveFormData.IndexList[0]);
        Transform SkillScrollTr = this.m_aTab[1].gameObject.GetComponent<UI_UnitSkill>().m_ScrollTr;
        // With no material icons built, m_UnitData is set to null so BringIn treats the unit as
        // new and builds icons. If icons already exist, it matches the selection and the rebuild
        // is skipped.
        this.m_UnitData = this.m_MatList.Count == 0 ? null : GameData.SelectedUnit;
        this.BringIn();
        // The saved scroll position is applied after BringIn has run.
        SkillScrollTr.localPosition = base.m_SaveFormData.ScrollPos;
    }
    #endregion
    private void Update()
    {
    }
    #region unitChange
    private void ReciveMonPower(Dictionary<string, object> _pData)
    {
    }
    /// <summary>
    /// Any sender other than the previous-unit button moves forward, since NextUp defaults to true.
    /// </summary>
    private void setNextUnit(tk2dUIItem _Btn)
    {
        bool NextUp = true;
        if (_Btn == m_PreUnitButton)
        {
            NextUp = false;
        }
        else if (_Btn == m_NextUnitButton)
        {
            NextUp = true;
        }
        // The old model is destroyed and its asset released before the selection moves, and the
        // name is cleared. set_UnitData(true) then loads the new model without a second release.
        UnityEngine.Object.Destroy(this.m_UnitObj);
        if (!string.IsNullOrEmpty(this.m_UnitAssetName))
        {
            AssetManager.instance.ReleaseAsset(this.m_UnitAssetName);
        }
        this.m_UnitAssetName = null;
        GameData.SelectedUnit = this.getNextUnitData(NextUp ? 1 : -1);
        this.m_UnitData = GameData.SelectedUnit;

        // Alchemy
        for (int i = 0; i < StatAlchemyInfo.Count; i++)
        {
            StatAlchemyInfo[i].gameObject.SetActive(true);
        }

        this.SetEvolutionTranscendView();
        this.set_UnitData(true);
        this.set_SoStoneBar();
        SetTranscendInfo();
        // The alchemy tab is initialized again for the new unit before its Refresh.
        if (m_CurrentTab == UnitMainTabType.UnitAlchemy)
        {
            this.m_aTab[(int)this.m_CurrentTab].Initialize(new Delegate_Void(this.refreshValue));
        }
        this.m_aTab[(int)this.m_CurrentTab].Refresh();
        // Makes the refreshValue below skip the material equip animation for a plain unit switch.
        this.m_bTapRefresh = true;
        this.refreshValue();
        uiUnitAlchemyOptionInfo.RefreshData();

        // An open relation popup is refreshed for the new unit instead of being left on the old
        // one.
        if (unitPartyCombiePopup != null) { Touch_RelationBtn(); }

        SetAlchemyTab();
    }
    /// <summary>
    /// Starts from the current unit's position in GameData.m_aUnitList, or index 0 if it is not
    /// found. Steps by nNext with wraparound, skipping entries not owned. With 5 entries, index 0
    /// and nNext -1 gives 4.
    /// </summary>
    private UnitData getNextUnitData(int nNext)
    {
        int index = 0;
        for (int i = 0; i < GameData.m_aUnitList.Count; i++)
        {
            if (GameData.m_aUnitList[i].m_Data == this.m_UnitData)
            {
                index = i;
                break;
            }
        }
        for (; ; )
        {
            index += nNext;
            if (index < 0)
            {
                index = GameData.m_aUnitList.Count - 1;
            }
            else if (index >= GameData.m_aUnitList.Count)
            {
                index = 0;
            }
            if (GameData.m_aUnitList[index].m_bIsHave)
            {
                break;
            }
        }
        return GameData.m_aUnitList[index].m_Data;
    }
    #endregion
    /// <summary>
    /// Redraws the header for the current unit. _bUnitChange true reloads the model; false keeps
    /// the model and only replays its animation.
    /// </summary>
    private void set_UnitData(bool _bUnitChange)
    {
        int plusNum = 0;
        // Upgrade levels 3, 5, 7 and 10 show a +1 badge, 8 and 11 show +2, and every other level
        // hides it.
        switch (this.m_UnitData.upgradeNum)
        {
            case 3:
            case 5:
            case 7:
            case 10:
                plusNum = 1;
                break;
            case 8:
            case 11:
                plusNum = 2;
                break;
        }
        this.m_UnitPlusNum.gameObject.SetActive(plusNum > 0);
        if (plusNum > 0)
        {
            this.m_UnitPlusNum.SetSprite(TextData.getSpriteName(TextData.PlusNum, plusNum));
            this.m_UnitName.transform.localPosition = new Vector3(5f, 1f, -2f);
            this.m_UnitPlusNum.transform.localPosition = new Vector3(this.m_UnitName.GetWidthSize() / 2f + 17f, -3f, 1f);
        }
        // The shared StringBuilder is emptied before use, because other code builds strings in it
        // too.
        TextData.commonStringBuilder.Length = 0;
        TextData.commonStringBuilder.AppendFormat(TextData.JobTypeIcon, (int)this.m_UnitData.unitTableData.attackType);
        this.m_UnitType.SetSprite(TextData.commonStringBuilder.ToString());
        // Each band of upgrade levels (1; 2-3; 4-5; 6-8; 9-11; 12) gets its own name background
        // tint. Other values leave the previous tint.
        switch (this.m_UnitData.upgradeNum)
        {
            case 1:
                this.m_UnitNameBack.color = new Color(0.74509805f, 0.7921569f, 1f);
                break;
            case 2:
            case 3:
                this.m_UnitNameBack.color = new Color(0.13333334f, 0.6313726f, 0f);
                break;
            case 4:
            case 5:
                this.m_UnitNameBack.color = new Color(0.06666667f, 0.76862746f, 1f);
                break;
            case 6:
            case 7:
            case 8:
                this.m_UnitNameBack.color = new Color(0.6509804f, 0.2784314f, 1f);
                break;
            case 9:
            case 10:
            case 11:
                this.m_UnitNameBack.color = new Color(1f, 0.87058824f, 0f);
                break;
            case 12:
                this.m_UnitNameBack.color = new Color(0.8784314f, 0.20392157f, 0.20392157f);
                break;
        }
        if (_bUnitChange)
        {
            // A model is destroyed and released only if a name is still tracked, which avoids a
            // double release after setNextUnit or backPopUp cleared it.
            if (this.m_UnitAssetName != null)
            {
                UnityEngine.Object.Destroy(this.m_UnitObj);
                AssetManager.instance.ReleaseAsset(this.m_UnitAssetName);
            }
            this.m_UnitAssetName = GameData.SelectedUnit.assetID.ToString();
            AssetManager.instance.LoadUnit(this.m_UnitAssetName, new assetLoadCompleteDel(this.unitLoadComDel));
        }
        else
        {
            if (this.m_UnitObj != null)
            {
                Animation componentInChildren = this.m_UnitObj.GetComponentInChildren<Animation>();
                if (componentInChildren != null)
                {
                    if (this._playPose)
                    {
                        componentInChildren.CrossFade(TextData.Unit_AniName[7]);
                    }
                    // The queued clip plays after the optional pose. AlwaysAnimate keeps the model
                    // animating even when a renderer is culled.
                    componentInChildren.CrossFadeQueued(TextData.Unit_AniName[1]);
                    componentInChildren.cullingType = AnimationCullingType.AlwaysAnimate;
                }
            }
            this._playPose = false;
        }
        // The star effect is created on first use and reused afterwards; only its star count
        // changes.
        if (this.m_pUnitStarEff == null)
        {
            this.m_pUnitStarEff = EffectManager.instance.addUIOneShotEffect("UI_StarTrans", this.m_uiStarEffTrans, Vector3.zero).GetComponent<UnitStarEffUI>();
        }
        this.m_pUnitStarEff.SetStar(this.m_UnitData.evolutionNum);
        this.m_unitStarGround.SetStar(this.m_UnitData.evolutionNum);
        this.m_bpText.text = this.m_UnitData.power.ToString();
        this.m_TouchUnitInfo.gameObject.SetActive(this.m_UnitData.unitTableData.getSkinList().Count > 1);
        bool _isEnable = check_AllEquip();
        this.m_Btn_AllEquip.gameObject.SetActive(_isEnable);
    }
    #region 장비
    /// <summary>
    /// For each equipment slot, an unlocked slot at the unit's upgrade level gets an icon and an
    /// upgrade arrow. A locked slot gets a lock sprite named "Equip_lock_" plus the slot index.
    /// </summary>
    private void set_EquipmentIcon()
    {
        for (int i = 0; i < this.m_UnitData.equipmentArr.Length; i++)
        {
            if (this.m_UnitData.check_UnLockEquipment(this.m_UnitData.equipmentArr[i].table.equipmentType, this.m_UnitData.upgradeNum))
            {
                this.make_EquipmentIcon(i);
                this.set_EquipArrow(i);
            }
            else
            {
                this.m_aSp_Arrow[i].gameObject.SetActive(false);

                this.m_aEquipNullBack[i].SetSprite("Equip_lock_" + i);

                this.m_aEquipNullBack[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Reuses the icon for slot i when the list is long enough and creates it otherwise. Locked
    /// slots are hidden and their effects destroyed. The unit is then recalculated so power and the
    /// stat tab reflect the equipment.
    /// </summary>
    private void refresh_EquipmentIcon()
    {
        for (int i = 0; i < this.m_UnitData.equipmentArr.Length; i++)
        {
            if (this.m_UnitData.check_UnLockEquipment(this.m_UnitData.equipmentArr[i].table.equipmentType, this.m_UnitData.upgradeNum))
            {
                if (i < this.m_EquipList.Count)
                {
                    this.m_EquipList[i].gameObject.SetActive(true);
                    this.m_EquipList[i].refresh_EquipData(this.m_UnitData.equipmentArr[i]);
                    this.m_EquipList[i].set_ReinforceIcon(true);
                }
                else
                {
                    this.make_EquipmentIcon(i);
                }
                this.set_EquipArrow(i);
            }
            else
            {
                if (i < this.m_EquipList.Count)
                {
                    this.m_EquipList[i].gameObject.SetActive(false);
                }
                this.m_aSp_Arrow[i].gameObject.SetActive(false);
                this.m_aEquipNullBack[i].gameObject.SetActive(true);

                if (this.m_aEquipIconEffect[i] != null) { Destroy(this.m_aEquipIconEffect[i]); }
                if (this.m_aEquipGlowEffect[i] != null) { Destroy(this.m_aEquipGlowEffect[i]); }
            }
        }

        // reset_UnitData runs before power is read, so the label shows the recalculated value.
        this.m_UnitData.reset_UnitData();
        this.m_bpText.text = this.m_UnitData.power.ToString();
        if (this.m_CurrentTab == UnitMainTabType.UnitStat)
        {
            this.m_aTab[0].Refresh();
        }
        make_PowerUpPopup(this.m_UnitData);
    }
    /// <summary>
    /// Called from outside after alchemy changes so every equipment icon redraws its alchemy info.
    /// </summary>
    public void RefreshEquipAlchemyInfo()
    {
        for (int i = 0; i < m_EquipList.Count; i++)
        {
            m_EquipList[i].RefreshAlchemyInfo();
        }
    }
    /// <summary>
    /// Both objects are switched on around RefreshData and then put back to their earlier active
    /// states, so a refresh does not change what the player sees.
    /// </summary>
    public void RefreshAlchemyOptionInfo()
    {
        bool alchemyOptionActiveState = uiUnitAlchemyOptionInfo.gameObject.activeSelf;
        bool unitStatActiveState = m_aTab[0].gameObject.activeSelf;
        uiUnitAlchemyOptionInfo.gameObject.SetActive(true);
        m_aTab[0].gameObject.SetActive(true);
        uiUnitAlchemyOptionInfo.RefreshData();
        uiUnitAlchemyOptionInfo.gameObject.SetActive(alchemyOptionActiveState);
        m_aTab[0].gameObject.SetActive(unitStatActiveState);
    }
    /// <summary>
    /// Sets slot _slot's arrow. If the next equipment tier can be combined, a bobbing arrow
    /// appears, with line and glow effects when the unit meets its level. Otherwise a pulsing arrow
    /// appears only when the unit meets the next tier's level and the first drop stage of every
    /// material with a drop list has been entered.
    /// </summary>
    private void set_EquipArrow(int _slot)
    {
        EquipmentTableData equipmentTableData = null;
        // nextTableID 0 means there is no next tier; equipmentTableData stays null and no arrow
        // can show.
        if (this.m_UnitData.equipmentArr[_slot].table.nextTableID != 0)
        {
            equipmentTableData = TableDataManager.instance.get_EquipmentTableData(this.m_UnitData.equipmentArr[_slot].table.nextTableID);
        }
        // Old effects are cleared first, so every exit from this method leaves at most the effects
        // it adds.
        if (m_aEquipIconEffect[_slot] != null) { Destroy(this.m_aEquipIconEffect[_slot]); }
        if (m_aEquipGlowEffect[_slot] != null) { Destroy(this.m_aEquipGlowEffect[_slot]); }

        bool _isCombine = equipmentTableData == null ? false : equipmentTableData.check_MakeNoCombine();
        this.m_aSp_Arrow[_slot].gameObject.SetActive(_isCombine);
        this.m_aSp_Arrow[_slot].SetSprite(TextData.FormatText(TextData.CommonIcon, (_isCombine ? 22 : 134)));
        if (_isCombine)
        {
            this.addEquipArrowMoveScale(_slot, false);

            bool _lvCondition = this.m_UnitData.level >= equipmentTableData.needLevel;
            // Sprite 22 when the unit meets the next tier's level, 23 otherwise.
            this.m_aSp_Arrow[_slot].SetSprite(TextData.getSpriteName(TextData.CommonIcon, (_lvCondition ? 22 : 23)));
            this.m_aSp_Arrow[_slot].transform.localPosition = new Vector3(-25f, -30f, -15f);
            // MovePosition is added only once; it bobs the arrow between y -30 and -10 over 1
            // second.
            if (this.m_aSp_Arrow[_slot].GetComponent<MovePosition>() == null)
            {
                this.m_aSp_Arrow[_slot].gameObject.AddComponent<MovePosition>().set_Pos(new Vector3(-25f, -30f, -15f), new Vector3(-25f, -10f, -15f), 1f);
            }
            if (_lvCondition)
            {
                m_aEquipIconEffect[_slot] = EffectManager.instance.addUIOneShotEffect("UI_Line_3", m_aEquipTrBack[_slot], new Vector3(0f, 0f, -15f));
                m_aEquipGlowEffect[_slot] = EffectManager.instance.addUIOneShotEffect("UI_glow_01", m_aEquipTrBack[_slot], new Vector3(0f, 0f, -15f));
            }
        }
        else
        {
            if (this.m_aSp_Arrow[_slot].GetComponent<MovePosition>() != null)
            {
                UnityEngine.Object.Destroy(this.m_aSp_Arrow[_slot].GetComponent<MovePosition>());
            }
            bool _matNeedCount = false;
            if (equipmentTableData != null && this.m_UnitData.level >= equipmentTableData.needLevel)
            {
                EquipmentMatTableData equipmentMatTableData = null;
                for (int i = 0; i < equipmentTableData.aUpgradeMat.Length; i++)
                {
                    if (equipmentTableData.aUpgradeMat[i] != null)
                    {
                        equipmentMatTableData = TableDataManager.instance.get_EquipmentMatTableData(equipmentTableData.aUpgradeMat[i].matID);
                        if (equipmentMatTableData != null && equipmentMatTableData.dropStageList != null && equipmentMatTableData.dropStageList.Count > 0)
                        {
                            // Only the first stage in each drop list is checked. Hitting a
                            // material whose stage was not entered stops the scan, removes the
                            // pulse and returns, leaving the arrow hidden by the earlier
                            // SetActive(false).
                            _matNeedCount = UserMain.instance.check_EnterStage(equipmentMatTableData.dropStageList[0]);
                            if (!_matNeedCount)
                            {
                                this.addEquipArrowMoveScale(_slot, _matNeedCount);
                                return;
                            }
                        }
                    }
                }
            }
            this.m_aSp_Arrow[_slot].gameObject.SetActive(_matNeedCount);
            if (_matNeedCount)
            {
                this.m_aSp_Arrow[_slot].transform.localPosition = new Vector3(-25f, 25f, -15f);
            }
            this.addEquipArrowMoveScale(_slot, _matNeedCount);
        }
    }
    /// <summary>
    /// Resets the arrow scale to one, then adds a 1 to 1.1 pulse over 0.5 s when bAdd is true, or
    /// removes an existing pulse when it is false.
    /// </summary>
    private void addEquipArrowMoveScale(int _slot, bool bAdd)
    {
        this.m_aSp_Arrow[_slot].transform.localScale = Vector3.one;
        if (!bAdd)
        {
            if (this.m_aSp_Arrow[_slot].GetComponent<MoveScale>() != null)
            {
                UnityEngine.Object.Destroy(this.m_aSp_Arrow[_slot].GetComponent<MoveScale>());
                return;
            }
        }
        else if (this.m_aSp_Arrow[_slot].GetComponent<MoveScale>() == null)
        {
            this.m_aSp_Arrow[_slot].gameObject.AddComponent<MoveScale>().set_Scale(1f, 1.1f, 0.5f);
        }
    }
    /// <summary>
    /// Builds an equipment icon from a Resources prefab under slot _idx's back transform. Its
    /// collider is turned off so taps reach the slot's own m_aEquipment button.
    /// </summary>
    private void make_EquipmentIcon(int _idx)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI_RH/ListItem/Equipment_IconObj")) as GameObject;
        Equipment_IconObj component = gameObject.GetComponent<Equipment_IconObj>();
        component.transform.parent = this.m_aEquipTrBack[_idx];
        component.transform.localScale = Vector3.one;
        component.transform.localPosition = new Vector3(0.2f, 1f, -10f);
        EquipmentData equipmentData = this.m_UnitData.equipmentArr[_idx];
        component.set_EquipData(equipmentData, _idx, 1f, null, false, true);
        component.m_Collider.collider.enabled = false;
        this.m_EquipList.Add(component);
    }
    /// <summary>
    /// A tap on an unlocked slot opens the equipment info window. A locked slot shows a timed
    /// message naming the upgrade grade from DefineClass.UnLock_EquipUPGRADE and the slot's
    /// equipment type.
    /// </summary>
    private void pop_EquipmentWindow(tk2dUIItem _Btn)
    {
        for (int i = 0; i < this.m_aEquipment.Length; i++)
        {
            if (_Btn == this.m_aEquipment[i])
            {
                if (this.m_UnitData.check_UnLockEquipment(this.m_UnitData.equipmentArr[i].table.equipmentType, this.m_UnitData.upgradeNum))
                {
                    this.makeEquipInfoWindow(this.m_UnitData.equipmentArr[i]);
                }
                else
                {
                    PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[24], TextData.UI_Red2(TextData.UnitUpgradeName[DefineClass.UnLock_EquipUPGRADE[i]]), TextData.UI_Red2(TextData.EquipTypeText[i])));
                }
            }
        }
    }
    /// <summary>
    /// The info window reads the equipment from GameData.SelectedEquip, so it is set before the
    /// menu is added.
    /// </summary>
    private void makeEquipInfoWindow(EquipmentData _pData)
    {
        GameData.SelectedEquip = _pData;
        UIManager.instance.addUIMenu(UI_InfoType.Equipment_InfoWindow, null);
    }
    #endregion
    #region 연금재료
    /// <summary>
    /// Builds material icons for every upgrade slot: None shows text 47, HAVE shows the plus sprite
    /// and status text, and SET shows the icon as equipped with a glow. Any non-SET slot clears
    /// m_bUnitUpgradeOn.
    /// </summary>
    public void set_MaterialIcon()
    {
        this.m_bUnitUpgradeOn = true;
        for (int i = 0; i < this.m_UnitData.upgradeUnitMat.Length; i++)
        {
            switch (this.m_UnitData.upgradeUnitMat[i].state)
            {
                case UpgradeMatState.None:
                    this.make_MatIcon(i, false);
                    this.m_aSp_MatPlus[i].gameObject.SetActive(false);
                    this.m_aTxt_Equip[i].gameObject.SetActive(true);
                    this.m_aTxt_Equip[i].text = TextData.GlovalText[47];
                    this.m_bUnitUpgradeOn = false;
                    break;
                case UpgradeMatState.HAVE:
                    this.make_MatIcon(i, false);
                    this.m_aSp_MatPlus[i].gameObject.SetActive(true);
                    this.m_aTxt_Equip[i].gameObject.SetActive(true);
                    this.set_UpgradeMatState_HAVE(i);
                    this.m_bUnitUpgradeOn = false;
                    break;
                case UpgradeMatState.SET:
                    this.m_aSp_MatPlus[i].gameObject.SetActive(false);
                    this.m_aTxt_Equip[i].gameObject.SetActive(false);
                    this.make_MatIcon(i, true);
                    m_aMatGlowEffect[i] = EffectManager.instance.addUIOneShotEffect("UI_glow_03", this.m_aMatBack[i], new Vector3(0f, 0f, -10f));
                    break;
            }
        }
        // The upgrade button needs every slot SET and the unit below
        // DefineClass.MAX_UNIT_UPGRADE_NUM.
        if (this.m_bUnitUpgradeOn && this.m_UnitData.upgradeNum < DefineClass.MAX_UNIT_UPGRADE_NUM)
        {
            this.m_Btn_Upgrade.gameObject.SetActive(true);
        }
        else
        {
            this.m_Btn_Upgrade.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// For a HAVE slot, uses sprite 10 when the unit meets the material's level limit and 17
    /// otherwise. The text says whether the material is owned or can be crafted; if neither, the
    /// previous text stays. The line effect appears only when the level is met.
    /// </summary>
    private void set_UpgradeMatState_HAVE(int _nIdx)
    {
        int spriteNo = 10;
        if (this.m_UnitData.upgradeUnitMat[_nIdx].table.limitLevel <= this.m_UnitData.level)
        {
            if (UserMain.instance.get_UpgradeUnitMatCount(this.m_UnitData.upgradeUnitMat[_nIdx].tableID) > 0)
            {
                this.m_aTxt_Equip[_nIdx].text = TextData.UI_Green(TextData.UnitUIText[10]);
            }
            else if (UserMain.instance.check_MakeUpgradeUnitMat(this.m_UnitData.upgradeUnitMat[_nIdx].tableID))
            {
                this.m_aTxt_Equip[_nIdx].text = TextData.UI_Green(TextData.UnitUIText[14]);
            }
            m_aMatIconEffect[_nIdx] = EffectManager.instance.addUIOneShotEffect("UI_Line_2", this.m_aMatBack[_nIdx], new Vector3(0f, 0f, -10f));
        }
        else
        {
            spriteNo = 17;
            if (UserMain.instance.get_UpgradeUnitMatCount(this.m_UnitData.upgradeUnitMat[_nIdx].tableID) > 0)
            {
                this.m_aTxt_Equip[_nIdx].text = TextData.UI_Yellow(TextData.UnitUIText[11]);
            }
            else if (UserMain.instance.check_MakeUpgradeUnitMat(this.m_UnitData.upgradeUnitMat[_nIdx].tableID))
            {
                this.m_aTxt_Equip[_nIdx].text = TextData.UI_Green(TextData.UnitUIText[14]);
            }
        }
        this.m_aSp_MatPlus[_nIdx].SetSprite(TextData.getSpriteName(TextData.CommonIcon, spriteNo));
    }
    /// <summary>
    /// Redraws the material slots in place, using the same state rules as set_MaterialIcon, then
    /// recalculates the unit. m_MatList must already hold one icon per slot, since entry i is read
    /// for slot i.
    /// </summary>
    private void refresh_MaterialIcon(bool _bRunEquipEff, bool _bOptionTextEff)
    {
        this.m_bUnitUpgradeOn = true;
        UpgradeMatState upgradeMatState = UpgradeMatState.None;
        for (int i = 0; i < this.m_UnitData.upgradeUnitMat.Length; i++)
        {

            // Effects from the previous pass are destroyed first; only a SET slot's glow or a HAVE
            // slot's line effect is recreated.
            if (m_aMatIconEffect[i] != null) { Destroy(this.m_aMatIconEffect[i]); }
            if (m_aMatGlowEffect[i] != null) { Destroy(this.m_aMatGlowEffect[i]); }

            upgradeMatState = this.m_UnitData.upgradeUnitMat[i].state;

            this.m_aSp_MatPlus[i].gameObject.SetActive((upgradeMatState == UpgradeMatState.HAVE));
            this.m_aTxt_Equip[i].gameObject.SetActive(upgradeMatState != UpgradeMatState.SET);
            switch (upgradeMatState)
            {
                case UpgradeMatState.None:
                    this.m_bUnitUpgradeOn = false;
                    this.m_aTxt_Equip[i].text = TextData.GlovalText[47];
                    break;
                case UpgradeMatState.HAVE:
                    this.set_UpgradeMatState_HAVE(i);
                    this.m_bUnitUpgradeOn = false;
                    break;
                case UpgradeMatState.SET:
                    m_aMatGlowEffect[i] = EffectManager.instance.addUIOneShotEffect("UI_glow_03", this.m_aMatBack[i], new Vector3(0f, 0f, -10f));
                    break;
            }
            if (_bOptionTextEff)
            {
                // Calling OptionTextScrollDel here only creates the iterator with the stat lines;
                // this method does not start it and hands it to the icon.
                this.m_MatList[i].refresh_MaterialData(this.m_UnitData.upgradeUnitMat[i].table, upgradeMatState == UpgradeMatState.SET
                                                                                               , _bRunEquipEff
                                                                                               , OptionTextScrollDel(this.m_UnitData.get_UnitStatData().get_StatList(this.m_PreUnitStatData)));
            }
            else
            {
                this.m_MatList[i].refresh_MaterialData(this.m_UnitData.upgradeUnitMat[i].table, upgradeMatState == UpgradeMatState.SET
                                                                                                , _bRunEquipEff, null);
            }
        }
        // Same gate as set_MaterialIcon: every slot SET and the unit below the maximum upgrade.
        this.m_Btn_Upgrade.gameObject.SetActive((this.m_bUnitUpgradeOn && this.m_UnitData.upgradeNum < DefineClass.MAX_UNIT_UPGRADE_NUM));
        this.m_UnitData.reset_UnitData();
        this.m_bpText.text = this.m_UnitData.power.ToString();
        if (this.m_CurrentTab == UnitMainTabType.UnitStat)
        {
            this.m_aTab[0].Refresh();
        }
        make_PowerUpPopup(this.m_UnitData);
    }
    IEnumerator OptionTextScrollDel(List<string> _statList)
    {
        for (int i = 0; i < m_ScrollTextList.Count; i++)
        {
            if (m_ScrollTextList[i] != null)
            {
                Destroy(m_ScrollTextList[i].gameObject);
            }
        }
        m_ScrollTextList.Clear();
        for (int i = 0; i < _statList.Count; i++)
        {
            m_ScrollTextList.Add(EffectManager.instance.AutoScrollText(m_UnitMainBack, new Vector3(0f, -200f, -300f), _statList[i], 25, new Color(0.5411765f, 1f, 0f)
                                                                       , new Color(0.5411765f, 1f, 0f), EasyFontTextMesh.TEXT_ANCHOR.MiddleCenter, true, 0.5f, Color.black, 0f, 100f, 1f, true));
            yield return new WaitForSeconds(0.35f);
        }
    }
    /// <summary>
    /// Builds a material icon from a Resources prefab at the slot's origin. Its collider is turned
    /// off so the slot button m_aMaterial gets the tap.
    /// </summary>
    private void make_MatIcon(int _idx, bool _isEquip)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI_RH/ListItem/Material_IconObj")) as GameObject;
        Transform transform = gameObject.transform;
        transform.parent = this.m_aMatBack[_idx];
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        Material_IconObj component = gameObject.GetComponent<Material_IconObj>();
        component.set_MaterialData(this.m_UnitData.upgradeUnitMat[_idx].table, _idx, 1f, _isEquip);
        component.m_Collider.collider.enabled = false;
        this.m_MatList.Add(component);
    }
    private void pop_MaterialWindow(tk2dUIItem _Btn)
    {
        for (int i = 0; i < this.m_aMaterial.Length; i++)
        {
            if (_Btn == this.m_aMaterial[i])
            {
                // The info window reads GameData.SelectedMat and SelectedMatSlotIndex, so both are
                // set before it opens.
                this.makeMatInfoWindow(this.m_UnitData.upgradeUnitMat[i], i);
                break;
            }
        }
    }
    private void makeMatInfoWindow(UpgradeUnitMatData _pData, int _slotIDX)
    {
        GameData.SelectedMat = _pData;
        GameData.SelectedMatSlotIndex = _slotIDX;
        UIManager.instance.addUIMenu(UI_InfoType.Material_InfoWindow, null);
    }
    #endregion
    #region Upgrade
    /// <summary>
    /// Checks the upgrade cap, then that all materials are SET, then gold (not during a tutorial).
    /// A tutorial holding the free-upgrade flag skips the confirm popup and sends at once.
    /// </summary>
    private void Upgrade()
    {
        if (m_UnitData.upgradeNum >= DefineClass.MAX_UNIT_UPGRADE_NUM)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[23],
                                                                 TextData.UnitUIText[7], TextData.UnitUIText[4]));
            return;
        }
        if (!this.m_bUnitUpgradeOn)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[20],
                                                                 TextData.UnitUIText[6]));
            return;
        }
        // The gold cost comes from the recipe for the unit's grow type and current upgrade level.
        UpgradeUnitMatRecipeTableData upgradeUnitMatRecipeTableData = TableDataManager.instance.get_UpgradeUnitMatRecipeTableData(this.m_UnitData.unitTableData.growType, this.m_UnitData.upgradeNum);
        int goldNum = upgradeUnitMatRecipeTableData.goldNum;

        if (!TutoManager.instance.IsPlay)
        {
            if (!UserMain.instance.checkPlayerPoint(MoneyType.Gold, goldNum))
            {
                return;
            }
        }

        if (TutoManager.instance.IsPlay && TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_MONPMT_FREE))
        {
            UpgradeUnitPopResult(PopResult.Yes, null);
        }
        else
        {
            PopupData popData = new PopupData(PopupType.Choise, TextData.UnitUIText[4] + " " + TextData.UnitUIText[7], string.Format(TextData.UnitUIText[25], TextData.UnitUIText[7], goldNum), new PopupResultDelegate(this.UpgradeUnitPopResult));
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
        }
    }
    private void UpgradeUnitPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            // The server result arrives in ReceiveUpgradeUnit.
            NetManager.instance.SendUpgradeUnit(this.m_UnitData.unitTableID, new netReceiveDataDel(this.ReceiveUpgradeUnit));
        }
    }
    /// <summary>
    /// The steps run in a set order. Stats are snapshotted before setUpgradeUnit so the stat delta
    /// is correct. UnitUpgradeEffect clones material icons before they are redrawn. _playPose is
    /// set before set_UnitData(false). refresh_EquipmentIcon runs before UpgradeEquipEffect so any
    /// newly unlocked slot has an icon to spin.
    /// </summary>
    private void ReceiveUpgradeUnit(Dictionary<string, object> _pData)
    {
        // The free-upgrade tutorial flag is set on each upgrade response.
        TutoManager.instance.Set_TutoFlag(TutoBitFlag.TUTO_MONPMT_FREE);
        long val = Convert.ToInt64(_pData[JsonKey.Gold]);
        UserMain.instance.updateSeverPoint(MoneyType.Gold, val);
        int upgradeNum = Convert.ToInt32(_pData[JsonKey.PmtPare]);
        this.m_PreUnitStatData = this.m_UnitData.get_UnitStatData();
        this.m_UnitData.setUpgradeUnit(upgradeNum);
        this.UnitUpgradeEffect(upgradeNum);
        this._playPose = true;
        this.set_UnitData(false);
        this.refresh_EquipmentIcon();
        this.UpgradeEquipEffect(upgradeNum);
        this.m_aTab[(int)this.m_CurrentTab].Refresh();
        SoundManager.instance.playFxSound(SoundIndex.Hero_upgrade);
        GameData.SelectedUnit = this.m_UnitData;
    }
    /// <summary>
    /// Clones each material icon at its slot and flies the clone to the screen centre at z -500
    /// while shrinking it to 0.3. Start times are staggered by 0.2 s (0.2, 0.4, 0.6...), and each
    /// clone is destroyed when its 0.5 s flight ends. The promotion effect follows after 0.5 s.
    /// </summary>
    public void UnitUpgradeEffect(int _nRare)
    {
        float _time = 0.5f;
        float delay = 0.2f;
        for (int i = 0; i < this.m_MatList.Count; i++)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(this.m_MatList[i].gameObject, new Vector3(this.m_aMatBack[i].position.x, this.m_aMatBack[i].position.y, this.m_aMatBack[i].position.z - 10f), Quaternion.identity) as GameObject;
            gameObject.transform.parent = this.m_UnitMainBack;
            Vector3 position = Vector3.zero;
            position.z = -500f;
            AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, position, new EZAnimation.Interpolator(EZAnimation.expIn), _time, delay, null, null);
            AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0.3f, 0.3f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), _time, delay, null, null);
            UnityEngine.Object.Destroy(gameObject, _time + delay);
            delay += 0.2f;
        }
        base.StartCoroutine(EvolUnitEffect(0.5f));
        this.refresh_MaterialIcon(true, true);
        // The stat delta text starts here, measured against the snapshot taken in
        // ReceiveUpgradeUnit.
        StartCoroutine(OptionTextScrollDel(this.m_UnitData.get_UnitStatData().get_StatList(this.m_PreUnitStatData)));
    }
    /// <summary>
    /// Has the EZAnimation completion signature and spawns the promotion effect with no delay.
    /// </summary>
    private void UpgradeEffect(EZAnimation _anim)
    {
        this.EvolUnitEffect();
    }
    #endregion
    public void TouchAnySoulStoneBtnUI(tk2dUIToggleButton btn)
    {
        // The any-soul-stone choice is stored in GameData, so it carries over between units and
        // screens.
        GameData.bUseAnySoulStone = btn.IsOn;
        this.set_UseAniSoulStone(GameData.bUseAnySoulStone);
    }
    private void set_UseAniSoulStone(bool _bUse)
    {
        this.m_AnySoStoneBtn.IsOn = _bUse;
        this.set_SoStoneBar();
    }
    /// <summary>
    /// Evolution panel below 7 stars, transcend panel from 7 stars up. A unit with 5 or more
    /// transcends shows neither panel.
    /// </summary>
    private void SetEvolutionTranscendView()
    {
        EvolutionObj.SetActive(m_UnitData.evolutionNum < 7 ? true : false);

        TranscendObj.SetActive(m_UnitData.evolutionNum >= 7 ? true : false);

        if (m_UnitData.TranscendCount >= 5)
        {
            TranscendObj.SetActive(false);
        }
    }
    /// <summary>
    /// Fills the soul stone bar as (own pieces + any-stones, counted only when the toggle is on) /
    /// pieces needed for the next evolution. Pieces 30 with 10 any-stones against 80 needed gives
    /// 0.5. At max evolution the need is 0 and the bar is full.
    /// </summary>
    private void set_SoStoneBar()
    {
        float needPiece = 0f;
        if (this.m_UnitData.evolutionNum < DefineClass.MAX_UNIT_EVOLUTION_NUM)
        {
            needPiece = (float)TableDataManager.instance.get_UnitEvolutionTableData(this.m_UnitData.evolutionNum + 1).needPieceNum;
        }
        long anyStones = GameData.bUseAnySoulStone ? UserMain.instance.playerPoint(MoneyType.AnySoStn) : 0L;
        // With no pieces and no counted any-stones, the bar sprite is hidden instead of drawn at
        // zero.
        if ((long)this.m_UnitData.piece + anyStones != 0L)
        {
            this.m_SoStoneBar.slicedSpriteBar.gameObject.SetActive(true);
            this.m_SoStoneBar.Value = ((needPiece == 0f) ? 1f : (((float)this.m_UnitData.piece + (float)anyStones) / needPiece));
        }
        else
        {
            this.m_SoStoneBar.slicedSpriteBar.gameObject.SetActive(false);
        }
        // The enable effect shows when own pieces cover the need below the cap, or when pieces
        // plus counted any-stones reach the need.
        bool canEvolve = (float)this.m_UnitData.piece >= needPiece && this.m_UnitData.evolutionNum < DefineClass.MAX_UNIT_EVOLUTION_NUM;
        if (!canEvolve && anyStones + (long)this.m_UnitData.piece >= (long)needPiece)
        {
            canEvolve = true;
        }
        this.m_EvolutionEnableEffect.gameObject.SetActive(canEvolve);
        int pieceTotal = this.m_UnitData.piece + (int)anyStones;
        // At max evolution the label shows the total against the MAX string; otherwise the total
        // against the need.
        if (this.m_UnitData.evolutionNum >= DefineClass.MAX_UNIT_EVOLUTION_NUM)
        {
            this.m_HaveSoStone.text = string.Format(TextData.StatInfoText[11], pieceTotal, TextData.MAXStr);
        }
        else
        {
            this.m_HaveSoStone.text = string.Format(TextData.StatInfoText[9], pieceTotal, needPiece);
        }
        // The any-stone toggle appears only while the player owns any-stones, and it mirrors the
        // stored choice.
        this.m_AnySoStoneObj.SetActive((UserMain.instance.playerPoint(MoneyType.AnySoStn) > 0L));
        this.m_AnySoStoneBtn.IsOn = GameData.bUseAnySoulStone;
    }
    /// <summary>
    /// Compares the player's transcend stones with the need of the next transcend count; a missing
    /// table row counts as a need of 0. Enough stones shows the transcend button and effect,
    /// otherwise the stone exchange button.
    /// </summary>
    private void SetTranscendInfo()
    {
        long have     = UserMain.instance.playerPoint(MoneyType.TranscendStone);
        TranscendTableData data = TableDataManager.instance.GetTranscendTableData(m_UnitData.TranscendCount + 1);
        int need = 0;
        if (data != null) { need = data.NeedTranscendStone; }

        TxtHaveTranscend.text = string.Format(TextData.StatInfoText[11], have, need);

        // Checking have >= need first keeps the bar at 1 when the need is 0, so the division is
        // skipped.
        if (have >= need) { TranscendBar.Value = 1f; }
        else { TranscendBar.Value = (float)have / (float)need; }

        bool flag = have >= need ? true : false;
        BtnTranscendEff.SetActive(flag);
        BtnTranscend.gameObject.SetActive(flag);
        BtnTranscendStoneChange.gameObject.SetActive(!flag);


        // The +N count label appears only once the unit has transcended at least once.
        TranscendCntObj.SetActive(false);
        if (m_UnitData.TranscendCount > 0)
        {
            TranscendCntObj.SetActive(true);
            TxtTranscendCnt.text = "+" + (m_UnitData.TranscendCount);

            if (m_UnitData.TranscendCount > 0)
            {
                m_unitLv.color = Color.red;
            }
            else
            {
                m_unitLv.color = Color.white;
            }
        }
    }
    /// <summary>
    /// Opens the experience item window for the first owned etc item of type etItP1, with
    /// event_ExpPopClose as the close callback. If no such item is owned, it leaves this screen for
    /// the inventory's unit level-up guide.
    /// </summary>
    private void GoInvenUI()
    {
        bool isUsedExpItem = false;
        GameObject _pObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI_RH/InventoryUI/UseExpItem_Window")) as GameObject;
        UseExpItem_Window _pWindow = _pObj.GetComponent<UseExpItem_Window>();
        // The window starts at x -2000, off to the side, before being parented under this screen.
        _pWindow.transform.localPosition = new Vector3(-2000f, 0f, -1100f);
        _pObj.transform.parent = base.gameObject.transform;
        GameData.SelectedItemType = MoneyType.EtcIt;

        foreach (KeyValuePair<int, EtcItemTableData> kv in TableDataManager.instance.Dic_EtcItemTableData)
        {
            if (kv.Value.type == eEtcItemType.etItP1)
            {
                int key = kv.Key;
                int _itemCount = UserMain.instance.get_EtcItemCount(key);
                if (_itemCount > 0)
                {
                    GameData.SelectedItemIDX = key;
                    //닫힐때 메소드도 파라메터로 준다.
                    _pWindow.set_Data(MoneyType.EtcIt, GameData.SelectedItemIDX,
                                                       new ExpItemRefreshDel(this.event_ExpPopClose));
                    isUsedExpItem = true;
                    break;
                }
            }
        }

        if (!isUsedExpItem)
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);
            UI_Inventory _ui_inventory = UIManager.instance.NowUiBase().GetComponent<UI_Inventory>();
            _ui_inventory.UnitLvUpGuideLink();
        }
    }
    /// <summary>
    /// The closing EXP window passes a table id; it is ignored and the whole screen refreshes to
    /// show the new level.
    /// </summary>
    private void event_ExpPopClose(int _tableID)
    {
        refreshValue();
    }
    /// <summary>
    /// Checks the evolution cap and then the pieces, allowing any-stones when the toggle is on.
    /// Outside a tutorial it also checks gold, and asks first whether to spend any-stones when own
    /// pieces fall short. During a tutorial it sends at once.
    /// </summary>
    private void Evolution()
    {
        m_nNeedGold = 0;
        m_bAnySoulStn = false;

        if (m_UnitData.evolutionNum >= DefineClass.MAX_UNIT_EVOLUTION_NUM)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[23], TextData.UnitUIText[8], TextData.UnitUIText[4]));
            return;
        }
        int needPiece = TableDataManager.instance.get_UnitEvolutionTableData(this.m_UnitData.evolutionNum + 1).needPieceNum;
        long anyStones = GameData.bUseAnySoulStone ? UserMain.instance.playerPoint(MoneyType.AnySoStn) : 0L;
        // Fails only when both own pieces and pieces plus counted any-stones are short.
        if (this.m_UnitData.piece < needPiece && this.m_UnitData.piece + anyStones < (long)needPiece)
        {
            pop_EvolutionAlert();
            return;
        }
        if (!TutoManager.instance.IsPlay)
        {
            m_nNeedGold = TableDataManager.instance.get_UnitEvolutionTableData(m_UnitData.evolutionNum + 1).needGold;
            if (!UserMain.instance.checkPlayerPoint(MoneyType.Gold, m_nNeedGold))
            {
                return;
            }
            if (this.m_UnitData.piece < needPiece)
            {
                // The popup shows the shortfall to cover with any-stones: need 50 with 40 owned
                // shows 10.
                PopupData popData = new PopupData(PopupType.Choise, null, TextData.FormatText(TextData.UnitUIText[44],
                                                                             (needPiece - this.m_UnitData.piece)), new PopupResultDelegate(this.EvolutionAnySoStnPopResult));
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
            }
            else
            {
                set_EvolutionPopup(false);
            }
        }
        else
        {
            EvolutionUnitPopResult(PopResult.Yes, null);
        }
    }
    /// <summary>
    /// Stores whether any-stones are spent, then shows the gold confirmation for evolution.
    /// </summary>
    private void set_EvolutionPopup(bool _bAnySoulStn)
    {
        m_bAnySoulStn = _bAnySoulStn;
        PopupData popData = new PopupData(PopupType.Choise, TextData.UnitUIText[4] + " " + TextData.UnitUIText[8], string.Format(TextData.UnitUIText[25], TextData.UnitUIText[8], (this.m_nNeedGold)), new PopupResultDelegate(this.EvolutionUnitPopResult));

        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
    }
    /// <summary>
    /// Below the cap it shows the not-enough-pieces message; at the cap, the max-reached message.
    /// </summary>
    private void pop_EvolutionAlert()
    {
        if (this.m_UnitData.evolutionNum < DefineClass.MAX_UNIT_EVOLUTION_NUM)
        {
            PopUpManager.instance.addTimePopDialog(TextData.UnitUIText[21]);
            return;
        }
        PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[23],
                                                             TextData.UnitUIText[8], TextData.UnitUIText[4]));
    }
    private void EvolutionAnySoStnPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            set_EvolutionPopup(true);
        }
    }
    /// <summary>
    /// Gold is checked again at confirm time, since the popup may stay open while the balance
    /// changes. Tutorials skip the check.
    /// </summary>
    private void EvolutionUnitPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            if (TutoManager.instance.IsPlay || UserMain.instance.checkPlayerPoint(MoneyType.Gold, TableDataManager.instance.get_UnitEvolutionTableData(this.m_UnitData.evolutionNum + 1).needGold))
            {
                NetManager.instance.SendEvolutionUnit(this.m_UnitData.unitTableID, m_bAnySoulStn, new netReceiveDataDel(this.ReciveEvolutionUnit));
            }
        }
    }
    /// <summary>
    /// Applies the server's gold, evolution index and soul stone count. Stats are snapshotted
    /// before setEvolutionUnit so the delta text is accurate. The screen is then redrawn, the
    /// polishing tab refreshed if it is shown, and the evolution reported to analytics and the chat
    /// socket.
    /// </summary>
    private void ReciveEvolutionUnit(Dictionary<string, object> _data)
    {
        long gold = Convert.ToInt64(_data[JsonKey.Gold]);
        UserMain.instance.updateSeverPoint(MoneyType.Gold, gold);
        int evolutionNum = Convert.ToInt32(_data[JsonKey.EvIdx]);
        int nSt = Convert.ToInt32(_data[JsonKey.SoStn]);
        this.m_PreUnitStatData = this.m_UnitData.get_UnitStatData();
        this.m_UnitData.setEvolutionUnit(evolutionNum, nSt);
        // Any-stone balance is updated only when the response includes it.
        if (_data.ContainsKey(JsonKey.AnySoStn))
        {
            UserMain.instance.updateSeverPoint(MoneyType.AnySoStn, JsonDecode.toLong(JsonKey.AnySoStn, _data));
        }
        this._playPose = true;
        this.SetEvolutionTranscendView();
        this.set_UnitData(false);
        this.set_SoStoneBar();
        SetTranscendInfo();
        this.refresh_EquipmentIcon();
        if (this.m_CurrentTab == UnitMainTabType.UnitPolishing)
        {
            this.m_aTab[(int)this.m_CurrentTab].Refresh();
        }
        base.StartCoroutine(EvolUnitEffect(0.5f));
        this.StartCoroutine(this.OptionTextScrollDel(this.m_UnitData.get_UnitStatData().get_StatList(this.m_PreUnitStatData)));
        SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
        ThirdPartyManager.instance.sendUnitEvolution(this.m_UnitData.unitTableID, evolutionNum);
        NetSockets.instance.Send_ChtNtcSht(ChtNtcKind.MON_EV, this.m_UnitData.unitTableID, evolutionNum);
        this.refresh_PuslishingOnIcon();
    }
    /// <summary>
    /// Spawns the promotion effect above the unit after _delay seconds.
    /// </summary>
    IEnumerator EvolUnitEffect(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        EffectManager.instance.addUIOneShotEffect("promotion_00", this.m_UnitMainBack, new Vector3(0f, 95f, -274f));
    }

    private void EvolUnitEffect()
    {
        EffectManager.instance.addUIOneShotEffect("promotion_00", this.m_UnitMainBack, new Vector3(0f, 95f, -274f));
    }
    /// <summary>
    /// Set by UpgradeEquipEffect and read by EffectEndDel when the spin ends, so they must pair:
    /// each spin is followed by its end callback.
    /// </summary>
    private int OpenEquipSlot;
    private bool EquipSlotArrow = false;
    /// <summary>
    /// Finds the equipment slot unlocked by the new upgrade level; if several slots match, the last
    /// one wins, and with none it returns. That slot's icon spins 720° on Y over 1 s, grows to 1.3
    /// and rises 20 in the first half second, then settles back. Its arrow is hidden meanwhile.
    /// </summary>
    private void UpgradeEquipEffect(int _nUpgrade)
    {
        OpenEquipSlot = -1;
        for (int i = 0; i < this.m_aEquipment.Length; i++)
        {
            if (DefineClass.UnLock_EquipUPGRADE[i] == _nUpgrade)
            {
                OpenEquipSlot = i;
            }
        }
        if (OpenEquipSlot < 0)
        {
            return;
        }
        GameObject gameObject = this.m_EquipList[OpenEquipSlot].gameObject;
        // The arrow's visibility is saved so EffectEndDel can restore it when the spin completes.
        EquipSlotArrow = this.m_aSp_Arrow[OpenEquipSlot].gameObject.activeSelf;
        this.m_aSp_Arrow[OpenEquipSlot].gameObject.SetActive(false);
        EffectManager.instance.addUIOneShotEffect("promotion_01", this.m_aEquipTrBack[OpenEquipSlot], new Vector3(0f, 0f, -250f));
        Vector3 to = new Vector3(0f, 720f, 0f);
        AnimateRotationEuler.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, to, new EZAnimation.Interpolator(EZAnimation.spring), 1f, 0f, null, new EZAnimation.CompletionDelegate(this.EffectEndDel));
        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(1.3f, 1.3f, 0f), new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0f, null, null);
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 20f, -10f), new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0f, null, null);
        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0.5f, null, null);
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 0f, -10f), new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0.5f, null, null);
    }
    private void EffectEndDel(EZAnimation _anim)
    {
        this.m_aSp_Arrow[OpenEquipSlot].gameObject.SetActive(EquipSlotArrow);
    }

    private void Navigation()
    {
        UIManager.instance.addUIMenu(UI_InfoType.SoStone_NaviWindow, null);
    }
    /// <summary>
    /// A tap on the already selected alchemy tab changes nothing.
    /// </summary>
    private void OnClick_AlchemyTab(tk2dUIItem _btn)
    {
        for (int i = 0; i < AlchemyTabBtns.Length; i++)
        {
            if (_btn == AlchemyTabBtns[i] && (int)alchemyCurrentTab != i)
            {
                alchemyCurrentTab = (AlchemyTabType)i;
                SetAlchemyTab();
            }
        }
    }

    /// <summary>
    /// Highlights the selected alchemy tab button and shows only its panel. StatAlchemyInfo needs
    /// at least as many entries as AlchemyTabBtns.
    /// </summary>
    private void SetAlchemyTab()
    {
        bool bOn = false;
        for (int i = 0; i < AlchemyTabBtns.Length; i++)
        {
            bOn = (i == (int)alchemyCurrentTab);
            AlchemyTabBtnBg[i].SetSprite(bOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
            AlchemyTabText[i].color = bOn ? Color.white : Color.gray;
            StatAlchemyInfo[i].SetActive(bOn);
        }
    }

    /// <summary>
    /// Switches tabs only when the tapped button is not already the current tab.
    /// </summary>
    private void Select_Tab(tk2dUIItem _Btn)
    {
        for (int i = 0; i < this.m_aBtn_Tab.Length; i++)
        {
            if (_Btn == this.m_aBtn_Tab[i] && (int)m_CurrentTab != i)
            {
                m_CurrentTab = (UI_UnitMain.UnitMainTabType)i;
                this.set_Tab();
                break;
            }
        }
    }
    /// <summary>
    /// Shows the unit arrows and model, highlights the chosen tab and activates only its object.
    /// The skill tab receives m_pUnitMainObj, the alchemy tab hides the model transform, and
    /// leaving alchemy releases tab 3. The new tab is initialized with refreshValue as its change
    /// callback.
    /// </summary>
    private void set_Tab()
    {
        this.m_PreUnitButton.gameObject.SetActive(true);
        this.m_NextUnitButton.gameObject.SetActive(true);
        this.m_UnitTr.gameObject.SetActive(true);
        bool active = false;
        for (int i = 0; i < this.m_aTab.Length; i++)
        {
            active = (i == (int)this.m_CurrentTab);
            this.m_aSp_Tab[i].SetSprite(active ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
            this.m_aSp_TabText[i].color = (active ? Color.white : Color.gray);
            this.m_aTab[i].gameObject.SetActive(active);
        }
        if (this.m_CurrentTab == UnitMainTabType.UnitSkill)
        {
            this.m_aTab[(int)this.m_CurrentTab].set_UnitMainObj(this.m_pUnitMainObj);
        }
        else if(this.m_CurrentTab == UnitMainTabType.UnitAlchemy)
        {
            this.m_UnitTr.gameObject.SetActive(false);
            this.m_pUnitMainObj.SetActive(true);

        }
        else
        {
            this.m_pUnitMainObj.SetActive(true);
        }
        if (this.m_CurrentTab != UnitMainTabType.UnitAlchemy)
        {
            this.m_aTab[3].Release();
        }

        // Alchemy
        for (int i = 0; i < StatAlchemyInfo.Count; i++)
        {
            StatAlchemyInfo[i].gameObject.SetActive(true);
        }

        // Every tab receives refreshValue, so a change made inside a tab resyncs this whole
        // screen.
        this.m_aTab[(int)this.m_CurrentTab].Initialize(new Delegate_Void(this.refreshValue));

        SetAlchemyTab();
    }
    /// <summary>
    /// Load callback: builds the model under m_UnitTr turned 180° on Y. If a pose was requested it
    /// plays animation 7 before the queued animation 1, then clears the request.
    /// </summary>
    private void unitLoadComDel(string _name)
    {
        this.m_UnitObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero, new Vector3(0f, 180f, 0f), this.m_UnitTr, TextData.GUILayer, false);
        if (this.m_UnitObj != null)
        {
            Animation componentInChildren = this.m_UnitObj.GetComponentInChildren<Animation>();
            if (componentInChildren != null)
            {
                if (this._playPose)
                {
                    componentInChildren.CrossFade(TextData.Unit_AniName[7]);
                }
                componentInChildren.CrossFadeQueued(TextData.Unit_AniName[1]);
                componentInChildren.cullingType = AnimationCullingType.AlwaysAnimate;
            }
        }
        this._playPose = false;
    }
    /// <summary>
    /// Starts a tap-or-drag gesture: resets the move timer, subscribes touch_Update to input
    /// updates and arms the popup flag.
    /// </summary>
    private void touch_Down()
    {
        UIManager.instance.touchMoveTime = 0f;
        tk2dUIManager.Instance.OnInputUpdate += new System.Action(this.touch_Update);
        this.m_bPopUp = true;
    }
    /// <summary>
    /// Unsubscribing here pairs with the subscription in touch_Down. The popup opens only if no
    /// drag cleared the flag.
    /// </summary>
    private void touch_Up()
    {
        tk2dUIManager.Instance.OnInputUpdate -= new System.Action(this.touch_Update);
        if (this.m_bPopUp)
        {
            this.Touch_UnitBigPop();
        }
    }
    private void Touch_UnitBigPop()
    {
        PopupData popData = new PopupData(string.Empty);
        PopUpManager.instance.addPopDialog(PopUpUI.Unit3DModelPop, popData);
    }
    /// <summary>
    /// Sends the board list request for the selected unit; UnitBoardMain handles the response.
    /// </summary>
    private void Touch_UnitBoard()
    {
        UnitBoardMain.instance.nTableID = GameData.SelectedUnit.unitTableID;
        NetManager.instance.Send_UnitBoardList(UnitBoardMain.instance.nTableID, new netReceiveDataDel(UnitBoardMain.instance.reciveBoardData));
    }

    /// <summary>
    /// Creates the relation popup on first use and refreshes the existing one afterwards.
    /// </summary>
    private void Touch_RelationBtn()
    {
        if (unitPartyCombiePopup == null)
        {
            GameObject pTemp = GameObject.Instantiate(UnitPartyCombiePopupPrefab) as GameObject;
            pTemp.transform.parent = transform;
            UnitPartyCombiePopup pUnitPartyCombiePopup = pTemp.GetComponent<UnitPartyCombiePopup>();
            pUnitPartyCombiePopup.SetData();
            unitPartyCombiePopup = pUnitPartyCombiePopup;
        }
        else
        {
            unitPartyCombiePopup.Refresh();

        }

    }
    /// <summary>
    /// Nulling the field lets the next tap create a new popup and stops setNextUnit from refreshing
    /// a destroyed one.
    /// </summary>
    public void DestroyPartyCombie()
    {
        Destroy(unitPartyCombiePopup.gameObject);

        unitPartyCombiePopup = null;
    }
    /// <summary>
    /// Turns the model by 10° per unit of horizontal movement, with opposite sign: a touch delta x
    /// of 3 turns it -30°. On touch, movement cancels the popup only after more than 0.2 s of
    /// accumulated moving; with a mouse, any horizontal movement cancels it.
    /// </summary>
    private void touch_Update()
    {
        float turnDelta = 0f;
        float cancelDelta = 0f;
        if (Input.touchCount > 0)
        {
            turnDelta = -Input.touches[0].deltaPosition.x;
            cancelDelta = 0f;
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                UIManager.instance.touchMoveTime += Time.deltaTime;
                if (UIManager.instance.touchMoveTime > 0.20f)
                    cancelDelta = -Input.touches[0].deltaPosition.x;
            }
            else
                UIManager.instance.touchMoveTime = 0f;
        }
        else
        {
            turnDelta = -Input.GetAxis(TextData.MouseX);
            cancelDelta = turnDelta;
        }
        if (turnDelta != 0f && this.m_UnitTr != null)
        {
            this.m_UnitTr.rotation *= Quaternion.AngleAxis(turnDelta * 10f, Vector3.up);
        }
        if (cancelDelta != 0f)
        {
            this.m_bPopUp = false;
        }
    }

    #region AllEquip
    /// <summary>
    /// Plans which HAVE slots the all-equip action can fill at the unit's level. A slot first
    /// claims an owned piece from allUseMatDic. Otherwise, if the material can be crafted and
    /// check_MatDepth finds enough ingredients, the crafting gold is added. Two slots needing
    /// material 101 with one owned: the first takes it and the second must be crafted.
    /// </summary>
    private bool check_AllEquip()
    {
        allUseMatDic.Clear();
        allEquipSlotList.Clear();
        m_userAllPirce = 0;

        for (int i = 0; i < GameData.SelectedUnit.upgradeUnitMat.Length; i++)
        {
            UpgradeUnitMatData _pData = GameData.SelectedUnit.upgradeUnitMat[i];
            if (_pData.state != UpgradeMatState.HAVE) continue;
            if (GameData.SelectedUnit.level < _pData.table.limitLevel) continue;
            int _tableID = _pData.tableID;
            // Owned counts are loaded once per table id, so slots sharing a material draw from the
            // same remaining count.
            if (!allUseMatDic.ContainsKey(_tableID))
                allUseMatDic.Add(_tableID, UserMain.instance.get_UpgradeUnitMatCount(_tableID));
            if (allUseMatDic[_tableID] > 0)
            {
                allUseMatDic[_tableID]--;
                allEquipSlotList.Add(i);
                continue;
            }

            if (!TableDataManager.instance.get_UpgradeUnitMatTableData(_tableID).bMake) continue;

            if (check_MatDepth(GameData.SelectedUnit.upgradeUnitMat[i].table))
            {
                allEquipSlotList.Add(i);
                m_userAllPirce += calc_MatCombineDepth(GameData.SelectedUnit.upgradeUnitMat[i].table, GameData.SelectedUnit.upgradeUnitMat[i].table.get_UpgradeCost());
            }
        }
        return allEquipSlotList.Count >= 1;
    }
    /// <summary>
    /// Collects the ingredient counts needed to craft _data through
    /// UserMain._check_makeUpgradeUnitMat. Succeeds only if allUseMatDic covers every entry, and
    /// only then subtracts them, so a failed check leaves the shared budget unchanged.
    /// </summary>
    private bool check_MatDepth(UpgradeUnitMatTableData _data)
    {
        Dictionary<int, int> _needItemDic = new Dictionary<int, int>();
        for (int i = 0; i < _data.aMatID.Length; i++)
        {
            if (_data.aMatID[i] != 0)
                UserMain.instance._check_makeUpgradeUnitMat(_needItemDic, _data.aMatID[i], _data.aMatNum[i]);
        }
        var _enumerator = _needItemDic.GetEnumerator();
        int _tableID = 0;
        int _needNum = 0;
        bool _bMakeCheck = true;

        while (_enumerator.MoveNext())
        {
            _tableID = _enumerator.Current.Key;
            _needNum = _enumerator.Current.Value;
            if (!allUseMatDic.ContainsKey(_tableID))
                allUseMatDic.Add(_tableID, UserMain.instance.get_UpgradeUnitMatCount(_tableID));
            if (allUseMatDic[_tableID] < _needNum)
            {
                _bMakeCheck = false;
                break;
            }
        }
        if (_bMakeCheck)
        {
            _enumerator = _needItemDic.GetEnumerator();

            while (_enumerator.MoveNext())
            {
                _tableID = _enumerator.Current.Key;
                _needNum = _enumerator.Current.Value;
                allUseMatDic[_tableID] -= _needNum;
            }
        }
        return _bMakeCheck;
    }
    private void _add_DicCount(Dictionary<int, int> _needItemDic, int _tableID, int _needNum)
    {
        if (_needItemDic.ContainsKey(_tableID))
            _needItemDic[_tableID] += _needNum;
        else
            _needItemDic.Add(_tableID, _needNum);
    }

    /// <summary>
    /// The confirmation shows the gold total planned by check_AllEquip.
    /// </summary>
    private void AllEquip()
    {
        PopupData popData = new PopupData(PopupType.Choise, string.Empty
                                        , TextData.FormatText(TextData.PopUpText[21], m_userAllPirce), new PopupResultDelegate(this.AllEquipPopResult));

        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
    }
    /// <summary>
    /// On confirm, checks gold against the planned total, resets the send index and snapshots stats
    /// for the delta text.
    /// </summary>
    private void AllEquipPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            if (UserMain.instance.checkPlayerPoint(MoneyType.Gold, m_userAllPirce))
            {
                m_nNetSendIndex = 0;
                this.m_PreUnitStatData = m_UnitData.get_UnitStatData();
                sendAllEquip();
            }
        }
    }
    /// <summary>
    /// Sends one slot per call: each response handler calls this again, so requests go out one at a
    /// time in list order. Slots are sent one-based. Once the list is used up it shows the stat
    /// delta, updates the alarm, replans all-equip and refreshes.
    /// </summary>
    private void sendAllEquip()
    {
        if (m_nNetSendIndex >= allEquipSlotList.Count)
        {
            StartCoroutine(OptionTextScrollDel(this.m_UnitData.get_UnitStatData().get_StatList(this.m_PreUnitStatData)));
            UIManager.instance.BotUiCont.check_UnitAlarm();
            bool _isEnable = check_AllEquip();
            this.m_Btn_AllEquip.gameObject.SetActive(_isEnable);
            this.refreshValue();
            return;
        }
        NetManager.instance.Send_EquipMaterial(GameData.SelectedUnit.unitTableID, allEquipSlotList[m_nNetSendIndex] + 1, new netReceiveDataDel(this.ReciveAllEquipMaterial));
        m_nNetSendIndex++;
    }
    /// <summary>
    /// Adds the gold to craft each ingredient short of the required number, cost times shortfall,
    /// then recurses into that ingredient's own recipe. Needing 3 with 1 owned at cost 100 adds 200
    /// before going deeper.
    /// </summary>
    private int calc_MatCombineDepth(UpgradeUnitMatTableData _data, int _gold)
    {
        int _needCount = 0;
        int _haveCount = 0;
        for (int i = 0; i < _data.aMatID.Length; i++)
        {
            _needCount = _data.aMatNum[i];
            _haveCount = UserMain.instance.get_UpgradeUnitMatCount(_data.aMatID[i]);
            if (_data.aMatID[i] != 0 && _needCount > _haveCount)
            {
                UpgradeUnitMatTableData _matData = TableDataManager.instance.get_UpgradeUnitMatTableData(_data.aMatID[i]);
                _gold += _matData.get_UpgradeCost() * (_needCount - _haveCount);
                _gold = calc_MatCombineDepth(_matData, _gold);
            }
        }
        return _gold;
    }
    /// <summary>
    /// Converts the one-based slot back, applies gold and material counts from the response, marks
    /// the slot SET and redraws the materials with the equip effect but without stat text, which
    /// appears once at the end. It then sends the next slot.
    /// </summary>
    private void ReciveAllEquipMaterial(Dictionary<string, object> _data)
    {
        int _slotNum = Convert.ToInt32(_data[JsonKey.PmtMtrSlotIdx]) - 1;
        if (_data.ContainsKey(JsonKey.Gold))
            UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, _data));
        List<object> _matList = JsonDecode.toList(JsonKey.PmtMtrLst, _data);

        for (int i = 0; i < _matList.Count; i++)
        {
            Dictionary<string, object> matData = (Dictionary<string, object>)_matList[i];
            int matIdx = Convert.ToInt32(matData[JsonKey.PmtMtrIdx]);
            int _cnt = Convert.ToInt32(matData[JsonKey.PmtMtrCnt]);
            UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, matIdx, _cnt);
        }
        this.m_UnitData.upgradeUnitMat[_slotNum].state = UpgradeMatState.SET;

        SoundManager.instance.playFxSound(SoundIndex.equip);
        this.refresh_MaterialIcon(true, false);
        sendAllEquip();
    }
    #endregion
    #region PowerUp
    /// <summary>
    /// Last unit table id and power seen by make_PowerUpPopup; zero means nothing is recorded yet.
    /// </summary>
    private PowerUpTimePop powerUpTimePop;
    private int save_power = 0;
    private int save_monIdx = 0;
    /// <summary>
    /// Shows the power change popup only when the same unit is shown as on the previous call, both
    /// saved values are nonzero and the power differs. Saved 1000 and now 1100 shows 1000 to 1100.
    /// The first call for a new unit only records it.
    /// </summary>
    private void make_PowerUpPopup(UnitData _unit)
    {
        if (_unit.unitTableID == save_monIdx && save_monIdx != 0 && save_power != _unit.power && save_power != 0)
        {
            if (powerUpTimePop == null)
            {
                GameObject _pObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI_RH/PopUp/PowerUpTimePop")) as GameObject;
                Transform _pTr = _pObj.transform;
                _pTr.parent = this.transform;
                _pTr.localPosition = new Vector3(0, 0, -1100);
                powerUpTimePop = _pObj.GetComponent<PowerUpTimePop>();
            }
            powerUpTimePop.set_PowerUpUI(_unit.unitTableID, save_power, _unit.power);
        }
        save_monIdx = _unit.unitTableID;
        save_power = _unit.power;
    }
    #endregion
    /// <summary>
    /// Checks that a next transcend row exists, that enough transcend stones are held and that gold
    /// covers its cost, then asks for confirmation with the gold amount.
    /// </summary>
    public void OnClick_Transcend()
    {
        TranscendTableData data = TableDataManager.instance.GetTranscendTableData(m_UnitData.TranscendCount + 1);

        long have = UserMain.instance.playerPoint(MoneyType.TranscendStone);
        if (data == null) { return; }

        if (have < data.NeedTranscendStone)
        {
            PopUpManager.instance.addTimePopDialog(TextData.TranscendenceUIText[7]);
            return;
        }

        if(!UserMain.instance.checkPlayerPoint(MoneyType.Gold, data.NeedGold))
        {
            return;
        }
        
        string sGold = TextData.FormatText(TextData.TranscendenceUIText[1], data.NeedGold);
        string sText = string.Format(TextData.StatInfoText[21], sGold, TextData.TranscendenceUIText[2]);

        PopupData popData = new PopupData(PopupType.Choise, null, sText,
                                    new PopupResultDelegate(TranscendPopupResult));

        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
    }

    private void TranscendPopupResult(PopResult _result, object _param)
    {
        if(_result == PopResult.Yes)
        {
            NetManager.instance.SendSetMonTrans(m_UnitData.unitTableData.tableID, new netReceiveDataDel(ReceiveTranscendResult));
        }
    }

    /// <summary>
    /// Stores the new transcend count and the server's gold and stone balances, redraws the panels,
    /// announces the count, then recalculates the unit so power, the stat tab and the power popup
    /// reflect the transcend.
    /// </summary>
    private void ReceiveTranscendResult(Dictionary<string, object> _data)
    {
        m_UnitData.TranscendCount = JsonDecode.toInt(JsonKey.TrdCnt, _data);

        UserMain.instance.updateSeverPoint(MoneyType.Gold,             JsonDecode.toLong(JsonKey.Gold, _data));
        UserMain.instance.updateSeverPoint(MoneyType.TranscendStone,   JsonDecode.toInt(JsonKey.TrdStn, _data));

        SetEvolutionTranscendView();
        SetTranscendInfo();

        string sText = string.Format(TextData.TranscendenceUIText[8],
                                        m_UnitData.unitTableData.name,
                                        m_UnitData.TranscendCount);

        PopUpManager.instance.addTimePopDialog(sText);


        m_UnitData.reset_UnitData();
        this.m_bpText.text = m_UnitData.power.ToString();
        if (m_CurrentTab == UnitMainTabType.UnitStat)
        {
            this.m_aTab[0].Refresh();
        }
        make_PowerUpPopup(m_UnitData);
    }

    /// <summary>
    /// Leaves this screen for the inventory and, if the inventory is now the top UI, opens its
    /// any-stone tab.
    /// </summary>
    private void OnClick_TranscendStoneChange()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);
        UIBase _ui_base = UIManager.instance.NowUiBase();
        if (_ui_base.uiInfoType == UI_InfoType.Inventory_Main)
        {
            UI_Inventory _ui_inventory = _ui_base as UI_Inventory;
            _ui_inventory.SetOnClickAnystoneTab();
        }
    }
}
