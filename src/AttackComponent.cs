/*
 * Runs one unit's normal attack as a timed sequence. set_Attack moves from Wait to Attacking, and
 * Update then advances AttackFrameTime each frame, playing the attack sound, showing ready effects
 * and making one controller.use_Skill call per hit as each precomputed time is reached. Only init
 * and reset_Attack set state back to Wait. A separate cooldown counter, AttackDelayTime, climbs
 * toward m_AttackDelay, and check_AvailableAttack requires both Wait and a full counter. The unit
 * can switch to a buffed wide attack for a limited time, and setMakeTime rebuilds the hit and
 * effect timings whenever the attack data or attack speed changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackComponent : ComponentBase
{
	private enum State
	{
		Wait,
		Attacking
	};
	
	private GameObject			m_Owner;
	private AttackData			m_selectAtkData;
	/// <summary>
	/// Points at either m_aUnitSkillDataList or m_aBuffUnitSkillDataList, matching whichever attack
	/// data is selected.
	/// </summary>
	private List<UnitSkillData>	m_aSelectSkillData;
	private List<UnitSkillData> m_aUnitSkillDataList = new List<UnitSkillData>();
	private List<UnitSkillData> m_aBuffUnitSkillDataList = new List<UnitSkillData>();

	private float				m_AttackDelay		= 0;
	private State				state 				= State.Wait;
	private float 				attackAniSpeedRatio	= 1.0f;
	/// <summary>
	/// Index of the next FxFrame entry whose sound has not played yet.
	/// </summary>
	private int					m_nFxPlayCnt		= 0;
	private int					nUseAttackCount		= 0;
	private bool 				bUseReadyEffect		= false;
	private float 				AttackDelayTime;
	private float 				AttackFrameTime;
	/// <summary>
	/// Per-hit trigger times in seconds, allocated only by setMakeTime. set_AttackSpeed,
	/// change_AttackData or removeAtkChage must therefore have run before an attack reaches Update,
	/// because init does not fill it.
	/// </summary>
	private float[] 			makeAttackEffectTime;
	private float 				makeReadyEffectTime;
	private float[] 			addReadyEffectTime;
	private bool[]				useAddReadyEffect;

	private bool				m_bAddReadyEff		= false;
										
	private AttackData			normalAtkData;
	private AttackData			buffNormalAtkData;
	/// <summary>
	/// Seconds left of the buffed attack; counted down only while in Wait.
	/// </summary>
	private float 				m_nAtkChangeTime;
	
	/// <summary>
	/// Toggles between 0 and 1 on each raid boss attack.
	/// </summary>
	private int					m_nRaidBossAtkNum;
	
	public AttackComponent(ComponentController con) : base(con) {
	}
	
	public override void InitRound()
	{
		// Clears attack progress, drops any buffed attack and fills the cooldown, so the unit can
		// attack as soon as the round starts.
		reset_Attack();
		
		removeAtkChage();
		
		ready_AttackDelay();
	}
	
	public override void init()
	{
		m_Owner = controller.get_Obj();
		
		UnitAttackData atkdata = m_Owner.GetComponent<UnitAttackData>();
		
		normalAtkData = atkdata.getNorAtkData;

		m_AttackDelay = controller.get_UnitData(StatType.AttackDelay);
		
		// The normal skill list gets an entry only when the attack has an effect name; otherwise
		// it stays empty.
		if(string.IsNullOrEmpty(normalAtkData.attackEffectName) == false)
		{
			m_aUnitSkillDataList.Add(new UnitSkillData(normalAtkData.skillID, 1));
		}
		
		buffNormalAtkData = atkdata.getNorWideAtkData;
		if(buffNormalAtkData != null)
		{
			m_aBuffUnitSkillDataList.Add(new UnitSkillData(buffNormalAtkData.skillID, 1));
		}

		AttackDelayTime = 0f;
		AttackFrameTime = 0f;
		state = State.Wait;

		nUseAttackCount = 0;

		// 아군인 경우 플레이 회수 무제한
		m_nFxPlayCnt = (controller.get_TeamType() == TeamType.Hero) ? 99 : 0;
		
		// Raid and world bosses start at 0 whatever their team. Starting at 99 means the sound
		// check in Update passes only when FxFrame has more than 99 entries.
		if(controller.isRaidBoss || controller.get_UnitTable().monGroupType == MonGroupType.WorldBoss){
			m_nFxPlayCnt = 0;
		}

		bUseReadyEffect = false;

		this.comType = ComponentType.AttackComponent;
		
		m_selectAtkData = this.normalAtkData;
		m_aSelectSkillData = this.m_aUnitSkillDataList;

		// The controller receives the base delay, and then the cooldown is filled.
		controller.set_AttackDelay(m_AttackDelay);
		ready_AttackDelay();
	}
	
	public void change_AttackData(float _nTime, int _nSkillLv)
	{
		if(this.buffNormalAtkData != null)
		{
			m_selectAtkData = this.buffNormalAtkData;
			m_aSelectSkillData = this.m_aBuffUnitSkillDataList;
			// The buffed skill list holds the single entry added in init, and its level is
			// overwritten here.
			m_aBuffUnitSkillDataList[0].skillLv = _nSkillLv;
			this.m_nAtkChangeTime = _nTime;
			
			setMakeTime(buffNormalAtkData);
		}
	}

	private void setMakeTime(AttackData _pAtkData){
		// With no multi-hit data, or multi-hit data with one frame, a single time comes from the
		// data's own attackFrame; otherwise there is one time per frame in m_pNNumAtk.
		int attackFrame = (_pAtkData.m_pNNumAtk == null)? 1 : _pAtkData.m_pNNumAtk.attackFrame.Length;
		
		makeAttackEffectTime = new float[attackFrame];
		// For example, frames {10, 20} at a ratio of 0.5 give times 0.1665 and 0.333.
		if(attackFrame > 1){
			for(int i = 0; i < attackFrame; i++)
				makeAttackEffectTime[i] = _pAtkData.m_pNNumAtk.attackFrame[i] * 0.0333f * attackAniSpeedRatio;
		}else{
			makeAttackEffectTime[0] = _pAtkData.attackFrame * 0.0333f * attackAniSpeedRatio;	
		}
		
		makeReadyEffectTime = _pAtkData.readyEffectFrame * 0.0333f * attackAniSpeedRatio;
			
		// Additional ready effects are used only when their frame array exists and is non-empty;
		// useAddReadyEffect records which have fired.
		m_bAddReadyEff = _pAtkData.m_pAddReadyEffect != null && _pAtkData.m_pAddReadyEffect.readyEffectFrame != null && _pAtkData.m_pAddReadyEffect.readyEffectFrame.Length > 0;
		if(m_bAddReadyEff)
		{
			addReadyEffectTime = new float[_pAtkData.m_pAddReadyEffect.readyEffectFrame.Length];
			useAddReadyEffect = new bool[addReadyEffectTime.Length];	
			for(int i = 0; i < addReadyEffectTime.Length; i++)
				addReadyEffectTime[i] = _pAtkData.m_pAddReadyEffect.readyEffectFrame[i] * 0.0333f * attackAniSpeedRatio;
		}
	}

	public void set_AttackSpeed(float _aniSpeed, float _delay){
		// The ratio is the inverse of animation speed, so a speed of 2 halves every trigger time.
		this.attackAniSpeedRatio = 1.0f / _aniSpeed;
		this.m_AttackDelay = _delay;
		setMakeTime(m_selectAtkData);
	
	}
	
	private void removeAtkChage()
	{
		// Acts only when the buffed attack is selected; timings are rebuilt for the normal data
		// before switching back.
		if(this.buffNormalAtkData != null && m_selectAtkData == this.buffNormalAtkData)
		{
			m_nAtkChangeTime = 0;
			
			this.setMakeTime(normalAtkData);
			
			m_selectAtkData = this.normalAtkData;
			m_aSelectSkillData = this.m_aUnitSkillDataList;
		}
	}

	public override void destroy ()
	{
		
	}

	/* Attack 실행 후 딜레이 준비 */
	public void ready_AttackDelay()
	{
		// Fills the cooldown, so check_AttackDelayTime passes at once.
		AttackDelayTime = m_AttackDelay;
	}

	/* Attack 실행 후 딜레이 리셋 */
	public void reset_AttackDelay()
	{
		// Empties the cooldown, so the unit waits the full m_AttackDelay before its next attack.
		AttackDelayTime = 0f;
	}

	/* Attack 실행 후 리셋 */
	public void reset_Attack()
	{
		state = State.Wait;
		AttackFrameTime = 0f;
		nUseAttackCount = 0;
		// 아군인 경우 플레이 회수 무제한
		m_nFxPlayCnt = (controller.get_TeamType() == TeamType.Hero) ? 99 : 0;
		
		if(controller.isRaidBoss || controller.get_UnitTable().monGroupType == MonGroupType.WorldBoss){
			m_nFxPlayCnt = 0;
		}
		
		bUseReadyEffect = false;

		// Removes the SPA component that set_Attack may have added for this attack data.
		if(m_selectAtkData.m_pSpaData != null)
		{
			controller.remove_ComponentInGame(ComponentType.SPAComponent);
		}
		if(m_bAddReadyEff){
			for(int i=0; i<useAddReadyEffect.Length; ++i)
				useAddReadyEffect[i] = false;
		}
	}

	/* 업데이트. Attacking 상태로 프레임이 다 되면 */
	public override void Update ()
	{
		switch(state)
		{
		case State.Attacking :
			AttackFrameTime += Time.deltaTime;

			// Sounds play in order, at most one per frame and once per FxFrame entry.
			if(m_nFxPlayCnt < m_selectAtkData.FxFrame.Length && check_FxFrame(AttackFrameTime, m_nFxPlayCnt)){
				SoundManager.instance.playUnitFxSound(controller.get_UnitTable().normalAtkSnd, 0.6f);
				m_nFxPlayCnt++;
			}

			// The main ready effect appears once per attack, when its time is reached.
			if(bUseReadyEffect == false && check_ReadyEffectFrame(AttackFrameTime)){
				EffectManager.instance.makeUnitReadyEffect(controller, controller.get_transform, 
					m_selectAtkData.readyEffectType, m_selectAtkData.readyEffectName, m_selectAtkData.readyEffectPos);
				bUseReadyEffect = true;
				
			}
			if(m_bAddReadyEff){
				for(int i=0; i < addReadyEffectTime.Length; i++){
					if(check_AddReadyFrame(i, AttackFrameTime)){
						EffectManager.instance.makeUnitReadyEffect(controller, controller.get_transform, 
							m_selectAtkData.m_pAddReadyEffect.readyEffectType[i], m_selectAtkData.m_pAddReadyEffect.readyEffectName[i], m_selectAtkData.m_pAddReadyEffect.readyEffectPos[i]);
					}
				}
			}

			// At most one hit fires per frame, so if several trigger times pass in one frame, the
			// rest fire on following frames. The passive attack speed check runs before each hit.
			if(nUseAttackCount < makeAttackEffectTime.Length && check_AttackFrame(AttackFrameTime, nUseAttackCount)){
				controller.CheckPassiveAtkSpeedUp();
				controller.use_Skill(m_selectAtkData, m_aSelectSkillData, true, nUseAttackCount, 0);

				nUseAttackCount++;
			}

			break;
		case State.Wait :
			if(m_nAtkChangeTime > 0)	// 보스 자폭탄 시간제한.
			{
				m_nAtkChangeTime -= Time.deltaTime;
				if(m_nAtkChangeTime <= 0f) // 시간만료
				{
					removeAtkChage();
				}
			}
			break;
		}
		
		// 쿨타임 증가 시간
		if(AttackDelayTime < m_AttackDelay) {
			// Grows in both states and stops once it reaches m_AttackDelay, though it can
			// overshoot by one frame's delta.
			AttackDelayTime += Time.deltaTime;
		}
	}
		
	public AttackData get_NormalAttackData()
	{
		return m_selectAtkData;
	}

	public void set_Attack()
	{
		if(controller.isRaidBoss == true)
		{
			// On the first raid boss attack, 0 becomes 1, switching to buffed data for 5 seconds
			// at level 1; the next call gives 0 and restores the normal data.
			m_nRaidBossAtkNum = 1-m_nRaidBossAtkNum;
			if(m_nRaidBossAtkNum == 1)
			{
				change_AttackData(5f, 1);
			} else {
				removeAtkChage();
			}
		}

		if(m_selectAtkData.m_pSpaData != null)
		{
			// The SPA component is added outside PvP, against an AI enemy, or for hero units.
			if(!BattleManager.instance.isPvpBattle() || ThreeBattleManager.instance.aiEnemy || controller.get_TeamType() == TeamType.Hero)
				controller.add_ComponentInGame(
				new SPAComponent(m_selectAtkData.m_pSpaData, controller, controller.get_AniSpeed(m_selectAtkData.m_aniState), m_selectAtkData.skillID));
		}

		state = State.Attacking;
	}

	// Attack 할 수 있는 상태인지 리턴
	public bool check_AvailableAttack()
	{
		if(state != State.Wait)
		{
			return false;
		}

		return check_AttackDelayTime();
	}

	private bool check_AttackFrame(float AttackFrameTime, int _nAtkCnt)
	{
		return makeAttackEffectTime[_nAtkCnt] <= AttackFrameTime;
	}
	
	private bool check_FxFrame(float AttackFrameTime, int _nFxCnt)
	{
		return m_selectAtkData.FxFrame[_nFxCnt] <= AttackFrameTime;
	}
	
	private bool check_ReadyEffectFrame(float AttackFrameTime)
	{
		return makeReadyEffectTime <= AttackFrameTime;
	}
	
	private bool check_AttackDelayTime()
	{
		return AttackDelayTime >= m_AttackDelay;
	}
	
	private bool check_AddReadyFrame(int _nIndex, float _nAttackFrameTime)
	{
		// Latches: returns true only on the first check after its time is reached, then false
		// until reset_Attack clears the flags.
		if(!useAddReadyEffect[_nIndex])
		{
			useAddReadyEffect[_nIndex] = addReadyEffectTime[_nIndex] <= _nAttackFrameTime;
			return useAddReadyEffect[_nIndex];
		}
		return false;
	}
}
