/*
 * Holds one round's party of units and their summed power for a three-round battle. It is built
 * either empty and filled later through set_RoundUnit, or from a server dictionary whose party
 * list keys are numbered per round.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle15PartyData  {

	int m_nRound;
	int m_nPower;
	List<UnitData> m_UnitList = new List<UnitData >();



	public Battle15PartyData(int _round) {
		m_nRound = _round;
		m_nPower = 0;
		m_UnitList.Clear();
	}

	public Battle15PartyData(int _round, Dictionary<string, object> _pData)
	{
		m_nRound = _round;
		m_nPower = 0;
		
		Dictionary<string, object> unitData = JsonDecode.toDic(JsonKey.MonPartLst, _pData);

		string pm = null;
		for(int i = 0; i < 5; i++) {
			// Keys run five per round; e.g. round 1 reads keys "6" to "10".
			pm = ( i + 1 + (_round * 5)).ToString();
			if(unitData.ContainsKey(pm)) {
				m_UnitList.Add(new UnitData((Dictionary<string, object>)unitData[pm]));
				m_nPower += m_UnitList[m_UnitList.Count - 1].power;
			}
		}
	}

	public int round {
		get { return m_nRound; }
	}

	public int power {
		get { return m_nPower; }
	}

	public List<UnitData>  unitLIst{
		get { return m_UnitList; }
	}

	/// <summary>
	/// Recomputes power from the current units, since set_RoundUnit adds a unit without updating
	/// it.
	/// </summary>
	public void reset_BattlePoint() {
		m_nPower = 0;
		for(int i = 0; i < m_UnitList.Count; i++) {
			m_nPower += m_UnitList[i].power;
		}
	}

	public void set_RoundUnit(UnitData _unitData) {
		m_UnitList.Add(_unitData);
	}
}
