/*
 * Shows the guild boss raid screen, which switches between two phases: before the raid, a list of
 * bosses to pick as the next target, and during the raid, a damage ranking with a countdown and an
 * enter button. Raid data is fetched once in BringIn, and its response sets m_bInit, so Update
 * does nothing until that data has arrived. Each second Update either refreshes the countdown or,
 * when the raid phase has flipped, moves the raid state on and calls refresh_UI. Stage-change
 * requests go to the server, and their responses write the returned stage back into the shared
 * GuildRaidData before the UI is redrawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_GuildBossRaidRH : UIBase
{
    public GameObject m_BattleTimeObj;
    public GameObject m_WaitTimeObj;
    public TextMesh m_GuildBattlePoint;
    public TextLabel m_SelectBossInfoText;
    public TextMesh m_OpenWaitText;
    public TextMesh m_OpenWaitTimeText;
    public TextMesh m_BattleLeftTimeText;
    public GameObject m_EnterTextObj;
    public EasyFontTextMesh m_RaidRewardWaitText;

    public tk2dUIScrollableArea m_ScrollArea;
    public Transform m_ScrollTr;

    public tk2dUIItem m_WeekRewardBtn;
    public tk2dSprite m_TitleTextSp;
    public GameObject m_GuildBattlePointObj;
    public tk2dUIItem m_YesterDayRankBtn;
    public tk2dUIItem m_RewardBtn;
    public tk2dUIItem m_BossRaidInfoBtn;
    public tk2dUIItem m_StartBtn;

    public SelectBossInfoWindow m_SelectBossInfoWindow;
    public BossRaidEnterInfoWindow m_BossRaidEnterInfoWindow;
    public BossRaidUpgradeWindow m_BossRaidUpgradeWindow;

    /// <summary>
    /// Damage-row prefab, loaded on first use; while it is null, make_ListUI builds the damage
    /// rows, and once it is set it only reuses them.
    /// </summary>
    UnityEngine.Object m_pDmgListObj = null;

    List<BossRaidDmgListItem> m_BossDmgList = new List<BossRaidDmgListItem>();
    /// <summary>
    /// Row layout: the first row sits at y 143 and each next row is 119 lower.
    /// </summary>
    int DMGLIST_START_Y = 143;
    int DMGLIST_GAP_Y = 119;

    /// <summary>
    /// Boss-row prefab; it acts as the same built-once marker for the boss list as m_pDmgListObj
    /// does for the damage list.
    /// </summary>
    UnityEngine.Object m_pBossListObj = null;

    List<BossRaidSelectListItemRH> m_BossList = new List<BossRaidSelectListItemRH>();
    /// <summary>
    /// First boss row sits at y 140, and each next row is 128 lower.
    /// </summary>
    int BOSSLIST_START_Y = 140;
    int BOSSLIST_GAP_Y = 128;

    /// <summary>
    /// Shared position for new rows; only y is ever set, so x and z stay 0.
    /// </summary>
    Vector3 m_vListPos = Vector3.zero;

    /// <summary>
    /// Stage the player asked to switch to, kept so receive_BldAlcSetRaidStg can compare it with
    /// the stage the server sends back.
    /// </summary>
    int m_nChangeStageIndex;
    TimeSpan m_LeftTimeSpan;
    int totalHour;

    GuildManager m_pGuild;
    private GuildManager guild
    {
        get { return m_pGuild; }
    }

    /// <summary>
    /// Raid phase as last seen by this UI; refresh_UI and Update compare it with
    /// check_GuildRaidTime() to notice when the phase flips.
    /// </summary>
    bool m_bGuildRaidTime;

    GuildRaidData m_GuildRaidData;
    private GuildRaidData guildRaidData
    {
        get { return m_GuildRaidData; }
    }

    /// <summary>
    /// m_fRunTime collects frame time so that Update's body runs about once per m_fCheckTime
    /// seconds.
    /// </summary>
    float m_fRunTime;
    float m_fCheckTime = 1f;

    void Start()
    {
        m_YesterDayRankBtn.OnClick += YesterDayRankUI;
        m_RewardBtn.OnClick += RewardUI;
        m_BossRaidInfoBtn.OnClick += BossRaidInfoUI;
        m_StartBtn.OnClick += StartBtnUI;
        m_WeekRewardBtn.OnClick += WeekRewardUI;
    }
    public override void Save_UI()
    {
        base.Save_UI();
        // Registers this screen in the save queue under its own info type, with no extra list
        // state.
        m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }
    private void Update()
    {
        if (m_bInit == false) { return; }

        m_fRunTime += Time.deltaTime;
        if (m_fRunTime >= m_fCheckTime)
        {
            // Subtracting instead of zeroing keeps the leftover time, so ticks do not drift.
            m_fRunTime -= m_fCheckTime;

            // 레이드 시간이 변경되었을 경우
            if (m_pGuild.guildRaidData.check_GuildRaidTime() != m_bGuildRaidTime)
            {
                // 레이드 시작(오픈 스테이지 지정)
                if (m_bGuildRaidTime == false)
                {
                    // The raid has just opened, so the boss chosen beforehand (SetStgIdx) becomes
                    // the boss being fought, and the previous damage ranking is cleared.
                    m_pGuild.guildRaidData.set_OpenStageIndex(m_pGuild.guildRaidData.SetStgIdx);
                    m_pGuild.guildRaidData.reset_DmgList();
                }
                // 레이드 종료(시작, 종료 시간 변경)
                else
                {
                    // The raid has just ended, so both bounds move forward one day; the countdown
                    // then runs toward the next day's start.
                    m_pGuild.guildRaidData.raidStartTime = m_pGuild.guildRaidData.raidStartTime.AddHours(24);
                    m_pGuild.guildRaidData.raidEndTime = m_pGuild.guildRaidData.raidEndTime.AddHours(24);
                }

                // refresh_UI stores the new phase and, because it differs from the old one,
                // rebuilds the list for that phase.
                refresh_UI();
            }
            else { update_LeftTime(); }
        }
    }

    /// <summary>
    /// Writes the countdown to the raid's end while the raid runs, or to its start otherwise. Hours
    /// come from TotalHours, so a span of 26h 5m 3s shows 26 hours rather than wrapping at a day.
    /// Hours below 10 use TimeNumFormat like minutes and seconds, and larger hours are printed as
    /// plain numbers.
    /// </summary>
    void update_LeftTime()
    {
        if (m_bGuildRaidTime)
        {
            m_LeftTimeSpan = guildRaidData.raidEndTime - TimeManager.instance.Now;
            totalHour = (int)m_LeftTimeSpan.TotalHours;
            m_BattleLeftTimeText.text = TextData.FormatText(TextData.TimeInfoText,
                    totalHour < 10 ? totalHour.ToString(TextData.TimeNumFormat) : totalHour.ToString(),
                    m_LeftTimeSpan.Minutes.ToString(TextData.TimeNumFormat),
                    m_LeftTimeSpan.Seconds.ToString(TextData.TimeNumFormat));

            // The check runs only while the enter text is still shown; once it switches to the
            // reward-wait message, this block is skipped on later ticks.
            if (m_EnterTextObj.activeSelf == true)
            {
                bool bRewardWaitTime = guildRaidData.check_GuildRaidWaitRewardTime();
                if (bRewardWaitTime == true)
                {
                    m_EnterTextObj.SetActive(false);
                    m_RaidRewardWaitText.gameObject.SetActive(true);
                    m_RaidRewardWaitText.Text = TextData.GuildUIText[93];
                    m_StartBtn.enabled = false;
                }
            }
        }
        else
        {
            m_LeftTimeSpan = guildRaidData.raidStartTime - TimeManager.instance.Now;
            totalHour = (int)m_LeftTimeSpan.TotalHours;
            m_OpenWaitTimeText.text = TextData.FormatText(TextData.TimeInfoText,
                    totalHour < 10 ? totalHour.ToString(TextData.TimeNumFormat) : totalHour.ToString(),
                    m_LeftTimeSpan.Minutes.ToString(TextData.TimeNumFormat),
                    m_LeftTimeSpan.Seconds.ToString(TextData.TimeNumFormat));
        }
    }// update_LeftTime.

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.hide_BotBtn(true);

        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        // GuildManager.instance is cached on the first BringIn, because Update and the list code
        // read m_pGuild directly.
        if (m_pGuild == null) { m_pGuild = GuildManager.instance; }

        // Raid info is requested only until the first response arrives, so reopening the screen
        // reuses the data already loaded.
        if (m_bInit == false) { NetManager.instance.SendGetGuildRaidInfo(reciveGuildRaidData); }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        Release();
    }

    /// <summary>
    /// Frees every list row and the three child windows and empties both lists. The prefab fields
    /// keep their values.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < m_BossList.Count; i++) { m_BossList[i].Release(); }
        for (int i = 0; i < m_BossDmgList.Count; i++) { m_BossDmgList[i].Release(); }

        m_BossList.Clear();
        m_BossDmgList.Clear();

        m_SelectBossInfoWindow.Release();
        m_BossRaidEnterInfoWindow.Release();
        m_BossRaidUpgradeWindow.Release();
    }

    void reciveGuildRaidData(Dictionary<string, object> _pData)
    {
        // Setting m_bInit here, before the UI is built, lets Update start ticking from the next
        // frame.
        m_bInit = true;

        // The raw response is parsed into GuildManager first, and this screen then keeps a
        // reference to the resulting GuildRaidData.
        GuildManager.instance.set_GuildRaidData(_pData);
        m_GuildRaidData = GuildManager.instance.guildRaidData;

        init();
        m_SelectBossInfoWindow.init();

        update_LeftTime();
    }

    void init()
    {
        m_GuildBattlePoint.text = TextData.FormatText(TextData.StatInfoText[20], TextData.GuildUIText[13], guild.myGuildData.totalBattlePoint);
        m_SelectBossInfoText.text = TextData.GuildUIText[28];
        m_OpenWaitText.text = TextData.GuildUIText[31];

        // Storing the phase before refresh_UI means refresh_UI sees no change and does not build
        // the list a second time after make_ListUI below.
        m_bGuildRaidTime = guild.guildRaidData.check_GuildRaidTime();

        make_ListUI();

        int nIndex = 0;
        // During the raid the boss being fought (OpenStgIdx) is shown; otherwise the boss chosen
        // for the next raid (SetStgIdx) is shown.
        if (m_bGuildRaidTime == true) { nIndex = guildRaidData.OpenStgIdx; }
        else { nIndex = guildRaidData.SetStgIdx; }
        GuildRaidTableData pTableData = TableDataManager.instance.get_GuildRaidTableData(nIndex);

        m_SelectBossInfoWindow.init();
        m_SelectBossInfoWindow.set_Boss(guildRaidData, pTableData);

        m_BossRaidUpgradeWindow.init(BossUpgradeEventDel);
        m_BossRaidUpgradeWindow.set_Boss(guildRaidData, pTableData);

        refresh_UI();
    }

    /// <summary>
    /// Both lists share m_ScrollTr, so the list for the other phase is hidden. The first call for a
    /// phase instantiates its rows, and later calls only reactivate and refresh them.
    /// </summary>
    private void make_ListUI()
    {
        if (m_bGuildRaidTime == true)
        {
            for (int i = 0; i < m_BossList.Count; i++) { m_BossList[i].gameObject.SetActive(false); }

            if (m_pDmgListObj == null)
            {
                m_pDmgListObj = Resources.Load("UI_RH/ListItem/BossRaidDmgListItem");
                for (int i = 0; i < guildRaidData.RaidDmgRankList.Count; i++)
                {
                    make_GuildDmgListItem(i, guildRaidData.RaidDmgRankList[i].Rank, guildRaidData.RaidDmgRankList[i].Damage, guildRaidData.RaidDmgRankList[i].UserID);
                }
            }
            else
            {
                for (int i = 0; i < m_BossDmgList.Count; i++)
                {
                    m_BossDmgList[i].gameObject.SetActive(true);
                    m_BossDmgList[i].refresh_Item();
                }
            }

            // Scroll length is rows times gap plus 10; for example, 4 damage rows give 4*119+10 =
            // 486.
            m_ScrollArea.ContentLength = m_BossDmgList.Count * DMGLIST_GAP_Y + 10;
        }
        else
        {
            for (int i = 0; i < m_BossDmgList.Count; i++) { m_BossDmgList[i].gameObject.SetActive(false); }

            if (m_pBossListObj == null)
            {
                m_pBossListObj = Resources.Load("UI_RH/ListItem/BossRaidSelectListItemRH");

                var pEnumerDic = TableDataManager.instance.Dic_GuildRaidTableData.GetEnumerator();

                // i counts only the accepted entries, so the rows stay evenly spaced even when
                // table entries are skipped.
                int i = 0;
                while (pEnumerDic.MoveNext())
                {
                    StageData stageDataJin = new StageData(pEnumerDic.Current.Value.StgIDX);
                    // Only guild raid entries whose stage belongs to a world of dungeon type
                    // RaidBoss get a row.
                    if (TableDataManager.instance.get_WorldTableData(stageDataJin.worldIndex).dungeonType == DungeonType.RaidBoss)
                    {
                        make_GuildBossListItem(i++, m_pGuild.guildRaidData, pEnumerDic.Current.Value, BossSelectEventDel);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_BossList.Count; i++)
                {
                    m_BossList[i].gameObject.SetActive(true);
                    m_BossList[i].refresh_Item();
                }
            }

            m_ScrollArea.ContentLength = m_BossList.Count * BOSSLIST_GAP_Y + 10;
        }
    }

    /// <summary>
    /// Maps the currently chosen stage to its JinRaidBoss counterpart with the same world and stage
    /// numbers, and reads that stage's point cost and boss. The confirmation popup opens only if
    /// the player has that many GoBell; otherwise this method opens nothing.
    /// </summary>
    private void BossUpgradeEventDel()
    {
        StageData stageData = new StageData(guildRaidData.SetStgIdx);

        StageData stageDataJinRaid = new StageData(DungeonType.JinRaidBoss, stageData.worldNum, stageData.stageNum);  

        int nNeedPoint = TableDataManager.instance.get_StageTableData(stageDataJinRaid.stageIndex).needPoint;
        int nBossIndex = TableDataManager.instance.get_GuildRaidTableData(stageDataJinRaid.stageIndex).BossMonIdx;

        if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, nNeedPoint) == true)
        {
            PopupData pData = new PopupData(PopupType.Choise, string.Empty, TextData.FormatText(TextData.GuildUIText[95], nNeedPoint, TableDataManager.instance.get_UnitTable(nBossIndex).name), JinOpenPopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, pData);
        }
    }

    /// <summary>
    /// '진'출현 팝업 결과
    /// </summary>
    /// <param name="_result">팝업 버튼 ResultType</param>
    /// <param name="_param">null</param>
    private void JinOpenPopResult(PopResult _result, System.Object _param)
    {
        if (_result == PopResult.Yes)
        {
            StageData stageData = new StageData(guildRaidData.SetStgIdx);

            StageData stageDataJinRaid = new StageData(DungeonType.JinRaidBoss, stageData.worldNum, stageData.stageNum);

            // Asks the server to replace the current target (SetStgIdx) with its Jin counterpart;
            // receive_ResultCode handles a failure code.
            NetManager.instance.Send_GuildRaidTarget(stageDataJinRaid.stageIndex, stageData.stageIndex, receive_BldAlcSetRaidStgJin, receive_ResultCode);
        }
    }

    void receive_BldAlcSetRaidStgJin(Dictionary<string, object> _data)
    {
        int nSetStgIdx = 0;
        long nRaidUserID = 0;
        JsonDecode.Decode(ref nSetStgIdx, JsonKey.SetStgIdx, _data);
        JsonDecode.Decode(ref nRaidUserID, JsonKey.RaidUserID, _data);

        //재화
        int nMoneyType = 0;
        long nMoneyAmount = 0;

        JsonDecode.Decode(ref nMoneyType, JsonKey.ItTp, _data);
        JsonDecode.Decode(ref nMoneyAmount, JsonKey.ItNum, _data);

        // The expected Jin stage is computed from SetStgIdx before it is overwritten below; after
        // that assignment this comparison could no longer be made.
        StageData orgStageData = new StageData(guildRaidData.SetStgIdx);
        StageData stageDataJinRaid = new StageData(DungeonType.JinRaidBoss, orgStageData.worldNum, orgStageData.stageNum);

        UserMain.instance.updateSeverPoint((MoneyType)nMoneyType, nMoneyAmount);

        guildRaidData.SetStgIdx = nSetStgIdx;
        guildRaidData.JinUserID = nRaidUserID;
        // If the server set a stage other than the requested Jin stage, a notice is shown: text 96
        // if the stage it set is itself a Jin stage, text 97 otherwise. If the stages match, the
        // Jin effect and success sound play.
        if (stageDataJinRaid.stageIndex != nSetStgIdx)
        {
            StageData stageData = new StageData(TableDataManager.instance.get_GuildRaidTableData(guildRaidData.SetStgIdx).StgIDX);
            if (stageData.dungeonType == DungeonType.JinRaidBoss)
            {
                PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[96]);
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[97]);
            }
        }
        else
        {
            EffectManager.instance.addUIOneShotEffect("UI_Jin_Boss", m_SelectBossInfoWindow.m_EffectTr, Vector3.zero);
            SoundManager.instance.playFxSound(SoundIndex.successSound);
        }
        refresh_UI();
    }

    /// <summary>
    /// Only rows in the Change state trigger anything. Only a leader or sub-leader sends the change
    /// request, and other members get a notice instead.
    /// </summary>
    private void BossSelectEventDel(UnityEngine.Object _obj)
    {
        BossRaidSelectListItemRH pItem = (BossRaidSelectListItemRH)_obj;

        BossRaidBtnState eBtnState = pItem.btnState;
        switch (eBtnState)
        {
            case BossRaidBtnState.Change:

                // 변경 스테이지 인덱스
                m_nChangeStageIndex = pItem.raidTableData.StgIDX;
                // 길드장, 부길드장 일 경우
                if (guild.myGuildData.isLeader == true || guild.myGuildData.isSubLeader == true)
                {
                    NetManager.instance.Send_GuildRaidTarget(m_nChangeStageIndex, guildRaidData.SetStgIdx, receive_BldAlcSetRaidStg, receive_ResultCode);
                }
                // 길드장, 부길드장이 아닐경우 팝업
                else { PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[49]); }
                break;
            default: Debug.LogError("Other State:" + pItem.btnState); break;
        }
    }

    /// <summary>
    /// Redraws the screen from the current GuildRaidData. The old phase flag is saved first so that
    /// the list is rebuilt only when the phase has actually flipped since the last refresh.
    /// </summary>
    private void refresh_UI()
    {
        bool bGuildRaidChange = m_bGuildRaidTime;

        m_bGuildRaidTime = guildRaidData.check_GuildRaidTime();
        m_BattleTimeObj.SetActive(m_bGuildRaidTime);
        m_WaitTimeObj.SetActive(!m_bGuildRaidTime);

        int nIndex = guildRaidData.check_GuildRaidTime() == true ? guildRaidData.OpenStgIdx : guildRaidData.SetStgIdx;
        GuildRaidTableData pTableData = TableDataManager.instance.get_GuildRaidTableData(nIndex);

        m_SelectBossInfoWindow.set_Boss(guildRaidData, pTableData);
        m_BossRaidUpgradeWindow.set_Boss(guildRaidData, pTableData);
        m_BossRaidEnterInfoWindow.set_EnterCount(guildRaidData.RaidEnterMemCnt);

        if (bGuildRaidChange != m_bGuildRaidTime)
        {
            make_ListUI();
        }
        // The title sprite is picked by phase: image 226 during the raid and 125 before it.
        m_TitleTextSp.SetSprite(TextData.FormatText(TextData.ImageText, m_bGuildRaidTime == true ? 226 : 125));
        m_SelectBossInfoText.gameObject.SetActive(!m_bGuildRaidTime);
        m_SelectBossInfoText.ProcessText();

        m_GuildBattlePointObj.SetActive(!m_bGuildRaidTime);

        if (m_bGuildRaidTime == true)
        {
            // Inside the raid window, the reward-wait period replaces the enter prompt and
            // disables the start button; otherwise the prompt and the button are restored.
            if (m_GuildRaidData.check_GuildRaidWaitRewardTime() == true)
            {
                m_EnterTextObj.SetActive(false);
                m_RaidRewardWaitText.gameObject.SetActive(true);
                m_RaidRewardWaitText.Text = TextData.GuildUIText[93];
                m_StartBtn.enabled = false;
            }
            else
            {
                m_EnterTextObj.gameObject.SetActive(true);
                m_RaidRewardWaitText.gameObject.SetActive(false);
                m_StartBtn.enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < m_BossList.Count; i++)
            {
                if (m_BossList[i] != null)
                {
                    m_BossList[i].refresh_Item();
                }
            }
        }

        if (m_BossRaidEnterInfoWindow != null)
        {
            m_BossRaidEnterInfoWindow.init(guildRaidData.RaidEnterMemCnt);
        }
    }

    /// <summary>
    /// Logs and redraws from the locally held data, so the screen shows the state as it was before
    /// the failed request.
    /// </summary>
    private void receive_ResultCode(Dictionary<string, object> _data)
    {
        Debug.LogError("receive_ResultCode");
        refresh_UI();
    }

    private void receive_BldAlcSetRaidStg(Dictionary<string, object> _data)
    {
        int nSetStgIdx = 0;
        long nRaidUserID = 0;
        JsonDecode.Decode(ref nSetStgIdx, JsonKey.SetStgIdx, _data);
        JsonDecode.Decode(ref nRaidUserID, JsonKey.RaidUserID, _data);
        // 변경 스테이지 인덱스 비교후
        if (m_nChangeStageIndex == nSetStgIdx)
        {
            m_GuildRaidData.SetStgIdx = nSetStgIdx;
            m_GuildRaidData.JinUserID = nRaidUserID;

            refresh_UI();
        }
        else
        {
            m_GuildRaidData.SetStgIdx = nSetStgIdx;
            m_GuildRaidData.JinUserID = nRaidUserID;
            refresh_UI();

            StageData stageData = new StageData(TableDataManager.instance.get_GuildRaidTableData(m_GuildRaidData.SetStgIdx).StgIDX);
            if (stageData.dungeonType == DungeonType.JinRaidBoss)
            {
                PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[96]);
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[97]);
            }
        }
    }// receive_BldAlcSetRaidStg.

    private void make_GuildDmgListItem(int _nIndex, int _nRank, int _dmg, long _userID)
    {
        GameObject pObj = Instantiate(m_pDmgListObj) as GameObject;
        pObj.transform.parent = m_ScrollTr;
        pObj.transform.localScale = Vector3.one;

        // For example, index 2 gives y = 143 - 2*119 = -95.
        m_vListPos.y = DMGLIST_START_Y + (_nIndex * -DMGLIST_GAP_Y);
        pObj.transform.localPosition = m_vListPos;

        BossRaidDmgListItem pUI = pObj.GetComponent<BossRaidDmgListItem>();
        pUI.set_ListItem(_nRank, _dmg, _userID);

        m_BossDmgList.Add(pUI);
    }

    private void make_GuildBossListItem(int _nIndex, GuildRaidData _raidData, GuildRaidTableData _pData, Delegate_Object _del)
    {
        GameObject pObj = Instantiate(m_pBossListObj) as GameObject;
        pObj.transform.parent = m_ScrollTr;
        pObj.transform.localScale = Vector3.one;

        // For example, index 1 gives y = 140 - 128 = 12.
        m_vListPos.y = BOSSLIST_START_Y + (_nIndex * -BOSSLIST_GAP_Y);
        pObj.transform.localPosition = m_vListPos;

        BossRaidSelectListItemRH pScript = pObj.GetComponent<BossRaidSelectListItemRH>();
        pScript.init(_del);
        pScript.set_Boss(_raidData, _pData);

        m_BossList.Add(pScript);
    }

    void WeekRewardUI() { UIManager.instance.addUIMenu(UI_InfoType.GuildBossWeekRankInfo); }

    /// <summary>
    /// Targets the stage currently open for the raid, closes this screen, and opens the raid entry
    /// UI.
    /// </summary>
    void StartBtnUI()
    {
        GameData.SelRequestData = null;
        GameData.SelectStage = new StageData(guildRaidData.OpenStgIdx);
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.UI_BossRaidEnter);
    }
    void BossRaidInfoUI() { UIManager.instance.addUIMenu(UI_InfoType.GuildBossRaidRule); }

    /// <summary>
    /// Unlike the reward and rule buttons, which open their menus on top of this screen, this one
    /// closes the screen first.
    /// </summary>
    void YesterDayRankUI()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.GuildBossRaidYesterday);
    }
    void RewardUI() { UIManager.instance.addUIMenu(UI_InfoType.GuildBossRewardInfo); }
}
