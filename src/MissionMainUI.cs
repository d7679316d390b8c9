/*
 * Builds the mission list for one tab at a time and keeps the tab alarms in step with
 * MissionManager. BringIn registers this screen with MissionManager, hooks the buttons once and
 * opens the remembered tab. Each tab switch destroys the old rows, makes one row prefab per
 * mission of the tab's type and refreshes every tab alarm. A row's claim touch records the mission
 * on MissionManager and sends the reward request. backPopUp frees the rows and unregisters the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Missions screen (MissionList_Mission): tabs Daily, Week, Month and the one-time/always list
/// (MissionManager.isComMissionTypes marks the tabs with something to claim). A cleared row claims
/// its reward (GetMissionReward); MissionManager redraws the tab when the reply comes.
/// </summary>
public class MissionMainUI : UIBase
{
	public tk2dUIItem[] m_TabBtns;
	public GameObject[] m_TabAlarms;
	public Transform m_ListTr;
	public GameObject m_EmptyObj;
	public tk2dUIItem m_BackBtn;

	/// <summary>
	/// Vertical step between rows: row i sits at y = -110 * i, so the third row (i = 2) is at -220.
	/// </summary>
	const float LIST_GAP = 110f;

	/// <summary>
	/// Tab index to mission type; the tab and alarm arrays are read in this order, and only the
	/// last tab (OneTime) draws its rows as total.
	/// </summary>
	static readonly MissionType[] TabTypes = { MissionType.Daily, MissionType.Week, MissionType.Month, MissionType.OneTime };

	/// <summary>
	/// Not reset on reopening, so a later BringIn shows the tab that was open last.
	/// </summary>
	int m_nSelectMenuIndex;
	List<MissionListItem> m_ListItems = new List<MissionListItem>();

	public int SelectMenuIndex { get { return m_nSelectMenuIndex; } }
	public List<MissionListItem> listItems { get { return m_ListItems; } }

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		MissionManager.instance.MsnMainUI = this;

		// Handlers are added only on the first BringIn; adding them again on every open would run
		// TouchTab more than once per click.
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			for (int i = 0; i < m_TabBtns.Length; ++i)
				m_TabBtns[i].OnClickUIItem += TouchTab;
			// The opening tab index is taken from m_Obj only on the first open.
			if (m_Obj is int)
				m_nSelectMenuIndex = (int)m_Obj;
		}
		MissionTypeChange(m_nSelectMenuIndex);
	}

	void TouchTab(tk2dUIItem _item)
	{
		// A button that is not in m_TabBtns gives -1 and is ignored.
		int idx = System.Array.IndexOf(m_TabBtns, _item);
		if (idx >= 0)
			MissionTypeChange(idx);
	}

	public void MissionTypeChange(int _tab)
	{
		// Out-of-range tabs are clamped, e.g. 7 becomes 3 and -1 becomes 0.
		m_nSelectMenuIndex = Mathf.Clamp(_tab, 0, TabTypes.Length - 1);
		release_List();

		List<MissionData> list = MissionManager.instance.get_MissionList(TabTypes[m_nSelectMenuIndex]);
		bool isTotal = TabTypes[m_nSelectMenuIndex] == MissionType.OneTime;
		if (list != null)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				// The prefab is loaded and instantiated once per mission on every tab switch.
				GameObject obj = Instantiate(Resources.Load("UI_RH/Mission/MissionListItem")) as GameObject;
				obj.transform.parent = m_ListTr;
				obj.transform.localPosition = new Vector3(0f, -LIST_GAP * i, 0f);
				obj.transform.localScale = Vector3.one;
				MissionListItem item = obj.GetComponent<MissionListItem>();
				item.set_Mission(list[i], TouchClaim, isTotal);
				m_ListItems.Add(item);
			}
		}
		// The empty marker shows when the list is null or has no missions.
		m_EmptyObj.SetActive(m_ListItems.Count == 0);

		// The alarm flags are recomputed before they are read; the loop stops at the shorter of
		// the two arrays.
		MissionManager.instance.check_MissionAlramState();
		for (int i = 0; i < m_TabAlarms.Length && i < MissionManager.instance.isComMissionTypes.Length; ++i)
			m_TabAlarms[i].SetActive(MissionManager.instance.isComMissionTypes[i]);
	}

	/// <summary>
	/// Tutorial: scrolls the list to _y.
	/// </summary>
	public void TutoScroll(float _y)
	{
		// Only y changes; x and z of the list root are kept.
		m_ListTr.localPosition = new Vector3(m_ListTr.localPosition.x, _y, m_ListTr.localPosition.z);
	}

	void TouchClaim(MissionListItem _item)
	{
		// The mission is stored before the request goes out, so it is already set when
		// reciveMissionReward runs on the reply.
		MissionManager.instance.SelectMissionData = _item.missionData;
		NetManager.instance.GetMissionReward(_item.missionData.idx, MissionManager.instance.reciveMissionReward);
	}

	void release_List()
	{
		for (int i = 0; i < m_ListItems.Count; ++i)
		{
			m_ListItems[i].Release();
			Destroy(m_ListItems[i].gameObject);
		}
		m_ListItems.Clear();
	}

	public override void backPopUp()
	{
		base.backPopUp();
		// The manager link is cleared only if it still points at this screen.
		release_List();
		if (MissionManager.instance.MsnMainUI == this)
			MissionManager.instance.MsnMainUI = null;
	}
}
