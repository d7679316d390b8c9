/*
 * Holds one guild's weekly boss raid result, unpacked from a server list read in fixed order:
 * stage index, guild rank, total damage, combo count, then total guild count.
 */
using System.Collections.Generic;

public class BossRaidWeekInfoData
{
	int m_nStageIndex;
	int m_nMyGuildRank;
	int m_nTotalGuildCnt;

	long m_lTotalDamage;
	int m_nComboCnt;

	/// <summary>
	/// Needs at least five entries; each is converted with System.Convert, so a missing entry or an
	/// unconvertible value throws here.
	/// </summary>
	public BossRaidWeekInfoData(List<object> _data)
	{
		int index = 0;
		m_nStageIndex = System.Convert.ToInt32(_data[index++]);
		m_nMyGuildRank = System.Convert.ToInt32(_data[index++]);
		m_lTotalDamage = System.Convert.ToInt64(_data[index++]);
		m_nComboCnt = System.Convert.ToInt32(_data[index++]);
		m_nTotalGuildCnt = System.Convert.ToInt32(_data[index++]);
	}

	public int stageIndex { get { return m_nStageIndex; } }
	public int guildRank { get { return m_nMyGuildRank; } }
	public int totalGuildCnt { get { return m_nTotalGuildCnt; } }
	public long totalDamage { get { return m_lTotalDamage; } }
	public int comboCnt { get { return m_nComboCnt; } }
}
