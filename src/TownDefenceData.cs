/*
 * Turns one server row about a defence against a town attack into typed fields. The constructor
 * reads thirteen entries by position, and the parsed attack time comes from
 * TimeManager.ParseExact. It splits the packed town type value into three 3-bit TownType slots and
 * the packed result value into three 2-bit TownBattleResult slots. From those results it
 * precomputes bAllWin. Only the decoded town types and the bAllWin flag are exposed; the raw
 * packed values and the per-room results are not.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownDefenceData
{
    private long m_UserID; // 유저 고유 ID
    private int m_nTeamLevel; // 유저 팀레벨
    private string m_sUserNickName; // 유저 닉네임
    private int m_nTownTypeValue; // 건물 타입
    /// <summary>
    /// lostValueArr returns this array itself, so changes made by callers change this object.
    /// </summary>
    private int[] m_nLostValueArr = new int[3]; // 건물 약탈
    private int m_nResultValue; // 방어성공
    private DateTime m_AttackTime; // 공격시간
    private KindAtkDef m_AtkFlag;
    private int m_nUserOutLineNum;  // 유저 태극 외장 정보
    private int m_nUserRepMonIndex; // 대표몬스터 인덱스
    private int m_PdMonFP;
    private TownType[] m_TownTypeArr = new TownType[3];
    private TownBattleResult[] m_TownBattleResultArr = new TownBattleResult[3];

    private bool m_bAllWin;
    /// <summary>
    /// Reads 13 entries in this order: user ID, team level, nickname, town type value, three lost
    /// values, result value, attack flag, representative monster index, outline number, PdMonFP and
    /// attack time. Representative monster comes before outline here, the reverse of
    /// TownAttackData.
    /// </summary>
    public TownDefenceData(List<object> values)
    {
        int iOpenArrayIdx = 0;
        m_UserID = Convert.ToInt64(values[iOpenArrayIdx++]);
        m_nTeamLevel = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_sUserNickName = Convert.ToString(values[iOpenArrayIdx++]);
        m_nTownTypeValue = Convert.ToInt32(values[iOpenArrayIdx++]);
        for (int i = 0; i < 3; i++)
            m_nLostValueArr[i] = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nResultValue = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_AtkFlag = (KindAtkDef)Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nUserRepMonIndex = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nUserOutLineNum = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_PdMonFP = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_AttackTime = TimeManager.instance.ParseExact(Convert.ToString(values[iOpenArrayIdx++]));

        for (int i = 0; i < 3; i++)
        {
            // Shift binds tighter than &, so this is (value >> 3*(i+1)) & 7. The slots take bits
            // 3-5, 6-8 and 9-11, and bits 0-2 are skipped.
            int iTownTypeValue = m_nTownTypeValue >> 3 * (i + 1) & 7;
            m_TownTypeArr[i] = (TownType)iTownTypeValue;
        }

        bool bAllWin = true;

        for (int i = 0; i < 3; i++)
        {
            // Each room result is 2 bits at bit 2*(i+1), and bits 0-1 are skipped. For example,
            // 100 (binary 1100100) decodes to results 1, 2 and 1.
            int iResultValue = m_nResultValue >> 2 * (i + 1) & 3;
            m_TownBattleResultArr[i] = (TownBattleResult)iResultValue;

            // bAllWin becomes false as soon as any room's result is not Win, so it is true only
            // when every room has a Win result.
            if (m_TownBattleResultArr[i] != TownBattleResult.Win)
                bAllWin = false;
        }

        m_bAllWin = bAllWin;
    }

    public long userID
    {
        get { return m_UserID; }
    }

    public int teamLevel
    {
        get { return m_nTeamLevel; }
    }

    public string userNickName
    {
        get { return m_sUserNickName; }
    }

    public int[] lostValueArr
    {
        get { return m_nLostValueArr; }
    }

    public DateTime attackTime
    {
        get { return m_AttackTime; }
    }

    public TownType[] townTypeArr
    {
        get { return m_TownTypeArr; }
    }

    public bool bAllWin
    {
        get { return m_bAllWin; }
    }

    public KindAtkDef AtkFlag
    {
        get { return m_AtkFlag; }
    }

    public int userOutLineNum
    {
        get { return m_nUserOutLineNum; }
    }

    public int userRepMonIndex
    {
        get { return m_nUserRepMonIndex; }
    }

    public int PdMonFP
    {
        get { return m_PdMonFP; }
    }
}
