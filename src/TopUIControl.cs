/*
 * Keeps the top bar in step with the player's data: icon, name, level, experience, party power,
 * currencies, VIP level and two regen timers, plus the shortcut buttons around them. SetKind
 * chooses which currency groups are visible for a TopUIType. userInfoUpdate copies values from
 * UserMain into the widgets, either all at once or one group. OnDisable marks the bar as hidden so
 * the next OnEnable runs a full refresh, and OnEnable also restarts the regen timer loop.
 */
using UnityEngine;
using System.Collections;

public class TopUIControl : MonoBehaviour
{
    public UserMain m_pUser;

    public GameObject m_UserInfoObj;
    public tk2dSlicedSprite m_TopBackImg;
    Vector2 m_TopBackDimension;
    public TextMesh m_VIPLv;
    User_IconObj m_UserIcon;
    public tk2dSlicedSprite m_UserNameBack;
    public Transform m_UserIconTr;
    public TextReSize m_UserName;
    public TextMesh m_UserLevel;
    public tk2dTextMesh m_UserExpPer;
    public tk2dUIProgressBar m_UserExpBar;
    public tk2dUIItem m_UserInfoBtn;
    public tk2dUIItem m_TeamSkillBtn;

    public TopRightUIControl m_pRightUI;

    public GameObject m_LeftMenuTitle;
    public TextLabel m_menuTitleText;
    public tk2dUIItem m_menuBackBtn;

    public GameObject m_GoBellObj;
    public TextMesh m_GoBell;
    public tk2dUIItem m_Btn_GoBell;

    public GameObject m_GoldObj;
    public TextReSize m_Gold;
    public tk2dUIItem m_Btn_Gold;

    public GameObject m_WtBellObj;
    public TextMesh m_WtBell;
    public tk2dUIProgressBar m_WtBellBar;
    public TextMesh m_WtBellRegenTime;
    public tk2dUIItem m_Btn_WtBell;

    public GameObject m_PdCntObj;
    public TextMesh m_PdCnt;
    public tk2dUIProgressBar m_PdCntBar;
    public TextMesh m_PdCntRegenTime;

    public GameObject m_ActPwObj;
    public TextMesh m_ActPw;
    public tk2dUIItem m_Btn_ActPw;

    public GameObject m_RedCoObj;
    public TextMesh m_RedCo;

    public GameObject m_BlkCoObj;
    public TextMesh m_BlkCo;

    public GameObject m_SvBellObj;
    public TextMesh m_SvBell;

    public GameObject AcmPwdObj;
    public TextReSize TxtAcmPwd;

    // 인피니트 타워
    public GameObject EternityStoneObj;
    public TextMesh TxtEternityStone;  
    public GameObject ChallengeStoneObj;
    public TextMesh TxtChallengeStone;
    public GameObject ChallengePortalResetObj;
    public TextMesh TxtChallengePortalReset;

    public TextMesh m_BPText;
    
    bool m_bHide;

    /// <summary>
    /// Bar width at the 1024-unit design width; reset_TopBackWid scales it to the screen.
    /// </summary>
    float m_fTopBackWid = 1012f;

    TopUIType m_TopKind;

    public tk2dUIItem m_vipInfoBtn;

    /// <summary>
    /// While true, Touch_MenuBack ignores the back button; Start resets it to false.
    /// </summary>
    public bool touchLock = false;

    public bool TouchLock
    {
        get
        {
            return touchLock;
        }
        set
        {
            touchLock = value;
        }
    }

    /// <summary>
    /// Clearing m_pUser makes the next userInfoUpdate take UserMain.instance again.
    /// </summary>
    public void init()
    {
        m_pUser = null;
    }

    // Use this for initialization
    void Start()
    {
        // Handlers are attached once here. The three TutoManager registrations let tutorial steps
        // find these buttons by TutorialOpenType.
        m_Btn_GoBell.OnClick += Touch_GoBell;
        m_Btn_Gold.OnClick += Touch_Gold;
        m_Btn_WtBell.OnClick += Touch_WtBell;

        m_UserInfoBtn.OnClick += pop_UserInfoWindow;
        m_TeamSkillBtn.OnClick += pop_TeamSkill;

        m_menuBackBtn.OnClick += Touch_MenuBack;

        m_vipInfoBtn.OnClick += pop_VIPGuide;
        
        TutoManager.instance.BtnAdd(TutorialOpenType.To_MenuBack, m_menuBackBtn.gameObject);
        TutoManager.instance.BtnAdd(TutorialOpenType.To_Menu_GoldShop, m_Btn_Gold.gameObject);
        TutoManager.instance.BtnAdd(TutorialOpenType.To_TopMenu, m_UserInfoBtn.gameObject);

        TouchLock = false;
        reset_TopBackWid();
    }

    /// <summary>
    /// Fits the background bar to the screen using a design size of 1024 by SCREEN_HEI. On a screen
    /// wider than the design ratio, height maps to SCREEN_HEI, so the width in design units exceeds
    /// 1024: at 1280 units the bar becomes 1280 / 1024 * 1012 = 1265. On a narrower screen the
    /// width maps to exactly 1024, giving 1012. An equal ratio returns early and leaves the current
    /// dimensions untouched.
    /// </summary>
    public void reset_TopBackWid()
    {
        float nDesHeight = DefineClass.SCREEN_HEI;
        float nDesRatio = (1024f / nDesHeight);
        float nRatio = (float)Screen.width / (float)Screen.height;

        float nScale = 0f;
        if (nDesRatio < nRatio)
        {
            nScale = nDesHeight / Screen.height;
        }
        else if (nDesRatio > nRatio)
        {
            nScale = 1024f / Screen.width;
        }
        else
            return;

        float nAdjustWidth = nScale * Screen.width;

        m_TopBackDimension = m_TopBackImg.dimensions;
        m_TopBackDimension.x = nAdjustWidth / 1024f * m_fTopBackWid;
        m_TopBackImg.dimensions = m_TopBackDimension;
    }

    public void SetKind(TopUIType _kind)
    {
        // The title is set while m_LeftMenuTitle is briefly active, then its previous active state
        // is restored, so this step alone never changes visibility. The text is only replaced when
        // a current UI exists and has info text; otherwise the old title stays.
        var b = m_LeftMenuTitle.activeSelf;
        m_LeftMenuTitle.SetActive(true);
        if ((UIManager.instance.NowUiBase() != null) && (TextData.getUIInfoText((int)UIManager.instance.NowUiBase().uiInfoType) != null))
        {
            m_menuTitleText.text = TextData.getUIInfoText((int)UIManager.instance.NowUiBase().uiInfoType);
        }
        m_LeftMenuTitle.SetActive(b);


        // Only the title above runs on every call; the layout below is rebuilt only when the kind
        // changes.
        if (_kind == m_TopKind)
            return;
        m_TopKind = (TopUIType)_kind;

        // The user info block shows only for Default; every other kind shows the menu title
        // instead.
        m_UserInfoObj.SetActive(m_TopKind == TopUIType.Default);
        m_LeftMenuTitle.SetActive(m_TopKind != TopUIType.Default);

        ////////////////////////////////////////////////////////
        // 일단 현재 탑UI 종류에 상관없이 베르 골드는 보여주고 
        // 특별한 타입에서만 다른 UI를 보여주도 록 함
        ////////////////////////////////////////////////////////
        m_GoBellObj.SetActive(true);
        // Groups start from a baseline of GoBell and Gold on and everything else off. The switch
        // then adjusts per kind, and a kind without a case keeps the baseline.
        m_GoldObj.SetActive(true);
        m_WtBellObj.SetActive(false);

        m_ActPwObj.SetActive(false);
        m_RedCoObj.SetActive(false);
        m_BlkCoObj.SetActive(false);
        m_SvBellObj.SetActive(false);
        m_PdCntObj.SetActive(false);

        AcmPwdObj.SetActive(false);

        EternityStoneObj.SetActive(false);
        ChallengeStoneObj.SetActive(false);
        ChallengePortalResetObj.SetActive(false);

        var bActiveRightUi = true;
        switch (m_TopKind)
        {
            // These three kinds all add the WtBell counter with its regen time.
            case TopUIType.Default:
            case TopUIType.WorldMap:
            case TopUIType.GoBell_Gold_WtBell:
                {
                    m_WtBellObj.SetActive(true);
                    m_WtBellRegenTime.gameObject.SetActive(true);
                }
                break;
            case TopUIType.GoBell_Gold_ActPw:
                {
                    m_ActPwObj.SetActive(true);
                }
                break;
            case TopUIType.GoBell_Gold_RedCo:
                {
                    m_RedCoObj.SetActive(true);
                }
                break;
            case TopUIType.GoBell_Gold_PdCnt:
                {
                    m_PdCntObj.SetActive(true);
                }
                break;
            case TopUIType.GoBell_Gold_BlkCo:
                {
                    m_BlkCoObj.SetActive(true);
                }
                break;
            case TopUIType.GoBell_Gold_SvBell:
                {
                    m_SvBellObj.SetActive(true);
                }
                break;
            // Replaces Gold with alchemy powder and adds the WtBell counter.
            case TopUIType.AcmPwd:
                {
                    m_GoldObj.SetActive(false);
                    AcmPwdObj.SetActive(true);
                    m_WtBellObj.SetActive(true);
                    m_WtBellRegenTime.gameObject.SetActive(true);
                    break;
                }
            // Hides GoBell, Gold and WtBell and shows only the three tower counters.
            case TopUIType.ChallengeTower:
                {
                    m_GoBellObj.SetActive(false);
                    m_GoldObj.SetActive(false);
                    m_WtBellObj.SetActive(false);
                    EternityStoneObj.SetActive(true);
                    ChallengeStoneObj.SetActive(true);
                    ChallengePortalResetObj.SetActive(true);
                    break;
                }
        }

        // bActiveRightUi is not changed above, so the right panel is switched on for every kind.
        m_pRightUI.gameObject.SetActive(bActiveRightUi);
    }

    void OnEnable()
    {
        // Values changed while the bar was hidden are caught here with one full refresh.
        if (m_bHide)
        {
            userInfoUpdate(UpdateUserInfo.All);
            m_bHide = false;
        }

        // Deactivating the GameObject stops its coroutines, so the half-second timer loop is
        // started again on enable. It only starts once the main state has reached Menu or later.
        if (Main.instance.mainState >= MainState.Menu)
            StartCoroutine(TimerTextUpdate(0.5f));
    }

    void OnDisable()
    {
        m_bHide = true;
    }

    public enum UpdateUserInfo
    {
        All, Icon, Exp, Money, WtBell, PdCnt, Post
    }

    /// <summary>
    /// m_pUser is taken from UserMain.instance when null. The private Update methods read m_pUser,
    /// so they depend on being reached through this method.
    /// </summary>
    public void userInfoUpdate(UpdateUserInfo type)
    {
        if (m_pUser == null)
            m_pUser = UserMain.instance;

        switch (type)
        {
            case UpdateUserInfo.All:
                UpdateAll();
                break;

            case UpdateUserInfo.Icon:
                UpdateUserIcon();
                break;

            // An Exp update also refreshes level and party power.
            case UpdateUserInfo.Exp:
                UpdateExp();
                UpdateLv();
                UpdatePartyPower();
                break;

            case UpdateUserInfo.Money:
                UpdateMoney();
                break;

            case UpdateUserInfo.WtBell:
                UpdateWtBell();
                break;

            case UpdateUserInfo.PdCnt:
                UpdatePdCnt();
                break;

            // Post only refreshes the right-side panel.
            case UpdateUserInfo.Post:
                m_pRightUI.refreshUI();
                break;
        }
    }

    void UpdateAll()
    {
        UpdateUserIcon();
        UpdateExp();
        UpdateLv();
        UpdatePartyPower();
        UpdateMoney();
        UpdateWtBell();
        UpdatePdCnt();
        m_pRightUI.refreshUI();
    }

    void UpdateUserIcon()
    {
        // 리소스에서 가져옴..
        if (m_UserIcon == null)
        {
            // The icon object is created once. Later calls run Release_Asset on it and load
            // RepMonIdx and FrmIdx into the same object.
            m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, new Vector3(0, 0, 1));
        }
        else
        {
            m_UserIcon.Release_Asset();
        }
        m_UserIcon.set_UserIcon(UserMain.instance.RepMonIdx, UserMain.instance.FrmIdx);
        // The border collider is turned off so the icon itself takes no touches.
        m_UserIcon.m_UserBorder.collider.enabled = false;

        int nFmaId = UserMain.instance.FrmIdx;

        // A challenger's nickname goes through ChattingText[11] as a format; everyone else gets
        // the plain nickname.
        if (ColosseumOfBloodManager.instance.IsChallenger(UserMain.instance.UserID))
        {
            m_UserName.text = string.Format(TextData.ChattingText[11], m_pUser.playerNickName);
        }
        else
        {
            m_UserName.text = m_pUser.playerNickName;
        }

        // The name background size depends on the frame index: 0 and 1 give 197 by 77, 2 gives 209
        // by 84, 3, 5, 6 and 7 give 213 by 83, and 4 gives 207 by 83. Any other index keeps 197 by
        // 84.
        Vector2 nDimay = new Vector2(197, 84);
        switch (nFmaId)
        {
            case 0:
            case 1:
                nDimay.x = 197;
                nDimay.y = 77;
                break;

            case 2:
                nDimay.x = 209;
                nDimay.y = 84;
                break;

            case 3:
            case 5:
            case 6:
            case 7:
                nDimay.x = 213;
                nDimay.y = 83;
                break;

            case 4:
                nDimay.x = 207;
                nDimay.y = 83;
                break;
        }

        m_UserNameBack.dimensions = nDimay;
    }

    void UpdateLv()
    {
        m_UserLevel.text = string.Format(TextData.StatInfoText[16], m_pUser.playerLv);
    }

    void UpdatePartyPower()
    {
        m_BPText.text = UserMain.instance.get_PartyPower(DungeonType.Normal).ToString();
    }

    void UpdateExp()
    {
        var expData = TableDataManager.instance.get_ExpTableData(m_pUser.playerLv);
        float per = expData.get_TeamExpPer(m_pUser.playerExp);
        // Below 1% the bar sprite is hidden while the label still shows the percentage: a fraction
        // of 0.005 hides the bar and passes 0.5 to the format.
        m_UserExpBar.slicedSpriteBar.gameObject.SetActive(per >= 0.01f);
        m_UserExpBar.Value = per;
        m_UserExpPer.text = string.Format(TextData.StatInfoText[40], (per * 100));
    }

    void UpdateMoney()
    {
        m_Gold.text = m_pUser.playerPoint(MoneyType.Gold).ToString();
        m_GoBell.text = m_pUser.playerPoint(MoneyType.GoBell).ToString();
        m_ActPw.text = m_pUser.playerPoint(MoneyType.ActPw).ToString();
        m_RedCo.text = m_pUser.playerPoint(MoneyType.RedCo).ToString();
        m_BlkCo.text = m_pUser.playerPoint(MoneyType.BlkCo).ToString();
        m_SvBell.text = m_pUser.playerPoint(MoneyType.SvBell).ToString();

        TxtAcmPwd.text = m_pUser.playerPoint(MoneyType.AlchemyPowder).ToString();

        TxtEternityStone.text = m_pUser.playerPoint(MoneyType.EternityStone).ToString();
        // Both tower counters are shown against a fixed 3, so a count of 2 reads 2/3.
        TxtChallengeStone.text = m_pUser.playerPoint(MoneyType.ChallegeStone)+ "/"+ 3;
        TxtChallengePortalReset.text = m_pUser.playerPoint(MoneyType.ChallegePortalReset)+ "/"+ 3;

        m_VIPLv.text = m_pUser.VIPLv.ToString();
    }

    void UpdateWtBell()
    {
        m_WtBell.text = string.Format(TextData.StatInfoText[11], m_pUser.playerPoint(MoneyType.WtBell), UserMain.instance.maxWtBellPoint);
        // The bar sprite is hidden below 10%: 5 of 60 gives about 0.083 and hides it. Float
        // division means a zero maximum yields Infinity or NaN instead of throwing.
        float per = (float)m_pUser.playerPoint(MoneyType.WtBell) / (float)UserMain.instance.maxWtBellPoint;
        m_WtBellBar.slicedSpriteBar.gameObject.SetActive(per >= 0.1f);
        m_WtBellBar.Value = per;
    }

    void UpdatePdCnt()
    {
        m_PdCnt.text = string.Format(TextData.StatInfoText[11], m_pUser.playerPoint(MoneyType.PdCnt), UserMain.instance.maxPdCtn);
        // Same 10% cut-off as the WtBell bar, measured against maxPdCtn.
        float per = (float)m_pUser.playerPoint(MoneyType.PdCnt) / (float)UserMain.instance.maxPdCtn;
        m_PdCntBar.slicedSpriteBar.gameObject.SetActive(per >= 0.1f);
        m_PdCntBar.Value = per;
    }

    /// <summary>
    /// Runs until stopped, copying both regen countdown strings from UserMain and then waiting
    /// _nTime seconds.
    /// </summary>
    IEnumerator TimerTextUpdate(float _nTime)
    {
        while (true)
        {

            m_WtBellRegenTime.text = UserMain.instance.WtBellTimer();
            m_PdCntRegenTime.text = UserMain.instance.PdCntTimer();
            yield return new WaitForSeconds(_nTime);
        }
    }

    void Touch_GoBell()
    {
        // With GameData.InAppOn false, only a timed notice appears and no shop opens.
        if (!GameData.InAppOn)
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);
            return;
        }

        // Inside the cash shop, the view switches to its GoBell section. Anywhere else, all open
        // UI is dismissed before the cash shop is opened.
        if (UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.CashShopUI)
        {
            UIManager.instance.NowUiBase().GetComponent<CashShopUI>().goToGoBellShop();
        }
        else
        {
            UIManager.instance.Dismiss_AllUI();
            UIManager.instance.addUIMenu(UI_InfoType.CashShopUI);
        }
    }

    void Touch_Gold()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.ChargeGoldPopUp);
    }

    void Touch_WtBell()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.ChargeWtBellPopUp);
    }

    void pop_UserInfoWindow()
    {
        UIManager.instance.addUIMenu(UI_InfoType.User_InfoWindow);
    }

    void pop_TeamSkill()
    {
        UIManager.instance.addUIMenu(UI_InfoType.TeamSkillUI);
    }

    void Touch_MenuBack()
    {
        // The back button does nothing while touchLock is set.
        if (!touchLock)
        {
            UIManager.instance.TouchBackUIBtn();
        }
    }

    void pop_VIPGuide()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.VIPBenefitGuide2);
    }
}
