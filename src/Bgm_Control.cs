using UnityEngine;

/// <summary>
/// The background music object: its AudioSource plays the loop at the set volume.
/// </summary>
public class Bgm_Control : MonoBehaviour
{
	AudioSource m_Audio;

	AudioSource audioSrc
	{
		get
		{
			if (m_Audio == null)
			{
				m_Audio = GetComponent<AudioSource>();
				if (m_Audio == null)
					m_Audio = gameObject.AddComponent<AudioSource>();
				m_Audio.loop = true;
			}
			return m_Audio;
		}
	}

	public void setVolume(float _volume)
	{
		audioSrc.volume = _volume;
	}

	void OnEnable()
	{
		audioSrc.Play();
	}
}
