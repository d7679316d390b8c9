/*
 * Moves a text mesh at a constant velocity each frame and can fade its top, bottom and outline
 * colours to transparent over a set lifetime. setAutoScrollText sets the text, colours, outline
 * and speeds. It then schedules the whole object for destruction after the same time used for the
 * fade. Update reads speeds that stay zero until that call.
 */
using UnityEngine;

public class AutoScrollText : MonoBehaviour
{
    public EasyFontTextMesh maintext;
    float xSpeed;
    float ySpeed;
    float xPos;
    /// <summary>
    /// Accumulated offset, starting at zero. Update writes it as the text's local position, so the
    /// text starts at its parent's origin rather than where it was placed.
    /// </summary>
    float yPos;

    bool HideText = false;
    float HideTime;

    void Update()
    {
        xPos += xSpeed * Time.deltaTime;
        yPos += ySpeed * Time.deltaTime;

        maintext.transform.localPosition = new Vector3(xPos, yPos, 0f);

        if (HideText)
        {
            // Alpha falls by 1/HideTime per second. With HideTime 2, an alpha of 1 reaches 0 at
            // two seconds, the moment Destroy removes the object.
            maintext.FontColorTop = new Color(maintext.FontColorTop.r, maintext.FontColorTop.g, maintext.FontColorTop.b, maintext.FontColorTop.a - (1f / HideTime) * Time.deltaTime);
            maintext.FontColorBottom = new Color(maintext.FontColorBottom.r, maintext.FontColorBottom.g, maintext.FontColorBottom.b, maintext.FontColorBottom.a - (1 / HideTime) * Time.deltaTime);

            maintext.OutlineColor = new Color(maintext.OutlineColor.r, maintext.OutlineColor.g, maintext.OutlineColor.b, maintext.OutlineColor.a - (1 / HideTime) * Time.deltaTime);

            maintext.RefreshMeshEditor();
        }
    }

    public void setAutoScrollText(string _text, int _size, Color _topColor, Color _botColor, EasyFontTextMesh.TEXT_ANCHOR _anchor, bool _outLine, float _outLineWidth, Color _outLineColor, float _xSpeed, float _ySpeed, float _time, bool _hide)
    {
        maintext.Text = _text;
        maintext.Size = _size;
        maintext.FontSize = _size;
        maintext.FontColorTop = _topColor;
        maintext.FontColorBottom = _botColor;
        maintext.Textanchor = _anchor;
        maintext.EnableOutline = _outLine;

        if (_outLine)
        {
            // High-quality outline is forced on whenever the outline is enabled; the width and
            // colour are only applied in this case.
            maintext.HighQualityOutline = true;
            maintext.OutLineWidth = _outLineWidth;
            maintext.OutlineColor = _outLineColor;
        }

        xSpeed = _xSpeed;
        ySpeed = _ySpeed;

        HideText = _hide;
        HideTime = _time;

        // Destruction is scheduled after _time even when _hide is false.
        Destroy(this.gameObject, _time);
    }
}
