using System;
using System.Collections.Generic;

/// <summary>
/// Process-wide holder of the player's companion list, the recommended list and the new-reward
/// flag; reached only through instance.
/// </summary>
public class BroManager
{
	private bool m_bIsNewReward;

	private List<BroData> m_MyBroDataList = new List<BroData>();
	public BroData UIBroData;

	private List<BroData> m_RecBroDataList = new List<BroData>();

	private BroManager()
	{
	}

	// Singleton
	static BroManager m_pMain = null;
	public static BroManager instance
	{
		get
		{
			if (m_pMain == null)
			{
				m_pMain = new BroManager();
			}
			return m_pMain;
		}
	}

	// 내 브로 리스트
	public List<BroData> myBroDataList
	{
		get
		{
			return m_MyBroDataList;
		}
	}

	// 추천 브로 리스트
	public List<BroData> recBroDataList
	{
		get
		{
			return m_RecBroDataList;
		}
	}

	// 내 브로 리스트.
	public void load_BroDataList()
	{
		NetManager.instance.SendMyBroList(BroListReceive);
	}

	// 서버에서 받은 데이터를 브로 리스트에 담음.
	void BroListReceive(Dictionary<string, object> data)
	{
		Dictionary<string, object> brotherList = JsonDecode.toDic(JsonKey.ApprntInfo, data);
		List<object> list = (List<object>)brotherList[JsonKey.Data];

		// The list is cleared before refilling, so a reply fully replaces the old companions and
		// never appends duplicates.
		m_MyBroDataList.Clear();

		for (int idx = 0; idx < list.Count; idx++)
		{
			BroData broData = new BroData((List<object>)list[idx], BroDataType.MyBro);
			m_MyBroDataList.Add(broData);
		}

		// A fresh list resets the pending-reward flag; only check_UpdateBroData sets it again.
		m_bIsNewReward = false;
	}

	// 브로 추가, 삭제, 성급 변경 요청시 브로리스트 갱신 필요 여부 체크.
	public void check_UpdateBroData(List<Object> _timeData)
	{
		// Index 1 is compared against index 2; a later quest time marks a reward as pending until
		// the list is reloaded.
		DateTime quest_time = TimeManager.instance.ParseExact(Convert.ToString(_timeData[1]));
		DateTime last_time = TimeManager.instance.ParseExact(Convert.ToString(_timeData[2]));

		if (quest_time > last_time)
		{
			m_bIsNewReward = true;
		}
	}

	// 브로 리스트를 확인해 획득 가능한 보상이 있는가
	public bool check_BroReward()
	{
		// With an empty list this returns false even when the new-reward flag is set, since the
		// loop body never runs.
		for (int idx = 0; idx < m_MyBroDataList.Count; idx++)
		{
			if (m_MyBroDataList[idx].CheckReward || m_bIsNewReward)
			{
				return true;
			}
		}

		return false;
	}

	// 추천 브로 리스트 설정.
	public void set_RecommendBroList(List<BroData> _data)
	{
		// Stores the caller's list itself, so later changes the caller makes to it show up here.
		m_RecBroDataList = _data;
	}
}
