using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild's members on the selected capture stage's world (GetOcptGudMem): one row each, most
/// captures first (CaptureUserDataCompare), with its rank and its share of the guild's captures
/// there; OK closes it.
/// </summary>
public class CaptureUserInfoPopup : PopupControl
{
	public Transform m_ListTr;
	public tk2dUIItem m_Btn_OK;

	const float LIST_HEI = 100f;

	List<CaptureUserRankListItem> m_ItemList = new List<CaptureUserRankListItem>();

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;
		NetManager.instance.Send_GetOcptGudMem(GameData.SelectStage.worldIndex, Receive_GetOcptGudMem);
		BringIn();
	}

	/// <summary>
	/// OcptMemLst rows: a member's name, representative hero (id, level, intimacy, grade), then its
	/// captures on the world.
	/// </summary>
	void Receive_GetOcptGudMem(Dictionary<string, object> _data)
	{
		List<GuildUserData> members = new List<GuildUserData>();
		int total = 0;
		foreach (object row in JsonDecode.toList(JsonKey.OcptMemLst, _data))
		{
			List<object> fields = (List<object>)row;
			GuildUserData member = new GuildUserData(fields);
			member.captureCount = Convert.ToInt32(fields[5]);
			total += member.captureCount;
			members.Add(member);
		}
		members.Sort(new CaptureUserDataCompare());

		UnityEngine.Object resObj = Resources.Load("UI_RH/ListItem/CaptureUserRankListItem");
		for (int i = 0; i < members.Count; ++i)
		{
			CaptureUserRankListItem item = (Instantiate(resObj) as GameObject).GetComponent<CaptureUserRankListItem>();
			item.transform.parent = m_ListTr;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(0f, -i * LIST_HEI, 0f);
			item.set_ListItem(i, members[i], i + 1, total == 0 ? 0 : members[i].captureCount * 100 / total, members[i].captureCount);
			m_ItemList.Add(item);
		}
	}

	public override void Release()
	{
		for (int i = 0; i < m_ItemList.Count; ++i)
			m_ItemList[i].Release();
		m_ItemList.Clear();
		base.Release();
	}
}
