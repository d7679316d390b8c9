using UnityEngine;

/// <summary>
/// One attack or skill of a unit prefab (UnitAttackData lists them): animation, frames (30 fps)
/// where the cast effect, the hits and the effects fire, and the effect names.
/// </summary>
public class AttackData : MonoBehaviour
{
	public int skillID;
	public AniState m_aniState = AniState.ATTACK;

	public string attackEffectName;
	public string damageEffect;
	public int attackFrame;
	public float[] FxFrame = new float[0];

	public int readyEffectFrame;
	public ReadyEffectType readyEffectType;
	public string readyEffectName;
	public Transform readyEffectPos;

	public PosType atk_spawnPosType;
	public Transform atk_spwanPos;

	public NNumAttackData m_pNNumAtk;
	public SpaData m_pSpaData;
	public AddReadyEff m_pAddReadyEffect;
}
