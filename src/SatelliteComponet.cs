/*
 * Spawns a companion model beside the owner that follows the owner and attacks the owner's target.
 * m_pOwner is the same controller passed to the base. Two state machines run together. m_State is
 * the component lifecycle, where Init waits for the spawn animation to end. state is the
 * companion's behavior: waiting, running back to the owner, or attacking. AniUpdate returns to
 * IDLE and Wait whenever a non-looping clip ends, which also ends each attack. Each hit builds a
 * skill command from the prefab's attack data and sends it to SkillManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SatelliteComponet : ComponentBase
{
	private enum  State {Spwan, Wait, Run, Attacking};

	private ComponentController m_pOwner;
	
	private GameObject m_pUnitObj;
	private Transform  m_unitTrans;
	
	private Vector3    m_unitPos;
	
	private Animation  m_ani;
	private AniState   m_AniState;
	
	private float m_AttackDelay;
	
	private State state;

	private int nUseAttackCount;
	private bool bUseReadyEffect;

	private float AttackDelayTime;
	private float AttackFrameTime;
	
	private float[]   makeAttackEffectTime;
	private float     makeReadyEffectTime;

	private AttackData normalAtkData;

	private List<UnitSkillData> m_aUnitSkillDataList = new List<UnitSkillData>();

	/// <summary>
	/// Damage per hit, truncated to an int.
	/// </summary>
	private int m_nDmg = 0;
	public SatelliteComponet (ComponentController _con, UnitSkillData _pSkillData) : base(_con)
	{
		m_pOwner = _con;
		switch(_pSkillData.damageType)
		{
			case SkillDamageType.ADPer:
				// The Per types scale the owner's stat by skill value 1 as a percentage. For
				// example, 200 AD with a value of 150 gives 300.
				m_nDmg = (int)(_con.get_UnitData(StatType.AD) * (_pSkillData.get_SkillValue(1) * 0.01f));
			break;

			case SkillDamageType.APPer:
				m_nDmg = (int)(_con.get_UnitData(StatType.AP) * (_pSkillData.get_SkillValue(1) * 0.01f));
			break;

			case SkillDamageType.ADFixed:
			case SkillDamageType.APFixed:
				m_nDmg = (int)(_pSkillData.get_SkillValue(1));
			break;
		}
		init();
}
	
	public override void init ()
	{
		comType = ComponentType.SatelliteComponet;
		m_State = CompState.Init;
		
		makeUnit();

		initAtk ();
	}

    public override void InitRound()
    {
        setRelease();
    }

    void setRelease()
    {
		// The guard makes repeated calls, such as destroy after InitRound, do nothing.
		if(m_State != CompState.End)
		{
			if (m_pUnitObj != null)
			{
				GameObject.Destroy(m_pUnitObj);
			}
			m_pUnitObj = null;

			controller.remove_ComponentInGame(ComponentType.SatelliteComponet);
			m_State = CompState.End;
		}
    }

	public override void pauseUnit (bool isPause)
	{
		if(isPause)
		{
			// Pausing freezes the current clip. Resuming restores its normal speed.
			m_ani[TextData.Unit_AniName[(int)m_AniState]].speed = 0;
			
			m_pauseState = m_State;
			m_State  = CompState.Pause;
		}
		else
		{
			m_ani[TextData.Unit_AniName[(int)m_AniState]].speed = 1.0f;
			
			m_State = m_pauseState;
		}
	}

	public override void Update ()
	{
		switch(m_State)
		{
			case CompState.Init:
				AniUpdate();
				// Init becomes Run once AniUpdate has swapped the finished SPAWN clip for IDLE.
				if(m_AniState == AniState.IDLE)
				{
					m_State = CompState.Run;
				}
				break;

			case CompState.Run:
				AniUpdate();

				UpdateAtk();
				break;
		}	
	}

	public override void destroy ()
	{
		setRelease();
	}
	
	void makeUnit()
	{
		m_pUnitObj = Object.Instantiate(Resources.Load("Effect/UnitSkill/Duran/Duran_Sub")) as GameObject;

		m_unitTrans = m_pUnitObj.transform;

		m_unitPos = m_pOwner.get_Pos();
		// The companion spawns 8 units along -x from the owner.
		m_unitPos.x -= 8.0f;
		m_unitTrans.position = m_unitPos;

		m_ani    = m_pUnitObj.GetComponentInChildren<Animation>();
		
		// AlwaysAnimate keeps clips playing off screen, so clip ends that AniUpdate checks with
		// isPlaying are not tied to visibility.
		m_ani.cullingType = AnimationCullingType.AlwaysAnimate;
		
		set_UnitAnimation(AniState.SPAWN);
	}
   
	void initAtk()
	{
		UnitAttackData attackData = m_pUnitObj.GetComponent<UnitAttackData>();
		
		normalAtkData = attackData.getNorAtkData;
			
		m_aUnitSkillDataList.Add( new UnitSkillData(10,1) );
			
		m_AttackDelay = 2.0f;
		
		setMakeTime(normalAtkData);
		
		AttackDelayTime = 0.0f;
		AttackFrameTime = 0.0f;
		
		state = State.Wait;
		nUseAttackCount = 0;
		bUseReadyEffect = false;
		
		// The delay is also handed to the controller. The local timer starts full, so the first
		// attack can begin as soon as the owner has a target.
		controller.set_AttackDelay(m_AttackDelay);
		
		AttackDelayTime = m_AttackDelay;
	}

	void setMakeTime(AttackData _pAtkData)
	{
		// Multi-hit attacks take their frames from m_pNNumAtk. If that array has exactly one
		// entry, the single attackFrame field is used instead.
		int nAtkCount = _pAtkData.m_pNNumAtk == null ? 1: _pAtkData.m_pNNumAtk.attackFrame.Length;
		
		makeAttackEffectTime = new float [nAtkCount];
		if(nAtkCount > 1)
		{
			for(int i=0; i<nAtkCount;++i)
			{
				// Frames become seconds at 0.0333 each. For example, frame 15 gives 0.4995 seconds
				// of AttackFrameTime.
				makeAttackEffectTime[i] = _pAtkData.m_pNNumAtk.attackFrame[i] * 0.0333f;
			}
		}
		else
		{
			makeAttackEffectTime[0] = _pAtkData.attackFrame * 0.0333f;
		}
		
		makeReadyEffectTime = _pAtkData.readyEffectFrame * 0.0333f;
	}
	
	void UpdateAtk()
	{
		switch(state)
		{
		case State.Wait:
				// Moving back to the owner takes priority over attacking.
				if(Vector3.Distance(m_unitTrans.position, m_pOwner.get_Pos()) >= 8.0f)
				{
					state = State.Run;
					
					set_UnitAnimation(AniState.RUN);
				}
				else if( (AttackDelayTime >= m_AttackDelay) && m_pOwner.get_TargetUnit() != null)
				{
					state = State.Attacking;
					
					m_unitTrans.LookAt( m_pOwner.get_TargetUnit().get_Pos());
					
					AttackDelayTime = 0.0f;
					AttackFrameTime = 0.0f;
					
					nUseAttackCount = 0;
					bUseReadyEffect = false;

					set_UnitAnimation(AniState.ATTACK);
				}
			break;
			
		case State.Run:
			
			// The companion moves 50 units per second along its current forward. Slerp clamps its
			// factor, so at 60 fps (factor 0.83) it turns almost fully toward a point 2 units
			// along -x from the owner each frame.
			m_unitTrans.position = m_unitTrans.position + m_unitTrans.forward * 50 * Time.deltaTime;
					   
			m_unitPos = m_pOwner.get_Pos();
			m_unitPos.x -= 2.0f;
			
			Quaternion lookRotaton = Quaternion.LookRotation(m_unitPos - m_unitTrans.position);
			
			m_unitTrans.rotation = Quaternion.Slerp(m_unitTrans.rotation, lookRotaton, Time.deltaTime*50);
			
			// Stopping at 8.2 rather than 8.0 leaves a small margin before the 8.0 check in Wait
			// sends it running again.
			if( Vector3.Distance(m_unitTrans.position, m_pOwner.get_Pos()) <= 8.2f)
			{
				state = State.Wait;
				
				set_UnitAnimation(AniState.IDLE);
			}
			
			break;
			
		case State.Attacking:
			
			AttackFrameTime += Time.deltaTime;
			
			// The ready effect fires once per attack, on the first frame at or after its time.
			if( !bUseReadyEffect && check_ReadyEffectFrame(AttackFrameTime) )
			{
				EffectManager.instance.makeUnitReadyEffect(controller,
				                                           controller.get_transform,
				                                           normalAtkData.readyEffectType,
				                                           normalAtkData.readyEffectName,
				                                           normalAtkData.readyEffectPos);
				
				bUseReadyEffect = true;
			}
			
			// Hits fire in order, one per frame at most, as the elapsed time passes each entry. If
			// the attack clip ends first, AniUpdate switches to Wait and the remaining hits are
			// skipped.
			if( nUseAttackCount < makeAttackEffectTime.Length &&  check_AttackFrame(AttackFrameTime, nUseAttackCount) )
			{
				DamageData m_atk = new DamageData(m_pOwner, m_nDmg, 0, false, true, m_pOwner.get_SubDamageData(),normalAtkData.damageEffect, 1, DamageData.DamageType.Normal, 0, false);

				UnitSkillCmdData cmdData = new UnitSkillCmdData(m_pOwner,m_aUnitSkillDataList,normalAtkData, m_atk);

				cmdData.m_bHeroSkill = m_pOwner.get_TeamType() == TeamType.Hero;
				
				// While the owner is charmed, the flag is inverted so the skill is treated as
				// coming from the other side.
				if ( m_pOwner.check_Component(ComponentType.MezComponent) && ((MezComponent)m_pOwner.get_Component(ComponentType.MezComponent)).mezType == MezType.Charm)
					cmdData.m_bHeroSkill = m_pOwner.get_TeamType() != TeamType.Hero;					
				cmdData.m_target = m_pOwner.get_TargetUnit();
				
				SkillManager.instance.runUnitSkill(normalAtkData, cmdData);
				
				nUseAttackCount ++;
			}
			
			break;
		}
		
		// The delay timer fills in every behavior state, so time spent attacking or running counts
		// toward the next attack.
		if(AttackDelayTime < m_AttackDelay)
		{
			AttackDelayTime += Time.deltaTime;
		}
	}
	
	bool check_AttackFrame(float AttackFrameTime, int _nAtkCnt)
	{
		return makeAttackEffectTime[_nAtkCnt] <= AttackFrameTime;
	}
	
	bool check_ReadyEffectFrame(float AttackFrameTime)
	{
		return makeReadyEffectTime <= AttackFrameTime;
	}
	
	void set_UnitAnimation(AniState state)
	{
		m_AniState = state;
		
		m_ani.Play( TextData.Unit_AniName[(int)state] );
		
		switch(state)
		{
		case AniState.IDLE:
		case AniState.RUN:
			m_ani.wrapMode = WrapMode.Loop;
			break;
			
		default:
			m_ani.wrapMode = WrapMode.Once;
			break;
		}
	}
	
	void AniUpdate()
	{
		if(m_AniState != AniState.IDLE)
		{
			if( !m_ani.isPlaying )
			{
				state = State.Wait;
				
				set_UnitAnimation(AniState.IDLE);
			}
		}
	}
}
