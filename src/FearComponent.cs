/*
 * Makes a frightened unit wander at random for a set time, with navigation turned off on top of
 * MezComponent's locks. The first Update in Init checks the unit is alive, sets the AI state to
 * Fear, spawns the effect and enters Run. Run counts down the total time and periodically moves
 * the unit to a random nearby point. destroy returns the AI state to IDLE only if it is still
 * Fear.
 */
using UnityEngine;

public class FearComponent : MezComponent {

	private float		m_nPosTime;
	private Vector3		movePos;
	private UnityEngine.NavMeshHit	hit;

	public FearComponent(ComponentController _controller, float _timeValue) : base(_controller) {
		m_fEndTime = _timeValue;
		init ();
	}

	public override void init(){
		base.init ();

		controller.set_NavEnabled (false);
		
		m_MezType = MezType.Fear;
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

	public override void InitRound(){
		set_Destroy ();
	}

	public override void cleanUnit(){
		set_Destroy ();
	}

	public override void Update() {
		base.Update ();

		if(m_State == CompState.Init)	{
			if(controller.check_UnitLive() == false)	{
				set_Destroy ();
				return;
			}

			controller.set_AIState (AIState.Fear);
			
			effectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Fear, controller, UnitEffPos.Head);
			m_State = CompState.Run;
		}
		else if(m_State == CompState.Run) {
			m_fEndTime -= Time.deltaTime;
			m_nPosTime -= Time.deltaTime;

			if(m_fEndTime < 0) {
				set_Destroy ();
				return;
			}

			if(m_nPosTime <= 0){
				// Death is only checked on these half-second ticks, not every frame.
				if(controller.get_AIState () == AIState.DIE){
					set_Destroy ();
					return;
				}

				// m_nPosTime starts at zero, so the first Run frame already picks a point, and a
				// new one follows every 0.5 seconds.
				m_nPosTime = 0.5f;

				movePos = controller.get_Pos() + new Vector3(Random.Range(-10f, 10f), 0, Random.Range(-10f, 10f));

				// The random offset is up to 10 units on x and z. With no nav mesh point within 1
				// unit, the move is skipped until the next tick.
				if(UnityEngine.NavMesh.SamplePosition(movePos, out hit, 1, 1)){
					controller.set_Move(hit.position, 20);
				}
			}
		}
	}

	private void set_Destroy(){
		m_fEndTime = 0;

		controller.remove_ComponentInGame (ComponentType.MezComponent);

		m_State = CompState.End;
	}
	
	public override void destroy() {
		base.destroy ();

		if(effectObj != null)	{
			Object.Destroy (effectObj);
		}

		if (controller.get_AIState () == AIState.Fear) {
			controller.set_AIState (AIState.IDLE);
		}

		m_State = CompState.End;
	}
}
