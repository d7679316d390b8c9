/*
 * Keeps a black drop-shadow TextMesh in step with a main TextMesh. Setting text copies the font
 * size, character size and text to the shadow, but only when the main text's colour is exactly
 * white.
 */
using UnityEngine;

public class FontShadow : MonoBehaviour
{
    public TextMesh    m_Text;
    public TextMesh    m_Shadow;

    public string text
    {
        get
        {
            return m_Text.text;
        }
        set
        {
            m_Text.text = value;
            set_ShadowText(value);
        }
    }

    public Color color
    {
        set
        {
            m_Text.color = value;
        }
    }

    private void set_ShadowText(string _text)
    {
        // For a non-white main text the shadow keeps its previous text. Otherwise the shadow sits
        // 1 right, 1.5 down and 0.01 behind.
        if (m_Text != null && m_Text.color == Color.white)
        {
            m_Shadow.fontSize = m_Text.fontSize;
            m_Shadow.characterSize = m_Text.characterSize;
            m_Shadow.text = m_Text.text;
            m_Shadow.transform.localPosition = new Vector3(1, -1.5f, 0.01f);
            m_Shadow.color = Color.black;
        }
    }
}
