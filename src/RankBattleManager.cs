/*
 * Keeps, as a lazily created singleton, the player's state for a ranked battle mode and a cache of
 * ranking tab lists. setRankUserBattleData fills the player's rank, counts, reset time and
 * opponent list from a server reply. startRankBattle sends the chosen battleEnemyUser;
 * recive_RankFight stores the cooldown and partner number and loads the battle; endRankBattle
 * reports the result; recive_RankFightEnd records before and after ranks and rewards and refetches
 * opponents. Separately, updateRankList parses ranking replies into lists keyed by getRankKey and
 * stamps each with its fetch time, so haveRanking can tell whether a cached list is still fresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankBattleManager
{
    // 유저 랭킹 데이터
    RankUserData m_pMyRankBattleData = null;
	int m_nDayRankCnt = 0; // 오늘 배틀 진행 횟수
	DateTime	m_BattleCoolTime;

	/// <summary>
	/// Taken from the start reply in recive_RankFight and sent back unchanged by endRankBattle.
	/// </summary>
	int m_nPtnNum;  // 배틀을 위해 임의설정한 번호
	bool m_bWinner = false; // 배틀 승리 여부

	int m_RsRkCnt = 0; // 쿨타임 초기화 횟수
	/// <summary>
	/// A smaller index is the better rank, which isBestRank relies on. It is replaced from the
	/// server in setRankUserBattleData and recive_RankFightEnd.
	/// </summary>
	int m_nTopRkIdx = 0; // 배틀후 서버가 계산한 랭킹값

    RankUserData m_pBattleUser = null; // 배틀을 진행하는 적 유저

    int m_nUpgradeClsCnt = 0;
    /// <summary>
    /// Holds three round results written by upgradeBattleResultLog. Only the first upBattleCnt
    /// entries are refreshed by each call.
    /// </summary>
    public bool[] m_nUpgradeClsResult = new bool[3];

    public int m_nBeforRankNum;  // 배틀전 랭킹을 저장하고 있다
	public int m_nBeforTopRkIdx = 0;
    public int m_nRewardGoBell;  // 보상받은 종
    public int m_nRewardActPw;   // 보상받은 활동력

    List<RankUserData> m_RankBattleList = new List<RankUserData>();

    // 쿨타임을 저장하는 PlayPrefs KEY 값
	string BattleTimeStr = "UBT";

	// 랭킹의 소분류를 구분하기 위한 Dictionary
	Dictionary<int, List<RankingData>> RankingListDic = new Dictionary<int, List<RankingData>>();
	Dictionary<int, DateTime> RankingTimeListDic = new Dictionary<int, DateTime>();

	// 배틀 결과 랭킹 변경 시점
	DateTime m_RankResetTime;

	public List<RankHisData> RankHisList = new List<RankHisData>();

    private RankBattleManager()
    {
    }

    static RankBattleManager m_pMain = null;

    public static RankBattleManager instance
    {
        get
        {
            if (m_pMain == null)
            {
                m_pMain = new RankBattleManager();
            }

            return m_pMain;
        }
    }

	public DateTime rankResetTime
	{
		get { return m_RankResetTime; }
		set { m_RankResetTime = value; }
	}

	// 배틀 유저 리스트 판넬 TOP100
	public void setRankUserBattleDataOpenUI(Dictionary<string, object> _data)
	{
		setRankUserBattleData(_data);
		
		// Battle UI열기
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Main);
	}

	// 배틀 유저 리스트
	public void setRankUserBattleData(Dictionary<string, object> _data)
	{
		m_RankBattleList.Clear();
		int rkNum = JsonDecode.toInt(JsonKey.RkNum, _data);
		m_RsRkCnt = JsonDecode.toInt(JsonKey.FreeRsCnt, _data);		//자유 초기화 횟수
		m_nTopRkIdx = JsonDecode.toInt(JsonKey.TopRkIdx, _data);		// 서버로부터 받는 현재유저 배틀결과
		m_RankResetTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.RkRsTm, _data));
		// The stored reset time is the server value plus 24 hours.
		m_RankResetTime = m_RankResetTime.AddHours(24);	// 결과
		m_pMyRankBattleData = new RankUserData(UserMain.instance.UserID, rkNum);

		m_nDayRankCnt = JsonDecode.toInt(JsonKey.DayRkCnt, _data);
		// The saved cooldown is only restored while today's count is below the daily maximum. Its
		// key uses "UBT" with the UserID, so it is kept apart from the other ranked mode's key.
		if (m_nDayRankCnt < DefineClass.Max_DayUserBattleCnt)
		{
			if (PlayerPrefs.HasKey(BattleTimeStr + UserMain.instance.UserID))
			{
				string timer = PlayerPrefs.GetString(BattleTimeStr + UserMain.instance.UserID);
				m_BattleCoolTime = TimeManager.instance.ParseExact(timer);
			}
		}
		
		// 리스트 파싱 UI업데이트
		updateRankUserBattleList(JsonDecode.toList(JsonKey.PtnRkInfos, _data));
	}

	// 테스트 빌드시 플러그인 문제로 계속 데이터 가저오지 않는 문제가 발생
	public void removeBattleTimeKey()
	{
		// Clearing all fetch times makes haveRanking return false for every tab until
		// updateRankList runs again. The saved cooldown is also deleted.
		RankingTimeListDic.Clear();
		PlayerPrefs.DeleteKey(BattleTimeStr + UserMain.instance.UserID);
	}

	void saveRankBattleTime(int nMin)
	{
		// The cooldown is now plus nMin minutes. setResetCntData and setResetCoolData pass a
		// negative value so a battle is allowed at once.
		m_BattleCoolTime = TimeManager.instance.Now.AddMinutes(nMin);
		PlayerPrefs.SetString(BattleTimeStr + UserMain.instance.UserID, m_BattleCoolTime.ToString(TimeManager.instance.m_sTimeParser));
	}


	// 랭킹배틀 리셋 횟수값을 초기화 시킨다.
	public void setResetCntData(Dictionary<string, object> _data)
	{
		// 쿨타임 초기화
		saveRankBattleTime(- DefineClass.gRankBattle_MINITE);
		m_RsRkCnt = JsonDecode.toInt(JsonKey.RsRkCnt, _data);
		m_nDayRankCnt = JsonDecode.toInt(JsonKey.DayRkCnt, _data);

		MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _data);

		UserMain.instance.updateSeverPoint(type, JsonDecode.toLong(JsonKey.ItNum, _data));
	}

	public void setResetCoolData(Dictionary<string, object> _data)
	{
		// 쿨타임 초기화
		saveRankBattleTime(- DefineClass.gRankBattle_MINITE);

		UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toInt(JsonKey.GoBell, _data));
	}


	// 승급전을 승리했는지에 대한 여부를 비트연산 해둔다.
	void upgradeBattleResultLog(int nWinLose)
	{
		// The bits above the low three give the number of upgrade rounds, and the low three bits
		// hold one win flag per round. For example, 21 gives 21 >> 3 = 2 rounds and 21 - 16 = 5
		// (binary 101), so round 1 (mask 0x01) is true and round 2 (mask 0x02) is false.
		m_nUpgradeClsCnt = (nWinLose >> 3);
		int tempResult = nWinLose - (m_nUpgradeClsCnt << 3);
		int[] upGradeClsResult = new int[5]{0x00, 0x01, 0x02, 0x04, 0x08};
		for (int i = 1; i <= m_nUpgradeClsCnt; i++)
		{
			m_nUpgradeClsResult[i-1] = (tempResult & upGradeClsResult[i]) == 0 ? false : true;	
		}
	}

	// 자신의 랭킹 점수 갱신
	public RankUserData myRankData
	{
		get { return m_pMyRankBattleData; }
		set { m_pMyRankBattleData = value; }
	}

	public int todayBattleCnt
	{
		get{ return m_nDayRankCnt; }
		set{ m_nDayRankCnt = value; }
	}

	public int todayResetBattleCnt
	{
		get{ return m_RsRkCnt; }
	}

	public DateTime BattleCoolTime
	{
		get{ return m_BattleCoolTime; }
	}

    public int upBattleCnt
    {
        get { return m_nUpgradeClsCnt; }
    }

    public List<RankUserData> rankUserList
    {
        get { return m_RankBattleList; }
    }

	public bool isBestRank
	{
		// True when the index after the battle is smaller than before. For example, before 5 and
		// after 3 gives true.
		get {return m_nTopRkIdx < m_nBeforTopRkIdx;}
	}

	// 배틀가능한 유저 리스트
	public int getRankUserBattleListCount()
    {
        return m_RankBattleList.Count;
    }

    public void updateRankUserBattleList(List<System.Object> _data)
    {
        m_RankBattleList.Clear();

        for (int i = 0; i < _data.Count; i++)
        {
            m_RankBattleList.Add(new RankUserData( _data[i] as List<System.Object>));
        }
    }
	
	// 상대가 전투 후 자동으로 사라지게 리스트에서 지운다.
	public void removeRankUserData(RankUserData _pData)
	{
		if (_pData == null) 
			return;
		if (m_RankBattleList.Contains (_pData))
		{
			m_RankBattleList.Remove(_pData);
		}
	}

	// 유저 계급장 이미지를 가져온다.
	public GameObject getRankMarkObj( int _RkNum)
	{
		UserBattleTableData data = TableDataManager.instance.getUserBattleTable(_RkNum);
		if (data == null)	return null;
		
		// The class ID picks the prefab number, ClsID / 5 clamped to 0–5, and the mark within it,
		// 4 - ClsID % 5, or always 4 for prefab 0. For example, ClsID 12 loads RankMark_2 with
		// mark 2, and ClsID 3 loads RankMark_0 with mark 4.
		int nType = Mathf.Clamp(data.ClsID / 5, 0, 5);
		
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + nType)) as GameObject;
		obj.GetComponent<RankBattleIcon>().setRankMark( nType == 0 ? 4 : (4 - data.ClsID % 5));
		return obj;
	}

	// 유저계급을 계산한다.
	public string getRankClassUIStr(int _RkNum)
	{
		UserBattleTableData data = TableDataManager.instance.getUserBattleTable(_RkNum);
		// A missing table row gives an empty name instead of null.
		if (data == null)	return string.Empty;
		return data.RkNm;
	}

    // 배틀을 진행하는 유저
    public RankUserData battleEnemyUser
    {
        get { return m_pBattleUser; }
        set { m_pBattleUser = value; }
    }

    // 클릭으로 배틀 시작
    public void startRankBattle()
    {
		// battleEnemyUser must be set before this call. Its ID, rank number and MonFP are sent
		// with the request.
		NetManager.instance.Send_RankFight(battleEnemyUser.UserID, battleEnemyUser.RkNum, battleEnemyUser.MonFP, recive_RankFight);
	}

	// 시작전 받은 서버 데이터를  저장하고 유저배틀로 이동한다.
	void recive_RankFight(Dictionary<string, object> _pData)
	{
		// The cooldown starts and the server's count and partner number are stored before the
		// opponent is removed and the battle loads.
		saveRankBattleTime(DefineClass.gRankBattle_MINITE);
		m_nDayRankCnt = JsonDecode.toInt(JsonKey.DayRkCnt, _pData);
		m_nPtnNum = JsonDecode.toInt(JsonKey.PtnNum, _pData);

		GameData.init_SelectStage();

        removeRankUserData(battleEnemyUser);

        // User vs User Battle Start~~
        UserBattleRun();
		
		ThirdPartyManager.instance.sendFirstTimeExperience(26);
	}
	
	// UI 돌아갈필요없이 옮겨준다 배틀끝보내고 서버로 부터 랭킹 데이터 받아오기
	public void endRankBattle(bool bWin)
	{
		m_bWinner = bWin;
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1. The same unit supplies both the table ID and the check data.
        int nRandom = UnityEngine.Random.Range(0, GameData.battlePartyList.Count);
        NetManager.instance.Send_RankFightEnd(m_nPtnNum, bWin, UserMain.instance.get_UnitData(GameData.battlePartyList[nRandom]).unitTableID,
            UserMain.instance.get_UnitData(GameData.battlePartyList[nRandom]).get_CheckData(),
		                                      recive_RankFightEnd, recive_RankFightError);
	}

	void recive_RankFightError(Dictionary<string, object> _pData)
	{
		// The failure path empties the opponent list and refetches it. Whether the refetch
		// succeeds or fails, the battle is released and the main state becomes EndGame.
		m_RankBattleList.Clear();
		NetManager.instance.Send_getRankMatchUsers(reciveError_RankUserList, allError);
	}

	void reciveError_RankUserList(Dictionary<string, object> _pData)
	{
		instance.updateRankUserBattleList(JsonDecode.toList(JsonKey.PtnRkInfos, _pData));
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}

	void allError(Dictionary<string, object> _pData)
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}

	void recive_RankFightEnd(Dictionary<string, object> _pData)
	{
		// The old rank number and top index are saved before the reply overwrites them. This lets
		// isBestRank and the result screens compare before and after.
		m_nBeforRankNum = m_pMyRankBattleData.RkNum;
		m_nBeforTopRkIdx = m_nTopRkIdx;
		int nRkNum = JsonDecode.toInt(JsonKey.RkNum, _pData);

		if (m_bWinner) {
			// The tutorial flag is only set on a win, and only when the reply's MaxScvWin is 1.
			if (JsonDecode.toInt(JsonKey.MaxScvWin, _pData) == 1) {
				TutoManager.instance.firstRankWin = true;
			}
		}

		// 받은 보상
		m_nRewardGoBell = JsonDecode.toInt(JsonKey.GoBell, _pData);
		int nActPw = (int)UserMain.instance.playerPoint(MoneyType.ActPw);
		m_nRewardActPw = JsonDecode.toInt(JsonKey.ActPw, _pData);
		UserMain.instance.updateSeverPoint(MoneyType.ActPw, m_nRewardActPw);
		// The reward is the new total minus the amount held before the update. For example,
		// holding 40 with a server total of 55 stores 55 and records 15.
		m_nRewardActPw = m_nRewardActPw - nActPw;

		m_nTopRkIdx = JsonDecode.toInt(JsonKey.TopRkIdx, _pData);	// 배틀후 도출된 랭킹

		// 결과값 RankNumber 저장
		m_pMyRankBattleData.setRankData(nRkNum);

		// The screen is chosen from the flag stored by endRankBattle, not from the reply.
		UIManager.instance.addUIMenu(m_bWinner == true ? UI_InfoType.RankBattle_Win : UI_InfoType.RankBattle_Lose);

		m_RankBattleList.Clear();
		NetManager.instance.Send_getRankMatchUsers(recive_RankUserList);
		
		// The top-rank notice is sent only when the index changed and is now 1. Holding first
		// place again does not resend it.
		if ((m_nBeforTopRkIdx != m_nTopRkIdx) && m_nTopRkIdx == 1)
		{
			NetSockets.instance.Send_ChtNtcSht(ChtNtcKind.RANK_TOP, 0);
		}
	}

	void recive_RankUserList(Dictionary<string, object> _pData)
	{
		instance.updateRankUserBattleList(JsonDecode.toList(JsonKey.PtnRkInfos, _pData));
	}



	void UserBattleRun()
	{
		UIManager.instance.save_UI();

		UIManager.instance.showLoading(true);
		// 버튼 숨기기 추가
		UIManager.instance.hide_BotBtn( true );
		UIManager.instance.release_AllUI();
		Main.instance.set_State(MainState.LoadUserBattle);
	}

	/////////////////////////// RankListParsing //////////////

	// RankList
	void setParsingRank(List<RankingData> _pPoint, Dictionary<string, object> _pData, int nMyRank)
	{
		// 뽑아온 리스트 값 계산
		List<System.Object> pDataList = JsonDecode.toDic(JsonKey.RnRkLst, _pData)[JsonKey.Data] as List<System.Object>;
		RankingData pData;
		for (int i = 0; i < pDataList.Count; i++)
		{
			pData = new RankingData(pDataList[i] as List<System.Object>);

			// 서버에서 보내줄 시 필요없음 내초상화와 같을 시 제외
			if (pData.UserRk != nMyRank)
			{
				_pPoint.Add(pData);
			}
			if (_pPoint.Count >= 100)	break;
		}
	}

    /// <summary>
    /// Adds every row without skipping the player's own. It stops once the list, including any row
    /// added before the call, holds 100 entries.
    /// </summary>
    void setParsingRankBattle15(List<RankingData> _pPoint, Dictionary<string, object> _pData)
    {
        // 뽑아온 리스트 값 계산
        List<System.Object> pDataList = JsonDecode.toDic(JsonKey.RnRkLst, _pData)[JsonKey.Data] as List<System.Object>;
        RankingData data;
        for (int i = 0; i < pDataList.Count; i++)
        {
            data = new RankingData(pDataList[i] as List<System.Object>, true);

            _pPoint.Add(data);

            if (_pPoint.Count >= 100) break;
        }
    }

    /// <summary>
    /// Reads the Data list inside RaidWeekRkLst and stops at 100 entries in total.
    /// </summary>
    void setParsingRankWeekGuildRaid(List<RankingData> _pPoint, Dictionary<string, object> _pData)
    {
        Dictionary<string, object> _pDataList = JsonDecode.toDic(JsonKey.RaidWeekRkLst, _pData);
        List<System.Object> _pDataArr = JsonDecode.toList(JsonKey.Data, _pDataList);

        // 뽑아온 리스트 값 계산
        RankingData data;
        for (int i = 0; i < _pDataArr.Count; i++)
        {
            data = new RankingData(_pDataArr[i] as List<System.Object>, RankingTabType.GuildBossWeekReward);

            _pPoint.Add(data);

            if (_pPoint.Count >= 100) break;
        }
    }

	/// <summary>
	/// The flag picks the live list (WorldBossRkLst) or the previous one (WorldBossLstRkLst). Both
	/// are capped at 100 entries in total.
	/// </summary>
	void setParsingServerWorldBossRank(List<RankingData> _pPoint, Dictionary<string, object> _pData, bool _bNowRank)
	{
		Dictionary<string, object> _pDataList = JsonDecode.toDic((_bNowRank == true) ? JsonKey.WorldBossRkLst : JsonKey.WorldBossLstRkLst, _pData);
		List<System.Object> _pDataArr = JsonDecode.toList(JsonKey.Data, _pDataList);
		
		// 뽑아온 리스트 값 계산
		RankingData data;
		for (int i = 0; i < _pDataArr.Count; i++)
		{
			data = new RankingData(_pDataArr[i] as List<System.Object>, RankingTabType.WorldBossRank);
			
			_pPoint.Add(data);
			
			if (_pPoint.Count >= 100) break;
		}
	}

	// GuildRankList
	void setParsingGuildRank(List<RankingData> _pPoint, Dictionary<string, object> _pData)
	{
		// 뽑아온 리스트 값 계산
		List<System.Object> _pDataList = JsonDecode.toList(JsonKey.GudLst, _pData);
		int _nRankFlg = JsonDecode.toInt(JsonKey.GudRkFlg, _pData);

		RankingData data;
		for (int i = 0; i < _pDataList.Count; i++)
		{
			data = new RankingData(_pDataList[i] as List<System.Object>, true, _nRankFlg);
			_pPoint.Add(data);
			if (_pPoint.Count >= 100) break;
		}
	}

	/// //////////////////////////////////////////////////////////////////////////////////////

	public int getRankKey(RankingTabType _mainType, RankingSmallTabType _tabType)
	{
		// The main tab is shifted left five bits and the small tab added. For example, main 2 and
		// small tab 3 give 64 + 3 = 67. Keys stay distinct while small tab values are below 32.
		return ((int)_mainType << 5) + (int)_tabType;
	}

	public List<RankingData> getRankList(RankingTabType _mainType, RankingSmallTabType _tabType)
	{
		int nKey =  getRankKey(_mainType, _tabType);
		// The indexer throws KeyNotFoundException for a key never filled, so use haveRanking or
		// updateRankList first.
		return RankingListDic[nKey];
	}

	public bool haveRanking(RankingTabType _mainType, RankingSmallTabType _tabType)
	{
		int nKey =  getRankKey(_mainType, _tabType);
		// A list counts as fresh only if it exists, has a fetch time and is not empty. The age
		// limit is 2 minutes for main 0 with tab 0, 4 for Guild, under 5 for guild boss week and
		// world boss, and 15 otherwise. For example, a guild list fetched 3 minutes ago is fresh.
		if (RankingListDic.ContainsKey(nKey) && 
		    RankingTimeListDic.ContainsKey(nKey) &&
		    RankingListDic[nKey].Count > 0)
		{
			if ((int)_mainType == 0 && (int)_tabType == 0)
				return (TimeManager.instance.Now - RankingTimeListDic[nKey]).TotalMinutes <= 2;
			
			else if (_mainType == RankingTabType.Guild)
				return (TimeManager.instance.Now - RankingTimeListDic[nKey]).TotalMinutes <= 4;
			
			else if (_mainType == RankingTabType.GuildBossWeekReward || _mainType == RankingTabType.WorldBossRank)
				return (TimeManager.instance.Now - RankingTimeListDic[nKey]).TotalMinutes < 5;

            else
                return (TimeManager.instance.Now - RankingTimeListDic[nKey]).TotalMinutes <= 15;
		}
		else
			return false;
	}


	public void updateRankList(RankingTabType _mainType, RankingSmallTabType _tabType, Dictionary<string, object> _pData)
	{
		int nKey = getRankKey(_mainType, _tabType);
		// Time 갱신
		if (RankingTimeListDic.ContainsKey(nKey) == false)
		{
			// The fetch time is stamped before parsing, and the existing list is cleared and
			// reused rather than replaced.
			RankingTimeListDic.Add(nKey, TimeManager.instance.Now);
		}
		else
		{
			RankingTimeListDic[nKey] = TimeManager.instance.Now;
		}
		
		// 값 체크 갱신
		if (RankingListDic.ContainsKey(nKey))
		{
			RankingListDic[nKey].Clear(); // 리스트 새로갱신
		}
		else
		{
			RankingListDic.Add(nKey, new List<RankingData>());
		}
		if (_mainType == RankingTabType.RankBattle15)
		{
			// The player's own row is added first, and only when the reply contains MyRk.
			if (_pData.ContainsKey(JsonKey.MyRk) == true)
			{
				
				// 내 정보
				int nMyRank = JsonDecode.toInt(JsonKey.MyRk, _pData);
				int nPoint = JsonDecode.toInt(JsonKey.MyRkVal, _pData);
				RankingListDic[nKey].Add(new RankingData(nMyRank, nPoint));
			}
			
			// TOP 100 파싱
            setParsingRankBattle15(RankingListDic[nKey], _pData);
		}
        else if (_mainType == RankingTabType.GuildBossWeekReward)
        {
            if (UserMain.instance.GuildIdx != 0)
            {
                int nGuildIdx = JsonDecode.toInt(JsonKey.GudIdx, _pData);
                int nMyRank = JsonDecode.toInt(JsonKey.MyRk, _pData);
                long lPoint = JsonDecode.toLong(JsonKey.MyRkVal, _pData);

				// The player's guild row needs both a guild index and a positive rank. Name and
				// level come from the local guild data, not the reply.
				if (nGuildIdx != 0 && nMyRank > 0)
                    RankingListDic[nKey].Add(new RankingData(RankingTabType.GuildBossWeekReward, nGuildIdx, nMyRank, lPoint, GuildManager.instance.myGuildData.name, GuildManager.instance.myGuildData.Level));

            }

            setParsingRankWeekGuildRaid(RankingListDic[nKey], _pData);
        }
		else if (_mainType == RankingTabType.WorldBossRank)
		{
			int nMyRank = 0;
			long lMyRank = 0;

			if (_pData.ContainsKey(JsonKey.MyRk) == true)
			{
				nMyRank = JsonDecode.toInt(JsonKey.MyRk, _pData);
				lMyRank = JsonDecode.toLong(JsonKey.MyRkVal, _pData);
			}

			// The own row is added only for a positive rank. A reply without MyRk leaves the rank
			// at 0 and so adds nothing.
			if (nMyRank > 0)
				RankingListDic[nKey].Add(new RankingData(nMyRank, lMyRank));

			setParsingServerWorldBossRank(RankingListDic[nKey], _pData, (_tabType == RankingSmallTabType.WorldBossRealTime) ? true : false);
		}
        else if (_mainType != RankingTabType.Guild)
        {
            // The TOP100 tab adds no own row and passes -1 to setParsingRank. The Battle1vs1 tab
            // replaces the server point with the local party power for the Rank dungeon.
            int nMyRank = -1;
            // 내 정보
            if (_tabType != RankingSmallTabType.TOP100)
            {
                nMyRank = JsonDecode.toInt(JsonKey.MyRk, _pData);
                int nPoint = JsonDecode.toInt(JsonKey.MyRkVal, _pData);

                if (_tabType == RankingSmallTabType.Battle1vs1)
                    nPoint = UserMain.instance.get_PartyPower(DungeonType.Rank);

                RankingListDic[nKey].Add(new RankingData(nMyRank, nPoint));
            }
            // TOP 100 파싱
            setParsingRank(RankingListDic[nKey], _pData, nMyRank);
        }
		else
		{
			// 길드 랭킹생성
			if (UserMain.instance.GuildIdx != 0)
			{
                int nGuildIdx   = 0;
                int nMyRank     = 0;
                int nMyPoint    = 0;
                string sName    = GuildManager.instance.myGuildData.name;
                int nLevel      = JsonDecode.toInt(JsonKey.GudLv, _pData);
                int nRankFlg    = JsonDecode.toInt(JsonKey.GudRkFlg, _pData);

                // 보물지도 획득량으로 순위 매기기
                if (nRankFlg == 0)
                {
                    nGuildIdx = JsonDecode.toInt(JsonKey.GudIdx, _pData);
                    nMyRank = JsonDecode.toInt(JsonKey.GudFPRk, _pData);
                    nMyPoint = JsonDecode.toInt(JsonKey.GudMonFP, _pData);
                }
                // 보물지도(Gold)로 순위 매기기
                else
                {
                    nGuildIdx = JsonDecode.toInt(JsonKey.GudIdx, _pData);
                    nMyRank = JsonDecode.toInt(JsonKey.GudRk, _pData);
                    nMyPoint = JsonDecode.toInt(JsonKey.GudP, _pData);
                }
                
				RankingListDic[nKey].Add(new RankingData(nGuildIdx, nMyRank, nMyPoint, sName, true, nRankFlg, nLevel));
			}

            // TOP 100 파싱
			setParsingGuildRank(RankingListDic[nKey], _pData);
		}
	}

	// 유저 랭킹을 받아옵니다.
	public void setRankHis(Dictionary<string, object> _pData)
	{
		// Replaces the whole history. Each element of the Data list under RkHis becomes one
		// RankHisData.
		RankHisList.Clear();
		
		List<System.Object> pDataHis = JsonDecode.toDic(JsonKey.RkHis, _pData)[JsonKey.Data] as List<System.Object>;
		
		for (int i = 0; i < pDataHis.Count; i++)
			RankHisList.Add((new RankHisData(pDataHis[i] as List<System.Object>)));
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
