/*
 * Manages a unit's HP gauge UI and relays its skill events. initHp creates the gauge prefab under
 * hpBarTransform once, and later HP, shield and buff-icon calls forward to it; before initHp those
 * calls do nothing, because m_HpGaugeCon is null. Update turns the bar to the camera rotation
 * while it is shown, and Awake finds the damage-effect child by name. addSkillEvent passes through
 * to the delegate given to setEventDel.
 */
using UnityEngine;



public class UnitEventHandler : MonoBehaviour {

	public Transform hpBarTransform;
	public Transform damageEffTrans;
	public Transform centerEffTrans;

	OnSkillEventDel eventDel = null;
	/// <summary>
	/// While this is true, Update stops rotating hpBarTransform; Awake sets it when no
	/// hpBarTransform is assigned.
	/// </summary>
	bool m_bHpHide;

	public Transform groundTrans = null;	// 캐릭터가 서있는 위치. 홀더 오브젝트 트랜스폼

	HpGaugeCon m_HpGaugeCon = null;

	public Transform DamageTextTrans = null;

	public void setEventDel( OnSkillEventDel del )
	{
		eventDel = del;
	}
	public void addSkillEvent( UnitSkillCmdData pData, int _nSkIdx, EventLimitType _eventLimitType = EventLimitType.None )
	{
		if( eventDel != null )
			eventDel.Invoke( pData, _nSkIdx, _eventLimitType );
	}

	public void initHp( bool bHero, AttackType _attackType, TribeType _tribeType, int _maxHp )
	{
		make_HpGauge();

		TeamType nTeam = ( bHero )? TeamType.Hero : TeamType.Monster;	// 유닛 이벤트 핸들러를 가진 유닛은 무조건 파티원 , 적 둘중 하나
		
		if( m_HpGaugeCon != null )
		{
			m_HpGaugeCon.set_HpGauge( nTeam, _attackType, _tribeType, _maxHp );
		}
	}
	
	public void initChallengeTowerTarget()
	{
		GameObject eftGameObject = Instantiate( Resources.Load( "UI_RH/InGameUI/UnitTargetInfo" ) ) as GameObject;
		eftGameObject.transform.parent			= hpBarTransform; 
		eftGameObject.transform.localScale		= Vector3.one;
		eftGameObject.transform.localPosition	= Vector3.zero;
		eftGameObject.transform.localRotation	= Quaternion.identity;
	}

	public void init_BuffIconCon( ComponentController _con )
	{
		if( m_HpGaugeCon != null )
		{
			m_HpGaugeCon.set_BuffIconUICon( _con );
		}
	}

	public void upDateHp( int nNow )
	{
		if( m_HpGaugeCon != null )
		{
			m_HpGaugeCon.set_GaugeValue( nNow );
		}
	}

	public void setShildHpBar( bool isOn, int _nMaxHp )
	{
		if( m_HpGaugeCon != null )
		{
			m_HpGaugeCon.setShildHpBar( isOn, _nMaxHp );
		}
	}

	public void upDateShieldHp( int nNow )
	{
		if( m_HpGaugeCon != null )
		{
			m_HpGaugeCon.set_ShieldGaugeValue( nNow );
		}
	}

	public void hpHide( bool bHide )
	{
		// Acts only when the state changes; hiding also stops the camera-facing rotation in
		// Update.
		if( m_bHpHide != bHide )
		{
			if( m_HpGaugeCon != null )
			{
				m_HpGaugeCon.gameObject.SetActive( !bHide );
			}

			m_bHpHide = bHide;
		}
	}
	
	void make_HpGauge()
	{
		// A second initHp reuses the existing gauge and shows it again instead of instantiating
		// another one.
		if( m_HpGaugeCon != null )
		{
			hpHide( false );
			
			return;
		}

		GameObject eftGameObject = Instantiate( Resources.Load( "UI_RH/InGameUI/UnitHpGauge" ) ) as GameObject;
		eftGameObject.transform.parent			= hpBarTransform; 
		eftGameObject.transform.localScale		= Vector3.one;
		eftGameObject.transform.localPosition	= Vector3.zero;
		eftGameObject.transform.localRotation	= Quaternion.identity;
		
		m_HpGaugeCon = eftGameObject.GetComponent<HpGaugeCon>();
	}
	
	void Awake()
	{
		Component[] components = transform.GetComponentsInChildren( typeof(Component) );
		
		for( int i = 0; i < components.Length; i++ )
		{
			// Component.name is the GameObject's name, so this matches the first object named
			// TextData.Damage_Eff, this one or a child. Without a match, the inspector value is
			// kept.
			if( components[i].name == TextData.Damage_Eff )
			{
				damageEffTrans = components[i].transform;
				break;
			}
		}
		
		if( hpBarTransform == null )
		{
			m_bHpHide = true;
		}
	}
	void Update()
	{
		if( CameraManager.instance == null )
		{
			return;
		}
		
		if( !m_bHpHide )
		{
			hpBarTransform.rotation = CameraManager.instance.mainCameraRot;
		}
	}
}
