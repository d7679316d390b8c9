using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// A class, so list entries are shared references and edits through one affect the list.
/// </summary>
public class WordBallonList
{
    public int iWrdIdx;                 // 대사 번호
    /// <summary>
    /// vPos is in world space, while ScreenX and ScreenY hold screen coordinates.
    /// </summary>
    public Vector3 vPos;                // 월드 좌표
    public float fBalThickness;         // 말풍선 키뮬 두께
    public Vector3 max;
    public float ScreenX;
    public float ScreenY;
    public bool bon;
}
