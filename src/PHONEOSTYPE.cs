/*
 * Lists phone platform kinds; NONE is zero, so it is the default value.
 */
using UnityEngine;

public enum PHONEOSTYPE
{
    NONE,
    IOS,
    ANDROID,
}
