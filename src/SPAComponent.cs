/*
 * Moves a unit along a scripted path while a skill plays: a dash, target dash, teleport, repeated
 * bounds toward a target, a return to the start position, a four-leg Angela dash, or an
 * out-and-back dash. The constructor resolves the target and precomputes positions in init.
 * set_SPASpeed then turns SpaData frame counts into seconds. Each Update adds frame time to
 * checkTime and runs the state machine for the SPA type, which moves through Wait, Action,
 * optionally AtkWait, and End. End calls set_Destroy. Movement interpolates between startPos and
 * targetPos and snaps to a NavMesh sample.
 */
using UnityEngine;
using UnityEngine.Events;

public class SPAComponent : ComponentBase
{
	enum SpaState
	{
		None,
		Wait,
		Action,
		Pause,
		AtkWait,
		End
	}

	public SPAComponent(SpaData _data , ComponentController control , float _nAttackAniSpeed , int _nSkillID) : base(control)
	{
		m_pSpaData = _data;
		m_nSkillID = _nSkillID;
		init();
		// This must run after init, because init resets totalTime to 0.
		set_SPASpeed(_nAttackAniSpeed);
	}

	public void set_SPASpeed(float aniSpeed)
	{
		// Frames become seconds at 0.0333 per frame, divided by animation speed. For example,
		// start frame 15 at speed 1.5 gives 15 × 0.0333 / 1.5 ≈ 0.333 s. Loop and return times
		// stay unchanged when their frame count is 0.
		float nGap = (1f/aniSpeed);
		startTime = m_pSpaData.spaStartFrame * 0.0333f * nGap;
		endTime = m_pSpaData.spaEndFrame* 0.0333f * nGap;
		if(m_pSpaData.spaLoopFrame > 0)
			loopTime = m_pSpaData.spaLoopFrame* 0.0333f * nGap;
		if(m_pSpaData.spaReturnFrame > 0)
			returnTime = m_pSpaData.spaReturnFrame*0.0333f * nGap;
		totalTime = endTime - startTime;
	}

	public override void init()
	{
		checkTime = 0f;
		m_spaState = SpaState.Wait;
		playTime = 0f;
		totalTime = 0;
		objTr = controller.get_transform;
		comType = ComponentType.SPAComponent;

		m_navAgent = controller.get_NavMeshAgent();
		// The NavMesh agent stays enabled only for Bounds.
		controller.set_NavEnabled(m_pSpaData.spaType == SPAType.Bounds);

		switch(m_pSpaData.spaType)
		{
		case SPAType.Teleport:
		case SPAType.TargetDash:
		case SPAType.TargetCenterDash:
			find_Target();
			if(m_targetUnit == null)
			{
				m_spaState = SpaState.End;
				return;
			}
			if(m_targetUnit != controller)
				m_pSpaData.spaMoveLen = controller.get_Radius() + m_targetUnit.get_Radius();
			else
				m_spaState = SpaState.End;
			break;

		case SPAType.Bounds:
			find_Target();
			if(m_targetUnit == null)
			{
				m_spaState = SpaState.End;
				return;
			}
			// The stopping distance is 70% of the combined radii. Radii 1 and 0.5 give 1.05.
			m_nRadius = (controller.get_Radius() + m_targetUnit.get_Radius()) * 0.7f;
			break;
		case SPAType.TelStartPos:
			if(controller.get_TeamType() == TeamType.Monster)
				targetPos = CastleManager.instance.getMonsterStartPos(BattleManager.instance.battleRound,controller.roundStartPos);
			else
				targetPos = CastleManager.instance.getHeroStartPos(BattleManager.instance.battleRound,controller.roundStartPos);
			break;
		case SPAType.AngelaDash:
			find_Target();
			if(m_targetUnit == null)
			{
				m_spaState = SpaState.End;
				return;
			}
			Vector3 vTarget = m_targetUnit.get_Pos();
			// Places three points spaMoveLen from the target, turned 90, 0 and -90 degrees about
			// the up axis from the caster's facing. A temporary transform does the rotation and is
			// then destroyed.
			for(int i=0; i<3; ++i)
			{
				Transform target = new GameObject().transform;
				target.position = vTarget;
				target.rotation = controller.get_transform.rotation;
				target.Rotate(Vector3.up, 90-(i*90));
				target.position +=target.forward*m_pSpaData.spaMoveLen ;
				m_angelaBasePos[i] = target.position;
				GameObject.Destroy(target.gameObject);
			}
			// The fourth leg returns to the caster's current position.
			m_angelaBasePos[3] = controller.get_Pos();
			break;
		}
	
	}

	void find_Target()
	{
		// With a skill ID, the skill table's target and condition choose the unit. If nothing is
		// chosen, the controller's current target is used.
		if(m_nSkillID > 0)
		{
			SkillTarget nTarget = TableDataManager.instance.get_SkillTableData(m_nSkillID).target;
			SkillTargetCondi nCondi = TableDataManager.instance.get_SkillTableData(m_nSkillID).targetCondi;
			TeamType nType = UnitManager.instance.get_SkillSendTeamType((controller.get_TeamType() == TeamType.Hero) , nTarget);

			if(nCondi == SkillTargetCondi.CurrentTarget)
			{
				if(nTarget == SkillTarget.EnemyTeam)
				{
					m_targetUnit = controller.get_TargetUnit();
					if(m_targetUnit == null)
					{
						controller.find_Target();
						m_targetUnit = controller.get_TargetUnit();
					}
				}
			}
			else
			{
				if(controller.isAngry() == false)
				{//탐발 상태가 아닐 때 현재 공격하는 유닛이 없을때만,,
					// Outside the angry state, only an enemy-targeting skill with a control target
					// keeps the current target.
					if(nTarget != SkillTarget.EnemyTeam || controller.get_ControlTargetUnit == null)
						m_targetUnit = UnitManager.instance.get_SkillTypeCondiUnit(nType , nCondi , Vector3.zero , controller);
				}
			}
		}
		if(m_targetUnit == null)
			m_targetUnit = controller.get_TargetUnit();
	}

	public override void InitRound()
	{
		set_Destroy();
	}


	public override void pauseUnit(bool bPause)
	{
		if(bPause)
		{
			pauseState = m_spaState;
			m_spaState = SpaState.Pause;
		}
		else
			m_spaState = pauseState;
	}

	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.SPAComponent);
		m_spaState = SpaState.None;
	}

	public override void destroy()
	{
		m_spaState = SpaState.None;
	}

	public override void Update()
	{
		checkTime += Time.deltaTime;
		switch(m_pSpaData.spaType)
		{
		case SPAType.Dash:
		case SPAType.BackDash:
		case SPAType.TargetDash:
		case SPAType.TargetCenterDash:
			update_Dash();
			break;
		case SPAType.Teleport:
			update_Teleport();
			break;
		case SPAType.Bounds:
			update_Bounds();
			break;
		case SPAType.TelStartPos:
			update_TelStartPos();
			break;
		case SPAType.AngelaDash:
			update_AngelaDash();
			break;
		case SPAType.DashReturn:
			update_ReturnDash();
			break;
		case SPAType.DashWaitReturn:
			update_DashWaitReturn();
			break;
		default:
			break;
		}
	}

	void update_Dash()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				m_spaState = SpaState.Action;
				startPos = objTr.position;

				if(m_pSpaData.spaType == SPAType.TargetDash)
				{
					// Attack range is capped at 10. The dash lands a random 0 to range beyond the
					// combined radii, at a random angle around the target. With radii summing to 2
					// and a roll of 3, it lands 5 units from the target.
					float nRange = (controller.get_UnitData(StatType.Range) > 10) ? 10 : controller.get_UnitData(StatType.Range);

					float nDist = Random.Range(0 ,nRange);
					float nTargetRadius = (m_targetUnit.get_Radius() + controller.get_Radius());
					int nTargetAngle = Random.Range(0 , 360);

					Vector3 vDir = new Vector3(nTargetRadius + nDist ,0,0);
					vDir = Quaternion.AngleAxis(nTargetAngle,Vector3.up) * vDir;

					targetPos = m_targetUnit.get_Pos() + vDir;
				}
				else if(m_pSpaData.spaType == SPAType.TargetCenterDash)
				{
					targetPos = (m_targetUnit.get_Pos() + objTr.position)/2;
				}
				else
				{
					targetPos = objTr.position + objTr.forward * m_pSpaData.spaMoveLen;
				}
				
				totalTime = endTime - startTime;

				// Runs the first Action step in the same frame the dash starts.
				update_Dash();
			}
			break;
		case SpaState.Action:
			playTime +=Time.deltaTime;
			if(checkTime >= endTime)
				m_spaState = SpaState.End;
			else
			{
				// Tries sample radii from the agent radius up to 4 more. If none hits, the unit
				// stays put this frame.
				for(int i=0; i<5; ++i)
				{
					if(NavMesh.SamplePosition(Vector3.Lerp(startPos,targetPos,playTime/totalTime), out hit, m_navAgent.radius+i , 1))
					{
						objTr.position = hit.position;
						break;
					}
				}
			}
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}

	void update_DashWaitReturn()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				m_spaState = SpaState.Action;
				startPos = objTr.position;
				targetPos = objTr.position + objTr.forward * m_pSpaData.spaMoveLen;
				// totalTime serves as an absolute checkTime threshold here. The outward leg lasts
				// returnTime minus startTime; Lerp clamps its fraction, so the unit holds at the
				// far point once the leg is done.
				totalTime = returnTime;
				moveTime = returnTime - startTime;
			}
			break;
		case SpaState.Action:
			playTime +=Time.deltaTime;
			for(int i=0; i<5; ++i)
			{
				if(NavMesh.SamplePosition(Vector3.Lerp(startPos,targetPos,playTime/moveTime), out hit, m_navAgent.radius+i , 1))
				{
					objTr.position = hit.position;
					break;
				}
			}
			if(checkTime >= totalTime)
			{
				if(m_bReturn == false)
				{
					m_spaState = SpaState.AtkWait;
					// Waits at the far point until checkTime reaches loopTime.
					totalTime = loopTime;
				}
				else
					m_spaState = SpaState.End;
			}
			break;
		case SpaState.AtkWait:
			if(checkTime >= totalTime)
			{
				m_spaState = SpaState.Action;
				m_bReturn = true;
				playTime = 0;
				targetPos = startPos;
				startPos = objTr.position;
				totalTime = endTime;
				// The way back runs from loopTime to endTime toward the original start.
				moveTime = endTime - loopTime;
			}
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}
	
	
	void update_ReturnDash()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				m_spaState = SpaState.Action;
				startPos = objTr.position;
				targetPos = objTr.position + objTr.forward * m_pSpaData.spaMoveLen;
				totalTime = returnTime;
				moveTime = returnTime - startTime;
			}
			break;
		case SpaState.Action:
			playTime +=Time.deltaTime;
			for(int i=0; i<5; ++i)
			{
				if(NavMesh.SamplePosition(Vector3.Lerp(startPos,targetPos,playTime/moveTime), out hit, m_navAgent.radius+i , 1))
				{
					objTr.position = hit.position;
					break;
				}
			}
			if(checkTime >= totalTime)
			{
				if(m_bReturn == false)
				{
					m_bReturn = true;
					playTime = 0;
					targetPos = startPos;
					objTr.LookAt(targetPos);
					startPos = objTr.position;
					totalTime = endTime;
					// Turns to face the start, then covers the way back between returnTime and
					// endTime.
					moveTime = endTime - returnTime;
				}
				else
					m_spaState = SpaState.End;
			}
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}

	void update_Teleport()
	{
		if(m_targetUnit == null)
		{
			m_spaState = SpaState.End;
		}

		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				Vector3 vDir = (controller.get_Pos() - m_targetUnit.get_Pos()).normalized;
				// Lands on the target-to-caster line, spaMoveLen plus attack range from the
				// target. With radii summing to 1.5 and range 2, that is 3.5 units.
				targetPos =m_targetUnit.get_Pos() + vDir * (m_pSpaData.spaMoveLen + controller.get_UnitData(StatType.Range));

				objTr.position = targetPos;
				m_spaState = SpaState.Action;
			}
			break;
		case SpaState.Action:
			m_spaState = SpaState.End;
			controller.set_LookAtTarget(m_targetUnit.get_Pos());
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}

	}

	void getTargetBoundsPos()
	{
		if(m_targetUnit == null || m_targetUnit.check_UnitLive() == false)
			find_Target();
		
		if(m_targetUnit == null)
		{
			set_Destroy();
			return;
		}
		controller.set_LookAtTarget(m_targetUnit.get_Pos());
		startPos = objTr.position;
		// The distance to a point m_nRadius in front of the target, capped at spaMoveLen, sets how
		// far to step along the caster's forward.
		targetPos = m_targetUnit.get_Pos() + m_targetUnit.get_transform.forward * m_nRadius;
		float nGap =Mathf.Abs( Vector3.Distance(startPos, targetPos));
		
		if(nGap > m_pSpaData.spaMoveLen)
			nGap = m_pSpaData.spaMoveLen;
		
		targetPos = objTr.position + objTr.forward * nGap;
	}

	void update_Bounds()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				m_spaState = SpaState.Action;
				getTargetBoundsPos();
				totalTime = endTime - startTime;
			}
			break;
		case SpaState.Action:
			playTime += Time.deltaTime;

			// Moves only while farther than the stopping distance. Every loopTime the aim point is
			// recomputed.
			if(m_targetUnit != null &&Vector3.Distance(objTr.position,m_targetUnit.get_Pos()) > m_nRadius)
			{
				nextPos = Vector3.Lerp(startPos,targetPos,playTime/loopTime);
				for(int i=0; i<5; ++i)
				{
					if(NavMesh.SamplePosition(nextPos, out hit, m_navAgent.radius+i , 1))
					{
						objTr.position = hit.position;
						break;
					}
				}
			}
			if(playTime >= loopTime)
			{
				getTargetBoundsPos();
				playTime = 0f;
			}
			if(checkTime >= endTime)
				m_spaState = SpaState.End;
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}

	void update_TelStartPos()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				controller.set_LookAtTarget(targetPos);
				objTr.position = targetPos;
				m_spaState = SpaState.Action;
			}
			break;
		case SpaState.Action:
			m_spaState = SpaState.End;
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}

	void get_AngelaMovePos()
	{
		startPos = objTr.position;
		Vector3 moveRange = Random.insideUnitSphere;
		moveRange.y = 0;
		// Offsets the leg's base point by a random flat offset within the caster's radius.
		targetPos = m_angelaBasePos[m_nMoveIndex] + (moveRange*controller.get_Radius());
		
		playTime = 0f;
		m_spaState = SpaState.Action;
		controller.set_LookAtTarget(targetPos);
	}

	void update_AngelaDash()
	{
		switch(m_spaState)
		{
		case SpaState.Wait:
			if(checkTime >= startTime)
			{
				get_AngelaMovePos();
			}
			break;
		case SpaState.Action:
			playTime +=Time.deltaTime;
			for(int i=0; i<5; ++i)
			{
				if(m_navAgent != null &&NavMesh.SamplePosition(Vector3.Lerp(startPos,targetPos,playTime/loopTime), out hit, m_navAgent.radius+i , 1))
				{
					objTr.position = hit.position;
					break;
				}
			}
			if(playTime >= loopTime)
			{
				// Each of the four legs lasts loopTime. After each of the first three, the unit
				// faces the target and waits another loopTime in AtkWait. Finishing the fourth
				// leg, or reaching endTime, ends the component.
				if(++m_nMoveIndex == m_angelaBasePos.Length)
					m_spaState = SpaState.End;
				else
				{
					playTime = 0;
					controller.set_LookAtTarget(m_targetUnit.get_Pos());
					m_spaState = SpaState.AtkWait;
				}
			}
			else if(checkTime >= endTime)
				m_spaState = SpaState.End;
			break;
		case SpaState.AtkWait:
			playTime +=Time.deltaTime;
			if(playTime >= loopTime)
				get_AngelaMovePos();
			break;
		case SpaState.End:
			set_Destroy();
			break;
		}
	}

	private SpaState m_spaState;
	private SpaState pauseState;
	private Vector3 targetPos;
	private Vector3 startPos;
	private Vector3 nextPos;
	float startTime;
	float loopTime;
	float endTime;
	float returnTime;
	float checkTime;
	float totalTime;
	float playTime;
	private Transform objTr;

	private SpaData m_pSpaData;
	private NavMeshAgent m_navAgent;
	private NavMeshHit hit;
	private ComponentController m_targetUnit;
	int m_nSkillID;
	private float m_nRadius;

	int m_nMoveIndex;
	bool m_bReturn = false;
	Vector3[] m_angelaBasePos = new Vector3[4];

	float moveTime;
}
