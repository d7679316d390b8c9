/*
 * One row of the guild battle opponent list, showing the guild's name with its battle member
 * count, its battle points and its rank. Both buttons store the guild in
 * GuildManager.enemyGuildData before opening a battle screen.
 */
using System;
using UnityEngine;

public class GuildBattleListItem : MonoBehaviour {
	
    public GuildInfo m_GuildInfoObj;
	
	public tk2dUIItem m_AttackBtn;
	public tk2dUIItem m_GuildInfoBtn;
	
	public TextReSize m_GuildName;
	public TextMesh m_GuildBattlePoint;
	public TextReSize m_GuildBlackCoin;
	
	public tk2dTextMesh m_RankingText;
	public tk2dSprite m_RankingIcon;

    private GuildData m_GuildData;

	GuildData guildData
	{
		get{ return m_GuildData; }
	}
	
    private string tempStr;

	void Start () {
        m_AttackBtn.OnClick += new System.Action(AttackBtnUI);
        m_GuildInfoBtn.OnClick += new System.Action(GuildInfoBtnUI);
	}

    public void set_GuildBattleListItem(GuildData _guildData)
    {
        m_GuildData = _guildData;
       
        m_GuildInfoObj.set_Data(guildData);

        tempStr = TextData.FormatText(TextData.GuildUIText[55],guildData.battleMemberCount);
        m_GuildName.text = TextData.FormatText(TextData.StatInfoText[7],guildData.name,tempStr);
        m_GuildBattlePoint.text = TextData.FormatText(TextData.StatInfoText[8],TextData.GuildUIText[13],guildData.totalBattlePoint);
		
		m_GuildBlackCoin.text = TextData.GuildUIText[12];
		
		// Ranks 1 to 3 use rank icons CommonIcon 43–45; other ranks show the number, and rank 0
		// shows TextData.Minus.
		bool _top = guildData.rankNum >= 1 && guildData.rankNum <= 3;
		
		m_RankingText.gameObject.SetActive(!_top);
		m_RankingIcon.gameObject.SetActive(_top);
		
		if(_top)
		{
			m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon,42 + guildData.rankNum));
		}
		else
		{
			m_RankingText.text = guildData.rankNum == 0 ? TextData.Minus : guildData.rankNum.ToString();
		}
    }

    public void Release()
    {

    }

    /// <summary>
    /// Enters battle only if GuildManager allows it. The enemy guild is stored first, then the
    /// current UI is closed and the enter screen is opened.
    /// </summary>
    void AttackBtnUI()
    {
        if (GuildManager.instance.check_GuildBattle())
        {
            GuildManager.instance.enemyGuildData = guildData;
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.GuildBattleEnter, null);
        }
    }

    /// <summary>
    /// Opens the enemy info screen on top of the current UI without closing it.
    /// </summary>
    void GuildInfoBtnUI()
    {
        GuildManager.instance.enemyGuildData = guildData;

        UIManager.instance.addUIMenu(UI_InfoType.GuildBattleEnemyInfo, null);
    }
}
