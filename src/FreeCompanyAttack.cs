/*
 * Times one hero's attack cycle. set_Attack moves it from Wait to Attacking. Update then advances
 * a frame timer, plays the swing sound at each FxFrame time, spawns the ready effect once, and
 * calls the controller's set_Attack once for each hit time. A separate delay timer counts up
 * toward m_AttackDelay. init reads the normal AttackData from the owner's UnitAttackData, fits the
 * attack clip's speed to the delay and turns frame numbers into hit times. reset_Attack puts the
 * state back to Wait and clears the per-cycle counters before the next set_Attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyAttack
{
    private enum State
    {
        Wait = 0,
        Attacking,
    }

    private List<UnitSkillData> m_aUnitSkillDataList = new List<UnitSkillData>();

    private FreeCompanyUnitController m_Con;
    private int m_nTableID;
    private GameObject m_Owner;
    private UnitTableData m_UnitTableData;

    private AttackData m_selectAtkData;
    private float m_AttackDelay;

    private State state;

    private int m_nFxPlayCnt;

    /// <summary>
    /// Fixed at 1 and exposed through attackCount.
    /// </summary>
    private int m_nAttackCount = 1;

    private int nUseAttackCount;
    private bool bUseReadyEffect;

    private float AttackDelayTime;
    private float AttackFrameTime;

    private float[] makeAttackEffectTime;
    private float makeReadyEffectTime;

    private float attackAniSpeedRatio = 1f;

    private AttackData normalAtkData;

    private bool m_bRealDamage;

    public int attackCount
    {
        get
        {
            return m_nAttackCount;
        }
    }

    public FreeCompanyAttack(FreeCompanyUnitController _con, GameObject obj, float _attackDelay, int _unitTableID)
    {
        m_Con = _con;
        m_nTableID = _unitTableID;
        m_UnitTableData = TableDataManager.instance.get_UnitTable(m_nTableID);
        m_Owner = obj;
        m_AttackDelay = _attackDelay;
    }

	public void InitRound() {
		reset_Attack();
		ready_AttackDelay();
	}

	public void init()
    {
        UnitAttackData unitAttackData = m_Owner.GetComponent<UnitAttackData>();
        if (unitAttackData == null)
            Debug_Jy.Log("There are no unit data");

        normalAtkData = unitAttackData.getNorAtkData;

        if(normalAtkData.skillID > 0)
            m_aUnitSkillDataList.Add(new UnitSkillData(normalAtkData.skillID, 1));

        AttackDelayTime = 0f;
        AttackFrameTime = 0f;

        state = State.Wait;

        nUseAttackCount = 0;
        m_nFxPlayCnt = 0;
        bUseReadyEffect = false;
        
        // This must be assigned before set_AttackDelay, which passes m_selectAtkData on to
        // setMakeTime.
        m_selectAtkData = normalAtkData;
        set_AttackDelay(m_Con.attackSpeed);

        // A multi-hit attack splits the controller's attackDamage across its frames using integer
        // division: 100 over 3 hits gives 33 per hit.
        if (normalAtkData.m_pNNumAtk != null)
            m_Con.attackDamage = m_Con.attackDamage / normalAtkData.m_pNNumAtk.attackFrame.Length;

		// Filling the delay timer means the first attack is not held back.
		ready_AttackDelay();
    }

    private void set_AttackDelay(float _attackDelay)
    {
        AniState state = AniState.ATTACK;
        float lengthAfterReady = m_Con.ani[m_Con.get_AniName(state)].length;
        float aniSpeed = 0f;

        // The clip is sped up only when the delay is shorter than the clip. A 1.5 s clip with a
        // 0.5 s delay plays at speed 3; with a 3 s delay it plays at speed 1.
        if(_attackDelay >= lengthAfterReady)
            aniSpeed = 1f;
        else
            aniSpeed = lengthAfterReady/_attackDelay;

        m_Con.ani[m_Con.get_AniName(state)].speed = aniSpeed;
        set_AttackSpeed(aniSpeed, _attackDelay);
    }

    private void setMakeTime(AttackData _pAtkData) {
        // Multi-hit data gives one hit time per frame entry. With exactly one entry, the else
        // branch reads the single attackFrame field instead.
        int nArrayLength = (_pAtkData.m_pNNumAtk != null) ? _pAtkData.m_pNNumAtk.attackFrame.Length : 1;
        makeAttackEffectTime = new float[nArrayLength];
        if (nArrayLength > 1) {
            for (int i = 0; i < nArrayLength; i++) {
                // A frame is converted by multiplying it by 0.0333 and by the speed ratio: frame
                // 15 at speed 3 gives 15 * 0.0333 / 3 ≈ 0.167 s.
                makeAttackEffectTime[i] = _pAtkData.m_pNNumAtk.attackFrame[i] * 0.0333f * attackAniSpeedRatio;
            }
        }
        else {
            makeAttackEffectTime[0] = _pAtkData.attackFrame * 0.0333f * attackAniSpeedRatio;
        }

        makeReadyEffectTime = _pAtkData.readyEffectFrame * 0.0333f * attackAniSpeedRatio;
    }

    public void set_Delay(float _delay)
    {
        m_AttackDelay = _delay;
    }

    public void set_AttackSpeed(float _aniSpeed, float _delay)
    {
        // The ratio is the inverse of the clip speed, so hit, sound and ready-effect times shrink
        // as the clip plays faster.
        attackAniSpeedRatio = 1f / _aniSpeed;
        m_AttackDelay = _delay;
        // Hit times are rebuilt from the currently selected attack each time the speed changes.
        setMakeTime(m_selectAtkData);
    }

    public void destroy()
    {
    }

    public void ready_AttackDelay()
    {
        AttackDelayTime = m_AttackDelay;
    }

    /// <summary> 어택 딜레이 0으로 쓸때. </summary>
    public void reset_AttackDelay() {
        AttackDelayTime = 0f;
    }

    public void reset_Attack()
    {
        state = State.Wait;
        AttackFrameTime = 0f;

        nUseAttackCount = 0;
        m_nFxPlayCnt = 0;
        bUseReadyEffect = false;
    }

    public void Update()
    {
        switch(state)
        {
            case State.Attacking:
                AttackFrameTime += Time.deltaTime;

                // At most one sound plays per Update. The index check stops the counter once every
                // FxFrame time has been used.
                if(m_nFxPlayCnt < m_selectAtkData.FxFrame.Length && check_FxFrame(AttackFrameTime, m_nFxPlayCnt))
                {
                    SoundManager.instance.playUnitFxSound(m_UnitTableData.normalAtkSnd, 0.6f);
                    m_nFxPlayCnt++;
                }

                if(!bUseReadyEffect && check_ReadyEffectFrame(AttackFrameTime))
                {
                    GameObject obj = EffectManager.instance.makeUnitReadyEffect(null, m_Owner.transform, m_selectAtkData.readyEffectType, m_selectAtkData.readyEffectName,
                        m_selectAtkData.readyEffectPos);
                    // The ready effect's timing gets the same speed ratio as the hit times.
                    EffectManager.instance.reset_ReadyEffectTime(obj, attackAniSpeedRatio);
                    bUseReadyEffect = true;
                }

                // At most one hit fires per Update. If several hit times pass within one frame,
                // the rest fire on the following frames.
                if(nUseAttackCount < makeAttackEffectTime.Length && check_AttackFrame(AttackFrameTime, nUseAttackCount))
                {
                    // Both branches make the same call; damage is sent only when set_Attack was
                    // given true.
                    if(m_selectAtkData.skillID > 0)
                    {
                        if (m_bRealDamage)
                            m_Con.set_Attack();
                    }
                    else
                    {
                        if (m_bRealDamage)
                            m_Con.set_Attack();
                    }

                    nUseAttackCount++;
                }
                break;
            case State.Wait:
                break;
        }

        // The delay timer grows in both states and stops once it reaches m_AttackDelay. It can
        // overshoot by one frame.
        if(AttackDelayTime < m_AttackDelay)
        {
            AttackDelayTime += Time.deltaTime;
        }
    }

    public AttackData get_NormalAttackData()
    {
        return m_selectAtkData;
    }

    /// <summary> 평타랑 스킬이랑. </summary>
	public void set_Attack(bool _bDamage)
    {
        state = State.Attacking;
		m_bRealDamage = _bDamage;
	}

    public bool check_AvailableAttack()
    {
        // An attack is available only in Wait with the delay filled. This does not change the
        // state.
        if (state != State.Wait) return false;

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
}
