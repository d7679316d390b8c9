/*
 * Runs the lobby's bottom menu bar. Each list button is routed by its array position to the menu
 * it opens, and each is registered with the tutorial manager. The alarm icons are also addressed
 * by position: icon 1 is driven by check_UnitAlarm, icon 2 by a mission-manager callback, and
 * icons 3 and 4 by the AlarmUpdate coroutine loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyBotUIControl : MonoBehaviour
{
	public tk2dUIItem[] m_aMenu_ListButton;
	public GameObject[] m_AlarmIcons;
	private bool m_bInit;
	private void Start()
	{
		for (int i = 0; i < this.m_aMenu_ListButton.Length; i++)
		{
			// Tutorial IDs are 6 plus the button's position, so button 0 registers as 6 and button
			// 3 as 9.
			this.m_aMenu_ListButton[i].OnClickUIItem += new Action<tk2dUIItem>(this.click_MenuListBtn);
			TutoManager.instance.BtnAdd(6 + i, this.m_aMenu_ListButton[i].gameObject);
		}
	}
	private void OnEnable()
	{
		// The registration is repeated on every enable, and the mission manager then calls
		// MissionAlarmDelegate to switch icon 2.
		MissionManager.instance.addAlramDelegate(new AlramIconStateDelegate(this.MissionAlarmDelegate));
	}
	/// <summary>
	/// Loops forever, recomputing icons 3 and 4 every _nTime seconds. Icon 3 needs player level 20
	/// and an open guild boss raid or guild battle window. Icon 4 is off while gacha is closed.
	/// Otherwise it is on if the gold gacha time has passed and DwTk is above zero, or the bell
	/// gacha time has passed, or the time is still before MonEv4GageTm.
	/// </summary>
	private IEnumerator AlarmUpdate(float _nTime)
	{
		for (;;)
		{
			this.m_AlarmIcons[3].SetActive(UserMain.instance.playerLv >= 20 && (GuildManager.instance.check_GuildBossRaidTime() || GuildManager.instance.check_GuildBattleTime()));
			if (!UserMain.instance.check_GachaOpen(false))
			{
				this.m_AlarmIcons[4].SetActive(false);
			}
			else if (TimeManager.instance.Now >= UserMain.instance.GoldGachaTime && UserMain.instance.playerPoint(MoneyType.DwTk) > 0L)
			{
				this.m_AlarmIcons[4].SetActive(true);
			}
			else if (TimeManager.instance.Now >= UserMain.instance.GoBellGachaTime)
			{
				this.m_AlarmIcons[4].SetActive(true);
			}
			else if (TimeManager.instance.Now < UserMain.instance.MonEv4GageTm)
			{
				this.m_AlarmIcons[4].SetActive(true);
			}
			else
			{
				this.m_AlarmIcons[4].SetActive(false);
			}
			yield return new WaitForSeconds(_nTime);
		}
	}
	private void click_MenuListBtn(tk2dUIItem _btn)
	{
		// Buttons are matched by reference to their position, so any button past index 3 does
		// nothing.
		if (_btn == this.m_aMenu_ListButton[0])
		{
			UIManager.instance.addBotUIMenu(UI_InfoType.Inventory_Main);
			return;
		}
		if (_btn == this.m_aMenu_ListButton[1])
		{
			UIManager.instance.addBotUIMenu(UI_InfoType.UnitUI);
			return;
		}
		if (_btn == this.m_aMenu_ListButton[2])
		{
			UIManager.instance.addBotUIMenu(UI_InfoType.MissionList_Mission);
			return;
		}
		if (_btn == this.m_aMenu_ListButton[3])
		{
			// The cash shop clears every open UI first, while the other three stack onto the
			// bottom menu.
			UIManager.instance.Dismiss_AllUI();
			UIManager.instance.addUIMenu(UI_InfoType.CashShopUI, null);
		}
	}
	private bool checkMenuEnter(int nLimitLv, int nKeepOutIndex)
	{
		return PopUpManager.instance.checkMenuEnter(nLimitLv, nKeepOutIndex);
	}
	private void MissionAlarmDelegate(bool isActive)
	{
		this.m_AlarmIcons[2].SetActive(isActive);
	}
	public void check_UnitAlarm()
	{
		bool flag = false;
		// Icon 1 is lit only when the unit UI is open and at least one unit reports an active
		// action. The scan stops at the first such unit.
		if (UserMain.instance.check_UnitUIOpen(false))
		{
			Dictionary<int, UnitData>.Enumerator enumerator = UserMain.instance.get_UnitDataDic.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.check_ActiveAction())
				{
					flag = true;
					break;
				}
			}
		}
		this.m_AlarmIcons[1].SetActive(flag);
	}
	public void update_ListButton()
	{
		UIBase uIBase = UIManager.instance.NowUiBase();
		if (uIBase != null)
		{
			// Buttons from index 3 up are shown only while the top UI is Lobby_Menu. If there is
			// no current UI, they keep their state.
			for (int i = 3; i < this.m_aMenu_ListButton.Length; i++)
			{
				bool active = uIBase.uiInfoType == UI_InfoType.Lobby_Menu;
				this.m_aMenu_ListButton[i].gameObject.SetActive(active);
			}
		}
	}
}
