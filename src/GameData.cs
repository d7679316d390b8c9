using System.Collections.Generic;

/// <summary>
/// 게임 전역 상태: what one screen selects and the next screen or the battle reads (the selected
/// stage, unit, party, list filters, saved screens to reopen after a battle) and flags that live
/// for the whole session.
/// </summary>
public static class GameData
{
	#region 선택 정보
	public static StageData SelectStage;
	public static UnitData SelectedUnit;
	public static UnitData PartySelectUnit;
	public static EquipmentData SelectedEquip;
	public static UpgradeUnitMatData SelectedMat;
	public static int SelectedMatSlotIndex;
	public static int SelectedSkillIDX;
	public static int SelectedSkinNum;
	public static int SelectedUnsummonedUnit;
	public static MoneyType SelectedItemType;
	public static int SelectedItemIDX;
	public static ShopType SelectedShopType;
	public static DungeonType SelectedDungeonType;
	public static int SelectedDungeonDetailType;
	public static TeamSkillIcon SelectedTeamSkillIcon;
	public static RequestData SelRequestData;
	public static int SelRequestDgnTabIndex;
	public static int SelectGuildBossIndex;
	public static GuildUserData GuildUserData;
	public static int GuildMemberRanking;
	public static DungeonType AchieveDungeonType;
	public static int AchieveWorldNum;
	public static WorldUIData WorldUIData;
	public static ChattingKind ChattingTab;
	public static ChattingKind LinkChatType;
	public static RankingTabType LinkRankingType;
	#endregion

	#region 전투
	/// <summary>
	/// Unit table ids of the party that enters the next battle; 0 is an empty slot.
	/// </summary>
	public static List<int> battlePartyList = new List<int>();
	public static int battleTapSkillIDX = 1;
	/// <summary>
	/// Battle speed 1 to 3 (BattleManager.get_TimeState).
	/// </summary>
	public static int nSpeedUp = 1;
	public static bool bBattleAuto;
	public static bool bAutoRetry;
	public static int nAutoRetryCount;
	public static int MapCameraTransNo;
	public static int StageStarNum;
	public static int TestStarNum;
	public static bool bFirstClear;
	public static bool bAllLive;
	public static bool bNextWorld;
	public static int UseTicketNum;
	public static GambleData GambleData;
	public static StageEventData StageEventData = new StageEventData();
	public static int PreTeamLevel;
	public static int PreTeamWtBell;
	public static List<int> GetGatchaNewUnit = new List<int>();
	#endregion

	#region 화면 상태
	/// <summary>
	/// Screens open before a battle, reopened from their save forms when it ends.
	/// </summary>
	public static Dictionary<UI_InfoType, UISaveForm> UISaveQueue = new Dictionary<UI_InfoType, UISaveForm>();
	public static Dictionary<int, int> UIClickCountDic = new Dictionary<int, int>();
	public static List<Unit_CardObj> m_aUnitList = new List<Unit_CardObj>();
	/// <summary>
	/// JobType.Max shows every job.
	/// </summary>
	public static JobType UnitListJobType = JobType.Max;
	public static SortType UnitListSortType = SortType.Lv;
	/// <summary>
	/// Sort direction per SortType.
	/// </summary>
	public static bool[] UnitListSortFlag = new bool[(int)SortType.Max];
	public static bool UnitUITribeIconOn;
	public static bool bTribeInfo;
	public static bool bShowSpSkill;
	public static bool bUseAnySoulStone;
	public static bool bDamageInfo;
	public static bool EnterWorldMap;
	public static bool ResetWorldMapUI;
	public static bool WorldMapGuideUIOn;
	public static bool ReleaseStgInfoUI;
	public static bool FreeCompanyOut;
	public static List<long> InviteBroList = new List<long>();
	#endregion

	#region 이벤트, 상점
	/// <summary>
	/// Whether in-app purchases may start; the server sends it as ChShopBlc. Off until it does.
	/// </summary>
	public static bool InAppOn;
	/// <summary>
	/// Daily amounts of the 30-day passes shown in the shop text; nothing in the code gives them,
	/// so these are plain numbers.
	/// </summary>
	public static int MonthPayRewardNum = 100;
	public static int MonthPayAnySoulNum = 1;
	public static int PremiumMonthPayRewardNum = 300;
	public static bool OpenDailyEvent;
	public static bool OpenChallengeEvent;
	public static bool OpenGrowPackage;
	/// <summary>
	/// Lobby popups already shown this session, one flag per package event popup.
	/// </summary>
	public static bool[] OpenPackageEvent = new bool[1];
	#endregion

	#region 시스템
	public static bool bEU_Country;
	public static bool isReveiwTestVersion;
	public static bool Debug_ChannelIn;
	public static bool Debug_VersionIn;
	#endregion

	/// <summary>
	/// A stage entered through another player's request post.
	/// </summary>
	public static bool isRequestStage()
	{
		return SelRequestData != null;
	}

	/// <summary>
	/// Modes without a stage (PvP, colosseum, world boss) clear the stage selection.
	/// </summary>
	public static void init_SelectStage()
	{
		SelectStage = null;
	}
}
