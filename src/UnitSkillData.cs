using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One skill a unit uses, at its level: the table row's values read at that level, and the damage
/// the cast carries (set by UnitSkillCmdData).
/// </summary>
public class UnitSkillData
{
	public int tableID;
	public int skillLv;
	public SkillTableData skilTable;
	public DamageData damageData;

	public UnitSkillData( int _tableID, int _skillLv )
	{
		tableID = _tableID;
		skillLv = _skillLv;
		skilTable = TableDataManager.instance.get_SkillTableData( _tableID );
	}

	public SkillCommandType cmdType { get { return skilTable.cmdType; } }
	public SkillDamageType damageType { get { return skilTable.damageType; } }
	public SkillTarget target { get { return skilTable.target; } }
	public SkillTargetCondi targetCondi { get { return skilTable.targetCondi; } }

	public float get_SkillValue( int _index ) { return skilTable.get_SkillValue( _index, skillLv ); }
	public float get_SkillArea() { return skilTable.skillArea; }
	public float get_coolTime { get { return skilTable.get_coolTime( skillLv ); } }

	/// <summary>
	/// Effect time of the skill (value column 0).
	/// </summary>
	public float timeValue { get { return get_SkillValue( 0 ); } }

	/// <summary>
	/// The skill's power at its level: the damage it carries (already converted by its damage
	/// type), else the table.
	/// </summary>
	public int get_Damage()
	{
		if( damageData != null )
			return damageData.AD + damageData.AP;
		return skilTable.get_SkillPowerPer( skillLv );
	}

	public int shildDamage { get { return get_Damage(); } }

	/// <summary>
	/// A cleansing skill with power also heals.
	/// </summary>
	public bool isDmgHeal { get { return skilTable.skillDamage > 0; } }

	/// <summary>
	/// A skill hits a unit whose level is not above the skill's level limit (value column 2, 0 = none).
	/// </summary>
	public bool checkSkillHit( int _unitLevel )
	{
		float limit = get_SkillValue( 2 );
		return limit <= 0f || _unitLevel <= limit;
	}
}
