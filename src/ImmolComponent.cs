/*
 * Creates a burning aura around the host that periodically damages living opposing units within a
 * radius. The radius comes from the skill area and is enlarged for boss units. Damage is dealt on
 * the first Run frame and then once per second until the duration ends. A living breaker of
 * another team inside the radius ends the aura early.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImmolComponent : ComponentBase
{
	GameObject m_pEffObj;

	float m_fEndTime;
	float m_fLoopTime;
	float m_nLenght;

	DamageData m_pDmgData;

	TeamType m_teamType;

	public ImmolComponent(ComponentController _con, UnitSkillData _pData) : base(_con)
	{
		m_fEndTime = _pData.timeValue;
		m_pDmgData = _pData.damageData;
		m_nLenght = _pData.get_SkillArea();

		MonGroupType nBossType = _con.get_UnitTable().monGroupType;
		// Example: an area of 10 becomes 13 for a stage boss and 20 for a world boss.
		if( nBossType == MonGroupType.StgBoss)
		{
			m_nLenght = m_nLenght * 1.3f;
		} else if( nBossType == MonGroupType.WorldBoss)
		{
			m_nLenght = m_nLenght * 2.0f;
		}

		m_teamType = _con.get_TeamType();
		init ();
	}

	public override void init ()
	{
		comType = ComponentType.ImmolComponent;

		m_pEffObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.immolation, controller,UnitEffPos.Center);
	
		m_State = CompState.Run;
	}

	public override void InitRound ()
	{
		set_Destroy ();
	}

	public override void pauseUnit (bool isPause)
	{
		// Pausing also resumes to Run, even after End, because this component has no saved state.
		m_State = (isPause ? CompState.Pause : CompState.Run);
	}

	public override void Update ()
	{
		if (m_State != CompState.Run)
			return;

		m_fEndTime -= Time.deltaTime;
		// The loop timer starts at its default of zero, so the first Update deals damage
		// immediately.
		m_fLoopTime -= Time.deltaTime;
		
		if (m_fLoopTime <= 0)
			sendDamage();

        if (m_fEndTime < 0)
        {
            set_Destroy();
        }
	}

	void set_Destroy()
	{
		m_fEndTime = 0;
		controller.remove_ComponentInGame (ComponentType.ImmolComponent);
		m_State = CompState.End;
	}

	public override void destroy()
	{
		if (m_pEffObj != null)
		{
			Object.Destroy(m_pEffObj);
		}

		m_State = CompState.End;
	}

	void sendDamage()
	{
		if ( Check_Breaker() )
		{
			set_Destroy();
			return;
		}
		// A Monster-team host hits heroes. Any other team hits monsters.
		List<ComponentController> targetlist = m_teamType == TeamType.Monster ? UnitManager.instance.heroUnitList : UnitManager.instance.monUnitList;
		float dist = 0f;
		for(int i=0; i<targetlist.Count; i++)
		{
			if (targetlist[i].check_UnitLive())
			{
				dist = Mathf.Abs( Vector3.Distance(targetlist[i].get_Pos(), controller.get_Pos())); 
				// The check is strict, so a unit exactly at the radius is not hit.
				if(dist < m_nLenght)
				{
					targetlist[i].set_Damage (new DamageData(m_pDmgData, m_pDmgData.skillTableID));
				}
			}
		}
		// The timer is reset to a flat 1 second rather than subtracted, so frame overshoot
		// lengthens each interval slightly.
		m_fLoopTime = 1.0f;
	
	}

	private bool Check_Breaker()
	{
		// Breakers are searched with the same radius as the damage.
		Collider[] cols = Physics.OverlapSphere(controller.get_Pos(), m_nLenght);
		if ( cols == null ) return false;
		for ( int i = 0; i < cols.Length; ++ i ) {
			if ( cols[i].gameObject.tag == TextData.BREAKER ) {
				BreakerControl con = cols[i].gameObject.GetComponent<BreakerControl>();
				if ( con != null && con.teamType != m_teamType && con.isLive ) {
					return true;
				}
			}
		}
		return false;
	}

}
