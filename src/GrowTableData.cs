/*
 * Turns one growth-table row into typed values. The constructor reads the ID and four stats in
 * column order, then splits the ID into job, hero and attack types by bit position. The stats are
 * kept in ObscuredInt fields, and the getters return them as plain ints.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

public class GrowTableData
{
    private JobType m_JobType;
    private HeroType m_HeroType;
    private AttackType m_AttackType;

    private int m_nGrowID;

    private ObscuredInt m_nCon;
    private ObscuredInt m_nStr;
    private ObscuredInt m_nDex;
    private ObscuredInt m_nInt;

    private List<int> m_HeroIDList = new List<int>();

    public GrowTableData( List<object> values )
    {
        int idx = 0;
        m_nGrowID               = Convert.ToInt32( values[idx++] );
        m_nCon                  = Convert.ToInt32( values[idx++] );
        m_nStr                  = Convert.ToInt32( values[idx++] );
        m_nDex                  = Convert.ToInt32( values[idx++] );
        m_nInt                  = Convert.ToInt32( values[idx++] );

        // The ID packs three fields: bits from 4 up give the job, bit 3 the hero type, and bits 0
        // to 2 the attack type. For ID 45, the job is 45 >> 4 = 2, 45 - 32 = 13, the hero is 13 >>
        // 3 = 1, and the attack is 13 - 8 = 5.
        m_JobType = (JobType)( m_nGrowID >> 4 );
        m_HeroType = (HeroType)( ( m_nGrowID - (int)m_JobType * 16 ) >> 3 );
        m_AttackType = (AttackType)( m_nGrowID - (int)m_JobType * 16 - (int)m_HeroType * 8 );
    }
    
    public JobType jobType { get { return m_JobType; } }
    public HeroType heroType { get { return m_HeroType; } }
    public AttackType attackType { get { return m_AttackType; } }

    public int growID { get { return m_nGrowID; } }

    public int CON { get { return m_nCon; } }
    public int STR { get { return m_nStr; } }
    public int DEX { get { return m_nDex; } }
    public int INT { get { return m_nInt; } }
    
    /// <summary>
    /// Returns the list itself, which is empty after construction, so callers fill it.
    /// </summary>
    public List<int> heroList { get { return m_HeroIDList; } }
}
