/*
 * Lists network connection states, numbered from zero in declaration order.
 */
using UnityEngine;

public enum NETSTATE
{
    NONE,

    START,
    SERVER_DOWN,
    SERVER_CONNENTING,

    CONNECT,
    CLOSE,
}
