/*
 * Moves a projectile along the curve UtilMain.getBezier gives for a start, middle and end point,
 * all at the start height. It sends skill events on contact and is released by distance or time.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CurceShotSkillControl : BaseSkillControl {

	Vector3 m_startPos;
	Vector3 m_midPos;
	Vector3 m_endPos;
	float moveLen;
	bool isSend;
	public float m_nShotSpd = 90;
	public bool isOneShot;
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill (_data);
		m_startPos = m_Trans.position;
		m_midPos = m_Trans.position + m_Trans.forward * 100;
		// The default points lie ahead on the forward line, 100 and 30 units out. setCurveData,
		// called after InitSkill, replaces them.
		m_endPos = m_Trans.position + m_Trans.forward * 30;

		m_midPos.y = m_endPos.y = m_startPos.y;
	}

	public void setCurveData(Vector3 _midPos, Vector3 _endPos)
	{
		m_midPos = _midPos;
		m_endPos = _endPos;
		

		// Both points are flattened to the start height, which InitSkill must already have set.
		m_midPos.y = m_endPos.y = m_startPos.y;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate ();

		if (!m_bDestroy) {
			m_nRunTime += Time.deltaTime;
			m_Trans.position = UtilMain.getBezier(m_startPos, m_midPos, m_endPos, m_nRunTime);
			moveLen = Vector3.Distance(m_Trans.position,m_startPos);

			// Released beyond 275 units from the start or once run time reaches m_nEffRunTime. The
			// raw run time is the curve parameter.
			if (moveLen > 275f)
				Release ();
			else if (m_nEffRunTime <= m_nRunTime) {
				Release ();
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (m_bDestroy || !m_bUpdateOn)	return;
		isSend = sendSkillEventUnit(col.gameObject);

		// One-shot projectiles vanish after the first contact that queued an event.
		if (isOneShot && isSend) {
			Release();
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		OnTriggerEnter (col.collider);
	}
}
