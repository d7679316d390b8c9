using UnityEngine;

/// <summary>
/// 모지션 요소 구조체.
/// </summary>
public struct KSkMusic
{
    public int iSoulstoneGrade;
    public int iMusicLevel;
    public int iMusicnMax;

    public KSkMusic(int _soulGrade, int _lv, int _max)
    {
        iSoulstoneGrade = _soulGrade;
        iMusicLevel = _lv;
        iMusicnMax = _max;
    }
}

/// <summary>
/// 스킬 포인트 정보. 
/// 레벨에따른 증가치 확인 해보자.
/// </summary>
public struct SKILLPOLINFO
{
    public int iCreateSkPo;     //스킬포인트 생산량.

    public SKILLPOLINFO(int _value)
    {
        iCreateSkPo = _value;
    }
}

/// <summary>
/// 유저 상태.
/// </summary>
public enum LogInState
{
    /// <summary>
    /// None is 0, so a default LogInState reads as not set.
    /// </summary>
    None = 0,           //  셋팅 안됨.
    LogInWait,          //  로긴 타임 시간 차이 로긴 대기.
    ProgressLogIn,      //  로긴 진행중.    접속 실패시  Eroor = 0 , Wait = 1 

    LogIn,              //  접속 성공 Eroor == SUSCESS

}

/// <summary>
/// 유저 정보 관련 클래스.
/// 싱클톤임.
/// GameLoadMgr.cs 에서 초기화  메모리 이므로 초기화 할때 아껴아껴서..
/// </summary>
public sealed class UserInfo
{
    /// <summary>
    /// The instance is created with the type and lives for the whole run.
    /// </summary>
    public static UserInfo instance = new UserInfo();

    public Vector3 _qobjWaypositions;

    /// <summary>
    /// 로그인 시 변경된 UID 와 이전의 UID 값 비교 .
    /// 로그인 시도 시 마다 갱신 체크 .
    /// </summary>
    int m_iUID;

    /// <summary>
    /// SetUID overwrites without comparing; any comparison with the earlier UID must read GetUID
    /// before this call.
    /// </summary>
    public void SetUID(int _uid)
    {
        this.m_iUID = _uid;
    }

    public int GetUID()
    {
        return this.m_iUID;
    }
}
