/*
 * Builds battle and UI effect objects. Each public method forms a Resources path from a folder
 * format and a name, gets the prefab through the getEffect cache and instantiates it with make. It
 * then places the object, parents it to a unit's effect point, schedules its destruction, or
 * returns it for the caller to own. Damage numbers, state texts and pickup numbers reuse pooled
 * instances through getPool. load_InGameEffect and release_InGameEffect bracket a battle; release
 * destroys the pools and the two single marks and empties the prefab cache.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the battle and UI effects: loads each prefab once (Resources), instantiates it at a
/// position or on a unit's effect point, keeps pools for damage numbers, state texts and pickup
/// numbers, and destroys one-shot effects after their time.
/// </summary>
public class EffectManager : MonoBehaviour
{
	static EffectManager m_instance;
	/// <summary>
	/// Lazily creates the one instance on a new GameObject that DontDestroyOnLoad keeps across
	/// scene loads, so the first access from anywhere sets the manager up.
	/// </summary>
	public static EffectManager instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject _obj = new GameObject("EffectManager");
				DontDestroyOnLoad(_obj);
				m_instance = _obj.AddComponent<EffectManager>();
			}
			return m_instance;
		}
	}

	public static string Tap_fx = "Tap_fx";
	public static string Tap_Heal = "Tap_Heal";

	const string UIEffectPath = "Effect/UI/{0}";
	const string SkCmdEffectPath = "Effect/SkillCmd/{0}";
	const string DotEffectPath = "Effect/Dot/{0}";
	const string EtcPath = "Effect/Etc/{0}";
	/// <summary>
	/// Seconds before one-shot hits, touch marks, auto-destroyed skill effects, the target arrow
	/// and ready effects are destroyed.
	/// </summary>
	const float OneShotTime = 2f;

	/// <summary>
	/// Counts every instance make has created since the last load or release. orderInLayer gives 5
	/// more than this count, so after 3 effects it is 8.
	/// </summary>
	public int EffectShowCount = 0;
	public int orderInLayer { get { return EffectShowCount + 5; } }

	/// <summary>
	/// Prefab cache keyed by full Resources path. A failed load is stored as null and retried on
	/// the next request, because getEffect also reloads when the entry is null.
	/// </summary>
	Dictionary<string, Object> m_EffectDic = new Dictionary<string, Object>();
	List<DamageNumControl> m_DamageNumPool = new List<DamageNumControl>();
	List<StateTextControl> m_StateTextPool = new List<StateTextControl>();
	List<GetNumControl> m_GetNumPool = new List<GetNumControl>();
	GameObject m_TargetArrow;
	GameObject m_CtrTargetMark;
	bool m_bInGameLoad;

	/// <summary>
	/// make_SkCmdEffect destroys skill command effects of these types after OneShotTime. Effects of
	/// all other types stay until their owner destroys them.
	/// </summary>
	static readonly HashSet<SkillCommandType> OneShotCmd = new HashSet<SkillCommandType>
	{
		SkillCommandType.Heal, SkillCommandType.Clean, SkillCommandType.Revival, SkillCommandType.Change_Pos, SkillCommandType.Buff_EnemyKillApUp,
	};

	#region load
	public Object getEffect(string _path)
	{
		if (string.IsNullOrEmpty(_path))
			return null;
		Object _obj;
		if (!m_EffectDic.TryGetValue(_path, out _obj) || _obj == null)
		{
			_obj = Resources.Load(_path);
			m_EffectDic[_path] = _obj;
		}
		return _obj;
	}

	GameObject make(string _path, Vector3 _pos, Quaternion _rot)
	{
		Object _res = getEffect(_path);
		if (_res == null)
			return null;
		GameObject _obj = Instantiate(_res, _pos, _rot) as GameObject;
		// The count rises only after an instance was made, so a missing prefab leaves
		// EffectShowCount unchanged.
		EffectShowCount++;
		return _obj;
	}

	GameObject makeOneShot(string _path, Vector3 _pos, Quaternion _rot, float _time)
	{
		GameObject _obj = make(_path, _pos, _rot);
		// Destroy with a delay only schedules the removal. The caller still gets a live object for
		// _time seconds and must not use it after that.
		if (_obj != null)
			Destroy(_obj, _time);
		return _obj;
	}

	public void load_InGameEffect()
	{
		m_bInGameLoad = true;
		// Restarting the count at battle start brings orderInLayer back to 5.
		EffectShowCount = 0;
	}

	/// <summary>Drops the pools and cached prefabs of the battle.</summary>
	public void release_InGameEffect()
	{
		m_bInGameLoad = false;
		releasePool(m_DamageNumPool);
		releasePool(m_StateTextPool);
		releasePool(m_GetNumPool);
		if (m_TargetArrow != null) Destroy(m_TargetArrow);
		if (m_CtrTargetMark != null) Destroy(m_CtrTargetMark);
		// With the cache emptied, the next battle loads every prefab again with Resources.Load.
		m_EffectDic.Clear();
		EffectShowCount = 0;
	}

	void releasePool<T>(List<T> _pool) where T : Component
	{
		for (int i = 0; i < _pool.Count; i++)
			if (_pool[i] != null) Destroy(_pool[i].gameObject);
		_pool.Clear();
	}

	T getPool<T>(List<T> _pool, string _path) where T : Component
	{
		// A pooled entry is handed out again only while its GameObject is inactive, so an effect
		// that is still showing is never taken.
		for (int i = 0; i < _pool.Count; i++)
		{
			if (_pool[i] != null && !_pool[i].gameObject.activeSelf)
				return _pool[i];
		}
		// Destroyed entries are pruned only when no free entry was found, just before the pool
		// grows.
		_pool.RemoveAll(x => x == null);
		GameObject _obj = make(_path, Vector3.zero, Quaternion.identity);
		if (_obj == null)
			return null;
		// New pooled objects hang under this manager, which survives scene loads, so they remain
		// until release_InGameEffect.
		_obj.transform.parent = transform;
		T _com = _obj.GetComponent<T>();
		if (_com == null)
			_com = _obj.AddComponent<T>();
		_pool.Add(_com);
		return _com;
	}
	#endregion

	#region unit points
	Transform get_EffPosTrans(ComponentController _con, UnitEffPos _pos)
	{
		UnitEventHandler _handler = _con.get_UnitEventHandler();
		Transform _tr = null;
		if (_handler != null)
		{
			switch (_pos)
			{
				case UnitEffPos.Head: _tr = _handler.hpBarTransform; break;
				case UnitEffPos.Center: _tr = _handler.centerEffTrans; break;
				case UnitEffPos.Waist: _tr = _handler.damageEffTrans; break;
				case UnitEffPos.Bot:
				case UnitEffPos.Ground: _tr = _handler.groundTrans; break;
			}
		}
		// If the handler or the chosen point is missing, the unit's own transform is used. Bot and
		// Ground both map to groundTrans.
		return _tr != null ? _tr : _con.get_transform;
	}

	public void attachUnitEffect(GameObject _obj, ComponentController _con, UnitEffPos _pos)
	{
		if (_obj == null || _con == null)
			return;
		Transform _tr = get_EffPosTrans(_con, _pos);
		// The effect becomes a child of the point with zero local offset and rotation, so it
		// follows the unit and goes away when the unit is destroyed.
		_obj.transform.parent = _tr;
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localRotation = Quaternion.identity;
	}

	GameObject makeOnUnit(string _path, ComponentController _con, UnitEffPos _pos)
	{
		if (_con == null)
			return null;
		// The effect is spawned at the unit's position first. UnitEffPos.None leaves it there in
		// world space instead of attaching it.
		GameObject _obj = make(_path, _con.get_Pos(), Quaternion.identity);
		if (_pos != UnitEffPos.None)
			attachUnitEffect(_obj, _con, _pos);
		return _obj;
	}
	#endregion

	#region UI
	static string uiPath(string _name)
	{
		// A name that contains '/' is taken as a full Resources path. A plain name such as
		// "UI_Touch" becomes "Effect/UI/UI_Touch".
		return _name.IndexOf('/') >= 0 ? _name : string.Format(UIEffectPath, _name);
	}

	public GameObject addUIOneShotEffect(string _name, Transform _parent, Vector3 _localPos)
	{
		GameObject _obj = make(uiPath(_name), Vector3.zero, Quaternion.identity);
		if (_obj == null)
			return null;
		// With a parent, _localPos is a local offset and the scale is reset to one under that
		// parent. Without a parent, the same vector is used as a world position.
		if (_parent != null)
		{
			_obj.transform.parent = _parent;
			_obj.transform.localPosition = _localPos;
			_obj.transform.localScale = Vector3.one;
		}
		else
		{
			_obj.transform.position = _localPos;
		}
		return _obj;
	}

	public GameObject addUIOneShotEffect(string _name, Transform _parent)
	{
		return addUIOneShotEffect(_name, _parent, Vector3.zero);
	}

	public GameObject addUIOneShotEffect(string _name, Vector3 _pos)
	{
		return addUIOneShotEffect(_name, null, _pos);
	}

	public AutoScrollText AutoScrollText(Transform _parent, Vector3 _localPos, string _text, int _size, Color _topColor, Color _botColor, EasyFontTextMesh.TEXT_ANCHOR _anchor, bool _outLine, float _outLineWidth)
	{
		return AutoScrollText(_parent, _localPos, _text, _size, _topColor, _botColor, _anchor, _outLine, _outLineWidth, Color.black, 0f, 100f, 1f, true);
	}

	public AutoScrollText AutoScrollText(Transform _parent, Vector3 _localPos, string _text, int _size, Color _topColor, Color _botColor, EasyFontTextMesh.TEXT_ANCHOR _anchor, bool _outLine, float _outLineWidth, Color _outLineColor, float _xSpeed, float _ySpeed, float _time, bool _hide)
	{
		GameObject _obj = addUIOneShotEffect("AutoScrollText", _parent, _localPos);
		if (_obj == null)
			return null;
		AutoScrollText _text2 = _obj.GetComponent<AutoScrollText>();
		if (_text2 == null)
			_text2 = _obj.AddComponent<AutoScrollText>();
		_text2.setAutoScrollText(_text, _size, _topColor, _botColor, _anchor, _outLine, _outLineWidth, _outLineColor, _xSpeed, _ySpeed, _time, _hide);
		// The object outlives the scroll by one second, so a _time of 1 destroys it after 2
		// seconds.
		Destroy(_obj, _time + 1f);
		return _text2;
	}

	public void showTocuchEffect(Vector3 _pos)
	{
		makeOneShot(uiPath("UI_Touch"), _pos, Quaternion.identity, OneShotTime);
	}

	public void addMoveTouchEffect(Vector3 _pos)
	{
		makeOneShot(string.Format(EtcPath, "MoveTouch"), _pos, Quaternion.identity, OneShotTime);
	}

	public void showGetNumCount(Vector3 _pos, int _count)
	{
		GetNumControl _num = getPool(m_GetNumPool, uiPath("GetNumText"));
		if (_num != null)
			_num.set_GetNum(_pos, _count);
	}
	#endregion

	#region damage
	public void showHitDamageEffect(Vector3 _pos, bool _bCri, int _num)
	{
		// The short form fills the remaining flags with fixed values and uses
		// TribeDamageType.None.
		showHitDamageEffect(_pos, _bCri, _num, false, true, false, TribeDamageType.None);
	}

	public void showHitDamageEffect(Vector3 _pos, bool _bCri, int _num, bool _bUserDamage, bool _bHeal, bool _isRaidBoss, TribeDamageType _tribeDamageType)
	{
		DamageNumControl _num2 = getPool(m_DamageNumPool, string.Format(EtcPath, "DamageNum"));
		if (_num2 != null)
			_num2.set_DamageNum(_pos, _bCri, _num, _bUserDamage, _bHeal, _isRaidBoss, _tribeDamageType);
	}

	/// <summary>Hit particle at the hit point and the damage number above the unit.</summary>
	public void set_UnitHitEffect(Vector3 _hitPos, Vector3 _textPos, Quaternion _rot, bool _bHero, int _damage, bool _bCri, string _effType, bool _isRaidBoss, TribeDamageType _tribeDamageType)
	{
		makeOneShot(TextData.HitEffectPath(_bCri, _effType), _hitPos, _rot, OneShotTime);
		// The number is moved by a random offset of up to 5 units in any direction from _textPos,
		// so numbers from repeated hits don't stack. !_bHero is passed as the user-damage flag.
		showHitDamageEffect(_textPos + Random.insideUnitSphere * 5f, _bCri, _damage, !_bHero, false, _isRaidBoss, _tribeDamageType);
	}

	public void set_TownUnitHitEffect(Vector3 _pos, Quaternion _rot)
	{
		makeOneShot(TextData.HitEffectPath(false, null), _pos, _rot, OneShotTime);
	}

	public GameObject set_FreeCompnayMonHItEffect(Vector3 _hitPos, Vector3 _textPos, Quaternion _rot, int _damage, bool _bCri)
	{
		GameObject _obj = makeOneShot(TextData.HitEffectPath(_bCri, null), _hitPos, _rot, OneShotTime);
		DamageNumControl _num = getPool(m_DamageNumPool, string.Format(EtcPath, "DamageNum"));
		if (_num != null)
			_num.set_FreeCompanyDamageNum(_textPos, _bCri, _damage);
		return _obj;
	}

	public void set_StateImgEffect(Vector3 _pos, StateTextType _type, TeamType _teamType)
	{
		StateTextControl _text = getPool(m_StateTextPool, string.Format(EtcPath, "StateText"));
		if (_text != null)
			_text.set_StateTextImg(_type, _pos, _teamType);
	}

	public GameObject make_DotDamage(DotType _type, ComponentController _con, UnitEffPos _pos)
	{
		return makeOnUnit(string.Format(DotEffectPath, _type), _con, _pos);
	}
	#endregion

	#region skill / unit effects
	public GameObject make_SkCmdEffect(SkillCommandType _type, ComponentController _con, UnitEffPos _pos)
	{
		GameObject _obj = makeOnUnit(string.Format(SkCmdEffectPath, _type), _con, _pos);
		if (_obj != null && OneShotCmd.Contains(_type))
			Destroy(_obj, OneShotTime);
		return _obj;
	}

	public GameObject make_SkCmdEffect(SkillCommandType _type, ComponentController _con)
	{
		return make_SkCmdEffect(_type, _con, UnitEffPos.Ground);
	}

	public GameObject make_SkCmdEffect(SkillCommandType _type, Vector3 _pos)
	{
		return makeOneShot(string.Format(SkCmdEffectPath, _type), _pos, Quaternion.identity, OneShotTime);
	}

	public GameObject make_AuraCmdEffect(SkillCommandType _type, ComponentController _con, UnitEffPos _pos)
	{
		return makeOnUnit(string.Format(SkCmdEffectPath, "Aura_" + _type), _con, _pos);
	}

	public GameObject make_RaidBossDiabloShield(SkillCommandType _type, ComponentController _con)
	{
		return makeOnUnit(string.Format(SkCmdEffectPath, "Diablo_" + _type), _con, UnitEffPos.Bot);
	}

	public GameObject make_RaidBossAllShield(ComponentController _con)
	{
		return makeOnUnit(string.Format(SkCmdEffectPath, "RaidBossAllShield"), _con, UnitEffPos.Bot);
	}

	public GameObject make_BossReturnShield(ComponentController _con, UnitEffPos _pos)
	{
		return makeOnUnit(string.Format(SkCmdEffectPath, "BossReturnShield"), _con, _pos);
	}

	public List<GameObject> addBerserkEffect(ComponentController _con)
	{
		List<GameObject> _list = new List<GameObject>();
		GameObject _obj = makeOnUnit(string.Format(SkCmdEffectPath, "Berserk"), _con, UnitEffPos.Ground);
		if (_obj != null)
			_list.Add(_obj);
		return _list;
	}

	/// <summary>Shadow and selection ring under a hero, sized by its radius.</summary>
	public GameObject make_HeroUnitEffect(ComponentController _con, float _radius)
	{
		GameObject _obj = makeOnUnit(string.Format(EtcPath, "HeroShadow"), _con, UnitEffPos.Ground);
		if (_obj != null)
			_obj.transform.localScale = Vector3.one * _radius;
		return _obj;
	}

	public GameObject make_RunDust(ComponentController _con)
	{
		return makeOnUnit(string.Format(EtcPath, "RunDust"), _con, UnitEffPos.Ground);
	}

	public void make_ExclamationMark(ComponentController _con)
	{
		GameObject _obj = makeOnUnit(string.Format(EtcPath, "ExclamationMark"), _con, UnitEffPos.Head);
		if (_obj != null)
			Destroy(_obj, OneShotTime);
	}

	public void make_EnemySkillOn(ComponentController _con)
	{
		GameObject _obj = makeOnUnit(string.Format(EtcPath, "EnemySkillOn"), _con, UnitEffPos.Ground);
		if (_obj != null)
			Destroy(_obj, OneShotTime);
	}

	public GameObject make_BossWarningEffect(int _bossID)
	{
		// A missing prefab still yields an empty GameObject, so this never returns null.
		return make(string.Format(EtcPath, "BossWarning_" + _bossID), Vector3.zero, Quaternion.identity) ?? new GameObject("BossWarning");
	}

	public TimeBombControl get_TimeBombEffect(ComponentController _con)
	{
		GameObject _obj = makeOnUnit(string.Format(EtcPath, "TimeBomb"), _con, UnitEffPos.Head);
		// Uses the same fallback as the boss warning. The control is also added if the prefab
		// lacks it, so the caller always gets a TimeBombControl.
		if (_obj == null)
			_obj = new GameObject("TimeBomb");
		TimeBombControl _bomb = _obj.GetComponent<TimeBombControl>();
		if (_bomb == null)
			_bomb = _obj.AddComponent<TimeBombControl>();
		return _bomb;
	}

	public TargetUnitLine make_TargetLine(ComponentController _con)
	{
		// _con must be non-null, because its position is read directly. The line is left in world
		// space and is not attached to the unit.
		GameObject _obj = make(string.Format(EtcPath, "TargetUnitLine"), _con.get_Pos(), Quaternion.identity);
		if (_obj == null)
			_obj = new GameObject("TargetUnitLine");
		TargetUnitLine _line = _obj.GetComponent<TargetUnitLine>();
		if (_line == null)
			_line = _obj.AddComponent<TargetUnitLine>();
		return _line;
	}

	/// <summary>Marks the monster the player picked; null removes the mark.</summary>
	public void make_ctrTargetMark(ComponentController _target)
	{
		// Only one mark exists at a time. The old mark is destroyed first, and the field is
		// cleared even when _target is null and no new mark follows.
		if (m_CtrTargetMark != null)
			Destroy(m_CtrTargetMark);
		m_CtrTargetMark = null;
		if (_target != null)
			m_CtrTargetMark = makeOnUnit(string.Format(EtcPath, "CtrTargetMark"), _target, UnitEffPos.Ground);
	}

	public void set_TargetArrow(ComponentController _target)
	{
		if (m_TargetArrow != null)
			Destroy(m_TargetArrow);
		m_TargetArrow = null;
		if (_target != null)
		{
			m_TargetArrow = makeOnUnit(string.Format(EtcPath, "TargetArrow"), _target, UnitEffPos.Head);
			// The arrow destroys itself after OneShotTime while the field still refers to it. On
			// the next call the null test is true for the destroyed object, so Destroy is skipped.
			if (m_TargetArrow != null)
				Destroy(m_TargetArrow, OneShotTime);
		}
	}

	/// <summary>
	/// Cast effect of an attack: BipadChildren hangs it on the given point so it follows the
	/// unit, the others leave it at the point (or the unit); it lives for one cast.
	/// </summary>
	public GameObject makeUnitReadyEffect(ComponentController _con, Transform _owner, ReadyEffectType _type, string _name, Transform _pos)
	{
		if (string.IsNullOrEmpty(_name) || _owner == null)
			return null;
		// A plain name goes through SkillManager's skill path format. A name with '/' is a full
		// path, as in uiPath.
		string _path = _name.IndexOf('/') >= 0 ? _name : string.Format(SkillManager.instance.SkillPathFormat, _name);
		Transform _point = _pos != null ? _pos : _owner;
		// The position comes from the point, or from the owner when no point is given. The
		// rotation always comes from the owner.
		GameObject _obj = make(_path, _point.position, _owner.rotation);
		if (_obj == null)
			return null;
		if (_type == ReadyEffectType.BipadChildren)
		{
			_obj.transform.parent = _point;
			_obj.transform.localPosition = Vector3.zero;
		}
		// The effect is destroyed after OneShotTime for every ReadyEffectType.
		Destroy(_obj, OneShotTime);
		return _obj;
	}

	public void reset_ReadyEffectTime(GameObject _obj, float _speedRatio)
	{
		if (_obj == null)
			return;
		ParticleControl _particle = _obj.GetComponent<ParticleControl>();
		// Only a positive destroy time is scaled. For example, 2 seconds with _speedRatio 0.5
		// becomes 1 second; zero or a negative value is left unchanged.
		if (_particle != null && _particle.m_nDestroyTime > 0f)
			_particle.m_nDestroyTime *= _speedRatio;
	}

	/// <summary>
	/// A kill's orb: it flies from the kill to the killer's icon, then brings its skill closer.
	/// </summary>
	public void make_SkillCoolTimeOrb(Vector3 _pos, ComponentController _owner)
	{
		GameObject _obj = make(string.Format(EtcPath, "SkillCoolTimeOrb"), _pos, Quaternion.identity);
		if (_obj != null)
			_obj.GetComponent<SkillCoollTimeSoulControl>().set_Soul(_pos, _owner);
	}

	/// <summary>
	/// The town battle's loot orb, flying from _startPos to _endPos.
	/// </summary>
	public void make_TownGetOrb(Vector3 _startPos, Vector3 _endPos)
	{
		GameObject _obj = make(string.Format(EtcPath, "TownGetOrb"), _startPos, Quaternion.identity);
		if (_obj != null)
			_obj.GetComponent<SkillCoollTimeSoulControl>().set_TownSoul(_startPos, _endPos);
	}
	#endregion
}
