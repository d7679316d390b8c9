using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extra rewards of a chapter (popupObj: list of StageExtraRewardTable): one reward row each with
/// its item; OK closes.
/// </summary>
public class StageExtraRewardPopup : PopupControl
{
	public Transform m_ListTr;
	public tk2dUIItem m_Btn_OK;

	const float LIST_GAP = 100f;

	List<Item_IconObj> m_IconList = new List<Item_IconObj>();

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;

		List<StageExtraRewardTable> list = m_pPopupData.popupObj as List<StageExtraRewardTable>;
		for (int i = 0; list != null && i < list.Count; ++i)
		{
			Item_IconObj icon = UIManager.instance.MakeItemIconObj(m_ListTr, new Vector3(0f, -LIST_GAP * i, 0f));
			icon.set_IconData(list[i].moneyType, list[i].itemIndex);
			icon.set_HaveNum(list[i].itemCount);
			m_IconList.Add(icon);
		}
		BringIn();
	}

	public override void Release()
	{
		for (int i = 0; i < m_IconList.Count; ++i)
			m_IconList[i].Release();
		m_IconList.Clear();
		base.Release();
	}
}
