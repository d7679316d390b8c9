/*
 * Runs raid hero AI according to RaidAIType. My runs the local AI. HeroAI runs it only on the
 * client whose unit index is the room master. Other types are moved only by ReceiveGameData, and
 * in ControlHero they skip the base Update and play RUN. Received packets set rotation and eased
 * position, start new skills, and on attack target the first monster. A hero in TombStone is
 * revived with the packet's HP instead of changing state.
 */
using UnityEngine;

public class RaidHeroAIComponent : AIComponent
{
	private RaidAIType m_RaidAIType;

	public RaidHeroAIComponent(ComponentController _con, RaidAIType _type):base(_con)
	{
		m_RaidAIType = _type;
	}

	public RaidAIType raidAIType
	{
		get { return m_RaidAIType; }
	}

	public override void set_AIState(AIState state)
	{
		if (raidAIType != RaidAIType.My && state == AIState.ControlHero)
		{
			controller.play_Ani(AniState.RUN);
		}
		base.set_AIState(state);
	}

	protected override void play_AIUpdate()
	{
		if (raidAIType == RaidAIType.HeroAI)
		{
			// Clients other than the room master skip the local AI for HeroAI units.
			if (RaidManager.instance.RoomMasterIdx != RaidManager.instance.MyUnitIndex)
			{
				return;
			}
		}
		else if (raidAIType != RaidAIType.My)
		{
			return;
		}
		
		base.play_AIUpdate();
	}
	
	public override void Update()
	{
		if (raidAIType != RaidAIType.My && m_aiState == AIState.ControlHero)
		{
			return;
		}
		
		base.Update();
	}

	public override RaidAIType get_RaidAIType()
	{
		return raidAIType;
	}

	public override void ReceiveGameData(RaidPacketData data)
	{

		float movetime = 0.35f;
		data.RotationCheck(controller.get_transform);
		controller.get_transform.localRotation = Quaternion.Euler(data.localEulerAngles);
		TransAni.position(controller.get_Obj()).set(data.localPosition, movetime);

		if (data.skillIndex != 0 && data.skillIndex != controller.realRaidSkillIndex)
		{
			controller.run_SkillRaidView(data.skillIndex);
			controller.set_AIState(AIState.SKILL);
		}
		else if (data.AiState != get_AIState())
		{
			if (data.AiState == AIState.SKILL)
			{
				return;
			}

			if(data.AiState == AIState.ATTACK || data.AiState == AIState.SKILL)
			{
				// An empty monster list leaves the current target unchanged.
				if(UnitManager.instance.monUnitList.Count > 0)
				{
					set_TargetUnit(UnitManager.instance.monUnitList[0]);	
				}
			}
			
			if (get_AIState() == AIState.SKILL)
			{
				controller.Reset_Skill(false);
			}

			if (data.AiState == AIState.ATTACK)
			{
				controller.set_NormalAttack();
			}
			else if (get_AIState() == AIState.TombStone)
			{
				controller.revival_Unit(data.currentHp);
			}
			else
			{
				set_AIState(data.AiState);
			}
		}
		else if (get_AIState() == AIState.ATTACK && controller.get_AniState() == AniState.IDLE)
		{
			controller.set_NormalAttack();
		}
	}
}
