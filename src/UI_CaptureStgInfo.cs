/*
 * Shows a guild capture stage's info screen: the title, the reset countdown, the capturing guild
 * with its hourly income and buff, and this week's and last week's guild rankings. BringIn asks
 * the server for the ranking list of the selected stage's world. Receive_OcptRkLst clears the old
 * rows, stores the day and reset counts in GuildManager, parses both weeks' ranks and calls
 * set_Data, which fills the texts and builds every row. Update redraws the countdown once a
 * second. The command button enters the stage while entries remain; otherwise it runs the paid
 * reset flow, whose server reply updates the counts and redraws the button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_CaptureStgInfo : UIBase
{
    public TextReSize m_TitleText; // 던전 제목 (길드 거점 공략전 / 7월 21일)

    public TextReSize m_LeftTime; //리셋 시간

    public GameObject m_CaptureGuildObj;

    public TextReSize m_CaptureGuildTitle; //거점 공략 길드

    public TextReSize m_CaptureGuildName; //아이스 에이지

    public TextReSize m_IncomeBlkTitle; //거점 수익(1시간)

    public TextMesh m_IncomBlkNumText; //600

    public TextReSize m_CaptureBuffTitle; //공격받는 길드 효과

    public TextLabel m_CaptureBuffInfoText; // 최대 피해량 감소 300

    public tk2dUIScrollableArea m_ScrollArea; //스크롤

    public Transform m_Content; //순위 리스트

    public TextReSize m_RankTitle; //순위

    public TextReSize m_GuildNameTitle; //길드명

    public TextReSize m_CountTitle; //차지 본부 수

    public tk2dUIItem m_OutBtn; //나가기 버튼

    public tk2dUIItem m_CaptureInfoBtn; //캡처전 정보

    public tk2dUIItem m_CaptureUserInfoBtn; //캡처전 당 유저

    public tk2dUIItem m_CmdBtn; //차지 생성 버튼

    public tk2dSprite m_CmdImgText;

    public GameObject m_ResetPriceObj; //리셋 금액
    public tk2dSprite m_ResetMoneyType; //머니아이콘
    public TextMesh m_ResetPriceText; //가격

    public TextReSize m_LeftCountTitle; //3/3
    public TextMesh m_LeftCountText; //남은 횟수 표시

    public tk2dUIItem m_WeekRankBtn; //이번주 순위
    public tk2dUIItem m_PreWeekRankBtn; //지난주 순위

    public tk2dSlicedSprite m_WeekRankBtnSp;
    public tk2dSlicedSprite m_PreWeekRankBtnSp;

    /// <summary>
    /// Each rank row is 40 units tall and row slot 0 sits at y 66; get_ListItemPos steps down one
    /// row height per slot.
    /// </summary>
    const int RankListItemHei = 40;
    const int START_Y = 66;

    /// <summary>
    /// Number of seconds Update waits between countdown redraws.
    /// </summary>
    const float m_fCheckTime = 1.0f;
    StageData m_StageData;
    int m_nIncomeBlkNum;
    float m_fWaitRunTime = 0.0f;
    TimeSpan m_CheckSpanTime; //남은 시간 계산용
    string m_sTimeText; //남은 시간 string

    int m_nMyGuildRank; //자기 길드 랭킹
    int m_nMyGuildClearCnt; //자기 길드 차지 본부 수

    enum RankType
    {
        Current = 0,
        PreWeek
    }

    RankType m_RankType = RankType.Current;

    int m_CaptureGuildIndex; //거점 차지 길드

    CaptureGuildRnkListItem m_MyGuildRankItem;

    /// <summary>
    /// Parsed rank data for both weeks; Receive_OcptRkLst fills these and make_RankListItem builds
    /// one row object per entry into the matching item list.
    /// </summary>
    List<CaptureGuildRankData> m_CurrentWeekRank = new List<CaptureGuildRankData>();
    List<CaptureGuildRankData> m_PreWeekRank = new List<CaptureGuildRankData>();

    List<CaptureGuildRnkListItem> m_CurrentWeekRankListItem = new List<CaptureGuildRnkListItem>();
    List<CaptureGuildRnkListItem> m_PreWeekRankListItem = new List<CaptureGuildRnkListItem>();

    /// <summary>
    /// Reused by get_ListItemPos, which only writes y, so x and z stay zero; each caller receives
    /// its own copy because Vector3 is a struct.
    /// </summary>
    Vector3 m_vListItemPos = Vector3.zero;

    /// <summary>
    /// Local position of the button's text sprite in reset mode; go mode uses
    /// DefineClass.gUIZFrontPos instead.
    /// </summary>
    Vector3 m_ResetImgTextPos = new Vector3(-26, 0, -1);

    /// <summary>
    /// Loaded lazily by set_EnterCount, TouchCmdBtn or get_ResetPrice; resetPopResult reads it, so
    /// one of those must have run first.
    /// </summary>
    ShopTableData m_ResetShopTable;

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_BlkCo);
        UIManager.instance.hide_BotBtn(true);
        // Handlers are attached only on the first bring-in, so reopening the screen does not
        // subscribe them again and fire each click twice; the stage data is also captured only
        // then.
        if (m_bInit == false)
        {
            m_bInit = true;
            m_OutBtn.OnClick += backBtnUI;
            m_CmdBtn.OnClick += TouchCmdBtn;
            m_CaptureInfoBtn.OnClick += TouchCaptureInfoBtn;
            m_WeekRankBtn.OnClick += TouchWeekRankBtn;
            m_PreWeekRankBtn.OnClick += TouchPreWeekRankBtn;
            m_CaptureUserInfoBtn.OnClick += TouchCaptureUserInfoBtn;

            // 필요한 정보 요청
            m_StageData = GameData.SelectStage;
            // A failed request goes to Result_Del, which closes this screen.
            NetManager.instance.Send_OcptRkLst(GameData.SelectStage.worldIndex, Receive_OcptRkLst, Result_Del);
        }
        else
        {
            NetManager.instance.Send_OcptRkLst(GameData.SelectStage.worldIndex, Receive_OcptRkLst, Result_Del);
            // Redraws the entry count from the values already cached in GuildManager while the
            // fresh list is still on its way.
            set_EnterCount();
        }
    }

    /// <summary>
    /// Destroys every instantiated row, including the own-guild row, and empties the data lists, so
    /// that each new server reply rebuilds the list instead of stacking rows on top of the old
    /// ones.
    /// </summary>
    void Release()
    {
        m_CurrentWeekRank.Clear();
        m_PreWeekRank.Clear();
        for (int i = 0; i < m_CurrentWeekRankListItem.Count; ++i)
        {
            Destroy(m_CurrentWeekRankListItem[i].gameObject);
        }
        m_CurrentWeekRankListItem.Clear();

        for (int i = 0; i < m_PreWeekRankListItem.Count; ++i)
        {
            Destroy(m_PreWeekRankListItem[i].gameObject);
        }

        if (m_MyGuildRankItem != null)
            Destroy(m_MyGuildRankItem.gameObject);
        m_MyGuildRankItem = null;

        m_PreWeekRankListItem.Clear();
    }

    void Result_Del(Dictionary<string, object> _data)
    {
        backBtnUI();
    }

    void Receive_OcptRkLst(Dictionary<string, object> _data)
    {
        // Clears the previous reply's rows before parsing, because BringIn sends a new request on
        // every visit.
        Release();

        m_CaptureGuildIndex = JsonDecode.toInt(JsonKey.OcptGudIdx, _data);

        m_nIncomeBlkNum = JsonDecode.toInt(JsonKey.AdBlkCo, _data);

        m_nMyGuildRank = JsonDecode.toInt(JsonKey.MyOcptRkVw, _data);
        m_nMyGuildClearCnt = JsonDecode.toInt(JsonKey.MyStgClrCnt, _data);

        // Stored on GuildManager so that set_EnterCount, TouchCmdBtn and get_ResetPrice read the
        // same day and reset counts.
        GuildManager.instance.dayCaptureCtn = JsonDecode.toInt(JsonKey.OcptCnt, _data);
        GuildManager.instance.rsCaptureCtn = JsonDecode.toInt(JsonKey.RsOcptCnt, _data);

        // The ranking is nested as OcptRkLst → Data, and each Data entry is itself a list that
        // CaptureGuildRankData parses.
        Dictionary<string, object> dicTemp = JsonDecode.toDic(JsonKey.OcptRkLst, _data);
        List<object> listTemp = JsonDecode.toList(JsonKey.Data, dicTemp);
        for (int i = 0; i < listTemp.Count; ++i)
        {
            CaptureGuildRankData newData = new CaptureGuildRankData(listTemp[i] as List<object>);
            m_CurrentWeekRank.Add(newData);
        }

        dicTemp = JsonDecode.toDic(JsonKey.LastOcptRkLst, _data);
        listTemp = JsonDecode.toList(JsonKey.Data, dicTemp);
        for (int i = 0; i < listTemp.Count; ++i)
        {
            CaptureGuildRankData newData = new CaptureGuildRankData(listTemp[i] as List<object>);
            m_PreWeekRank.Add(newData);
        }

        set_Data();
    }

    void set_Data()
    {
        m_TitleText.text = TableDataManager.instance.get_StageTableData(m_StageData.stageIndex).stageName;

        m_CaptureGuildTitle.text = TextData.GuildUIText[116];
        m_CaptureBuffTitle.text = TextData.GuildUIText[117];
        m_IncomeBlkTitle.text = TextData.GuildUIText[119];

        m_RankTitle.text = TextData.RankBattleUIText[3];
        m_GuildNameTitle.text = TextData.GuildUIText[38];
        m_CountTitle.text = TextData.GuildUIText[118];

        GuildBuffTableData tableData = TableDataManager.instance.get_GuildBuffTable(m_StageData.worldNum);

        // The buff description is chosen by the world's buff type and gets the buff value
        // formatted into it.
        m_CaptureBuffInfoText.text = TextData.FormatText(TextData.GuildBuffText[(int)tableData.guildBuffType], tableData.buffValue);

        // The capturing-guild panel is shown only when GuildManager knows a capturing guild for
        // this world; the name and income are written only in that case.
        CaptureGuildData captureGuildData = GuildManager.instance.get_CaptureGuild(m_StageData.worldNum);
        bool isCaptureGuild = captureGuildData == null ? false : true;
        m_CaptureGuildObj.SetActive(isCaptureGuild);
        if (captureGuildData != null)
        {
            m_CaptureGuildName.text = captureGuildData.captureGuildName;
            m_IncomBlkNumText.text = m_nIncomeBlkNum.ToString();
        }

        // Order matters: set_Rank toggles rows and dereferences m_MyGuildRankItem, so it must run
        // after make_RankListItem has created them.
        set_LeftTime();
        make_RankListItem();
        set_Rank();
        set_EnterCount();
    }

    void set_EnterCount()
    {
        m_LeftCountTitle.text = TextData.UnitUIText[33];
        m_LeftCountText.text = TextData.FormatText(TextData.StatInfoText[11], GuildManager.instance.dayCaptureCtn, DefineClass.MAX_CAPTURECNT);

        // With no entries left for the day, the button turns into a reset button showing its price
        // and currency; otherwise it shows the go text at the default position.
        if (GuildManager.instance.dayCaptureCtn <= 0)
        {
            m_ResetPriceObj.SetActive(true);
            m_CmdImgText.SetSprite(TextData.FormatText(TextData.ButtonText, (int)CmdType.Reset));
            m_CmdImgText.transform.localPosition = m_ResetImgTextPos;
            m_ResetShopTable = TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset);
            m_ResetMoneyType.SetSprite(TextData.UserPointSpriteName[(int)m_ResetShopTable.resetType]);
            m_ResetPriceText.text = get_ResetPrice().ToString();
        }
        else
        {
            m_ResetPriceObj.SetActive(false);
            m_CmdImgText.SetSprite(TextData.FormatText(TextData.ButtonText, (int)CmdType.go));
            m_CmdImgText.transform.localPosition = DefineClass.gUIZFrontPos;
        }
    }

    Vector3 get_ListItemPos(int _index)
    {
        // Slot 0 gives y 66, slot 1 gives 26 and slot 2 gives -14.
        m_vListItemPos.y = START_Y + _index * -RankListItemHei;
        return m_vListItemPos;
    }

    void make_RankListItem()
    {
        UnityEngine.Object resObj = Resources.Load("UI_RH/ListItem/CaptureGuildRnkListItem");
        GameObject tempObj;
        CaptureGuildRnkListItem tempItem;
        for (int i = 0; i < m_CurrentWeekRank.Count; ++i)
        {
            tempObj = Instantiate(resObj) as GameObject;
            tempItem = tempObj.GetComponent<CaptureGuildRnkListItem>();
            tempItem.transform.parent = m_Content;
            tempItem.transform.localScale = Vector3.one;
            // Current-week rows start at slot 1 because slot 0 is taken by the own-guild row,
            // which is shown only on the current-week tab.
            tempItem.transform.localPosition = get_ListItemPos((i + 1));
            tempItem.set_Data(m_CurrentWeekRank[i].guildIndex, m_CurrentWeekRank[i].rankNum, m_CurrentWeekRank[i].clearCount, m_CurrentWeekRank[i].guildName, i);
            m_CurrentWeekRankListItem.Add(tempItem);
        }

        for (int i = 0; i < m_PreWeekRank.Count; ++i)
        {
            tempObj = Instantiate(resObj) as GameObject;
            tempItem = tempObj.GetComponent<CaptureGuildRnkListItem>();
            tempItem.transform.parent = m_Content;
            tempItem.transform.localScale = Vector3.one;
            // Last-week rows start at slot 0 because the own-guild row is hidden on that tab.
            tempItem.transform.localPosition = get_ListItemPos(i);
            tempItem.set_Data(m_PreWeekRank[i].guildIndex, m_PreWeekRank[i].rankNum, m_PreWeekRank[i].clearCount, m_PreWeekRank[i].guildName, i);
            m_PreWeekRankListItem.Add(tempItem);
        }

        tempObj = Instantiate(resObj) as GameObject;
        m_MyGuildRankItem = tempObj.GetComponent<CaptureGuildRnkListItem>();
        m_MyGuildRankItem.transform.parent = m_Content;
        m_MyGuildRankItem.transform.localScale = Vector3.one;
        m_MyGuildRankItem.transform.localPosition = get_ListItemPos(0);
        // The own-guild row uses the rank and clear count sent by the server, not a lookup in the
        // list, and is tinted green to stand out.
        m_MyGuildRankItem.set_Data(GuildManager.instance.myGuildData.guildIndex, m_nMyGuildRank, m_nMyGuildClearCnt, GuildManager.instance.myGuildData.name, 0);
        m_MyGuildRankItem.set_BackColor(Color.green);
    }

    void set_Rank()
    {
        m_WeekRankBtnSp.SetSprite(m_RankType == RankType.Current ? TextData.CommonButton_eOn : TextData.CommonButton_eOff);
        m_PreWeekRankBtnSp.SetSprite(m_RankType == RankType.PreWeek ? TextData.CommonButton_eOn : TextData.CommonButton_eOff);

        for (int i = 0; i < m_CurrentWeekRankListItem.Count; ++i)
        {
            m_CurrentWeekRankListItem[i].gameObject.SetActive(m_RankType == RankType.Current);
        }

        for (int i = 0; i < m_PreWeekRankListItem.Count; ++i)
        {
            m_PreWeekRankListItem[i].gameObject.SetActive(m_RankType == RankType.PreWeek);
        }
        // The own-guild row follows the current-week tab.
        m_MyGuildRankItem.gameObject.SetActive(m_RankType == RankType.Current);

        // The current tab counts one extra row for the own-guild entry; for example, 10
        // current-week rows give (10 + 1) * 40 + 47 = 487 of scroll length.
        int temp = m_RankType == RankType.Current ? (m_CurrentWeekRankListItem.Count + 1) : m_PreWeekRankListItem.Count;
        m_ScrollArea.ContentLength = (temp * RankListItemHei) + 47;

    }


    void set_LeftTime()
    {
        // The remaining time is the guild reset time minus the current time.
        m_CheckSpanTime = GuildManager.instance.captureResetTime - TimeManager.instance.Now;

        // A day or more left uses the day format, which includes the day count; less than a day
        // shows only hours, minutes and seconds.
        if (m_CheckSpanTime.Days >= 1)
        {
            m_sTimeText = string.Format(TextData.TimeInfoTextDay, m_CheckSpanTime.Days, TextData.TimeText[8], m_CheckSpanTime.Hours.ToString(TextData.TimeNumFormat), m_CheckSpanTime.Minutes.ToString(TextData.TimeNumFormat), m_CheckSpanTime.Seconds.ToString(TextData.TimeNumFormat));
        }
        else
        {
            m_sTimeText = string.Format(TextData.TimeInfoText, m_CheckSpanTime.Hours.ToString(TextData.TimeNumFormat), m_CheckSpanTime.Minutes.ToString(TextData.TimeNumFormat), m_CheckSpanTime.Seconds.ToString(TextData.TimeNumFormat));
        }
        m_LeftTime.text = m_sTimeText;
    }

    void Update()
    {
        m_fWaitRunTime += Time.deltaTime;
        // The accumulator is reset to zero rather than reduced by the interval, so any fraction of
        // a frame past the second is dropped.
        if (m_fWaitRunTime >= m_fCheckTime)
        {
            m_fWaitRunTime = 0.0f;
            set_LeftTime();
        }
    }

    void backBtnUI()
    {

        UIManager.instance.release_UI();

        UIManager.instance.BringIn_UI();
    }

    void TouchPreWeekRankBtn()
    {
        // Clicking the tab that is already active returns early and skips the redraw.
        if (m_RankType == RankType.PreWeek) return;
        m_RankType = RankType.PreWeek;
        set_Rank();
    }

    void TouchWeekRankBtn()
    {
        if (m_RankType == RankType.Current) return;
        m_RankType = RankType.Current;
        set_Rank();
    }

    void TouchCaptureInfoBtn()
    {
        //정보창
        UIManager.instance.addUIMenu(UI_InfoType.CaptureWorld_Rule);
    }

    void TouchCaptureUserInfoBtn()
    {
        //당 유저

        PopUpManager.instance.addPopDialog(PopUpUI.CaptureUserInfoPopup);
    }

    void TouchCmdBtn()
    {
        // Zero entries means this click is a reset request; auto-retry is stopped because the
        // reset needs the user to confirm it.
        if (GuildManager.instance.dayCaptureCtn <= 0)
        {
            if (GameData.bAutoRetry == true)
                UIManager.instance.stop_AutoRetry();

            m_ResetShopTable = TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset);

            // The reset is locked below the shop table's VIP level, and the popup states the level
            // needed.
            if (UserMain.instance.VIPLv < m_ResetShopTable.openVIPLv)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], m_ResetShopTable.openVIPLv)));
            }
            else
            {
                // No resets left: at the top VIP level only an alert is shown; below it, the VIP
                // guide popup shows resetCaptureBattle minus the remaining resets, which is the
                // number of resets used at the current level.
                if (GuildManager.instance.rsCaptureCtn <= 0)
                {
                    if (UserMain.instance.VIPLv >= TableDataManager.instance.MaxVIPLv)
                        PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
                    else
                        PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8], string.Format(TextData.StatInfoText[0], TextData.GuildUIText[121], TextData.GlovalText[24]), TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn)));
                }
                else
                {
                    // A yes/no popup shows the currency, the price and the remaining resets; the
                    // answer goes to resetPopResult.
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop
                    , new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[114], TextData.GuildUIText[121], TextData.UserPointText[(int)m_ResetShopTable.resetType], get_ResetPrice(), GuildManager.instance.rsCaptureCtn), resetPopResult));
                }
            }
        }
        else
        {
            StageStartUI();
        }
    }
    void resetPopResult(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
        {
            // The currency check is repeated when the user confirms, and the reset is sent only if
            // the player can pay.
            if (UserMain.instance.checkPlayerPoint(m_ResetShopTable.resetType, get_ResetPrice()))
                NetManager.instance.Send_RsOcptCnt(receiveCntResetDel);
        }
    }

    void receiveCntResetDel(Dictionary<string, object> _pData)
    {
        // The server returns the spent currency type with its new amount and the new day and reset
        // counts, which then drive set_EnterCount.
        MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData);
        UserMain.instance.updateSeverPoint(type, JsonDecode.toLong(JsonKey.ItNum, _pData));

        GuildManager.instance.dayCaptureCtn = JsonDecode.toInt(JsonKey.OcptCnt, _pData);
        GuildManager.instance.rsCaptureCtn = JsonDecode.toInt(JsonKey.RsOcptCnt, _pData);

        set_EnterCount();
    }

    private int get_ResetPrice()
    {
        // Loaded on demand because set_EnterCount or TouchCmdBtn may not have fetched it yet.
        if (m_ResetShopTable == null)
            m_ResetShopTable = TableDataManager.instance.get_ShopTableData(ShopType.CaptureDungeonReset);
        //(리셋할 풀 바틀 수) = max - (남은 리셋 횟수)
        int resetCount = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetCaptureBattle - GuildManager.instance.rsCaptureCtn;

        // The price depends on how many resets have already been used; for example, a VIP limit of
        // 5 with 3 left gives resetCount 2.
        return m_ResetShopTable.get_ResetNum(resetCount);
    }

    void StageStartUI()
    {
        StageStart();
    }

    void StageStart()
    {
        // Closes the current UI before opening the stage entry screen.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.EliteStageInfoEnter);
    }
}
