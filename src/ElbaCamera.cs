/*
 * Vertical drag-scrolling camera for a floor-based view, with inertia and animated floor jumps.
 * init assigns m_Trans, sets the zoom from the aspect ratio and computes the Y bounds. Update
 * first eases toward a requested floor, then follows a drag started on the left half of the screen
 * when unlocked, with no popup and its parent UI current. After release the last delta decays.
 * check_MoveMinMax pins X and clamps Y on every position.
 */
using UnityEngine;

public class ElbaCamera : MonoBehaviour 
{
	bool bLock
	{
		set { m_bLock = value; }
		get { return m_bLock; }
	}
	bool bInputMouse
	{
		set { m_bInputMouse = value; }
		get { return m_bInputMouse; }
	}
	Vector3 vTouchBeganPos
	{
		set { m_vTouchBeganPos = value; }
		get { return m_vTouchBeganPos; }
	}
	Vector3 vTouchMovePos
	{
		set { m_vTouchMovePos = value; }
		get { return m_vTouchMovePos; }
	}
	Vector3 vMoveDeltaPos
	{
		set { m_vMoveDeltaPos = value; }
		get { return m_vMoveDeltaPos; }
	}
	public float fMoveLen
	{
		set { m_fMoveLen = value; }
		get { return m_fMoveLen; }
	}
	Vector3 vTargetPos
	{
		set { m_vTargetPos = value; }
		get { return m_vTargetPos; }
	}
	float fScreenWid
	{
		set { m_fScreenWid = value; }
		get { return m_fScreenWid; }
	}
	float fScreenHei
	{
		set { m_fScreenHei = value; }
		get { return m_fScreenHei; }
	}
	float moveScale
	{
		set { m_fMoveScale = value; }
		get { return m_fMoveScale; }
	}
	float fOriScreenWid
	{
		get { return m_fOriScreenWid; }
	}
	float fOriScreenHei
	{
		get { return m_fOriScreenHei; }
	}


	
	float minY
	{
		get { return m_fMinY; }
	}
	float maxY
	{
		get { return m_fMaxY; }
	}
	float scale
	{
		get { return m_fScale; }
	}

	bool bMoveTarget
	{
		set { m_bMoveTarget = value; }
		get { return m_bMoveTarget; }
	}
	float autoMoveSpeed
	{
		get { return m_fAutoMoveSpeed; }
	}
	/// <summary>
	/// X never changes, so the camera only scrolls vertically.
	/// </summary>
	const float DefaultXpos = 375f;

	public tk2dCamera m_Camera;

	Transform m_Trans;
	bool m_bLock;
	bool m_bInputMouse;
	bool m_bMoveTarget;
	Vector3 m_vTargetPos;
	Vector3 m_vTouchBeganPos;
	Vector3 m_vTouchMovePos;
	Vector3 m_vMoveDeltaPos;
	float m_fMoveLen;
	float m_fAutoMoveSpeed = 5f;


	float m_fScreenWid = 640f;
	float m_fScreenHei = 1024f;
	float m_fOriScreenWid = 640f;
	float m_fOriScreenHei = 1024f;
	float m_fMaxY;
	float m_fMinY;
	float m_fMoveScale = 1f;
	float m_fScale = 1f;

	UIBase m_ParentUIBase;

	public void init(float _maxHei, float _scale, bool _bMax)
	{
		m_Trans = transform;
		m_ParentUIBase = m_Trans.parent.GetComponent<UIBase>();
		bLock = false;

		fScreenWid = Screen.width;
		fScreenHei = Screen.height;

		m_fScale = _scale;
		m_fOriScreenWid *= scale;
		m_fOriScreenHei *= scale;


		
		m_Camera.ZoomFactor = 1.15f;
		float ratio = fScreenWid / fScreenHei;

		// Narrower screens such as 4:3 (ratio 1.33) zoom 0.97 instead of 1.15; moveScale copies
		// the zoom so drag deltas are divided by it.
		if (ratio < 1.6f) {
			m_Camera.ZoomFactor = 0.97f;
		}



		// E.g. _maxHei 3000 at scale 1 gives min 512 and max 2488, or 2711 with _bMax; if max
		// falls below min, the range collapses to min.
		m_fMinY = m_fOriScreenHei / 2;
		m_fMaxY = _maxHei - m_fOriScreenHei / 2;
		if (_bMax) m_fMaxY += 223f;
		moveScale = m_Camera.ZoomFactor;

		if (m_fMaxY < m_fMinY)
		{ 
			m_fMaxY = m_fMinY;
		}
	}

	public float get_ScreenHei()
	{
		return m_fScreenHei;
	}

	void Update () 
	{
		if (TutoManager.instance.IsPlay) return;

		if (bMoveTarget)
		{
			// Eases a fraction deltaTime*5 per frame and stops within 0.5 units; a new press
			// cancels it.
			m_Trans.position = Vector3.Lerp(m_Trans.position, vTargetPos, Time.deltaTime * autoMoveSpeed);
			if (Vector3.Distance(m_Trans.position, vTargetPos) < 0.5f)
			{
				bMoveTarget = false;
			}
		}

		// Handled before the guards so a drag released over a popup or the right half still ends.
		if (Input.GetMouseButtonUp(0))
		{
			m_bInputMouse = false;
		}

		// lock 상태면 return
		// 팝업이나 UI가 있으면 터치되도록 return
		if (bLock || PopUpManager.instance.get_PopNum() > 0 || UIManager.instance.NowUiBase() != m_ParentUIBase)
		{
			return;
		}

		if (Screen.width / 2 <= Input.mousePosition.x)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			bMoveTarget = false;
			m_bInputMouse = true;
			fMoveLen = 0;
			m_tmpVector = Input.mousePosition;
			m_tmpVector.z = m_Camera.transform.position.z;
			vTouchBeganPos = m_tmpVector;
			vTouchMovePos = vTouchBeganPos;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			m_bInputMouse = false;
		}

		if (m_bInputMouse)
		{
			m_tmpVector = Input.mousePosition;
			m_tmpVector.z = m_Camera.transform.position.z;
			vTouchMovePos = m_tmpVector;
			// Drag delta divided by zoom: a 23-pixel drag at zoom 1.15 moves the camera 20 units
			// in the opposite direction.
			vMoveDeltaPos = (vTouchBeganPos - vTouchMovePos) / moveScale;
			m_Trans.position += vMoveDeltaPos;
			m_Trans.position = check_MoveMinMax(m_Trans.position);
			// Total distance dragged since the press, exposed through fMoveLen.
			fMoveLen += Vector3.Distance(vTouchBeganPos, vTouchMovePos);

			vTouchBeganPos = vTouchMovePos;
		}
		else
		{
			// Inertia: the last delta shrinks toward zero each frame.
			vMoveDeltaPos = Vector3.Lerp(vMoveDeltaPos, Vector3.zero, Time.deltaTime * 5);
			m_Trans.position += vMoveDeltaPos;
			m_Trans.position = check_MoveMinMax(m_Trans.position);
		}
	}

	Vector3 check_MoveMinMax(Vector3 _pos)
	{
		_pos.x = DefaultXpos;
		if (_pos.y < minY)
		{
			_pos.y = minY;
		}
		else if (_pos.y > maxY)
		{
			_pos.y = maxY;
		}

		return _pos;
	}

	void set_TargetFloorMove(int _floor)
	{
		bMoveTarget = true;
		m_tmpVector.x = DefaultXpos;

		// Floor 3 targets y = 3 * 317 - 52.5 = 898.5, then clamped.
		m_tmpVector.y = _floor * 317f - 52.5f;
		m_tmpVector.z = -1000f;
		vTargetPos = check_MoveMinMax(m_tmpVector);

	}

	/// <summary>
	/// Places the camera directly, without clamping.
	/// </summary>
	public void set_PosY(float _y)
	{
		m_tmpVector.x = DefaultXpos;
		m_tmpVector.y = _y;
		m_tmpVector.z = -1000f;
		m_Trans.position = m_tmpVector;
	}

	public void set_Floor(int _floor, bool _bMove)
	{
		if (_bMove)
		{
			set_TargetFloorMove( _floor);
		}
		else
		{
			m_tmpVector.x = DefaultXpos;
			m_tmpVector.y =  _floor * 317f - 52.5f;
			m_tmpVector.z = -1000f;
			// Skipped before init has assigned m_Trans.
			if (m_Trans != null)
				m_Trans.position = check_MoveMinMax(m_tmpVector);
		}
	}

	public void set_Lock(bool _bLock)
	{
		bLock = _bLock;
	}

	Vector3 m_tmpVector;
}
