/*
 * Shows the selected unit's polishing panel: a stone count, a fix-polishing toggle and a scrolled
 * list with one item per evolution level from DefineClass.SUnitPolishingStar to
 * MAX_UNIT_EVOLUTION_NUM. Initialize sets the label, refreshes, then builds the list the first
 * time only. Each item gets this panel's Refresh as its callback, so an item action redraws the
 * whole panel. Refresh passes the current unit and toggle state to every item.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnitPolishing : UI_UnitMainBase {
	private UnitData m_UnitData;

	public TextReSize m_PlsStnText;
	public TextMesh m_PlsStnCnt;
	public GameObject m_PlsStnIcon;
	
	public tk2dUIItem m_FixPolishingBtn;
	public tk2dSlicedSprite m_FixPolishingBtnBack;
	
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;

	private Object ResourceObj;

	private bool m_bFixPolishing;
	
	private List<UnitPolishingListItem> m_PolishingList = new List<UnitPolishingListItem>();
	
	/// <summary>
	/// Local Y of the first item; each later item sits TERM lower, so item 2 is at 218 - 2*190 =
	/// -162.
	/// </summary>
	private float START_Y = 218f;	
	private float TERM = 190f;

	public void Start () {
		m_FixPolishingBtn.OnClick += FixPolishingBtnUI;
		
	}
	
	public override void Release ()
	{
		base.Release ();
		
		// Items are released but stay in the list, so a later Initialize repositions them instead
		// of creating new ones.
		for (int j=0; j<m_PolishingList.Count; ++j) {
			m_PolishingList[j].Release();
		}
	}
	
	public override bool Check_BackKeyEvent()
	{
		// If any item refuses the back key, the whole panel refuses it; an empty list returns
		// true.
		for (int j=0; j<m_PolishingList.Count; ++j) {
			if (!m_PolishingList[j].Check_BackKeyEvent())
				return false;
		}

		return true;
	}

	public override void Initialize(Delegate_Void _refreshDel)
	{
		m_UnitData = GameData.SelectedUnit;
		m_bFixPolishing = false;
		
		m_PlsStnText.text = TextData.PolishingUIText[0];
		// On first open the list is still empty here, so this only sets the count and button; new
		// items get the unit through initData.
		Refresh();
		
		set_PolishingListItem();
	}

	private void FixPolishingBtnUI()
	{
		m_bFixPolishing = !m_bFixPolishing;
		
		if (m_bFixPolishing)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PolishingUIText[1]);
		}

		Refresh();
	}


	public override void Refresh()
	{
		m_PlsStnCnt.text = UserMain.instance.get_PolishingTk(1).ToString();
		
		// A different selected unit counts as a switch: the list scrolls back to the top and fix
		// mode turns off.
		if (m_UnitData != GameData.SelectedUnit)
		{
			m_ListTr.transform.localPosition = Vector3.zero;
			m_bFixPolishing = false;
		}

		m_UnitData = GameData.SelectedUnit;
		
		for (int i=0; i<m_PolishingList.Count; ++i)
		{
			m_PolishingList[i].refreshData(m_UnitData, m_bFixPolishing);
		}

		m_FixPolishingBtnBack.SetSprite(m_bFixPolishing? TextData.FormatText(TextData.CommonButton, 18) : TextData.CommonButton_nOn);
	}
	
	private void set_PolishingListItem()
	{
		if (m_PolishingList.Count == 0)
		{
			for (int i=DefineClass.SUnitPolishingStar; i<=DefineClass.MAX_UNIT_EVOLUTION_NUM; ++i)
			{
				make_PolishingListItem(i);
			}
		}
		// Needs at least one item; the first item's button is registered under tutorial id 43.
		TutoManager.instance.BtnAdd(43, m_PolishingList[0].m_polishingBtn.gameObject);
		for (int i=0; i<m_PolishingList.Count; ++i)
		{
			m_PolishingList[i].transform.parent = m_ListTr;
			m_PolishingList[i].transform.localPosition = new Vector3(0, START_Y-i*TERM, -15f);
		}
		// Content length is item count times TERM plus 5, so 4 items give 765.
		m_Scroll.ContentLength = m_PolishingList.Count * TERM + 5f;
	}
	
	private void make_PolishingListItem(int _evolNum)
	{
		// The prefab is loaded once and cached for every later item.
		if (ResourceObj == null)
		{
			ResourceObj = Resources.Load("UI_RH/ListItem/UnitPolishingListItem");
		}
		
		GameObject _instance = Instantiate(ResourceObj) as GameObject;
		UnitPolishingListItem _InitObj = _instance.GetComponent<UnitPolishingListItem>();
		
		_InitObj.initData(m_UnitData, _evolNum);
		
		// Del 연결
		_InitObj.add_RefreshDel(this.Refresh);
		m_PolishingList.Add(_InitObj);
	}
}
