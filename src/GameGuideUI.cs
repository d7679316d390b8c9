/*
 * Builds and runs a guide panel that offers up to four navigation shortcuts. On its first BringIn
 * it wires the two buttons and reads the guide check list for DungeonType.Normal. It makes one
 * ResultNavigationObj item for each flagged entry and stacks the items vertically. Choosing an
 * item, or the recommended button, passes through NavigationLink. NavigationLink closes this
 * panel, sets GameData.WorldMapGuideUIOn and opens the menu that matches the guide type.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameGuideUI : UIBase
{
    public Transform m_NaviListTr;

    public tk2dUIItem m_RecommendedLinkBtn;
    public tk2dUIItem m_CloseBtn;
    public tk2dUIItem m_Mask;

    Object NaviListItemRes = null;
    List<ResultNavigationObj> m_NaviList = new List<ResultNavigationObj>();

    float START_Y = 134.0f;
    float TERM = 85.0f;

    public override void BringIn()
    {
        base.BringIn();

        if (!m_bInit)
        {
            m_bInit = true;

            // The flag is cleared on the first show. NavigationLink sets it to true again just
            // before it opens a target menu.
            GameData.WorldMapGuideUIOn = false;

            m_RecommendedLinkBtn.OnClick += recommendedLinkBtn;
            m_CloseBtn.OnClick += OutBtn;

            List<bool> GuideCheckList = UserMain.instance.getGuideNavigationCheckList(DungeonType.Normal, 0);
            // The list index is cast straight to NavitaionGuideType, so the items appear in enum
            // order. The loop stops at four items. Example: if flags 0, 2, 3, 5 and 6 are true,
            // only types 0, 2, 3 and 5 get items.
            for (int i = 0; i < GuideCheckList.Count && m_NaviList.Count < 4; i++)
            {
                if (GuideCheckList[i])
                {
                    make_NavigationListItem((NavitaionGuideType)i);
                }
            }


            for (int i = 0; i < m_NaviList.Count; i++)
            {
                // The rows are spaced 85 apart, starting at 134. Four items land at y 134, 49, -36
                // and -121.
                m_NaviList[i].transform.localPosition = new Vector3(0, START_Y - TERM * i, 0.0f);
            }
        }
        else
        {
            // Once the panel is initialised, a later BringIn does not rebuild the list. It hands
            // control to the previous UI instead.
            UIManager.instance.BringIn_PreUI();
        }
    }

    void make_NavigationListItem(NavitaionGuideType _type)
    {
        if(NaviListItemRes == null)
        {
            // The prefab is loaded on the first call only and reused for every later item.
            NaviListItemRes = Resources.Load("UI_RH/ResultUI/ResultNavigationObj");
        }

        GameObject gameObj = Instantiate(NaviListItemRes) as GameObject;

        ResultNavigationObj tempObj = gameObj.GetComponent<ResultNavigationObj>();
        // The item is parented under the list transform so that the localPosition set in BringIn
        // is relative to it.
        tempObj.transform.parent = m_NaviListTr;

        tempObj.set_Data(_type, NavigationLink);

        m_NaviList.Add(tempObj);        
    }

    void NavigationLink(NavitaionGuideType _type)
    {
        switch (_type)
        {
            case NavitaionGuideType.UnitEvolution:
            case NavitaionGuideType.UnitUpgrade:
            case NavitaionGuideType.EquipUpgrade:
            case NavitaionGuideType.UnitSkillLvUp:
                // For the unit-related types, a failed check returns before anything is closed, so
                // the guide panel stays on screen.
                if(!UserMain.instance.check_UnitUIOpen())
                {
                    return;
                }
                break;
        }

        OutBtn();

        UIManager.instance.Dismiss_UI();
        GameData.WorldMapGuideUIOn = true;

        // Types not listed here still close this panel, but they open no other menu.
        switch (_type)
        {
            case NavitaionGuideType.UnitEvolution:
            case NavitaionGuideType.UnitUpgrade:
            case NavitaionGuideType.EquipUpgrade:
            case NavitaionGuideType.UnitSkillLvUp:
                UIManager.instance.addBotUIMenu(UI_InfoType.UnitUI);
                break;
            case NavitaionGuideType.UnitLvUp:
                UIManager.instance.addBotUIMenu(UI_InfoType.Inventory_Main);
                break;

            case NavitaionGuideType.GetMissionReward:
                UIManager.instance.addBotUIMenu(UI_InfoType.MissionList_Mission);
                break;

            case NavitaionGuideType.HaveTapSkPoint:
                UIManager.instance.addUIMenu(UI_InfoType.TapMainUI);                
                break;
        }
    }

    void recommendedLinkBtn()
    {
        // The recommended target is the first item, which is the lowest flagged guide type. With
        // no items the button does nothing.
        if(m_NaviList.Count > 0)
        {
            NavigationLink(m_NaviList[0].type);
        }
    }

	void OutBtn()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
    }
}
