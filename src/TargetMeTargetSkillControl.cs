/*
 * Spawns the linked skill once on every unit that UnitManager lists for the caster on the opposing
 * team, using each unit's position and rotation. The skill ends on its first Update.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SkillCommandType.History 
/// </summary>
public class TargetMeTargetSkillControl : BaseSkillControl
{
	private TeamType m_targetTeam;
	private List<ComponentController> m_targetTrans;
	
	public override void InitSkill( UnitSkillCmdData _data )
	{
		base.InitSkill(_data);
		
		// A Hero caster maps to Monster, and any other team maps to Hero.
		m_targetTeam = (_data.con.get_TeamType()==TeamType.Hero)?TeamType.Monster:TeamType.Hero;
		m_targetTrans = UnitManager.instance.get_TargetMeUnitList( _data.con, m_targetTeam);
	}
	
	private void makeTargetSkill()
	{
		for( int i = 0; i < m_targetTrans.Count; i++ )
		{
			SkillManager.instance.makeLinkSkill( linkEffectName, m_targetTrans[i].get_Pos(), m_pUnitSkillData, m_targetTrans[i].get_transform.rotation );
		}
	}
	
	#region MonoBehaviour method
	private void Update()
	{
		if( m_bDestroy == false )
		{
			this.makeTargetSkill();
			this.Release();
		}
	}
	#endregion
}
