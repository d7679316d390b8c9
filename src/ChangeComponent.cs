/*
 * Turns a unit into a timed animal or mummy form. While the form is active, skills and movement
 * are blocked. Update runs Init once to spawn the form effect under the unit and, if both effect
 * and unit have a CharacterController, swaps in the effect's one; Run then counts the remaining
 * seconds down. set_Destroy and destroy hand the unit its own controller back and clear the
 * change. A repeat of the same type only extends the time; a different type tears the old form
 * down and restarts from Init.
 */
using UnityEngine;

public class ChangeComponent : ComponentBase
{
	protected ChangeType	m_changeType;
	protected float			m_fEndTime;
	protected GameObject	m_pEffectObj;
	
	private CharacterController m_EffectCon;
	private CharacterController m_UnitCon;

	public ChangeComponent(ComponentController _con, ChangeType _type, float _timeValue):base(_con)
	{
		init();
		reset_EndTime (_type, _timeValue);
	}

	public void reset_EndTime(ChangeType _type, float _timeValue)
	{
		// For the first or the same type, the longer duration wins: 3 seconds left and a new 5
		// gives 5, while a new 2 leaves 3.
		if( m_changeType == ChangeType.None || m_changeType == _type )
		{
			if( m_fEndTime < _timeValue )
			{
				m_fEndTime = _timeValue;
			}
		}
		else
		{
			// For a different type, the old controller swap and effect are dropped so the Init
			// case can build the new form.
			reset_CharacterCon();
			if( m_pEffectObj != null )
			{
				Object.Destroy( m_pEffectObj );
				m_pEffectObj = null;
			}
			controller.set_UnitChange(null);
			m_fEndTime = _timeValue;
			m_State = CompState.Init;
		}
		m_changeType = _type;
	}

	public override void InitRound()
	{
		set_Destroy();
	}
	
	public override void init()
	{
		comType = ComponentType.ChangeComponent;
		controller.set_SkillCondiFail(true);		//스킬시전을 못하게 한다
		controller.set_MoveCondiFail(true);			//움직임을 막는다
		m_State = CompState.Init;
	}

	public override void cleanUnit()
	{
		set_Destroy();
	}


	public override void destroy ()
	{
		if( m_pEffectObj != null )
		{		
			Object.Destroy( m_pEffectObj );
		}
		controller.set_SkillCondiFail(false);		//스킬시전을 풀어준다
		controller.set_MoveCondiFail(false);		//움직임을 풀어준다

		reset_CharacterCon();

		m_State = CompState.End;
	}
	
	public override void pauseUnit(bool bPause)
	{
		if( bPause )
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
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
			
			if( !controller.check_UnitLive() )
			{
				set_Destroy();
				return;
			}
			
			// Frog selects the animal effect; every other change type uses the mummy effect.
			m_pEffectObj = EffectManager.instance.make_SkCmdEffect( (m_changeType == ChangeType.Frog ? SkillCommandType.ChangeAnimal : SkillCommandType.ChangeMummy), controller, UnitEffPos.None);
			controller.set_UnitChange ( m_pEffectObj );
			
			m_pEffectObj.transform.parent = controller.get_transform;

			m_EffectCon = m_pEffectObj.GetComponent<CharacterController>();
			m_UnitCon = controller.get_CharacterController();

			if(m_EffectCon != null && m_UnitCon != null)
			{
				controller.set_CharacterController(m_EffectCon);
			}

			m_State = CompState.Run;
			break;
			
		case CompState.Run:
			
			// m_fEndTime holds the seconds left, so it is decremented each frame and ends once
			// below zero.
			m_fEndTime -= Time.deltaTime;
			if( m_fEndTime < 0 )
			{
				set_Destroy();
			}
			break;
		}
	}

	private void reset_CharacterCon()
	{
		if(m_EffectCon != null && m_UnitCon != null)
		{
			controller.set_CharacterController(m_UnitCon);
			m_EffectCon = null;
			m_UnitCon = null;
		}
	}

	private void set_Destroy()
	{
		reset_CharacterCon();
		m_fEndTime = 0;
		controller.remove_ComponentInGame(ComponentType.ChangeComponent);
		m_State = CompState.End;
		controller.set_UnitChange ( null );
	}
}
