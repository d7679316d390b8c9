/*
 * Keeps one shared copy of a player's staged-floor progress. Server dictionaries become an ordered
 * floor list and two stat tables, and the current floor is derived from per-floor completion
 * flags. Receive_Elba is the full refresh: it stores the reset count, index and reset time,
 * rebuilds the floor list through Receive_ElbaList, refills both stat tables, and then recomputes
 * currentFloor. set_ComFloor marks one floor done and recomputes the floor. set_CurrentElbaIndex
 * also copies the index into UserMain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ElbaManager
{
	private int m_nElbaLeftResetCount = 0;

	private int m_nCurrentElbaIndex = 0;

	private int m_nMaxFloor = 0;

	private int m_nCurrentFloor = 0;

	private DateTime m_ElbaResetTime;

	private List<ElbaData> m_ElbaDataList = new List<ElbaData>();

	private ElbaData m_SelectElbaData = null;

	private Dictionary<int, ElbaUnitData> m_UserElbaUnitDataDic = new Dictionary<int, ElbaUnitData>();

	private List<ElbaUnitData> m_MonElbaUnitDataList = new List<ElbaUnitData>();

	static private ElbaManager m_pElba = null;
	/// <summary>
	/// The instance is created on first access without locking. It is never replaced, so init_Elba
	/// is how its state gets cleared.
	/// </summary>
	static public ElbaManager instance
	{
		get
		{
			if (m_pElba == null)
			{
				m_pElba = new ElbaManager();
			}
			
			return m_pElba;
		}
	}

	public DateTime elbaResetTime
	{
		get { return m_ElbaResetTime; }
	}

	public List<ElbaData> elbaDataList
	{
		get { return m_ElbaDataList; }
	}

	public Dictionary<int, ElbaUnitData> userElbaUnitDataDic
	{
		get { return m_UserElbaUnitDataDic; }
	}

	public List<ElbaUnitData> monElbaUnitDataList
	{
		get { return m_MonElbaUnitDataList; }
	}

	public int elbaLeftResetCount
	{
		get { return m_nElbaLeftResetCount; }
		set { m_nElbaLeftResetCount = value; }
	}

	public int currentElbaIndex
	{
		get { return m_nCurrentElbaIndex; }
	}

	public int maxFloor
	{
		get { return m_nMaxFloor; }
	}

	public int currentFloor
	{
		get { return m_nCurrentFloor; }
	}
	
	public ElbaData selectElbaData
	{
		get { return m_SelectElbaData; }
		set { m_SelectElbaData = value; }
	}

	/// <summary>
	/// 초기화.
	/// </summary>
	public void init_Elba()
	{
		m_nElbaLeftResetCount = 0;
		m_nCurrentElbaIndex = 0;
		m_nMaxFloor = 0;
		m_nCurrentFloor = 0;
		
		m_ElbaDataList.Clear();
		
		m_SelectElbaData = null;
		
		m_UserElbaUnitDataDic.Clear();
		m_MonElbaUnitDataList.Clear();

        // Clearing also empties the reward list owned by PopUpManager, so this reaches beyond this
        // class's own fields.
        PopUpManager.instance.rewardItemList.Clear();	
	}
		
	/// <summary>
	/// 엘바 리스트 데이터를 받는다.
	/// </summary>
	/// <param name="_data"></param>
	public void Receive_ElbaList(Dictionary<string, object> _data)
	{
		this.m_ElbaDataList.Clear();
		
		List<object> elbaLst = JsonDecode.toList(JsonKey.ElbaLst, _data);
		
		int elbaIndex = 0;
		
		int floor = 0;
		
		// Each server entry becomes two or three consecutive floors, numbered from 1 across the
		// whole list. For example, with two entries where only the first has SntmLoc above zero,
		// floors 1 to 3 belong to the first entry and floors 4 to 5 to the second.
		for(int i = 0; i < elbaLst.Count; i++)
		{
			Dictionary<string, object> erDt = (Dictionary<string, object>)elbaLst[i];
			
			elbaIndex = JsonDecode.toInt(JsonKey.ElbaIdx, erDt);
			
			//보스 스테이지가 끝나면 시작할 보상 스테이지
			int rewardTableID = JsonDecode.toInt(JsonKey.DrGo, erDt);
			
			//ElbaData 별 완료여부
			int comFlg = JsonDecode.toInt(JsonKey.ComFlg, erDt);
			
			// One comFlg value is compared against rising thresholds. A value of 2 completes the
			// monster and reward floors but leaves a holy place floor open.
			this.m_ElbaDataList.Add(new ElbaMonsterData(elbaIndex, ++floor, erDt, comFlg >= 1));
			this.m_ElbaDataList.Add(new ElbaRewardData(elbaIndex, ++floor, rewardTableID, comFlg >= 2));
			
			int holyStageTableID = JsonDecode.toInt(JsonKey.SntmLoc, erDt);
			if(holyStageTableID > 0)
			{
				this.m_ElbaDataList.Add(new ElbaHolyPlace(elbaIndex, ++floor, holyStageTableID, comFlg >= 3));
			}
		}
		
	}
	
	/// <summary>
	/// 엘바 정보를 받는다.
	/// </summary>
	/// <param name="_data"></param>
	public void Receive_Elba(Dictionary<string, object> _data)
	{
		this.m_nElbaLeftResetCount = JsonDecode.toInt(JsonKey.RelayDgnRst, _data);
		
		set_CurrentElbaIndex( JsonDecode.toInt(JsonKey.ElbaIdx, _data) );
		
		// The stored reset time is the parsed server value plus 24 hours and 10 seconds.
		m_ElbaResetTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.ElbaRsTm, _data));
		
		m_ElbaResetTime = m_ElbaResetTime.AddHours(24);
		
		m_ElbaResetTime = m_ElbaResetTime.AddSeconds(10);
		
		// This runs before get_ElbaFloor at the end of the method, because the floor lookup reads
		// the rebuilt list.
		Receive_ElbaList(_data);
		
		//유저 유닛 능력치 저장.
		userElbaUnitDataDic.Clear();
		
		List<object> tmpList = JsonDecode.toList(JsonKey.MonStatus, _data);
		
		for(int i = 0; i < tmpList.Count; i++)
		{
			List<object> uDt = (List<object>)tmpList[i];

			// Element 8 of each stat array is the dictionary key. A repeated unit number makes
			// Dictionary.Add throw.
			int nUnitNum = Convert.ToInt32(uDt[8]);

			userElbaUnitDataDic.Add(nUnitNum, new ElbaUnitData(uDt));
		}
		
		//엘바기간 몬스터 능력치 저장.
		monElbaUnitDataList.Clear();
		List<object> monStatus = JsonDecode.toList(JsonKey.ElbaMonStatus, _data);
		
		for(int i = 0; i < monStatus.Count; i++)
		{
			List<object> uDt = (List<object>)monStatus[i];
			monElbaUnitDataList.Add(new ElbaUnitData(uDt));
		}
		
		m_nCurrentFloor = get_ElbaFloor();
	}
	
	/// <summary>
	/// 층 완료.
	/// </summary>
	/// <param name="_elbaData"></param>
	public void set_ComFloor(ElbaData _elbaData)
	{
		for(int i = 0; i < elbaDataList.Count; i++)
		{
			// The match is by reference. When nothing matches, only currentFloor is recomputed.
			if(elbaDataList[i] == _elbaData)
			{
				elbaDataList[i].bCom = true;
				
				set_CurrentElbaIndex(elbaDataList[i].elbaStageIndex);
				break;
			}
		}
		m_nCurrentFloor = get_ElbaFloor();
	}
	
	/// <summary>
	/// CurrentElbaIndex setter.
	/// </summary>
	/// <param name="_index"></param>
	public void set_CurrentElbaIndex(int _index)
	{
		m_nCurrentElbaIndex = _index;
		
		UserMain.instance.ElbaIDX = currentElbaIndex;
	}
	
	/// <summary>
	/// 전체층 중 유저의 현재 층.
	/// </summary>
	/// <returns></returns>
	public int get_ElbaFloor()
	{
		// Floors are checked in this order: index 0 gives 1; otherwise the first open floor of the
		// current index; then the first open floor anywhere; then the last floor when the index is
		// 13; and 1 otherwise.
		if(currentElbaIndex == 0)
		{
			return 1;
		}

		for(int i = 0; i < elbaDataList.Count; i++)
		{
			if(elbaDataList[i].elbaStageIndex == currentElbaIndex && !elbaDataList[i].bCom)
			{
				return elbaDataList[i].floorNum;
			}
		}
		
		for(int i = 0; i < elbaDataList.Count; i++)
		{
			if(!elbaDataList[i].bCom)
			{
				return elbaDataList[i].floorNum;
			}
		}
		
		// Reaching here means every floor is complete. The lookup indexes the last element, so the
		// list must not be empty.
		if(currentElbaIndex == 13)
		{
			//엘바 모두 끝 마지막 엘바 인덱스 13.
			return elbaDataList[elbaDataList.Count - 1].floorNum;
		}

		return 1;
	}
	
	/// <summary>
	/// 유저 유닛 능력치.
	/// </summary>
	/// <param name="_tableID"></param>
	/// <returns></returns>
	public ElbaUnitData get_HeroElbaUnitData(int _tableID)
	{
		//	던담 or 신이소환 진행시 키값이 없기 때문에 1, 0으로 세팅
		if(!userElbaUnitDataDic.ContainsKey(_tableID))
		{
			// A missing id gets a (1f, 0f) entry that is stored, so later calls return that same
			// object.
			this.userElbaUnitDataDic.Add(_tableID, new ElbaUnitData(1f, 0f) );
		}

		return userElbaUnitDataDic[_tableID];
	}
	
	/// <summary>
	/// 엘바 몬스터 능력치.
	/// </summary>
	/// <param name="_index"></param>
	/// <returns></returns>
	public ElbaUnitData get_MonElbaUnitData(int _index)
	{
		// An index past the end returns a fresh (0f, 0f) object that is not stored.
		if(_index >= monElbaUnitDataList.Count)
		{
			return new ElbaUnitData(0f, 0f);
		}
		
		return monElbaUnitDataList[_index];
	}
}
