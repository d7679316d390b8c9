/*
 * Drives the ranking screen: a column of main tabs that expand to show their sub tabs, above a
 * scrolling list of RankingList_Obj rows for the chosen sub tab. BringIn runs setup once: it
 * labels the tabs, picks the starting tab, builds a fixed pool of rows, lays out the tabs and
 * loads the first list. Each tab change calls set_TabSetting for layout, then setRanking, which
 * takes the list from RankBattleManager's cache or requests it; reciveRankList then fills the
 * pool. While scrolling, UpdateListGraphics moves rows from one end of the pool to the other and
 * loads the matching entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Ranking : UIBase {

	/// <summary>
	/// Holds the number of sub tabs under each main tab. Sub tab buttons are numbered across all
	/// main tabs, so a sub tab's index equals the counts of all earlier main tabs plus its place
	/// under its own tab, and this global index is its RankingSmallTabType value.
	/// </summary>
	public int[] m_nMainTabSubCount;
	
	[Header("Main")]
	public tk2dUIItem[]		m_aMainTabButton;
	public tk2dSprite[]		m_aTabButtonSp;
	public tk2dSprite[]		m_aTabButtonText;
	public EasyFontSet[]	m_aTabButtonEasyText;

	[Header("Sub")]
	public tk2dUIItem[]		m_aSubTapBtn;
	public tk2dSprite[]		m_aSubTapSp;
	public tk2dSprite[]		m_aSubTapText;
	public EasyFontSet[]	m_aSubTapEasyText;

	public tk2dUIScrollableArea	m_TabScroll;
	
	RankingTabType			m_CurrentTabType;
	RankingSmallTabType		m_CurrentSmallTabType;
	int						m_nTypeKey;

	/// <summary>
	/// Indexed by RankingSmallTabType value. The six guild boss week tabs share one request and are
	/// told apart by the stage index that setRanking sends.
	/// </summary>
	NetRequest[] RankProtocol = new NetRequest[] { NetRequest.RnRkLiveLst , NetRequest.RnRkLst ,
		NetRequest.RnRk15LiveLst , NetRequest.RnRk15Lst ,
		NetRequest.MonFPPkLst , NetRequest.PTMonFPPkLst ,
		NetRequest.BldAlcFPRk ,	NetRequest.BldAlcRank ,
		NetRequest.BldAlcRaidWeekRkLst , NetRequest.BldAlcRaidWeekRkLst , NetRequest.BldAlcRaidWeekRkLst , NetRequest.BldAlcRaidWeekRkLst,
		NetRequest.BldAlcRaidWeekRkLst , NetRequest.BldAlcRaidWeekRkLst ,NetRequest.WorldBossRkLst,
		NetRequest.WorldBossLstRkLst
	};

	float				TabStartY = 230.0f;
	Vector3				m_vTapPos = Vector3.zero;
	float				m_TabHei = 60.0f;
	float				m_SubHei = 55.0f;

	Vector3				btnPos = Vector3.zero;
	float				btnMainMoveTime = 0.2f;
	float				btnSubMoveTime = 0.3f;

	// UpDate
	public UnityEngine.Transform m_ListTrans;
	/// <summary>
	/// Fixed pool of rows reused for every list. Each row's ListIndex records which entry it shows.
	/// </summary>
	List<RankingList_Obj> m_RankingList = new List<RankingList_Obj>();
	public tk2dUIScrollableArea m_Scroll;

	List<RankingData> m_allRankingData = new List<RankingData>();
	float			ListItemHei = 140f;
	int				maxVisibleListItem = 1;
	float			listStartY = 190f;

	int				m_nFirstVisibleItemIndex;
	float			m_nScrollOffset;
	int				m_nNowVisibleIndex;

	/// <summary>
	/// Scroll events recycle rows only while this is true. setRanking clears it until a list is
	/// loaded, so scrolling during a request leaves the rows alone.
	/// </summary>
	public bool		m_bUpDateScroll = false;
	private Vector3 listPos = Vector3.zero;
	private Vector3 listItemPos = Vector3.zero;


	List<GuildRaidTableData> m_GuildRaidList = new List<GuildRaidTableData>();

	List<ScrollTouchEvent> touchLst = new List<ScrollTouchEvent>();

	/// <summary>
	/// Advances each touch wrapper, which is how tab clicks reach set_SmallTab and set_MainTab.
	/// </summary>
	void Update()
	{
		for(int i = 0; i < touchLst.Count; i++)
		{
			if(touchLst[i] != null)
				touchLst[i].Update();
		}
	}

	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);

		if(!m_bInit)
		{
			// 인덱스 조절을 위하여

			init_ButtonText();

			// The linked tab is read once and then reset to RankBattle.
			m_CurrentTabType = GameData.LinkRankingType;
			GameData.LinkRankingType = RankingTabType.RankBattle;

			if(m_CurrentTabType == RankingTabType.Guild)
				m_CurrentSmallTabType = RankingSmallTabType.GuildBattle;
			else if(m_CurrentTabType == RankingTabType.RankBattle15)
				m_CurrentSmallTabType = RankingSmallTabType.RankBattle15RealTime;
			else if(m_CurrentTabType == RankingTabType.GuildBossWeekReward)
			{
				m_CurrentSmallTabType = RankingSmallTabType.GuildBossWeekReward1;

				// m_GuildRaidList was filled by init_ButtonText just before. A match at position i
				// selects GuildBossWeekReward1 + i, so i = 2 gives GuildBossWeekReward3; with no
				// match, the first week stays selected.
				if(GameData.SelectGuildBossIndex != 0) // 업적같은 다른데서 들어왔을 때 몇주차 탭에 들어가게 할지 정하는 코드
				{
					for(int i = 0 ; i < m_GuildRaidList.Count ; i++)
					{
						if(m_GuildRaidList[i].StgIDX == GameData.SelectGuildBossIndex)
						{
							m_CurrentSmallTabType = (RankingSmallTabType)(i + (int)RankingSmallTabType.GuildBossWeekReward1);
							break;
						}
					}					
				}
			}					
			else if(m_CurrentTabType == RankingTabType.WorldBossRank)
				m_CurrentSmallTabType = RankingSmallTabType.WorldBossRealTime;
			else
				m_CurrentSmallTabType = RankingSmallTabType.RealTimeRanking;

			// The pool must exist before setRanking runs, because init_RankList indexes
			// m_RankingList.
			Init_InfiniteScroll();

			set_TabSetting();
			setRanking();

			for(int i = 0; i < m_aSubTapBtn.Length; i++)
				touchLst.Add(new ScrollTouchEvent().Set_OnClickUIItem(m_aSubTapBtn[i] , set_SmallTab));

			for(int i = 0; i < m_aMainTabButton.Length; i++)
				touchLst.Add(new ScrollTouchEvent().Set_OnClickUIItem(m_aMainTabButton[i] , set_MainTab));
		}		

		m_bInit = true;
	}

	/// <summary>
	/// Keeps guild raid entries whose stage lies in a RaidBoss world, in table order, and uses them
	/// to label the six week sub tabs. Fewer than six kept entries would index past the list.
	/// </summary>
	void init_ButtonText()
	{
		// 보스 스테이지
		foreach(var data in TableDataManager.instance.Dic_GuildRaidTableData)
		{
			StageData stageData = new StageData(data.Value.StgIDX); // StgIDX로 월드IDX 추출
			if(TableDataManager.instance.get_WorldTableData(stageData.worldIndex).dungeonType == DungeonType.RaidBoss)
				m_GuildRaidList.Add(data.Value);
		}

		m_aTabButtonEasyText[4].text = TextData.WorldBossText[11];

		for(int i = (int)RankingSmallTabType.GuildBossWeekReward1 ; i <= (int)RankingSmallTabType.GuildBossWeekReward6 ; i++)
			m_aSubTapEasyText[i].text = TableDataManager.instance.get_StageTableData(m_GuildRaidList[i - (int)RankingSmallTabType.GuildBossWeekReward1].StgIDX).stageName;
				
		m_aTabButtonEasyText[5].text = TextData.WorldBossText[12];

		for(int i = (int)RankingSmallTabType.WorldBossRealTime ; i <= (int)RankingSmallTabType.WorldBossPreTime ; i++)
			m_aSubTapEasyText[i].text = TextData.WorldBossText[13 + i - (int)RankingSmallTabType.WorldBossRealTime]; // "실시간", "지난주"
	}
	public override void backPopUp()
	{
		base.backPopUp();

		for(int i = 0; i < m_RankingList.Count; i++)
			m_RankingList[i].Release();
	}

	/// <summary>
	/// Main tab i sits at TabStartY - i * m_TabHei, and tabs after the selected one move down by
	/// m_SubHei times its sub tab count. For example, with tab 1 selected and 2 sub tabs, tab 3
	/// goes to 230 - 180 - 110 = -60. Sub tabs of the selected tab go to -m_SubHei * (j + 1), and
	/// all others go to 0.
	/// </summary>
	void set_TabSetting()
	{
		int curIndex = 0;
		float fSumHei = 0;

		for(int i = 0; i < m_aMainTabButton.Length; i++)
		{
			bool		bSelect = (i == (int)m_CurrentTabType);
			
			btnPos.y = TabStartY + i * -m_TabHei;
			fSumHei += m_TabHei;

			if(i > (int)m_CurrentTabType)
				btnPos.y -= m_SubHei * m_nMainTabSubCount[(int)m_CurrentTabType];

			TransAni.position(m_aMainTabButton[i].gameObject).set(btnPos , btnMainMoveTime , TransType.linear);

			m_aTabButtonSp[i].SetSprite(TextData.getSpriteName(TextData.CommonButton, (bSelect)? 19: 20));
			
			if(m_aTabButtonText[i] != null)
				m_aTabButtonText[i].color = (bSelect)? Color.white : Color.gray;
			else
				m_aTabButtonEasyText[i].color = (bSelect)? Color.white : Color.gray;

			// curIndex counts every sub button across all main tabs, which is why it is compared
			// with the global m_CurrentSmallTabType.
			for(int j = 0; j < m_nMainTabSubCount[i]; j++)
			{
				bool		bSubSelect = (curIndex == (int)m_CurrentSmallTabType);
				
				btnPos.y = (bSelect)? -m_SubHei * (j+1): 0;
				
				TransAni.position(m_aSubTapBtn[curIndex].gameObject).set(btnPos , btnSubMoveTime , TransType.linear);
				
				m_aSubTapSp[curIndex].SetSprite(TextData.getSpriteName(TextData.CommonButton, (bSubSelect)? 21: 22));
				
				if(m_aSubTapText[curIndex] != null)
					m_aSubTapText[curIndex].color = (bSubSelect)? Color.white : Color.gray;
				else
					m_aSubTapEasyText[curIndex].color = (bSubSelect)? Color.white : Color.gray;

				if(bSelect)
					fSumHei += m_SubHei;

				curIndex++;
			}
		}

		// fSumHei is the height of all main tabs plus the selected tab's sub tabs. The scroll is
		// repositioned only when the content grows, to the selected group's bottom edge as a
		// fraction. With 6 tabs and tab 4 selected with 6 sub tabs, that is (300 + 330) / 690 ≈
		// 0.91.
		bool		bSizeChange = m_TabScroll.ContentLength < fSumHei;

		m_TabScroll.ContentLength = fSumHei;

		if(bSizeChange)
		{
			m_TabScroll.Value = ( (m_TabHei * ((int)m_CurrentTabType+1)) + ( m_SubHei * m_nMainTabSubCount[(int)m_CurrentTabType] ) ) / fSumHei;
		}
	}

	/// <summary>
	/// An unmatched button falls back to RankBattle, and reselecting the current main tab does
	/// nothing. Otherwise each main tab opens on a fixed default sub tab.
	/// </summary>
	void set_MainTab(tk2dUIItem _typeBtn)
	{
		RankingTabType curType = RankingTabType.RankBattle;
		
		for(int i = 0;  i < m_aMainTabButton.Length; i++)
		{
			if(_typeBtn == m_aMainTabButton[i])
			{
				curType = (RankingTabType)i;
				break;
			}
		}
		
		if(curType == m_CurrentTabType)
			return;
		
		m_CurrentTabType = curType;

		switch(m_CurrentTabType)
		{
		case RankingTabType.RankBattle:
			m_CurrentSmallTabType = RankingSmallTabType.RealTimeRanking;
			break;
		case RankingTabType.RankBattle15:
			m_CurrentSmallTabType = RankingSmallTabType.RankBattle15RealTime;
			break;
		case RankingTabType.Power:
			m_CurrentSmallTabType = RankingSmallTabType.AllPower;
			break;
		case RankingTabType.Guild:
			m_CurrentSmallTabType = RankingSmallTabType.GuildPower;
			break;
		case RankingTabType.GuildBossWeekReward:
			m_CurrentSmallTabType = RankingSmallTabType.GuildBossWeekReward1;
			break;
		case RankingTabType.WorldBossRank:
			m_CurrentSmallTabType = RankingSmallTabType.WorldBossRealTime;
			break;
		}

		set_TabSetting();
		setRanking();
	}

	void set_SmallTab(tk2dUIItem _typeBtn)
	{
		RankingSmallTabType curType = RankingSmallTabType.RealTimeRanking;
		
		for(int i = 0;  i < m_aSubTapBtn.Length; i++)
		{
			if(_typeBtn == m_aSubTapBtn[i])
			{
				curType = (RankingSmallTabType)i;
				break;
			}
		}

		// Sub tabs not listed here, including RealTimeRanking and the fallback for an unmatched
		// button, belong to RankBattle.
		RankingTabType curMainType = RankingTabType.RankBattle;
		switch(curType) // 어떤 메인 탭에 속하는가 그러한
		{
		case RankingSmallTabType.AllPower:
		case RankingSmallTabType.PartyPower:		
			curMainType = RankingTabType.Power;
			break;
		case RankingSmallTabType.GuildPower:
		case RankingSmallTabType.GuildBattle:
			curMainType = RankingTabType.Guild;
			break;
		case RankingSmallTabType.RankBattle15RealTime:
		case RankingSmallTabType.RankBattle15PreWeek:
			curMainType = RankingTabType.RankBattle15;
			break;
		case RankingSmallTabType.GuildBossWeekReward1:
		case RankingSmallTabType.GuildBossWeekReward2:
		case RankingSmallTabType.GuildBossWeekReward3:
		case RankingSmallTabType.GuildBossWeekReward4:
		case RankingSmallTabType.GuildBossWeekReward5:
		case RankingSmallTabType.GuildBossWeekReward6:
			curMainType = RankingTabType.GuildBossWeekReward;
			break;
		case RankingSmallTabType.WorldBossRealTime:
		case RankingSmallTabType.WorldBossPreTime:
			curMainType = RankingTabType.WorldBossRank;
			break;
		}
		
		if(curType == m_CurrentSmallTabType)
			return;
				
		m_CurrentTabType = curMainType;
		m_CurrentSmallTabType = curType;

		set_TabSetting();
		setRanking();
	}

	/// <summary>
	/// A cached list is shown at once through reciveRankList(null). Otherwise the list is hidden
	/// until the reply arrives, and a week tab sends the StgIDX of its m_GuildRaidList entry.
	/// </summary>
	void setRanking()
	{
		m_bUpDateScroll = false;

		if(RankBattleManager.instance.haveRanking(m_CurrentTabType , m_CurrentSmallTabType))
			reciveRankList(null);
		else
		{
			m_Scroll.gameObject.SetActive(false);

			if((int)RankingSmallTabType.GuildBossWeekReward1 <= (int)m_CurrentSmallTabType && (int)m_CurrentSmallTabType <= (int)RankingSmallTabType.GuildBossWeekReward6)
				NetManager.instance.Send_RankList(RankProtocol[(int)m_CurrentSmallTabType] , m_GuildRaidList[(int)m_CurrentSmallTabType - (int)RankingSmallTabType.GuildBossWeekReward1].StgIDX , reciveRankList);
			else
				NetManager.instance.Send_RankList(RankProtocol[(int)m_CurrentSmallTabType] , reciveRankList);
		}
	}

	/// <summary>
	/// null means the cache already holds the list. A real reply is stored first, and in both cases
	/// the list is read back from RankBattleManager.
	/// </summary>
	void reciveRankList(Dictionary<string, object> _pData)
	{
		if(_pData != null)
			RankBattleManager.instance.updateRankList(m_CurrentTabType , m_CurrentSmallTabType , _pData);
		
		m_allRankingData = RankBattleManager.instance.getRankList(m_CurrentTabType , m_CurrentSmallTabType);

		init_RankList(m_allRankingData);

		m_bUpDateScroll = true;
	}

	/// <summary>
	/// Rows are placed from listStartY downward, one ListItemHei apart, and row i gets entry i;
	/// rows past the entry count are hidden. The content length is count * 140 + 30, so 25 entries
	/// give 3530.
	/// </summary>
	void init_RankList(List<RankingData> _pRankList)
	{
		// 랭킹표시
		m_Scroll.gameObject.SetActive(true);

		m_Scroll.Value = 0;
		m_nTypeKey = RankBattleManager.instance.getRankKey(m_CurrentTabType , m_CurrentSmallTabType);
		
		float fStartY = 0;
		
		for(int i = 0; i < maxVisibleListItem; i++)
		{
			m_RankingList[i].gameObject.SetActive(i < _pRankList.Count);
			
			listPos.y = listStartY - fStartY;
			m_RankingList[i].transform.localPosition = listPos;
			
			if(i < _pRankList.Count)
				update_RankingListItem(i, i ,_pRankList[i]);
			
			fStartY += ListItemHei;
		}
		
		m_nFirstVisibleItemIndex = 0;
		m_nScrollOffset = 0;
		
		m_Scroll.ContentLength = (_pRankList.Count * ListItemHei) + 30;
	}

	void update_RankingListItem(int i, int _nListIndex , RankingData _pData)
	{
		m_RankingList[i].ListIndex = _nListIndex;
		m_RankingList[i].set_Data(_pData , m_nTypeKey);
	}

	/// <summary>
	/// The pool covers the visible area plus two spare rows. A 600-unit view gives ceil(600 / 140)
	/// + 2 = 7 rows.
	/// </summary>
	void Init_InfiniteScroll()
	{
		maxVisibleListItem = Mathf.CeilToInt(m_Scroll.VisibleAreaLength / ListItemHei) + 2;

		GameObject Obj = null;
		RankingList_Obj temp = null;

		for(int i = 0; i < maxVisibleListItem; i++)
		{
			Obj = GameObject.Instantiate(Resources.Load("UI_RH/RankingUI/RankingList_Obj")) as GameObject;
			Obj.name = i.ToString();

			temp = Obj.GetComponent<RankingList_Obj>();
			Obj.transform.parent = m_ListTrans;
			m_RankingList.Add(temp);
		}
	}

	void OnEnable()
	{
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

	/// <summary>
	/// With 25 entries, 7 rows, content 3530 and a 600-unit view, a scroll value of 0.5 gives an
	/// offset of 1465 and top index 10. The clamp keeps the index between 0 and 18.
	/// </summary>
	void UpdateListGraphics()
	{
		m_nScrollOffset = m_Scroll.Value * (m_Scroll.ContentLength - m_Scroll.VisibleAreaLength);
		m_nNowVisibleIndex = Mathf.FloorToInt(m_nScrollOffset / ListItemHei);
		m_nNowVisibleIndex = Mathf.Clamp(m_nNowVisibleIndex, 0, Mathf.Max(0, m_allRankingData.Count - maxVisibleListItem));

		// Rows are recycled only while the first visible index leaves a full pool of entries below
		// it; past that the pool is held at the last full position.
		if( m_nNowVisibleIndex >=0 && m_nNowVisibleIndex <= (m_allRankingData.Count - maxVisibleListItem) )
		{
			if(m_nFirstVisibleItemIndex != m_nNowVisibleIndex)
			{
				// Moving down, each step gives the top row's object the entry one past the bottom,
				// at first index plus pool size. Going from 10 to 12 with 7 rows moves the rows of
				// entries 10 and 11 to entries 17 and 18. Moving up, the bottom row takes the
				// entry above the top.
				if(m_nFirstVisibleItemIndex < m_nNowVisibleIndex)
				{
					for(int i = m_nFirstVisibleItemIndex + 1; i <= m_nNowVisibleIndex; i++)
					{
						listItemMove(m_nFirstVisibleItemIndex , i + maxVisibleListItem - 1);
						m_nFirstVisibleItemIndex++;
					}
				}
				else
				{
					for(int i = m_nFirstVisibleItemIndex - 1; i >= m_nNowVisibleIndex; i--)
					{
						listItemMove(m_nFirstVisibleItemIndex + maxVisibleListItem - 1, i);
						m_nFirstVisibleItemIndex--;
					}
				}

				m_nFirstVisibleItemIndex = m_nNowVisibleIndex;
			}
		}
	}

	/// <summary>
	/// Finds the pool row whose ListIndex is nNowIndex; if no row matches, nothing moves. The 190f
	/// must stay equal to listStartY, or moved rows will not line up with rows placed by
	/// init_RankList.
	/// </summary>
	void listItemMove(int nNowIndex , int nNextIndex)
	{
		for(int i=0; i<m_RankingList.Count; i++)
		{
			if(m_RankingList[i].ListIndex == nNowIndex)
			{
				listItemPos = m_RankingList[i].transform.localPosition;
				listItemPos.y = 190f - (nNextIndex * ListItemHei);

				m_RankingList[i].transform.localPosition = listItemPos;
				update_RankingListItem(i, nNextIndex , m_allRankingData[nNextIndex]);
				break;
			}
		}
	}

}
