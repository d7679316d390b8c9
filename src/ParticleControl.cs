/*
 * Self-destroying effect that is registered with SkillManager while it exists. Its countdown,
 * particles and animations all halt while paused.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {
	[Tooltip("삭제시간")]
	public float m_nDestroyTime;
	
	public ParticleSystem[] m_particle;
	public Animation[] m_ani;
	bool m_bPause;

	void Start()
	{
		SkillManager.instance.addReadyParticle (this);

		if (this.m_nDestroyTime <= 0) {
			// A destroy time of zero or less is turned into a very long countdown.
			this.m_nDestroyTime = 99999999;
		}
	}

	void OnDestroy()
	{
		// Guarded because the manager instance can be null by the time this is destroyed.
		if (SkillManager.instance != null) {
			SkillManager.instance.removeReadyParticle (this);
		}
	}

	void Update ()
	{
		if (!m_bPause) {
			this.m_nDestroyTime -= Time.deltaTime;
			if (this.m_nDestroyTime <= 0) {
				Destroy (this.gameObject);
			}
		}
	}

	public void Pause(bool bPause)
	{
		if (m_bPause != bPause) {
			m_bPause = bPause;
			for (int i = 0; i < m_particle.Length; i++) {
				if (m_particle [i] != null) {
					if (!bPause) {
						m_particle[i].Play(true);
					} else {
						m_particle[i].Pause(true);
					}
				}
			}
			
			for (int i = 0; i < m_ani.Length; i++) {
				if (m_ani [i] != null) {
					foreach (AnimationState state in m_ani[i]) {
						// Animations freeze at speed 0 and resume at speed 1, which keeps their
						// current time.
						state.speed = (bPause) ? 0 : 1;
					}
				}
			}
		}
	}
}
