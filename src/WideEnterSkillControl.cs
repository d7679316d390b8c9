/*
 * Sends the skill event to each collider that enters the trigger or collides with it while run
 * time is within the check window, and ends at m_nEffRunTime. Units already inside when the window
 * opens are not hit unless they enter again.
 */
using UnityEngine;

[RequireComponent ( typeof ( Rigidbody ) )]
public class WideEnterSkillControl : BaseSkillControl 
{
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
			
			if(m_nEffRunTime <= m_nRunTime)
			{
				Release();
			}
			
		}
	}
	
	
	
	private void OnTriggerEnter(Collider col)
	{
		if( m_bDestroy || (this.m_bUpdateOn==false) )
			return;
		
		if(this.m_nRunTime >= this.m_nCheckStartTime && this.m_nRunTime <= this.m_nCheckEndTime ) 
		{
			sendSkillEventUnit(col.gameObject);
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		OnTriggerEnter(col.collider);
	}
}
