/*
 * Fills one row of the world boss rank reward list. A rank range is shown as formatted text. A
 * single rank of 1 to 3 is shown as an icon, and any other single rank as text. Every other row
 * shows a background strip. Up to three reward items are shown, each with its icon and count.
 */
using UnityEngine;

public class WorldBossRankReward_Obj : MonoBehaviour {

	/// <summary>
	/// 순위 스트라이트
	/// </summary>
	public tk2dSprite m_RankingIcon;
	/// <summary>
	/// 순위 텍스트
	/// 순위는 텍스트 보여주지 않을시 m_RankingIcon 노출
	/// </summary>
	public TextMesh m_RankingText;

	/// <summary>
	/// 아이템 개수 보여주는곳
	/// </summary>
	public TextMesh[] m_ItemCount;
	/// <summary>
	/// 아이템 이미지 보여주는곳
	/// </summary>
	public tk2dSprite[] m_ItemIconType;

	public tk2dSlicedSprite m_BackLite;

	public void set_Data(int _startRank, int _endRank, WorldBossRewardTable _data, int _nliteType)
	{
		if (_startRank != _endRank)
		{	// 1~3 하고 4~100이 같은 보상 일때 표시 분기
			m_RankingIcon.gameObject.SetActive(false);

			string startRanker = _startRank.ToString();
			string endRanker = _endRank.ToString();
			// Ranks of 1000 or more are formatted from rank minus 1000. For example, 1005 is
			// formatted with 5.
			if (1000 <= _startRank) startRanker = TextData.FormatText(TextData.StatInfoText[3], _startRank - 1000);
			if (1000 <= _endRank) endRanker = TextData.FormatText(TextData.StatInfoText[3], _endRank - 1000);

			// An end rank of -1 gives the open-ended format, which uses only the start rank.
			if (_endRank == -1)
				m_RankingText.text = TextData.FormatText(TextData.StatInfoText[48], startRanker);
			else
				m_RankingText.text = TextData.FormatText(TextData.StatInfoText[18], startRanker, endRanker);
		}
		else
		{
			int rank = _startRank;
			if (0 < rank && rank <= 3)
			{
				// Ranks 1, 2 and 3 map to common icons 43, 44 and 45.
				m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + rank));
				m_RankingText.gameObject.SetActive(false);
			}
			else
			{
				m_RankingIcon.gameObject.SetActive(false);
				m_RankingText.text = rank.ToString();
			}
		}

		// 배경
		m_BackLite.gameObject.SetActive(_nliteType % 2 == 0);
		// 아이템 이미지
		int MaxCount = _data.getItemData.Count > 3 ? 3 : _data.getItemData.Count;
		// At most three entries are shown, one for each icon and count slot. An entry whose type
		// is None hides its count text.
		for (int nNo = 0; nNo < MaxCount; nNo++)
		{
			if( _data.getItemData[nNo].itemIconType != MoneyType.None)
			{
				UIManager.set_UserPointIconType(m_ItemIconType[nNo], _data.getItemData[nNo].itemIconType, _data.getItemData[nNo].itemID);
				m_ItemCount[nNo].text = _data.getItemData[nNo].itemCount.ToString();
			}
			else
			{
				m_ItemCount[nNo].gameObject.SetActive(false);
			}
		}
	}
}
