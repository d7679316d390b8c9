using System;
using System.Collections.Generic;

/// <summary>
/// Rank battle reward by rank number. Columns: RkNum, RkNm (the class name shown), ClsID, GoBell, Gold, ActPw.
/// </summary>
public class UserBattleTableData
{
	public int RkNum { get; private set; }
	public string RkNm { get; private set; }
	public int ClsID { get; private set; }
	public int GoBell { get; private set; }
	public int Gold { get; private set; }
	public int ActPw { get; private set; }

	public UserBattleTableData( List<object> v )
	{
		RkNum = Convert.ToInt32( v[0] );
		RkNm = Convert.ToString( v[1] );
		ClsID = Convert.ToInt32( v[2] );
		GoBell = Convert.ToInt32( v[3] );
		Gold = Convert.ToInt32( v[4] );
		ActPw = Convert.ToInt32( v[5] );
	}
}
