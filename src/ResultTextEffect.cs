/*
 * Pops in each clear-text sprite in turn with a punch-scale animation staggered by 0.3 seconds.
 * Start callbacks show sprites in order through a shared counter, and each end callback resets the
 * most recently started sprite to full scale.
 */
using UnityEngine;

public class ResultTextEffect : MonoBehaviour
{
    private const float TEXTGAP_TIME = 0.3f;
    private const float TEXTANI_TIME = 0.5f;

    public tk2dSprite[] m_ClearText;

    private int m_nTextCount = 0;

    // Use this for initialization
    void Start ()
    {
        TimeManager.instance.set_TimeState(TimeState.Normal);

        for (int i = 0; i < m_ClearText.Length; ++i)
        {
            // Sprite i waits 0.3 times i seconds, so three sprites start at 0, 0.3 and 0.6
            // seconds.
            PunchScale.Do(m_ClearText[i].gameObject, Vector3.one, TEXTANI_TIME, TEXTGAP_TIME * i,startDel, endDel);
        }
	}

    void startDel(EZAnimation anim)
    {
        m_ClearText[m_nTextCount++].gameObject.SetActive(true);
    }

    void endDel(EZAnimation anim)
    {
        m_ClearText[m_nTextCount-1].gameObject.transform.localScale = Vector3.one;
    }
}
