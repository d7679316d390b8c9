/*
 * Flies a projectile in a straight line to a point m_nMoveLen ahead and then back to the caster,
 * sending skill events to whatever it touches. It releases itself when the return leg ends.
 * InitSkill aims it at the caster's target before initPosData fixes the path, so that order
 * matters.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BoomerangSkillControl : BaseSkillControl
{
	public float m_nTime = 1.0f;
	public float m_nMoveLen = 25.0f * 5;	// 이동거리

	Vector3 m_shotPos;		// 출발지점
	Vector3 m_targetPos;	// 타겟지점
	Vector3 m_movePos;
	
	float m_nSpeed;			// 스피드

	bool returning;
	bool isSend;

	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill (_data);

		if (_data.con.get_TargetUnit () != null) {
			this.m_Trans.LookAt (_data.con.get_TargetUnit ().get_UnitCenterPos ());
		}

		initPosData ();
	}

	/// <summary>
	/// 위치값 초기화
	/// </summary>
	void initPosData()
	{
		m_shotPos = m_Trans.position;
		m_targetPos = m_shotPos + m_Trans.forward * m_nMoveLen;
		if(m_pUnitSkillData!=null && m_pUnitSkillData.con.get_TargetUnit()!=null) m_targetPos.y = m_pUnitSkillData.con.get_TargetUnit().get_UnitCenterPos().y;
		// Each leg moves the 0-to-1 factor at 2 / m_nTime per second. With the default m_nTime of
		// 1, each leg takes half a second and the whole flight one second.
		m_nSpeed = (1f / m_nTime) *2;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate ();
		
		if (!m_bDestroy) {
			if(!returning){
				m_nRunTime += Time.deltaTime * m_nSpeed;
				this.m_Trans.LookAt (m_targetPos);
				m_movePos = Vector3.Lerp (m_shotPos, m_targetPos, m_nRunTime);
				// Height eases from the current height rather than from the start, so it reaches
				// the target's centre height sooner than the horizontal motion reaches the target.
				m_movePos.y = Mathf.Lerp(this.m_Trans.position.y, m_targetPos.y, m_nRunTime);
				m_Trans.position = m_movePos;

				if (m_nRunTime >= 1) {
					if(m_pUnitSkillData!=null){
						// For the return leg, the start point becomes the caster's current centre,
						// and the factor counts down from about 1 to 0 along that new line.
						m_shotPos = m_pUnitSkillData.con.get_UnitCenterPos();
						this.m_Trans.LookAt (m_shotPos);
					}
					returning = true;
				}
			}else{
				m_nRunTime -= Time.deltaTime * m_nSpeed;
				this.m_Trans.position = Vector3.Lerp (m_shotPos, m_targetPos, m_nRunTime);
				
				if (m_nRunTime <= 0) {
					Release ();
				}
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (m_bDestroy || !m_bUpdateOn)	return;
		sendSkillEventUnit (col.gameObject);
	}
	
	void OnCollisionEnter(Collision col)
	{
		OnTriggerEnter (col.collider);
	}
}
