/*
 * Loads unit models for the lobby, given as unit IDs, or for Elba, given as UnitData. A coroutine
 * issues one load request per frame. Each load callback spawns a GUI unit at a random x between
 * -185 and 185, scales it and attaches a UIUnit_ElbaControl that later drives its animation and
 * death. Release destroys the spawned units, releases the requested assets and resets the counter
 * so that loading can start again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyRoomUnitCon : MonoBehaviour {
	const float m_MinX = -185.0f;
	const float m_MaxX = 185.0f;
	const float m_MinY = 0.0f;
	const float m_MaxY = 0.0f;

	/// <summary>
	/// Depth per spawned unit is -100 times (index + 1). Index 0 gets z -100 and index 2 gets z
	/// -300.
	/// </summary>
	const float addZ = -100.0f;
	
	bool m_bLoadCom = false;
	public bool bLoadCom{
		get{ return m_bLoadCom; }
	}
	/// <summary>
	/// This counter is shared by both coroutines and is reset only by Release.
	/// </summary>
	int m_nLoadCnt = 0;

	bool m_bLock = false;

	List<string> m_AssetNameList = new List<string>();

	List<UnitData> m_ElbaUnitList;
	public List<UnitData> elbaUnitList{
		get{ return m_ElbaUnitList; }
	}
	List<UnityEngine.GameObject> m_UnitObjList = new List<UnityEngine.GameObject>();
	public List<UnityEngine.GameObject> unitObjList{ 
		get{ return m_UnitObjList; } 
	}
	List<UIUnit_ElbaControl> m_UIUnit_ElbaControlList = new List<UIUnit_ElbaControl>();
	public List<UIUnit_ElbaControl> uiUnitElbaConList{
		get{ return m_UIUnit_ElbaControlList; }
	}
	List<int> m_LobbyUnitList;
	public List<int> lobbyUnitList{ 
		get{ return m_LobbyUnitList; } 
	}

	Transform m_UnitTr;

	public void set_DieAll(){
		for(int i=0;i<uiUnitElbaConList.Count;i++){
			if(null != uiUnitElbaConList[i]){
				uiUnitElbaConList[i].set_Die();
			}
		}
	}

	public void set_LobbyUnit(List<int> _lobbyUnitList, Transform _tr)
	{
		m_LobbyUnitList = _lobbyUnitList;
		m_UnitTr = _tr;

		Load_LobbyUnit();
	}
	/// <summary>
	/// This only stores the data. load_ElbaUnit must be called afterwards to start loading.
	/// </summary>
	public void set_ElbaUnit(List<UnitData> _elbaUnitList, Transform _tr){
		m_ElbaUnitList = _elbaUnitList;
		m_UnitTr = _tr;
	}

	public void reset_Ani(){
		for(int i=0;i<uiUnitElbaConList.Count;i++){
			if(null != uiUnitElbaConList[i]){
				uiUnitElbaConList[i].set_AllRandState();
			}
		}
	}

	// 로비 씬 전용
	public void Load_LobbyUnit(){
		StartCoroutine( make_UIUnit(lobbyUnitList) );
	}	
	// 엘바 전용
	public void load_ElbaUnit(){
		StartCoroutine( make_UIUnit(elbaUnitList) );
	}

	IEnumerator make_UIUnit(List<int> _lobbyUnitList)
	{
		if (null != _lobbyUnitList)
		{
			while(_lobbyUnitList.Count > m_nLoadCnt)
			{
				// An ID of 0 marks an empty slot. It is skipped without a load but still takes one
				// frame.
				if (_lobbyUnitList[m_nLoadCnt] == 0)
				{
					m_nLoadCnt++;
				}
				else
				{
					m_AssetNameList.Add(UserMain.instance.get_UnitData(_lobbyUnitList[m_nLoadCnt]).assetID.ToString());
					AssetManager.instance.LoadUnit(m_AssetNameList[m_AssetNameList.Count - 1], unitLoadComDel);
					m_nLoadCnt++;
				}
				yield return null;
			}
		}

        // This is set once every request has been issued. Load callbacks may still be pending at
        // that point.
        m_bLoadCom = true;
    }

    // 엘바 전용
    IEnumerator make_UIUnit(List<UnitData> _elbaUnitList)
    {
        if (null != _elbaUnitList)
        {
            while (_elbaUnitList.Count > m_nLoadCnt)
            {
                m_AssetNameList.Add(_elbaUnitList[m_nLoadCnt].assetID.ToString());
                AssetManager.instance.LoadUnit(m_AssetNameList[m_nLoadCnt], unitLoadComDel);
                m_nLoadCnt++;
                yield return null;
            }
        }

		m_bLoadCom = true;
	}
	
	Vector3 get_Pos(int _index)
	{
		float _x = Random.Range(m_MinX,m_MaxX);
		float _y = Random.Range(m_MinY,m_MaxY);

		float _z = addZ * _index + addZ;

		Vector3 _pos = new Vector3(_x,_y,_z);

		return _pos;
	}

	void unitLoadComDel(string _name)
	{
		Object _obj = AssetManager.instance.getAssetPrefab(_name);
		// When no prefab is found, the asset is released and no unit is created.
		if (_obj == null)
		{
			AssetManager.instance.ReleaseAsset(_name);
			return;
		}
		GameObject _gameObj = UnitManager.instance.make_GUIUnit(
			_name, get_Pos(unitObjList.Count),
			new Vector3(0, 0, 0), m_UnitTr, TextData.GUILayer, false, SkinQuality.Bone1);
		unitObjList.Add(_gameObj);
		_gameObj.transform.localScale = Vector3.one * 58.0f;

		UIUnit_ElbaControl _UIUnit_ElbaCon = _gameObj.AddComponent<UIUnit_ElbaControl>();
		_UIUnit_ElbaCon.set_UIElbaUnit(_gameObj, m_MinX, m_MaxX, true);
		uiUnitElbaConList.Add(_UIUnit_ElbaCon);
	}

    public void Release()
    {
        for(int i=0; i<unitObjList.Count; i++)
        {
            Destroy( unitObjList[i].gameObject );
        }
        for(int i=0; i<m_AssetNameList.Count; i++)
        {
            AssetManager.instance.ReleaseAsset( m_AssetNameList[i] );
        }

        unitObjList.Clear();
        m_AssetNameList.Clear();

        // The counter is reset so that the next make_UIUnit starts again from entry 0.
        m_nLoadCnt = 0;
        m_bLoadCom = false;
    }
}
