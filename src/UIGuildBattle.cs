/*
 * Runs the guild battle and guild raid screens: a first-team editor, a battle history list, a
 * member reward list, and three raid boss panels. The editor gives each member icon an order
 * number, 0 for none or 1 to 15 for a slot. It renumbers icons by auto-sort or by taps, sends the
 * ordered member indices to the server, and copies the orders back into member data only in the
 * reply callback. The history and reward screens instantiate list items from Resources, lay them
 * out in fixed-height rows and size the scroll area to match. The boss panels are MonoBehaviours
 * filled by public init and set_Boss calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region FirstTeamSetUI
/// <summary>
/// Lets a guild leader or sub-leader choose and order members' units; the five icons holding the
/// lowest order numbers among 1 to 15 are flagged as the first team.
/// </summary>
public class GuildBattleFirstTeamSetUI : UIBase
{
	public Transform m_GuildUnitIconStartTr;

	public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_SetBtn;
	public tk2dUIItem m_AutoSetBtn;
	public tk2dUIItem m_ResetBtn;

	/// <summary>
	/// Column and row spacing of the member icon grid built by get_IconPos.
	/// </summary>
	float m_fIconWidGap = 145f;
	float m_fIconHeiGap = 200f;

	bool m_bLeader;

	bool bLeader { get { return m_bLeader; } }
	private void Start()
	{
		m_AutoSetBtn.OnClick += AutoSetBtnUI;
		m_SetBtn.OnClick += SetBtnUI;
		m_OutBtn.OnClick += OutBtnUI;
		m_ResetBtn.OnClick += ResetBtnUI;
	}

	/// <summary>
	/// Icons in guild user list order, so icon i matches guildUserList[i] when built.
	/// </summary>
	List<GuildUnitIconObj> m_GuildUnitIconList = new List<GuildUnitIconObj>();
	/// <summary>
	/// Count of icons with an order from 1 to 15, recomputed by each renumbering pass and checked
	/// by SetBtnUI.
	/// </summary>
	int m_nSetTeamCount;
	/// <summary>
	/// Number of members holding a unit, counted once when the icons are built.
	/// </summary>
	int m_nMaxTeamUnitCount;

	public override void BringIn()
	{
		base.BringIn();

		if (!m_bInit)
		{
			m_bInit = true;

			// The leader flag is read once, on the first BringIn; it hides the edit buttons and
			// also blocks icon taps in GuildUnitIconClickDel.
			m_bLeader = GuildManager.instance.myGuildData.isLeader || GuildManager.instance.myGuildData.isSubLeader;

			m_SetBtn.gameObject.SetActive(bLeader);
			m_AutoSetBtn.gameObject.SetActive(bLeader);
			m_ResetBtn.gameObject.SetActive(bLeader);

			make_GuildUnitIconList();
		}
	}
	/// <summary>
	/// Tapping an ordered icon clears its order; tapping an unordered one gives it the smallest
	/// free order from 1 to 15. Then reset_FirstTeamIcon refreshes the first-team flags.
	/// </summary>
	void GuildUnitIconClickDel(GuildUnitIconObj _obj)
	{
		if (!bLeader) return;

		if (_obj.userData.guildUnitData.unitData == null || _obj.userData.guildUnitData.unitData.unitTableID == 0)
			return;

		if (_obj.orderNum != 0)
		{
			_obj.set_FirstTeam(true, false, 0);
		}
		else
		{
			int order = 0;
			// Finds the lowest order not held by any icon: with orders 1, 2 and 4 taken, order
			// becomes 3. If all 15 are taken, order stays 0 and the icon remains unordered.
			for (int i = 1; i <= 15; i++)
			{
				bool bCheck = false;
				for (int ii = 0; ii < m_GuildUnitIconList.Count; ii++)
				{
					if (m_GuildUnitIconList[ii].orderNum == i) { bCheck = bCheck || true; break; }
				}
				if (bCheck == false) { order = i; break; }
			}
			_obj.set_FirstTeam(true, false, order);
		}

		reset_FirstTeamIcon();
	}
	/// <summary>
	/// Instantiates one icon per guild member, places it on the grid, loads its saved order and
	/// wires the tap handler, then runs one renumbering pass.
	/// </summary>
	void make_GuildUnitIconList()
	{
		m_nSetTeamCount = 0;
		m_nMaxTeamUnitCount = 0;

		for (int i = 0; i < GuildManager.instance.myGuildData.guildUserList.Count; i++)
		{
			GameObject pObj = Instantiate(Resources.Load("UI_RH/ListItem/GuildUnitIconObj")) as GameObject;
			GuildUnitIconObj pIconObj = pObj.GetComponent<GuildUnitIconObj>();

			pIconObj.transform.parent = m_GuildUnitIconStartTr;
			pIconObj.transform.localScale = Vector3.one;
			pIconObj.transform.localPosition = get_IconPos(i);
			pIconObj.set_UnitData(GuildManager.instance.myGuildData.guildUserList[i], i);
			m_GuildUnitIconList.Add(pIconObj);

			// Members without a unit (null data or unitTableID 0) are shown unselected and are
			// left out of m_nMaxTeamUnitCount.
			bool bFirstTeam = true;

			if (GuildManager.instance.myGuildData.guildUserList[i].guildUnitData == null || GuildManager.instance.myGuildData.guildUserList[i].guildUnitData.unitData == null || GuildManager.instance.myGuildData.guildUserList[i].guildUnitData.unitData.unitTableID == 0)
			{ bFirstTeam = false; }
			else
			{
				m_nMaxTeamUnitCount += 1;
			}

			// A member whose guildUnitData is null gets order number 0.
			pIconObj.set_FirstTeam(bFirstTeam, false, GuildManager.instance.myGuildData.guildUserList[i].guildUnitData == null ? 0 : GuildManager.instance.myGuildData.guildUserList[i].guildUnitData.nOrderNum);
			pIconObj.set_SmallNick();
			pIconObj.set_BtnDel(new GuildUnitIconObjDel(GuildUnitIconClickDel));
		}

		reset_FirstTeamIcon();
	}

	/// <summary>
	/// Walks orders 1 to 15 and takes the first icon found at each. The first five found are
	/// flagged as first team, even when gaps exist: orders 2, 3, 7, 9, 11, 12 flag all but 12.
	/// Icons with order 0 or above 15 are not touched or counted.
	/// </summary>
	void reset_FirstTeamIcon()
	{
		int teamCount = 0;
		for (int i = 1; i <= 15; i++)
		{
			for (int ii = 0; ii < m_GuildUnitIconList.Count; ii++)
			{
				if (m_GuildUnitIconList[ii].orderNum == i)
				{
					teamCount += 1;
					// teamCount has already been raised, so this is true for the 1st to 5th
					// ordered icons.
					bool bFirstTeam = teamCount <= 5;

					bool bFirstTeamOn = true;
					if (m_GuildUnitIconList[ii].userData.guildUnitData == null || m_GuildUnitIconList[ii].userData.guildUnitData.unitData == null || m_GuildUnitIconList[ii].userData.guildUnitData.unitData.unitTableID == 0)
					{
						bFirstTeamOn = false;
					}

					m_GuildUnitIconList[ii].set_FirstTeam(bFirstTeamOn, bFirstTeam, m_GuildUnitIconList[ii].orderNum);
					break;
				}
			}
		}

		m_nSetTeamCount = teamCount;
	}

	public override void backPopUp()
	{
		base.backPopUp();
		Release();
	}

	void Release()
	{
		for (int i = 0; i < m_GuildUnitIconList.Count; i++)
		{
			m_GuildUnitIconList[i].Release();
		}
		m_GuildUnitIconList.Clear();
	}

	Vector3 get_IconPos(int _index)
	{
		// Five icons per row, rows going downward: index 7 gives (2*145, -1*200, 0) = (290, -200,
		// 0).
		return new Vector3(((_index % 5) * m_fIconWidGap), ((_index / 5) * -m_fIconHeiGap), 0f);
	}
	/// <summary>
	/// Clears all orders, then orders every member with a unit by unit power, highest first. Order
	/// 1 goes to the strongest, and orders 1 to 5 are flagged as first team.
	/// </summary>
	void AutoSetBtnUI()
	{
		ResetBtnUI();

		Dictionary<int, int> pData = new Dictionary<int, int>();

		List<GuildUserData> pUserData = GuildManager.instance.myGuildData.guildUserList;

		for (int i = 0; i < pUserData.Count; i++)
		{
			UnitData pUnitData = pUserData[i].guildUnitData == null ? null : pUserData[i].guildUnitData.unitData;

			if (pUnitData == null) continue;
			if (pUnitData.unitTableID == 0) continue;

			// Keys are guildListIndex values; Dictionary.Add throws if two members share one.
			pData.Add(pUserData[i].guildListIndex, pUnitData.power);
		}

		// Rebuilds the dictionary from the power-descending query so the foreach below visits
		// members strongest first: powers 900, 700, 800 become orders 1, 3, 2.
		pData = (from node in pData orderby node.Value descending select node).ToDictionary(pair => pair.Key, pair => pair.Value);

		int teamCount = 0;

		foreach (var nodeInfo in pData)
		{
			for (int i = 0; i < m_GuildUnitIconList.Count; i++)
			{
				if (m_GuildUnitIconList[i] == null || m_GuildUnitIconList[i].userData == null) continue;

				if (m_GuildUnitIconList[i].userData.guildListIndex == nodeInfo.Key)
				{
					teamCount += 1;

					// Unlike taps, auto-set can give orders above 15 in a large guild; those icons
					// are skipped by reset_FirstTeamIcon and SetBtnUI.
					m_GuildUnitIconList[i].set_FirstTeam(true, teamCount <= 5, teamCount);

					break;
				}
			}
		}

		m_nSetTeamCount = teamCount;
	}

	void SetBtnUI()
	{
		// Refuses to send a team smaller than five when at least five members have units: with 7
		// units available and 3 ordered, the alert shows. With only 4 units available, any count
		// is sent.
		if (m_nSetTeamCount < 5 && m_nMaxTeamUnitCount >= 5)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[62]);
			return;
		}

		m_SendOrderNumList.Clear();

		// Builds the guildListIndex list in order 1 to 15, one member per order; unordered icons
		// are not sent.
		for (int i = 1; i <= 15; i++)
		{
			for (int ii = 0; ii < m_GuildUnitIconList.Count; ii++)
			{
				if (m_GuildUnitIconList[ii].orderNum == i)
				{
					m_SendOrderNumList.Add(m_GuildUnitIconList[ii].userData.guildListIndex);
					break;
				}
			}
		}

		// Member data is only updated in receive_FirstTeam, after the server answers.
		NetManager.instance.Send_BldAlcVanguard(m_SendOrderNumList, receive_FirstTeam);
	}

	/// <summary>
	/// Filled by SetBtnUI and read by receive_FirstTeam, so it carries the sent order across the
	/// request.
	/// </summary>
	List<int> m_SendOrderNumList = new List<int>();
	/// <summary>
	/// Copies each icon's order into its member's guildUnitData and stores the sent list as the
	/// guild's battle order, so a rebuild of the icons shows the saved team.
	/// </summary>
	void receive_FirstTeam(Dictionary<string, object> _data)
	{
		for (int i = 0; i < m_GuildUnitIconList.Count; i++)
		{
			m_GuildUnitIconList[i].userData.guildUnitData.nOrderNum = m_GuildUnitIconList[i].orderNum;
		}

		GuildManager.instance.myGuildData.guildBattleOrderNum = m_SendOrderNumList;
		PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[64]);
	}

	void OutBtnUI()
	{
		UIManager.instance.release_UI();
	}
	void ResetBtnUI()
	{
		for (int i = 0; i < m_GuildUnitIconList.Count; i++)
		{
			// Leaves every icon unselected with order 0; nothing is sent until SetBtnUI.
			m_GuildUnitIconList[i].set_FirstTeam(false, false, 0);
		}

		m_nSetTeamCount = 0;
	}
}
#endregion

#region HistoryUI
/// <summary>
/// Shows guild battle attack and defence records fetched from the server, filtered by three tab
/// buttons.
/// </summary>
public class GuildBattleHistory : UIBase
{
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public tk2dUIItem m_OutBtn;
	public tk2dUIItem[] m_HistoryBtn;
	public tk2dSlicedSprite[] m_HistoryBtnSprite;

	List<GuildBattleHistoryListItem> m_HistoryList = new List<GuildBattleHistoryListItem>();

	GuildBattleHistoryType m_CurrentType = GuildBattleHistoryType.All;

	/// <summary>
	/// Row layout: the first row sits at y 190 and each next row 120 lower.
	/// </summary>
	float START_Y = 190f;
	float TERM = 120f;

	private void Start()
	{
		// Every tab button shares set_Type, which tells them apart by reference.
		for (int i = 0; i < m_HistoryBtn.Length; i++)
			m_HistoryBtn[i].OnClickUIItem += set_Type;

		m_OutBtn.OnClick += UIManager.instance.TouchBackUIBtn;
	}

	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_TopUI(false);
		// A new request is sent on each BringIn; the answer first releases, destroys and clears
		// the items of the previous one (Release) before adding its own to m_HistoryList.
		NetManager.instance.SendGuildBattleHistory(GetHistoryDataReceive);
	}

	void GetHistoryDataReceive(Dictionary<string, object> data)
	{
		// Clears the previous answer's items so a repeated BringIn does not duplicate rows.
		Release();

		List<object> atkList = JsonDecode.toList(JsonKey.AttData, data);

		for (int i = 0; i < atkList.Count; i++)
			make_ListItem((List<object>)atkList[i], GuildBattleHistoryType.Offence);

		List<object> defList = JsonDecode.toList(JsonKey.DefData, data);
		for (int i = 0; i < defList.Count; i++)
			make_ListItem((List<object>)defList[i], GuildBattleHistoryType.Defence);

		// Offence items are added before defence ones; the sort then sets the final display order
		// across both.
		m_HistoryList.Sort(new GuildBattleHistoryCompare());

		// Each fresh answer returns to the All tab and lays out the rows.
		m_CurrentType = GuildBattleHistoryType.All;
		set_TypeBtn();
	}

	void make_ListItem(List<object> _data, GuildBattleHistoryType _type)
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/GuildBattleHistoryListItem")) as GameObject;
		GuildBattleHistoryListItem listItem = obj.GetComponent<GuildBattleHistoryListItem>();

		listItem.transform.parent = m_ListTr;
		listItem.Initialize(_data, _type);

		m_HistoryList.Add(listItem);
	}

	void set_Type(tk2dUIItem _btn)
	{
		GuildBattleHistoryType pType = GuildBattleHistoryType.All;

		// Button 0 is Offence, 1 Defence, 2 All; any other button falls back to All.
		if (_btn == m_HistoryBtn[0])
			pType = GuildBattleHistoryType.Offence;
		else if (_btn == m_HistoryBtn[1])
			pType = GuildBattleHistoryType.Defence;
		else if (_btn == m_HistoryBtn[2])
			pType = GuildBattleHistoryType.All;

		// Tapping the active tab does nothing.
		if (pType == m_CurrentType)
			return;

		m_CurrentType = pType;

		set_TypeBtn();
	}

	void set_TypeBtn()
	{
		for (int i = 0; i < m_HistoryBtn.Length; i++)
			m_HistoryBtnSprite[i].SetSprite(TextData.CommonButton_nOff);

		// Lights the sprite at index (int)m_CurrentType, so the enum's numeric values pick which
		// sprite is lit.
		m_HistoryBtnSprite[(int)m_CurrentType].SetSprite(TextData.CommonButton_nOn);

		set_List();
	}

	void set_List()
	{
		// Only shown items get a row index, so filtered rows pack together with no gaps.
		int itemCount = 0;

		if ((int)m_CurrentType == (int)GuildBattleHistoryType.Offence)
		{
			for (int i = 0; i < m_HistoryList.Count; i++)
			{
				if (m_HistoryList[i].type == GuildBattleHistoryType.Offence)
				{
					m_HistoryList[i].gameObject.SetActive(true);
					m_HistoryList[i].transform.localPosition = get_Position(itemCount++);
				}
				else
					m_HistoryList[i].gameObject.SetActive(false);
			}
		}
		else if (m_CurrentType == GuildBattleHistoryType.Defence)
		{
			for (int i = 0; i < m_HistoryList.Count; i++)
			{
				if (m_HistoryList[i].type == GuildBattleHistoryType.Defence)
				{
					m_HistoryList[i].gameObject.SetActive(true);
					m_HistoryList[i].transform.localPosition = get_Position(itemCount++);
				}
				else
					m_HistoryList[i].gameObject.SetActive(false);
			}
		}
		else if (m_CurrentType == GuildBattleHistoryType.All)
		{
			for (int i = 0; i < m_HistoryList.Count; i++)
			{
				m_HistoryList[i].gameObject.SetActive(true);
				m_HistoryList[i].transform.localPosition = get_Position(itemCount++);
			}
		}

		// Scroll length is rows times row height: 4 shown rows give 480.
		m_Scroll.ContentLength = (itemCount * (TERM));
	}

	Vector3 get_Position(int _index)
	{
		// Index 0 gives y 190, index 2 gives 190 - 240 = -50.
		float pYpos = START_Y - (_index * TERM);
		return new Vector3(0, pYpos, 0);
	}

	public override void backPopUp()
	{
		base.backPopUp();
		Release();
	}

	void Release()
	{
		for (int i = 0; i < m_HistoryList.Count; i++)
		{
			m_HistoryList[i].Release();
			Destroy(m_HistoryList[i].gameObject);
		}
		m_HistoryList.Clear();
	}
}
#endregion

#region GuildBattleUserRewardUI
/// <summary>
/// Lists guild members ranked for guild battle rewards by a contribution value updated before
/// sorting.
/// </summary>
public class GuildBattleUserRewardUI : UIBase
{
	public tk2dUIItem m_BackBtn;
	public tk2dUIItem m_InfoBtn;

	public tk2dUIScrollableArea m_ScrollArea;
	public Transform m_Tr;


	float START_Y = 150f;
	float GAP_Y = 100f;

	Vector3 m_ListItemPos = Vector3.zero;

	List<GuildBattleUserRewardListItem> m_UserRewardList = new List<GuildBattleUserRewardListItem>();
	List<GuildUserData> m_GuildUserList = new List<GuildUserData>();

	public override void BringIn()
	{
		base.BringIn();

		// The list is built only on the first BringIn; later openings reuse the same items.
		if (!m_bInit)
		{
			m_bInit = true;

			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;

			m_InfoBtn.OnClick += InfoBtnUI;

			set_List();
		}
	}

	void set_List()
	{
		// Sorting a copy leaves the guild's own member list in its order, though update_ContriPer
		// still changes the shared member objects.
		m_GuildUserList = new List<GuildUserData>(GuildManager.instance.myGuildData.guildUserList);

		bool bJin = GuildManager.instance.check_GuildBattleTime();
		int pMake = GuildManager.instance.makeBlk;
		int pLoot = GuildManager.instance.lootBlk;

		for (int i = 0; i < m_GuildUserList.Count; i++)
		{
			// Each member's contribution is refreshed from the battle-time flag and the guild
			// manager's makeBlk and lootBlk before sorting.
			m_GuildUserList[i].update_ContriPer(bJin, pMake, pLoot);
		}

		m_GuildUserList.Sort(new GuildUserDataCompare());

		UnityEngine.Object pObj = Resources.Load("UI_RH/ListItem/GuildBattleUserRewardListItem");

		for (int i = 0; i < m_GuildUserList.Count; i++)
		{
			GameObject pItemObj = Instantiate(pObj) as GameObject;
			pItemObj.transform.parent = m_Tr;
			pItemObj.transform.localScale = Vector3.one;
			// Row i sits at y 150 - 100*i: row 3 is at -150.
			m_ListItemPos.y = (START_Y + (-GAP_Y * i));
			pItemObj.transform.localPosition = m_ListItemPos;

			GuildBattleUserRewardListItem pUserRewardList = pItemObj.GetComponent<GuildBattleUserRewardListItem>();
			pUserRewardList.set_ListItem(bJin, i , m_GuildUserList[i]);

			m_UserRewardList.Add(pUserRewardList);
		}

		// 100 per row plus 50: 30 members give a length of 3050.
		m_ScrollArea.ContentLength = (GAP_Y * m_UserRewardList.Count) + 50f;
	}

	public override void backPopUp()
	{
		base.backPopUp();
		Release();
	}

	void Release()
	{
		for (int i = 0; i < m_UserRewardList.Count; i++)
		{
			m_UserRewardList[i].Release();
		}
	}

	void InfoBtnUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.GuildBattleRewardRule, null);
	}
}
#endregion

#region BossRaidEnterInfoWindow
public class BossRaidEnterInfoWindow : MonoBehaviour
{
	public TextReSize m_TitleText;
	public tk2dUIProgressBar m_Progress;
	public TextMesh m_EnterCountText;//10/30 명 참여 하였습니다.

	public tk2dSprite[] m_CheckIcon;
	public TextLabel[] m_EnterInfoText;
	public tk2dTextMesh[] m_RewardPerText;

	/// <summary>
	/// Participation thresholds, matched by index to the entry texts and check icons; those arrays
	/// must have at most two elements.
	/// </summary>
	int[] RewardCount = new int[] { 10, 15 };

	public void init(int _enterCount)
	{
		m_TitleText.text = TextData.GuildUIText[11]; //Progress rate


		m_RewardPerText[0].text = TextData.FormatText(TextData.StatInfoText[3], DefineClass.GUILDRAID_10BONUS);
		m_RewardPerText[1].text = TextData.FormatText(TextData.StatInfoText[3], DefineClass.GUILDRAID_15BONUS);

		for (int i = 0; i < m_EnterInfoText.Length; i++)
		{
			m_EnterInfoText[i].text = TextData.FormatText(TextData.GuildUIText[70], RewardCount[i]); //N명 이상 참여시
			m_EnterInfoText[i].ProcessText();

			Vector3 tmpPos = m_RewardPerText[i].transform.localPosition;
			// Places each bonus text 10 units to the right of its entry text's rendered width,
			// which is why ProcessText runs first.
			tmpPos.x = m_EnterInfoText[i].renderer.bounds.size.x + 10f;
			m_RewardPerText[i].transform.localPosition = tmpPos;
		}

		set_EnterCount(_enterCount);
	}

	public void set_EnterCount(int _enterCount)
	{
		// The bar sprite is hidden at zero entrants.
		m_Progress.slicedSpriteBar.gameObject.SetActive(_enterCount != 0);
		m_EnterCountText.text = TextData.FormatText(TextData.GuildUIText[91], _enterCount, DefineClass.MAX_GUILD_USERNUM); //30 (MAX) 명중

		// Fill is entrants over DefineClass.MAX_GUILD_USERNUM.
		m_Progress.Value = (float)_enterCount / (float)DefineClass.MAX_GUILD_USERNUM;

		for (int i = 0; i < m_CheckIcon.Length; i++)
		{
			// Each check icon lights once its threshold is reached: 12 entrants light icon 0 (10)
			// but not icon 1 (15).
			m_CheckIcon[i].gameObject.SetActive( RewardCount[i] <= _enterCount );
		}
	}

	public void Release()
	{

	}
}
#endregion

#region BossRaidUpgradeWindow
public class BossRaidUpgradeWindow : MonoBehaviour
{
	public TextMesh m_UpgradeTitle;//”길드 졸업” 보스를 상대로 우리 길드가
	public TextMesh m_JinOpenUserNick;//길드원38
	public tk2dUIItem m_JinOpenBtn;//열쇠 구매 버튼
	public TextMesh m_JinOpenPrice;//50000

	public UnityEngine.Transform m_UnitIconTr;

	public UnityEngine.GameObject m_JinObj;

	Unit_IconObj m_UnitIconObj;

	/// <summary>
	/// Stores the callback run when the key-purchase button is tapped.
	/// </summary>
	public void init(Delegate_Void _del)
	{
		m_Del = _del;
	}

	private void Start()
	{
		m_JinOpenBtn.OnClick += JinOpenUI;
	}

	GuildRaidData m_GuildRaidData;
	GuildRaidTableData m_GuildRaidTableData;
	Delegate_Void m_Del;

	GuildRaidData guildRaidData { get { return m_GuildRaidData; } }
	GuildRaidTableData guildRaidTableData { get { return m_GuildRaidTableData; } }

	public void set_Boss(GuildRaidData _raidData, GuildRaidTableData _raidTableData)
	{
		m_GuildRaidData = _raidData;
		m_GuildRaidTableData = _raidTableData;

		// For a Jin raid boss the panel shows the opener; otherwise it shows the purchase button
		// and the price of the Jin stage.
		bool isJin = TableDataManager.instance.get_StageTableData(_raidTableData.StgIDX).dungeonType == DungeonType.JinRaidBoss;

		if (isJin)
		{
			m_JinObj.SetActive(true);
			m_JinOpenBtn.gameObject.SetActive(false);

			// With no opener, the title uses "???" and the icon shows a placeholder unit.
			GuildUserData userData = guildRaidData.get_JinUser();

			if (userData != null)
			{
				m_UpgradeTitle.text = TextData.FormatText(TextData.GuildUIText[66], guildRaidData.get_JinUser().userNick);
				m_JinOpenUserNick.text = guildRaidData.get_JinUser().userNick;

				make_JinUserIcon();
			}
			else
			{
				m_UpgradeTitle.text = TextData.FormatText(TextData.GuildUIText[66], "???");
				make_JinUserIcon();
			}
		}
		else
		{
			m_JinObj.SetActive(false);
			m_JinOpenBtn.gameObject.SetActive(true);

			m_UpgradeTitle.text = TextData.GuildUIText[40];

			StageData pStage = new StageData(guildRaidTableData.StgIDX);
			// Builds the Jin stage that shares the current stage's world and stage numbers; its
			// table needPoint is shown as the price.
			StageData pJinStageData = new StageData(DungeonType.JinRaidBoss, pStage.worldNum, pStage.stageNum);

			m_JinOpenPrice.text = TableDataManager.instance.get_StageTableData(pJinStageData.stageIndex).needPoint.ToString();
		}
	}

	void make_JinUserIcon()
	{
		GuildUserData pUserData = guildRaidData.get_JinUser();

		// An existing icon is released and then reused; a new one is created only the first time.
		if (m_UnitIconObj != null) m_UnitIconObj.Release();

		if (m_UnitIconObj == null)
		{
			m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
		}

		// A missing user, missing unit or unitTableID 0 shows a fixed placeholder UnitData
		// instead.
		if (pUserData == null || pUserData.guildUnitData.unitData == null || pUserData.guildUnitData.unitData.unitTableID == 0)
		{
			m_UnitIconObj.set_UnitData(new UnitData(1, 1, 0, 1, 1, 1));
		}
		else
		{
			m_UnitIconObj.set_UnitData(pUserData.guildUnitData.unitData);
		}

		m_UnitIconObj.hide_Level(true);
	}

	public void Release()
	{
		if (m_UnitIconObj != null)
			m_UnitIconObj.Release();
	}

	void JinOpenUI()
	{
		if (m_Del != null)
		{
			m_Del();
		}
	}
}
#endregion

#region SelectBossInfoWindow
/// <summary>
/// Shows one raid boss: icon, name, expected reward, Jin marker and an HP progress bar with a
/// moving key and a reward box.
/// </summary>
public class SelectBossInfoWindow : MonoBehaviour
{
	public Transform m_EffectTr;

	public GameObject m_ClearObj;//보스 클리어
	public GameObject m_JinObj;//진간부 타입
	public GameObject m_PlayObj;//참여 보상
	public GameObject m_MaxRewardObj;//보상이 없는 경우 최대 획득

	public TextMesh m_MaxReward;//획득 가능 예상 보상
	public TextLabel m_RaidInfoText;//길드 졸업 보스 or 보스레이드 or 진간부 보스레이드
	public TextReSize m_BossName;//보스 이름

	//backbround progressbar
	public tk2dUIProgressBar m_bossProgressBar;//체력 프로그레스
	public Transform m_bossProgressKeyTrans;//체력 현재 위치
	public GameObject m_OpenBoxObj;//상자 열린 뚜껑
	public GameObject m_CloseBoxObj;//상자 닫힌 뚜껑


	public tk2dTextMesh m_progressText;//체력 퍼센트 텍스트
	public tk2dSprite m_bossIcon;

	GuildRaidTableData m_pGuildTable;
	GuildRaidData m_pRaidData;

	StageData m_StageData;

	string m_sImgName;
	int iconSpriteID;

	bool m_bGuildRaidTime;
	bool m_bJin;

	Vector3 m_progressKeyPos = new Vector3(0f, 0f, -2f);

	GuildRaidTableData raidTable { get { return m_pGuildTable; } }
	GuildRaidData raidData { get { return m_pRaidData; } }
	bool bGuildRaidTime { get { return m_bGuildRaidTime; } }
	bool bJin { get { return m_bJin; } }

	public void init()
	{
		m_RaidInfoText.text = TextData.GuildUIText[48]; // 길드 졸업 보스
	}

	public void set_Boss(GuildRaidData _raidData, GuildRaidTableData _pData)
	{
		m_pRaidData = _raidData;
		m_pGuildTable = _pData;

		m_StageData = new StageData(raidTable.StgIDX);

		reset_BossData();
	}

	void reset_BossData()
	{
		UnitTableData pUnitData = TableDataManager.instance.get_UnitTable(raidTable.BossMonIdx);

		// The icon sprite id is the boss asset id divided by ten with integer division: asset 1234
		// gives sprite 123.
		int pSpriteId = (pUnitData.assetID / 10);
	
		// The icon collection is reloaded only when the sprite id changes; the old asset is
		// released first, and the icon stays hidden until imageLoadComDel runs.
		if (pSpriteId != iconSpriteID)
		{
			iconSpriteID = pSpriteId;

			if (string.IsNullOrEmpty(m_sImgName) == false)
				AssetManager.instance.ReleaseAsset(m_sImgName);

			m_bossIcon.gameObject.SetActive(false);
			m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);
		}

		m_BossName.text = TableDataManager.instance.get_StageTableData(m_StageData.stageIndex).stageName;
		m_MaxReward.text = raidTable.get_MaxRewardBlackCoin().ToString();

		m_bGuildRaidTime = raidData.check_GuildRaidTime();

		// During raid time the participation reward object shows; otherwise the maximum reward
		// object shows.
		m_PlayObj.SetActive(bGuildRaidTime);
		m_MaxRewardObj.SetActive(!bGuildRaidTime);

		m_bJin = TableDataManager.instance.get_StageTableData(raidTable.StgIDX).dungeonType == DungeonType.JinRaidBoss;

		m_JinObj.SetActive(m_bJin);
		m_RaidInfoText.textMesh.color = m_bJin ? Color.yellow : Color.black;

		// The clear mark is shown only during raid time and only once progress reaches 1.
		if (bGuildRaidTime)
		{
			m_ClearObj.SetActive(raidData.raidProgressValue >= 1f);
		}
		else
		{
			m_ClearObj.SetActive(false);
		}

		updateBossHP();
		m_RaidInfoText.ProcessText();
	}

	void updateBossHP()
	{
		// Shows damage capped at boss HP: 1200 damage against 1000 HP shows 1000 as the first
		// value.
		m_progressText.text = string.Format(TextData.StatInfoText[11],
		(m_pRaidData.TotalDmg > m_pRaidData.BossHp ? m_pRaidData.BossHp : m_pRaidData.TotalDmg),
		m_pRaidData.BossHp);

		m_bossProgressBar.slicedSpriteBar.gameObject.SetActive(m_pRaidData.TotalDmg > 0);
		m_bossProgressBar.Value = m_pRaidData.raidProgressValue;

		m_OpenBoxObj.SetActive(m_pRaidData.raidProgressValue >= 1f);
		m_CloseBoxObj.SetActive(m_pRaidData.raidProgressValue < 1f);

		// Moves the key along the bar from x -130 at 0% to 144 at 100%: progress 0.5 gives 7. At
		// 100% the key hides and the box shows open.
		m_progressKeyPos.x = (-130f + 274f * m_pRaidData.raidProgressValue);
		m_bossProgressKeyTrans.localPosition = m_progressKeyPos;
		m_bossProgressKeyTrans.gameObject.SetActive( m_pRaidData.raidProgressValue < 1f );
	}

	/// <summary>
	/// Shows the icon and sets its sprite by the current iconSpriteID once the collection has
	/// loaded.
	/// </summary>
	void imageLoadComDel(string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, iconSpriteID.ToString());
	}

	public void Release()
	{
		if(string.IsNullOrEmpty(m_sImgName) == false)
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			// Clearing the name keeps a later Release or reset_BossData from releasing the same
			// asset twice.
			m_sImgName = null;
		}
	}
}
#endregion
