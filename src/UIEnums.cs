/// <summary>
/// 텍스트 테이블 종류. A text row's IDX is (TextType << 10) + key (TextData.LoadTextData).
/// </summary>
public enum TextType
{
	TimeText,
	GlovalText,
	PopUpText,
	UnitUIText,
	JobTypeText,
	EquipTypeText,
	UnitUpgradeName,
	EquipGradeName,
	StatTypeText,
	StageUIText,
	NewStageUIText,
	RankBattleUIText,
	InGameText,
	UserPointText,
	TitleText,
	InventoryText,
	UserInfoText,
	ElbaText,
	PostUIText,
	ForgeUIText,
	GachaUIText,
	NewGachaUIText,
	GachaUIReplaceKeyword,
	ChargeUIText,
	ShopUIText,
	KeepOutText,
	TownText,
	ChattingUIText,
	NotificationText,
	CashShopText,
	ShopTypeText,
	EventUIText,
	UserPointInfoText,
	FreeCompanyText,
	ServerStatusText,
	GuildUIText,
	BroUIText,
	TipText,
	NewTipText,
	PolishingUIText,
	UIInfoText,
	UnitIInfoText,
	RaidText,
	ChattingText,
	LanguageText,
	ClickLobbyText,
	ClickStoryText,
	ClickDungeonText,
	ClickGachaText,
	SkinText,
	GuildBuffText,
	LoadingText,
	SocialText,
	TribeTypeText,
	WorldBossText,
	GuildLvText,
	AlchemyUIText,
	CounterAttackUIText,
	ReImageText,
	TranscendenceUIText,
	ChallengeTowerUIText,
	TeamSkillText,
	RequestText,
	MAX,
}

/// <summary>
/// 지원 언어; the number is stored in PlayerPrefs and sent as LggCd. 1 is Japanese (TitleManager
/// shows the agreement popup only for it); the name is also an asset suffix.
/// </summary>
public enum SupportLanguage
{
	ko = 0,
	ENGLISH = 2,
	zh_cn,
	zh_tw,
	er,
	Max,
}

/// <summary>
/// Option window rows, in button order.
/// </summary>
public enum SystemOption
{
	BgmSound,
	EffSound,
	LowSpecMode,
	SocialSDK,
}

/// <summary>
/// TextData.TimeText keys of the day, hour and minute units.
/// </summary>
public enum TimeName
{
	DAY = 8,
	HOUR = 9,
	MINUTE = 10,
}

/// <summary>
/// TextData.TimeText key of the "left" suffix shown after a remaining time.
/// </summary>
public enum TIME_FORMAT_INDEX
{
	TOTALHOUR = 4,
}

/// <summary>
/// TextData.UnitUIText keys used by the equipment window (keys no other screen reads).
/// </summary>
public enum UnitUIInfo
{
	LEVEL = 5,
	EVOLUTION = 17,
	COMBINE = 27,
	EVOLUTION_EQUIP = 28,
	NOT_EVOLUTION_MAIN = 30,
	NOT_EVOLUTION_SUB = 31,
}

/// <summary>
/// TextData.PopUpText keys (keys no other screen reads).
/// </summary>
public enum PopText
{
	GIVE_REWARD = 5,
}

public enum PopupTextIndex
{
	GACHA_10_DIAMOND_CHK = 16,
	MONEV4_PRE_AVEVTCHK = 18,
}

/// <summary>
/// TextData.UserPointText keys; they follow MoneyType.
/// </summary>
public enum UserPointKind
{
	Gold = MoneyType.Gold,
}

/// <summary>
/// TextData.RaidText keys (int keys of a dictionary; a key no other screen reads).
/// </summary>
public static class RaidStringType
{
	public const int THREEBATTLE_OVERTIME_MESSAGE = 23;
}

/// <summary>
/// TextData.Unit_AniName indexes: 1 "Idle", 7 "Victory".
/// </summary>
public enum Unit_Ani
{
	IDLE_RTTON = 1,
	RESTRICT = 7,
}

/// <summary>
/// CommonIcon_{n} sprite numbers: 11 and 12 are the diamond and gold icons of
/// TextData.OriUserPointSpriteName; the sale marks take their own numbers.
/// </summary>
public enum CommonIconIndex
{
	DIAMOND = 11,
	GOLD = 12,
	GOLD_10_SALE = 150,
	CRYSTAL_SALE = 151,
}

/// <summary>
/// ButtonText_{n} sprite numbers.
/// </summary>
public enum ButtonTextIndex
{
	ONE_REGACHA = 190,
	TEN_REGACHA = 191,
}

public enum ButtonTextureIndex
{
	COMBINE = 192,
	BUILDING = 193,
}

public enum CmdType
{
	go = 194,
	Reset = 195,
}

/// <summary>
/// RankBattle_{n} sprite numbers: league emblems, then rank letters; RANKNum_B + n gives the
/// n-th number sprite of that letter.
/// </summary>
public enum RankBattle
{
	AnimBase_01,
	AnimGray_01,
	AnimGray_02,
	AnimBronze_01,
	AnimSilver_01,
	AnimGold_01,
	RANKNum_B = 10,
	RANKNum_C = 20,
	RANKNum_D = 30,
	RANKNum_E = 40,
	RANKNum_F = 50,
}

/// <summary>
/// Board reward kinds and the layout of UnitBoardMain's good/bad info pairs.
/// </summary>
public enum BrdRewardTag
{
	Good = 1,
	Bad = 2,
}

public enum BrdRewardIdx
{
	Date,
	Index,
}

/// <summary>
/// Trade event reset period. One_Day to One_Month read TranscendenceUIText[10 + value]; the period
/// and yearly kinds both use 14, the key after them.
/// </summary>
public enum TradeEventInitKind
{
	Event_Period,
	One_Day,
	One_Week,
	One_Month,
	One_Year,
}

/// <summary>
/// Tap skill rows by their table TapIdx (1 to 3); UI_TapMain shows those below MaxTapNum. A tap on a
/// monster deals TapDmg, one on a hero heals TapHeal; TapSpSkill's level is the special skill's.
/// </summary>
public enum TapType
{
	TapDmg = 1,
	TapHeal,
	TapSpSkill,
	MaxTapNum,
}

/// <summary>
/// SendBuyCash's event index for a plain in-app purchase (CashShopUI sends 0).
/// </summary>
public enum CashBuyType
{
	InApp = 0,
}

public enum ConnectMissionState
{
	None,
}

/// <summary>
/// Server result codes of a stage request post.
/// </summary>
public enum RequestResultState
{
	SameTypeItemRequest = 1,
	SameWorldItemRequest = 2,
}

/// <summary>
/// Post table keys whose text is filled from the mail's data.
/// </summary>
public enum PostTableIndexKey
{
	GuildLeaderMissionReward = 1,
	GuildTerritoryMissionReward = 2,
}

/// <summary>
/// Daily event mission code of the VIP ticket mission.
/// </summary>
public enum MissionDailyEvent
{
	VipTicket = 1,
}

/// <summary>
/// Level/event package ids (buyItIdx); LevelPackageManager's comments give 5 and 6. UI_InfoType
/// LevelPackage081 opens PACK_Base and each later id the next screen.
/// </summary>
public enum SEB_LevelPackageAll
{
	PACK_Base = 1,
	PACK_BirthMonthPackage = 2,
	PACK_BirthMonthPackage2 = 3,
	PACK_BirthMonthPackage13 = 4,
	PACK_Holloween1 = 5,
	PACK_BirthHolloween = 6,
	PACK_BirthValentine = 7,
	PACK_BirthWhiteday = 8,
	PACK_BirthWhiteday3 = 9,
	PACK_BirthGreenday = 10,
	PACK_BirthEasterDay = 11,
}

/// <summary>
/// User icon border index (0 = none).
/// </summary>
public enum UserItemBorder
{
	None,
}

/// <summary>
/// Table id of the tutorial's sapphire item.
/// </summary>
public enum MonsterType
{
	ft18_ChangeSapphireGrade = 18,
}
