/*
 * Counts down a bomb on the unit and shows the remaining time on a bomb effect. Update refreshes
 * the display every 0.1 seconds, starting on the first frame because m_nUpdateTime begins at zero.
 * At zero the unit takes a copy of the stored damage, but only during the battle state, and the
 * component asks to be removed. A round start or cleanUnit removes it without damage.
 */
using UnityEngine;

public class TimeBombComponent : ComponentBase
{
	private TimeBombControl			m_pTimeBomb;
	private float					m_fEndTime;
	private DamageData				m_pDmgData;
	private float					m_nUpdateTime;


	public TimeBombComponent(ComponentController _con, UnitSkillData _pData)
		: base(_con) {

		comType = ComponentType.TimeBombComponent;
		m_State = CompState.Run;

		m_fEndTime = _pData.timeValue;
		m_pDmgData = _pData.damageData;

		init ();
	}

	public override void init(){
		m_pTimeBomb = EffectManager.instance.get_TimeBombEffect (controller);
	}

	public override void InitRound(){
		setRelease ();
	}

	public override void cleanUnit(){
		setRelease ();
	}

	public override void pauseUnit(bool isPause)
	{
		// Once the state has reached End, pausing no longer changes it.
		if (m_State < CompState.End) {
			m_State = isPause ? CompState.Pause : CompState.Run;
		}
	}

	private void setRelease(){
		m_State = CompState.End;
		controller.remove_ComponentInGame (ComponentType.TimeBombComponent);
	}

	public override void Update(){
		switch (m_State) {
		case CompState.Run: {
				m_fEndTime -= Time.deltaTime;
				m_nUpdateTime -= Time.deltaTime;

				if(m_nUpdateTime <= 0){
					m_pTimeBomb.setTime(m_fEndTime);
					m_nUpdateTime = 0.1f;
				}


				if(m_fEndTime <= 0){
					if(BattleManager.instance.isBattleState()){
						controller.set_Damage(new DamageData(m_pDmgData, m_pDmgData.skillTableID));
					}

					setRelease();
					return;
				}
			}
			break;
		}
	}

	public override void destroy(){
		if (m_pTimeBomb != null) {
			Object.Destroy (m_pTimeBomb.gameObject);
			m_pTimeBomb = null;
		}
	}


}
