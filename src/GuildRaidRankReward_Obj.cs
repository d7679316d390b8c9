/*
 * Fills one row of the guild raid rank reward table: a rank range, icon or number, gold and block
 * coin amounts, extra amounts for _bJin or a bonus percent, and an optional backlight.
 */
using UnityEngine;

public class GuildRaidRankReward_Obj : MonoBehaviour {

    public tk2dSprite m_RankingIcon;
    public tk2dTextMesh m_RankingText;
    public TextMesh m_Gold;
    public TextMesh m_AddGold;
    public TextMesh m_BlkCo;
    public TextMesh m_AddBlkCo;

    public tk2dSlicedSprite m_BackLite;     // 백라이트

    public void set_Data(bool _bJin, int _startRanking, int _endRanking, RaidReward _data, int _nliteType, int _addPer)
    {
        // A range shows formatted start and end ranks and no icon.
        if (_startRanking != _endRanking)
        {
            // 등수
            m_RankingIcon.gameObject.SetActive(false);
            m_RankingText.text = TextData.FormatText(TextData.StatInfoText[18], _startRanking, _endRanking);
        }
        else
        {
            int rank = _startRanking;
            // Ranks 1..3 show icon sprite 43..45 (42 + rank) instead of text.
            m_RankingIcon.gameObject.SetActive(rank > 0 && rank <= 3);
            if (rank > 0 && rank <= 3)
            {
                m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + rank));
                m_RankingText.gameObject.SetActive(false);
            }
            else
            {
                m_RankingText.text = _data.DmgRk.ToString();
            }
        }

        // 재화
        m_Gold.text = _data.Gold.ToString();
        m_BlkCo.text = _data.BlcCo.ToString();

        // The extra labels appear only when _bJin is set or the bonus percent is positive.
        bool bExtra = (_bJin || _addPer > 0);
        m_AddBlkCo.gameObject.SetActive(bExtra);
        m_AddGold.gameObject.SetActive(bExtra);

        if (bExtra)
        {
            int gold = 0;
            int blkCo = 0;
            if (_bJin)
            {
                // _bJin halves the base shown and moves the other half to the extra label; integer
                // division makes Gold 101 show as 50, with 50 extra.
                m_Gold.text = (_data.Gold / 2).ToString();
                m_BlkCo.text = (_data.BlcCo / 2).ToString();

                gold += _data.Gold / 2;
                blkCo += _data.BlcCo / 2;
            }

            if (_addPer > 0)
            {
                // The bonus is a percent of the full base: Gold 1000, _addPer 10 and _bJin give an
                // extra of 500 + 100 = 600.
                gold += (int)(_data.Gold * _addPer / 100f);
                blkCo += (int)(_data.BlcCo * _addPer / 100f);
            }
             
            m_AddGold.text = TextData.FormatText(TextData.StatInfoText[1], gold);
            m_AddBlkCo.text = TextData.FormatText(TextData.StatInfoText[1], blkCo);
        }

        // 백라이트 처리
        m_BackLite.gameObject.SetActive(_nliteType > 0);
        // Any positive lite type shows the backlight, but only 2 turns it yellow; other values
        // leave its color as it is.
        if (_nliteType == 2)
        {
            m_BackLite.color = Color.yellow;        // 현재 값은 노랑색으로 처리
        }
    }
}
