/*
 * Animated selection marker that bounces back and forth through sprite frames. Start builds the
 * frame names from the numbers 8 to 10. Update advances one frame every 0.1 seconds, and
 * add_AniIndex reverses direction at either end.
 */
using UnityEngine;

public class SelectElbaImg : MonoBehaviour
{
//====================================================================================================
// Variable.
//====================================================================================================
    [SerializeField] public tk2dSlicedSprite m_SelectImg;

	private float runTime
	{
		get { return m_fRunTime; }
		set { m_fRunTime = value; }
	}
	
	private int dir
	{
		get { return m_nDir; }
		set { m_nDir = value; }
	}

	private int aniIndex
	{
		get { return m_nAniIndex; }
		set { m_nAniIndex = value; }
	}

	private int minNum
	{
		get { return m_nMinNum; }
	}

	private int maxNum
	{
		get { return m_nMaxNum; }
	}

	private float showTime
	{
		get { return m_fFrameShowTime; }
	}

	private string[] spNameArr
	{
		get { return m_SpNameArr; }
	}

	private bool		m_bRun;
	private float	    m_fRunTime;
	private int		    m_nAniIndex;
	private string[]    m_SpNameArr;

	private int			m_nMinNum			= 8;
	private int			m_nMaxNum			= 10;
	private float		m_fFrameShowTime	= 0.1f;

	private string		m_sSpName			= "Elba_";
	private int			m_nDir				= 1;

	public void set_Active(bool _bActive)
	{
        gameObject.SetActive(_bActive);
	}

//====================================================================================================
// MonoBehaviour.
//====================================================================================================
	private void Start()
	{
		// With min 8 and max 10 this gives three frames.
		m_SpNameArr = new string[m_nMaxNum - m_nMinNum + 1];

		for (int i = 0; i < m_SpNameArr.Length; i++) {
			string keyNum = string.Empty;
			// Numbers below 10 get a leading zero, so 8 becomes 08.
			if (10 > (minNum + i)) {
				keyNum = "0" + (minNum + i).ToString();
			}
			else {
				keyNum = (minNum + i).ToString();
			}
			m_SpNameArr[i] = string.Format(TextData.StatInfoText[7], m_sSpName, keyNum);
		}

		m_nDir = 1;
		m_fRunTime = 0f;
		m_nAniIndex = 0;
		m_bRun = true;
	}

	private void Update()
	{
		if (m_bRun) {
			runTime += Time.deltaTime;

			if (runTime >= showTime) {
				add_AniIndex();

				// Subtracting rather than zeroing keeps the leftover time, which holds the frame
				// rate steady across uneven frames.
				runTime = runTime - showTime;
			}
		}
	}

	private void add_AniIndex()
	{
		aniIndex += dir;

		// Past the end, it steps back to the second-last frame and reverses; below zero, it goes
		// to index 1 and turns forward again. End frames are not shown twice, so three frames play
		// 1,2,1,0,1,2.
		if (aniIndex >= spNameArr.Length) {
			aniIndex = spNameArr.Length - 1 - 1;
			dir = -1;
		}
		else if( aniIndex < 0 ) {
			aniIndex = 1;
			dir = 1;
		}

		m_SelectImg.SetSprite(spNameArr[aniIndex]);
	}
}
