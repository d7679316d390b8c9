/*
 * Keeps a unit in an undying shader state for a set time, with skills and movement blocked, then
 * turns it into a tombstone. The timer only runs while the battle is in its battle state.
 * setRelease restores the base shader, sets TombStone and asks for removal only once, guarded by
 * the End state. destroy clears the failure flags that init set.
 */
using UnityEngine;

public class UndyingComponet : ComponentBase
{
	private float			m_nRunTime;

	public UndyingComponet(ComponentController _con, float _nRunTime)
		: base(_con) {
		
		m_nRunTime = _nRunTime;

		init ();
	}
	
	public override void init(){
		comType	= ComponentType.UndyingComponet;
		m_State = CompState.Run;

		controller.set_ChangeShader (TextData.ShaderUndying, Color.clear);

		controller.set_SkillCondiFail(true);
		controller.set_MoveCondiFail (true);
	}
	
	public override void pauseUnit(bool isPause){
		// Ignoring pause after release keeps an ended component from going back to Run.
		if(m_State < CompState.End) {
			m_State = isPause ? CompState.Pause : CompState.Run;
		}
	}
	
	public override void InitRound(){
		setRelease ();
	}
	
	public void setRelease(){
		if (m_State != CompState.End) {
			controller.set_BaseShader ();
			controller.set_AIState (AIState.TombStone);
			controller.remove_ComponentInGame (ComponentType.UndyingComponet);

			m_State = CompState.End;
		}
	}

	public override void Update(){
		switch (m_State) {
		case CompState.Run:
			if(BattleManager.instance.isBattleState())	{
				m_nRunTime -= Time.deltaTime;

				if (m_nRunTime <= 0) {
					setRelease ();
				}
			}
			break;
		}
	}

	public override void destroy(){
		controller.set_SkillCondiFail(false);
		controller.set_MoveCondiFail (false);
	}
}
