using UnityEngine;

/// <summary>
/// Moves its object back and forth between two local positions, one way per _time seconds.
/// </summary>
public class MovePosition : MonoBehaviour
{
	Vector3 m_From;
	Vector3 m_To;
	float m_fTime = 1f;
	float m_fRun;

	public void set_Pos(Vector3 _from, Vector3 _to, float _time)
	{
		m_From = _from;
		m_To = _to;
		m_fTime = _time;
		m_fRun = 0f;
		transform.localPosition = _from;
	}

	void Update()
	{
		if (m_fTime <= 0f)
			return;
		m_fRun += Time.deltaTime;
		transform.localPosition = Vector3.Lerp(m_From, m_To, Mathf.PingPong(m_fRun / m_fTime, 1f));
	}
}
