/// <summary>
/// TitleManager's steps in flow order. TitleUIControl shows TitleText[14 + state] up to
/// UnSupprtDevice, and the title animation runs once the state is past BeforeTitle.
/// </summary>
public enum TITLESTATE
{
    None,
    Init,               // 플랫폼 초기화
    GameAgree,          // 보는 환경 동의
    GDPR,
    BeforeTitle,
    PlatformLogin,
    InitNet,            // 서버 목록
    GameLoginWait,      // 서버 선택 대기
    VersionCheck,
    ResourceDown,
    ResourceLoad,
    LoadTableData,
    GetServerTime,
    MemberLogin,
    UnSupprtDevice,

    UserInfo_PmtMtrList,
    UserInfo_EtcItLst,
    UserInfo_UpMtrList,
    UserInfo_MonList,
    UserInfoResult,
    GetMissionData,
    GetEventData,
    DeteConCheck,
    GetPostData,
    GetChatBlc,
    GetGuildData,
    GetBroData,
    GetNotice,
    End,
}
