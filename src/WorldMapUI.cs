/*
 * Drives the world map screen, where the player browses worlds of one dungeon type and picks a
 * stage. View state lives in a list of WorldUIData entries whose last entry is the current one;
 * the property setters below write every change back into that entry. BringIn and Recycle_BringIn
 * push entries built from GameData.WorldUIData, Recycle_Dismiss pops them, and Save_UI and Load_UI
 * carry the whole list through a UISaveForm. Switching world or dungeon type calls remove_World
 * and then make_World, which loads the world prefab and refreshes the title, tab sprites, arrows,
 * selection marker, star count, capture guild label and tip. Stage taps come back through
 * SelectStageEvent, which runs several entry checks before it opens a stage info UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapUI : UIBase {
	public Transform WorldTipObj;
	public TextLabel TxtWorldTip;

	public TextMesh m_StarAchieveCountText;
	public tk2dUIItem m_StarAchieveBtn;
	
	
	public tk2dSprite m_BoxBtnImg;
	
	public tk2dUIItem m_GameGuideBtn;
	public tk2dUIItem m_QuickSweepBtn;
	
	public WorldMapSelectObj m_WorldMapSelectObj;
	
	public tk2dUIItem m_NormalStageBtn;
	public tk2dUIItem m_EliteStageBtn;
	public tk2dUIItem m_TribeBtn;
	public tk2dUIItem m_CaptureStageBtn;
	
	public tk2dUIItem m_LeftWorldBtn;
	public tk2dUIItem m_RightWorldBtn;
	
	public TextReSize m_TitleNameText;
	
	public tk2dSprite m_LeftWorldBtnImg;
	public tk2dSprite m_RightWorldBtnImg;

	public tk2dSprite m_NormalStageBtnImg;
	public tk2dSprite m_EliteStageBtnImg;
	public tk2dSprite m_TribeStageBtnImg;
	public tk2dSprite m_CaptureStageBtnImg;

	public GameObject m_SpDungeonObjs;
	public tk2dUIProgressBar m_DungeonGauge;
	public TextReSize m_SpGaugeInfoText;
	public Transform m_DungeonGaugeKeyTrans;

	public tk2dSprite m_DungeonGaugeGoal;
	public tk2dUIItem m_DungeonGaugeButton;

	public GameObject m_AchieveEffectObj;

	public tk2dUIItem m_worldInfoBtn;
	public GameObject m_CaptureGuildObj;
	public TextMesh m_CaptureGuildName;

	/// <summary>
	/// Current shake state of the star achievement button, so set_AchieveAni only adds or removes
	/// the ObjShake component when the state actually changes.
	/// </summary>
	private bool m_bAchieveAni = false;
	/// <summary>
	/// Effect shown on the gauge goal while the special dungeon gauge is full; it is created once
	/// and kept until the gauge drops below 100.
	/// </summary>
	private GameObject m_spDungeonOnEff = null;
	/// <summary>
	/// The world object built by the last make_World call; set_SelectIcon and refreshValue read its
	/// stage objects and extra reward.
	/// </summary>
	private WorldObj m_WorldObj;
	
	/// <summary>
	/// Used as a stack: the last entry is the live view state, and each recycled bring-in pushes a
	/// new entry that Recycle_Dismiss pops again.
	/// </summary>
	private List<WorldUIData> m_WorldMapUIDataList = new List<WorldUIData>();
	public  List<WorldUIData> worldMapUIDataList { get { return m_WorldMapUIDataList; } }
	/// <summary>
	/// Indexes Count-1, so the list must hold at least one entry before any setter below runs;
	/// BringIn adds the first entry before set_CurrentWorldMapUIData is called.
	/// </summary>
	private WorldUIData currentWorldMapUIData { get { return m_WorldMapUIDataList[m_WorldMapUIDataList.Count-1]; } }

	private int m_nWorldNum;
	/// <summary>
	/// Each setter also writes into the current entry, so Save_UI and check_SameWorldData see every
	/// change made through these properties.
	/// </summary>
	public int lastNormalWorldNum { 
		get { return m_nLastNormalWorldNum; } 
		set {
			m_nLastNormalWorldNum = value;
			currentWorldMapUIData.lastNormalWorldNum = m_nLastNormalWorldNum;
		} 
	}
	public int lastEliteWorldNum { 
		get { return m_nLastEliteWorldNum; } 
		set {
			m_nLastEliteWorldNum = value;
			currentWorldMapUIData.lastEliteWorldNum = m_nLastEliteWorldNum;
		} 
	}
	public int lastCaptureWorldNum { 
		get { return m_nLastCaptureWorldNum; } 
		set {
			m_nLastCaptureWorldNum = value;
			currentWorldMapUIData.lastCaptureWorldNum = m_nLastCaptureWorldNum;

		} 
	}
	public int lastTribeWorldNum { 
		get { return m_nLastTribeWorldNum; } 
		set {
			m_nLastTribeWorldNum = value;
			currentWorldMapUIData.lastTribeWorldNum = m_nLastTribeWorldNum;

		} 
	}

	private WorldOpenType m_OpenType;
	public WorldOpenType openType { 
		get { return m_OpenType; } 
		set {
			m_OpenType = value;
			currentWorldMapUIData.worldOpenType = m_OpenType;
			
		} 
	}
	
	private DungeonType m_DungeonType;
	public DungeonType dungeonType { 
		get { return m_DungeonType; } 
		set {
			m_DungeonType = value;
			currentWorldMapUIData.dungeonType = m_DungeonType;
		} 
	}
	
	private StageData m_MarkStage;
	public StageData markStage { 
		get { return m_MarkStage; } 
		set {
			m_MarkStage = value;
			currentWorldMapUIData.markStage = m_MarkStage;
			
		} 
	}

	
	/// <summary>
	/// Last world viewed per dungeon type; 0 means none is remembered, and the tab handlers then
	/// fall back to the world of the player's current stage.
	/// </summary>
	private int m_nLastNormalWorldNum;
	private int m_nLastEliteWorldNum;
	private int m_nLastTribeWorldNum;
	private int m_nLastCaptureWorldNum;
	
	private CaptureGuildData m_CaptureGuildData = null;

	
	public int worldNum { 
		get { return m_nWorldNum; } 
		set {
			m_nWorldNum = value;
			currentWorldMapUIData.worldNum = m_nWorldNum;
		} 
	}
	private StageData m_EnterStage;
	
	public override bool Check_BackKeyEvent() {
		if(GameData.bAutoRetry) {
			return false;
		}
		
		return true;
	}
	
	public override void Dismiss () {
		base.Dismiss ();
	}
	
	/// <summary>
	/// Recomputes whether an unclaimed star reward exists, toggling the button shake, then asks the
	/// built world to refresh its extra reward display.
	/// </summary>
	public override void refreshValue () {
		if(check_GetAchieve()) {
			set_AchieveAni(true);
		}
		else {
			set_AchieveAni(false);
		}
		
		m_WorldObj.Refresh_ExtraReward();
	}
	
	private void backUI() {
		backPopUp();
	}
	
	/// <summary>
	/// Stores the whole entry list as the form's UI object, keyed by this UI's info type, so
	/// Load_UI can rebuild the same stack.
	/// </summary>
	public override void Save_UI () {
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, m_WorldMapUIDataList);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	
	/// <summary>
	/// The bNextWorld flag advances the current entry by one world before its values are copied
	/// into the fields, for example world 3 becomes world 4, and the flag is cleared so the step
	/// happens only once.
	/// </summary>
	public override void Load_UI () {
		m_WorldMapUIDataList = (List<WorldUIData>)m_SaveFormData.UIObject;
		if(GameData.bNextWorld) {
			currentWorldMapUIData.worldNum++;
			GameData.bNextWorld = false;
		}
		set_CurrentWorldMapUIData();
		remove_World();
		make_World(currentWorldMapUIData.dungeonType, currentWorldMapUIData.worldNum);
	}
	/// <summary>
	/// Pushes a fresh entry from GameData.WorldUIData and rebuilds the world for it. If the guide
	/// flag is set and the guide UI is on top, that UI is closed; the flag is cleared in every
	/// case.
	/// </summary>
	public override void Recycle_BringIn () {
		m_WorldMapUIDataList.Add(new WorldUIData(GameData.WorldUIData));
		set_CurrentWorldMapUIData();
		remove_World();
		make_World(currentWorldMapUIData.dungeonType, currentWorldMapUIData.worldNum);
		m_GameGuideBtn.gameObject.SetActive(UserMain.instance.checkGuideNavigationList(currentWorldMapUIData.dungeonType));
		
		if(GameData.WorldMapGuideUIOn && UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.GameGuideUI) {
			UIManager.instance.Dismiss_UI();
		}
		
		GameData.WorldMapGuideUIOn = false;
	}
	
	/// <summary>
	/// Drops the entry pushed by Recycle_BringIn; on an empty list RemoveAt(-1) would throw.
	/// </summary>
	public override void Recycle_Dismiss () {
		m_WorldMapUIDataList.RemoveAt(m_WorldMapUIDataList.Count - 1);
	}
	
	/// <summary>
	/// Copies the current entry into the backing fields through the setters; the write-back in each
	/// setter stores the same value, so the entry itself is unchanged.
	/// </summary>
	private void set_CurrentWorldMapUIData() {
		openType = currentWorldMapUIData.worldOpenType;
		dungeonType = currentWorldMapUIData.dungeonType;
		worldNum = currentWorldMapUIData.worldNum;
		lastNormalWorldNum = currentWorldMapUIData.lastNormalWorldNum;
		lastEliteWorldNum = currentWorldMapUIData.lastEliteWorldNum;
		lastTribeWorldNum = currentWorldMapUIData.lastTribeWorldNum;
		lastCaptureWorldNum = currentWorldMapUIData.lastCaptureWorldNum;
		markStage = currentWorldMapUIData.markStage;
	}

	/// <summary>
	/// Event icons keyed by event index, kept across calls so EventManager is given the icons made
	/// earlier for these buttons.
	/// </summary>
	Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();
	
	/// <summary>
	/// On the first call this wires all button handlers, creates the first state entry, registers
	/// tutorial targets, builds the world and starts the map music. On later calls the world is
	/// only rebuilt when the current entry differs from the fields or GameData.ResetWorldMapUI is
	/// set.
	/// </summary>
	public override void BringIn () {
		base.BringIn ();
		UIManager.instance.SetTopUserKind(TopUIType.WorldMap);
		
		UIManager.instance.hide_BotBtn();
		UIManager.instance.m_botUICont.update_ListButton();
		
		// Guards the handler wiring so each click handler is subscribed once; subscribing again
		// would make every click fire twice.
		if(!m_bInit) {
			m_LeftWorldBtn.OnClick += LeftWorldBtnUI;
			m_RightWorldBtn.OnClick += RightWorldBtnUI;
			
			m_NormalStageBtn.OnClick += NormalStageBtnUI;
			m_EliteStageBtn.OnClick += EliteStageBtnUI;
			m_TribeBtn.OnClick += TribeBtnUI;
			m_CaptureStageBtn.OnClick += CaptureStageBtnUI;
			
			m_GameGuideBtn.OnClick += GameGuideWindow;
			
			m_QuickSweepBtn.OnClick += QuickSweepBtnUI;
			m_StarAchieveBtn.OnClick += StarAchieveBtnUI;
			
			m_DungeonGaugeButton.OnClick += GaugeDugeonBtnUI;

			m_worldInfoBtn.OnClick += TouchWorldInfoBtn;
			
			GameData.EnterWorldMap = true;
			
			m_bInit = true;
			
			// The first entry must exist before set_CurrentWorldMapUIData, because its setters
			// index the last entry of the list.
			m_WorldMapUIDataList.Add(new WorldUIData(GameData.WorldUIData));
			
			set_CurrentWorldMapUIData();
			
			// Registers these buttons with TutoManager under the given ids so tutorial steps can
			// point at them.
			TutoManager.instance.BtnAdd(29, this.m_StarAchieveBtn.gameObject);
			
			TutoManager.instance.BtnAdd(36, this.m_NormalStageBtn.gameObject);
			TutoManager.instance.BtnAdd(37, this.m_EliteStageBtn.gameObject);
			TutoManager.instance.BtnAdd(44, this.m_DungeonGaugeButton.gameObject);
			make_World(currentWorldMapUIData.dungeonType, currentWorldMapUIData.worldNum);		
			SoundManager.instance.PlayBgm(SoundIndex.BGM_Map);
		} else {
			// A mismatch means the last entry changed since the fields were synced, for example
			// after Recycle_Dismiss popped an entry, so the world is rebuilt from it.
			if(check_SameWorldData() == false) {
				set_CurrentWorldMapUIData();
				remove_World();
				make_World(currentWorldMapUIData.dungeonType, currentWorldMapUIData.worldNum);
			}
			else if(GameData.ResetWorldMapUI) {
				GameData.ResetWorldMapUI = false;
				set_CurrentWorldMapUIData();
				remove_World();
				make_World(currentWorldMapUIData.dungeonType, currentWorldMapUIData.worldNum);
			}
		}
		
		// Outside a tutorial, once the normal stage index reaches 67 and the tutorial flag check
		// passes, this UI is closed and SetMemberMonUI opens instead; SelectStageEvent applies the
		// same rule to stage 67.
		if(!TutoManager.instance.IsPlay) {
			if(UserMain.instance.normalStageIndex >= 67) {
				if(TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST)) {
					UIManager.instance.Dismiss_UI();
					UIManager.instance.addUIMenu(UI_InfoType.SetMemberMonUI);
				}
			}
		}
		
		updateSpDungeonGauge();
		
		// The guide button is shown per dungeon type; when the guide flag was set and the button
		// is visible, the guide opens at once, and the flag is cleared either way.
		m_GameGuideBtn.gameObject.SetActive(UserMain.instance.checkGuideNavigationList(currentWorldMapUIData.dungeonType));
		if(GameData.WorldMapGuideUIOn && m_GameGuideBtn.gameObject.activeSelf) {
			GameGuideWindow();
		}
		
		GameData.WorldMapGuideUIOn = false;
		
		GuildManager.instance.check_CaptureRankReset();//길드 뽑기 리셋
		// Shared local offset for the event icons placed on the normal, elite and capture tab
		// buttons.
		Vector3 vPos = new Vector3(0, 23f, -1f);
		EventManager.instance.set_SysOpEventDicImgIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.GENERAL_DGN_REWARD}, dic_evtIconObj, this.m_NormalStageBtn.transform, vPos, tk2dBaseSprite.Anchor.MiddleCenter, 1f); 
		EventManager.instance.set_SysOpEventDicImgIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.ELITE_DGN_REWARD, Con_Nomal_Idx.ELITE_RDCHO}, dic_evtIconObj, this.m_EliteStageBtn.transform, vPos, tk2dBaseSprite.Anchor.MiddleCenter, 1f); 
		EventManager.instance.set_SysOpEventDicImgIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.GUILDOCPT_DGN_REWARD}, dic_evtIconObj, this.m_CaptureStageBtn.transform, vPos, tk2dBaseSprite.Anchor.MiddleCenter, 1f); 
	}
	/// <summary>
	/// Passes the icon already stored for this index, or null, to EventManager and stores whatever
	/// it returns under the same key.
	/// </summary>
	void set_EventIconLst(Con_Nomal_Idx _idx, Transform _parent)
	{
		dic_evtIconObj[_idx] = EventManager.instance.set_SysOpEventIcon(_idx,  dic_evtIconObj.ContainsKey(_idx) ? dic_evtIconObj[_idx] : null, _parent, new Vector3(26, 14, -1f));
	}
	
	/// <summary>
	/// Returns false at the first field that differs from the current entry, and true only when all
	/// eight match.
	/// </summary>
	private bool check_SameWorldData() {
		if(dungeonType != currentWorldMapUIData.dungeonType) { return false; }
		if(worldNum != currentWorldMapUIData.worldNum) { return false; }
		if(openType != currentWorldMapUIData.worldOpenType) { return false; }
		if(markStage != currentWorldMapUIData.markStage) { return false; }
		if(this.lastEliteWorldNum != currentWorldMapUIData.lastEliteWorldNum) { return false; }
		if(this.lastNormalWorldNum != currentWorldMapUIData.lastNormalWorldNum) { return false; }
		if(this.lastCaptureWorldNum != currentWorldMapUIData.lastCaptureWorldNum) { return false; }
		if(this.lastTribeWorldNum != currentWorldMapUIData.lastTribeWorldNum) { return false; }
		
		return true;
	}
	
	/// <summary>
	/// The prefab path is built from the StatInfoText[7] format with a prefix and the world number,
	/// then the instance is parented here at local zero. m_WorldObj is assigned before
	/// set_SelectIcon runs, because that step reads the stage objects of the new world.
	/// SelectStageEvent is handed to the world as the stage tap callback.
	/// </summary>
	private void make_World(DungeonType _dungeonType, int _worldNum) {
		GameObject WorldObj = Instantiate(Resources.Load ((string.Format(TextData.StatInfoText[7], "UI_RH/WorldMapUI/WorldObj_", _worldNum)))) as GameObject;
		m_WorldObj = WorldObj.GetComponent<WorldObj>();
		
		WorldObj.transform.parent = this.transform;
		WorldObj.transform.localPosition = Vector3.zero;
		
		WorldObj _worldObj = WorldObj.GetComponent<WorldObj>();
		_worldObj.set_WorldObj (_dungeonType, _worldNum, SelectStageEvent);
		
		set_WorldTitleUI(_dungeonType, _worldNum);
		set_WorldTypeUI(_dungeonType);
		set_WorldArrow(_dungeonType, _worldNum);
		set_SelectIcon(_dungeonType, _worldNum);
		set_StarAchieve();
		set_CaptureGuild();
        RefreshStageTip(_dungeonType, _worldNum);


    }

	
	/// <summary>
	/// Leaves the previous title in place when no table row exists for this type and world.
	/// </summary>
	private void set_WorldTitleUI (DungeonType _dungeonType, int _worldNum) {
		WorldTableData Data = TableDataManager.instance.get_WorldTableData (_dungeonType, _worldNum);
		if(Data!=null) {
			m_TitleNameText.text = Data.worldName;
		}
	}
	
	/// <summary>
	/// Branches on the dungeonType field, not the parameter, so callers set the field before
	/// building the world, as the tab handlers do. Each branch highlights its own tab, sets the
	/// arrow icon style and places the event icons for that type.
	/// </summary>
	private void set_WorldTypeUI (DungeonType _dungeonType) {
		if(dungeonType == DungeonType.Normal) {
			m_NormalStageBtnImg.SetSprite(TextData.CommonButton_nOn);
			m_EliteStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			m_CaptureStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			m_TribeStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			
			m_LeftWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 31));
			m_RightWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 31));
			
			EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.GENERAL_DGN_REWARD}, dic_evtIconObj, this.transform, new Vector3(19f, -133f, -5f), tk2dBaseSprite.Anchor.UpperLeft, 1f);
		}
		else if(dungeonType == DungeonType.Elite) {
			m_NormalStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_EliteStageBtnImg.SetSprite(TextData.CommonButton_eOn);
			m_CaptureStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			m_TribeStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			
			m_LeftWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));
			m_RightWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));
			
			EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.ELITE_DGN_REWARD, Con_Nomal_Idx.ELITE_RDCHO}, dic_evtIconObj, this.transform, new Vector3(19f, -133f, -5f), tk2dBaseSprite.Anchor.UpperLeft, 1f);
		}
		else if (dungeonType == DungeonType.TribeDungeon) {
			m_NormalStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_EliteStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_CaptureStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_TribeStageBtnImg.SetSprite(TextData.CommonButton_eOn);
			
			m_LeftWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));
			m_RightWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));

			EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[1], dic_evtIconObj, this.transform, new Vector3(19f, -133f, -5f), tk2dBaseSprite.Anchor.UpperLeft, 1f);
		}
		else if (dungeonType == DungeonType.CaptureDungeon) {
			m_NormalStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_EliteStageBtnImg.SetSprite(TextData.CommonButton_eOff);
			m_CaptureStageBtnImg.SetSprite(TextData.CommonButton_eOn);
			m_TribeStageBtnImg.SetSprite(TextData.CommonButton_nOff);
			
			m_LeftWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));
			m_RightWorldBtnImg.SetSprite 	(TextData.getSpriteName(TextData.CommonIcon, 32));

			EventManager.instance.set_SysOpEventDicIcon(new Con_Nomal_Idx[]{Con_Nomal_Idx.GUILDOCPT_DGN_REWARD}, dic_evtIconObj, this.transform, new Vector3(19f, -133f, -5f), tk2dBaseSprite.Anchor.UpperLeft, 1f);
		}
	}
	
	/// <summary>
	/// The left arrow shows from world 2 up and the right arrow below the maximum, which is
	/// separate for the tribe dungeon. For example, world 1 hides the left arrow, and a world equal
	/// to MAX_WORLDNUM hides the right one.
	/// </summary>
	private void set_WorldArrow (DungeonType _dungeonType, int _worldNum) {
		m_LeftWorldBtn.gameObject.SetActive((_worldNum > 1)? true : false);
		int MaxWorld = DefineClass.MAX_WORLDNUM;
		if(_dungeonType == DungeonType.TribeDungeon) {
			MaxWorld = DefineClass.MAX_TRIBEWORLDNUM;
		}
		
		m_RightWorldBtn.gameObject.SetActive((_worldNum < MaxWorld)? true : false);
	}
	
	
	/// <summary>
	/// With the Scenario open type, no mark stage, or a mark stage in another dungeon, the marker
	/// goes to the player's next stage. If none of those apply and _worldNum equals the current
	/// entry's world, it goes to the mark stage; otherwise the marker is left as it was. It is
	/// hidden whenever a tutorial is playing.
	/// </summary>
	private void set_SelectIcon(DungeonType _dungeonType, int _worldNum) {
		if(currentWorldMapUIData.worldOpenType == WorldOpenType.Scenario) {
			set_LastScenarioSelectIcon(_dungeonType, _worldNum);
		}
		else if(markStage == null) {
			set_LastScenarioSelectIcon(_dungeonType, _worldNum);
		}
		else if(_dungeonType != currentWorldMapUIData.markStage.dungeonType) {
			set_LastScenarioSelectIcon(_dungeonType, _worldNum);
		}
		else if(_worldNum == currentWorldMapUIData.worldNum) {
			set_MarkStageSelectIcon(_dungeonType, _worldNum);
		}
		
		if(TutoManager.instance.IsPlay) {
			m_WorldMapSelectObj.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The marker is shown only when the player's next stage is in this world and has a table row.
	/// stageNum is 1-based, so stage 5 uses aStageObj[4].
	/// </summary>
	private void set_LastScenarioSelectIcon(DungeonType _dungeonType, int _worldNum) {
		StageData NextStage = UserMain.instance.get_NowStage(_dungeonType);
		
		if(_worldNum == NextStage.worldNum) {
			if(TableDataManager.instance.get_StageTableData (NextStage.stageIndex) == null) {
				m_WorldMapSelectObj.gameObject.SetActive(false);
				return;
			}
			m_WorldMapSelectObj.gameObject.SetActive(true);
			m_WorldMapSelectObj.set_SelectImg ( m_WorldObj.aStageObj[NextStage.stageNum-1].transform, _dungeonType, TableDataManager.instance.get_StageTableData (NextStage.stageIndex).stageType);
		}
		else {
			m_WorldMapSelectObj.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the marker on the mark stage only when it is in the same dungeon type and world being
	/// shown; in every other case the marker is hidden.
	/// </summary>
	private void set_MarkStageSelectIcon(DungeonType _dungeonType, int _worldNum) {
		if(markStage == null) {
			m_WorldMapSelectObj.gameObject.SetActive(false);
			return;
		}
		
		if(markStage.dungeonType != _dungeonType) {
			m_WorldMapSelectObj.gameObject.SetActive(false);
			return;
		}
		
		if(markStage.worldNum == _worldNum) {
			m_WorldMapSelectObj.gameObject.SetActive(true);
			m_WorldMapSelectObj.set_SelectImg ( m_WorldObj.aStageObj[markStage.stageNum-1].transform, _dungeonType, TableDataManager.instance.get_StageTableData (markStage.stageIndex).stageType);
		}
		else {
			m_WorldMapSelectObj.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Calls Release on the world object before destroying its GameObject; it does nothing when no
	/// world has been built yet.
	/// </summary>
	private void remove_World() {
		if(m_WorldObj != null) {
			m_WorldObj.Release();
			GameObject.Destroy(m_WorldObj.gameObject);
		}
	}

	/// <summary>
	/// Enabling resets the rotation and adds an ObjShake to the button and shows the effect.
	/// Disabling removes the shake and resets the rotation again, so the button is not left tilted
	/// mid-shake.
	/// </summary>
	private void set_AchieveAni(bool _bAni) {
		if(m_bAchieveAni == _bAni) {
			return ;
		}

		m_bAchieveAni = _bAni;
		
		if(m_bAchieveAni) {
			m_StarAchieveBtn.gameObject.transform.localRotation = Quaternion.identity;
			ObjShake _ObjShake = m_StarAchieveBtn.gameObject.AddComponent<ObjShake>();
			_ObjShake.set_Shake (15f, 3, 1f, 0.5f);
			
			m_AchieveEffectObj.SetActive(true);
		}
		else {
			GameObject.Destroy(m_StarAchieveBtn.gameObject.GetComponent<ObjShake>());
			m_StarAchieveBtn.gameObject.transform.localRotation = Quaternion.identity;
			m_AchieveEffectObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Also destroys the built world when the popup goes back.
	/// </summary>
	public override void backPopUp () {
		base.backPopUp ();
		
		remove_World();
	}
	
	/// <summary>
	/// Returns true when any achievement row whose required count is reached still has its reward
	/// bit clear in rwdIndex. For example, smallNum 2 gives mask 4, and rwdIndex 3 has only bits 0
	/// and 1 set, so 4 &amp; 3 is 0 and the reward counts as unclaimed. With no user achievement
	/// data it returns false.
	/// </summary>
	private bool check_GetAchieve() {
		List<AchieveTableData> cTable = TableDataManager.instance.get_AchieveTableData(dungeonType, worldNum);
		AchieveData cAchieveData = UserMain.instance.get_AchieveData (UserMain.get_DungeonTypeToAchieveType(dungeonType), worldNum);
		if(cAchieveData == null) {
			return false;
		}
		
		for(int i = 0; i < cTable.Count; i ++) {
			if(cTable[i].achieveCnt <= cAchieveData.achieveCnt) {
				int Temp = 1 << cTable[i].smallNum;
				if((Temp & cAchieveData.rwdIndex) == 0) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Needs the special dungeon flag and a full gauge (100 or more). The story stage for the
	/// player's level then goes through SelectStageEvent, so the same entry checks apply; otherwise
	/// an alert is shown.
	/// </summary>
	private void GaugeDugeonBtnUI()
	{
		if(UserMain.instance.SpDungeonFlag && UserMain.instance.SpDungeonGauge >= 100)
		{
			StageTableData stageTable = TableDataManager.instance.get_SpStageTableData(DungeonType.Sp, SpDungeonType.SpStory, UserMain.instance.playerLv);

			if(stageTable != null)
			{
				SelectStageEvent(stageTable.stageIndex, DungeonType.Sp);
			}
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[61]);
		}
	}

	
	/// <summary>
	/// Looks up the capturing guild for the current world; the label is hidden when there is none.
	/// </summary>
	private void set_CaptureGuild()
	{
		m_CaptureGuildData = GuildManager.instance.get_CaptureGuild(worldNum);
		m_CaptureGuildObj.SetActive(m_CaptureGuildData == null ? false : true);
		if(m_CaptureGuildData != null) {
			m_CaptureGuildName.text = m_CaptureGuildData.captureGuildName;
		}
	}
	
	/// <summary>
	/// Stores the current type and world in GameData before querying the cleared star count and the
	/// maximum, which fill the StatInfoText[11] format, then updates the button shake.
	/// </summary>
	private void set_StarAchieve() {
		GameData.AchieveDungeonType = dungeonType;
		GameData.AchieveWorldNum = worldNum;
		int cnt = UserMain.instance.get_ClearWorldStarAchieveCount(GameData.AchieveDungeonType, GameData.AchieveWorldNum);
		int maxCnt = TableDataManager.instance.get_MaxClearWorldStar(GameData.AchieveDungeonType, GameData.AchieveWorldNum);
		m_StarAchieveCountText.text = string.Format(TextData.StatInfoText[11], cnt, maxCnt);
		
		if(check_GetAchieve()) {
			set_AchieveAni(true);
		}
		else {
			set_AchieveAni(false);
		}
	}
	
	/// <summary>
	/// Opens the star achievement popup with empty notice data; no world is passed here, only the
	/// GameData fields set in set_StarAchieve.
	/// </summary>
	private void StarAchieveBtnUI() {
		PopupData Data = new PopupData(PopupType.Notice, string.Empty);
		PopUpManager.instance.addPopDialog(PopUpUI.ClearStarAchievePopUp, Data);
	}
	
	
	
	
	/// <summary>
	/// The old world is destroyed before worldNum changes; the left arrow is hidden at world 1, so
	/// this is only reachable from world 2 up.
	/// </summary>
	private void LeftWorldBtnUI() {
		remove_World();
		worldNum --;
		make_World(dungeonType, worldNum);
	}
	
	private void RightWorldBtnUI() {
		// Builds the table key for the next world: the type value is shifted left by 12 and the
		// world number by 6. For a type value of 1 and world 3, that gives 4096 + (4 << 6) = 4352.
		int Idx = ((int)dungeonType<<12) +((worldNum+1)<<6);
		int enterLevel = TableDataManager.instance.get_WorldTableData(Idx).enterLevel;
		
		remove_World();
		worldNum ++;
		make_World(dungeonType, worldNum);
	}
	
	/// <summary>
	/// The tab handlers share one pattern: save the current world into the slot for the current
	/// type, then load the target type's remembered world, or the player's current stage world when
	/// the slot is 0. For example, on Elite world 4, tapping Normal with an empty normal slot and
	/// the player's normal stage in world 7 stores 4 as the elite world and shows world 7.
	/// </summary>
	private void NormalStageBtnUI() {
		if(dungeonType == DungeonType.Normal) {
			return ;
		}
		
		switch(dungeonType) {
		case DungeonType.Normal: 		lastNormalWorldNum = worldNum; 		break;
		case DungeonType.Elite: 		lastEliteWorldNum = worldNum; 		break;
		case DungeonType.TribeDungeon: 		lastTribeWorldNum = worldNum; 		break;
		case DungeonType.CaptureDungeon: 	lastCaptureWorldNum = worldNum; 	break;
		}
		
		// worldNum is set before dungeonType, and both are set before make_World, because
		// set_WorldTypeUI reads the dungeonType field.
		worldNum = lastNormalWorldNum == 0 ? UserMain.instance.get_NowStage(DungeonType.Normal).worldNum : lastNormalWorldNum;
		dungeonType = DungeonType.Normal;
		remove_World();
		make_World(DungeonType.Normal, worldNum);
	}
	
	private void EliteStageBtnUI() {
		if(dungeonType == DungeonType.Elite) {
			return ;
		}		
		
		// Elite worlds stay locked until the check_1WorldClear check passes for Normal; a timed
		// notice is shown instead.
		if(!UserMain.instance.check_1WorldClear(DungeonType.Normal)) {
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[12]);
			return ;
		}
		
		switch(dungeonType) {
		case DungeonType.Normal: 		lastNormalWorldNum = worldNum; 		break;
		case DungeonType.Elite: 		lastEliteWorldNum = worldNum; 		break;
		case DungeonType.TribeDungeon: 		lastTribeWorldNum = worldNum; 		break;
		case DungeonType.CaptureDungeon: 	lastCaptureWorldNum = worldNum; 	break;
		}
		
		worldNum = lastEliteWorldNum == 0 ? UserMain.instance.get_NowStage(DungeonType.Elite).worldNum : lastEliteWorldNum;
		dungeonType = DungeonType.Elite;
		remove_World();
		make_World(DungeonType.Elite, worldNum);
	}

	private void TribeBtnUI() {
		if(dungeonType == DungeonType.TribeDungeon) {
			return ;
		}		
		
		// The tribe dungeon requires the same check for Elite, and the notice combines two stage
		// texts.
		if(!UserMain.instance.check_1WorldClear(DungeonType.Elite)) {
			PopUpManager.instance.addTimePopDialog(TextData.FormatText(TextData.StatInfoText[0], TextData.StageUIText[6], TextData.StageUIText[12]));
			return ;
		}
		
		switch(dungeonType) {
		case DungeonType.Normal: 		lastNormalWorldNum = worldNum; 		break;
		case DungeonType.Elite: 		lastEliteWorldNum = worldNum; 		break;
		case DungeonType.TribeDungeon: 		lastTribeWorldNum = worldNum; 		break;
		case DungeonType.CaptureDungeon: 	lastCaptureWorldNum = worldNum; 	break;
		}
		
		worldNum = lastTribeWorldNum == 0 ? UserMain.instance.get_NowStage(DungeonType.TribeDungeon).worldNum : lastTribeWorldNum;
		dungeonType = DungeonType.TribeDungeon;
		remove_World();
		make_World(DungeonType.TribeDungeon, worldNum);
	}
	
	private void CaptureStageBtnUI()
	{
		if(dungeonType == DungeonType.CaptureDungeon) {
			return ;
		}				
		
		// The capture dungeon needs both a guild index and loaded guild data, in addition to the
		// Normal world check.
		if(UserMain.instance.GuildIdx == 0 ||GuildManager.instance.myGuildData ==null) {
			PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[115]);
			return ;
		}
		
		if(!UserMain.instance.check_1WorldClear(DungeonType.Normal)) {
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[12]);
			return ;
		}
		switch(dungeonType) {
		case DungeonType.Normal: 		lastNormalWorldNum = worldNum; 		break;
		case DungeonType.Elite: 		lastEliteWorldNum = worldNum; 		break;
		case DungeonType.TribeDungeon: 		lastTribeWorldNum = worldNum; 		break;
		case DungeonType.CaptureDungeon: 	lastCaptureWorldNum = worldNum; 	break;
		}
		
		worldNum = lastCaptureWorldNum == 0 ? UserMain.instance.get_NowStage(DungeonType.CaptureDungeon).worldNum : lastCaptureWorldNum;
		dungeonType = DungeonType.CaptureDungeon;
		remove_World();
		make_World(DungeonType.CaptureDungeon, worldNum);

	}
	
	/// <summary>
	/// Called when a stage on the world is tapped and by the gauge button. It runs check_PreEnter,
	/// the user stage check, the tutorial hooks and the level check, in that order, and aborts at
	/// the first failure. Only then does it set GameData.SelectStage and open the capture, elite or
	/// normal stage info UI.
	/// </summary>
	public void SelectStageEvent(int _stageIndex, DungeonType _dungeonType) {
		if(!check_PreEnter(_stageIndex)) {
			return ;
		}
		
		if(!UserMain.instance.check_EnterStage(new StageData(_stageIndex))) {
			return ;
		}
		
		// For normal stages outside a tutorial, stage 67 with the tutorial flag set redirects to
		// SetMemberMonUI. Any stage except 65 may start the tutorial tied to the previous index,
		// and entry stops if one begins. Stage 67 without the flag continues on.
		if(TutoManager.instance.IsPlay == false) {
			if(_dungeonType == DungeonType.Normal) {
				if(_stageIndex == 67) {
					if(TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST)) {
						UIManager.instance.Dismiss_UI();
						UIManager.instance.addUIMenu(UI_InfoType.SetMemberMonUI);
						return;
					}
				}
				else if(_stageIndex != 65) {
					TutoManager.instance.Check_TutoStart(_stageIndex-1);
					if(TutoManager.instance.IsPlay) {
						return;
					}
				}
			}
		}
		
		if(check_EnterLevel(_stageIndex)) {
			GameData.SelRequestData = null;
			GameData.SelectStage = new StageData(_stageIndex);
			if(_dungeonType == DungeonType.CaptureDungeon) {
				UIManager.instance.addUIMenu(UI_InfoType.UI_CaptureStgInfo);
			}
			else
				UIManager.instance.addUIMenu(((_dungeonType == DungeonType.Elite || _dungeonType == DungeonType.TribeDungeon || _dungeonType == DungeonType.CaptureDungeon) ? UI_InfoType.UI_EliteStgInfo : UI_InfoType.UI_StageInfo));
		}
	}
	
	/// <summary>
	/// Only elite, tribe and capture stages are checked. The player's progress index for that type
	/// is decoded, moved to the next boss stage via the Normal type, and converted back to the
	/// target type. If the tapped stage is that boss, the level check must pass. Progress in world
	/// 0, or a failing check_1WorldClear for Normal, lets the stage through.
	/// </summary>
	private bool check_PreEnter(int _stageIndex) {
		StageData NowStageData = new StageData(_stageIndex);
		DungeonType _dungeonType = NowStageData.dungeonType;
		if( _dungeonType == DungeonType.Elite || _dungeonType == DungeonType.TribeDungeon || _dungeonType == DungeonType.CaptureDungeon) {
			int UserIndex = 0;
			switch(NowStageData.dungeonType) {
			case DungeonType.Elite: 	UserIndex = UserMain.instance.eliteStageIndex; 		break;
			case DungeonType.TribeDungeon: 	UserIndex = UserMain.instance.tribeStageIndex; 		break;
			case DungeonType.CaptureDungeon: UserIndex = UserMain.instance.captureStageIndex; 	break;
			}
			StageData UserStageData = new StageData(UserIndex);
			if(UserMain.instance.check_1WorldClear(DungeonType.Normal)) {
				if(UserStageData.worldNum == 0) {
					return true;
				}
				UserStageData = new StageData(DungeonType.Normal, UserStageData.worldNum, UserStageData.stageNum);
				UserStageData = TableDataManager.instance.get_NextBossStage(UserStageData);
				UserStageData = new StageData(NowStageData.dungeonType, UserStageData.worldNum, UserStageData.stageNum);
				if(UserStageData.stageIndex == _stageIndex) {
					if(!check_EnterLevel(_stageIndex)) {
						return false ;
					}
				}
			}
			else {
				return true;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Reads the world's entry level; a player level below it shows a notice with that level and
	/// fails. For elite, tribe and capture stages, a world beyond the player's maximum for that
	/// dungeon fails as well (tribe uses the tribe maximum, the others the elite maximum). For
	/// example, level 20 against entry level 25 fails.
	/// </summary>
	private bool check_EnterLevel(int _stageIndex) {
		StageData checkData = new StageData (_stageIndex);
		int enterLevel = TableDataManager.instance.get_WorldTableData(checkData.worldIndex).enterLevel;
		// This local shadows the worldNum property, so the property and the current entry are not
		// touched here.
		int worldNum = checkData.worldNum;
		
		if(enterLevel > UserMain.instance.playerLv) {
			PopUpManager.instance.addTimePopDialog (string.Format(TextData.StageUIText[13], enterLevel));
			return false;
		} else {
			if(checkData.dungeonType == DungeonType.Elite || checkData.dungeonType == DungeonType.TribeDungeon || checkData.dungeonType == DungeonType.CaptureDungeon) {
				if(worldNum > (checkData.dungeonType == DungeonType.TribeDungeon ? UserMain.instance.get_MaxTribeWorldNum() : UserMain.instance.get_MaxEliteWorldNum())) {
					PopUpManager.instance.addTimePopDialog (TextData.FormatText(TextData.StageUIText[65], worldNum, checkData.dungeonType == DungeonType.TribeDungeon ? TextData.StageUIText[6] : TextData.StageUIText[5]));
					return false ;
				}
			}
		}		
		return true;
	}
	
	/// <summary>
	/// Only shows the marker; its position is not changed.
	/// </summary>
	public void Chueck_ArrowView() {
		m_WorldMapSelectObj.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The gauge runs from 0 to 100 and is scaled to 0 to 1 for the progress bar. The key marker's
	/// x is -202 + 404 * value, so 0 gives -202, 50 gives 0 and 100 gives 202. The goal sprite and
	/// the open effect change once the gauge reaches 100.
	/// </summary>
	private	void updateSpDungeonGauge()
	{
		m_SpDungeonObjs.SetActive(UserMain.instance.SpDungeonFlag);
		
		if(UserMain.instance.SpDungeonFlag)
		{
			int currentGauge = UserMain.instance.SpDungeonGauge;
			
			StageTableData stageTable = TableDataManager.instance.get_SpStageTableData(DungeonType.Sp, SpDungeonType.SpStory, UserMain.instance.playerLv);
			m_SpGaugeInfoText.text = string.Format(TextData.StatInfoText[0], stageTable.stageName, string.Format(TextData.StageUIText[29], currentGauge));

			m_DungeonGauge.Value = (UserMain.instance.SpDungeonGauge * 0.01f);

			int nGaugeIconIdx = UserMain.instance.SpDungeonGauge >= 100 ? 35 : 34;
			m_DungeonGaugeGoal.SetSprite(TextData.getSpriteName(TextData.CommonIcon, nGaugeIconIdx));
			m_DungeonGaugeKeyTrans.localPosition = new Vector3(-202 + (404 *m_DungeonGauge.Value), 0, -1f);

			if(UserMain.instance.SpDungeonGauge >= 100) {
				// The effect is created only while none exists, so repeated refreshes at a full
				// gauge keep a single instance.
				if(m_spDungeonOnEff == null) {
					m_spDungeonOnEff = Instantiate(Resources.Load(TextData.UIEffectPath("Sp_DungeonOpen"))) as GameObject;
					m_spDungeonOnEff.transform.parent = m_DungeonGaugeGoal.transform;
					m_spDungeonOnEff.transform.localPosition = new Vector3(0, -5, 2f);
				}
			}
			else {
				if(m_spDungeonOnEff != null) {
					Destroy(m_spDungeonOnEff);
				}
			}
		}
	}
	
	private void GameGuideWindow() {
		UIManager.instance.addUIMenu(UI_InfoType.GameGuideUI);
	}
	
	private void QuickSweepBtnUI() {
		UIManager.instance.addUIMenu(UI_InfoType.QuickSweepUI);
	}

	private void TouchWorldInfoBtn() {
		// Always reads the Normal world table for the current entry's world, whatever the dungeon
		// type being shown.
		WorldTableData cTable = TableDataManager.instance.get_WorldTableData(DungeonType.Normal, currentWorldMapUIData.worldNum);
		PopupData Data = new PopupData(PopupType.Notice, cTable.worldName, TextData.get_worldStory(currentWorldMapUIData.worldNum));
		PopUpManager.instance.addPopDialog(PopUpUI.WorldStoryPopUp, Data);
	}

    /// <summary>
    /// The tip is hidden by default and shown only for Normal worlds 13 and 14, each with its own
    /// text and position; the check uses the dungeonType field rather than the parameter.
    /// </summary>
    private void RefreshStageTip(DungeonType _dungeonType, int _worldNum)
    {
        WorldTipObj.gameObject.SetActive(false);
        //월드맵 팁
        if (dungeonType == DungeonType.Normal)
        {
            if (_worldNum == 13 || _worldNum == 14)
            {
                WorldTipObj.gameObject.SetActive(true);
                if (_worldNum == 13)
                {
                    TxtWorldTip.text = TextData.NewTipText[0];
                    WorldTipObj.localPosition = new Vector3(-492f, -154f, -10f);
                }
                else if (_worldNum == 14)
                {
                    TxtWorldTip.text = TextData.NewTipText[1];
                    WorldTipObj.localPosition = new Vector3(74.5f, 49f, -10f);
                }
            }
        }
    }
}
