/*
 * Level-select popup for one dungeon world. BringIn reads the chosen dungeon type and world from
 * GameData, shows the world info and remaining enter count, and rebuilds one button per existing
 * level. Stage codes are packed from type, world and level the same way for building buttons and
 * for entering a level. Clicking a level checks player level and enter count before opening the
 * stage info screen. The reset button spends a reset ticket after confirmation, and the server
 * reply updates points and enter counts before the texts are redrawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon_SelectLevel : UIBase {
	private DungeonType		m_Type;
	private int				m_nWorld;

	public Transform 	m_LevelBtnTrans;
	private int 		m_nEnterCount;

	public TextMesh 	m_EnterCountText;
	public tk2dUIItem  	m_ResetBtn;
	public tk2dSprite	m_RsTkIcon;
	public TextMesh		m_RsTkCnt;
	public TextLabel	m_InfoText;
	public TextMesh		m_SelectLevelText;
	public	tk2dSprite m_TimeTitleTextImg;	

	public tk2dUIItem	m_Btn_Out;
	public tk2dUIItem	m_OutPosBtn;
	public tk2dUIItem	m_OutMaskBtnL;
	public tk2dUIItem	m_OutMaskBtnR;

	public tk2dUIScrollableArea m_ScrollArea;

	private List<SelectLevelBtn> 	m_SelectLevelBtnList = new List<SelectLevelBtn>();
	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	/// <summary>
	/// Horizontal spacing between level buttons. It is also the content length each button adds to
	/// the scroll area.
	/// </summary>
	private int GAP_X = 206;

	Vector3 listItemPos = Vector3.zero;

	void Start ()
	{
		// Handlers are added in Start, which runs once, so reopening the popup does not subscribe
		// them twice.
		m_ResetBtn.OnClick += ResetEnterCount;
		m_Btn_Out.OnClick += OutEvent;
		m_OutPosBtn.OnClick += OutEvent;
		m_OutMaskBtnL.OnClick += OutEvent;
		m_OutMaskBtnR.OnClick += OutEvent;

	}

	public override void BringIn()
	{
		base.BringIn();

		transform.localPosition = new Vector3(0, 0, -1200);
		
		// set_DungeonData must run first, because reset_EnterCountText and reset_Scroll both read
		// the m_Type and m_nWorld values it sets.
		set_DungeonData();
		reset_EnterCountText();

		// The level buttons are rebuilt on each open; reset_Scroll destroys the old button objects
		// before clearing the list.
		reset_Scroll();

		m_bInit = true;
	}

	Vector3 get_ListItemPos(int _index)
	{	
		// The left edge of the visible area plus half a gap gives the first button's centre, and
		// each index adds GAP_X. GAP_X/2 is integer division (103). With a visible length of 600,
		// index 1 sits at -300 + 103 + 206 = 9.
		listItemPos.x = -m_ScrollArea.VisibleAreaLength/2f + GAP_X/2 + _index * GAP_X;
		return listItemPos;
	}

	private void reset_Scroll()
	{
		int nLevelMax = 0;
		for (int i = 0; i < m_SelectLevelBtnList.Count; i++)
			Destroy(m_SelectLevelBtnList[i].gameObject);
		m_SelectLevelBtnList.Clear();

		int nStageCode = 0;
		int nSelectLevel = 0;
		// There are at most 8 levels. The loop stops at the first stage code with no stage table
		// row, so only consecutive existing levels get buttons.
		for (int n = 0; n < 8; n++)
		{
			nLevelMax = n + 1;
			// + binds tighter than <<, so this is (type << 12) + (((world << 3) + level) << 6) +
			// 1. For example, world 2, level 3 gives 19 << 6 = 1216, plus the type part, plus 1.
			nStageCode = ((int)m_Type << 12) + ((m_nWorld << 3) + nLevelMax << 6) + 1;
			if(TableDataManager.instance.get_StageTableData(nStageCode) == null)
				break;

			GameObject btnObject = Instantiate(Resources.Load("UI_RH/ListItem/SelectLevelListItem")) as GameObject;
			btnObject.transform.parent = m_LevelBtnTrans;

			btnObject.transform.localPosition = get_ListItemPos(n);
			
			SelectLevelBtn btn = btnObject.GetComponent<SelectLevelBtn>();
			m_SelectLevelBtnList.Add(btn);
			btn.set_Init(n, new Delegate_Int(click_Del));
			
			// Levels go in ascending order, so nSelectLevel ends as the highest level with at
			// least one star, or 0 if no level has one.
			if(UserMain.instance.get_StageStarNum(nStageCode) > 0)
			{
				nSelectLevel = n;
			}
			
			StageData pStage = new StageData(nStageCode);
			WorldTableData pWorld = TableDataManager.instance.get_WorldTableData(pStage.worldIndex);
			btn.m_LevelText.text = TextData.FormatText(TextData.StatInfoText[16], pWorld.enterLevel);
		}

		float fSizePerIndex = (GAP_X / 2f);
		float fSizeHalf = m_ScrollArea.VisibleAreaLength / 2f;
		m_ScrollArea.ContentLength = GAP_X * m_SelectLevelBtnList.Count;
		float fScrollMax = m_ScrollArea.ContentLength - m_ScrollArea.VisibleAreaLength;
		// Scrolls so the selected button's centre sits mid-view. For example, 8 buttons (content
		// 1648), visible length 600 and nSelectLevel 5 give (1030 + 103 - 300) / 1048 ≈ 0.79.
		m_ScrollArea.Value = ((nSelectLevel * GAP_X) + fSizePerIndex - fSizeHalf) / fScrollMax;
	}
	
	private void click_Del(int _index)
	{

		int nLevelMax = _index + 1;
		int nStageCode = ((int)m_Type << 12) + ((m_nWorld << 3) + nLevelMax << 6) + 1;
		StageData pStage = new StageData(nStageCode);
		WorldTableData pWorld = TableDataManager.instance.get_WorldTableData(pStage.worldIndex);


	// Entry is refused with a notice if the world's enter level is above the player's level, or if
	// no enter count is left (m_nEnterCount comes from reset_EnterCountText).
	if (pWorld.enterLevel > UserMain.instance.playerLv)
	{
		PopUpManager.instance.addTimePopDialog(string.Format(TextData.StageUIText[13], pWorld.enterLevel));
		return;
	}

	if (m_nEnterCount <= 0)
	{
		PopUpManager.instance.addTimePopDialog(string.Format(TextData.StageUIText[26]));
		return;
	}

	UIManager.instance.hide_TopUI(true);
	UIManager.instance.Dismiss_UI();

	GameData.SelRequestData = null;
	GameData.SelectStage = new StageData(nStageCode);

	UI_InfoType uiType = UI_InfoType.NormalStageInfoEnter;
	// Elite, Daily, Equip and TimeTower stages all open the elite info screen; any other type
	// keeps the normal info screen.
	switch (GameData.SelectStage.dungeonType)
	{
		case DungeonType.Elite:	uiType = UI_InfoType.EliteStageInfoEnter; break;
		case DungeonType.Daily:	uiType = UI_InfoType.EliteStageInfoEnter; break;
		case DungeonType.Equip:	uiType = UI_InfoType.EliteStageInfoEnter; break;
		case DungeonType.TimeTower:	uiType = UI_InfoType.EliteStageInfoEnter; break;
	}
	
	UIManager.instance.addUIMenu(uiType);
}	
	
	public override void refreshValue()
	{
		base.refreshValue();
		set_DungeonData();
		reset_EnterCountText();
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
	}

	public override void Save_UI()
	{
		List<int> indexlist = new List<int>();
		indexlist.Add((int)GameData.SelectedDungeonType);
		indexlist.Add(GameData.SelectedDungeonDetailType);
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, indexlist, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	
	public override void Load_UI()
	{
		GameData.SelectedDungeonType = (DungeonType)m_SaveFormData.IndexList[0];
		GameData.SelectedDungeonDetailType = m_SaveFormData.IndexList[1];
	}
	
	public void set_DungeonData()
	{
		m_Type = GameData.SelectedDungeonType;
		m_nWorld = GameData.SelectedDungeonDetailType;
		
		m_SelectLevelText.text = TextData.StageUIText[49];
		
		int nCode = ((int)m_Type << 12) + ((m_nWorld << 3) + 1 << 6) + 1;
		StageData pStage = new StageData(nCode);

		m_InfoText.text = TableDataManager.instance.get_WorldTableData(pStage.worldIndex).worldInfo;

		// The title sprite index is the world number added to a base that differs per dungeon
		// type; other types leave the sprite unchanged.
		switch(m_Type)
		{
		case DungeonType.Daily:			m_TimeTitleTextImg.SetSprite(string.Format(TextData.ImageText, 61+m_nWorld));			break;
		case DungeonType.Equip:			m_TimeTitleTextImg.SetSprite(string.Format(TextData.ImageText, 64+m_nWorld));			break;
		case DungeonType.TimeTower:		m_TimeTitleTextImg.SetSprite(string.Format(TextData.ImageText, 55+m_nWorld));			break;
		}

	}
	
	private void reset_EnterCountText()
	{
		// Enter counts are read per world, so the world's first stage (world * 8 + 1) is used only
		// to obtain its worldIndex.
		int nCode = (m_nWorld * 8) + 1;
		StageData pStage = new StageData(m_Type, nCode, 0);
		m_nEnterCount = UserMain.instance.get_DungeonEnterCount(pStage.worldIndex);
		
		m_EnterCountText.text = string.Format(TextData.ElbaText[1], m_nEnterCount);
		
		// Each supported dungeon type has its own reset-ticket money type and event icon; other
		// types keep MoneyType.None.
		MoneyType mType = MoneyType.None;
		if(m_Type == DungeonType.Daily)
		{
			mType = MoneyType.RsWkDgnCnt;
			m_RsTkIcon.SetSprite(TextData.UserPointSpriteName[(int)mType]);
			EventManager.instance.set_SysOpEventDicIcon( Con_Nomal_Idx.WKDGN_ENTERCNT,dic_evtIconObj, this.transform ,new Vector3(10f,-194f,-10f) );
		}
		else if(m_Type == DungeonType.Equip)
		{
			mType = MoneyType.RsEquiDgnCnt;
			m_RsTkIcon.SetSprite(TextData.UserPointSpriteName[(int)mType]);
			EventManager.instance.set_SysOpEventDicIcon( Con_Nomal_Idx.EQPDGN_ENTERCNT,dic_evtIconObj, this.transform ,new Vector3(10f,-194f,-10f) );
		}
		else if(m_Type == DungeonType.TimeTower)
		{
			mType = MoneyType.RsTmTwrCnt;
			m_RsTkIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 117));
			EventManager.instance.set_SysOpEventDicIcon( Con_Nomal_Idx.TIMETOWER_ENTERCNT,dic_evtIconObj, this.transform ,new Vector3(10f,-194f,-10f) );
		}
		m_RsTkCnt.text = UserMain.instance.playerPoint(mType).ToString();
		
		// The reset button shows only while tickets remain, and the count text then moves to x =
		// -100 to make room; with no tickets it returns to x = 0.
		m_ResetBtn.gameObject.SetActive(UserMain.instance.playerPoint(mType) > 0);
		
		Vector3 pVec = m_EnterCountText.transform.localPosition;
		pVec.x = (UserMain.instance.playerPoint(mType) > 0) ? -100 : 0;
		m_EnterCountText.transform.localPosition = pVec;
	}

	private void ResetEnterCount()
	{
		MoneyType mType = MoneyType.None;
		if(m_Type == DungeonType.Daily)
			mType = MoneyType.RsWkDgnCnt;
		else if(m_Type == DungeonType.Equip) 
			mType = MoneyType.RsEquiDgnCnt;
		else if(m_Type == DungeonType.TimeTower) 
			mType = MoneyType.RsTmTwrCnt;
		else
			return; 

		if(UserMain.instance.playerPoint(mType) <= 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[67], true);
			return;
		}
		PopupData popData = new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[68], ResetPopupResult);
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);	
	}
	
	private void ResetPopupResult(PopResult _result, object _param)
	{
		if (_result == PopResult.Yes)
		{
			// (world << 3) << 6 equals world << 9, added to type << 12, with no level or +1 part.
			// For example, world 2 gives 1024 plus the type part.
			int nStageCode = ((int)m_Type << 12) + (m_nWorld << 3 << 6);
			NetManager.instance.Send_ResetDungeonCnt(m_Type, nStageCode, ResetDungeonReceive);
		}
	}

	private void ResetDungeonReceive(Dictionary<string,object> data)
	{
		List<object> list = JsonDecode.toList(JsonKey.Goods, data);
		for(int i = 0; i < list.Count; i++)
		{
			List<object> subList = (List<object>)list[i];
			
			MoneyType type = (MoneyType)System.Convert.ToInt32(subList[0]);
			long cnt = System.Convert.ToInt64(subList[1]);
			
			UserMain.instance.updateSeverPoint(type, cnt);
		}

		// Reset 완료.
		List<object> stageCode = JsonDecode.toList(JsonKey.StgCnt, data);
		// Each StgCnt entry is [stage code, count]. For Equip and Daily, the count is written to
		// every world of that type from world 0 upward, stopping at the first world with no table
		// row or after 64. Other types set the count by the stage code itself.
		for (int n=0; n<stageCode.Count; n++)
		{
			List<object> tmpList = (List<object>)stageCode[n];
			
			int sCode 	= System.Convert.ToInt32(tmpList[0]);
			int sCnt	= System.Convert.ToInt32(tmpList[1]);
			
			StageData pStage = new StageData(sCode);
			if (pStage.dungeonType == DungeonType.Equip
				|| pStage.dungeonType == DungeonType.Daily)
			{
				for (int wNum=0; wNum<64; wNum++)
				{
					int nCode = (wNum * 8) + 1;
					StageData pTmpStage = new StageData(pStage.dungeonType, nCode, 0);
					
					if (TableDataManager.instance.get_WorldTableData(pTmpStage.worldIndex) != null)
					{
						pTmpStage = new StageData(pStage.dungeonType, nCode, 0);
						UserMain.instance.set_DungeonEnterCount(pTmpStage.dungeonType, pTmpStage.worldIndex, sCnt);
					}
					else
					{
						break;
					}
				}
			}
			else if (pStage.dungeonType == DungeonType.TimeTower)
			{
				UserMain.instance.set_DungeonEnterCount(pStage.dungeonType, sCode, sCnt);
			}
			else
			{
				UserMain.instance.set_DungeonEnterCount(pStage.dungeonType, sCode, sCnt);
			}
		}
		
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[69], true);
		// Redraws the enter count and ticket display from the updated data, then updates the
		// lobby's counts for this dungeon type.
		reset_EnterCountText();
		
		UserMain.instance.reset_LobbyDungeonEnterCount(m_Type);	
	}

	/// <summary>
	/// Shared handler for the close button, the outside button and both side mask buttons, all
	/// subscribed in Start.
	/// </summary>
	private void OutEvent()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
		UIManager.instance.refreshMenuControl();
	}
};
