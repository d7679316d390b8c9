using System;
using System.Collections.Generic;

/// <summary>
/// The last polishing roll not yet committed: the unit and, per evolution number, the rolled values.
/// Server form: { "MonIdx": id, "Data": { "<evolNum>": [values], ... } }.
/// </summary>
public class UnitPolHis
{
	public int MonIdx;
	public Dictionary<int, int[]> UnitPolHisDic = new Dictionary<int, int[]>();

	public void updateHis( Dictionary<string, object> _data )
	{
		UnitPolHisDic.Clear();
		MonIdx = JsonDecode.toInt( JsonKey.MonIdx, _data );
		if( !_data.ContainsKey( JsonKey.Data ) )	return;
		Dictionary<string, object> dic = _data[ JsonKey.Data ] as Dictionary<string, object>;
		if( dic == null )	return;
		foreach( KeyValuePair<string, object> kv in dic )
			UnitPolHisDic[ Convert.ToInt32( kv.Key ) ] = TableDataManager.get_IntArray( kv.Value );
	}
}
