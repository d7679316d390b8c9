using UnityEngine;

/// <summary>
/// Extra cast effects of an attack or of a unit's spawn: per effect the frame it starts on, how it
/// is placed, its name and offset.
/// </summary>
public class AddReadyEff : MonoBehaviour
{
	public int[] readyEffectFrame;
	public ReadyEffectType[] readyEffectType;
	public string[] readyEffectName;
	public Transform[] readyEffectPos;
}
