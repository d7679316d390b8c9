/*
 * Turns the host into a timed illusion copy. init swaps the host's material texture for the
 * illusion texture. Update waits until the battle is running, then counts the lifetime down. The
 * host is killed when the time runs out or the owner reaches the TombStone AI state.
 */
using UnityEngine;

public class CopyComponent : ComponentBase
{
	private float m_nRunTime;
	private ComponentController m_pOwner;


	public CopyComponent (ComponentController _con, ComponentController _pOwner, float _nRunTime) : base(_con)
	{
		m_nRunTime = _nRunTime;
		m_pOwner = _pOwner;
	}

	public override void init ()
	{
		comType = ComponentType.CopyComponent;
		m_State = CompState.Init;

		// If the texture cannot be loaded, the host's material stays unchanged.
		Texture shaderImage = Resources.Load("Shaders/Shader_Illusion") as Texture;

		if(shaderImage != null)
		{
			UtilMain.ChangeMaterialTexture(controller.get_Obj(),TextData.UnitTexChangeName,shaderImage);
		}
	}


	public override void InitRound ()
	{
		// Ending kills the host unit instead of removing the component, and End stops any further
		// Update work.
		controller.set_UnitDie();
		
		m_State = CompState.End;
	}


	public override void pauseUnit (bool isPause)
	{
		if( isPause )
		{
			m_pauseState = m_State;
			m_State  = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}

	public override void Update ()
	{	


		switch(m_State)
		{
		case CompState.Init:
		{
			// Init waits here until the battle starts, so the lifetime does not count down before
			// combat.
			if( BattleManager.instance.isBattleState() )
				m_State = CompState.Run;
		}
			break;

			case CompState.Run:
			{
				m_nRunTime -= Time.deltaTime;

				if( m_nRunTime <= 0 || m_pOwner.get_AIState() == AIState.TombStone)
				{
					InitRound();
				}
			}
				break;
		}


	}

	public override void destroy()
	{
	
	}

}
