using System.Collections.Generic;

/// <summary>
/// One tutorial step read from the TutoData text: its kind, the events run at start, each frame and
/// end, the talking unit and text, and for a touch step the button to touch.
/// </summary>
public class TutoData
{
	public TutoKind kind;
	public int DelStartIndex;
	public int DelUpdateIndex;
	public int DelEndIndex;
	public voidDelTutoData start;
	public voidDelTutoData update;
	public voidDelTutoData end;
	public int UnitIndex;
	public string text = string.Empty;
	public int TouchIndex;

	/// <summary>
	/// The registered button of a touch step.
	/// </summary>
	public TutoBtnClass touchObj
	{
		get
		{
			TutoBtnClass btn;
			return TutoManager.instance.TutoObject.TryGetValue( TouchIndex, out btn ) ? btn : null;
		}
	}

	public void Start()
	{
		if( start != null )	start( DelStartIndex, this );
	}

	public void End()
	{
		if( end != null )	end( DelEndIndex, this );
	}

	/// <summary>
	/// A touch step goes on once its button exists.
	/// </summary>
	public bool TouchCheck()
	{
		return touchObj != null && touchObj.Obj != null;
	}

	/// <summary>
	/// True when the button keeps its place (no arrow move is needed).
	/// </summary>
	public bool Check_MoveObjZ()
	{
		return touchObj != null && !touchObj.PosChangeFlag;
	}
}
