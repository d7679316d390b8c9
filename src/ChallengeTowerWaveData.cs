/*
 * Builds one unit entry of a challenge tower stage from a table row whose values arrive as a list
 * in fixed column order. The constructor walks the list with a running index, so a column added to
 * or moved in the table must be read at the matching place here, or every later field shifts.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One unit of a challenge tower stage. Columns: StageNo, ChallengeTowerTeam, Position (1-based),
/// MonIndex, MonEvolution, MonLevel, MonUpgrade, MonEquipGrade, MonEquipUpgrade, MonPolishing,
/// MonDelayTime, MainSkillCoolTime, IsModeTarget (0/1), SkillList [json, skill levels].
/// </summary>
public class ChallengeTowerWaveData
{
	public int StageNo { get; private set; }
	public ChallengeTowerTeam ChallengeTowerTeam { get; private set; }
	public int Position { get; private set; }
	public int MonIndex { get; private set; }
	public int MonEvolution { get; private set; }
	public int MonLevel { get; private set; }
	public int MonUpgrade { get; private set; }
	public int MonEquipGrade { get; private set; }
	public long MonEquipUpgrade { get; private set; }
	public int MonPolishing { get; private set; }
	public float MonDelayTime { get; private set; }
	public int MainSkillCoolTime { get; private set; }
	public bool IsModeTarget { get; private set; }
	public List<ObscuredInt> SkillList = new List<ObscuredInt>();

	public ChallengeTowerWaveData( List<object> v )
	{
		int i = 0;
		StageNo = Convert.ToInt32( v[i++] );
		ChallengeTowerTeam = (ChallengeTowerTeam)Convert.ToInt32( v[i++] );
		Position = Convert.ToInt32( v[i++] );
		MonIndex = Convert.ToInt32( v[i++] );
		MonEvolution = Convert.ToInt32( v[i++] );
		MonLevel = Convert.ToInt32( v[i++] );
		MonUpgrade = Convert.ToInt32( v[i++] );
		MonEquipGrade = Convert.ToInt32( v[i++] );
		// Only this column is read as a 64-bit value, so equip upgrade amounts beyond the int
		// range still load.
		MonEquipUpgrade = Convert.ToInt64( v[i++] );
		MonPolishing = Convert.ToInt32( v[i++] );
		MonDelayTime = Convert.ToSingle( v[i++] );
		MainSkillCoolTime = Convert.ToInt32( v[i++] );
		// Any nonzero number counts as true, not only 1.
		IsModeTarget = Convert.ToInt32( v[i++] ) != 0;
		// Each skill level is added as an ObscuredInt, the anti-cheat int type, through its
		// implicit conversion from int. An empty array leaves SkillList empty.
		int[] skills = TableDataManager.get_IntArray( v[i++] );
		for( int n = 0; n < skills.Length; ++n )
			SkillList.Add( skills[n] );
	}
}
