using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forge side panel of Equipment_InfoWindow: the selected equipment's icon, name, reinforce
/// level ("n/max") and exp, and the held reinforce stones five a row. A stone's tap adds one, its
/// minus takes one back; Reinforce sends the chosen ones and the reply's level and exp show on the
/// item and its icons.
/// </summary>
public class Forge_InfoWindow : MonoBehaviour
{
	public Transform m_EquipIconTr;
	public TextMesh m_NameText;
	public TextMesh m_LevelText;
	public TextMesh m_ExpText;
	public List<ItemIconScrollGroup> m_MatGroupList = new List<ItemIconScrollGroup>();
	public tk2dUIItem m_Btn_Reinforce;

	Item_IconObj m_EquipIcon;
	List<ItemIconData> m_MatList = new List<ItemIconData>();
	bool m_bInit;

	public void InitForge()
	{
		EquipmentData equip = GameData.SelectedEquip;
		if (equip == null)
			return;
		if (!m_bInit)
		{
			m_bInit = true;
			for (int i = 0; i < m_MatGroupList.Count; ++i)
				m_MatGroupList[i].Initialize(i);
			m_Btn_Reinforce.OnClick += OnClick_Reinforce;
		}
		if (m_EquipIcon == null)
			m_EquipIcon = UIManager.instance.MakeItemIconObj(m_EquipIconTr, Vector3.zero);
		m_EquipIcon.set_IconData(MoneyType.Equip, equip.tableID);
		m_NameText.text = equip.table.name;
		set_MatList();
	}

	/// <summary>
	/// The held reinforce stones (etc items of type etItRef) in ItemIconDataCompare's order, none
	/// chosen.
	/// </summary>
	void set_MatList()
	{
		m_MatList.Clear();
		foreach (KeyValuePair<int, int> item in UserMain.instance.get_EtcItemDataDic())
		{
			EtcItemTableData table = TableDataManager.instance.get_EtcItemTableData(item.Key);
			if (item.Value > 0 && table != null && table.type == eEtcItemType.etItRef)
				m_MatList.Add(new ItemIconData(MoneyType.EtcIt, item.Key, 0));
		}
		m_MatList.Sort(new ItemIconDataCompare());
		for (int i = 0; i < m_MatGroupList.Count; ++i)
		{
			int first = Mathf.Min(i * 5, m_MatList.Count);
			m_MatGroupList[i].update_ItemList(m_MatList.GetRange(first, Mathf.Min(5, m_MatList.Count - first)), OnClick_Mat, OnClick_Minus);
			m_MatGroupList[i].reset_ItemList();
		}
		refresh_Level();
	}

	void refresh_Level()
	{
		EquipmentData equip = GameData.SelectedEquip;
		long exp = equip.equipUpgradeExp;
		for (int i = 0; i < m_MatList.Count; ++i)
			exp += m_MatList[i].count * TableDataManager.instance.get_EtcItemTableData(m_MatList[i].tableID).val;
		m_LevelText.text = TextData.FormatText(TextData.StatInfoText[11], equip.equipUpgradeNum, equip.get_MaxUpgradeNum());
		m_ExpText.text = TextData.FormatText(TextData.StatInfoText[11], exp, DefineClass.EQUIP_REF_EXP);
	}

	ItemIconData get_MatData(Item_IconObj _icon)
	{
		return m_MatList.Find(d => d.tableID == _icon.tableID);
	}

	void OnClick_Mat(Item_IconObj _icon)
	{
		ItemIconData data = get_MatData(_icon);
		if (data.count >= _icon.have)
			return;
		data.CountPlus();
		_icon.set_SelectCount(data.count);
		refresh_Level();
	}

	void OnClick_Minus(Item_IconObj _icon)
	{
		ItemIconData data = get_MatData(_icon);
		if (data.count <= 0)
			return;
		data.CountMinus();
		_icon.set_SelectCount(data.count);
		refresh_Level();
	}

	/// <summary>
	/// Refused at the top level or with no stone chosen. The slot is sent from 1, as the equipment
	/// upgrade sends it.
	/// </summary>
	void OnClick_Reinforce()
	{
		EquipmentData equip = GameData.SelectedEquip;
		if (equip.equipUpgradeNum >= equip.get_MaxUpgradeNum())
		{
			PopUpManager.instance.addTimePopDialog(TextData.ForgeUIText[2]);
			return;
		}
		List<List<int>> etcList = new List<List<int>>();
		for (int i = 0; i < m_MatList.Count; ++i)
		{
			if (m_MatList[i].count > 0)
				etcList.Add(new List<int> { m_MatList[i].tableID, m_MatList[i].count });
		}
		if (etcList.Count == 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.ForgeUIText[1]);
			return;
		}
		NetManager.instance.SendEquipmentReinforce(GameData.SelectedUnit.unitTableID, (int)equip.table.equipmentType + 1,
			new List<List<int>>(), new List<List<int>>(), etcList, 0, receive_Reinforce);
	}

	void receive_Reinforce(Dictionary<string, object> _data)
	{
		foreach (KeyValuePair<string, object> kv in JsonDecode.toDic(JsonKey.EtcItLst, _data))
			UserMain.instance.updateSeverPoint(MoneyType.EtcIt, System.Convert.ToInt32(kv.Key), System.Convert.ToInt32(kv.Value));
		GameData.SelectedEquip.set_UpgradeEquipment(JsonDecode.toInt(JsonKey.EquiRefs, _data), JsonDecode.toLong(JsonKey.EquiRefExp, _data));
		GameData.SelectedUnit.reset_UnitData();
		set_MatList();
		GetComponentInParent<Equipment_InfoWindow>().refreshValue();
	}

	public void close_Forge()
	{
		Release();
	}

	public void Release()
	{
		for (int i = 0; i < m_MatGroupList.Count; ++i)
			m_MatGroupList[i].release_ItemList();
		if (m_EquipIcon == null)
			return;
		m_EquipIcon.Release();
		Destroy(m_EquipIcon.gameObject);
		m_EquipIcon = null;
	}
}
