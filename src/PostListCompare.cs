/*
 * Sorts mail list entries by postData.cTime. The constructor flag sets the direction and is not
 * inverted: true puts later times first and false puts earlier times first. Equal times compare as
 * 0.
 */
using System.Collections.Generic;

public class PostListCompare : IComparer<PostListItem_Obj>
{
	private bool sortFlag;

	public PostListCompare(bool _flag)
	{
		sortFlag = _flag;
	}

	public int Compare(PostListItem_Obj x, PostListItem_Obj y)
	{
		int result = 0;
		result = sort_Date(x, y, sortFlag);
		return result;
	}

	/// <summary>
	/// For example, with _flag true and y later than x, the method returns 1, so x moves after y.
	/// </summary>
	private int sort_Date(PostListItem_Obj x, PostListItem_Obj y, bool _flag)
	{
		if (y.postData.cTime > x.postData.cTime)
		{
			if (_flag)
			{
				return 1;
			}
			return -1;
		}
		if (y.postData.cTime < x.postData.cTime)
		{
			if (_flag)
			{
				return -1;
			}
			return 1;
		}
		return 0;
	}
}
