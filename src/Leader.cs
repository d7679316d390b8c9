using UnityEngine;
using PROTOCOL;
using DG.Tweening;
using System;

/// <summary>
/// 공격력 방어력
/// </summary>
public enum eAtkDef
{
    Def, // 방어력
    Atk, // 공격력
    /// <summary>
    /// Total equals 2, the count of Def and Atk, matching the layout of KindAtkDef.
    /// </summary>
    Total,
}



#region Enum definition

/// <summary>
/// EC_JobRatingStar에서 사용하는 별 + 십자 아이콘 활성화 여부
/// </summary>
public enum EI_EC_JobRateStar_State
{
    SKL_active = 0,
}

#endregion


/// <summary>
/// Monster 데이터와 뷰를 관리하는 클래스
/// </summary>
public class Leader : BaseSortCtrl
{

}
