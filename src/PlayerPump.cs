using UnityEngine;

/// <summary>
/// 동력기 상태
/// </summary>
public enum SoVeStn_Type
{
    InBld,         // 건물 보관중
    Mx_Full,       // 만충
    Com_Full_CANT, // 완충(충전할수 없는 상태).
    Com_Full,      // 완충(미전송)    
    Com_Full_CAN,  // 완충(전송가능)   
    InTeam,        // 파티 중
};

// 모드 이펙트 처리.
public enum SoVe_ModeEffect
{
    Fire,
    Water,
    /// <summary>
    /// Max is 2, the number of effects, and can size arrays indexed by this enum.
    /// </summary>
    Max,
};

// 동력기 솔 타입
public enum soveStn_soulType
{
    Fire,
    Water,
    /// <summary>
    /// Max is 2, the number of soul types.
    /// </summary>
    Max,
};

/// <summary>
/// 동력기 슬러어 선택시 보내는 콜백
/// </summary>
/// <param name="_sovNum">동력기 번호</param>
public delegate void SoVeStnSlotSelectRecieveDel(int _sovNum);
/// <summary>
/// Unlike the single-value callbacks, this one carries both the slot number and the serial.
/// </summary>
public delegate void SoVeStnSlotSelectRecieveDel2(int _sovStnSlotNum, ulong _sovSerial);

/// <summary>
/// 동력기 슬러어 선택시 보내는 콜백
/// </summary>
/// <param name="_sovSerial">동력기 시리얼값</param>
public delegate void SoVeStnSlotSelectRecieveDel3(ulong _sovSerial);
