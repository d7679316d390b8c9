/*
 * Pairs a team-skill table entry with two on/off flags read from a two-element list;
 * set_SkillIndex can be called again later to replace the flags.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TeamSkillData
{
	public TeamSkillData( List<object> _data,
	                     TeamSkillTableData _skillTableData )
	{
		teamSkillTable = _skillTableData;
		set_SkillIndex( _data );
	}
	public bool bTopOn
	{
		get; private set;
	}

	public bool bBotOn
	{
		get; private set;
	}

	public TeamSkillTableData teamSkillTable
	{
		get; private set;
	}

	public void set_SkillIndex( List<object> _data )
	{
		// A null list, or one without exactly two entries, turns both flags off.
		if( _data == null || _data.Count != 2 )
		{
			bTopOn = false;
			bBotOn = false;
			return;
		}
		// Only the value 1 counts as on; any other number means off.
		bTopOn = System.Convert.ToInt32( _data[ 0 ] ) == 1;
		bBotOn = System.Convert.ToInt32( _data[ 1 ] ) == 1;
	}
}
