using UnityEngine;

/// <summary>
/// Bobs its object up and down on a sine around where it started; a negative Frequency runs it
/// the other way round.
/// </summary>
public class MoveYSin : MonoBehaviour
{
	public float Frequency = 5f;
	public float Amplitude = 3f;

	Vector3 m_StartPos;
	float m_fRun;

	void Start()
	{
		m_StartPos = transform.localPosition;
	}

	void Update()
	{
		m_fRun += Time.deltaTime;
		transform.localPosition = m_StartPos + new Vector3(0f, Mathf.Sin(m_fRun * Frequency) * Amplitude, 0f);
	}
}
