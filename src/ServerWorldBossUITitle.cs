using UnityEngine;

/// <summary>
/// Title of the server world boss (data from Send_WorldBossEnter, kept by ServerWorldBossManager):
/// own rank and ranked count; buttons to the rule page, the ranking and the fight (party screen).
/// </summary>
public class ServerWorldBossUITitle : UIBase
{
	public TextMesh m_RankText;
	public TextMesh m_RankCntText;
	public tk2dUIItem m_StartBtn;
	public tk2dUIItem m_RuleBtn;
	public tk2dUIItem m_RankBtn;
	public tk2dUIItem m_BackBtn;

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_RuleBtn.OnClick += () => UIManager.instance.addUIMenu(UI_InfoType.ServerWorldBossRule);
			m_RankBtn.OnClick += () => UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main);
			m_StartBtn.OnClick += TouchStart;
		}
		m_RankText.text = ServerWorldBossManager.instance.UserRk.ToString();
		m_RankCntText.text = ServerWorldBossManager.instance.RkListCnt.ToString();
	}

	void TouchStart()
	{
		GameData.SelectStage = new StageData(ServerWorldBossManager.instance.StageIndex);
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.NormalStageSetPartyEnter);
	}
}
