/*
 * Holds one user's profile for town battles: team level, nickname, outline number and
 * representative monster index. It also keeps up to four TownBattleData entries, stored in the
 * array slot equal to their town index. set_TownBattleUser fills the profile.
 * set_TownBattleRoomData creates or overwrites the entry for one room. init clears the profile
 * fields and drops every room entry.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownBattleUserData
{
    private int m_nUserTeamLevel;                                           // 팀 전투력
    private string m_sUserNickName;                                         // 유저 닉네임
    private int m_nUserOutLineNum;                                          // 유저 태극 외장 정보
    private int m_nUserRepMonIndex;                                         // 대표몬스터 인덱스

    /// <summary>
    /// Indexed directly by town index, so valid indices are 0 through 3. Slots stay null until
    /// set_TownBattleRoomData fills them.
    /// </summary>
    private TownBattleData[] m_TownBattleDataArr = new TownBattleData[4];    // 거점전투 데이터

    public int userTeamLevel
    {
        get { return m_nUserTeamLevel; }
    }

    public string userNickName
    {
        get { return m_sUserNickName; }
    }

    public int userOutLineNum
    {
        get { return m_nUserOutLineNum; }
    }

    public int userRepMonIndex
    {
        get { return m_nUserRepMonIndex; }
    }

    public TownBattleData[] townBattleDataArr
    {
        get { return m_TownBattleDataArr; }
    }

    public void set_TownBattleUser(int _teamLevel, string _nickName, int _userOutLineNum, int _userRepMonIndex)
    {
        m_nUserTeamLevel = _teamLevel;
        m_sUserNickName = _nickName;
        m_nUserOutLineNum = _userOutLineNum;
        m_nUserRepMonIndex = _userRepMonIndex;
    }

    /// <summary>
    /// Creates the entry on first use and reuses it afterwards, so a second call for the same index
    /// overwrites the earlier data. An index outside 0-3 throws IndexOutOfRangeException.
    /// </summary>
    public void set_TownBattleRoomData(int _townIndex, TownType _type, TownBattleResult _result, List<UnitData> _unitList, int _enemyBattlePoint)
    {
        if (m_TownBattleDataArr[_townIndex] == null)
        {
            m_TownBattleDataArr[_townIndex] = new TownBattleData();
        }

        m_TownBattleDataArr[_townIndex].set_TownBattleData(_townIndex, _type, _result, _unitList, _enemyBattlePoint);
    }

    // 리셋
    public void init()
    {
        m_sUserNickName = null;
        m_nUserOutLineNum = 0;
        m_nUserRepMonIndex = 0;

        for (int i = 0; i < m_TownBattleDataArr.Length; i++)
        {
            if (m_TownBattleDataArr[i] != null)
            {
                // The entry's init runs before the slot is nulled, so its stored monster list is
                // emptied, and that is the same list object the caller passed in.
                m_TownBattleDataArr[i].init();
                m_TownBattleDataArr[i] = null;
            }
        }
    }
}
