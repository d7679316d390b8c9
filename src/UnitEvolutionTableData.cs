/*
 * Holds one evolution-table row, read in column order: evolution number, required pieces, unlocked
 * equipment and gold, plus an optional fifth column for opStat.
 */
using System.Collections.Generic;
using System;

public class UnitEvolutionTableData
{
    private int m_nEvolutionNum;
    private int m_nNeedPieceNum;
    private int m_nNeedGold;
    private EquipmentType m_UnlockEquipment;
    /// <summary>
    /// Stays at 50 when the row has only four columns, e.g. 3, 20, 2, 5000.
    /// </summary>
    private int m_nOpStat = 50;


    public UnitEvolutionTableData( List<object> values )
    {
        int idx = 0;
        m_nEvolutionNum = Convert.ToInt32( values[idx++] );
        m_nNeedPieceNum = Convert.ToInt32( values[idx++] );
        m_UnlockEquipment = (EquipmentType)Convert.ToInt32( values[idx++] );
        m_nNeedGold = Convert.ToInt32( values[idx++] );
        if ( idx < values.Count )
            m_nOpStat = Convert.ToInt32( values[idx++] );
    }

    public int evolutionNum { get { return m_nEvolutionNum; } }
    public int needPieceNum { get { return m_nNeedPieceNum; } }
    public int needGold { get { return m_nNeedGold; } }
    public EquipmentType unlockEquipment { get { return m_UnlockEquipment; } }
    public int opStat { get { return m_nOpStat; } }
}
