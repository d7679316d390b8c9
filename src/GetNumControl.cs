/*
 * Shows a floating yellow count text that pops, springs upward and fades, then hides itself after
 * one second. set_GetNum activates, places and fills the text and starts the tweens. LateUpdate
 * counts time, fades the text from 0.4 s and deactivates the object at 1 s.
 */
using UnityEngine;

public class GetNumControl : MonoBehaviour 
{
    #region 기존 데미지
    public tk2dTextMesh m_GetNumText;
    bool m_bRun;

    Vector3 m_pos;
    float m_fRunTime;

    Transform m_Trans;

    bool m_bInit;

    void Init()
    {
        if (!m_bInit)
        {
            m_Trans = transform;
            m_bInit = true;
        }

        m_Trans.localScale = Vector3.one;
        m_bRun = true;
        m_fRunTime = 0;
    }

    Vector3 movePos;
    Vector3 startPos;
    Color m_OriColor;
    Color m_AlphaColor;

    // Update is called once per frame
    void LateUpdate()
    {
        if (m_bRun == true)
        {
            m_fRunTime += Time.deltaTime;


            // The lerp factor is the time past 0.4 s. At 1 s it is 0.6, so the text is still
            // partly opaque when it is hidden.
            if (m_fRunTime >= 0.4f)
            {
                m_GetNumText.color = Color.Lerp(m_OriColor, m_AlphaColor, m_fRunTime - 0.4f);
            }

            if (m_fRunTime >= 1f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void set_GetNum(Vector3 _pos, int _getCount)
    {
        gameObject.SetActive(true);
        transform.position = _pos;

        Init();

        m_Trans.localScale = Vector3.one;

        m_OriColor = Color.yellow;
        m_AlphaColor = new Color(m_OriColor.a, m_OriColor.g, m_OriColor.b, 0);
        m_GetNumText.color = m_OriColor;
        m_GetNumText.text = string.Format(TextData.StatInfoText[4], _getCount);

        // The text is lifted 21 units, with random jitter of up to 2 units sideways and 1 unit
        // vertically, so several counts do not stack exactly.
        m_pos = m_Trans.position + new Vector3(0, 21f,- 1f);

        m_pos.x += Random.Range(-2f, 2f);
        m_pos.y += Random.Range(-1f, 1f);

        m_Trans.position = m_pos;
        PunchScale.Do(gameObject, m_Trans.localScale * 1.5f, 0.5f, 0f);

        TransAni.position(m_Trans.gameObject).@set(m_pos + DefineClass.gDamageUpPos, 0.5f, new EasingFunction(TransType.spring), 0.5f);
    }

    #endregion
}
