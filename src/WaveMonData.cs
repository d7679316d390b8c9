/*
 * Turns one monster entry into flat spawn fields, taken either from a server dictionary or from a
 * ChallengeTowerWaveData. The two dictionary constructors differ only in where the round comes
 * from; both then call set_Data. set_Data reads every key through getInt's defaults and gathers up
 * to two extra drop items into parallel index and count arrays.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One monster of a stage wave (an entry of the server's WvLst, a boss entry, or a challenge
/// tower entry): what to spawn, in which round and slot, after what delay, and what it drops.
/// </summary>
public class WaveMonData
{
	public int round = 1;
	public int tableID;
	public int evolution;
	public int level = 1;
	public int upgrade;
	public ObscuredInt[] skillLevelArr = new ObscuredInt[0];
	public int equipmentGradeValue;
	public long equipmentUpgradeValue;
	public int polsCnt;
	public List<int> spSkillList;
	public int position;
	public float delayTime;

	public int dropGold;
	public int[] dropEtcItemIdx = new int[0];
	public int[] dropEtcItemCnt = new int[0];

	public WaveMonData(Dictionary<string, object> _data)
	{
		// A missing or null Rnd key leaves the round at 1, the same as the field's default.
		round = getInt(JsonKey.Rnd, _data, 1);
		set_Data(_data);
	}

	public WaveMonData(int _round, Dictionary<string, object> _data)
	{
		round = _round;
		set_Data(_data);
	}

	/// <summary>
	/// A tower entry carries no round and no drops. Round stays 1, and dropGold and both drop
	/// arrays keep their zero or empty defaults.
	/// </summary>
	public WaveMonData(ChallengeTowerWaveData _data)
	{
		tableID = _data.MonIndex;
		evolution = _data.MonEvolution;
		level = _data.MonLevel;
		upgrade = _data.MonUpgrade;
		skillLevelArr = _data.SkillList.ToArray();
		equipmentGradeValue = _data.MonEquipGrade;
		equipmentUpgradeValue = _data.MonEquipUpgrade;
		polsCnt = _data.MonPolishing;
		position = _data.Position;
		delayTime = _data.MonDelayTime;
	}

	/// <summary>
	/// Returns _default when the dictionary is null, the key is absent or its value is null.
	/// Otherwise Convert.ToInt32 is used, so a boxed long 3 or a string "3" both give 3, and a
	/// number outside the int range throws OverflowException.
	/// </summary>
	static int getInt(string _key, Dictionary<string, object> _data, int _default)
	{
		object _v;
		if (_data == null || !_data.TryGetValue(_key, out _v) || _v == null)
			return _default;
		return Convert.ToInt32(_v);
	}

	void set_Data(Dictionary<string, object> _data)
	{
		tableID = getInt(JsonKey.MonIdx, _data, 0);
		evolution = getInt(JsonKey.EvIdx, _data, 0);
		level = getInt(JsonKey.MonLv, _data, 1);
		upgrade = getInt(JsonKey.PmtRare, _data, 0);
		equipmentGradeValue = getInt(JsonKey.EquiGrds, _data, 0);
		polsCnt = getInt(JsonKey.PolsCnt, _data, 0);
		position = getInt(JsonKey.MonLoc, _data, 0);
		// The delay is read as a whole number: a double 2.5 becomes 2, because Convert.ToInt32
		// rounds half to even.
		delayTime = getInt(JsonKey.DlyTm, _data, 0);
		dropGold = getInt(JsonKey.DrGo, _data, 0);

		object _skill;
		// Skill levels are replaced only when SkLv holds a List<object>; otherwise the field keeps
		// its empty array. Each element is converted to int and then implicitly to ObscuredInt.
		if (_data.TryGetValue(JsonKey.SkLv, out _skill) && _skill is List<object>)
		{
			List<object> _list = (List<object>)_skill;
			skillLevelArr = new ObscuredInt[_list.Count];
			for (int i = 0; i < _list.Count; i++)
				skillLevelArr[i] = Convert.ToInt32(_list[i]);
		}

		// There are two fixed drop slots, and a slot is kept only when its index is nonzero. Its
		// count is appended at the same position, so dropEtcItemIdx[i] pairs with
		// dropEtcItemCnt[i]. For example, EtcIt1Idx 0 and EtcIt2Idx 7 with count 3 give [7] and
		// [3].
		List<int> _idx = new List<int>();
		List<int> _cnt = new List<int>();
		int _idx1 = getInt(JsonKey.EtcIt1Idx, _data, 0);
		if (_idx1 != 0) { _idx.Add(_idx1); _cnt.Add(getInt(JsonKey.EtcIt1Cnt, _data, 0)); }
		int _idx2 = getInt(JsonKey.EtcIt2Idx, _data, 0);
		if (_idx2 != 0) { _idx.Add(_idx2); _cnt.Add(getInt(JsonKey.EtcIt2Cnt, _data, 0)); }
		dropEtcItemIdx = _idx.ToArray();
		dropEtcItemCnt = _cnt.ToArray();
	}
}
