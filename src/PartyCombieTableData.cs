/*
 * Holds one party-combination row: a stat bonus and up to three unit table IDs, read from nine
 * columns in fixed order. Callers test membership with isPartyUnit, count members with
 * combieUnitNum and build a display line with getInfo from the shared TextData format strings.
 */
using System;
using System.Collections.Generic;

public class PartyCombieTableData
{
    private int m_nIDX;
    private StatType m_buffStat;
    private float m_nValue;

    private int[] m_aCombieUnit = new int[3];

    public string CombieName;
    public string CombieInfo;

    public PartyCombieTableData( List<object> values )
    {
        int idx = 0;
        m_nIDX                      = Convert.ToInt32( values[idx++] );
        int nBuff                   = Convert.ToInt32( values[idx++] );
        m_buffStat                  = (StatType)Convert.ToInt32( values[idx++] );
        m_nValue                    = Convert.ToInt32( values[idx++] );
        // A positive second column overrides the stat column: the stat becomes MainSkLvUP and the
        // value becomes that column. For example, row 7, 2, 5, 10 gives MainSkLvUP with value 2,
        // and the 10 is dropped.
        if ( nBuff > 0 )
        {
            m_buffStat = StatType.MainSkLvUP;
            m_nValue = nBuff;
        }

        for ( int i = 0; i < 3; i++ )
        {
            m_aCombieUnit[i]        = Convert.ToInt32( values[idx++] );
        }

        CombieName                  = Convert.ToString( values[idx++] );
        CombieInfo                  = Convert.ToString( values[idx++] );
    }

    public int idx { get { return m_nIDX; } }
    public StatType statType { get { return m_buffStat; } }
    public float value { get { return m_nValue; } }
    public int[] aCombieUnit { get { return m_aCombieUnit; } }

    public bool isPartyUnit(int nTableID)
    {
        for ( int i = 0; i < m_aCombieUnit.Length; i++ )
        {
            if ( m_aCombieUnit[i] == nTableID )
                return true;
        }
        return false;
    }

    public string getInfo()
    {
        // MainSkLvUP and RegenHp format their value with entry 4 and every other stat with entry
        // 3. The result is nested into entry 0 next to the stat's name, which is looked up by its
        // enum value.
        int checkStat = ( statType == StatType.MainSkLvUP || statType == StatType.RegenHp ) ? 4 : 3;
        string szInfo = string.Format( TextData.StatInfoText[0], TextData.StatTypeText[(int)statType], string.Format( TextData.StatInfoText[checkStat], value ) );
        return szInfo;
    }

    /// <summary>
    /// A zero in the third slot marks a two-unit combination; the second slot is not checked.
    /// </summary>
    public int combieUnitNum { get { return ( m_aCombieUnit[2] == 0 ) ? 2 : 3; } }
}
