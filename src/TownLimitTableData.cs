/*
 * Turns one table row into a town type, an open slot number and a user level, read by position in
 * that order. A row needs at least three entries; extra entries are ignored.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownLimitTableData
{
    private TownType m_TownType;
    private int m_nOpenSlotNum;
    private int m_nUserLevel;

    public TownLimitTableData(List<object> values)
    {
        int iOpenArrayIdx = 0;
        m_TownType = (TownType)Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nOpenSlotNum = Convert.ToInt32(values[iOpenArrayIdx++]);
        m_nUserLevel = Convert.ToInt32(values[iOpenArrayIdx++]);
    }

    public TownType townType
    {
        get { return m_TownType; }
    }

    public int openSlotNum
    {
        get { return m_nOpenSlotNum; }
    }

    public int userLevel
    {
        get { return m_nUserLevel; }
    }
}
