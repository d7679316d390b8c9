/*
 * Shows a collapsible lobby panel with one mission, its reward and a Go button. Init hooks the
 * buttons, restores the open state and calls RefreshMissionInfo. That method picks a mission,
 * readies the reward icon and fills the texts and buttons. Go either claims a cleared mission's
 * reward over the network or jumps to the UI for an open mission. The open state lives in
 * UIManager.IsToDoListOpen, and the event UI object is always shown opposite to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILobbyToDoList : MonoBehaviour
{
	private Item_IconObj itemIconObj;
	private LobbyUI3 lobbyUI3;
	private MissionData missionData;
	[Header("[Open Content Obj]")]
	public GameObject OpenObj;
	[Header("[Reward Item Info]")]
	public Transform ItemIconTr;
	public TextLabel TxtRewardName;
	[Header("[Mission Info]")]
	public TextLabel TxtMissionName;
	public TextMesh TxtMissionProcess;
	[Header("[Reward Exp Info]")]
	public GameObject RewardExpObj;
	public TextMesh TxtRewardExpTitle;
	public TextMesh TxtRewardExp;
	[Header("[Open/Close Btn]")]
	public tk2dUIItem BtnOpenClose;
	[Header("[Go Btn]")]
	public tk2dUIItem BtnGo;
	public tk2dSprite ImgBtnGo;
	[Header("[Mission Empty]")]
	public GameObject ExistMissionInfoObj;
	public GameObject EmptyMissionObj;
	public TextLabel TxtEmptyMission;
	[Header("[Arrow]")]
	public GameObject OpenArrowObj;
	public GameObject CloseArrowObj;
	private Vector3 openPos = new Vector3(-62f, 0f, 0f);
	private Vector3 closePos = new Vector3(-314f, 0f, 0f);
	public void Init(LobbyUI3 _lobbyUI3)
	{
		this.lobbyUI3 = _lobbyUI3;
		// Removing before adding keeps repeated Init calls from attaching the handlers twice.
		this.BtnOpenClose.OnClick -= new Action(this.OnClick_Open);
		this.BtnOpenClose.OnClick += new Action(this.OnClick_Open);
		this.BtnGo.OnClick -= new Action(this.OnClick_Go);
		this.BtnGo.OnClick += new Action(this.OnClick_Go);
		TutoManager.instance.BtnAdd(80, this.BtnGo.gameObject);
		this.SetInit();
		this.RefreshMissionInfo();
	}
	private void SetInit()
	{
		// With normalStageIndex 0 the panel starts closed; otherwise the last shared state is
		// restored.
		if (UserMain.instance.normalStageIndex == 0)
		{
			this.SetOpen(false);
			return;
		}
		this.SetOpen(UIManager.instance.IsToDoListOpen);
	}
	public void RefreshMissionInfo()
	{
		this.GetMissionInfo();
		this.MakeItemIcon();
		this.MakeMissionInfo();
		// Clears the handoff references that OnClick_Go sets before a reward request.
		MissionManager.instance.ToDoListUI = null;
		MissionManager.instance.SelectMissionData = null;
	}
	private void SetOpen(bool _open)
	{
		UIManager.instance.IsToDoListOpen = _open;
		// SetOpen snaps into place, while OnClick_Open animates the same move.
		this.OpenObj.transform.localPosition = (!_open) ? this.closePos : this.openPos;
		this.OpenArrowObj.SetActive(!_open);
		this.CloseArrowObj.SetActive(_open);
		this.lobbyUI3.EventUIOpenObj.SetActive(!_open);
	}
	private void GetMissionInfo()
	{
		this.missionData = null;
		List<MissionData> list = MissionManager.instance.get_MissionList(MissionType.Daily);
		// Picks the lowest idx among daily missions that are Open or Clear, with 99999 as the
		// starting bound. If none qualify, the special mission is used, and if that is null
		// MakeMissionInfo shows the empty state.
		int num = 99999;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].idx < num && (list[i].sta == MissionSta.Open || list[i].sta == MissionSta.Clear))
			{
				this.missionData = list[i];
				num = list[i].idx;
			}
		}
		if (this.missionData == null)
		{
			this.missionData = MissionManager.instance.get_SpecialMission();
		}
	}
	private void MakeItemIcon()
	{
		// The icon is created once under ItemIconTr. Later refreshes Release it and reuse it.
		if (this.itemIconObj == null)
		{
			this.itemIconObj = UIManager.instance.MakeItemIconObj(this.ItemIconTr, Vector3.zero);
		}
		else
		{
			this.itemIconObj.Release();
		}
	}
	private void SetRewardItemName()
	{
		// Names come from the table matching the money type, and an entry not found leaves the
		// text empty. SoStn uses fixed text 73, and other types index UserPointText by the type's
		// value. The count is then appended, for example "name x5".
		int num = this.missionData.table.rewardIdx;
		if (this.missionData.table.moneyType == MoneyType.Mon)
		{
			num = TableDataManager.instance.get_UnitTable(num).assetID / 10;
		}
		this.TxtRewardName.text = string.Empty;
		switch (this.missionData.table.moneyType)
		{
		case MoneyType.PmtMtr:
		{
			UpgradeUnitMatTableData upgradeUnitMatTableData = TableDataManager.instance.get_UpgradeUnitMatTableData(num);
			if (upgradeUnitMatTableData != null)
			{
				this.TxtRewardName.text = upgradeUnitMatTableData.name;
			}
			break;
		}
		case MoneyType.UpMtr:
		{
			EquipmentMatTableData equipmentMatTableData = TableDataManager.instance.get_EquipmentMatTableData(num);
			if (equipmentMatTableData != null)
			{
				this.TxtRewardName.text = equipmentMatTableData.name;
			}
			break;
		}
		case MoneyType.Equip:
		{
			EquipmentTableData equipmentTableData = TableDataManager.instance.get_EquipmentTableData(num);
			if (equipmentTableData != null)
			{
				this.TxtRewardName.text = equipmentTableData.name;
			}
			break;
		}
		case MoneyType.EtcIt:
		{
			EtcItemTableData etcItemTableData = TableDataManager.instance.get_EtcItemTableData(num);
			if (etcItemTableData != null)
			{
				this.TxtRewardName.text = etcItemTableData.name;
			}
			break;
		}
		case MoneyType.SoStn:
			this.TxtRewardName.text = TextData.UserPointText[73];
			break;
		default:
			this.TxtRewardName.text = TextData.UserPointText[(int)this.missionData.table.moneyType];
			break;
		}
		TextLabel txtRewardName = this.TxtRewardName;
		txtRewardName.text = txtRewardName.text + " x" + this.missionData.table.rewardNum;
	}
	private void MakeMissionInfo()
	{
		this.ExistMissionInfoObj.SetActive((this.missionData != null) ? true : false);
		this.EmptyMissionObj.SetActive((this.missionData == null) ? true : false);
		if (this.missionData == null)
		{
			this.TxtEmptyMission.text = TextData.GlovalText[54];
			return;
		}
		// The icon uses the raw rewardIdx.
		this.itemIconObj.set_IconData(this.missionData.table.moneyType, this.missionData.table.rewardIdx);
		this.itemIconObj.hide_HaveNum(true);
		this.SetRewardItemName();
		// The mission name is written only while the lobby UI is active; otherwise the old text
		// stays.
		if (this.lobbyUI3 != null && this.lobbyUI3.gameObject.activeSelf)
		{
			this.TxtMissionName.text = this.missionData.table.missionText;
		}
		this.TxtMissionProcess.gameObject.SetActive(this.missionData.table.uiShow);
		if (this.missionData.table.uiShow)
		{
			// Progress is capped at the goal, so a count of 7 with a goal of 5 shows 5 of 5.
			this.TxtMissionProcess.text = string.Format(TextData.StatInfoText[11], (this.missionData.Count <= this.missionData.table.GlCount) ? this.missionData.Count : this.missionData.table.GlCount, this.missionData.table.GlCount);
		}
		this.RewardExpObj.SetActive(this.missionData.table.getExp > 0);
		if (this.missionData.table.getExp > 0)
		{
			this.TxtRewardExp.text = string.Format(TextData.StatInfoText[6], this.missionData.table.getExp);
		}
		if (this.missionData.sta == MissionSta.Open)
		{
			// Open missions show Go only for codes 1 to 18 or 324, Clear missions always show it,
			// and other states hide it. The sprite is set only for Open and Clear.
			if ((this.missionData.table.code >= 1 && this.missionData.table.code <= 18) || this.missionData.table.code == 324)
			{
				this.BtnGo.gameObject.SetActive(true);
			}
			else
			{
				this.BtnGo.gameObject.SetActive(false);
			}
		}
		else if (this.missionData.sta == MissionSta.Clear)
		{
			this.BtnGo.gameObject.SetActive(true);
		}
		else
		{
			this.BtnGo.gameObject.SetActive(false);
		}
		if (this.missionData.sta == MissionSta.Open)
		{
			this.ImgBtnGo.SetSprite("ButtonText_96");
			return;
		}
		if (this.missionData.sta == MissionSta.Clear)
		{
			this.ImgBtnGo.SetSprite("ButtonText_51");
		}
	}
	public void OnClick_Open()
	{
		// Flips the shared flag and slides the panel linearly over 0.2 seconds from where it is.
		// Opening also opens the event UI when the lobby has it pending.
		UIManager.instance.IsToDoListOpen = !UIManager.instance.IsToDoListOpen;
		this.lobbyUI3.EventUIOpenObj.SetActive(!UIManager.instance.IsToDoListOpen);
		this.OpenArrowObj.SetActive(!UIManager.instance.IsToDoListOpen);
		this.CloseArrowObj.SetActive(UIManager.instance.IsToDoListOpen);
		AnimatePosition.Do(this.OpenObj, EZAnimation.ANIM_MODE.FromTo, this.OpenObj.transform.localPosition, (!UIManager.instance.IsToDoListOpen) ? this.closePos : this.openPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.2f, 0f, null, null);
		if (UIManager.instance.IsToDoListOpen && this.lobbyUI3.EventUIOpen)
		{
			this.lobbyUI3.OpenEventUI();
		}
	}
	private void OnClick_Go()
	{
		// For a Clear mission, this panel and the mission are stored on MissionManager so the
		// reward callback can reach them before the request is sent.
		if (this.missionData.sta == MissionSta.Clear)
		{
			MissionManager.instance.ToDoListUI = this;
			MissionManager.instance.SelectMissionData = this.missionData;
			NetManager.instance.GetMissionReward(this.missionData.idx, new netReceiveDataDel(MissionManager.instance.reciveMissionReward), new netReceiveDataDel(this.netReceiveDataDel));
			return;
		}
		if (this.missionData.sta == MissionSta.Open)
		{
			MissionManager.instance.moveTermMissionUI(this.missionData.table.code);
		}
	}
	private void netReceiveDataDel(Dictionary<string, object> data)
	{
		// A nonzero result reloads event data and then refreshes this panel.
		if (JsonDecode.toInt(JsonKey.ResultCode, data) != 0)
		{
			MissionManager.instance.get_AllEventData(new voidDel(this.RefreshMissionInfo));
		}
	}
}
