using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward notice: title and text over a row of item icons. The items are the popup's object when
/// it is a list of GetItemData (posted items), else PopUpManager.rewardItemList.
/// </summary>
public class RewardPopUp : PopupControl
{
	public TextMesh m_TitleText;
	public TextLabel m_SubText;
	public Transform m_ItemIconTr;
	public tk2dUIItem m_OkBtn;

	const float ICON_GAP = 100f;

	List<Item_IconObj> m_IconList = new List<Item_IconObj>();

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_OkBtn.OnClick += TouchOkButton;

		m_TitleText.text = m_pPopupData.title;
		m_SubText.text = m_pPopupData.subtext;

		List<GetItemData> items = m_pPopupData.popupObj as List<GetItemData>;
		if (items == null)
			items = PopUpManager.instance.rewardItemList;

		// A None entry is the unknown reward, drawn as its own icon.
		for (int i = 0; i < items.Count; ++i)
		{
			Item_IconObj icon = UIManager.instance.MakeItemIconObj(m_ItemIconTr, Vector3.zero);
			icon.set_IconData(items[i].itemIconType, items[i].itemID);
			icon.set_HaveNum(items[i].itemCount);
			m_IconList.Add(icon);
		}
		for (int i = 0; i < m_IconList.Count; ++i)
			m_IconList[i].transform.localPosition = new Vector3((i - (m_IconList.Count - 1) / 2f) * ICON_GAP, 0f, -1f);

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
