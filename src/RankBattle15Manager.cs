/*
 * Holds, as a lazily created singleton, the player's state for a ranked battle mode: own rank and
 * points, daily battle and reset counts, a cooldown kept in PlayerPrefs, the opponent list and the
 * battle history. setRankUserBattle15Data fills this from a server reply. RankBattle15Start sends
 * the chosen battleEnemyUser, and its reply starts the cooldown, drops that opponent from the list
 * and switches the main state to loading the battle. endRankBattle15 reports the result;
 * Receive_RankBattle15End then applies point and item changes, opens the win or lose screen from
 * bRoundResult and refetches opponents.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankBattle15Manager
{

	/// <summary>
	/// Stays null until setRankUserBattle15Data runs. Receive_RankBattle15End reads and updates its
	/// point, so that call must come first.
	/// </summary>
	RankBattle15_UserData m_pMyRankBattle15Data = null; 
	int m_nDayRankCnt = 0; // 오늘 배틀 진행 횟수
	int m_nRsRk15Cnt = 0; // 쿨타임 초기화 횟수

	/// <summary>
	/// Time after which the next battle may start. It is set by saveRankBattleTime and restored
	/// from PlayerPrefs in setRankUserBattle15Data.
	/// </summary>
	DateTime	m_BattleCoolTime;

	int m_nRewardActPw;   // 보상받은 활동력
	int m_nBeforRankNum;  // 배틀전 랭킹을 저장하고 있다

	List<RankBattle15_UserData> m_RankBattle15List = new List<RankBattle15_UserData>();

	RankBattle15_UserData m_pBattleUser = null; // 배틀을 진행하는 적 유저

	// 쿨타임을 저장하는 PlayPrefs KEY 값
	string BattleTimeStr = "UB15_T";

	// 배틀 결과 랭킹 변경 시점
	DateTime m_RankResetTime;

	public List<RankBattle15HisData> RankHisList = new List<RankBattle15HisData>();

	/// <summary>
	/// The constructor is private, so the only instance is the one created by the instance getter
	/// on first access.
	/// </summary>
	private RankBattle15Manager()
	{

	}

	static RankBattle15Manager m_pMain = null;

	public static RankBattle15Manager instance
	{
		get
		{
			if (m_pMain == null)
			{
				m_pMain = new RankBattle15Manager();
			}
			
			return m_pMain;
		}
	}

	/// <summary>
	/// Besides this setter, the count is overwritten by server replies in setResetCntData,
	/// setRankUserBattle15Data and Receive_RankBattle15Start.
	/// </summary>
	public int todayBattleCnt
	{
		get{ return m_nDayRankCnt; }
		set{ m_nDayRankCnt = value; }
	}

	public int todayResetBattleCnt
	{
		get{ return m_nRsRk15Cnt; }
	}

	public DateTime BattleCoolTime
	{
		get{ return m_BattleCoolTime; }
	}

	public List<RankBattle15_UserData> rankUserList
	{
		get{ return m_RankBattle15List; }
	}

	public RankBattle15_UserData myRankData
	{
		get{ return m_pMyRankBattle15Data; }
	}

	public RankBattle15_UserData battleEnemyUser
	{
		get{ return m_pBattleUser; }
		set{ m_pBattleUser = value; }
	}

	public DateTime rankResetTime
	{
		get { return m_RankResetTime; }
		set { m_RankResetTime = value; }
	}

	// 상대가 전투 후 자동으로 사라지게 리스트에서 지운다.
	public void removeRankUserData(RankBattle15_UserData _pData)
	{
		// A null opponent, or one no longer in the list, leaves the list unchanged.
		if (_pData == null) 
			return;
		if (m_RankBattle15List.Contains (_pData))
		{
			m_RankBattle15List.Remove(_pData);
		}
	}

	public void setRankUserBattle15DataOpenUI(Dictionary<string, object> _data)
	{
		// The data is parsed before the main menu is added, so the menu opens with the list and
		// counts already filled.
		setRankUserBattle15Data(_data);
		// 배틀15 UI열기
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_Main);
	}
			
	public void saveRankBattleTime(int nMin)
	{
		// The cooldown is now plus nMin minutes, so a negative nMin puts it in the past and a
		// battle is allowed at once. The PlayerPrefs key joins "UB15_T" with the player's save
		// name, keeping one saved cooldown per save name.
		m_BattleCoolTime = TimeManager.instance.Now.AddMinutes(nMin);
		PlayerPrefs.SetString(BattleTimeStr + UserMain.instance.get_PlayerPrefsSaveName(), m_BattleCoolTime.ToString(TimeManager.instance.m_sTimeParser));
	}

	
	// 랭킹배틀 리셋 횟수값을 초기화 시킨다.
	public void setResetCntData(Dictionary<string, object> _data)
	{ 
		// 쿨타임 초기화
		saveRankBattleTime(- DefineClass.gRankBattle_MINITE);
		// A reset reply clears the cooldown, then takes both counts and the spent currency total
		// from the server.
		m_nRsRk15Cnt = JsonDecode.toInt(JsonKey.Rs15RkCnt, _data);
		m_nDayRankCnt = JsonDecode.toInt(JsonKey.Rk15Cnt, _data);
		
		MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _data);
		UserMain.instance.updateSeverPoint(type, JsonDecode.toLong(JsonKey.ItNum, _data));
	}

	// 배틀 종료
	public void endRankBattle15(Boolean[] bWinList)
	{
		// battleEnemyUser must already be set. Both Receive_RankBattle15End and
		// Receive_RankBattle15EndResult are passed as reply handlers.
		NetManager.instance.Send_RankBattleEnd(RankBattle15Manager.instance.battleEnemyUser.userID, bWinList, 
		                                       Receive_RankBattle15End, Receive_RankBattle15EndResult);
	}

	/// <summary>
	/// This path only refetches opponents. Whether the list arrives or the request fails, the
	/// battle is released and the main state becomes EndGame.
	/// </summary>
	public void Receive_RankBattle15EndResult(Dictionary<string, object> _data)
	{
		// 배틀 유저 리스트를 업데이트
		NetManager.instance.Send_getRankMatchUsers15(recive_RankUserListResult, allError);
	}

	void recive_RankUserListResult(Dictionary<string, object> _pData)
	{
		RankBattle15Manager.instance.updateRankUserBattle15List(JsonDecode.toList(JsonKey.Ptn15RkInfos, _pData));
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}

	void allError(Dictionary<string, object> _pData)
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}

	int m_GetPoint;
	/// <summary>
	/// Holds three round results. Receive_RankBattle15End counts them to pick the win or lose
	/// screen, so they must be filled before that reply is handled.
	/// </summary>
	bool[] m_bRoundResult = new bool[3];
	public bool[] m_bBattleResult = new bool[3];

	List<GetItemData> m_GetItemDataList = new List<GetItemData>();

	public int getPoint
	{
		get { return m_GetPoint; }
		set { m_GetPoint = value; }
	}

	public List<GetItemData> getItemDataList
	{
		get { return m_GetItemDataList; }
		set { m_GetItemDataList = value; }
	}

	public bool[] bRoundResult
	{
		get { return m_bRoundResult; }
		set { m_bRoundResult = value; }
	}

	// 받은아이템 세팅
	public void Receive_RankBattle15End(Dictionary<string, object> _data)
	{
		// 최고 기록
		int nPoint = JsonDecode.toInt(JsonKey.Rk15P, _data);
		// The gain is the new server point minus the stored point, for example 1230 - 1200 = 30.
		// This must run before set_Point below overwrites the stored value.
		RankBattle15Manager.instance.getPoint = nPoint - RankBattle15Manager.instance.myRankData.point;
			                                                
		// 보상 정리
		Dictionary<string, object> dicList = JsonDecode.toDic(JsonKey.UserInfo, _data);
		// Each entry's key is a money type number as text, and its value is a list holding a count
		// and the new total.
		Dictionary<string, object>.Enumerator etor = dicList.GetEnumerator();
		int nType = 0;
		int nItCnt = 0;
		long nItNum = 0;
		long fGetItem = 0;
		getItemDataList.Clear();

		while(etor.MoveNext())
		{
			nType = Convert.ToInt32(etor.Current.Key);
			List<System.Object> pNumData = etor.Current.Value as List<System.Object>;
			if (nType == (int)MoneyType.GoBell)
			{
				// 종 충전시간 갱신
				UserMain.instance.WtBellTimer();
			}
			
			// 보상으로 얻은 포인트 계산기
			nItCnt = Convert.ToInt32(pNumData[0]);
			nItNum = Convert.ToInt32(pNumData[1]);
			// Reward is the server total minus what the player holds now. For example, holding 500
			// with a total of 650 gives 150 and adds a GetItemData; zero or less adds nothing. It
			// must be computed before updateSeverPoint changes the held amount.
			fGetItem = nItNum - UserMain.instance.playerPoint((MoneyType)nType);
			
			if (fGetItem > 0)
				getItemDataList.Add(new GetItemData((MoneyType)nType, nItCnt, (int)fGetItem));
			
			UserMain.instance.updateSeverPoint((MoneyType)nType, nItCnt, nItNum);
		}
		
		// 랭킹 파티포인트를 변경.
		RankBattle15Manager.instance.myRankData.set_Point(nPoint);

		int nCount = 0;
		// The win screen needs at least two true rounds. For example, true, false, true counts 2,
		// so RankBattle15_Win opens.
		for(int i = 0; i < bRoundResult.Length; i++)
		{
			if(bRoundResult[i])
				nCount++;
		}
		UIManager.instance.addUIMenu(nCount >= 2 ? UI_InfoType.RankBattle15_Win : UI_InfoType.RankBattle15_Lose);
		// The list is emptied at once and refilled by recive_RankUserList. Unlike the other end
		// path, recive_RankUserList changes no battle or main state.
		instance.m_RankBattle15List.Clear();
		NetManager.instance.Send_getRankMatchUsers15(recive_RankUserList);


	}

	void recive_RankUserList(Dictionary<string, object> _pData)
	{
		RankBattle15Manager.instance.updateRankUserBattle15List(JsonDecode.toList(JsonKey.Ptn15RkInfos, _pData));
	}


	public void setResetCoolData(Dictionary<string, object> _data)
	{
		// 쿨타임 초기화
		saveRankBattleTime(- DefineClass.gRankBattle_MINITE);
		
		// Restarting the cooldown this way also updates the GoBell amount from the reply.
		UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toInt(JsonKey.GoBell, _data));
	}

	// 배틀 유저 리스트
	public void setRankUserBattle15Data(Dictionary<string, object> _data)
	{
		// Rebuilds the player's own rank data from the rank number and points. This replaces any
		// earlier object, so references taken before this call keep the old values.
		m_RankBattle15List.Clear();
		int nRkNum = JsonDecode.toInt(JsonKey.User15Rk, _data);
		int nPoint = JsonDecode.toInt(JsonKey.Rk15P, _data);
		m_pMyRankBattle15Data = new RankBattle15_UserData(nRkNum, nPoint);

		m_nDayRankCnt = JsonDecode.toInt(JsonKey.Rk15Cnt, _data);		// 오늘 배틀횟수
		m_nRsRk15Cnt = JsonDecode.toInt(JsonKey.Rs15RkCnt, _data);		// 쿨타임 초기화 횟수
		
		// The saved cooldown is only restored while today's count is below the daily maximum.
		// Otherwise m_BattleCoolTime keeps whatever value it already had.
		if (m_nDayRankCnt < DefineClass.Max_DayUserBattle15Cnt)
		{
			if (PlayerPrefs.HasKey(BattleTimeStr + UserMain.instance.get_PlayerPrefsSaveName()))
			{
				string timer = PlayerPrefs.GetString(BattleTimeStr + UserMain.instance.get_PlayerPrefsSaveName());
				m_BattleCoolTime = TimeManager.instance.ParseExact(timer);
			}
		}

		// 배틀 결과 변경시간
		m_RankResetTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.Rk15RsTm, _data));
		// The stored time is the server's reset time plus seven days.
		m_RankResetTime = m_RankResetTime.AddDays(7);

		// 리스트 파싱 UI업데이트
		updateRankUserBattle15List(JsonDecode.toList(JsonKey.Ptn15RkInfos, _data));

	}

	public void updateRankUserBattle15List(List<System.Object> _data)
	{
		// The list is cleared first, so an empty reply leaves no opponents.
		rankUserList.Clear();
		
		for (int i = 0; i < _data.Count; i++)
		{
			rankUserList.Add(new RankBattle15_UserData( _data[i] as List<System.Object>));
		}
	}

	public void RankBattle15Start()
	{
		NetManager.instance.Send_RankBattle15Start (battleEnemyUser.userID, battleEnemyUser.totalPower, Receive_RankBattle15Start);
	}

	void Receive_RankBattle15Start(Dictionary<string, object> _data)
	{
		// The cooldown starts only once the server accepts the start. The opponent is removed from
		// the list before the UI is torn down.
		instance.saveRankBattleTime(DefineClass.gRankBattle_MINITE);
		m_nDayRankCnt = JsonDecode.toInt(JsonKey.Rk15Cnt, _data);
		GameData.init_SelectStage();

		// 지우기
		removeRankUserData(RankBattle15Manager.instance.battleEnemyUser);
		
		UserBattle15Run();
	}

	void UserBattle15Run()
	{
		// The UI is saved before release_AllUI clears it. The main state changes last, after
		// loading is shown and the bottom buttons are hidden.
		UIManager.instance.save_UI();
		
		UIManager.instance.showLoading(true);
		// 버튼 숨기기 추가
		UIManager.instance.hide_BotBtn( true );
		UIManager.instance.release_AllUI();
		Main.instance.set_State(MainState.LoadRankBattle15);
	}

	public void setRankBattle15His(Dictionary<string, object> _pData)
	{
		// Replaces the whole history. Each element of the Data list under Rk15His becomes one
		// RankBattle15HisData.
		RankHisList.Clear();
		
		List<System.Object> pDataHis = JsonDecode.toDic(JsonKey.Rk15His, _pData)[JsonKey.Data] as List<System.Object>;
		
		for (int i = 0; i < pDataHis.Count; i++)
			RankHisList.Add((new RankBattle15HisData(pDataHis[i] as List<System.Object>)));
	}

	////////////////////////////////////
    // Battle UI 에 보여줄 유저 정보 //
    ///////////////////////////////////

    RankUserData m_pRankUIUserData = null;

    public RankUserData UIRankUIUserData
    {
        get { return m_pRankUIUserData; }
        set { m_pRankUIUserData = value; }
    }
}
