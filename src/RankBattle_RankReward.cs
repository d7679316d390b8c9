/*
 * Fills a reward popup with rows for the top ranks, a blank separator and the player's own rank.
 * Old rows under m_RankRewardTr are destroyed on each BringIn before the new set is made.
 */
using UnityEngine;


public class RankBattle_RankReward : UIBase 
{
	public tk2dUIItem m_closeBtn;

	public Transform m_RankRewardTr;
	public tk2dUIScrollableArea m_RankRewardScroll;
	int m_nIndex;
	public TextMesh[] m_titleText;

	Vector3 listPos;

	public override void BringIn() 
	{
		base.BringIn ();
		// The close handler is removed before it is added on every BringIn, so reopening keeps
		// a single subscription.
		m_closeBtn.OnClick -= TouchCloseBtn;
		m_closeBtn.OnClick += TouchCloseBtn;

		m_titleText[0].text = TextData.RankBattleUIText[3];
		m_titleText[1].text = TextData.UserPointText[2];
		m_titleText[2].text = TextData.UserPointText[3];
		m_titleText[3].text = TextData.UserPointText[4];

		foreach (Transform child in m_RankRewardTr)
			Destroy(child.gameObject);

		// Adds a row for each rank from 1 upward that has table data, stopping after five rows. A
		// missing rank is retried on the next pass without advancing.
		m_nIndex = 0;
		int rank = 1;
		for(int i=0; i<TableDataManager.instance.Lst_UserBattleRankerTable.Count; ++i)
		{
			Debug.LogWarning(TableDataManager.instance.Lst_UserBattleRankerTable.Count);
			UserBattleTableData data = TableDataManager.instance.getUserBattleTable(rank);
			if(data != null)
			{
                make_RankRewardObj(rank, data, m_nIndex);
				m_nIndex++;
                rank++;
				if(m_nIndex >= 5)
					break;
			}
		}
        // The separator row uses rank 0 and no data. The player's row follows it, so a full list
        // has seven rows at 76 units each.
        make_RankRewardObj(0, null, m_nIndex++);
		make_RankRewardObj(RankBattleManager.instance.myRankData.RkNum, TableDataManager.instance.getUserBattleTable(RankBattleManager.instance.myRankData.RkNum), m_nIndex++);
		m_RankRewardScroll.ContentLength = m_nIndex * 76;
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI();
	}

	private void make_RankRewardObj(int ranking, UserBattleTableData _data, int _index)
	{
		GameObject listObj = Instantiate (Resources.Load("UI_RH/ListItem/RankBattleRankReward_Obj")) as GameObject;
		RankBattleRankReward_Obj pScr = listObj.GetComponent<RankBattleRankReward_Obj>();
		pScr.transform.parent = m_RankRewardTr;
		pScr.transform.localPosition = get_Position(_index);
		// Rows 0 to 5 alternate between styles 0 and 1, and rows above 5 use style 2. For example,
		// the player's row at index 6 gets style 2, and the separator at index 5 gets 5 % 2 = 1.
		pScr.set_Data(ranking, _data, _index > 5 ? 2 : _index%2);
	}

	private Vector3 get_Position(int _index)
	{
		// Row n sits at y = 208 - 76 * n. For example, index 6 is at y = -248.
		listPos.y = (208f) - (_index * 76f);
		return listPos;
	}
}
