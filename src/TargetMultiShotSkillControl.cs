/*
 * Spawns the linked skill at the target unit's position MaxShotCount times, m_nDelayTime apart,
 * then ends. The loop timer starts at the delay, so the first spawn happens on the first Update.
 */
using UnityEngine;


/// <summary>
/// SkillCommandType.HS_MultiShot 
/// </summary>
public class TargetMultiShotSkillControl : BaseSkillControl 
{
	public float m_nDelayTime = 0.1f;
	
	public int MaxShotCount;// total shot count
	private int nShotCount;// now shot count
	private int nTargetIndex;
	
	private float m_nLoopTime;// loop time
	
	private Vector3 m_TargetPos;
	private ComponentController m_TargetUnit;
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill(_data);
		
		m_nLoopTime = this.m_nDelayTime;
		
		m_TargetUnit = _data.m_target;
		
		if(m_TargetUnit == null)
		{
			Debug.LogError("TargetUnit is Null");
			Release();
		}
		
	}
	
	#region MonoBehaviour method
	private void Update()
	{
		if(m_bDestroy==false)
		{
			m_nLoopTime += Time.deltaTime;
			if( m_nLoopTime >= m_nDelayTime )
			{
				makeArrow();
				m_nLoopTime = 0;
				// The count rises even when makeArrow skips a dead or spawning target, so skipped
				// shots still use up the total.
				nShotCount++;
			}
			
			// This is checked after the spawn, so a MaxShotCount of 0 still spawns once.
			if( nShotCount >= MaxShotCount )
			{
				Release();
			}
		}
	}
	#endregion
	
	private void makeArrow()
	{
		
		if(m_TargetUnit == null)
		{
			Release();
			return;
		}
		
		if( m_TargetUnit.check_UnitLive() && m_TargetUnit.get_AIState() != AIState.SPAWNCheck )
		{
			m_TargetPos = m_TargetUnit.get_Pos();
			SkillManager.instance.makeLinkSkill(linkEffectName, m_TargetPos, m_pUnitSkillData , Quaternion.identity);
		}
	}	
}
