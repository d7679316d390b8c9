/*
 * Runs the tab bar shared by the guild screens. Start hooks every button to BtnEvent and registers
 * the third button with the tutorial manager. init records the open tab and scales its button
 * object to full size, and the others to DefineClass.g0_8Vectro. BringIn turns the boss raid and
 * guild battle alarm markers on or off. A click maps the button to a tab, ignores the tab already
 * open, closes the current screen through ChangeUI and then opens the chosen one.
 */
using UnityEngine;


public class GuildTopMenu : MonoBehaviour {
	public tk2dUIItem[] m_aBtn;

	public GameObject[] m_aBtnObj;

	public GameObject m_BossRaidAlarm;
	public GameObject m_GuildBattleAlarm;

	GuildTabType m_NowType;

	void Start(){
		
		for(int i=0; i<m_aBtn.Length; i++)
		{
			m_aBtn[i].OnClickUIItem += BtnEvent;
		}
		TutoManager.instance.BtnAdd (eTUTORIAL_POPUP_ID.GUILD_ENCOURAGE, m_aBtn [2].gameObject);
	}
	
	public void init(GuildTabType _type)
	{
		m_NowType = _type;

		// m_aBtnObj must be ordered by the int value of GuildTabType for the matching button to be
		// enlarged.
		for(int i=0; i<m_aBtnObj.Length; i++)
			m_aBtnObj[i].transform.localScale = (i == (int)m_NowType)?Vector3.one:DefineClass.g0_8Vectro;
	}

	public void BringIn(){
		m_BossRaidAlarm.SetActive (GuildManager.instance.isBossRaidReward);
		// The battle alarm shows only while check_GuildBattleTime is true and guildBattleCount is
		// above zero.
		m_GuildBattleAlarm.SetActive (GuildManager.instance.check_GuildBattleTime () && GuildManager.instance.guildBattleCount > 0);
	}
	void BtnEvent(tk2dUIItem _Btn)
	{
		// An unmatched button leaves Max, which has no case below, so nothing opens.
		GuildTabType magType = GuildTabType.Max;

		// Button indices do not follow the tab order: index 1 is battle and index 3 is encourage.
		if(_Btn == m_aBtn[0])
			magType = GuildTabType.GuildMain;
		else if(_Btn == m_aBtn[3])
			magType = GuildTabType.GuildEncourage;
		else if(_Btn == m_aBtn[2])
			magType = GuildTabType.GuildBossRaid;
		else if(_Btn == m_aBtn[1])
			magType = GuildTabType.GuildBattle;
		else if(_Btn == m_aBtn[4])
			magType = GuildTabType.GuildRanking;
		else if(_Btn == m_aBtn[5])
			magType = GuildTabType.GuildShop;

		if(magType == m_NowType)
			return;
		
		switch(magType)
		{
		case GuildTabType.GuildMain:
			ChangeUI();
			UIManager.instance.BringIn_UI();
			break;
		case GuildTabType.GuildEncourage:
			ChangeUI();
			UIManager.instance.addUIMenu(UI_InfoType.GuildEncourage);
			break;
		case GuildTabType.GuildBossRaid:
			ChangeUI();
			UIManager.instance.addUIMenu(UI_InfoType.GuildBossRaid);
			break;
		case GuildTabType.GuildBattle:
			ChangeUI();
			UIManager.instance.addUIMenu(UI_InfoType.GuildBattle);
			break;
		case GuildTabType.GuildRanking:
			ChangeUI();
			// The ranking tab and shop type are set in GameData before the menu is added.
			GameData.LinkRankingType = RankingTabType.Guild;
			UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main);
			break;
		case GuildTabType.GuildShop:
			ChangeUI();
			GameData.SelectedShopType = ShopType.GuildShop;
			UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
			break;
		}
	}


	/// <summary>
	/// This switches on m_NowType, so it has to run before the new screen opens: the main screen is
	/// dismissed, and any other screen is released.
	/// </summary>
	void ChangeUI()
	{
		switch(m_NowType)
		{
		case GuildTabType.GuildMain:
			UIManager.instance.Dismiss_UI();
			break;
		case GuildTabType.GuildEncourage:
		case GuildTabType.GuildBossRaid:
		case GuildTabType.GuildBattle:
		case GuildTabType.GuildRanking:
		case GuildTabType.GuildShop:
			UIManager.instance.release_UI();
			break;
		}
	}
}
