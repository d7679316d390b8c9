/*
 * Serializes a raid unit's state for network sync: HP, position, Y rotation, animation and AI
 * state, and skill index. A sender binds a unit with set_RaidPacketData, refreshes with
 * updatePacketData and writes with GetByteData; a receiver builds the object with the byte
 * constructor, which reads the same fields in the same order. Position and angle travel as 16-bit
 * tenths, and RotationCheck shifts the received angle relative to a local transform.
 */
using UnityEngine;

public class RaidPacketData
{
    protected int m_nUniqueID;
    protected Vector3 m_localPosition;
    protected Vector3 m_localEulerAngles;

    protected ushort m_nSkillIndex;
    protected int m_nCurrentHp;

    protected ComponentController m_pUnitCon;

    protected AniState m_AniState = AniState.IDLE;
    protected AIState m_AiState = AIState.IDLE;
    
    public RaidPacketData()
    {
    }

    public RaidPacketData(byte[] _data, ref int _dataIndex)
    {
        // Reads HP, three position shorts, a rotation short, the animation byte, the AI byte and
        // the skill index; the unique ID is not in this layout and is left to subclasses.
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nCurrentHp);

        m_localPosition = PosByteToVector3(_data, ref _dataIndex);
        short _tempDegree = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref _tempDegree);
        // Only the Y angle is sent, in tenths of a degree, e.g. 2705 becomes 270.5.
        m_localEulerAngles = new Vector3(0, _tempDegree / 10.0f, 0);

        byte _aniState = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref _aniState);
        m_AniState = (AniState)_aniState;

        byte _aiState = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref _aiState);
        m_AiState = (AIState)_aiState;

        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nSkillIndex);
    }

    public Vector3 localPosition
    {
        get { return m_localPosition; }
    }

    public Vector3 localEulerAngles
    {
        get { return m_localEulerAngles; }
    }

    public AniState AniState
    {
        get { return m_AniState; }
    }

    public AIState AiState
    {
        get { return m_AiState; }
    }

    public int currentHp
    {
        get { return m_nCurrentHp; }
    }

    public ushort skillIndex
    {
        get { return m_nSkillIndex; }
    }

    public int uniqueID
    {
        get { return m_nUniqueID; }
    }

    public void set_RaidPacketData(ComponentController _unit)
    {
        m_pUnitCon = _unit;

        updatePacketData();
    }

    public void updatePacketData()
    {
        if (m_pUnitCon != null)
        {
            m_localPosition = m_pUnitCon.get_transform.localPosition;
            m_localEulerAngles = m_pUnitCon.get_transform.localEulerAngles;

            m_AniState = m_pUnitCon.get_AniState();
            m_AiState = m_pUnitCon.get_AIState();

            m_nSkillIndex = (ushort)m_pUnitCon.realRaidSkillIndex;

            m_nCurrentHp = (int)m_pUnitCon.get_UnitData(StatType.Hp);

            // During a RealRaidBattle, a unit at 0 HP or below that has not reached the TombStone
            // AI state is sent with HP 1, so receivers see it alive until that state.
            if (BattleManager.instance.battleState == BattleState.RealRaidBattle && m_nCurrentHp <= 0 && m_pUnitCon.get_AIState() != AIState.TombStone)
                m_nCurrentHp = 1;
        }
    }

    public void GetByteData(byte[] _data, ref int _dataIndex)
    {
        NETPACKET.InPutByte(_data, ref _dataIndex, m_nCurrentHp);

        PosVector3ToByte(_data, ref _dataIndex, m_localPosition);

        // Tenths of a degree in a short, e.g. 359.95 becomes 3599, dropping anything below 0.1.
        short _tempDegree = (short)(m_localEulerAngles.y * 10);
        NETPACKET.InPutByte(_data, ref _dataIndex, _tempDegree);

        NETPACKET.InPutByte(_data, ref _dataIndex, (byte)m_AniState);
        NETPACKET.InPutByte(_data, ref _dataIndex, (byte)m_AiState);

        NETPACKET.InPutByte(_data, ref _dataIndex, m_nSkillIndex);
    }


    protected Vector3 PosByteToVector3(byte[] _data, ref int _dataIndex)
    {
        short x = 0, y = 0, z = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref x);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref y);
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref z);

        return new Vector3(x / 10f, y / 10f, z / 10f);
    }

    protected void PosVector3ToByte(byte[] _data, ref int _dataIndex, Vector3 _pos)
    {
        // Each axis is stored as tenths in a short, truncated toward zero, e.g. 12.34 becomes 123
        // and reads back as 12.3; only values from about -3276.8 to 3276.7 fit.
        short x = (short)(_pos.x* 10);
        short y = (short)(_pos.y * 10);
        short z = (short)(_pos.z * 10);

        NETPACKET.InPutByte(_data, ref _dataIndex, x);
        NETPACKET.InPutByte(_data, ref _dataIndex, y);
        NETPACKET.InPutByte(_data, ref _dataIndex, z);
    }

    public void RotationCheck(Transform _UniTrans)
    {
        Vector3 _CurrentUni = _UniTrans.localEulerAngles;

        // Shifts the stored angle by 360 when it is more than 180 degrees from the local one, so
        // the gap is at most 180; e.g. stored 350 against local 10 becomes -10.
        if (_CurrentUni.y < m_localEulerAngles.y)
        {
            float _FValue = m_localEulerAngles.y - _CurrentUni.y;
            if (_FValue > 180)
            {
                m_localEulerAngles -= new Vector3(0.0f, 360.0f, 0.0f);
            }
        }
        else if (_CurrentUni.y > m_localEulerAngles.y)
        {
            float _FValue = _CurrentUni.y - m_localEulerAngles.y;
            if (_FValue > 180)
            {
                m_localEulerAngles += new Vector3(0.0f, 360.0f, 0.0f);
            }
        }
    }
}
