using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens popups over the screens. Popups stack: the newest is on top and the only one shown; the
/// one it covers is Dismissed and brought in again when the top one closes. A popup answers once
/// (sendPopResult): it is released first, then the caller's delegate runs, so a popup opened from
/// that delegate comes up at once.
/// </summary>
public class PopUpManager : MonoBehaviour
{
	static PopUpManager m_Instance;
	public static PopUpManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = new GameObject("PopUpManager");
				m_Instance = obj.AddComponent<PopUpManager>();
				DontDestroyOnLoad(obj);
			}
			return m_Instance;
		}
	}

	const string PopUpPath = "UI_RH/PopUp/";
	const float PopUpZGap = -50f;

	public tk2dSprite m_backImg;
	public List<GetItemData> rewardItemList = new List<GetItemData>();

	List<PopupControl> m_PopList = new List<PopupControl>();

	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this;

		if (m_backImg == null)
		{
			GameObject back = new GameObject("PopUpBackImg");
			back.transform.parent = transform;
			back.transform.localPosition = new Vector3(0f, 0f, -10f);
			m_backImg = back.AddComponent<tk2dSprite>();
		}
		m_backImg.gameObject.SetActive(false);
	}

	#region add

	public PopupControl addPopDialog(PopUpUI _popUI, PopupData _data = null)
	{
		GameObject obj = Instantiate(Resources.Load(PopUpPath + _popUI.ToString())) as GameObject;
		obj.name = _popUI.ToString();
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(0f, 0f, PopUpZGap * (m_PopList.Count + 1));
		obj.transform.localScale = Vector3.one;

		PopupControl pop = get_PopupControl(_popUI, obj);
		pop.popupID = _popUI;

		// A toast (TimePop) leaves the popup under it in place.
		PopupControl under = getLastPopUp();
		if (under != null && _popUI != PopUpUI.TimePop)
			under.Dismiss();

		m_PopList.Add(pop);
		m_backImg.gameObject.SetActive(true);

		pop.initPopUp(_data);
		return pop;
	}

	/// <summary>
	/// _bNoBack: the toast comes over a screen that darkens itself, so the shared back stays off.
	/// </summary>
	public void addTimePopDialog(string _text, bool _bNoBack = false)
	{
		PopupData data = new PopupData(_text);
		data.popupObj = !_bNoBack;
		data.popupObj2 = false;
		addPopDialog(PopUpUI.TimePop, data);
	}

	public void addAlertPopDialog(string _text)
	{
		addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, string.Empty, _text));
	}

	public void addNetworkAlertPopDialog(string _text)
	{
		addPopDialog(PopUpUI.BigPop, new PopupData(PopupType.Notice, string.Empty, _text));
	}

	/// <summary>
	/// Server refusals (result codes) read as notices; their text comes from NetErrData.
	/// </summary>
	public void addNetResultCodePopUp(string _msg)
	{
		addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, string.Empty, _msg));
	}

	/// <summary>
	/// The player is _shortNum short of _type: gold and stamina open their exchange popups, other
	/// points show the shortfall.
	/// </summary>
	public void addPointBuyPopDialog(MoneyType _type, int _shortNum)
	{
		switch (_type)
		{
		case MoneyType.Gold:	addPopDialog(PopUpUI.ChargeGoldPopUp);		break;
		case MoneyType.WtBell:	addPopDialog(PopUpUI.ChargeWtBellPopUp);	break;
		default:
			string name;
			TextData.UserPointText.TryGetValue((int)_type, out name);
			addTimePopDialog(string.Format(TextData.StatInfoText[21], name, _shortNum));
			break;
		}
	}

	/// <summary>
	/// Skill points: asks, then buys a refill with gems (SendBuySkPo); the reply carries the new
	/// skill points, gems and buy count.
	/// </summary>
	public void SkPoBuyBtnEvent()
	{
		addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.PopUpText[28], string.Empty), SkPoBuyResult));
	}

	void SkPoBuyResult(PopResult _result, object _param)
	{
		if (_result != PopResult.Yes)
			return;
		NetManager.instance.SendBuySkPo(SkPoBuyReceive);
	}

	void SkPoBuyReceive(Dictionary<string, object> _pData)
	{
		if (_pData == null)
			return;
		UserMain.instance.updateSeverPoint(MoneyType.SkPo, JsonDecode.toLong(JsonKey.SkPo, _pData));
		UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toLong(JsonKey.GoBell, _pData));
		UserMain.instance.BuySkPoCnt = JsonDecode.toInt(JsonKey.BuySkPCnt, _pData);
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		if (UIManager.instance.NowUiBase() != null)
			UIManager.instance.NowUiBase().refreshValue();
	}

	/// <summary>
	/// A menu opens at team level _limitLv; below it a toast names the level and the menu
	/// (KeepOutText[_keepOutIndex]).
	/// </summary>
	public bool checkMenuEnter(int _limitLv, int _keepOutIndex)
	{
		if (UserMain.instance.playerLv >= _limitLv)
			return true;

		string lvText = string.Format(TextData.PopUpText[4], _limitLv);
		addTimePopDialog(string.Format(TextData.StatInfoText[21], lvText, TextData.KeepOutText[_keepOutIndex]));
		return false;
	}

	#endregion

	#region state

	public int get_PopNum()
	{
		return m_PopList.Count;
	}

	public PopupControl getLastPopUp()
	{
		for (int i = m_PopList.Count - 1; i >= 0; --i)
		{
			if (m_PopList[i] == null)
				m_PopList.RemoveAt(i);
			else
				return m_PopList[i];
		}
		return null;
	}

	/// <summary>
	/// Device back goes to the top popup; false when none is open.
	/// </summary>
	public bool TouchDeviceBackBtn()
	{
		PopupControl pop = getLastPopUp();
		if (pop == null)
			return false;
		pop.TouchBackButton();
		return true;
	}

	#endregion

	#region close

	public void popResult(PopupControl _pop, PopResult _result, object _param)
	{
		PopupData data = _pop.popupData;
		_pop.Release();

		if (data != null && data.del != null)
			data.del(_result, _param);
	}

	/// <summary>
	/// A popup's Release takes it out of the list, whether it answered or closed itself: the one
	/// under it comes back, and the backdrop is on while it uses one (a toast may open without) and
	/// goes off with the last one.
	/// </summary>
	public void removePopUp(PopupControl _pop)
	{
		if (!m_PopList.Remove(_pop))
			return;

		PopupControl under = getLastPopUp();
		m_backImg.gameObject.SetActive(under != null && (under.popupID != PopUpUI.TimePop || (bool)under.popupData.popupObj));
		if (under != null && (_pop.popupID != PopUpUI.TimePop || !under.gameObject.activeSelf))
			under.BringIn();
	}

	/// <summary>
	/// Closes every popup without answering any of them.
	/// </summary>
	public void releaseAllPopUp()
	{
		List<PopupControl> list = new List<PopupControl>(m_PopList);
		m_PopList.Clear();
		for (int i = list.Count - 1; i >= 0; --i)
		{
			if (list[i] != null)
				list[i].Release();
		}
		m_backImg.gameObject.SetActive(false);
	}

	#endregion

	static T add<T>(GameObject _obj) where T : PopupControl
	{
		T pop = _obj.GetComponent<T>();
		if (pop == null)
			pop = _obj.AddComponent<T>();
		return pop;
	}

	/// <summary>
	/// The popup class each PopUpUI prefab carries. Plain notices (BigPop, alerts, AgreePop, ...)
	/// are NormalPopControl; PricePopControl, one with a price, is its content's.
	/// </summary>
	static PopupControl get_PopupControl(PopUpUI _popUI, GameObject _obj)
	{
		switch (_popUI)
		{
		case PopUpUI.InputPopup:
		case PopUpUI.MemberJoinPop:				return add<MemberJoinPopControl>(_obj);
		case PopUpUI.TimePop:					return add<TimePopControl>(_obj);
		case PopUpUI.UpgradeSuccessPop:			return add<UpgradeSuccessPopControl>(_obj);
		case PopUpUI.Unit3DModelPop:			return add<Unit3DModelPopControl>(_obj);
		case PopUpUI.TeamLevelUpPop:			return add<TeamLevelUpPopControl>(_obj);
		case PopUpUI.GamePausePopup:			return add<GamePausePopControl>(_obj);
		case PopUpUI.GuildBattleCoinInfoPopup:	return add<GuildBattleCoinInfoPopup>(_obj);
		case PopUpUI.ElbaTextPopUp:				return add<ElbaTextPopControl>(_obj);
		case PopUpUI.RewardPopUp:				return add<RewardPopUp>(_obj);
		case PopUpUI.ClearStarAchievePopUp:		return add<ClearStarAchievePopControl>(_obj);
		case PopUpUI.VIPGuidePop:				return add<VIPGuidePopControl>(_obj);
		case PopUpUI.TownAttackResultPopUp:		return add<TownAttackResultPopControl>(_obj);
		case PopUpUI.ChargeGoldPopUp:
		case PopUpUI.ChargeWtBellPopUp:			return add<ChargePopUp>(_obj);
		case PopUpUI.CouponPop:					return add<CouponPopControl>(_obj);
		case PopUpUI.NewMenuOpenPopup:			return add<NewMenuOpenPopup>(_obj);
		case PopUpUI.VipLevelUpPopup:			return add<VipLevelUpPopup>(_obj);
		case PopUpUI.MissionComPopup:			return add<MissionComPopup>(_obj);
		case PopUpUI.DailyEvent:				return add<DailyEvent>(_obj);
		case PopUpUI.VIPBenefitGuide2:			return add<VIPBenefitGuide2>(_obj);
		case PopUpUI.GetUnitPopUp:				return add<GetUnitPopUp>(_obj);
		case PopUpUI.PostGetItemPop:			return add<RewardPopUp>(_obj);
		case PopUpUI.Post_InfoWindow:			return add<Post_InfoWindow>(_obj);
		case PopUpUI.Post_BroInviteWindow:		return add<Post_BroInviteWindow>(_obj);
		case PopUpUI.BossRaidTargetSettingPop:	return add<BossRaidTargetSettingPop>(_obj);
		case PopUpUI.UnitCombieBookPopup:		return add<UnitCombieBookPopup>(_obj);
		case PopUpUI.UnitPartyCombieBookPopup:	return add<UnitPartyCombieBookPopup>(_obj);
		case PopUpUI.SpMissionListPopUp:		return add<SpMissionListPopUp>(_obj);
		case PopUpUI.TownAtkLstPopup:			return add<TownAtkLstPopup>(_obj);
		case PopUpUI.TownLopListPopup:			return add<UI_TownDefenceList>(_obj);
		case PopUpUI.UnitPopup:					return add<UnitPopup>(_obj);
		case PopUpUI.GoldItemSellPopup:			return add<GoldItemSellPopup>(_obj);
		case PopUpUI.UnitBoardStarPop:			return add<UnitBoardStarPop>(_obj);
		case PopUpUI.RealRaidInvitePopUp:		return add<RealRaidInvitePopUp>(_obj);
		case PopUpUI.LanguagePop:				return add<LanguagePopControl>(_obj);
		case PopUpUI.UpEventPopUp:				return add<UpEventPopUp>(_obj);
		case PopUpUI.WorldStoryPopUp:
		case PopUpUI.HeroStoryPopUp:			return add<StoryPopUp>(_obj);
		case PopUpUI.ThreeBattleOverTimePop:	return add<ThreeBattleOverTimePop>(_obj);
		case PopUpUI.GameGuidePopUp:			return add<GameGuidePopUp>(_obj);
		case PopUpUI.MoviePlayerPop:			return add<MoviePlayer>(_obj);
		case PopUpUI.StageExtraRewardPopup:		return add<StageExtraRewardPopup>(_obj);
		case PopUpUI.UnitSpSkillBookPopup:		return add<UnitSpSkillBookPopup>(_obj);
		case PopUpUI.UnitSpSkillComitPopup:		return add<UnitSpSkillComitPopup>(_obj);
		case PopUpUI.DamageRankingPopUp:
		case PopUpUI.DamageRankingVSPopUp:		return add<DamageRankingPopUp>(_obj);
		case PopUpUI.CrossBannerPopUp:			return add<CrossBannerPopUp>(_obj);
		case PopUpUI.CaptureUserInfoPopup:		return add<CaptureUserInfoPopup>(_obj);
		case PopUpUI.ImagePopup:				return add<ImagePopup>(_obj);
		case PopUpUI.StgEnemyLstPopup:			return add<StgEnemyLstPopup>(_obj);
		case PopUpUI.GDPR_OptionPop:			return add<GDPR_OptionPop>(_obj);
		case PopUpUI.GDPR_AppQuit_Server:		return add<GDPR_AppQuitServer>(_obj);
		case PopUpUI.GDPR_RemoveAccountPop:		return add<GDPR_RemoveAccountPop>(_obj);
		case PopUpUI.GDPR_AgreePop:				return add<GDPR_AgreePop>(_obj);
		case PopUpUI.GDPR_LeavePop:				return add<GDPR_LeavePop>(_obj);
		case PopUpUI.TeamSkillSetPop:			return add<TeamSkillSetPop>(_obj);
		case PopUpUI.RankBestPopUp:				return add<PopupControl>(_obj);
		default:								return add<NormalPopControl>(_obj);
		}
	}
}
