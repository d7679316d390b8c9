/*
 * Describes a ranked three-round battle entrant: profile and ranking fields from a table row or
 * from the local player, up to three round parties, and equipped alchemy data keyed by unit.
 * Parties come from set_MyPartySet for the local defence deck or from set_BattlePartyData for an
 * opponent, which also writes the enemy guild data on GuildManager. Lookups then read the alchemy
 * dictionary per unit or per round.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankBattle15_UserData {

	long  m_lUserID;
	int   m_nUserLv;
	string m_sNkName;

	int  m_nRepMonIdx;
	int  m_nFrmIdx;
	
	int m_nRkNum;
	int m_nPoint;		//라운드별 포인트
	int m_nTotalPower = 0;

	List<Battle15PartyData>			m_PartyDataList = new List<Battle15PartyData>();
	Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>();
	public TeamSkillTree teamSkillTree { get; private set;}

	public RankBattle15_UserData()
	{
		
	}

	// 초기셋팅 세팅
	public RankBattle15_UserData(List<object> _valus)
	{
		// Columns are read in fixed order: id, level, nickname, rank, total power, point,
		// representative monster, frame.
		int ExceIndex = 0;
        m_lUserID = Convert.ToInt64(_valus[ExceIndex++]);
        m_nUserLv = Convert.ToInt32(_valus[ExceIndex++]);
        m_sNkName = Convert.ToString(_valus[ExceIndex++]);
		
		m_nRkNum = Convert.ToInt32(_valus[ExceIndex++]);
		m_nTotalPower = Convert.ToInt32(_valus[ExceIndex++]);
		m_nPoint = Convert.ToInt32(_valus[ExceIndex++]);
		m_nRepMonIdx = Convert.ToInt32(_valus[ExceIndex++]);
		m_nFrmIdx = Convert.ToInt32(_valus[ExceIndex++]);


	}
	
	/// <summary>
	/// Copies profile fields from UserMain; total power stays 0 until parties are added.
	/// </summary>
	public RankBattle15_UserData(int _rkNum, int _point)
	{
		m_lUserID = UserMain.instance.UserID;
		m_nRkNum = _rkNum;
		m_nPoint = _point;
		m_nUserLv = UserMain.instance.playerLv;
		m_sNkName = UserMain.instance.playerNickName;
		m_nRepMonIdx = UserMain.instance.RepMonIdx;
		m_nFrmIdx = UserMain.instance.FrmIdx;
	}

	public long userID {
		get { return m_lUserID;	}
	}

	public int userLv {
		get { return m_nUserLv;	}
	}
	public string nickName {
		get { return m_sNkName;	}
	}

	public int repMonIdx {
		get { return m_nRepMonIdx; }
	}

	public int frmIdx {
		get { return m_nFrmIdx; }
	}

	public int rkNum {
		get { return m_nRkNum;	}
	}

	public int point {
		get { return m_nPoint; }
	}

	public int totalPower {
		get { return m_nTotalPower; }
	}

	public List<Battle15PartyData> partyDataList {
		get{ return m_PartyDataList; }
	}

	public bool haveUnitData {
		get { return partyDataList.Count > 0; }
	}

	public List<AlchemyData> UnitAlchemyList(int _unitIndex) {
		if(equipAlchemyDic.ContainsKey(_unitIndex)) {
			return equipAlchemyDic[_unitIndex];
		}
		return null;
	}

	/// <summary>
	/// Flattens every option of every alchemy entry on the unit into one new list, and returns
	/// null, not an empty list, when the unit has no entry.
	/// </summary>
	public List<AlchemyOptionData> get_UnitAlchemyOptionList(int _unitTableID) {
		List<AlchemyData> dataList = UnitAlchemyList(_unitTableID);
		if(dataList == null) {
			return null;
		}

		List<AlchemyOptionData> returnList = new List<AlchemyOptionData>();
		for(int i = 0; i < dataList.Count; i++) {
			for(int j = 0; j < dataList[i].OptionList.Count; j++) {
				returnList.Add(dataList[i].OptionList[j]);
			}
		}
		return returnList;
	}

	public void set_Point(int _point) {
		m_nPoint = _point;
	}

	/// <summary>
	/// Recomputes each party's power first and then sums them, so the total matches the parties'
	/// current units.
	/// </summary>
	public void reset_BattlePoint() {
		m_nTotalPower = 0;
		for(int i = 0; i < partyDataList.Count; i++ ) {
			partyDataList[i].reset_BattlePoint();
			m_nTotalPower += partyDataList[i].power;
		}
	}
	// 자신이 방어 덱을 구성할경우
	public void set_MyPartySet(int _round, List<int> _roundList) 
	{
		// The new party is then reached as partyDataList[_round], so calls must come in round
		// order from 0; e.g. calling first with round 1 throws at partyDataList[1] once a unit is
		// found.
		partyDataList.Add(new Battle15PartyData(_round));
		m_nTotalPower = 0;
		UnitData unitData;
		for (int i = 0; i < _roundList.Count; i++) {
			int mIndex = _roundList[i];
			unitData = UserMain.instance.get_UnitData(mIndex);
			if(unitData == null) continue;
			partyDataList[_round].set_RoundUnit(unitData);
			m_nTotalPower += unitData.power;
			// 유닛별 연금 데이타 셋팅
			List<AlchemyData> equipList = UserMain.instance.GetEquipAlchemyDataList(mIndex);
			// An existing entry is emptied before refilling so repeated calls do not duplicate
			// items; a new entry is made only when the unit has at least one item.
			if(equipAlchemyDic.ContainsKey(mIndex)) {
				equipAlchemyDic[mIndex].Clear();
			}

			if(equipList != null) {
				if (equipList.Count > 0 && !equipAlchemyDic.ContainsKey(mIndex)) {
					equipAlchemyDic.Add(mIndex,  new List<AlchemyData>());
				}
				for(int j = 0; j < equipList.Count; j++) {
					equipAlchemyDic[mIndex].Add(equipList[j]);
				}
			}
		}
	}

	public void set_BattlePartyData(Dictionary<string, object> _pData)
	{
		partyDataList.Clear();

		// Guild index and level are zeroed first, so an opponent without guild keys shows no
		// guild; the level is read only when an index is present.
		GuildManager.instance.enemyGuildData.guildIndex = 0;
		GuildManager.instance.enemyGuildData.Level = 0;
		
		if(_pData.ContainsKey(JsonKey.PtnGudIdx)) {
			GuildManager.instance.enemyGuildData.guildIndex = JsonDecode.toInt(JsonKey.PtnGudIdx, _pData);
			if(_pData.ContainsKey(JsonKey.PtnGudLv)) {
				GuildManager.instance.enemyGuildData.Level = JsonDecode.toInt(JsonKey.PtnGudLv, _pData);
			}
		}

		// Each of the three parties picks its own five keys from the same party list.
		for(int i = 0; i < 3; i++) {
			partyDataList.Add(new Battle15PartyData(i, _pData));
		}
		// 연금 정보
		if(_pData.ContainsKey(JsonKey.WearAlchemys)) {
			// Entries are grouped by their Index, the key that GetEquipAlchemyDic matches against
			// unit table ids.
			List<System.Object> _alchemysData = (List<System.Object>)_pData[JsonKey.WearAlchemys];
			for(int i = 0; i < _alchemysData.Count; i++) {
				AlchemyData _a = new AlchemyData((List<object>)_alchemysData[i], false);
				if(!equipAlchemyDic.ContainsKey(_a.Index)) {
					equipAlchemyDic.Add(_a.Index,  new List<AlchemyData>());
				}
				equipAlchemyDic[_a.Index].Add(_a);
			}
		}

		// 팀 스킬 트리 정보
		if(_pData.ContainsKey(JsonKey.PtnTeamSkTreeLst)) {
			teamSkillTree = new TeamSkillTree(_pData);
		}
	}

	/// <summary>
	/// Returns a new dictionary holding only the round's units that have alchemy entries; the lists
	/// in it are the ones this object holds.
	/// </summary>
	public Dictionary<int, List<AlchemyData>> GetEquipAlchemyDic(int _round) {
		List<UnitData> targetList = partyDataList[_round].unitLIst;

		Dictionary<int, List<AlchemyData>> newAlchemyDic = new Dictionary<int, List<AlchemyData>>();
		for(int i = 0 ; i < targetList.Count; i++) {
			if(equipAlchemyDic.ContainsKey(targetList[i].unitTableID))
			{
				newAlchemyDic.Add(targetList[i].unitTableID, equipAlchemyDic[targetList[i].unitTableID]);
			}
		}
		return newAlchemyDic;
	}

	public AlchemyData GetAlchemyData(int _unitId, int _typeNSlot) {

		if (equipAlchemyDic.ContainsKey(_unitId) && _typeNSlot > -1) {
			// _typeNSlot holds the type in the tens and the slot in the ones; e.g. 23 gives type
			// 2, slot 3, and a negative value returns null.
			EquipmentType type = (EquipmentType)(_typeNSlot / 10);
			int slotNo = _typeNSlot % 10;

			for(int i = 0; i < equipAlchemyDic[_unitId].Count; i++) {
				if(equipAlchemyDic[_unitId][i].UnitEquipType == type && equipAlchemyDic[_unitId][i].SlotNo == slotNo) {
					return equipAlchemyDic[_unitId][i];
				}
			}
		}
		return null;
	}
}
