/*
 * Holds one town slot: its index, its type, its hero ids, when production started and how many
 * hours it runs, a guard expiry time, a defence count, and whether production is running (bMake).
 * The short constructor makes an idle slot, and the long one rebuilds a running slot from server
 * time strings. set_EmptyTownData and set_MakeTownData switch the slot between those states, and
 * get_TotalBattlePoint sums the power of its heroes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TownData {
	TownType m_TownType;	// 타운 타입
	int m_nTownIndex;	//타운 인덱스
	int m_nMakeHour; 	// 만든 시간(1,3,6)
	DateTime m_StartTime; // 만든 시간
	/// <summary>
	/// Set to the parsed guard time plus one hour in the long constructor. set_MakeTownData sets it
	/// to one hour before now, so it is already past.
	/// </summary>
	DateTime m_GuardTime;
	
	/// <summary>
	/// Both the constructors and set_MakeTownData keep the caller's list reference instead of
	/// copying it. set_EmptyTownData's Clear therefore empties that same list.
	/// </summary>
	List<int> m_HeroList = new List<int>();
	
	int m_nDefCount;
	
	bool m_bMake;
	
	public TownData(int _townIndex, List<int> _heroList, TownType _type)
	{
		m_nTownIndex = _townIndex;
		m_HeroList = _heroList;
		m_TownType = _type;
		
		m_bMake = false;
		m_nDefCount = 0;
	}
	
	public TownData(int _townIndex, List<int> _heroList, TownType _type, string _startTime, int _makeHour, int _defCount, string _guardTimeStr)
	{
		m_nTownIndex = _townIndex;
		m_HeroList = _heroList;
		m_TownType = _type;
		m_nMakeHour = _makeHour;
		// Both time strings go through TimeManager.ParseExact, so they must match the format it
		// expects.
		m_StartTime = TimeManager.instance.ParseExact(_startTime);
		m_GuardTime = TimeManager.instance.ParseExact(_guardTimeStr);
		m_GuardTime = m_GuardTime.AddHours (1);

		m_nDefCount = _defCount;
		
		m_bMake = true;
	}
	
	public TownType townType{
		get{return m_TownType;}
	}
	
	public int townIndex{
		get{return m_nTownIndex;}
	}
	
	public int makeHour{
		get{return m_nMakeHour;}
	}
	
	public List<int> heroList{
		get{return m_HeroList;}
	}
	
	public DateTime startTime{
		get{return m_StartTime;}
	}
	public DateTime guardTime{
		get{return m_GuardTime;}
	}
	
	public int defCount{
		get{return m_nDefCount;}
	}
	
	public bool bMake{
		get{return m_bMake;}
	}
	
	/// <summary>
	/// Resets the slot to idle. The index and guard time are left unchanged.
	/// </summary>
	public void set_EmptyTownData()
	{
		m_HeroList.Clear();
		m_TownType = TownType.Empty;
		m_StartTime = DateTime.MinValue;
		m_nMakeHour = 0;
		m_bMake = false;
		m_nDefCount = 0;
	}
	
	public void set_MakeTownData(List<int> _heroList, TownType _type, string _startTime, int _makeHour, bool _bMake)
	{
		m_HeroList = _heroList;
		m_TownType = _type;
		m_nMakeHour = _makeHour;
		m_StartTime = TimeManager.instance.ParseExact(_startTime);
		// A guard time already in the past means a freshly started town shows no guard countdown.
		m_GuardTime = TimeManager.instance.Now.AddHours(-1);

		m_bMake = _bMake;
	}
	
	public void set_MakeTime(int _makeHour)
	{
		m_nMakeHour = _makeHour;
	}
	
	public void change_TownType(TownType _type)
	{
		 m_TownType = _type;
	}
	
	/// <summary>
	/// Hero id 0 marks an empty slot, and ids with no unit data are skipped. With heroes [5, 0, 7]
	/// at powers 100 and 250, the result is 350.
	/// </summary>
	public int get_TotalBattlePoint ()
	{
		int sumPoint = 0;
		
		for (int i = 0; i < heroList.Count; i++)
		{
			if (heroList[i] == 0)
				continue;
			
			if (UserMain.instance.get_UnitData(heroList[i]) != null)
			{
				sumPoint += UserMain.instance.get_UnitData(heroList[i]).power;
			}
		}
			
		return sumPoint;
	}
}
