using System;
using System.Collections.Generic;

/// <summary>
/// The guild's boss raid: stages set and open, the boss's full HP, entries, the raid period and
/// the damage ranking. Server form: { "SetStgIdx", "OpenStgIdx", "BossHp", "RaidEnterCnt",
/// "RaidEnterMemCnt", "JinUserID", "StartTm", "EndTm", "DmgLst": [[userID, damage], ...] }.
/// </summary>
public class GuildRaidData
{
	public int SetStgIdx;
	public int OpenStgIdx;
	public int BossHp;
	public int RaidEnterCnt;
	public int RaidEnterMemCnt;
	public long JinUserID;
	public DateTime raidStartTime;
	public DateTime raidEndTime;
	public List<GuildRaidRankData> RaidDmgRankList = new List<GuildRaidRankData>();

	public GuildRaidData()
	{
	}

	public GuildRaidData( Dictionary<string, object> _data )
	{
		upDateData( _data );
	}

	static int get_Int( Dictionary<string, object> _d, string _k, int _v ) { return _d.ContainsKey( _k ) ? Convert.ToInt32( _d[_k] ) : _v; }

	public void upDateData( Dictionary<string, object> _data )
	{
		if( _data == null )	return;
		SetStgIdx = get_Int( _data, "SetStgIdx", SetStgIdx );
		OpenStgIdx = get_Int( _data, "OpenStgIdx", OpenStgIdx );
		BossHp = get_Int( _data, "BossHp", BossHp );
		RaidEnterCnt = get_Int( _data, "RaidEnterCnt", RaidEnterCnt );
		RaidEnterMemCnt = get_Int( _data, "RaidEnterMemCnt", RaidEnterMemCnt );
		if( _data.ContainsKey( "JinUserID" ) )	JinUserID = Convert.ToInt64( _data["JinUserID"] );
		if( _data.ContainsKey( "StartTm" ) )	raidStartTime = TimeManager.instance.ParseExact( Convert.ToString( _data["StartTm"] ) );
		if( _data.ContainsKey( "EndTm" ) )	raidEndTime = TimeManager.instance.ParseExact( Convert.ToString( _data["EndTm"] ) );
		List<object> lst = _data.ContainsKey( "DmgLst" ) ? _data["DmgLst"] as List<object> : null;
		if( lst == null )	return;
		reset_DmgList();
		for( int i = 0; i < lst.Count; ++i )
		{
			List<object> one = (List<object>)lst[i];
			upDateDmg( Convert.ToString( one[0] ), Convert.ToInt32( one[1] ) );
		}
	}

	public void upDateData( int _enterCnt, int _bossHp )
	{
		RaidEnterCnt = _enterCnt;
		BossHp = _bossHp;
	}

	public void reset_DmgList() { RaidDmgRankList.Clear(); }

	/// <summary>
	/// Adds damage to the user's row and re-ranks by damage.
	/// </summary>
	public void upDateDmg( string _userID, int _damage )
	{
		long userID = Convert.ToInt64( _userID );
		GuildRaidRankData row = RaidDmgRankList.Find( r => r.UserID == userID );
		if( row == null )
			RaidDmgRankList.Add( new GuildRaidRankData( userID, _damage ) );
		else
			row.Damage += _damage;
		RaidDmgRankList.Sort( ( a, b ) => b.Damage.CompareTo( a.Damage ) );
		for( int i = 0; i < RaidDmgRankList.Count; ++i )	RaidDmgRankList[i].Rank = i + 1;
	}

	public void set_OpenStageIndex( int _stgIdx ) { OpenStgIdx = _stgIdx; }

	public GuildRaidTableData raidTable { get { return TableDataManager.instance.get_GuildRaidTableData( OpenStgIdx ); } }
	public UnitTableData unitTable { get { return raidTable != null ? TableDataManager.instance.get_UnitTable( raidTable.BossMonIdx ) : null; } }

	public int TotalDmg
	{
		get
		{
			int sum = 0;
			for( int i = 0; i < RaidDmgRankList.Count; ++i )	sum += RaidDmgRankList[i].Damage;
			return sum;
		}
	}

	/// <summary>
	/// Share of the boss's HP dealt, 0..1: the HP left is its full HP less the damage dealt.
	/// </summary>
	public float raidProgressValue
	{
		get
		{
			GuildRaidTableData t = raidTable;
			if( t == null || t.BossMaxHP <= 0 )	return 0f;
			return Math.Min( 1f, (float)( t.BossMaxHP - ( BossHp - TotalDmg ) ) / t.BossMaxHP );
		}
	}

	public bool isRaidClear() { return raidTable != null && BossHp - TotalDmg <= 0; }

	public bool check_GuildRaidTime()
	{
		DateTime now = TimeManager.instance.Now;
		return raidStartTime <= now && now < raidEndTime;
	}

	/// <summary>
	/// After the raid ends, rewards wait until the next raid starts (a day after the end).
	/// </summary>
	public bool check_GuildRaidWaitRewardTime()
	{
		DateTime now = TimeManager.instance.Now;
		return raidEndTime <= now && now < raidEndTime.AddHours( 24 );
	}

	public GuildUserData get_JinUser()
	{
		GuildData guild = GuildManager.instance.myGuildData;
		return guild != null ? guild.get_GuildUserData( JinUserID ) : null;
	}
}
