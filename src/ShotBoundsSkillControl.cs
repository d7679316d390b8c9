/*
 * Flies a projectile at a chosen unit and, after each hit, retargets the nearest other live unit
 * until the hit count runs out. InitSkill picks the first target by the skill's target condition,
 * falling back to the command's target or the caster. OnUpdate moves the object forward each
 * frame, checks this frame's path for an opposing breaker, homes on the target and sends the skill
 * event once within m_nHitLength. setNextTarget then counts the hit and searches the same team
 * list from the hit unit's position, while m_targetList records every unit targeted so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotBoundsSkillControl : BaseSkillControl 
{
	/// <summary>
	/// Overwritten from the skill data in InitSkill. It counts total hits, not extra bounces: 3
	/// means three hits, and both 0 and 1 stop after the first hit.
	/// </summary>
	public int MaxBoundsCount = 1;
	public float m_nShotSpd = 90;
	public float m_nBoundsSpd = 70;
	public float m_nHitLength = 4;
	private int nBoundsCount;
	
	//Member
	private Transform m_TargetTrans;
	private List<ComponentController> targetUnitList;
	private List<ComponentController> m_targetList = new List<ComponentController>();
	private ComponentController m_target;
	private TeamType teamType;
	private RaycastHit[] m_RayCastHitArr;
	private BreakerControl tempBreakerCon;
	private float tempSpeed;
	
	#region override method
	
	public override void InitSkill( UnitSkillCmdData _data ) 
	{
		base.InitSkill(_data);
		
		nBoundsCount = 0;
		
		if( m_nHitLength < 4)
		{
			m_nHitLength = 4;// 시야 밖에서 발사하는 스킬 대비
		}
		
		if(m_pUnitSkillData != null)
		{
			MaxBoundsCount = m_pUnitSkillData.get_BoundCount();
			targetUnitList = UnitManager.instance.get_SkillSendTeamList(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData.unitSkillDataList[0].target);
			// This is a reference comparison, so only the exact monster list object yields
			// Monster; any other list yields Hero.
			teamType = (targetUnitList == UnitManager.instance.monUnitList) ? TeamType.Monster : TeamType.Hero;
			
			ComponentController _unit = null;
			
			SkillTargetCondi _condi = m_pUnitSkillData.unitSkillDataList[0].targetCondi;
			// Only these conditions look a unit up through UnitManager; any other condition leaves
			// _unit null and goes to the fallback below.
			switch(_condi)
			{
			case SkillTargetCondi.HpLow:
			case SkillTargetCondi.HpHigh:
			case SkillTargetCondi.ADLow:
			case SkillTargetCondi.ADHigh:
			case SkillTargetCondi.APLow:
			case SkillTargetCondi.ApHigh:
			case SkillTargetCondi.Random:
			case SkillTargetCondi.NowHpLow:
				_unit = UnitManager.instance.get_SkillTypeCondiUnit(teamType, _condi, Vector3.zero );
				break;
			}
			if(_unit == null)
			{//타겟이 없을경우(이경우는 거의 있을수 없지만 타겟이 아군으로 설정 되어있어도 적에게 자동 타겟팅한다)
				// When the skill's side and the target team are opposed, the command's own target
				// is used; otherwise the caster becomes the target. A null from either path
				// releases the skill inside setTarget.
				if(m_pUnitSkillData.m_bHeroSkill&&teamType==TeamType.Monster)
				{
					setTarget(m_pUnitSkillData.m_target);
				}
				else if(!m_pUnitSkillData.m_bHeroSkill&&teamType==TeamType.Hero)
				{
					setTarget(m_pUnitSkillData.m_target);
				}
				else
				{
					setTarget(m_pUnitSkillData.con);		
				}
			}
			else
			{
				setTarget( _unit );
			}
		}
		
	}
	public override void Release()
	{
		if( m_bDestroy == false )
		{
			m_bDestroy = true;
			
			m_targetList.Clear();
			m_targetList = null;
			
			Destroy( this.gameObject, 0.1f );
		}
	}
	#endregion
	
	#region implementation method
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if( m_bDestroy == false )
		{
			if(this.Check_Breaker())
			{
				this.BreakSkill();
				this.Release();
			}
			
			// The first leg flies at m_nShotSpd and every leg after a hit at m_nBoundsSpd.
			m_Trans.position += m_Trans.forward * Time.deltaTime * (nBoundsCount==0?m_nShotSpd:m_nBoundsSpd);
			
			if( m_target != null )
			{
				m_Trans.LookAt( m_target.get_UnitCenterPos() );
				if( Vector3.Distance( m_Trans.position, m_target.get_UnitCenterPos() ) <= m_nHitLength )
				{ 
					sendSkillEventUnit(0, m_target);
					setNextTarget();
				}
				
			}
			
		}
	}
	#endregion
	
	private void setNextTarget()
	{	
		// The pre-increment counts this hit. With MaxBoundsCount 3 the hits move the count to 1,
		// 2, then 3, and the third hit releases instead of retargeting.
		if( (++nBoundsCount) >= MaxBoundsCount )
		{
			this.Release();
			return;
		}
		
		m_pUnitSkillData.boundCount = nBoundsCount;
		setTarget( get_NearTargetUnit( teamType, m_target.get_Pos() ) );
	}
	
	/// <summary>
	/// Skips the current target and any unit that is dead or fails tagetCheckOn, then keeps the
	/// closest unit under nDis, which starts at 9999. Units already in m_targetList can become the
	/// candidate but never lower nDis. So with a visited unit at 5 followed in list order by an
	/// unvisited unit at 8, the unvisited one is returned.
	/// </summary>
	private ComponentController get_NearTargetUnit( TeamType _teamType, Vector3 _pos )
	{
		float nDis = 9999.0f;
		ComponentController uComCon = null;
		if( m_targetList != null )
		{
			for (int i = 0; i < targetUnitList.Count; i++)
			{
				if (m_target == targetUnitList[i])
				{
					continue;
				}
				
				if (targetUnitList[i].check_UnitLive() && targetUnitList[i].tagetCheckOn() )
				{
					float nTempDis = Vector3.Distance( _pos, targetUnitList[i].get_Pos() );
					if (nTempDis < nDis)
					{
						uComCon = targetUnitList[i];// 다음 타겟
						if( targetUnitList != null && m_targetList.Contains(targetUnitList[i]) == false )
						{
							nDis = nTempDis;// 이전생성된 진전에 가까운 타겟을 찾기위해
						}
					}
				}
			}
		}
		return uComCon;
	}
	
	private void setTarget(ComponentController _target)
	{
		m_target = _target;
		if(m_target != null) 
		{
			// Every assigned target is appended, including repeats, so the list holds the whole
			// hit history for the nearest-unit search.
			m_targetList.Add(_target);
			m_Trans.LookAt( m_target.get_UnitCenterPos() );
		}
		else
		{
			Release();
		}
	}
	
	private bool Check_Breaker( )
	{
		// The ray covers exactly this frame's travel at the same speed OnUpdate uses; the 0.0001
		// floor keeps it positive when deltaTime is zero.
		tempSpeed = (nBoundsCount==0?m_nShotSpd:m_nBoundsSpd) * Time.deltaTime;
		tempSpeed = tempSpeed <= 0 ? 0.0001f : tempSpeed;
		m_RayCastHitArr = Physics.RaycastAll ( transform.position, m_Trans.forward, tempSpeed );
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
