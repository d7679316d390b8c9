/*
 * Sends the skill event to at most MemberCount live units of the caster's own side, in the order
 * ComponentControllHPSort produces, and ends within InitSkill. A MemberCount of 0 or less sends
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldOnceHpLowNNum : BaseSkillControl 
{
	public int MemberCount;
	
	public override void InitSkill( UnitSkillCmdData _data )
	{
		base.InitSkill( _data );
		
		List<ComponentController> memberList = _data.m_bHeroSkill?UnitManager.instance.heroUnitList:UnitManager.instance.monUnitList;
		List<ComponentController> tempList = new List<ComponentController>();
		for( int i = 0; i < memberList.Count; i++ )
		{
			if(memberList[i]==null || !memberList[i].check_UnitLive() )
				continue;
			
			tempList.Add(memberList[i]);
		}
		
		tempList.Sort( new ComponentControllHPSort() );
		
		for( int i = 0; i < tempList.Count; i++ )
		{
			if( i >= MemberCount )
				break;
			
			sendSkillEventUnit(tempList[i].get_Obj());
		}
		
		Release();
	}
}
