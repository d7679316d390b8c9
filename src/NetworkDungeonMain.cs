/*
 * Shows two menu entries, one for the networked real-time raid and one for PvP, each switched on
 * or off by schedule bitmasks from table data. On first BringIn, init fills the texts, merges all
 * raid table rows into one week mask and one hour mask, checks both schedules and wires the
 * buttons. After that, Update rechecks only the raid entry, once per second, until it becomes
 * AlwaysOpen. Both checks write the shared m_CheckTime and turn it straight into countdown text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkDungeonMain : UIBase
{
	private enum OpenState
	{
		Close,
		Open,
		AlwaysOpen
	}

	public NetDungeonMenuListItem m_RealRaid;

	public NetDungeonMenuListItem m_Pvp;

	private DateTime m_CheckTime;

	/// <summary>
	/// Starts as Close, the enum's zero value. Once set_MergeValue switches it to AlwaysOpen,
	/// Update stops polling.
	/// </summary>
	private NetworkDungeonMain.OpenState m_RealRaidOpenState;

	/// <summary>
	/// Seconds left until the next raid recheck. Because it starts at zero, the first Update frame
	/// already runs the check.
	/// </summary>
	private float m_fRefreshTime;

	private int m_nMergeWeek;

	private int m_nMergeHour;

	private NetworkDungeonMain.OpenState m_RealPvpOpenState;

	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		if (!this.m_bInit)
		{
			this.m_bInit = true;
			this.init();
		}
		// Runs on every BringIn, not only on the first one.
		EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[]
		{
			Con_Nomal_Idx.NETWORK_DGN_REWARD,
			Con_Nomal_Idx.NETDGN_ENTERCNT,
			Con_Nomal_Idx.NET_ALLOPEN
		}, this.dic_evtIconObj, base.transform, new Vector3(19f, -85f, -5f), tk2dBaseSprite.Anchor.UpperLeft, 1f);
	}

	public override void Save_UI()
	{
		this.m_SaveFormData = new UISaveForm(this.m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);
		GameData.UISaveQueue.Add(this.m_uiInfoType, this.m_SaveFormData);
	}

	public override void Load_UI()
	{
		base.Load_UI();
	}

	public void Update()
	{
		if (this.m_RealRaidOpenState != NetworkDungeonMain.OpenState.AlwaysOpen)
		{
			this.m_fRefreshTime -= Time.deltaTime;
			if (this.m_fRefreshTime < 0f)
			{
				// Reset to one second, so the schedule and the countdown text refresh about once
				// per second rather than every frame.
				this.m_fRefreshTime = 1f;
				this.m_RealRaid.set_OnOff(this.check_RealRaidOpen());
			}
		}
	}

	private void init()
	{
		this.m_RealRaid.m_InfoText.text = TextData.RaidText[3];
		this.m_Pvp.m_InfoText.text = TextData.RaidText[4];
		// Must run before check_RealRaidOpen, which reads the merged masks and the AlwaysOpen
		// state set here.
		this.set_MergeValue();
		this.m_RealRaid.set_OnOff(this.check_RealRaidOpen());
		this.m_Pvp.set_OnOff(this.check_PvpOpen());
		TutoBtnClass tk2dUITweenItem = TutoManager.instance.BtnAdd(0x48, this.m_RealRaid.m_Btn.gameObject);
		tk2dUITweenItem.ChangeArrowPos = new Vector3(0f, 0f, -300f);
		tk2dUITweenItem = TutoManager.instance.BtnAdd(0x49, this.m_Pvp.m_Btn.gameObject);
		tk2dUITweenItem.ChangeArrowPos = new Vector3(0f, 0f, -300f);
		this.m_RealRaid.m_Btn.OnClick += new Action(this.RealRaidBtnUI);
		this.m_Pvp.m_Btn.OnClick += new Action(this.PvpBtnUI);
	}

	private void set_MergeValue()
	{
		// Masks are rebuilt from zero on each call and every row's bits are ORed in. Week masks
		// 0b0011 and 0b1000 merge to 0b1011. Week and hour are merged separately, so any row's
		// week bit pairs with any row's hour bit.
		this.m_nMergeWeek = 0;
		this.m_nMergeHour = 0;
		Dictionary<int, RealRaidTableData>.Enumerator enumerator = TableDataManager.instance.get_RealRaidTableDic().GetEnumerator();
		while (enumerator.MoveNext())
		{
			RealRaidTableData value = enumerator.Current.Value;
			// A row with both masks zero ends the loop, and check_RealRaidOpen then ignores the
			// masks.
			if (value.weekValue == 0 && value.hourValue == 0)
			{
				this.m_RealRaidOpenState = NetworkDungeonMain.OpenState.AlwaysOpen;
				break;
			}
			this.m_nMergeWeek |= value.weekValue;
			this.m_nMergeHour |= value.hourValue;
		}
	}

	private bool check_RealRaidOpen()
	{
		if (this.m_RealRaidOpenState == NetworkDungeonMain.OpenState.AlwaysOpen)
		{
			this.m_RealRaid.m_TimeText.gameObject.SetActive(false);
			return true;
		}
		// While open, m_CheckTime holds the closing time; while closed, it holds the next opening
		// time, so the countdown points at the next change.
		if (TimeManager.instance.checkDayWeekHourBit(this.m_nMergeWeek, this.m_nMergeHour))
		{
			this.m_RealRaidOpenState = NetworkDungeonMain.OpenState.Open;
			this.m_CheckTime = TimeManager.instance.checkDayWeekHourCloseTime(this.m_nMergeWeek, this.m_nMergeHour);
		}
		else
		{
			this.m_RealRaidOpenState = NetworkDungeonMain.OpenState.Close;
			this.m_CheckTime = TimeManager.instance.checkDayWeekHourOpenTime(this.m_nMergeWeek, this.m_nMergeHour);
		}
		this.m_RealRaid.m_TimeText.text = TimeManager.instance.getCountDownText(this.m_CheckTime);
		return this.m_RealRaidOpenState != NetworkDungeonMain.OpenState.Close;
	}

	private bool check_PvpOpen()
	{
		RealRaidTableData pRealPVPTableData = TableDataManager.instance.pRealPVPTableData;
		// With no PvP table row the entry reports closed, and its state and countdown text stay as
		// they were.
		if (pRealPVPTableData == null)
		{
			return false;
		}
		if (TimeManager.instance.checkDayWeekHourBit(pRealPVPTableData.weekValue, pRealPVPTableData.hourValue))
		{
			this.m_RealPvpOpenState = NetworkDungeonMain.OpenState.Open;
			this.m_CheckTime = TimeManager.instance.checkDayWeekHourCloseTime(pRealPVPTableData.weekValue, pRealPVPTableData.hourValue);
		}
		else
		{
			this.m_RealPvpOpenState = NetworkDungeonMain.OpenState.Close;
			this.m_CheckTime = TimeManager.instance.checkDayWeekHourOpenTime(pRealPVPTableData.weekValue, pRealPVPTableData.hourValue);
		}
		this.m_Pvp.m_TimeText.text = TimeManager.instance.getCountDownText(this.m_CheckTime);
		return this.m_RealPvpOpenState != NetworkDungeonMain.OpenState.Close;
	}

	private void RealRaidBtnUI()
	{
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.RealRaidMainUI, null);
	}

	private void PvpBtnUI()
	{
		// Cleared before the party setup opens, so an earlier friendly-match setting does not
		// carry over.
		ThreeBattleManager.instance.FriendlyMatch = false;
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.ThreeBattle_SetParty, null);
	}
}
