/// <summary>
/// What a popup shows and whom it answers. A popup made from a text alone is a Notice (OK only).
/// </summary>
public class PopupData
{
	/// <summary>
	/// The text-only constructor keeps this Notice default.
	/// </summary>
	public PopupType			type			= PopupType.Notice;
	public string				title			= string.Empty;
	public string				subtext			= string.Empty;
	public string				infotext		= string.Empty;
	public PopupResultDelegate	del;

	/// <summary>
	/// Extra objects set by set_Object and set_Object2; whoever reads them must cast them.
	/// </summary>
	public object				popupObj;
	public object				popupObj2;

	public string				OkImgName		= string.Empty;
	public string				YesImgName		= string.Empty;
	public string				NoImgName		= string.Empty;
	public string				InputBoxDefaultText	= string.Empty;

	public PopupTextCheckDelegate	TextCheckDel;
	public Delegate_Int			intDel;

	public PopupData()
	{
	}

	/// <summary>
	/// With no delegate given, del stays null.
	/// </summary>
	public PopupData(string _subtext, PopupResultDelegate _del = null)
	{
		subtext	= _subtext;
		del		= _del;
	}

	public PopupData(PopupType _type, string _title, string _subtext = "", PopupResultDelegate _del = null)
	{
		type	= _type;
		title	= _title;
		subtext	= _subtext;
		del		= _del;
	}

	/// <summary>
	/// The only constructor that sets infotext; the others leave it empty.
	/// </summary>
	public PopupData(PopupType _type, string _title, string _subtext, string _infotext, PopupResultDelegate _del)
	{
		type		= _type;
		title		= _title;
		subtext		= _subtext;
		infotext	= _infotext;
		del			= _del;
	}

	public void set_Object(object _obj)
	{
		popupObj = _obj;
	}

	public void set_Object2(object _obj)
	{
		popupObj2 = _obj;
	}

	public void set_IntDel(Delegate_Int _del)
	{
		intDel = _del;
	}
}
