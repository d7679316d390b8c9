using UnityEngine;

/// <summary>
/// The loaded map (lobby, dungeon or battle ground): its MapInfo, unit start slots per round,
/// camera anchors and camera moves, blockers, traps and tower slots. A map without slot data gets
/// a plain layout: heroes on one side of each round's area, monsters facing them.
/// </summary>
public class CastleManager : MonoBehaviour
{
	public enum CameraAni
	{
		Start,
		Battle1,
		MoveBattle2,
		Battle2,
		MoveBattle3,
		Battle3,
	}

	static CastleManager m_instance;
	public static CastleManager instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject _obj = new GameObject("CastleManager");
				DontDestroyOnLoad(_obj);
				m_instance = _obj.AddComponent<CastleManager>();
			}
			return m_instance;
		}
	}

	const string MapPathForm = "Map/Map_{0}";
	const float CameraAniTime = 1f;
	const float RoundGap = 120f;
	const float TeamGap = 25f;
	const float SlotGap = 12f;

	int m_nMapID = 0;
	GameObject m_MapObj;
	MapInfo m_MapInfo;
	float m_fCameraAniTime;
	Transform[] m_DefaultCameraTr;

	public int nowMapID { get { return m_nMapID; } }
	public bool isPlayAni { get { return m_fCameraAniTime > 0f; } }
	public MapTrapInfo trapInfo { get { return m_MapObj != null ? m_MapObj.GetComponentInChildren<MapTrapInfo>() : null; } }

	public bool isMapInfo()
	{
		return m_MapInfo != null;
	}

	public GameObject get_mapObj()
	{
		return m_MapObj;
	}

	public void LoadMap(int _mapID)
	{
		releaseMap();
		m_nMapID = _mapID;
		Object _res = Resources.Load(string.Format(MapPathForm, _mapID));
		m_MapObj = _res != null ? Instantiate(_res) as GameObject : null;
		if (m_MapObj == null)
			m_MapObj = new GameObject(string.Format(MapPathForm, _mapID));
		// kept under this object so a scene change does not take the map away
		m_MapObj.transform.parent = transform;
		MapInfo _info = m_MapObj.GetComponent<MapInfo>();
		if (_info == null)
			_info = m_MapObj.AddComponent<MapInfo>();
		LoadCompleteMap(_info);
	}

	/// <summary>Called by MapInfo.Awake, also for a map that came with a scene.</summary>
	public void LoadCompleteMap(MapInfo _info)
	{
		m_MapInfo = _info;
		if (m_MapObj == null && _info != null)
			m_MapObj = _info.gameObject;
		// FreeCompany waits in LoadMap (its update does nothing there) for its map to arrive.
		if (Main.instance != null && Main.instance.mainState == MainState.FreeCompany && FreeCompanyManager_2.instance.freeCompanyState == FreeCompanyState.LoadMap)
			FreeCompanyManager_2.instance.set_FreeCompanyState(FreeCompanyState.LoadUnit);
	}

	public void releaseMap()
	{
		m_fCameraAniTime = 0f;
		if (m_MapObj != null)
		{
			// the battle camera hangs on a map anchor; keep it when the map goes
			if (Camera.main != null && Camera.main.transform.IsChildOf(m_MapObj.transform))
				Camera.main.transform.parent = null;
			Destroy(m_MapObj);
		}
		m_MapObj = null;
		m_MapInfo = null;
		m_nMapID = 0;
	}

	void Update()
	{
		if (m_fCameraAniTime > 0f)
			m_fCameraAniTime -= Time.deltaTime;
	}

	#region camera
	public Transform MapCameraTrans(int _index)
	{
		if (m_MapInfo != null && m_MapInfo.m_CameraTr != null && _index >= 0 && _index < m_MapInfo.m_CameraTr.Length && m_MapInfo.m_CameraTr[_index] != null)
			return m_MapInfo.m_CameraTr[_index];
		if (m_DefaultCameraTr == null || m_DefaultCameraTr.Length == 0 || m_DefaultCameraTr[0] == null)
		{
			m_DefaultCameraTr = new Transform[4];
			for (int i = 0; i < m_DefaultCameraTr.Length; i++)
			{
				m_DefaultCameraTr[i] = new GameObject("MapCamera" + i).transform;
				m_DefaultCameraTr[i].parent = transform;
				m_DefaultCameraTr[i].position = new Vector3(0f, 80f, (i - 1) * RoundGap - 80f);
			}
		}
		return m_DefaultCameraTr[Mathf.Clamp(_index, 0, m_DefaultCameraTr.Length - 1)];
	}

	public void playGameCameraAni(BattleRound _round)
	{
		switch (_round)
		{
			case BattleRound.Round1: playGameCameraAni(CameraAni.Battle1); break;
			case BattleRound.Round2: playGameCameraAni(CameraAni.MoveBattle2); break;
			case BattleRound.Round3: playGameCameraAni(CameraAni.MoveBattle3); break;
			default: playGameCameraAni(CameraAni.Start); break;
		}
	}

	public void playGameCameraAni(CameraAni _ani)
	{
		if (m_MapInfo != null && m_MapInfo.m_MapCameraAnimation != null)
			m_MapInfo.m_MapCameraAnimation.Play(_ani.ToString());
		m_fCameraAniTime = CameraAniTime;
	}

	public Camera set_GuildBattleCamera()
	{
		GameObject _obj = new GameObject("GuildBattleCamera");
		Camera _camera = _obj.AddComponent<Camera>();
		GuildBattleMapInfo _info = m_MapObj != null ? m_MapObj.GetComponentInChildren<GuildBattleMapInfo>() : null;
		Transform _tr = _info != null ? _info.m_EnemyCameraTr : null;
		if (_tr == null)
			_tr = MapCameraTrans(GameData.MapCameraTransNo);
		_obj.transform.position = _tr.position;
		_obj.transform.rotation = _tr.rotation;
		return _camera;
	}
	#endregion

	public void blockObjOn(bool _bOn)
	{
		if (m_MapInfo != null && m_MapInfo.m_BlockObj != null)
			m_MapInfo.m_BlockObj.SetActive(_bOn);
	}

	#region positions
	MapPosData posData { get { return m_MapInfo != null ? m_MapInfo.m_posData : null; } }

	static bool has(Vector3[] _arr, int _index)
	{
		return _arr != null && _index >= 0 && _index < _arr.Length;
	}

	static float roundZ(BattleRound _round)
	{
		return ((int)_round - 1) * RoundGap;
	}

	static Vector3 slot(float _z, int _index, int _perRow)
	{
		int _col = _index % _perRow;
		int _row = _index / _perRow;
		return new Vector3((_col - (_perRow - 1) * 0.5f) * SlotGap, 0f, _z - _row * SlotGap);
	}

	public Vector3 getHeroStartPos(BattleRound _round, int _index)
	{
		MapPosData _data = posData;
		if (_data != null)
		{
			Vector3[] _arr = _round == BattleRound.Start ? _data.StartPos : _round == BattleRound.Round1 ? _data.Battle1Pos : _round == BattleRound.Round2 ? _data.Battle2Pos : _data.Battle3Pos;
			if (has(_arr, _index))
				return _arr[_index];
		}
		return slot(roundZ(_round) - TeamGap, _index, 5);
	}

	public Vector3 getMonsterStartPos(BattleRound _round, int _index)
	{
		MapPosData _data = posData;
		if (_data != null)
		{
			Vector3[] _arr = _round == BattleRound.Round1 ? _data.EnemyBattle1TimePos : _round == BattleRound.Round2 ? _data.EnemyBattle2TimePos : _data.EnemyBattle3TimePos;
			if (has(_arr, _index))
				return _arr[_index];
		}
		Vector3 _pos = slot(roundZ(_round) + TeamGap, _index, 5);
		_pos.z = roundZ(_round) + TeamGap + (_index / 5) * SlotGap;
		return _pos;
	}

	public Vector3 getHeroTowerPos(TeamType _team, int _index)
	{
		ThreeOnThreePosData _data = m_MapObj != null ? m_MapObj.GetComponentInChildren<ThreeOnThreePosData>() : null;
		if (_data != null)
		{
			Transform[] _arr = _team == TeamType.Hero ? _data.myTeamPos : _data.enemyTeamPos;
			if (_arr != null && _index >= 0 && _index < _arr.Length && _arr[_index] != null)
				return _arr[_index].position;
		}
		// Without the map's points: the main tower at the back of its side's lane, the two side
		// towers in front of it across the lane, so units meet them first. The home (blue) side
		// starts its units at the hero start points and puts its towers at the Monster points
		// (BattleManager.makeThreeBattleEnemy), so the Monster points are on the heroes' side.
		float _z = _team == TeamType.Hero ? RoundGap * 0.5f : -RoundGap * 0.5f;
		return new Vector3(_index == 0 ? 0f : (_index == 1 ? -10f : 10f), 0f, _index == 0 ? _z * 1.2f : _z * 0.8f);
	}

	public Vector3 get_RaidBossSpwanPos
	{
		get
		{
			if (m_MapInfo != null && m_MapInfo.m_raidBossTrans != null)
				return m_MapInfo.m_raidBossTrans.position;
			return getMonsterStartPos(BattleRound.Round1, 0);
		}
	}

	public Vector3 get_RoundCenterPos()
	{
		BattleRound _round = BattleManager.instance.battleRound;
		MapPosData _data = posData;
		int _r = Mathf.Clamp((int)_round - 1, 0, 2);
		if (_data != null && has(_data.EnemyBattlePivot, _r))
			return _data.EnemyBattlePivot[_r];
		return new Vector3(0f, 0f, roundZ((BattleRound)(_r + 1)));
	}

	public Quaternion get_RoundQuat()
	{
		MapPosData _data = posData;
		int _r = Mathf.Clamp((int)BattleManager.instance.battleRound - 1, 0, 2);
		if (_data != null && _data.EnemyBattleRot != null && _r < _data.EnemyBattleRot.Length)
			return _data.EnemyBattleRot[_r];
		return Quaternion.identity;
	}

	public bool isInRoundCollider(BattleRound _round, Vector3 _pos)
	{
		int _r = (int)_round - 1;
		if (m_MapInfo == null || m_MapInfo.m_roundCollider == null || _r < 0 || _r >= m_MapInfo.m_roundCollider.Length || m_MapInfo.m_roundCollider[_r] == null)
			return Mathf.Abs(_pos.z - roundZ(_round)) <= RoundGap * 0.5f;
		return m_MapInfo.m_roundCollider[_r].bounds.Contains(_pos);
	}
	#endregion
}
