using UnityEngine;


/// <summary>
/// Failure kinds only; there is no success member, so a value of this type always means a request
/// went wrong.
/// </summary>
public enum NetResult
{
    ConnectFail,    //연결 실패
    TimeOut,        //일정시간동안 Response 못받음
    JsonSyntaxError,//서버에서 받은 Body Json파싱에러

}
