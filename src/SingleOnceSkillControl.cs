/*
 * Calls sendAllUnit once when run time reaches m_nCheckStartTime and ends at m_nEffRunTime.
 * Without a command target, it ends during InitSkill.
 */
using UnityEngine;


/// <summary>
/// SkillCommandType.Damage_Zone
/// </summary>
public class SingleOnceSkillControl : BaseSkillControl 
{	
	private ComponentController m_Target;
	private bool m_bSendDamage;
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill(_data);
		
		m_Target = m_pUnitSkillData.m_target;
		if(m_Target == null)
		{// 타겟이 없으면 종료
			Release();
			return;
		}
	}
	
	#region implementation method
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			// The end check runs first, so the event is never sent if m_nCheckStartTime is not
			// below m_nEffRunTime.
			if( m_nEffRunTime <= m_nRunTime )
			{
				Release();
			}
			else
			{
				if(!m_bSendDamage && m_nRunTime>=m_nCheckStartTime)
				{
					m_bSendDamage = true;
					sendAllUnit();
				}
			}
		}
	}
	#endregion
}
