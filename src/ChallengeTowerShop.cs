/*
 * Challenge tower shop UI. Each BringIn refreshes the countdown and rebuilds the item list from
 * table data, keyed by SlotNum. LateUpdate calls RefreshTime, which updates the countdown text
 * once per second. When the reset time is reached, RefreshTime sends a single buy-list request.
 * The response moves the reset time forward one day, stores the new buy list and rebuilds every
 * item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeTowerShop : UIBase
{
	[Header("[Title]")]
	public TextReSize TxtTitle;
	[Header("[Refresh Info]")]
	public TextLabel TxtRefreshTime;
	[Header ("[Item List]")]
	public tk2dUIScrollableArea ItemListScroll;
	public CustomGrid ItemListGrid;
	[Header ("[Btn]")]
	public tk2dUIItem BtnClose;

	/// <summary>
	/// Starting at 1 makes the first RefreshTime call update the text at once rather than a second
	/// later.
	/// </summary>
	float refreshRunTime = 1f;

	/// <summary>
	/// This flag is cleared while a buy-list request is pending, so reaching the reset time sends
	/// only one request.
	/// </summary>
	bool refreshListItem = true;

	Dictionary<int, ChallengeTowerShopListItem> itemDic = new Dictionary<int, ChallengeTowerShopListItem>();
	
	public override void BringIn()
	{
		base.BringIn();

		if(m_bInit == false)
		{
			BtnClose.OnClick += OnClickClose;

			TxtTitle.text = TextData.ChallengeTowerUIText[17];
			
			m_bInit = true;
		}

		RefreshTime();
		// Called on every opening; old items are released and itemDic is cleared first, since Add
		// throws if a SlotNum is added twice.
		foreach(KeyValuePair<int, ChallengeTowerShopListItem> element in itemDic)
		{
			element.Value.Release();
			DestroyImmediate(element.Value.gameObject);
		}
		itemDic.Clear();
		MakeItemList();
	}

	void MakeItemList()
	{
		List<ChallengeTowerShopItemData> shopItemList = TableDataManager.instance.GetChallengeTowerShopList();
		for (int i = 0; i < shopItemList.Count; i++)
		{
			GameObject obj = Instantiate(Resources.Load("UI_RH/ChallengeTowerUI/ChallengeTowerShopListItem")) as GameObject;
			ChallengeTowerShopListItem script = obj.GetComponent<ChallengeTowerShopListItem>();
			script.transform.parent = ItemListGrid.transform;
			script.transform.localPosition = Vector3.zero;
			script.SetData(shopItemList[i]);
			itemDic.Add(shopItemList[i].SlotNum, script);
		}

		// Items are laid out two per row; for example, five items give 2 rows plus 1, so 3 rows
		// times CellWidth.
		int listCount = itemDic.Count / 2;
		if(itemDic.Count % 2 > 0) listCount++;
		ItemListScroll.ContentLength = listCount * ItemListGrid.CellWidth;
		ItemListGrid.Reposition();
	}

	void LateUpdate()
	{
		RefreshTime();
	}

	void RefreshTime()
	{
		refreshRunTime += Time.deltaTime;
		if(refreshRunTime >= 1.0f)
		{
			refreshRunTime = 0;

			TimeSpan delta = ChallengeTowerManager.instance.NextShopListResetTime - TimeManager.instance.Now;

			string resetTimeStr = string.Empty;
			// Under a day the countdown is shown as hours, minutes and seconds; otherwise it is
			// shown as days and hours.
			if(delta.Days < 1)
			{
				resetTimeStr = string.Format(TextData.StatInfoText[19], delta.Hours, delta.Minutes, delta.Seconds);
			}
			else
			{
				resetTimeStr = string.Format(TextData.StatInfoText[7], string.Format(TextData.TimeText[1], delta.Days, delta.Hours), TextData.TimeText[4]);
			}

			TxtRefreshTime.text = string.Format(TextData.ChallengeTowerUIText[18], resetTimeStr);

			if(refreshListItem)
			{
				if(TimeManager.instance.Now >= ChallengeTowerManager.instance.NextShopListResetTime)
				{
					refreshListItem = false;
					NetManager.instance.SendChlTwShopBuyLst(ReceiveChlTwShopBuyLst);
				}
			}
		}
	}

	void ReceiveChlTwShopBuyLst(Dictionary<string, object> _data)
	{
		// The reset time advances one day from its previous value, not from the current time.
		ChallengeTowerManager.instance.NextShopListResetTime = ChallengeTowerManager.instance.NextShopListResetTime.AddDays(1);
		refreshListItem = true;

		ChallengeTowerManager.instance.SetShopBuyList(_data);

		foreach(KeyValuePair<int, ChallengeTowerShopListItem> element in itemDic)
		{
			element.Value.Release();
			DestroyImmediate(element.Value.gameObject);
		}
		itemDic.Clear();

		RefreshTime();
		MakeItemList();
	}

	void OnClickClose()
	{
		UIManager.instance.release_UI();
	}
}
