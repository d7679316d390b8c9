using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 게임 상수: limits, prices, times (seconds unless the name says minutes or hours), shared
/// vectors and colours. Where no caller implies a value, the value is a plain one that lets the
/// feature run.
/// </summary>
public static class DefineClass
{
	#region 레벨, 한계치
	public const int MAX_USERLEVEL = 100;
	public const int MAX_UNITLEVEL = 100;
	/// <summary>
	/// Skill level cap; past it the unit level shows instead (SkillTableData).
	/// </summary>
	public const int MAX_SKILL_Lv = 30;
	/// <summary>
	/// Per skill slot: the skill-level cap and the unit level at which the slot opens.
	/// </summary>
	public static readonly int[] MaxSkillLevel = { 100, 100, 100, 100, 100, 100 };
	public static readonly int[] SKILL_OPEN_LV = { 0, 10, 20, 30, 40, 50 };
	public static readonly int[] SPSKILL_OPEN_LV = { 60, 70, 80 };
	public const int MAX_UNIT_EVOLUTION_NUM = 7;
	public const int MAX_UNIT_UPGRADE_NUM = 10;
	/// <summary>
	/// Unit upgrade at which each equipment slot (EquipmentType order) opens.
	/// </summary>
	public static readonly int[] UnLock_EquipUPGRADE = { 0, 0, 1, 3, 5, 7 };
	public const int MAX_EQUIP_UPGRADE_NUM = (int)EquipmentGrade.Legend;
	/// <summary>
	/// Polishing starts at this star; each star has this many stat lines.
	/// </summary>
	public const int SUnitPolishingStar = 4;
	public const int UnitPolishingStatNum = 3;
	public const int MAX_WORLDNUM = 10;
	public const int MAX_TRIBEWORLDNUM = 5;
	public const int MAX_CTWORLDNUM = 5;
	public const int MAX_GUILD_USERNUM = 30;
	public const int MAX_BROCOUNT = 30;
	public const int MAX_ACM_BAG_SIZE_UP = 10;
	public const int ACM_BAG_UP_PRICE = 100;	// GoBell for one more alchemy bag slot
	public const int EQUIP_REF_EXP = 100;	// forge exp for each equipment reinforce level
	public const int PVP15_LEVEL = 30;
	public const int REQ_POSSIBLE_LV = 15;
	#endregion

	#region 하루 입장 횟수
	public const int MAX_ELITENUM = 3;
	public const int MAX_TRIBEENTERNUM = 3;
	public const int MAX_CAPTURECNT = 5;
	public const int MAX_BossRaidNUM = 3;
	public const int Max_DayUserBattleCnt = 5;
	public const int Max_DayUserBattle15Cnt = 5;
	public const int gMax_GuildBattleCount = 3;
	public static int FreeCompanyBossFreeResetCount = 1;
	#endregion

	#region 전투 시간 (초)
	public const int MAX_BATTLETIME = 90;
	public const int MAX_RaidBATTLETIME = 180;
	public const int MAX_REALRAIDBATTLETIME = 180;
	public const int MAX_GUILDBATTLETIME = 180;
	public const int MAX_RANKBATTLE15TIME = 180;
	public const int MAX_ThreeBattleTime = 180;
	public const int MAX_ThreeBattleAddTime = 60;
	public const int MAX_SERVER_WORLD_BOSS_BATTLETIME = 180;
	public const int MAX_COLOSSEUM_BATTLETIME = 180;
	/// <summary>
	/// Per challenge tower mode, from AVOID (mode 1) to ESCORT.
	/// </summary>
	public static readonly int[] MAX_CHALLENGE_TOWER_BATTLE_TIME = { 90, 90, 120, 90, 120 };
	/// <summary>
	/// Every BUFF_TIME seconds of a guild battle or server world boss fight the attack rises by
	/// BUFF_PER percent, at most BUFF_CNT times.
	/// </summary>
	public const int GUILDBATTLE_BUFF_TIME = 60;
	public const int GUILDBATTLE_BUFF_PER = 10;
	public const int GUILDBATTLE_BUFF_CNT = 5;
	public const int SERVER_WORLD_BOSS_TIME = 30;
	public const int SERVER_WORLD_BOSS_PER = 10;
	public const int SERVER_WORLD_BOSS_BUFF_NCT = 5;
	public const int NEXT_ThreeBattleUnitTime = 10;
	public const int ThreeBattleRevival_COOL = 10;
	public const float UnitHitCoolTime = 0.5f;
	public const float UnitKillCoolTime = 1f;
	public const float gDropTime = 1f;
	#endregion

	#region 시간 (분, 시)
	/// <summary>
	/// Minutes per stamina (WtBell) point and the PvP cool-down.
	/// </summary>
	public const int gWTTIME_MINITE = 5;
	public const int gRankBattle_MINITE = 10;
	public const int GuildBattleStartHour = 20;
	public const int GuildBattleEndHour = 22;
	public const int GUILDRAID_STARTTIME = 0;
	public const int GUILDRAID_ENDTIME = 24;
	public const int GUILDRAID_REWARDWAITMIN = 10;
	public const int REQ_REMAIN_HOUR = 1;
	public const int REQ_NOCANCEL_MIN = 10;
	#endregion

	#region 가격
	public const int GACHA_GOLD = 5000;
	public const int GACHA_GOLD_MULTI = 45000;
	public const int GACHA_DIA = 300;
	public const int GACHA_DIA_MULTI = 2700;
	public const int GACHA_MAXGAGECOUNT = 100;
	public const int PRM_DRAWITEM_PRICE = 500;
	/// <summary>
	/// Alchemy draws: two powder draws, then the diamond draws that a sale event discounts.
	/// </summary>
	public static readonly int[] ACM_PWD_DRAW_PRICE = { 100, 1000, 300, 2700 };
	public const int ENCOURAGE_GOLD = 10000;
	public const int ENCOURAGE_GOBELL = 50;
	public const int ENCOURAGE_GOLD_WTBELL = 5;
	public const int ENCOURAGE_GOLD_GET_WTBELL = 5;
	public const int ENCOURAGE_GOBELL_WTBELL = 20;
	public const int ENCOURAGE_GOBELL_GET_WTBELL = 20;
	public const int FIX_POLISHING_PRICE = 100;
	public const int RankCoolTimeGoBell = 10;
	public static int FreeCompanyBossResetDia = 50;
	public const int UNIT_PIECE_SELL_PRICE_SVBELL = 1;
	public const int UNIT_PIECE_BUY_DIA_PRICE = 10;
	public const int UNIT_PIECE_BUY_OTHER_PRICE = 20;
	public const int UNIT_PRICE_BUY_GOLD_PRICE = 1000;
	static readonly int[] SPC_SK_PRICE = { 100, 200, 300 };
	/// <summary>
	/// Special skill slot -> sale percent; 50 shows the sale badge.
	/// </summary>
	public static readonly Dictionary<int, int> SPC_SK_RAND_SALE_PER = new Dictionary<int, int>();

	/// <summary>
	/// Diamond price of rolling the special skill of a slot (0-based).
	/// </summary>
	public static int get_SPC_SK_PRICE(int _nSlot)
	{
		return SPC_SK_PRICE[Mathf.Clamp(_nSlot, 0, SPC_SK_PRICE.Length - 1)];
	}
	#endregion

	#region 전투 수치
	/// <summary>
	/// Critical hits multiply the damage; tribe advantage adds and disadvantage removes this share.
	/// </summary>
	public const float CRI_DAMAGE = 1.5f;
	public const float TRIBE_TYPE_ADD_DMG = 0.2f;
	public const float TRIBE_TYPE_MIN_DMG = 0.2f;
	/// <summary>
	/// Guild raid boss HP: damage is counted from it.
	/// </summary>
	public const int RaidBossHp = 100000000;
	public const int GUILDRAID_10BONUS = 10;
	public const int GUILDRAID_15BONUS = 15;
	/// <summary>
	/// Black coins per hour of a defending unit: power × hours × tier value / DivValue, by unit
	/// level tier.
	/// </summary>
	public const float GuildBlackCoinDivValue = 10000f;
	public const float GuildBlackCoin28DivValue = 1f;
	public const float GuildBlackCoin37DivValue = 1.5f;
	public const float GuildBlackCoin45DivValue = 2f;
	public const float GuildBlackCoin60DivValue = 2.5f;
	public const float GuildBlackCoin75DivValue = 3f;
	public const float GuildBlackCoin99DivValue = 3.5f;
	/// <summary>
	/// Skill ids with special handling; no table row uses them unless its data says so.
	/// </summary>
	public const int LAST_CHANCESKILL = 9001;
	public const int STYX_BOOM_ID = 9002;
	public const int STYX_BOOM_MAINSKILL_ID = 9003;
	/// <summary>
	/// Skill ids whose buffs do not stack from the same skill.
	/// </summary>
	public static readonly List<int> NoOverlapBuff = new List<int>();
	/// <summary>
	/// Per SkillCommandType: 1 when the command must pass a hit check.
	/// </summary>
	public static readonly int[] gSkillTypeHitCheck = make_SkillTypeHitCheck();
	/// <summary>
	/// Row n-1 gives the start position of each member of an n-unit party.
	/// </summary>
	public static readonly int[,] gUnitMapPosIndex = {
		{ 0, 0, 0, 0, 0 },
		{ 0, 1, 0, 0, 0 },
		{ 0, 1, 2, 0, 0 },
		{ 0, 1, 2, 3, 0 },
		{ 0, 1, 2, 3, 4 },
	};
	/// <summary>
	/// Free company box rewards: etc item ids by box grade and slot.
	/// </summary>
	public static readonly int[,] BoxGradeItemIndex = {
		{ 1, 2, 3, 4 },
		{ 2, 3, 4, 5 },
		{ 3, 4, 5, 6 },
		{ 4, 5, 6, 7 },
		{ 5, 6, 7, 8 },
	};

	static int[] make_SkillTypeHitCheck()
	{
		int[] check = new int[(int)SkillCommandType.MAX];
		SkillCommandType[] mez = { SkillCommandType.Stun, SkillCommandType.Silence, SkillCommandType.Binding, SkillCommandType.Airborn,
			SkillCommandType.Blind, SkillCommandType.Fear, SkillCommandType.Traite, SkillCommandType.Frozen, SkillCommandType.Dispel };
		for (int i = 0; i < mez.Length; i++)
			check[(int)mez[i]] = 1;
		return check;
	}
	#endregion

	#region 화면
	/// <summary>
	/// Design height of the 1024-wide UI.
	/// </summary>
	public const int SCREEN_HEI = 600;
	public static readonly Vector3 gUIZFrontPos = new Vector3(0f, 0f, -10f);
	public static readonly Vector3 g0_1Vector = new Vector3(0.1f, 0.1f, 0.1f);
	public static readonly Vector3 g0_5Vector = new Vector3(0.5f, 0.5f, 0.5f);
	public static readonly Vector3 g0_7Vector = new Vector3(0.7f, 0.7f, 0.7f);
	public static readonly Vector3 g0_75Vector = new Vector3(0.75f, 0.75f, 0.75f);
	public static readonly Vector3 g0_8Vectro = new Vector3(0.8f, 0.8f, 0.8f);
	public static readonly Vector3 g0_9Vectro = new Vector3(0.9f, 0.9f, 0.9f);
	/// <summary>
	/// Punch size of a "jjum-o" bounce.
	/// </summary>
	public static readonly Vector3 gJJumOVector = new Vector3(0.3f, 0.3f, 0.3f);
	public static readonly Vector3 gCri_Scale = new Vector3(1.5f, 1.5f, 1f);
	public static readonly Vector3 gUnder10_Scale = new Vector3(0.8f, 0.8f, 1f);
	public static readonly Vector3 gUnder100_Scale = new Vector3(0.9f, 0.9f, 1f);
	public static readonly Vector3 gFreeCompnayNormal = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 gFreeCompanyCri = new Vector3(1.3f, 1.3f, 1f);
	public static readonly Vector3 gDamageUpPos = new Vector3(0f, 3f, 0f);
	public static readonly Vector3 gUnitIconCirCleScale = new Vector3(0.8f, 0.8f, 1f);
	public static readonly Vector3 gCircleAreaScale = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 gRectAreaScale = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 gDropStartPos = new Vector3(0f, 2f, 0f);
	public static readonly Vector3 gDropEndPos = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 gGuildBattleHeroPos = new Vector3(-20f, 0f, 0f);
	public static readonly Vector3 gGuildBattleMonPos = new Vector3(20f, 0f, 0f);
	public static readonly Quaternion Rotate90 = Quaternion.Euler(0f, 0f, 90f);
	public static readonly Quaternion Rotate180 = Quaternion.Euler(0f, 180f, 0f);
	public static readonly Quaternion Rotate270 = Quaternion.Euler(0f, 270f, 0f);
	/// <summary>
	/// Flips an arrow upside down.
	/// </summary>
	public static readonly Quaternion RotateReverse = Quaternion.Euler(0f, 0f, 180f);
	public static readonly Color DisableColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color DisableDungeonColor = new Color(0.6f, 0.6f, 0.6f, 1f);
	public static readonly Color MyBoardColor = new Color(1f, 0.95f, 0.7f, 1f);
	public static readonly Color gHealColor = new Color(0.2f, 1f, 0.2f, 1f);
	public static readonly Color gHeroStateColor = new Color(1f, 1f, 1f, 1f);
	public static readonly Color gNormalDamageColor = new Color(1f, 1f, 1f, 1f);
	public static readonly Color gTeamSkillOffColor = new Color(0.4f, 0.4f, 0.4f, 1f);
	#endregion

	/// <summary>
	/// Local folder for downloaded files (texts, banners, package images, gold history).
	/// </summary>
	public static string FileDownUrl
	{
		get { return Application.persistentDataPath + "/FileDown"; }
	}
}
