using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 퀘스트 정렬
/// </summary>
public class MissionEventDataCompare : IComparer<MissionEventData>
{
	/// <summary>
	/// Sorts ascending by nIDX; equal indices compare as 0, so their relative order is not kept by
	/// List.Sort.
	/// </summary>
	public int Compare( MissionEventData x, MissionEventData y )
	{
		// 여기 컴페어에서 정렬 기준을 변경하면 일일미션창과 마이페이지 주간 미션 정렬순서가 바뀜
		if( x.nIDX > y.nIDX ) return 1;		// 미션 idx로 오름차순 정렬
		else if( x.nIDX < y.nIDX ) return -1;
		
		return 0;
	}
}


/// <summary>
/// 웨이브 몬스터데이터 딜레이타임 비교
/// </summary>
public class WaveMonDataDelayCompare : IComparer<WaveMonData>
{
	/// <summary>
	/// Ascending by delayTime, so entries with the shortest delay come first.
	/// </summary>
	public int Compare( WaveMonData x, WaveMonData y )
	{
		if( x.delayTime < y.delayTime ) return -1;
		else if( x.delayTime > y.delayTime ) return 1;

		return 0;
	}
}


/// <summary>
/// 길드 리스트 비교
/// </summary>
public class RcmdGuildListCompare_1 : IComparer<GuildListItem>
{
	/// <summary>
	/// Descending by user count, then descending by guild power, then ascending by guildIDX as the
	/// last tie-break.
	/// </summary>
	public int Compare( GuildListItem x, GuildListItem y )
	{
		if( x.userCnt < y.userCnt ) return 1;
		else if( x.userCnt > y.userCnt ) return -1;

		if( x.guildPower < y.guildPower ) return 1;		
		else if( x.guildPower > y.guildPower ) return -1;

		if( x.guildIDX > y.guildIDX ) return 1;
		else if( x.guildIDX < y.guildIDX ) return -1;
		
		return 0;
	}
}


/// <summary>
/// 길드 리스트 비교
/// </summary>
public class RcmdGuildListCompare_2 : IComparer<GuildListItem>
{
	/// <summary>
	/// Same as the _1 rule except user count is ascending: the smallest guilds come first, then the
	/// strongest power, then the lowest guildIDX.
	/// </summary>
	public int Compare( GuildListItem x, GuildListItem y )
	{
		if( x.userCnt > y.userCnt ) return 1;
		else if( x.userCnt < y.userCnt ) return -1;

		if( x.guildPower < y.guildPower ) return 1;
		else if( x.guildPower > y.guildPower ) return -1;

		if( x.guildIDX > y.guildIDX ) return 1;
		else if( x.guildIDX < y.guildIDX ) return -1;

		return 0;
	}
}


/// <summary>
/// 길드 맴버 비교
/// </summary>
public class GuildMemberCompare : IComparer<GuildUserData>
{
	/// <summary>
	/// Descending by unit power, then total kills, then today's kills; x and y are swapped in each
	/// test to get the descending order.
	/// </summary>
	public int Compare( GuildUserData  x, GuildUserData y )
	{
		// Dereferences guildUnitData.unitData on both sides, so every member must carry a unit
		// object even when it has no representative unit.
		if( y.guildUnitData.unitData.power > x.guildUnitData.unitData.power ) return 1;
		else if( y.guildUnitData.unitData.power < x.guildUnitData.unitData.power ) return -1;

		if( y.totalKillCnt > x.totalKillCnt ) return 1;
		else if( y.totalKillCnt < x.totalKillCnt ) return -1;

		if( y.todayKillCnt > x.todayKillCnt ) return 1;
		else if( y.todayKillCnt < x.todayKillCnt ) return -1;


		// 대표몬이 없는 녀석은 리스트 가장 마지막으로 적용
		if( x.guildUnitData.unitData.unitTableID == 0 && !x.bMyUnit && y.guildUnitData.unitData.unitTableID == 0 && y.bMyUnit ) return 1;
		else if( x.guildUnitData.unitData.unitTableID == 0 && x.bMyUnit && y.guildUnitData.unitData.unitTableID == 0 && !y.bMyUnit ) return -1;

		// Two members with equal power and kill counts, neither matching the unitTableID 0 rule,
		// compare as equal.
		return 0;
	}
}


/// <summary>
/// 길드전 전투로그 시간 비교
/// </summary>
public class BroHistoryListCompare : IComparer<BroHistoryListItem>
{
	/// <summary>
	/// Newest message time first.
	/// </summary>
	public int Compare( BroHistoryListItem  x, BroHistoryListItem y )
	{
		if( y.msgTimeData > x.msgTimeData ) return 1;
		else if( y.msgTimeData < x.msgTimeData ) return -1;

		return 0;
	}
}


/// <summary>
/// 공헌도 대비
/// </summary>
public class GuildUserDataCompare : IComparer<GuildUserData>
{
	/// <summary>
	/// Highest contriPer first.
	/// </summary>
	public int Compare( GuildUserData x, GuildUserData y )
	{
		if( y.contriPer > x.contriPer ) return 1;
		else if( y.contriPer < x.contriPer ) return -1;

		return 0;
	}
}


/// <summary>
/// 포획 카운트 비교
/// </summary>
public class CaptureUserDataCompare : IComparer<GuildUserData>
{
	/// <summary>
	/// Highest captureCount first.
	/// </summary>
	public int Compare( GuildUserData x, GuildUserData y )
	{
		if( y.captureCount > x.captureCount ) return 1;
		else if( y.captureCount < x.captureCount ) return -1;

		return 0;
	}
}


/// <summary>
/// 레이드 참여자 리스트 순위 정렬용
/// </summary>
public class RealRaidWinUserIconCompare : IComparer<RealRaidWinUserIcon>
{
	/// <summary>
	/// Highest ResultDmg first, so index 0 is the top damage dealer.
	/// </summary>
	public int Compare( RealRaidWinUserIcon x, RealRaidWinUserIcon y )
	{
		if( y.raidUserData.ResultDmg > x.raidUserData.ResultDmg ) return 1;
		else if( y.raidUserData.ResultDmg < x.raidUserData.ResultDmg ) return -1;

		return 0;
	}
}


/// <summary>
/// 길드전 전투기록 비교
/// </summary>
public class GuildBattleHistoryCompare : IComparer<GuildBattleHistoryListItem>
{
	/// <summary>
	/// Newest historyTime first.
	/// </summary>
	public int Compare( GuildBattleHistoryListItem x, GuildBattleHistoryListItem y )
	{
		if( y.historyTime > x.historyTime ) return 1;
		else if( y.historyTime < x.historyTime ) return -1;

		return 0;
	}
}


/// <summary>
/// 투기장 랭크 정보 비교
/// </summary>
public class RankUserDataCompare : IComparer<RankBattle_RivalListItem>
{
	/// <summary>
	/// Ascending by RkNum, so rank 1 comes first.
	/// </summary>
	public int Compare( RankBattle_RivalListItem  x, RankBattle_RivalListItem y )
	{
		// A null item or one without userData is sorted to the end; two such items compare as
		// equal.
		if( (null == x || null == x.userData) && (null == y || null == y.userData) )
			return 0;

		if( null == y || null == y.userData )
			return -1;

		if( null == x || null == x.userData )
			return 1;

		if( y.userData.RkNum < x.userData.RkNum ) return 1;
		else if( y.userData.RkNum > x.userData.RkNum ) return -1;

		return 0;
	}
}



/// <summary>
/// Arena rival rows sorted by point, highest first, with null items or items without userData sent
/// to the end.
/// </summary>
public class Rank15UserDataCompare : IComparer<RankBattle15_RivalListItem>
{
	public int Compare( RankBattle15_RivalListItem x, RankBattle15_RivalListItem y )
	{
		if( (null == x || null == x.userData) && (null == y || null == y.userData) )
			return 0;

		if( null == y || null == y.userData )
			return -1;

		if( null == x || null == x.userData )
			return 1;

		if( y.userData.point < x.userData.point ) return -1;
		else if( y.userData.point > x.userData.point ) return 1;
		return 0;
	}

}


/// <summary>
/// HP 낮은 순서대로 해주는 소트 (살아있지 않은 유닛은 뒤로)
/// </summary>
public class ComponentControllHPSort : IComparer<ComponentController>
{
	
	
	/// <summary>
	/// Lowest HP first; null or dead units go to the end. Two dead units compare as equal.
	/// </summary>
	public int Compare( ComponentController  x, ComponentController y )
	{
		if( (null == x || false == x.check_UnitLive()) && (null == y || false == y.check_UnitLive()) )
			return 0;

		if( null == y || false == y.check_UnitLive() )
			return -1;
		
		if( null == x || false == x.check_UnitLive() )
			return 1;

		// get_UnitData is called up to four times per comparison; the result relies on it
		// returning the same value each time.
		if( y.get_UnitData(StatType.Hp) < x.get_UnitData(StatType.Hp) ) return 1;
		else if( y.get_UnitData(StatType.Hp) > x.get_UnitData(StatType.Hp) ) return -1;
		return 0;
	}

}





/// <summary>
/// 비교 클래스
/// </summary>
public class CompareClass
{
	/// <summary>
	/// Non-generic comparer for RaycastHit, for array sorts that take IComparer; x and y must both
	/// be boxed RaycastHit or the cast throws.
	/// </summary>
	public class RayHitDisComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			RaycastHit lhs = (RaycastHit)x;
			float indexX = lhs.distance;

			float indexY = ((RaycastHit)y).distance;
			// Ascending distance, so the nearest hit comes first.
			return indexX.CompareTo(indexY);
		}
	}

	/// <summary>
	/// One shared instance, so callers need not allocate a comparer for each sort.
	/// </summary>
	public static RayHitDisComparer m_RayHitDisCompare = new RayHitDisComparer();
}
