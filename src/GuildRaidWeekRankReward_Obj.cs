/*
 * Fills one row of the guild raid weekly rank reward table: a rank range, icon or number, up to
 * three reward icons with counts, and a backlight shown when the lite type is even.
 */
using UnityEngine;

public class GuildRaidWeekRankReward_Obj : MonoBehaviour {

    public tk2dSprite m_RankingIcon;
    public TextMesh m_RankingText;
    public TextMesh[] m_ItemCount;
    public tk2dSprite[] m_ItemIconType;
    public tk2dSlicedSprite m_BackLite;     // 백라이트

    public void set_Data(int _startRank, int _endRank, GuildRaidWeekReward _data, int _nliteType)
    {
        // 등수
        if (_startRank != _endRank)
        {
            m_RankingIcon.gameObject.SetActive(false);
            // An end rank of -1 means an open-ended range, formatted with the start rank only.
            if (_endRank == -1)
            {
                m_RankingText.text = TextData.FormatText(TextData.StatInfoText[48], _startRank);
            }
            else
            {
                m_RankingText.text = TextData.FormatText(TextData.StatInfoText[18], _startRank, _endRank);
            }
        }
        else
        {
            int nRank = _startRank;
            // Ranks 1..3 use icon sprite 43..45 and hide the text.
            if (nRank > 0 && nRank <= 3)
            {
                m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + nRank));
                m_RankingText.gameObject.SetActive(false);
            }
            else
            {
                m_RankingIcon.gameObject.SetActive(false);
                m_RankingText.text = nRank.ToString();
            }
        }

        // 백라이트 처리
        m_BackLite.gameObject.SetActive((_nliteType % 2) == 0);

        // At most three rewards are shown, since there are three slots; further entries are
        // ignored. A reward of MoneyType.None hides its count label.
        int nCnt = _data.rewardItemList.Count > 3 ? 3 : _data.rewardItemList.Count;
        for (int i = 0; i < nCnt; i++)
        {
            if (_data.rewardItemList[i].itemIconType != MoneyType.None)
            {
                UIManager.set_UserPointIconType(m_ItemIconType[i], _data.rewardItemList[i].itemIconType , _data.rewardItemList[i].itemID);
                m_ItemCount[i].text = _data.rewardItemList[i].itemCount.ToString();
            }
            else
                m_ItemCount[i].gameObject.SetActive(false);
        }
    }
}
