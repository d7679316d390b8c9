/*
 * Builds one cash-store entry from a positional row of values. The columns are read in a fixed
 * order: item type, item id, count, event bonus, VIP point, cash number and product id. A price
 * column is read only if the row has an eighth value. The type and item id are combined into a
 * single lookup index, and itemName builds a display string from the TextData tables.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class CashStoreData
{
	private int m_nCashStoreIndex;
	private MoneyType m_ItemType;
	private int m_nItemID;
	private int m_nItemCount;
	private int m_nEventBonus;
	private int m_nVipPoint;
	private int m_nCashNum;
	private string m_productID;

	private int m_nPrice;

	public CashStoreData( List<object> values )
	{
		int i = 0;
		// A row with fewer than seven values throws when an index past the end is read.
		m_ItemType = (MoneyType)System.Convert.ToInt32(values[i++]);
		m_nItemID = System.Convert.ToInt32(values[i++]);
		m_nItemCount = System.Convert.ToInt32(values[i++]);
		m_nEventBonus = System.Convert.ToInt32(values[i++]);
		m_nVipPoint = System.Convert.ToInt32(values[i++]);
		m_nCashNum = System.Convert.ToInt32(values[i++]);
		m_productID = System.Convert.ToString(values[i++]);

		// The price column is optional; without it, price stays 0.
		if( i < values.Count )
			m_nPrice = System.Convert.ToInt32(values[i++]);

		// The type is shifted up 10 bits and the item id is added, so type 3 with item 5 gives
		// 3*1024+5 = 3077; the result is distinct for each pair only while itemID stays between 0
		// and 1023.
		m_nCashStoreIndex = ((int)itemType<<10) + itemID;
	}

	public int cashStoreIndex
	{
		get { return m_nCashStoreIndex; }	
	}

	public MoneyType itemType
	{
		get { return m_ItemType; }
	}

	public int itemID
	{
		get { return m_nItemID; }
	}

	public int itemCount
	{
		get { return m_nItemCount; }
	}

	public int eventBonus
	{
		get { return m_nEventBonus; }
	}

	public int vipPoint
	{
		get { return m_nVipPoint; }
	}

	public int cashNum
	{
		get { return m_nCashNum; }
	}

	public string productID
	{
		get { return m_productID; }
	}

	public int price
	{
		get { return m_nPrice; }
	}

	public string itemName
	{
		get
		{
			// The three monthly-pass types use fixed CashShopText entries; every other type
			// formats the count together with the currency name found at the type's numeric value.
			if( itemType == MoneyType.MonthPay )
				return TextData.CashShopText[ 0 ];
			if( itemType == MoneyType.AnySoulStnMonthPay )
				return TextData.CashShopText[ 1 ];
			if( itemType == MoneyType.PremiumMonthPay )
				return TextData.CashShopText[ 2 ];
			return string.Format( TextData.StatInfoText[0], itemCount, TextData.UserPointText[(int)itemType]);
		}
	}
}
