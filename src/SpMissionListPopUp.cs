/*
 * Builds one MissionListItem row per special mission under m_ListTr, with row i placed LIST_GAP
 * lower each time (row 2 sits at y = -220), and routes each row's claim to TouchClaim. A claim
 * stores the mission as MissionManager's selected one and asks NetManager for its reward, with
 * MissionManager's handler taking the reply. It then closes the popup at once, without waiting for
 * that reply. Release frees every row before the base release.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The special missions (MissionManager Special list) as mission rows; a cleared row claims its
/// reward like the mission screen.
/// </summary>
public class SpMissionListPopUp : PopupControl
{
	public Transform m_ListTr;
	public tk2dUIItem m_Btn_OK;

	const float LIST_GAP = 110f;

	List<MissionListItem> m_ListItems = new List<MissionListItem>();

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;

		List<MissionData> list = MissionManager.instance.get_MissionList(MissionType.Special);
		// A null mission list leaves the popup empty instead of throwing.
		for (int i = 0; list != null && i < list.Count; ++i)
		{
			GameObject obj = Instantiate(Resources.Load("UI_RH/Mission/MissionListItem")) as GameObject;
			obj.transform.parent = m_ListTr;
			obj.transform.localPosition = new Vector3(0f, -LIST_GAP * i, 0f);
			MissionListItem item = obj.GetComponent<MissionListItem>();
			item.set_Mission(list[i], TouchClaim, true);
			m_ListItems.Add(item);
		}
		BringIn();
	}

	void TouchClaim(MissionListItem _item)
	{
		MissionManager.instance.SelectMissionData = _item.missionData;
		NetManager.instance.GetMissionReward(_item.missionData.idx, MissionManager.instance.reciveMissionReward);
		TouchOkButton();
	}

	public override void Release()
	{
		for (int i = 0; i < m_ListItems.Count; ++i)
			m_ListItems[i].Release();
		m_ListItems.Clear();
		base.Release();
	}
}
