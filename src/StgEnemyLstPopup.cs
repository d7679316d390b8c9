/*
 * Shows one level-1 unit icon per distinct monster of the stage, placed in a row ICON_GAP apart so
 * that the third icon sits at x = 200. Normal monsters come first, in listed order, and the boss
 * follows unless it is already among them. An index of 0 or below marks an empty slot and is
 * skipped, and duplicates appear only once. Release frees the icons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies of a stage (popupObj: stage index): one unit icon per kind of monster of the stage and its boss.
/// </summary>
public class StgEnemyLstPopup : PopupControl
{
	public Transform m_ListTr;
	public tk2dUIItem m_Btn_OK;

	const float ICON_GAP = 100f;

	List<Unit_IconObj> m_IconList = new List<Unit_IconObj>();

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;

		// popupObj must hold a boxed int stage index for this cast.
		StageTableData stage = TableDataManager.instance.get_StageTableData((int)m_pPopupData.popupObj);
		List<int> monList = new List<int>();
		if (stage.aMonIndex != null)
		{
			for (int i = 0; i < stage.aMonIndex.Length; ++i)
				if (stage.aMonIndex[i] > 0 && !monList.Contains(stage.aMonIndex[i]))
					monList.Add(stage.aMonIndex[i]);
		}
		if (stage.bossMonIndex > 0 && !monList.Contains(stage.bossMonIndex))
			monList.Add(stage.bossMonIndex);
		for (int i = 0; i < monList.Count; ++i)
		{
			Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_ListTr, new Vector3(i * ICON_GAP, 0f, 0f));
			icon.set_UnitData(monList[i], 1);
			m_IconList.Add(icon);
		}
		BringIn();
	}

	public int iconCount { get { return m_IconList.Count; } }

	public override void Release()
	{
		for (int i = 0; i < m_IconList.Count; ++i)
			m_IconList[i].Release();
		m_IconList.Clear();
		base.Release();
	}
}
