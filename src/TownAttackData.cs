/*
 * Turns one server row about a user's town attack into typed fields. The constructor reads the
 * list by position, so the row needs at least ten entries in exactly the order the fields are
 * read; extra entries are ignored. It also splits the packed town type value into three TownType
 * slots. itemCountArr and townTypeArr return the internal arrays, so changes made through them
 * change this object.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownAttackData
{
    private long m_UserID; // 유저 고유 ID
    private int m_nBattlePoint; // 유저 전투력
    private int m_nTownTypeValue; // 건물 타입
    private int[] m_nItemCountArr = new int[3]; // 건물 정수
    private string m_sUserNickName; // 유저 닉네임
    private int m_nUserLevel; // 유저 레벨
    private int m_nUserOutLineNum; // 유저 태극 외장 정보 
    private int m_nUserRepMonIndex; // 대표몬스터 인덱스
    private TownType[] m_TownTypeArr = new TownType[3];

    public TownAttackData(List<object> values)
    {
        // Running cursor into the row. Adding or removing one read shifts every later field by one
        // position.
        int iOpenArrayIdx = 0;
        m_UserID = Convert.ToInt64(values[iOpenArrayIdx++]);
        m_nBattlePoint = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nTownTypeValue = Convert.ToInt32(values[iOpenArrayIdx++]);

        for (int i = 0; i < 3; i++)
            m_nItemCountArr[i] = Convert.ToInt32(values[iOpenArrayIdx++]);

        m_sUserNickName = Convert.ToString(values[iOpenArrayIdx++]);
        m_nUserLevel = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nUserOutLineNum = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nUserRepMonIndex = Convert.ToInt32(values[iOpenArrayIdx++]);

        // Slot i reads the 3-bit group at bit 3*i, so the slots take bits 3-5, 6-8 and 9-11 and
        // bits 0-2 are skipped. For example, 1672 = 1<<3 | 2<<6 | 3<<9 gives TownType values 1, 2
        // and 3.
        for (int i = 1; i <= 3; i++)
        {
            int iTownTypeValue = (m_nTownTypeValue >> 3 * i) & 7;
            m_TownTypeArr[i - 1] = (TownType)iTownTypeValue;
        }
    }

    public long userID
    {
        get { return m_UserID; }
    }

    public int battlePoint
    {
        get { return m_nBattlePoint; }
    }

    public int[] itemCountArr
    {
        get { return m_nItemCountArr; }
    }

    public string userNickName
    {
        get { return m_sUserNickName; }
    }

    public int userLevel
    {
        get { return m_nUserLevel; }
    }

    public int userOutLineNum
    {
        get { return m_nUserOutLineNum; }
    }

    public int userRepMonIndex
    {
        get { return m_nUserRepMonIndex; }
    }

    public TownType[] townTypeArr
    {
        get { return m_TownTypeArr; }
    }

}
