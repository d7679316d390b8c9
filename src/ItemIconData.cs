/*
 * Holds an item's money type, table ID, a selected count and an evolution number for item list
 * icons.
 */
using UnityEngine;



//아이템리스트에 사용될 아이콘 클래스
public class ItemIconData
{
	MoneyType m_Type; // 아이템 타입
	int m_nTableID; // 아이템 테이블 ID
	int m_nSelectCount; // 아이템 개수
	int m_nEvolNum;
	
	public ItemIconData(MoneyType _type, int _tableID, int _count)
	{
		m_Type			= _type;
		m_nTableID		= _tableID;
		m_nSelectCount	= _count;
	}
	
	/// <summary>
	/// Same parameter types as the other constructor in a different order; this one sets the
	/// evolution number and leaves the count at 0.
	/// </summary>
	public ItemIconData(int _tableID, MoneyType _type, int _evolNum)
	{
		m_Type			= _type;
		m_nTableID		= _tableID;
		m_nEvolNum		= _evolNum;
	}
	
	public MoneyType type { get { return m_Type; } }
	public int tableID { get { return m_nTableID; } }
	public int count { get { return m_nSelectCount; } }
	public int evol { get { return m_nEvolNum; } }
	
	//개수 초기화
	public void CountReset()
	{
		m_nSelectCount = 0;	
	}
	
	public void CountPlus()
	{
		m_nSelectCount++;	
	}
	
	public void CountMinus()
	{
		m_nSelectCount--;	
	}
}
