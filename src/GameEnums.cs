/// <summary>
/// 초기화 단계
/// </summary>
public enum InitMode
{
    GoogleCI,
    Logo,
    ObbDown,
    /// <summary>
    /// Steps run in declared order; End is 3 and follows ObbDown.
    /// </summary>
    End,
}

/// <summary>
/// 방해 효과 타입
/// </summary>
public enum InterruptType
{
    None,
    Push,
    Grab,
    Binding,
    KnockBack,
}

/// <summary>
/// 직업 타입
/// </summary>
public enum JobType
{
    Tanker,
    Dealer,
    Supporter,
    /// <summary>
    /// Max is 3, the number of job types.
    /// </summary>
    Max,
}

/// <summary>
/// 이벤트 진행 상태
/// </summary>
public enum KEventComSta
{
    Run,
    Complete,
    RewardCom,
    Closed,
}

/// <summary>
/// 이벤트 종류
/// </summary>
public enum KEventType
{
    LoginEvent,
    MissionEvent,
    BuyCashEvent,
    ShopEvent,
    TradeEvent,
    BuffEvent,
    // No event chosen yet.
    None,
}

/// <summary>
/// 리그 등급
/// </summary>
public enum LeagueInfo
{
    /// <summary>
    /// BRONZE starts at 1, so 0 has no named member and MAX is 7.
    /// </summary>
    BRONZE = 1,
    SILVER,
    GOLD,
    PLATINUM,
    DIAMOND,
    CHALLENTER,
    MAX,
}

/// <summary>
/// 리스트 아이템 클릭시 보내는 콜백
/// </summary>
/// <param name="_type">화폐타입</param>
/// <param name="_tableID">테이블 아이디</param>
public delegate void ListItemClickDel(MoneyType _type, int _tableID);

/// <summary>
/// 로그인 미션 종류
/// </summary>
public enum LoginMissionType
{
    /// <summary>
    /// Starts at 1: EvenDailyLogin is 2 and OddDailyLogin 3.
    /// </summary>
    NewUserLogin = 1,
    EvenDailyLogin,
    OddDailyLogin,
}

/// <summary>
/// 마켓 종류
/// </summary>
public enum MaketID
{
    /// <summary>
    /// SandBox, Google and Apple are 1 to 3, the same numbers as SandBox, GPGS and GameCenter in
    /// LgnChnID.
    /// </summary>
    None,
    SandBox,
    Google,
    Apple,
}

/// <summary>
/// 상태 이상 타입
/// </summary>
public enum MezType
{
    None,
    Fear,
    Charm,
}

/// <summary>
/// 미션 상태
/// </summary>
public enum MissionSta
{
    Open,
    Clear,
    Complete,
    Close,
    // Not cleared yet.
}

/// <summary>
/// 미션 종류
/// </summary>
public enum MissionType
{
    Daily,
    Week,
    Month,
    OneTime,
    Always,
    Active,
    LogInMission,
    DailyEvent,
    OpenEvent,
    Challenge7,
    Special,
    OneTime_2,
    OneTime_3,
    ComeBackUserReward,
    Special_Add,
    // Weekly event missions; mission types up to it show a go button.
    WeeklyEvent,
}

/// <summary>
/// 몬스터 그룹 타입
/// </summary>
public enum MonGroupType
{
    Normal,
    Monster,
    StgBoss,
    WorldBoss,
    FreCmyBoss,
    RaidBoss,
    Tower,
    RealRaidBoss,
    ServerWorldBoss,
    Breaker,
    CTBoss,
    // Bound of the groups drawn with the shared monster texture.
    IceCaveRaid,
}

/// <summary>
/// 화폐 타입
/// </summary>
public enum MoneyType
{
    /// <summary>
    /// Members without a value follow the one before, so inserting one shifts every implicit value
    /// after it up to the next explicit one.
    /// </summary>
    None = 0,
    Cash,
    GoBell,
    Gold,
    ActPw,
    SvBell,
    BlkCo,
    RedCo,
    WtBell,
    SpclDTk,
    AllMsDTk,
    GoDTk,
    ExpDTk,
    GmDTk,
    RsWkDgnCnt,
    RsEquiDgnCnt,
    ChgNkNmCnt,
    /// <summary>
    /// ChgNkNmCnt is 16, so 17 and 18 have no member.
    /// </summary>
    GrowPay = 19,
    PvPTk,
    RelyDgnTK,
    GudDgnTk,
    DwTk,
    DiaDwTk,
    GageTk,
    ClrTk,
    Mon,
    SoStn,
    PmtMtr,
    UpMtr,
    MTRPMTMTR,
    PackageCash,
    Jw,
    SkPo,
    EtcIt,
    TTLFLG,
    MonthPay,
    VIP_Point = 44,
    PdCnt = 54,
    RsTmTwrCnt = 60,
    LevelPackage = 65,
    FixedGatchaTicket,
    AnySoStn,
    AnySoulStnMonthPay,
    HnrCo = 72,
    OvlPkg = 75,
    PremiumMonthPay,
    Alchemy = 78,
    AlchemyPowder,
    AlchemyBagSize,
    BloodTicket,
    TranscendStone,
    ChallegeStone = 84,
    ChallegePortalReset,
    EternityStone,
    /// <summary>
    /// Equip starts a separate range at 100; Birthday1st is 110 and Max 111, so Max is not a count.
    /// </summary>
    Equip = 100,
    SkTex,
    WorldMapTex,
    Post,
    Loading,
    CartoonTex,
    LevelPackageTex,
    Unit_1,
    Unit_2,
    PrmSelCnt,
    Birthday1st,
    Max,
    /// <summary>
    /// Point types (None to ClrTk) have a default icon in TextData.OriUserPointSpriteName; Count
    /// marks where they end.
    /// </summary>
    Count = 27,
}
