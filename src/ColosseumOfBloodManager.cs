/*
 * Lazily created single instance holding the local player's blood-colosseum league state: league,
 * score, rank, tickets, reward times and promotion-series results, filled by SetData. SetRivalData
 * stores the chosen rival and copies its guild into GuildManager. UserBattleRun hands that rival
 * and the player's score to RankBattleManager and switches the main state. EndBattle sends the
 * result, and its callback applies rewards, records the result in the next promotion slot and
 * works out the before and after leagues before opening the win or lose screen. Challenger and
 * diamond user lists are fetched by SendChallengersList and fetched again by
 * CheckResetChallengerList once the stored next-day time has passed.
 */
using System.Collections.Generic;
using System;

public class ColosseumOfBloodManager
{
    /// <summary>
    /// Created on the first read of instance and reused afterwards; the private constructor leaves
    /// instance as the only way to obtain one.
    /// </summary>
    private static ColosseumOfBloodManager m_pMain = null;
    public static ColosseumOfBloodManager instance
    {
        get
        {
            if (m_pMain == null)
            {
                m_pMain = new ColosseumOfBloodManager();
            }

            return m_pMain;
        }
    }
    private ColosseumOfBloodManager(){}

    public RankUserData RivalData
    {
        get { return rivalData; }
    }

    /// <summary>
    /// Exposes the LeagueInfo enum value as an int.
    /// </summary>
    public int MyLeage
    {
        get { return (int)myLeague; }       
    }

    public int RewardWtBell
    {
        get { return rewardWtBell; }
    }
    public int RewardPol
    {
        get { return rewardPol; }
    }
    public int BeforeLeagueRankScore
    {
        get { return beforeLeagueRankScore; }
    }
    public int LeagueRankScore
    {
        get { return leagueRankScore; }
    }
    public int LeagueRank
    {
        get { return leagueRank; }
    }
    
    /// <summary>
    /// Filled by SetData with six counts, where index i is the member count of league grade i + 1.
    /// </summary>
    public List<int> LeagueMemCount
    {
        get { return leagueMemCount; }
    }

    public int TicketCnt
    {
        get { return ticketCnt; }
        set { ticketCnt = value; }
    }

    public int TicketResetCnt
    {
        get { return ticketResetCnt; }
        set { ticketResetCnt = value; }
    }

    public int TicketCntMax
    {
        get { return ticketCntMax; }        
    }

    public int ResetTicketCount
    {
        get { return resetTicketCnt; }
    }

    public DateTime TicketRemainTime
    {
        get { return ticketRemainTime; }
        set { ticketRemainTime = value; }
    }

    public bool LeagueUp
    {
        get { return leagueUp; }
    }

    public DateTime WeeklyRewardTime
    {
        get { return weeklyRewardTime; }
    }

    public DateTime MonthlyRewardTime
    {
        get { return monthlyRewardTime; }
    }

    /// <summary>
    /// Promotion-series slots as ReceiveBloodsCombatEnd reads them: 0 is unplayed, 1 is a win, 2 is
    /// a loss.
    /// </summary>
    public List<int> LeagueUpResult
    {
        get { return leagueUpResult; }
    }

    public int Consecutive
    {
        get { return consecutive; }
    }

    public int ConsecutivePoint
    {
        get { return consecutivePoint; }
    }

    public List<ColosseumBattleHistoryData> BattleHistoryList = new List<ColosseumBattleHistoryData>();

    public Dictionary<int, int> PartyList
    {
        get { return partyList; }
        set { partyList = value; }
    }

    public bool IsBattling
    {
        get { return isBattling; }
        set { isBattling = value; }
    }

    public Dictionary<long, ChallengerData> ChallengerDataList
    {
        get { return challengerDataList; }
    }

    public ChallengerData RankUiUserData
    {
        get { return rankUiUserData; }
        set { rankUiUserData = value; }
    }

    public int ClsP
    {
        get { return clsP; }
        set { clsP = value; }
    }

    public int ClsDown
    {
        get { return clsDown; }
        set { clsDown = value; }
    }

    public bool LeagueUpSuccess
    {
        get { return leagueUpSuccess; }
        set { leagueUpSuccess = value; }
    }

    public bool LeagueUpFail
    {
        get { return leagueUpFail; }
        set { leagueUpFail = value; }
    }

    public LeagueInfo BeforeLeague
    {
        get { return beforeLeague; }
        set { beforeLeague = value; }
    }

    public LeagueInfo AfterLeague
    {
        get { return afterLeague; }
        set { afterLeague = value; }
    }

    /// <summary>
    /// CheckPossibleBuyTicket compares ticketCnt against ticketCntMax; resetTicketCnt is only
    /// exposed through ResetTicketCount and is not changed here.
    /// </summary>
    private int ticketCntMax = 10;
    private int resetTicketCnt = 5;

    /// <summary>
    /// Both maps are keyed by userId; Dictionary.Add throws if one response lists the same user
    /// twice.
    /// </summary>
    private Dictionary<long, ChallengerData> challengerDataList = new Dictionary<long, ChallengerData>();
    private Dictionary<long, ChallengerData> diamondDataList = new Dictionary<long,ChallengerData>();
    
    private List<int> leagueMemCount = new List<int>();
    private List<int> leagueUpResult = new List<int>();

    private Dictionary<int, int> partyList = new Dictionary<int, int>();

    public void SetData(Dictionary<string, object> _data)
    {
        myLeague = (LeagueInfo)JsonDecode.toInt(JsonKey.BldCls, _data);
        leagueRankScore = JsonDecode.toInt(JsonKey.BldP, _data);        
        leagueRank = JsonDecode.toInt(JsonKey.BldRk, _data);

        leagueMemCount.Clear();
        Dictionary<string, object> memCountDic = JsonDecode.toDic(JsonKey.BldClassNumLst, _data);

        // Always yields six entries, with 0 for absent grades, e.g. {"1":40,"3":7} gives
        // [40,0,7,0,0,0].
        for (int i = 0; i < 6; ++i)
        {
            string key = (i + 1).ToString();
            if (memCountDic.ContainsKey((i + 1).ToString()))
            {
                leagueMemCount.Add(JsonDecode.toInt((i + 1).ToString(), memCountDic));
            }
            else
            {
                leagueMemCount.Add(0);
            }
        }
        
        ticketCnt = JsonDecode.toInt(JsonKey.BldRkCnt, _data);
        ticketRemainTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BldRkCntaTime, _data));
        ticketResetCnt = JsonDecode.toInt(JsonKey.RsBldRkCnt, _data);
        leagueUp = JsonDecode.toBool(JsonKey.BldClsUpFlg, _data);
        weeklyRewardTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BldWeeklyRewardTime, _data));
        monthlyRewardTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BldMonthlyRewardTime, _data));

        leagueUpResult.Clear();
        // Convert.ToInt32 accepts whatever boxed numeric type the decoder produced for each slot.
        List<object> upResult = JsonDecode.toList(JsonKey.BldClsWin, _data);
        for(int i=0;i<upResult.Count;++i)
        {
            leagueUpResult.Add(Convert.ToInt32(upResult[i]));
        }

        consecutive = JsonDecode.toInt(JsonKey.CtnWins, _data);
    }

    public void SetRivalData(Dictionary<string, object> _data)
    {
        // The enemy guild object is created on demand so the two assignments below have a target.
        if(GuildManager.instance.enemyGuildData == null)
        {
            GuildManager.instance.enemyGuildData = new GuildData();
        }

        rivalData = new RankUserData(_data);
        GuildManager.instance.enemyGuildData.guildIndex = rivalData.GudIdx;
        GuildManager.instance.enemyGuildData.Level = rivalData.GudLv;
    }

    private RankUserData rivalData;
    /// <summary>
    /// Refreshes only the three ticket fields, leaving league and reward data untouched.
    /// </summary>
    public void SetTicketReset(Dictionary<string, object> _data)
    {
        ticketCnt = JsonDecode.toInt(JsonKey.BldRkCnt, _data);
        ticketRemainTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BldRkCntaTime, _data));
        ticketResetCnt = JsonDecode.toInt(JsonKey.RsBldRkCnt, _data);
    }
    /// <summary>
    /// Rebuilds partyList from the saved colosseum party, keyed by slot position 0, 1, 2 and so on.
    /// </summary>
    public void LoadPartList()
    {
        List<int> party = UserMain.instance.get_PartyInfo(DungeonType.ColosseumOfBlood);

        partyList.Clear();
        for (int i = 0; i < party.Count; i++)
        {
            partyList.Add(i, party[i]);
        }
    }

    /// <summary>
    /// A battle needs at least one ticket; 0 or a negative count returns false.
    /// </summary>
    public bool CheckEnoughBloodTicket()
    {
        if (ticketCnt > 0)
        {
            //ok
            return true;            
        }

        return false;
    }

    /// <summary>
    /// Buying is allowed only below the maximum, e.g. 9 gives true and 10 gives false.
    /// </summary>
    public bool CheckPossibleBuyTicket()
    {
        if (ticketCnt < ticketCntMax)
        {
            //ok
            return true;           
        }

        return false;
    }

    public void SetBattleHistory(Dictionary<string, object> _data)
    {
        // The history is replaced entirely by the response's BldsHis list.
        BattleHistoryList.Clear();

        List<object> historyList = JsonDecode.toList(JsonKey.BldsHis, _data);
        for (int i = 0; i < historyList.Count; ++i)
        {
            Dictionary<string, object> data = (Dictionary<string, object>)historyList[i];
            BattleHistoryList.Add(new ColosseumBattleHistoryData((Dictionary<string, object>)historyList[i]));
        }
    }

    /// <summary>
    /// RivalData must already be set by SetRivalData, because it becomes RankBattleManager's enemy.
    /// The UI is hidden and released before the state change that loads the battle.
    /// </summary>
    public void UserBattleRun()
    {
        IsBattling = true;
        GameData.init_SelectStage();

        //랭크 배틀 메니져 초기화
        RankBattleManager.instance.myRankData = new RankUserData(UserMain.instance.UserID, leagueRankScore);
        RankBattleManager.instance.battleEnemyUser = RivalData;

        UIManager.instance.showLoading(true);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.release_AllUI();

        Main.instance.set_State(MainState.LoadColosseumOfBloodBattle);

    }

    public void EndBattle(bool _isWin)
    {
        // Stored because the response callback uses it to fill the promotion slot and to pick the
        // result screen.
        battleWin = _isWin;
        NetManager.instance.SendBloodsCombatEnd(RivalData.UserID, RivalData.ServerIdx, _isWin, ReceiveBloodsCombatEnd);        
    }

    private void ReceiveBloodsCombatEnd(Dictionary<string, object> _pData)
    {
        leagueRankScore = JsonDecode.toInt(JsonKey.BldP, _pData);
        beforeLeagueRankScore = JsonDecode.toInt(JsonKey.PerBldP, _pData);

        rewardWtBell = JsonDecode.toInt(JsonKey.RwdWtBell, _pData);
        // Rewards are credited to the player right away, before the result screen opens.
        UserMain.instance.addPlayerPoint(MoneyType.WtBell, rewardWtBell);

        rewardPol = JsonDecode.toInt(JsonKey.RwdPol, _pData);
        UserMain.instance.add_EtcItem(65, rewardPol);

        consecutive = JsonDecode.toInt(JsonKey.CtnWins, _pData);
        consecutivePoint = JsonDecode.toInt(JsonKey.CtnWinsPoint, _pData); 

        
        int winCount = 0;
        int loseCount = 0;
                
        // Counts the recorded wins and losses up to the first unplayed slot, writes this battle's
        // result there and stops. For example, [1,0,0] plus a win becomes [1,1,0] with two wins,
        // and [2,1,0] plus a loss becomes [2,1,2] with two losses. With no 0 slot, all recorded
        // results are counted and nothing is written.
        for (int i = 0; i < leagueUpResult.Count; i++)
        {            
            if (leagueUpResult[i] == 0)
            {
                if (battleWin)
                {
                    leagueUpResult[i] = 1;
                    ++winCount;
                }
                else
                {
                    leagueUpResult[i] = 2;
                    ++loseCount;
                }

                break;
            }
           
            if (leagueUpResult[i] == 1)
            {
                ++winCount;
            }

            if (leagueUpResult[i] == 2)
            {
                ++loseCount;
            }
        }
                
        // The flags are reset so the previous battle's outcome does not carry over; CheckDecode
        // receives the zeroed ClsP and ClsDown by ref.
        clsP = 0;
        clsDown = 0;
        leagueUpSuccess = false;
        leagueUpFail = false;

        JsonDecode.CheckDecode(ref clsP, "ClsP", _pData);
        JsonDecode.CheckDecode(ref clsDown, "ClsDown", _pData);

        beforeLeague = myLeague;

        // Two wins promote one league, two losses keep the same league and set the fail flag, and
        // otherwise ClsDown equal to 1 drops one league. If none of these applies, afterLeague
        // keeps its earlier value. myLeague itself is not changed here.
        if (winCount >= 2)
        {
            leagueUpSuccess = true;
            afterLeague = beforeLeague + 1;
        }
        else if (loseCount >= 2)
        {
            leagueUpFail = true;
            afterLeague = beforeLeague;
        }
        else if (clsDown == 1)
        {
            afterLeague = beforeLeague - 1;
        }

        // Opened last, after every result field is set, so the screen can read them.
        UIManager.instance.addUIMenu(battleWin ? UI_InfoType.RankBattle_Win : UI_InfoType.RankBattle_Lose, null);

    }

    /// <summary>
    /// Set when any challenger-list response arrives; until then CheckResetChallengerList sends no
    /// request.
    /// </summary>
    private bool isCheckReset = false;
    public void SendChallengersList()
    {
        NetManager.instance.SendBloodsChallengersList(ReceiveBloodsChallengersList, ResultBloodsChallengerList);
    }

    private void ResultBloodsChallengerList(Dictionary<string, object> _data) { isCheckReset = true; }

    private void ReceiveBloodsChallengersList(Dictionary<string, object> _data)
    {
        isCheckReset = true;        

        if (_data.ContainsKey("ChallengerLst"))
        {   
            // The next refresh time is moved to the next day only when the response carries
            // ChallengerLst.
            resetChallengerListTime = TimeManager.instance.get_NextDayTime();

            // The challenger map is rebuilt from scratch and keyed by each entry's userId.
            challengerDataList.Clear();
            Dictionary<string, object> challengerDic = JsonDecode.toDic("ChallengerLst", _data);
            var iter = challengerDic.GetEnumerator();

            while (iter.MoveNext())
            {
                Dictionary<string, object> data = (Dictionary<string, object>)iter.Current.Value;
                ChallengerData info = new ChallengerData(data);
                challengerDataList.Add(info.userId, info);
            }
        }
        
        // Handled on its own; when DiaLst is absent, the previous diamond list is kept.
        if (_data.ContainsKey("DiaLst"))
        {
            diamondDataList.Clear();
            Dictionary<string, object> challengerDic = JsonDecode.toDic("DiaLst", _data);
            var iter = challengerDic.GetEnumerator();
            while (iter.MoveNext())
            {
                Dictionary<string, object> data = (Dictionary<string, object>)iter.Current.Value;
                ChallengerData info = new ChallengerData(data);
                diamondDataList.Add(info.userId, info);
            }
        }
    }
    
    /// <summary>
    /// Re-requests the lists only after a first response and once the next-day time has passed.
    /// </summary>
    public void CheckResetChallengerList()
    { 
        if(isCheckReset && resetChallengerListTime < TimeManager.instance.Now)
        {
            SendChallengersList();
        }
    }

    /// <summary>
    /// True only for users present in the latest challenger list.
    /// </summary>
    public bool IsChallenger(long _userId)
    {
        if (challengerDataList.ContainsKey(_userId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for users present in the latest diamond list.
    /// </summary>
    public bool IsDiamond(long _userId)
    {
        if (diamondDataList.ContainsKey(_userId))
        {
            return true;
        }
        return false;
    }

    private bool isBattling = false;
    private bool battleWin;
    private int rewardWtBell;
    private int rewardPol;
    private DateTime resetChallengerListTime;
    private LeagueInfo myLeague;

    private int beforeLeagueRankScore;
    private int leagueRankScore;
    
    private int leagueRank;

    private int ticketCnt;
    private int ticketResetCnt;
    private DateTime ticketRemainTime;
    private bool leagueUp;
    private DateTime weeklyRewardTime;
    private DateTime monthlyRewardTime;

    private int consecutive;
    private int consecutivePoint;

    private ChallengerData rankUiUserData;

    private int clsP;
    private int clsDown;
    private bool leagueUpSuccess;
    private bool leagueUpFail;

    private LeagueInfo beforeLeague;
    private LeagueInfo afterLeague;
}
