using UnityEngine;
using System.Collections.Generic;
using System.Linq;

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

	/// <summary>
	/// Each hero attacks the boss once a day: the fight takes up to five of the strongest heroes
	/// that have not attacked today (ServerWorldBossManager.BattleStart).
	/// </summary>
	void TouchStart()
	{
		GameData.SelectStage = new StageData(ServerWorldBossManager.instance.StageIndex);
		List<int> party = UserMain.instance.get_UnitDataDic.Values
			.Where(u => u.upgradeNum != 0 && !ServerWorldBossManager.instance.ExistUserTodayAttackedUnit(u.unitTableID))
			.OrderByDescending(u => u.power).Take(5).Select(u => u.unitTableID).ToList();
		if (party.Count == 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}
		GameData.battlePartyList = party;
		ServerWorldBossManager.instance.BattleStart(party.ToArray());
	}
}
