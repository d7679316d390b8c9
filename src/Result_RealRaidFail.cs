/*
 * Shows the real-time raid defeat screen. On the first BringIn it builds a ranked row of the
 * room's users and sends Send_CbrEnd with false. When the reply arrives, Receive_CbrEnd updates
 * level and exp, shows the exp gained and plays the fail sound. OK, the back key and a Yes from
 * the guide popup all end the battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Result_RealRaidFail : UIBase
{
	public TextMesh m_GetTeamExpText;
	public Transform m_UnitListTr;
	public tk2dUIItem m_BtnOk;
	public tk2dUIItem m_GameGuideBtn;
	
	List<RealRaidWinUserIcon> m_RealRaidWinUserIcon = new List<RealRaidWinUserIcon>();
	
	
	/// <summary>
	/// Spacing between user icons in the centered row.
	/// </summary>
	float m_fListGap = 120f;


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
			// The row is built before the request is sent, so it is already shown while the reply
			// is pending.
			set_PartyUnitList();
			NetManager.instance.Send_CbrEnd(false, Receive_CbrEnd);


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


		// Computed before updatePlayerLvExp replaces playerExp, so it shows the exp gained by this
		// result.
		int updateEXP = exp - UserMain.instance.playerExp;
		UserMain.instance.updatePlayerLvExp(lv, exp);
		
		m_GetTeamExpText.text = TextData.FormatText(TextData.StatInfoText[4], updateEXP);



		SoundManager.instance.playFxSound(SoundIndex.in_fail); 
	}
	
	void set_PartyUnitList()
	{
		// The prefab is loaded from Resources each time the row is built.
		GameObject pref = Resources.Load("UI_RH/ListItem/RealRaidWinUserIcon") as GameObject;
		for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
		{
			RaidUserData user = RaidManager.instance.RoomUser[i];
			// Null entries in RoomUser are empty slots and get no icon.
			if (user == null)
				continue;
			
			GameObject newObj = Instantiate(pref) as GameObject;
			RealRaidWinUserIcon newIcon = newObj.GetComponent<RealRaidWinUserIcon>();
			
			newIcon.transform.parent = m_UnitListTr;
			newIcon.transform.localPosition = Vector3.zero;
			newIcon.transform.localScale = Vector3.one;
			
			// Room master and own-player flags are matched on the original slot index, so this
			// must happen before sorting.
			newIcon.set_ListItem(user, user.RankNum, i == RaidManager.instance.RoomMasterIdx, i == RaidManager.instance.MyUnitIndex);
			m_RealRaidWinUserIcon.Add(newIcon);
		}
		
		// After sorting, rank numbers start at 1 from list position and icons are centered; e.g. 4
		// users with gap 120 sit at -180, -60, 60 and 180.
		m_RealRaidWinUserIcon.Sort(new RealRaidWinUserIconCompare());
		float first_X = (m_RealRaidWinUserIcon.Count / 2f) * -m_fListGap + (m_fListGap / 2f);
		
		for (int i = 0; i < m_RealRaidWinUserIcon.Count; i++)
		{
			m_RealRaidWinUserIcon[i].set_Rank(i+1);
			m_RealRaidWinUserIcon[i].transform.localPosition = new Vector3(first_X + (i * m_fListGap), 0f, 0f);
		}
	}

	public override void backPopUp()
	{
		Release();
		base.backPopUp();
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
	
	void Release()
	{
		for (int i = 0; i < m_RealRaidWinUserIcon.Count; i++)
			m_RealRaidWinUserIcon[i].Release();
		m_RealRaidWinUserIcon.Clear();
	}
}
