/*
 * Shows the defeat screen and routes the player onward from it. BringIn works out the dungeon type
 * from the UI type and wires the close buttons. When guidance applies, it builds a stacked list of
 * navigation items that each jump to a matching menu. For an ordinary battle loss it also reports
 * the stage end to the server. Every exit path goes through OkBtnUI, which releases the battle and
 * sets the end-game state before any other menu is opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class Result_Fail : UIBase
{
    public tk2dUIScrollableArea m_ScrollArea;

    public Transform m_ListTr;

    public tk2dUIItem m_RecommendedLinkBtn;

    public tk2dUIItem m_CloseBtn;
    public tk2dUIItem m_OutBtn;

    /// <summary>
    /// Holds the previous gauge time so receive_StageEnd can tell whether the server's new value
    /// just moved past the current time.
    /// </summary>
    System.DateTime m_PreMonEv4Time;

    /// <summary>
    /// Holds the navigation items in creation order. Each item's list index fixes its vertical
    /// slot, and the first item is the one the recommended button opens.
    /// </summary>
    List<ResultNavigationObj> m_NaviList = new List<ResultNavigationObj>();

    /// <summary>
    /// This prefab is loaded lazily on first use and then cached for the later items.
    /// </summary>
    Object NaviListItemRes;

    /// <summary>
    /// START_Y is the y of the first navigation item and TERM is the spacing between items, both in
    /// local units.
    /// </summary>
    float START_Y = 105;
    float TERM = 70;

    public tk2dUIItem m_BtnDamageInfo;

    public override void BringIn()
    {
        base.BringIn();

        SoundManager.instance.playFxSound(SoundIndex.in_fail);

        // Stays Normal for any UI type that the switch does not list.
        DungeonType StageType = DungeonType.Normal;

        switch (uiInfoType)
        {
            case UI_InfoType.BattleLose:
                StageType = GameData.SelectStage.dungeonType;
                break;
            case UI_InfoType.ElbaFailure:
                StageType = DungeonType.Elba;
                break;
            case UI_InfoType.RankBattle_Lose:
                StageType = DungeonType.Rank;
                break;
        }

        m_CloseBtn.OnClick += OkBtnUI;
        m_OutBtn.OnClick += OkBtnUI;

        // The guide check uses the resolved StageType, but the list below is always read for
        // Normal.
        if (UserMain.instance.checkGuideNavigationList(StageType))
        {
            
		m_RecommendedLinkBtn.OnClick += recommendedLinkBtn;

        // Each flag's index is cast to NavitaionGuideType, so the list order must match that enum.
        List<bool> navList = UserMain.instance.getGuideNavigationCheckList(DungeonType.Normal, 0);

            for (int i = 0; i < navList.Count; i++)
            {
                if (navList[i] == true)
                    make_NavigationListItem((NavitaionGuideType)i);
            }

            for (int i = 0; i < m_NaviList.Count; i++)
            {
                // Items stack downward. With START_Y = 105 and TERM = 70, item 0 sits at y = 105,
                // item 1 at 35 and item 2 at -35.
                m_NaviList[i].transform.localPosition = new Vector3(0, START_Y - TERM * i, 0);
            }
        }
        else
        {
            m_RecommendedLinkBtn.gameObject.SetActive(false); 
            // With the recommended button hidden, the close button moves to x = 0 and keeps its y
            // and z.
            m_CloseBtn.transform.localPosition = new Vector3(0, m_CloseBtn.transform.localPosition.y, m_CloseBtn.transform.localPosition.z);
        }

        // For example, 3 items give a content length of 3 × 70 + 5 = 215. An empty list gives 5.
        m_ScrollArea.ContentLength = m_NaviList.Count * TERM + 5f;


        if (uiInfoType == UI_InfoType.BattleLose)
        {

            // A request stage reports its request owner and index, while a normal stage reports
            // its star count. Both calls use receive_StageEnd and receive_ResultDel as their
            // callbacks.
            if (GameData.isRequestStage())
            {
                NetManager.instance.Send_ReqStageEnd(GameData.SelRequestData.stgIdx, 0, GameData.SelRequestData.requestUserID, GameData.SelRequestData.requestIdx,
                                                 new netReceiveDataDel(receive_StageEnd), new netReceiveDataDel(receive_ResultDel));
            }
            else
            {
                NetManager.instance.Send_StageEnd(GameData.SelectStage.stageIndex, GameData.StageStarNum,
                                               new netReceiveDataDel(receive_StageEnd), new netReceiveDataDel(receive_ResultDel));
            }
        }

        if (GameData.bAutoRetry && GameData.bAutoRetry)
        {
            UIManager.instance.stop_AutoRetry();
        }

        m_BtnDamageInfo.OnClick += TouchDamageInfo;
        m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);

        // During the tutorial the screen closes at once and the tutorial moves to its next step.
        if (TutoManager.instance.IsPlay)
        {
            OkBtnUI();
            TutoManager.instance.TutoNext();
        }
    }

    public override bool Check_BackKeyEvent()
    {
        // The back key always ends the battle. Returning false passes on the base handling.
        OkBtnUI();
        return false;
    }

    void receive_ResultDel(Dictionary<string, object> _pData)
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);
    }

    void receive_StageEnd(Dictionary<string, object> _pData)
    {
        // The popup appears only if the old gauge time had already passed and the new one lies in
        // the future.
        if (_pData.ContainsKey(JsonKey.MonEv4GageTm))
        {
            m_PreMonEv4Time = UserMain.instance.MonEv4GageTm;
            UserMain.instance.MonEv4GageTm = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.MonEv4GageTm, _pData));

            if (m_PreMonEv4Time < TimeManager.instance.Now && TimeManager.instance.Now < UserMain.instance.MonEv4GageTm)
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[53], MonEv4GageTmPopResult));
        }
    }

    void MonEv4GageTmPopResult(PopResult _res, object o)
    {
        // The battle must be released before this UI is dismissed and the gacha menu is opened.
        if (_res == PopResult.Yes)
        {
            OkBtnUI();
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.GachaUI, null);
        }
    }

    void make_NavigationListItem(NavitaionGuideType _type)
    {
        

        if (NaviListItemRes == null)
        {
			NaviListItemRes = Resources.Load("UI_RH/ResultUI/ResultNavigationObj") as Object;
        }

        GameObject obj = Instantiate(NaviListItemRes) as GameObject;
        
        ResultNavigationObj resutlNaviObj = obj.GetComponent<ResultNavigationObj>();

        resutlNaviObj.transform.parent = m_ListTr;
		
        resutlNaviObj.set_Data(_type, NavigationLink);

        m_NaviList.Add(resutlNaviObj);
    }

    void NavigationLink(NavitaionGuideType _type)
    {
        // The battle is released first, then this result UI is dismissed. A guide type with no
        // case below opens no menu.
        OkBtnUI();
        UIManager.instance.Dismiss_UI();

        switch (_type)
        {
            case NavitaionGuideType.UnitEvolution:
            case NavitaionGuideType.UnitUpgrade:
            case NavitaionGuideType.EquipUpgrade:
            case NavitaionGuideType.UnitSkillLvUp:

                UIManager.instance.addUIMenu(UI_InfoType.UnitUI, null);
                break;
            case NavitaionGuideType.UnitLvUp:

                UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);
                break;

            case NavitaionGuideType.GetMissionReward:

                UIManager.instance.addUIMenu(UI_InfoType.MissionList_Mission, null);
                break;
            case NavitaionGuideType.HaveTapSkPoint:
                UIManager.instance.addUIMenu(UI_InfoType.TapMainUI, null);
                break;
        }

    }

    void recommendedLinkBtn()
    {
        // Does nothing when no navigation items were made.
        if (m_NaviList.Count > 0)
        {
            NavigationLink(m_NaviList[0].type);
        }
    }

    void OkBtnUI()
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);

		// Counter-attack stages also reopen their stage list after the game ends.
		if ( GameData.SelectStage.dungeonType == DungeonType.CtAtk ){
			UIManager.instance.addUIMenu(UI_InfoType.UI_CtAtkStgLst, null);
		}
    }

    void GameGuideLinkDel(GuideObjType _type)
    {
        switch (_type)
        {
            case GuideObjType.UnitUpgrade:
            case GuideObjType.SkillLvUp:
                UnitMainLink();
                break;

            case GuideObjType.UnitLvUp:
                InventoryLink();
                break;
        }
    }

    void UnitMainLink()
    {
        OkBtnUI();

        UIManager.instance.Dismiss_AllUI();
        UIManager.instance.hide_TopUI(true);

        UIManager.instance.addUIMenu(UI_InfoType.UnitUI, null);
    }

    void InventoryLink()
    {
        OkBtnUI();
        UIManager.instance.Dismiss_AllUI();
        UIManager.instance.hide_TopUI(true);

        UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);

        // This relies on addUIMenu having made the inventory the current UI, so the cast target
        // exists.
        UI_Inventory invenUI = UIManager.instance.NowUiBase().GetComponent<UI_Inventory>();
        invenUI.UnitLvUpGuideLink();
    }

    void TouchDamageInfo()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingPopUp, null);
    }
}
