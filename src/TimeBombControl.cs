using UnityEngine;

/// <summary>
/// Count-down mark over a unit hit by a time bomb; shows the whole seconds left.
/// </summary>
public class TimeBombControl : MonoBehaviour
{
	public tk2dTextMesh m_TimeText;

	int m_nShowTime = -1;

	public void setTime(float _time)
	{
		int _sec = Mathf.CeilToInt(Mathf.Max(0f, _time));
		if (_sec == m_nShowTime)
			return;
		m_nShowTime = _sec;
		if (m_TimeText != null)
			m_TimeText.text = _sec.ToString();
	}
}
