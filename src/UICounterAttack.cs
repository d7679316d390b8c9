/*
 * Counter-attack hub screen. BringIn sets up the bars and music, subscribes the menu,
 * star-achievement and world-info buttons once, and then refreshes star totals and achievement
 * effects. Menu buttons open the stage list, alchemy gacha, challenge tower, colosseum or a
 * coming-soon notice. The tower and colosseum first load their parts and wait for a server reply
 * before their screen opens. Star buttons store the chosen world in GameData and open the
 * achievement popup; refreshValue later updates that world's effect through selectWorldNum.
 */
using UnityEngine;
using System.Collections.Generic;


public class UICounterAttack : UIBase {
	public List<tk2dUIItem> MenuBtns;
	public List<TextReSize> TxtBtnTitle;
	
    /// <summary>
    /// Number of counter-attack worlds. It sizes the star-count arrays, so world numbers 1 to this
    /// value map to indexes 0 to this value minus 1.
    /// </summary>
    int CNT_ATK_WORLD_MAX = 1;
    /// <summary>
    /// World story index of the first counter-attack world; the world-info button's position is
    /// added to it.
    /// </summary>
    int CNT_ATK_WORLD_STORY_START_NUM = 16;

	[Header("[Star Achieve Info]")]
	public List<tk2dUIItem> BtnAcheveList = new List<tk2dUIItem>();
	public List<TextMesh>	TxtGetStartCountList = new List<TextMesh>();
	public List<GameObject>	GetStarComEffList = new List<GameObject>();

	[Header("[World Info Btns]")]
	public List<tk2dUIItem> BtnWorldInfos = new List<tk2dUIItem>();


	private int selectWorldNum = -1;
	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	public override void BringIn()
	{
		base.BringIn();

		transform.localPosition = new Vector3(-2000, 0, -0.9f);

		SoundManager.instance.PlayBgm(SoundIndex.BGM_Battle);
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(false);
		UIManager.instance.m_botUICont.update_ListButton();

		// Button Event /////////////////////////////////////
		if (m_bInit == false) 
		{
			// m_bInit makes the subscriptions run only once, so reopening the screen does not add
			// each handler again.
			m_bInit = true;

			for(int i=0 ; i<MenuBtns.Count ; i++)
				MenuBtns[i].OnClickUIItem += OnClick_Menu;

			// Button titles take CounterAttackUIText entries from index 0 upward, in list order.
			for(int i=0; i<TxtBtnTitle.Count; i++)
				TxtBtnTitle[i].text = TextData.CounterAttackUIText[i];

			for(int i = 0; i < BtnAcheveList.Count; i++)
				BtnAcheveList[i].OnClickUIItem +=OnClick_StarAchieve;

			for(int i = 0 ; i < BtnWorldInfos.Count; i++)
				BtnWorldInfos[i].OnClickUIItem +=OnClick_WorldInfoBtn;

			Con_Nomal_Idx[] temp = {Con_Nomal_Idx.ACM_DRAWITEM_SALE, Con_Nomal_Idx.ACM_DRAWITEM_PER};
			EventManager.instance.set_SysOpEventDicImgIcon( temp,dic_evtIconObj, MenuBtns[1].transform ,new Vector3(0,17f,-10) , tk2dBaseSprite.Anchor.MiddleCenter, 0.8f);
		}

		RefreshGetStarInfo ();
		
		// Battle 에서 들어옴.
		if(ColosseumOfBloodManager.instance.IsBattling == true)
		{
			// When coming back from a colosseum battle, the flag is cleared and the colosseum
			// screen is reopened directly.
			ColosseumOfBloodManager.instance.IsBattling = false;
			OpenColosseum();
		}
		
		ColosseumOfBloodManager.instance.CheckResetChallengerList();
	}
	
	public override void Save_UI()
	{
		base.Save_UI();
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}

	public override void refreshValue ()
	{
		// selectWorldNum is zero-based while worlds are one-based; it stays -1 until a world's star
		// button is pressed, and before that there is no world to refresh.
		if(selectWorldNum < 0)
			return;
		if(check_GetAchieve(selectWorldNum + 1) == true)
		{
			SetAchieveAni( selectWorldNum, true);
		}
		else
		{
			SetAchieveAni( selectWorldNum, false);
		}
	}

	private bool check_GetAchieve(int _worldNum)
	{
		List<AchieveTableData> tableData = TableDataManager.instance.get_AchieveTableData(DungeonType.CtAtk, _worldNum);
		AchieveType type = AchieveType.CounterAttack;
		AchieveData data = UserMain.instance.get_AchieveData(type, _worldNum);
		if(data == null)
			return false;
		
		for(int i = 0; i < tableData.Count; i++)
		{	
			// A tier is claimable when its required count is reached and its bit (1 << smallNum)
			// is not set in rwdIndex. For example, smallNum 2 with rwdIndex 3 gives 4 & 3 = 0, so
			// the method returns true. Missing achievement data returns false.
			if(tableData[i].achieveCnt <= data.achieveCnt
			   && ((1 << tableData[i].smallNum) & data.rwdIndex) == 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void SetAchieveAni(int _idx, bool _ani )
	{
		// Returning when the effect already matches keeps a second ObjShake from being added to
		// the same button.
		if(GetStarComEffList[_idx].activeSelf == _ani)
			return;
		
		if(_ani == true)
		{
			BtnAcheveList[_idx].gameObject.transform.localRotation = Quaternion.identity;
			ObjShake startShake = BtnAcheveList[_idx].gameObject.AddComponent<ObjShake>();
			startShake.set_Shake(15f, 3 , 1f, 0.5f);
			GetStarComEffList[_idx].SetActive(true);
		}
		else 
		{
			// Rotation is reset after the shake component is removed, so the button returns to its
			// unrotated pose.
			Destroy(BtnAcheveList[_idx].gameObject.GetComponent<ObjShake>());
			BtnAcheveList[_idx].gameObject.transform.localRotation = Quaternion.identity;
			GetStarComEffList[_idx].SetActive(false);
		}
	}

	private void RefreshGetStarInfo ()
		{
			int nStageIdx = 0;
			int worldIdx = 0;
			int[] endWorldStarCount = new int[CNT_ATK_WORLD_MAX];
			int[] totalWorldStarCount = new int[CNT_ATK_WORLD_MAX];
		
			foreach(KeyValuePair<int,StageTableData> pData in TableDataManager.instance.Dic_StageTableData)
			{
				if(pData.Value.stageData.dungeonType == DungeonType.CtAtk)
				{
					worldIdx = pData.Value.worldNum-1;
					nStageIdx = pData.Value.stageIndex;
					// Stars are summed per world from the player's stage records, and each
					// counter-attack stage adds 3 to that world's possible total.
					endWorldStarCount[worldIdx] += UserMain.instance.get_StageStarNum(nStageIdx);
					totalWorldStarCount[worldIdx] += 3;
				}
			}
		
			for (int i = 0; i < CNT_ATK_WORLD_MAX; i++)
				{
					// Shows earned and total stars per world, then turns the effect on only when a
					// reward tier is claimable.
					TxtGetStartCountList[i].text = string.Format(TextData.StatInfoText[11],endWorldStarCount[i],totalWorldStarCount[i]);
					if(check_GetAchieve(i + 1) == true)
					{
						SetAchieveAni( i, true);
					}
					else
					{
						SetAchieveAni( i, false);
					}
				}
			}
		private void OnClick_Menu(tk2dUIItem _item)
		{
			for(int i= 0; i<MenuBtns.Count ; i++)
			{
				if(MenuBtns[i] == _item)
				{
					// The menu index decides the action: 0 opens the stage list, 1 opens alchemy
					// gacha after closing all UI, 2 the challenge tower, 3 the colosseum, and 4 a
					// coming-soon notice.
					if (i == 0)
					{
						// Clears the selected stage before the counter-attack stage list opens.
						GameData.init_SelectStage();
						UIManager.instance.addUIMenu(UI_InfoType.UI_CtAtkStgLst);
					}
					else if (i == 1)
					{
						UIManager.instance.Dismiss_AllUI();
						UIManager.instance.addUIMenu(UI_InfoType.AlchemyGacha);
					}
					else if (i == 2)
						OpenChallengeTower();
					else if (i == 3)
						OpenColosseum();
					else if (i == 4)
						SetPopupComingSoon();
				}
			}
		}

	private void ReceiveChlTwGetLst(Dictionary<string, object> _data)
	{
		ChallengeTowerManager.instance.ChallengeTowerData(_data);
		UIManager.instance.addUIMenu(UI_InfoType.ChallengeTower, null);
	}

	private void OpenChallengeTower()
	{
		ChallengeTowerManager.instance.LoadPartList();
		// The tower screen opens only in ReceiveChlTwGetLst, after the server's list has been
		// stored.
		NetManager.instance.SendChlTwGetLst(ReceiveChlTwGetLst);
	}
	
	private void OpenColosseum()
	{
		ColosseumOfBloodManager.instance.LoadPartList();
		NetManager.instance.SendBloodsEnter(ReceiveBloodEnter);
	}

	void ReceiveBloodEnter (Dictionary<string,object> _data)
		{
			ColosseumOfBloodManager.instance.SetData(_data);
			UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBlood);
		}

	private void SetPopupComingSoon()
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[62]);
		}

	void OnClick_StarAchieve (tk2dUIItem _item)
		{
			int pos = -1;
			for(int i = 0 ; i < BtnAcheveList.Count ; i++)
				{
					if(BtnAcheveList[i] == _item)
						pos = i;
				}
			if(pos > -1)
				{
					GameData.AchieveDungeonType = DungeonType.CtAtk;
					GameData.AchieveWorldNum = pos + 1;
				}
		// Stored zero-based for refreshValue. It stays -1 if the item is not in the list; GameData
		// is then left unchanged, but the popup still opens.
		selectWorldNum = pos;
		PopupData popData = new PopupData(PopupType.Notice,string.Empty, string.Empty);
		PopUpManager.instance.addPopDialog(PopUpUI.ClearStarAchievePopUp,popData);
		}

	void OnClick_WorldInfoBtn (tk2dUIItem _item)
		{
			// Defaults to the first world when the item is not found in the list.
			int pos = 0;
			for(int i = 0 ; i < BtnWorldInfos.Count ; i++)
				{
					if(BtnWorldInfos[i] == _item)
						pos = i;
				}
			
			WorldTableData tableData = TableDataManager.instance.get_WorldTableData(DungeonType.CtAtk, pos+1);
			PopupData popData = new PopupData(PopupType.Notice, tableData.worldName, TextData.get_worldStory(CNT_ATK_WORLD_STORY_START_NUM + pos));
			PopUpManager.instance.addPopDialog(PopUpUI.WorldStoryPopUp, popData);
		}

};
