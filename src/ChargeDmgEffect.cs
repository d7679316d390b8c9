/*
 * Maps a percentage onto a particle system's count and gravity.
 */
using UnityEngine;

public class ChargeDmgEffect : MonoBehaviour {

	public ParticleSystem		m_ParticleSystem;
	public float nowValue { get; private set; }
	float						minParticles = 0.0f;
	float						maxParticles = 5;
	float						minGravity = 0.0f;
	float						maxGravity = -0.5f;

	public void set_Per(float _value)
	{
		// 50 gives 0.5, so max particles becomes 3 (lerp from 1 to 5) and gravity becomes -0.25.
		// Values of 0 or less hide the system, and values above 100 act as 100.
		nowValue = _value / 100.0f;
		m_ParticleSystem.gameObject.SetActive (nowValue > 0);
		float min = (nowValue > 0) ? 1 : minParticles;
		m_ParticleSystem.maxParticles = (int)Mathf.Lerp (min, maxParticles, nowValue);
		m_ParticleSystem.gravityModifier = Mathf.Lerp (minGravity, maxGravity, nowValue);

	}
}
