using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Title of the server world boss (data from Send_WorldBossEnter, kept by ServerWorldBossManager):
/// own rank and ranked count, the boss's HP left, own total and today's damage, the buff, the next
/// appearance and today's damage reward; the owned heroes to pick for the fight; buttons to the
/// rule page, the world boss ranking, today's reward and the fight.
/// </summary>
public class ServerWorldBossUITitle : UIBase
{
	public TextMesh m_RankText;
	public TextMesh m_RankCntText;
	public TextMesh m_BossHpText;
	public tk2dUIProgressBar m_BossHpBar;
	public TextMesh m_TotalDmgText;
	public TextMesh m_TodayDmgText;
	public TextMesh m_BuffText;
	public TextMesh m_NextApperText;
	public GameObject m_RewardDoneObj;
	public Transform m_ListTr;
	public tk2dUIItem m_StartBtn;
	public tk2dUIItem m_RuleBtn;
	public tk2dUIItem m_RankBtn;
	public tk2dUIItem m_RewardBtn;
	public tk2dUIItem m_BackBtn;

	const int MAX_PARTY = 5;
	const int LINE_NUM = 6;
	const float ICON_GAP = 100f;

	List<Unit_IconObj> m_IconList = new List<Unit_IconObj>();
	List<int> m_PickList = new List<int>();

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
			m_RankBtn.OnClick += TouchRank;
			m_RewardBtn.OnClick += TouchReward;
			m_StartBtn.OnClick += TouchStart;
			foreach (UnitData unit in UserMain.instance.get_UnitDataDic.Values.Where(u => u.upgradeNum != 0).OrderByDescending(u => u.power))
			{
				int n = m_IconList.Count;
				Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_ListTr, new Vector3((n % LINE_NUM) * ICON_GAP, -(n / LINE_NUM) * ICON_GAP, 0f));
				icon.set_UnitData(unit, TouchUnit);
				m_IconList.Add(icon);
			}
		}
		ServerWorldBossManager mng = ServerWorldBossManager.instance;
		m_RankText.text = mng.UserRk.ToString();
		m_RankCntText.text = mng.RkListCnt.ToString();
		uint dmg = Math.Min(mng.BossDamage, mng.WorldBossHp);
		m_BossHpText.text = (mng.WorldBossHp - dmg).ToString();
		m_BossHpBar.Value = mng.WorldBossHp == 0 ? 0f : (mng.WorldBossHp - dmg) / (float)mng.WorldBossHp;
		m_TotalDmgText.text = TextData.FormatText(TextData.WorldBossText[2], mng.UserTotalDamage);
		m_TodayDmgText.text = mng.UserTodayDamage + " / " + mng.WorldBossTodayRewrardDamage;
		m_BuffText.gameObject.SetActive(mng.WorldBossBuffType != 0);
		m_BuffText.text = mng.WorldBossBuffValue + "%";
		m_NextApperText.text = TimeManager.instance.getCountDownText(mng.WorldBossNextApperDay);
		m_RewardDoneObj.SetActive(mng.RewardWorldBossDamage);

		// A hero that attacked today is masked and leaves the party.
		foreach (Unit_IconObj icon in m_IconList)
		{
			bool used = mng.ExistUserTodayAttackedUnit(icon.tableID);
			icon.SetServerWorldBossUse(used);
			if (used)
			{
				m_PickList.Remove(icon.tableID);
				icon.set_CheckSelect(false);
			}
		}
	}

	/// <summary>
	/// A tap picks the hero (up to five) or puts it back; a hero that attacked today can't be picked.
	/// </summary>
	void TouchUnit(Unit_IconObj _icon)
	{
		if (ServerWorldBossManager.instance.ExistUserTodayAttackedUnit(_icon.tableID))
			return;
		if (m_PickList.Remove(_icon.tableID))
			_icon.set_CheckSelect(false);
		else if (m_PickList.Count < MAX_PARTY)
		{
			m_PickList.Add(_icon.tableID);
			_icon.set_CheckSelect(true);
		}
	}

	void TouchRank()
	{
		GameData.LinkRankingType = RankingTabType.WorldBossRank;
		UIManager.instance.addUIMenu(UI_InfoType.Ranking_Main);
	}

	/// <summary>
	/// Today's damage reward: once a day, when today's damage has reached its threshold.
	/// </summary>
	void TouchReward()
	{
		ServerWorldBossManager mng = ServerWorldBossManager.instance;
		if (mng.RewardWorldBossDamage || mng.UserTodayDamage < mng.WorldBossTodayRewrardDamage)
		{
			PopUpManager.instance.addTimePopDialog(TextData.WorldBossText[mng.RewardWorldBossDamage ? 4 : 3]);
			return;
		}
		NetManager.instance.Send_WorldBossTodayReward(ReceiveTodayReward);
	}

	/// <summary>
	/// GetUserData is one [type, tableID, count] with the new count held.
	/// </summary>
	void ReceiveTodayReward(Dictionary<string, object> _data)
	{
		ServerWorldBossManager.instance.RewardWorldBossDamage = true;
		m_RewardDoneObj.SetActive(true);
		List<object> item = JsonDecode.toList(JsonKey.GetUserData, _data);
		MoneyType type = (MoneyType)Convert.ToInt32(item[0]);
		int tableID = Convert.ToInt32(item[1]);
		long count = Convert.ToInt64(item[2]);
		PopUpManager.instance.rewardItemList.Clear();
		PopUpManager.instance.rewardItemList.Add(new GetItemData(type, tableID, (int)(count - UserMain.instance.get_ItemCount(type, tableID))));
		PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, string.Empty, TextData.ElbaText[4]));
		UserMain.instance.updateSeverPoint(type, tableID, count);
	}

	/// <summary>
	/// The fight takes the heroes picked (ServerWorldBossManager.BattleStart); none picked is refused.
	/// </summary>
	void TouchStart()
	{
		if (m_PickList.Count == 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}
		GameData.SelectStage = new StageData(ServerWorldBossManager.instance.StageIndex);
		GameData.battlePartyList = new List<int>(m_PickList);
		ServerWorldBossManager.instance.BattleStart(m_PickList.ToArray());
	}

	public override void backPopUp()
	{
		base.backPopUp();
		for (int i = 0; i < m_IconList.Count; ++i)
			m_IconList[i].Release();
		m_IconList.Clear();
	}
}
