/*
 * Turns one table row, given as a list of column values in fixed order, into the read-only
 * settings of a challenge tower stage. The constructor reads the columns by a running index, so
 * the order of its reads must match the column order of the table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One challenge tower stage. Columns: StageNo, Mode, Difficulty, StgName, StgTip, NeedPower,
/// NeedTicketCnt, RewardItemIndex, RewardItemCnt, HeroStartPos [json, 1-based slots].
/// </summary>
public class ChallengeTowerConceptData
{
	public int StageNo { get; private set; }
	public ChallengeTowerMode Mode { get; private set; }
	public ChallengeTowerDifficulty Difficulty { get; private set; }
	public string StgName { get; private set; }
	public string StgTip { get; private set; }
	public int NeedPower { get; private set; }
	public int NeedTicketCnt { get; private set; }
	public int RewardItemIndex { get; private set; }
	public int RewardItemCnt { get; private set; }
	public List<int> HeroStartPos = new List<int>();

	public ChallengeTowerConceptData( List<object> v )
	{
		int i = 0;
		StageNo = Convert.ToInt32( v[i++] );
		Mode = (ChallengeTowerMode)Convert.ToInt32( v[i++] );
		Difficulty = (ChallengeTowerDifficulty)Convert.ToInt32( v[i++] );
		StgName = Convert.ToString( v[i++] );
		StgTip = Convert.ToString( v[i++] );
		NeedPower = Convert.ToInt32( v[i++] );
		NeedTicketCnt = Convert.ToInt32( v[i++] );
		RewardItemIndex = Convert.ToInt32( v[i++] );
		RewardItemCnt = Convert.ToInt32( v[i++] );
		// The last column becomes the start slots through TableDataManager.get_IntArray. The
		// values stay 1-based as read, and AddRange appends them to the list the field already
		// holds.
		HeroStartPos.AddRange( TableDataManager.get_IntArray( v[i++] ) );
	}
}
