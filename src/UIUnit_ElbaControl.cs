/*
 * Drives one animated monster figure in a UI scene as a small random state machine: it idles,
 * wanders left and right between two x limits, plays one-shot win, skill or attack clips, and
 * finally plays a death clip and destroys itself. set_UIElbaUnit must be called first, because it
 * supplies the figure, its shadow, its limits and lobby mode, and turns on per-frame updates.
 * Update counts down timers and watches clip playback, then picks the next state. set_UIState
 * applies a state by setting facing, clip, wrap mode and a random duration.
 */
using UnityEngine;

public class UIUnit_ElbaControl : MonoBehaviour
{
	public enum ElbaMonState
	{
		None = 0,
		Idle,
		MoveLeft,
		MoveRight,
		Win,
		Skill,
		Attack,
		End,
		Die,
	}

	enum RotateState
	{
		Front = 0,
		Left,
		Right,
	}

	/// <summary>
	/// Horizontal speed in local units per second, multiplied by m_nDir, so 0 stops movement.
	/// </summary>
	const float m_fMoveSpeed = 70.0f;

	/// <summary>
	/// Stays false until set_UIElbaUnit runs and again after the death clip ends, so Update does
	/// nothing before setup or after the figure is destroyed.
	/// </summary>
	bool m_bUpdate = false;
	
	GameObject m_Obj = null;

	GameObject m_Shadow = null;

	Animation m_Ani = null;

	/// <summary>
	/// Sign of horizontal movement: -1 for left, 1 for right and 0 for front, set only by
	/// set_RotateState.
	/// </summary>
	int 		m_nDir = 1;

	/// <summary>
	/// Lobby figures never pick Skill or Attack at random, and they idle and walk for longer.
	/// </summary>
	bool m_bLobby = false;

	ElbaMonState 			m_ElbaMonState = ElbaMonState.None;
	RotateState 			m_RotateState = RotateState.Front;

	/// <summary>
	/// Remaining seconds in an Idle or Move state; zero for the clip-driven states.
	/// </summary>
	float 					m_fRunTime = 0.0f;

	float					m_fMinX = 0.0f;
	float					m_fMaxX = 0.0f;

	bool bUpdate { get { return m_bUpdate; } }
	GameObject obj{ get { return m_Obj; } }
	GameObject shadow { get { return m_Shadow; } }
	Animation ani{ get{ return m_Ani; } }

	ElbaMonState elbaMonState { get { return m_ElbaMonState; } }
	RotateState rotateState { get { return m_RotateState; } }

	float runTime{ get { return m_fRunTime; } }
	float minX{ get { return m_fMinX; } }
	float maxX{ get { return m_fMaxX; } }

	Transform m_unitTans = null;
	Transform m_shadowTrans = null;

	public void set_UIElbaUnit(GameObject _obj, float _minX, float _maxX, bool _bLobbyUnit)
	{
		m_bLobby = _bLobbyUnit;
		m_fMinX = _minX;
		m_fMaxX = _maxX;
		m_Obj = _obj;
		m_unitTans = m_Obj.transform;
		
		m_Shadow = EffectManager.instance.addUIOneShotEffect("UIShadow", obj.transform, Vector3.zero);
		
		m_shadowTrans = m_Shadow.transform;
		
		m_Ani = obj.GetComponentInChildren<Animation>();
		
		m_bUpdate = true;
		
		// Needs ani, so the Animation lookup above has to run first or the first state gets no
		// clip.
		set_AllRandState();
	}

	// Update is called once per frame
	void Update ()
	{
		if( bUpdate == false )
		{
			return;
		}

		if( ani == null )
		{
			// Keeps looking for the Animation each frame in case it was not present at setup.
			m_Ani = obj.GetComponentInChildren<Animation>();
		}

		switch( elbaMonState )
		{
		case  ElbaMonState.Idle:

			m_fRunTime -= Time.deltaTime;
			if( m_fRunTime <= 0.0f )
			{
				set_RandAniState();
			}
			break;
			
		case ElbaMonState.MoveLeft:
		case  ElbaMonState.MoveRight:

			m_fRunTime -= Time.deltaTime;
			
			m_unitTans.localPosition += new Vector3(m_nDir*m_fMoveSpeed*Time.deltaTime, 0.0f, 0.0f );

			// Expiry is checked before the bounds, so a walk that times out past a limit ends
			// without turning.
			if( m_fRunTime <= 0.0f )
			{
				set_RandAniState();
			}
			else if( m_unitTans.localPosition.x <= m_fMinX )
			{
				// Turning at a limit sets the facing and m_nDir but leaves the state MoveLeft or
				// MoveRight, so the figure keeps walking until its timer runs out.
				set_RotateState(RotateState.Right);
			}
			else if( m_unitTans.localPosition.x >= m_fMaxX )
			{
				set_RotateState(RotateState.Left);
			}
			break;

		case ElbaMonState.Win:
		case ElbaMonState.Skill:
		case ElbaMonState.Attack:
			// One-shot clips end the state once playback stops, and the figure then goes back to
			// Idle or Move.
			if( ani.isPlaying == false )
			{
				set_RandIdleState();
			}
			break;

		case ElbaMonState.Die:
			if( ani.isPlaying == false )
			{
				GameObject.Destroy( obj );

				// Stopping updates here stops Update from touching the destroyed object on later
				// frames.
				m_bUpdate = false;

				m_Ani = null;
			}
			break;
		}
	}

	void set_RotateState( RotateState _state )
	{
		m_RotateState = _state;

		switch( rotateState )
		{
		case RotateState.Front:
			m_unitTans.localRotation = DefineClass.Rotate180;
			m_shadowTrans.localRotation = Quaternion.Euler (new Vector3 (280.0f, 0.0f, 0.0f)); 
			m_nDir = 0;
			break;

		case RotateState.Left:
			
			m_unitTans.localRotation = DefineClass.Rotate270;
			m_shadowTrans.localRotation = Quaternion.Euler (new Vector3 (80.0f, 90.0f, 90.0f)); 
			m_nDir = -1;
			break;
			
		case RotateState.Right:
			
			m_unitTans.localRotation = Quaternion.Euler(new Vector3( 0.0f, 90.0f, 0.0f ));
			m_shadowTrans.localRotation = Quaternion.Euler (new Vector3 (80.0f, -90.0f, -90.0f)); 
			m_nDir = 1;
			break;
		}
	}

	public void set_DieState()
	{
		set_UIState(ElbaMonState.Die);
	}

	public void set_AllRandState()
	{
		if( m_bLobby == true )
		{
			// Integer Random.Range leaves out its upper bound, so this picks Idle through Win
			// (1–4) and never Skill.
			set_UIState((ElbaMonState)Random.Range( (int)(ElbaMonState.Idle), (int)(ElbaMonState.Skill)));
		}
		else
		{
			// Picks from 1 to 6, Idle through Attack, because the upper bound is Attack + 1.
			set_UIState((ElbaMonState)Random.Range( (int)(ElbaMonState.Idle), (int)(ElbaMonState.Attack)+1));
		}
	}

	void set_RandIdleState()
	{
		// Values 1–3 map to Idle, MoveLeft or MoveRight.
		int nRand = Random.Range(1, 4);

		set_UIState((ElbaMonState)nRand);
	}

	void set_RandAniState()
	{
		// Outside the lobby, 1–40 gives Win (40%), 41–85 gives Attack (45%) and 86–100 gives Skill
		// (15%); the lobby always gets Win.
		int nRand = Random.Range(1, 101);
		
		ElbaMonState tempState = ElbaMonState.Idle;

		if( m_bLobby == true )
		{
			tempState = ElbaMonState.Win;
		}
		else
		{
			if( nRand <= 40 )
			{
				tempState = ElbaMonState.Win;
			}
			else if( nRand <= 85 )
			{
				tempState = ElbaMonState.Attack;
			}
			else
			{
				tempState = ElbaMonState.Skill;
			}
		}

		set_UIState(tempState);
	}

	public void set_Die()
	{
		set_UIState(ElbaMonState.Die);
	}
	
	void set_UIState( ElbaMonState _elbaMonState )
	{			
		// Clearing the timer first means states without a duration never count down by mistake.
		m_fRunTime = 0.0f;
		
		m_ElbaMonState = _elbaMonState;

		// Without an Animation the state is still recorded, but no facing, clip or duration is
		// applied.
		if( ani == null )
		{
			return;
		}

		switch( elbaMonState )
		{
		case ElbaMonState.Idle:
			set_RotateState(RotateState.Front);
			ani.CrossFade( get_AniName(AniState.IDLE) );
			ani.wrapMode = WrapMode.Loop;
			if( m_bLobby == true )
			{
				// Integer ranges give whole seconds: 4 or 5 in the lobby and 2 or 3 elsewhere.
				m_fRunTime = Random.Range(4, 6);
			}
			else
			{
				m_fRunTime = Random.Range(2, 4);
			}
			break;

		case ElbaMonState.MoveLeft:
			set_RotateState(RotateState.Left);
			ani.CrossFade( get_AniName(AniState.RUN) );
			ani.wrapMode = WrapMode.Loop;
			if( m_bLobby == true )
			{
				m_fRunTime = Random.Range(3, 5);
			}
			else
			{
				m_fRunTime = Random.Range(2, 4);;
			}
		break;
			
		case ElbaMonState.MoveRight:
			set_RotateState(RotateState.Right);
			ani.CrossFade( get_AniName(AniState.RUN) );
			ani.wrapMode = WrapMode.Loop;
			if( m_bLobby == true )
			{
				m_fRunTime = Random.Range(3, 5);
			}
			else
			{
				m_fRunTime = Random.Range(2, 4);;
			}
			break;

		case ElbaMonState.Win:
			set_RotateState(RotateState.Front);
			ani.CrossFade( get_AniName(AniState.WIN) );
			ani.wrapMode = WrapMode.Once;
			break;

		case ElbaMonState.Skill:
			set_RotateState(RotateState.Front);
			ani.CrossFade( get_AniName(AniState.MainSkill) );

			ani.wrapMode = WrapMode.Once;
			break;

		case ElbaMonState.Attack:
			set_RotateState(RotateState.Front);
			ani.CrossFade( get_AniName(AniState.ATTACK) );
			ani.wrapMode = WrapMode.Once;
			break;

		// Die keeps whatever facing the figure already had.
		case ElbaMonState.Die:
			ani.CrossFade( get_AniName(AniState.DIE) );
			ani.wrapMode = WrapMode.Once;
			break;
		}	
	}

	string get_AniName( AniState _state  )
	{
		return TextData.Unit_AniName[ (int)_state ];
	} 
}
