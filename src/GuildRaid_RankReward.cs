/*
 * Lists the guild raid ranking rewards for the open stage, or for the set stage when the raid is
 * closed. Consecutive ranks with the same gold and coin reward are merged into one row. It also
 * marks which member-count bonus applies and passes that bonus to every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildRaid_RankReward : UIBase
{
	public GameObject m_RaidRewardPrefab;
	public Transform m_listTr;
	public tk2dUIScrollableArea m_Scroll;
    public TextMesh botInfoText;
	private List<GuildRaidRankReward_Obj> m_aRaidFloorList;
	private int listStartY = 149;
	private int listHei = 102;
	private Vector3 listPos;
	private int m_nIndex;
	public GameObject[] m_CheckMemObjArr;
	public GameObject m_CheckJinObj;
	private GuildRaidData m_GuildRaid;
	/// <summary>
	/// Member thresholds, paired with GUILDRAID_10BONUS and GUILDRAID_15BONUS. The check-mark and
	/// bonus-text arrays are indexed alongside them.
	/// </summary>
	private int[] RewardCount = new int[] { 10, 15 }; 
	public tk2dTextMesh[] m_BonusPerTextArr;
	public tk2dUIItem m_OutBtn;
		
	void Start()
	{
        botInfoText.text = TextData.GuildUIText[52];
		m_OutBtn.OnClick += UIManager.instance.TouchBackUIBtn;
	}
	
	public override void BringIn()
	{
		base.BringIn();
		
		m_nIndex = 0;
		m_GuildRaid = GuildManager.instance.guildRaidData;
		
		bool bOpenFg = m_GuildRaid.check_GuildRaidTime();
		
		int MemberCount = 0;
		int AddPer = 0;
		// While the raid is open, the highest threshold reached sets AddPer: 12 members give the
		// 10 bonus and 16 give the 15 bonus. When closed, both values stay 0.
		if(bOpenFg){
			MemberCount = m_GuildRaid.RaidEnterMemCnt;
			for(int z = 0; z < RewardCount.Length; z++){
				if(RewardCount[z] <= MemberCount ){
					AddPer = (z == 0) ? DefineClass.GUILDRAID_10BONUS : DefineClass.GUILDRAID_15BONUS;
				}
			}
		}
		bool bCheckMemFg = false;
		// Runs from the last threshold down, so only the highest reached threshold gets a check
		// mark.
		for(int i = m_CheckMemObjArr.Length - 1; i >= 0; i--){
			m_CheckMemObjArr[i].SetActive(false);
			m_BonusPerTextArr[i].text = TextData.FormatText(TextData.StatInfoText[3], (i == 0) ? DefineClass.GUILDRAID_10BONUS : DefineClass.GUILDRAID_15BONUS);
			if(bCheckMemFg == false && RewardCount[i] <= MemberCount){
				bCheckMemFg = true;
				m_CheckMemObjArr[i].SetActive(true);
			}
		}
		
		int StageIdx = (bOpenFg) ? m_GuildRaid.OpenStgIdx : m_GuildRaid.SetStgIdx;
		
		GuildRaidTableData gdrtd = TableDataManager.instance.get_GuildRaidTableData(StageIdx);
		List<RaidReward> rl =  gdrtd.m_RankingReward;
		
		StageData sd = new StageData(StageIdx);
		
		bool jinFg = (sd.dungeonType == DungeonType.JinRaidBoss);
		
		m_CheckJinObj.SetActive(jinFg);
		
		int startRanking = -1;
		int endRanking = -1;
		
		int checkGold = -1;
		int checkCoin = -1;
		
		// Starts at index 1, skips entries with DmgRk 0, and emits a row when gold or coin
		// changes. For ranks 1 and 2 with equal rewards and rank 3 different, one row covers 1–2
		// and the last row covers 3–3.
		for(int i = 1; i < rl.Count+1; i++){	
			
			if(i == rl.Count){
				make_RaidRewardObj(jinFg, startRanking, endRanking, rl[i-1], m_nIndex, AddPer);
				m_nIndex++;
				break;
			}
	
			if(rl[i].DmgRk == 0){
				continue;
			}
			
			if(startRanking == -1){
				startRanking = rl[i].DmgRk;
				endRanking = rl[i].DmgRk;
				checkGold = rl[i].Gold;
				checkCoin = rl[i].BlcCo;
			}
			else if(checkGold == rl[i].Gold && checkCoin == rl[i].BlcCo){
				endRanking = rl[i].DmgRk;
			}
			else{
				make_RaidRewardObj(jinFg, startRanking, endRanking, rl[i-1], m_nIndex, AddPer);
				
				startRanking = rl[i].DmgRk;
				endRanking = rl[i].DmgRk;
				
				checkGold = rl[i].Gold;
				checkCoin = rl[i].BlcCo;
				m_nIndex++;	
			}			
		}
		
		m_Scroll.ContentLength = m_nIndex * listHei;
	}

	void make_RaidRewardObj(bool _bJin, int startRanking,int endRanking, RaidReward _data, int _index, int _addPer)
	{
		var bossInfoObj = Instantiate(m_RaidRewardPrefab) as GameObject;
		GuildRaidRankReward_Obj itemScript = bossInfoObj.GetComponent<GuildRaidRankReward_Obj>();
		itemScript.set_Data(_bJin, startRanking, endRanking, _data, _index % 2, _addPer);
		itemScript.transform.parent = m_listTr;
		
		// The row's y position is 149 - index × 102. The index parity is also passed to the row.
		listPos.y = listStartY - _index * listHei;
		itemScript.transform.localPosition = listPos;
	}
}
