/*
 * Lightweight AI that only watches animations. Attack, hit and skill states return to IDLE once
 * their animation stops, and the unit faces its target meanwhile; the base Update runs only on
 * DIE.
 */
using UnityEngine;

public class UI_AIComponent : AIComponent
{
	public UI_AIComponent(ComponentController _con):base(_con)
	{}

	public override void Update()
	{
		switch(m_aiState)
		{
		case AIState.ATTACK:

			if ( controller.get_AniState() != m_stateRunAni )
			{
				controller.reset_Attack ();
				set_AIState(AIState.IDLE);
			}
			else
			{
				if( m_targetUnitCon != null )
				{
					LookAtTarget( controller.get_TargetUnit().get_Pos() );
				}
			}
			break;
			
		case AIState.HIT:			
			if( controller.get_AniState() != AniState.HIT )
			{
				set_AIState( AIState.IDLE );
			}
			break;
			
		case AIState.SKILL:		   
			if( controller.get_AniState() != m_stateRunAni )
			{
				controller.Reset_Skill( false );
				set_AIState( AIState.IDLE );
			}
			else
			{
				// While an SPAComponent is attached, the unit is not turned toward its target
				// during a skill.
				if( m_targetUnitCon != null && !controller.check_Component(ComponentType.SPAComponent) )
				{
					LookAtTarget( controller.get_TargetUnit().get_Pos());
				}
			}
			break;
			
		case AIState.DIE:
			base.Update();
			break;
		}
	}
}
