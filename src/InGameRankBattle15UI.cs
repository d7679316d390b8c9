/*
 * Extends InGameUI with an enemy icon panel built from the monster unit list. After the base
 * handling, it keeps that panel in step on reset, back navigation, skill-condition failure and HP
 * updates.
 */
using UnityEngine;

public class InGameRankBattle15UI : InGameUI 
{
	public HeroInfoObjUI	m_EnemyInfoObjUI;	// 에네미 정보UI 	
	
	public override void init_InGameUI()
	{
		base.init_InGameUI();
		m_EnemyInfoObjUI.set_HeroIcon( UnitManager.instance.monUnitList , false);
	}
	
	// per raid마다 갱신되어야하는 UI 
	public override void reset_RankBattle15()
	{
		base.reset_RankBattle15();
		
		// The old enemy icons are removed before the panel resets for the next round.
		m_EnemyInfoObjUI.remove_HeroIcon();
		m_EnemyInfoObjUI.reset_RankBattle15();
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
		
		if(m_EnemyInfoObjUI != null)
		{
			m_EnemyInfoObjUI.remove_HeroIcon();
		}
	}

	public override void set_SkillCondiFailActive(bool _bActive, ComponentController _con)
	{
		if(_con == null)
			return;

		base.set_SkillCondiFailActive(_bActive, _con);

		// Hero-side failures are handled by the base alone, and only enemies reach the enemy
		// panel.
		if(_con.get_TeamType() == TeamType.Hero)
			return;

		m_EnemyInfoObjUI.set_SkillCondiFailActive(_bActive, _con);
	}
	
	/**
	 * 정해진 ComponentController 의 체력을 갱신시킨다 
	 */
	public override void update_Hp(float _hp, ComponentController _con)
	{
		if(_con == null)
			return;

		base.update_Hp(_hp, _con);

		if(_con.get_TeamType() == TeamType.Monster)
		{
			m_EnemyInfoObjUI.update_Hp(_hp, _con);
		}

		// 체력이 0이 되었을 경우의 처리 
		if(_con.check_UnitLive() == false)
		{
			// When a unit is dead, every icon bound to it in the matching panel is forced into the
			// die state after the HP updates.
			if(_con.get_TeamType() == TeamType.Hero)
			{
				for(int i=0; i<m_HeroInfoObjUI.heroIconObjList.Count; i++)
				{
					// ComponentController가 HeroIconObjList에 잇으면 죽음 유지 
					if(m_HeroInfoObjUI.heroIconObjList[i].con == _con)
					{
						m_HeroInfoObjUI.heroIconObjList[i].set_Die(true);
					}
				}
			}
			else
			{
				for(int i=0; i<m_EnemyInfoObjUI.heroIconObjList.Count; i++)
				{
					// ComponentController가 HeroIconObjList에 잇으면 죽음 유지 
					if(m_EnemyInfoObjUI.heroIconObjList[i].con == _con)
					{
						m_EnemyInfoObjUI.heroIconObjList[i].set_Die(true);
					}
				}
			}
		}
	}
}
