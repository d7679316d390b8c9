/*
 * Holds a shake's duration and amount, set once by the constructor.
 */
using UnityEngine;

public class ShakeData
{
    public float    nTime;  
    public float    nAmount;

    public ShakeData(float _time, float _amount)
    {
        nTime   = _time;
        nAmount = _amount;
    }
}
