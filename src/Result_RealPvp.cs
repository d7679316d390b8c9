/*
 * Shows the PvP result screen. On the first BringIn it wires the buttons, lays out the party's
 * unit icons and picks the win or fail visuals from ThreeBattleManager.instance.pvpResult. It then
 * applies the result dictionary already held in ThreeBattleManager to the user data and builds the
 * reward icons. Receive_PvpEnd is called directly here, not as a network callback, and the same
 * dictionary is then handed to NetManager.reciveUpdateMiEvt. Created icons are kept in lists so
 * backPopUp can release them, and the OK button and back key both end the battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Result_RealPvp : UIBase
{
	public TextMesh m_GetTeamExpText;
	public Transform m_GetItemTr;
	public Transform m_UnitListTr;
	public tk2dUIItem m_BtnOk;
	public GameObject m_pWinObj;
	public GameObject m_pFailObj;
	public tk2dSprite m_failSprite;
	public tk2dUIItem m_BtnDamageInfo;

	/// <summary>
	/// Icons created by set_PartyUnitList; Release frees each one and empties the list.
	/// </summary>
	private List<Unit_IconObj> m_pPartyUnitIcon = new List<Unit_IconObj>();
	private List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();
	/// <summary>
	/// Reward entries parsed from the GetUserData key; set_DropItem turns each into an icon.
	/// </summary>
	private List<ItemIconData> m_GetItemDataList = new List<ItemIconData>();
	/// <summary>
	/// Horizontal spacing between party icons, used to center the row in set_PartyUnitList.
	/// </summary>
	private float m_fListGap = 150f;
	private float m_fItemListGap = 95f;
	private EventIconObj evtIconObj;

	/// <summary>
	/// The back key acts exactly like the OK button.
	/// </summary>
	public override bool Check_BackKeyEvent()
	{
		OkBtnUI();
		return false;
	}

	public override void BringIn()
	{
		base.BringIn();
		// The guard keeps setup to one run; without it every later BringIn would add the OnClick
		// handlers again and duplicate the icons.
		if (m_bInit == false)
		{
			m_bInit = true;
			m_BtnDamageInfo.OnClick += TouchDamageInfo;
			m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);
			set_PartyUnitList();
			m_pWinObj.SetActive(ThreeBattleManager.instance.pvpResult == BattleResult.Win);
			m_pFailObj.SetActive(ThreeBattleManager.instance.pvpResult != BattleResult.Win);
			// Any result other than Win shows the fail object, whose sprite then tells Draw apart
			// from Lose.
			if (ThreeBattleManager.instance.pvpResult != BattleResult.Win)
				m_failSprite.SetSprite(ThreeBattleManager.instance.pvpResult == BattleResult.Draw ? "DrawTextImg" : "LoseTextImg");
			m_BtnOk.OnClick += OkBtnUI;
			
			// Must run before any other update of playerExp, because Receive_PvpEnd computes the
			// shown exp gain against the stored value.
			Receive_PvpEnd(ThreeBattleManager.instance.pvpResultDic);
			NetManager.instance.reciveUpdateMiEvt(ThreeBattleManager.instance.pvpResultDic);

			// Draw uses the same sound as Win; a result outside these three plays nothing.
			switch (ThreeBattleManager.instance.pvpResult)
			{
			case BattleResult.Win:
			case BattleResult.Draw:
				SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
				break;
			case BattleResult.Lose:
				SoundManager.instance.playFxSound(SoundIndex.in_fail);
				break;
			}
		}
		// This sits outside the init guard, so it runs on every BringIn, passing in the previous
		// icon and keeping what is returned.
		evtIconObj = EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.NETWORK_DGN_REWARD, evtIconObj, transform, new Vector3(0, -107, -20), 1f, Vector3.zero);
	}

	/// <summary>
	/// 서버 경기 결과
	/// </summary>
	/// <param name="_pData"></param>
	void Receive_PvpEnd(Dictionary<string, object> _pData)
	{
		UserMain.instance.updatePvpResult(_pData);
		
		if (_pData.ContainsKey(JsonKey.UserExp))
		{

			int getUserLv = JsonDecode.toInt(JsonKey.UserLv, _pData);
			int getUserExp = JsonDecode.toInt(JsonKey.UserExp, _pData);
			// The gain is the server's new total minus the stored total, so it is read before
			// updatePlayerLvExp overwrites it; e.g. stored 1200 and server 1500 show 300.
			int updateEXP = getUserExp - UserMain.instance.playerExp;

			UserMain.instance.updatePlayerLvExp(getUserLv, getUserExp);

			m_GetTeamExpText.text = TextData.FormatText(TextData.StatInfoText[4], updateEXP);
		}


		MoneyType type = MoneyType.None;

		int tableID = 0;
		long getCnt = 0;

		if (_pData.ContainsKey(JsonKey.GetUserData))
		{

			// Each entry is a list of [type, tableID, count]; these are only recorded for display
			// and are not applied to user data here.
			List<object> rmdItemList = JsonDecode.toList(JsonKey.GetUserData, _pData);

			for (int i = 0; i < rmdItemList.Count; i++)
			{
				List<object> rmdItem = rmdItemList[i] as List<object>;
				type = (MoneyType)Convert.ToInt32(rmdItem[0]);
				tableID = Convert.ToInt32(rmdItem[1]);
				m_GetItemDataList.Add(new ItemIconData(type, tableID, Convert.ToInt32(rmdItem[2])));
			}


		}

		if (_pData.ContainsKey(JsonKey.Goods))
		{	//캐릭터 제외하고 재화가 지급됨, 유저 재화 

			// Each entry is [money type, amount] and goes to the two-argument updateSeverPoint.
			List<object> rmdrewardItemList = JsonDecode.toList(JsonKey.Goods, _pData);
			
			for (int i = 0; i < rmdrewardItemList.Count; i++)
			{
				List<object> rmdItem = rmdrewardItemList[i] as List<object>;
				type = (MoneyType)Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt64(rmdItem[1]);

				UserMain.instance.updateSeverPoint(type, getCnt);
			}
		}


		if (_pData.ContainsKey(JsonKey.SoStn))
		{
			// This block and the two after it read [tableID, count] pairs, with the money type
			// fixed by the key the list came from.
			List<object> addItemList = JsonDecode.toList(JsonKey.SoStn, _pData);

			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
                tableID = Convert.ToInt32(rmdItem[0]);
                getCnt = Convert.ToInt32(rmdItem[1]);

				UserMain.instance.updateSeverPoint(MoneyType.SoStn, tableID, getCnt);
			}
		}

		if (_pData.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> addItemList = JsonDecode.toList(JsonKey.PmtMtrLst, _pData);
			
			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
				tableID = Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt32(rmdItem[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, tableID, getCnt);
			}
		}

		if (_pData.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> addItemList = JsonDecode.toList(JsonKey.EtcItLst, _pData);
			
			for (int i = 0; i < addItemList.Count; i++)
			{
				List<object> rmdItem = addItemList[i] as List<object>;
				tableID = Convert.ToInt32(rmdItem[0]);
				getCnt = Convert.ToInt32(rmdItem[1]);
				
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, tableID, getCnt);
			}
		}


		// Icons are built only after every list has been parsed.
		set_DropItem();
	}

	public override void backPopUp()
	{
		// Icons are released before the base class closes the popup.
		Release();
		base.backPopUp();
	}

	void set_PartyUnitList()
	{
		// Centers the row on x = 0; e.g. 3 units with gap 150 give first_X = -150, placing them at
		// -150, 0 and 150.
		float first_X = (GameData.battlePartyList.Count / 2f) * -m_fListGap + (m_fListGap / 2f);

		for (int i = 0; i < GameData.battlePartyList.Count; i++)
		{
			UnitData hero = UserMain.instance.get_UnitData(GameData.battlePartyList[i]);
			// A unit that is not found is skipped, but its index still sets the position, so it
			// leaves a gap in the row.
			if (hero != null)
			{
				Unit_IconObj unitIcon = UIManager.instance.MakeUnitIconObj(m_UnitListTr, new Vector3(first_X + (i * m_fListGap), 0f, 0f));
				unitIcon.set_UnitData(hero);
				m_pPartyUnitIcon.Add(unitIcon);
			}
		}
	}

	void set_DropItem()
	{
		for (int i = 0; i < m_GetItemDataList.Count; i++)
		{
			// Reward icons start at x = 0 and run rightward 95 apart; unlike the party row, they
			// are not centered.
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

	/// <summary>
	/// A Yes answer from the guide popup closes the screen the same way OK does.
	/// </summary>
	void guidePopResult(PopResult _res, object _param)
	{
		if (_res == PopResult.Yes)
			OkBtnUI();
	}

	void OkBtnUI()
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);

		// The lobby menu is opened only when no UI base is current after the state change.
		if (UIManager.instance.NowUiBase() == null)
			UIManager.instance.addUIMenu(UI_InfoType.Lobby_Menu, null);
	}

	void Release()
	{
		for (int i = 0; i < m_GetItemList.Count; i++)
			m_GetItemList[i].Release();
		m_GetItemList.Clear();

		for (int i = 0; i < m_pPartyUnitIcon.Count; i++)
			m_pPartyUnitIcon[i].Release();
		m_pPartyUnitIcon.Clear();
	}

	private void TouchDamageInfo()
	{
		// The button that opens this popup is visible only when GameData.bDamageInfo is set.
		PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingVSPopUp);
	}
}
