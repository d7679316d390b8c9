/*
 * WtBellMax equals 3, the count of the three WtBell entries before it.
 */
using UnityEngine;



public enum NotificationOption
{
    WtBell_12,
    WtBell_18,
    WtBell_21,

    WtBellMax,
    TownComplete,
    CompanyComplete,

    Max,
}
