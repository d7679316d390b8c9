/*
 * Builds two reward tables from table data, a monthly ranking tab and a weekly vote tab, each in
 * its own scrollable list. BringIn wires the close and tab buttons and fills both lists only on
 * its first call, guarded by m_bInit. Every row is an instance of one prefab placed by
 * get_Position at a 76-unit pitch. Each list's scroll length comes from the shared scrollIndex
 * counter. set_TabButton and set_Tab swap the visible tab root and restyle the tab buttons.
 */
using System.Collections.Generic;

using UnityEngine;

public class ColosseumOfBloodReward : UIBase {

	public TextReSize TxtTitle;
	public tk2dUIItem m_closeBtn;

	/// <summary>
	/// The values double as indices into the tab arrays, so element 0 of each array belongs to the
	/// monthly tab and element 1 to the weekly tab.
	/// </summary>
	private enum RewardTabType : int{
		MonthReward,					//월간 랭킹 
		WeekReward,						//주간 인기 투표
	}
	RewardTabType m_CurrentTab;
	
	/// <summary>
	/// The Month tab root object.
	/// </summary>
	[Header("[Month Reward]")]
	public Transform MonthRewardTr;
	
	public tk2dUIScrollableArea MonthRewardScroll;
	public TextReSize[]	TxtMonthColumTitle;
	
	/// <summary>
	/// The Week tab root object.
	/// </summary>
	[Header("[Week Reward]")]
	public Transform WeekRewardTr;
	
	public tk2dUIScrollableArea WeekRewardScroll;
	public TextReSize[]	TxtWeekColumTitle;



	/// <summary>
	/// button tan text
	/// </summary>
	[Header("[Tab Info]")]
	public GameObject[] 	m_aRuleTab;
	public tk2dUIItem[] 	m_aBtn_RuleTab;
	public tk2dSlicedSprite[] 	m_aSp_RuleTab;
	public TextReSize[]	m_aSp_RuleTabText;		

	int scrollIndex;

	public override void backPopUp()
	{
		base.backPopUp();
	}

	public override void BringIn()	{

		base.BringIn();

		if(!m_bInit){
			m_bInit = true;

			TxtTitle.text = TextData.CounterAttackUIText[26];
			m_aSp_RuleTabText[0].text = TextData.CounterAttackUIText[26];
			m_aSp_RuleTabText[1].text = TextData.CounterAttackUIText[27];

			m_closeBtn.OnClick += TouchCloseBtn;			

			for(int i = 0; i < m_aBtn_RuleTab.Length; ++i)
				m_aBtn_RuleTab[i].OnClickUIItem += set_TabButton;

			m_CurrentTab = RewardTabType.MonthReward;
			set_Tab();
			
			TxtMonthColumTitle[0].text = TextData.RankBattleUIText[3];
			// Both lists are filled only here, so reopening the popup keeps the rows from the
			// first opening.
			SetMonthRewardInfo();
			
			SetWeekRewardInfo();
		}		
	}

	/// <summary>
	/// Sets the month reward info.
	/// </summary>
	void SetMonthRewardInfo(){

		List< ColosseumOfBloodMonthRewardData> TableData = TableDataManager.instance.get_ColosseumOfBloodMonthReward();		
		if(TableData.Count <= 0)
			return;
		
		// Column headers come from the first entry's rewards, capped at three; title 0 is the rank
		// column, so reward columns start at index 1, and each header stays hidden unless its
		// reward type is known.
		int rewardMaxCount = (TableData[0].RewardItemData.Count > 3? 3:TableData[0].RewardItemData.Count);
		for(int i = 0; i < rewardMaxCount; i++)
		{
			TxtMonthColumTitle[i+1].gameObject.SetActive(false);
			MoneyType type = MoneyType.None;
			type = TableData[0].RewardItemData[i].itemIconType;
			if(type == MoneyType.EtcIt)
			{
				TxtMonthColumTitle[i+1].gameObject.SetActive(true);
				TxtMonthColumTitle[i+1].text = TableDataManager.instance.get_EtcItemTableData(TableData[0].RewardItemData[i].itemID).name;
			}
			else if(type != MoneyType.None)
			{
				TxtMonthColumTitle[i+1].gameObject.SetActive(true);
				TxtMonthColumTitle[i+1].text = TextData.UserPointText[(int)type];
			}
		}
		
		
		scrollIndex = 0;
		
		for(int i = 0; i < TableData.Count; i++)
		{
			int startRank	= TableData[i].Rank;
			int endRank = TableData[i].Rank;
			
			// A row spans its own rank up to just before the next entry's rank when there is a
			// gap, e.g. ranks 4 then 11 give 4 to 10, while ranks 1 then 2 give 1 to 1; from 1000
			// on the end is raised by one, and the last entry's end is -1.
			if(TableData.Count > (i+1))
			{
				if((TableData[i + 1].Rank - TableData[i].Rank) > 1)
				{
					endRank	= TableData[i + 1].Rank - 1;
					if(endRank >= 1000)
						++endRank;
				}			
			}
			else
				endRank = -1;
			
			//표에 추가하자
			if(TableData[i].RewardItemData.Count > 0 && TableData[i].RewardItemData[0].itemIconType != MoneyType.None)
			{
				// Entries whose first reward is missing or typeless get no row and do not advance
				// scrollIndex, so rows stay contiguous.
				make_MonthRewardObj(startRank, endRank, TableData[i], scrollIndex++);		
			}
		}
		
		// Ten rows give 10 * 76 + 69 = 829.
		MonthRewardScroll.ContentLength = (scrollIndex * 76) + 69;	

	}
	void SetWeekRewardInfo()
	{
		TxtWeekColumTitle[0].text = TextData.CounterAttackUIText[28];
		for (int i = 0; i < 3; ++i)
		{
			TxtWeekColumTitle[i+1].text = string.Format(TextData.StatInfoText[7], TextData.CounterAttackUIText[29], (i+1));
		}
		
		List< ColosseumOfBloodWeekRewardData> TableData = TableDataManager.instance.get_ColosseumOfBloodWeekReward();		
		if(TableData.Count <= 0)
			return;
		
		scrollIndex = 0;
		
		int Ranking = 0;
		for (int i = 0; i < TableData.Count; i++)
		{
			// Row i shows entry i's rank with the rewards of entry 5 - i, e.g. with six entries
			// row 0 uses entry 5's rewards; a mirrored index outside the list skips the row.
			Ranking = 5 - i;
			if (Ranking >= 0 && Ranking < TableData.Count && TableData[Ranking].RewardItemData.Count > 0 && TableData[Ranking].RewardItemData[0].itemIconType != MoneyType.None)
			{
				make_WeekRewardObj(TableData[i].Rank, TableData[i].Rank, TableData[Ranking], scrollIndex++);			
			}
		}
		
		WeekRewardScroll.ContentLength = (scrollIndex * 76) + 69;		
	}

	void TouchCloseBtn(){
		UIManager.instance.release_UI();

	}

	void make_MonthRewardObj(int _startRank, int _endRank, ColosseumOfBloodMonthRewardData _data, int _index)
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/ColosseumOfBloodMonthReward_Obj")) as GameObject;
		ColosseumOfBloodMonthReward_Obj _obj = obj.GetComponent<ColosseumOfBloodMonthReward_Obj>();
		_obj.transform.parent = MonthRewardTr;
		_obj.transform.localPosition = get_Position(_index);	
		_obj.set_Data(_startRank, _endRank, _data.RewardItemData, _index, true);		
	}
	
	void make_WeekRewardObj(int _startRank, int _endRank, ColosseumOfBloodWeekRewardData _data, int _index)
	{
		// Weekly rows reuse the monthly row prefab and component; only the final false flag sets
		// them apart.
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/ColosseumOfBloodMonthReward_Obj")) as GameObject;
		ColosseumOfBloodMonthReward_Obj _obj = obj.GetComponent<ColosseumOfBloodMonthReward_Obj>();
		_obj.transform.parent = WeekRewardTr;
		_obj.transform.localPosition = get_Position(_index);	
		_obj.set_Data(_startRank, _endRank, _data.RewardItemData, _index, false);		
	}

	Vector3 listPos = new Vector3();
	Vector3 get_Position(int _index){
		// Row 0 sits at y 130 and each next row 76 lower, so row 3 is at -98; x and z of the
		// reused listPos stay 0.
		listPos.y = 130f - _index * 76;		
		return listPos;
	}


	void set_TabButton(tk2dUIItem _Btn){
		// Any button other than the two tab buttons falls back to the weekly tab.
		RewardTabType _tab = RewardTabType.WeekReward;
		
		if(_Btn == m_aBtn_RuleTab[0])
			_tab = RewardTabType.MonthReward;		
		else if(_Btn == m_aBtn_RuleTab[1])
			_tab = RewardTabType.WeekReward;
		
		if(m_CurrentTab == _tab) return;
		m_CurrentTab = _tab;
		set_Tab();
	}
	void set_Tab(){
		bool _Sele = false;
		for (int i = 0; i < m_aBtn_RuleTab.Length; ++i) {
			_Sele = (i == (int)m_CurrentTab);
			m_aRuleTab[i].SetActive(_Sele);
			m_aSp_RuleTab[i].SetSprite(_Sele ? "CommonButton_02_off" : "CommonButton_Disable");
			m_aSp_RuleTab[i].color = _Sele ? Color.white : new Color(79f/255f, 79f/255f, 79f/255f);
			m_aSp_RuleTabText[i].color = _Sele ? Color.black : Color.white;
			
			TxtTitle.text = TextData.CounterAttackUIText[26 + (int)m_CurrentTab];
		}
		
	}	
}
