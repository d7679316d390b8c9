/*
 * Plain data records for Elba stage entries, each holding a type, stage index, floor number and a
 * completion flag; bCom is the only field that can change after construction. ElbaRewardData fixes
 * the type to Reward and adds drop gold, while ElbaHolyPlace fixes it to HolyPlace and adds a buff
 * index.
 */
using UnityEngine;

public class ElbaData 
{
	ElbaType m_ElbaType;
	int m_nElbaStageIndex;
	int m_nFloorNum;
	bool m_bCom;

	public ElbaData(ElbaType _type, int _index, int _floorNum, bool _bCom)
	{
		m_ElbaType = _type;
		m_nElbaStageIndex = _index;
		m_nFloorNum = _floorNum;
		m_bCom = _bCom;
	}

	public ElbaType elbaType { get { return m_ElbaType; } }
	public int elbaStageIndex { get { return m_nElbaStageIndex; } }
	public int floorNum { get { return m_nFloorNum; } }
	public bool bCom { get { return m_bCom; } set { m_bCom = value; } }
}

public class ElbaRewardData : ElbaData
{
	int m_nDropGold;

	public ElbaRewardData(int _index, int _floor, int _gold, bool _bCom)
		: base(ElbaType.Reward, _index, _floor, _bCom)
	{
		m_nDropGold = _gold;
	}

	public int dropGold { get { return m_nDropGold; } }
}

public class ElbaHolyPlace : ElbaData
{
	int m_nElbaBuffIndex;

	public ElbaHolyPlace(int _index, int _floor, int _elbaBuffIndex, bool _bCom)
		: base(ElbaType.HolyPlace, _index, _floor, _bCom)
	{
		m_nElbaBuffIndex = _elbaBuffIndex;
	}

	public int elbaBuffIndex { get { return m_nElbaBuffIndex; } }
}
