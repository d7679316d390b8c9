/*
 * Holds every data table in memory in keyed dictionaries or ordered lists, and caches the server's
 * copies on disk. LoadRefData reads a cached table and marks it as coming from the cache, so that
 * loadData parses it without writing it back. Every other reply loadData receives is saved along
 * with its stamp. After all tables are in, updateTableData builds the links between tables.
 * SaveRefTimeLst then stores the stamps, and ReloadTableDataDicClear empties everything before a
 * reload.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Holds the data tables that TitleManager downloads (table ids in /tmp/tables.md: TableId).
/// GetReferenceDB reply: Data = { "<id>": { "TableId": id, "RefTm": stamp, "Rows": [ [col, ...], ... ] }, ... }.
/// GetReferenceDBTime reply: Data = { "RefTmLst": [ [id, stamp], ... ] }.
/// A table is cached as a file under persistentDataPath/RefData and its stamp in PlayerPrefs.
/// </summary>
public class TableDataManager
{
	/// <summary>
	/// Values start at 1 and rise by one in listed order, so a table's id is its place in this
	/// list. Inserting or reordering members changes the ids that loadRow switches on and that
	/// cache files and stamps are keyed by.
	/// </summary>
	public enum TableId
	{
		Unit = 1, Skill, Stage, World, Exp, UnitEvolution, UpgradeUnitMat, UpgradeUnitMatRecipe, Equipment, EquipmentMat,
		EquipmentEvolution, EtcItem, Shop, VIP, VIPThumnail, PartyCombie, TeamSkill, Mission, MissionCode, Achieve,
		GuildLevel, GuildBuff, GuildRaidStage, GuildRaidReward, GuildRaidWeekReward, GuildBattleReward, RealRaid, RealPVP, TownLimit, UserBattle,
		RankBattle15Reward, Transcend, Grow, LevelPackage, OverlapPackage, Post, StageExtraReward, SkillView, CashStore, Tap,
		TapSpSkill, UnitSkin, UnitPolishing, Alchemy, AlchemyOptionValue, AlchemyProbability, ElbaBuff, BroReward, CtAtkDrop, ChallengeTowerConcept,
		ChallengeTowerWave, ChallengeTowerShop, ColosseumOfBloodWeekReward, ColosseumOfBloodMonthReward, Border, SkillUpPrice, AchievementID,
	}

	/// <summary>
	/// PlayerPrefs key of the JSON object holding cached stamps, keyed by table id as text.
	/// </summary>
	const string RefTimeKey = "RefTimeLst";
	const string RowsKey = "Rows";
	/// <summary>
	/// Stamp field inside a table reply, used when the server's stamp list has no entry for that
	/// table.
	/// </summary>
	const string RefTmKey = "RefTm";

	static TableDataManager m_pInstance;
	/// <summary>
	/// Created on first access and kept for the life of the process.
	/// </summary>
	public static TableDataManager instance
	{
		get
		{
			if( m_pInstance == null )
				m_pInstance = new TableDataManager();
			return m_pInstance;
		}
	}

	/// <summary>
	/// Stamps of tables written to the cache: loaded from PlayerPrefs, plus one for every
	/// successful SaveRefData.
	/// </summary>
	Dictionary<int, string> m_LocalRefTime = new Dictionary<int, string>();
	/// <summary>
	/// Stamps the server lists now, rebuilt by each Check_RefDataTime call.
	/// </summary>
	Dictionary<int, string> m_ServerRefTime = new Dictionary<int, string>();
	/// <summary>
	/// Ids of tables read from disk since the last clear; loadData skips saving these again.
	/// </summary>
	HashSet<int> m_FromCache = new HashSet<int>();

	/// <summary>
	/// In keyed tables a later row with the same key replaces the earlier one, because loadRow
	/// assigns through the indexer.
	/// </summary>
	Dictionary<int, UnitTableData> m_DicUnitTable = new Dictionary<int, UnitTableData>();
	Dictionary<int, SkillTableData> m_DicSkillTable = new Dictionary<int, SkillTableData>();
	Dictionary<int, StageTableData> m_DicStageTable = new Dictionary<int, StageTableData>();
	Dictionary<int, WorldTableData> m_DicWorldTable = new Dictionary<int, WorldTableData>();
	Dictionary<int, ExpTableData> m_DicExpTable = new Dictionary<int, ExpTableData>();
	Dictionary<int, UnitEvolutionTableData> m_DicUnitEvolution = new Dictionary<int, UnitEvolutionTableData>();
	Dictionary<int, UpgradeUnitMatTableData> m_DicUpgradeUnitMat = new Dictionary<int, UpgradeUnitMatTableData>();
	/// <summary>
	/// List tables keep every row in load order, and their lookups use Find, which returns the
	/// first match.
	/// </summary>
	List<UpgradeUnitMatRecipeTableData> m_LstUpgradeUnitMatRecipe = new List<UpgradeUnitMatRecipeTableData>();
	Dictionary<int, EquipmentTableData> m_DicEquipment = new Dictionary<int, EquipmentTableData>();
	Dictionary<int, EquipmentMatTableData> m_DicEquipmentMat = new Dictionary<int, EquipmentMatTableData>();
	Dictionary<int, EquipmentEvolutionTableData> m_DicEquipmentEvolution = new Dictionary<int, EquipmentEvolutionTableData>();
	Dictionary<int, EtcItemTableData> m_DicEtcItem = new Dictionary<int, EtcItemTableData>();
	Dictionary<ShopType, ShopTableData> m_DicShop = new Dictionary<ShopType, ShopTableData>();
	Dictionary<int, VIPTableData> m_DicVIP = new Dictionary<int, VIPTableData>();
	/// <summary>
	/// The VIP thumbnail, border, skill-up price and achievement id tables are plain maps filled
	/// straight from two columns.
	/// </summary>
	Dictionary<int, string> m_DicVIPThumnail = new Dictionary<int, string>();
	Dictionary<int, PartyCombieTableData> m_DicPartyCombie = new Dictionary<int, PartyCombieTableData>();
	List<TeamSkillTableData> m_LstTeamSkill = new List<TeamSkillTableData>();
	Dictionary<int, MissionTableData> m_DicMission = new Dictionary<int, MissionTableData>();
	Dictionary<int, MissionCodeTable> m_DicMissionCode = new Dictionary<int, MissionCodeTable>();
	List<AchieveTableData> m_LstAchieve = new List<AchieveTableData>();
	Dictionary<int, GuildLevelTableData> m_DicGuildLevel = new Dictionary<int, GuildLevelTableData>();
	Dictionary<int, GuildBuffTableData> m_DicGuildBuff = new Dictionary<int, GuildBuffTableData>();
	Dictionary<int, GuildRaidTableData> m_DicGuildRaid = new Dictionary<int, GuildRaidTableData>();
	List<GuildRaidWeekReward> m_LstGuildRaidWeekReward = new List<GuildRaidWeekReward>();
	List<GuildBattleRewardData> m_LstGuildBattleReward = new List<GuildBattleRewardData>();
	Dictionary<int, RealRaidTableData> m_DicRealRaid = new Dictionary<int, RealRaidTableData>();
	/// <summary>
	/// The RealPVP table yields one object; each row overwrites it, so the last row wins.
	/// </summary>
	RealRaidTableData m_pRealPVPTableData;
	List<TownLimitTableData> m_LstTownLimit = new List<TownLimitTableData>();
	Dictionary<int, UserBattleTableData> m_DicUserBattle = new Dictionary<int, UserBattleTableData>();
	/// <summary>
	/// Holds the same row objects as m_DicUserBattle, in load order.
	/// </summary>
	List<UserBattleTableData> m_LstUserBattleRanker = new List<UserBattleTableData>();
	List<RankBattle15RewardTable> m_LstRankBattle15Reward = new List<RankBattle15RewardTable>();
	Dictionary<int, TranscendTableData> m_DicTranscend = new Dictionary<int, TranscendTableData>();
	Dictionary<int, GrowTableData> m_DicGrow = new Dictionary<int, GrowTableData>();
	Dictionary<int, LevelPackageTableData> m_DicLevelPackage = new Dictionary<int, LevelPackageTableData>();
	List<OverlapPackageTableData> m_LstOverlapPackage = new List<OverlapPackageTableData>();
	Dictionary<int, PostTableData> m_DicPost = new Dictionary<int, PostTableData>();
	Dictionary<int, StageExtraRewardTable> m_DicStageExtraReward = new Dictionary<int, StageExtraRewardTable>();
	Dictionary<int, SkillViewData> m_DicSkillView = new Dictionary<int, SkillViewData>();
	Dictionary<int, CashStoreData> m_DicCashStore = new Dictionary<int, CashStoreData>();
	Dictionary<int, TapTableData> m_DicTap = new Dictionary<int, TapTableData>();
	Dictionary<int, TapSpSkillTableData> m_DicTapSpSkill = new Dictionary<int, TapSpSkillTableData>();
	List<UnitSkinTableData> m_LstUnitSkin = new List<UnitSkinTableData>();
	List<UnitPolishingTableData> m_LstUnitPolishing = new List<UnitPolishingTableData>();
	List<AlchemyTableData> m_LstAlchemy = new List<AlchemyTableData>();
	List<AlchemyOptionValueTableData> m_LstAlchemyOptionValue = new List<AlchemyOptionValueTableData>();
	Dictionary<int, AlchemyProbabilityData> m_DicAlchemyProbability = new Dictionary<int, AlchemyProbabilityData>();
	Dictionary<int, ElbaBuffTableData> m_DicElbaBuff = new Dictionary<int, ElbaBuffTableData>();
	Dictionary<int, BroRewardTableData> m_DicBroReward = new Dictionary<int, BroRewardTableData>();
	/// <summary>
	/// Drop rows grouped by stage index, in row order.
	/// </summary>
	Dictionary<int, List<CtAtkDropData>> m_DicCtAtkDrop = new Dictionary<int, List<CtAtkDropData>>();
	Dictionary<int, ChallengeTowerConceptData> m_DicChallengeTowerConcept = new Dictionary<int, ChallengeTowerConceptData>();
	Dictionary<int, List<ChallengeTowerWaveData>> m_DicChallengeTowerWave = new Dictionary<int, List<ChallengeTowerWaveData>>();
	List<ChallengeTowerShopItemData> m_LstChallengeTowerShop = new List<ChallengeTowerShopItemData>();
	List<ColosseumOfBloodWeekRewardData> m_LstColosseumWeekReward = new List<ColosseumOfBloodWeekRewardData>();
	List<ColosseumOfBloodMonthRewardData> m_LstColosseumMonthReward = new List<ColosseumOfBloodMonthRewardData>();
	Dictionary<int, string> m_DicBorder = new Dictionary<int, string>();
	Dictionary<int, int> m_DicSkillUpPrice = new Dictionary<int, int>();
	Dictionary<int, string> m_DicAchievementID = new Dictionary<int, string>();
	/// <summary>
	/// Alchemy options grouped by equal min and max values on every grade; rebuilt by
	/// updateTableData.
	/// </summary>
	List<List<AlchemyOption>> m_AcmMinMaxGroup = new List<List<AlchemyOption>>();
	/// <summary>
	/// Highest key of the VIP table, 0 when that table is empty; set by updateTableData.
	/// </summary>
	int m_nMaxVIPLv;

	#region 저장 / 시간
	string RefDataPath( int _id )
	{
		// Id 3, for example, maps to persistentDataPath/RefData/3.json.
		return Path.Combine( Path.Combine( Application.persistentDataPath, "RefData" ), _id + ".json" );
	}

	/// <summary>
	/// Replaces the local stamps with those saved in PlayerPrefs; a missing key yields the empty
	/// object and so no stamps. Keys come back as text and are converted to table ids.
	/// </summary>
	public void LoadRefTimeLst()
	{
		m_LocalRefTime.Clear();
		Dictionary<string, object> dic = MiniJSON.Json.Deserialize( PlayerPrefs.GetString( RefTimeKey, "{}" ) ) as Dictionary<string, object>;
		// Text that does not parse to a JSON object leaves the local stamps empty, so every table
		// counts as stale.
		if( dic == null )	return;
		foreach( KeyValuePair<string, object> kv in dic )
			m_LocalRefTime[ Convert.ToInt32( kv.Key ) ] = Convert.ToString( kv.Value );
	}

	/// <summary>
	/// Writes the local stamps as a JSON object keyed by id text, and calls PlayerPrefs.Save so
	/// they reach storage right away.
	/// </summary>
	public void SaveRefTimeLst()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		foreach( KeyValuePair<int, string> kv in m_LocalRefTime )
			dic[ kv.Key.ToString() ] = kv.Value;
		PlayerPrefs.SetString( RefTimeKey, MiniJSON.Json.Serialize( dic ) );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A null reply, or one without RefTmLst, leaves the server stamps empty. Check_RefTime is then
	/// false for every table, and SaveRefData falls back to each reply's own stamp.
	/// </summary>
	public void Check_RefDataTime( Dictionary<string, object> _data )
	{
		m_ServerRefTime.Clear();
		if( _data == null || !_data.ContainsKey( "RefTmLst" ) )	return;
		List<object> lst = (List<object>)_data[ "RefTmLst" ];
		for( int i = 0; i < lst.Count; ++i )
		{
			// Each entry is [id, stamp]; a later pair for the same id replaces the earlier one.
			List<object> one = (List<object>)lst[ i ];
			m_ServerRefTime[ Convert.ToInt32( one[0] ) ] = Convert.ToString( one[1] );
		}
	}

	/// <summary>
	/// True when the cached copy of the table carries the stamp the server lists for it.
	/// </summary>
	public bool Check_RefTime( int _id )
	{
		string local, server;
		// Both stamps must exist, so a table never cached or missing from the server list counts
		// as stale. Stamps compare as exact strings, so any change counts as a new version.
		return m_LocalRefTime.TryGetValue( _id, out local ) && m_ServerRefTime.TryGetValue( _id, out server ) && local == server;
	}

	/// <summary>
	/// Returns the parsed cache file, or null when the file is missing, unreadable or not a JSON
	/// object. Read errors are logged, not thrown.
	/// </summary>
	public Dictionary<string, object> LoadRefData( int _id )
	{
		try
		{
			string path = RefDataPath( _id );
			if( !File.Exists( path ) )	return null;
			Dictionary<string, object> dic = MiniJSON.Json.Deserialize( File.ReadAllText( path ) ) as Dictionary<string, object>;
			// Marking the id here is what keeps loadData from writing this copy back to disk.
			if( dic != null )	m_FromCache.Add( _id );
			return dic;
		}
		catch( Exception e )
		{
			Debug.LogWarning( "LoadRefData " + _id + " : " + e.Message );
			return null;
		}
	}

	/// <summary>
	/// The server list's stamp is preferred and the reply's RefTm is the fallback. With neither,
	/// nothing is written and the table stays uncached.
	/// </summary>
	void SaveRefData( int _id, Dictionary<string, object> _data )
	{
		string stamp;
		if( !m_ServerRefTime.TryGetValue( _id, out stamp ) )
			stamp = _data.ContainsKey( RefTmKey ) ? Convert.ToString( _data[ RefTmKey ] ) : null;
		if( stamp == null )	return;
		try
		{
			string path = RefDataPath( _id );
			// Creates RefData on the first write; CreateDirectory does nothing when the folder
			// already exists.
			Directory.CreateDirectory( Path.GetDirectoryName( path ) );
			File.WriteAllText( path, MiniJSON.Json.Serialize( _data ) );
			// The stamp is recorded only after the write succeeds, and it reaches PlayerPrefs only
			// when SaveRefTimeLst runs.
			m_LocalRefTime[ _id ] = stamp;
		}
		catch( Exception e )
		{
			Debug.LogWarning( "SaveRefData " + _id + " : " + e.Message );
		}
	}
	#endregion

	#region 로드
	/// <summary>
	/// Empties every table and the cache marks but keeps the stamps. Links built by updateTableData
	/// go with the old row objects, so updateTableData must run again after the new load.
	/// </summary>
	public void ReloadTableDataDicClear()
	{
		// Clearing this lets freshly fetched tables be saved even when the same ids were read from
		// disk before.
		m_FromCache.Clear();
		m_DicUnitTable.Clear(); m_DicSkillTable.Clear(); m_DicStageTable.Clear(); m_DicWorldTable.Clear(); m_DicExpTable.Clear();
		m_DicUnitEvolution.Clear(); m_DicUpgradeUnitMat.Clear(); m_LstUpgradeUnitMatRecipe.Clear(); m_DicEquipment.Clear(); m_DicEquipmentMat.Clear();
		m_DicEquipmentEvolution.Clear(); m_DicEtcItem.Clear(); m_DicShop.Clear(); m_DicVIP.Clear(); m_DicVIPThumnail.Clear();
		m_DicPartyCombie.Clear(); m_LstTeamSkill.Clear(); m_DicMission.Clear(); m_DicMissionCode.Clear(); m_LstAchieve.Clear();
		m_DicGuildLevel.Clear(); m_DicGuildBuff.Clear(); m_DicGuildRaid.Clear(); m_LstGuildRaidWeekReward.Clear(); m_LstGuildBattleReward.Clear();
		m_DicRealRaid.Clear(); m_pRealPVPTableData = null; m_LstTownLimit.Clear(); m_DicUserBattle.Clear(); m_LstUserBattleRanker.Clear();
		m_LstRankBattle15Reward.Clear(); m_DicTranscend.Clear(); m_DicGrow.Clear(); m_DicLevelPackage.Clear(); m_LstOverlapPackage.Clear();
		m_DicPost.Clear(); m_DicStageExtraReward.Clear(); m_DicSkillView.Clear(); m_DicCashStore.Clear(); m_DicTap.Clear();
		m_DicTapSpSkill.Clear(); m_LstUnitSkin.Clear(); m_LstUnitPolishing.Clear(); m_LstAlchemy.Clear(); m_LstAlchemyOptionValue.Clear();
		m_DicAlchemyProbability.Clear(); m_DicElbaBuff.Clear(); m_DicBroReward.Clear(); m_DicCtAtkDrop.Clear(); m_DicChallengeTowerConcept.Clear();
		m_DicChallengeTowerWave.Clear(); m_LstChallengeTowerShop.Clear(); m_LstColosseumWeekReward.Clear(); m_LstColosseumMonthReward.Clear(); m_DicBorder.Clear();
		m_DicSkillUpPrice.Clear(); m_DicAchievementID.Clear(); m_AcmMinMaxGroup.Clear();
	}

	/// <summary>
	/// Parses one table reply (from the server or the cache). A server copy is cached with its stamp.
	/// </summary>
	public void loadData( int _tableId, Dictionary<string, object> _data )
	{
		// A reply without Rows adds nothing but is still saved.
		List<object> rows = _data.ContainsKey( RowsKey ) ? (List<object>)_data[ RowsKey ] : new List<object>();
		for( int i = 0; i < rows.Count; ++i )
			loadRow( (TableId)_tableId, (List<object>)rows[ i ] );

		// Tables read from disk are not rewritten; every server reply is saved, even when its
		// stamp matches the cached one.
		if( !m_FromCache.Contains( _tableId ) )
			SaveRefData( _tableId, _data );
	}

	/// <summary>
	/// Builds one row object and files it in its table's collection; for keyed tables a field of
	/// the row itself is the key.
	/// </summary>
	void loadRow( TableId _id, List<object> v )
	{
		switch( _id )
		{
		case TableId.Unit: { UnitTableData t = new UnitTableData( v ); m_DicUnitTable[ t.tableID ] = t; } break;
		case TableId.Skill: { SkillTableData t = new SkillTableData( v ); m_DicSkillTable[ t.idx ] = t; } break;
		case TableId.Stage: { StageTableData t = new StageTableData( v ); m_DicStageTable[ t.stageIndex ] = t; } break;
		case TableId.World: add_WorldTableData( v ); break;
		case TableId.Exp: { ExpTableData t = new ExpTableData( v ); m_DicExpTable[ t.level ] = t; } break;
		case TableId.UnitEvolution: { UnitEvolutionTableData t = new UnitEvolutionTableData( v ); m_DicUnitEvolution[ t.evolutionNum ] = t; } break;
		case TableId.UpgradeUnitMat: { UpgradeUnitMatTableData t = new UpgradeUnitMatTableData( v ); m_DicUpgradeUnitMat[ t.tableID ] = t; } break;
		case TableId.UpgradeUnitMatRecipe: m_LstUpgradeUnitMatRecipe.Add( new UpgradeUnitMatRecipeTableData( v ) ); break;
		case TableId.Equipment: { EquipmentTableData t = new EquipmentTableData( v ); m_DicEquipment[ t.tableID ] = t; } break;
		case TableId.EquipmentMat: { EquipmentMatTableData t = new EquipmentMatTableData( v ); m_DicEquipmentMat[ t.tableID ] = t; } break;
		case TableId.EquipmentEvolution: { EquipmentEvolutionTableData t = new EquipmentEvolutionTableData( v ); m_DicEquipmentEvolution[ t.gradeNum ] = t; } break;
		case TableId.EtcItem: { EtcItemTableData t = new EtcItemTableData( v ); m_DicEtcItem[ t.tableID ] = t; } break;
		// Shop rows are keyed by shopIDX cast to ShopType.
		case TableId.Shop: { ShopTableData t = new ShopTableData( v ); m_DicShop[ (ShopType)t.shopIDX ] = t; } break;
		case TableId.VIP: { VIPTableData t = new VIPTableData( v ); m_DicVIP[ t.vipLv ] = t; } break;
		// Column 0 is the id and column 1 the text.
		case TableId.VIPThumnail: m_DicVIPThumnail[ Convert.ToInt32( v[0] ) ] = Convert.ToString( v[1] ); break;
		case TableId.PartyCombie: { PartyCombieTableData t = new PartyCombieTableData( v ); m_DicPartyCombie[ t.idx ] = t; } break;
		case TableId.TeamSkill: m_LstTeamSkill.Add( new TeamSkillTableData( v ) ); break;
		case TableId.Mission: { MissionTableData t = new MissionTableData( v ); m_DicMission[ t.idx ] = t; } break;
		case TableId.MissionCode: { MissionCodeTable t = new MissionCodeTable( v ); m_DicMissionCode[ t.idx ] = t; } break;
		case TableId.Achieve: m_LstAchieve.Add( new AchieveTableData( v ) ); break;
		case TableId.GuildLevel: { GuildLevelTableData t = new GuildLevelTableData( v ); m_DicGuildLevel[ t.Level ] = t; } break;
		case TableId.GuildBuff:
			{
				// Built from its first three columns directly, and keyed by world number.
				GuildBuffTableData t = new GuildBuffTableData( Convert.ToInt32( v[0] ), (StageEventType)Convert.ToInt32( v[1] ), Convert.ToInt32( v[2] ) );
				m_DicGuildBuff[ t.worldNum ] = t;
			}
			break;
		// Stage rows and reward rows of the guild raid share one object per stage index in column
		// 0. get_GuildRaidTable creates that object the first time it sees the index, so either
		// table may load first.
		case TableId.GuildRaidStage: get_GuildRaidTable( Convert.ToInt32( v[0] ) ).set_StageData( v ); break;
		case TableId.GuildRaidReward: get_GuildRaidTable( Convert.ToInt32( v[0] ) ).set_StageRewardData( v ); break;
		case TableId.GuildRaidWeekReward: m_LstGuildRaidWeekReward.Add( new GuildRaidWeekReward( v ) ); break;
		case TableId.GuildBattleReward: m_LstGuildBattleReward.Add( new GuildBattleRewardData( v ) ); break;
		case TableId.RealRaid: { RealRaidTableData t = new RealRaidTableData( v ); m_DicRealRaid[ t.index ] = t; } break;
		case TableId.RealPVP: m_pRealPVPTableData = new RealRaidTableData( v ); break;
		case TableId.TownLimit: m_LstTownLimit.Add( new TownLimitTableData( v ) ); break;
		// Each row is stored both by RkNum and in load order for the ranker list.
		case TableId.UserBattle:
			{
				UserBattleTableData t = new UserBattleTableData( v );
				m_DicUserBattle[ t.RkNum ] = t;
				m_LstUserBattleRanker.Add( t );
			}
			break;
		case TableId.RankBattle15Reward: m_LstRankBattle15Reward.Add( new RankBattle15RewardTable( v ) ); break;
		case TableId.Transcend: { TranscendTableData t = new TranscendTableData( v ); m_DicTranscend[ t.TranscendCount ] = t; } break;
		case TableId.Grow: { GrowTableData t = new GrowTableData( v ); m_DicGrow[ t.growID ] = t; } break;
		case TableId.LevelPackage: { LevelPackageTableData t = new LevelPackageTableData( v ); m_DicLevelPackage[ t.buyItIdx ] = t; } break;
		case TableId.OverlapPackage: m_LstOverlapPackage.Add( new OverlapPackageTableData( v ) ); break;
		case TableId.Post: { PostTableData t = new PostTableData( v ); m_DicPost[ t.postIDX ] = t; } break;
		case TableId.StageExtraReward: { StageExtraRewardTable t = new StageExtraRewardTable( v ); m_DicStageExtraReward[ t.stageIndex ] = t; } break;
		case TableId.SkillView:
			{
				// idx, type, hero count, monster count
				Dictionary<string, object> dic = new Dictionary<string, object>();
				// SkillViewData reads a keyed object, so the four columns go under the keys it
				// reads.
				dic[ JsonKey.IDX ] = v[0]; dic[ JsonKey.Type ] = v[1]; dic[ TextData.HERO ] = v[2]; dic[ TextData.MONSTER ] = v[3];
				SkillViewData t = new SkillViewData( dic );
				m_DicSkillView[ t.idx ] = t;
			}
			break;
		case TableId.CashStore: { CashStoreData t = new CashStoreData( v ); m_DicCashStore[ t.cashStoreIndex ] = t; } break;
		case TableId.Tap: { TapTableData t = new TapTableData( v ); m_DicTap[ t.TapIdx ] = t; } break;
		case TableId.TapSpSkill: { TapSpSkillTableData t = new TapSpSkillTableData( v ); m_DicTapSpSkill[ t.TapIdx ] = t; } break;
		case TableId.UnitSkin: m_LstUnitSkin.Add( new UnitSkinTableData( v ) ); break;
		case TableId.UnitPolishing: m_LstUnitPolishing.Add( new UnitPolishingTableData( v ) ); break;
		case TableId.Alchemy: m_LstAlchemy.Add( new AlchemyTableData( v ) ); break;
		case TableId.AlchemyOptionValue: m_LstAlchemyOptionValue.Add( new AlchemyOptionValueTableData( v ) ); break;
		case TableId.AlchemyProbability: { AlchemyProbabilityData t = new AlchemyProbabilityData( v ); m_DicAlchemyProbability[ t.Grade ] = t; } break;
		case TableId.ElbaBuff: { ElbaBuffTableData t = new ElbaBuffTableData( v ); m_DicElbaBuff[ t.idx ] = t; } break;
		case TableId.BroReward: { BroRewardTableData t = new BroRewardTableData( v ); m_DicBroReward[ t.level ] = t; } break;
		case TableId.CtAtkDrop:
			{
				CtAtkDropData t = new CtAtkDropData( v );
				// A stage's list is created at its first drop row, and later rows append in table
				// order.
				if( !m_DicCtAtkDrop.ContainsKey( t.StgIdx ) )	m_DicCtAtkDrop.Add( t.StgIdx, new List<CtAtkDropData>() );
				m_DicCtAtkDrop[ t.StgIdx ].Add( t );
			}
			break;
		case TableId.ChallengeTowerConcept: { ChallengeTowerConceptData t = new ChallengeTowerConceptData( v ); m_DicChallengeTowerConcept[ t.StageNo ] = t; } break;
		case TableId.ChallengeTowerWave:
			{
				ChallengeTowerWaveData t = new ChallengeTowerWaveData( v );
				// Waves are grouped the same way, per StageNo, in row order.
				if( !m_DicChallengeTowerWave.ContainsKey( t.StageNo ) )	m_DicChallengeTowerWave.Add( t.StageNo, new List<ChallengeTowerWaveData>() );
				m_DicChallengeTowerWave[ t.StageNo ].Add( t );
			}
			break;
		case TableId.ChallengeTowerShop: m_LstChallengeTowerShop.Add( new ChallengeTowerShopItemData( v ) ); break;
		case TableId.ColosseumOfBloodWeekReward: m_LstColosseumWeekReward.Add( new ColosseumOfBloodWeekRewardData( v ) ); break;
		case TableId.ColosseumOfBloodMonthReward: m_LstColosseumMonthReward.Add( new ColosseumOfBloodMonthRewardData( v ) ); break;
		case TableId.Border: m_DicBorder[ Convert.ToInt32( v[0] ) ] = Convert.ToString( v[1] ); break;
		case TableId.SkillUpPrice: m_DicSkillUpPrice[ Convert.ToInt32( v[0] ) ] = Convert.ToInt32( v[1] ); break;
		case TableId.AchievementID: m_DicAchievementID[ Convert.ToInt32( v[0] ) ] = Convert.ToString( v[1] ); break;
		}
	}

	/// <summary>
	/// Never returns null: an unknown stage index gets an empty raid object that is registered on
	/// the spot.
	/// </summary>
	GuildRaidTableData get_GuildRaidTable( int _stgIdx )
	{
		if( !m_DicGuildRaid.ContainsKey( _stgIdx ) )
			m_DicGuildRaid.Add( _stgIdx, new GuildRaidTableData( _stgIdx ) );
		return m_DicGuildRaid[ _stgIdx ];
	}

	/// <summary>
	/// Links the tables to each other once all are loaded: exp spans, skins and sale shops of units,
	/// drop stages and recipes of materials, the top VIP level and the alchemy option groups.
	/// </summary>
	public void updateTableData()
	{
		// Levels are walked in ascending order so each level gets the previous level's team and
		// unit exp. For example, levels 1, 2 and 3 with team exp 10, 25 and 40 get before values
		// 0, 10 and 25.
		List<int> levels = new List<int>( m_DicExpTable.Keys );
		levels.Sort();
		int beforeTeam = 0, beforeUnit = 0;
		for( int i = 0; i < levels.Count; ++i )
		{
			ExpTableData exp = m_DicExpTable[ levels[i] ];
			exp.set_BeforeTeamExp( beforeTeam );
			exp.set_BeforeUnitExp( beforeUnit );
			beforeTeam = exp.teamExp;
			beforeUnit = exp.unitExp;
		}

		// Reset first so a reload with a smaller VIP table lowers the maximum.
		m_nMaxVIPLv = 0;
		foreach( int lv in m_DicVIP.Keys )
			if( lv > m_nMaxVIPLv )	m_nMaxVIPLv = lv;

		// The passes below append to per-row lists; these clears run first so each call starts
		// again from the rows' cleared link data.
		foreach( UnitTableData unit in m_DicUnitTable.Values )
			unit.clear_LinkData();
		foreach( UpgradeUnitMatTableData mat in m_DicUpgradeUnitMat.Values )
			mat.clear_LinkData();
		foreach( EquipmentMatTableData mat in m_DicEquipmentMat.Values )
			mat.clear_LinkData();

		// Skins naming an unknown unit are skipped, and each unit's skins are then ordered by
		// m_nNum.
		for( int i = 0; i < m_LstUnitSkin.Count; ++i )
		{
			UnitTableData unit = get_UnitTable( m_LstUnitSkin[i].m_nUnitTableID );
			if( unit != null )	unit.getSkinList().Add( m_LstUnitSkin[i] );
		}
		foreach( UnitTableData unit in m_DicUnitTable.Values )
			unit.getSkinList().Sort( ( a, b ) => a.m_nNum.CompareTo( b.m_nNum ) );

		// Each unit records every shop type that sells it, once per type even when a shop lists it
		// twice.
		foreach( KeyValuePair<ShopType, ShopTableData> kv in m_DicShop )
		{
			int[] mons = kv.Value.monIDX;
			for( int i = 0; i < mons.Length; ++i )
			{
				UnitTableData unit = get_UnitTable( mons[i] );
				if( unit != null && !unit.sellShopList.Contains( kv.Key ) )	unit.sellShopList.Add( kv.Key );
			}
		}

		// Stages are visited in index order, so drop lists come out in stage order.
		List<int> stageKeys = new List<int>( m_DicStageTable.Keys );
		stageKeys.Sort();
		for( int s = 0; s < stageKeys.Count; ++s )
		{
			StageTableData stage = m_DicStageTable[ stageKeys[s] ];
			// Only the stages a drop row can name (Navigation_Obj.set_StageData).
			if( stage.dungeonType != DungeonType.Normal && stage.dungeonType != DungeonType.Elite && stage.dungeonType != DungeonType.CaptureDungeon )	continue;
			// Each mention of an id adds the stage to that material's or unit's drop list, and
			// unknown ids are skipped.
			int[] a = stage.aUpgradeUnitMat;
			for( int i = 0; i < a.Length; ++i )
			{
				UpgradeUnitMatTableData mat = get_UpgradeUnitMatTableData( a[i] );
				if( mat != null )	mat.dropStageList.Add( stage.stageData );
			}
			a = stage.aEquipmentMat;
			for( int i = 0; i < a.Length; ++i )
			{
				EquipmentMatTableData mat = get_EquipmentMatTableData( a[i] );
				if( mat != null )	mat.dropStageList.Add( stage.stageData );
			}
			a = stage.aUnitPiece;
			for( int i = 0; i < a.Length; ++i )
			{
				UnitTableData unit = get_UnitTable( a[i] );
				if( unit != null )	unit.dropStageList.Add( stage.stageData );
			}
		}

		// A material made from others lists them as its recipe, and each of them lists it as a higher material.
		foreach( UpgradeUnitMatTableData mat in m_DicUpgradeUnitMat.Values )
		{
			for( int i = 0; i < mat.aMatID.Length; ++i )
			{
				UpgradeUnitMatTableData low = get_UpgradeUnitMatTableData( mat.aMatID[i] );
				if( low != null && !low.highMatList.Contains( mat.tableID ) )	low.highMatList.Add( mat.tableID );
			}
		}
		// Every material used by a recipe records the recipe's id once.
		for( int r = 0; r < m_LstUpgradeUnitMatRecipe.Count; ++r )
		{
			UpgradeUnitMatRecipeTableData recipe = m_LstUpgradeUnitMatRecipe[r];
			for( int i = 0; i < recipe.aMatID.Length; ++i )
			{
				UpgradeUnitMatTableData mat = get_UpgradeUnitMatTableData( recipe.aMatID[i] );
				if( mat != null && !mat.recipeList.Contains( recipe.tableID ) )	mat.recipeList.Add( recipe.tableID );
			}
		}
		// Each equipment material records, once each, every equipment whose upgrade uses it.
		foreach( EquipmentTableData equip in m_DicEquipment.Values )
		{
			for( int i = 0; i < equip.aUpgradeMat.Length; ++i )
			{
				EquipmentMatTableData mat = get_EquipmentMatTableData( equip.aUpgradeMat[i].matID );
				if( mat != null && !mat.highEquipmentList.Contains( equip.tableID ) )	mat.highEquipmentList.Add( equip.tableID );
			}
		}

		// Options whose min and max agree on every grade are shown as one group.
		m_AcmMinMaxGroup.Clear();
		// groups maps a signature to its options, and order keeps signatures in first-seen order,
		// because Dictionary enumeration order is not guaranteed.
		Dictionary<string, List<AlchemyOption>> groups = new Dictionary<string, List<AlchemyOption>>();
		List<string> order = new List<string>();
		List<AlchemyOption> opts = new List<AlchemyOption>();
		for( int i = 0; i < m_LstAlchemyOptionValue.Count; ++i )
			if( !opts.Contains( m_LstAlchemyOptionValue[i].Option ) )	opts.Add( m_LstAlchemyOptionValue[i].Option );
		// Sorting first makes both the groups and the options inside them follow enum order.
		opts.Sort();
		for( int i = 0; i < opts.Count; ++i )
		{
			// The signature covers grades 1 to 6. An option with values only in the first two
			// grades gives, for example, "1~5,2~8,-,-,-,-,", since each missing grade adds "-,".
			string key = string.Empty;
			for( int g = 1; g <= 6; ++g )
			{
				AlchemyOptionValueTableData d = GetAlchemyOptionValueTableData( opts[i], (EquipmentGrade)g );
				key += ( d == null ) ? "-," : ( d.OptionMinValue + "~" + d.OptionMaxValue + "," );
			}
			if( !groups.ContainsKey( key ) )
			{
				groups.Add( key, new List<AlchemyOption>() );
				order.Add( key );
			}
			groups[ key ].Add( opts[i] );
		}
		for( int i = 0; i < order.Count; ++i )
			m_AcmMinMaxGroup.Add( groups[ order[i] ] );
	}

	/// <summary>
	/// Attaches sound data, and loadUnitVoice voice data, to the unit named by the data's index.
	/// Unknown units are ignored, so the Unit table must be loaded first.
	/// </summary>
	public void loadUnitSound( Dictionary<string, object> _data )
	{
		UnitTableData unit = get_UnitTable( JsonDecode.toInt( JsonKey.IDX, _data ) );
		if( unit != null )	unit.set_SoundData( _data );
	}

	public void loadUnitVoice( Dictionary<string, object> _data )
	{
		UnitTableData unit = get_UnitTable( JsonDecode.toInt( JsonKey.IDX, _data ) );
		if( unit != null )	unit.set_VoiceData( _data );
	}
	#endregion

	#region 컬럼 읽기
	/// <summary>
	/// Accepts a value that is already a list or JSON text of one. Null, empty or the zero text
	/// give an empty list, as does text that is not an array.
	/// </summary>
	static List<object> as_List( object _value )
	{
		List<object> lst = _value as List<object>;
		if( lst != null )	return lst;
		string str = Convert.ToString( _value );
		if( string.IsNullOrEmpty( str ) || str == TextData.ZeroText )	return new List<object>();
		return MiniJSON.Json.Deserialize( str ) as List<object> ?? new List<object>();
	}

	/// <summary>
	/// A list column: a JSON array (or its text; the zero text is empty), padded with zeros to _minLen.
	/// </summary>
	public static int[] get_IntArray( object _value, int _minLen = 0 )
	{
		List<object> lst = as_List( _value );
		// Padding keeps fixed-position reads in range: "[7]" with _minLen 2 gives {7, 0}.
		int[] arr = new int[ Math.Max( lst.Count, _minLen ) ];
		for( int i = 0; i < lst.Count; ++i )
			arr[i] = Convert.ToInt32( lst[i] );
		return arr;
	}

	/// <summary>
	/// A column of pairs [[a, b], ...].
	/// </summary>
	public static List<int[]> get_PairList( object _value )
	{
		List<object> lst = as_List( _value );
		List<int[]> ret = new List<int[]>();
		for( int i = 0; i < lst.Count; ++i )
		{
			// Each pair is padded to two, so a short inner entry gives zeros, and any values past
			// the second are dropped.
			int[] one = get_IntArray( lst[i], 2 );
			ret.Add( new int[] { one[0], one[1] } );
		}
		return ret;
	}

	/// <summary>
	/// _count (MoneyType, index, count) triples from column _start; a type of 0 or less is an empty slot.
	/// </summary>
	public static List<GetItemData> get_ItemList( List<object> _values, int _start, int _count )
	{
		List<GetItemData> ret = new List<GetItemData>();
		// Each triple reads _start to _start+2, and reading stops once a full triple no longer
		// fits. With 10 columns, _start 4 and _count 3, only columns 4–6 and 7–9 are read. Empty
		// slots still use up their three columns.
		for( int n = 0; n < _count && _start + 2 < _values.Count; ++n, _start += 3 )
		{
			MoneyType type = (MoneyType)Convert.ToInt32( _values[_start] );
			if( (int)type > 0 )
				ret.Add( new GetItemData( type, Convert.ToInt32( _values[_start + 1] ), Convert.ToInt32( _values[_start + 2] ), -1 ) );
		}
		return ret;
	}
	#endregion

	#region 조회
	/// <summary>
	/// Returns null for a missing key, where the indexer would throw; every keyed getter below goes
	/// through it.
	/// </summary>
	static T find<K, T>( Dictionary<K, T> _dic, K _key ) where T : class
	{
		T t;
		return _dic.TryGetValue( _key, out t ) ? t : null;
	}

	/// <summary>
	/// These accessors hand out the live collections, so changes made by callers alter the tables
	/// themselves.
	/// </summary>
	public Dictionary<int, UnitTableData> Dic_UnitTable { get { return m_DicUnitTable; } }
	public Dictionary<int, UnitTableData> get_UnitTableDic() { return m_DicUnitTable; }
	public UnitTableData get_UnitTable( int _tableID ) { return find( m_DicUnitTable, _tableID ); }

	public Dictionary<int, SkillTableData> Dic_SkillTable { get { return m_DicSkillTable; } }
	public SkillTableData get_SkillTableData( int _idx ) { return find( m_DicSkillTable, _idx ); }
	public SkillViewData getUnitSkillViewData( int _idx ) { return find( m_DicSkillView, _idx ); }
	public Dictionary<int, int> Dic_SkillUpPrice { get { return m_DicSkillUpPrice; } }

	public Dictionary<int, StageTableData> Dic_StageTableData { get { return m_DicStageTable; } }
	public StageTableData get_StageTableData( int _stageIndex ) { return find( m_DicStageTable, _stageIndex ); }
	public StageExtraRewardTable get_StageExtraReward( int _stageIndex ) { return find( m_DicStageExtraReward, _stageIndex ); }

	/// <summary>
	/// Stage indexes of one world in rising order.
	/// </summary>
	public List<int> get_WorldStageList( DungeonType _type, int _worldNum )
	{
		List<int> lst = new List<int>();
		// Scans every stage on each call, and returns an empty list when the world has none.
		foreach( StageTableData t in m_DicStageTable.Values )
			if( t.dungeonType == _type && t.worldNum == _worldNum )	lst.Add( t.stageIndex );
		lst.Sort();
		return lst;
	}

	/// <summary>
	/// The first boss stage after the given stage in the same dungeon, in stage index order;
	/// the given stage when none follows.
	/// </summary>
	public StageData get_NextBossStage( StageData _stage )
	{
		StageTableData best = null;
		foreach( StageTableData t in m_DicStageTable.Values )
		{
			// From stage 105, with bosses at 110 and 120 in the same dungeon, 110 is picked; from
			// 120 none follows, so 120 itself is returned.
			if( t.dungeonType != _stage.dungeonType || t.stageIndex <= _stage.stageIndex || t.stageType != StageType.Boss )	continue;
			if( best == null || t.stageIndex < best.stageIndex )	best = t;
		}
		return best != null ? best.stageData : _stage;
	}

	/// <summary>
	/// The stage of the special dungeon of the given kind for the player's level: the first stage of
	/// the open world of that kind with the highest enter level not above the level.
	/// </summary>
	public StageTableData get_SpStageTableData( DungeonType _type, SpDungeonType _spType, int _playerLv )
	{
		WorldTableData best = null;
		foreach( WorldTableData w in m_DicWorldTable.Values )
		{
			// Worlds entered at levels 10, 30 and 50 with player level 35 leave 10 and 30, and 30
			// wins. A level below every enter level, or a world with no stages, gives null.
			if( w.dungeonType != _type || w.spType != _spType || w.enterLevel > _playerLv )	continue;
			if( best == null || w.enterLevel > best.enterLevel )	best = w;
		}
		if( best == null )	return null;
		List<int> stages = get_WorldStageList( best.dungeonType, best.worldNum );
		return stages.Count > 0 ? get_StageTableData( stages[0] ) : null;
	}

	public Dictionary<int, WorldTableData> get_WorldTableDic() { return m_DicWorldTable; }
	public WorldTableData get_WorldTableData( int _worldIndex ) { return find( m_DicWorldTable, _worldIndex ); }
	/// <summary>
	/// Looks up the world index that StageData derives from the type and world number, with stage
	/// number 0.
	/// </summary>
	public WorldTableData get_WorldTableData( DungeonType _type, int _worldNum ) { return get_WorldTableData( new StageData( _type, _worldNum, 0 ).worldIndex ); }
	public void add_WorldTableData( List<object> _values )
	{
		WorldTableData t = new WorldTableData( _values );
		m_DicWorldTable[ t.worldIndex ] = t;
	}

	public ExpTableData get_ExpTableData( int _level ) { return find( m_DicExpTable, _level ); }
	public UnitEvolutionTableData get_UnitEvolutionTableData( int _evolutionNum ) { return find( m_DicUnitEvolution, _evolutionNum ); }
	public TranscendTableData GetTranscendTableData( int _count ) { return find( m_DicTranscend, _count ); }
	public GrowTableData get_GrowTableData( int _growID ) { return find( m_DicGrow, _growID ); }

	public UpgradeUnitMatTableData get_UpgradeUnitMatTableData( int _tableID ) { return find( m_DicUpgradeUnitMat, _tableID ); }
	public UpgradeUnitMatRecipeTableData get_UpgradeUnitMatRecipeTableData( int _tableID )
	{
		// Linear search that returns the first matching recipe, or null.
		return m_LstUpgradeUnitMatRecipe.Find( r => r.tableID == _tableID );
	}
	public UpgradeUnitMatRecipeTableData get_UpgradeUnitMatRecipeTableData( int _growType, int _upgradeNum )
	{
		return m_LstUpgradeUnitMatRecipe.Find( r => r.growType == _growType && r.upgradeNum == _upgradeNum );
	}

	public EquipmentTableData get_EquipmentTableData( int _tableID ) { return find( m_DicEquipment, _tableID ); }
	public IEnumerable<EquipmentTableData> get_EquipmentTableList() { return m_DicEquipment.Values; }
	public EquipmentMatTableData get_EquipmentMatTableData( int _tableID ) { return find( m_DicEquipmentMat, _tableID ); }
	public EquipmentEvolutionTableData get_EquipmentEvolutionTableData( int _gradeNum ) { return find( m_DicEquipmentEvolution, _gradeNum ); }

	public Dictionary<int, EtcItemTableData> Dic_EtcItemTableData { get { return m_DicEtcItem; } }
	public EtcItemTableData get_EtcItemTableData( int _tableID ) { return find( m_DicEtcItem, _tableID ); }

	public ShopTableData get_ShopTableData( ShopType _type ) { return find( m_DicShop, _type ); }
	/// <summary>
	/// The normal shop's open team level, or 0 when the shop table lacks that shop.
	/// </summary>
	public int getDungeonShopOpenLv()
	{
		ShopTableData t = get_ShopTableData( ShopType.NormalShop );
		return t != null ? t.openTeamLv : 0;
	}

	public int MaxVIPLv { get { return m_nMaxVIPLv; } }
	public VIPTableData get_VIPTableData( int _vipLv ) { return find( m_DicVIP, _vipLv ); }
	public Dictionary<int, string> Dic_VIPThumnailTable { get { return m_DicVIPThumnail; } }
	public Dictionary<int, string> Dic_BorderTable { get { return m_DicBorder; } }

	public Dictionary<int, PartyCombieTableData> Dic_PartyCombieTableData { get { return m_DicPartyCombie; } }
	public PartyCombieTableData get_PartyCombieData( int _idx ) { return find( m_DicPartyCombie, _idx ); }
	public List<TeamSkillTableData> List_TeamSkillTableData { get { return m_LstTeamSkill; } }

	public MissionTableData get_MissionTableData( int _idx ) { return find( m_DicMission, _idx ); }
	/// <summary>
	/// Builds a new dictionary on each call, holding only the missions of that type.
	/// </summary>
	public Dictionary<int, MissionTableData> get_MissionTableDic( MissionType _type )
	{
		Dictionary<int, MissionTableData> dic = new Dictionary<int, MissionTableData>();
		foreach( KeyValuePair<int, MissionTableData> kv in m_DicMission )
			if( kv.Value.type == _type )	dic.Add( kv.Key, kv.Value );
		return dic;
	}
	public MissionCodeTable get_MissionCodeTable( int _code ) { return find( m_DicMissionCode, _code ); }
	/// <summary>
	/// Returns an empty string, not null, when the mission has no id.
	/// </summary>
	public string getAchievementID( int _missionIdx )
	{
		string id;
		return m_DicAchievementID.TryGetValue( _missionIdx, out id ) ? id : string.Empty;
	}

	public List<AchieveTableData> get_AchieveTableData( DungeonType _type, int _worldNum )
	{
		return m_LstAchieve.FindAll( a => a.dungeonType == _type && a.worldNum == _worldNum );
	}
	/// <summary>
	/// The star count of the world's highest star achievement.
	/// </summary>
	public int get_MaxClearWorldStar( DungeonType _type, int _worldNum )
	{
		// Stays 0 when the world has no achievements.
		int max = 0;
		List<AchieveTableData> lst = get_AchieveTableData( _type, _worldNum );
		for( int i = 0; i < lst.Count; ++i )
			if( lst[i].achieveCnt > max )	max = lst[i].achieveCnt;
		return max;
	}

	public Dictionary<int, GuildLevelTableData> Dic_GuildLevelTable { get { return m_DicGuildLevel; } }
	public GuildLevelTableData GetGuildLevelData( int _level ) { return find( m_DicGuildLevel, _level ); }
	public GuildBuffTableData get_GuildBuffTable( int _worldNum ) { return find( m_DicGuildBuff, _worldNum ); }
	public Dictionary<int, GuildRaidTableData> Dic_GuildRaidTableData { get { return m_DicGuildRaid; } }
	public GuildRaidTableData get_GuildRaidTableData( int _stgIdx ) { return find( m_DicGuildRaid, _stgIdx ); }
	/// <summary>
	/// Returns a new filtered list on each call.
	/// </summary>
	public List<GuildRaidWeekReward> get_GuildRaidWeekRewardList( int _stageIndex ) { return m_LstGuildRaidWeekReward.FindAll( r => r.stageIndex == _stageIndex ); }
	public List<GuildBattleRewardData> get_GuildBattleRewardList() { return m_LstGuildBattleReward; }

	public Dictionary<int, RealRaidTableData> get_RealRaidTableDic() { return m_DicRealRaid; }
	public RealRaidTableData get_RealRaidTableData( int _index ) { return find( m_DicRealRaid, _index ); }
	public RealRaidTableData pRealPVPTableData { get { return m_pRealPVPTableData; } }

	public List<TownLimitTableData> get_LimitTableList( TownType _type ) { return m_LstTownLimit.FindAll( t => t.townType == _type ); }
	/// <summary>
	/// The town's row with the highest user level not above the level.
	/// </summary>
	public TownLimitTableData get_TownLimitTableData( TownType _type, int _userLv )
	{
		TownLimitTableData best = null;
		for( int i = 0; i < m_LstTownLimit.Count; ++i )
		{
			TownLimitTableData t = m_LstTownLimit[i];
			// Rows at levels 1, 20 and 40 with user level 25 give the row at 20; a level under
			// every row gives null.
			if( t.townType != _type || t.userLevel > _userLv )	continue;
			if( best == null || t.userLevel > best.userLevel )	best = t;
		}
		return best;
	}

	public List<UserBattleTableData> Lst_UserBattleRankerTable { get { return m_LstUserBattleRanker; } }
	public UserBattleTableData getUserBattleTable( int _rkNum ) { return find( m_DicUserBattle, _rkNum ); }
	public List<RankBattle15RewardTable> get_RankBattle15RewardList() { return m_LstRankBattle15Reward; }
	/// <summary>
	/// The last row whose rank is at or below the rank (each row holds its rank up to the next row's);
	/// an unranked player (0) gets the last row.
	/// </summary>
	public RankBattle15RewardTable get_RankBattle15RewardNowRank( int _rank )
	{
		// The walk returns the first row from the back whose rank is not above the given rank,
		// which assumes rows in ascending rank order. With ranks 1, 11 and 51, rank 30 gives the
		// 11 row. Rank 0 matches nothing when the lowest rank is 1 and falls through to the last
		// row; an empty table gives null.
		for( int i = m_LstRankBattle15Reward.Count - 1; i >= 0; --i )
			if( m_LstRankBattle15Reward[i].rank <= _rank )	return m_LstRankBattle15Reward[i];
		return m_LstRankBattle15Reward.Count > 0 ? m_LstRankBattle15Reward[ m_LstRankBattle15Reward.Count - 1 ] : null;
	}
	public List<ColosseumOfBloodWeekRewardData> get_ColosseumOfBloodWeekReward() { return m_LstColosseumWeekReward; }
	public List<ColosseumOfBloodMonthRewardData> get_ColosseumOfBloodMonthReward() { return m_LstColosseumMonthReward; }

	public LevelPackageTableData get_LevelPackage( int _buyItIdx ) { return find( m_DicLevelPackage, _buyItIdx ); }
	public List<OverlapPackageTableData> List_overlap_packages { get { return m_LstOverlapPackage; } }
	public PostTableData get_PostTableData( int _postIdx ) { return find( m_DicPost, _postIdx ); }

	public Dictionary<int, CashStoreData> Dic_CashStoreTable { get { return m_DicCashStore; } }
	public CashStoreData get_CashStoreData( MoneyType _type, int _itemID )
	{
		// Linear scan that returns the first match on type and item id, or null.
		foreach( CashStoreData t in m_DicCashStore.Values )
			if( t.itemType == _type && t.itemID == _itemID )	return t;
		return null;
	}

	public TapTableData get_TapSkillTableData( int _tapIdx ) { return find( m_DicTap, _tapIdx ); }
	public Dictionary<int, TapSpSkillTableData> Dic_TapLimitSkTableData { get { return m_DicTapSpSkill; } }
	public TapSpSkillTableData get_TapSpSkillTableData( int _tapIdx ) { return find( m_DicTapSpSkill, _tapIdx ); }

	public List<UnitSkinTableData> get_SkinTableData() { return m_LstUnitSkin; }
	public UnitPolishingTableData get_unitPolishingData( int _growType, int _evolNum )
	{
		// First match on grow type and evolution number, or null.
		return m_LstUnitPolishing.Find( t => t.growType == _growType && t.evolNum == _evolNum );
	}

	public AlchemyTableData GetAlchemyTableData( EquipmentGrade _grade, MoneyType _type )
	{
		return m_LstAlchemy.Find( t => t.Grade == _grade && t.MoneyType == _type );
	}
	public AlchemyOptionValueTableData GetAlchemyOptionValueTableData( AlchemyOption _option, EquipmentGrade _grade )
	{
		return m_LstAlchemyOptionValue.Find( t => t.Option == _option && t.Grade == _grade );
	}
	public Dictionary<int, AlchemyProbabilityData> GetAlchemyProbabilityData() { return m_DicAlchemyProbability; }
	public List<List<AlchemyOption>> GetAcmMinMaxGroup() { return m_AcmMinMaxGroup; }

	public ElbaBuffTableData get_ElbaBuffTableData( int _idx ) { return find( m_DicElbaBuff, _idx ); }
	public Dictionary<int, BroRewardTableData> Dic_BroRewardTableData { get { return m_DicBroReward; } }
	public Dictionary<int, List<CtAtkDropData>> Dic_ctAtkDropTableData { get { return m_DicCtAtkDrop; } }

	public ChallengeTowerConceptData GetChallengeTowerConceptData( int _stageNo ) { return find( m_DicChallengeTowerConcept, _stageNo ); }
	/// <summary>
	/// Null when the stage has no wave rows; otherwise the stored list itself.
	/// </summary>
	public List<ChallengeTowerWaveData> GetChallengeTowerWaveData( int _stageNo ) { return find( m_DicChallengeTowerWave, _stageNo ); }
	public List<ChallengeTowerShopItemData> GetChallengeTowerShopList() { return m_LstChallengeTowerShop; }
	#endregion
}
