/*
 * Lists ranking sub-tabs valued by position: RealTimeRanking is 0 and Battle1vs1 is 16.
 */
using UnityEngine;



public enum RankingSmallTabType
{
    RealTimeRanking,
    TOP100,
    RankBattle15RealTime,
    RankBattle15PreWeek,

    AllPower,
    PartyPower,
    GuildPower,
    GuildBattle,

    /// <summary>
    /// The six weekly reward tabs take values eight through thirteen.
    /// </summary>
    GuildBossWeekReward1,
    GuildBossWeekReward2,
    GuildBossWeekReward3,
    GuildBossWeekReward4,
    GuildBossWeekReward5,
    GuildBossWeekReward6,

    WorldBossRealTime,
    WorldBossPreTime,
    // 1:1 battle ranking by party power.
    Battle1vs1,
}
