/*
 * Sends the skill event once from a trigger volume during the check window, and ends at
 * m_nEffRunTime. It can pin itself to the target's position for the first targetFollowTime
 * seconds.
 */
using UnityEngine;

[RequireComponent ( typeof ( Rigidbody ) )]
public class WideOnceSkillControl : BaseSkillControl 
{
	public float targetFollowTime = 0;
	
	public override void InitSkill( UnitSkillCmdData _data ) 
	{
		base.InitSkill( _data );
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			if( this.targetFollowTime > 0 && m_pUnitSkillData.m_target != null )
			{
				if(m_nRunTime < this.targetFollowTime)
				{
					this.m_Trans.position = m_pUnitSkillData.m_target.get_Pos();
				}
			}
			
			if(m_nEffRunTime <= m_nRunTime)
			{
				Release();
			}
			
		}
	}
	
	private void OnTriggerStay(Collider col)
	{
		if( m_bDestroy || (this.m_bUpdateOn==false) )
			return;
		
		if(this.m_nRunTime >= this.m_nCheckStartTime && this.m_nRunTime <= this.m_nCheckEndTime ) 
		{
			sendSkillEventUnit(col.gameObject);
			
			// Turning the collider off after the first send stops later stay callbacks, which
			// keeps the hit to a single event.
			m_pCollider.isTrigger = false;
			m_pCollider.enabled = false;
		}
	}
	void OnCollisionStay(Collision col)
	{
		OnTriggerStay(col.collider);
	}
}
