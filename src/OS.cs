/*
 * Values start at one, so a default of zero matches neither member.
 */
using UnityEngine;

public enum OS
{
    IOS = 1,
    AOS = 2,
}
