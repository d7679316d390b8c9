/*
 * Parses one real-time raid table row in one of two column layouts and answers whether that raid
 * is open now. Type 1 opens on its own weekday and hour bits, type 2 on those of the PVP table
 * held by TableDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RealRaidTableData {

	int m_nRealType;
	int m_nIndex;
	int m_nWorldNum;
	int m_nEnterUserLevel;
	int m_nWeekValue;
	int m_nHourValue;
	int m_nUserExp;
	
	List<ItemIconData> m_GetItemList = new List<ItemIconData>();
	

	public RealRaidTableData(List<object> _values)
	{
		int ExceIndex = 0;
		// A first column below 3 marks a normal row that starts with its type; any other row has
		// no type column, is treated as type 1, and skips one column after the exp.
		if(Convert.ToInt32(_values[0]) < 3) // 노멀 레이드 테이블
		{
			m_nRealType = Convert.ToInt32(_values[ExceIndex++]);
			
			m_nEnterUserLevel = Convert.ToInt32(_values[ExceIndex++]);
			m_nWorldNum = Convert.ToInt32(_values[ExceIndex++]);
			// The index puts the level above four bits of world number; e.g. level 20 and world 3
			// give 323, and a world of 16 or more overlaps the level bits.
			m_nIndex = (m_nEnterUserLevel << 4) + m_nWorldNum;
			
			m_nWeekValue = Convert.ToInt32(_values[ExceIndex++]);
			m_nHourValue = Convert.ToInt32(_values[ExceIndex++]);

			m_nUserExp = Convert.ToInt32(_values[ExceIndex++]);
			
			for (int i = 0; i < 5; ++i)
			{
				int tempType = Convert.ToInt32(_values[ExceIndex++]);
				int tempId = Convert.ToInt32(_values[ExceIndex++]);
				int tempValue = Convert.ToInt32(_values[ExceIndex++]);
				m_GetItemList.Add(new ItemIconData((MoneyType)tempType, tempId, tempValue));
			}
			
		}else
		{	
			//PVP 리얼레이드 테이블
			m_nRealType = 1;
			m_nEnterUserLevel = Convert.ToInt32(_values[ExceIndex++]);
			m_nWorldNum = Convert.ToInt32(_values[ExceIndex++]);
			m_nIndex = (m_nEnterUserLevel << 4) + m_nWorldNum;
			
			m_nWeekValue = Convert.ToInt32(_values[ExceIndex++]);
			m_nHourValue = Convert.ToInt32(_values[ExceIndex++]);
			m_nUserExp = Convert.ToInt32(_values[ExceIndex++]);
			++ExceIndex;
			
			for (int i = 0; i < 5; ++i)
			{
				int tempType = Convert.ToInt32(_values[ExceIndex++]);
				int tempId = Convert.ToInt32(_values[ExceIndex++]);
				int tempValue = Convert.ToInt32(_values[ExceIndex++]);
				m_GetItemList.Add(new ItemIconData((MoneyType)tempType, tempId, tempValue));
			}
		}
	}

	public int type {
		get { return m_nRealType; }
	}
	
	public int index
	{
		get { return m_nIndex; }
	}

	public int worldNum {
		get { return m_nWorldNum; }
	}
	
	public int enterUserLevel
	{
		get { return m_nEnterUserLevel; }
	}
	
	public int weekValue {
		get { return m_nWeekValue; }
	}
	
	public int hourValue {
		get { return m_nHourValue; }
	}

	public int userExp {
		get { return m_nUserExp; }
	}

	public List<ItemIconData> getItemList {
		get { return m_GetItemList; }
	}

	public bool Check_Open() {
		switch(m_nRealType) {
		case 1:
			// 항상 오픈
			if(weekValue == 0 && hourValue == 0) {
				return true;
			}
			if (TimeManager.instance.checkDayWeekHourBit(m_nWeekValue, m_nHourValue) == true)
			{
				return true;
			}
			break;
		case 2:
			// Type 2 ignores its own schedule and uses the PVP table's, and a missing table means
			// closed.
			RealRaidTableData tempTable = TableDataManager.instance.pRealPVPTableData;
			Debug.Log("tempTable : " + (tempTable != null));
			if (tempTable != null && TimeManager.instance.checkDayWeekHourBit(tempTable.weekValue, tempTable.hourValue) == true)
			{
				return true;
			}
			break;
		}
        // Any other type is closed.
        return false;
	}
}
