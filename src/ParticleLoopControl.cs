/*
 * Restarts every listed particle system, children included, each m_nLoopTime seconds.
 */
using UnityEngine;

public class ParticleLoopControl : MonoBehaviour {
	public ParticleSystem[] particls;
	public float m_nLoopTime;

	float m_nRunTime;

	void Update ()
	{
		m_nRunTime += Time.deltaTime;

		if (m_nRunTime >= m_nLoopTime) {
			m_nRunTime = 0;

			for (int i =0;i<particls.Length;i++)particls[i].Play(true);
		}
	}
}
