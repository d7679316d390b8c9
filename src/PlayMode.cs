/*
 * Lists playback modes numbered zero to two; once is the default value.
 */
using UnityEngine;

public enum PlayMode
{
    once,
    Loop,
    DelayWithLoop,
}
