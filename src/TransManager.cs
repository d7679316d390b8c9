using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tweens (Trans) of all objects each frame; an object's entry goes when its object is
/// destroyed or all its tweens are done.
/// </summary>
public class TransManager : MonoBehaviour
{
	static TransManager m_Instance;
	public static TransManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = new GameObject("TransManager");
				m_Instance = obj.AddComponent<TransManager>();
				DontDestroyOnLoad(obj);
			}
			return m_Instance;
		}
	}

	Dictionary<GameObject, Trans> m_TransDic = new Dictionary<GameObject, Trans>();
	List<GameObject> m_RemoveList = new List<GameObject>();

	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this;
	}

	/// <summary>
	/// The tweens of _obj; made on first use.
	/// </summary>
	public Trans Get(GameObject _obj, bool _bMake = true)
	{
		Trans tr;
		if (!m_TransDic.TryGetValue(_obj, out tr))
		{
			tr = new Trans(_obj);
			m_TransDic.Add(_obj, tr);
		}
		return tr;
	}

	void Update()
	{
		List<Trans> list = new List<Trans>(m_TransDic.Values);
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].Obj != null)
				list[i].update(Time.deltaTime);
		}
		foreach (KeyValuePair<GameObject, Trans> pair in m_TransDic)
		{
			if (pair.Key == null || !pair.Value.isRun)
				m_RemoveList.Add(pair.Key);
		}
		for (int i = 0; i < m_RemoveList.Count; ++i)
			m_TransDic.Remove(m_RemoveList[i]);
		m_RemoveList.Clear();
	}
}
