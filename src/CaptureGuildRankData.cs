/*
 * Holds one guild ranking row read by position: rank, guild index, clear count, then guild name. A
 * list with fewer than four items throws in the constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CaptureGuildRankData
{
    private int    m_nRank;
    private int    m_nGuildIndex;
    private int    m_nClearCount;
    private string m_sGuildName;


    public int rankNum    { get { return m_nRank; } }
    public int guildIndex { get { return m_nGuildIndex; } }
    public int clearCount {get {return m_nClearCount;}}
    public string guildName { get { return m_sGuildName; } }

    public CaptureGuildRankData(List<object> _data)
    {
        int tmpCtn = 0;

        m_nRank = Convert.ToInt32(_data[tmpCtn++]);
        m_nGuildIndex = Convert.ToInt32(_data[tmpCtn++]);
        m_nClearCount = Convert.ToInt32(_data[tmpCtn++]);
        m_sGuildName = Convert.ToString(_data[tmpCtn++]);
    }
}
