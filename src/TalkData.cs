using System.Collections.Generic;

/// <summary>
/// One line of the tutorial talk box: the text, the speaking unit (0 is the player) and what runs
/// when the line is closed.
/// </summary>
public class TalkData
{
	public string text;
	public int unitIndex;
	public voidDel EndDel;

	public TalkData(string _text, int _unitIndex)
	{
		text = _text;
		unitIndex = _unitIndex;
	}
}
