/*
 * Builds the rank battle reward table once, on the first BringIn. It loads the reward rows from
 * TableDataManager and labels up to three item columns from the first row's item icon types. It
 * then creates one list object per row, giving each a rank range that runs up to just before the
 * next row's rank. Rows are stacked 76 units apart, and the scroll content length is set to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankBattle15_Reward : UIBase
{
	public tk2dUIItem m_closeBtn ;
	public Transform m_RankRewardTr ;
	public tk2dUIScrollableArea m_RankRewardScroll ;
	private int m_nIndex = 0;
	public TextMesh[] m_titleText ;
	private Vector3 listPos = Vector3.zero ;

	public override void BringIn()
	{
		base.BringIn() ;
		if(m_bInit == false)
		{
			m_bInit = true;
			// m_bInit is already true at this point, so an empty reward list (the return below)
			// leaves the rows unbuilt on every later BringIn.
			m_closeBtn.OnClick += TouchCloseBtn ;
			m_titleText[0].text = TextData.RankBattleUIText[3] ;
			List<RankBattle15RewardTable> rewardList = TableDataManager.instance.get_RankBattle15RewardList();
			if(rewardList.Count <= 0) return ;
			// Only m_titleText[1..3] act as column headers, so the column count is capped at 3.
			// Headers whose icon type is None stay hidden.
			int itemCount = rewardList[0].getItemData.Count > 3 ? 3 : rewardList[0].getItemData.Count ;
			for(int i = 0 ; i < itemCount ; i++)
			{
				m_titleText[i + 1].gameObject.SetActive(false) ;
				MoneyType itemIconType = MoneyType.None ;
				itemIconType = rewardList[0].getItemData[i].itemIconType ;
				if(itemIconType != MoneyType.None)
				{
					m_titleText[i + 1].gameObject.SetActive(true) ;
					m_titleText[i + 1].text = TextData.UserPointText[(int)itemIconType] ;
				}
			}
			for (int k = 0; k < rewardList.Count; k++)
			{
				// Example with ranks 1, 2, 5: row 1 gets 1–1, row 2 gets 2–4, and the last row
				// gets 5 with endRank -1, since no next row exists.
				int startRank = rewardList[k].rank;
				int endRank = rewardList[k].rank;
				if (rewardList.Count > k + 1)
				{
					if (rewardList[k + 1].rank - rewardList[k].rank > 1)
					{
						endRank = rewardList[k + 1].rank - 1;
					}
				}
				else
				{
					endRank = -1;
				}
				this.make_RankRewardObj(startRank, endRank, rewardList[k], this.m_nIndex++);
			}
			// m_nIndex counts the rows made, so 4 rows give a content length of 304.
			m_RankRewardScroll.ContentLength = m_nIndex * 76 ;
		}
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI() ;
	}

	private void make_RankRewardObj(int _startRank, int _endRank, RankBattle15RewardTable _data, int _index) {
		GameObject obj = (Instantiate(Resources.Load("UI_RH/ListItem/RankBattle15Reward_Obj")) as GameObject);
		RankBattle15Reward_Obj script = obj.GetComponent<RankBattle15Reward_Obj>();
		script.transform.parent = m_RankRewardTr;
		script.transform.localPosition = get_Position(_index);
		script.set_Data(_startRank, _endRank, _data, _index);
	}

	private Vector3 get_Position(int _index) {
		// Index 0 sits at y 208 and index 3 at 208 - 228 = -20. listPos is reused, and only its y
		// changes.
		listPos.y = 208f - (_index * 76);
		return listPos;
	}
}
