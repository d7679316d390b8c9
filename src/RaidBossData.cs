/*
 * Inspector-set raid boss data: camera and damage-text transforms, appearance event arrays and a
 * texture.
 */
using UnityEngine;

public class RaidBossData : MonoBehaviour
{
	public Transform CameraTrans;
	public Transform DamageTextTrans;
	
	public bool AppearanceEventOn = false;
	public int[] AppearanceEventTime;
	public string[] AppearanceEventName;
	public Vector3[] AppearancePos;

	public Texture JinTexture = null;
}
