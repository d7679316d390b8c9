/*
 * Lists player info categories valued zero to two in declaration order.
 */
using UnityEngine;

public enum PlyerInfoType
{
    Elba,
    Pvp,
    Three, //3trios
}
