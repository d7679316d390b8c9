/*
 * Carries a PvP unit's current HP, unique ID and total damage, filled from a live unit or read
 * from a received byte buffer, and written back into a buffer in the same order.
 */
using UnityEngine;
public class PvpEnemyInfoPacket
{
    int m_nUniqueID;
    int m_nCurrentHp;
    int m_nTotalDmg;
    ComponentController m_pUnitCon;    

    public PvpEnemyInfoPacket()
    {
    }

    public PvpEnemyInfoPacket(byte[] _data, ref int _dataIndex)
    {
        // Fields are read as HP, unique ID, total damage, advancing _dataIndex past each;
        // getPvpByteData must write them in this same order.
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nCurrentHp);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nUniqueID);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nTotalDmg);
    }

    public int uniqueID
    {
        get { return m_nUniqueID; }
    }

    public int currentHp
    {
        get { return m_nCurrentHp; }
    }

    public int totalDmg
    {
        get { return m_nTotalDmg; }
    }

    public void updatePvpPacketData(ComponentController _unit)
    {
        if (m_pUnitCon != _unit)
            m_pUnitCon = _unit;

        // A null unit is stored but leaves the previous values in place.
        if (m_pUnitCon != null)
        {
            m_nUniqueID = m_pUnitCon.netUnitKey;
            m_nCurrentHp = (int)m_pUnitCon.get_UnitData(StatType.Hp);     
            m_nTotalDmg = m_pUnitCon.netDamage;            
        }
    }

    public void getPvpByteData(byte[] _data, ref int _dataIndex)
    {
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nCurrentHp);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nUniqueID);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nTotalDmg);
    }

}
