using UnityEngine;


/// <summary>
/// Single flag callback for an option toggle.
/// </summary>
public delegate void NextEquip_OptionDel(bool _isOn);

public enum OptionArrowDir
{
    UP,
    DOWN,
    HIDE,
    // The value did not change.
    EQUAL,
}

/// <summary>
/// Order gives SystemOption 0 and NotificationOption 1.
/// </summary>
public enum OptionType
{
    SystemOption, 
    NotificationOption, 
}
