/*
 * Spawns the linked skill repeatedly at a fixed interval from m_nCheckStartTime on, and ends after
 * MaxCreateCount spawns. Each spawn goes at this object, at a random point in a sphere around it,
 * or at a random enemy unit's position.
 */
using UnityEngine;


/// <summary>
/// SkillCommandType.SpellDame SkillCommandType.ShotCreate
/// </summary>
public class SkillCreatorControl : BaseSkillControl 
{
	public float m_nDelayTime = 0.1f;
	
	public int MaxCreateCount;	// total Create count
	private int nCreateCount;	// now Create count
	private float m_nLoopTime;	// loop time
	
	public bool isStartCreate;
	
	public float RandomSphere;
	public bool m_MakeSkillEnemyRandPos;
	
	public override void InitSkill(UnitSkillCmdData _data)
	{
		base.InitSkill(_data);
		
		if(_data!=null && _data.unitSkillDataList[0].cmdType == SkillCommandType.Totem_Dmg)
		{
			this.m_nCheckEndTime = _data.unitSkillDataList[0].timeValue;
		}
		
		if(this.m_nDelayTime == 0 )
		{
			MaxCreateCount = 1;
		}
		else
		{
			// This replaces the inspector value with the window length divided by the delay,
			// clamped to 1..30. For example, start 0, end 3 and delay 0.5 give 6, and a zero delay
			// gives one spawn.
			MaxCreateCount = Mathf.Clamp( (int)((this.m_nCheckEndTime-this.m_nCheckStartTime)/m_nDelayTime), 1 , 30);
		}
		
		if( isStartCreate == true )
		{
			// Priming the timer makes the first spawn happen on the first frame that reaches the
			// start time, instead of one delay later.
			m_nLoopTime = m_nDelayTime;
		}
	}
	
	private void Update()
	{
		if(m_bDestroy==false)
		{
			m_nRunTime += Time.deltaTime;
			
			if(m_nRunTime >= m_nCheckStartTime )
			{
				m_nLoopTime += Time.deltaTime;
				if( m_nLoopTime >= m_nDelayTime )
				{
					this.makeSpell();
					m_nLoopTime = 0;
					nCreateCount++;
				}
				
				// This is checked every frame after the start time, so the release comes in the
				// same frame as the last spawn.
				if( nCreateCount >= MaxCreateCount )
				{
					this.Release();
				}
			}
		}
	}
	
	private void makeSpell()
	{	
		Vector3 m_TargetPos = m_Trans.position;
		// RandomSphere takes priority. The random-enemy option applies only when RandomSphere is
		// not positive, and if no enemy is found the own position is kept.
		if(RandomSphere > 0)
		{
			m_TargetPos += Random.insideUnitSphere * RandomSphere;
		}
		else if(m_MakeSkillEnemyRandPos && m_pUnitSkillData!=null)
		{
			ComponentController con = UnitManager.instance.get_SkillTypeCondiUnit(m_pUnitSkillData.m_bHeroSkill?TeamType.Monster:TeamType.Hero,SkillTargetCondi.Random, Vector3.zero );
			if(con!=null)
			{
				m_TargetPos = con.get_Pos();
			}
		}
		
		SkillManager.instance.makeLinkSkill( linkEffectName, m_TargetPos, m_pUnitSkillData, m_Trans.rotation );
	}
}
