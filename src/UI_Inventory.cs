using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inventory screen (Inventory_Main). Tabs: promotion materials, equipment materials, other items
/// (exp items, boxes), soul stone pieces, alchemy stones; each shows the held kinds as item icons
/// with their counts, in InvenListCompare's order (alchemy stones in InvenAlchemyCompare's). An
/// icon opens its sell window, a box or team exp item its use window; a sale or use redraws the
/// tab. The alchemy tab's grade button sells the bag's stones of the grades checked in its window.
/// </summary>
public class UI_Inventory : UIBase
{
	public enum InvenTab { PmtMtr, UpMtr, EtcItem, SoStn, Alchemy }

	public tk2dUIItem[] m_TabBtns;
	public Transform m_ListTr;
	public GameObject m_EmptyObj;
	public tk2dUIItem m_BackBtn;
	public tk2dUIItem m_AlchemyGradeBtn;

	const int LINE_NUM = 6;
	const float ICON_GAP = 100f;

	InvenTab m_Tab = InvenTab.PmtMtr;
	bool m_bTrade;
	List<Item_IconObj> m_IconList = new List<Item_IconObj>();
	UI_AlchemyGradeSelectWindow m_GradeWindow;

	public InvenTab nowTab { get { return m_Tab; } }
	public List<Item_IconObj> iconList { get { return m_IconList; } }

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			for (int i = 0; i < m_TabBtns.Length; ++i)
				m_TabBtns[i].OnClickUIItem += TouchTab;
			m_AlchemyGradeBtn.OnClick += TouchAlchemyGrade;
		}
		set_Tab(m_Tab);
	}

	public override void refreshValue()
	{
		set_Tab(m_Tab);
	}

	void TouchTab(tk2dUIItem _item)
	{
		int idx = System.Array.IndexOf(m_TabBtns, _item);
		if (idx >= 0)
			set_Tab((InvenTab)idx);
	}

	public void set_Tab(InvenTab _tab)
	{
		m_Tab = _tab;
		release_List();
		switch (_tab)
		{
		case InvenTab.PmtMtr:	add_Icons(MoneyType.PmtMtr, UserMain.instance.get_UpgradeUnitMatDataDic().Keys);	break;
		case InvenTab.UpMtr:	add_Icons(MoneyType.UpMtr, UserMain.instance.get_EquipmentMatDataDic().Keys);	break;
		case InvenTab.EtcItem:	add_Icons(MoneyType.EtcIt, UserMain.instance.get_EtcItemDataDic().Keys);		break;
		case InvenTab.SoStn:	add_Icons(MoneyType.SoStn, UserMain.instance.get_UnitDataDic.Keys);			break;
		case InvenTab.Alchemy:
			foreach (KeyValuePair<int, AlchemyData> pair in UserMain.instance.GetBagAlchemyDic())
				add_Icon(MoneyType.Alchemy, pair.Key, 1);
			break;
		}
		// Highest grade first (the sort flags' defaults), then the most held or the highest total
		// value.
		if (_tab == InvenTab.Alchemy)
			m_IconList.Sort(new InvenAlchemyCompare(AlchemySortType.All, new bool[4]));
		else
			m_IconList.Sort(new InvenListCompare(SortType.Lv, new bool[2]));
		for (int n = 0; n < m_IconList.Count; ++n)
			m_IconList[n].transform.localPosition = new Vector3((n % LINE_NUM) * ICON_GAP, -(n / LINE_NUM) * ICON_GAP, 0f);
		m_AlchemyGradeBtn.gameObject.SetActive(_tab == InvenTab.Alchemy);
		m_EmptyObj.SetActive(m_IconList.Count == 0);
	}

	void add_Icons(MoneyType _type, IEnumerable<int> _ids)
	{
		foreach (int id in _ids)
		{
			long cnt = UserMain.instance.get_ItemCount(_type, id);
			if (cnt > 0)
				add_Icon(_type, id, cnt);
		}
	}

	void add_Icon(MoneyType _type, int _id, long _count)
	{
		Item_IconObj icon = UIManager.instance.MakeItemIconObj(m_ListTr, Vector3.zero);
		icon.set_IconData(_type, _id, TouchIcon);
		icon.set_HaveNum(_count);
		m_IconList.Add(icon);
	}

	void TouchIcon(Item_IconObj _icon)
	{
		// Boxes (97-100) and team exp items (86, 87) open the use window that lists their kind.
		if (_icon.type == MoneyType.EtcIt && (_icon.tableID >= 97 && _icon.tableID <= 100 || _icon.tableID == 86 || _icon.tableID == 87))
		{
			UIManager.instance.addUIMenu(_icon.tableID >= 97 ? UI_InfoType.UseEtcItemWindow : UI_InfoType.ChargeTeamExpWindow);
			return;
		}
		// Opened by the unit screen's stone exchange, a unit's soul stones trade for transcend stones;
		// otherwise they sell as other items do.
		if (_icon.type == MoneyType.SoStn && m_bTrade)
		{
			(Instantiate(Resources.Load("UI_RH/TradeTranscendStoneWindow")) as GameObject).GetComponent<TradeTranscendStoneWindow>().set_Data(_icon.tableID, _icon.type, ItemSellReceive);
			return;
		}
		GameObject obj = Instantiate(Resources.Load("UI_RH/ItemSellWindow")) as GameObject;
		obj.GetComponent<ItemSellWindow>().set_Data(_icon.tableID, _icon.type, ItemSellReceive);
	}

	void ItemSellReceive(int _tableID, MoneyType _type, int _haveCount)
	{
		// The sell window hands back the count left; the held count is kept here. A sold alchemy
		// stone leaves the bag.
		if (_type == MoneyType.Alchemy)
			UserMain.instance.RemoveBagAlchemy(_tableID);
		else
			UserMain.instance.updateSeverPoint(_type, _tableID, _haveCount);
		set_Tab(m_Tab);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Money);
	}

	void TouchAlchemyGrade()
	{
		// The window is a child of this screen, placed at z -1100, so it closes with the screen; one
		// is open at a time.
		if (m_GradeWindow != null)
			return;
		GameObject obj = Instantiate(Resources.Load("UI_RH/InventoryUI/UI_AlchemyGradeSelectWindow")) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(0f, 0f, -1100f);
		m_GradeWindow = obj.GetComponent<UI_AlchemyGradeSelectWindow>();
		m_GradeWindow.SetData(AlchemyGradeSelected);
	}

	/// <summary>
	/// Check i is grade i + 1. The bag's stones of the checked grades are sold in one request; none
	/// checked or none of those grades sends nothing.
	/// </summary>
	void AlchemyGradeSelected(List<GameObject> _checks)
	{
		List<int> ids = new List<int>();
		foreach (KeyValuePair<int, AlchemyData> pair in UserMain.instance.GetBagAlchemyDic())
		{
			int i = (int)pair.Value.Grade - 1;
			if (i >= 0 && i < _checks.Count && _checks[i].activeSelf)
				ids.Add(pair.Key);
		}
		if (ids.Count == 0)
			return;
		NetManager.instance.SendAlchemysDis(MoneyType.Gold, ids.ToArray(), delegate(Dictionary<string, object> _data)
		{
			UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, _data));
			for (int i = 0; i < ids.Count; ++i)
				UserMain.instance.RemoveBagAlchemy(ids[i]);
			set_Tab(m_Tab);
			UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Money);
		});
	}

	public void EtcItemRefreshDel(int _tableID)
	{
		set_Tab(m_Tab);
	}

	public void SetOnClickAlchemyTab() { set_Tab(InvenTab.Alchemy); }
	public void SetOnClickAnystoneTab() { m_bTrade = true; set_Tab(InvenTab.SoStn); }

	/// <summary>
	/// Exp items to level a unit are on the other-items tab.
	/// </summary>
	public void UnitLvUpGuideLink() { set_Tab(InvenTab.EtcItem); }

	public void Set_TutoOri(int _tab) { set_Tab((InvenTab)_tab); }

	void release_List()
	{
		for (int i = 0; i < m_IconList.Count; ++i)
		{
			m_IconList[i].Release();
			Destroy(m_IconList[i].gameObject);
		}
		m_IconList.Clear();
	}

	public override void backPopUp()
	{
		base.backPopUp();
		release_List();
	}
}
