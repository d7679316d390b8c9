using UnityEngine;

/// <summary>
/// Vertical list over a tk2dUIScrollableArea that reuses a fixed pool of rows: the caller makes the
/// pool once and is asked to fill row objIdx with data index dataIdx whenever the view moves.
/// </summary>
public class UIScroll : MonoBehaviour
{
	public delegate void SetDataDel(int _objIdx, int _dataIdx);

	public tk2dUIScrollableArea m_ScrollArea;
	public float m_fStartY = 0f;
	public float m_fItemHeight = 100f;
	// Rows that fit in the view plus one, so a partly scrolled view stays covered.
	public int m_nPoolCount = 8;

	int m_nDataCount;
	int m_nFirstIdx = -1;
	SetDataDel m_SetDel;

	public GameObject contentContainer { get { return m_ScrollArea.contentContainer; } }

	public void init(int _dataCount, Delegate_Int _makeDel, SetDataDel _setDel)
	{
		m_nDataCount = _dataCount;
		m_SetDel = _setDel;
		_makeDel(m_nPoolCount);

		m_ScrollArea.OnScroll -= OnScroll;
		m_ScrollArea.OnScroll += OnScroll;
		m_ScrollArea.ContentLength = m_fItemHeight * _dataCount;
		m_ScrollArea.SetScrollPercentWithoutEvent(0f);
		m_nFirstIdx = -1;
		refresh();
	}

	public Vector3 get_ListItemPos(int _dataIdx)
	{
		return new Vector3(0f, m_fStartY - m_fItemHeight * _dataIdx, 0f);
	}

	void OnScroll(tk2dUIScrollableArea _area)
	{
		refresh();
	}

	void refresh()
	{
		float offset = Mathf.Max(m_ScrollArea.ContentLength - m_ScrollArea.VisibleAreaLength, 0f) * m_ScrollArea.Value;
		int first = Mathf.Clamp((int)(offset / m_fItemHeight), 0, Mathf.Max(m_nDataCount - m_nPoolCount, 0));
		if (first == m_nFirstIdx) return;
		m_nFirstIdx = first;
		for (int i = 0; i < m_nPoolCount; i++)
			m_SetDel(i, first + i);
	}
}
