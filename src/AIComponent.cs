/*
 * Runs a unit's combat behaviour as a per-frame state machine over AIState, issuing animation,
 * movement, attack and skill calls through the owning ComponentController. Update switches on the
 * current state, mostly waiting for an animation to end or a condition to clear before calling
 * set_AIState or play_AIUpdate. set_AIState(state) filters requests, redirects ordinary states to
 * CONTROLPOS while m_bControllMove is set, then runs the new state's entry actions and toggles the
 * CharacterController. play_AIUpdate keeps or re-finds a target through find_Target, whose search
 * is throttled by m_nSearchAiCool. check_Attack then attacks, waits or chases.
 */
using UnityEngine;

public class AIComponent : ComponentBase 
{
	public bool m_bControllMove;
	public Vector3 m_vControllPos;
	/// <summary>
	/// Seconds between target re-searches while a live target is held; at 0.3 a unit re-evaluates
	/// at most about three times a second.
	/// </summary>
	protected float SEARCH_AI_COOL = 0.3f;

	protected AIState m_aiState;
    /// <summary>
    /// State held before the last transition through set_AIState(state); the Petrifying case in
    /// Update restores it directly.
    /// </summary>
    private AIState m_beforAIState;
	protected ComponentController m_AttachUnitCon;
	protected ComponentController m_targetUnitCon;
	/// <summary>
	/// Forced target; find_Target prefers it while it is alive and drops it once it dies.
	/// </summary>
	protected ComponentController m_ControlTargetUnitCon;
	protected Vector3 m_targetPos;
	protected TeamType m_myTeamType;
	protected TeamType m_enemyTeamType;
	protected float m_nUnitRadius;
	protected float m_nUnitAttackRange;
	protected AITargetState m_targetState;
	/// <summary>
	/// While set with a non-null target, find_Target keeps the current target instead of searching.
	/// </summary>
	bool m_bAngry;
	AIType m_AiType;

	protected float m_nSearchAiCool;
	/// <summary>
	/// Countdown in seconds for ControIdle; Update returns to IDLE when it reaches zero.
	/// </summary>
	protected float m_nControIdleTime;

	/// <summary>
	/// Animation started on entering ATTACK or SKILL; Update treats the action as finished once the
	/// controller's animation no longer matches it.
	/// </summary>
	protected AniState m_stateRunAni;

	// Ai State별 Charactor Controller 추가 옵션
	// 사망, 파괴 상태에서는 꺼준다
	bool m_bCharactorController;

	public AIComponent(ComponentController _con) : base(_con) {}
	
	/// <summary>
	/// The enemy team is derived as Monster for Hero units and Hero for any other team; state
	/// starts at None so the first Update moves to IDLE.
	/// </summary>
	public override void init()
	{
		comType = ComponentType.AIComponent;
		m_targetState = AITargetState.Free;
		m_aiState = AIState.None;

		m_targetUnitCon = null;
		m_ControlTargetUnitCon = null;
		m_myTeamType = controller.get_TeamType();
		m_enemyTeamType = (m_myTeamType == TeamType.Hero ? TeamType.Monster : TeamType.Hero);

		m_nUnitRadius = controller.get_UnitData(StatType.UnitRadius);
		m_nUnitAttackRange = controller.get_UnitData(StatType.Range);
		m_AiType = controller.get_UnitTable().aiType;

		// Decides whether LookAtTarget turns the unit instantly or stores a point for
		// upDateSmoothLookAt.
		m_bRaidBossAI = UtilMain.Check_RaidBossType(controller.get_UnitTable().monGroupType);
	}
	
	/// <summary>
	/// Summoned units are killed at round change; units that are dead or tombstoned stay down and
	/// stop updating.
	/// </summary>
	public override void InitRound()
	{
		if (controller.unitOwnerType == UNIT_OWNER.SummonUnit)
		{
			controller.remove_DeathSkill();
			controller.set_UnitDie();
		}
		if (m_aiState == AIState.DIE || m_aiState == AIState.TombStone)
		{
			if (m_aiState == AIState.DIE)
			{
				controller.set_UnitTombStone();
			}
			// Assigned directly, bypassing the guards in set_AIState, so a DIE unit can reach
			// DESTROY and a TombStone unit can return to DIE.
			m_aiState = (controller.unitOwnerType == UNIT_OWNER.Player) ? AIState.DIE : AIState.DESTROY;
			controller.m_bUpdateOn = false;
			return;
		}
		// 스킬상태에서 라운드 전환되면 스킬 쿨타임 초기화
		if (m_aiState == AIState.SKILL)
		{
			controller.Reset_Skill(true);
		}

		// Living units start the next round without targets, so play_AIUpdate searches again.
		m_targetUnitCon = null;
		m_ControlTargetUnitCon = null;
	}

	public override void destroy()		
	{
	}

	/// <summary>
	/// While set, set_AIState(state, pos) only records the state and position; pauseUnit(false)
	/// replays them.
	/// </summary>
	bool m_bPause;
	AIState m_PauseState;
	Vector3 m_StatePos;
	/// <summary>
	/// Point that upDateSmoothLookAt rotates toward for raid boss AI.
	/// </summary>
	Vector3 targetPos;
	bool m_bRaidBossAI = false;
	/// <summary>
	/// Stun and AttachMon components freeze the whole machine, including smooth rotation.
	/// </summary>
	public override void Update()
	{
		if (controller.check_Component(ComponentType.StunComponent)   ||
			controller.check_Component(ComponentType.AttachMonComponent))
		{
			return;
		}

		switch( m_aiState )
		{
		case AIState.None:
			set_AIState( AIState.IDLE );
			break;
		// Leaves SPAWN when the spawn animation ends; raid bosses switch the camera to the raid
		// view at that moment.
		case AIState.SPAWN:
			if (controller.get_AniState() != AniState.SPAWN)
			{
				if (controller.isRaidBoss)
				{
					CameraManager.instance.setRaidBattleView();
				}
				set_AIState( AIState.IDLE );
			}
			break;
		case AIState.IDLE:
		{
			// While isFirstSkillWait is set, idle units neither search nor attack.
			if (BattleManager.instance.isFirstSkillWait == false)
			{
				play_AIUpdate();
			}
		} break;
		case AIState.MOVE:
			play_AIUpdate();
			break;
		case AIState.ATTACK:
			// The attack is over once the animation has changed, so the attack is reset and the
			// next action decided; meanwhile non-raid units keep facing the target.
			if (controller.get_AniState() != m_stateRunAni)
			{
				controller.reset_Attack();
				play_AIUpdate();
			} else if ( m_targetUnitCon != null &&
						controller.isRaidBoss == false )
				LookAtTarget(controller.get_TargetUnit().get_Pos());
			break;
		case AIState.WAITATTACK:
			play_AIUpdate();
			break;
		case AIState.DIE:
			if (controller.get_AniState() != AniState.DIE)
			{
				set_AIState(AIState.TombStone);
			}
			break;
		case AIState.DESTROY:
			break;
		// While the hit animation plays the unit can still strike a live target in range; when it
		// ends the unit returns to IDLE.
		case AIState.HIT:
			if (controller.get_AniState()  != AniState.HIT)
			{
				set_AIState(AIState.IDLE);
			}
			else
			{
				check_HitStateAttackAble();
			}
			break;
		case AIState.MovePoint:
			// On arrival the unit faces the round's monster start position, idles, and gives up
			// navigation.
			if (controller.checkMoveArrived(true))
			{
				controller.set_LookAtTarget(CastleManager.instance.getMonsterStartPos(BattleManager.instance.battleRound, 3));
				set_AIState(AIState.IDLE);
				controller.set_NavEnabled(false);
			}
			break;
		case AIState.SKILL:
			if (controller.get_AniState() != m_stateRunAni)
			{
				controller.Reset_Skill(false);
				play_AIUpdate();
			}
			else if(	m_targetUnitCon != null   &&
						controller.isRaidBoss == false &&
						controller.check_Component(ComponentType.SPAComponent) == false)
				LookAtTarget(controller.get_TargetUnit().get_Pos());
			break;
		// IDLE is assigned directly, skipping the IDLE entry actions, and play_AIUpdate
		// immediately decides the next state.
		case AIState.Zhonya:
			if (controller.isZhonyaState == false)
			{
				m_aiState = AIState.IDLE;
				controller.pause_Ani(false);
				controller.Reset_Skill(false);
				play_AIUpdate();
			}
			break;
		case AIState.Petrifying:
			if (controller.isPetrifyingState == false)
			{
				// Restored directly, so the previous state's entry actions are not run again.
				m_aiState = m_beforAIState;
				controller.pause_Ani(false);
			}
			break;
		case AIState.CONTROLPOS:
			// Within 8 units the unit stops and idles its animation, but the state stays
			// CONTROLPOS, so it holds that spot.
			if (Vector3.Distance(controller.get_Pos(), m_targetPos) < 8f)
			{
				controller.set_MoveStop();
				controller.resetTargetUnit();
				controller.play_Ani(AniState.IDLE);
			}
			break;
		case AIState.ControlHero:
			// In a real raid arrival goes straight to IDLE; otherwise the target is cleared and
			// the unit spends one second in ControIdle.
			if (controller.checkMoveArrived(false))
			{
				if( BattleManager.instance.battleState == BattleState.RealRaidBattle)
					set_AIState(AIState.IDLE);
				else
				{
					m_nControIdleTime = 1f;
					m_targetUnitCon = null;
					set_AIState(AIState.ControIdle);
				}
			}
			break;
		// play_AIUpdate runs here but check_Attack will not chase and check_AvailableSkill returns
		// false, so the unit only fights what is already in range.
		case AIState.ControIdle :
			play_AIUpdate();
			m_nControIdleTime -= Time.deltaTime;
			if (m_nControIdleTime <= 0)
			{
				set_AIState(AIState.IDLE);
			}
			break;
		case AIState.WIN:
			// set_AIState(WIN) stops running units, so the WIN animation starts once the unit has
			// reached IDLE.
			if (controller.get_AniState() == AniState.IDLE)
			{
				controller.play_Ani(AniState.WIN);
			}
			break;
		case AIState.SPAWNCheck:
			if(CastleManager.instance.isInRoundCollider(BattleManager.instance.battleRound, controller.get_Pos()))
				set_AIState(AIState.IDLE);
			break;
        case AIState.Attach:
            // Losing the host, or the host dying, detaches the unit and kills it.
            if (m_AttachUnitCon == null || !m_AttachUnitCon.check_UnitLive())
            {
                set_AttachUnit(null);
                controller.set_Hp(0);
                controller.set_UnitDie();
            }
            break;
		}
		// Raid bosses that are not isCtBoss turn smoothly every frame, except during a skill.
		if (controller.isRaidBoss && !controller.isCtBoss)
		if (m_aiState != AIState.SKILL)
				upDateSmoothLookAt();
	}

	/// <summary>
	/// On resume, if the state changed while paused, the positional overload is re-run with the
	/// stored position so the deferred entry actions happen.
	/// </summary>
	public override void pauseUnit(bool bPause)
	{
		m_bPause = bPause;
		if (m_bPause)
		{
			m_PauseState = m_aiState;
		}
		else
		{
			if (m_PauseState != m_aiState)
			{
				set_AIState(m_aiState, m_StatePos);
			}
		}
	}

	/// <summary>
	/// Sets the state without the guards of set_AIState(state); only CONTROLPOS, ControlHero and
	/// SPAWNCheck have entry actions here. CONTROLPOS also stores the point that redirection
	/// returns to.
	/// </summary>
	public void set_AIState(AIState _state, Vector3 _pos)
	{
		m_aiState = _state;
		if (m_bPause)
		{
			m_StatePos = _pos;
			return;
		}
		switch( m_aiState )
		{
		case AIState.CONTROLPOS:
			set_TargetPos(_pos);
			controller.play_Ani(AniState.RUN);
			controller.reset_Attack();
			controller.set_Move(_pos);
			m_vControllPos = _pos;
			break;
		case AIState.ControlHero:
			controller.set_MoveStop();
			controller.set_LookAtTarget(_pos);
			controller.play_Ani(AniState.RUN);
			controller.reset_Attack();
			controller.Reset_Skill(true);
			controller.set_Move(_pos);
			break;
		case AIState.SPAWNCheck:
			set_TargetPos(_pos);
			controller.play_Ani(AniState.RUN);
			controller.reset_Attack();
			controller.set_Move(_pos);
			break;
		}
	}

	public void set_ControllPos(bool _bControll)
	{
		m_bControllMove = _bControll;
	}
	public void set_ControllPosVec(Vector3 _pos)
	{
		m_vControllPos = _pos;
	}
	/// <summary>
	/// A request is dropped when the current state is DESTROY, when in DIE unless it is TombStone,
	/// and when in TombStone unless it is Revival or SKILL.
	/// </summary>
	public virtual void set_AIState( AIState state )
	{
		if (m_aiState == AIState.DESTROY)
		{
			return;
		}
		if (m_aiState == AIState.DIE)
		{
			if (state != AIState.TombStone)
			{
				return;
			}
		}
		if( m_aiState == AIState.TombStone )
		{
			if (state != AIState.Revival &&
				state != AIState.SKILL )
			{
				return ;
			}
		}
		// With the base check_HitAbleState a hit reaction only interrupts IDLE, WAITATTACK or
		// ControIdle.
		if ((state == AIState.HIT) && (check_HitAbleState() == false) )
		{
			return ;
		}

		// Runs before the redirect check, so leaving ATTACK for CONTROLPOS still cancels the
		// attack.
		if (m_aiState == AIState.ATTACK && (state != AIState.ATTACK)) controller.reset_Attack();
		
		// 몬스터 경계선 모드
		if (m_bControllMove)
		{
			if (	state == AIState.IDLE  || 
				state == AIState.MOVE  || 
				state == AIState.ATTACK  || 
				state == AIState.WAITATTACK)
			{
				set_AIState(AIState.CONTROLPOS, m_vControllPos);
				return;
			}
		}

		m_beforAIState = m_aiState;
		m_aiState = state;
		// Only DIE, TombStone and DESTROY clear this, disabling the CharacterController.
		bool bCharactorController = true;
		switch (m_aiState)
		{
		case AIState.SPAWN:
			controller.play_Ani(AniState.SPAWN);
			AddReadyEff readyEff = controller.get_Obj().GetComponent<AddReadyEff>();
			// The spawn effect component is added only when AddReadyEff has at least one frame.
			if (readyEff != null && readyEff.readyEffectFrame != null && readyEff.readyEffectFrame.Length > 0)
				controller.add_ComponentInGame(new SpawnComponent(controller, readyEff));
			break;
		case AIState.IDLE:		
		case AIState.ControIdle:
			{
				controller.realRaidSkillIndex = 0;
				controller.set_MoveStop();
				controller.play_Ani( AniState.IDLE );
			}
			break;
		case AIState.Revival:
			controller.m_bRevival = true;
			controller.set_MoveStop();
			controller.release_IngameComponent();
			controller.play_Ani(AniState.Revival);
			// The revival animation plays but the state is recorded as IDLE at once, so Update
			// never sees Revival.
			m_aiState = AIState.IDLE;
			break;

		case AIState.MOVE:		
			controller.play_Ani( AniState.RUN );
			break;

		case AIState.ATTACK:	
			{
				// 공격속도 변화 스킬이 있는지 확인한다
				controller.reset_AttackDelay();

				// Kept in m_stateRunAni for the end-of-attack check in Update.
				m_stateRunAni = controller.get_NormalAttackData().m_aniState;
				controller.play_Ani( m_stateRunAni);
				controller.set_MoveStop();
			}
			break;

		case AIState.SKILL:	
			{
				m_stateRunAni = controller.get_RunSkillAttackData().m_aniState;
				controller.play_Ani( m_stateRunAni);
				controller.set_MoveStop();
				controller.reset_Attack();
				controller.reset_AttackDelay();
			}
			break;

		case AIState.WAITATTACK:	
			{
				controller.play_Ani( AniState.IDLE );
				controller.set_MoveStop();
			}
			break;
			
		case AIState.DIE:			
			{
				// Death clears the target, hides the HP gauge, disables navigation, cancels attack
				// and skill, releases in-game components and resets buffs.
				bCharactorController = false;
				set_TargetUnit(null);
				controller.play_Ani(controller.bNoTouch ? AniState.NoTouchDie : AniState.DIE);
				controller.set_MoveStop();
				controller.set_HideHpGage(true);
				controller.set_NavEnabled(false);
				controller.reset_Attack();
				controller.Reset_Skill(true);
				controller.release_IngameComponent();
				controller.init_BuffCon();
			}
			break;
		case AIState.TombStone:
			{
				bCharactorController = false;
				controller.set_UnitTombStone();
			}
			break;
		case AIState.HIT:			
			{
				controller.play_Ani( AniState.HIT );
				controller.set_MoveStop();
			}
			break;
		case AIState.WIN:
			{
				// Only moving or running units are stopped here; others keep their animation until
				// Update sees IDLE.
				if (controller.get_AniState() == AniState.Move ||
					controller.get_AniState() == AniState.RUN)
				{
					controller.set_MoveStop();
					controller.play_Ani(AniState.IDLE);
				}
				break;
			}
				
		case AIState.MovePoint:
		case AIState.CONTROLPOS:
		case AIState.ControlHero:
			controller.play_Ani(AniState.Move);
			break;

		// Both drop the target and cancel actions; only Fear plays the run animation.
		case AIState.ChageMez:
		case AIState.Fear:
			controller.resetTargetUnit();
			controller.set_MoveStop();
			controller.reset_Attack();
			controller.Reset_Skill(true);
			if (m_aiState == AIState.Fear)
			{
				controller.play_Ani(AniState.RUN);
			}
			break;
		case AIState.Zhonya:
		case AIState.Petrifying:
			// Animation is frozen until Update sees the Zhonya or petrify flag clear.
			controller.pause_Ani(true);
			break;
		case AIState.KnockBack:
			controller.set_MoveStop();
			controller.reset_Attack();
			controller.Reset_Skill(true);
			controller.play_Ani(AniState.KnockDown);
			break;
		case AIState.DESTROY:
			bCharactorController = false;
			break;
        case AIState.Attach:
            controller.set_MoveStop();
			controller.reset_Attack();
			controller.Reset_Skill(true);
			controller.play_Ani(AniState.Attach);
            break;
		}

		if (m_bCharactorController != bCharactorController)
		{
			m_bCharactorController = bCharactorController;
			controller.get_CharacterController().enabled = m_bCharactorController;
		}
	}
	/// <summary>
	/// A non-null unit pins the target; null clears the flag but keeps the current target.
	/// </summary>
	public void set_bAngry(ComponentController pCon)
	{
		m_bAngry = (pCon != null);
		if (m_bAngry) m_targetUnitCon = pCon;
	}

	public bool get_bAngry()
	{
		return m_bAngry;
	}	

	public override AIState get_AIState()
	{
		return m_aiState;
	}

	public virtual RaidAIType get_RaidAIType()
	{
		return RaidAIType.None;
	}

	/// <summary>
	/// Zeroing the cooldown makes the next play_AIUpdate outside IDLE search again and pick up the
	/// new target at once.
	/// </summary>
	public void set_ControlTargetUnit( ComponentController _controllTarget)
	{
		m_ControlTargetUnitCon = _controllTarget;
		m_nSearchAiCool = 0f;
	}
	public ComponentController get_ControlTargetUnit
	{
		get{ return m_ControlTargetUnitCon;}
	}

	public virtual void set_TargetUnit( ComponentController targetUnit  )
	{
		m_targetUnitCon = targetUnit;
	}
	public void set_AttachUnit(ComponentController _attachUnit)
	{
		m_AttachUnitCon = _attachUnit;
	}
		
	public void set_TargetPos(Vector3 pos)
	{
		m_targetPos = pos;		
	}

	public override ComponentController get_TargetUnit()
	{
		return m_targetUnitCon;
	}

	/// <summary>
	/// Stun, AttachMon or an impossible battle blocks movement outright; otherwise only the listed
	/// active states with positive MoveSpeed may move.
	/// </summary>
	public override bool check_AvailableMove()
	{
		if (controller.check_Component(ComponentType.StunComponent) ||
			controller.check_Component(ComponentType.AttachMonComponent) ||
			controller.check_BattleImpossible())
		{
			return false;
		}
		switch (get_AIState())
		{
			case AIState.IDLE:
			case AIState.MOVE:
			case AIState.HIT:
			case AIState.ATTACK:
			case AIState.WAITATTACK:
			case AIState.SKILL:
			case AIState.SPAWNCheck:
			case AIState.CONTROLPOS:
			case AIState.ControlHero:
			case AIState.ControIdle:
			{
				if (controller.get_UnitData(StatType.MoveSpeed) <= 0)
				{ 
					return false;
				}
				return true;
			}				
		}
		return false;
	}

	/// <summary>
	/// Expects m_targetUnitCon to be set. Out of range the unit chases unless in ControIdle or
	/// interrupted, and only if it cannot attack or check_UnitStateSkill is false.
	/// </summary>
	protected void check_Attack()
	{

		if( check_TargetAttackRange() )
		{
			if( check_AvailableAttack() )
			{
				controller.run_UnitAttack();
			}
			else
			{
				set_AIState( AIState.WAITATTACK );
			}
		}else
		{
			if (m_aiState != AIState.ControIdle && controller.check_Component( ComponentType.InterruptComponent ) == false )
				if (check_AvailableAttack() == false ||  controller.check_UnitStateSkill() == false)
				{
					controller.set_Move(m_targetUnitCon.get_Pos());
					set_AIState(AIState.MOVE);
				}
		}
	}

	protected virtual bool check_HitAbleState()
	{
		switch( m_aiState )
		{
			case AIState.IDLE:
			case AIState.WAITATTACK:
			case AIState.ControIdle:
			{
				return true;
			}

		}

		return false;
	}

	protected void check_HitStateAttackAble()
	{
		if( check_TargetLive() == false )
		{	
			return;
		}

		if( check_TargetAttackRange() == false )
		{	
			return;
		}

		if( check_AvailableAttack() == false )
		{	
			return;
		}

		controller.run_UnitAttack();
	}

	protected bool check_TargetAttackRange()
	{
		// bNoTouch units count as always in range, except in ChallengeTowerBattle.
		if ( BattleManager.instance.battleState != BattleState.ChallengeTowerBattle &&
			 controller.bNoTouch )
		{
			return true;
		}
		return check_AttackRange( controller.get_Pos(), m_targetUnitCon.get_Pos(), m_nUnitAttackRange, m_nUnitRadius, m_targetUnitCon.get_UnitData(StatType.UnitRadius) );
	}

	/// <summary>
	/// Compares the gap between edges with the range: distance 10, radii 1 and 1.5 gives 7.5, which
	/// is in range for AttackRange 7.5.
	/// </summary>
	protected bool check_AttackRange(Vector3 currentPos, Vector3 m_targetPos, float AttackRange, float myUnitRadius, float targetUnitRadius)
	{
		float distance = Mathf.Abs(Vector3.Distance( currentPos, m_targetPos ));
		return ( distance - myUnitRadius - targetUnitRadius <= AttackRange );
	}

	/// <summary>
	/// The state vetoes first; only otherwise does the controller decide.
	/// </summary>
	public bool check_AvailableAttack()
	{
		switch( m_aiState )
		{
		case AIState.DIE:
		case AIState.TombStone:
		case AIState.DESTROY:
		case AIState.ChageMez:
		case AIState.Fear:
		case AIState.Zhonya:
		case AIState.Petrifying:
		case AIState.SPAWNCheck:
			return false;
		}
		return controller.check_AvailableAttack();
	}

	/// <summary>
	/// IDLE also returns false, so skills start only from an active state.
	/// </summary>
	public bool check_AvailableSkill()
	{
		switch (get_AIState())
		{
		case AIState.IDLE:
			return false;
		case AIState.SPAWN:
			return false;
		case AIState.DIE:
			return false;
		case AIState.TombStone:
			return false;
		case AIState.DESTROY:
			return false;
		case AIState.Zhonya:
			return false;
		case AIState.Petrifying:
			return false;
		case AIState.SPAWNCheck:
			return false;
		case AIState.ControIdle:
			return false;
		}
		
		return true;
	}

	protected bool check_TargetLive()
	{
		if( m_targetUnitCon == null || false == m_targetUnitCon.check_UnitLive())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs only during battle. A live target ticks the cooldown and forces a re-search only
	/// outside IDLE; a dead or missing target triggers a search at once.
	/// </summary>
	protected virtual void play_AIUpdate()
	{
		if (BattleManager.instance.isBattleState() == false)
		{
			return;
		}

		if(check_TargetLive())
		{
			m_nSearchAiCool -= Time.deltaTime;
			if(m_aiState != AIState.IDLE && m_nSearchAiCool <= 0 )
				play_AIFindTarget();
			
			// Re-checked because the search may have left no target.
			if (m_targetUnitCon != null)
			{
				check_Attack();
				LookAtTarget(controller.get_TargetUnit().get_Pos());
			}
		}
		else
		{
			play_AIFindTarget();
		}
	}
	/// <summary>
	/// An empty search stops the unit and drops it to IDLE.
	/// </summary>
	private void play_AIFindTarget()
	{
		m_targetState = AITargetState.Free;
		find_Target();
		if( get_TargetUnit() == null )
		{
			controller.set_MoveStop();
			set_AIState( AIState.IDLE );
		}
	}


	/// <summary>
	/// Raid boss AI only records the point for upDateSmoothLookAt; tower units never turn.
	/// </summary>
	public virtual void LookAtTarget(Vector3 pos)
	{
		//스무스하게 돌려준다
		if (m_bRaidBossAI)
		{
			targetPos = pos;
		}
		//타워 몬스터는 안 돈다
		else if (controller.isTowerUnit == false)
			controller.get_transform.LookAt(pos);
	}
	/// <summary>
	/// Each frame moves a fraction deltaTime*10 toward the goal, about 0.17 at 60 fps; when
	/// targetPos equals the unit's position it eases toward the identity rotation.
	/// </summary>
	void upDateSmoothLookAt()
	{
		Vector3 dir = targetPos - controller.get_Pos();
		if (dir == Vector3.zero)
			controller.get_transform.rotation = Quaternion.Slerp(controller.get_transform.rotation, Quaternion.identity, Time.deltaTime * 10);
		else
			controller.get_transform.rotation = Quaternion.Slerp(controller.get_transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 10);

	}
	/// <summary>
	/// Priority: an angry unit with a target keeps it, then a live control target, then charm
	/// (nearest unit of its own team, passing this controller), then the AiType rule. Any other
	/// AiType finds nothing.
	/// </summary>
	public void find_Target()
	{
		if (m_bAngry)
		{
			if (m_targetUnitCon != null)
				return;
		}

		ComponentController targetUnit = null;

		// 조종하고 있는 유닛이 있는 경우
		if( m_ControlTargetUnitCon != null )
		{
			if( m_ControlTargetUnitCon.check_UnitLive() )
			{
				targetUnit = m_ControlTargetUnitCon;
			}else
			{
				m_ControlTargetUnitCon = null;
			}
		}

		// 조종할 유닛이 없을시 인식범위 안에 적을 target으로 설정 한다.
		if( targetUnit == null )
		{	
			if (controller.check_Component(ComponentType.MezComponent) && ((MezComponent)controller.get_Component(ComponentType.MezComponent)).mezType == 	MezType.Charm)
			{
				targetUnit = UnitManager.instance.get_NearTargetUnit(m_myTeamType, controller.get_Pos(), controller);
			}
			else if (m_AiType == AIType.NearTarget)
			{
				targetUnit = UnitManager.instance.get_NearTargetUnit(m_enemyTeamType, controller.get_Pos());
			}
			else if (m_AiType == AIType.AttackTanker)
			{
				targetUnit = UnitManager.instance.get_NearTargetbyAttackType(m_enemyTeamType, AttackType.Tanker, controller.get_Pos());
			}
			else if (m_AiType == AIType.AttackADDealer)
			{
				targetUnit = UnitManager.instance.get_TargetbyJobHighAttack(m_enemyTeamType, JobType.Dealer, StatType.AD, controller.get_Pos());
			}
			else if (m_AiType == AIType.AttackAPDealer)
			{
				targetUnit = UnitManager.instance.get_TargetbyJobHighAttack(m_enemyTeamType, JobType.Dealer, StatType.AP, controller.get_Pos());
			}
			else if (m_AiType == AIType.AttackSupporter)
			{
				targetUnit = UnitManager.instance.get_NearTargetbyJob(m_enemyTeamType, JobType.Supporter, controller.get_Pos());
			}
            else if (m_AiType == AIType.AttachMon)
            {
                targetUnit = UnitManager.instance.get_NearTargetUnitNotAttachCom(m_enemyTeamType, controller.get_Pos());
            }
		}

		// Target 을 셋팅 한다.
		set_TargetUnit(targetUnit);
		// The cooldown restarts after every search, including one that found nothing.
		m_nSearchAiCool = SEARCH_AI_COOL;
	}

	/// <summary>
	/// The base implementation ignores raid packet data.
	/// </summary>
	public virtual void ReceiveGameData(RaidPacketData data)
	{

	}
}
