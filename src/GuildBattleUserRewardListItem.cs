/*
 * Fills one row of the guild battle user reward list from a GuildUserData: the nickname, the
 * member's unit icon, a rank badge or number, block counts, contribution percent and expected
 * reward. All the work happens in set_ListItem. The row index passed in drives both the
 * alternating background and the rank shown. Release frees the unit icon that set_ListItem may
 * have created.
 */
using UnityEngine;

public class GuildBattleUserRewardListItem : MonoBehaviour
{
    public TextMesh m_MakeNumText;
    public TextMesh m_LootNumText;
    public TextMesh m_ContributePerText;
    public TextMesh m_ExpectNumText;
    public tk2dTextMesh m_RankNumText;
    public tk2dSprite m_RankIcon;
    public TextReSize m_NickName;
    public Transform m_UnitIconTr;
    public GameObject m_BackDeco;

    private Unit_IconObj m_UnitIcon;
    private GuildUserData m_GuildUserData;

    private GuildUserData guildUserData { get { return m_GuildUserData; } }

    /// <summary>
    /// Frees the unit icon made in set_ListItem; rows whose member had no unit have nothing to
    /// release.
    /// </summary>
    public void Release()
    {
        if (m_UnitIcon != null)
            m_UnitIcon.Release();
    }

    public void set_ListItem(bool _bGuildTime, int _index, GuildUserData _data)
    {
        m_GuildUserData = _data;

        // Even indices (0, 2, 4...) show the decoration and odd ones hide it, so rows alternate.
        m_BackDeco.SetActive(_index % 2 == 0);          // 배경 데코

        m_NickName.text = guildUserData.userNick;
        // An icon is made only for a positive unit table ID. Its collider is disabled so it takes
        // no touches, and its level and effect are hidden.
        if (_data.guildUnitData.unitData.unitTableID > 0)
        {
            m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
            m_UnitIcon.GetComponent<Collider>().enabled = false;
            m_UnitIcon.set_UnitData(_data.guildUnitData.unitData);
            m_UnitIcon.hide_Level(true);
            m_UnitIcon.hide_Effect();
        }

        // Zero contribution shows the minus text instead of a rank, whatever the row index.
        if (guildUserData.contriPer == 0f)
        {
            m_RankNumText.gameObject.SetActive(true);
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.text = TextData.Minus;
        }
        else
        {
            // The rank is the list position. Index 0..2 gets the common icon sprite 43..45, and
            // index 3 shows "4" (index + 1), so ranks are right only if the rows arrive in rank
            // order.
            if (_index < 3)
            {
                m_RankNumText.gameObject.SetActive(false);
                m_RankIcon.gameObject.SetActive(true);
                m_RankIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 43+ _index));
            }
            else
            {
                m_RankNumText.gameObject.SetActive(true);
                m_RankIcon.gameObject.SetActive(false);
                m_RankNumText.text = (_index + 1).ToString();
            }
        }

        // 부여
        if (_bGuildTime)
        {
            // During guild time the made and looted block counts are shown. Otherwise the made
            // column shows get_BlkCoCount and the loot column shows the zero text.
            m_MakeNumText.text = guildUserData.makeBlk.ToString();
            m_LootNumText.text = guildUserData.lootBlk.ToString();
        }
        else
        {
            m_MakeNumText.text = guildUserData.get_BlkCoCount().ToString();
            m_LootNumText.text = TextData.ZeroText;
        }

        // The percent is truncated before formatting, so 12.7 shows as 12.
        m_ContributePerText.text = TextData.FormatText(TextData.StatInfoText[3], (int)guildUserData.contriPer);
        // Expected reward is contriPer × the guild's rankPoint / 100, truncated; for example 12.5
        // and 800 give 100.
        m_ExpectNumText.text = ((int)((guildUserData.contriPer * GuildManager.instance.myGuildData.rankPoint) / 100f)).ToString();
    }
}
