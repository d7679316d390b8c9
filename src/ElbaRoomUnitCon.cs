/*
 * Loads and places the monster units shown inside one room. set_ElbaUnit stores the unit list and
 * parent transform. load_ElbaUnit then starts a coroutine that requests one unit asset per frame
 * from AssetManager. Each finished load calls unitLoadComDel, which spawns the GUI unit at a
 * random spot with its own depth and attaches a UIUnit_ElbaControl. Requested names are kept so
 * Release can free them, and set_DieAll and reset_Ani walk the controller list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ElbaRoomUnitCon : MonoBehaviour
{
	/// <summary>
	/// Horizontal range for spawn positions; the same bounds are passed to each unit's control.
	/// </summary>
	private const float m_MinX  = -185f;
	private const float m_MaxX  =	185f;
	private const float m_MinY  = -120f;
	private const float m_MaxY  = -120f;
	/// <summary>
	/// Depth step per unit: unit n sits at addZ*(n+1), so the first is at -100 and the second at
	/// -200.
	/// </summary>
	private const float addZ	= -100f;

	private List<string> m_AssetNameList = new List<string>();

	/// <summary>
	/// Turns true once the coroutine has issued every request, not when the assets have arrived.
	/// </summary>
	private	bool		 m_bLoadCom;
	public	bool bLoadCom
	{
		get { return m_bLoadCom; }
	}

	/// <summary>
	/// Index of the next unit to request. Because it is a field, a repeated load_ElbaUnit resumes
	/// after the units already requested instead of starting over.
	/// </summary>
	private	int			 m_nLoadCnt;

	private bool		 m_bLock;
	private List<UnitData> m_ElbaUnitList;
	public List<UnitData> elbaUnitList
	{
		get { return m_ElbaUnitList; }
	}

	private Transform	 m_UnitTr;

	private List<GameObject>		 m_UnitObjList = new List<GameObject>();
	public List<GameObject> unitObjList
	{
		get { return m_UnitObjList; }
	}

	private List<UIUnit_ElbaControl> m_UIUnit_ElbaControlList = new List<UIUnit_ElbaControl>();
	public List<UIUnit_ElbaControl> uiUnitElbaConList
	{
		get { return m_UIUnit_ElbaControlList; }
	}

	public void set_DieAll()
	{
		for (int i = 0; i < uiUnitElbaConList.Count; i++) {
			if (uiUnitElbaConList[i] != null) {
				uiUnitElbaConList[i].set_Die();
			}
		}
	}
	public void set_ElbaUnit(List<UnitData> _elbaUnitList, Transform _tr)
	{
		m_ElbaUnitList = _elbaUnitList;
		m_UnitTr = _tr;
	}

	public void reset_Ani()
	{
		for (int i = 0; i < uiUnitElbaConList.Count; i++) {
			if (uiUnitElbaConList[i] != null) {
				uiUnitElbaConList[i].set_AllRandState();
			}
		}
	}

	public void load_ElbaUnit(bool _bNowBattle)
	{
		StartCoroutine(make_UIUnit(elbaUnitList, _bNowBattle));
	}

	IEnumerator make_UIUnit(List<UnitData> _elbaUnitList, bool _bNowBattle)
	{
		if (_elbaUnitList != null) {
			while (_elbaUnitList.Count > m_nLoadCnt) {
				if (_bNowBattle) {
					// During the current floor's battle, a unit whose matching battle entry has hp
					// at or below zero is skipped, so defeated monsters don't reappear; the index
					// still advances.
					if (ElbaManager.instance.monElbaUnitDataList != null && ElbaManager.instance.monElbaUnitDataList.Count > m_nLoadCnt && ElbaManager.instance.monElbaUnitDataList[m_nLoadCnt].hpPer <= 0f) {
					}
					else {
						m_AssetNameList.Add(_elbaUnitList[m_nLoadCnt].assetID.ToString());
						AssetManager.instance.LoadUnit(m_AssetNameList[m_AssetNameList.Count - 1], unitLoadComDel);
					}
				}
				else {
					m_AssetNameList.Add(_elbaUnitList[m_nLoadCnt].assetID.ToString());
					AssetManager.instance.LoadUnit(m_AssetNameList[m_nLoadCnt], unitLoadComDel);
				}

				m_nLoadCnt += 1;
				// Waits one frame between requests, which spreads the loads over several frames.
				yield return null;
			}
		}

		m_bLoadCom = true;
	}

	private Vector3 get_Pos(int _index)
	{
		float randX = UnityEngine.Random.Range(m_MinX, m_MaxX);
		float randY = UnityEngine.Random.Range(m_MinY, m_MaxY);
		float addZ1 = addZ * _index + addZ;

		return new Vector3(randX, randY , addZ1 );
	}

	void unitLoadComDel(string _name)
	{
		UnityEngine.Object asset = AssetManager.instance.getAssetPrefab(_name);
		// A missing prefab is dropped without a unit, so fewer units may appear than were
		// requested.
		if (asset == null) { return; }

		// The position index is the count spawned so far, so depth follows load completion order
		// rather than list order.
		GameObject obj = UnitManager.instance.make_GUIUnit(_name, get_Pos(unitObjList.Count), new Vector3(0, 180, 0), m_UnitTr, TextData.GUILayer, false, SkinQuality.Bone1);
		unitObjList.Add(obj);
		obj.transform.localScale = Vector3.one * 70f;

		UIUnit_ElbaControl elbaUnit = obj.AddComponent<UIUnit_ElbaControl>();
		elbaUnit.set_UIElbaUnit(obj, m_MinX, m_MaxX, false);
		uiUnitElbaConList.Add(elbaUnit);
	}

	public void Release()
	{
		// Releases every requested name, whether or not its load produced a unit.
		for (int i = 0; i < m_AssetNameList.Count; ++i) {
			AssetManager.instance.ReleaseAsset(m_AssetNameList[i]);
		}
	}
}
