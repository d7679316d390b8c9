/*
 * Lists every owned gold bar item, shows the total sale price and sells them all at once. Selling
 * sends one sale request per item kind, and each response starts the next request until the list
 * is empty. It then closes the popup and shows the gold gained. m_bSell blocks closing and a
 * second sale while the chain runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoldItemSellPopup : PopupControl
{
	public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_SellBtn;

	public tk2dUIScrollableArea m_ScrollArea;
	public Transform m_Tr;

	public TextReSize m_SellTitleText;
	public TextMesh m_SellPriceText;

	private int m_nGetGoldNum;
	private bool m_bSell;

	private List<Item_IconObj> m_ItemList = new List<Item_IconObj>();
	/// <summary>
	/// START_X is the left edge when the icons overflow the scroll area; make_List overwrites it
	/// when they fit.
	/// </summary>
	private float START_X = -224f;
	private float GAP = 100f;

	private int m_nTotalSellGold;

	private List<int> m_SellItemIndexList = new List<int>();

	private Vector3 m_ListItemPos = Vector3.zero;
	
	public override void Release ()
	{
		for(int i = 0; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].Release();
		}

		m_ItemList.Clear();

		base.Release ();
	}

	#region init

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		make_List();

		m_OutBtn.OnClick += TouchNoButton;
		m_SellBtn.OnClick += SellBtnUI;
	}

	private void make_List()
	{
		m_SellItemIndexList.Clear();

		foreach(var pair in UserMain.instance.get_EtcItemDataDic())
		{
			if(UserMain.instance.get_EtcItemCount(pair.Key) > 0) 
			{
				// The key shifted right by four is its item type, so all keys from GoldBar * 16 to
				// GoldBar * 16 + 15 qualify.
				if(pair.Key >> 4 == (int)EtcItemType.GoldBar)
				{
					m_SellItemIndexList.Add(pair.Key);
				}
			}
		}

		if(m_SellItemIndexList.Count * GAP < m_ScrollArea.VisibleAreaLength)
		{
			// This centres the icons: with 3 items START_X = 2 / 2 * -100 = -100, giving x of
			// -100, 0 and 100.
			START_X = (m_SellItemIndexList.Count - 1) / 2f * -GAP;
		}

		int itemIndex = 0;
		int itemCount = 0;
		int sellGold = 0;

		m_nTotalSellGold = 0;						// 전체 판매 금액.

		for(int i = 0; i < m_SellItemIndexList.Count; ++i)
		{
			itemIndex = m_SellItemIndexList[i];
			itemCount = UserMain.instance.get_EtcItemCount(itemIndex);
			sellGold = TableDataManager.instance.get_EtcItemTableData(itemIndex).sellPrice;

			m_ListItemPos.x = START_X + i * GAP;

			Item_IconObj pTemp = UIManager.instance.MakeItemIconObj(m_Tr, m_ListItemPos);
			pTemp.set_IconData(MoneyType.EtcIt, itemIndex);
			pTemp.set_HaveNum(itemCount);

			// The total is the sum of price times count over every kind, kept in an int.
			m_nTotalSellGold += sellGold * itemCount;

			m_ItemList.Add(pTemp);
		}

		// 사이즈 조정.
		m_ScrollArea.ContentLength = m_SellItemIndexList.Count * GAP + 10f;

		m_SellTitleText.text = TextData.FormatText(TextData.StatInfoText[8], TextData.InventoryText[(int)MoneyType.EtcIt], string.Empty);
		m_SellPriceText.text = m_nTotalSellGold.ToString();
	}
	
	#endregion
	
	/// <summary>
	/// Closing is ignored while a sale chain is running.
	/// </summary>
	protected override void TouchNoButton()
	{
		if(m_bSell) return;

		base.TouchNoButton();
	}
	
	#region btn event
	
	private void SellBtnUI()
	{
		if(m_bSell) return;

		// An empty list only logs and closes, with no request sent.
		if(m_SellItemIndexList.Count <= 0)
		{
			Debug.LogError("Not Found Sell Items");
			TouchNoButton();
			return;
		}

		m_bSell = true;

		m_nGetGoldNum = 0;
		Send_SellItem();
	}

	private void Send_SellItem()
	{
		// The sale always takes the head of the list and sells its whole current count.
		int itemIdx = m_SellItemIndexList[0];
		int itemCount = UserMain.instance.get_EtcItemCount(itemIdx);

		NetManager.instance.Send_ItemSale((int)MoneyType.Gold, itemIdx, itemCount, Receive_SellItem);
	}

	private void Receive_SellItem(Dictionary<string, object> _pData)
	{
		long gold	= JsonDecode.toLong(JsonKey.Gold, _pData);

		// The gain is the server gold minus local gold, so it must be read before updateSeverPoint
		// replaces the local value.
		m_nGetGoldNum	+= (int)(gold - UserMain.instance.playerPoint(MoneyType.Gold));
		
		UserMain.instance.updateSeverPoint(MoneyType.Gold, gold);
		
		int itemCount = JsonDecode.toInt(JsonKey.ItNum, _pData);
		UserMain.instance.updateSeverPoint(MoneyType.EtcIt, m_SellItemIndexList[0], itemCount);

		// Dropping the head makes the next Send_SellItem sell the next kind.
		m_SellItemIndexList.RemoveAt(0);

		if(m_SellItemIndexList.Count > 0)
		{
			Send_SellItem();
		}
		else
		{
			// Reset before TouchNoButton, since the override would otherwise refuse to close.
			m_bSell = false;

			SoundManager.instance.playFxSound(SoundIndex.Menu_sell);
			TouchNoButton();
			
			PopUpManager.instance.addTimePopDialog(TextData.FormatText(TextData.ShopUIText[20], TextData.UserPointText[3], m_nGetGoldNum));
		}
	}
	
	#endregion
}
