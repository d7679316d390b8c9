/*
 * Holds the client's guild state in one lazily created instance: the player's guild, the current
 * enemy guild and its alchemy options, battle counters, guild raid data and the map of captured
 * worlds. Server replies come in through callbacks such as GuildDataLoadReceive,
 * set_CaptureGuildData and Recv_GuildContLst, which overwrite or rebuild this cached state. UI
 * code then reads it through properties and check methods. The check methods compare
 * TimeManager.instance.Now against stored or freshly computed windows to decide whether guild
 * battles, the boss raid or alarms are active. Buff lookups combine the cached capture map or the
 * guild level with TableDataManager tables into per-StageEventType values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class GuildManager
{
    private static GuildManager m_pMain = null;
    /// <summary>
    /// Created on first access, so every caller shares the same cached guild state.
    /// </summary>
    public static GuildManager instance
    {
        get
        {
            if (m_pMain == null)
            {
                m_pMain = new GuildManager();
            }

            return m_pMain;
        }
    }

    GuildData m_MyGuildData;//길드창 진입시 업데이트 

    GuildData m_EnemyGuildData;//길드전 들어가기전에 업데이트
    bool m_bIsNewRequest; //길드전 가입 요청 여부
    bool m_bBossRaidReward; //길드 보스레이드 보상 여부
    int m_nGuildBattleCount;

    /// <summary>
    ///  Enemy Alchemy Info
    // - key : Guild Index
    // - value : Alchemy List
    /// </summary>
    Dictionary<int, List<AlchemyData>> m_EnemyAlchemyDic = new Dictionary<int, List<AlchemyData>>();

    List<GuildData> m_BattleEnemyList = new List<GuildData>();

    int m_nGetBlackCoin;
    int m_nGetGuildPoint;

    int m_nMakeBlk;
    int m_nLootBlk;
    int m_nLostBlk;

    DateTime m_PreGuildBattleEndTime;//저번주 길드 배틀 종료 시간
    DateTime m_NextGuildBattleStartTime;//이번주 길드 배틀 시작 시간
    int m_GuildBattleWeekValue;//이번주 길드 배틀 가능 요일 

    int m_nDayCaptureCnt;//오늘 획득 점령 점수
    int m_nRsCaptureCnt;//이번주 초기화 점수
    DateTime m_CaptureRankResetTime;//점령 점수 초기화 시간

    GuildRaidData m_pGuildRaidData = null;
    bool bCheckGuildBossTime = false;
    Dictionary<int, CaptureGuildData> m_Dic_CaptureGuildData = new Dictionary<int, CaptureGuildData>();

    public DateTime captureResetTime { get { return m_CaptureRankResetTime; } }
    /// <summary>
    /// 점령한 길드 리셋시간 체크해서 정보 얻어오기(3분 마다 확인합니다)
    /// </summary>
    public void check_CaptureRankReset()
    {
        if (TutoManager.instance.IsPlay == true)
            return;

        // The reset time is the server's reward time plus 7 days, set in set_CaptureGuildData, and
        // a refresh is requested once it is more than 3 minutes past. Each call after that point
        // sends again until the reply moves the reset time forward.
        if (captureResetTime.AddMinutes(3) < TimeManager.instance.Now)
        {
            NetManager.instance.Send_GetOcptGud(instance.set_CaptureGuildData);
        }
    }

    public Dictionary<int, CaptureGuildData> captureGuildDic { get { return m_Dic_CaptureGuildData; } }
    public int dayCaptureCtn { get { return m_nDayCaptureCnt; } set { m_nDayCaptureCnt = value; } }
    public int rsCaptureCtn { get { return m_nRsCaptureCnt; } set { m_nRsCaptureCnt = value; } }
    public DateTime preGuildBattleEndTime { get { return m_PreGuildBattleEndTime; } }
    public DateTime nextGuildBattleStartTime { get { return m_NextGuildBattleStartTime; } }
    public int guildBattleWeekValue { get { return m_GuildBattleWeekValue; } set { m_GuildBattleWeekValue = value; } }
    public List<GuildData> battleEnemyList { get { return m_BattleEnemyList; } }
    public int guildBattleCount { get { return m_nGuildBattleCount; } set { m_nGuildBattleCount = value; } }
    /// <summary>
    /// key : Guild Index
    /// </summary>
    public Dictionary<int, List<AlchemyData>> enemyAlchemyDic { get { return m_EnemyAlchemyDic; } }

    /// <summary>
    /// Flattens the OptionList of every alchemy entry for the guild into one list, keeping their
    /// order. Returns null when no entry exists for the guild, and an empty list when the guild has
    /// no alchemy.
    /// </summary>
    public List<AlchemyOptionData> get_EnemyAlchemyOpList(int _guildIndex)
    {
        if (!enemyAlchemyDic.ContainsKey(_guildIndex))
            return null;

        List<AlchemyData> alchemyList = enemyAlchemyDic[_guildIndex];
        List<AlchemyOptionData> returnList = new List<AlchemyOptionData>();
        for(int i = 0; i < alchemyList.Count; ++i)
        {
            for(int j = 0; j < alchemyList[i].OptionList.Count; ++j)
            {
                returnList.Add(alchemyList[i].OptionList[j]);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Both guild objects start out as empty GuildData, so myGuildData and enemyGuildData are not
    /// null before the first server load.
    /// </summary>
    private GuildManager()  //길드 (static)
    {
        m_MyGuildData = new GuildData();
        m_EnemyGuildData = new GuildData();
    }

    
    public GuildData myGuildData { get { return m_MyGuildData; } }

    public void load_MyGuildData()
    {
        NetManager.instance.SendGuildInfo(UserMain.instance.GuildIdx, GuildDataLoadReceive, GuildLoadResultReceive);
    }

    /// <summary>
    /// Replaces the cached guild object instead of updating it, so references to the old
    /// myGuildData no longer match. Joins the socket channel by guild name only if the socket is
    /// already connected.
    /// </summary>
    public void GuildDataLoadReceive(Dictionary<string, object> data) //길드 로딩받기(Loading 화면) - 데이터 처리
    {
        m_MyGuildData = new GuildData(data);
        m_MyGuildData.guildIndex = UserMain.instance.GuildIdx;

        if (NetSockets.instance.ConnectCheck())
        {
            NetSockets.instance.SendGuildJoin(m_MyGuildData.name);
        }
    }

    void GuildLoadResultReceive(Dictionary<string, object> data)
    {
        int resultCode = JsonDecode.toInt(JsonKey.ResultCode, data);

        // On result code 809, the player's guild index and the cached guild's index and level are
        // zeroed, and the UI is released and brought in again so it is rebuilt from that state.
        if (resultCode == 809)
        {
            UserMain.instance.GuildIdx = 0;

            if (instance.myGuildData != null)
            {
                instance.myGuildData.guildIndex = 0;
                instance.myGuildData.Level = 0;
            }

            UIManager.instance.release_UI();
            UIManager.instance.BringIn_UI();
        }
    }


    public void check_UpdateGuildData(List<object> _timeData)  //상세 정보 갱신
    {
        // Elements 1 and 2 of _timeData are parsed as the last attendance time and the reset time.
        // The flag is only ever set here, and clearing it is left to the isNewRequest setter.
        DateTime lastAttendanceTime = TimeManager.instance.ParseExact(Convert.ToString(_timeData[1]));
        DateTime resetTime = TimeManager.instance.ParseExact(Convert.ToString(_timeData[2]));
        if (lastAttendanceTime > resetTime)
            m_bIsNewRequest = true;
    }

    public void check_BossRaidReward(List<object> _timeData)  //상세 정보 갱신 (길드 보스 보상)
    {
        DateTime lastAttendanceTime = TimeManager.instance.ParseExact(Convert.ToString(_timeData[1]));
        DateTime resetTime = TimeManager.instance.ParseExact(Convert.ToString(_timeData[2]));
        // Besides coming after the reset, the last attendance must fall on the same day of the
        // month as the reset time.
        if (lastAttendanceTime > resetTime && lastAttendanceTime.Day == resetTime.Day)
            m_bBossRaidReward = true;
    }


    public void update_MyGuildName(string _name)  //길드 이름 변경
    {
        m_MyGuildData.update_GuildName(_name);
    }

    public void update_MyGuildOption(string _intro, string _notice, int _joinType, int _minLv) 
    {
        m_MyGuildData.update_GuildOption(_intro, _notice, _joinType, _minLv);

    }


    List<GuildUnitData> m_MyTeamGuildUnitList = new List<GuildUnitData>();
    List<GuildUnitData> m_EnemyTeamGuildUnitList = new List<GuildUnitData>();


    public GuildData enemyGuildData { get { return m_EnemyGuildData; } set { m_EnemyGuildData = value; } }
    public List<GuildUnitData> myGuildUnitList { get { return m_MyTeamGuildUnitList; } set { m_MyTeamGuildUnitList = value; } }
    public List<GuildUnitData> enemyGuildUnitList { get { return m_EnemyTeamGuildUnitList; } set { m_EnemyTeamGuildUnitList = value; } }
    public int getBlackCoin { get { return m_nGetBlackCoin; } set { m_nGetBlackCoin = value; } }
    public int getGuildPoint { get { return m_nGetGuildPoint; } set { m_nGetGuildPoint = value; } }


    public int makeBlk { get { return m_nMakeBlk; } set { m_nMakeBlk = value; } }
    public int lootBlk { get { return m_nLootBlk; } set { m_nLootBlk = value; } }
    public int lostBlk { get { return m_nLostBlk; } set { m_nLostBlk = value; } }

    public bool isNewRequest { get { return m_bIsNewRequest; } set { m_bIsNewRequest = value; } }
    public bool isBossRaidReward { get { return m_bBossRaidReward; } set { m_bBossRaidReward = value; } }


    //길드 레이드---------------------------------------------------------------------
    public GuildRaidData guildRaidData { get { return m_pGuildRaidData; } set { m_pGuildRaidData = value; } }
    public void set_GuildRaidData(Dictionary<string, object> _pData)       //최초
    {
        if (m_pGuildRaidData == null)
            m_pGuildRaidData = new GuildRaidData(_pData);
        else
            m_pGuildRaidData.upDateData(_pData);
    }
    /// <summary>
    /// Requires m_pGuildRaidData to exist, so set_GuildRaidData with server data must have run
    /// first. The same holds for set_GuildRaidResult.
    /// </summary>
    public void set_GuildRaidData(int _nEnterCnt, int _nBossHP)                              //입장시
    {
        m_pGuildRaidData.upDateData(_nEnterCnt, _nBossHP);
    }
    public void set_GuildRaidResult(int nDmg, Dictionary<string, object> _pData)             //결과
    {
        m_pGuildRaidData.upDateData(_pData);
        // Records this fight's damage under the player's user ID as a string, after the server
        // data has been applied.
        m_pGuildRaidData.upDateDmg(UserMain.instance.UserID.ToString(), nDmg);
    }
    //길드 레이드---------------------------------------------------------------------

    
    /// <summary>
    /// 길드 전쟁 관련
    /// </summary>
    /// <param name="_weekValue"></param>
    /// <param name="_preEndBattleTime"></param>
    /// <param name="_nextStartBattleTime"></param>
    public void reset_GuildBattleTime(int _weekValue, DateTime _preEndBattleTime , DateTime _nextStartBattleTime)
    {
        m_PreGuildBattleEndTime = _preEndBattleTime;
        // The stored start time is the given time plus DefineClass.GuildBattleStartHour hours, so
        // _nextStartBattleTime is expected to be a date at midnight.
        m_NextGuildBattleStartTime = _nextStartBattleTime.AddHours(DefineClass.GuildBattleStartHour);
        m_GuildBattleWeekValue = _weekValue;
    }




    /// <summary>
    /// The raid window is computed on the first call and again once it has ended; calls in between
    /// reuse it. It runs
    /// from GUILDRAID_STARTTIME:00:00 to (GUILDRAID_ENDTIME - 1):59:59 of that day, plus
    /// GUILDRAID_REWARDWAITMIN minutes for rewards.
    /// </summary>
    public bool check_GuildBossRaidTime()
    {
        if (!bCheckGuildBossTime || TimeManager.instance.Now >= raidEndTime)
        {
            bCheckGuildBossTime = true;
            DateTime now = TimeManager.instance.Now;

            int startTime = DefineClass.GUILDRAID_STARTTIME;
            // The end hour is taken one below GUILDRAID_ENDTIME, so the window closes at the last
            // second of the hour before it.
            int endTime = DefineClass.GUILDRAID_ENDTIME - 1;

            raidStartTime = new DateTime(now.Year, now.Month, now.Day, startTime, 0, 0);
            raidEndTime = new DateTime(now.Year, now.Month, now.Day, endTime, 59, 59);

            raidEndTime = raidEndTime.AddMinutes(DefineClass.GUILDRAID_REWARDWAITMIN);

            // When the window crosses midnight, dates are computed from today. For example, with
            // start 20, end 24 and a 5-minute wait, the window is today 20:00:00 to tomorrow
            // 00:04:59. At 00:02 it is therefore moved back 24 hours to cover the window still
            // running from yesterday.
            if(endTime == 23)
            {
                if(now.Hour == 0)
                {
                    if (now.Minute <= 4)
                    {
                        if (now.Second <= 59)
                        {
                            raidStartTime = raidStartTime.AddHours(-24);
                            raidEndTime = raidEndTime.AddHours(-24);
                        }
                    }

                }
            }
            else
            {
                // For example, with start 12, end 14 and a 10-minute wait, the window is 12:00:00
                // to 14:09:59. At 15:00 it has passed, so the check moves to tomorrow's window.
                if(now > raidEndTime)
                {
                    raidStartTime = raidStartTime.AddHours(24);
                    raidEndTime = raidEndTime.AddHours(24);
                }
            }
        }

        // The start time is included and the end time is not.
        if (raidStartTime <= TimeManager.instance.Now && TimeManager.instance.Now < raidEndTime)
        {
            return true;
        }
        else
        {
            return false;
        }

    }


    DateTime raidStartTime;
    DateTime raidEndTime;

    public bool check_GuildBattleTime()
    {
        if (TimeManager.instance.checkDayWeekHourBit(guildBattleWeekValue, 0))
        {
            // The hour range is half-open. With a start of 20 and an end of 22, play is allowed
            // from 20:00 to 21:59 on days accepted by checkDayWeekHourBit.
            if (DefineClass.GuildBattleStartHour <= TimeManager.instance.Now.Hour && TimeManager.instance.Now.Hour < DefineClass.GuildBattleEndHour)
            { return true; }
            else
                return false;
        }
    
        return false;
    }

    public bool check_GuildBattle()
    {
        // The remaining battle count is checked before the time window, so with no battles left
        // only the count alert is shown, even outside battle hours.
        if (instance.guildBattleCount <= 0)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
            return false;
        }
        if (!check_GuildBattleTime())
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[68]);
            return false;
        }

        return true;
    }

    public bool check_Alarm()
    {
        // Raises the guild alarm for any of three cases: a new join request, an active battle
        // window with battles left, or a pending boss raid reward.
        return m_bIsNewRequest || (check_GuildBattleTime() && guildBattleCount > 0) || m_bBossRaidReward;
    }

    public bool bRefreshGuildMem = false;

    public Dictionary<int, bool> GuildContLst = new Dictionary<int, bool>();
    public void Send_GuildConLst()
    {
        // Cleared before the request so that stale entries are not shown while the reply is
        // pending.
        GuildContLst.Clear();
        NetSockets.instance.Send_GuildContLst();
    }

    public void Recv_GuildContLst(NETPACKET _netkind)
    {
        GuildContLst.Clear();

        int nSize = 0;
        // The packet holds a count followed by that many guild member indices. Each index is
        // marked true, and a repeated index just sets the same key again.
        _netkind.OutPutVariable(ref nSize);
        for (int i = 0; i < nSize; i++)
        {
            int index = 0;
            _netkind.OutPutVariable(ref index);
            GuildContLst[index] = true;
        }

        // Signals other code to redraw the member list after the new data arrives.
        bRefreshGuildMem = true;

    }

    public void set_CaptureGuildData(Dictionary<string, object> _data)
    {
        Dictionary<string, object> LastOcptGudLst = JsonDecode.toDic(JsonKey.LastOcptGudLst, _data);
        m_CaptureRankResetTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.OcptRkRwdTm, _data));
        // The stored reset time is the server's reward time plus 7 days, which
        // check_CaptureRankReset compares against.
        m_CaptureRankResetTime = m_CaptureRankResetTime.AddDays(7);
        List<object> captureGuildList = JsonDecode.toList(JsonKey.Data, LastOcptGudLst);
        m_Dic_CaptureGuildData.Clear();
        for (int i = 0; i < captureGuildList.Count; i++)
        {
            CaptureGuildData temp = new CaptureGuildData((List<object>)captureGuildList[i]);
            // If two entries report the same world number, the first one is kept and later ones
            // are ignored.
            if(m_Dic_CaptureGuildData.ContainsKey(temp.captureWorldNum) == false)
                m_Dic_CaptureGuildData.Add(temp.captureWorldNum, temp);
        }
    }

    /// <summary>
    /// 길드 레벨 버프 리턴!
    /// </summary>
    /// <param name="_guildLevel"></param>
    /// <returns></returns>
    public Dictionary<StageEventType, float> get_GuildLevelBuff(int _guildLevel)
    {
        // Level 0 gives null. A level missing from the table gives an empty dictionary, and only
        // stats with positive values are added.
        if (_guildLevel == 0)
            return null;

        Dictionary<StageEventType, float> resultValue = new Dictionary<StageEventType, float>();

        GuildLevelTableData guildLevelData = TableDataManager.instance.GetGuildLevelData(_guildLevel);
        if(guildLevelData != null)
        {
            //AD
            if (guildLevelData.PAtk > 0)
                resultValue.Add(StageEventType.AD, guildLevelData.PAtk);

            //AP
            if (guildLevelData.MAtk > 0)
                resultValue.Add(StageEventType.AP, guildLevelData.MAtk);

            //Attack Speed
            if (guildLevelData.AtkSpdUp > 0)
                resultValue.Add(StageEventType.AttackSpeed, guildLevelData.AtkSpdUp);

            //Reduce CoolTime
            if (guildLevelData.CoolTimeDown > 0)
                resultValue.Add(StageEventType.ReduceCoolTime, guildLevelData.CoolTimeDown);
        }

        return resultValue;
    }

    /// <summary>
    /// 점령 길드 버프 리턴!
    /// </summary>
    /// <param name="_guildIndex"></param>
    /// <returns></returns>
    public Dictionary<StageEventType, float> get_CaptureGuildBuff(int _guildIndex)
    {
        // Guild index 0 gives null without scanning the capture map.
        if (_guildIndex == 0)
            return null;

        Dictionary<StageEventType, float> resultValue = new Dictionary<StageEventType, float>();

        //점령한 길드 가져오기(_guildIndex)
        Dictionary<int, CaptureGuildData>.Enumerator captureEnumerator = m_Dic_CaptureGuildData.GetEnumerator();

        int worldNum = 0;
        StageEventType eventType = StageEventType.None;
        while (captureEnumerator.MoveNext())
        {
            if (captureEnumerator.Current.Value.captureGuildIndex == _guildIndex)
            {
                worldNum = captureEnumerator.Current.Key;
                eventType = TableDataManager.instance.get_GuildBuffTable(worldNum).guildBuffType;
                int value = TableDataManager.instance.get_GuildBuffTable(worldNum).buffValue;
                
                // A guild holding several worlds whose buffs share a type gets their values
                // summed. For example, two worlds granting AD 5 and AD 3 give AD 8.
                if (resultValue.ContainsKey(eventType))
                    resultValue[eventType] += value;
                else
                    resultValue.Add(eventType, value);
            }
        }

        // Returns null, not an empty dictionary, when the guild has captured no world.
        if(resultValue.Count <= 0)
            return null;
        else
            return resultValue;
    }

    /// <summary>
    /// 해당 챕터 점령한 길드 정보
    /// </summary>
    /// <param name="_worldNum"></param>
    /// <returns></returns>
    public CaptureGuildData get_CaptureGuild(int _worldNum)
    {
        // Returns null for a world that has no capturing guild in the cached map.
        if (m_Dic_CaptureGuildData.ContainsKey(_worldNum))
            return m_Dic_CaptureGuildData[_worldNum];

        return null;
    }

    
}
