/*
 * Word-wraps a TextMesh's text to maxWidth with a TextSize helper that caches character widths
 * measured from the mesh. The text setter runs ProcessText only on a change. ProcessText rebuilds
 * the width cache, stores the wrapped result as mText and copies it to the serialized outText.
 * Init reapplies outText on Awake, so text entered in the inspector is wrapped at load, in edit
 * mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextLabel : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public int maxWidth;
    public int maxHeight;
    public TextMesh textMesh;
    [Multiline]
    [SerializeField] string outText = string.Empty;

    TextSize textSize;


    string mText;
    public int lineNum
    {
        get
        {
            // Line count from the most recent FitToWidth call.
            return textSize.lineNum;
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
            if (string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(mText))
                {
                    mText = string.Empty;
                    ProcessText();
                }
            }
            else if (mText != value)
            {
                mText = value;
                ProcessText();
            }
        }
    }

    /// <summary>
    /// Creates the helper if needed, then clears the width cache and re-measures the space and 'a',
    /// so font changes since the last wrap are picked up.
    /// </summary>
    void reset_Size()
    {
        if (textSize == null)
            textSize = new TextSize(textMesh);

        textSize.reset_Size();
    }

    public float GetHeightSize()
    {
        if (textSize == null)
        {
            return 0;
        }
        return textSize.GetHeightSize();
    }

    public float GetWidthSize()
    {
        if (textSize == null)
        {
            return 0;
        }
        return textSize.GetWidthSize();
    }

    public void ProcessText()
    {
        reset_Size();
        // mText now holds the wrapped text with its inserted newlines. Setting the original
        // unwrapped string again therefore counts as a change and wraps it again.
        mText = textSize.FitToWidth(maxWidth, mText);
        textMesh.text = mText;
        outText = mText;
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        textSize = new TextSize(textMesh);
        if (outText != string.Empty)
        {
           // Goes through the setter; mText is still null here, so the value differs and wrapping
           // runs.
           text = outText;
        }
    }

	void Update ()
    {
	
	}
}
