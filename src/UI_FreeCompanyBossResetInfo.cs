/*
 * Shows a dialog for resetting the current free-company boss: the current boss, the boss that
 * would follow, and the cost of a reset. The reset button sends FreCmyBossReset(false), and its
 * reply refreshes the boss list and redraws the waiting boss with animation. The change button
 * sends FreCmyBossReset(true), and its reply rebuilds the boss and the in-game UI and then closes
 * the dialog. Update closes the dialog whenever the company state is no longer FreeCompanyBattle,
 * and every button handler checks that state again before acting.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_FreeCompanyBossResetInfo : UIBase
{
	public GameObject m_FirstObj;
	public GameObject m_ResetObj;

	public TextLabel m_FirstResetInfoText;

	public tk2dUIItem m_FirstResetBtn;
	public TextLabel m_FirstDiaResetInfoText;

	public FreeCompanyBossInfoWindow m_NowBossInfoWindow;
	public FreeCompanyBossInfoWindow m_BossInfoWindow;

	public tk2dUIItem m_ResetBtn;
	public tk2dUIItem m_ChangeBtn;
	public tk2dUIItem m_CloseBtn;

	public TextLabel m_DiaResetInfoText;

	private UnityEngine.Object ItemIconObj;

	private int m_nGradeNum = -1;
	private int gradeNum
	{
		get {return m_nGradeNum;}
	}

	bool m_bFirst = false;

	EventIconObj evtIconObj = null;
	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.hide_BotBtn(true);

		set_NowBoss();
		set_WaitBoss(false);

		// Click handlers, tutorial buttons and fixed event icons are registered only once, so
		// reopening the dialog does not stack OnClick subscriptions.
		if (m_bInit == false)
		{
			m_CloseBtn.OnClick += CloseBtnUI;
			m_ResetBtn.OnClick += ResetBtnUI;
			m_FirstResetBtn.OnClick += ResetBtnUI;
			m_ChangeBtn.OnClick += ChangeBtnUI;

			m_NowBossInfoWindow.m_GetItemTitleText.text = TextData.FreeCompanyText[10];
			m_BossInfoWindow.m_GetItemTitleText.text = TextData.FreeCompanyText[10];

			m_FirstResetInfoText.text = TextData.FreeCompanyText[17];

			m_bInit = true;

			TutoManager.instance.BtnAdd(51, m_FirstResetBtn.gameObject);
			TutoManager.instance.BtnAdd(52, m_ChangeBtn.gameObject);

			EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.FRECMY_GRD, null, transform, new Vector3(-99, 145, -5), 1);
			EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.FRECMY_FREERST, null, m_FirstResetBtn.transform, new Vector3(69, 43, -5), 1);
			EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.FRECMY_FREERST, null, m_ResetBtn.transform, new Vector3(93, 30, -5), 1);
		}
		// The reward event icon is refreshed on every open, passing back the previous icon object.
		evtIconObj = EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.FRECMY_REWARD, evtIconObj, transform, new Vector3(-57, -55f, -5), 1);
	}

	public override void DeviceBackBtn()
	{
		base.DeviceBackBtn();
		CloseBtnUI();
	}

	void set_NowBoss()
	{
		// monIndex is integer-divided by 10 before use, so 1234 becomes 123.
		m_NowBossInfoWindow.set_Unit(FreeCompanyManager_2.instance.selectFreeCompanyData.monIndex / 10, FreeCompanyManager_2.instance.selectFreeCompanyData.monGradeNum, false);
	}

	void set_WaitBoss(bool _bAni)
	{
		// Shows list entry 0 unless the selected boss has not been reset yet (count at or below
		// 0), in which case the selected boss itself is shown.
		FreeCompanyData selectBossData = FreeCompanyManager_2.instance.freeCompanyList[0];
		if (FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount <= 0)
		{
			selectBossData = FreeCompanyManager_2.instance.selectFreeCompanyData;
		}
		
		m_BossInfoWindow.set_Unit(selectBossData.monIndex/10, selectBossData.monGradeNum, _bAni);
		
		set_BotBtn();
	}

	void set_BotBtn()
	{
		int maxResetFreeCount = DefineClass.FreeCompanyBossFreeResetCount;

		// An active event's conVal overrides the default number of free resets.
		SysOpConEvtData evtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.FRECMY_FREERST);
		if (evtData != null)
		{
			maxResetFreeCount = evtData.conVal;
		}

		// If free resets remain, only the remaining count is shown: a maximum of 3 with 1 used
		// shows 2.
		if (maxResetFreeCount > FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount)
		{
			int infoCount = maxResetFreeCount - FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount;
			m_FirstDiaResetInfoText.text = string.Format(TextData.FreeCompanyText[9], infoCount);
			m_DiaResetInfoText.text = string.Format(TextData.FreeCompanyText[9], infoCount);
		}
		else
		{
			// Paid resets left = VIP maxCompUnitNum + base free count - resets used.
			int max = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).maxCompUnitNum + DefineClass.FreeCompanyBossFreeResetCount - FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount;

			m_FirstDiaResetInfoText.text = string.Format(TextData.StatInfoText[0], DefineClass.FreeCompanyBossResetDia, string.Format(TextData.StageUIText[32], max));
			m_DiaResetInfoText.text = string.Format(TextData.StatInfoText[0], DefineClass.FreeCompanyBossResetDia, string.Format(TextData.StageUIText[32], max));
		}

		// bFirstUI is true only when at least one reset has happened and list entry 0 is
		// unclaimed. m_ResetObj shows in that case, and m_FirstObj shows otherwise.
		bool bFirstUI = true;
		if (FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount == 0)
		{
			bFirstUI = false;
		}
		else if (FreeCompanyManager_2.instance.freeCompanyList[0].bGetItem == true)
		{
			bFirstUI = false;
		}

		m_FirstObj.SetActive(!bFirstUI);
		m_ResetObj.SetActive(bFirstUI);

		m_FirstDiaResetInfoText.ProcessText();
		m_DiaResetInfoText.ProcessText();
	}
	
	void Update()
	{
		if(FreeCompanyManager_2.instance.freeCompanyState !=FreeCompanyState.FreeCompanyBattle)
		{
			CloseBtnUI();
		}
	}

	void Release()
	{
		m_BossInfoWindow.Release();
		m_NowBossInfoWindow.Release();
	}
	
	void CloseBtnUI()
	{
		Release();
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	void ResetBtnUI()
	{
		// Leaving battle closes the dialog without running the reset path below.
		if(FreeCompanyManager_2.instance.freeCompanyState != FreeCompanyState.FreeCompanyBattle)
		{
			CloseBtnUI();				
			return;
		}
		
		// Before a reset, the player is warned when a reset already happened and list entry 0 is
		// unclaimed with grade 3 or higher.
		if (FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount > 0 && FreeCompanyManager_2.instance.freeCompanyList[0].bGetItem == false && FreeCompanyManager_2.instance.freeCompanyList[0].monGradeNum >= 3)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, TextData.FreeCompanyText[15], WarningResetPopResult));
		}
		else
		{
			set_ResetWaitBoss();		
		}
	}

	void WarningResetPopResult(PopResult res, object o)
	{
		if (res == PopResult.Yes)
		{
			// The state is checked again because it can change while the popup is open. If it did,
			// a timed message replaces the reset.
			if(FreeCompanyManager_2.instance.freeCompanyState != FreeCompanyState.FreeCompanyBattle)
			{
				PopUpManager.instance.addTimePopDialog(TextData.FreeCompanyText[16]);
			}
			else
				set_ResetWaitBoss();
		}
	}

	void set_ResetWaitBoss()
	{
		int curResetCount = FreeCompanyManager_2.instance.selectFreeCompanyData.monResetCount;
		int maxResetCount = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).maxCompUnitNum + DefineClass.FreeCompanyBossFreeResetCount;

		// Resets below the base free count are free. Above that they are capped at the VIP limit
		// plus the free count, and otherwise need a GoBell balance. With a free count of 1 and a
		// VIP limit of 5, count 0 is free, counts 1 to 5 are paid and count 6 is refused.
		if (curResetCount < DefineClass.FreeCompanyBossFreeResetCount)
		{
			NetManager.instance.FreCmyBossReset(false, Receive_FreCmyBossReset);
		}
		else
		{
			if (curResetCount >= maxResetCount)
			{
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, null, TextData.FreeCompanyText[14]));
			}
			else
			{
				// When checkPlayerPoint returns false, no request is sent from here.
				if (UserMain.instance.checkPlayerPoint(MoneyType.GoBell, DefineClass.FreeCompanyBossResetDia) == true)
				{
					NetManager.instance.FreCmyBossReset(false, Receive_FreCmyBossReset);
				}
			}
		}
	}

	void Receive_FreCmyBossReset(Dictionary<string,object> _data)
	{
		SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
		
		long goBell = JsonDecode.toLong(JsonKey.GoBell,_data);
		
		TutoManager.instance.NetRecvNext();

		// The server's GoBell total replaces the local value, and the boss list is replaced before
		// the redraw reads it.
		UserMain.instance.updateSeverPoint(MoneyType.GoBell, goBell);
		FreeCompanyManager_2.instance.Recieve_FreeCompanyLst(JsonDecode.toList(JsonKey.FreCmyLst, _data));

		set_WaitBoss(true);
	}

	void Receive_FreCmyBossResetCommit(Dictionary<string,object> _data)
	{
		long goBell = JsonDecode.toLong(JsonKey.GoBell,_data);

		UserMain.instance.updateSeverPoint(MoneyType.GoBell, goBell);
		FreeCompanyManager_2.instance.Recieve_FreeCompanyLst(JsonDecode.toList(JsonKey.FreCmyLst, _data));
		
		// Once the list is updated, the boss, the in-game UI and the push timer are rebuilt before
		// the dialog closes.
		FreeCompanyManager_2.instance.reset_Boss();
		FreeCompanyManager_2.instance.set_FreeCompanyInGameUI();
		FreeCompanyManager_2.instance.set_FreeCompanyPushTime();
		
		CloseBtnUI();
	}

	void ChangeBtnUI()
	{
		if(FreeCompanyManager_2.instance.freeCompanyState != FreeCompanyState.FreeCompanyBattle)
		{
			CloseBtnUI();
			return;
		}
		
		NetManager.instance.FreCmyBossReset(true, Receive_FreCmyBossResetCommit);	
	}
}
