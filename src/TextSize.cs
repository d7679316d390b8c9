/*
 * Measures text drawn by a TextMesh and inserts line breaks so each line fits a given width. Each
 * character's width is found by setting the mesh text to that character alone and reading the
 * renderer bounds, then cached in a Hashtable. The space width is derived from "a a" minus two "a"
 * widths. wrapLine strips <color=#...> and </color> tags before measuring, keeps their positions
 * as RichTextCommand entries, shifts them as newlines are added, and puts the tags back
 * afterwards. Cached widths are only cleared by reset_Size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class RichTextCommand
{
    /// <summary>
    /// m_OriIndex is the tag's position in the tag-free string; m_Index is where it will be
    /// reinserted after wrapping.
    /// </summary>
    int m_OriIndex;
    int m_Index;
    string m_Text;

    public RichTextCommand(int _index, string _text)
    {
        m_OriIndex = m_Index = _index;
        m_Text = _text;
    }

    public int index
    {
        get { return m_Index; }
    }

    public string text
    {
        get { return m_Text; }
    }

    public void add_NewLine(int charIndex)
    {
        // Each newline inserted before the tag's original position moves it one place to the
        // right.
        if (charIndex < m_OriIndex)
            m_Index++;
    }
}

[ExecuteInEditMode]
public class TextSize
{
    Hashtable dict;
    TextMesh textMesh;
    Renderer renderer;
    int m_nLineNum;
    float aWidth;

    public static string StartColor = "<color=#";
    public static char endColorChar = '>';
    public static string EndColor = "</color>";
    public static string NewLine2 = @"\n";
    public static string NewLine = "\n";
    public static string stringA = "a";
    public static string stringAA = "a a";
    public static char charNewLine = '\n';
    public static char charEmpty = ' ';
    public static char charA = 'a';

    List<RichTextCommand> richCommandList = new List<RichTextCommand>();
    /// <summary>
    /// Set again for each opening tag from its measured length; the closing tag "&lt;/color&gt;" is
    /// always 8 characters.
    /// </summary>
    int startCommandLen = 15;
    int endCommandLen = 8;

    /// <summary>
    /// In wrapLine, when a line breaks at a space that is then dropped, this character is appended
    /// in the space's place. This keeps the recorded tag positions aligned when tags are present.
    /// </summary>
    char ASCII_ACK = (char)6;

    public int lineNum { get { return m_nLineNum; } }

    public TextSize(TextMesh tm)
    {
        this.textMesh = tm;
        this.renderer = tm.renderer;
        this.dict = new Hashtable();
        getSpace();
    }

    public void reset_Size()
    {
        this.dict.Clear();
        getSpace();
    }

    /// <summary>
    /// Temporarily replaces the mesh text to measure, then restores it. dict.Add would throw on
    /// existing keys, which is why reset_Size clears first.
    /// </summary>
    void getSpace()
    {
        string s = textMesh.text;

        textMesh.text = stringA;
        aWidth = renderer.bounds.size.x;
        textMesh.text = stringAA;
        // Example: if "a" is 10 wide and "a a" is 26, a space counts as 6.
        float fWidth = renderer.bounds.size.x - (2 * aWidth);
        this.dict.Add(charEmpty, fWidth);
        this.dict.Add(charA, aWidth);

        textMesh.text = s;
    }

    public float GetTextWidth(string s)
    {
        char[] chars = s.ToCharArray();
        float width = 0;
        char c;

        string oldStr = textMesh.text;
        for (int i = 0; i < chars.Length; i++)
        {
            // Any exception for a character is swallowed, and that character adds no width.
            try
            {
                c = chars[i];
                if (this.dict.ContainsKey(c))
                {
                    width += (float)this.dict[c];
                }
                else
                {
                    textMesh.text = string.Empty + c;
                    float f = renderer.bounds.size.x;
                    this.dict.Add(c, f);
                    width += f;
                }
            }
            catch { }
        }

        textMesh.text = oldStr;

        return width;
    }

    public float GetHeightSize()
    {
        return renderer.bounds.size.y;
    }

    public float GetWidthSize()
    {
        return renderer.bounds.size.x;
    }

    public string FitToWidth(float wantedWidth, string allText)
    {
       
        // Literal backslash-n sequences become real newlines before measuring.
        allText = allText.Replace(NewLine2, NewLine);
        textMesh.text = allText;
        // Text narrower than wantedWidth, or a width of 0, is returned unwrapped, and m_nLineNum
        // counts its existing lines.
        if (wantedWidth == 0f || renderer.bounds.size.x < wantedWidth)
        {
            m_nLineNum = allText.Split(charNewLine).Length;
            return allText;
        }

        // Each existing line is wrapped on its own. m_nLineNum counts only the original lines, not
        // the breaks that wrapping adds.
        string[] lines = allText.Split(charNewLine);

        allText = string.Empty;
        m_nLineNum = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            allText += wrapLine(lines[i], wantedWidth);

            m_nLineNum++;

            // Newlines go only between lines, never after the last one.
            if (m_nLineNum < lines.Length)
                allText += charNewLine;
        }

        return allText;
    }

    void add_NewLine(int index)
    {
        for (int i = 0; i < richCommandList.Count; i++)
            richCommandList[i].add_NewLine(index);
    }

    string wrapLine(string s, float w)
    {
        int lineLen;
        // An empty line or a width of 0 is returned unchanged.
        if (s.Length <= 0 || w == 0f)
            return s;

        richCommandList.Clear();

        while (true)
        {
            #region Star/End Loop
            int startIndex = s.IndexOf(StartColor);
            if (startIndex == -1)
                break;

            int endIndex = s.IndexOf(endColorChar, startIndex);
            startCommandLen = endIndex - startIndex + 1;

            string command = s.Substring(startIndex, startCommandLen);
            richCommandList.Add(new RichTextCommand(startIndex, command));

            // The opening tag is removed before searching for the closing tag, so the closing
            // index is in the stripped string. Each opening tag pairs with the next closing tag.
            s = s.Remove(startIndex, startCommandLen);

            endIndex = s.IndexOf(EndColor);
            if (endIndex == -1)
                break;

            command = s.Substring(endIndex, endCommandLen);
            richCommandList.Add(new RichTextCommand(endIndex, command));

            s = s.Remove(endIndex, endCommandLen);
            #endregion
        }

        char c;
        char[] chars = s.ToCharArray();
        float charWidth = 0f;
        float lineWidth = 0f;
        string tempStr = String.Empty;
        int lineHeadIndex = 0;
        int lastEmptyIndex = 0;
        // Widths over 100 keep two 'a' widths of slack; narrower widths use the full width.
        float wordCharSize = (w <= 100f) ? 0 : aWidth*2;
        bool existRichCommand = richCommandList.Count > 0;

        for (int i = 0; i < chars.Length; i++)
        {
            c = chars[i];
            if (c == charEmpty)
                lastEmptyIndex = i;

            if (dict.ContainsKey(c))
            {
                charWidth = (float)dict[c];
            }
            else
            {
                textMesh.text = string.Empty + c;
                charWidth = renderer.bounds.size.x;
                dict.Add(c, charWidth);
            }

            // A line ends when adding this character would reach the limit, or at the last
            // character.
            if ((lineWidth + charWidth) >= (w - wordCharSize) || i == (chars.Length - 1))
            {
                // True when a space lies after the start of the current line, so the break falls
                // at that space. Otherwise the line is cut just after character i, which is kept.
                bool bIsEmpytEndLine = lineHeadIndex < lastEmptyIndex;
                if (bIsEmpytEndLine == false || i == (chars.Length - 1))
                {
                    lastEmptyIndex = i+1;
                }

                for (int j = lineHeadIndex; j < lastEmptyIndex; j++)
                {
                    tempStr += chars[j].ToString();
                }

                if (i < chars.Length-1)
                {
                    tempStr += NewLine;
                    add_NewLine(lastEmptyIndex);
                }

                lineWidth = 0;
                if (existRichCommand && bIsEmpytEndLine)
                    tempStr += ASCII_ACK;

                // Example: "ab cd" overflowing at 'c' (i=3) breaks at the space (index 2), giving
                // "ab\n". The next line starts at index 3, and i is set to 2 so the loop resumes
                // there; the rest gives "ab\ncd".
                lineHeadIndex = (lastEmptyIndex + (bIsEmpytEndLine ? 1 : 0));
                lineLen = lineHeadIndex-1;
                i = lineLen;
            }
            else
            {
                lineWidth += charWidth;
            }
        }

        // Tags are reinserted from last to first. Each index was recorded with the earlier tags
        // removed, and later tags sit further right, so inserting from the end keeps the remaining
        // indices valid.
        for (int i = richCommandList.Count - 1; i >= 0; i--)
            tempStr = tempStr.Insert(richCommandList[i].index, richCommandList[i].text);

        return tempStr;
    }

}
