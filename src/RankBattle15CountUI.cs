/*
 * Spawns the round-numbered start effect from Resources along with the start sound, then after two
 * seconds destroys the effect and itself.
 */
using UnityEngine;

public class RankBattle15CountUI : MonoBehaviour
{
	private const int		m_EndCout = 2;
	private int 			m_nCurrentCount;
	private GameObject m_StartEffect;
    private float m_fRunTime;
	public int	m_nRound;
	/// <summary>
	/// m_nRound fills the placeholder, so round 2 loads Effect/UI/ROUND_2.
	/// </summary>
	private string effectName = "Effect/UI/ROUND_{0}";
	
	// Use this for initialization
	void Start ()
	{
		m_fRunTime = 0f;
        m_StartEffect = Instantiate(Resources.Load(TextData.FormatText(effectName, m_nRound))) as GameObject;
        SoundManager.instance.playFxSound(SoundIndex.Start_Logo);
	}

	private void release()
	{
		if (m_StartEffect != null)
		{
			Destroy (m_StartEffect);
		}
		Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fRunTime += Time.deltaTime;
		if (m_fRunTime >= m_EndCout)
		{
			release();
		}
	}

}
