using UnityEngine;

/// <summary>
/// 플레이어 데이터 관리. 싱글톤.
/// </summary>
public sealed class UserData : BaseSortCtrl
{
}
