using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alchemy bag beside a unit's equipment rows: keeps which row's slot is selected, one at a
/// time across the rows.
/// </summary>
public class UI_UnitBagAlchemyInfo : MonoBehaviour
{
	public List<EquipAlchemyListItem> m_EquipRowList = new List<EquipAlchemyListItem>();

	EquipAlchemyListItem m_SelectRow;

	public EquipAlchemyListItem selectRow { get { return m_SelectRow; } }

	public void EquipAlchemySelectCursorRelease()
	{
		for (int i = 0; i < m_EquipRowList.Count; ++i)
			m_EquipRowList[i].SelectCursorRelease();
		m_SelectRow = null;
	}

	public void SetSelectEquipAlchemy(EquipAlchemyListItem _row)
	{
		m_SelectRow = _row;
		if (!m_EquipRowList.Contains(_row))
			m_EquipRowList.Add(_row);
	}
}
