/*
 * Holds the game's shared text: fixed resource and sprite name formats, lookup arrays read by
 * position, and dozens of numbered dictionaries of localized strings. InitTextData empties the
 * dictionaries and rebuilds the sprite name table. LoadTextData then fills them from a JSON list,
 * splitting each entry's index into a table number in the high bits and a key in the low 10 bits.
 * Story, subtitle and cartoon texts are read from local files on demand instead. Most helpers
 * build their result in one static StringBuilder that each call resets, so a result must become a
 * string before the next helper runs, and calls must stay on one thread.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using MiniJSON;

/// <summary>
/// Every member is static and the constructor is empty, so the class works as one global store
/// shared by all callers.
/// </summary>
public class TextData {
    public TextData() {
    }

    public static string HERO = "Hero";
    public static string MONSTER = "Monster";
    public static string BREAKER = "Breaker";
    public static string GROUND = "ground";
    public static string DROPITEM = "DropItem";
    public static string ZeroText = "0";
    public static string NullText = "null";
    public static char UnderLine = '_';
    public static string DefaultLayer = "Default";
    public static string GUILayer = "GUI";
    public static string FocusLayer = "Focus";
    public static string Shadow = "Shadow";
    public static string Damage_Eff = "Damage_Eff";
    /// <summary>
    /// Takes three values; 3, 10 and 30 give "3/10 (30%)".
    /// </summary>
    public static string loadingPercent = "{0}/{1} ({2}%)";
    public static string Loading = "Loading";
    public static string Minus = "-";
    public static string MAXStr = "MAX";
    public static string ResetTimeText = "00:00:00";
    public static string NewLine = "\n";
    public static string DropAni = "Drop";
    /// <summary>
    /// Takes two values joined by underscores; 2 and 1 give "Tsk_2_1".
    /// </summary>
    public static string TeamSkillIconText = "Tsk_{0}_{1}";
    /// <summary>
    /// Each ASC_ field holds the single character whose ASCII code its name carries: 92 is a
    /// backslash, 60 and 62 are the angle brackets, and 110 is the letter n.
    /// </summary>
    public static string ASC_92 = "\\";
    public static string ASC_60 = "<";
    public static string ASC_62 = ">";
    public static string ASC_110 = "n";
    public static string X_Num = "X{0}";
    public static string OverName = "..";
    public static string G_LvPoint = "G.Lv Point : {0}";
    /// <summary>
    /// Takes five values, three joined by dots before the tilde and two after it, followed by the
    /// literal (GMT) suffix.
    /// </summary>
    public static string PackageDayFormat = "{0}.{1}.{2}~{3}.{4}(GMT)";
    public static string PackageIconFormat = "PackageIcon_{0}";
    /// <summary>
    /// Names of Unity's standard mouse input axes.
    /// </summary>
    public static string MouseX = "Mouse X";
    public static string MouseY = "Mouse Y";

    /// <summary>
    /// Each of these dictionaries is one text table. LoadTextData fills it with keys taken from the
    /// low 10 bits of each entry's index, so keys run from 0 to 1023, and InitTextData empties it.
    /// </summary>
    public static Dictionary<int, string> TimeText = new Dictionary<int, string>();
    public static Dictionary<int, string> PopUpText = new Dictionary<int, string>();
    public static Dictionary<int, string> GlovalText = new Dictionary<int, string>();
    public static Dictionary<int, string> UnitUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> JobTypeText = new Dictionary<int, string>();
    public static Dictionary<int, string> EquipTypeText = new Dictionary<int, string>();
    public static Dictionary<int, string> UnitUpgradeName = new Dictionary<int, string>();
    public static Dictionary<int, string> EquipGradeName = new Dictionary<int, string>();
    public static Dictionary<int, string> StatTypeText = new Dictionary<int, string>();
    public static Dictionary<int, string> StageUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> NewStageUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> RankBattleUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> InGameText = new Dictionary<int, string>();
    public static Dictionary<int, string> UserPointText = new Dictionary<int,string>();
    public static Dictionary<int,string> TitleText = new Dictionary<int,string>();
    public static Dictionary<int,string> InventoryText = new Dictionary<int,string>();
    public static Dictionary<int, string> UserInfoText = new Dictionary<int,string>();
    public static Dictionary<int, string> ElbaText = new Dictionary<int,string>();
    public static Dictionary<int, string> PostUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> ForgeUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> GachaUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> NewGachaUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> GachaUIReplaceKeyword = new Dictionary<int, string>();
    public static Dictionary<int, string> ChargeUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> ShopUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> KeepOutText = new Dictionary<int, string>();
    public static Dictionary<int, string> TownText = new Dictionary<int, string>();
    public static Dictionary<int, string> ChattingUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> NotificationText = new Dictionary<int, string>();
    public static Dictionary<int, string> CashShopText = new Dictionary<int, string>();
    public static Dictionary<int, string> ShopTypeText = new Dictionary<int, string>();
    public static Dictionary<int, string> EventUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> UserPointInfoText = new Dictionary<int, string>();
    public static Dictionary<int, string> FreeCompanyText = new Dictionary<int, string>();
    public static Dictionary<int, string> ServerStatusText = new Dictionary<int, string>();
    public static Dictionary<int, string> GuildUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> BroUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> TipText = new Dictionary<int, string>();
    public static Dictionary<int, string> NewTipText = new Dictionary<int, string>();
    public static Dictionary<int, string> PolishingUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> UIInfoText = new Dictionary<int, string>();
    public static Dictionary<int, string> UnitIInfoText = new Dictionary<int, string>();
    public static Dictionary<int, string> RaidText = new Dictionary<int, string>();
    public static Dictionary<int, string> ChattingText = new Dictionary<int, string>();
    public static Dictionary<int, string> LanguageText = new Dictionary<int, string>();
    public static Dictionary<int, string> ClickLobbyText = new Dictionary<int, string>();
    public static Dictionary<int, string> ClickStoryText = new Dictionary<int, string>();
    public static Dictionary<int, string> ClickDungeonText = new Dictionary<int, string>();
    public static Dictionary<int, string> ClickGachaText = new Dictionary<int, string>();
    public static Dictionary<int, string> SkinText = new Dictionary<int, string>();
    public static Dictionary<int, string> GuildBuffText = new Dictionary<int, string>();
    public static Dictionary<int, string> LoadingText = new Dictionary<int, string>();
    public static Dictionary<int, string> SocialText = new Dictionary<int, string>();
    public static Dictionary<int, string> TribeTypeText = new Dictionary<int, string>();
    public static Dictionary<int, string> WorldBossText = new Dictionary<int,string>();
    public static Dictionary<int, string> GuildLvText = new Dictionary<int,string>();
    public static Dictionary<int, string> AlchemyUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> CounterAttackUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> TranscendenceUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> ChallengeTowerUIText = new Dictionary<int, string>();
    public static Dictionary<int, string> TeamSkillText = new Dictionary<int, string>();
    public static Dictionary<int, string> RequestText = new Dictionary<int, string>();
    public static Dictionary<int, string> ReImageText = new Dictionary<int, string>();
    /// <summary>
    /// WorldStoryText, HeroStoryText and MovieSmiText are not filled by LoadTextData. Their getters
    /// load them from local files on first use, keyed by the full IDX value. Once InitTextData
    /// clears them, the next getter call reloads them.
    /// </summary>
    public static Dictionary<int, string> WorldStoryText = new Dictionary<int, string>();
    public static Dictionary<int, string> HeroStoryText = new Dictionary<int, string>();
    public static Dictionary<int, string> MovieSmiText = new Dictionary<int, string>();
    /// <summary>
    /// Holds one world at a time: get_CartoonStroy clears it and refills it with keys from the low
    /// 7 bits of each IDX, so keys run from 0 to 127.
    /// </summary>
    public static Dictionary<int, string> CartoonText = new Dictionary<int, string>();

    /// <summary>
    /// Scratch buffer for the helpers below. Each helper sets Length to 0 before writing, which
    /// erases whatever the previous caller left, so a string must be taken with ToString before
    /// another helper runs. Arguments are evaluated before the reset, so passing one helper's
    /// result as another helper's argument still works.
    /// </summary>
    public static StringBuilder commonStringBuilder = new StringBuilder(32);

    /// <summary>
    /// Korean push-consent notice. The three placeholders take year, month and day, and the base
    /// ends mid-sentence with a trailing space that PushAgreeOk or PushAgreeNo can complete.
    /// </summary>
    public static string PushAgreeBase = "{0}년 {1}월 {2}일\n[가디언 소울]푸시 알림 수신 동의 ";
    public static string PushAgreeOk = "처리되었습니다.";
    public static string PushAgreeNo = "거부되었습니다.";

    public static string CashWarning = "구매 후 7일이 경과되었거나 우편함에서 상품 수령,\n혹은 사용 시 청약철회가 불가능한 상품입니다.";

    public static string GDPR_AgreeKey = "GDPR_AgreeKey";

    public static string[] GDPR_Text = { "Privacy policy(GDPR)" };
    /// <summary>
    /// Lowercase two-letter codes that check_EU looks for as substrings of a caller's code, not as
    /// whole-string matches.
    /// </summary>
    public static string[] EU_Country = { "gr", "nl", "dk", "de", "lv", "ro", "lu", "lt", "mt", "be", "se", "es", "sk", "si", "ie", "ee", "gd", "at", "it", "cz", "hr", "cy", "pt", "pl", "fr", "fi", "hu", "is", "li", "no", "bg" };
    public static string GDPR_LearnMoreURL = "http://gdprinfo.example:33364/GdprServer/aosdesc.html";

    public static string[] UnitSkillInfoKey = { "%d", "%v1", "%v2", "%v3", "%s", "%tv1", "%c" };

    /// <summary>
    /// Wraps text in a Unity rich-text color tag through ColorText; Red("5") gives
    /// "&lt;color=#ff0000ff&gt;5&lt;/color&gt;". The result is a new string taken from the shared
    /// builder, so it stays valid after later calls.
    /// </summary>
    public static string Red(string _text) {
        return ColorText(RedColor, _text);
    }

    public static string Yellow(string _text) {
        return ColorText(YellowColor, _text);
    }

    public static string Green(string _text) {
        return ColorText(GreenColor, _text);
    }

    public static string Blue(string _text) {
        return ColorText(BlueColor, _text);
    }

    public static string UI_Green(string _text) {
        return ColorText(UI_GreenColor, _text);
    }

    public static string UI_Yellow(string _text) {
        return ColorText(UI_YellowColor, _text);
    }

    public static string UI_Gray(string _text) {
        return ColorText(UI_GrayColor, _text);
    }

    public static string UI_Red(string _text) {
        return ColorText(UI_RedColor, _text);
    }

    public static string UI_Red2(string _text) {
        return ColorText(UI_Red2Color, _text);
    }

    public static string UI_Orange(string _text) {
        return ColorText(UI_OrangeColor, _text);
    }

    /// <summary>
    /// Merges downloaded text into the existing dictionaries: a key already present is overwritten
    /// and all other keys stay, since nothing is cleared first. Call InitTextData beforehand to
    /// start from empty.
    /// </summary>
    public static void addDownLoadText(string _text) {
        LoadTextData(_text);
    }

    /// <summary>
    /// Composite format strings chosen by position, so callers depend on each index. For example,
    /// index 21, "{0}\n\n{1}", joins two texts with a blank line in checkUserNickStr. New entries
    /// belong at the end, because inserting one shifts every later index. D2 pads an integer to two
    /// digits (7 gives 07), and F1 keeps one decimal place.
    /// </summary>
    public static string[] StatInfoText = {
        "{0} {1}",
        "(+{0})",
        "{0} (Lv.{1})",
        "{0}%",
        "+{0}",
        "-{0}",
        "x{0}",
        "{0}{1}",
        "{0} : {1}",
        "{0} / {1}",
        "{0} - {1}",
        "{0}/{1}",
        "{0}:{1}",
        "{0:0#} : {1:0#}",
        "{0}(+{1})",
        "{0}_{1}",
        "Lv.{0}",
        "{0}. {1}",
        "{0}  ~  {1}",
        "{0:D2}:{1:D2}:{2:D2}",
        "{0}\n{1}",
        "{0}\n\n{1}",
        "({0})",
        "({0}%)",
        "{0} <size=24>({1})</size>",
        "{0}~{1}",
        "{0:F1}",
        "{0}% <size=24>({1}%)</size>",
        "{0:D2}:{1:D2}",
        "{0:D2} : {1:D2}",
        "{0}{1}{2}",
        "{0} ~ {1}",
        "V{0}",
        "{0} :  <color=#fff58900>{1}</color>",
        "{0} :  <color=#fff58900>{1} ({2:D2} : {3:D2})</color>",
        "({0}/{1})",
        "({0} {1})",
        "{0:F1} {1:F1}",
        "(+{0:F1})",
        "{0:D2}",
        "{0:F1}%",
        "{0}:",
        "{0} <color=#fff83500>x{1}</color>",
        "{0} {1:F2}",
        "{0}_{1}_{2}",
        "+{0}%",
        "*{0}",
        "*{0}~*{1}",
        "{0}~",
        "{0}<color=#ff0000> (-{1})</color>",
        "{0}<color=#00c2fc> (+{1})</color>",
        "{0} : {1}\n",
        "<color=#ff0000>{0}</color>",
        "<color=#ffffff>{0}</color>",
        "{0} / {1} / {2}",
        "{0}({1})",
        "<color=#ffff00>{0}</color>"
    };

    /// <summary>
    /// One hundred slots read by number. InitTextData copies the 27 base names into slots 0 to 26
    /// and sets slots 44, 67, 72, 78 and 79. Every other slot keeps whatever it held, which is null
    /// at start.
    /// </summary>
    public static string[] UserPointSpriteName = new string[100];

    /// <summary>
    /// Base names copied into UserPointSpriteName by position, so the trailing unlabeled entry is
    /// slot 26, and many slots share the same ticket icon. The copy loop in InitTextData throws if
    /// this array ever holds more than 100 entries.
    /// </summary>
    public static string[] OriUserPointSpriteName = {
        "CommonIcon_65",     // 0
        "CommonIcon_10",	// 1
		"CommonIcon_11",	// 2
		"CommonIcon_12",	// 3
		"CommonIcon_25",	// 4
		"CommonIcon_SvCo",	// 5
		"CommonIcon_BlkCo",	// 6
		"CommonIcon_RedCo",			// 7
		"CommonIcon_27",	// 8
		"CommonIcon_Tickets",	// 9

		"CommonIcon_Tickets",	// 10
		"CommonIcon_Tickets",	// 11
		"CommonIcon_Tickets",		// 12
		"CommonIcon_Tickets",    // 13
		"CommonIcon_104",			// 14
		"CommonIcon_105",			// 15
		"CommonIcon_Tickets",		// 16
		"CommonIcon_Tickets",		// 17
		"CommonIcon_Tickets",		// 18
		"CommonIcon_Tickets",		// 19

		"CommonIcon_Tickets",    // 20
		"CommonIcon_Tickets",	// 21
		"CommonIcon_Tickets",		// 22
		"CommonIcon_102",		// 23
		"CommonIcon_103",		// 24
		"Gachya_07",		// 25
		"CommonIcon_Tickets"
    };

    public static string WinTextImg = "WinTextImg";
    public static string LoseTextImg = "LoseTextImg";

    /// <summary>
    /// Numeric format for time parts: 5.ToString("D2") gives "05".
    /// </summary>
    public static string TimeNumFormat = "D2";
    /// <summary>
    /// Joins three already formatted parts with colons. TimeInfoTextDay takes five values and
    /// writes the first two together, followed by a double space.
    /// </summary>
    public static string TimeInfoText = "{0}:{1}:{2}";
    public static string TimeInfoTextDay = "{0}{1}  {2}:{3}:{4}";
    public static string Lobby_Sprite = "Lobby_{0}";
    public static string LobbyBorderSprite = "Lobby_12";
    public static string UnitBorderSprite = "Lobby_13";
    public static string UserThumbnailSprite = "Lobby_16_{0}";
    public static string _on = "_on";
    public static string _off = "_off";
    /// <summary>
    /// Filled by LobbyBtnTextImg with a button number and the _on or _off suffix.
    /// </summary>
    public static string LobbyBtnTextNameForm = "Lobby_{0}{1}";

    public static string FXSoundKey = "FXOn";
    public static string BGSoundkey = "BGOn";
    public static string EveryPlaykey = "EPOn";
    public static string ChatTranslatekey = "CTOn";
    public static string SkillCameraKey = "SkillCameraKey";
    public static string BuyCashEventKey = "BCEvt";

    public static string CountSpForm = "BattleCount_{0}";

    public static string SkillAreaPath = "Effect/UnitSkill/RealRaidSkill/SkillArea";
    public static string SkillAreaCircle = "SkillAreaCircle";
    public static string SkillAreaRect = "SkillAreaRect";

    /// <summary>
    /// Ready effect paths come in a normal and a low variant; ReadyEffectPath picks one by its
    /// flag.
    /// </summary>
    public static string ReadyEffectPathForm = "Effect/Ready/{0}";
    public static string ReadyLowEffectPathForm = "Effect/Ready_Low/{0}";
    public static string UIEffectPathForm = "Effect/UI/{0}";
    public static string XMasDecoPathForm = "Effect/XMas/{0}";
    /// <summary>
    /// The normal and critical forms append _N or _C to the name. HitEffectForm adds no suffix and
    /// is used for names outside DamageHitEffectName.
    /// </summary>
    public static string NorHitEffectForm = "Effect/Damage/{0}_N";
    public static string CriHitEffectForm = "Effect/Damage/{0}_C";
    public static string HitEffectForm = "Effect/Damage/{0}";

    /// <summary>
    /// The three names that have separate normal and critical variants. Index 0 is also the default
    /// when HitEffectPath gets no name.
    /// </summary>
    private static string[] DamageHitEffectName = { "Hit", "Bow", "Magic" };

    public static string BurnExplosionPath = "Effect/Damage/BurnExplosion";
    public static string StateEffectPathForm = "Effect/Status/{0}";

    /// <summary>
    /// Indexed by the integer value of SkillCommandType. A null or empty entry means that command
    /// has no status effect, and StateEffectPath returns null for it. Several commands share one
    /// effect name. Every entry's position matters, so entries must not be inserted or removed in
    /// the middle.
    /// </summary>
    public static string[] StateEffectName = { null, string.Empty, "3_Poison", string.Empty, string.Empty, string.Empty, "buff_04", "buff_04", "buff_04", "buff_04_1", "buff_04", "buff_04_1", "buff_02", "buff_02_1", "buff_03", "buff_00", "buff_00_1", "buff_01", "buff_01_1", "4_Stun", "8_Silence", "17_Bind", string.Empty, "blindness", string.Empty, string.Empty, "Debuff_Fear", string.Empty, "6_Provocation", "betrayal", string.Empty, "13_Transformation", "protective_00", "protective_01", "protective_02", "protective_03", "protective_04", "protective_07", "1_Heal", "1_Dot_Heal", "2_Revival", "1_Heal", string.Empty, "blood_Heal", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "15_BerserkBase", string.Empty, string.Empty, "16_Teleport", "buff_00", "buff_02", string.Empty, "56_meddling", "57_absorb_buff", string.Empty, string.Empty, string.Empty, "Summon", string.Empty, string.Empty, string.Empty, "buff_penetration_00", "buff_penetration_01", "67_reflect_buff", string.Empty, "buff_00", string.Empty, "buff_00", string.Empty, "buff_00_1", string.Empty, "Ice_Debuff", "1_Heal_1", string.Empty, "Napshiloan_Summon", "Clean", string.Empty, "Summon", "skull", "Share_Damege_Shild", string.Empty, "Giant", string.Empty, "buff_00_1", "buff_04_1", "buff_01", "buff_01", "Death_effect", "0_Tombstone", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Asura_Shild", string.Empty, "13_Transformation_1", string.Empty, "buff_01_1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "buff_04", string.Empty, string.Empty, "buff_02_1", string.Empty, "3_Poison", string.Empty, "4_Stun", "buff_01", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "buff_00", "Ice_Debuff", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Summon", string.Empty, "protective_02", string.Empty, "protective_08", string.Empty, "ChargeApDmg" };

    public static string EtcEffectPathForm = "Effect/Etc/{0}";
    public static string BuffEffectPathForm = "Effect/BuffEffect/{0}";

    public static string ItemGradeSpNameForm = "Item_0{0}";

    /// <summary>
    /// Animation names read by position. Null and empty entries occur, and Idle appears at three
    /// positions, so several indexes lead to the same name.
    /// </summary>
    public static string[] Unit_AniName = { null, "Idle", "Appearance", "Atk1", "Hit", "Die", "Run", "Victory", "KnockDown", "Atk2", null, "Move", "Skill1", "Atk_Skill1", "Atk_Skill2", "Atk_Skill3", "Atk_Skill4", "Atk_Skill5", "Atk_Skill6", "NAtkWide", "DieIng", "Revival", "Idle", "Idle", "Attach", "NoTouchDie", string.Empty };
    public static string UnitLHandBoneName = "Bip001 L Hand";
    public static string UnitRHandBoneName = "Bip001 R Hand";
    public static string UnitSwordBoneName = "Effect_Sword";
    public static string UnitHeadEBoneName = "Head_E";

    public static string ShaderBase = "MatCap Textured Add";
    public static string ShaderUndying = "Undying";
    public static string ShaderSkill = "Basic Outline";
    public static string Shader_Emission_UV_ani_alpha = "_Emission_UV_ani_alpha";
    public static string UnitMainText = "_MainTex";
    public static string UnitTexChangeName = "_MatCap";
    public static string UnitTexBaseName = "Shaders/Shader_Map";
    public static string UnitTexRageName = "Shaders/Shader_Rage";
    public static string UnitTexMonsterName = "Shaders/Shader_Map_ENEMY";
    public static string UnitTexZhonyaName = "Shaders/Shader_GoldMetal";
    public static string UnitMatRockName = "Shaders/RockMaterial";
    public static string UnitTexMonSelName = "Shaders/Shader_Map_ENEMY_02";
    public static string AsuraTexName = "Shaders/Boss_Asura";

    public static string BoxTexName = "Effect/UI/Ani/Box/Tex/Tresure_Box_0";

    public static string UnitDecoMatName = "Shaders/ch_decal_00";
    public static string UnitSelectMatName = "Shaders/ch_decal_select";

    public static string Unit_1 = "Unit_1";
    public static string Unit_2 = "Unit_2";
    public static string UnitMatPathFormat = "UnitMat";
    public static string UnitNullMatPathFormat = "UnitNoneMat";
    public static string EquipPathFormat = "Equip";
    public static string EquipMatPathFormat = "EquipMat";
    public static string EtcItPathFormat = "EtcItem";

    public static string UnitNameAsset = "UnitName_{0}";
    public static string BossIconAsset = "BossUnit";

    public static string SkillPathFormat = "Skill/SK_{0}";
    public static string LoadingPathFromat = "Loading/{0}/L_{1}";
    public static string WorldBackPathFromat = "WorldMapBack/WMB_{0}";
    public static string CartoonBackPathFormat = "CartoonStory/CartoonStory_{0}";
    public static string LevelPackagePathFormat = "Event/LevelPackage_{0}";


    /// <summary>
    /// Format kept between TextureAssetPath calls. A MoneyType with no case in that switch reuses
    /// whatever format the previous call stored. Before any call it holds nothing, so nothing is
    /// appended.
    /// </summary>
    public static string TextureAssetStr = string.Empty;

    public static string ButtonText = "ButtonText_{0}";
    public static string NetDungeon = "NetDungeon_{0}";
    public static string ButtonText_on = "ButtonText_on";
    public static string ButtonText_off = "ButtonText_off";
    public static string ButtonText_On = "ButtonText_{0}_on";
    public static string ButtonText_Off = "ButtonText_{0}_off";
    public static string ButtonText_StageE_Off = "ButtonText_StageE{0}_off";
    public static string ButtonText_JobTypeOn = "ButtonText_JobType{0}_on";
    public static string ImageText = "ImageText_{0}";
    public static string CommonIcon = "CommonIcon_{0}";
    public static string LobbyShop = "LobbyShop_{0}";
    public static string StateText = "StateText_{0}";
    public static string Storymode = "Storymode_{0}";
    /// <summary>
    /// Storymode_{n} numbers of the stage back images (not cleared, cleared, elite) and outlines
    /// (plain numbers: 3 and 4 are the boss outlines Item_CtAtkStg names).
    /// </summary>
    public static int StoryBGM_S_N = 0;
    public static int StoryBGM_C_N = 1;
    public static int StoryBGM_E_N = 2;
    public static int StoryOutLine_S_S = 5;
    public static int StoryOutLine_C_S = 6;
    public static int StoryOutLine_CE_S = 7;
    public static int StoryOutLine_WB = 8;

    /// <summary>
    /// ButtonText_{n} numbers: the star reward button text, active and disabled.
    /// </summary>
    public enum eButtonText {
        GetStarReward = 24,
        GetStarReward_Dis = 25,
    }

    /// <summary>
    /// CommonIcon_{n} numbers: rank n is No1 + n - 1 (42 + rank, as the rank lists use).
    /// </summary>
    public enum eCommonIcon {
        No1 = 43,
        ArrowUp = 160,
        ArrowDown = 161,
    }
    public static string RankBattle = "RankBattle_{0}";

    public static string CommonBG = "CommonBG_{0}";
    public static string CommonButton = "CommonButton_{0}";
    public static string Renewal_CommonButton = "renewal_CommonButton_{0}";
    public static string CommonButtonOn = "CommonButton_{0}_on";
    public static string CommonButtonOff = "CommonButton_{0}_off";

    public static string Star = "Star_{0}";
    public static string Hero_nametag = "Hero_nametag_{0}";
    public static string Hero_thumbnail = "Hero_thumbnail_{0}";
    public static string Hero_viewBG = "Hero_viewBG_{0}";

    public static string PlusNum = "PlusNum_{0}";

    public static string Item = "Item_{0}";
    public static string ItemBack = "Item_{0}_back";
    public static string Item_Piece = "Item_Piece_{0}";
    public static string TapIDX = "Tap_{0}";
    public static string TapSkill = "TapSkill{0}";

    /// <summary>
    /// Has a literal zero before the placeholder: 4 gives "Lab_Bg_04".
    /// </summary>
    public static string TownImg = "Lab_Bg_0{0}";

    public static string CommonButton_nOn = "CommonButton_nOn";
    public static string CommonButton_nOff = "CommonButton_nOff";
    public static string CommonButton_eOn = "CommonButton_eOn";
    public static string CommonButton_eOff = "CommonButton_eOff";
    public static string CommonButton_Disable = "CommonButton_Disable";
    public static string CommonButton_02_off = "CommonButton_02_off";
    public static string CommonButton_02_on = "CommonButton_02_on";

    public static string ButtonText_sort_on = "ButtonText_sort{0}_on";
    public static string ButtonText_sort_off = "ButtonText_sort{0}_off";

    public static string CommonBG_sorting = "CommonBG_sorting_{0}";
    public static string ButtonText_Inven_on = "ButtonText_Inven{0}_on";
    public static string ButtonText_Inven_off = "ButtonText_Inven{0}_off";
    public static string DungeonMain = "DungeonMain_{0}";
    public static string DungeonMain_off = "DungeonMain_off";

    public static string DungeonMain_on = "DungeonMain_on";
    public static string Dungeon = "Dungeon_{0}";
    public static string CombieIcon = "PC_{0}";
    public static string OpenIcon = "OpenIcon_{0}";
    public static string EventText = "EventText_{0}";
    public static string EvtBanner = "EvtBanner_{0}";

    public static string HeroBoard_on = "Hero_board_{0}_on";
    public static string HeroBoard_off = "Hero_board_{0}_off";

    public static string Hero_thumbnail_Enemy = "Hero_thumbnail_Enemy";
    public static string Hero_thumbnail_EnemyBack = "Hero_thumbnail_EnemyBack";
    public static string JobTypeIcon = "JobType_{0}";
    public static string Hero_JobType = "Hero_JobType_{0}";
    public static string TribeIcon = "Tribe_{0}";
    public static string GuildBuffIcon = "GuildBuff_{0}";

    public static string CommonIcon_cursor01 = "CommonIcon_cursor01";

    public static string AlchemyBorder = "Item_floatstone_{0}";
    public static string AlchemyOptionIcon = "Alchemy_option_{0}";
    public static string AlchemySocket = "Socket_{0}";

    public static string AlchemyNotDataValue = "????";

    /// <summary>
    /// Order matters. getMissionReplaceIDX returns the position of the first marker found, and
    /// getMissionText switches on that position. %KdmIdx comes before %Idx, so a text holding both
    /// reports 3.
    /// </summary>
    public static string[] MissionReplaceText = { "%d", "%PmtRareNm", "%EquiGrdNm", "%KdmIdx", "%Idx", "%RkCls", "%f" };

    private static string specialStr = "[ㄱ-ㅎ~!@\\#$%^&*\\()\\=+|\\\\/:;?\"<>'\\u3130-\\u318f]";
    /// <summary>
    /// Rich-text color template: {0} takes hex digits without the leading #, and {1} takes the
    /// text.
    /// </summary>
    private static string ColorForm = "<color=#{0}>{1}</color>";
    private static string RedColor = "ff0000ff";
    private static string YellowColor = "ffff00ff";
    private static string GreenColor = "00ff00ff";
    private static string BlueColor = "0000ffff";
    private static string UI_GreenColor = "3ce600ff";
    private static string UI_YellowColor = "fff835";
    private static string UI_GrayColor = "635f5dff";
    private static string UI_RedColor = "c80000ff";
    private static string UI_Red2Color = "ff0000ff";
    private static string UI_OrangeColor = "ffbd0100";
    private static string UI_EliteColor = "ff9600";
    private static string UI_TribeColor = "dc64ff";

    /// <summary>
    /// Backs the debug property, which only reads and writes this field.
    /// </summary>
    public static bool m_debug = false;
    public static bool debug { get { return m_debug; } set { m_debug = value; } }

    /// <summary>
    /// Lowercases the code and returns true when any EU_Country entry occurs anywhere in it; null
    /// or empty returns false. Because it matches by substring, "fr-FR" becomes "fr-fr", which
    /// contains "fr", so whole-string equality is not required.
    /// </summary>
    public static bool check_EU(string _code) {
        if (string.IsNullOrEmpty(_code))
            return false;

        string code = _code.ToLower();

        for (int n = 0; n < EU_Country.Length; ++n) {
            if (code.Contains(EU_Country[n]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// LobbyBtnTextImg(3, true) gives "Lobby_3_on", and (3, false) gives "Lobby_3_off".
    /// </summary>
    public static string LobbyBtnTextImg(int btnType, bool _bOn) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(LobbyBtnTextNameForm, btnType, (_bOn ? _on : _off));

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// CountSpPath(2) gives "BattleCount_2".
    /// </summary>
    public static string CountSpPath(int _count) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(CountSpForm, _count);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// ReadyEffectPath(true, "Fx") gives "Effect/Ready_Low/Fx"; with false it gives
    /// "Effect/Ready/Fx".
    /// </summary>
    public static string ReadyEffectPath(bool _bLowMode, string _param) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_bLowMode ? ReadyLowEffectPathForm : ReadyEffectPathForm, _param);

        return commonStringBuilder.ToString();
    }

    public static string UIEffectPath(string _sName) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(UIEffectPathForm, _sName);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Uses string.Format rather than the shared builder, so the builder is left untouched; 3 gives
    /// "Effect/XMas/3".
    /// </summary>
    public static string XMasDecoPath(int _nNum) {
        return string.Format(XMasDecoPathForm, _nNum);
    }

    /// <summary>
    /// There are three cases. A null or empty name becomes Hit with the _N or _C suffix. Hit, Bow
    /// or Magic keep their name and get the suffix. Any other name gets the plain path, and bCri is
    /// ignored. So (true, "Bow") gives "Effect/Damage/Bow_C", (false, null) gives
    /// "Effect/Damage/Hit_N", and (true, "Fire") gives "Effect/Damage/Fire".
    /// </summary>
    public static string HitEffectPath(bool bCri, string _sName) {
        commonStringBuilder.Length = 0;
        if (string.IsNullOrEmpty(_sName)) {
            _sName = DamageHitEffectName[0];
            commonStringBuilder.AppendFormat(bCri ? CriHitEffectForm : NorHitEffectForm, _sName);
        } else if (_sName == DamageHitEffectName[0] || _sName == DamageHitEffectName[1] || _sName == DamageHitEffectName[2]) {
            commonStringBuilder.AppendFormat(bCri ? CriHitEffectForm : NorHitEffectForm, _sName);
        } else {
            commonStringBuilder.AppendFormat(HitEffectForm, _sName);
        }

        return commonStringBuilder.ToString();
    }

    public static string StateEffectPath(string _sName) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(StateEffectPathForm, _sName);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Looks up the effect name by the command's integer value. Values at or above
    /// SkillCommandType.MAX, and entries that are null or empty, return null, so callers must
    /// handle null. The bound comes from the enum rather than the array, so StateEffectName needs
    /// an entry for every value below MAX.
    /// </summary>
    public static string StateEffectPath(SkillCommandType _type) {
        if ((int)_type < (int)SkillCommandType.MAX) {
            if (string.IsNullOrEmpty(StateEffectName[(int)_type])) {
                return null;
            }

            commonStringBuilder.Length = 0;
            commonStringBuilder.AppendFormat(StateEffectPathForm, StateEffectName[(int)_type]);

            return commonStringBuilder.ToString();
        }

        return null;
    }

    public static string EtcEffectPath(string _param) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(EtcEffectPathForm, _param);

        return commonStringBuilder.ToString();
    }

    public static string BuffEffectPath(string _param) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(BuffEffectPathForm, _param);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// The form has a literal zero before the grade: 3 gives "Item_03", and 12 gives "Item_012".
    /// </summary>
    public static string ItemGradeSpName(int grade) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(ItemGradeSpNameForm, grade);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Maps a MoneyType to a fixed asset collection name. PmtMtr splits on _isEquip, and any type
    /// without a case returns null.
    /// </summary>
    public static string TexCollectionAssetName(MoneyType _type, bool _isEquip) {
        switch (_type) {
            case MoneyType.Unit_1:
                return TextData.Unit_1;
            case MoneyType.Unit_2:
                return TextData.Unit_2;
            case MoneyType.PmtMtr:
                if (_isEquip) {
                    return TextData.UnitMatPathFormat;
                } else {
                    return TextData.UnitNullMatPathFormat;
                }
            case MoneyType.Equip:
                return TextData.EquipPathFormat;
            case MoneyType.UpMtr:
                return TextData.EquipMatPathFormat;
            case MoneyType.EtcIt:
                return TextData.EtcItPathFormat;
        }

        return null;
    }

    /// <summary>
    /// The switch only chooses the format and stores it in TextureAssetStr; the table id is then
    /// formatted into it. SkTex with id 7 gives "Skill/SK_7". Birthday1st has no placeholder, so
    /// the id is dropped. A type not listed reuses the format from the previous call.
    /// </summary>
    public static string TextureAssetPath(MoneyType _type, int _tableID) {
        switch (_type) {
            case MoneyType.SkTex:
                TextureAssetStr = SkillPathFormat;
                break;
            case MoneyType.WorldMapTex:
                TextureAssetStr = WorldBackPathFromat;
                break;
            case MoneyType.CartoonTex:
                TextureAssetStr = CartoonBackPathFormat;
                break;
            case MoneyType.LevelPackageTex:
                TextureAssetStr = LevelPackagePathFormat;
                break;
            case MoneyType.Birthday1st:
                TextureAssetStr = "Event/Birthday1st";
                break;
        }

        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(TextureAssetStr, _tableID);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Ignores _type and builds a loading image path from the language enum's name and the id, in
    /// the form Loading/{name}/L_{id}.
    /// </summary>
    public static string TextureAssetPath(MoneyType _type, SupportLanguage _language, int _tableID) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(LoadingPathFromat, _language.ToString(), _tableID);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Formats one value into any name template through the shared builder;
    /// getSpriteName(TextData.Star, 3) gives "Star_3".
    /// </summary>
    public static string getSpriteName(string _baseText, object param) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_baseText, param);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Gives the same result as getSpriteName but uses string.Format, so it does not touch the
    /// shared builder.
    /// </summary>
    public static string getSpriteNameTest(string _baseText, object param) {
        return string.Format(_baseText, param);
    }

    // Mission -------------------------------------------------
    public static int getMissionReplaceIDX(string _txt) {
        for (int i = 0; i < MissionReplaceText.Length; i++) {
            if (_txt.Contains(MissionReplaceText[i])) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Replaces the marker chosen by nReplaceIdx in a copy of _str. Indexes 0 and 6 insert the
    /// number itself, 1 and 2 look up a grade name, 3 unpacks a packed number, and 5 asks
    /// RankBattleManager for a rank text. Index 4, -1 and any other value match no case, so the
    /// text comes back unchanged. A dictionary lookup with an absent key throws
    /// KeyNotFoundException.
    /// </summary>
    public static string getMissionText(string _str, int nReplaceIdx, int _nNum) {
        
        commonStringBuilder.Length = 0;
        commonStringBuilder.Append(_str);

        int nNum = _nNum;

        switch (nReplaceIdx) {
            case 0:
            case 6:
                commonStringBuilder.Replace(MissionReplaceText[nReplaceIdx], nNum.ToString());
                break;
            case 1:
                commonStringBuilder.Replace(MissionReplaceText[nReplaceIdx], UnitUpgradeName[nNum]);
                break;
            case 2:
                commonStringBuilder.Replace(MissionReplaceText[nReplaceIdx], EquipGradeName[nNum]);
                break;
            case 3:
                // Splits the packed number into three fields: the bits from 12 up, bits 6 to 11,
                // and the low 6 bits. For 4225 (1*4096 + 2*64 + 1) the fields are 1, 2 and 1, so
                // %KdmIdx becomes 2 and %Idx becomes 1.
                int nNum1 = _nNum >> 12;
                int nNum2 = (_nNum - (nNum1 << 12)) >> 6;
                int nNum3 = _nNum - (nNum1 << 12) - (nNum2 << 6);

                commonStringBuilder.Replace(MissionReplaceText[3], nNum2.ToString());
                commonStringBuilder.Replace(MissionReplaceText[4], nNum3.ToString());
                break;
            case 5:
                commonStringBuilder.Replace(MissionReplaceText[nReplaceIdx], RankBattleManager.instance.getRankClassUIStr(nNum));
                break;
        }

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Builds a new Regex from specialStr on each call and returns true when any single character
    /// of txt falls in its class. "Kim!" matches because of the exclamation mark. A null txt throws
    /// from IsMatch.
    /// </summary>
    public static bool CheckingSpecialText(string txt) {
        var rg = new System.Text.RegularExpressions.Regex(specialStr);
        return rg.IsMatch(txt);
    }

    /// <summary>
    /// Estimates display width from the UTF-8 bytes. A byte from 32 to 126 (printable ASCII) counts
    /// 1 and advances one byte. Any other byte, including a control character such as a newline,
    /// counts 2 and skips three bytes, the length of one Hangul syllable in UTF-8. For "ab" plus
    /// one Hangul syllable the count is 1 + 1 + 2 = 4. A null string throws from GetBytes.
    /// </summary>
    public static int getByteString(string str) {
        byte[] byteStr = System.Text.Encoding.UTF8.GetBytes(str);

        int index = 0;
        int strCount = 0;

        int max = byteStr.Length;

        while (index < max) {
            int nUniCod = byteStr[index];

            if (nUniCod >= 32 && nUniCod <= 126) {
                ++index;
                ++strCount;
            }
            else {
                index += 3;
                strCount += 2;
            }
        }

        return strCount;
    }

    /// <summary>
    /// Validates a nickname by its UTF-16 length and its characters. Fewer than 2 characters (null
    /// counts as 0) or more than 9 builds a two-part message from TitleText with StatInfoText[21].
    /// A name of valid length containing a special character builds TitleText[7]. Length is checked
    /// first, so a one-character name with a special character reports the length message. Any
    /// message is shown through PopUpManager, and the result is true only when nothing was built.
    /// TitleText keys 7, 9, 10 and 11 must be loaded, or the lookups throw.
    /// </summary>
    public static bool checkUserNickStr(string _text) {
        int nLen = 0;

        if (!string.IsNullOrEmpty(_text)) {
            nLen = _text.Length;
        }

        commonStringBuilder.Length = 0;

        if (nLen < 2) {
            commonStringBuilder.AppendFormat(StatInfoText[21], TitleText[10], TitleText[11]);
        } else if (nLen > 9) {
            commonStringBuilder.AppendFormat(StatInfoText[21], TitleText[9], TitleText[11]);
        } else if (CheckingSpecialText(_text)) {
            commonStringBuilder.Append(TitleText[7]);
        }

        if (commonStringBuilder.Length > 0) {
            PopUpManager.instance.addAlertPopDialog(commonStringBuilder.ToString());
        }

        return commonStringBuilder.Length == 0;
    }

    /// <summary>
    /// The FormatText overloads pass one, two, three or five values to AppendFormat through the
    /// shared builder. A format item numbered beyond the values passed throws FormatException.
    /// </summary>
    public static string FormatText(string _format, object _obj1) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_format, _obj1);

        return commonStringBuilder.ToString();
    }

    public static string FormatText(string _format, object _obj1, object _obj2) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_format, _obj1, _obj2);

        return commonStringBuilder.ToString();
    }

    public static string FormatText(string _format, object _obj1, object _obj2, object _obj3) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_format, _obj1, _obj2, _obj3);

        return commonStringBuilder.ToString();
    }

    public static string FormatText(string _format, object _obj1, object _obj2, object _obj3, object _obj4, object _obj5) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(_format, _obj1, _obj2, _obj3, _obj4, _obj5);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Looks up UIInfoText, reading ChallengeTowerEnter from key 118 instead of its own value. When
    /// the key is absent, a request stage gets RequestText[0], and otherwise the result is null.
    /// </summary>
    public static string getUIInfoText(int _type) {
        UI_InfoType nType = (UI_InfoType)_type;
        if (nType == UI_InfoType.ChallengeTowerEnter) {
            _type = 118;
        }

        if (UIInfoText.ContainsKey(_type)) {
            return UIInfoText[_type];
        } else if (GameData.isRequestStage()) {
            return RequestText[0];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Shared by all the color helpers: fills ColorForm with the hex color and the text in the
    /// shared builder.
    /// </summary>
    private static string ColorText(string _color, string _text) {
        commonStringBuilder.Length = 0;
        commonStringBuilder.AppendFormat(ColorForm, _color, _text);

        return commonStringBuilder.ToString();
    }

    /// <summary>
    /// Colors text by dungeon type. Normal uses Yellow, Elite and TribeDungeon use their own
    /// colors, and any other type returns the text unchanged, without a tag.
    /// </summary>
    public static string get_RequestTypeColorText(string _text, DungeonType _dungeonType) {
        switch (_dungeonType) {
            case DungeonType.Normal:
                return TextData.Yellow(_text);
            case DungeonType.Elite:
                return TextData.ColorText(TextData.UI_EliteColor, _text);
            case DungeonType.TribeDungeon:
                return TextData.ColorText(TextData.UI_TribeColor, _text);
        }

        return _text;
    }

    /// <summary>
    /// Empties every numbered text dictionary, including the story and cartoon tables, then
    /// rebuilds UserPointSpriteName. Call it before LoadTextData when switching to a fresh text
    /// set, because LoadTextData only adds and overwrites.
    /// </summary>
    public static void InitTextData() {
        TimeText.Clear();

        PopUpText.Clear();

        GlovalText.Clear();

        UnitUIText.Clear();

        JobTypeText.Clear();

        EquipTypeText.Clear();

        UnitUpgradeName.Clear();

        EquipGradeName.Clear();

        StatTypeText.Clear();

        StageUIText.Clear();

        NewStageUIText.Clear();

        RankBattleUIText.Clear();

        InGameText.Clear();

        UserPointText.Clear();
        TitleText.Clear();
        InventoryText.Clear();
        UserInfoText.Clear();
        ElbaText.Clear();
        PostUIText.Clear();
        ForgeUIText.Clear();
        GachaUIText.Clear();
        NewGachaUIText.Clear();
        GachaUIReplaceKeyword.Clear();
        ChargeUIText.Clear();
        ShopUIText.Clear();
        KeepOutText.Clear();
        TownText.Clear();
        ChattingUIText.Clear();
        NotificationText.Clear();
        CashShopText.Clear();
        ShopTypeText.Clear();
        EventUIText.Clear();
        UserPointInfoText.Clear();
        FreeCompanyText.Clear();
        ServerStatusText.Clear();
        GuildUIText.Clear();
        BroUIText.Clear();
        TipText.Clear();
        NewTipText.Clear();
        PolishingUIText.Clear();
        UIInfoText.Clear();
        UnitIInfoText.Clear();
        RaidText.Clear();
        ChattingText.Clear();
        LanguageText.Clear();
        ClickLobbyText.Clear();
        ClickStoryText.Clear();
        ClickDungeonText.Clear();
        ClickGachaText.Clear();
        SkinText.Clear();
        GuildBuffText.Clear();
        LoadingText.Clear();
        SocialText.Clear();
        WorldBossText.Clear();
        TribeTypeText.Clear();
        GuildLvText.Clear();
        AlchemyUIText.Clear();
        CounterAttackUIText.Clear();
        TranscendenceUIText.Clear();
        ChallengeTowerUIText.Clear();
        TeamSkillText.Clear();
        RequestText.Clear();
        ReImageText.Clear();
        MovieSmiText.Clear();

        WorldStoryText.Clear();
        HeroStoryText.Clear();
        CartoonText.Clear();

        // Copies the 27 base names into slots 0 to 26, then gives five later slots their own
        // icons. Slots that are not written keep their previous contents.
        for (int i = 0; i < TextData.OriUserPointSpriteName.Length; i++) {
            TextData.UserPointSpriteName[i] = TextData.OriUserPointSpriteName[i];
        }

        TextData.UserPointSpriteName[44] = "CommonIcon_137";
        TextData.UserPointSpriteName[67] = "CommonIcon_139";
        TextData.UserPointSpriteName[72] = "CommonIcon_143";
        TextData.UserPointSpriteName[78] = "CommonIcon_147";
        TextData.UserPointSpriteName[79] = "CommonIcon_AlchemyPowder";
    }

    /// <summary>
    /// Parses a JSON array of objects, each with IDX and Text. The table is idx &gt;&gt; 10 and the
    /// key is the remaining low 10 bits, so 2053 (2*1024 + 5) goes to TextType value 2 with key 5.
    /// An existing key is overwritten and a new one is added. Table values with no case, including
    /// the story tables, are skipped. A null parse result does nothing. An element that is not an
    /// object, or lacks IDX or Text, throws.
    /// </summary>
    public static void LoadTextData(string _text) {
        List<object> textL = (List<object>)MiniJSON.Json.Deserialize(_text);

        if (textL != null) {
            int idx = 0;
            int subIdx = 0;

            TextType text_type = TextType.MAX;

            for (int textCount = 0; textCount < textL.Count; textCount++) {
                Dictionary<string, object> nTextT = (Dictionary<string, object>)textL[textCount];

                idx = System.Convert.ToInt32(nTextT[JsonKey.IDX]);
                text_type = (TextType)(idx >> 10);
                subIdx = idx - ((int)text_type << 10);

                Dictionary<int, string> textRef = null;
                switch (text_type) {
                    case TextType.TimeText: textRef = TextData.TimeText; break;
                    case TextType.GlovalText: textRef = TextData.GlovalText; break;
                    case TextType.PopUpText: textRef = TextData.PopUpText; break;
                    case TextType.UnitUIText: textRef = TextData.UnitUIText; break;
                    case TextType.JobTypeText: textRef = TextData.JobTypeText; break;
                    case TextType.EquipTypeText: textRef = TextData.EquipTypeText; break;
                    case TextType.UnitUpgradeName: textRef = TextData.UnitUpgradeName; break;
                    case TextType.EquipGradeName: textRef = TextData.EquipGradeName; break;
                    case TextType.StatTypeText: textRef = TextData.StatTypeText; break;
                    case TextType.StageUIText: textRef = TextData.StageUIText; break;
                    case TextType.NewStageUIText: textRef = TextData.NewStageUIText; break;
                    case TextType.RankBattleUIText: textRef = TextData.RankBattleUIText; break;
                    case TextType.InGameText: textRef = TextData.InGameText; break;
                    case TextType.UserPointText: textRef = TextData.UserPointText; break;
                    case TextType.TitleText: textRef = TextData.TitleText; break;
                    case TextType.InventoryText: textRef = TextData.InventoryText; break;
                    case TextType.UserInfoText: textRef = TextData.UserInfoText; break;
                    case TextType.ElbaText: textRef = TextData.ElbaText; break;
                    case TextType.PostUIText: textRef = TextData.PostUIText; break;
                    case TextType.ForgeUIText: textRef = TextData.ForgeUIText; break;
                    case TextType.GachaUIText: textRef = TextData.GachaUIText; break;
                    case TextType.NewGachaUIText: textRef = TextData.NewGachaUIText; break;
                    case TextType.GachaUIReplaceKeyword: textRef = TextData.GachaUIReplaceKeyword; break;
                    case TextType.ChargeUIText: textRef = TextData.ChargeUIText; break;
                    case TextType.ShopUIText: textRef = TextData.ShopUIText; break;
                    case TextType.KeepOutText: textRef = TextData.KeepOutText; break;
                    case TextType.TownText: textRef = TextData.TownText; break;
                    case TextType.ChattingUIText: textRef = TextData.ChattingUIText; break;
                    case TextType.NotificationText: textRef = TextData.NotificationText; break;
                    case TextType.CashShopText: textRef = TextData.CashShopText; break;
                    case TextType.ShopTypeText: textRef = TextData.ShopTypeText; break;
                    case TextType.EventUIText: textRef = TextData.EventUIText; break;
                    case TextType.UserPointInfoText: textRef = TextData.UserPointInfoText; break;
                    case TextType.FreeCompanyText: textRef = TextData.FreeCompanyText; break;
                    case TextType.ServerStatusText: textRef = TextData.ServerStatusText; break;
                    case TextType.GuildUIText: textRef = TextData.GuildUIText; break;
                    case TextType.BroUIText: textRef = TextData.BroUIText; break;
                    case TextType.TipText: textRef = TextData.TipText; break;
                    case TextType.NewTipText: textRef = TextData.NewTipText; break;
                    case TextType.PolishingUIText: textRef = TextData.PolishingUIText; break;
                    case TextType.UIInfoText: textRef = TextData.UIInfoText; break;
                    case TextType.UnitIInfoText: textRef = TextData.UnitIInfoText; break;
                    case TextType.RaidText: textRef = TextData.RaidText; break;
                    case TextType.ChattingText: textRef = TextData.ChattingText; break;
                    case TextType.LanguageText: textRef = TextData.LanguageText; break;
                    case TextType.ClickLobbyText: textRef = TextData.ClickLobbyText; break;
                    case TextType.ClickStoryText: textRef = TextData.ClickStoryText; break;
                    case TextType.ClickDungeonText: textRef = TextData.ClickDungeonText; break;
                    case TextType.ClickGachaText: textRef = TextData.ClickGachaText; break;
                    case TextType.SkinText: textRef = TextData.SkinText; break;
                    case TextType.GuildBuffText: textRef = TextData.GuildBuffText; break;
                    case TextType.LoadingText: textRef = TextData.LoadingText; break;
                    case TextType.SocialText: textRef = TextData.SocialText; break;
                    case TextType.TribeTypeText: textRef = TextData.TribeTypeText; break;
                    case TextType.WorldBossText: textRef = TextData.WorldBossText; break;
                    case TextType.GuildLvText: textRef = TextData.GuildLvText; break;
                    case TextType.AlchemyUIText: textRef = TextData.AlchemyUIText; break;
                    case TextType.CounterAttackUIText: textRef = TextData.CounterAttackUIText; break;
                    case TextType.ReImageText: textRef = TextData.ReImageText; break;
                    case TextType.TranscendenceUIText: textRef = TextData.TranscendenceUIText; break;
                    case TextType.ChallengeTowerUIText: textRef = TextData.ChallengeTowerUIText; break;
                    case TextType.TeamSkillText: textRef = TextData.TeamSkillText; break;
                    case TextType.RequestText: textRef = TextData.RequestText; break;
                    default:
                        textRef = null;
                        break;
                }

                if (textRef != null) {
                    if (textRef.ContainsKey(subIdx)) {
                        // The value goes through ToString, so a number stored in the JSON becomes
                        // its string form, and a Text that parses to null throws.
                        textRef[subIdx] = nTextT[JsonKey.Text].ToString();
                    } else {
                        textRef.Add(subIdx, nTextT[JsonKey.Text].ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the world story table from the current language's local WorldStory text on the first
    /// call, or on any call while the table is still empty; after that it only looks up. An index
    /// not in the table returns an empty string. A duplicate IDX in the file makes Add throw,
    /// leaving the table partly filled and therefore no longer empty, so it is not reloaded.
    /// </summary>
    public static string get_worldStory(int _nIdx) {
        if (TextData.WorldStoryText.Count == 0) {
            string txtData = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "WorldStory");
            List<object> listJson = (List<object>)MiniJSON.Json.Deserialize(txtData);
            if (listJson != null) {
                Dictionary<string, object> infoJson = null;
                for (int i = 0; i < listJson.Count; i++) {
                    infoJson = (Dictionary<string, object>)listJson[i];
                    TextData.WorldStoryText.Add(JsonDecode.toInt(JsonKey.IDX, infoJson), JsonDecode.toString(JsonKey.Text, infoJson));
                }
            }
        }

        if (TextData.WorldStoryText.ContainsKey(_nIdx)) {
            return TextData.WorldStoryText[_nIdx];
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Follows the same lazy pattern as get_worldStory, for the MovieSmi file and MovieSmiText.
    /// </summary>
    public static string get_moviewSmi(int _nIdx) {
        if (TextData.MovieSmiText.Count == 0) {
            string txtData = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "MovieSmi");
            List<object> listJson = (List<object>)MiniJSON.Json.Deserialize(txtData);
            if (listJson != null) {
                Dictionary<string, object> infoJson = null;
                for (int i = 0; i < listJson.Count; i++) {
                    infoJson = (Dictionary<string, object>)listJson[i];
                    TextData.MovieSmiText.Add(JsonDecode.toInt(JsonKey.IDX, infoJson), JsonDecode.toString(JsonKey.Text, infoJson));
                }
            }
        }

        if (TextData.MovieSmiText.ContainsKey(_nIdx)) {
            return TextData.MovieSmiText[_nIdx];
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Follows the same lazy pattern as get_worldStory, for the HeroStory file and HeroStoryText.
    /// </summary>
    public static string get_heroStory(int _nIdx) {
        if (TextData.HeroStoryText.Count == 0) {
            string txtData = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "HeroStory");
            List<object> listJson = (List<object>)MiniJSON.Json.Deserialize(txtData);
            if (listJson != null) {
                Dictionary<string, object> infoJson = null;
                for (int i = 0; i < listJson.Count; i++) {
                    infoJson = (Dictionary<string, object>)listJson[i];
                    TextData.HeroStoryText.Add(JsonDecode.toInt(JsonKey.IDX, infoJson), JsonDecode.toString(JsonKey.Text, infoJson));
                }
            }
        }

        if (TextData.HeroStoryText.ContainsKey(_nIdx)) {
            return TextData.HeroStoryText[_nIdx];
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the StageUIText entry that names the dungeon type: key 5 for Normal, 6 for Elite and
    /// 66 for TribeDungeon. Any other type gives an empty string.
    /// </summary>
    public static string get_ReqDungeonTypeText(DungeonType _dungeonType) {
        switch (_dungeonType) {
            case DungeonType.Normal:
                return StageUIText[5];
            case DungeonType.Elite:
                return TextData.StageUIText[6];
            case DungeonType.TribeDungeon:
                return TextData.StageUIText[66];
        }

        return string.Empty;
    }

    /// <summary>
    /// Reloads CartoonText for one world on every call. It reads the whole CartoonStory file and
    /// keeps only entries whose IDX &gt;&gt; 7 equals _nWorld, keyed by the low 7 bits. For IDX 261
    /// (2*128 + 5), the entry belongs to world 2 under key 5. The result is left in CartoonText
    /// rather than returned.
    /// </summary>
    public static void get_CartoonStroy(int _nWorld) {
        TextData.CartoonText.Clear();

        string txtData = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "CartoonStory");
        List<object> listJson = (List<object>)MiniJSON.Json.Deserialize(txtData);
        if (listJson != null) {
            Dictionary<string, object> infoJson = null;
            for (int i = 0; i < listJson.Count; i++) {
                infoJson = (Dictionary<string, object>)listJson[i];
                int nIdx = JsonDecode.toInt(JsonKey.IDX, infoJson);
                int nLang = nIdx >> 7;
                int nText = nIdx - (nLang << 7);
                if (_nWorld == nLang) {
                    // Two entries of the same world with the same low 7 bits make Add throw.
                    TextData.CartoonText.Add(nText, JsonDecode.toString(JsonKey.Text, infoJson));
                }
            }
        }
    }
}
