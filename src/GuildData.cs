/*
 * Turns decoded server dictionaries and positional row lists into guild, member and unit records,
 * then derives guild points and member contribution from dispatch times and unit power. The full
 * GuildData constructor reads guild settings and unpacks a 15-slot battle order. It then builds
 * each GuildUserData, stamps its slot number, sorts the members and sums their unit power, and it
 * also pushes coin totals and battle-time settings into GuildManager.instance. The shorter
 * constructor builds a guild from simple member rows plus a caller-given flag. Member coin counts
 * depend on TimeManager.instance.Now, GuildManager's battle-time state and
 * GuildManager.instance.myGuildData, so those singletons must be set up before rankPoint or
 * get_BlkCoCount is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildData
{

    private int m_nGuildIndex;
    private string m_sGuildName;
    private string m_sGuildInfo;
    private string m_sGuildNotice;
    private int m_nGuildRankNum;
    private int m_nGuildRankPoint;
    /// <summary>
    /// Taken straight from the payload by the short constructor, but recomputed as the sum of
    /// member unit power by the full one.
    /// </summary>
    private int m_nTotalBattlePoint;
    private int m_nJoinType;
    private int m_nLimitLevel;
    /// <summary>
    /// The full-payload constructor adds exactly two entries, Sub1 then Sub2, and isSubLeader reads
    /// both slots by index.
    /// </summary>
    private List<long> m_aSubLeaderUserID = new List<long>();
    private long m_lLeaderUserID;
    private int m_DivideBlkCo;
    private int m_nEncouragePoint;
    private List<long> m_EncourageIDList = new List<long>();
    private List<GuildUserData> m_GuildUserList = new List<GuildUserData>();
    /// <summary>
    /// Member list indexes in battle order, one per 4-bit slot of the packed value; unused slots
    /// decode as 0.
    /// </summary>
    private List<int> m_GuildBattleOrderNum = new List<int>();

    private int exp;
    /// <summary>
    /// Kept as ObscuredInt from the anti-cheat library, which converts implicitly to and from int;
    /// that is what lets the int assignments and the Level property work.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt level;
    private bool isTodayJoinGuild;
    private int m_nBattleMemberCount;

    private int m_nPtnNum;

    private bool m_bEnemy;


    public GuildData() { }

    /// <summary>
    /// Members come from VgdInfo rows through the single-argument GuildUserData constructor, so
    /// their user IDs stay 0. The leader ID stays 0 and the sub-leader list stays empty.
    /// </summary>
    public GuildData(Dictionary<string, object> _data, bool _bEnemy)
    {
        m_nPtnNum = JsonDecode.toInt(JsonKey.PtnNum, _data);
        m_nGuildIndex = JsonDecode.toInt(JsonKey.GudIdx, _data);
        m_nGuildRankNum = JsonDecode.toInt(JsonKey.GudRk, _data);
        m_nTotalBattlePoint = JsonDecode.toInt(JsonKey.GudMonFP, _data);
        m_sGuildName = JsonDecode.toString(JsonKey.GudNm, _data);
        m_nBattleMemberCount = JsonDecode.toInt(JsonKey.GudMonNum, _data);
        m_nGuildRankPoint = JsonDecode.toInt(JsonKey.GudP, _data);

        List<object> data = JsonDecode.toList(JsonKey.VgdInfo, _data);

        for (int i = 0; i < data.Count; ++i)
        {
            // Each entry must itself be a List<object>, otherwise the cast throws
            // InvalidCastException.
            List<object> unitData = (List<object>)data[i];

            GuildUserData GuildUserData = new GuildUserData(unitData);
            m_GuildUserList.Add(GuildUserData);
        }

        level = JsonDecode.toInt(JsonKey.GudLv, _data);

        m_bEnemy = _bEnemy;
    }

    /// <summary>
    /// Builds the full guild record. As side effects it overwrites GuildManager's coin totals and
    /// resets its battle schedule, so constructing one is not free of global state changes.
    /// </summary>
    public GuildData(Dictionary<string, object> data)
    {
        m_sGuildName = JsonDecode.toString(JsonKey.GudNm, data);
        m_sGuildInfo = JsonDecode.toString(JsonKey.GudDec, data);
        m_sGuildNotice = JsonDecode.toString(JsonKey.GudNoti, data);
        m_nGuildRankNum = JsonDecode.toInt(JsonKey.GudRk, data);
        m_nGuildRankPoint = JsonDecode.toInt(JsonKey.GudP, data);
        
        int makeBlkCo = 0;
        int lootBlkCo = 0;
        int lostBlkCo = 0;

        JsonDecode.CheckDecode(ref makeBlkCo, JsonKey.TotDayGudP, data);
        JsonDecode.CheckDecode(ref lootBlkCo, JsonKey.TotGetGudP, data);
        JsonDecode.CheckDecode(ref lostBlkCo, JsonKey.TotLosGudP, data);

        // Constructing this object overwrites GuildManager's guild-wide totals with the values
        // just decoded.
        GuildManager.instance.makeBlk = makeBlkCo;
        GuildManager.instance.lootBlk = lootBlkCo;
        GuildManager.instance.lostBlk = lostBlkCo;
        
        m_nJoinType = JsonDecode.toInt(JsonKey.NowJoinFlg, data);
        m_nLimitLevel = JsonDecode.toInt(JsonKey.MinUserLv, data);

        m_lLeaderUserID = JsonDecode.toLong(JsonKey.GudUserID, data);
        // Order matters: index 0 is Sub1 and index 1 is Sub2, the two slots isSubLeader reads.
        m_aSubLeaderUserID.Add(JsonDecode.toLong(JsonKey.Sub1UserID, data));
        m_aSubLeaderUserID.Add(JsonDecode.toLong(JsonKey.Sub2UserID, data));
        m_DivideBlkCo = JsonDecode.toInt(JsonKey.RefBlkCo, data);

        // 출격순서 4비트씩 담겨 있음.
        long allVgdLst = JsonDecode.toLong(JsonKey.AllVgdLst, data);
        this.guildBattleOrderNum.Clear();

        // Example: a packed value of 0x321 decodes to slots 1, 2, 3 followed by twelve 0s. Fifteen
        // 4-bit slots use only the low 60 bits of the long.
        long filter = 0xf;
        long num = 0;
        for (int i = 0; i < 15; i++)
        {
            // Masks slot i where it sits, then shifts it down so each entry ends up between 0 and
            // 15.
            num = (allVgdLst & (filter << (i * 4)));
            num >>= (i * 4);

            guildBattleOrderNum.Add((int)num);
        }

        List<object> list = JsonDecode.toList(JsonKey.GudMemLst, data);

        for (int i = 0; i < list.Count; i ++)
        {
            // Passing the leader and sub-leader IDs lets each member set its own bLeader and
            // bSubLeader flags.
            GuildUserData guildData = new GuildUserData((List<object>)list[i], m_lLeaderUserID, m_aSubLeaderUserID);
            m_GuildUserList.Add(guildData);
            // Needs guildBattleOrderNum filled first. With the 0x321 example, a member whose list
            // index is 2 gets order number 2.
            guildData.guildUnitData.nOrderNum = get_OrderNum(guildData.guildListIndex);
        }

        // Sorting after the order numbers are stamped keeps each member's slot tied to the member
        // object rather than to its position in the list.
        m_GuildUserList.Sort(new GuildMemberCompare());
        // Runs only after every member has been added, and it replaces the total read earlier.
        calc_MyGuildPower();

        m_nEncouragePoint = JsonDecode.toInt(JsonKey.GudWspP, data);
        List<object> encourageIds = JsonDecode.toList(JsonKey.EncgLst, data);

        for (int i = 0; i < encourageIds.Count; i++)
            m_EncourageIDList.Add(Convert.ToInt64(encourageIds[i]));

        // Without the date keys, both dates default to midnight of the current day and weekPerBit
        // defaults to 127, the low seven bits all set.
        DateTime BefDate = new DateTime(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month, TimeManager.instance.Now.Day, 0, 0, 0);
        DateTime NextDate = new DateTime(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month, TimeManager.instance.Now.Day, 0, 0, 0);
        int weekPerBit = 127;

        if (data.ContainsKey(JsonKey.BefDate))
            BefDate = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BefDate, data));
        if (data.ContainsKey(JsonKey.WtLst))
            weekPerBit = JsonDecode.toInt(JsonKey.WtLst, data);
        if (data.ContainsKey(JsonKey.NxtDate))
            NextDate = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.NxtDate, data));

        GuildManager.instance.reset_GuildBattleTime(weekPerBit, BefDate, NextDate);

        exp = JsonDecode.toInt(JsonKey.GudExp, data);
        level = JsonDecode.toInt(JsonKey.GudLv, data);

        isTodayJoinGuild = JsonDecode.toBool(JsonKey.IsTodayJoinGuild, data);
    }

    public int Exp { get { return exp; } }
    /// <summary>
    /// The setter changes the level directly, and get_CalBlkCo reads this property on
    /// GuildManager's myGuildData for its coin bonus.
    /// </summary>
    public int Level { get { return level; } set { this.level = value; } }

    public bool IsTodayJoinGuild { get { return isTodayJoinGuild; } }

    public int guildIndex
    {
        get { return m_nGuildIndex; }
        set { m_nGuildIndex = value; }
    }
    public string name
    {
        get { return m_sGuildName; }
    }
    public string info
    {
        get { return m_sGuildInfo; }
    }
    public string notice
    {
        get { return m_sGuildNotice; }
    }
    public int rankNum
    {
        get { return m_nGuildRankNum; }
    }
    /// <summary>
    /// Not a stored value. Outside battle time, every read re-sums each member's current coin
    /// count; during battle time it returns the stored point.
    /// </summary>
    public int rankPoint
    {
        get { return calc_GuildPoint(); }
    }
    public int totalBattlePoint
    {
        get { return m_nTotalBattlePoint; }
    }
    public int joinType
    {
        get { return m_nJoinType; }
    }
    public int limitLevel
    {
        get { return m_nLimitLevel; }
    }
    /// <summary>
    /// Compares against UserMain.instance.UserID at read time, so the result follows the logged-in
    /// user.
    /// </summary>
    public bool isLeader
    {
        get { return m_lLeaderUserID == UserMain.instance.UserID; }
    }
    /// <summary>
    /// Reads slots 0 and 1 directly, so the list needs at least two entries, as the full
    /// constructor provides.
    /// </summary>
    public bool isSubLeader
    {
        get { return m_aSubLeaderUserID[0] == UserMain.instance.UserID || m_aSubLeaderUserID[1] == UserMain.instance.UserID; }
    }

    public int divideBlkCo
    {
        get { return m_DivideBlkCo; }
    }
    public int encouragePoint
    {
        get { return m_nEncouragePoint; }
    }
    public List<long> encourageList
    {
        get { return m_EncourageIDList; }
    }
    public int encourageUseCnt
    {
        get { return m_EncourageIDList.Count; }
    }
    public List<GuildUserData> guildUserList
    {
        get { return m_GuildUserList; }
    }

    public List<int> guildBattleOrderNum
    {
        get { return m_GuildBattleOrderNum; }
        set { m_GuildBattleOrderNum = value; }
    }

    public List<long> subLeaderUserID
    {
        get { return m_aSubLeaderUserID; }
        set { m_aSubLeaderUserID = value; }
    }

    public int battleMemberCount
    {
        get { return m_nBattleMemberCount; }
    }

    public int ptnNum
    {
        get { return m_nPtnNum; }
    }

    public bool bEnemy
    {
        get { return m_bEnemy; }
    }

    /// <summary>
    /// Returns a 1-based position, where the first slot holding _guildListIndex gives index + 1 and
    /// a missing index gives 0. Example: with order [3, 1, 2, …], index 2 returns 3.
    /// </summary>
    private int get_OrderNum(int _guildListIndex)
    {
        if (!guildBattleOrderNum.Contains(_guildListIndex))
            return 0;

        for (int i = 0; i < guildBattleOrderNum.Count; ++i)
        {
            if (guildBattleOrderNum[i] == _guildListIndex)
            {
                return i + 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Linear scan that returns the first member with that ID, or null if none matches.
    /// </summary>
    public GuildUserData get_GuildUserData(long _nUserID)
    {
        for (int i = 0; i < m_GuildUserList.Count; ++i)
        {
            if (m_GuildUserList[i].userID == _nUserID)
                return m_GuildUserList[i];
        }

        return null;
    }

    /// <summary>
    /// Returns null when the logged-in user is not in the member list.
    /// </summary>
    public GuildUserData get_MyGuildUserData()
    {
        for (int i = 0; i < m_GuildUserList.Count; ++i)
        {
            if (m_GuildUserList[i].userID == UserMain.instance.UserID)
                return m_GuildUserList[i];
        }

        return null;
    }

    /// <summary>
    /// During battle time the server-given point is used. Outside it, the point is the live sum of
    /// get_BlkCoCount over all members.
    /// </summary>
    private int calc_GuildPoint()
    {
        if (GuildManager.instance.check_GuildBattleTime() == false)
        {
            int nRankPoint = 0;
            for (int i = 0; i < m_GuildUserList.Count; ++i)
            {
                nRankPoint += m_GuildUserList[i].get_BlkCoCount();
            }

            return nRankPoint;
        }

        return m_nGuildRankPoint;
    }

    private void calc_MyGuildPower()
    {
        m_nTotalBattlePoint = 0;
        for (int i = 0; i < m_GuildUserList.Count; ++i)
        {
            m_nTotalBattlePoint += m_GuildUserList[i].guildUnitData.unitData.power;
        }
    }

    public void update_GuildName(string _name)
    {
        m_sGuildName = _name;
    }

    public void update_GuildOption(string _intro, string _notice, int _joinType, int _minLv)
    {
        m_sGuildInfo = _intro;
        m_sGuildNotice = _notice;
        m_nJoinType = _joinType;
        m_nLimitLevel = _minLv;
    }

    /// <summary>
    /// This value is visible only through rankPoint while battle time is active.
    /// </summary>
    public void update_GuildPoint(int _point)
    {
        m_nGuildRankPoint = _point;
    }

    public void update_DivideBlkCoComplete()
    {
        m_DivideBlkCo = 0;
    }

    public void update_EncouragePoint(int _point)
    {
        m_nEncouragePoint = _point;
    }

    /// <summary>
    /// Adds only IDs not already held. IDs added earlier in this loop count as held, so duplicates
    /// within _list are skipped too. Example: held [7] and input [5, 7, 5] give [7, 5].
    /// </summary>
    public void update_EncourageList(List<object> _list)
    {

        for (int i = 0; i < _list.Count; i++)
        {
            bool insertData = true;

            for (int j = 0; j < m_EncourageIDList.Count; j++)
            {
                if (Convert.ToInt64(_list[i]) == m_EncourageIDList[j])
                {
                    insertData = false;
                    break;
                }
            }

            if (insertData)
                m_EncourageIDList.Add(Convert.ToInt64(_list[i]));
        }
    }
}

/// <summary>
/// Rank is not set by the constructor and stays 0 until assigned.
/// </summary>
public class GuildRaidRankData
{
    public int Rank;
    public long UserID;
    public int Damage;

    public GuildRaidRankData(long _nUserID, int _nDamage)
    {
        UserID = _nUserID;
        Damage = _nDamage;
    }
}

public class GuildUnitData
{
    private UnitData m_UnitData;
    private bool m_bFirst;
    /// <summary>
    /// 1-based battle-order slot stamped by GuildData; 0 when the member is not in the order.
    /// </summary>
    private int m_nOrderNum;
    private bool m_bUse;
    private bool m_bDie;
    private int m_nBattlePoint;
    private string m_sUserNick;
    private int m_nGuildListIndex;
    /// <summary>
    /// Filled by the positional constructor and passed to UnitData.
    /// </summary>
    private int[] m_aSvSpSkillIdx = new int[5];

    public GuildUnitData() { }

    /// <summary>
    /// Reads a positional row of 36 entries in this order: table ID, exp, evoGrade, pattern, seven
    /// skill levels, gradeFlag, intimacy, come date, twelve raw entries passed on as a list,
    /// potentialFail, list index, skill, nickname, user level and five special skill indexes. A
    /// shorter row throws ArgumentOutOfRangeException.
    /// </summary>
    public GuildUnitData(bool _bFirst, List<object> _data)
    {
        int n = 0;
        int unitTableID = System.Convert.ToInt32(_data[n++]);
        int nExp = System.Convert.ToInt32(_data[n++]);
        int evoGrade = System.Convert.ToInt32(_data[n++]);

        // A 0 or negative evoGrade becomes 1.
        if (evoGrade <= 0)
            evoGrade = 1;

        int pattern = System.Convert.ToInt32(_data[n++]);
        int nSkill = 0;

        ObscuredInt[] nSkillLevel = new ObscuredInt[7];
        for (int i = 0; i < nSkillLevel.Length; ++i)
            nSkillLevel[i] = System.Convert.ToInt32(_data[n++]);

        int gradeFlag = System.Convert.ToInt32(_data[n++]);
        int nIntimacy = System.Convert.ToInt32(_data[n++]);
        long nComeDate = System.Convert.ToInt64(_data[n++]);

        List<object> jData = new List<object>();

        for (int i = 0; i < 12; ++i)
            jData.Add(_data[n++]);


        int potentialFail = System.Convert.ToInt32(_data[n++]);
        this.guildListIndex = System.Convert.ToInt32(_data[n++]);
        nSkill = System.Convert.ToInt32(_data[n++]);
        m_sUserNick = System.Convert.ToString(_data[n++]);
        int userLv = System.Convert.ToInt32(_data[n++]);

        for (int i = 0; i < m_aSvSpSkillIdx.Length; i++)
        {
            m_aSvSpSkillIdx[i] = System.Convert.ToInt32(_data[n++]);
        }

        m_bFirst = _bFirst;
        // In each of the three constructors that take _bFirst, bUse starts equal to bFirst.
        m_bUse = m_bFirst;
        m_UnitData = new UnitData(unitTableID, evoGrade, pattern, nSkill, nExp, nSkillLevel, nIntimacy, nComeDate, gradeFlag, jData, potentialFail, userLv, m_aSvSpSkillIdx);
    }

    /// <summary>
    /// All six skill levels start at 1. _monPower is stored as battlePoint, which the other
    /// constructors leave at 0.
    /// </summary>
    public GuildUnitData(bool _bFirst, int _monID, int _monPower, int _evID, int _pmtRare)
    {
        m_bFirst = _bFirst;
        m_bUse = m_bFirst;
        m_nBattlePoint = _monPower;

        ObscuredInt[] skillLevel = new ObscuredInt[] { 1, 1, 1, 1, 1, 1 };
        m_UnitData = new UnitData(_monID, _evID, 1, 0, _pmtRare, skillLevel, 0, 0L, 0, (List<int>)null);
    }

    public GuildUnitData(bool _bFirst, UnitData _unitData)
    {
        m_bFirst = _bFirst;
        m_bUse = m_bFirst;
        m_UnitData = _unitData;
    }

    public UnitData unitData
    {
        get { return m_UnitData; }
        set { m_UnitData = value; }
    }
    public bool bFirst
    {
        get { return m_bFirst; }
        set { m_bFirst = value; }
    }
    public int nOrderNum
    {
        get { return m_nOrderNum; }
        set { m_nOrderNum = value; }
    }
    public bool bUse
    {
        get { return m_bUse; }
        set { m_bUse = value; }
    }
    public int battlePoint
    {
        get { return m_nBattlePoint; }
        set { m_nBattlePoint = value; }
    }
    public bool bDie
    {
        get { return m_bDie; }
        set { m_bDie = value; }
    }
    public string userNick
    {
        get { return m_sUserNick; }
    }
    public int guildListIndex
    {
        get { return m_nGuildListIndex; }
        set { m_nGuildListIndex = value; }
    }
}

public class GuildUserData
{

    private long m_lUserID;
    private int m_nGuildListIndex;
    private string m_sUserNick;
    private int m_nUserLv;
    private int m_nUserVIPLv;
    private int m_nTodayKillCnt;
    private int m_nTotalKillCnt;
    private bool m_bLeader;
    private bool m_bSubLeader;
    private bool m_bMyUnit;
    private System.DateTime m_LastJoinTime;
    private GuildUnitData m_GuildUnitData;

    /// <summary>
    /// Added in get_BlkCoCount only when the unit was dispatched after the previous battle ended.
    /// </summary>
    private int m_BaseBlkCo;
    private System.DateTime m_DispatchTime;
    private int m_nMakeBlk;
    private int m_nLootBlk;
    /// <summary>
    /// A percentage, set only by update_ContriPer.
    /// </summary>
    private float m_fContriPer;


    private int m_nCaptureCount;

    public GuildUserData() { }

    /// <summary>
    /// Reads a five-entry row: nickname, unit ID, unit level, intimacy and pmtRare. User ID and
    /// list index are not in the row and stay 0. Values reach GuildUnitData by position, so unitLvl
    /// fills _monPower, which becomes the battle point, and intimacy fills _evID.
    /// </summary>
    public GuildUserData(List<object> _data)
    {

        int n = 0;

        m_sUserNick = System.Convert.ToString(_data[n++]);
        int unitID = System.Convert.ToInt32(_data[n++]);
        int unitLvl = System.Convert.ToInt32(_data[n++]);
        int intimacy = System.Convert.ToInt32(_data[n++]);
        int pmtRare = System.Convert.ToInt32(_data[n++]);

        m_GuildUnitData = new GuildUnitData(true, unitID, unitLvl, intimacy, pmtRare);
    }

    /// <summary>
    /// Reads 17 fixed positional entries, starting with user ID, list index and base coin count,
    /// then an optional 18th that is read only when the row is long enough. The two time strings go
    /// through TimeManager.ParseExact.
    /// </summary>
    public GuildUserData(List<object> data, long _leaderID, List<long> _subLeaderID)
    {
        int n = 0;

        m_lUserID = System.Convert.ToInt64(data[n++]);
        m_nGuildListIndex = System.Convert.ToInt32(data[n++]);
        m_BaseBlkCo = System.Convert.ToInt32(data[n++]);

        m_sUserNick = System.Convert.ToString(data[n++]);
        int unitID = System.Convert.ToInt32(data[n++]);
        int unitLvl = System.Convert.ToInt32(data[n++]);
        int intimacy = System.Convert.ToInt32(data[n++]);
        int exp = System.Convert.ToInt32(data[n++]);
        int pmtRare = System.Convert.ToInt32(data[n++]);

        m_nUserVIPLv = System.Convert.ToInt32(data[n++]);
        m_nUserLv = System.Convert.ToInt32(data[n++]);

        m_nTodayKillCnt = System.Convert.ToInt32(data[n++]);
        m_LastJoinTime = TimeManager.instance.ParseExact(System.Convert.ToString(data[n++]));
        m_nTotalKillCnt = System.Convert.ToInt32(data[n++]);
        m_DispatchTime = TimeManager.instance.ParseExact(System.Convert.ToString(data[n++]));
        m_nMakeBlk = System.Convert.ToInt32(data[n++]);
        m_nLootBlk = System.Convert.ToInt32(data[n++]);

        int nPotentialCount = 0;

        if (n < data.Count)
            nPotentialCount = System.Convert.ToInt32(data[n++]);

        m_GuildUnitData = new GuildUnitData();
        // The icon-only unit form: table id, evolution, grade (upgrade), level; then its exp.
        guildUnitData.unitData = new UnitData(unitID, 1, pmtRare, unitLvl, 0, 0);
        guildUnitData.unitData.exp = exp;
        // Set once, from the user logged in at construction time.
        m_bMyUnit = m_lUserID == UserMain.instance.UserID;

        set_LeaderInfo(_leaderID, _subLeaderID);
    }

    public int captureCount
    {
        get { return m_nCaptureCount; }
        set { m_nCaptureCount = value; }
    }

    public long userID
    {
        get { return m_lUserID; }
    }
    public int guildListIndex
    {
        get { return m_nGuildListIndex; }
    }
    public string userNick
    {
        get { return m_sUserNick; }
    }
    public int userLv
    {
        get { return m_nUserLv; }
    }
    public int userVIPLv
    {
        get { return m_nUserVIPLv; }
    }

    public int todayKillCnt
    {
        get { return m_nTodayKillCnt; }
    }
    public int totalKillCnt
    {
        get { return m_nTotalKillCnt; }
    }

    public GuildUnitData guildUnitData
    {
        get { return m_GuildUnitData; }
    }
    public bool bLeader
    {
        get { return m_bLeader; }
    }
    public bool bSubLeader
    {
        get { return m_bSubLeader; }
        set { m_bSubLeader = value; }
    }
    public bool bMyUnit
    {
        get { return m_bMyUnit; }
    }

    public System.DateTime lastLoginTime
    {
        get { return m_LastJoinTime; }
    }
    public System.DateTime dispatchTime
    {
        get { return m_DispatchTime; }
    }
    public int makeBlk
    {
        get { return m_nMakeBlk; }
    }
    public int lootBlk
    {
        get { return m_nLootBlk; }
    }
    public float contriPer
    {
        get { return m_fContriPer; }
    }

    private void set_LeaderInfo(long _leaderID, List<long> _subLeaderID)
    {
        // Leader is a single ID match. Sub-leader is true if any list entry matches and false
        // otherwise, including for an empty list.
        m_bLeader = (_leaderID == m_lUserID);

        m_bSubLeader = false;

        for (int i = 0; i < _subLeaderID.Count; ++i)
        {
            if (_subLeaderID[i] == m_lUserID)
            {
                m_bSubLeader = true;
                break;
            }
        }
    }

    public void update_DispatchTime(DateTime _time)
    {
        m_DispatchTime = _time;
    }

    public int get_BlkCoCount()
    {
        return get_BlkCoCount(false);
    }

    /// <summary>
    /// Counts coins over whole elapsed hours, and during battle time the clock is frozen at today's
    /// GuildBattleStartHour. If the unit was dispatched after the previous battle ended, hours run
    /// from dispatch and the base count is added unless _bNowUnitMake is true. Otherwise hours run
    /// from the previous battle end with no base. Example: a unit dispatched 5h59m ago, after the
    /// last battle, earns 5 hours' worth plus m_BaseBlkCo.
    /// </summary>
    public int get_BlkCoCount(bool _bNowUnitMake)
    {
        DateTime NowDate = TimeManager.instance.Now;

        if (GuildManager.instance.check_GuildBattleTime())
        {
            NowDate = new DateTime(NowDate.Year, NowDate.Month, NowDate.Day, DefineClass.GuildBattleStartHour, 0, 0);
        }

        if (m_DispatchTime > GuildManager.instance.preGuildBattleEndTime)
        {
            TimeSpan DispatchTime = NowDate - m_DispatchTime;
            // Truncate drops partial hours toward zero, so 2.9 hours counts as 2.
            double dispatchHour = Math.Truncate(DispatchTime.TotalHours);

            int tBlkCo = _bNowUnitMake == true ? 0 : m_BaseBlkCo;
            return tBlkCo + get_CalBlkCo((int)dispatchHour, guildUnitData.unitData.power, guildUnitData.unitData.level);
        }
        
        TimeSpan DispatchTime2 = NowDate - GuildManager.instance.preGuildBattleEndTime;
        double dispatchHour2 = Math.Truncate(DispatchTime2.TotalHours);
        return get_CalBlkCo((int)dispatchHour2, guildUnitData.unitData.power, guildUnitData.unitData.level);
    }

    /// <summary>
    /// Scratch field recomputed on every get_CalBlkCo call.
    /// </summary>
    private float divValue;
    /// <summary>
    /// Coins = power × hours × the bracket's DefineClass value ÷ GuildBlackCoinDivValue × a
    /// guild-level multiplier, truncated to int. The multiplier is (BlkCoin + 100) / 100 from the
    /// table row for GuildManager.instance.myGuildData's level, or 1.0 when there is no row; for
    /// example, BlkCoin 20 gives 1.2.
    /// </summary>
    private int get_CalBlkCo(int _timeHour, int power, int unitLevel)
    {
        divValue = 1.0f / DefineClass.GuildBlackCoinDivValue;

        float blkCo = 1.0f;
        GuildLevelTableData lvData = TableDataManager.instance.GetGuildLevelData(GuildManager.instance.myGuildData.Level);
        if (lvData != null)
            blkCo = (lvData.BlkCoin + 100.0f) / 100.0f;

        // Brackets by unit level: up to 28, 29–37, 38–45, 46–60, 61–75, and above 75.
        if (unitLevel <= 28)
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin28DivValue * divValue * blkCo);
        }
        else if (unitLevel <= 37)
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin37DivValue * divValue * blkCo);
        }
        else if (unitLevel <= 45)
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin45DivValue * divValue * blkCo);
        }
        else if (unitLevel <= 60)
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin60DivValue * divValue * blkCo);
        }
        else if (unitLevel <= 75)
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin75DivValue * divValue * blkCo);
        }
        else
        {
            return (int)(power * _timeHour * DefineClass.GuildBlackCoin99DivValue * divValue * blkCo);
        }
    }

    /// <summary>
    /// Whole hours since dispatch, measured on the live clock rather than the frozen battle-time
    /// clock. Returns 0 when the unit's table ID is 0.
    /// </summary>
    public int get_DefenceTime()
    {
        if (m_GuildUnitData.unitData.unitTableID == 0)
            return 0;

        TimeSpan defenceTime = TimeManager.instance.Now - m_DispatchTime;
        double defenceHour = Math.Truncate(defenceTime.TotalHours);

        return (int)defenceHour;
    }

    /// <summary>
    /// Stores a percentage. During battle time it is this member's make plus loot over the given
    /// totals; for example, 30 + 10 out of 200 gives 20. A zero or negative denominator yields 0.
    /// </summary>
    public void update_ContriPer(bool _bGuildBattleTime, int _totalMakeNum, int _totalLootNum)
    {
        if (_bGuildBattleTime)
        {
            if (_totalMakeNum + _totalLootNum <= 0)
            {
                m_fContriPer = 0;
            }
            else
            {
                m_fContriPer = ((float)(makeBlk + lootBlk) / (float)(_totalMakeNum + _totalLootNum)) * 100.0f;
            }
        }
        else
        {
            // This branch uses GuildManager's myGuildData rather than the guild this member was
            // parsed into, and rankPoint is recomputed on each read.
            if (GuildManager.instance.myGuildData.rankPoint <= 0)
            {
                m_fContriPer = 0;
            }
            else
            {
                m_fContriPer = ((float)get_BlkCoCount() / (float)GuildManager.instance.myGuildData.rankPoint) * 100.0f;
            }
        }
    }
}
