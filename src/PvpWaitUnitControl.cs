/*
 * Shows a waiting unit's icon and a countdown equal to its wait time minus the given runtime,
 * clamped at zero, so 20 and 14 show 6. setUnit releases any earlier icon first, and a null unit
 * hides the text.
 */
using UnityEngine;

public class PvpWaitUnitControl : MonoBehaviour
{
	public tk2dTextMesh m_timeText;
	private Unit_IconObj m_unitIcon;
	private int m_time;
	private int m_nSec;
	public void setUnit(UnitData _pUnit, int _nSec)
	{
		release();
		if(_pUnit != null)
		{
			m_unitIcon = UIManager.instance.MakeUnitIconObj(transform, Vector3.zero);
			m_unitIcon.set_UnitData(_pUnit.unitTableData);
			m_nSec = _nSec;
		}
		else
		{
			m_timeText.gameObject.SetActive(false);
		}
	}
	
	public void setTime(int _runTime)
	{
		if(m_time != m_nSec - _runTime)
		{
			m_time = m_nSec - _runTime;
			if(m_time < 0)
			{
				m_time = 0;
			}
			m_timeText.text = m_time.ToString();
		}
	}
	
	public void release()
	{
		if(m_unitIcon != null)
		{
			m_unitIcon.Release();
		}
		m_unitIcon = null;
	}
}
