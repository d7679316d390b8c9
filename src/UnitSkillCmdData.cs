using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cast: the caster, its skills with their damage, the attack that carries them and the
/// state the skill controls share while it runs (target, position, bounces, hits).
/// </summary>
public class UnitSkillCmdData
{
	public ComponentController con;
	public List<UnitSkillData> unitSkillDataList;
	public AttackData attackData;
	public bool m_bNormalAttack;
	public bool m_bBlind;
	public bool m_bHeroSkill;
	public int m_nAtkCnt;
	public int rndSeed;
	public int boundCount;
	public ComponentController m_target;
	public Vector3 oriPos;
	public Vector3 skillPos;

	public UnitSkillCmdData( ComponentController _con, List<UnitSkillData> _skills, AttackData _atk, bool _bNormalAttack, bool _bBlind, int _nAtkCnt = 0 )
	{
		con = _con;
		unitSkillDataList = _skills;
		attackData = _atk;
		m_bNormalAttack = _bNormalAttack;
		m_bBlind = _bBlind;
		m_nAtkCnt = _nAtkCnt;
		if( con != null )
		{
			oriPos = con.get_Pos();
			skillPos = oriPos;
		}
		set_Damage( null );
	}

	public UnitSkillCmdData( ComponentController _con, List<UnitSkillData> _skills, AttackData _atk, DamageData _damage )
		: this( _con, _skills, _atk, true, false, 0 )
	{
		set_Damage( _damage );
	}

	/// <summary>
	/// Every skill carries the given damage as it is, or its power at its level by its damage type:
	/// a percent of the caster's AD or AP, a fixed amount (all a skill with no caster carries), or
	/// the HP percent as the damage's HP kind.
	/// </summary>
	void set_Damage( DamageData _damage )
	{
		if( unitSkillDataList == null )	return;
		for( int i = 0; i < unitSkillDataList.Count; ++i )
		{
			UnitSkillData skill = unitSkillDataList[i];
			if( _damage != null )
			{
				skill.damageData = new DamageData( _damage, skill.tableID );
				continue;
			}
			SkillDamageType type = skill.damageType;
			DamageData.DamageType dmgType = DamageData.DamageType.Normal;
			if( ( type & ( SkillDamageType.ADTargetHpPer | SkillDamageType.APTargetHpPer ) ) != 0 )
				dmgType = DamageData.DamageType.TargetHpPer;
			else if( ( type & SkillDamageType.TargetMaxHpPer ) != 0 )
				dmgType = DamageData.DamageType.TargetMaxHpPer;
			int ad = con != null ? (int)con.get_UnitData( StatType.AD ) : 0;
			int ap = con != null ? (int)con.get_UnitData( StatType.AP ) : 0;
			skill.damageData = new DamageData( con, skill.skilTable.get_ADSkillDamage( ad, skill.skillLv ), skill.skilTable.get_APSkillDamage( ap, skill.skillLv ), m_bBlind, m_bNormalAttack,
				con != null ? con.get_SubDamageData() : new SubDamageData( 0, 0, 0, 0, 0 ), attackData != null ? attackData.damageEffect : string.Empty, 1, dmgType, m_nAtkCnt );
		}
	}

	/// <summary>
	/// Bounces of the first skill (value column 1).
	/// </summary>
	public int get_BoundCount()
	{
		return ( unitSkillDataList != null && unitSkillDataList.Count > 0 ) ? (int)unitSkillDataList[0].get_SkillValue( 1 ) : 0;
	}

	public void setSkillPos( Vector3 _pos )
	{
		skillPos = _pos;
	}
}
