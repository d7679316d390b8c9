/*
 * Moves a projectile along its forward axis toward a target point and sends the skill event to the
 * target once it comes within m_nHitLength. InitSkill or set_Target takes a snapshot of the
 * target's center; with isGuided, OnUpdate refreshes that point and re-aims every frame. A hit, a
 * live opposing breaker on this frame's path, or more than 300 units of travel from the start
 * point ends the skill.
 */
using UnityEngine;

public class ShotSkillControl : BaseSkillControl 
{
	public float m_nShotSpd = 90;
	public float m_nHitLength = 4;
	
	//Member
	private ComponentController m_Target;
	private Vector3 m_shotPos;
	private bool m_bIsOut;
	
	public bool isGuided;
	
	private Vector3 startPos;
	private float moveLen;
	
	public bool isLogTest;
	
	//유닛 블록
	private RaycastHit[] m_RayCastHitArr;
	private BreakerControl tempBreakerCon;

	private float tempRage;
	
	#region accessor method
	/// <summary>
	/// Aims at the target's center as it is now; without isGuided that point is not updated
	/// afterwards.
	/// </summary>
	public void set_Target( ComponentController _target ) 
	{
		m_Target = _target;
		if(m_Target != null) 
		{
			m_shotPos = m_Target.get_UnitCenterPos();
			m_Trans.LookAt( m_shotPos );
		}
	}
	#endregion
	
	#region override method
	public override void InitSkill( UnitSkillCmdData _data ) 
	{
		base.InitSkill(_data);
		
		if(m_pUnitSkillData != null)
		{
			m_Target = m_pUnitSkillData.m_target;
			
			if(m_Target != null) 
			{
				m_shotPos = m_Target.get_UnitCenterPos();
				m_Trans.LookAt( m_shotPos );
			}
		}
		
		// Only shots at speed 200 or more get the raised minimum radius of 8; slower shots keep
		// the configured value.
		if( m_nShotSpd >= 200 && m_nHitLength < 8)
		{
			m_nHitLength = 8;// 시야 밖에서 발사하는 스킬 대비
		}
		
		// startPos is the origin for the 300-unit travel limit checked in OnUpdate.
		this.startPos = m_Trans.position;
	}
	public override void Release()
	{
		if( m_bDestroy == false )
		{
			m_bDestroy = true;
			
			Destroy( this.gameObject, 0.01f);
		}
	}
	#endregion
	
	#region implementation method
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			if( m_bIsOut == true || m_Trans == null ) 
			{
				this.Release();
				return;
			}
			
			if(this.Check_Breaker())
			{
				this.BreakSkill();
				this.Release();
			}
			
			m_Trans.position += m_Trans.forward * Time.deltaTime * m_nShotSpd;
			
			if( m_Target != null )
			{
				if( isGuided )
				{
					m_shotPos = m_Target.get_UnitCenterPos();
					m_Trans.LookAt( m_shotPos );
				}
				// The distance is measured to m_shotPos, so an unguided shot registers a hit at
				// the snapshot point even if the target has moved away.
				if( Vector3.Distance( m_Trans.position, m_shotPos ) <= m_nHitLength )
				{ 
					sendSkillEventUnit(m_Target.get_Obj());
					// Setting m_bIsOut defers Release to the next frame's check instead of
					// releasing here.
					m_bIsOut = true;
				}
				
			}
			
			moveLen = Vector3.Distance( m_Trans.position, startPos );
			if( moveLen > 300)
			{
				Release();
			}
			
		}
	}
	#endregion
	
	
	
	private bool Check_Breaker( )
	{
		// The ray length equals this frame's travel, and the floor keeps it positive when
		// deltaTime is zero.
		tempRage = (Time.deltaTime * m_nShotSpd);
		if(tempRage<=0)
		{
			tempRage = 0.0001f;
		}

		m_RayCastHitArr = Physics.RaycastAll ( transform.position, m_Trans.forward, tempRage );
		
		for( int i= 0; i < m_RayCastHitArr.Length; ++i )
		{
			if(m_RayCastHitArr[i].collider.tag == TextData.BREAKER)
			{
				tempBreakerCon = m_RayCastHitArr[i].collider.gameObject.GetComponent<BreakerControl>();
				
				if(tempBreakerCon!=null && tempBreakerCon.bHeroTeam != bHeroSkill && tempBreakerCon.isLive) 
					return true;
				
			}
		}
		return false;
	}
	
}
