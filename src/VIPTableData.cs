/*
 * Builds one VIP level row from a list of raw cell values, read strictly in order and converted
 * with Convert, so both numbers and numeric strings are accepted.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One VIP level row. Columns: vipLv, needPoint, maxClrTk, maxCompUnitNum, maxPldCnt, maxSkPo,
/// open10Sweep (0/1), openRkSkipTm (0/1), resetCaptureBattle, resetElba, resetElite, resetRankBattle,
/// resetRankBattle15, resetWtBell, dailyGoGs, worshipCnt, AlchemyVipBagCnt, vipText, vipLvUpText.
/// </summary>
public class VIPTableData
{
	/// <summary>
	/// Properties are set only by the constructor, so a row is read-only after loading.
	/// </summary>
	public int vipLv { get; private set; }
	public int needPoint { get; private set; }
	public int maxClrTk { get; private set; }
	public int maxCompUnitNum { get; private set; }
	public int maxPldCnt { get; private set; }
	public int maxSkPo { get; private set; }
	public bool open10Sweep { get; private set; }
	public bool openRkSkipTm { get; private set; }
	public int resetCaptureBattle { get; private set; }
	public int resetElba { get; private set; }
	public int resetElite { get; private set; }
	public int resetRankBattle { get; private set; }
	public int resetRankBattle15 { get; private set; }
	public int resetWtBell { get; private set; }
	public int dailyGoGs { get; private set; }
	public int worshipCnt { get; private set; }
	public int AlchemyVipBagCnt { get; private set; }
	public string vipText { get; private set; }
	public string vipLvUpText { get; private set; }

	public VIPTableData( List<object> v )
	{
		// The index advances once per column, so the list must hold at least nineteen cells in the
		// summary's order; a shorter list throws when indexed.
		int i = 0;
		// A null numeric cell converts to 0 rather than throwing.
		vipLv = Convert.ToInt32( v[i++] );
		needPoint = Convert.ToInt32( v[i++] );
		maxClrTk = Convert.ToInt32( v[i++] );
		maxCompUnitNum = Convert.ToInt32( v[i++] );
		maxPldCnt = Convert.ToInt32( v[i++] );
		maxSkPo = Convert.ToInt32( v[i++] );
		// Any nonzero value turns a flag column on, not just 1.
		open10Sweep = Convert.ToInt32( v[i++] ) != 0;
		openRkSkipTm = Convert.ToInt32( v[i++] ) != 0;
		resetCaptureBattle = Convert.ToInt32( v[i++] );
		resetElba = Convert.ToInt32( v[i++] );
		resetElite = Convert.ToInt32( v[i++] );
		resetRankBattle = Convert.ToInt32( v[i++] );
		resetRankBattle15 = Convert.ToInt32( v[i++] );
		resetWtBell = Convert.ToInt32( v[i++] );
		dailyGoGs = Convert.ToInt32( v[i++] );
		worshipCnt = Convert.ToInt32( v[i++] );
		AlchemyVipBagCnt = Convert.ToInt32( v[i++] );
		vipText = Convert.ToString( v[i++] );
		vipLvUpText = Convert.ToString( v[i++] );
	}
}
