/*
 * Destroys its own GameObject on the first frame the living owner leaves AIState.SKILL after
 * having been in it; nothing happens while the owner is null or dead.
 */
using UnityEngine;

public class EnemySkillOnEffect : MonoBehaviour
{
	public ComponentController	m_pOwner;

	bool m_bSkillState;
	
	public void setOwner( ComponentController pOwner )
	{
		m_pOwner = pOwner;
	}

	void Update()
	{
		if( m_pOwner != null && m_pOwner.check_UnitLive() )
		{
			switch( m_pOwner.get_AIState() )
			{
				case AIState.SKILL :
				{
					if( !m_bSkillState )
					{
						m_bSkillState = true;
					}
				}
				break;
				
				default :
				{
					if( m_bSkillState )
					{
						Destroy( this.gameObject );
					}
				}
				break;
			}
		}
	}
}
