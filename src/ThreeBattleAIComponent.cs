/*
 * Adds timed respawn for three-way battle player units. Entering TombStone as a non-tower,
 * player-owned unit moves the unit to its round start position for its team zone. It also starts a
 * revival cooldown that Update counts down, reviving the unit with 100 once it reaches zero.
 */
using UnityEngine;

public class ThreeBattleAIComponent : AIComponent
{
	protected float m_nRevivalCool;	
	private   bool  m_bUpdateOn;
	
	public ThreeBattleAIComponent(ComponentController _con)
		: base(_con)
	{
	}
	
	public override void set_AIState(AIState state)
	{
		base.set_AIState (state);

		// Recomputed on every state change, so leaving TombStone stops the countdown.
		m_bUpdateOn = !controller.isTowerUnit && m_aiState == AIState.TombStone && controller.unitOwnerType == UNIT_OWNER.Player;
		if (m_bUpdateOn) {
			m_nRevivalCool = DefineClass.ThreeBattleRevival_COOL;	
		
			if (controller.roundStartPos <= 0)
				Debug.Log (controller.get_Obj().name);

			Vector3 startPos = Vector3.zero;
			// Zone 0 uses hero start positions; any other zone uses monster start positions.
			if(ThreeBattleManager.instance.teamZone(controller.get_TeamType()) == 0)
			{
				startPos = CastleManager.instance.getHeroStartPos(BattleManager.instance.battleRound,controller.roundStartPos);
			}
			else
			{
				startPos = CastleManager.instance.getMonsterStartPos(BattleManager.instance.battleRound,controller.roundStartPos);

			}
			controller.get_transform.position = startPos;
		}					
	}
	
	public override void Update()
	{
		base.Update();
		
		if (m_bUpdateOn) {			
			switch(m_aiState)
			{
			case AIState.TombStone:
				if( m_nRevivalCool > 0.0f )
				{
					m_nRevivalCool -= Time.deltaTime;
					if( m_nRevivalCool <= 0.0f )
					{
						BattleManager.instance.revival_Unit(controller, 100.0f);
					}
				}
				break;						   	
			}
		}
	}
}
