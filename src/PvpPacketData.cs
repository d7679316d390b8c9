/*
 * Extends the raid unit packet with PvP data: the unit's own ID, its target, the owner of a
 * summoned unit and copy-unit settings. A sender binds a unit and refreshes the fields from it
 * before serializing with getPvpByteData, while a receiver builds the packet from a byte buffer;
 * both paths place the PvP fields after the raid fields in one fixed order.
 */
using UnityEngine;
public class PvpPacketData : RaidPacketData
{
    int m_nTargetUniqueID;
    byte m_nTargetUnitTargetTeam;

    byte m_nOwnerType;

    int m_nOwnerUniqueID;
    byte m_nSummonTableID;
    byte m_nSummonLv;
    byte m_nCopyPer;
    int m_nCopySec;

    public PvpPacketData()
        : base()
    {
    }

    /// <summary>
    /// The base constructor consumes the raid fields first, leaving _dataIndex at the start of the
    /// PvP fields; the order here must match getPvpByteData field for field.
    /// </summary>
    public PvpPacketData(byte[] _data, ref int _dataIndex)
        :base( _data, ref _dataIndex)
    {
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nUniqueID);

        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nTargetUniqueID);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nTargetUnitTargetTeam);

        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nOwnerUniqueID);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nSummonTableID);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nSummonLv);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nOwnerType);

        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nCopyPer);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nCopySec);
    }

    public int targetUniqueID
    {
        get { return m_nTargetUniqueID; }
    }


    public int ownerUniqueID
    {
        get { return m_nOwnerUniqueID; }
    }
    public byte summonTableID
    {
        get { return m_nSummonTableID; }
    }
    public byte summonLv
    {
        get { return m_nSummonLv; }
    }
    public byte ownerType
    {
        get { return m_nOwnerType; }
    }

    public byte copyPer
    {
        get { return m_nCopyPer; }
    }

    public int copySec
    {
        get { return m_nCopySec; }
    }

    public byte TargetUnitTargetTeam
    {
        get { return m_nTargetUnitTargetTeam; }
    }

    public void updatePvpPacketData(ComponentController _unit)
    {
        if (m_pUnitCon != _unit)
            m_pUnitCon = _unit;

        updatePvpPacketData();
    }

    void updatePvpPacketData()
    {
        updatePacketData();
        // Target and owner IDs are cleared on every refresh, so 0 in the sent data means no target
        // or no summon owner.
        m_nTargetUniqueID = 0;
        m_nOwnerUniqueID = 0;
        if (m_pUnitCon != null)
        {
            m_nUniqueID = m_pUnitCon.netUnitKey;

            m_nOwnerType = (byte)m_pUnitCon.unitOwnerType;

            // Without a target this field holds the unit's own team; the block below replaces it
            // with the target's team when a target exists.
            m_nTargetUnitTargetTeam = (byte)m_pUnitCon.get_TeamType();

            if (m_pUnitCon.get_TargetUnit() != null)
            {
                m_nTargetUniqueID = m_pUnitCon.get_TargetUnit().netUnitKey;
                m_nTargetUnitTargetTeam = (byte)m_pUnitCon.get_TargetUnit().get_TeamType();
            }

            // Summon table ID and level are refreshed only for summoned units, and the copy values
            // only for copy units; otherwise they keep earlier values. Table ID and level are cut
            // to a byte, e.g. 300 becomes 44.
            if (m_pUnitCon.summonOwner != null)
            {
                m_nOwnerUniqueID = m_pUnitCon.summonOwner.netUnitKey;
                m_nSummonTableID = (byte)m_pUnitCon.get_UnitTable().tableID;
                m_nSummonLv = (byte)m_pUnitCon.get_UnitData().level;

                if( m_nOwnerType == (byte)UNIT_OWNER.CopyUnit )
                {
                    m_nCopyPer = (byte)m_pUnitCon.get_UnitData().CopyUnitAttper;
                    m_nCopySec = m_pUnitCon.PvpCopyUnitSec;
                }
            }
        }
    }

    public void getPvpByteData(byte[] _data, ref int _dataIndex)
    {
        // Raid fields go first, then the PvP fields in the order the byte constructor reads them.
        GetByteData(_data, ref _dataIndex);

        //unique id
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nUniqueID);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nTargetUniqueID);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nTargetUnitTargetTeam);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nOwnerUniqueID);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nSummonTableID);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nSummonLv);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nOwnerType);

        NETPACKET.InPutByte(_data, ref _dataIndex, m_nCopyPer);
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nCopySec);
    }
}
