using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Premium draw rates (from the gacha screen): the unit icons that the premium draw can give,
/// listed from the unit table; back closes it.
/// </summary>
public class PrmDrawItemUI : UIBase
{
	public Transform m_ListTr;
	public tk2dUIItem m_BackBtn;

	const int LINE_NUM = 6;
	const float ICON_GAP = 100f;

	List<Unit_IconObj> m_IconList = new List<Unit_IconObj>();

	public override void BringIn()
	{
		base.BringIn();
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			foreach (UnitTableData data in TableDataManager.instance.get_UnitTableDic().Values)
			{
				int n = m_IconList.Count;
				Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_ListTr, new Vector3((n % LINE_NUM) * ICON_GAP, -(n / LINE_NUM) * ICON_GAP, 0f));
				icon.set_UnitData(data);
				m_IconList.Add(icon);
			}
		}
	}

	public int iconCount { get { return m_IconList.Count; } }

	public override void backPopUp()
	{
		base.backPopUp();
		for (int i = 0; i < m_IconList.Count; ++i)
			m_IconList[i].Release();
		m_IconList.Clear();
	}
}
