/*
 * A timed charm built on MezComponent's skill and move locks. The first Update in Init ends the
 * effect if the unit is dead. Otherwise it spawns the charm effect, clears the unit's target,
 * movement, attack and skill, and enters Run. Run counts the time down, and set_Destroy clears the
 * target again and asks the controller to remove the mez component.
 */
using UnityEngine;

public class CharmComponent : MezComponent {
	public CharmComponent(ComponentController _controller, float _timeValue) : base(_controller) {
		m_fEndTime = _timeValue;
		init ();
	}

	public override void init(){
		base.init ();

		m_MezType = MezType.Charm;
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

			effectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Traite, controller, UnitEffPos.Head);

			controller.resetTargetUnit ();
			controller.set_MoveStop();
			controller.reset_Attack ();
			controller.Reset_Skill(true);
			m_State = CompState.Run;
		}
		else if(m_State == CompState.Run) {
			m_fEndTime -= Time.deltaTime;

			if(m_fEndTime < 0) {
				set_Destroy ();
			}
		}
	}

	private void set_Destroy(){
		m_fEndTime = 0;
		controller.resetTargetUnit();

		controller.remove_ComponentInGame (ComponentType.MezComponent);
		m_State = CompState.End;
	}
	
	public override void destroy() {
		base.destroy ();
		
		if(effectObj != null)	{
			Object.Destroy (effectObj);
		}

		m_State = CompState.End;
	}
}
