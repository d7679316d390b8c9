/*
 * Holds one row of ranking display data, filled by one of several constructors chosen by overload
 * and tab type. The list-based constructors read positional values with a running index, skipping
 * unused slots with bare increments, so each layout depends on exact element order. The other
 * constructors build rows from direct arguments or from the current player's singletons, and those
 * mark the row with isMyRank. isGuildRank tells guild rows apart from user rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankingData
{
	public int UserRk;
	public long UserID;
	public int UserLv;
	public string NkNm;
	public int RepMonIdx;
	public int FrmIdx;
	public long RkVal;
	public int GuildIDX;
	public string GuildName;
	public int GuildRanking;
	public int GuildRankingPoint;
	public int GuildLevel;
	public bool isGuildRank = false;
	public bool isMyRank;

	public int GuildRankingTypeFlag;

	public RankingTabType RankTabType;

	/// <summary>
	/// Only GuildBossWeekReward and WorldBossRank are parsed; any other tab type leaves every field
	/// at its default except RankTabType.
	/// </summary>
	public RankingData(List<object> _values, RankingTabType _type)
	{
		RankTabType = _type;

		int nIndex = 0;

		if (_type == RankingTabType.GuildBossWeekReward)
		{
			GuildRanking = Convert.ToInt32(_values[nIndex++]);
			GuildIDX = Convert.ToInt32(_values[nIndex++]);
			// Slots 2 and 3 are skipped, so RkVal comes from index 4; GuildName and GuildLevel sit
			// at 8 and 9, which requires at least 10 elements.
			nIndex++;
			nIndex++;
			RkVal = Convert.ToInt64(_values[nIndex++]);
			nIndex++;
			nIndex++;
			nIndex++;
			GuildName = Convert.ToString(_values[nIndex++]);
			GuildLevel = Convert.ToInt32(_values[nIndex++]);

			isGuildRank = true;
		}
		else if (_type == RankingTabType.WorldBossRank)
		{
			UserRk = Convert.ToInt32(_values[nIndex++]);
			UserLv = Convert.ToInt32(_values[nIndex++]);
			FrmIdx = Convert.ToInt32(_values[nIndex++]);
			RepMonIdx = Convert.ToInt32(_values[nIndex++]);
			RkVal = Convert.ToInt64(_values[nIndex++]);
			UserID = Convert.ToInt64(_values[nIndex++]);
			// Index 6 is skipped, so this layout needs 9 elements: NkNm at 7 and GuildName at 8.
			nIndex++;
			NkNm = Convert.ToString(_values[nIndex++]);
			GuildName = Convert.ToString(_values[nIndex++]);
			
			isGuildRank = false;
		}
	}

	/// <summary>
	/// Builds the player's own guild row from arguments, flagged as both a guild row and the
	/// player's row.
	/// </summary>
	public RankingData(RankingTabType _type, int _gudIdx, int _gudRk, long _point, string _gudName, int _guildLevel)
	{
		RankTabType = _type;
		GuildRanking = _gudRk;
		GuildIDX = _gudIdx;
		RkVal = _point;
		GuildName = _gudName;
		GuildLevel = _guildLevel;
		isGuildRank = true;
		isMyRank = true;
	}

	/// <summary>
	/// The bool only selects this overload and its value is not read; layout is rank, id, level,
	/// skip, nickname, two skips, then RkVal at index 7.
	/// </summary>
	public RankingData(List<object> _values, bool _bRankBattle15)
	{
		int nIndex = 0;
		
		UserRk = Convert.ToInt32(_values[nIndex++]);
		UserID = Convert.ToInt64(_values[nIndex++]);
		UserLv = Convert.ToInt32(_values[nIndex++]);
		nIndex++;
		NkNm = Convert.ToString(_values[nIndex++]);
		nIndex++;
		nIndex++;
		RkVal = Convert.ToInt32(_values[nIndex++]);
		RepMonIdx = Convert.ToInt32(_values[nIndex++]);
		FrmIdx = Convert.ToInt32(_values[nIndex++]);
		GuildName = Convert.ToString(_values[nIndex++]);
	}
		/// <summary>
		/// Layout: rank, id, level, nickname, one skipped slot, representative index, frame index,
		/// RkVal at 7, with an optional guild name at 8.
		/// </summary>
		public RankingData(List<object> _values)
		{
				int nIndex = 0;

				UserRk = Convert.ToInt32(_values[nIndex++]);
				UserID = Convert.ToInt64(_values[nIndex++]);
				UserLv = Convert.ToInt32(_values[nIndex++]);
				NkNm = Convert.ToString(_values[nIndex++]);
				
				nIndex++;
				
				RepMonIdx = Convert.ToInt32(_values[nIndex++]);

				// A zero representative index is replaced by 1.
				if (RepMonIdx == 0)
						RepMonIdx = 1;
				
				FrmIdx = Convert.ToInt32(_values[nIndex++]);
				
				RkVal = Convert.ToInt32(_values[nIndex++]);
			
				// With exactly 8 elements GuildName stays null.
				if (_values.Count > nIndex)
						GuildName = Convert.ToString(_values[nIndex++]);
		}

	/// <summary>
	/// Builds the current player's row from UserMain; UserID is not set and stays 0.
	/// </summary>
	public RankingData(int nRank, long nRankVal)
	{
		isMyRank = true;
		UserRk = nRank;
		RkVal = nRankVal;
		UserLv = UserMain.instance.playerLv;
		NkNm = UserMain.instance.playerNickName;
		RepMonIdx = UserMain.instance.RepMonIdx;
		FrmIdx = UserMain.instance.FrmIdx;

		// GuildName is set only when the player has a positive guild index and guild data is
		// loaded; otherwise it stays null.
		if (UserMain.instance.GuildIdx > 0)
		{
			if(GuildManager.instance.myGuildData != null)
				GuildName = GuildManager.instance.myGuildData.name;
		}
	}

	/// <summary>
	/// Guild layout of five elements: rank, guild index, name, point, level; isMyRank stays false.
	/// </summary>
	public RankingData(List<object> _values, bool _isGuildRanking, int _nRankFlag)
	{
		int nIndex = 0;
		
		GuildRanking = Convert.ToInt32(_values[nIndex++]);
		GuildIDX = Convert.ToInt32(_values[nIndex++]);
		GuildName = Convert.ToString(_values[nIndex++]);
		GuildRankingPoint = Convert.ToInt32(_values[nIndex++]);
		GuildLevel = Convert.ToInt32(_values[nIndex++]);
		
		isGuildRank = _isGuildRanking;

		GuildRankingTypeFlag = _nRankFlag;
	}

	public RankingData(int _idx, int _rank, int _point, string _name, bool _isMyGuildRanking, int _nRankFlag, int _gldLevel)
	{
		GuildIDX = _idx;
		GuildRanking = _rank;
		GuildRankingPoint = _point;
		GuildName = _name;
		GuildLevel = _gldLevel;
		// One argument sets both flags, so a row passed true here counts as a guild row and the
		// player's row.
		isMyRank = isGuildRank = _isMyGuildRanking;
		GuildRankingTypeFlag = _nRankFlag;
	}
}
