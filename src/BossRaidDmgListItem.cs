/*
 * Renders one member row of a guild boss raid damage list. It shows nickname and level from the
 * member's guild data, the damage dealt, that damage as a share of the guild raid total, a rank
 * icon or number, and the member's unit icon.
 */
using UnityEngine;

public class BossRaidDmgListItem : MonoBehaviour
{
    public TextReSize m_NickName;
    public TextReSize m_DmgInfo;
    public TextMesh m_PerInfo;
    public TextMesh m_UserLevel;

    public Transform m_UnitIconTr;

    public tk2dSprite m_RankIcon;
    public tk2dTextMesh m_RankNumText;

    private Unit_IconObj  m_UnitIcon;

	/// <summary>
	/// Frees the unit icon created by set_ListItem, if one exists.
	/// </summary>
	public void Release()
	{
		if( m_UnitIcon != null )
			m_UnitIcon.Release();
	}

    public void refresh_Item()
    {
    }

    public void set_ListItem(int nRank, int nDmg, long _userID)
    {
        // A member not found in the guild data leaves nickname and level untouched and gets no
        // unit icon; damage and rank are still shown.
        GuildUserData _guildUserData = GuildManager.instance.myGuildData.get_GuildUserData(_userID);

        if (_guildUserData != null)
        {
            m_NickName.text = _guildUserData.userNick;
            m_UserLevel.text = _guildUserData.userLv.ToString();
        }

        m_DmgInfo.text = TextData.FormatText(TextData.GuildUIText[44], nDmg);
        // The share is a percentage of the guild's TotalDmg and falls back to 0 when the total is
        // 0. For example, 250 of 1000 gives 25.
        float _perValue = GuildManager.instance.guildRaidData.TotalDmg == 0 ? 0 : ((float)nDmg / (float)GuildManager.instance.guildRaidData.TotalDmg * 100);
        m_PerInfo.text = TextData.FormatText(TextData.GuildUIText[51], TextData.FormatText(TextData.StatInfoText[26], _perValue));
        

        // Zero damage shows the Minus text whatever the rank. Ranks 1 to 3 show CommonIcon sprites
        // 43 to 45 (42 + rank), and any other rank is shown as a number.
        if (nDmg == 0)
        {
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.gameObject.SetActive(true);
            m_RankNumText.text = TextData.Minus;
        }
        else if (nRank <= 3)
        {
            m_RankIcon.gameObject.SetActive(true);
            m_RankNumText.gameObject.SetActive(false);
            m_RankIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + nRank));
        }
        else
        {
            // Here the number label is switched on to show the rank.
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.gameObject.SetActive(true);
            m_RankNumText.text = nRank.ToString();
        }
        
        if(_guildUserData != null && _guildUserData.guildUnitData.unitData != null && _guildUserData.guildUnitData.unitData.unitTableID != 0)
        {
            // The new icon is kept in m_UnitIcon so Release can free it.
            m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, new Vector3(0f,0f,0f));
            // The icon's collider is turned off so it takes no touches.
            m_UnitIcon.collider.enabled = false;
            m_UnitIcon.set_UnitData( _guildUserData.guildUnitData.unitData );
            m_UnitIcon.hide_Level(true);
            m_UnitIcon.hide_Effect();
        }
    }
}
