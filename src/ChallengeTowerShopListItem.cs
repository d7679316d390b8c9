/*
 * One challenge tower shop slot. SetData stores the slot data and builds the icon, name and cost,
 * then shows either the price or the already-bought label. A buy request is sent only if the slot
 * is unbought and checkPlayerPoint passes for the cost in EternityStone. The response updates the
 * currency, shows received items, marks the slot as purchased and refreshes the labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeTowerShopListItem : MonoBehaviour
{
	ChallengeTowerShopItemData itemData;
	Item_IconObj itemIconObj;

	[Header("[Item Name]")]
	public TextLabel TxtItemName;
	[Header("[Item Tr]")]
	public Transform ItemIconTr;
	[Header("[Item Cost]")]
	public TextMesh TxtCost;
	[Header("[Btns]")]
	public tk2dUIItem BtnBuy;
	public GameObject PriceObj;
	public TextMesh TxtAlreadyBuy;

	int GetUnitListIDX;
	List<List<object>> GetUnitList = new List<List<object>>();

	void Start()
	{
		// The handler is subscribed in Start, so it is added once for each instance.
		BtnBuy.OnClick += OnClickBuy;
	}

	public void SetData(ChallengeTowerShopItemData _data)
	{
		itemData = _data;
		makeItemIcon();

		GetItemData getItemData = new GetItemData((MoneyType)_data.ItTp, _data.ItIdx, _data.ItNum, -1);
		TxtItemName.text = getItemData.get_ItemName();

		TxtCost.text = itemData.ItCost.ToString();

		TxtAlreadyBuy.text = TextData.ShopUIText[19];

		RefreshPurchaseStatus();
	}

	void RefreshPurchaseStatus()
	{
		bool isBuy = ChallengeTowerManager.instance.IsAlreadyBuy(itemData.SlotNum);

		PriceObj.SetActive(!isBuy);
		TxtAlreadyBuy.gameObject.SetActive(isBuy);
	}

	void makeItemIcon()
	{
		itemIconObj = UIManager.instance.MakeItemIconObj(ItemIconTr, Vector3.zero);
		itemIconObj.transform.localScale = Vector3.one;
		itemIconObj.set_IconData((MoneyType)itemData.ItTp, itemData.ItIdx);
		itemIconObj.set_HaveNum(itemData.ItNum);
	}

	void OnClickBuy()
	{
		if(ChallengeTowerManager.instance.IsAlreadyBuy(itemData.SlotNum) == true)
		{
			// An already-bought slot shows a timed popup and sends no request.
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[30]);
			return;
		}

		if(UserMain.instance.checkPlayerPoint(MoneyType.EternityStone, itemData.ItCost) == false)
			return;

		NetManager.instance.SendChlTwShopBuyItem(itemData.SlotNum, itemData.ItTp, itemData.ItIdx, itemData.ItNum, ReceiveChlTwShopBuyItem);
	}

	void ReceiveChlTwShopBuyItem(Dictionary<string, object> _data)
	{
		// The balance from the server response replaces the local EternityStone count.
		UserMain.instance.updateSeverPoint(MoneyType.EternityStone, JsonDecode.toInt(JsonKey.ChallengeTowerRubyCnt, _data));
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Money);

		List<GetItemData> getItemList = new List<GetItemData>();
		UserMain.instance.Receive_CommonGetItem(_data, getItemList);

		UIManager.instance.make_GetItemPopup(getItemList);

		GetUnitPopup();

		// The slot is marked as bought before RefreshPurchaseStatus so that IsAlreadyBuy returns
		// true there.
		ChallengeTowerManager.instance.PurchaseItem(itemData.SlotNum);

		RefreshPurchaseStatus();
	}

	void GetUnitPopup()
	{
		// Each popup's close callback calls this method again, so the GetUnitList entries are
		// shown one after another, with GetUnitListIDX tracking the next one.
		if(GetUnitListIDX < GetUnitList.Count)
		{
			List<object> oAry = GetUnitList[GetUnitListIDX];
			
			PopupData pop = new PopupData(string.Empty, GetUnitPopEndDel);
			pop.set_Object(oAry);
			PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, pop);
			
			GetUnitListIDX++;
		}
	}

	void GetUnitPopEndDel(PopResult _result, object _param)
	{
		GetUnitPopup();
	}

	/// <summary>
	/// Only the icon is released here; the shop destroys this item's GameObject itself.
	/// </summary>
	public void Release()
	{
		itemIconObj.Release();
	}
}
