/*
 * Shows one guild battle reward row: the rank, the gold and black coin amounts, and a background
 * decoration that can be switched on or off.
 */
using UnityEngine;

public class GuildBattleRewardListItem : MonoBehaviour {

    public tk2dSprite m_RankIcon;
    public tk2dTextMesh m_RankText;
    public TextMesh m_GoldNumText;
    public TextMesh m_BlackCoinNumText;
    public GameObject m_BackDecoObj;

    public void set_ListItem(GuildBattleRewardData _data)
    {
        // Any rank of 3 or less, including 0, uses icon CommonIcon 42 + rank; higher ranks show
        // the number.
        bool bRankIcon = _data.rank <= 3;

        m_RankIcon.gameObject.SetActive(bRankIcon);
        m_RankText.gameObject.SetActive(!bRankIcon);

        if (bRankIcon)
        {
            m_RankIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + _data.rank));
        }
        else
        {
            m_RankText.text = _data.rank.ToString();
        }

		m_GoldNumText.text = _data.gold.ToString();
		m_BlackCoinNumText.text = _data.blackCoin.ToString();
    }

    public void set_BackDeco(bool _bActive)
    {
        m_BackDecoObj.gameObject.SetActive(_bActive);
    }
}
