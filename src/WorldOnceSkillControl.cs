/*
 * At m_nCheckStartTime, calls sendAllUnit and spawns the linked skill at its own position once,
 * then ends at m_nEffRunTime.
 */
using UnityEngine;

public class WorldOnceSkillControl : BaseSkillControl 
{
	private bool m_bSendSkillData;
	
	public override void InitSkill( UnitSkillCmdData _pData )
	{
		base.InitSkill(_pData);
	}
	#region implementation method
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			if( m_nEffRunTime <= m_nRunTime )
			{
				Release();
			}
			else
			{
				// The flag limits this to a single firing, and nothing fires if m_nCheckStartTime
				// is not below m_nEffRunTime.
				if(!m_bSendSkillData && m_nRunTime>=m_nCheckStartTime)
				{
					m_bSendSkillData = true;
					sendAllUnit();
					makeSpell();
				}
			}
		}
	}
	#endregion
	
	private void makeSpell()
	{	
		if( this.linkEffectName == null || this.linkEffectName == "" ) return;
		SkillManager.instance.makeLinkSkill( this.linkEffectName, m_Trans.position, m_pUnitSkillData, m_Trans.rotation );
	}
}
