/*
 * Lists server status kinds; Good is zero, so it is the default.
 */
using UnityEngine;
public enum ServerStatus
{
    Good,
    Busy,
    Close,
    New,      
    Full,      
}
