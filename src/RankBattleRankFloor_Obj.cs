/*
 * Fills one row of a rank tier list from a string array: element 0 names the rank mark prefab
 * loaded from Resources, elements 1 and 2 are the tier and distribution texts.
 */
using UnityEngine;

public class RankBattleRankFloor_Obj : MonoBehaviour 
{
	public Transform	m_RankTrans;
	public TextMesh		m_RankFloor;
	public TextMesh		m_Distribution;
	public GameObject	m_BackLite;
	
	public void set_Data(string[] _data, bool _lite)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + _data[0])) as GameObject;
		obj.transform.parent = m_RankTrans;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one * 0.4f;
		
		m_RankFloor.text = _data[1];
		m_Distribution.text = _data[2];
		
		m_BackLite.SetActive ( _lite );
	}
}
