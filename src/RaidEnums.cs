using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Values are pinned 0 to 4, so stored or sent numbers keep their meaning if the members are
/// reordered.
/// </summary>
public enum RaidSate
{
    RaidClose = 0,
    RaidOpen = 1,
    RaidClear = 2,
    RaidComplete =3,
    RaidLock=4,
}
public enum RaidResult
{
    NONE,
    WIN,
    LOSE,
}

/// <summary>
/// None takes 0, the default for an unset AI kind.
/// </summary>
public enum RaidAIType
{
    None,
    My,
    View,
    Mon,
    HeroAI,
}

//공격 아닌 제어하는 이펙트 종류
public enum SPAType
{
    None,
    Dash,          //일반공격 파티원 전진 모션
    BackDash,      //일반공격 파티원 뒤로 모션
    Teleport,      // 텔레포트 모션
	Bounds,        //스프라이트 상모 모션
    TelStartPos,   //텔 도착지점 위치
    TargetDash,    //적 front 에 도착하는 Dash

    AngelaDash,    //안젤라VS 특수연출
    DashReturn,    //복귀
    DashWaitReturn,//대기 후 복귀
    TargetCenterDash,//적 중앙 배치으로 이동 공격 모션
}

/// <summary>
/// BipadChildren here shares its name with a PosType member but is a separate type.
/// </summary>
public enum ReadyEffectType
{
    None,
    StaticObj,
    BipadChildren,
    Special,
}
