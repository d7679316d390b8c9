/*
 * Shows the weekly rank reward table for the guild raid boss whose stage index is held in
 * GameData.SelectGuildBossIndex. The first BringIn sets the boss name and takes up to three column
 * titles from the first reward row's items. It then turns the reward rows into rank ranges and
 * builds one list row for each range that carries a reward, stacking the rows 76 units apart
 * downward from y 208.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBossWeekRankReward : UIBase 
{
	public TextMesh m_BossName;

	public tk2dUIItem m_closeBtn;

	public Transform m_RankRewardTr;
	public TextMesh[] m_titleText;
	public tk2dUIScrollableArea m_RankRewardScroll;

	/// <summary>
	/// Counts only the rows actually built; it sets each row's position and the scroll length.
	/// </summary>
	private int m_nIndex = 0;
	private int m_nStageIndex;

	private Vector3 listPos;

	public override void backPopUp()
	{
 		base.backPopUp();

		UIManager.instance.BringIn_UI();
	}

	public override void BringIn()
	{
		base.BringIn();

		if (!m_bInit)
		{
			m_bInit = true;

			// The stage index is read only once, so a later change to SelectGuildBossIndex does
			// not update a window that is already built.
			m_nStageIndex = GameData.SelectGuildBossIndex;
			m_BossName.text = TableDataManager.instance.get_StageTableData(m_nStageIndex).stageName;

			m_closeBtn.OnClick += new System.Action(TouchCloseBtn);
			
			m_titleText[0].text = TextData.RankBattleUIText[3];


			List<GuildRaidWeekReward> weekReward = TableDataManager.instance.get_GuildRaidWeekRewardList(m_nStageIndex);

			// With no reward rows, the method returns with the name and close button set and the
			// list left empty.
			if( weekReward.Count <= 0 )	return;

			int maxRewardCount = ( weekReward[0].rewardItemList.Count > 3 ) ? 3 : weekReward[0].rewardItemList.Count;

			//보상 아이콘 타이틀 텍스트 
			for( int i = 0; i < maxRewardCount; i++ )
			{
				// Title slot i+1 belongs to reward item i. It stays hidden for None, shows the etc
				// item name for EtcIt, and otherwise shows the point name indexed by the money
				// type.
				m_titleText[i+1].gameObject.SetActive(false);

				MoneyType rewardItemType = MoneyType.None;

				rewardItemType = weekReward[0].rewardItemList[i].itemIconType;

				if( rewardItemType == MoneyType.EtcIt )
				{
					m_titleText[i+1].gameObject.SetActive(true);

					m_titleText[i+1].text = TableDataManager.instance.get_EtcItemTableData( weekReward[0].rewardItemList[i].itemID ).name;
	
				}
				else 
				{
					if( rewardItemType != MoneyType.None )
					{
						m_titleText[i+1].gameObject.SetActive(true);

						m_titleText[i+1].text = TextData.UserPointText[(int)rewardItemType];
					}
				}
			}

			//보상 내용 리스트 
			for( int i = 0; i < weekReward.Count; i++  )
			{
				// A row covers its own damageRnk up to one below the next row's, and the last row
				// gets -1 as its end. For damageRnk 1, 2, 4, 11 the ranges are 1-1, 2-3, 4-10 and
				// 11 to -1.
				int startRank = weekReward[i].damageRnk;
				int endRank = weekReward[i].damageRnk;

				if( weekReward.Count > ( i + 1 ) )
				{
					if( weekReward[i + 1].damageRnk - weekReward[i].damageRnk > 1 )
					{
						endRank = weekReward[i + 1].damageRnk - 1; 
					}
				}
				else
				{
					endRank = -1;
				}
				//보상 아이템이 있는 것만 
				if( weekReward[i].rewardItemList[0].itemIconType != MoneyType.None )
				{
					make_RankRewardObj( startRank, endRank, weekReward[i], m_nIndex++ );
				}
			}

			m_RankRewardScroll.ContentLength = m_nIndex*76;
		}
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI();
	}

	private void make_RankRewardObj(int _startRank, int _endRank, GuildRaidWeekReward _data, int _index )
	{
		GameObject TblObj = Instantiate(Resources.Load("UI_RH/ListItem/GuildRaidWeekRankReward_Obj")) as GameObject;

		GuildRaidWeekRankReward_Obj obj = TblObj.GetComponent<GuildRaidWeekRankReward_Obj>();

		obj.transform.parent = m_RankRewardTr;
		obj.transform.localPosition = get_Position(_index);
		obj.set_Data(_startRank, _endRank, _data, _index);
	}

	private Vector3 get_Position(int _index)
	{
		// Only y is set, so x and z stay 0 from the field's default; index 2 gives 208 - 152 = 56.
		listPos.y = 208 - (_index * 76);
		
		return listPos;
	}
}
