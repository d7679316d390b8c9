using UnityEngine;

/// <summary>
/// Scroll 타입
/// </summary>
public enum ScrollSelectType
{
    Front,
    Center,
    End,
}
