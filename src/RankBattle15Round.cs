/*
 * Lists three rounds valued zero to two, so Round1 maps to zero.
 */
using UnityEngine;

public enum RankBattle15Round
{
    Round1,
    Round2,
    Round3,
}
