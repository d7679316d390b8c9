using UnityEngine;

/// <summary>
/// The tutorial's drag arrow from a unit (or a point) to a point (or a unit): it keeps its two ends
/// and stretches between them.
/// </summary>
public class TutoLine : MonoBehaviour
{
	GameObject m_StartObj;
	GameObject m_EndObj;
	Vector3 m_vStart;
	Vector3 m_vEnd;

	public void SetStart( GameObject _obj )
	{
		m_StartObj = _obj;
		gameObject.SetActive( true );
	}

	// A fixed start point; _bActive says whether the line shows.
	public void SetStart( Vector3 _pos, bool _bActive )
	{
		m_StartObj = null;
		m_vStart = _pos;
		gameObject.SetActive( _bActive );
	}

	public void SetEnd( Vector3 _pos )
	{
		m_EndObj = null;
		m_vEnd = _pos;
	}

	public void SetEnd( GameObject _obj )
	{
		m_EndObj = _obj;
	}

	void LateUpdate()
	{
		Vector3 start = m_StartObj != null ? m_StartObj.transform.position : m_vStart;
		Vector3 end = m_EndObj != null ? m_EndObj.transform.position : m_vEnd;
		transform.position = ( start + end ) * 0.5f;
		Vector3 dir = end - start;
		if( dir.sqrMagnitude > 0f )
			transform.rotation = Quaternion.LookRotation( dir );
		transform.localScale = new Vector3( 1f, 1f, dir.magnitude );
	}
}
