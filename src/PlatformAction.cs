/*
 * Declares a callback taking a success flag and a string, plus platform action kinds.
 */
using UnityEngine;

public delegate void PlatformResultDel(bool sucess, string param);

public enum PlatformAction
{
    Init, 
    LogIn, 
	LogOut,
    GuestLogin,
    Binding,
    ChkConsume,
}
