/*
 * Shows the real-time raid victory screen. On the first BringIn it builds a ranked row of the
 * room's users and sends Send_CbrEnd with true. Receive_CbrEnd then updates level and exp, records
 * reward entries for display and applies currency and item grants. After that it places the event
 * icon, builds the reward icons and plays the win sound. Icons are kept in lists so backPopUp can
 * release them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Result_RealRaidWin : UIBase
{
	public TextMesh m_GetTeamExpText;
	public Transform m_GetItemTr;
	public Transform m_UnitListTr;
	public tk2dUIItem m_BtnOk;
	public tk2dUIItem m_GameGuideBtn;
	
	List<RealRaidWinUserIcon> m_RealRaidWinUserIcon = new List<RealRaidWinUserIcon>();
	List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();
	/// <summary>
	/// Reward entries from the GetUserData key, turned into icons by set_DropItem.
	/// </summary>
	List<ItemIconData> m_GetItemDataList = new List<ItemIconData>();
	
	
	/// <summary>
	/// Row spacing; e.g. 3 users give first_X = -130, placing them at -130, 0 and 130.
	/// </summary>
	float m_fListGap = 130f;
	float m_fItemListGap = 95f;
	EventIconObj evtIconObj;


	public override bool Check_BackKeyEvent()
	{
		OkBtnUI();
		return false;
	}
	

	public override void BringIn()
	{
		base.BringIn();
		if (m_bInit == false)
		{
			m_bInit = true;
			set_PartyUnitList();
			// The true argument marks a win; the defeat screen sends false to the same call.
			NetManager.instance.Send_CbrEnd(true, Receive_CbrEnd);


			m_BtnOk.OnClick += OkBtnUI;
			m_GameGuideBtn.OnClick += GameGuideUI;
		}
	}
	

	void Receive_CbrEnd(Dictionary<string, object> data)
	{
		int lv = 0;
		int exp = 0;

		JsonDecode.Decode(ref lv, JsonKey.UserLv, data);
		JsonDecode.Decode(ref exp, JsonKey.UserExp, data);
		UserMain.instance.updateRealRaidResult(data);


		// The gain is taken before updatePlayerLvExp overwrites playerExp; e.g. stored 500 and
		// server 800 show 300.
		int updateEXP = exp - UserMain.instance.playerExp;
		UserMain.instance.updatePlayerLvExp(lv, exp);

		m_GetTeamExpText.text = TextData.FormatText(TextData.StatInfoText[4], updateEXP);


		MoneyType type = MoneyType.None;

		int tableID = 0;
		int getCnt = 0;

		if (data.ContainsKey(JsonKey.GetUserData))
		{
			
			// Entries are [type, tableID, count] and are only shown as icons, not applied to user
			// data here.
			List<object> rmdItemList = JsonDecode.toList(JsonKey.GetUserData, data);
			
			for (int i = 0; i < rmdItemList.Count; i++)
			{
				List<object> rmdItem = rmdItemList[i] as List<object>;
				type = (MoneyType)Convert.ToInt32(rmdItem[0]);
				tableID = Convert.ToInt32(rmdItem[1]);
				m_GetItemDataList.Add(new ItemIconData(type, tableID, Convert.ToInt32(rmdItem[2])));
			}
			
			
		}


		if (data.ContainsKey(JsonKey.Goods))
		{	//캐릭터 제외하고 재화가 지급됨, 유저 재화 
			
			// Each entry is [money type, amount] and is applied through the two-argument
			// updateSeverPoint.
			List<object> rmdrewardItemList = JsonDecode.toList(JsonKey.Goods, data);
			
			for (int i = 0; i < rmdrewardItemList.Count; i++)
			{
				List<object> rmdItem = rmdrewardItemList[i] as List<object>;
				type = (MoneyType)Convert.ToInt32(rmdItem[0]);
				
					UserMain.instance.updateSeverPoint(type, Convert.ToInt64(rmdItem[1]));
			}
		}
		
		
		if (data.ContainsKey(JsonKey.SoStn))
		{
			// This block and the next two take [tableID, count] pairs, with the money type fixed
			// by the key.
			List<object> addItemList = JsonDecode.toList(JsonKey.SoStn, data);
			
			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
				tableID = Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt32(rmdItem[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.SoStn, tableID, getCnt);
			}
		}
		
		if (data.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> addItemList = JsonDecode.toList(JsonKey.PmtMtrLst, data);
			
			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
				tableID = Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt32(rmdItem[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, tableID, getCnt);
			}
		}
		
		if (data.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> addItemList = JsonDecode.toList(JsonKey.EtcItLst, data);
			
			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
				tableID = Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt32(rmdItem[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, tableID, getCnt);
			}
		}

		// Placed only after the reply arrives, unlike the PvP screen, which does this in BringIn.
		evtIconObj = EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.NETWORK_DGN_REWARD, evtIconObj, transform, new Vector3(0, -107, -20), 1f, Vector3.zero);

		
		// Reward icons are built only after all lists are parsed.
		set_DropItem();
		
		SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
	}

	public override void backPopUp()
	{
		Release();
		base.backPopUp();
	}
	
	void set_PartyUnitList()
	{
		GameObject pref = Resources.Load("UI_RH/ListItem/RealRaidWinUserIcon") as GameObject;
		
		for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
		{
			RaidUserData user = RaidManager.instance.RoomUser[i];
			if (user == null)
				continue;

			GameObject newObj = Instantiate(pref) as GameObject;
			RealRaidWinUserIcon newIcon = newObj.GetComponent<RealRaidWinUserIcon>();
			
			newIcon.transform.parent = m_UnitListTr;
			newIcon.transform.localPosition = Vector3.zero;
			newIcon.transform.localScale = Vector3.one;
			
			// Room master and own-player flags use the slot index before sorting changes the
			// order.
			newIcon.set_ListItem(user, user.RankNum, i == RaidManager.instance.RoomMasterIdx, i == RaidManager.instance.MyUnitIndex);
			m_RealRaidWinUserIcon.Add(newIcon);
		}

		// Rank numbers come from the sorted position, starting at 1.
		m_RealRaidWinUserIcon.Sort(new RealRaidWinUserIconCompare());
		float first_X = (m_RealRaidWinUserIcon.Count / 2f) * -m_fListGap + (m_fListGap / 2f);

		for (int i = 0; i < m_RealRaidWinUserIcon.Count; i++)
		{
			m_RealRaidWinUserIcon[i].set_Rank(i+1);
			m_RealRaidWinUserIcon[i].transform.localPosition = new Vector3(first_X + (i * m_fListGap), 0f, 0f);
		}
	}


	void set_DropItem()
	{
		for (int i = 0; i < m_GetItemDataList.Count; i++)
		{
			// Reward icons start at x = 0 and are spaced 95 apart to the right, not centered.
			Item_IconObj item = UIManager.instance.MakeItemIconObj(m_GetItemTr, new Vector3(i * m_fItemListGap, 0f, 0f));
			item.transform.localScale = Vector3.one;
			item.set_IconData(m_GetItemDataList[i]);
			item.set_HaveNum(m_GetItemDataList[i].count);
			m_GetItemList.Add(item);
		}
	}
	
	
	void GameGuideUI()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.GameGuidePopUp, new PopupData(string.Empty, guidePopResult));
	}
	
	void guidePopResult(PopResult _res, object _param)
	{
		if (_res == PopResult.Yes)
			OkBtnUI();
	}
	
	void OkBtnUI()
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}
	
	/// <summary>
	/// Releases both icon lists; backPopUp calls this before the base close.
	/// </summary>
	void Release()
	{
		for (int i = 0; i < m_GetItemList.Count; i++)
			m_GetItemList[i].Release();
		m_GetItemList.Clear();
		
		for (int i = 0; i < m_RealRaidWinUserIcon.Count; i++)
			m_RealRaidWinUserIcon[i].Release();
		m_RealRaidWinUserIcon.Clear();
	}
}
