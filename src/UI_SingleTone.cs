using UnityEngine;

/// <summary>
/// A MonoBehaviour singleton that makes its own GameObject (kept across scenes) on first use.
/// </summary>
public class UI_SingleTone<T> : MonoBehaviour where T : MonoBehaviour
{
	static T m_Instance;

	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
				if (m_Instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					m_Instance = obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
				}
			}
			return m_Instance;
		}
	}
}
