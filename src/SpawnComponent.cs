/*
 * Runs a unit's spawn effects as a per-unit component. While in the Run state, each Update adds
 * the frame time and fires, in array order, every effect whose frame value times 0.0333 has been
 * reached. Once all have fired, or when a round starts or the unit is cleaned, set_Destroy ends it
 * and removes it from its controller, and it does this only once. A pause stores the state it had
 * and restores it afterwards, so no time is counted while paused.
 */
using UnityEngine;

/// <summary>
/// Plays a unit's spawn effects (AddReadyEff on its prefab) at their frames while it spawns.
/// </summary>
public class SpawnComponent : ComponentBase
{
	AddReadyEff m_pReadyEff;
	float m_fRunTime;
	int m_nPlayCnt;

	public SpawnComponent(ComponentController control, AddReadyEff _readyEff) : base(control)
	{
		m_pReadyEff = _readyEff;
		init();
	}

	public override void init()
	{
		comType = ComponentType.SpawnComponent;
		m_State = CompState.Run;
		m_fRunTime = 0f;
		m_nPlayCnt = 0;
	}

	public override void pauseUnit(bool isPause)
	{
		if (isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}

	public override void Update()
	{
		if (m_State != CompState.Run)
			return;
		m_fRunTime += Time.deltaTime;
		// One long frame can fire several effects: frames 0 and 30 both fire once run time reaches
		// 0.999 seconds. Type, name and position arrays shorter than the frame array fall back to
		// None or null.
		while (m_nPlayCnt < m_pReadyEff.readyEffectFrame.Length && m_pReadyEff.readyEffectFrame[m_nPlayCnt] * 0.0333f <= m_fRunTime)
		{
			int i = m_nPlayCnt++;
			EffectManager.instance.makeUnitReadyEffect(controller, controller.get_transform,
				m_pReadyEff.readyEffectType != null && i < m_pReadyEff.readyEffectType.Length ? m_pReadyEff.readyEffectType[i] : ReadyEffectType.None,
				m_pReadyEff.readyEffectName != null && i < m_pReadyEff.readyEffectName.Length ? m_pReadyEff.readyEffectName[i] : null,
				m_pReadyEff.readyEffectPos != null && i < m_pReadyEff.readyEffectPos.Length ? m_pReadyEff.readyEffectPos[i] : null);
		}
		if (m_nPlayCnt >= m_pReadyEff.readyEffectFrame.Length)
			set_Destroy();
	}

	void set_Destroy()
	{
		if (m_State == CompState.End)
			return;
		m_State = CompState.End;
		controller.remove_ComponentInGame(ComponentType.SpawnComponent);
	}

	public override void InitRound()
	{
		set_Destroy();
	}

	public override void cleanUnit()
	{
		set_Destroy();
	}

	public override void destroy()
	{
		// Only marks the state, so a later set_Destroy call returns without removing the component
		// again.
		m_State = CompState.End;
	}
}
