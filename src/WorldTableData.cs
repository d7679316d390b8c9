using System;
using System.Collections.Generic;

/// <summary>
/// One world (dungeon) row, keyed by worldIndex. Columns: worldIndex, worldName, worldInfo, enterLevel,
/// weekValue (day bits), hourValue (hour bits), requestMoneyType, requestMoneyNum, spType,
/// timeDungeonType, tribeType. The server's dungeon list (ComStgLst) sends rows of the same form with
/// the entry count last.
/// </summary>
public class WorldTableData
{
	public int worldIndex { get; private set; }
	public DungeonType dungeonType { get; private set; }
	public int worldNum { get; private set; }
	public string worldName { get; private set; }
	public string worldInfo { get; private set; }
	public int enterLevel { get; private set; }
	public int weekValue { get; private set; }
	public int hourValue { get; private set; }
	public int openTime { get { return hourValue; } }
	public MoneyType requestMoneyType { get; private set; }
	public int requestMoneyNum { get; private set; }
	public SpDungeonType spType { get; private set; }
	public TimeDungeonType timeDungeonType { get; private set; }
	public TribeType tribeType { get; private set; }

	public WorldTableData( List<object> _values )
	{
		reset_WorldData( _values );
	}

	public void reset_WorldData( List<object> v )
	{
		int i = 0;
		worldIndex = Convert.ToInt32( v[i++] );
		StageData stage = new StageData( worldIndex );
		dungeonType = stage.dungeonType;
		worldNum = stage.worldNum;
		worldName = Convert.ToString( v[i++] );
		worldInfo = Convert.ToString( v[i++] );
		enterLevel = Convert.ToInt32( v[i++] );
		weekValue = Convert.ToInt32( v[i++] );
		hourValue = Convert.ToInt32( v[i++] );
		requestMoneyType = (MoneyType)Convert.ToInt32( v[i++] );
		requestMoneyNum = Convert.ToInt32( v[i++] );
		spType = (SpDungeonType)Convert.ToInt32( v[i++] );
		timeDungeonType = (TimeDungeonType)Convert.ToInt32( v[i++] );
		tribeType = (TribeType)Convert.ToInt32( v[i++] );
	}

	public GetItemData requestPrice
	{
		get { return new GetItemData( requestMoneyType, 0, requestMoneyNum, -1 ); }
	}
}
