/*
 * Shrinks a TextMesh's font size until its rendered width fits a maximum width scaled by the
 * object's world x-scale. A max width of 0 turns this off. A non-zero m_nFontSize resets the font
 * to that size before each fit, so repeated text changes start from the same size and do not keep
 * shrinking.
 */
using UnityEngine;

public class TextReSize : MonoBehaviour
{
    public int m_nMaxWidth;
    public TextMesh m_TextMesh;
    public int m_nFontSize;

    private string mText;

    public Color color
    {
        get
        {
            return m_TextMesh.color;
        }
        set
        {
            m_TextMesh.color = value;
        }
    }

    void Awake()
    {
        ProcessText();
    }

    public void ProcessText()
    {
        // 가로 최대길이가 없으면 조절할 필요없다.
        if (m_nMaxWidth == 0)
            return;

        if (m_nFontSize != 0)
            m_TextMesh.fontSize = m_nFontSize;

        // Example: a max width of 200 with a lossy x-scale of 0.5 gives 100 world units.
        int nWidth = (int)(m_nMaxWidth * (transform.lossyScale.x / 1f));

        // 텍스트의 가로 길이가 최대길이를 넘어가면 최대길이에 맞게 FontSize를 조절한다.
        if (m_TextMesh.renderer.bounds.size.x > nWidth)
        {
            // Example: nWidth 100 over a rendered width of 125 gives 0.8, so font size 30 becomes
            // 24; the int cast rounds down.
            float fSizeV = (nWidth / m_TextMesh.renderer.bounds.size.x);
            m_TextMesh.fontSize = (int)(m_TextMesh.fontSize * fSizeV);
        }
    }

    public string text
    {
        get
        {
            return mText;
        }
        set
        {
            // Unlike TextChkReLine, clearing the text here still runs ProcessText.
            if (string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(mText))
                {
                    mText = string.Empty;
                    m_TextMesh.text = mText;
                    ProcessText();
                }
            }
            else if (mText != value)
            {
                mText = value;
                m_TextMesh.text = mText;
                ProcessText();
            }
        }
    }
}
