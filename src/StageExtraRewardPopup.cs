/*
 * Lists every stage of the tapped marker's world that has an extra reward, in stage index order,
 * with each row LIST_GAP below the last. A Get tap stores the table and row in shared fields
 * before sending the claim. The reply handler then reads those fields back to mark the stage
 * claimed, apply the reply's items, show the reward popup and play a sound. It also refreshes both
 * the row and the current screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extra rewards of a chapter (popupObj: the StageExtraRewardTable of the tapped marker): a
/// StageExtraRewardListItem for each reward of its world; Get claims one (Send_GetStgBns); OK closes.
/// </summary>
public class StageExtraRewardPopup : PopupControl
{
	public Transform m_ListTr;
	public tk2dUIItem m_Btn_OK;

	const float LIST_GAP = 100f;

	List<StageExtraRewardListItem> m_ItemList = new List<StageExtraRewardListItem>();
	StageExtraRewardTable m_GetTable;
	StageExtraRewardListItem m_GetItem;

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;

		StageExtraRewardTable tapped = m_pPopupData.popupObj as StageExtraRewardTable;
		Object itemObj = Resources.Load("UI_RH/ListItem/StageExtraRewardListItem");
		foreach (int stage in TableDataManager.instance.get_WorldStageList(tapped.dungeonType, tapped.worldNum))
		{
			// A stage without an extra reward row gets no item, and the next item takes its place,
			// because positions use the count of items made so far.
			StageExtraRewardTable table = TableDataManager.instance.get_StageExtraReward(stage);
			if (table == null) continue;
			StageExtraRewardListItem item = (Instantiate(itemObj) as GameObject).GetComponent<StageExtraRewardListItem>();
			item.transform.parent = m_ListTr;
			item.transform.localPosition = new Vector3(0f, -LIST_GAP * m_ItemList.Count, 0f);
			// The lambda captures this iteration's table and item, so each row's Get button claims
			// its own stage.
			item.set_ExtraRewardListItem(table, () => GetBtnDel(table, item));
			m_ItemList.Add(item);
		}
		BringIn();
	}

	void GetBtnDel(StageExtraRewardTable _table, StageExtraRewardListItem _item)
	{
		m_GetTable = _table;
		m_GetItem = _item;
		NetManager.instance.Send_GetStgBns(_table.stageIndex, receive_GetStgBns);
	}

	void receive_GetStgBns(Dictionary<string, object> data)
	{
		// The fields set in GetBtnDel are read here, so they must hold the tapped row when the
		// reply arrives.
		UserMain.instance.set_StageExtraReward(m_GetTable.stageIndex);
		UserMain.instance.Receive_CommonGetItem(data, null);
		UIManager.instance.make_GetItemPopup(new GetItemData(m_GetTable.moneyType, m_GetTable.itemIndex, m_GetTable.itemCount));
		SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
		m_GetItem.RefreshBtn();
		// The map's marker of the claimed stage goes.
		UIManager.instance.NowUiBase().refreshValue();
	}

	public override void Release()
	{
		for (int i = 0; i < m_ItemList.Count; ++i)
			m_ItemList[i].Release();
		m_ItemList.Clear();
		base.Release();
	}
}
