/*
 * Sets a TextMesh's text and, when the rendered width exceeds m_nMaxWidth, hands the text to a
 * TextLabel to wrap at that width. A non-zero m_nFontSize is applied first. A max width of 0 turns
 * the check off.
 */
using UnityEngine;

public class TextChkReLine : MonoBehaviour
{
    public int m_nMaxWidth;
    public TextMesh m_TextMesh;
    public TextLabel m_TextLabel;
    public int m_nFontSize;
    public string TextText;

    private string mText;

    public void ProcessText()
    {
        // 가로 최대길이가 없으면 조절할 필요없다.
        if (m_nMaxWidth == 0)
            return;

        // Width comes from the renderer bounds in world units and is compared with m_nMaxWidth
        // with no scale applied.
        float fWidth = m_TextMesh.renderer.bounds.size.x;

        if (fWidth > m_nMaxWidth)
        {
            if (m_nFontSize != 0)
                m_TextMesh.fontSize = m_nFontSize;
            
            m_TextLabel.maxWidth = m_nMaxWidth;
            m_TextLabel.text = mText;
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
            // Null or empty clears the mesh only if text was shown, and skips ProcessText.
            if (string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(mText))
                {
                    mText = string.Empty;
                    m_TextMesh.text = mText;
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
