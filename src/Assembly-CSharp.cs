using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

public enum AICCType
{
    None,
    AngryBlind,
    Stun,
    FearTraite,
    Debuff,
    // Immune to every crowd control family.
    All,
}

public enum AIState
{
    None,
    IDLE,
    SPAWN,
    MOVE,
    HIT,
    ATTACK,
    WAITATTACK,
    SKILL,
    DIE,
    TombStone,
    DESTROY,
    WIN,
    MovePoint,
    Revival,
    ChageMez,
    Fear,
    Zhonya,
    Petrifying,
    Attach,
    SPAWNCheck,
    KnockBack,
    CONTROLPOS,
    ControlHero,
    ControIdle
}

public enum AITargetState
{
    Free,
    MonAITarget,
    ANGRY
}

public enum AIType
{
    Normal,
    AttackTanker,
    AttackADDealer,
    AttackSupporter,
    AttackAPDealer,
    AttachMon,
    // Targets the nearest enemy.
    NearTarget,
}

public delegate void AchieveBtnClickDel(AchieveTableData _table);

public enum AchieveType
{
    NormalWorldClear,
    EliteWorldClear,
    CaptureWorldClear,
    CounterAttack,
    TribeWorldClear
}

public enum AddFileeListState
{
    NONE,
    FILELIST,
    FILELIST_READY,
    FILEDOWN_POPUP,
    FILEDOWN,
    FILEDOWN_READY,
    END,
    ERROR
}

/// <summary>
/// Options are numbered 1 to 12, with NONE = 0 and MAX = 13 implicitly. A MAX-sized array keyed by
/// option therefore has an unused slot 0. New options must go before MAX to stay inside that range.
/// </summary>
public enum AlchemyOption
{
    NONE = 0,
    MAN_ADD_DAMAGE = 1,
    WOMAN_ADD_DAMAGE = 2,
    MON_ADD_DAMAGE = 3,
    DEVIL_ADD_DAMAGE = 4,
    MAN_ADD_DEF = 5,
    WOMAN_ADD_DEF = 6,
    MON_ADD_DEF = 7,
    DEVIL_ADD_DEF = 8,
    STR_UP = 9,
    DEX_UP = 10,
    INT_UP = 11,
    CON_UP = 12,
    MAX
}

/// <summary>
/// None is -1, so default(AlchemySortType), which is 0, is All rather than None.
/// </summary>
public enum AlchemySortType
{
    None = -1,
    All = 0,
    Atk = 1,
    Def = 2,
    Stat = 3
}

public delegate void AlramIconStateDelegate(bool isActive);

/// <summary>
/// End = 26 is the member count. Members are numbered implicitly, so inserting one anywhere shifts
/// every later value and End.
/// </summary>
public enum AniState
{
    None,
    IDLE,
    SPAWN,
    ATTACK,
    HIT,
    DIE,
    RUN,
    WIN,
    KnockDown,
    ATTACK2,
    None2,
    Move,
    MainSkill,
    AtkSkill1,
    AtkSkill2,
    AtkSkill3,
    AtkSkill4,
    AtkSkill5,
    AtkSkill6,
    NATK_WIDE,
    RevivalWait,
    Revival,
    DESTROY,
    BossCasting,
    Attach,
    NoTouchDie,
    End,
    // The death animation of a no-touch unit.
}

/// <summary>
/// Max = 12 is the asset type count. New types go before it.
/// </summary>
public enum AssetType
{
    Map,
    Unit,
    BGM,
    FX,
    Texture,
    SpriteColletion,
    ImageSpriteCollection,
    Effect,
    AddText,
    ChageText,
    Font,
    Movie,
    Max
}

/// <summary>
/// Max = 7 counts the attack types that precede it.
/// </summary>
public enum AttackType
{
    Tanker,
    DealTanker,
    ShortDealer,
    MiddleDealer,
    LongDealer,
    Healer,
    Supporter,
    Max
}

/// <summary>
/// Explicit, non-sequential values that are not in declaration order. Compare by name and never by
/// position or range, and keep each number when renaming a member.
/// </summary>
public enum AutoMsnLst
{
    Gold_Change = 0x581,
    GOLD_DRAWITEM = 0x381,
    DailyDunGeaon = 0x181,
    TOWN_MISSION = 0x481
}

public enum BattleResult
{
    None,
    Win,
    Lose,
    Draw
}

public enum BattleRound
{
    Start,
    Round1,
    Round2,
    Round3,
    Finish,
    // Bound after the three rounds.
}

/// <summary>
/// All states are numbered implicitly, so adding a state in the middle renumbers every state after
/// it. Append new states instead if any of these values are stored or compared as ints.
/// </summary>
public enum BattleState
{
    Init,
    LoadUnit,
    InitBattle,
    MoveBattle,
    Cartoon,
    Story,
    Start,
    Battle,
    StgBossBattle,
    WaitResult,
    WinEffect,
    BossEffect,
    NextMoveWait,
    Lose,
    Clear,
    LoadUserBattleUnit,
    InitUserBattle,
    UserBattle,
    UserBattleResult,
    LoadRankBattle15Unit,
    InitRankBattle15,
    RankBattle15,
    RankBattle15RoundEnd,
    RankBattle15RoundStart,
    RankBattle15Result,
    LoadElbaBattleUnit,
    InitElbaBattle,
    ElbaBattle,
    ElbaBattleResult,
    LoadGuildBattleUnit,
    InitGuildBattle,
    MoveRaidBattle,
    GuildBattle,
    GuildBattleResult,
    LoadGuildRaidUnit,
    InitGuildRaid,
    GuildRaid,
    GuildRaidResult,
    LoadRealRaidUnit,
    WaitRealRaidLoadCom,
    InitRealRaidBattle,
    StartRealRaidBattle,
    RealRaidBattle,
    RealRaidWin,
    RealRaidLose,
    RealRaidResult,
    LoadThreeBattleUnit,
    InitThreeBattle,
    WaitThreeBattleLoadCom,
    ThreeBattle,
    ThreeBattleResultWait,
    ThreeBattleResult,
    InitServerWorldBossBattle,
    LoadServerWorldBossBattleUnit,
    MoveServerWorldBossBattle,
    ServerWorldBossBattle,
    ServerWorldBossBattleResult,
    Load_CTBossUnit,
    Init_CTBoss,
    Move_CTBoss,
    Cartoon_CTBoss,
    Start_CTBoss,
    Battle_CTBoss,
    WaitResult_CTBoss,
    NextMoveWait_CTBoss,
    ReleaseBattle,
    LoadColosseumOfBloodBattleUnit,
    InitColosseumOfBloodBattle,
    ColosseumOfBloodBattle,
    ColosseumOfBloodBattleResult,
    LoadChallengeTowerBattleUnit,
    initChallengeTowerBattle,
    ChallengeTowerBattle,
    ChallengeTowerBattleResult,
    UIBattleInit,
    UIBattle,
    // States below ClearBattle are still in a battle (leaving from pause counts as giving up).
    ClearBattle,
    // Boss-practice and TW state ranges that HeroInfoObjUI skips; no mode here enters them.
    ColosseumOfBloodBossIn,
    ColosseumOfBloodBossPracticeEndDelay,
    InitTW_Attack,
    TW_Boss_wait
}

public enum BossRaidBtnState
{
    None,
    Change,
    Select,
    NeedBattlePoint
}

public enum BroDataType
{
    RecommendBro = 0,
    MyBro = 1,
    BroHistory = 2
}

/// <summary>
/// Members 1 to 22 alternate as a Buff_...Up followed by its Debuff_...Down counterpart, so each
/// stat pair is odd/even. From Buff_MaxHpUp (23) on, the pairing stops and the entries are single
/// effects. End = 28 stays last as the count.
/// </summary>
public enum BuffSkillType
{
    None,
    Buff_AdUp,
    Debuff_AdDown,
    Buff_ApUp,
    Debuff_ApDown,
    Buff_AdDefenseUp,
    Debuff_AdDefenseDown,
    Buff_ApDefenseUp,
    Debuff_ApDefenseDown,
    Buff_AttackSpeedUp,
    Debuff_AttackSpeedDown,
    Buff_CriUp,
    Debuff_CriDown,
    Buff_AdAvoidUp,
    Debuff_AdAvoidDown,
    Buff_ApAvoidUp,
    Debuff_ApAvoidDown,
    Buff_MoveSpeedUp,
    Debuff_MoveSpeedDown,
    Buff_ReduceAdDefUp,
    Debuff_ReduceAdDefDown,
    Buff_ReduceApDefUp,
    Debuff_ReduceApDefDown,
    Buff_MaxHpUp,
    Buff_LifeSteal,
    Buff_ReduceDmg,
    DeBuff_BuffCutoff,
    Debuff_IncreaseHitDamage,
    End
}

public enum BuffStatType
{
    None,
    Per,
    Fixed
}

public enum BuffType
{
    None,
    Buff,
    Debuff,
    Tower,
    Stage
}

public enum CardColor
{
    None,
    Red,
    Blue
}

public enum ChallengeTowerDifficulty
{
    NONE,
    EASY,
    NORMAL,
    HARD,
    CLEAR,
    MAX
}

public enum ChallengeTowerMode
{
    NONE,
    AVOID,
    ARRIVE,
    BATTLE,
    DESTRUCTION,
    ESCORT,
    MAX
}

public enum ChallengeTowerTeam
{
    MON,
    BOSS,
    HERO,
    MAX
}

public enum ChangeType
{
    None,
    Frog,
    Jangsi
}

public enum ChattingKind
{
    Chanel,
    Lobby,
    SecretTalk,
    Guild,
    System
}

public enum ChtNtcKind
{
    NONE = 0,
    MON_EV = 1,
    LEVEL_UP = 2,
    STG_CLEAR = 3,
    GET_THUM = 4,
    FRECMY_KILL = 5,
    RANK_TOP = 6
}

/// <summary>
/// Values start at 1, so 0 matches no screen.
/// </summary>
public enum ClickUIType
{
    Lobby = 1,
    Story = 2,
    Dungeon = 3,
    Gacha = 4
}

public enum ComponentChangeType
{
    None,
    Add,
    Remove
}

/// <summary>
/// Max = 43 follows the last component. Add new component types directly before Max so it keeps
/// counting them, because inserting earlier renumbers every later component.
/// </summary>
public enum ComponentType
{
    MoveComponent,
    AIComponent,
    AniComponent,
    AttackComponent,
    DataComponent,
    SkillComponent,
    SpSkillComponent,
    BuffControllerComponent,
    KnockBackComponent,
    AuraComponent,
    InGameComponent,
    SPAComponent,
    InterruptComponent,
    StunComponent,
    BlindComponent,
    InvisibleComponent,
    MezComponent,
    ImmolComponent,
    DamageShildComponent,
    BloodShieldComponent,
    UnbeatableComponent,
    AntiMagicComponent,
    DotComponent,
    DotHealComponent,
    SilenceComponent,
    ChangeComponent,
    CopyComponent,
    UndyingComponet,
    TextureChangeComponent,
    ReturnDmgComponent,
    AngryComponent,
    BossShildComponent,
    TimeBombComponent,
    ShareShieldComponent,
    DieKnockBackComponent,
    SatelliteComponet,
    EnemyKillGiantComponet,
    TimeSkillComponent,
    SpawnComponent,
    AttachMonComponent,
    SummonTimeComponent,
    AllDodgeComponent,
    APChargeComponent,
    Max,
}

public enum ConType
{
    NORMAL = 0,
    SKIN_SALE = 1
}

/// <summary>
/// Each index is pinned explicitly, 0 to 55 with no gaps. Add new entries with their own explicit
/// number rather than relying on position.
/// </summary>
public enum Con_Nomal_Idx
{
    NONE = 0,
    SELDRAWCNT = 1,
    ALBA_REWARD_GOLD = 2,
    ALBA_REWARD_REF = 3,
    ALBA_REWARD_EXP = 4,
    PLUNDER_REWARD = 5,
    GENERAL_DGN_REWARD = 6,
    ELITE_DGN_REWARD = 7,
    GUILDOCPT_DGN_REWARD = 8,
    EQUIP_DGN_REWARD = 9,
    WEEK_DGN_REWARD = 10,
    TIMETOWER_DGN_REWARD = 11,
    NETWORK_DGN_REWARD = 12,
    FRECMY_REWARD = 13,
    ELBA_REWARD = 14,
    ELITE_RDCHO = 15,
    FRECMY_GRD = 16,
    FRECMY_FREERST = 17,
    TIMETOWER_ENTERCNT = 18,
    TIMETOWER_ALLOPEN = 19,
    NETDGN_ENTERCNT = 20,
    NET_ALLOPEN = 21,
    EQPDGN_ENTERCNT = 22,
    EQPDGN_ALLOPEN = 23,
    WKDGN_ENTERCNT = 24,
    WKDGN_ALLOPEN = 25,
    ELBA_RSTCNT = 26,
    WRD_REWARD = 27,
    RANK_ENTERCNT = 28,
    RANK_REWARD = 29,
    RK15_REWARD = 30,
    SPP_GBL = 31,
    SPP_BLKCO = 32,
    SPP_REDCO = 33,
    SPP_ACTPW = 34,
    SPP_SOSTN = 35,
    SP_SALE_GBL = 36,
    SP_SALE_BLKCO = 37,
    SP_SALE_REDCO = 38,
    SP_SALE_ACTPW = 39,
    SP_SALE_SOSTN = 40,
    ALBA_EVT_ICON = 41,
    EQUIP_EVT_ICON = 42,
    WEEK_EVT_ICON = 43,
    ELBA_EVT_ICON = 44,
    DRAWITEM_EVT_ICON = 45,
    WRDBOSS_ICON = 46,
    RANK_EVT_ICON = 47,
    GUILD_EVT_ICON = 48,
    TIME_EVT_ICON = 49,
    NET_EVT_ICON = 50,
    SHOP_EVT_ICON = 51,
    FRECMY_EVT_ICON = 52,
    STORY_DGN_EVT_ICON = 53,
    ACM_DRAWITEM_SALE = 54,
    ACM_DRAWITEM_PER = 55,
}

public enum DailyDungeonType
{
    Gold,
    Exp,
    Max
}

public enum DailyEventType
{
    /// <summary>
    /// Values start at 1, so 0 matches no event.
    /// </summary>
    WtBell_12Hour = 1,
    WtBell_18Hour = 2,
    WtBell_21Hour = 3,
    DayClrTk = 4
}

/// <summary>
/// End = 8 counts the effect types that precede it.
/// </summary>
public enum DamageEffType
{
    Normal,
    Nor_Fire,
    Nor_Ice,
    Nor_Lighting,
    Nor_Tree,
    Nor_Water,
    Nor_Dark,
    Nor_Light,
    End
}

#if false // one copy is built: TimeManager.cs
/// <summary>
/// Bit-flag values, one bit per day, so several days can be combined into one int: Monday |
/// Wednesday = 2 | 8 = 10. Zero means no day. No [Flags] attribute is declared, so ToString on a
/// combined value prints the number, not day names.
/// </summary>
public enum DayWeek
{
    Sunday = 1,
    Monday = 2,
    Tuesday = 4,
    Wednesday = 8,
    Thursday = 0x10,
    Friday = 0x20,
    Saturday = 0x40
}
#endif

/// <summary>
/// Zero-based day positions matching the declaration order of DayWeek. The DayWeek value is 1
/// &lt;&lt; index, for example Thursday = 1 &lt;&lt; 4 = 0x10 = 16.
/// </summary>
public enum DayWeekIndex
{
    Sunday,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday
}

public delegate void DelFriendConnectCheck(bool _check);
public delegate void DelFriendInviteList();
public delegate void DelNetReceiveCall();
public delegate void DelServerMessage(ChattingData _check);
public delegate void DelSocketRecv();
public delegate void Del_voidselect(int _stgIdx);
public delegate void Delegate_Collider(UnityEngine.Collider col);
public delegate void Delegate_GameObjectList(System.Collections.Generic.List<UnityEngine.GameObject> _data);
public delegate void Delegate_Int(int _index);
public delegate void Delegate_Object(UnityEngine.Object _delObj);
public delegate void Delegate_String(string _string);
public delegate void DeleteDel(long _userID);
#if false // one copy is built: MyBroUI.cs
public delegate void DeleteMyBroListItemDel(MyBroListItem _item);
#endif
public delegate void DestroyBuffEventDel(BuffData data);

public enum DiceState
{
    None,
    Win,
    Lose
}

public enum DotType
{
    PoisonDamage,
    Difaus,
    Damage,
    Fire,
    Bleeding,
    Burn,
    Max
}

public delegate void DownLoadErr();
public delegate void DownLoadPopup(long fileSize);
public delegate void DownPerReturn(float _per, int now, int max);

/// <summary>
/// Not is -1, which pushes Gold to 0. A zeroed field therefore reads as Gold, not as "no drop".
/// </summary>
public enum DropItemType
{
    Not = -1,
    Gold,
    UpgradeMat,
    EquipMat,
    Piece,
    ClrTicket
}

/// <summary>
/// Max = 12 counts the map types that precede it.
/// </summary>
public enum DungeonMapType
{
    TimeTower,
    Market,
    EquipDungeon,
    Elba,
    DayDungeon,
    RankBattle,
    Alchemy,
    Guardian,
    NetMode,
    ServerWorldBoss,
    DrawItem,
    Guild,
    Max
}

public enum DungeonResult
{
    Sucess,
    Fail,
    TimeOut,
    UserOut,
    Draw
}

public enum DungeonType
{
    Normal,
    Elite,
    Daily,
    Equip,
    Sp,
    TimeTower,
    RaidBoss,
    JinRaidBoss,
    CaptureDungeon,
    WrdBoss,
    CtAtk,
    ColosseumOfBlood,
    ChallengeTower,
    TribeDungeon,
    Rank,
    Elba,
    Three,
    Rank15
}

public enum ElbaBuffType
{
    None,
    FreePass,
    RecoverHp,
    Revival,
    RecoverCoolTime,
    GetHero,
    Max
}

#if false // one copy is built: ElbaRoomObj.cs
public delegate void ElbaRoomClickDel(ElbaRoomObj _data);
#endif

/// <summary>
/// Max is fixed explicitly at 3, one past the last type. It must be raised by hand when a type is
/// added.
/// </summary>
public enum ElbaType
{
    Monster = 0,
    Reward = 1,
    HolyPlace = 2,
    Max = 3
}

public delegate void EncourageButtonDel(bool _isPossible);

public enum EnterUISortType
{
    Tanker,
    Dealer,
    Supporter,
    All,
    BattlePoint,
    Max
}

public delegate void EquipIcon_ClickDel(EquipmentMatTableData _data);
public delegate void EquipIcon_DeleteDel(Equipment_IconObj _data, int _idx);

/// <summary>
/// Grades start at 1, so default(EquipmentGrade), which is 0, matches no named grade. Max is 7
/// here, which gives Max - Normal = 6 real grades. Arrays indexed directly by grade need Max slots
/// with slot 0 left unused.
/// </summary>
public enum EquipmentGrade
{
    Normal = 1,
    Magic,
    Rare,
    Epic,
    Unique,
    Legend,
    Max,
}

public enum EquipmentType
{
    Weapon,
    Armor,
    Ring,
    Gloves,
    Shoes,
    Necklace,
    Max
}

public enum EtcItemType
{
    ExpUp,
    EquipEnchant,
    GoldBar,
    ClrTicket,
    PolishingTk
}

public delegate void EventItemDeleteDel(ShopListItem _item);

public enum EventLimitType
{
    None = 0,
    OnlyDamage = 1,
    OnlyDot = 2
}

public delegate void EventListUpdateDel();
public delegate void EventUISettingDel(EventBtnListItem _Btn, bool _check);
#if false // one copy is built: UseExpItem_Window.cs
public delegate void ExpItemRefreshDel(int _tableID);
#endif

public enum ExtraRewardDir
{
    None = 0,
    Top = 1,
    Right = 2,
    Bottom = 3,
    Left = 4
}

public delegate void FreeCompanyInGameUnitIconDel(FreeCompanyInGameUnitIconObj _obj);

public enum FreeCompanyState
{
    Init,
    LoadMap,
    LoadUnit,
    FreeCompanyBattle,
    SendFreeCompanyReward,
    DropItem,
    ShowResult,
    AllClear,
    ReleaseFreeCompany
}

public enum GatchaKIND
{
    GOLD_DRAWITEM = 0,
    CASH_DRAWITEM = 1
}

public delegate void GetItemDataDel(System.Collections.Generic.List<GetItemData> data);
public delegate void GetMissionRewardDel(int _subCat);
public delegate void GetUnitEndDel();
public delegate void GuideLinkDel(GuideObjType _type);
public delegate void GuideNavigationLinkDel(NavitaionGuideType _type);

public enum GuideObjType
{
    UnitUpgrade,
    TouchControl,
    SkillLvUp,
    UnitLvUp,
    EquipUpgrade
}

public enum GuildBattleHistoryType
{
    Offence,
    Defence,
    All
}

public enum GuildChangeTextType
{
    Name,
    Intro,
    Notice
}

public enum GuildTabType
{
    GuildMain,
    GuildBattle,
    GuildBossRaid,
    GuildEncourage,
    GuildRanking,
    GuildShop,
    Max
}

#if false // one copy is built: GuildUnitIconObj.cs
public delegate void GuildUnitIconObjDel(GuildUnitIconObj _obj);
#endif

/// <summary>
/// Max = 2 counts the hero types that precede it.
/// </summary>
public enum HeroType
{
    ADHero,
    APHero,
    Max
}
