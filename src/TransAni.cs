/*
 * Drives one local position, scale or rotation tween on the object held by a Trans. The static
 * helpers fetch the matching instance from TransManager, set arms it, and update (called with a
 * time step) runs the delay, start, easing and end in turn. The start value is taken when the
 * delay ends, not when set is called, so any move made during the delay becomes the start point.
 */
using UnityEngine;

/// <summary>
/// One tween: from the current value to the target over a time, after a delay, with an easing.
/// The start delegate runs when the delay is over, the update delegate every step, the end
/// delegate once at the target. A new set replaces the running one.
/// </summary>
public class TransAni
{
	public enum Kind { Position, Scale, Rotate }

	Trans m_Trans;
	Kind m_Kind;

	Vector3 m_From;
	Vector3 m_To;
	float m_fTime;
	float m_fDelay;
	float m_fRun;
	bool m_bRun;
	bool m_bStarted;
	EasingFunction m_Ease;
	TransDelegate m_StartDel;
	TransDelegate m_UpdateDel;
	TransDelegate m_EndDel;

	public TransAni(Trans _trans, Kind _kind)
	{
		m_Trans = _trans;
		m_Kind = _kind;
	}

	public static TransAni position(GameObject _obj) { return TransManager.instance.Get(_obj, true).position; }
	public static TransAni Scale(GameObject _obj) { return TransManager.instance.Get(_obj, true).Scale; }
	public static TransAni Rotate(GameObject _obj) { return TransManager.instance.Get(_obj, true).Rotation; }

	public bool isRun { get { return m_bRun; } }

	/// <summary>
	/// Stops the tween and drops its delegates without touching the object's transform.
	/// </summary>
	public TransAni Init()
	{
		m_bRun = false;
		m_StartDel = m_UpdateDel = m_EndDel = null;
		return this;
	}

	public TransAni set(Vector3 _to, float _time) { return set(_to, _time, 0f, null, null, null, null); }
	public TransAni set(Vector3 _to, float _time, EasingFunction _ease) { return set(_to, _time, 0f, _ease, null, null, null); }
	public TransAni set(Vector3 _to, float _time, EasingFunction _ease, float _delay) { return set(_to, _time, _delay, _ease, null, null, null); }
	public TransAni set(Vector3 _to, float _time, float _delay, EasingFunction _ease) { return set(_to, _time, _delay, _ease, null, null, null); }
	public TransAni set(Vector3 _to, float _time, TransDelegate _endDel) { return set(_to, _time, 0f, null, null, null, _endDel); }

	public TransAni set(Vector3 _to, float _time, float _delay, EasingFunction _ease, TransDelegate _startDel, TransDelegate _updateDel, TransDelegate _endDel)
	{
		m_To = _to;
		m_fTime = _time;
		m_fDelay = _delay;
		m_fRun = 0f;
		m_Ease = (_ease != null) ? _ease : TransType.linear;
		m_StartDel = _startDel;
		m_UpdateDel = _updateDel;
		m_EndDel = _endDel;
		m_bStarted = false;
		m_bRun = true;
		return this;
	}

	Vector3 value
	{
		get
		{
			Transform tr = m_Trans.Obj.transform;
			switch (m_Kind)
			{
			case Kind.Position:	return tr.localPosition;
			case Kind.Scale:	return tr.localScale;
			default:			return tr.localEulerAngles;
			}
		}
		set
		{
			Transform tr = m_Trans.Obj.transform;
			switch (m_Kind)
			{
			case Kind.Position:	tr.localPosition = value; break;
			case Kind.Scale:	tr.localScale = value; break;
			default:			tr.localEulerAngles = value; break;
			}
		}
	}

	public void update(float _dt)
	{
		// A destroyed or missing object freezes the tween without calling any delegate.
		if (!m_bRun || m_Trans.Obj == null)
			return;

		if (m_fDelay > 0f)
		{
			m_fDelay -= _dt;
			if (m_fDelay > 0f)
				return;
		}
		if (!m_bStarted)
		{
			m_bStarted = true;
			m_From = value;
			// Rotation starts are rewritten near the target. For example, going from 350 to 10
			// degrees, the start becomes -10, so the turn is 20 degrees rather than 340.
			if (m_Kind == Kind.Rotate)
				m_From = nearAngles(m_From, m_To);
			if (m_StartDel != null)
				m_StartDel(m_Trans);
		}

		m_fRun += _dt;
		// A zero or negative time jumps straight to t = 1 in one step. Otherwise, for example, a
		// time of 0.5 with 0.2 already run gives t = 0.4.
		float t = (m_fTime > 0f) ? Mathf.Clamp01(m_fRun / m_fTime) : 1f;
		value = new Vector3(m_Ease(m_From.x, m_To.x, t), m_Ease(m_From.y, m_To.y, t), m_Ease(m_From.z, m_To.z, t));
		if (m_UpdateDel != null)
			m_UpdateDel(m_Trans);

		if (t >= 1f)
		{
			// Writing the exact target last means rounding in the easing cannot leave the value
			// slightly off.
			value = m_To;
			m_bRun = false;
			// The end delegate is cleared before it runs, so it fires only once, and it may call
			// set again to chain a new tween.
			TransDelegate end = m_EndDel;
			m_EndDel = null;
			if (end != null)
				end(m_Trans);
		}
	}

	// Euler angles come back in 0..360; each is moved within 180 of the target so the turn is short.
	static Vector3 nearAngles(Vector3 _from, Vector3 _to)
	{
		return new Vector3(_to.x + Mathf.DeltaAngle(_to.x, _from.x), _to.y + Mathf.DeltaAngle(_to.y, _from.y), _to.z + Mathf.DeltaAngle(_to.z, _from.z));
	}
}
