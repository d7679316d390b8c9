/*
 * Declares a click callback carrying request data and a two-value request state.
 */
using UnityEngine;


public delegate void RequestClickDel(RequestData _data);

public enum RequestState
{
    Wait,
    Clear,
}
