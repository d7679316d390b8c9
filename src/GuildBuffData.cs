/*
 * Sums guild buffs per stage event type from two GuildManager lookups: one by guild index and one
 * by guild level. Either lookup may return null and is then skipped. A null guild leaves the total
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBuffData
{
    private Dictionary<StageEventType, float> m_TotalBuff = new Dictionary<StageEventType, float>();
    public Dictionary<StageEventType, float> totalBuff { get { return m_TotalBuff; } }

    public GuildBuffData(GuildData _guildData)
    {
        if (_guildData == null)
            return;

        Dictionary<StageEventType, float> captureguildDic = GuildManager.instance.get_CaptureGuildBuff(_guildData.guildIndex);
        if (captureguildDic != null)
        {
            foreach (KeyValuePair<StageEventType, float> kvp in captureguildDic)
            {
                add_TotalBuff(kvp.Key, kvp.Value);
            }
        }
        Dictionary<StageEventType, float> GuildLevelDic = GuildManager.instance.get_GuildLevelBuff(_guildData.Level);
        if (GuildLevelDic != null)
        {
            foreach (KeyValuePair<StageEventType, float> kvp in GuildLevelDic)
            {
                add_TotalBuff(kvp.Key, kvp.Value);
            }
        }
    }

    /// <summary>
    /// Adds onto any value already stored, so a type present in both lookups ends up with their
    /// sum; for example, 0.1 and 0.05 give 0.15.
    /// </summary>
    private void add_TotalBuff(StageEventType _type, float _value)
    {
       if (!m_TotalBuff.ContainsKey(_type))
           m_TotalBuff.Add(_type, 0f);

       m_TotalBuff[_type] += _value;
    }
}
