/*
 * At m_nCheckStartTime, sends the skill event once to every collider tagged hero or monster within
 * a radius taken from the first skill data entry. The skill then ends at m_nEffRunTime.
 */
using UnityEngine;


/// <summary>
/// SD_TOWER_ZONE_SPELL
/// </summary>
public class TowerWideOnceSkillControl : BaseSkillControl 
{	
	private bool m_bSend;
	
	private float m_nRadius = 30;
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill(_data);
		
		if(_data!=null && _data.unitSkillDataList[0]!=null)
		{
			m_nRadius = _data.unitSkillDataList[0].get_SkillArea();
		}
		
		// A non-positive area falls back to 30.
		if(this.m_nRadius <= 0 )
		{
			this.m_nRadius = 30;
		}
	}
	#region implementation method
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			if(!m_bSend && m_nRunTime>=m_nCheckStartTime)
			{
				checkOverlapSendEvent();
			}
			else
			{
				// The end check sits in the else branch, so it runs only before the start time or
				// on frames after the send.
				if( m_nEffRunTime <= m_nRunTime )
				{
					Release();
				}
			}
		}
	}
	#endregion
	
	
	private void checkOverlapSendEvent()
	{
		Collider[] cols = Physics.OverlapSphere(this.m_Trans.position, this.m_nRadius);
		foreach(Collider col in cols)
		{
			if(col.tag == TextData.HERO || col.tag == TextData.MONSTER)
			{//부서지지않는 장애물이 아닐때
				sendSkillEventUnit(col.gameObject);
			}
		}
		
		// 지속형 아님
		this.m_bSend = true;
	}
}
