using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero screen's alchemy tab: the hero's six equipment rows with their stone slots (one slot
/// selected across the rows) and the bag's stones. A bag stone tapped goes into the selected open
/// slot, over a worn one after the compare window; Strip takes the selected slot's stone back to
/// the bag while it has room; BagUp buys one more bag slot while the bag may grow.
/// </summary>
public class UI_UnitBagAlchemyInfo : UI_UnitMainBase
{
	public List<EquipAlchemyListItem> m_EquipRowList = new List<EquipAlchemyListItem>();
	public Transform m_BagTr;
	public TextMesh m_BagCount;
	public tk2dUIItem m_Btn_Strip;
	public tk2dUIItem m_Btn_BagUp;

	EquipAlchemyListItem m_SelectRow;
	UnitData m_UnitData;
	Delegate_Void m_RefreshDel;
	List<Item_IconObj> m_BagIcons = new List<Item_IconObj>();
	bool m_bInit;

	public EquipAlchemyListItem selectRow { get { return m_SelectRow; } }

	public override void Initialize(Delegate_Void _refreshDel)
	{
		if (!m_bInit)
		{
			m_bInit = true;
			m_Btn_Strip.OnClick += OnClick_Strip;
			m_Btn_BagUp.OnClick += OnClick_BagUp;
		}
		m_RefreshDel = _refreshDel;
		m_UnitData = GameData.SelectedUnit;
		m_SelectRow = null;
		for (int i = 0; i < m_EquipRowList.Count; ++i)
			m_EquipRowList[i].SetData(m_UnitData, i, this);
		// The cursor starts on the first open slot.
		for (int i = 0; i < m_EquipRowList.Count && !m_EquipRowList[i].FirstSelectCursor(); ++i) { }
		set_BagList();
	}

	public override void Refresh()
	{
		if (m_UnitData == null)
			return;
		for (int i = 0; i < m_EquipRowList.Count; ++i)
			m_EquipRowList[i].RefreshSetAlchemyInfo();
		set_BagList();
	}

	public override void Release()
	{
		EquipAlchemySelectCursorRelease();
		m_UnitData = null;
	}

	public void EquipAlchemySelectCursorRelease()
	{
		for (int i = 0; i < m_EquipRowList.Count; ++i)
			m_EquipRowList[i].SelectCursorRelease();
		m_SelectRow = null;
	}

	public void SetSelectEquipAlchemy(EquipAlchemyListItem _row)
	{
		m_SelectRow = _row;
	}

	void set_BagList()
	{
		Dictionary<int, AlchemyData> bag = UserMain.instance.GetBagAlchemyDic();
		int n = 0;
		foreach (AlchemyData stone in bag.Values)
		{
			// Five stones a row, 80 apart.
			if (n == m_BagIcons.Count)
				m_BagIcons.Add(UIManager.instance.MakeItemIconObj(m_BagTr, new Vector3(-160 + 80 * (n % 5), -80 * (n / 5), -1f)));
			m_BagIcons[n].gameObject.SetActive(true);
			m_BagIcons[n].set_IconData(MoneyType.Alchemy, stone.Index, OnClick_BagStone);
			m_BagIcons[n++].GlowEffectOn(false);
		}
		for (; n < m_BagIcons.Count; ++n)
			m_BagIcons[n].gameObject.SetActive(false);
		m_BagCount.text = string.Format(TextData.StatInfoText[11], bag.Count, UserMain.instance.playerPoint(MoneyType.AlchemyBagSize));
	}

	void OnClick_BagStone(Item_IconObj _icon)
	{
		if (m_SelectRow == null)
			return;
		AlchemyData stone = UserMain.instance.GetAlchemyData(_icon.tableID);
		EquipAlchemyListItem row = m_SelectRow;
		if (!row.ExistAlchemyToSelectSlot())
		{
			send_Wear(row, stone.Index);
			return;
		}
		// Over a worn stone: the old and the new compared first; Change wears the new one.
		GameObject obj = Instantiate(Resources.Load("UI_RH/UI_AlchemyChangeWindow")) as GameObject;
		obj.transform.parent = UIManager.instance.NowUiBase().transform;
		obj.transform.localPosition = new Vector3(0f, 0f, -100f);
		UI_AlchemyChangeWindow win = obj.GetComponent<UI_AlchemyChangeWindow>();
		UIManager.instance.addUIWindow(win);
		win.SetData(row.SelectAlchemyData(), stone, () => send_Wear(row, stone.Index));
	}

	void send_Wear(EquipAlchemyListItem _row, int _acmIdx)
	{
		NetManager.instance.SendAlchemysWr(m_UnitData.unitTableID, _acmIdx, _row.EquipType, _row.CurrentCursor, (Dictionary<string, object> _data) =>
		{
			// The reply: the hero's worn stones, and the one it took off back to the bag.
			UserMain.instance.RemoveBagAlchemy(_acmIdx);
			UserMain.instance.RemoveAllEquipAlchemy(m_UnitData.unitTableID);
			foreach (object row in (List<object>)_data[JsonKey.WearAlchemys])
				UserMain.instance.AddEquipAlchemy((List<object>)row);
			receive_Changed(_data);
		});
	}

	void OnClick_Strip()
	{
		if (m_SelectRow == null || !m_SelectRow.ExistAlchemyToSelectSlot())
			return;
		if (UserMain.instance.GetBagAlchemyDic().Count >= UserMain.instance.playerPoint(MoneyType.AlchemyBagSize))
		{
			PopUpManager.instance.addTimePopDialog(TextData.AlchemyUIText[35]);
			return;
		}
		EquipAlchemyListItem row = m_SelectRow;
		NetManager.instance.SendAlchemysStrip(m_UnitData.unitTableID, row.EquipType, row.CurrentCursor, (Dictionary<string, object> _data) =>
		{
			UserMain.instance.RemoveEquipAlchemy(m_UnitData.unitTableID, (EquipmentType)row.EquipType, row.CurrentCursor);
			// A hero with no stone left has no entry (isEquipAlchemyExist).
			if (UserMain.instance.GetEquipAlchemyDataList(m_UnitData.unitTableID).Count == 0)
				UserMain.instance.RemoveAllEquipAlchemy(m_UnitData.unitTableID);
			receive_Changed(_data);
		});
	}

	/// <summary>
	/// The bag takes back what the reply sends; the hero's stats, its rows and the screen's option
	/// totals follow its worn stones.
	/// </summary>
	void receive_Changed(Dictionary<string, object> _data)
	{
		foreach (object row in (List<object>)_data[JsonKey.Alchemys])
			UserMain.instance.AddBagAlchemy((List<object>)row);
		m_UnitData.reset_AlchemyOptionList(UserMain.instance.GetEquipAlchemyOptionList(m_UnitData.unitTableID));
		UI_UnitMain main = GetComponentInParent<UI_UnitMain>();
		main.RefreshEquipAlchemyInfo();
		main.RefreshAlchemyOptionInfo();
		m_RefreshDel();
	}

	void OnClick_BagUp()
	{
		if (!UserMain.instance.IsAlchemyBagAddPossible())
		{
			PopUpManager.instance.addTimePopDialog(TextData.AlchemyUIText[36]);
			return;
		}
		if (!UserMain.instance.checkPlayerPoint(MoneyType.GoBell, DefineClass.ACM_BAG_UP_PRICE))
			return;
		NetManager.instance.SendAlchemysBagUp(DefineClass.ACM_BAG_UP_PRICE, (Dictionary<string, object> _data) =>
		{
			UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toLong(JsonKey.GoBell, _data));
			UserMain.instance.updateSeverPoint(MoneyType.AlchemyBagSize, JsonDecode.toLong(JsonKey.AlchemyBagSize, _data));
			UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);
			set_BagList();
		});
	}
}
