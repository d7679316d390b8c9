/*
 * Holds one guild battle reward row, reading the first three list items as rank, gold and black
 * coin in that order and ignoring any items after them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildBattleRewardData
{
    private int m_nRank;
    public int rank { get { return m_nRank; } }

    private int m_nGold;
    public int gold { get { return m_nGold; } }
   
    private int m_nBlackCoin;
    public int blackCoin { get { return m_nBlackCoin; } }
    public GuildBattleRewardData(List<object> _value)
    {
        int tmpCnt = 0;

        m_nRank = Convert.ToInt32(_value[tmpCnt++]);
        m_nGold = Convert.ToInt32(_value[tmpCnt++]);
        m_nBlackCoin = Convert.ToInt32(_value[tmpCnt++]);

    }
}
