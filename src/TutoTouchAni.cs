/*
 * Tutorial finger animation driven by Update. A flow call sets the mode and restarts the clock,
 * and each stroke repeats every Timer seconds until a new flow starts.
 */
using UnityEngine;

/// <summary>
/// The tutorial finger: taps in place (TouchFlow) or drags from one point to another again and
/// again (DragFlow), each stroke taking Timer seconds.
/// </summary>
public class TutoTouchAni : MonoBehaviour
{
	public float Timer = 1f;
	public Vector3 ScaleSize = Vector3.one;

	Vector3 m_From;
	Vector3 m_To;
	GameObject m_FromObj;
	GameObject m_ToObj;
	bool m_bDrag;
	bool m_bRun;
	float m_fRun;

	public void TouchFlow()
	{
		m_bDrag = false;
		m_bRun = true;
		m_fRun = 0f;
		transform.localScale = ScaleSize;
	}

	public void DragFlow()
	{
		m_bDrag = true;
		m_bRun = true;
		m_fRun = 0f;
		transform.localScale = ScaleSize;
	}

	public void Set_DragGameObject(GameObject _from, GameObject _to)
	{
		m_FromObj = _from;
		m_ToObj = _to;
		DragFlow();
	}

	public void Set_DragGameObjectToVector(GameObject _from, Vector3 _to)
	{
		m_FromObj = _from;
		m_ToObj = null;
		m_To = _to;
		DragFlow();
	}

	public void Set_DragGameObjectToVector2(Vector3 _from, Vector3 _to)
	{
		m_FromObj = null;
		m_ToObj = null;
		m_From = _from;
		m_To = _to;
		DragFlow();
	}

	void Update()
	{
		// A Timer of zero or less stops the animation, since the run time is divided by it.
		if (!m_bRun || Timer <= 0f)
			return;
		m_fRun += Time.deltaTime;
		float t = Mathf.Repeat(m_fRun / Timer, 1f);
		if (m_bDrag)
		{
			// Live objects are read each frame so the drag follows them if they move; a null
			// object falls back to the stored vector.
			Vector3 from = (m_FromObj != null) ? m_FromObj.transform.position : m_From;
			Vector3 to = (m_ToObj != null) ? m_ToObj.transform.position : m_To;
			transform.position = Vector3.Lerp(from, to, t);
		}
		else
		{
			// The tap squeezes to 80 percent at mid-stroke and returns to full size at each end.
			transform.localScale = ScaleSize * (1f - 0.2f * Mathf.Sin(t * Mathf.PI));
		}
	}
}
