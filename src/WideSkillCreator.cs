/*
 * Scatters linked skills over a rectangle around the spawn point. During the check window, every
 * m_nDelayTime it picks a random offset at least checkLength away from all earlier offsets and
 * spawns the linked skill there, ending at m_nEffRunTime.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SkillCommandType.SpellDame
/// </summary>
public class WideSkillCreator : BaseSkillControl 
{	
	public float xWidth = 40;
	public float zWidth = 40;
	public float yWidth;
	
	private List<Vector3> createPosList = new List<Vector3>();
	private Vector3 curPos;
	
	public float m_nDelayTime = 0;
	private float m_nLoopTime;
	
	public float checkLength;
	
	private Vector3 m_TargetPos;
	private Vector3 m_centerPos;
	
	#region ovrride
	
	public override void InitSkill( UnitSkillCmdData _data )
	{
		base.InitSkill( _data );
		
		// The center is fixed at init, so moving the object later does not move the spawn area.
		m_centerPos = transform.position;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		m_nRunTime += Time.deltaTime;
		m_nLoopTime += Time.deltaTime;
		
		if(m_nRunTime >= this.m_nCheckStartTime && m_nRunTime < this.m_nCheckEndTime&& m_nLoopTime >= this.m_nDelayTime )
		{
			m_nLoopTime = 0;
			
			this.m_TargetPos = getPos( this.m_centerPos );
			
			SkillManager.instance.makeLinkSkill(this.linkEffectName, this.m_TargetPos, m_pUnitSkillData , this.transform.rotation );
		}
		if( m_nRunTime >= this.m_nEffRunTime  )
		{// 종료
			Release();
		}
	}
	#endregion
	
	private Vector3 getPos(Vector3 centerPos)
	{
		int loop =0;
		while(true)
		{
			// Offsets span xWidth by zWidth, centered on zero; for example, xWidth 40 gives x from
			// -20 up to 20.
			curPos.x = (Random.value*xWidth)-xWidth*0.5f;
			curPos.y = 0.1f;
			curPos.z = (Random.value*zWidth)-zWidth*0.5f;
			
			if(createPosList.Count==0|| checkCreatePos( curPos ))
			{
				createPosList.Add(curPos);
				break;
			}
			
			// After more than 100 rejected tries, each further rejection shrinks checkLength by a
			// quarter so the search can finish in a crowded area. The shrink carries over to later
			// spawns.
			if(loop++ > 100)
			{
				checkLength *=0.75f;
			}
		}
		
		return centerPos+ curPos;
	}
	
	private bool checkCreatePos( Vector3 pos )
	{
		float nDis = 0;
		
		// Compares against every offset placed so far; a checkLength of 0 accepts any point.
		for(int i=0; i<createPosList.Count; i++)
		{
			nDis = Vector3.Distance( pos, createPosList[i]);
			
			if(nDis < checkLength )
			{
				return false;
			}
		}
		
		return true;
	} 
}
