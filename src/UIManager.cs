using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open screens as a stack (the last one is the screen in front) and the bars around
/// them: top bar, bottom menu, notice ticker, loading and connecting marks, auto-retry banner and
/// the battle HUD. addUIMenu opens a screen in front without hiding the one behind (callers call
/// Dismiss_UI first when it should go); release_UI closes the front screen and BringIn_UI shows
/// the new front. Each UI_InfoType names a prefab "UI_RH/{type}" carrying its screen class
/// (make_UIBase).
/// </summary>
public class UIManager : MonoBehaviour
{
	static UIManager m_Instance;
	public static UIManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = new GameObject("UIManager");
				m_Instance = obj.AddComponent<UIManager>();
				DontDestroyOnLoad(obj);
			}
			return m_Instance;
		}
	}

	const string UIPath = "UI_RH/";

	List<UIBase> m_UIList = new List<UIBase>();

	public GameUIControl m_pGameUI;

	TopUIControl m_topUICont;
	public LobbyBotUIControl m_botUICont;
	NoticeUIControl m_noticeUICont;
	TopUIType m_TopKind = TopUIType.Default;

	GameObject m_LoadingObj;
	GameObject m_NetConnectingObj;
	AutoRetryUI m_AutoRetryUI;
	GameObject m_BackImgObj;
	GameObject m_GetItemInfoObj;
	InfoObj m_ItemInfo;
	AlchemyOptionPopupInfo m_AlchemyOptionInfo;

	bool m_bLoadingLock;

	public float touchMoveTime;
	public bool IsToDoListOpen;
	public bool RefreshCntAtkLevel;

	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this;
	}

	/// <summary>
	/// The device's back key (Escape): each press goes once to TouchDeviceBackBtn, while taps are
	/// taken (not during a request or a loading).
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && tk2dUIManager.Instance.InputEnabled)
			TouchDeviceBackBtn();
	}

	#region screens

	public void addUIMenu(UI_InfoType _type, object _obj = null)
	{
		UIBase ui = open_UI(UI_Type.MenuUI, _type, _obj);
		ui.BringIn();
	}

	/// <summary>
	/// A window that a screen makes from its own prefab (no UI_InfoType): it goes in front like a
	/// screen, so its release_UI closes it.
	/// </summary>
	public void addUIWindow(UIBase _ui)
	{
		m_UIList.Add(_ui);
		_ui.BringIn();
	}

	/// <summary>
	/// A bottom-menu entry: everything over the lobby closes, then the menu opens over it.
	/// </summary>
	public void addBotUIMenu(UI_InfoType _type)
	{
		while (m_UIList.Count > 0 && NowUiBase() != null && !(NowUiBase() is LobbyUI3))
			release_UI();
		Dismiss_UI();
		addUIMenu(_type);
		refreshMenuControl();
	}

	/// <summary>
	/// The battle HUD: a GameUIControl with the mode's in-game screen.
	/// </summary>
	public void newUIMenu(UI_Type _uiType, UI_InfoType _type)
	{
		if (m_pGameUI == null)
		{
			m_pGameUI = load_Obj("GameUI", transform).GetComponent<GameUIControl>();
		}
		UIBase ui = open_UI(_uiType, _type, null);
		m_pGameUI.set_InGameUI(ui as InGameUI);
		ui.BringIn();
	}

	public UIBase NowUiBase()
	{
		clean_List();
		return m_UIList.Count > 0 ? m_UIList[m_UIList.Count - 1] : null;
	}

	public UIBase FindUIBase(UI_InfoType _type)
	{
		clean_List();
		for (int i = m_UIList.Count - 1; i >= 0; --i)
		{
			if (m_UIList[i].uiInfoType == _type)
				return m_UIList[i];
		}
		return null;
	}

	/// <summary>
	/// Brings in the front screen; a window that stands in the screen under it (addUIWindow) brings
	/// that screen in first, so it shows over it as it was left.
	/// </summary>
	public void BringIn_UI()
	{
		UIBase ui = NowUiBase();
		if (ui == null)
			return;
		if (m_UIList.Count > 1 && ui.transform.parent == m_UIList[m_UIList.Count - 2].transform)
			BringIn_PreUI();
		ui.BringIn();
	}

	/// <summary>
	/// Shows again the screen behind the front one (a window that leaves its owner visible).
	/// </summary>
	public void BringIn_PreUI()
	{
		clean_List();
		if (m_UIList.Count > 1)
			m_UIList[m_UIList.Count - 2].BringIn();
	}

	public void Dismiss_UI()
	{
		UIBase ui = NowUiBase();
		if (ui != null)
			ui.Dismiss();
	}

	public void Dismiss_AllUI()
	{
		clean_List();
		for (int i = 0; i < m_UIList.Count; ++i)
			m_UIList[i].Dismiss();
	}

	/// <summary>
	/// Closes the front screen; one that still stands under others (a recycled screen) undoes one
	/// recycle and is hidden there instead.
	/// </summary>
	public void release_UI()
	{
		UIBase ui = NowUiBase();
		if (ui == null)
			return;
		m_UIList.RemoveAt(m_UIList.Count - 1);
		if (m_UIList.Contains(ui))
		{
			ui.Recycle_Dismiss();
			ui.Dismiss();
			return;
		}
		close_UI(ui);
	}

	/// <summary>
	/// Closes every screen and the battle HUD.
	/// </summary>
	public void release_AllUI()
	{
		while (NowUiBase() != null)
			release_UI();
		if (m_pGameUI != null)
		{
			Destroy(m_pGameUI.gameObject);
			m_pGameUI = null;
		}
		release_ItemInfo();
		ReleaseAlchemyOptionInfo();
	}

	/// <summary>
	/// Back: closes the front screen and brings in the one under it. The lobby stays.
	/// </summary>
	public void TouchBackUIBtn()
	{
		if (NowUiBase() is LobbyUI3)
			return;
		release_UI();
		BringIn_UI();
		refreshMenuControl();
	}

	/// <summary>
	/// Device back: the front popup first, else the front screen unless it handles the key itself
	/// (Check_BackKeyEvent false: the battle HUD) or closed itself on it. The lobby stays.
	/// </summary>
	public void TouchDeviceBackBtn()
	{
		if (PopUpManager.instance.TouchDeviceBackBtn())
			return;
		UIBase ui = NowUiBase();
		if (ui == null || ui is LobbyUI3)
			return;
		ui.DeviceBackBtn();
		if (ui == NowUiBase() && ui.Check_BackKeyEvent())
			TouchBackUIBtn();
	}

	/// <summary>
	/// Before a battle: each open screen stores what it needs in GameData.UISaveQueue.
	/// </summary>
	public void save_UI()
	{
		GameData.UISaveQueue.Clear();
		clean_List();
		for (int i = 0; i < m_UIList.Count; ++i)
			if (m_UIList.LastIndexOf(m_UIList[i]) == i)
				m_UIList[i].Save_UI();
	}

	/// <summary>
	/// After a battle: the saved screens open again in their order, under anything already open (a
	/// result's next screen, kept in front and not built twice; an open lobby, the bottom screen, is
	/// the saved one), each brought in (its first bring-in sets it up) before Load_UI restores what it
	/// saved, and the front one is brought in. Main calls it on return to the lobby.
	/// </summary>
	public void Load_SaveUI()
	{
		if (GameData.UISaveQueue.Count == 0)
			return;
		List<UIBase> opened = m_UIList.FindAll(ui => !(ui is LobbyUI3));
		m_UIList.RemoveAll(opened.Contains);
		foreach (KeyValuePair<UI_InfoType, UISaveForm> pair in GameData.UISaveQueue)
		{
			if (opened.Exists(ui => ui.uiInfoType == pair.Key))
				continue;
			UIBase ui = open_UI(UI_Type.MenuUI, pair.Key, pair.Value.UIObject);
			ui.m_SaveFormData = pair.Value;
			ui.BringIn();
			ui.Load_UI();
			ui.Dismiss();
		}
		// A window's bring-in may bring in the screen under it (BringIn_PreUI): all stay hidden
		// until the front one is brought in.
		Dismiss_AllUI();
		GameData.UISaveQueue.Clear();
		m_UIList.AddRange(opened);
		BringIn_UI();
		refreshMenuControl();
	}

	/// <summary>
	/// A screen already open under others comes to the front. One whose class keeps a recycle state
	/// (its own Recycle_BringIn: the world map) is recycled instead: it stands in front too, keeping
	/// its place under them, which its close goes back to. Its own parts above it (its windows,
	/// under its transform) close first.
	/// </summary>
	UIBase open_UI(UI_Type _uiType, UI_InfoType _type, object _obj)
	{
		UIBase ui = FindUIBase(_type);
		if (ui != null)
		{
			foreach (UIBase part in m_UIList.FindAll(u => u != ui && u.transform.IsChildOf(ui.transform)))
			{
				m_UIList.Remove(part);
				close_UI(part);
			}
			if (ui != NowUiBase() && ui.GetType().GetMethod("Recycle_BringIn").DeclaringType != typeof(UIBase))
				ui.Recycle_BringIn();
			else
				m_UIList.Remove(ui);
		}
		else
		{
			// FreeCompany's boss and squad, and the skill preview's units, stand under the battle HUD's
			// unit parents (UnitManager).
			if ((_type == UI_InfoType.InGameFreeCompanyUI_2 || _type == UI_InfoType.Skill_InfoWindow) && m_pGameUI == null)
				m_pGameUI = load_Obj("GameUI", transform).GetComponent<GameUIControl>();
			GameObject obj = load_Obj(_type.ToString(), transform);
			ui = make_UIBase(_type, obj);
		}
		ui.set_BaseData(_uiType, _type, _obj);
		m_UIList.Add(ui);
		return ui;
	}

	void close_UI(UIBase _ui)
	{
		_ui.backPopUp();
		Destroy(_ui.gameObject);
	}

	void clean_List()
	{
		m_UIList.RemoveAll(ui => ui == null);
	}

	#endregion

	#region bars

	public TopUIControl TopUiCont
	{
		get
		{
			if (m_topUICont == null)
			{
				// made hidden, as through the title: the screen that shows it fills it (OnEnable)
				m_topUICont = load_Obj("TopUI", transform).GetComponent<TopUIControl>();
				m_topUICont.gameObject.SetActive(false);
			}
			return m_topUICont;
		}
	}

	public LobbyBotUIControl BotUiCont
	{
		get
		{
			if (m_botUICont == null)
				m_botUICont = load_Obj("BotUI", transform).GetComponent<LobbyBotUIControl>();
			return m_botUICont;
		}
	}

	public NoticeUIControl NoticeUiCont
	{
		get
		{
			if (m_noticeUICont == null)
				m_noticeUICont = load_Obj("NoticeUI", transform).GetComponent<NoticeUIControl>();
			return m_noticeUICont;
		}
	}

	public void hide_TopUI(bool _hide)
	{
		TopUiCont.gameObject.SetActive(!_hide);
	}

	public void hide_BotBtn(bool _hide = true)
	{
		BotUiCont.gameObject.SetActive(!_hide);
	}

	public void SetTopUserKind(TopUIType _kind)
	{
		m_TopKind = _kind;
		// A screen naming its bar's kind shows the bar (the lobby hides it before opening one).
		hide_TopUI(false);
		TopUiCont.SetKind(_kind);
	}

	/// <summary>
	/// Top bar of the given kind and the bottom menu, both shown; a screen naming no kind (the
	/// events, the hero draw) gets the common screens' bar, whose title holds the back button.
	/// </summary>
	public void set_AllUI(TopUIType _kind = TopUIType.GoBell_Gold_WtBell)
	{
		hide_TopUI(false);
		hide_BotBtn(false);
		SetTopUserKind(_kind);
	}

	public void refreshMenuControl()
	{
		if (m_topUICont != null && m_topUICont.gameObject.activeSelf)
		{
			m_topUICont.SetKind(m_TopKind);
			m_topUICont.userInfoUpdate(TopUIControl.UpdateUserInfo.All);
		}
		if (m_botUICont != null && m_botUICont.gameObject.activeSelf)
			m_botUICont.update_ListButton();
		// the screen left in front shows the change made by the one closed above it; the material
		// window's refresh restarts its trail of materials, so an open trail is saved before and
		// replayed after: the window comes back as it was left, its counts new
		UIBase ui = NowUiBase();
		if (ui == null)
			return;
		Material_InfoWindow mat = ui as Material_InfoWindow;
		bool trail = mat != null && mat.m_aListItem.Count > 0;
		if (trail) { ui.Save_UI(); GameData.UISaveQueue.Remove(ui.uiInfoType); }
		ui.refreshValue();
		if (trail) ui.Load_UI();
	}

	public void updatePlayerInfo(TopUIControl.UpdateUserInfo _type = TopUIControl.UpdateUserInfo.All)
	{
		if (m_topUICont != null)
			m_topUICont.userInfoUpdate(_type);
	}

	public void set_ActiveBackImg(bool _active)
	{
		if (m_BackImgObj == null)
			m_BackImgObj = load_Obj("UIBackImg", transform);
		m_BackImgObj.SetActive(_active);
	}

	public ResolutionType resolutionType
	{
		get
		{
			float ratio = (float)Screen.width / Screen.height;
			if (ratio < 1f)
				ratio = 1f / ratio;
			ResolutionType type = ResolutionType.Resolution16_9;
			float best = float.MaxValue;
			check_Ratio(ratio, 16f / 10f, ResolutionType.Resolution16_10, ref type, ref best);
			check_Ratio(ratio, 16f / 9f, ResolutionType.Resolution16_9, ref type, ref best);
			check_Ratio(ratio, 3f / 2f, ResolutionType.Resolution3_2, ref type, ref best);
			check_Ratio(ratio, 4f / 3f, ResolutionType.Resolution4_3, ref type, ref best);
			return type;
		}
	}

	static void check_Ratio(float _ratio, float _typeRatio, ResolutionType _type, ref ResolutionType _best, ref float _bestGap)
	{
		float gap = Mathf.Abs(_ratio - _typeRatio);
		if (gap < _bestGap)
		{
			_bestGap = gap;
			_best = _type;
		}
	}

	#endregion

	#region loading

	/// <summary>
	/// The loading screen; while it is up loadingLock is set.
	/// </summary>
	public void showLoading(bool _show)
	{
		if (m_LoadingObj == null)
		{
			if (!_show)
				return;
			m_LoadingObj = load_Obj("LoadingView", transform);
			m_LoadingObj.GetComponent<LoadingView>();
		}
		m_LoadingObj.SetActive(_show);
		m_bLoadingLock = _show;
	}

	public void loadingCancle()
	{
		showLoading(false);
	}

	public bool loadingLock
	{
		get { return m_bLoadingLock; }
	}

	public bool GetLoadingUIActive()
	{
		return m_LoadingObj != null && m_LoadingObj.activeSelf;
	}

	/// <summary>
	/// The waiting mark while a request is out; taps are held back meanwhile.
	/// </summary>
	public void showNetConnecting(bool _show)
	{
		if (m_NetConnectingObj == null)
		{
			if (!_show)
				return;
			m_NetConnectingObj = load_Obj("NetConnecting", transform);
			m_NetConnectingObj.GetComponent<LoadingIcon>();
		}
		m_NetConnectingObj.SetActive(_show);
		tk2dUIManager.Instance.InputEnabled = !_show;
	}

	#endregion

	#region auto retry

	public void start_AutoRetry(DungeonType _type, int _count)
	{
		GameData.bAutoRetry = true;
		GameData.nAutoRetryCount = _count;
		if (m_AutoRetryUI == null)
			m_AutoRetryUI = load_Obj("AutoRetryUI", transform).GetComponent<AutoRetryUI>();
		m_AutoRetryUI.nowDungeonType = _type;
		m_AutoRetryUI.gameObject.SetActive(true);
		m_AutoRetryUI.set_AutoRetryCount();
	}

	public void stop_AutoRetry()
	{
		GameData.bAutoRetry = false;
		GameData.nAutoRetryCount = 0;
		if (m_AutoRetryUI != null)
			m_AutoRetryUI.gameObject.SetActive(false);
	}

	public void set_AutoRetryCount(int _count)
	{
		GameData.nAutoRetryCount = _count;
		if (m_AutoRetryUI != null)
			m_AutoRetryUI.set_AutoRetryCount();
	}

	#endregion

	#region icons and item info

	public Item_IconObj MakeItemIconObj(Transform _parent, Vector3 _pos)
	{
		return load_Obj("Icon/Item_IconObj", _parent, _pos).GetComponent<Item_IconObj>();
	}

	public Unit_IconObj MakeUnitIconObj(Transform _parent, Vector3 _pos)
	{
		return load_Obj("Icon/Unit_IconObj", _parent, _pos).GetComponent<Unit_IconObj>();
	}

	public User_IconObj MakeUserIconObj(Transform _parent, Vector3 _pos)
	{
		return load_Obj("Icon/User_IconObj", _parent, _pos).GetComponent<User_IconObj>();
	}

	/// <summary>
	/// The rising "items received" panel.
	/// </summary>
	public void make_GetItemPopup(List<GetItemData> _list)
	{
		if (m_GetItemInfoObj != null)
			Destroy(m_GetItemInfoObj);
		m_GetItemInfoObj = load_Obj("GetItemInfoObj", transform);
		m_GetItemInfoObj.GetComponent<GetItemInfoObj>().set_InfoObj(_list, -500f);
	}

	public void make_GetItemPopup(GetItemData _data)
	{
		List<GetItemData> list = new List<GetItemData>();
		list.Add(_data);
		make_GetItemPopup(list);
	}

	/// <summary>
	/// Login reward: today's item and tomorrow's; _del runs when it is closed.
	/// </summary>
	public void make_GetItemPopup(GetItemData _today, GetItemData _tomorrow, Delegate_Void _del)
	{
		GameObject obj = load_Obj("LoginMissionGetItemInfo", transform);
		obj.GetComponent<LoginMissionGetItemInfo>().SetInfo(_today, _tomorrow, -500f, _del);
	}

	AlchemyPopupInfo m_AlchemyPopupInfo;

	/// <summary>
	/// The info balloon of a held item, beside _tr; one at a time. A stone's icon marked for it
	/// (Item_IconObj.IsAlchemyPopupInfoView) shows the player's stone's options instead.
	/// </summary>
	public void make_ItemInfo(GetItemData _data, Transform _tr)
	{
		release_ItemInfo();
		Item_IconObj icon = _data.itemIconType == MoneyType.Alchemy ? _tr.GetComponent<Item_IconObj>() : null;
		if (icon != null && icon.IsAlchemyPopupInfoView && UserMain.instance.GetAlchemyData(_data.itemID, _data.AlchemyTypeNSlot) != null)
		{
			m_AlchemyPopupInfo = load_Obj("AlchemyPopupInfo", transform).GetComponent<AlchemyPopupInfo>();
			m_AlchemyPopupInfo.SetInfo(_data, _tr);
			return;
		}
		m_ItemInfo = load_Obj("InfoObj", transform).GetComponent<InfoObj>();
		m_ItemInfo.set_InfoObj(_data, _tr);
	}

	public void release_ItemInfo()
	{
		if (m_AlchemyPopupInfo != null)
		{
			Destroy(m_AlchemyPopupInfo.gameObject);
			m_AlchemyPopupInfo = null;
		}
		if (m_ItemInfo == null)
			return;
		m_ItemInfo.Release();
		Destroy(m_ItemInfo.gameObject);
		m_ItemInfo = null;
	}

	public void MakeAlchemyOptionInfo(AlchemyOption _option, Transform _tr)
	{
		ReleaseAlchemyOptionInfo();
		m_AlchemyOptionInfo = load_Obj("AlchemyOptionPopupInfo", transform).GetComponent<AlchemyOptionPopupInfo>();
		m_AlchemyOptionInfo.SetInfo(_option, _tr);
	}

	public void ReleaseAlchemyOptionInfo()
	{
		if (m_AlchemyOptionInfo == null)
			return;
		Destroy(m_AlchemyOptionInfo.gameObject);
		m_AlchemyOptionInfo = null;
	}

	/// <summary>
	/// The icon of a reward: a unit, soul stone, material, item or equipment shows its table row's
	/// sprite (named by the table id) from its kind's collection, as Item_IconObj does; an event
	/// currency its CommonIcon; a point its TextData.UserPointSpriteName.
	/// </summary>
	public static void set_UserPointIconType(tk2dSprite _sprite, MoneyType _type, int _tableID = 0)
	{
		MoneyType asset = _type;
		if (_type == MoneyType.Mon || _type == MoneyType.SoStn)
			asset = _tableID > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;
		else if (_type == MoneyType.UpMtr && TableDataManager.instance.get_EquipmentMatTableData(_tableID) != null && TableDataManager.instance.get_EquipmentMatTableData(_tableID).isPiece)
			asset = MoneyType.Equip;

		if (TextData.TexCollectionAssetName(asset, true) != null)
			AssetManager.instance.LoadSpriteCollection(asset, (string _name) => AssetManager.instance.setAssetSprite(_name, _sprite, _tableID.ToString()));
		else if (_type == MoneyType.Post)
			_sprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, _tableID));
		else if ((int)_type < TextData.UserPointSpriteName.Length)
			_sprite.SetSprite(TextData.UserPointSpriteName[(int)_type]);
	}

	public static void set_UserPointIconType(tk2dSprite _sprite, MoneyType _type, OutLinePrefab.OutLineType _outLine)
	{
		set_UserPointIconType(_sprite, _type, 0);
	}

	#endregion

	static GameObject load_Obj(string _name, Transform _parent)
	{
		return load_Obj(_name, _parent, Vector3.zero);
	}

	static GameObject load_Obj(string _name, Transform _parent, Vector3 _pos)
	{
		GameObject obj = Instantiate(Resources.Load(UIPath + _name)) as GameObject;
		obj.transform.parent = _parent;
		obj.transform.localPosition = _pos;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	static T add<T>(GameObject _obj) where T : UIBase
	{
		T ui = _obj.GetComponent<T>();
		if (ui == null)
			ui = _obj.AddComponent<T>();
		return ui;
	}

	/// <summary>
	/// The screen class of each UI_InfoType. Types that only differ in what the screen shows share
	/// a class (the rule pages, the stage and party windows, the package offers, the in-game HUDs).
	/// </summary>
	static UIBase make_UIBase(UI_InfoType _type, GameObject _obj)
	{
		switch (_type)
		{
		case UI_InfoType.Lobby_Menu:				return add<LobbyUI3>(_obj);
		case UI_InfoType.SelectServer:				return add<UI_SelectServer>(_obj);
		case UI_InfoType.SelectServer2:				return add<UI_SelectServer2>(_obj);
		case UI_InfoType.SetMemberMonUI:			return add<SetMemberMonUI>(_obj);
		case UI_InfoType.OptionSetting_Window:		return add<OptionSetting_Window>(_obj);
		case UI_InfoType.PushOptionWindow:			return add<PushOptionWindow>(_obj);
		case UI_InfoType.HistoryUI:					return add<HistoryUI>(_obj);
		case UI_InfoType.User_InfoWindow:			return add<User_InfoWindow>(_obj);
		case UI_InfoType.TeamSkillUI:				return add<TeamSkillUI>(_obj);
		case UI_InfoType.GameGuideUI:				return add<GameGuideUI>(_obj);
		case UI_InfoType.SoStone_NaviWindow:		return add<SoStone_NaviWindow>(_obj);
		case UI_InfoType.ChattingUI:				return add<Chatting_Window>(_obj);
		case UI_InfoType.Post_Main:					return add<UI_Post>(_obj);
		case UI_InfoType.BroUI:						return add<UI_Bro>(_obj);
		case UI_InfoType.BroDetailInfo:				return add<BroDetailInfo>(_obj);
		case UI_InfoType.Ranking_Main:				return add<UI_Ranking>(_obj);

		// units and items
		case UI_InfoType.UnitUI:					return add<UI_UnitList>(_obj);
		case UI_InfoType.UnitBookLst:				return add<UI_UnitBookList>(_obj);
		case UI_InfoType.Unit_Main:					return add<UI_UnitMain>(_obj);
		case UI_InfoType.Skill_InfoWindow:			return add<UI_UnitSkillView>(_obj);
		case UI_InfoType.UnitBoard:					return add<UI_UnitBoard>(_obj);
		case UI_InfoType.UI_SkinShop:				return add<UI_SkinShop>(_obj);
		case UI_InfoType.TapMainUI:					return add<UI_TapMain>(_obj);
		case UI_InfoType.Inventory_Main:			return add<UI_Inventory>(_obj);
		case UI_InfoType.Material_InfoWindow:		return add<Material_InfoWindow>(_obj);
		case UI_InfoType.Equipment_InfoWindow:		return add<Equipment_InfoWindow>(_obj);
		case UI_InfoType.UseEtcItemWindow:			return add<UseEtcItemWindow>(_obj);
		case UI_InfoType.ChargeTeamExpWindow:		return add<ChargeTeamExpWindow>(_obj);
		case UI_InfoType.ChargeTeamExpResult:		return add<ChargeTeamExpResult>(_obj);
		case UI_InfoType.AlchemyGacha:				return add<UI_AlchemyGacha>(_obj);

		// gacha, shops, events, missions
		case UI_InfoType.GachaUI:					return add<UI_Gacha>(_obj);
		case UI_InfoType.PrmDrawItemUI:				return add<PrmDrawItemUI>(_obj);
		case UI_InfoType.LobbyShopUI:				return add<UI_LobbyShop>(_obj);
		case UI_InfoType.CashShopUI:				return add<CashShopUI>(_obj);
		case UI_InfoType.EventUI:					return add<UI_Event>(_obj);
		case UI_InfoType.Challenge7:				return add<UI_Challenge7EventRH>(_obj);
		case UI_InfoType.GrowEventUI:				return add<GrowEventUI>(_obj);
		case UI_InfoType.MissionList_Mission:
		case UI_InfoType.MissionList_TotalMission:	return add<MissionMainUI>(_obj);
		case UI_InfoType.LevelPackage081:
		case UI_InfoType.LevelPackage082:
		case UI_InfoType.LevelPackage083:
		case UI_InfoType.LevelPackage084:			return add<LevelPackageUI>(_obj);
		case UI_InfoType.MonthLevelPackage:			return add<UIMonthLevelPackage>(_obj);
		case UI_InfoType.MonthPackage:
		case UI_InfoType.MonthPackage_2:
		case UI_InfoType.MonthPackage_13:			return add<UIMonthPackage>(_obj);
		case UI_InfoType.OverlapPackageUI:
		case UI_InfoType.OverlapPackgeUI1:			return add<OverlapPackageUI>(_obj);
		case UI_InfoType.PackageUI1:				return add<PackageEventUI>(_obj);
		case UI_InfoType.UI_EventPackage:			return add<UIEventPackage>(_obj);
		case UI_InfoType.HolloweenPacakge:			return add<UIHolloweenPackage>(_obj);
		case UI_InfoType.XMasPackage:				return add<UIXMasPackage>(_obj);
		case UI_InfoType.ValentinePackage:			return add<UIValentinePackage>(_obj);
		case UI_InfoType.WhitePackage:				return add<UIWhitePackage>(_obj);
		case UI_InfoType.SpringPackage:				return add<UISpringPackage>(_obj);
		case UI_InfoType.SpringPackage_2:			return add<UISpringPackage_2>(_obj);

		// stages and dungeons
		case UI_InfoType.NormalWorld:
		case UI_InfoType.EliteWorld:
		case UI_InfoType.StageUI:
		case UI_InfoType.StageSelectUI:				return add<WorldMapUI>(_obj);
		case UI_InfoType.StageInfo:
		case UI_InfoType.EliteStgInfo:
		case UI_InfoType.UI_StageInfo:
		case UI_InfoType.UI_EliteStgInfo:
		case UI_InfoType.NormalStageInfoEnter:
		case UI_InfoType.EliteStageInfoEnter:		return add<UI_NormalStgEnterInfo>(_obj);
		case UI_InfoType.StageSetParty:
		case UI_InfoType.EliteStageSetParty:
		case UI_InfoType.NormalStageSetPartyEnter:
		case UI_InfoType.EliteStageSetPartyEnter:	return add<UI_NormalStgEnterSetParty>(_obj);
		case UI_InfoType.UI_CaptureStgInfo:			return add<UI_CaptureStgInfo>(_obj);
		case UI_InfoType.QuickSweepUI:				return add<QuickSweepUI>(_obj);
		case UI_InfoType.ResultSweep:				return add<Result_Sweep>(_obj);
		case UI_InfoType.StgRequestUI:				return add<StgRequestUI>(_obj);
		case UI_InfoType.DungeonMainUI:				return add<UI_DungeonMain>(_obj);
		case UI_InfoType.DailyDungeon:				return add<Dungeon_Daily>(_obj);
		case UI_InfoType.EquipDungeon:				return add<Dungeon_Equipment>(_obj);
		case UI_InfoType.Dungeon_SelectLevel:		return add<Dungeon_SelectLevel>(_obj);
		case UI_InfoType.TimeTowerUI:				return add<TimeTowerUI>(_obj);
		case UI_InfoType.CounterAttack:				return add<UICounterAttack>(_obj);
		case UI_InfoType.UI_CtAtkStgLst:			return add<UI_CtAtkStgEnterList>(_obj);
		case UI_InfoType.ElbaUI:					return add<ElbaUI>(_obj);
		case UI_InfoType.ElbaEnterSetPartyUI:		return add<UI_ElbaEnterSetParty2>(_obj);
		case UI_InfoType.ElbaRuleUI:				return add<ElbaRuleUI>(_obj);
		case UI_InfoType.ChallengeTower:			return add<UIChallengeTower>(_obj);
		case UI_InfoType.ChallengeTowerEnter:		return add<UIChallengeTowerEnter>(_obj);
		case UI_InfoType.ChallengeTowerRule:		return add<ChallengeTowerRule>(_obj);
		case UI_InfoType.ChallengeTowerShop:		return add<ChallengeTowerShop>(_obj);
		case UI_InfoType.SelectFreeCompanyHero:		return add<UI_FreeCompanySelectHero>(_obj);
		case UI_InfoType.InGameFreeCompanyUI_2:		return add<FreeCompanyUI_2>(_obj);
		case UI_InfoType.FreeCompanyBossResetUI:	return add<UI_FreeCompanyBossResetInfo>(_obj);
		case UI_InfoType.FreeCompanyGetItemUI:		return add<FreeCompanyGetItemPopup>(_obj);
		case UI_InfoType.FreeCompanyResultUI:		return add<UI_FreeCompanyResult>(_obj);
		case UI_InfoType.TownUI:					return add<TownUI>(_obj);
		case UI_InfoType.TownMakeUI:				return add<UI_TownMakeUI>(_obj);
		case UI_InfoType.TownBattleUI:				return add<TownBattleUI>(_obj);

		// pvp
		case UI_InfoType.RankBattle_Select:			return add<RankBattle_Select>(_obj);
		case UI_InfoType.RankBattle_Main:			return add<RankBattle_Main>(_obj);
		case UI_InfoType.RankBattle_GameEnter:		return add<RankBattle_GameEnter>(_obj);
		case UI_InfoType.RankBattleEnemyInfo:		return add<RankBattleEnemyInfo>(_obj);
		case UI_InfoType.RankBattle_BattleHistory:	return add<RankBattle_BattleHistory>(_obj);
		case UI_InfoType.RankBattle_RankReward:		return add<RankBattle_RankReward>(_obj);
		case UI_InfoType.RankBattle_Rule:			return add<RankBattle_Rule>(_obj);
		case UI_InfoType.RankBattle15_Main:			return add<RankBattle15_Main>(_obj);
		case UI_InfoType.RankBattle15_GameEnter:	return add<UI_RankBattle15Enter>(_obj);
		case UI_InfoType.RankBattle15_PartySet:		return add<UI_RankBattle15PartySet>(_obj);
		case UI_InfoType.RankBattle15_EnemyInfo:	return add<UI_RankBattle15EnemyInfo>(_obj);
		case UI_InfoType.RankBattle15_BattleHistory:	return add<RankBattle15_BattleHistory>(_obj);
		case UI_InfoType.RankBattle15_RankReward:	return add<RankBattle15_Reward>(_obj);
		case UI_InfoType.ColosseumOfBlood:			return add<UIColosseumOfBlood>(_obj);
		case UI_InfoType.ColosseumOfBloodGameEnter:	return add<ColosseumOfBloodGameEnter>(_obj);
		case UI_InfoType.ColosseumOfBloodPartySet:	return add<ColosseumOfBloodPartySet>(_obj);
		case UI_InfoType.ColosseumOfBloodBattleHistory:	return add<ColosseumOfBloodBattleHistory>(_obj);
		case UI_InfoType.ColosseumOfBloodReward:	return add<ColosseumOfBloodReward>(_obj);
		case UI_InfoType.ColosseumOfBloodRule:		return add<ColosseumOfBloodRule>(_obj);
		case UI_InfoType.ColosseumOfBloodLeagueResult:	return add<ColosseumOfBloodLeagueResult>(_obj);
		case UI_InfoType.ChallengerEnemyInfo:		return add<ChallengerEnemyInfo>(_obj);
		case UI_InfoType.NetDungeonMainUI:			return add<NetworkDungeonMain>(_obj);
		case UI_InfoType.ThreeBattle_SetParty:		return add<ThreeBattle_SetParty>(_obj);
		case UI_InfoType.ThreeBattle_GameEnter:		return add<ThreeBattle_GameEnter>(_obj);

		// raids and bosses
		case UI_InfoType.GuildBossRaid:				return add<UI_GuildBossRaidRH>(_obj);
		case UI_InfoType.UI_BossRaidEnter:			return add<UI_BossRaidEnterRH>(_obj);
		case UI_InfoType.GuildBossRaidYesterday:	return add<GuildRaid_YesterdayRank>(_obj);
		case UI_InfoType.GuildBossRewardInfo:		return add<GuildRaid_RankReward>(_obj);
		case UI_InfoType.GuildBossWeekRankInfo:		return add<GuildBossWeekRankInfo>(_obj);
		case UI_InfoType.GuildBossWeekRankReward:	return add<GuildBossWeekRankReward>(_obj);
		case UI_InfoType.RealRaidMainUI:			return add<RealRaidMainUI>(_obj);
		case UI_InfoType.RealRaidEnterUI:			return add<RealRaidEnterUI>(_obj);
		case UI_InfoType.RealRaidHeroChangeUI:		return add<RealRaidHeroChangeUI>(_obj);
		case UI_InfoType.ServerWorldBossUITitle:	return add<ServerWorldBossUITitle>(_obj);

		// guild
		case UI_InfoType.GuildList:
		case UI_InfoType.GuildJoinUI:				return add<UI_GuildList>(_obj);
		case UI_InfoType.GuildMain:
		case UI_InfoType.GuildMemberUI:				return add<UI_Guild>(_obj);
		case UI_InfoType.GuildMemberInfoWindow:		return add<GuildMemberInfoWindow>(_obj);
		case UI_InfoType.GuildMyInfoWindow:			return add<GuildMyInfoWindow>(_obj);
		case UI_InfoType.GuildEncourage:			return add<UI_GuildEncourage>(_obj);
		case UI_InfoType.GuildEncourageHis:			return add<UI_GuildEncourageHis>(_obj);
		case UI_InfoType.GuildBattle:				return add<UI_GuildBattle>(_obj);
		case UI_InfoType.GuildBattleEnter:			return add<UI_GuildBattleEnter>(_obj);
		case UI_InfoType.GuildBattleEnemyInfo:		return add<GuildBattleEnemyInfo>(_obj);
		case UI_InfoType.GuildBattleHistory:		return add<GuildBattleHistory>(_obj);
		case UI_InfoType.GuildBattleUserReward:		return add<GuildBattleUserRewardUI>(_obj);
		case UI_InfoType.GuildDefenseFirstTeamSet:	return add<GuildBattleFirstTeamSetUI>(_obj);

		// rule pages
		case UI_InfoType.PvpRuleUI:
		case UI_InfoType.TownRuleUI:
		case UI_InfoType.GuildBossRaidRule:
		case UI_InfoType.GuildBattleRewardRule:
		case UI_InfoType.GuildBattleRule:
		case UI_InfoType.RankBattle15_Rule:
		case UI_InfoType.CaptureWorld_Rule:
		case UI_InfoType.ServerWorldBossRule:
		case UI_InfoType.RequestRuleUI:				return add<RuleUI>(_obj);

		// results
		case UI_InfoType.BattleWin:					return add<Result_Clear>(_obj);
		case UI_InfoType.BattleLose:
		case UI_InfoType.ElbaFailure:				return add<Result_Fail>(_obj);
		case UI_InfoType.ElbaSuccess:				return add<ElbaResult_Clear>(_obj);
		case UI_InfoType.RankBattle_Win:
		case UI_InfoType.RankBattle_Lose:			return add<PvpResult_Clear>(_obj);
		case UI_InfoType.RankBattle15_Win:
		case UI_InfoType.RankBattle15_Lose:			return add<Result_RankBattle15>(_obj);
		case UI_InfoType.RealPvPResult:				return add<Result_RealPvp>(_obj);
		case UI_InfoType.Result_BossRaid:			return add<Result_BossRaid>(_obj);
		case UI_InfoType.Result_GuildBattle:		return add<Result_GuildBattle>(_obj);
		case UI_InfoType.Result_ServerWorldBoss:	return add<Result_ServerWorldBoss>(_obj);
		case UI_InfoType.RealRaidWinUI:				return add<Result_RealRaidWin>(_obj);
		case UI_InfoType.RealRaidLoseUI:			return add<Result_RealRaidFail>(_obj);

		// in-game HUDs
		case UI_InfoType.InGameGuildUI:				return add<InGameGuildBattleUI>(_obj);
		case UI_InfoType.InGameRankBattle15UI:		return add<InGameRankBattle15UI>(_obj);
		case UI_InfoType.InGameRealRaidUI:			return add<InGameRealRaidUI>(_obj);
		case UI_InfoType.InGameServerWorldBossUI:	return add<InGameServerWorldBossUI>(_obj);
		case UI_InfoType.InGameUI:
		case UI_InfoType.InGameBossUI:
		case UI_InfoType.InGamePvpUI:
		case UI_InfoType.InGameColosseumUI:
		case UI_InfoType.InGameElbaUI:
		case UI_InfoType.InGameRaidUI:
		case UI_InfoType.InGameThreeBattleUI:
		case UI_InfoType.InGameChallengeTowerUI:	return add<InGameUI>(_obj);

		default:
			Debug.LogWarning("UIManager: no screen class for " + _type);
			return add<UIBase>(_obj);
		}
	}
}
