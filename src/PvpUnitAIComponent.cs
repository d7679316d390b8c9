/*
 * Drives a PvP opponent unit from received packets instead of local AI. play_AIUpdate is empty,
 * and in ControlHero, Update skips the base loop while the unit plays RUN. ReceiveGameData applies
 * the packet's rotation, eases the position over 0.35 seconds and resolves the target by team and
 * ID. It then picks one action: start a new skill, switch state, or reissue a normal attack when
 * an attacking unit has gone idle.
 */
using UnityEngine;

public class PvpUnitAIComponent : AIComponent
{
    public PvpUnitAIComponent(ComponentController _con) : base(_con)
    { }

    public override void set_AIState(AIState state)
    {
        if (state == AIState.ControlHero)
        {
            controller.play_Ani(AniState.RUN);
        }
        base.set_AIState(state);
    }

    public override void Update()
    {
        if (m_aiState == AIState.ControlHero)
        {
            return;
        }
        base.Update();
    }

    protected override void play_AIUpdate()
    { }

    public override void ReceiveGameData(RaidPacketData _data)
    {
        PvpPacketData data = (PvpPacketData)_data;

        float movetime = 0.35f;
        data.RotationCheck(controller.get_transform);
        controller.get_transform.localRotation = Quaternion.Euler(data.localEulerAngles);
        TransAni.position(controller.get_Obj()).set(data.localPosition, movetime);

        // A target ID of zero or less names no target, so the current target is kept.
        if (data.targetUniqueID > 0)
        {
            ComponentController targetCon = UnitManager.instance.getPvpTargetUnit((TeamType)data.TargetUnitTargetTeam, data.targetUniqueID);
            if (targetCon != null)
            {
                set_TargetUnit(targetCon);
            }
        }

        // A skill index different from the running one starts that skill; repeats of the running
        // index fall through to the state checks.
        if (data.skillIndex != 0 && data.skillIndex != controller.realRaidSkillIndex)
        {
            controller.run_SkillRaidView(data.skillIndex);
            controller.set_AIState(AIState.SKILL);
        }
        else if (data.AiState != get_AIState())
        {
            // A SKILL state without a new skill index is ignored; skills start only through the
            // index check above.
            if (data.AiState == AIState.SKILL)
            {
                return;
            }
            if (get_AIState() == AIState.SKILL)
            {
                controller.Reset_Skill(false);
            }
            if (data.AiState == AIState.ATTACK)
            {
                controller.set_NormalAttack();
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
