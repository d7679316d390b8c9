/*
 * Parses one reward table row: a rank followed by exactly five reward triples of money type, item
 * id and amount, 16 columns in all.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankBattle15RewardTable  {

	int     m_nRank;
	
	List<GetItemData>   m_GetItemList = new List<GetItemData>();
	
	public RankBattle15RewardTable(List<object> _value)
	{
		int ExceIndex = 0;

		m_GetItemList.Clear();
		m_nRank = Convert.ToInt32(_value[ExceIndex++]);

		MoneyType itemType = MoneyType.None;
		int item_id = 0;
		int item_Value = 0;
		// Every row yields five entries, and a row shorter than 16 columns throws on indexing.
		for(int i = 0; i < 5; ++i)
		{
			itemType = (MoneyType)Convert.ToInt32(_value[ExceIndex++]);
			item_id = Convert.ToInt32(_value[ExceIndex++]);
			item_Value = Convert.ToInt32(_value[ExceIndex++]);
			m_GetItemList.Add(new GetItemData(itemType, item_id, item_Value, -1));
		}
	}

	public List<GetItemData> getItemData {
		get { return m_GetItemList;}
	}
	
	public int rank
	{
		get { return m_nRank; }
	}
}
