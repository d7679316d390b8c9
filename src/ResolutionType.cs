/*
 * Lists aspect ratio choices valued zero to three; Resolution16_10 is the default.
 */
using UnityEngine;

public enum ResolutionType
{
    Resolution16_10,
    Resolution16_9,
    Resolution3_2,
    Resolution4_3,
}
