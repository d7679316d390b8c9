/*
 * Pulses an area effect every m_nCheckLoopTime seconds within the check window. Each pulse gathers
 * colliders within m_nRadius and ends the skill if a live opposing breaker is among them;
 * otherwise it sends the event to heroes and monsters. InitSkill can stretch the window from zone
 * or totem entries and can tie the skill's life to the caster.
 */
using UnityEngine;

public class WideLoopSkillControl : BaseSkillControl 
{
	public float m_nCheckLoopTime = 1;
	private float m_nLoopTime;
	
	public float m_nRadius = 10;
	
	//Member
	private bool m_bCheckOwner;
	
	#region override method
	public override void InitSkill( UnitSkillCmdData _data ) 
	{
		base.InitSkill(_data);
		
		if(_data!=null)
		{
			for(int i=0; i<_data.unitSkillDataList.Count;i++)
			{
				// Every matching entry is applied in turn, so the last matching entry's values
				// win.
				if(_data.unitSkillDataList[i].cmdType==SkillCommandType.Damage_Zone || SkillCommandType.Totem_Heal==_data.unitSkillDataList[i].cmdType || SkillCommandType.Totem_debuff==_data.unitSkillDataList[i].cmdType || SkillCommandType.Totem_Clean==_data.unitSkillDataList[i].cmdType)
				{//팩킹
					// The duration comes from the matching entry's timeValue and is counted from
					// m_nCheckStartTime. For example, start 0.5 and timeValue 10 end at 10.5.
					if(_data.unitSkillDataList[i].timeValue>0)
					{
						m_nEffRunTime = _data.unitSkillDataList[i].timeValue + m_nCheckStartTime;
						this.m_nCheckEndTime = m_nEffRunTime;
					}
					
					if(SkillCommandType.Totem_Clean==_data.unitSkillDataList[i].cmdType)
					{
						m_bCheckOwner = true;
						// Totem_Clean pulses at its own entry's cooldown and stops once the caster dies.
						this.m_nCheckLoopTime = _data.unitSkillDataList[i].get_coolTime;
						
						Debug.LogError("Totem_Clean m_nEffRunTime:"+m_nEffRunTime+" LoopTime : "+m_nCheckLoopTime);
					}
					else
					{
						if(m_pUnitSkillData.con!=null&&m_pUnitSkillData.con.isRaidBoss )
						{// 레이드 보스 체크하여 살아있는 동안 대미지 토템스킬을 진행한다.
							m_bCheckOwner = true;
						}
					}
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
			
			if( m_nRunTime >= m_nCheckStartTime  && m_nRunTime <= this.m_nCheckEndTime )
			{
				// m_nLoopTime starts at 0 and must drop below zero, so the first pulse comes one
				// frame after the window opens. Each pulse resets the timer, and the subtraction
				// below still runs in that frame.
				if( m_nLoopTime < 0 ) 
				{
					m_nLoopTime = this.m_nCheckLoopTime;
					checkOverlapSendEvent();
					
					// The caster check runs only after a pulse, so a caster found dead still gets
					// that last pulse.
					if(this.m_bCheckOwner)
					{
						if( m_pUnitSkillData.con == null || !m_pUnitSkillData.con.check_UnitLive() )
						{
							Release();
						}
					}
				}
				m_nLoopTime -= Time.deltaTime;
			}
			
			if( m_nEffRunTime <= m_nRunTime )
			{
				this.Release();
			}
		}
	}
	
	#endregion
	
	
	private BreakerControl tempBreakerCon;
	
	/// <summary>
	/// Breakers are checked across the whole result before any unit is hit, so a live opposing
	/// breaker cancels the pulse entirely.
	/// </summary>
	private void checkOverlapSendEvent()
	{
		Collider[] cols = Physics.OverlapSphere(m_Trans.position, this.m_nRadius);
		foreach(Collider col in cols)
		{
			if(col.tag == TextData.BREAKER)
			{
				tempBreakerCon = col.gameObject.GetComponent<BreakerControl>();
				if(tempBreakerCon!=null && tempBreakerCon.bHeroTeam != bHeroSkill && tempBreakerCon.isLive) 
				{
					this.BreakSkill();
					this.Release();
					return;
				}
			}
		}
		
		foreach(Collider col in cols)
		{
			if(col.tag == TextData.HERO || col.tag == TextData.MONSTER)
			{//부서지지않는 장애물이 아닐때
				sendSkillEventUnit(col.gameObject);
			}
		}
	}
}
