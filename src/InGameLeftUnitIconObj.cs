/*
 * Drives one unit icon in the bottom battle list: set_InGameUnitIcon binds it to a
 * ComponentController, starts an asynchronous atlas load whose callback reveals the sprite, and
 * seeds the HP gauge, after which update_Hp keeps the gauge and die state in step. Start wires the
 * button's press and release events except in the InitRealRaidBattle state, where it only enlarges
 * the local player's own icon. A press enlarges the icon and subscribes TouchMoveUpdate to the
 * tk2d input update. A release with no drag triggers a tap heal, shrinks the icon and
 * unsubscribes. Release returns the loaded atlas.
 */
using UnityEngine;

public class InGameLeftUnitIconObj : MonoBehaviour
{
	public tk2dSprite	m_UnitIcon;			// 하단 유닛 리스트 이미지 

	public tk2dUIProgressBar	m_HpGauge;	// 하단 유닛리스트 체력 게이지 

	public tk2dUIItem m_btn;				// 하단 유닛리스트 버튼 

	ComponentController m_pComponentCon;

	public GameObject m_DieObj = null;		// DieObj 활성화 여부 
	public GameObject m_SelectIcon = null;

	bool	m_bDie = false;

	float	m_fCurrentHp;					// 캐릭터 현재 체력
	float	m_fMaxHp;						// 캐릭터 최대 체력

	string	m_sImgName;						// 이미지 이름(아틀라스로 가져옴) - 이미지 릴리즈때 사용 

	int		iconSpriteID;

	public	Transform		m_selectMoveTrans;
	bool					m_bSelect;
	Vector3					m_backPos;

	public GameObject		m_TribeDebuffObj;

	Transform		m_Trans;
	bool			m_bMove = false;

	//-----------------------------------------------------------
	//	get / set
	//-----------------------------------------------------------
	// owner : ComponentController 
	public ComponentController con
	{
		get
		{
			return m_pComponentCon;
		}
	}

	void Start()
	{
		m_Trans = transform;

		if(BattleManager.instance.battleState != BattleState.InitRealRaidBattle)
		{
			// Touch handlers are subscribed only outside the real-raid init state, so in that
			// state the button never reacts.
			m_btn.OnDown += TouchDown;
			m_btn.OnRelease += TouchRelease;
		}
		else
		{
			// This reads con, so set_InGameUnitIcon must already have run before Start in this
			// state.
			if(con.netUnitKey == RaidManager.instance.MyUnitIndex )
				this.setScale( DefineClass.gCri_Scale );
		}
	}

	// 인게임 - 하단 유닛 아이콘 오브젝트 셋팅 
	// Owner : InGameUI - init_InGameUI(...) 
	public void set_InGameUnitIcon(ComponentController _unitCon, bool _isInputOn)
	{
		m_pComponentCon = _unitCon;

		m_btn.enabled = _isInputOn;

		// 초기 아틀라스 로딩이 완료되기 까지 이미지 비활성화 
		m_UnitIcon.gameObject.SetActive(false);

		// Integer division truncates the asset ID: 1234 gives 123, which is above 121 and picks
		// the Unit_2 atlas, while 1219 gives 121 and stays in Unit_1.
		iconSpriteID = con.get_UnitTable().assetID / 10;
		MoneyType icon_Atlas_Type = iconSpriteID >121 ? MoneyType.Unit_2 : MoneyType.Unit_1;

		// The returned name is kept so that Release can hand the atlas back later.
		m_sImgName = AssetManager.instance.LoadSpriteCollection(icon_Atlas_Type, imageLoadComDel);

		// 체력
		m_fMaxHp = m_fCurrentHp = con.get_UnitData(StatType.MaxHp);


		// Only the Elba battle starts the gauge from current HP. In other states the current HP
		// equals max and the gauge value is left untouched here.
		if(BattleManager.instance.battleState == BattleState.InitElbaBattle)
		{
			m_fCurrentHp = con.get_UnitData(StatType.Hp);
			m_HpGauge.Value = m_fCurrentHp / m_fMaxHp;
		}


		// default DieState : false 
		set_Die(false);
	}

	//------------------------------------------------
	void imageLoadComDel( string _imgName)
	{
		m_UnitIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite( _imgName , m_UnitIcon, iconSpriteID.ToString() );

		m_UnitIcon.transform.localScale = DefineClass.gUnitIconCirCleScale;
	}

	// 체력 업데이트 
	public bool update_Hp(float _hp)
	{
		// A zero or negative value clamps to 0 and marks the icon dead. A positive value revives
		// it only when the stored HP was exactly 0; for example, stored 0 and _hp 50 clears the
		// die state.
		if(_hp <= 0)
		{
			_hp = 0;
			set_Die(true);
		}
		else if(m_fCurrentHp == 0 )		//  체력이 0으로 된 후에 다시 체력이 생기면 die state를 false로 변경 
			set_Die(false);

		m_fCurrentHp = _hp;
		m_HpGauge.Value = m_fCurrentHp / m_fMaxHp;;

		return m_bDie;
	}

	// DieObj Active 상태 변경 
	public void set_Die( bool _bDie )
	{
		m_bDie = _bDie;
		// The gauge fill is hidden while dead and the die overlay is shown instead.
		m_HpGauge.slicedSpriteBar.gameObject.SetActive( !_bDie );
		m_DieObj.SetActive(_bDie);
	}

	public void Release()
	{
		// Clearing the name after releasing it means a second call does nothing.
		if(!string.IsNullOrEmpty(m_sImgName))
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}
	}

	void setScale(Vector3 _nScale)
	{		
		m_Trans.localScale = _nScale;
	}

	//----------------------------------
	// input
	//----------------------------------
	void TouchDown()
	{
		if(m_pComponentCon.bNoTouch)
				return;

		// 인게임 사이즈만 Down시 확대 - 몬스터 첸지때.. 인게임 유닛아이콘 작아졌다 커지는 현상 
		bool isBattle = BattleManager.instance.isBattleState() || BattleManager.instance.battleState == BattleState.Story;

		// InGameUI (하단)에서 Input 막기 
		if( isBattle && TutoManager.instance.IsPlay && con != null && TutoManager.instance.BattlMonIdx != 0 &&
		   TutoManager.instance.BattlMonIdx != con.get_UnitTable().tableID )		
			return;
	
		// Death State가 아닐 때 만 확대 
		if(m_bDie == false && isBattle)
		{
			// The drag flag and the shared move timer are reset for this press. The subscription
			// is paired with the unsubscribe in TouchRelease.
			m_bMove = false;
			UIManager.instance.touchMoveTime = 0;
			tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
			// The icon is enlarged to unit scale while held, and TouchRelease returns it to
			// DefineClass.g0_8Vectro.
			setScale(Vector3.one);
		}
	}

	void TouchRelease()
	{
		// A tap counts only when no drag was detected during the press and the unit still accepts
		// touch.
		if(!m_bMove && !m_pComponentCon.bNoTouch)
		{
			TouchTapHeal();

			if(BattleManager.instance.battleState == BattleState.ChallengeTowerBattle)
			{
				if(m_pComponentCon != null)
				{
					if(m_pComponentCon.get_CharacterController() != null)
					{		
						BattleManager.instance.TouchDownSelectUnit(m_pComponentCon.get_CharacterController().gameObject);
					}
				}
			}
		}
		setScale(DefineClass.g0_8Vectro);
		// Removing a handler that was never added is a no-op, so this is harmless when TouchDown
		// returned early.
		tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
	}

	private void TouchMoveUpdate()
	{
		// Once a drag is detected, later frames do nothing until the next press resets the flag.
		if(!m_bMove)
		{
			float moveValue = 0;
			if(Input.touchCount > 0)
			{
				// The touch must keep moving for more than 0.2 s of accumulated frame time, and
				// any frame in another phase resets the timer. At 60 fps that is about 13
				// consecutive moving frames.
				if(Input.touches[0].phase == TouchPhase.Moved)
				{
					UIManager.instance.touchMoveTime += Time.deltaTime;
					if(UIManager.instance.touchMoveTime > 0.2f)
					{				
						moveValue = -Input.touches[0].deltaPosition.x;
					}
				}
				else
				{
					UIManager.instance.touchMoveTime = 0;
				}
			}
			else
			{
				// With no touches, the mouse's horizontal axis serves as the drag amount, with its
				// sign inverted like the touch delta.
				moveValue = -Input.GetAxis(TextData.MouseX);
			}

			if(moveValue != 0)
			{
				m_bMove = true;
				// A drag hands hero selection to BattleManager, and the later release then skips
				// the tap heal.
				BattleManager.instance.setUITouchSelectHero(con);
			}
		}
	}

	// Tap 힐 설정 
	void TouchTapHeal()
	{
		// DeathState 가 아니고 전투 중일 때, 또는 튜토리얼 진행 중일 때  
		if ( m_bDie == false && BattleManager.instance.isBattleState() == true || 
		 		( TutoManager.instance.IsPlay == true && TutoManager.instance.TutoNowData.DelUpdateIndex == 35 ) )		
		{	
			// Because && binds tighter than ||, the tutorial branch (update index 35) heals even
			// when the unit is dead or not in a battle state.
			TapManager.instance.set_TapHeal( con );	
		}
	}
	
	public void set_selectHero(ComponentController _pCon)
	{		
		// Work happens only when this icon's selected state actually changes for the given
		// controller.
		bool isSelect = (con == _pCon);
		
		if(m_bSelect != isSelect)
		{
			m_bSelect = isSelect;
			if(BattleManager.instance.battleState == BattleState.ChallengeTowerBattle)
			{
				// In the challenge tower, selecting a live unit switches to user-controlled time
				// and slows the battle, and a dead unit cannot stay selected. In other states only
				// the flag changes.
				bool bLive = con.check_UnitLive();
				if(bLive && m_bSelect)
				{
					TimeManager.instance.set_TimeState(TimeState.UserControl);
                    BattleManager.instance.set_ChallengeTowerBattleSlow(true);
                }
				
				if(!bLive)
				{
					m_bSelect = false;
				}

				if(m_SelectIcon != null )
					m_SelectIcon.SetActive(m_bSelect);
			}

		}
	}

	//-----------------------------------------
	//	팀 버프 표시 
	//-----------------------------------------
	public void showTribeDebuff(bool bShow)
	{
		m_TribeDebuffObj.SetActive(bShow);
	}
}
