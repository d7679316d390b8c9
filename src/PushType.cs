/*
 * Lists push kinds; None is zero and therefore the default value.
 */
using UnityEngine;

public enum PushType
{
    None,
    LeftRight,
}
