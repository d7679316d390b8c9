using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tap skills. Out of battle: the learned level of each tap skill (from the user info "TapInfo"
/// list of [idx, lv]); a team level gives one tap point, spent one per skill level. In battle: a
/// gauge, full at a battle's start, filled by kills and spent by tapping an enemy (damage) or a
/// hero (heal); the special skill (GameData.battleTapSkillIDX) is on while the gauge is full. The
/// values are the tap skill's table row at its learned level.
/// </summary>
public class TapManager
{
	static TapManager m_Instance;
	public static TapManager instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new TapManager();
			return m_Instance;
		}
	}

	const int KILL_GAUGE = 10;
	const int TAP_USE_GAUGE = 20;
	const int MAX_TAP_GAUGE = 100;

	Dictionary<int, int> m_SkillLv = new Dictionary<int, int>();
	int m_nHaveTapPoint;

	int m_nNowTapGauge;
	int m_nAtkCnt;
	int m_nHealCnt;

	public int haveTapPoint { get { return m_nHaveTapPoint; } }
	public bool isTapAlram { get { return m_nHaveTapPoint > 0; } }

	public int nowTapGauge { get { return m_nNowTapGauge; } }
	public int maxTapGauge { get { return MAX_TAP_GAUGE; } }
	public int getAtkCnt { get { return m_nAtkCnt; } }
	public int getHealCnt { get { return m_nHealCnt; } }
	public bool isSpSkillOn { get { return m_nNowTapGauge >= MAX_TAP_GAUGE; } }

	/// <summary>
	/// null resets every skill to level 0 (after a reset request).
	/// </summary>
	public void set_TapData(Dictionary<string, object> _userInfo)
	{
		m_SkillLv.Clear();
		if (_userInfo != null && _userInfo.ContainsKey(JsonKey.TapInfo))
		{
			List<object> list = JsonDecode.toList(JsonKey.TapInfo, _userInfo);
			for (int i = 0; i < list.Count; ++i)
			{
				List<object> row = list[i] as List<object>;
				if (row != null && row.Count >= 2)
					m_SkillLv[System.Convert.ToInt32(row[0])] = System.Convert.ToInt32(row[1]);
			}
		}
		updateTapData();
	}

	public void updateTapData()
	{
		int used = 0;
		foreach (int lv in m_SkillLv.Values)
			used += lv;
		m_nHaveTapPoint = Mathf.Max(0, UserMain.instance.playerLv - used);
	}

	public int getSkillLv(int _tapIdx)
	{
		int lv;
		return m_SkillLv.TryGetValue(_tapIdx, out lv) ? lv : 0;
	}

	/// <summary>
	/// The request text for learning _upNum levels of _tapIdx: "idx,lv" of the new level.
	/// </summary>
	public string getLvUpTapInfo(int _tapIdx, int _upNum)
	{
		return string.Format("{0},{1}", _tapIdx, getSkillLv(_tapIdx) + _upNum);
	}

	public string getResetTapInfo()
	{
		List<string> list = new List<string>();
		foreach (int idx in m_SkillLv.Keys)
			list.Add(string.Format("{0},{1}", idx, 0));
		return string.Join("|", list.ToArray());
	}

	public void setServerTapSkill(int _tapIdx, int _upNum)
	{
		m_SkillLv[_tapIdx] = getSkillLv(_tapIdx) + _upNum;
		updateTapData();
	}

	/// <summary>
	/// Gauge one tap costs at the skill's level (higher levels cost the same; the value grows).
	/// </summary>
	public int getUISkillGauge(int _tapIdx) { return TAP_USE_GAUGE; }
	public int getUISkillVal(int _tapIdx)
	{
		TapTableData _data = TableDataManager.instance.get_TapSkillTableData(_tapIdx);
		return _data == null ? 0 : _data.get_Value(getSkillLv(_tapIdx));
	}
	/// <summary>
	/// A special skill's value at the level learned for TapSpSkill (the level runTapSpSkill casts at).
	/// </summary>
	public int getSpSkillVal(int _tapIdx)
	{
		TapSpSkillTableData _data = TableDataManager.instance.get_TapSpSkillTableData(_tapIdx);
		return _data == null ? 0 : _data.get_Value(getSkillLv((int)TapType.TapSpSkill));
	}

	/// <summary>
	/// A battle starts with the gauge full and no taps counted (the tutorial's full-gauge step
	/// calls it too).
	/// </summary>
	public void initStageTapData()
	{
		m_nNowTapGauge = MAX_TAP_GAUGE;
		m_nAtkCnt = 0;
		m_nHealCnt = 0;
	}

	public void setTutoTapSkill(int _gauge)
	{
		m_nNowTapGauge = Mathf.Clamp(_gauge, 0, MAX_TAP_GAUGE);
	}

	public void setUnitKill()
	{
		m_nNowTapGauge = Mathf.Min(MAX_TAP_GAUGE, m_nNowTapGauge + KILL_GAUGE);
	}

	public void setTapDamage(ComponentController _target)
	{
		if (_target == null || !_target.check_UnitLive() || m_nNowTapGauge < TAP_USE_GAUGE)
			return;
		m_nNowTapGauge -= TAP_USE_GAUGE;
		m_nAtkCnt++;
		_target.set_TouchDamage(getUISkillVal((int)TapType.TapDmg));
	}

	public void set_TapHeal(ComponentController _target)
	{
		if (_target == null || !_target.check_UnitLive() || m_nNowTapGauge < TAP_USE_GAUGE)
			return;
		m_nNowTapGauge -= TAP_USE_GAUGE;
		m_nHealCnt++;
		_target.set_TapHeal(getUISkillVal((int)TapType.TapHeal));
	}

	/// <summary>
	/// Casts the picked special skill and spends the gauge; the caller (TapInfoUI) checks the
	/// gauge, and lets a tutorial step cast early.
	/// </summary>
	public void set_SpSkill()
	{
		m_nNowTapGauge = 0;
		BattleManager.instance.runTapSpSkill();
	}
}
