using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team skill tree (top bar's team skill button): a TeamSkillListItem for each row of the team
/// skill table, side by side, the learned side on. An icon of a row the player may learn asks
/// TeamSkillSetPop; its Yes sends the tree with that side on (Send_SetTeamSkill). Any other icon
/// shows its buff in the info window.
/// </summary>
public class TeamSkillUI : UIBase
{
	public Transform m_ListTr;
	public TeamSkillInfoWindow m_InfoWindow;
	public tk2dUIItem m_BackBtn;

	const float ListItemGap = 150f;

	List<TeamSkillListItem> m_ListItems = new List<TeamSkillListItem>();
	TeamSkillIcon m_LearnIcon;

	public override void BringIn()
	{
		base.BringIn();
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			make_List();
		}
		m_InfoWindow.gameObject.SetActive(false);
	}

	void make_List()
	{
		List<TeamSkillTableData> table = TableDataManager.instance.List_TeamSkillTableData;
		List<TeamSkillData> tree = UserMain.instance.teamSkillTree.teamSkillDataList;
		for (int i = 0; i < table.Count; i++)
		{
			GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/TeamSkillListItem")) as GameObject;
			obj.transform.parent = m_ListTr;
			obj.transform.localPosition = new Vector3(i * ListItemGap, 0f, 0f);
			obj.transform.localScale = Vector3.one;
			TeamSkillListItem item = obj.GetComponent<TeamSkillListItem>();
			item.set_TeamSkillList(i, table[i], Touch_TeamSkillIcon, UserMain.instance.get_TeamSkillPossibleLearn(i));
			if (tree[i].bTopOn || tree[i].bBotOn)
				item.set_OnTeamSkill(get_PosType(table[i], tree[i].bTopOn));
			m_ListItems.Add(item);
		}
	}

	// A row of one buff shows it in the centre; its learned flag is the top one.
	static TeamSkillPosType get_PosType(TeamSkillTableData _table, bool _bTop)
	{
		if (_table.buffType[1] == StageEventType.None)
			return TeamSkillPosType.Center;
		return _bTop ? TeamSkillPosType.Top : TeamSkillPosType.Bottom;
	}

	void Touch_TeamSkillIcon(TeamSkillIcon _icon)
	{
		if (!UserMain.instance.get_TeamSkillPossibleLearn(_icon.listIndex))
		{
			m_InfoWindow.gameObject.SetActive(true);
			m_InfoWindow.set_TeamSkillInfoWindow(_icon);
			return;
		}
		m_InfoWindow.gameObject.SetActive(false);
		GameData.SelectedTeamSkillIcon = _icon;
		PopUpManager.instance.addPopDialog(PopUpUI.TeamSkillSetPop, new PopupData(PopupType.Choise, string.Empty, string.Empty, result_TeamSkillSetPop));
	}

	void result_TeamSkillSetPop(PopResult _result, object _obj)
	{
		if (_result != PopResult.Yes)
			return;
		m_LearnIcon = (TeamSkillIcon)_obj;
		bool bBottom = m_LearnIcon.skillPosType == TeamSkillPosType.Bottom;
		// One [top, bottom] pair of 0/1 a table row, as TeamSkillData.set_SkillIndex reads it.
		List<List<int>> skillList = new List<List<int>>();
		List<TeamSkillData> tree = UserMain.instance.teamSkillTree.teamSkillDataList;
		for (int i = 0; i < tree.Count; i++)
		{
			if (i == m_LearnIcon.listIndex)
				skillList.Add(new List<int> { bBottom ? 0 : 1, bBottom ? 1 : 0 });
			else
				skillList.Add(new List<int> { tree[i].bTopOn ? 1 : 0, tree[i].bBotOn ? 1 : 0 });
		}
		NetManager.instance.Send_SetTeamSkill(skillList, receive_SetTeamSkill);
	}

	void receive_SetTeamSkill(Dictionary<string, object> _data)
	{
		UserMain.instance.set_TeamSkillIndex(_data);
		m_ListItems[m_LearnIcon.listIndex].set_OnTeamSkill(m_LearnIcon.skillPosType);
	}
}
