/*
 * Drives one row of a timed-dungeon list. set_DungeonData stores the row's table entry, sets its
 * title sprite and enter-count label, then runs check_Time, which asks TimeManager whether the
 * entry's week and hour bits are open now and passes the answer to set_State. set_State swaps the
 * background and visible labels and shows a countdown. Clicks go to level selection when open, or
 * to an alert otherwise. initItem must run before clicks, and set_DungeonData before check_Time.
 */
using UnityEngine;

public class TowerListItem : MonoBehaviour
{
	public tk2dSprite m_back;

	public tk2dSprite m_stageName;

	public tk2dUIItem m_btn;

	public TextReSize m_EnterCntText;

	public GameObject m_OpenTimeTitle;

	public TextMesh m_ClosedTimeText;

	public TextMesh m_OpenTimeText;

	private WorldTableData m_WorldTable;

	private bool m_bOpen;

	private int m_nListIndex;

	/// <summary>
	/// MinValue means the time is not yet computed. Once set, the same target is reused on later
	/// set_State calls.
	/// </summary>
	private global::System.DateTime openTime = global::System.DateTime.MinValue;

	private global::System.DateTime closeTime = global::System.DateTime.MinValue;

	public void initItem(int _dungeonIndex)
	{
		m_btn.OnClick += new global::System.Action(EnterBtnUI);
		// Kept for EnterBtnUI, which stores it as the selected dungeon detail type.
		m_nListIndex = _dungeonIndex;
	}

	public void check_Time()
	{
		bool bOpen = TimeManager.instance.checkDayWeekHourBit(m_WorldTable.weekValue, m_WorldTable.hourValue);
		set_State(bOpen);
	}

	public void set_DungeonData(WorldTableData _pData)
	{
		m_WorldTable = _pData;
		m_stageName.SetSprite(TextData.getSpriteName(TextData.ImageText, (TimeDungeonType)(55 + (int)m_WorldTable.timeDungeonType)));
		check_Time();
		m_EnterCntText.text = global::System.String.Format(TextData.StatInfoText[12], TextData.UnitUIText[33], UserMain.instance.get_DungeonEnterCount(m_WorldTable.worldIndex));
	}

	public void set_State(bool bOpen)
	{
		SysOpConEvtData sysOpConEvtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.TIMETOWER_ALLOPEN);
		// An active all-open event marks the row open even when the schedule is closed.
		m_bOpen = (bOpen || sysOpConEvtData != null);
		m_back.SetSprite(TextData.getSpriteName(TextData.Dungeon, m_bOpen ? 22 : 23));
		((Component)(object)m_EnterCntText).gameObject.SetActive(m_bOpen);
		((Component)(object)m_OpenTimeText).gameObject.SetActive(m_bOpen);
		m_OpenTimeTitle.SetActive(!m_bOpen);
		if (m_bOpen)
		{
			if (closeTime == global::System.DateTime.MinValue)
			{
				closeTime = TimeManager.instance.checkDayWeekHourCloseTime(m_WorldTable.weekValue, m_WorldTable.hourValue);
			}
			m_OpenTimeText.text = TimeManager.instance.getCountDownText(closeTime);
		}
		else
		{
			if (openTime == global::System.DateTime.MinValue)
			{
				openTime = TimeManager.instance.checkDayWeekHourOpenTime(m_WorldTable.weekValue, m_WorldTable.hourValue);
			}
			m_ClosedTimeText.text = TimeManager.instance.getCountDownText(openTime);
		}
	}

	private void EnterBtnUI()
	{
		if (m_bOpen)
		{
			GameData.SelectedDungeonType = m_WorldTable.dungeonType;
			GameData.SelectedDungeonDetailType = m_nListIndex;
			UIManager.instance.addUIMenu(UI_InfoType.Dungeon_SelectLevel, null);
		}
		else
		{
			// Closed rows show the entry's world info instead of opening level selection.
			PopUpManager.instance.addAlertPopDialog(m_WorldTable.worldInfo);
		}
	}
}
