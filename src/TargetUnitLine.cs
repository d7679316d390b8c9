/*
 * Draws a line from a controlled unit to a target unit or point, with start and end markers. The
 * set_LineRender overloads store the mode, units and color and all pass through the four-argument
 * version. Update then follows the units each frame and switches to None when the unit dies, a
 * Target-mode target dies or a Move-mode unit leaves hero control.
 */
using UnityEngine;

public class TargetUnitLine : MonoBehaviour
{
	public LineRenderer lineRender;
	public GameObject m_pStartObj;
	public GameObject m_pEndObj;
	public GameObject m_pEndEnemyObj;
	private Transform m_pStartTrans;
	private Transform m_pEndTrans;
	private Transform m_pEndEnemyTrans;
	ComponentController targetCon;
	ComponentController myCon;
	Transform targetCharTr;
	
	bool bShow;
	TargetLineMode m_mode;
	
	private Vector3 m_targetPos;
	
	void Start()
	{
		m_pStartTrans = m_pStartObj.transform;
		m_pEndTrans = m_pEndObj.transform;
		m_pEndEnemyTrans = m_pEndEnemyObj.transform;
	}
	
	void Update()
	{
		if(bShow)
		{
			if(myCon == null || !myCon.check_UnitLive())
			{
				// Switching to None disables the line renderer, which ends the line.
				set_LineRender(TargetLineMode.None, myCon);
				return;
			}
			m_pStartTrans.position = myCon.get_Pos();
			switch(m_mode)
			{
			case TargetLineMode.Move: //Line 없애는곳.
				if(myCon.get_AIState() != AIState.ControlHero)
				{
					set_LineRender(TargetLineMode.None, myCon);
					return;
				}
				break;
			case TargetLineMode.Target:
				if(targetCon == null || !targetCon.check_UnitLive())
				{
					set_LineRender(TargetLineMode.None, myCon);
					return;
				}
				m_targetPos = targetCon.get_Pos();
				break;
			case TargetLineMode.MoveLine:
				if(targetCon != null && targetCon.check_UnitLive())
				{
					// MoveLine follows a live target's character transform when there is one;
					// otherwise it keeps the last point it was given.
					m_targetPos = (targetCharTr != null) ? targetCharTr.position : targetCon.get_Pos();
				}
				break;
			}
			
			if((m_mode == TargetLineMode.Move || m_mode == TargetLineMode.Target || m_mode == TargetLineMode.MoveLine))
			{
				lineRender.SetPosition(0, myCon.get_Pos());
				lineRender.SetPosition(1, m_targetPos);
				
				m_pEndTrans.position = m_targetPos;
				m_pEndEnemyTrans.position = m_targetPos;
			}
		}
	}
	
	private void set_Show(bool _bShow, Color color)
	{
		bShow = _bShow;
		m_pStartObj.gameObject.SetActive(_bShow);
		// The plain end marker shows for Move or for a MoveLine without a target, and the enemy
		// marker shows for Target or for a MoveLine with a target.
		m_pEndObj.gameObject.SetActive(m_mode == TargetLineMode.Move || (m_mode == TargetLineMode.MoveLine && targetCon == null));
		m_pEndEnemyObj.gameObject.SetActive(m_mode == TargetLineMode.Target || (m_mode == TargetLineMode.MoveLine && targetCon != null));
	}
	
	public void set_LineRender(TargetLineMode _mode, ComponentController _myCon)
	{
		set_LineRender(_mode, _myCon, null, Color.white);
	}
	
	public void set_LineRender(TargetLineMode _mode, ComponentController _myCon, Vector3 _pos)
	{
		set_LineRender(_mode, _myCon, null, Color.yellow);
		// In Move mode Update never refreshes this point, so the line ends where it was set here.
		m_targetPos = _pos;
	}
	
	public void set_LineRender(TargetLineMode _mode, ComponentController _myCon, Vector3 _pos, ComponentController _targetCon)
	{
		// The line is red when the target is alive and yellow when it is dead or missing.
		set_LineRender(_mode, _myCon, _targetCon, (_targetCon != null && _targetCon.check_UnitLive()) ? Color.red : Color.yellow);
		m_targetPos = _pos;
	}
	
	public void set_LineRender(TargetLineMode _mode, ComponentController _myCon, ComponentController _targetCon, Color color)
	{
		m_mode = _mode;
		targetCon = _targetCon;
		if(targetCon != null)
		{
			targetCharTr = targetCon.get_CharacterController().transform;
		}
		myCon = _myCon;
		set_Show(m_mode > 0, color);
		if( m_mode == TargetLineMode.Move || m_mode == TargetLineMode.Target || m_mode == TargetLineMode.MoveLine)
		{
			lineRender.SetVertexCount(2);
			lineRender.enabled = true;
			lineRender.SetColors(color,color);
			lineRender.SetWidth(3f, 3f);
		}
		else
		{
			lineRender.enabled = false;
		}
	}
}
