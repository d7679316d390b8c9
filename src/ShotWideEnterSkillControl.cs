/*
 * Moves a collision volume forward at m_nShotSpd and sends the skill event to each collider it
 * enters or hits. It ends after 275 units of travel or when run time reaches m_nEffRunTime.
 */
using UnityEngine;

[RequireComponent ( typeof ( Rigidbody ) )]
public class ShotWideEnterSkillControl : BaseSkillControl
{
	public float m_nShotSpd = 90;
	public bool targetCheck;
	public bool isOneShot;
	
	//private
	private Vector3 m_shotPos;
	private float moveLen;
	private bool isSend;
	
	#region override
	public override void InitSkill( UnitSkillCmdData _data )
	{
		base.InitSkill( _data );
		
		// The spawn point is kept only as the origin for the travel distance.
		this.m_shotPos = this.m_Trans.position;
		
		// 생성되자 마자 타겟의 방향으로 회전한다.
		if( this.targetCheck == true && _data.con.get_TargetUnit() != null)
		{
			this.m_Trans.LookAt( _data.con.get_TargetUnit().get_UnitCenterPos() );
		}
	}
		
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			this.m_Trans.position += m_Trans.forward * Time.deltaTime * m_nShotSpd;
				
			moveLen = Vector3.Distance( m_Trans.position, m_shotPos );
			if( moveLen > 275)
			{
				Release();
				return;
			}
			
			if(m_nEffRunTime <= m_nRunTime)
			{
				Release();
			}
			
		}
	}
	
	#endregion
	
	
	private void OnTriggerEnter(Collider col)
	{
		if( m_bDestroy || (this.m_bUpdateOn==false) )
			return;
		
		isSend = sendSkillEventUnit(col.gameObject);
		
		// With isOneShot, the volume ends after the first collider for which sendSkillEventUnit
		// reports success; failed sends leave it flying.
		if(isOneShot && isSend)
		{
			Release();
		}
		
	}

	void OnCollisionEnter(Collision col)
	{
		OnTriggerEnter(col.collider);
	}
}
