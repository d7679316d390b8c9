/*
 * After a delay, fires the unit's main skill and then turns the unit into a tombstone. Run counts
 * down, but acts only when the battle is in its battle state; it then disables navigation and runs
 * the main skill. In End it sets TombStone each frame once the AI state is no longer SKILL, so the
 * skill plays out first.
 */
using UnityEngine;

public class TimeSkillComponent : ComponentBase
{
	private float	m_fEndTime;
	private float					m_nUpdateTime;


	public TimeSkillComponent(ComponentController _con, float _nTime)
		: base(_con) {

		comType = ComponentType.TimeSkillComponent;
		m_State = CompState.Run;

		m_fEndTime = _nTime;
	}

	public override void init(){}
	
	public override void InitRound(){}

	public override void destroy(){}
	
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

	public override void Update(){
		switch (m_State) {
		case CompState.Run: {
				m_fEndTime -= Time.deltaTime;

				if(m_fEndTime <= 0 && BattleManager.instance.isBattleState()){
					controller.set_NavEnabled(false);
					controller.run_MainSkill(false);
					m_State = CompState.End;
				}
			}
			break;
		case CompState.End:
			AIState state = controller.get_AIState();

			if (state != AIState.SKILL) {
				controller.set_AIState(AIState.TombStone);
			}
			break;
		}
	}
}
