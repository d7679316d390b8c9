using UnityEngine;

/// <summary>
/// The forge side panel of Equipment_InfoWindow: the selected equipment's icon, name and level,
/// shown while the panel is open.
/// </summary>
public class Forge_InfoWindow : MonoBehaviour
{
	public Transform m_EquipIconTr;
	public TextMesh m_NameText;
	public TextMesh m_LevelText;

	Item_IconObj m_EquipIcon;

	public void InitForge()
	{
		EquipmentData equip = GameData.SelectedEquip;
		if (equip == null)
			return;
		if (m_EquipIcon == null)
			m_EquipIcon = UIManager.instance.MakeItemIconObj(m_EquipIconTr, Vector3.zero);
		m_EquipIcon.set_IconData(MoneyType.Equip, equip.tableID);
		m_NameText.text = equip.table.name;
		m_LevelText.text = equip.equipUpgradeNum.ToString();
	}

	public void close_Forge()
	{
		Release();
	}

	public void Release()
	{
		if (m_EquipIcon == null)
			return;
		m_EquipIcon.Release();
		Destroy(m_EquipIcon.gameObject);
		m_EquipIcon = null;
	}
}
