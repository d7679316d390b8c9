using System;
using System.Collections.Generic;

/// <summary>
/// A bro (friend) entry. Row: [UserID, UserName, UserLv, UserVIPLv, RepMonIdx, BorderIdx,
/// LastLoginTimeText, ConnectionIdx, TodayPresent (0/1), StartBroLv, RewardBroLv, GrowReward (0/1)].
/// A recommended bro row stops after LastLoginTimeText.
/// </summary>
public class BroData
{
	public BroDataType broDataType;
	public long UserID;
	public string UserName;
	public int UserLv;
	public int UserVIPLv;
	public int RepMonIdx;
	public int BorderIdx;
	public string LastLoginTimeText = string.Empty;
	public int ConnectionIdx;
	public bool TodayPresent;
	public int StartBroLv;
	public int RewardBroLv;
	public bool GrowReward;
	public List<UnitData> unitDataList = new List<UnitData>();

	public BroData( List<object> v, BroDataType _type )
	{
		broDataType = _type;
		int i = 0;
		UserID = Convert.ToInt64( v[i++] );
		UserName = Convert.ToString( v[i++] );
		UserLv = Convert.ToInt32( v[i++] );
		UserVIPLv = Convert.ToInt32( v[i++] );
		RepMonIdx = Convert.ToInt32( v[i++] );
		BorderIdx = Convert.ToInt32( v[i++] );
		if( i < v.Count )	LastLoginTimeText = Convert.ToString( v[i++] );
		if( i + 5 > v.Count )	return;
		ConnectionIdx = Convert.ToInt32( v[i++] );
		TodayPresent = Convert.ToInt32( v[i++] ) != 0;
		StartBroLv = Convert.ToInt32( v[i++] );
		RewardBroLv = Convert.ToInt32( v[i++] );
		GrowReward = Convert.ToInt32( v[i++] ) != 0;
	}

	/// <summary>
	/// True when a bro reward level above both the start and the claimed level has been reached.
	/// </summary>
	public bool CheckReward
	{
		get
		{
			foreach( BroRewardTableData t in TableDataManager.instance.Dic_BroRewardTableData.Values )
				if( t.level > StartBroLv && t.level > RewardBroLv && t.level <= UserLv )
					return true;
			return false;
		}
	}

	/// <summary>
	/// The bro's party from the party info reply (MonPartLst: its slots "1" to "5").
	/// </summary>
	public void setUnitData( Dictionary<string, object> _data )
	{
		unitDataList.Clear();
		if( _data == null || !_data.ContainsKey( JsonKey.MonPartLst ) )	return;
		Dictionary<string, object> slots = JsonDecode.toDic( JsonKey.MonPartLst, _data );
		for( int i = 1; i <= 5; ++i )
			if( slots.ContainsKey( i.ToString() ) )
				unitDataList.Add( new UnitData( (Dictionary<string, object>)slots[ i.ToString() ] ) );
	}
}
