/*
 * Shows up to four guide entries, each pointing the player at something to do next. UserMain
 * supplies a list of flags for the normal dungeon. The position of each true flag is cast to
 * NavitaionGuideType and becomes one ResultNavigationObj. Clicking an entry, or the recommended
 * button, runs NavigationLink. For the unit-related types, NavigationLink first asks whether the
 * unit UI may open. It then closes this popup and opens the matching menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameGuidePopUp : PopupControl
{
	public Transform m_NaviListTr;
	public tk2dUIItem m_RecommendedLinkBtn;
	public tk2dUIItem m_CloseBtn;
	
	private Object NaviListItemRes;
	
	private List<ResultNavigationObj> m_NaviList = new List<ResultNavigationObj>();
	/// <summary>
	/// Entry i sits at y 134 - 85 * i, so four entries land at 134, 49, -36 and -121.
	/// </summary>
	private float START_Y 	= 134f;
	private float TERM 		= 85f;

	#region init
	
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		if (!m_bInit)
		{
			m_bInit = true;
			
			m_RecommendedLinkBtn.OnClick += recommendedLinkBtn;
			m_CloseBtn.OnClick += TouchNoButton;
			
			List<bool> GuideNavigationList = UserMain.instance.getGuideNavigationCheckList(DungeonType.Normal, 0);
			
			// The flag's position is the guide type, and the loop stops once four entries exist
			// even if more flags are true.
			for (int i = 0; i < GuideNavigationList.Count && m_NaviList.Count < 4; i++)
			{
				if (GuideNavigationList[i])
				{
					make_NavigationListItem((NavitaionGuideType) i);
				}
			}
			
			for (int i = 0; i < m_NaviList.Count; i++)
			{
				m_NaviList[i].transform.localPosition = new Vector3(0, START_Y - TERM * i, 0);
			}
		}
	}
	
	private void make_NavigationListItem(NavitaionGuideType _type)
	{
		// The prefab is loaded from Resources on the first entry and reused for the rest.
		if (NaviListItemRes == null)
		{
			NaviListItemRes = Resources.Load("UI_RH/ResultUI/ResultNavigationObj");
		}
		
		GameObject pObj = GameObject.Instantiate(NaviListItemRes) as GameObject;
		ResultNavigationObj pTemp = pObj.GetComponent<ResultNavigationObj>();
		
		pTemp.transform.parent = m_NaviListTr;
		// Each entry gets NavigationLink as its click callback.
		pTemp.set_Data(_type, NavigationLink);

		m_NaviList.Add(pTemp);
	}
	#endregion
	
	#region Linknavigation
	
	private void NavigationLink(NavitaionGuideType _type)
	{
		switch (_type)
		{
		case NavitaionGuideType.UnitEvolution:
		case NavitaionGuideType.UnitUpgrade:
		case NavitaionGuideType.EquipUpgrade:
		case NavitaionGuideType.UnitSkillLvUp:
			// Returning here leaves the popup open when the unit UI can't be opened.
			if (!UserMain.instance.check_UnitUIOpen()) return;
			
			break;
		default:
			break;
		}
		
		// The popup is closed before the next menu is added.
		TouchYesButton();
		
		switch (_type)
		{
		case NavitaionGuideType.UnitEvolution:
		case NavitaionGuideType.UnitUpgrade:
		case NavitaionGuideType.EquipUpgrade:
		case NavitaionGuideType.UnitSkillLvUp:
			// The four unit-related types all lead to the unit menu; types not listed in this
			// switch only close the popup.
			UIManager.instance.addBotUIMenu(UI_InfoType.UnitUI);
			
			break;
		case NavitaionGuideType.UnitLvUp:
			UIManager.instance.addBotUIMenu(UI_InfoType.Inventory_Main);
			
			break;
		case NavitaionGuideType.GetMissionReward:
			UIManager.instance.addBotUIMenu(UI_InfoType.MissionList_Mission);
			
			break;
		case NavitaionGuideType.HaveTapSkPoint:
			UIManager.instance.addUIMenu(UI_InfoType.TapMainUI, null);
			
			break;
		default:
			break;
		}
	}
	
	private void recommendedLinkBtn()
	{
		// The recommended link is the first entry, which is the lowest-numbered true flag.
		if (m_NaviList.Count > 0)
		{
			NavigationLink(m_NaviList[0].type);
		}
	}
	
	#endregion
}
