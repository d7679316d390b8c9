/*
 * Shows the entry panel for the stage in GameData.SelectStage and turns its start, sweep, reset
 * and request buttons into entries, sweeps, entry resets or support requests. The first BringIn
 * loads the stage table row into m_StageData, builds the boss, monster and reward icons, and
 * subscribes the button handlers. Each BringIn, refreshValue or reset reply then recomputes
 * m_nLeftCount in set_LimitEnterText, followed by the sweep and cost state in set_BotBtn. That
 * order matters because set_BotBtn and the touch handlers all read m_nLeftCount. TouchCmdBtn
 * either shows a limit or reset popup or goes through StageStartUI to the party setup menu. The
 * sweep handlers store the run count in GameData.UseTicketNum before opening the sweep result
 * menu. Update calls TouchCmdBtn every frame while GameData.bAutoRetry is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_NormalStgEnterInfo : UIBase
{
    /// <summary>
    /// Column spacing that get_MonIconPos uses for monster icons, in local-position units.
    /// </summary>
    const int monIconWidGap = 84;
    /// <summary>
    /// Row spacing that get_MonIconPos uses, both to step rows downward and to centre the whole
    /// block vertically.
    /// </summary>
    const int monIconHeiGap = 90;

    //Stage UI
    private int m_nStageIndex;

    public TextMesh m_LimitEnterText;
    public TextReSize m_LimitEnterTitleText;
    /// <summary>
    /// Entries still allowed for this stage, written by set_LimitEnterText for Elite, Tribe,
    /// Capture, Daily, Equip and TimeTower stages. For other types it keeps its previous value,
    /// which is 0 unless it was set earlier.
    /// </summary>
    private int m_nLeftCount = 0;

    /// <summary>
    /// Table row for the selected stage, loaded once in set_StageData on the first BringIn. Almost
    /// every other method dereferences it, so they depend on that first initialisation.
    /// </summary>
    private StageTableData m_StageData;

    //stage Info
    public TextReSize m_StageTitle;


    //star
    public tk2dSprite[] m_aStar;
    
    //몬스터
    public TextMesh m_EnemyInfoText;
    public TextMesh m_GetItemInfoText;

    public Transform m_BossIconTr;
    public List<Item_IconObj> m_aEnemyList;
    public Transform m_EnemyTr;

    //아이템
    public List<Item_IconObj> m_aGetItemList;
    public Transform m_GetItemTr;
    public tk2dUIScrollableArea m_GetItemScroll;

    private FreeCompanyMonIcon m_BossIconObj;

    public TextMesh m_NeedWtBell;

    public GameObject m_SweepObj;

    public tk2dUIItem m_StageStart;
    public tk2dUIItem m_Sweep;
    public tk2dUIItem m_Sweep10;
    public tk2dUIItem m_BackBtn;

    public TextReSize m_SweepText;
	public EasyFontTextMesh	   m_SweepBtnCount;

    public TextMesh m_Ticket;
    public tk2dSprite m_TicketImg;

    public tk2dSprite m_itTypeIcon;
    public tk2dSprite m_btnCmdText;

    public GameObject m_ResetPriceObj;
    /// <summary>
    /// Local position for the button caption while a Capture stage shows its reset price, so the
    /// caption sits beside the price. Otherwise the caption goes to DefineClass.gUIZFrontPos.
    /// </summary>
    Vector3 m_ResetImgTextPos = new Vector3(-26, 0, -1);

    //밖으로 나가는버튼
    public tk2dUIItem m_OutPosBtn;
    
    /// <summary>
    /// Number of runs the multi-sweep button performs. set_BotBtn computes it as the smallest of
    /// the ticket count, a per-type cap, the remaining entries and, for some types, the runs the
    /// player's bells can pay for.
    /// </summary>
    private int m_EnterSweepCount = 0;

    /// <summary>
    /// Event badge handle. It is passed back into set_SysOpEventIcon and replaced by its result, so
    /// repeated BringIn calls hand the existing badge back instead of starting from null.
    /// </summary>
    private EventIconObj evtIconObj = null;

	public TextLabel	m_StgInfoTextLabel;

    //Request
    public tk2dUIItem m_RequestBtn;
    public TextReSize m_RequestBtnText;
    public tk2dSlicedSprite m_LeftCountObjBack;
    
    [Header("Clear Info")]
    public GameObject ClearInfoObj;
    public TextMesh TxtClearInfoTitle;
    public List<TextReSize> TxtClear = new List<TextReSize>();

    public int stageIndex
    {
        get
        {
            return m_nStageIndex;
        }
        set
        {
            m_nStageIndex = value;
        }
    }

    /// <summary>
    /// Picks the top bar for the stage kind and hides the bottom buttons. It then either
    /// initialises once, or closes at once if GameData.ReleaseStgInfoUI was raised. Otherwise it
    /// refreshes the entry count, the buttons, the event badge and the request button.
    /// </summary>
    public override void BringIn()
    {
        base.BringIn();
        if (GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.CaptureDungeon)
        {
            UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_BlkCo);
        }
        else if (GameData.isRequestStage())
            UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        else
			UIManager.instance.hide_TopUI(false);
		

        UIManager.instance.hide_BotBtn(true);

        // Handlers are subscribed only on the first BringIn. Subscribing on every BringIn would
        // stack duplicate delegates, and each click would then run its handler several times.
        if (!m_bInit)
        {
            m_bInit = true;
            set_StageData();
            m_StageStart.OnClick += TouchCmdBtn;
            m_Sweep.OnClick += SweepUI;
            m_Sweep10.OnClick += SweepUI10;
            m_BackBtn.OnClick += backBtnUI;
            m_OutPosBtn.OnClick += backBtnUI;
            if (m_RequestBtn != null)
                m_RequestBtn.OnClick += RequestBtnUI;
            TutoManager.instance.BtnAdd(2, m_StageStart.gameObject);
            TutoManager.instance.BtnAdd(38, m_Sweep.gameObject);
        }
        else if (GameData.ReleaseStgInfoUI)
        {
            GameData.ReleaseStgInfoUI = false;
            backBtnUI();
            return;
        }

        // set_LimitEnterText must run first because set_BotBtn clamps its sweep counts by the
        // m_nLeftCount it writes.
        set_LimitEnterText();
        set_BotBtn();
        set_EventIcon();
        reset_RequestBtn();
        // Request stages hide the sweep block and the entry-count panel and show the zero text as
        // cost. set_BotBtn returns early for them, so nothing overwrites this.
        if (GameData.isRequestStage())
        {
            m_SweepObj.SetActive(false);
            if (m_LeftCountObjBack != null)
                m_LeftCountObjBack.gameObject.SetActive(false);
            m_NeedWtBell.text = TextData.ZeroText;
        }
    }

    /// <summary>
    /// Asks EventManager for an event reward index tied to the stage's dungeon type and places a
    /// badge at a fixed local offset only when one exists.
    /// </summary>
    void set_EventIcon()
    {
        Con_Nomal_Idx eventIndex = EventManager.instance.get_SysOpStgRwdIdx(m_StageData.dungeonType);

        if (eventIndex != Con_Nomal_Idx.NONE)
            evtIconObj = EventManager.instance.set_SysOpEventIcon(eventIndex, evtIconObj, transform, new Vector3(328f, 144f, -100f), 1f);
    }

    /// <summary>
    /// Fills the remaining-entry label per dungeon type and stores the count in m_nLeftCount. Elite
    /// and Tribe subtract used entries from their maximum. For example, a maximum of 3 with 1 entry
    /// used gives 2, shown with 3 as the limit. Capture takes GuildManager.dayCaptureCtn as is.
    /// Daily, Equip and TimeTower show only a per-world count. Other types hide both labels.
    /// </summary>
    void set_LimitEnterText()
    {
        if (m_LimitEnterText != null)
        {
            if (m_StageData.dungeonType == DungeonType.Elite)
            {
                m_LimitEnterTitleText.text = TextData.UnitUIText[33];
                m_nLeftCount = DefineClass.MAX_ELITENUM - UserMain.instance.get_EliteTribeStageEnterCount(m_StageData.stageIndex);
                m_LimitEnterText.text = TextData.FormatText(TextData.StatInfoText[11], m_nLeftCount, DefineClass.MAX_ELITENUM);
            }
            else if (m_StageData.dungeonType == DungeonType.TribeDungeon)
            {
                m_LimitEnterTitleText.text = TextData.UnitUIText[33];
                m_nLeftCount = DefineClass.MAX_TRIBEENTERNUM - UserMain.instance.get_EliteTribeStageEnterCount(m_StageData.stageIndex);
                m_LimitEnterText.text = TextData.FormatText(TextData.StatInfoText[11], m_nLeftCount, DefineClass.MAX_TRIBEENTERNUM);
            }
            else if (m_StageData.dungeonType == DungeonType.CaptureDungeon)
            {
                m_LimitEnterTitleText.text = TextData.UnitUIText[33];
                m_nLeftCount = GuildManager.instance.dayCaptureCtn;
                m_LimitEnterText.text = TextData.FormatText(TextData.StatInfoText[11], m_nLeftCount, DefineClass.MAX_CAPTURECNT);
            }
            else if (m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.Equip 
                || m_StageData.dungeonType == DungeonType.TimeTower)
            {
                m_LimitEnterTitleText.text = TextData.UnitUIText[33];
                // A StageData is built from the stage index only to get its world index, because
                // these dungeon types keep one shared entry count per world.
                StageData tmpData = new StageData(m_StageData.stageIndex);
                m_nLeftCount = UserMain.instance.get_DungeonEnterCount(tmpData.worldIndex);
                m_LimitEnterText.text = m_nLeftCount.ToString();
            }
            else
            {
                m_LimitEnterText.gameObject.SetActive(false);
                m_LimitEnterTitleText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets up the sweep block, the ticket display, the cost text and the multi-sweep count for the
    /// current stage. isSweep set to true means the sweep block is hidden and the clear-info block
    /// is shown instead.
    /// </summary>
    void set_BotBtn()
    {
        if (GameData.isRequestStage()) return;

        bool isSweep = false;

        // Only the listed dungeon types may sweep at all; any other type forces isSweep to true.
        switch (m_StageData.dungeonType)
        {
            case DungeonType.Normal:
            case DungeonType.Elite:
            case DungeonType.Daily:
            case DungeonType.Equip:
            case DungeonType.TimeTower:
            case DungeonType.CaptureDungeon:
            case DungeonType.TribeDungeon:
                break;
            default:
                isSweep = true;
                break;
        }

        {
            // This check applies to every type. Sweeping also needs three stars, so a listed type
            // with 2 stars still hides the sweep block.
            if (UserMain.instance.get_StageStarNum(stageIndex) < 3)
                isSweep = true;
        }


        int tickets = (int)UserMain.instance.playerPoint(MoneyType.ClrTk);
        
        m_TicketImg.SetSprite(TextData.getSpriteName(TextData.CommonIcon, "Tickets"));
        m_TicketImg.scale = DefineClass.g0_5Vector;

        if (m_SweepText != null)
            m_SweepText.text = TextData.UserPointText[26];
        
        m_SweepObj.SetActive(!isSweep);
        if (ClearInfoObj != null)
            ClearInfoObj.SetActive(isSweep);

        // Default cap of 10 runs, used only by the final branch for Normal and other unlisted
        // types.
        int sweepButtonEnableNum = 10;
        long userBell = UserMain.instance.playerPoint(MoneyType.WtBell);

        int sweepButtonEnableNum2 = 0;
        // Runs that the player's bells can pay for. For example, 125 bells at a cost of 12 gives
        // 10. The value stays 0 when the stage has no cost, which avoids dividing by zero.
        if (m_StageData.needPoint > 0)
            sweepButtonEnableNum2 = (int)(UserMain.instance.playerPoint(MoneyType.WtBell) / m_StageData.needPoint);
        
        bool use10enter = true;

        m_Ticket.text = tickets.ToString();

        if (m_StageData.dungeonType == DungeonType.Elite)
        {
            sweepButtonEnableNum = 3;

            // Three successive minimums. For example, 5 tickets, a cap of 3, 2 entries left and 10
            // affordable runs give 2.
            m_EnterSweepCount = tickets < sweepButtonEnableNum ? tickets : sweepButtonEnableNum;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
            m_EnterSweepCount = sweepButtonEnableNum2 < m_EnterSweepCount ? sweepButtonEnableNum2 : m_EnterSweepCount;

            // use10enter is never changed from true here, so visibility is decided by the
            // m_nLeftCount check that follows.
            m_Sweep10.gameObject.SetActive(use10enter);
            m_SweepBtnCount.Text = string.Format(TextData.StageUIText[32], m_EnterSweepCount);

            if (m_nLeftCount <= 0)
            {
                m_Sweep10.gameObject.SetActive(false);
                m_Sweep.gameObject.SetActive(false);
            }
            else
            {
                m_Sweep10.gameObject.SetActive(use10enter);
                m_Sweep.gameObject.SetActive(true);
            }

            // When no entries remain, the icon and the caption switch sprites, because TouchCmdBtn
            // then turns a press into the Elite reset flow.
            m_itTypeIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, m_nLeftCount <= 0 ? 11 : 27));
            m_btnCmdText.SetSprite(TextData.getSpriteName(TextData.ButtonText, m_nLeftCount <= 0 ? 27 : 5));

            if (m_nLeftCount <= 0)
            {
                int nResetCount = UserMain.instance.EliteStgResetCnt(m_StageData.stageIndex);
                // With no entries left, the cost label shows the reset price for the stage's
                // current reset count instead of the entry cost. This is the same lookup
                // get_EliteResetGobell performs.
                m_NeedWtBell.text = TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt).get_ResetNum(nResetCount).ToString();
            }
            else
            {
                m_NeedWtBell.text = m_StageData.needPoint.ToString();
            }
        }
        else if (m_StageData.dungeonType == DungeonType.TribeDungeon)
        {
            sweepButtonEnableNum = 3;
            
            m_EnterSweepCount = tickets < sweepButtonEnableNum ? tickets : sweepButtonEnableNum;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
            m_EnterSweepCount = sweepButtonEnableNum2 < m_EnterSweepCount ? sweepButtonEnableNum2 : m_EnterSweepCount;

            m_Sweep10.gameObject.SetActive(use10enter);
            m_SweepBtnCount.Text = string.Format(TextData.StageUIText[32], m_EnterSweepCount);

            if (m_nLeftCount <= 0)
            {
                m_Sweep10.gameObject.SetActive(false);
                m_Sweep.gameObject.SetActive(false);
            }
            else
            {
                m_Sweep10.gameObject.SetActive(use10enter);
                m_Sweep.gameObject.SetActive(true);
            }

            m_NeedWtBell.text = m_StageData.needPoint.ToString();
        }
        else if (m_StageData.dungeonType == DungeonType.CaptureDungeon)
        {
            // Capture stages cap runs at MAX_CAPTURECNT and do not clamp by affordable bells.
            sweepButtonEnableNum = DefineClass.MAX_CAPTURECNT;
            m_EnterSweepCount = tickets < sweepButtonEnableNum ? tickets : sweepButtonEnableNum;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
            m_Sweep10.gameObject.SetActive(use10enter);
            m_SweepBtnCount.Text = string.Format(TextData.StageUIText[32], m_EnterSweepCount);

            if (m_nLeftCount <= 0)
            {
                m_Sweep10.gameObject.SetActive(false);
                m_Sweep.gameObject.SetActive(false);
            }
            else
            {
                m_Sweep10.gameObject.SetActive(use10enter);
                m_Sweep.gameObject.SetActive(true);
            }

            // The reset-price group appears only once entries run out, but the cost label always
            // shows the capture reset price in this branch.
            m_ResetPriceObj.SetActive(m_nLeftCount <= 0);
            // The icon shows the currency the capture reset is paid in, indexed by the shop row's
            // resetType.
            m_itTypeIcon.SetSprite(TextData.UserPointSpriteName[(int)TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset).resetType]);
            m_btnCmdText.SetSprite(TextData.getSpriteName(TextData.ButtonText, m_nLeftCount <= 0 ? 27 : 5));
            m_btnCmdText.transform.localPosition = m_nLeftCount <= 0 ? m_ResetImgTextPos : DefineClass.gUIZFrontPos;

            m_NeedWtBell.text = get_CaptureResetPrice().ToString();
        }
        else if (m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.TimeTower)
        {
            // For these types the cap is the remaining count itself. For example, 4 entries left
            // and 10 tickets give 4 runs.
            sweepButtonEnableNum = m_nLeftCount;
            m_EnterSweepCount = tickets < sweepButtonEnableNum ? tickets : sweepButtonEnableNum;
            m_EnterSweepCount = m_nLeftCount < m_EnterSweepCount ? m_nLeftCount : m_EnterSweepCount;
            m_Sweep10.gameObject.SetActive(use10enter);
            m_SweepBtnCount.Text = string.Format(TextData.StageUIText[32], m_EnterSweepCount);

            if (m_nLeftCount <= 0)
            {
                m_Sweep10.gameObject.SetActive(false);
                m_Sweep.gameObject.SetActive(false);
            }
            else
            {
                m_Sweep10.gameObject.SetActive(use10enter);
                m_Sweep.gameObject.SetActive(true);
            }
            
            m_NeedWtBell.text = m_StageData.needPoint.ToString();
        }
        else
        {
            // Normal and unlisted types are limited only by tickets, the cap of 10 and affordable
            // bells, not by an entry count.
            m_Sweep10.gameObject.SetActive(use10enter);

            if (use10enter)
            {
                m_EnterSweepCount = tickets < sweepButtonEnableNum ? tickets : sweepButtonEnableNum;
                m_EnterSweepCount = sweepButtonEnableNum2 < m_EnterSweepCount ? sweepButtonEnableNum2 : m_EnterSweepCount;
                m_SweepBtnCount.Text = string.Format(TextData.StageUIText[32], m_EnterSweepCount);
            }
        }
    }

    /// <summary>
    /// Recomputes the entry count and then the buttons, in the same order BringIn uses.
    /// </summary>
    public override void refreshValue()
    {
        base.refreshValue();

        set_LimitEnterText();
        set_BotBtn();
    }

    public override bool Check_BackKeyEvent()
    {
        return true;
    }

    /// <summary>
    /// Releases this menu through UIManager and brings the next one in. Both back buttons and the
    /// ReleaseStgInfoUI path in BringIn use it.
    /// </summary>
    void backBtnUI()
    {
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    /// <summary>
    /// Releases the boss icon and every monster and reward icon this panel created.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();

        if (m_BossIconObj != null)
            m_BossIconObj.Release();

        for (int i = m_aEnemyList.Count - 1; i >= 0; i--)
        {
            m_aEnemyList[i].Release();
        }

        for (int i = m_aGetItemList.Count - 1; i >= 0; i--)
        {
            m_aGetItemList[i].Release();
        }
    }

    void set_UIText()
    {
        m_EnemyInfoText.text = TextData.StageUIText[46];
        m_GetItemInfoText.text = TextData.FreeCompanyText[10];

        if (m_RequestBtnText != null)
            m_RequestBtnText.text = TextData.RequestText[1];
    }

    /// <summary>
    /// Runs once, on the first BringIn. It reads the stage index from GameData.SelectStage, loads
    /// the table row, fills the titles and star sprites, builds all icon lists and sets the entry
    /// cost.
    /// </summary>
    void set_StageData()
    {
        stageIndex = GameData.SelectStage.stageIndex;

        m_StageData = TableDataManager.instance.get_StageTableData(stageIndex);

        m_StageTitle.text = m_StageData.stageName;
		// A stage whose info equals the zero text shows an empty label instead.
		m_StgInfoTextLabel.text = m_StageData.stageInfo == TextData.ZeroText ? string.Empty : m_StageData.stageInfo;
        //스테이지 클리어 유무
        int stageStarCount = UserMain.instance.get_StageStarNum(stageIndex);

        // Turns on as many star sprites as the player has earned on this stage, starting from the
        // first.
        for (int i = 0; i < stageStarCount; i++)
            m_aStar[i].gameObject.SetActive(true);

        set_UIText();
        set_EnemyList();
        set_GetItemList();
        m_NeedWtBell.text = m_StageData.needPoint.ToString();

        SetClearInfo();
    }

    /// <summary>
    /// Fills the optional clear-info block with a title and three lines taken from NewStageUIText
    /// at indices 1 to 3. TxtClear therefore needs at least three entries whenever the title label
    /// is assigned.
    /// </summary>
    void SetClearInfo()
    {
        if (TxtClearInfoTitle == null)
            return;

        TxtClearInfoTitle.text = TextData.NewStageUIText[0];
        for (int i = 0; i < 3; i++)
        {
            TxtClear[i].text = TextData.NewStageUIText[i + 1];
        }
    }

    /// <summary>
    /// Instantiates the monster icon prefab from Resources and sets it up as the boss. It uses the
    /// unit's assetID divided by 10 (integer division, so 12345 becomes 1234) at level 4, and shows
    /// the boss mark and the tribe icon.
    /// </summary>
    void make_BossIcon()
    {
        GameObject tmpStgObj = Instantiate(Resources.Load("UI_RH/ListItem/FreeCompanyMonIcon")) as GameObject;

        m_BossIconObj = tmpStgObj.GetComponent<FreeCompanyMonIcon>();

        int level = 4;
        UnitTableData tmpUnitData = TableDataManager.instance.get_UnitTable(m_StageData.bossMonIndex);
        switch (tmpUnitData.monGroupType)
        {
            case MonGroupType.WorldBoss:
            case MonGroupType.RaidBoss:
            case MonGroupType.ServerWorldBoss:
            case MonGroupType.CTBoss:
                m_BossIconObj.set_UnitData(tmpUnitData.assetID / 10, level);
                break;
            default:
                m_BossIconObj.set_UnitData(tmpUnitData.assetID / 10, level);
                break;
        }
        m_BossIconObj.set_ActiveBossMark(true);
        m_BossIconObj.UnitIcon.set_TribeIcon(true, tmpUnitData.tribeType);
        // Assigning a parent keeps the world transform, so scale and position are reset afterwards
        // to sit exactly on m_BossIconTr.
        m_BossIconObj.transform.parent = m_BossIconTr;
        m_BossIconObj.transform.localScale = Vector3.one;
        m_BossIconObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Creates the boss icon first, then up to six monster icons for the stage. Empty slots and the
    /// boss entry are skipped.
    /// </summary>
    void set_EnemyList()
    {
        int _stgCnt = 0;

        //먼저 보스아이콘 세팅
        make_BossIcon();

        // Total that get_MonIconPos uses to centre the grid: the array length minus one, capped at
        // 6. A 4-slot array gives 3 and a 9-slot array gives 6.
        int _stgUearn = m_StageData.aMonIndex.Length > 6 ? 6 : m_StageData.aMonIndex.Length - 1;

        for (int i = 0; i < m_StageData.aMonIndex.Length; i++)
        {
            if (m_StageData.aMonIndex[i] == 0 || m_StageData.aMonIndex[i] == m_StageData.bossMonIndex)
                continue;
            
            // The post-increment gives the first icon slot 0, and the loop stops after the sixth
            // icon.
            make_StageIcon(MoneyType.Mon, m_StageData.aMonIndex[i], 0.9f, _stgCnt++, _stgUearn);

            if (_stgCnt >= 6)
                break;
        }
    }

    /// <summary>
    /// Gathers every reward icon in five groups and skips zero entries. It then sorts the list,
    /// lays it out in rows of three and sizes the scroll area to 100 units per row.
    /// </summary>
    void set_GetItemList()
    {
        int _itemCnt = 0;
        //조각
        for (int i = 0; i < m_StageData.aUnitPiece.Length; i++)
        {
            if (m_StageData.aUnitPiece[i] == 0 || m_StageData.aUnitPiece[i] == 0)
                continue;

            make_StageIcon(MoneyType.SoStn, m_StageData.aUnitPiece[i], 1, _itemCnt++);
        }

        //유니튼 승급
        for (int i = 0; i < m_StageData.aUpgradeUnitMat.Length; i++)
        {
            if (m_StageData.aUpgradeUnitMat[i] == 0 || m_StageData.aUpgradeUnitMat[i] == 0)
                continue;

            make_StageIcon(MoneyType.PmtMtr, m_StageData.aUpgradeUnitMat[i], 1, _itemCnt++);
        }

        //장비 재료
        for (int i = 0; i < m_StageData.aEquipmentMat.Length; i++)
        {
            if (m_StageData.aEquipmentMat[i] == 0 || m_StageData.aEquipmentMat[i] == 0)
                continue;

            make_StageIcon(MoneyType.UpMtr, m_StageData.aEquipmentMat[i], 1, _itemCnt++);
        }

        //재화
        for (int i = 0; i < m_StageData.aDropItemType.Length; i++)
        {
            // Drop types 3 and 0 are skipped. Each remaining drop type value is cast straight to
            // MoneyType and shown with index 0.
            if (m_StageData.aDropItemType[i] == 3 ||
                m_StageData.aDropItemType[i] == 0)
                continue;

            make_StageIcon((MoneyType)m_StageData.aDropItemType[i], 0, 1, _itemCnt++);
        }

        //기타 아이템
        for (int i = 0; i < m_StageData.aEtcItem.Length; i++)
        {
            if (m_StageData.aEtcItem[i] == 0)
                continue;

            make_StageIcon(MoneyType.EtcIt, m_StageData.aEtcItem[i], 1, _itemCnt++);
        }

        // Sorting happens before positioning, so each icon's grid slot follows the comparer's
        // order rather than the order the icons were added.
        m_aGetItemList.Sort(new ItemIconCompare(SortType.SoStone));

        for (int i = 0; i < m_aGetItemList.Count; i++)
        {
            m_aGetItemList[i].transform.localPosition = get_ItemIconPos(i, m_aGetItemList.Count);
        }

        // Row count rounded up. For example, 7 items give 3 rows and a content length of 300. An
        // empty list still gives 1 row, because -1 / 3 truncates to 0.
        int tmpLine = (m_aGetItemList.Count - 1) / 3 + 1;

        m_GetItemScroll.ContentLength = 100f * tmpLine;
    }

    /// <summary>
    /// Overload for reward icons, which are positioned later in set_GetItemList, so no layout total
    /// is needed.
    /// </summary>
    void make_StageIcon(MoneyType _type, int _idx, float _size, int _cnt)
    {
        make_StageIcon(_type, _idx, _size, _cnt, 0);
    }

    /// <summary>
    /// Creates an icon, fills it with the type and index, and files it under the monster or reward
    /// container. Only monster icons get a position here, from the slot and total. Reward icons are
    /// placed after sorting. Monster icons have their collider turned off. Soul-stone icons also
    /// get a one-shot effect scaled to 0.8.
    /// </summary>
    void make_StageIcon(MoneyType _type, int _idx, float _size, int _cnt, int _totalCnt)
    {
        Item_IconObj tmpIconData = UIManager.instance.MakeItemIconObj(m_EnemyTr, Vector3.zero);

        tmpIconData.set_IconData(_type, _idx);
        tmpIconData.hide_HaveNum(true);

        //collider 끌지 말지 여부
        tmpIconData.collideOn(_type != MoneyType.Mon);

        Transform tmpTr = tmpIconData.transform;

        switch (_type)
        {
            case MoneyType.Mon:
                tmpTr.parent = m_EnemyTr;
                tmpTr.localScale = new Vector3(_size, _size, 1);
                tmpTr.localPosition = get_MonIconPos(_cnt, _totalCnt);
                m_aEnemyList.Add(tmpIconData);
                tmpIconData.set_BossIcon(false);
                tmpIconData.set_MonTypeIcon();
                break;
            case MoneyType.SoStn:
            case MoneyType.PmtMtr:
            case MoneyType.UpMtr:
            case MoneyType.EtcIt:
                tmpTr.parent = m_GetItemTr;
                tmpTr.localScale = new Vector3(_size, _size, 1);
                m_aGetItemList.Add(tmpIconData);
                break;
            default:
                tmpTr.parent = m_GetItemTr;
                tmpTr.localScale = new Vector3(_size, _size, 1);
                m_aGetItemList.Add(tmpIconData);
                break;
        }

        if (_type == MoneyType.SoStn)
        {
            GameObject tmpEffObj = EffectManager.instance.addUIOneShotEffect("UI_Ch_Line_6", tmpTr, new Vector3(0, 0, -5));
            ParticleSize tmpEff = tmpEffObj.GetComponent<ParticleSize>();
            tmpEff.SetSize(0.8f);
        }
    }

    /// <summary>
    /// Places item slots in a single row 95 units apart starting at x = -155, whatever the type
    /// argument. Slot 2 lands at x = 35.
    /// </summary>
    Vector3 get_Position(MoneyType _type, int _cnt)
    {
        float _startX = -155;
        float _gapX = 105 - 10;

        float _towX = _startX + (_gapX * _cnt);

        return new Vector3(_towX, 0, -10);
    }

    /// <summary>
    /// Three-column grid with 100-unit steps from x = -100. The top row starts at y = -18 for one
    /// row, 32 for two rows and 60 for more. For example, slot 4 of 5 items gives 2 rows and a
    /// position of (0, -68).
    /// </summary>
    Vector3 get_ItemIconPos(int _cnt, int _totalCnt)
    {
        int _lineCnt = (_totalCnt - 1) / 3 + 1;

        int startX = -100;
        int startY = 60;

        int towX = (_cnt % 3) * 100;
        int towY = (_cnt / 3) * -100;

        if (_lineCnt == 1)
            startY = -18;
        else if (_lineCnt == 2)
            startY = 32;

        return new Vector3(startX + towX, startY + towY, 0);
    }

    /// <summary>
    /// Two columns at x = -42 and x = 42, with 90-unit rows. The top row starts at ((total - 1) /
    /// 2) * 90 / 2 in integer steps. With a total of 6, that starts at 90, so slot 3 lands at (42,
    /// 0).
    /// </summary>
    Vector3 get_MonIconPos(int _cnt, int _totalCnt)
    {
        int startX = -42;
        int startY = (_totalCnt - 1) / 2 * monIconHeiGap / 2;

        int towX = (_cnt % 2) * monIconWidGap;
        int towY = (_cnt / 2) * -monIconHeiGap;

        return new Vector3(startX + towX, startY + towY, 0);
    }


    /// <summary>
    /// Price of the next Elite entry reset for the given stage, looked up in the reset shop row by
    /// the number of resets already used.
    /// </summary>
    int get_EliteResetGobell(int _nStgIDX)
    {
        return TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt).get_ResetNum(UserMain.instance.EliteStgResetCnt(_nStgIDX));
    }


    /// <summary>
    /// Handles the start button and every auto-retry frame. Request stages go straight to
    /// StageStart without cost or limit checks. Tribe, Elite, Capture, Daily, Equip and TimeTower
    /// stages with no entries left show a refusal or reset popup. Everything else continues to
    /// StageStartUI. Each refusal path first stops auto-retry, because Update keeps calling this
    /// method while GameData.bAutoRetry is set.
    /// </summary>
    void TouchCmdBtn()
    {
        if (GameData.isRequestStage())
        {
            StageStart();
            return;
        }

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

            ShopTableData shopTable = TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt);

            // Resets are offered only from the shop row's openVIPLv upward. Below that level, a
            // VIP guide shows the required level.
            if (UserMain.instance.VIPLv < shopTable.openVIPLv)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], shopTable.openVIPLv)));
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
                // Confirmation showing the reset price and the resets left. resetPopResult
                // receives the answer.
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,
                    new PopupData(PopupType.Choise, null
                        , string.Format(TextData.PopUpText[90],
                        TextData.GlovalText[23], get_EliteResetGobell(m_StageData.stageIndex)
                        , TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite - UserMain.instance.EliteStgResetCnt(m_StageData.stageIndex)), resetPopResult));
            }

        }
        else if (m_StageData.dungeonType == DungeonType.CaptureDungeon && m_nLeftCount <= 0)
        {
            if (GameData.bAutoRetry)
                UIManager.instance.stop_AutoRetry();

            ShopTableData shopTable = TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset);

            if (UserMain.instance.VIPLv < shopTable.openVIPLv)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], shopTable.openVIPLv)));
            }
            else if (GuildManager.instance.rsCaptureCtn <= 0)
            {
                if (UserMain.instance.VIPLv >= TableDataManager.instance.MaxVIPLv)
                {
                    PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8], string.Format(TextData.StatInfoText[0], TextData.GuildUIText[121], TextData.GlovalText[24])
                        , (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn))));
                }
            }
            else
            {
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,
                    new PopupData(PopupType.Choise, null
                        , string.Format(TextData.PopUpText[114],
                        TextData.GuildUIText[121], TextData.UserPointText[(int)shopTable.resetType], get_CaptureResetPrice(),
                        GuildManager.instance.rsCaptureCtn), resetCapturePopResult));
            }
        }
        else
        {
            if (m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.TimeTower)
            {
                if (m_nLeftCount <= 0)
                {
                    if (GameData.bAutoRetry)
                        UIManager.instance.stop_AutoRetry();

                    PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                    return;
                }
            }
            StageStartUI();
        }
    }

    /// <summary>
    /// Resets already used are the VIP allowance minus the resets still available. For example, an
    /// allowance of 5 with 3 remaining gives 2 used, and the price is read for that count from the
    /// capture reset shop row.
    /// </summary>
    int get_CaptureResetPrice()
    {
        int nResetCount = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn;
        return TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset).get_ResetNum(nResetCount);
    }

    /// <summary>
    /// Sends the capture reset request only on Yes and only if the player holds enough of the shop
    /// row's reset currency.
    /// </summary>
    void resetCapturePopResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
        {
            if (UserMain.instance.checkPlayerPoint(TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset).resetType, get_CaptureResetPrice()))
            {
                NetManager.instance.Send_RsOcptCnt(receiveCaptureCntResetDel);
            }
        }
    }

    /// <summary>
    /// Sends the Elite reset request only on Yes and only if the player holds enough GoBell for the
    /// current reset price.
    /// </summary>
    void resetPopResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
        {
            if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, get_EliteResetGobell(m_StageData.stageIndex)))
            {
                NetManager.instance.SendEliteEnterReset(m_StageData.stageIndex, receiveCntResetDel);
            }
        }
    }

    /// <summary>
    /// Applies the server's new balance for the spent currency and the new day and reset counts. It
    /// then recomputes the entry count before the buttons, because set_BotBtn reads m_nLeftCount.
    /// </summary>
    void receiveCaptureCntResetDel(Dictionary<string, object> _pData)
    {
        MoneyType _type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData);
        UserMain.instance.updateSeverPoint(_type, JsonDecode.toLong(JsonKey.ItNum, _pData));
        GuildManager.instance.dayCaptureCtn = JsonDecode.toInt(JsonKey.OcptCnt, _pData);
        GuildManager.instance.rsCaptureCtn = JsonDecode.toInt(JsonKey.RsOcptCnt, _pData);
        set_LimitEnterText();
        set_BotBtn();
    }

    /// <summary>
    /// Lets UserMain apply the server's Elite entry data, then refreshes the entry count before the
    /// buttons.
    /// </summary>
    void receiveCntResetDel(Dictionary<string, object> _pData)
    {
        UserMain.instance.reset_ElitStageEnterCount(m_StageData.stageIndex, _pData);
        set_LimitEnterText();
        set_BotBtn();
    }

    /// <summary>
    /// Checks the bell cost first, silently refusing and stopping auto-retry when it is short. It
    /// then blocks limited types that have no entries left before starting the stage.
    /// </summary>
    void StageStartUI()
    {
        if (!UserMain.instance.checkPlayerPoint(MoneyType.WtBell, m_StageData.needPoint))
        {
            if (GameData.bAutoRetry)
                UIManager.instance.stop_AutoRetry();
            return;
        }

        if (m_StageData.dungeonType == DungeonType.Elite || m_StageData.dungeonType == DungeonType.CaptureDungeon)
        {
            if (m_nLeftCount <= 0)
            {
                if (GameData.bAutoRetry)
                    UIManager.instance.stop_AutoRetry();

                PopUpManager.instance.addTimePopDialog(TextData.StageUIText[26]);
                return;
            }
        }
        if (m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.TimeTower)
        {
            if (m_nLeftCount <= 0)
            {
                PopUpManager.instance.addTimePopDialog(TextData.StageUIText[26]);
                return;
            }
        }

        StageStart();
    }

    /// <summary>
    /// Popup callback that starts the stage only on Yes.
    /// </summary>
    void receiveStartResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
        {
            StageStart();
        }
    }

    /// <summary>
    /// Closes this panel and opens party setup. Elite, Daily, Equip, TimeTower, Capture and Tribe
    /// stages use the Elite setup menu, and every other type uses the Normal one.
    /// </summary>
    void StageStart()
    {
        UIManager.instance.Dismiss_UI();
        UI_InfoType tmpType = UI_InfoType.NormalStageSetPartyEnter;

        switch (m_StageData.dungeonType)
        {
            case DungeonType.Elite:
            case DungeonType.Daily:
            case DungeonType.Equip:
            case DungeonType.TimeTower:
            case DungeonType.CaptureDungeon:
            case DungeonType.TribeDungeon:
                tmpType = UI_InfoType.EliteStageSetPartyEnter;
                break;
            default:
                break;
        }

        UIManager.instance.addUIMenu(tmpType);
    }

    /// <summary>
    /// Single sweep. It requires the first Normal world to be cleared. Elite and Capture stages
    /// with no entries left go to the reset flow in TouchCmdBtn. Daily, Equip and TimeTower stages
    /// with none left are refused. Otherwise one sweep runs if the player can pay one run's bells
    /// and one ticket.
    /// </summary>
    void SweepUI()
    {
        if (!UserMain.instance.check_1WorldClear(DungeonType.Normal))
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[50]);
            return;
        }

        if (m_StageData.dungeonType == DungeonType.Elite || m_StageData.dungeonType == DungeonType.CaptureDungeon)
        {
            if (m_nLeftCount <= 0)
            {
                TouchCmdBtn();
                return;
            }
        }
        else if (m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.TimeTower)
        {
            if (m_nLeftCount <= 0)
            {
                PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                return;
            }
        }

        if (UserMain.instance.checkPlayerPoint(MoneyType.WtBell, m_StageData.needPoint) && check_ClearTkCount(1))
            Call_SweepUI(1);
    }

    void SweepUI10()
    {
        // Affordability is checked for at least one run, so a computed count of 0 still needs the
        // cost of a single run.
        int tmpSenterCount = m_EnterSweepCount == 0 ? 1 : m_EnterSweepCount;

        if (!UserMain.instance.check_1WorldClear(DungeonType.Normal))
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[50]);
            return;
        }

        // Multi-sweep also needs the VIP level's open10Sweep flag.
        if (!TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).open10Sweep)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(TextData.PopUpText[61]));
            return;
        }
        if (m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.TimeTower)
        {
            if (m_nLeftCount <= 0)
            {
                PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                return;
            }
        }

        // For example, a cost of 6 bells and 3 runs needs 18 bells and 3 clear tickets.
        if (UserMain.instance.checkPlayerPoint(MoneyType.WtBell, m_StageData.needPoint * tmpSenterCount)
            && check_ClearTkCount(tmpSenterCount))
            Call_SweepUI(m_EnterSweepCount);
    }

    /// <summary>
    /// Popup callback that sweeps, on Yes, the run count passed in as the parameter.
    /// </summary>
    void UseGoBellSweepResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            Call_SweepUI((int)_param);
        }
    }

    bool check_ClearTkCount(int _useCount)
    {
        return UserMain.instance.checkPlayerPoint(MoneyType.ClrTk, _useCount);
    }

    /// <summary>
    /// Stores the ticket count before the sweep result menu opens. For Daily, Equip and TimeTower
    /// stages it also writes the remaining entries minus the runs used into UserMain's per-world
    /// counts. For example, 5 left and 2 runs store 3.
    /// </summary>
    void Call_SweepUI(int _ticketNum)
    {
        //안쪽에서 클리어 티켓값을 사용하기위해
        GameData.UseTicketNum = _ticketNum;

        UIManager.instance.addUIMenu(UI_InfoType.ResultSweep);

        if (m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.Daily || m_StageData.dungeonType == DungeonType.TimeTower)
        {
            // 각월드별 남은 횟수 체크 설정

            if (m_StageData.dungeonType == DungeonType.Equip || m_StageData.dungeonType == DungeonType.Daily)
            {
                StageData data;
                // Visits the world numbers 1, 9, 17 and onward, up to 64 of them, and stops at the
                // first one with no world table row. Each existing world gets the same reduced
                // count.
                for (int i = 0; i < 64; i++)
                {
                    int tmpworld = i * 8 + 1;
                    data = new StageData(m_StageData.dungeonType, tmpworld, 0);
                    if (TableDataManager.instance.get_WorldTableData(data.worldIndex) != null)
                    {
                        data = new StageData(m_StageData.dungeonType, tmpworld, 0);
                        UserMain.instance.set_DungeonEnterCount(data.dungeonType, data.worldIndex, m_nLeftCount - GameData.UseTicketNum);
                    }
                    else
                        break;
                }
            }
            else
            {
                // 11-8 == 12-1
                StageData stageData = new StageData(m_StageData.stageIndex);
                // TimeTower stages rebuild the StageData with the world number lowered by one,
                // keeping the stage number, before storing the count under that world index.
                stageData = new StageData(stageData.dungeonType, stageData.worldNum - 1, stageData.stageNum);
                UserMain.instance.set_DungeonEnterCount(stageData.dungeonType, stageData.worldIndex, m_nLeftCount - GameData.UseTicketNum);
            }
        }
    }

    /// <summary>
    /// While auto-retry is on, every frame behaves like a start-button press until a refusal path
    /// stops auto-retry.
    /// </summary>
    void Update()
    {
        if (GameData.bAutoRetry)
        {
            TouchCmdBtn();
        }
    }

    /// <summary>
    /// Shows the request button only for Normal, Elite and Tribe stages that have fewer than three
    /// stars, excluding Normal world 1. It then moves and resizes the entry-count panel to fit: y =
    /// -180 and height 55 with the button, y = -208 and height 70 without it.
    /// </summary>
    void reset_RequestBtn()
    {
        if (m_RequestBtn == null) return;
        
        bool isRequest = true;

        if (m_StageData == null)
            isRequest = false;
        else
        {
            switch (m_StageData.dungeonType)
            {
                case DungeonType.Normal:
                case DungeonType.Elite:
                case DungeonType.TribeDungeon:
                    break;
                default:
                    isRequest = false;
                    break;
            }

            if (UserMain.instance.get_StageStarNum(m_StageData.stageIndex) >= 3)
                isRequest = false;

            //튜토걸려있으면 안보여줌
            if (m_StageData.dungeonType == DungeonType.Normal && m_StageData.worldNum == 1)
                isRequest = false;
        }


        m_RequestBtn.gameObject.SetActive(isRequest);

        if (m_LeftCountObjBack != null)
        {
            if (isRequest)
            {
                m_LeftCountObjBack.transform.localPosition = new Vector3(87, -180, -1);
                m_LeftCountObjBack.dimensions = new Vector2(160, 55);
            }
            else
            {
                m_LeftCountObjBack.transform.localPosition = new Vector3(87, -208, -1);
                m_LeftCountObjBack.dimensions = new Vector2(160, 70);
            }
        }
    }


    /// <summary>
    /// Requires player level REQ_POSSIBLE_LV. If the player already has a request, it offers to
    /// move to the request screen. Otherwise it shows a price popup with the world's requestPrice,
    /// answered by RequestPopResult.
    /// </summary>
    void RequestBtnUI()
    {
        if (UserMain.instance.playerLv < DefineClass.REQ_POSSIBLE_LV)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4], DefineClass.REQ_POSSIBLE_LV));
            return;
        }


        if (UserMain.instance.isMyRequestData())
        {
            PopupData _popdata = new PopupData(PopupType.Choise, null, TextData.FormatText(TextData.StatInfoText[20], TextData.RequestText[6], TextData.RequestText[4]), MoveRequestPopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, _popdata);
        }
        else
        {
            PopupData _popdata = new PopupData(PopupType.Choise, null, TextData.RequestText[2], RequestPopResult);
            _popdata.set_Object(TableDataManager.instance.get_WorldTableData(m_StageData.stageData.worldIndex).requestPrice);
            PopUpManager.instance.addPopDialog(PopUpUI.PricePopControl, _popdata);
        }
    }


    /// <summary>
    /// Uploads the request on Yes only when the player holds the world's request price. The two
    /// handlers passed along receive the reply and its result code.
    /// </summary>
    void RequestPopResult(PopResult _result, object _param)
    {
        GetItemData _itemData = TableDataManager.instance.get_WorldTableData(m_StageData.stageData.worldIndex).requestPrice;

        bool enableFight = _result == PopResult.Yes;

        if (enableFight && UserMain.instance.checkPlayerPoint(_itemData.itemIconType, (int)_itemData.itemCount))
            NetManager.instance.Send_SetReqBrd(m_StageData.stageIndex, Receive_RequestUpload, Receive_RequestUploadResultCode);
    }

    void Receive_RequestUploadResultCode(Dictionary<string, object> _data)
    {
        int _resultCode = JsonDecode.toInt(JsonKey.ResultCode, _data);

        switch ((RequestResultState)_resultCode)
        {
            case RequestResultState.SameTypeItemRequest:
                break;
            case RequestResultState.SameWorldItemRequest:
                break;
            default:
                break;
        }

        return;
    }

    /// <summary>
    /// Applies the item changes the server returns and stores the new request info. It then offers
    /// to move to the request screen and broadcasts the stored request's stage index over the
    /// socket.
    /// </summary>
    void Receive_RequestUpload(Dictionary<string, object> _data)
    {
        UserMain.instance.Receive_CommonGetItem(_data, null);
        Dictionary<string, object> _reqInfo = JsonDecode.toDic(JsonKey.UserReqInfos, _data);

        UserMain.instance.set_MyRequestData(_reqInfo);
        PopupData _popdata = new PopupData(PopupType.Choise, null, TextData.FormatText(TextData.StatInfoText[20], TextData.RequestText[3], TextData.RequestText[4]), MoveRequestPopResult);
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, _popdata);

        NetSockets.instance.Send_DGN_SUPOORT_REQUEST(UserMain.instance.myRequestData.stgIdx);
    }

    /// <summary>
    /// On Yes, closes this panel and opens the request screen.
    /// </summary>
    void MoveRequestPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.StgRequestUI);
        }
    }
}
