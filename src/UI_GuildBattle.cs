/*
 * Runs the guild battle screen in one of two modes: a waiting panel with a countdown to the next
 * battle, or, during a battle, a list of matched enemy guilds. BringIn picks the mode from
 * GuildManager.check_GuildBattleTime. On first entry or a forced rebuild it requests the match
 * list, whose reply fills GuildManager.battleEnemyList, builds list rows and refreshes the attack
 * count and reset price. Update ticks once a second to refresh the countdown. While m_bCheck is
 * set, it also re-fetches guild info once the battle end has passed, or rebuilds the screen when
 * the battle state flips.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 길드전 리스트
/// UI_GuildBattle.cs
/// </summary>

public class UI_GuildBattle : UIBase
{
	public tk2dTextMesh m_GuildBattlePointText;
	public tk2dTextMesh m_GuildRankingText;

	public GuildTopMenu m_GuildTopMenu;
	public GameObject m_MoveObject;
	public GuildInfo m_GuildInfo;
	public TextLabel m_LeftCountText;
	public TextMesh m_LeftTimeText;
	public TextMesh m_ResetPointText;
	public Transform[] m_ListItemTr;
	public TextMesh m_GuildBattlePointTitle;
	public TextLabel m_GuildRankingTitle;
	public TextLabel m_WaitGuildBattleTitleText;
	public TextMesh m_WaitGuildBattleBlkCoText;
	public TextMesh m_WaitGuildBattleBlkCoCnt;
	public TextMesh m_WaitTimeText;
	public GameObject m_NotYetTimeObj;
	public GameObject m_GuildListObj;

	public tk2dUIItem m_FirstTeamBtn;
	public tk2dUIItem m_RewardRuleBtn;
	public tk2dUIItem[] m_BlkMakeInfoBtn;
	public tk2dUIItem m_ListResetBtn;
	public tk2dUIItem[] m_BtnArr;
	public tk2dSprite ResetTextImg;

	private int m_nResetCount = 0;
	private int m_nResetEnterCount = 0;
	private int m_nResetPrice = 0;
	private int m_nAttackCount = 0;

	/// <summary>
	/// Upper bound shown next to the remaining attack count in reset_BotUI.
	/// </summary>
	private int m_nMaxAttackCount = DefineClass.gMax_GuildBattleCount;

	/// <summary>
	/// Spawned enemy rows; remove_ListItem empties this list before each rebuild.
	/// </summary>
	private List<GuildBattleListItem> m_GuildBattleList = new List<GuildBattleListItem>();

	private const float m_fCheckTime		= 1.0f;
	private bool m_bGuildBattleTime			= false;	// 길드전 진행중
	/// <summary>
	/// Accumulates frame time for the one-second tick in Update. Setting it to m_fCheckTime makes
	/// the next tick run at once.
	/// </summary>
	float m_fWaitRunTime								= 0.0f;

	DateTime checkStartTimeData;
	DateTime checkEndTimeData;
	TimeSpan checkSpanTime;

	List<GuildBattleListItem> guildBattleList	{ get { return m_GuildBattleList; } }
	Vector3 movePos = Vector3.zero;

	/// <summary>
	/// Enables the end-time and state-change checks in Update. BringIn clears it, and it is set
	/// again only when no match-list request is made or after a reply comes back.
	/// </summary>
	bool m_bCheck = false;
	/// <summary>
	/// Counts how many times the end time was found passed. From the second time on, the screen is
	/// backed out with an alert instead of re-fetching.
	/// </summary>
	int m_nRecheckSeverTimeCount = 0;
	string tempStr;

	private bool bGuildBattleTime
	{
		get 		{ return m_bGuildBattleTime; }
		set 		{ m_bGuildBattleTime = value; }
	}

	/// <summary>
	/// Button meaning follows position in m_BtnArr: index 0 is RuleInfo, 1 is Top100, 2 is
	/// BattleLog.
	/// </summary>
	private enum BtnType{
		RuleInfo,
		Top100,
		BattleLog
	}

	void Start ()
	{
		m_ListResetBtn.OnClick += ListResetBtnUI;

		m_FirstTeamBtn.OnClick += FirstTeamBtnUI;

		m_RewardRuleBtn.OnClick += RewardRuleBtnUI;

		for (int i = 0; i < m_BtnArr.Length; i++)
			m_BtnArr[i].OnClickUIItem +=MenuBtnArrUI;

		for (int i = 0; i < m_BlkMakeInfoBtn.Length; i++) 
			m_BlkMakeInfoBtn[i].OnClick += BlkInfoBtnUI;
	}

	public override void Save_UI()
	{
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}

	public override void Load_UI()
	{
		// Restoring this screen simply runs BringIn again.
		BringIn();
	}

	void remove_List()
	{
	}

	public override void BringIn()
	{
		base.BringIn();
	
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_BlkCo);
		UIManager.instance.hide_BotBtn(true);

		m_bCheck = false;

		// The mode is decided on each entry, and Update compares this cached value with a fresh
		// check to notice a switch.
		bGuildBattleTime = GuildManager.instance.check_GuildBattleTime();

		set_EndTime();

		if(bGuildBattleTime)
		{
			m_NotYetTimeObj.SetActive(false);
			m_GuildListObj.SetActive(true);

			// Shows the guild's battle result as lootBlk minus lostBlk.
			m_WaitGuildBattleBlkCoText.text = TextData.FormatText(TextData.GuildUIText[65], (GuildManager.instance.lootBlk-GuildManager.instance.lostBlk));

		}
		else
		{
			m_NotYetTimeObj.SetActive(true);
			m_GuildListObj.SetActive(false);

			set_WaitTime();
		}

		// The moved panel sits at x 0 during a battle and at x 117 while waiting.
		movePos.x = (bGuildBattleTime)? 0 : 117;
		m_MoveObject.transform.localPosition = movePos;

		// Only a first entry, or a rebuild forced by clearing m_bInit, initialises the menu and
		// info panel and requests the match list.
		if(!m_bInit)
		{
			m_bInit = true;

			m_GuildTopMenu.init(GuildTabType.GuildBattle);

			m_GuildInfo.set_Data(GuildManager.instance.myGuildData);

			m_GuildBattlePointTitle.text = TextData.GuildUIText[13];//종합 공헌도
			m_GuildRankingTitle.text = TextData.GuildUIText[2];//길드 순위
			

			if(bGuildBattleTime)
			{
				// m_bCheck stays false until one of these callbacks runs, so Update won't re-fetch
				// or rebuild while the request is pending.
				NetManager.instance.Send_GuildBattleMatchList(Receive_GuildBattleMatchList,Receive_GuildBattleResultCode);
			}
			else
			{
				m_bCheck = true;
			}
		}
		else
		{
			m_bCheck = true;
		}

		m_GuildTopMenu.BringIn();

		set_GuildMain();
	}


	void set_GuildMain()
	{
		m_GuildBattlePointText.text = GuildManager.instance.myGuildData.totalBattlePoint.ToString();
		m_GuildRankingText.text = GuildManager.instance.myGuildData.rankNum.ToString();
	}


	void set_WaitTime()
	{
		m_WaitGuildBattleTitleText.text = TextData.GuildUIText[69];
		m_WaitGuildBattleBlkCoText.text = TextData.GuildUIText[0];
		m_WaitGuildBattleBlkCoCnt.text = GuildManager.instance.myGuildData.rankPoint.ToString();

		checkStartTimeData = GuildManager.instance.nextGuildBattleStartTime;
		m_fWaitRunTime = m_fCheckTime;
	}

	void set_EndTime()
	{
		// The end is the next start plus the battle length in hours. With a start hour of 12 and
		// an end hour of 22, the end is 10 hours after nextGuildBattleStartTime.
		checkEndTimeData = GuildManager.instance.nextGuildBattleStartTime.AddHours(DefineClass.GuildBattleEndHour - DefineClass.GuildBattleStartHour);
		m_fWaitRunTime = m_fCheckTime;
	}

	void Update ()
	{
		m_fWaitRunTime += Time.deltaTime;
		if( m_fWaitRunTime >= m_fCheckTime )
		{
			m_fWaitRunTime = 0.0f;

			if(!bGuildBattleTime)
			{
				checkSpanTime = checkStartTimeData - TimeManager.instance.Now;
				
				// At one day or more, the wait text includes days. For example, 1 day 3:04:05 uses
				// the day format, while 3:04:05 uses the plain one.
				if(checkSpanTime.Days >=1)
				{
					tempStr = string.Format(TextData.TimeInfoTextDay
					                              , checkSpanTime.Days
					                              , TextData.TimeText[8]
					                              , checkSpanTime.Hours.ToString(TextData.TimeNumFormat)
					                              , checkSpanTime.Minutes.ToString(TextData.TimeNumFormat)
					                              , checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
				}
				else
				{
					tempStr = string.Format(TextData.TimeInfoText
					                         ,checkSpanTime.Hours.ToString(TextData.TimeNumFormat)
					                         ,checkSpanTime.Minutes.ToString(TextData.TimeNumFormat)
					                         ,checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
				}
				
				m_WaitTimeText.text = TextData.FormatText(TextData.GuildUIText[1], tempStr);
			}
			else
			{
				// During a battle, the remaining time runs to checkEndTimeData and is shown as
				// hours, minutes and seconds.
				checkSpanTime = checkEndTimeData - TimeManager.instance.Now;
				
				m_LeftTimeText.text = TextData.FormatText(TextData.TimeInfoText
				                                          ,checkSpanTime.Hours.ToString(TextData.TimeNumFormat)
				                                          ,checkSpanTime.Minutes.ToString(TextData.TimeNumFormat)
				                                          ,checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
			}

			if(m_bCheck)
			{
				// The end has passed, so checks pause until the guild info reply rebuilds the
				// screen through BringIn.
				if(checkEndTimeData < TimeManager.instance.Now)
				{
					m_bCheck = false;

					m_nRecheckSeverTimeCount++;

					if(m_nRecheckSeverTimeCount >= 2)
					{
						// On the second passed end time, the screen is closed and an alert is
						// shown.
						UIManager.instance.TouchDeviceBackBtn();

						PopUpManager.instance.addAlertPopDialog(TextData.RankBattleUIText[14]);

						return;
					}

					NetManager.instance.SendGuildInfo(UserMain.instance.GuildIdx,
					                                  GuildDataLoadReceive,
					                                  GuildLoadResultReceive);
				}
				else if(GuildManager.instance.check_GuildBattleTime() != bGuildBattleTime)
				{
					m_bInit = false;
					BringIn();
				}

			}
		}
	}

	void GuildDataLoadReceive(Dictionary<string, object> data)
	{
		// Updates the shared guild data, then forces a full rebuild, which requests the match list
		// again if a battle is on.
		GuildManager.instance.GuildDataLoadReceive(data);
		m_bInit = false;
		BringIn();
	}

	void GuildLoadResultReceive(Dictionary<string, object> data)
	{
		int SvrResult = JsonDecode.toInt(JsonKey.ResultCode, data);//809 길드 탈퇴

		// Result 809 clears the guild index and rebuilds the UI stack, the same way the guild main
		// screen does.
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

	void remove_ListItem()
	{
		// Runs backwards so RemoveAt doesn't shift rows that are still to be visited.
		for (int i = guildBattleList.Count - 1; i >= 0; i--)
		{
			guildBattleList[i].Release();
			Destroy(guildBattleList[i].gameObject);
			guildBattleList.RemoveAt(i);
		}
		guildBattleList.Clear();
	}

	public void Release()
	{
		remove_ListItem();
	}

	void Receive_GuildBattleResultCode(Dictionary<string, object> _data)
	{
		// Re-enables the checks in Update after the request returns through this callback.
		m_bCheck = true;

		if(bGuildBattleTime)
		{
			m_WaitGuildBattleBlkCoText.text = TextData.FormatText(TextData.GuildUIText[65], (GuildManager.instance.lootBlk-GuildManager.instance.lostBlk));

		}

	}

	void Receive_GuildBattleMatchList(Dictionary<string, object> _data)
	{
		int level = JsonDecode.toInt(JsonKey.MyGudLv, _data);	//	길드레벨
		int exp = JsonDecode.toInt(JsonKey.MyGudExp, _data);	//	길드 EXP

		m_GuildInfo.SetLevel(level);		
		m_GuildInfo.SetExp(level, exp);

		m_nAttackCount = JsonDecode.toInt(JsonKey.GudRkTk, _data);					//	잔여공격수 (int)
		m_nResetCount = JsonDecode.toInt(JsonKey.RsCnt, _data);						//	리셋 횟수 (int)
		m_nResetEnterCount = JsonDecode.toInt(JsonKey.RsGudRkTk, _data);
		
		int makeBlk = GuildManager.instance.makeBlk;
		int lootBlk = GuildManager.instance.lootBlk;
		int lostBlk = GuildManager.instance.lostBlk;
		// Each total is seeded from GuildManager and passed by ref, so CheckDecode can update it
		// before it is written back.
		JsonDecode.CheckDecode(ref makeBlk , JsonKey.TotDayGudP, _data);
		JsonDecode.CheckDecode(ref lootBlk , JsonKey.TotGetGudP, _data);
		JsonDecode.CheckDecode(ref lostBlk , JsonKey.TotLosGudP, _data);
		GuildManager.instance.makeBlk = makeBlk;
		GuildManager.instance.lootBlk = lootBlk;
		GuildManager.instance.lostBlk = lostBlk;
		
		// guildBattleCount mirrors the remaining attack count, and reset_GuildBattleEnemyList
		// reads it to pick the reset path.
		GuildManager.instance.guildBattleCount = m_nAttackCount;
	
		// The currency balance is updated only when both the type and the amount are in the reply.
		if( _data.ContainsKey(JsonKey.ItTp) && _data.ContainsKey(JsonKey.ItNum) )
		{
			MoneyType ItTp = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _data);
			long ItNum = JsonDecode.toLong(JsonKey.ItNum, _data);

			UserMain.instance.updateSeverPoint(ItTp, ItNum);
		}	

		// Old enemies and rows are cleared first, so a reroll replaces the list instead of
		// appending to it.
		GuildManager.instance.battleEnemyList.Clear();

		remove_ListItem();

		Dictionary<string,object>.Enumerator en = JsonDecode.toDic(JsonKey.MatchBldAlcLst, _data).GetEnumerator();
		while (en.MoveNext())
		{
			// Each value in the match dictionary becomes one enemy GuildData, in enumeration
			// order.
			GuildManager.instance.battleEnemyList.Add(new GuildData((Dictionary<string,object>)en.Current.Value, true));
		}

		set_EnemyGuildListItem();

		reset_BotUI();

		m_bCheck = true;

		if(bGuildBattleTime)
		{
			m_WaitGuildBattleBlkCoText.text = TextData.FormatText(TextData.GuildUIText[65], (GuildManager.instance.lootBlk-GuildManager.instance.lostBlk));
		}
	}

	void Receive_RsGudRkCnt(Dictionary<string, object> _data)
	{
		int GoBell = 0;
		// Handles the reply to buying entries: updates the GoBell balance, remaining attacks and
		// entry-reset count, then the bottom bar. The enemy list is left as it is.
		JsonDecode.Decode(ref GoBell , JsonKey.GoBell, _data);
		UserMain.instance.updateSeverPoint(MoneyType.GoBell, (long)GoBell);

		JsonDecode.Decode(ref m_nAttackCount , JsonKey.GudRkTk, _data);
		GuildManager.instance.guildBattleCount = m_nAttackCount;
		JsonDecode.Decode(ref m_nResetEnterCount , JsonKey.RsGudRkTk, _data);

		reset_BotUI();
	}
	
	void set_EnemyGuildListItem()
	{
		UnityEngine.Object artEnemyGuildListItem = Resources.Load("UI_RH/ListItem/GuildBattleListItem");
		for(int i = 0; i < GuildManager.instance.battleEnemyList.Count; i++)
		{
			GameObject obj = Instantiate(artEnemyGuildListItem) as GameObject;
			GuildBattleListItem itemScript = obj.GetComponent<GuildBattleListItem>();
			itemScript.set_GuildBattleListItem(GuildManager.instance.battleEnemyList[i]);
			guildBattleList.Add(itemScript);
			// Row i goes under m_ListItemTr[i], so the array needs at least as many slots as there
			// are enemies.
			obj.transform.parent = m_ListItemTr[i];
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
	}

    int Get_ResetPrice() {
        // With no attacks left, the price comes from the entry-reset shop row, indexed by
        // m_nResetEnterCount. Otherwise it comes from the list-reset row, indexed by
        // m_nResetCount.
        ShopTableData shopData = TableDataManager.instance.get_ShopTableData((m_nAttackCount <= 0) ? ShopType.GuildResetEnter : ShopType.GuildReset);
        return shopData.get_ResetNum(m_nAttackCount <= 0 ? m_nResetEnterCount : m_nResetCount);
    }

	void reset_BotUI()
	{
		// Caches the price that reset_GuildBattleEnemyList later checks against the player's
		// GoBell.
		m_nResetPrice = Get_ResetPrice();
		m_ResetPointText.text = m_nResetPrice.ToString();

		// The count and maximum are formatted first, then placed after a label by a second format.
		string attackCountString = TextData.FormatText(TextData.StatInfoText[11],m_nAttackCount, m_nMaxAttackCount);
		attackCountString = TextData.FormatText(TextData.StatInfoText[8], TextData.UnitUIText[33], attackCountString);

		m_LeftCountText.text = attackCountString;
		// The button caption sprite switches when no attacks remain, matching the reset path taken
		// on click.
		ResetTextImg.SetSprite((m_nAttackCount == 0) ? "ButtonText_238" : "ButtonText_141");
	}

	public override void backPopUp()
	{
		base.backPopUp();
	}

	void OpenChattingWindowUI()
	{
		GameData.LinkChatType = ChattingKind.Guild;
		UIManager.instance.addUIMenu(UI_InfoType.ChattingUI, null);
	}

	void reset_GuildBattleEnemyList()
	{
		// With no attacks left, the player is asked to buy entries at the entry-reset price, and
		// the request is sent only on Yes.
		if (GuildManager.instance.guildBattleCount <= 0) {
			PopupData popData = new PopupData(PopupType.Choise,
			                                  null,
			                                  string.Format(TextData.GuildUIText[113], Get_ResetPrice()),
			                                  Result_RankEnterPointResetAsk);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
			
		}
		else {
			// With attacks remaining, the list is rerolled when checkPlayerPoint approves the
			// cached price, and the reply goes through the normal match-list handler.
			if(UserMain.instance.checkPlayerPoint(MoneyType.GoBell, m_nResetPrice))
			{
				NetManager.instance.Send_GuildBattleMatchListReset(Receive_GuildBattleMatchList);
			}
		}
	}

	void Result_RankEnterPointResetAsk(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes){
			NetManager.instance.Send_RsGudRkCnt(Receive_RsGudRkCnt);
		}
	}
	
	void ListResetBtnUI()
	{
		reset_GuildBattleEnemyList();
	}

	void FirstTeamBtnUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.GuildDefenseFirstTeamSet, null);
	}
	
	void RewardRuleBtnUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.GuildBattleUserReward, null);
	}
	
	void MenuBtnArrUI(tk2dUIItem _item)
	{
		for (int i = 0; i < m_BtnArr.Length;i++)
		{
			// The clicked item's index in m_BtnArr is cast to BtnType, so the array order must
			// match the enum.
			if (_item == m_BtnArr[i])
			{
				set_MenuBtnEvent((BtnType)i);
				return;
			}
		}
	}

	void BlkInfoBtnUI()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.GuildBattleCoinInfoPopup, null);
	}
	
	void set_MenuBtnEvent(BtnType _type)
	{
		switch (_type)
		{
		case BtnType.RuleInfo:
			UIManager.instance.addUIMenu(UI_InfoType.GuildBattleRule, null);
			break;
		case BtnType.BattleLog:
			// Battle log and ranking dismiss this screen before opening, while the rule screen
			// opens on top of it.
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.GuildBattleHistory, null);
			break;
		case BtnType.Top100:
			UIManager.instance.Dismiss_UI();
			// Selects the guild ranking tab through GameData before the ranking screen is added.
			GameData.LinkRankingType = RankingTabType.Guild;
			UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main, null);
			break;
		}
	}
}
