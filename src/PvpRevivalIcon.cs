/*
 * Counts down a unit's revival time during battle and refreshes the text every 0.2 seconds. The
 * icon destroys itself when time runs out, the unit is gone or the unit is alive again.
 */
using UnityEngine;

public class PvpRevivalIcon : MonoBehaviour
{
	public tk2dTextMesh m_timeText;
	private float m_nRevivalCool;
	private float m_nUpdate;
	private ComponentController m_pCon;
	public void setUnit(ComponentController _pCon, int _nCool)
	{
		m_nRevivalCool = _nCool;
		m_pCon = _pCon;
	}
	
	void Update()
	{
		if (BattleManager.instance.isBattleState() && m_nRevivalCool > 0)
		{
			m_nRevivalCool -= Time.deltaTime;
			m_nUpdate -= Time.deltaTime;
			if(m_nUpdate <= 0f)
			{
				m_timeText.text = ((int)m_nRevivalCool).ToString();
				m_nUpdate = 0.2f;
			}
			if (m_nRevivalCool <= 0f || m_pCon == null || m_pCon.check_UnitLive() == true)
			{
				Destroy(gameObject);
			}
		}
	}
	
}
