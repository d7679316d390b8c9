/// <summary>
/// 튜토리얼 완료 비트 in UserMain.m_TtlFlg (the server's TtlFlg). Bits 19 and 22 are the ones
/// UI_TapMain and RealRaidMainUI send by number; bit 1 (2) is the GOLD_BUY tutorial and bit 17 the
/// hero choice that LobbyManager reads.
/// </summary>
public enum TutoBitFlag
{
	TUTO_DRAWITEM_FREE = 1 << 0,
	TUTO_GOGS_FREE = 1 << 1,
	TUTO_MONPMT_FREE = 1 << 2,
	TUTO_FIRSTEQUIUP = 1 << 3,
	TUTO_FIRSTEQUIREF = 1 << 4,
	TUTO_FIRST_UNIT_EVOLUTION = 1 << 5,
	TUTO_SPCDGNGGE = 1 << 6,
	TUTO_MISSION_897 = 1 << 7,
	TUTO_MISSION_1025 = 1 << 8,
	TUTO_FIRST_NICK_CHANGE = 1 << 9,
	TUTO_FIRST_JOIN_GUILD = 1 << 10,
	TUTO_CHOICE_MONLST = 1 << 17,
	TUTO_FIRST_TAB_UI = 1 << 19,
	TUTO_FIRST_PVP_ENTER = 1 << 21,
	TUTO_FIRST_RAID_ENTER = 1 << 22,
}

/// <summary>
/// First-visit bits sent with NetManager.Send_SetTabUI (same int as TutoBitFlag).
/// </summary>
public static class VisitFlag
{
	public const int TTL_PVP_DUNGEON = (int)TutoBitFlag.TUTO_FIRST_PVP_ENTER;
}

/// <summary>
/// 튜토리얼 단계 종류 (tutorial table column Kind)
/// </summary>
public enum TutoKind
{
	NONE,
	TALK_TUTO,
	TOUCH_BTN,
	TUTO_DELAY,
	TUTO_DELAY_TOUCH,
	ARROW_DELAY,
	TUTO_END,
	TUTO_STARTPOINT,
	TUTO_RESERVATION,
	TOUCH_SHILED_SEC,
	TUTO_NEXTSTART_RESERVATION,
}

/// <summary>
/// Tutorial button ids (TutoManager.BtnAdd) of the lobby menu: the bottom menu buttons start at 6
/// (LobbyBotUIControl) and the dungeon gates at 17 (UI_DungeonMain).
/// </summary>
public static class TutoBtnKind
{
	public const int MENU_1_SecondBtn = 7;
	public const int MENU_1_ThirdBtn = 8;
	public const int MENU_1_FourthBtn = 9;
	public const int MENU_1_FifthBtn = 10;
	public const int MENU_2_Gate = 17;
}

/// <summary>
/// Tutorial button ids of the top bar; picked from ids no other screen registers.
/// </summary>
public static class TutorialOpenType
{
	public const int To_MenuBack = 81;
	public const int To_Menu_GoldShop = 82;
	public const int To_TopMenu = 83;
}

/// <summary>
/// Tutorial button ids of the tribe free-company screen; picked from unused ids beside its 46, 51
/// and 52.
/// </summary>
public static class TutoIndex
{
	public const int TRIBE_FREECMY_AUTO_START = 47;
	public const int TRIBE_FREECMY_NEXT = 48;
}

/// <summary>
/// Tutorial button id of the guild encourage button (an unused id).
/// </summary>
public static class eTUTORIAL_POPUP_ID
{
	public const int GUILD_ENCOURAGE = 58;
}

/// <summary>
/// Tutorial button ids named after their step number.
/// </summary>
public enum TutoProgress
{
	tp64_GuildWarSetting = 64,
	tp70_CreateSapphire = 70,
}

/// <summary>
/// Tutorial button ids of the gacha screen (unused ids).
/// </summary>
public enum C_TUTOSTEP
{
	GACHA = 53,
	GACHAOK = 54,
}

/// <summary>
/// Tutorial story keys: the member name is the key passed to TutoStoryStartCheck.
/// </summary>
public enum Con_Tuto
{
	FIRST_PVP_ENTER,
}

/// <summary>
/// First-time-experience ids sent with ThirdPartyManager.sendFirstTimeExperience. The code sends
/// 10 + stage number, 26, 33, 47 to 50 and 60 + hero-choice step by number; these take free ids.
/// </summary>
public enum ThirdPartyTimeLog
{
	FIRST_TIME_BOSS_RAID = 27,
	FIRST_TIME_ELBA = 28,
}

public enum FirstTimeType
{
	FIrSTGEAR = 29,
}

/// <summary>
/// Nonzero: 0 means "send nothing" to UI_NormalStgEnterSetParty.
/// </summary>
public enum FirstTimeExperienceType
{
	CloseDaily = 34,
	CloseEquip = 35,
	CloseTimetower = 36,
}

public static class AppsFlyerEvent
{
	/// <summary>
	/// Step 8 of the hero choice, which SetMemberMonUI sends as 60 + step.
	/// </summary>
	public const int Tutorial_Step_8 = 68;
}

/// <summary>
/// Tutorial button id of the stage extra (star) reward button (an unused id).
/// </summary>
public static class eTutoMode
{
	public const int StarRewardBtn = 84;
}
