/*
 * Lists top-level ranking tabs, valued zero to five in declaration order.
 */
using UnityEngine;



public enum RankingTabType
{
    RankBattle,
    RankBattle15,
    Power,
    Guild,
    GuildBossWeekReward,
    WorldBossRank,
}
