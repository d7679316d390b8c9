/*
 * Runs the ranked-battle lobby screen. It shows the player's rank, mark and party power, the daily
 * entry count, a cooldown countdown, the reward for the current rank and up to five rival rows.
 * BringIn builds the rows and subscribes handlers on the first open only, then refreshes every
 * value on each open. One command button changes role according to setCoolTime's state: in
 * BattleOn it refreshes rivals, while CoolTime and BuyBattleCnt open confirm popups. The popup
 * result sends a reset request, and its callback re-runs setCoolTime. Rival data is shared through
 * RankBattleManager.rankUserList. Update polls the cooldown and rolls the daily reset time
 * forward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankBattle_Main : UIBase 
{
    /// <summary>
    /// Role of the command button. Max is only the starting value of m_sta and m_popSta.
    /// setCoolTime never yields Max, so its first call always redraws the button.
    /// </summary>
    private enum RankBattleSta
    {
        BattleOn = 0,
        CoolTime,
        BuyBattleCnt,
        Max,
    }
    /// <summary>
    /// Button for the 15-player mode, with the overlay and level text shown while that mode is
    /// still locked.
    /// </summary>
    public tk2dUIItem m_Btn_15Battle;
    public GameObject m_15LockObj;
    public tk2dTextMesh m_15LockLevel;

    public Transform m_rankMarkTrans;
    public TextMesh m_clsTitleText;
    public tk2dTextMesh m_RankingPoint;

    public TextLabel m_RankInfoTxt;
	public TextMesh m_LeftTimeText;

    /// <summary>
    /// Time left until the daily reset, recomputed each frame in Update.
    /// </summary>
    private TimeSpan m_TimeSpan;
    public TextMesh m_BattlePointTitle;
    public tk2dTextMesh m_BattlePointText;
    public TextMesh m_myRankCls;

    /// <summary>
    /// Rank mark object owned by this screen. It is destroyed and replaced on every BringIn.
    /// </summary>
    private GameObject m_pMarkIcon;

    public tk2dUIItem m_Btn_Rule;
    public tk2dUIItem m_Btn_RankReward;
    public tk2dUIItem m_Btn_BattleHistory;
    public tk2dUIItem m_Btn_Top100;
    public tk2dUIItem m_Btn_RankShop;

    public TextMesh m_EnterNum;
    public TextReSize m_EnterCoolTime;

    public tk2dUIItem m_Btn_RivalRefresh;
    public tk2dSprite m_cmdSprite;
    public GameObject m_priceObj;
    public TextMesh m_priceText;
	
	public tk2dUIScrollableArea m_scroll;
	public Transform m_rivalListTrans;

    /// <summary>
    /// m_sta is the button's current role. m_popSta holds the role captured when a confirm popup
    /// opened, and resetPopResult reads it.
    /// </summary>
    private RankBattleSta m_sta = RankBattleSta.Max;
    private RankBattleSta m_popSta = RankBattleSta.Max;
    /// <summary>
    /// The five pooled row components made by makeRivalList. update_RivalList sorts this list in
    /// place, so index order follows the sort, not the creation order.
    /// </summary>
    private List<RankBattle_RivalListItem> m_aRivalList = new List<RankBattle_RivalListItem>();
    /// <summary>
    /// Row n is placed at y = 145 - 125 * n. For example, the third visible row (n = 2) sits at y =
    /// -105.
    /// </summary>
    private Vector3 m_rivalListStartPos = new Vector3(0, 145,-1);
    private float m_rivalListHei = 125;
    /// <summary>
    /// m_bCoolTimeOn gates polling in Update. m_nCoolTime counts seconds to the next poll and
    /// starts at 0, so the first frame with the cooldown on refreshes at once.
    /// </summary>
    private bool m_bCoolTimeOn = false;
    private float m_nCoolTime = 0;
    /// <summary>
    /// Set only by set_RivalList, so the effect sound plays only on a refresh the player asked for.
    /// </summary>
    private bool bRefreshSound;
    /// <summary>
    /// Position of the command sprite when a price label is shown beside it.
    /// </summary>
    private Vector3 cmdPriceOnPos = new Vector3(0, 15, -1);

	Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();
    // 현재 나의 랭킹정보
    [Header("[Now My Rank]")]
    public TextLabel TxtNowRank; // 나의 랭킹정보

    public TextMesh TxtGoBell;
    public TextMesh TxtGold;
    public TextMesh TxtActPw;

    /// <summary>
    /// Frees the icon asset held by each rival row. backPopUp calls it before handing over to the
    /// base class.
    /// </summary>
    private void Release()
    {
        for(int i = 0; i < m_aRivalList.Count;i++)
        {
            m_aRivalList[i].Release();
        }
    }

    public override void BringIn() 
    {
        base.BringIn ();
        UIManager.instance.hide_BotBtn(false);
        // Row creation and every += subscription are kept to the first open. Repeating them would
        // add rows and stack duplicate handlers.
        if (m_bInit == false)
        {
            makeRivalList();
            m_Btn_Rule.OnClickUIItem += click_Tab;
            m_Btn_RankReward.OnClickUIItem += click_Tab;
            m_Btn_BattleHistory.OnClickUIItem += click_Tab;
            m_Btn_Top100.OnClickUIItem += click_Tab;
            m_Btn_RankShop.OnClickUIItem += click_Tab;

            m_Btn_RivalRefresh.OnClick += TouchCmdBtn;

            TutoManager.instance.TutoReservationStart("Rank_First_Enter");
            if (m_Btn_RivalRefresh != null)
                TutoManager.instance.BtnAdd(56, m_Btn_RivalRefresh.gameObject);

            m_Btn_15Battle.OnClick += BattleTab15;
            m_15LockLevel.text = TextData.FormatText(TextData.StatInfoText[16],DefineClass.PVP15_LEVEL);                                        
        }

        // The 15-player mode unlocks at PVP15_LEVEL. This is checked on every open.
        bool lockCo = (UserMain.instance.playerLv >= DefineClass.PVP15_LEVEL);
        // The lock overlay shows and the button is disabled while the player's level is below
        // DefineClass.PVP15_LEVEL.
        m_15LockObj.SetActive(!lockCo);
        m_Btn_15Battle.enabled = lockCo;

        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_ActPw);
        UIManager.instance.hide_BotBtn(true);
        RankUserData myR = RankBattleManager.instance.myRankData;

        m_RankInfoTxt.text = string.Format(TextData.RankBattleUIText[17], 5);
        m_RankingPoint.text = myR.RkNum.ToString();
        m_BattlePointTitle.text = TextData.RankBattleUIText[7];
        
        // Party power is the sum of unit power over the rank party in slot 0. Ids for which
        // get_UnitData returns null add nothing.
        List<int> curPt = UserMain.instance.get_PartyInfo(DungeonType.Rank, 0);
        int sumPt = 0;
        for (int i = 0; i < curPt.Count; i++)
        {
            if (UserMain.instance.get_UnitData(curPt[i]) != null)
            {
                sumPt += UserMain.instance.get_UnitData(curPt[i]).power;
            }
        }
        m_BattlePointText.text = sumPt.ToString();
        
        m_myRankCls.text = RankBattleManager.instance.getRankClassUIStr(myR.RkNum);
        // The previous mark is destroyed before a new one is fetched, so reopening leaves only one
        // mark under m_rankMarkTrans.
        if (m_pMarkIcon != null)
        {
            Destroy(m_pMarkIcon);
            m_pMarkIcon = null;
        }
        m_pMarkIcon = RankBattleManager.instance.getRankMarkObj(myR.RkNum);
        if(m_pMarkIcon != null)
        {
            m_pMarkIcon.transform.parent = m_rankMarkTrans;
            m_pMarkIcon.transform.localPosition = Vector3.zero;
        }
        // Sets the command button role and the cooldown text before the entry count is drawn.
        setCoolTime();
        m_EnterNum.text = TextData.FormatText(TextData.StatInfoText[8], TextData.UnitUIText[33],
            string.Format(TextData.StatInfoText[11],//+++추가패키지상품으로 인해 랭킹전 인원수 5명 고정 X - 값참조로 변경
            RankBattleManager.instance.todayBattleCnt, DefineClass.Max_DayUserBattleCnt)); 

        // A rival request is sent only on the first open and only when fewer than two rivals are
        // cached. On later opens the cached list is redrawn as it is, even if it holds zero or one
        // entry.
        int iCount = RankBattleManager.instance.rankUserList.Count;
        if (m_bInit == false && iCount < 2)
            NetManager.instance.Send_getRankMatchUsers(recive_RankUserList);
        else
            update_RivalList();

        /* 
           나의 현재 랭킹 및 L0~L9 보상  시작 ======================
         */
        TxtNowRank.text = TextData.RankBattleUIText[20];
        // Reads the reward table row for the player's current rank number to fill the three reward
        // amounts.
        UserBattleTableData curBat = TableDataManager.instance.getUserBattleTable(RankBattleManager.instance.myRankData.RkNum);
        TxtGoBell.text = curBat.GoBell.ToString();
        TxtGold.text = curBat.Gold.ToString();
        TxtActPw.text = curBat.ActPw.ToString();
        /* 
           나의 현재 랭킹 및 L0~L9 보상  종료 ======================
        */  
        m_bInit = true;

        // Places event icons for the entry-count and reward events at fixed local positions,
        // tracked in dic_evtIconObj.
        EventManager.instance.set_SysOpEventDicIcon(Con_Nomal_Idx.RANK_ENTERCNT, dic_evtIconObj, this.transform, new Vector3(234.0f, 216.0f, -30), 1.0f);
        EventManager.instance.set_SysOpEventDicIcon(Con_Nomal_Idx.RANK_REWARD, dic_evtIconObj, this.transform, new Vector3(-319.0f, 220.0f, -30), 1.0f);
    }

    public override void backPopUp()
    {
        // Row icons are released before the base class closes the screen.
        Release();
        base.backPopUp();
    }

    public override void Save_UI()
    {
        base.Save_UI();
        // Queues this screen type with default values so it can be restored later.
        m_SaveFormData = new UISaveForm(m_uiInfoType,
                                        0,
                                        SortType.Max,
                                        null,
                                        null,
                                        Vector3.zero);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }

    public override void Load_UI()
    {
        base.Load_UI();
    }

    /// <summary>
    /// Subtracts todayResetBattleCnt from the VIP table's resetRankBattle and passes the result to
    /// the RsRkCnt shop row's get_ResetNum to get the price. For example, 3 and 1 give
    /// get_ResetNum(2).
    /// </summary>
    private int get_ResetCntGoBell()
    {
        int remainTime = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetRankBattle - RankBattleManager.instance.todayResetBattleCnt;
        return TableDataManager.instance.get_ShopTableData(ShopType.RsRkCnt).get_ResetNum(remainTime);
    }

    /// <summary>
    /// A cooldown counts only if BattleCoolTime is in the future and entries remain. It selects
    /// CoolTime only when the VIP row has openRkSkipTm set. With no cooldown, BuyBattleCnt is
    /// chosen only when entries are used up and todayResetBattleCnt is above zero. Every other case
    /// stays BattleOn.
    /// </summary>
    private void setCoolTime()
    {
        RankBattleSta tempSta = RankBattleSta.BattleOn;
        m_bCoolTimeOn = RankBattleManager.instance.BattleCoolTime > TimeManager.instance.Now && RankBattleManager.instance.todayBattleCnt > 0;
        if (m_bCoolTimeOn)
        {
            m_EnterCoolTime.text = string.Format(TextData.StatInfoText[0], TextData.UnitUIText[34],
                TextData.UI_Orange(TimeManager.instance.getCountDownText(RankBattleManager.instance.BattleCoolTime)));
            if (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).openRkSkipTm)
                tempSta = RankBattleSta.CoolTime;
        }
        else
        {
            if (RankBattleManager.instance.todayBattleCnt > 0)
                tempSta = RankBattleSta.BattleOn;
            else if (RankBattleManager.instance.todayResetBattleCnt > 0)
                tempSta = RankBattleSta.BuyBattleCnt;

            m_EnterCoolTime.text = TextData.UI_Orange(TextData.RankBattleUIText[4]);
        }
        // The countdown text above is rewritten on every call. Sprite, position and price are
        // redrawn only when the role changes.
        if(m_sta != tempSta)
        {
            m_sta = tempSta;
            // BattleOn, which has no price, keeps the sprite at the front position. The paid roles
            // move it to cmdPriceOnPos.
            m_cmdSprite.transform.localPosition = m_sta == RankBattleSta.BattleOn ? DefineClass.gUIZFrontPos : cmdPriceOnPos;
            int spIdx = 0;
            int price = 0;
            switch (m_sta)
            {
                case RankBattleSta.BattleOn: spIdx = 141; break;                                    // 도전하기
                case RankBattleSta.BuyBattleCnt: spIdx = 181; price = get_ResetCntGoBell(); break;  // 도전하기
                case RankBattleSta.CoolTime: spIdx = 182; price = DefineClass.RankCoolTimeGoBell; break;    // 쿨타임 무시
            }
            m_cmdSprite.SetSprite(TextData.getSpriteName(TextData.ButtonText, spIdx));
            // The price label appears only for a positive price. BattleOn leaves price at 0, so
            // its label is hidden.
            m_priceObj.SetActive(price > 0);
            if(price > 0)
            {
                m_priceText.text = price.ToString();
            }
        }
    }

    private void Update()
    {                
        // Polls setCoolTime every 0.5 seconds while the cooldown is on. Polling stops once
        // setCoolTime clears m_bCoolTimeOn.
        if(m_bCoolTimeOn)
        {
            m_nCoolTime -= Time.deltaTime;
            if(m_nCoolTime <= 0)
            {
                setCoolTime();
                m_nCoolTime = 0.5f;
            }
        }
        
		// Moves the shared reset time forward by 24 hours at most once per frame. A time several
		// days behind therefore catches up over several frames.
		if (RankBattleManager.instance.rankResetTime < TimeManager.instance.Now)
        {
			RankBattleManager.instance.rankResetTime = RankBattleManager.instance.rankResetTime.AddHours(24f);
        }
        m_TimeSpan = RankBattleManager.instance.rankResetTime - TimeManager.instance.Now;
		m_LeftTimeText.text = TextData.FormatText(TextData.StatInfoText[19],m_TimeSpan.Hours, m_TimeSpan.Minutes, m_TimeSpan.Seconds);

		// The first-win flag is cleared before the tutorial story starts, so the story is
		// triggered once.
		if(TutoManager.instance.firstRankWin)
		{
			TutoManager.instance.firstRankWin = false;
			TutoManager.instance.TutoStoryStartCheck("R_1_0");
		}
    }

    private void makeRivalList()
    {
        GameObject listObj = null;
        Vector3 pos = m_rivalListStartPos;
        // Builds the five rows from the prefab, stacked downward by m_rivalListHei. Later code
        // indexes rows 0 to 4 directly.
        for(int i = 0; i < 5; i++)
        {
            listObj = Instantiate(Resources.Load("UI_RH/ListItem/RankBattleRivalListItem")) as GameObject;
            listObj.transform.parent = m_rivalListTrans;
            listObj.transform.localPosition = pos;
            pos.y -= m_rivalListHei;
            m_aRivalList.Add(listObj.GetComponent<RankBattle_RivalListItem>());
        }
    }

    private void update_RivalList()
    {
        // The sound flag is cleared on every redraw, including redraws from BringIn, so only the
        // refresh that set it plays the sound.
        if (bRefreshSound)
            SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
        bRefreshSound = false;
        int iCount = RankBattleManager.instance.rankUserList.Count;
        int iOnCnt = 0;
        // The first five cached users go into rows 0 to 4 by position. Rows past the cache count
        // are hidden, and their old userData stays in place.
        for (int i = 0; i < 5; i++)
        {
            m_aRivalList[i].gameObject.SetActive(i < iCount);
            if (i < iCount)
            {
                m_aRivalList[i].setRankUserData(RankBattleManager.instance.rankUserList[i]);
                iOnCnt++;
            }
        }

        // The sort reorders the row list itself. The loop below then packs the active rows upward
        // with no gaps.
        m_aRivalList.Sort(new RankUserDataCompare());
        Vector3 setPos = m_rivalListStartPos;
        int idx = 0;
        for (int i = 0; i < m_aRivalList.Count; i++)
        {
            if (m_aRivalList[i].gameObject.activeSelf)
            {
                setPos = m_rivalListStartPos;
                setPos.y -= m_rivalListHei * idx;
                idx++;
                m_aRivalList[i].transform.localPosition = setPos;
            }
        }

        // Content length is active rows × 125 + 10. For example, 3 rivals give 385, and the scroll
        // returns to the top.
        m_scroll.ContentLength = iOnCnt * m_rivalListHei + 10;
        m_scroll.Value = 0;
    }

    private void BattleTab15()
    {
        // The server response is handled by RankBattle15Manager, which opens that mode's screen.
        NetManager.instance.Send_RankBattle15Enter(RankBattle15Manager.instance.setRankUserBattle15DataOpenUI);
    }

    /// <summary>
    /// Rule, reward and history open on top of this screen. Top100 and the rank shop dismiss this
    /// screen first.
    /// </summary>
    private void click_Tab(tk2dUIItem _Btn)
	{
		if (_Btn == m_Btn_Rule)
        {
            //UI_GameGrade_BasicRuler_Popup
            UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Rule);
		}
        else if(_Btn == m_Btn_RankReward)
        {
            //UI_GameGrade_BasicReward_Popup
            UIManager.instance.addUIMenu(UI_InfoType.RankBattle_RankReward);
        }
		else if (_Btn == m_Btn_BattleHistory)
        {
            //UI_GameGrade_MyCompetition_Popup
            UIManager.instance.addUIMenu(UI_InfoType.RankBattle_BattleHistory);
		}
		else if(_Btn == m_Btn_Top100)
		{
            //Ranking_Main
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main);
        }
        else if(_Btn == m_Btn_RankShop)
		{
            //GradeShop_Main
            GameData.SelectedShopType = ShopType.RankShop;
            UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
		}
	}

	private void TouchCmdBtn()
	{
        ShopTableData pData = TableDataManager.instance.get_ShopTableData(ShopType.RsRkCnt);
        // The role is captured here so that a later change by setCoolTime cannot alter which reset
        // the confirmation sends.
        m_popSta = m_sta;
        switch (m_sta)
        {
            case RankBattleSta.BattleOn:
                set_RivalList();
                break;
            case RankBattleSta.CoolTime:
                // Both paid roles are gated by the VIP level in the RsRkCnt shop row before any
                // purchase popup appears.
                if (UserMain.instance.VIPLv < pData.openVIPLv)
                {
                    PopUpManager.instance.addPopDialog( PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], pData.openVIPLv)));
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[89], TextData.GlovalText[22], DefineClass.RankCoolTimeGoBell), resetPopResult));
                }
                break;
            case RankBattleSta.BuyBattleCnt:
                if(UserMain.instance.VIPLv < pData.openVIPLv)
                {
                    PopUpManager.instance.addPopDialog( PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[7], pData.openVIPLv)));
                }
                else if (RankBattleManager.instance.todayResetBattleCnt <= 0)
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(string.Format(TextData.PopUpText[8], string.Format(TextData.StatInfoText[0], TextData.GlovalText[22], TextData.GlovalText[24]), TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetRankBattle)));
                }else
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, string.Format(TextData.PopUpText[90], TextData.GlovalText[22], get_ResetCntGoBell(), RankBattleManager.instance.todayResetBattleCnt), resetPopResult));
                break;
        }
	}

    /// <summary>
    /// Only a Yes answer acts. checkPlayerPoint must pass for the GoBell cost before either reset
    /// request is sent.
    /// </summary>
    private void resetPopResult(PopResult _res, object param)
    {
        if(_res == PopResult.Yes)
        {
            // The state is taken from when the popup opened, so the request matches what the
            // player confirmed.
            if(m_popSta == RankBattleSta.CoolTime)
            {
                if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, DefineClass.RankCoolTimeGoBell))
                {
                    NetManager.instance.SendRankCoolReset(reciveCoolResetDel);
                }
            }
            else
            {
                if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, get_ResetCntGoBell()))
                {
                    NetManager.instance.SendRankEnterReset(reciveCntResetDel);                    
                }
            }
        }
    }

    /// <summary>
    /// After the manager applies the reset data, the button role and the entry count text are
    /// rebuilt in the same way as in BringIn.
    /// </summary>
    private void reciveCntResetDel(Dictionary<string, object> _pData)
    {
        SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
        RankBattleManager.instance.setResetCntData(_pData);
        setCoolTime();
        m_EnterNum.text = TextData.FormatText(TextData.StatInfoText[8], TextData.UnitUIText[33],
            string.Format(TextData.StatInfoText[11],//+++추가패키지상품으로 인해 랭킹전 인원수 5명 고정 X - 값참조로 변경
            RankBattleManager.instance.todayBattleCnt, DefineClass.Max_DayUserBattleCnt)); 
    }

    /// <summary>
    /// After the manager applies the new cooldown data, setCoolTime recomputes the button role.
    /// </summary>
    private void reciveCoolResetDel(Dictionary<string, object> _pData)
    {
        SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
        RankBattleManager.instance.setResetCoolData(_pData);
        setCoolTime();
    }

    /// <summary>
    /// Removes each row's current user from the shared cache so the next cached rivals move up. For
    /// example, with seven cached and five shown, two remain and are drawn at once. On the next
    /// refresh fewer than two remain, so new rivals are requested.
    /// </summary>
    private void set_RivalList()
    {
        bRefreshSound = true;
        for(int i = 0; i < m_aRivalList.Count; i++)
        {
            RankBattleManager.instance.removeRankUserData(m_aRivalList[i].userData);
        }

        int iCount = RankBattleManager.instance.rankUserList.Count;
        if (iCount < 2)
            NetManager.instance.Send_getRankMatchUsers(recive_RankUserList);
        else
            update_RivalList();
    }

    /// <summary>
    /// Replaces the manager's rival list with the PtnRkInfos entries from the response, then
    /// redraws the rows.
    /// </summary>
    private void recive_RankUserList(Dictionary<string, object> _pData)
    {
        RankBattleManager.instance.updateRankUserBattleList(JsonDecode.toList(JsonKey.PtnRkInfos, _pData));
        update_RivalList();
    }
}
