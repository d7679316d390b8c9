/*
 * Carries a raid boss's transform, animation state, AI state and skill index between peers. It is
 * captured from a live unit, written into a byte buffer by GetByteData, and read back by the
 * byte-array constructor, which must read fields in the same order. Hp values are set separately
 * through set_HpData and are not part of the byte layout.
 */
using UnityEngine;

public class RaidBossPacket  {

	Vector3 m_localPosition;
	Vector3 m_localEulerAngles;
	AniState m_AniState = AniState.IDLE;
	AIState m_AiState = AIState.IDLE;
	int m_nMaxHp;
	int m_nHp;
	ushort m_nSkillIndex;

	public RaidBossPacket() {

	}

	public RaidBossPacket(ComponentController _unit) {
		Transform t = _unit.get_Obj().transform;
		m_localPosition = t.localPosition;
		m_localEulerAngles = t.localEulerAngles;
		m_AniState = _unit.get_AniState();
		m_AiState = _unit.get_AIState();
		m_nSkillIndex = (ushort)_unit.realRaidSkillIndex;
	}

	/// <summary>
	/// Advances _dataIndex past each field, so the caller can go on reading the data that follows
	/// in the same buffer.
	/// </summary>
	public RaidBossPacket(byte[] _data, ref int _dataIndex) {
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localPosition);
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localEulerAngles);
		// Both enum states travel as int, matching the casts in GetByteData.
		int m_aniStateData = 0;
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_aniStateData);
		m_AniState = (AniState)m_aniStateData;
		int m_aiStateData = 0;
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_aiStateData);
		m_AiState = (AIState)m_aiStateData;
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nSkillIndex);
	}

	public Vector3 localPosition {
		get {return m_localPosition; }
	}

	public Vector3 localEulerAngles {
		get { return m_localEulerAngles; }
	}

	public AniState AniState {
		get { return m_AniState; }
	}

	public AIState AiState {
		get { return m_AiState; }
		set{ m_AiState = value; }
	}

	public int MaxHp {
		get { return m_nMaxHp; }
	}

	public int Hp {
		get { return m_nHp; }
	}

	public ushort skillIndex {
		get { return m_nSkillIndex; }
	}

	public void set_RaidBossPacket(ComponentController _unit) {
		Transform t = _unit.get_Obj().transform;
		m_localPosition = t.localPosition;
		m_localEulerAngles = t.localEulerAngles;
		m_AniState = _unit.get_AniState();
		m_AiState = _unit.get_AIState();
		m_nSkillIndex = (ushort)_unit.realRaidSkillIndex;
	}
 
	public void GetByteData(byte[] _data, ref int _dataIndex) {
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localPosition);
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localEulerAngles);
		NETPACKET.InPutByte(_data, ref _dataIndex, (int)m_AniState);
		NETPACKET.InPutByte(_data, ref _dataIndex, (int)m_AiState);
		NETPACKET.InPutByte(_data, ref _dataIndex, m_nSkillIndex);
	}

	/// <summary>
	/// Shifts the stored target yaw by 360 degrees so it lies within 180 of the object's current
	/// yaw, keeping the turn on the shorter arc; e.g. current 350 and stored 10 differ by 340, so
	/// the stored value becomes 370.
	/// </summary>
	public void RotationCheck(GameObject _obj) {
		Transform t = _obj.transform;
		Vector3 now_rot = t.localEulerAngles;
		if(now_rot.y < m_localEulerAngles.y) {
			float rot = (m_localEulerAngles.y - now_rot.y);
			if(rot > 180f) {
				m_localEulerAngles -= new Vector3(0f, 360f, 0f);
			}
		} else {
			float rot = (now_rot.y - m_localEulerAngles.y);
			if(rot > 180f) {
				m_localEulerAngles += new Vector3(0f, 360f, 0f);
			}
		}
	}

	public void set_HpData(int _hp, int _maxHp) {
		m_nMaxHp = _maxHp;
		m_nHp = _hp;
	}
}
