/*
 * Limits a summoned unit's lifetime. Update waits in Init until the battle is in its battle state,
 * then counts the time down. At zero it kills the unit through InitRound if the owner is still
 * alive; otherwise it just ends. A round start also kills the unit.
 */
using UnityEngine;

public class SummonTimeComponent : ComponentBase 
{
	private float	m_nRunTime;
	private ComponentController	m_pOwner;

	public SummonTimeComponent(ComponentController _con, ComponentController	_pOwner, float _nRunTime)
		: base(_con) {

		m_nRunTime	= _nRunTime;
		m_pOwner	= _pOwner;
	}
		
	public override void init(){
		comType = ComponentType.SummonTimeComponent;

		m_State	= CompState.Init;
	}

	public override void InitRound(){
		controller.set_UnitDie ();
		m_State = CompState.End;
	}

	public override void pauseUnit(bool isPause)
	{
		if(isPause){
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else{
			m_State = m_pauseState;
		}
	}

	public override void Update()
	{
		switch(m_State)	{
		case CompState.Init:
			if(BattleManager.instance.isBattleState()){
				m_State = CompState.Run;
			}
			break;
		case CompState.Run:
			m_nRunTime -= Time.deltaTime;

			if(m_nRunTime <= 0)	{
				if(m_pOwner.check_UnitLive()){
					InitRound();
				}
				else{
					m_State = CompState.End;
				}
			}
			break;
		}
	}

	public override void destroy(){}

}
