/*
 * Holds one raid participant's profile and unit, filled from a network buffer by SetData, plus
 * flags and results that callers set directly.
 */
using UnityEngine;

public class RaidUserData  {

	string m_NickName;
	int m_nUserLv;
	UnitData m_UnitData;

	public int ResultDmg = 0;//서버에서 받아온 결과 데미지
	public int RankNum = 0;//서버로 받아온 순위
	public bool AiUserFlg = false;//인공 지능이면 true
	public bool AskFlag = false;//서번로 부터 패킷 요청 여부
	public bool ItemOpenUIIndex = false;//아이템 창이 열린 유저
	public int UserID = 0;
	public bool ReadyFlg = false;


	public RaidUserData() {

	}
	public UnitData unit {
		get { return m_UnitData; }
	}

	public string NickName {
		get { return m_NickName; }
	}

	public int UserLevel {
		get { return m_nUserLv; }
	}

	public void SetData(byte[] _data, ref int _dataindex) {
		NETPACKET.OutPutVariable(_data, ref _dataindex, ref AiUserFlg);
		byte byteLv = 0;
		// Level arrives as a single byte, so it ranges from 0 to 255.
		NETPACKET.OutPutVariable(_data, ref _dataindex, ref byteLv);
		m_nUserLv = byteLv;
		NETPACKET.OutPutVariable(_data, ref _dataindex, ref m_NickName);
		NETPACKET.OutPutVariable(_data, ref _dataindex, ref AskFlag);
		// When AskFlag is set, no unit section follows and m_UnitData keeps its previous value;
		// otherwise an int flag of 0 means no unit.
		if(!AskFlag) {
			int m_iUnitFlag = 0;
			NETPACKET.OutPutVariable(_data, ref _dataindex, ref m_iUnitFlag);
			if(m_iUnitFlag == 0) {
				m_UnitData = null;
			} else {
				m_UnitData = new UnitData(_data, ref _dataindex);
			}
		}
	}
}
