/*
 * Fills three reward-table column titles on Awake; m_TitleText needs at least three entries.
 */
using UnityEngine;

public class GuildBattleRankRewardTopObj : MonoBehaviour {

    public TextMesh[] m_TitleText;

    void Awake()
    {
        m_TitleText[0].text = TextData.GuildUIText[108];
        m_TitleText[1].text = TextData.UserPointText[3];
        m_TitleText[2].text = TextData.UserPointText[6];
    }
}
