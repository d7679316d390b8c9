/*
 * Spawns the start effect and plays the start sound, then about one second later destroys both the
 * effect and this object.
 */
using UnityEngine;

public class CountUI : MonoBehaviour
{
	private const int m_EndCout = 1;
	private int	m_nCurrentCount;
	
	private GameObject m_StartEffect;

	private	float	m_fRunTime;
	
	void Start ()
	{
		m_fRunTime = 0.0f;
	
		m_StartEffect =  Instantiate(Resources.Load("Effect/UI/Ranking_Start")) as GameObject;
		SoundManager.instance.playFxSound(SoundIndex.Start_Logo);
	}
	
	void release()
	{
		if(m_StartEffect != null)
		{
			Destroy(m_StartEffect);
		}
		
		Destroy(gameObject);
	}
	
	void Update ()
	{
		m_fRunTime += Time.deltaTime;
		
		// Time builds up from deltaTime, so release runs on the first frame after m_EndCout
		// seconds.
		if(m_fRunTime >= m_EndCout)
		{
			release();
		}
	}
}
