/*
 * Runs the monthly login-reward popup. initPopUp collects the login missions for the current
 * month's parity, lays out one DailyEventListItem per day in a seven-column grid, marks the
 * current day and immediately tries to claim it. A claim reaches the server only when the current
 * day is in Clear state. MissionRewardReceive then plays feedback, refreshes mission state through
 * UpdateMissionDel, shows a popup with the received reward and a preview of the next one, and
 * applies point updates. The current index, sub-category and status fields are shared by these
 * steps and are rewritten by set_CurrentMission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyEvent : PopupControl 
{
	public Transform m_ListTr;
	public tk2dUIItem m_OutBtn;
	private static string resPath = "UI_RH/EventUI/DailyEventListItem";
	private static string resPathBig = "UI_RH/EventUI/DailyEventListItemBig";
	private System.DateTime m_CurrentDay;
	private int m_nCurrentMissionIDX;
	private int m_nCurrentSubCategory;
	private MissionSta m_CurrentMissionSta;

	private DailyEventListItem m_CurrentMissionItem;
	private List<DailyEventListItem> m_MissionObjectList = new List<DailyEventListItem>();
	private List<MissionTableData> m_MissionTableDataList = new List<MissionTableData>();
	private Vector3 StartPos;
	/// <summary>
	/// TERM is the cell spacing in both directions, and MAX_WIDTH is the number of columns per row.
	/// </summary>
	private float TERM = 102.0f;
	private int MAX_WIDTH = 7;

	void Start()
	{
		m_OutBtn.OnClick += OutEvent;
	}

	public override void BringIn()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		// The first BringIn records the resting position. Later calls restore it, undoing the z
		// offset applied by Dismiss.
		if (!m_bInit)
		{
			m_bInit = true;
			StartPos = transform.localPosition;
		}
		else transform.localPosition = StartPos;
	}

	public override void Release()
	{
		// Each cell frees its icon before the list is cleared.
		for (int i = 0; i < m_MissionObjectList.Count; i++)
		{
			m_MissionObjectList[i].Release();
		}
		m_MissionObjectList.Clear();
		base.Release();

		UIManager.instance.BringIn_UI();
		TutoManager.instance.TutoReservationStart("lobby_first_popup_allclose");
	}

	public override void Dismiss()
	{
		// Dismiss pushes the popup back 100 units in z instead of deactivating it.
		transform.localPosition += new Vector3(0f, 0f, 100f);
	}

	public override void initPopUp(PopupData _popupData)
	{
		m_CurrentDay = TimeManager.instance.Now;

		Dictionary<int, MissionTableData> missionTableDic = TableDataManager.instance.get_MissionTableDic(MissionType.LogInMission);
		// Even months use EvenDailyLogin and odd months use OddDailyLogin. Rows are appended in
		// the dictionary's enumeration order, and that order decides each day's grid slot.
		LoginMissionType sendType = m_CurrentDay.Month % 2 == 0 ? LoginMissionType.EvenDailyLogin : LoginMissionType.OddDailyLogin; // 짝유형 홀
		if (missionTableDic != null && missionTableDic.Count > 0)
		{
			var enumerator = missionTableDic.GetEnumerator();
			while(enumerator.MoveNext())
			{
				if(enumerator.Current.Value.isLoginMissionType(sendType))
				{
					m_MissionTableDataList.Add(enumerator.Current.Value);
				}
			}
		}

		// set_CurrentMission must run before set_CurrentMissionObj, and AutoGetItem relies on the
		// current cell that set_CurrentMissionObj picks.
		set_CurrentMission();
		int daysInMonth = DateTime.DaysInMonth(m_CurrentDay.Year, m_CurrentDay.Month);
		// The number of cells is capped at the month's length. For example, a 28-day February
		// shows at most 28 cells even if more rows matched.
		for (int i = 0; i < m_MissionTableDataList.Count && i < daysInMonth; i++)
		{
			make_DailyEventListItem(m_MissionTableDataList[i], i);
		}
		
		set_CurrentMissionObj();
		AutoGetItem();
	}

	public void AutoGetItem()
	{
		if (m_CurrentMissionItem != null)
			m_CurrentMissionItem.AutoGetItem();
	}

	private void set_CurrentMission() 
	{
		MissionData dayMissionData = MissionManager.instance.getLoginDayMissionData();
		if (dayMissionData == null)
		{
			// With no login mission data, the last day of the month is treated as current, with
			// Open status.
			m_nCurrentMissionIDX = 0;
			m_nCurrentSubCategory = DateTime.DaysInMonth(m_CurrentDay.Year, m_CurrentDay.Month); //마지막날.
			m_CurrentMissionSta = MissionSta.Open;
		}
		else if (dayMissionData.sta == MissionSta.Open)
		{
			m_nCurrentMissionIDX = dayMissionData.idx;
			// An open mission means the latest day is already claimed. The previous sub-category
			// is marked as current, so day 5 open highlights day 4.
			m_nCurrentSubCategory = dayMissionData.table.subCategory - 1; //해결되지 않은 일퀘.
			m_CurrentMissionSta = MissionSta.Open;
		}
		else if (dayMissionData.sta == MissionSta.Clear)
		{
			m_nCurrentMissionIDX = dayMissionData.idx;
			m_nCurrentSubCategory = dayMissionData.table.subCategory; //현재의 일퀘.
			m_CurrentMissionSta = MissionSta.Clear;
		}
	}

	private void set_CurrentMissionObj()
	{
		for (int i = 0; i < m_MissionObjectList.Count; i++)
		{
			m_MissionObjectList[i].set_MissionState(m_nCurrentSubCategory);
			// The matching cell becomes current. Its check mark is shown when the status is Open,
			// because that day was already claimed, and hidden when the status is Clear and the
			// reward is still waiting.
			if (m_nCurrentSubCategory == m_MissionObjectList[i].missionData.subCategory)
			{
				m_CurrentMissionItem = m_MissionObjectList[i];
				m_CurrentMissionItem.set_CheckMark(m_CurrentMissionSta == MissionSta.Open);
			}
		}
	}

	private void make_DailyEventListItem(MissionTableData _data, int _idx)
	{
		// The index is split into column and row, and the last column uses the larger prefab
		// shifted 52 units. For example, index 13 gives x=6, y=1, a big cell at (664, -102).
		int x = _idx % MAX_WIDTH;
		int y = _idx / MAX_WIDTH;
		bool isBig = x == MAX_WIDTH - 1;
		float addWidth = isBig ? 52 : 0;
		GameObject itemObj = Instantiate(Resources.Load(isBig ? resPathBig : resPath)) as GameObject;
		DailyEventListItem item = itemObj.GetComponent<DailyEventListItem>();
		item.transform.parent = m_ListTr;
		item.transform.localPosition = new Vector3(addWidth + (x * TERM), -y * TERM, 0f);

		item.set_Data(_data, get_MissionReward);
		m_MissionObjectList.Add(item);
	}

	//보상받기.
	private void get_MissionReward(int _subCat)
	{
		// Claims only when the touched day is the current one and still in Clear state. Any other
		// touch does nothing.
		if (m_nCurrentSubCategory == _subCat && m_CurrentMissionSta == MissionSta.Clear)
		{
			NetManager.instance.GetMissionReward(m_nCurrentMissionIDX, MissionRewardReceive, null);
		}
		else
		{
			//it's lock.
		}
	}

	/// <summary>
	/// The claimed sub-category is used directly as a list index. When it reaches the list's count,
	/// the lookup wraps to index 0 of the opposite-parity list. For example, claiming 31 of 31
	/// entries reads the other list's first entry.
	/// </summary>
	private GetItemData TomorrowItemInfo(int _backupCurrentSubCategory)
	{
		List<MissionTableData> list = new List<MissionTableData>();
		if(_backupCurrentSubCategory >= m_MissionTableDataList.Count)
		{
			_backupCurrentSubCategory = 0;
			Dictionary<int, MissionTableData> missionTableDic = TableDataManager.instance.get_MissionTableDic(MissionType.LogInMission);
			LoginMissionType sendType = TimeManager.instance.Now.Month % 2 == 0 ? LoginMissionType.OddDailyLogin : LoginMissionType.EvenDailyLogin; // 현재유형의 반대
			if (missionTableDic != null && missionTableDic.Count > 0)
			{
				var enumerator = missionTableDic.GetEnumerator();
				while(enumerator.MoveNext())
				{
					if(enumerator.Current.Value.isLoginMissionType(sendType))
					{
						list.Add(enumerator.Current.Value);
					}
				}
			}
		}
		else
		{
			list = m_MissionTableDataList;
		}

		MoneyType goodsType = list[_backupCurrentSubCategory].moneyType;
		int idx = list[_backupCurrentSubCategory].rewardIdx;
		int time = list[_backupCurrentSubCategory].rewardNum;
		GetItemData data = new GetItemData(goodsType, idx, time);
		return data;
	}

	//휴식없이 보상 바로 받음.
	private void MissionRewardReceive(Dictionary<string, object> data)
	{
		// Copied before the mission update, whose callback rewrites m_nCurrentSubCategory.
		int itemSubCategory = m_nCurrentSubCategory;

		SoundManager.instance.playFxSound(SoundIndex.Star_result);
		MissionManager.instance.updateLoginMission(UpdateMissionDel);
		m_CurrentMissionItem.GetRewardEffect();

		MoneyType goodsType = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, data);
		int idx = JsonDecode.toInt(JsonKey.ItIdx, data);
		long time = JsonDecode.toLong(JsonKey.ItNum, data);

 		// ItNum is the new total, so the held count is subtracted before updateSeverPoint stores
 		// it. For example, holding 100 with a total of 150 shows 50.
 		long itemCnt = time - UserMain.instance.get_ItemCount(goodsType, idx);
		GetItemData myData = new GetItemData(goodsType, idx, itemCnt);

		GetItemData data2 = TomorrowItemInfo(itemSubCategory);
		// AutoGetItem is the popup's callback, so a further claim is tried when the popup closes.
		// get_MissionReward ignores it unless the day is still Clear.
		UIManager.instance.make_GetItemPopup(myData, data2, AutoGetItem);

		bool bUpdate = UserMain.instance.updateSeverPoint(goodsType, idx, time);
		int nWtBell = JsonDecode.toInt(JsonKey.WtBell, data);

		// The previous WtBell value is stored before the server value replaces it.
		GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);
		UserMain.instance.updateSeverPoint(MoneyType.WtBell, nWtBell);

		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		if (bUpdate == true)
			UserMain.instance.check_ActiveActionAllUnit();
	}

	private void UpdateMissionDel()
	{
		set_CurrentMission();
		set_CurrentMissionObj();
	}

	private void OutEvent()
	{
		TouchOkButton();
	}
}
