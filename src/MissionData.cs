/*
 * Holds one player's progress on a mission: its index, current count and state, plus the static
 * table row looked up from that index at construction. Rows come either from a three-value list or
 * from an index alone, and upDateMissionCount moves the state to Clear once the count reaches the
 * row's goal count.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionData
{    
    protected MissionTableData  m_pMissionTable;
    
    protected int               m_nIDX;
    protected int               m_nCount;
    protected MissionSta        m_state;

    /// <summary>
    /// Expects values in the order index, count, state; the state arrives as an integer and is cast
    /// to MissionSta.
    /// </summary>
    public MissionData(List<object> _values)
    {
        int i = 0;

        //index
        this.m_nIDX         = System.Convert.ToInt32(_values[i++]);
        //카운트
        this.m_nCount   = System.Convert.ToInt32(_values[i++]);

        //상태값
        this.m_state    = (MissionSta)System.Convert.ToInt32(_values[i++]);

        m_pMissionTable = TableDataManager.instance.get_MissionTableData(m_nIDX);
    }

    /// <summary>
    /// Count stays at its default of 0 and the state starts as Open.
    /// </summary>
    public MissionData(int _nIdx)
    {
        this.m_nIDX = _nIdx;

        m_state = MissionSta.Open;

        m_pMissionTable = TableDataManager.instance.get_MissionTableData(m_nIDX);
    }

    public MissionData(int _nIdx, MissionSta _sta)
    {
        this.m_nIDX = _nIdx;

        m_state = _sta;

        m_pMissionTable = TableDataManager.instance.get_MissionTableData(m_nIDX);
    }

    public MissionTableData missionTable
    {
        get { return m_pMissionTable; }
    }

    /// <summary>
    /// Returns true only on the Open to Clear transition; e.g. with GlCount 10, a count of 12 on an
    /// Open mission returns true, and a later call returns false, yet the achievement is sent on
    /// both calls.
    /// </summary>
    public bool upDateMissionCount(int _nCount)
    {
        m_nCount = _nCount;

        bool bGetElyCap = false;

        if (table.GlCount <= _nCount)
        {
            if (m_state == MissionSta.Open)
                bGetElyCap = true;
            m_state = MissionSta.Clear;

            ThirdPartyManager.instance.sendAchievementCom(TableDataManager.instance.getAchievementID(m_nIDX));
        }

        return bGetElyCap;
    }

    public int idx
    {
        get { return m_nIDX; }
    }       

    public MissionSta sta
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public int Count
    {
        get { return m_nCount; }
    }

    public MissionTableData table
    {
        get { return m_pMissionTable; }
    }
}
