/*
 * Animates one unit in the town battle scene with two layered state machines advanced in Update: a
 * placement state (wait, summon slide, idle facing, battle, end) and an animation state that picks
 * clips and wrap modes. set_UITownBattleUnit must run first to bind the model, shadow, Animation
 * and attack data and to enable updating. In Battle the unit plays random attack, skill, hit or
 * knockback clips until runTime reaches the die time or the end time, then dies or wins. A dead
 * unit destroys its model once the die clip stops.
 */
using UnityEngine;

public class UIUnit_TownBattleControl : MonoBehaviour
{
	enum RotateState
	{
		Front,
		Left,
		Right
	}
	
	private const float m_fMinX = -185;
	private const float m_fMaxX = 185;
	private const float m_fMoveSpeed = 70;
	
	bool m_bUpdate = false;
	GameObject m_Obj;
	GameObject m_Shadow;
	Animation m_Ani;
	
	TownBattleMonState m_TownBattleMonState;
	TownBattleAniState m_TownBattleAniState;
	RotateState m_RotateState;
	
	Vector3 summonPos = new Vector3(370, 0, -500);
	Vector3 dropPos;
	Vector3 addPos;
	Vector3 startPos;
	Vector3 endPos;
	Vector3 movePos;
	Vector3 unitPos;
	
	float m_fRunTime;
	float m_fEndTime;
	float m_fDieTime;
	float m_fAniTime;
	
	float m;
	float n;
	float x1;
	float y1;
	float x;
	float y;
	float a;
	
	UnitData m_pUnitData;
	AttackData	m_pNormalAtkData;
	AttackData	m_pSkillAtkData;
	/// <summary>
	/// Seconds since the current pick began; compared against the normal attack's FxFrame times to
	/// time its sounds.
	/// </summary>
	float		AttackFrameTime;
	/// <summary>
	/// Index of the next FxFrame entry whose sound has not played yet.
	/// </summary>
	int			nFxPlayCnt;
	bool		bFirst = true;
	
	public bool bUpdate
	{
		get { return m_bUpdate; }
	}
	
	GameObject obj
	{
		get { return m_Obj; }
	}
	
	GameObject shadow
	{
		get { return m_Shadow; }
	}
	
	Animation ani
	{
		get { return m_Ani; }
	}

	TownBattleMonState townBattleMonState
	{
		get { return m_TownBattleMonState; }
	}
	
	TownBattleAniState townBattleAniState
	{
		get { return m_TownBattleAniState; }
	}
	
	RotateState rotateState
	{
		get { return m_RotateState; }
	}

	float runTime
	{
		get { return m_fRunTime; }
		set { m_fRunTime = value;}
	}
	
	float endTime
	{
		get { return m_fEndTime; }
	}
	
	float dieTime
	{
		get { return m_fDieTime; }
	}
	
	float aniTime
	{
		get { return m_fAniTime; }
	}
	
	float minX
	{
		get { return m_fMinX; }
	}
	
	float maxX
	{
		get { return m_fMaxX; }
	}
	
	public void set_UnitPos(Vector3 _pos)
	{
		unitPos = _pos;
	}
	
	/// <summary>
	/// The shadow is spawned under the model's transform so it follows it; skill data comes from
	/// skill ID slot 1 of the model's UnitAttackData.
	/// </summary>
	public void set_UITownBattleUnit(GameObject _obj, UnitData _pUnitData)
	{
		m_Obj = _obj;
		m_pUnitData = _pUnitData;
		
		m_Shadow = EffectManager.instance.addUIOneShotEffect("UIShadow", obj.transform, Vector3.zero);
		m_Ani	= obj.GetComponentInChildren<Animation>();
		
		m_bUpdate = true;
		
		UnitAttackData	attackData = m_Obj.GetComponent<UnitAttackData>();
		m_pNormalAtkData			= attackData.getNorAtkData;
		m_pSkillAtkData			= attackData.getSkillData( attackData.getSkillID(1) );
	}
	
	
	/// <summary>
	/// Only this overload sets dieTime; the others keep the previous value, which starts at 0, so a
	/// Battle entered without it dies on its first tick.
	/// </summary>
	public void set_State(TownBattleMonState _state, float _endTime, float _dieTime)
	{
		m_fDieTime = _dieTime;
		set_State(_state, _endTime);
	}
	
	public void set_State(TownBattleMonState _state, float _endTime)
	{
		m_fEndTime = _endTime;
		set_UIState(_state);
	}
	
	public void set_ActiveObj(bool _bActive)
	{
		m_Obj.SetActive(_bActive);
	}
	
	public void set_State(TownBattleMonState _state)
	{
		set_State(_state, 0);
	}
	
	/// <summary>
	/// runTime resets on every state change, so each state's endTime counts from its own start.
	/// Only IdleLeft and IdleRight set facing and animation here; the rest are driven from Update.
	/// Without an Animation the state still changes but no clip starts.
	/// </summary>
	void set_UIState(TownBattleMonState _elbaMonState)
	{
		m_fRunTime = 0;
		m_TownBattleMonState = _elbaMonState;
		
		if (ani == null)
			return;
		
		switch(townBattleMonState)
		{
			case TownBattleMonState.IdleLeft:
				set_RotateState(RotateState.Left);
				set_AniState(TownBattleAniState.Idle);
				break;
			case TownBattleMonState.IdleRight:
				set_RotateState(RotateState.Right);
				set_AniState(TownBattleAniState.Idle);
				break;
		}
	}
	
	/// <summary>
	/// The clip name is looked up by the AniState's numeric value in TextData.Unit_AniName.
	/// </summary>
	string get_AniName(AniState _state)
	{
		return TextData.Unit_AniName[(int)_state];
	}

	void set_AniState(TownBattleAniState _aniState)
	{
		m_TownBattleAniState = _aniState;
		
		switch(townBattleAniState)
		{
			case TownBattleAniState.Idle:
			{
				ani.CrossFade(get_AniName(AniState.IDLE));
				ani.wrapMode = WrapMode.Loop;
			}
				break;
			case TownBattleAniState.Attack:
			{
				ani.CrossFade(get_AniName(AniState.ATTACK));
				ani.wrapMode = WrapMode.Once;
			}
				break;			
			case TownBattleAniState.Skill:
			{
				ani.CrossFade(get_AniName(AniState.MainSkill));
				ani.wrapMode = WrapMode.Once;
			}
				break;
			case TownBattleAniState.Hit:
			{
				ani.CrossFade(get_AniName(AniState.HIT));
				ani.wrapMode = WrapMode.Once;
			}
				break;
			case TownBattleAniState.KnockBack:
			{
				ani.CrossFade(get_AniName(AniState.KnockDown));
				ani.wrapMode = WrapMode.Once;
			}
				break;
			case TownBattleAniState.Win:
			{
				ani.CrossFade(get_AniName(AniState.WIN));
				ani.wrapMode = WrapMode.Loop;
			}
				break;
			case TownBattleAniState.Die:
			{
				ani.CrossFade(get_AniName(AniState.DIE));
				ani.wrapMode = WrapMode.Once;
				// Besides the clip, a hit effect is spawned at the handler's damage transform when
				// the model has a UnitEventHandler.
				UnitEventHandler eventHandler = m_Obj.GetComponent<UnitEventHandler>();
				if (eventHandler != null)
				{
					EffectManager.instance.set_TownUnitHitEffect(eventHandler.damageEffTrans.position, m_Obj.transform.rotation);
				}
				break;
			}
			case TownBattleAniState.Move:
			{
				// Falls back to the Move clip for models that have no RUN clip.
				if( ani.GetClip(get_AniName(AniState.RUN)) == null )
					ani.CrossFade(get_AniName(AniState.Move));
				else
					ani.CrossFade(get_AniName(AniState.RUN));
				
				ani.wrapMode = WrapMode.Loop;
			}
				break;
		}
	}
	
	/// <summary>
	/// When a one-shot clip stops, crossfades to looping idle but leaves the stored animation state
	/// as it is, so the next random pick still waits on m_fAniTime.
	/// </summary>
	void checkEndAtkAni()
	{
		if( ani.isPlaying == false )
		{
			ani.CrossFade(get_AniName(AniState.IDLE));
			ani.wrapMode = WrapMode.Loop;
		}
	}
	
	bool check_NormalFxFrame( float AttackFrameTime, int nCnt )
	{
		// True once the elapsed time has passed FxFrame[nCnt]; callers keep nCnt below
		// FxFrame.Length.
		return m_pNormalAtkData.FxFrame[nCnt] <= AttackFrameTime;
	}	
	
	bool check_FxFrame(float AttackFrameTime)
	{
		return m_pSkillAtkData.FxFrame[0] <= AttackFrameTime;
	}
	
	void Update()
	{
		if (!bUpdate)
			return;
		
		if (ani == null)
			m_Ani	= obj.GetComponentInChildren<Animation>();
		
		switch(townBattleAniState)
		{
			case TownBattleAniState.Idle:
				break;
		
			case TownBattleAniState.Attack:
			{
				AttackFrameTime	+= Time.deltaTime;
				// At most one sound plays per frame, each FxFrame entry once, in index order.
				if( nFxPlayCnt < m_pNormalAtkData.FxFrame.Length )
				{
					if( check_NormalFxFrame(AttackFrameTime, nFxPlayCnt) )
					{
						SoundManager.instance.playUnitFxSound(m_pUnitData.unitTableData.normalAtkSnd);
						nFxPlayCnt++;
					}
				}
				
				checkEndAtkAni();
				break;
			}
			
			case TownBattleAniState.Skill:
				checkEndAtkAni();
				break;
			case TownBattleAniState.Hit:
			case TownBattleAniState.KnockBack:
				checkEndAtkAni();
				break;
			case TownBattleAniState.Die:
				// The model is destroyed only after the die clip ends, and updating stops so later
				// frames never touch the destroyed object.
				if (!ani.isPlaying)
				{
					Destroy(m_Obj);
					m_bUpdate = false;
					m_Ani = null;
				}
				break;
		}
		
		switch(townBattleMonState)
		{
			case TownBattleMonState.IdleRight:
			case TownBattleMonState.IdleLeft:
				break;
			
			case TownBattleMonState.WaitSummon:
				runTime += Time.deltaTime;
				if(runTime >= endTime)
				{
					m_Obj.transform.localPosition = summonPos;
					set_ActiveObj(true);
					// set_State resets runTime and endTime to 0 and set_DropPos then sets endTime
					// to 1; swapped, endTime would stay 0 and the summon would end on the next
					// tick.
					set_State(TownBattleMonState.Summon);
					set_DropPos(summonPos, unitPos, 1.0f);
					set_AniState(TownBattleAniState.Move);
				}
				break;
			
			case TownBattleMonState.Summon:
				runTime += Time.deltaTime;
				// runTime is the lerp factor itself, so the slide takes one second: after 0.5 s
				// the unit is halfway; Lerp clamps the factor at 1.
				m_Obj.transform.localPosition =  Vector3.Lerp(summonPos, unitPos, runTime);
				if(runTime > endTime)
				{
					set_AniState(TownBattleAniState.Idle);
					set_State(TownBattleMonState.EndSummon);
				}
				break;
			case TownBattleMonState.Battle:
			{
				runTime += Time.deltaTime;
				// Death is checked before the end time, so when dieTime is not later than endTime
				// the unit dies instead of winning.
				if(runTime >= dieTime)
				{
					set_AniState(TownBattleAniState.Die);
					set_State(TownBattleMonState.EndBattle);
				}
				else if(runTime >= endTime)
				{
					if (townBattleAniState != TownBattleAniState.Die)
						set_AniState(TownBattleAniState.Win);
					
					set_State(TownBattleMonState.EndBattle);
				}
				else 
				{
					if (townBattleAniState != TownBattleAniState.Die)
					{
						// m_fAniTime starts at 0, so the first Battle tick makes a pick at once.
						m_fAniTime -= Time.deltaTime;
						if (aniTime <= 0)
						{
							set_BattleRndUIState();
						}
					}
				}
				break;
			}
		}
	}
	
	void set_BattleRndUIState()
	{
		AttackFrameTime	= 0;
		nFxPlayCnt = 0;
		
		if( bFirst == true )
		{
			bFirst = false;
			
			// Random.Range(1, 101) yields 1..100, so 20..100 (81%) gives Attack and 1..19 (19%)
			// gives Skill.
			int nRnd = Random.Range(1, 101);
			float rndtime = 0;
			if( nRnd >= 20 )
			{
				set_AniState(TownBattleAniState.Attack);
				rndtime = ani[get_AniName(AniState.ATTACK)].length;
			}
			else
			{
				set_AniState(TownBattleAniState.Skill);
				rndtime = ani[get_AniName(AniState.MainSkill)].length;
			}
			// The next pick waits the clip length plus 0.5–1.5 s; a 1.0 s attack clip with 0.7
			// gives 1.7 s.
			m_fAniTime = Random.Range(0.5f, 1.5f) + rndtime;
			return;
		}
		
		int nRndPer = Random.Range(1, 101);
		float fTime = Random.Range(0.3f, 1.3f);
		
		TownBattleAniState aniState = TownBattleAniState.None;
		AniState State = AniState.None;
		
		// Later picks: 1..30 Attack (30%), 31..70 Skill (40%), 71..80 Hit (10%), 81..100 KnockBack
		// (20%), each followed by its clip length plus 0.3–1.3 s.
		if (nRndPer <= 30)
		{
			aniState = TownBattleAniState.Attack;
			State = AniState.ATTACK;
		}
		else if (nRndPer <= 70)
		{
			aniState = TownBattleAniState.Skill;
			State = AniState.MainSkill;
		}
		else if (nRndPer <= 80)
		{
			aniState = TownBattleAniState.Hit;
			State = AniState.HIT;
		}
		else
		{
			aniState = TownBattleAniState.KnockBack;
			State = AniState.KnockDown;
		}
		
		set_AniState(aniState);
		m_fAniTime = fTime + ani[get_AniName(State)].length;
	}

	void set_Reault()
	{

	}
		
	void set_DropPos(Vector3 currentPos, Vector3 targetPos, float dropTime)
	{
		m_fEndTime = dropTime;
	}
	
	void set_RotateState(RotateState _state)
	{
		m_RotateState = _state;
		
		switch(rotateState)
		{
			case RotateState.Front:
				obj.transform.localRotation = DefineClass.Rotate180;
				shadow.transform.localRotation = Quaternion.Euler(new Vector3(280, 0, 0));
				break;
			case RotateState.Left:
				obj.transform.localRotation = DefineClass.Rotate270;
				shadow.transform.localRotation = Quaternion.Euler(new Vector3(80, 90, 90));
				break;
			case RotateState.Right:
				obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
				shadow.transform.localRotation = Quaternion.Euler(new Vector3(80, -90, -90));
				break;
		}
	}
	
	public TownBattleMonState get_State()
	{
		return townBattleMonState;
	}
}
