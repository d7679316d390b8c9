/*
 * Runs the free company screen and hands its logic to FreeCompanyManager_2. The first BringIn
 * links the manager to this screen, subscribes the buttons, adds the reward icon effect and
 * registers tutorial buttons; every BringIn rebuilds the event icons. refreshValue rebuilds the
 * hero team, resets stats and sends the start request, and Update advances the manager each frame.
 * Button handlers check the manager's state first. The reset flow goes from a time check, through
 * a confirmation popup, to a server request whose reply resets the manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FreeCompanyUI_2 : UIBase
{
    FreeCompanyManager_2 m_FreeCompanyManager;
	public FreeCompanyManager_2 freeCompanyManager{get{return m_FreeCompanyManager;}}

    public GameObject m_AllClearObj, m_LeftCountObj;

    public tk2dUIItem m_PopupBtn;
    public tk2dUIItem m_BackBtn;
    public tk2dUIItem m_GetItemBtn;
    public tk2dUIItem m_ResetBtn;
    public TextLabel m_ResetCountText;

    public tk2dSprite m_GetItemIcon;    
        
    public tk2dUIProgressBar m_BossHpBar;
    public TextMesh m_BossHpText, m_BossNameText;

    public Transform[] m_HeroIconTrArr;

    public TextMesh m_DpsText, m_DpsTextNum, m_TapAttackText, m_TapAttackNumText, m_HeroAttackText, m_HeroAttackNumText, m_LeftTimeText;

    public Transform m_MonIconTr;
    private FreeCompanyMonIcon m_FreeCompanyMonIcon;
    public FreeCompanyMonIcon freeCompanyMonIcon { get { return this.m_FreeCompanyMonIcon; } set { m_FreeCompanyMonIcon = value; } }

    /// <summary>
    /// Event icon objects keyed by event index, filled by EventManager on each BringIn.
    /// </summary>
    Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

    public tk2dUIItem m_ResetBossBtn;
    public List<FreeCompanyInGameUnitIconObj> ingameUnitList { get { return m_InGameUnitIconList; } }
    List<FreeCompanyInGameUnitIconObj> m_InGameUnitIconList = new List<FreeCompanyInGameUnitIconObj>();



    public override void BringIn()
    {
        base.BringIn();
        if (!m_bInit)
        {
            // The m_bInit guard ensures handlers are subscribed once. Without it, each repeated
            // BringIn would add duplicate handlers and fire every click several times.
            m_bInit = true;
			m_FreeCompanyManager = FreeCompanyManager_2.instance;
            freeCompanyManager.set_Start(this);
            m_BackBtn.OnClick += BackBtnUI;            
            m_ResetBtn.OnClick += ResetBtnUI;
            m_ResetBossBtn.OnClick += BossResetBtnUI;
            m_GetItemBtn.OnClick += GetItemBtnUI;

            EffectManager.instance.addUIOneShotEffect("mercenary_00", m_GetItemIcon.transform, new Vector3(0,1.5f, -5));

            TutoManager.instance.BtnAdd(TutoIndex.TRIBE_FREECMY_AUTO_START, m_ResetBossBtn.gameObject);
            TutoManager.instance.BtnAdd(TutoIndex.TRIBE_FREECMY_NEXT, m_BackBtn.gameObject);
        }

        // Runs on every BringIn, outside the guard, for the three free company events.
        EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[] { Con_Nomal_Idx.FRECMY_REWARD, Con_Nomal_Idx.FRECMY_GRD, Con_Nomal_Idx.FRECMY_FREERST }, dic_evtIconObj, transform, new Vector3(19, -127, -20), tk2dBaseSprite.Anchor.UpperLeft);    	
    }

    public override void refreshValue()
    {
        base.refreshValue();
		freeCompanyManager.make_HeroTeam();
		freeCompanyManager.reset_StatInfo();
        NetManager.instance.Send_FreCmyStart(freeCompanyManager.freeCompanyUnitList, null);
    }

    public override void backPopUp()
    {
        base.backPopUp();
    }

    public void Update()
    {
        freeCompanyManager.update_FreeCompany();
    }

    public void OnApplicationQuit()
    {
		// Unity calls this on active components when the application quits, so the manager's tap
		// damage is sent at that point.
		FreeCompanyManager_2.instance.Send_TapDamage();
    }

    // The device back leaves as the back button does.
    public override void DeviceBackBtn()
    {
        BackBtnUI();
    }

    public override bool Check_BackKeyEvent()
    {
        return false;
    }

    // btnEvent
    void BackBtnUI()
    {
        freeCompanyManager.back_FreeCompany();        
    }

    void BossResetBtnUI()
    {
        // The boss reset menu opens only during FreeCompanyBattle.
        if (FreeCompanyManager_2.instance.freeCompanyState != FreeCompanyState.FreeCompanyBattle)
            return;

        UIManager.instance.addUIMenu(UI_InfoType.FreeCompanyBossResetUI);
    }

    void GetItemBtnUI()
    {
        // Only FreeCompanyBattle and AllClear open the item menu; any other state ignores the
        // click.
        switch (FreeCompanyManager_2.instance.freeCompanyState)
        {
            case FreeCompanyState.FreeCompanyBattle:
            case FreeCompanyState.AllClear:
                UIManager.instance.addUIMenu(UI_InfoType.FreeCompanyGetItemUI);
                break;
        }
    }

    void ResetBtnUI()
    {
		// Reset needs the AllClear state; otherwise a timed message shows and nothing else
		// happens.
		if(FreeCompanyManager_2.instance.freeCompanyState != FreeCompanyState.AllClear)
		{
			PopUpManager.instance.addTimePopDialog(TextData.FreeCompanyText[13]);
			return;
		}

        // Before resetTimeData, the remaining wait is shown in its largest unit. For example, 1
        // day 5 hours shows 1 day, 3 hours 20 minutes shows 3 hours, and 45 minutes shows 45
        // minutes. Under a minute shows 0 minutes.
        if (TimeManager.instance.Now < FreeCompanyManager_2.instance.resetTimeData)
        {
            TimeSpan time = FreeCompanyManager_2.instance.resetTimeData - TimeManager.instance.Now;
            string strTime = null;
            if (time.Days > 0)
            {
                strTime = string.Format(TextData.StatInfoText[7], time.Days, TextData.TimeText[(int)TimeName.DAY]);
            }
            else if (time.Hours > 0)
            {
                strTime = string.Format(TextData.StatInfoText[7], time.Hours, TextData.TimeText[(int)TimeName.HOUR]);
            }
            else
            {
                strTime = string.Format(TextData.StatInfoText[7], time.Minutes, TextData.TimeText[(int)TimeName.MINUTE]);
            }            

            // A notice with no callback. Its text also receives the freeCompanyList count minus
            // one.
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, null, string.Format(TextData.FreeCompanyText[7], strTime, FreeCompanyManager_2.instance.freeCompanyList.Count - 1)));
        }
        else
        {
            // A Choise popup whose result goes to ResetFreeCompanyPopResult.
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, TextData.FreeCompanyText[8], ResetFreeCompanyPopResult));            
        }
    }
    
    void ResetFreeCompanyPopResult(PopResult res, object o)
    {
        // Only Yes proceeds. The loading overlay stays up until Receive_FreCmyEnter hides it.
        if (res == PopResult.Yes)
        {
            UIManager.instance.showLoading(true);
            NetManager.instance.Send_FreCmyEnter(true, Receive_FreCmyEnter);
        }
    }

    void Receive_FreCmyEnter(Dictionary<string, object> _data)
    {
        UIManager.instance.showLoading(false);
        // The server reply is passed to the manager to rebuild the free company.
        freeCompanyManager.reset_FreeCompany(_data);
    }
}
