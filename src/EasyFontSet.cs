/*
 * Wraps an EasyFontTextMesh so that a text or colour change rebuilds its mesh only when the new
 * value differs from the last one stored here. The colour setter writes the same value to both the
 * top and bottom gradient colours.
 */
using UnityEngine;

public class EasyFontSet : MonoBehaviour
{
    public EasyFontTextMesh m_EasyFont;

    private string m_Text;
    private Color m_Color;

    public string text
    {
        get
        {
            return m_Text;
        }
        set
        {
            // Compared with the cached m_Text, not the mesh's own text, so changes made directly
            // on m_EasyFont are not seen here.
            if (m_Text != value)
            {
                m_EasyFont.Text = value;
                m_EasyFont.RefreshMeshEditor();
            }

            m_Text = value;
        }
    }

    public Color color
    {
        get
        {
            // The getter reads the mesh's top colour, while the setter compares against the
            // m_Color cache.
            return m_EasyFont.FontColorTop;
        }
        set
        {
            if (m_Color != value)
            {
                m_EasyFont.FontColorTop = value;
                m_EasyFont.FontColorBottom = value;
                m_EasyFont.RefreshMeshEditor();
            }

            m_Color = value;
        }
    }
}
