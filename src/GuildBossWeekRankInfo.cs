/*
 * Shows the weekly guild raid boss standings. On the first BringIn it asks the server for join
 * info and stores each boss entry by stage index. It then builds one selectable item for each raid
 * table row whose world is a RaidBoss dungeon, filling in combo count, damage, rank and guild
 * count wherever the server sent data for that boss. The first item built is selected, and the two
 * rank buttons pass the selected boss's stage index to other screens through
 * GameData.SelectGuildBossIndex. Once the end date has arrived, Update refreshes a countdown every
 * frame and closes the screen after that date passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBossWeekRankInfo : UIBase
{
	/// <summary>
	/// Items built by make_GuildBossInfoListItem, kept so that Release can call Release on each
	/// one.
	/// </summary>
	private List<BossRaidWeekInfoListItem> m_BossRaidWeekInfoList = new List<BossRaidWeekInfoListItem>();		//보스 리스트

	public tk2dUIScrollableArea m_ScrollArea;
	public tk2dUIItem m_RankInfoBtn;
	public tk2dUIItem m_RankRewardBtn;
	public tk2dUIItem m_BackBtn;

	public Transform m_ScroolTr;
	private Object m_pBossInfoListObj;

	/// <summary>
	/// Server entries keyed by stage index, filled by receive_BldAlcRaidJoinInfo and read while the
	/// items are built.
	/// </summary>
	private Dictionary<int, BossRaidWeekInfoData> m_BossRaidInfoData = new Dictionary<int, BossRaidWeekInfoData>();

	private Vector3 m_StartItemPos = new Vector3(-175, 128, 0);
	private Vector3 m_ListItemPos = Vector3.zero;
	private float m_fListItemWid = 350;
	private float m_fListItemHei = 128;

	private BossRaidWeekInfoListItem m_SelectBossItem = null;

	public TextReSize m_LeftTimeText;

	/// <summary>
	/// MinValue means no server data yet, which Update treats as having no countdown to show.
	/// </summary>
	private System.DateTime m_LeftTime = System.DateTime.MinValue;

	void Start()
	{
		m_BackBtn.OnClick += new System.Action(BackBtnUI);
		m_RankInfoBtn.OnClick += new System.Action(RankInfoBtnUI);
		m_RankRewardBtn.OnClick += new System.Action(RankRewardBtnUI);
	}

	public override void BringIn()
	{
		base.BringIn();

		// Only the first BringIn sends the request; any later BringIn calls BringIn_PreUI instead
		// of rebuilding the list.
		if (!m_bInit)
		{
			NetManager.instance.Send_BldAlcRaidJoinInfo(new netReceiveDataDel(receive_BldAlcRaidJoinInfo), new netReceiveDataDel(receive_BldAlcRaidJoinInfoResultCode));
			m_bInit = true;
		}
		else
		{
			UIManager.instance.BringIn_PreUI();
		}
	}

	private void receive_BldAlcRaidJoinInfo(Dictionary<string, object> _data)
	{
		// Setting this ends Update's early return, so the countdown starts on the next frame.
		m_LeftTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.RaidWeekBossEndDate, _data));

		Dictionary<string, object> raidLst = JsonDecode.toDic(JsonKey.RaidInfoLst, _data);
		List<object> dataLst = JsonDecode.toList(JsonKey.Data, raidLst);

		m_BossRaidInfoData.Clear();

		for (int i = 0; i < dataLst.Count; i++)
		{
			BossRaidWeekInfoData bossInfoData = new BossRaidWeekInfoData((List<object>)dataLst[i]);
			// Dictionary.Add throws if one response holds two entries with the same stageIndex.
			m_BossRaidInfoData.Add(bossInfoData.stageIndex, bossInfoData);
		}

		// init runs only after the dictionary is filled, because each item looks up its boss data
		// as it is created.
		init();												//보스 셋팅
	}

	void update_LeftTime()
	{
		// The expiry check comes before the label update, so the screen is released as soon as Now
		// passes the end date.
		if (m_LeftTime < TimeManager.instance.Now)
		{
			BackBtnUI();
		}

		m_LeftTimeText.text = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(m_LeftTime), TextData.TimeText[4]);
	}
	
	void Update()
	{
		if (m_LeftTime == System.DateTime.MinValue)
		{
			return;
		}

		update_LeftTime();
	}

	private void receive_BldAlcRaidJoinInfoResultCode(Dictionary<string, object> _data)
	{
		// Any result-code reply closes the screen.
		BackBtnUI();
	}

	public override void backPopUp()
	{
		Release();

		base.backPopUp();

		GameData.SelectGuildBossIndex = 0;
	}

	//길드 보스 정보
	private void init()
	{
		// The prefab is loaded once and reused for every item. Items are numbered only among
		// RaidBoss rows, so skipped rows leave no gap in the grid.
		if (m_pBossInfoListObj == null)
		{
			m_pBossInfoListObj = Resources.Load("UI_RH/ListItem/BossRaidWeekInfoListItem");
		}

		var iter = TableDataManager.instance.Dic_GuildRaidTableData.GetEnumerator();
		int nListIndex = 0;

		while (iter.MoveNext())
		{
			StageData stageData = new StageData(iter.Current.Value.StgIDX);

			if (TableDataManager.instance.get_WorldTableData(stageData.worldIndex).dungeonType != DungeonType.RaidBoss)
			{
				continue;
			}

			make_GuildBossInfoListItem(nListIndex++, iter.Current.Value, new Delegate_Object(BossSelectEventDel));
		}

		// One column of width 350 for each started group of three items, plus 5. For example, 4
		// items gives ((4-1)/3+1)*350+5 = 705, and 0 items gives -1/3 = 0 in integer division, so
		// 355.
		m_ScrollArea.ContentLength = ((nListIndex - 1) / 3 + 1) * m_fListItemWid + 5;
	}

	private BossRaidWeekInfoData get_BossRaidWeekInfoData(int _stageIndex)
	{
		if (m_BossRaidInfoData.ContainsKey(_stageIndex))
		{
			return m_BossRaidInfoData[_stageIndex];
		}

		return null;
	}

	//리스트 생성
	private void make_GuildBossInfoListItem(int _index, GuildRaidTableData _raidTable, Delegate_Object _del)
	{
		// Column index/3 moves right by 350 and row index%3 moves down by 128, so index 4 sits at
		// (-175+350, 128-128) = (175, 0).
		GameObject pInfoList = Instantiate(m_pBossInfoListObj) as GameObject;
		pInfoList.transform.parent = m_ScroolTr;
		pInfoList.transform.localScale = Vector3.one;
		m_ListItemPos = m_StartItemPos;
		m_ListItemPos.x += (_index / 3) * m_fListItemWid;
		m_ListItemPos.y -= (_index % 3) * m_fListItemHei;
		pInfoList.transform.localPosition = m_ListItemPos;

		BossRaidWeekInfoData bossRaidInfo = get_BossRaidWeekInfoData(_raidTable.StgIDX);
	
		// Bosses that have no server entry show zeroes.
		int comboCnt = 0;
		long totalDamage = 0;
		int rank = 0;
		int totalGuildCnt = 0;

		if (bossRaidInfo != null)
		{
			comboCnt = bossRaidInfo.comboCnt;
			totalDamage = bossRaidInfo.totalDamage;
			rank = bossRaidInfo.guildRank;
			totalGuildCnt = bossRaidInfo.totalGuildCnt;
		}

		BossRaidWeekInfoListItem itemObj = pInfoList.GetComponent<BossRaidWeekInfoListItem>();
 
		itemObj.init(_del);
		itemObj.set_Boss(_raidTable, comboCnt, totalDamage, rank, totalGuildCnt);
		m_BossRaidWeekInfoList.Add(itemObj);

		// Selecting the first item as it is built gives the rank buttons a selection as soon as
		// the list exists.
		if (_index == 0)
		{
			BossSelectEventDel(itemObj);
		}
	}

	void BossSelectEventDel(Object _obj)
	{
		BossRaidWeekInfoListItem listItem = (BossRaidWeekInfoListItem)_obj;

		// Tapping the item that is already selected does nothing; otherwise the old item is
		// unselected before the new one is marked.
		if (m_SelectBossItem == listItem)
		{
			return;
		}

		if (m_SelectBossItem != null)
		{
			m_SelectBossItem.set_Select(false);
		}

		m_SelectBossItem = listItem;
		m_SelectBossItem.set_Select(true);
	}

	void Release()
	{
		for (int i = 0; i < m_BossRaidWeekInfoList.Count; i++)
		{
			m_BossRaidWeekInfoList[i].Release();
		}
	}

	void BackBtnUI()
	{
		UIManager.instance.release_UI();
	}

	void RankInfoBtnUI()
	{
		UIManager.instance.Dismiss_AllUI();

		GameData.LinkRankingType = RankingTabType.GuildBossWeekReward;
		GameData.SelectGuildBossIndex = m_SelectBossItem.raidTableData.StgIDX;
		UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main, null);
	}

	void RankRewardBtnUI()
	{
		// Only the current UI is dismissed here; GuildBossWeekRankReward reads
		// SelectGuildBossIndex in its BringIn and calls BringIn_UI when backed out of.
		UIManager.instance.Dismiss_UI();

		GameData.SelectGuildBossIndex = m_SelectBossItem.raidTableData.StgIDX;
		UIManager.instance.addUIMenu(UI_InfoType.GuildBossWeekRankReward, null);
	}
}
