/*
 * Shows the player's guild main screen and keeps it current. BringIn sets up the top menu and
 * labels, clears the online-refresh flag, and requests both the connected-member list and the
 * guild info. GuildMainReceive then stores the guild data, fills the info panel and rebuilds a
 * grid of 15 member icons. Every frame, UpdateGuildConUserLst applies online markers once
 * GuildManager.bRefreshGuildMem is set; otherwise it requests the connected list again after 10
 * seconds. A one-second tick, enabled only after guild data arrives, formats the time left until
 * the next guild battle start into TextData's shared string builder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 길드 메인화면
/// UI_Guild.cs
/// </summary>

public class UI_Guild : UIBase
{
	public GuildTopMenu m_GuildTopMenu;

	private GuildData m_GuildData;

	public GuildInfo m_GuildInfo;
	public tk2dUIItem m_GuildOptionBtn;
	public tk2dUIItem m_GuildRecruitBtn;
	public tk2dUIItem m_GuildBlkMakeInfoBtn;
	public GameObject m_GuildRecruitAlarm;

	public TextReSize m_GuildBlkMakeInfoTitle;
	public TextReSize m_GuildBattlePointTitle;
	public TextReSize m_GuildRankingTitle;

	public tk2dTextMesh m_GuildBattlePointText;
	public tk2dTextMesh m_GuildRankingText;

	public TextReSize m_GuildNoticeTitleText;
	public tk2dUIScrollableArea m_NoticeScroll;

	public Transform m_UnitList;


	/// <summary>
	/// Icons currently under m_UnitList. set_GuildUnitList destroys and refills it, and
	/// UpdateGuildConUserLst walks it to set the online markers.
	/// </summary>
	List<GuildUnitIconObj> m_MemberUnitList = new List<GuildUnitIconObj>();

	/// <summary>
	/// Grid layout for get_Position: columns step right from the start x, and rows step downward
	/// from the start y.
	/// </summary>
	float START_X = -300f;
	float TERM_X = 145f;

	float START_Y = 140f;
	float TERM_Y = 172f;

	/// <summary>
	/// Seconds between countdown ticks in Update. m_fEndMemCheckTime is the number of seconds
	/// before the connected-member list is requested again.
	/// </summary>
	const float m_fCheckTime		= 1.0f;
	float m_fEndMemCheckTime = 10f;

	private bool m_bGuildBattleTime			= false;	// 길드전 진행중
	private bool bGuildBattleTime
	{
		get 		{ return m_bGuildBattleTime; }
		set 		{ m_bGuildBattleTime = value; }
	}

	float m_fWaitRunTime								= 0.0f;
	/// <summary>
	/// Gates the countdown tick. It stays false from BringIn until GuildMainReceive has set
	/// checkStartTimeData.
	/// </summary>
	bool m_bUpdateFlag = false;

	DateTime checkStartTimeData;
	DateTime checkEndTimeData;
	System.TimeSpan checkSpanTime;
	string timeDayBuffer;
	string timeHourBuffer;
	string timeMinBuffer;


	float m_fMemCheckTime = 0f;

	void Start ()
	{
		m_GuildOptionBtn.OnClick += OpenGuildOption;
		m_GuildRecruitBtn.OnClick += OpenGuildRecruit;

		m_GuildBlkMakeInfoBtn.OnClick += GuildBlkInfoBtnUI;
	}

	void Update ()
	{
		UpdateGuildConUserLst();

		m_fWaitRunTime += Time.deltaTime;
		if( m_fWaitRunTime >= m_fCheckTime && m_bUpdateFlag )
		{
			m_fWaitRunTime = 0.0f;

			if(!bGuildBattleTime)
			{
				// Remaining time until the next battle start. Under one full day the text uses
				// hours and minutes; otherwise it uses days and hours. For example, 1 day 5 hours
				// 20 minutes takes the else branch and keeps only days and hours.
				checkSpanTime = checkStartTimeData - TimeManager.instance.Now;
				if(checkSpanTime.TotalDays < 1)
				{
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[7], checkSpanTime.Hours.ToString(TextData.TimeNumFormat), TextData.TimeText[9]);
					timeHourBuffer = TextData.commonStringBuilder.ToString();
					
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[7], checkSpanTime.Minutes.ToString(TextData.TimeNumFormat), TextData.TimeText[10]);
					timeMinBuffer = TextData.commonStringBuilder.ToString();
					
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[0], timeHourBuffer, timeMinBuffer);
				}
				else
				{
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[7], checkSpanTime.Days, TextData.TimeText[8]);
					timeDayBuffer = TextData.commonStringBuilder.ToString();
					
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[7], checkSpanTime.Hours.ToString(TextData.TimeNumFormat), TextData.TimeText[9]);
					timeHourBuffer = TextData.commonStringBuilder.ToString();
					
					TextData.commonStringBuilder.Length = 0;
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[0], timeDayBuffer, timeHourBuffer);
				}
			}
			else
			{
			}
		}
	}

	public override void BringIn()
	{
		base.BringIn();

		// The top menu is initialised once per instance; later entries only bring it in again.
		if(!m_bInit)
		{
			m_GuildTopMenu.init(GuildTabType.GuildMain);
			m_bInit = true;
		}

		m_GuildTopMenu.BringIn();

		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);

		m_GuildBlkMakeInfoTitle.text = TextData.GuildUIText[0];
		m_GuildBattlePointTitle.text = TextData.GuildUIText[13];
		m_GuildRankingTitle.text = TextData.GuildUIText[2];

		m_GuildNoticeTitleText.text = TextData.TitleText[61];

		// Pauses the countdown until GuildMainReceive supplies a new start time.
		m_bUpdateFlag = false;

		m_fMemCheckTime = 0f;
		// Cleared before the request, so online markers are not applied until GuildMainReceive
		// sets the flag again after building the icons.
		GuildManager.instance.bRefreshGuildMem = false;
		GuildManager.instance.Send_GuildConLst();

		load_GuildMain();
	}

	public override void Save_UI()
	{
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);

		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}

	public override void Load_UI()
	{

	}

	public void load_GuildMain()
	{
		// GuildMainReceive handles the guild data, and GuildLoadResultReceive handles a result
		// code.
		NetManager.instance.SendGuildInfo(UserMain.instance.GuildIdx,
		                                  new netReceiveDataDel(GuildMainReceive),
		                                  new netReceiveDataDel(GuildLoadResultReceive));
	}

	void GuildMainReceive(Dictionary<string, object> data)
	{
		GuildManager.instance.GuildDataLoadReceive(data);
		m_GuildData = GuildManager.instance.myGuildData;

		bGuildBattleTime = GuildManager.instance.check_GuildBattleTime();

		checkStartTimeData = GuildManager.instance.nextGuildBattleStartTime;

		// Primes the timer to m_fCheckTime so the first countdown tick runs on the next frame
		// instead of a second later.
		m_fWaitRunTime = m_fCheckTime;

		m_bUpdateFlag = true;

		set_GuildMain();
		set_GuildUnitList();

		// The first-join guild tutorial runs when its flag check passes, and the flag is set
		// before the story starts.
		if(TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_JOIN_GUILD))
		{
			TutoManager.instance.Set_TutoFlag(TutoBitFlag.TUTO_FIRST_JOIN_GUILD);
			TutoManager.instance.TutoStoryStartCheck("Guild_first_1");
		}

		// Set last, after the icons exist, so UpdateGuildConUserLst can mark online members on the
		// next frame.
		GuildManager.instance.bRefreshGuildMem = true;
	}

	void GuildLoadResultReceive(Dictionary<string, object> data)
	{
		int SvrResult = JsonDecode.toInt(JsonKey.ResultCode, data);//809 길드 탈퇴

		// On result 809, the guild index is cleared locally and the UI stack is released and
		// brought in again.
		if (SvrResult == 809)
		{
			UserMain.instance.GuildIdx = 0;
			
			if( GuildManager.instance.myGuildData != null )
			{
				GuildManager.instance.myGuildData.guildIndex = 0;
				GuildManager.instance.myGuildData.Level = 0;
			}

			UIManager.instance.release_UI();
			UIManager.instance.BringIn_UI();
		}
	}

	void set_GuildMain()
	{
		m_GuildInfo.set_Data(m_GuildData);

		// Options and recruitment are offered only to the leader or a sub-leader.
		m_GuildOptionBtn.gameObject.SetActive((m_GuildData.isLeader || m_GuildData.isSubLeader));
		m_GuildRecruitBtn.gameObject.SetActive((m_GuildData.isLeader || m_GuildData.isSubLeader));
		m_GuildRecruitAlarm.SetActive( GuildManager.instance.isNewRequest );

		m_GuildBattlePointText.text = m_GuildData.totalBattlePoint.ToString();
		m_GuildRankingText.text = m_GuildData.rankNum.ToString();

		// The notice scroll length follows the rendered notice height plus 30 units of padding.
		if(m_GuildInfo.m_GuildNotice != null )
			m_NoticeScroll.ContentLength = m_GuildInfo.m_GuildNotice.renderer.bounds.size.y + 30;
	}

	void set_GuildUnitList()
	{
		// Earlier icons are released and destroyed before rebuilding, so repeated loads don't
		// stack them.
		for(int i=0; i<m_MemberUnitList.Count; i++)
		{
			m_MemberUnitList[i].Release();
			Destroy(m_MemberUnitList[i].gameObject);
		}
		m_MemberUnitList.Clear();

		// Sorts the shared member list in place, so GuildData.guildUserList keeps this order
		// afterwards.
		m_GuildData.guildUserList.Sort(comparer: new GuildMemberCompare());

		// Always creates 15 slots. Members fill them in sorted order and the remaining slots get
		// null data, so only the first 15 sorted members get a slot.
		for(int nCnt=0; nCnt<15; nCnt++)
		{
			GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/GuildUnitIconObj")) as GameObject;
			GuildUnitIconObj script = obj.GetComponent<GuildUnitIconObj>();

			script.transform.parent = m_UnitList;
			script.transform.localScale = Vector3.one;
			script.transform.localPosition = get_Position(nCnt);

			if(nCnt < m_GuildData.guildUserList.Count )
				script.set_UnitData(m_GuildData.guildUserList[nCnt], nCnt );
			else
				script.set_UnitData(null, nCnt);

			m_MemberUnitList.Add(script);
		}
	}

	Vector3 get_Position( int _idx )
	{
		// Five columns per row. Index 7 gives column 2, row 1, so x = -300 + 145*2 = -10 and y =
		// 140 - 172 = -32.
		int nX = _idx % 5;
		int nY = _idx / 5;

		float fX = START_X + TERM_X * nX;
		float fY = START_Y - TERM_Y * nY;

		return new Vector3(fX, fY, 0f);
	}

	void OpenGuildOption()
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/GuildUI/GuildOption")) as GameObject;
		GuildOption script = obj.GetComponent<GuildOption>();
		script.transform.parent = this.transform;
		script.transform.localPosition = new Vector3(0f, 0f, -1000f);

		script.Initialize();
	}

	void OpenGuildRecruit()
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/GuildUI/RecruitWindow")) as GameObject;
		RecruitWindow script = obj.GetComponent<RecruitWindow>();
		script.transform.parent = this.transform;
		script.transform.localPosition = new Vector3(0f, 0f, -1000f);	
		script.Initialize();
	}

	void GuildBlkInfoBtnUI()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.GuildBattleCoinInfoPopup, null);
	}

	void UpdateGuildConUserLst()
	{
		if( GuildManager.instance.bRefreshGuildMem )
		{
			// While the icons or the connected list are empty, the flag stays set and the method
			// retries next frame without advancing the 10-second timer.
			if( m_MemberUnitList.Count == 0 ) return;
			if( GuildManager.instance.GuildContLst.Count == 0 ) return;

			m_fMemCheckTime = 0f;

			GuildManager.instance.bRefreshGuildMem = false;
		
			for(int i=0; i<m_MemberUnitList.Count; i++)
			{
				GuildUnitIconObj userObj = m_MemberUnitList[i];
				if(userObj.userData != null)
				{
					// A member counts as online when their userID is a key in GuildContLst; slots
					// with no user data are skipped.
					userObj.set_ActiveOnline( GuildManager.instance.GuildContLst.ContainsKey((int)userObj.userData.userID) );
				}
			}
		}
		else
		{
			// With no pending refresh, the connected list is requested again once more than 10
			// seconds have accumulated.
			m_fMemCheckTime += Time.deltaTime;
			if( m_fMemCheckTime > m_fEndMemCheckTime )
			{
				m_fMemCheckTime = 0f;
				GuildManager.instance.bRefreshGuildMem = false;
				GuildManager.instance.Send_GuildConLst();
			}
		}
	}
}
