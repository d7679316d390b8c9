/*
 * Shows the real-time world boss ranking in a scroll area that reuses a small pool of rows.
 * BringIn builds the pool once and loads the ranking, either from RankBattleManager's cache or
 * from the server, and init_RankList then binds the first rows and sizes the content. As the user
 * scrolls, UpdateListGraphics moves rows leaving one end to the other end and rebinds them to the
 * newly visible entries, which each row's ListIndex tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WorldBossRankUI : UIBase
{
	private int m_nTypeKey = 0;

	public Transform m_ListTrans;

	public tk2dUIScrollableArea m_Scroll;
	/// <summary>
	/// Kept false while the ranking loads so scroll events do not recycle rows against old data.
	/// </summary>
	public bool m_bUpDateScroll = false;

	private int m_nFirstVisibleItemIndex = 0;
	private float m_nScrollOffset = 0f;
	private int m_nNowVisibleIndex = 0;

	private Vector3 listPos;

	private List<RankingList_Obj> m_RankingList = new List<RankingList_Obj>();
	private List<RankingData> m_allRankingData = new List<RankingData>();

	private RankingTabType m_CurrentTabType;
	private RankingSmallTabType m_CurrentSmallTabType;
	
	private float ListItemHei = 140f;
	private int maxVisibleListItem = 1;
	private float listStartY = 190f;
	
	//バックボタン
	public tk2dUIItem m_BackBtn;
	
	public override void BringIn ()
	{
		base.BringIn();
		if (!m_bInit)
		{
			m_CurrentTabType = RankingTabType.WorldBossRank;
			m_CurrentSmallTabType = RankingSmallTabType.WorldBossRealTime;
			Init_InfiniteScroll();
			setRanking();
			
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
		}
		
		m_bInit = true;
	}

	public override void backPopUp(){
		base.backPopUp();
		for(int i=0;i<m_RankingList.Count;i++){
			m_RankingList[i].Release();
		}
	}
	
	void setRanking()
	{
		m_bUpDateScroll = false;
		if(RankBattleManager.instance.haveRanking(m_CurrentTabType, m_CurrentSmallTabType))
		{
			// Passing null signals that the cached ranking is used without an update.
			reciveRankList(null);
		}
		else
		{
			m_Scroll.gameObject.SetActive(false);
			NetManager.instance.Send_RankList (NetRequest.WorldBossRkLst, reciveRankList);
		}
	}
	
	void reciveRankList(Dictionary<string,object> _pData)
	{
		if(_pData!=null){
			RankBattleManager.instance.updateRankList (m_CurrentTabType, m_CurrentSmallTabType, _pData);
		}
		
		m_allRankingData = RankBattleManager.instance.getRankList (m_CurrentTabType, m_CurrentSmallTabType);
		init_RankList(m_allRankingData);
		m_bUpDateScroll = true;
	}
	void init_RankList(List<RankingData> _pRankList)
	{
		m_Scroll.gameObject.SetActive(true);
		m_Scroll.Value = 0;
		
		m_nTypeKey = RankBattleManager.instance.getRankKey (m_CurrentTabType, m_CurrentSmallTabType);
		
		float nYGap = 0f;
		for(int i = 0; i<maxVisibleListItem; i++)
		{
			// Rows beyond the entry count are hidden; rows are stacked downward from listStartY in
			// steps of ListItemHei.
			m_RankingList[i].gameObject.SetActive(i<_pRankList.Count);
			listPos.y = listStartY - nYGap;
			m_RankingList[i].transform.localPosition = listPos;
			if(i<_pRankList.Count)
				update_RankingListItem(i, i, _pRankList[i]);
			nYGap += ListItemHei;
		}
		
		m_nFirstVisibleItemIndex = 0;
		m_nScrollOffset = 0f;
		
		// Content height is entries times 140 plus 30, e.g. 20 entries give 2830.
		m_Scroll.ContentLength = _pRankList.Count * ListItemHei + 30f;
	}
	void update_RankingListItem(int i, int _nListIndex, RankingData _pData)
	{
		m_RankingList[i].ListIndex = _nListIndex;
		m_RankingList[i].set_Data(_pData, m_nTypeKey);
	}
	void Init_InfiniteScroll()
	{
		// The pool covers the visible area plus two spare rows, e.g. a 700-high area gives ceil(5)
		// + 2 = 7 rows.
		maxVisibleListItem = Mathf.CeilToInt(m_Scroll.VisibleAreaLength / ListItemHei) + 2;
		
		GameObject go = null;
		RankingList_Obj RankObj = null;
		for (int i = 0; i < maxVisibleListItem; ++i)
		{
			go = (GameObject)Instantiate(Resources.Load("UI_RH/RankingUI/RankingList_Obj"));
			go.name = i.ToString();
			RankObj = go.GetComponent<RankingList_Obj>();
			go.transform.parent = m_ListTrans;
			m_RankingList.Add(RankObj);
		}
	}
	void OnEnable()
	{
		// Subscribed on enable and removed on disable so a hidden UI gets no scroll callbacks.
		m_Scroll.OnScroll += OnScroll;
	}
	void OnDisable()
	{
		m_Scroll.OnScroll -= OnScroll;
	}

	void OnScroll(tk2dUIScrollableArea scrollableArea)
	{
		if(m_bUpDateScroll)
			UpdateListGraphics();
	}
	void UpdateListGraphics()
	{
		// Converts the normalized scroll value to an offset, e.g. 0.5 × (2830 − 700) = 1065,
		// giving first index floor(1065 / 140) = 7.
		m_nScrollOffset = m_Scroll.Value * (m_Scroll.ContentLength - m_Scroll.VisibleAreaLength);
		
		m_nNowVisibleIndex = Mathf.FloorToInt(m_nScrollOffset / ListItemHei);
		// The upper bound keeps the last pooled row on the last entry; with fewer entries than
		// rows it is negative, and the check below then skips recycling.
		m_nNowVisibleIndex = Mathf.Clamp(m_nNowVisibleIndex, 0, m_allRankingData.Count - maxVisibleListItem);
		
		if (m_nNowVisibleIndex >= 0 && m_nNowVisibleIndex <= (m_allRankingData.Count - maxVisibleListItem))
		{
			if (m_nFirstVisibleItemIndex != m_nNowVisibleIndex)
			{
				if (m_nFirstVisibleItemIndex < m_nNowVisibleIndex)
				{
					// Scrolling down: per step, the row showing the old first entry moves to first
					// + pool − 1, e.g. going from 7 to 8 with 7 rows sends it to entry 14.
					for (int i = m_nFirstVisibleItemIndex + 1; i <= m_nNowVisibleIndex; ++i)
					{
						listItemMove(m_nFirstVisibleItemIndex, (i + maxVisibleListItem - 1));
						m_nFirstVisibleItemIndex++;
					}
				}
				else
				{
					// Scrolling up: per step, the row showing the last visible entry moves to the
					// new first slot.
					for (int i = m_nFirstVisibleItemIndex - 1; i >= m_nNowVisibleIndex; --i)
					{
						listItemMove( (m_nFirstVisibleItemIndex + maxVisibleListItem - 1), i);
						m_nFirstVisibleItemIndex--;
					}
				}
				
				m_nFirstVisibleItemIndex = m_nNowVisibleIndex;
			}
		}
	}
	Vector3 listItemPos;
	void listItemMove(int nNowIndex, int nNextIndex)
	{
		for (int i = 0; i < m_RankingList.Count; ++i)
		{
			// Rows are found by ListIndex rather than list position, since recycling changes which
			// row shows which entry.
			if(m_RankingList[i].ListIndex == nNowIndex)
			{
				listItemPos = m_RankingList[i].transform.localPosition;
				// 190 equals listStartY, so a row for entry n sits at the same height
				// init_RankList would give it.
				listItemPos.y = 190f - nNextIndex * ListItemHei;
				m_RankingList[i].transform.localPosition = listItemPos;
				update_RankingListItem(i, nNextIndex, m_allRankingData[nNextIndex]);
				break;
			}
		}
	}
}
