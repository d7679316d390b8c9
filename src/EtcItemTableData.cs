/*
 * Reads one etc item row into properties that callers can only read. The columns are read in order
 * through a running index, so a column added or moved in the table shifts every later field.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One etc item row. Columns: tableID, type (eEtcItemType), grade, name, val (effect amount),
/// sellPrice, storeGold, storeGoBell, info.
/// </summary>
public class EtcItemTableData
{
	public int tableID { get; private set; }
	public eEtcItemType type { get; private set; }
	public int grade { get; private set; }
	public string name { get; private set; }
	public int val { get; private set; }
	public int sellPrice { get; private set; }
	public int storeGold { get; private set; }
	public int storeGoBell { get; private set; }
	public string info { get; private set; }

	public EtcItemTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		// The number is cast to eEtcItemType without a range check, so a number with no named
		// member is kept as it is.
		type = (eEtcItemType)Convert.ToInt32( v[i++] );
		grade = Convert.ToInt32( v[i++] );
		name = Convert.ToString( v[i++] );
		val = Convert.ToInt32( v[i++] );
		sellPrice = Convert.ToInt32( v[i++] );
		storeGold = Convert.ToInt32( v[i++] );
		storeGoBell = Convert.ToInt32( v[i++] );
		info = Convert.ToString( v[i++] );
	}
}
