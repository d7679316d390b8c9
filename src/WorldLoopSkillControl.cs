/*
 * Pulses the skill over the whole world. Within the check window, every m_nCheckLoopTime seconds
 * it spawns the linked effect at its own position and calls sendAllUnit. It ends at m_nEffRunTime,
 * or after a pulse that finds a Totem_Clean caster dead.
 */
using UnityEngine;

public class WorldLoopSkillControl : BaseSkillControl 
{
	public float m_nCheckLoopTime = 1;
	private float m_nLoopTime;
	
	//Member
	private Object m_effObj;
	private bool m_bCheckOwner;
	
	#region override method
	public override void InitSkill(UnitSkillCmdData _data) 
	{
		base.InitSkill(_data);
		
		if(_data!=null)
		{
			for(int i=0; i<_data.unitSkillDataList.Count;i++)
			{
				if(_data.unitSkillDataList[i].cmdType==SkillCommandType.Damage_Zone || SkillCommandType.Totem_Heal==_data.unitSkillDataList[i].cmdType || SkillCommandType.Totem_debuff==_data.unitSkillDataList[i].cmdType || SkillCommandType.Totem_Clean==_data.unitSkillDataList[i].cmdType)
				{//팩킹
					// timeValue is used whatever its value, so a zero timeValue ends the skill at
					// the start time.
					m_nEffRunTime = _data.unitSkillDataList[i].timeValue + m_nCheckStartTime;
					this.m_nCheckEndTime = m_nEffRunTime;
				}
				if(SkillCommandType.Totem_Clean==_data.unitSkillDataList[i].cmdType)
				{
					m_bCheckOwner = true;
					this.m_nCheckLoopTime = _data.unitSkillDataList[i].get_coolTime;
				}
			}
		}
	}
	
		
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			m_nRunTime += Time.deltaTime;
			
			if( m_nRunTime >= m_nCheckStartTime && m_nRunTime <= this.m_nCheckEndTime )
			{
				// Decrementing before the check fires the first pulse on the first frame inside
				// the window, because the timer starts at 0.
				m_nLoopTime -= Time.deltaTime;
				if( m_nLoopTime <= 0 ) 
				{
					m_nLoopTime = this.m_nCheckLoopTime;
					
					checkEffect();
					sendAllUnit();
					
					if(this.m_bCheckOwner)
					{
						if( m_pUnitSkillData.con == null || !m_pUnitSkillData.con.check_UnitLive() )
						{
							Release();
						}
					}
				}
			}
			
			if( m_nEffRunTime <= m_nRunTime )
			{
				this.Release();
			}
		}
	}
	
	#endregion
	
	private void checkEffect()
	{
		if( !string.IsNullOrEmpty( this.linkEffectName ) )
		{
			// A new instance is created on each pulse at the current position and is not tracked
			// here.
			Object.Instantiate ( SkillManager.instance.makeSkillEffectPath(this.linkEffectName), this.m_Trans.position, this.m_Trans.rotation );
		}
	}
}
