/*
 * Captures a screen's UI type, tab, sort settings, index list, scroll position and an optional
 * object in one value.
 */
using System.Collections.Generic;
using UnityEngine;

public struct UISaveForm
{
	public UI_InfoType	UIType;
	public int			TabIndex;
	public SortType		SortType;
	public bool[]		SortFlag;
	public List<int>	IndexList;
	public Vector3		ScrollPos;
	public object		UIObject;

	public UISaveForm( UI_InfoType _uiInfoType, int _tab, SortType _sortType, bool[] _sortFlag, List<int> _idxList, Vector3 _scroll, object _uiObject = null )
	{
		UIType		= _uiInfoType;
		TabIndex	= _tab;
		SortType	= _sortType;
		// The flag array and the list are stored by reference, so copies of this struct share
		// them.
		SortFlag	= _sortFlag;
		IndexList	= _idxList;
		ScrollPos	= _scroll;
		UIObject	= _uiObject;
	}
}
