using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friend's detail (BroManager.UIBroData, filled by the friend row's info button with the
/// friend's party): portrait, name and levels in a BroInfo, then up to five of the party's heroes;
/// back closes it and brings the screen under it in again.
/// </summary>
public class BroDetailInfo : UIBase
{
	public BroInfo m_BroInfo;
	public Transform m_UnitListTr;
	public tk2dUIItem m_BackBtn;

	const float UNIT_GAP = 115f;

	List<Unit_IconObj> m_UnitIconList = new List<Unit_IconObj>();

	public override void BringIn()
	{
		base.BringIn();
		if (m_bInit)
			return;
		m_bInit = true;
		m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;

		BroData data = BroManager.instance.UIBroData;
		m_BroInfo.set_Data(data);
		int count = Mathf.Min(data.unitDataList.Count, 5);
		// The row is centred on x = 0.
		float left = -UNIT_GAP * (count - 1) * 0.5f;
		for (int i = 0; i < count; ++i)
		{
			Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_UnitListTr, new Vector3(left + UNIT_GAP * i, 0f, -10f));
			icon.set_UnitData(data.unitDataList[i]);
			m_UnitIconList.Add(icon);
		}
	}

	public override void backPopUp()
	{
		m_BroInfo.Release();
		for (int i = 0; i < m_UnitIconList.Count; ++i)
			m_UnitIconList[i].Release();
		m_UnitIconList.Clear();
	}
}
