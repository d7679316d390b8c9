/*
 * Fills each title label in turn from consecutive guild UI texts starting at index 108.
 */
using UnityEngine;

public class GuildBattleUserRewardTopObj : MonoBehaviour
{
    public TextLabel[] m_TitleText;

    void Awake()
    {
        for (int i = 0; i < m_TitleText.Length; i++)
            m_TitleText[i].text = TextData.GuildUIText[108 + i];
    }
}
