/*
 * Holds one guild buff table entry: a world number, a buff type and its value, with the numbers
 * kept in ObscuredInt fields and returned as plain ints.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildBuffTableData 
{
    // 길드버프 테이블에 있는 수치.
    private ObscuredInt  m_nWorldNum;
    public int           worldNum      { get { return m_nWorldNum; } }

    private StageEventType m_GuildBuffType;
    public StageEventType  guildBuffType  { get { return m_GuildBuffType; }  }

    private ObscuredInt   m_nBuffValue;
    public int            buffValue     { get { return m_nBuffValue; }}

    public GuildBuffTableData(int _worldNum, StageEventType _type, int _buffValue)
    {
        m_nWorldNum = _worldNum;
        m_GuildBuffType = _type;
        m_nBuffValue = _buffValue;

        // Gold and experience values use integer division by 100, so 250 is stored as 2; other
        // types keep the raw value.
        switch (guildBuffType)
        {
            case StageEventType.StageGold:
            case StageEventType.StageExp:
                m_nBuffValue = m_nBuffValue / 100;
                break;
        }

    }
}
