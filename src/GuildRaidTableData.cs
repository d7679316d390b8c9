/*
 * GuildRaidTableData holds one raid stage's settings and its ranking rewards, which are built as
 * RaidReward rows. GuildRaidWeekReward holds one weekly reward row of five items. Each reward row
 * added with a nonzero rank adds its black coin to a running total, which get_MaxRewardBlackCoin
 * scales.
 */
using System.Collections.Generic;
using System;

public class RaidReward
{
    public int DmgRk;
    public int BlcCo;
    public int Gold;

    public RaidReward(int _dmgRk, int _blcCo, int _gold)
    {
        DmgRk = _dmgRk;
        BlcCo = _blcCo;
        Gold = _gold;
    }
    public RaidReward(List<object> _pData)
    {
        // Starts at 1, so the first list item is skipped and the next three give rank, black coin
        // and gold.
        int ctn = 1;
        DmgRk    = Convert.ToInt32(_pData[ctn++]);
        BlcCo    = Convert.ToInt32(_pData[ctn++]);
        Gold     = Convert.ToInt32(_pData[ctn++]);
    }
}

public class GuildRaidTableData
{
    public int StgIDX; //stage index
    public int RwdBlcCo;
    public int BossMonIdx;
    public int BossMaxHP;
    public int ClrBattlePoint;

    // 15레벨 달성에 따른 최대 보상갯수 (1등 블랙코인) + (블랙코인 * 길드원 수 * 보스 수)
    private int m_nMaxRewardBlackCoin;

    public List<RaidReward> m_RankingReward = new List<RaidReward>();

    public GuildRaidTableData(int _StgIDX)
    {
        StgIDX = _StgIDX;
        m_RankingReward.Clear();
    }

    public int get_MaxRewardBlackCoin()
    {
        // Scales the reward total by GUILDRAID_15BONUS percent and truncates it, then adds
        // RwdBlcCo for every guild member and boss. For example, with a total of 100 and a bonus
        // of 20, the first part is 120.
        return (int)(m_nMaxRewardBlackCoin * ((DefineClass.GUILDRAID_15BONUS + 100f) / 100f)) + (RwdBlcCo * DefineClass.MAX_GUILD_USERNUM * DefineClass.MAX_BossRaidNUM);
    }

    public void set_StageData(List<object> _pData)
    {
        // Like RaidReward's list constructor, this skips the first item.
        int ctn = 1;
        RwdBlcCo    = Convert.ToInt32(_pData[ctn++]);
        BossMonIdx  = Convert.ToInt32(_pData[ctn++]);
        BossMaxHP   = Convert.ToInt32(_pData[ctn++]);
        ClrBattlePoint = Convert.ToInt32(_pData[ctn++]);
    }
    public void set_StageRewardData(List<object> _pData)
    {
        RaidReward tempData = new RaidReward(_pData);
        m_RankingReward.Add(tempData);
        if (tempData.DmgRk != 0)
            m_nMaxRewardBlackCoin += tempData.BlcCo;
    } 

    public RaidReward get_RewardData(int nRank)
    {
        // Returns the first row whose rank bound reaches nRank, so the result assumes rows were
        // added in ascending rank order. A rank past every bound gets the last row, and an empty
        // list throws.
        for (int i = 0; i < m_RankingReward.Count; i++)
        {
            if (m_RankingReward[i].DmgRk >= nRank)
                return m_RankingReward[i];
        }

        return m_RankingReward[m_RankingReward.Count-1];
    }
}

public class GuildRaidWeekReward
{
    private int m_nStageIndex;
    public int stageIndex
    {
        get { return m_nStageIndex; }
    }
    private int m_nDamageRnk;
    public int damageRnk
    {
        get { return m_nDamageRnk; }
    }

    private List<GetItemData> m_RewardItemList = new List<GetItemData>();

    public List<GetItemData> rewardItemList
    { get { return m_RewardItemList; } }

    public GuildRaidWeekReward(List<object> _pData)
    {
        int ctn = 0;
        m_nStageIndex = Convert.ToInt32(_pData[ctn++]);
        m_nDamageRnk = Convert.ToInt32(_pData[ctn++]);
   
        MoneyType type;
        int itemIndex = 0;
        int itemCount = 0;       

        // Reads exactly five triples of money type, item index and count after the two leading
        // items, so the row needs at least 17 items.
        for (int i = 0; i < 5; i++)
        {
            type = (MoneyType)Convert.ToInt32(_pData[ctn++]);
            itemIndex = Convert.ToInt32(_pData[ctn++]);
            itemCount = Convert.ToInt32(_pData[ctn++]);
            m_RewardItemList.Add(new GetItemData(type, itemIndex, itemCount, -1));
        }
    }
}
