/*
 * Shows the outcome of sweeping the selected stage with tickets. On its first BringIn it sends the
 * ticket request. The reply in recive_UseTicket updates the player's WtBell, level and exp, ticket
 * count and items, and builds one SweepData per cleared battle. set_SweepData then creates one
 * hidden SweepListItem row per battle, followed by a bonus row and a totals row, all stacked
 * downward. A state machine, driven by set_AniState on entry and by Update every frame, reveals
 * each row, scrolls to it and pops its icons one by one before showing the OK button. Holding the
 * mouse button switches TimeState to UIFast until release or the End state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Result_Sweep : UIBase
{
	#region 애니 관련.
	/// <summary>
	/// Usual order: Init, MoveScroll, ItemAni, RandomAni, then back to MoveScroll for the next
	/// battle row; after the last row it goes EtcScroll, TotalScroll, End. EtcAni is entered only
	/// when the bonus row needs no scrolling.
	/// </summary>
	enum AniState
	{
		None = 0,
		Init,	
		MoveScroll,
		ItemAni,
		RandomAni,
		EtcScroll,
		EtcAni,
		TotalScroll,
		TotalAni,
		End,
	}

	/// <summary>
	/// Durations in seconds: the scroll lerp for a revealed row, the wait before each icon appears,
	/// and the punch-scale length of each icon.
	/// </summary>
	const float SCROLLANI_TIME 	= 0.02f;
	const float ITEMANI_TIME 	= 0.02f;
	const float ITEMPUNCH_TIME 	= 0.35f;	
	
	AniState m_AniState;
	AniState aniState
	{
		get { return m_AniState; }		
	}
	
	// 스크롤 영역.
	public tk2dUIScrollableArea m_SweepItemScrollableAreaList;
	public Transform m_SweepItemContentTr;	

	// 터치 끄기.
	public tk2dUIItem m_OkBtn;
	
	#region 애니인자.
	/// <summary>
	/// Length of the current timed step; set_AniState resets runTime to zero on every state change,
	/// and Update compares runTime against this value.
	/// </summary>
	float m_fAniEndTime;
	float aniEndTime
	{
		get { return m_fAniEndTime; }
		set { m_fAniEndTime = value; }
	}
	
	float m_fRunTime;
	float runTime
	{
		get { return m_fRunTime; }
		set { m_fRunTime = value; }
	}
	
	/// <summary>
	/// Height of the rows revealed so far; it becomes the scroll area's ContentLength, so the list
	/// grows one row at a time.
	/// </summary>
	float m_fListCurrentHei;
	float listCurrentHei
	{
		get { return m_fListCurrentHei; }
		set { m_fListCurrentHei = value; }
	}
	
	/// <summary>
	/// Full height of every row, recorded before ContentLength is reset to zero.
	/// </summary>
	float m_fListTotalHei;
	float listTotalHei
	{
		get { return m_fListTotalHei; }
		set { m_fListTotalHei = value; }
	}
	
	/// <summary>
	/// Scroll value captured when a scroll step starts; it is the start point of the lerp toward
	/// 1.0.
	/// </summary>
	float m_fAniScrollValue;
	float aniScrollValue
	{
		get { return m_fAniScrollValue; }
		set { m_fAniScrollValue = value; }
	}	
	
	/// <summary>
	/// Index into m_SweepItemList of the battle row currently being revealed.
	/// </summary>
	int m_nSweepAniCount;
	int sweepAniCount
	{
		get { return m_nSweepAniCount; }
		set { m_nSweepAniCount = value; }
	}
	
	/// <summary>
	/// Index of the next icon to reveal within the current row's icon list or random-choice list.
	/// </summary>
	int m_nItemAniCount;
	int itemAniCount
	{
		get { return m_nItemAniCount; }
		set { m_nItemAniCount = value; }
	}
	#endregion //애니인자.
	#endregion //애니 관련.
	
	
	#region 결과 관련.
	// 소탕 데이터.
	int m_nUseTicketNum;
	int useTicketNum
	{
		get { return m_nUseTicketNum; }
		set { m_nUseTicketNum = value; }
	}	
	/// <summary>
	/// Rows are created in the same order as m_SweepData, so index i of both lists describes the
	/// same battle.
	/// </summary>
	List<SweepListItem> m_SweepItemList = new List<SweepListItem>();
	List<SweepData> m_SweepData = new List<SweepData>();
	StageData m_StageData;
	SweepClearListItem m_BonusListItem;	
	SweepTotalListItem m_TotalListItem;	
	#endregion//결과 관련.
	
	#region 이벤트 아이콘 관련.
	EventIconObj evtIconObj;
	#endregion//이벤트 아이콘 관련.

	#region BringIn.
	public override void BringIn ()
	{
		base.BringIn ();
		
		// The m_bInit guard makes the ticket request go out only once, even if BringIn runs again.
		if(m_bInit == false)
		{
			m_OkBtn.OnClick += OkBtnUI;
			m_OkBtn.gameObject.SetActive(false);
			
			m_bInit = true; //시작이 되벗다.
			
			m_StageData = GameData.SelectStage;
			useTicketNum = GameData.UseTicketNum;
			// The first callback builds the result screen; the second closes the popup through
			// OkBtnUI.
			NetManager.instance.Send_UseTicket(m_StageData.stageIndex, (int)m_StageData.dungeonType, useTicketNum, recive_UseTicket, recive_ResultDel);
			TutoManager.instance.BtnAdd(39, m_OkBtn.gameObject); // 승리시 결과화면 팝업창 확인버튼 바인드.
		}
	}
	#endregion//BringIn.
	
	#region popup backPopUp.
	public override void backPopUp()
	{        
		// Normal time is restored here as well, since the popup can close while the skip speed-up
		// is still active.
		base.backPopUp();	
		
		TimeManager.instance.set_TimeState(TimeState.Normal);		
		Relase();
		
		UIManager.instance.NowUiBase().refreshValue();		
		UserMain.instance.check_ActiveActionAllUnit();
		TutoManager.instance.LevelLvUpTutoPlayCheck();
	}
	#endregion //backPopUp. 

	void OkBtnUI()
	{
		UIManager.instance.release_UI();
	}
	
	#region Net.
	// 결과 메시지 수신 
	void recive_ResultDel(Dictionary<string,object> _pData)
	{						
		OkBtnUI();		
	}	
	
	// 소탕 요청 메시지 수신.
	void recive_UseTicket (Dictionary<string, object> _pData)
	{
		GameData.StageEventData.set_StageEventData(_pData);
		
		// 길드 관련 Ticket일 경우 길드 시스템에서 차감.
		if(GameData.SelectStage.dungeonType == DungeonType.CaptureDungeon)
		{
			GuildManager.instance.dayCaptureCtn -= GameData.UseTicketNum;
		}
		
		int totalExp = 0;
		long totalGold = 0;		
		List<GetItemData> totalGetItemList = new List<GetItemData>();
		Queue<GetItemData> EnhanceQueue = new Queue<GetItemData>();
		
		SoundManager.instance.playFxSound(SoundIndex.Gacha_result);		
		Dictionary<string,object> User_dic = (Dictionary<string,object>)_pData[JsonKey.UserInfo];	
		// 레벨업 사운드를 재생하기 위한 경험치설정.
		GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);
		
		StageTableData stageData = TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex);	
		int useTeamWtBell = stageData.needPoint * useTicketNum;
		// Pre-sweep WtBell minus the sweep's cost; for example, needPoint 6 and 3 tickets subtract
		// 18.
		GameData.PreTeamWtBell -= useTeamWtBell;
				
		int nWtBell = 0;
		JsonDecode.Decode(ref nWtBell, JsonKey.WtBell, User_dic);		
		UserMain.instance.updateSeverPoint(MoneyType.WtBell, nWtBell);		
		
        int nowExp      = UserMain.instance.playerExp;        
        
		int newExp 		= 0;
        int newLevel    = 0;
        JsonDecode.Decode(ref newExp, JsonKey.UserExp, User_dic);        
		JsonDecode.Decode(ref newLevel, JsonKey.UserLv, User_dic);
		
		// nowExp was read before this update, so newExp - nowExp is the exp from the whole sweep.
		// BattleExp splits it per ticket with integer division: 100 exp over 3 tickets gives 33
		// per battle, while totalExp stays 100.
		UserMain.instance.updatePlayerLvExp(newLevel, newExp);
		
		// 1회 경험치.
		int BattleExp = (newExp - nowExp) / useTicketNum;
		
		// The local ticket count drops by the number of tickets used.
		long unitNum 	= UserMain.instance.playerPoint(MoneyType.ClrTk) - GameData.UseTicketNum;		
		UserMain.instance.updateSeverPoint(MoneyType.ClrTk, unitNum); 

		totalExp = newExp - nowExp;
		// 아이템 얻은 정보.
		UserMain.instance.Receive_CommonGetItem(_pData, totalGetItemList);

		// Alchemy items stay in the total list and are also queued; the same queue is passed to
		// every SweepData constructor below.
		for (int i=0; i<totalGetItemList.Count; i++) 
		{
			if(totalGetItemList[i].itemIconType == MoneyType.Alchemy)
			{
				EnhanceQueue.Enqueue(totalGetItemList[i]);
			}	
		}
		
		if(totalGetItemList.Count > 0)
		{
			// Gold entries are summed into totalGold and removed, so the totals row shows gold as
			// a number rather than as an icon. The loop runs backward so RemoveAt does not skip
			// the entry after a removed one.
			for (int i = totalGetItemList.Count-1 ; i >= 0; i--) {
				if(totalGetItemList[i].itemIconType == MoneyType.Gold)
				{
					totalGold += totalGetItemList[i].itemCount;
					
					totalGetItemList.RemoveAt(i);
				}
			}
		}		
		
		List<object> totalclearList = (List<object>)_pData[JsonKey.ClkList];// 전투 결과.
		for (int i = 0; i < totalclearList.Count; i++) 
		{
			// The index i becomes the battle number; SweepListItem shows it as i+1.
			m_SweepData.Add(new SweepData(i, BattleExp, (Dictionary<string,object>)totalclearList[i], EnhanceQueue));
		}
		
		// This must run after m_SweepData is filled, because it creates one row per entry.
		set_SweepData(totalExp, totalGold, totalGetItemList);
		
		// 섯다 스테이지의 스테이지 소탕시 출석 카운트를 증가시킴.
		UserMain.instance.add_EliteStageEnterCount(GameData.SelectStage.stageIndex, GameData.UseTicketNum);
		
		// 유저의 섯다 점수 정보 갱신.
		UserMain.instance.update_SpDoyeonData(User_dic);
	}
	#endregion//Net.
	
	#region 화면 관련.	
	/// <summary>
	/// Rows hang from y = 253, each placed below the sum of the heights before it. Rows of 300 and
	/// 520 sit at 253 and -47, the 210-high bonus row at -567, and the totals row at -777.
	/// Everything is created hidden and then revealed by the animation.
	/// </summary>
	void set_SweepData(int _totalExp, long _totalGold, List<GetItemData> _totalGetItemList)
	{
        
		Object sweepItemObj = Resources.Load("UI_RH/ResultUI/SweepListItem");

		float downHeight = 0f;
		float tempScrollRetPosY = 253f;
				
		for (int i = 0; i < m_SweepData.Count; i++) 
		{
			GameObject tempClearListItemObj = Instantiate(sweepItemObj) as GameObject;
			tempClearListItemObj.transform.parent = m_SweepItemContentTr;
			
			SweepListItem tempSweepItem = tempClearListItemObj.GetComponent< SweepListItem >();
			tempSweepItem.set_SweepData(m_SweepData[i], null, null);
			
			// 섯다 이벤트 시스템 적용.
			if(m_StageData.dungeonType == DungeonType.Elite)
				EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.ELITE_RDCHO, null, tempSweepItem.transform, new Vector3(-165f, -309, -1f));
				
			m_SweepItemList.Add(tempSweepItem);			
			
			tempClearListItemObj.transform.localPosition = new Vector3(0f, tempScrollRetPosY - downHeight, 0f);						
			downHeight += tempSweepItem.listItemHei;
			
			// The row and all its icons start hidden so that ItemAni and RandomAni can show them
			// one at a time.
			tempClearListItemObj.SetActive(false);
			for(int j = 0; j < tempSweepItem.getItemIconObjList.Count; j++)
			{
				tempSweepItem.getItemIconObjList[j].gameObject.SetActive(false);								
			}
			for(int r = 0; r < tempSweepItem.randomChoiceItemList.Count; r++)
			{
				tempSweepItem.randomChoiceItemList[r].gameObject.SetActive(false);								
			}
		}
		
		#region 보너스 정리. 
		// The bonus row receives no data; only its height and position are set.
		Object stageClearItemObj = Resources.Load("UI_RH/ResultUI/SweepClearListItem");

		GameObject clearObj = Instantiate(stageClearItemObj) as GameObject;
		clearObj.transform.parent = m_SweepItemContentTr; 

		SweepClearListItem bonusListItem = clearObj.GetComponent< SweepClearListItem >();
				
		clearObj.transform.localPosition = new Vector3(0f, tempScrollRetPosY - downHeight, 0f);
		downHeight += bonusListItem.listItemHei;
		
		m_BonusListItem = bonusListItem;
		m_BonusListItem.gameObject.SetActive(false);
		#endregion
		
		#region 토탈 정리.
		Object sweepTotalItemObj = Resources.Load("UI_RH/ResultUI/SweepTotalListItem");
		
		GameObject totalObj = Instantiate(sweepTotalItemObj) as GameObject;
		totalObj.transform.parent = m_SweepItemContentTr; 
				
		SweepTotalListItem totalListItem = totalObj.GetComponent< SweepTotalListItem >();
		
		totalObj.transform.localPosition = new Vector3(0f, tempScrollRetPosY - downHeight, 0f);		
		downHeight += totalListItem.listItemHei;
	
		totalListItem.set_TotalData(_totalExp, _totalGold, _totalGetItemList);		
	
		m_TotalListItem = totalListItem;
		m_TotalListItem.gameObject.SetActive(false);	


		// 스테이지 던전 보상용 이벤트 정보를 가져옵니다.
		Con_Nomal_Idx eventType = EventManager.instance.get_SysOpStgRwdIdx(m_StageData.dungeonType);
		// A reward event icon is attached to the totals row only when EventManager reports an
		// event for this dungeon type.
		if(eventType != Con_Nomal_Idx.NONE)
		{
			evtIconObj = EventManager.instance.set_SysOpEventIcon(eventType, evtIconObj, totalListItem.transform, new Vector3(96f, -3, -7f));
		}
		#endregion
		
		m_SweepItemScrollableAreaList.ContentLength = downHeight;
		
		// The full height is kept here. ContentLength is then reset to zero so the scroll area
		// grows row by row as rows are revealed.
		listTotalHei = downHeight;
		listCurrentHei = 0f;
		m_SweepItemScrollableAreaList.ContentLength = 0f;
		
		// Init enters MoveScroll for row 0 right away, so the clear list is expected to hold at
		// least one battle.
		set_AniState(AniState.Init);
	}	
		
	/// <summary>
	/// Frees the item icons of the battle rows and the totals row; the bonus row holds none.
	/// </summary>
	void Relase()
	{
		for (int i = 0; i < m_SweepItemList.Count; i++) 
		{
			m_SweepItemList[i].Release();
		}
		if(m_TotalListItem != null)
			m_TotalListItem.Release();
	}	
	#endregion//화면 관련.
	
	#region 애니 관련.
	/// <summary>
	/// Performs the entry work of a state. States that need no waiting call set_AniState again
	/// immediately, so several states can pass in one call.
	/// </summary>
	void set_AniState(AniState _state)
	{
		m_AniState = _state;
		
		m_fRunTime = 0.0f;
				
		if(aniState == AniState.Init)
		{
			sweepAniCount = 0;
			itemAniCount = 0;
			
			aniEndTime = 0.0f;
				
			set_AniState(AniState.MoveScroll);
		}
		else if(aniState == AniState.MoveScroll)
		{
			// The row is revealed and the content extended. If the content now exceeds the visible
			// length, Update scrolls to the end over SCROLLANI_TIME; otherwise it goes straight to
			// the icons.
			m_SweepItemList[sweepAniCount].gameObject.SetActive(true);
			
			listCurrentHei += m_SweepItemList[sweepAniCount].listItemHei;
			
			m_SweepItemScrollableAreaList.ContentLength = listCurrentHei;
			aniScrollValue = m_SweepItemScrollableAreaList.Value;
			
			if (m_SweepItemScrollableAreaList.VisibleAreaLength < listCurrentHei) 
			{
				aniEndTime = SCROLLANI_TIME;
			}
			else 
			{
				set_AniState(AniState.ItemAni);
			}
		}
		else if(aniState == AniState.ItemAni)
		{
			// A row with no item icons skips to the random cards; otherwise Update shows one icon
			// each time ITEMANI_TIME elapses.
			if(m_SweepItemList[sweepAniCount].getItemIconObjList.Count <= 0)
			{
				set_AniState(AniState.RandomAni);
			}
			else
			{
				itemAniCount = 0;
				runTime = 0f;
				aniEndTime = ITEMANI_TIME;
			}					
		}
		else if(aniState == AniState.RandomAni)
		{			
			// A row without random cards moves on to the next battle immediately.
			if(m_SweepItemList[sweepAniCount].randomChoiceItemList.Count > 0)
			{
				itemAniCount = 0;
				runTime = 0f;
				aniEndTime = ITEMANI_TIME;
			}
			else
			{  
				set_NextSweep();
			}					
		}
		else if(aniState == AniState.EtcScroll)
		{
			m_BonusListItem.gameObject.SetActive(true);
			
			listCurrentHei += m_BonusListItem.listItemHei;
			
			m_SweepItemScrollableAreaList.ContentLength = listCurrentHei;
			aniScrollValue = m_SweepItemScrollableAreaList.Value;
			
			if (m_SweepItemScrollableAreaList.VisibleAreaLength < listCurrentHei) 
			{
				aniEndTime = SCROLLANI_TIME;
			}
			else 
			{
				set_AniState(AniState.EtcAni);
			}
		}
		else if(aniState == AniState.EtcAni)
		{
			// Only timing is set here; Update leaves this state on the next frame.
			itemAniCount = 0;
			
			runTime = 0f;
			aniEndTime = ITEMANI_TIME;
		}
		else if(aniState == AniState.TotalScroll)
		{
			// If the content still fits, aniEndTime keeps the value set by the previous state, and
			// Update waits that long before End.
			m_TotalListItem.gameObject.SetActive(true);
			
			listCurrentHei += m_TotalListItem.listItemHei;
			
			m_SweepItemScrollableAreaList.ContentLength = listCurrentHei;
			aniScrollValue = m_SweepItemScrollableAreaList.Value;
			
			if (m_SweepItemScrollableAreaList.VisibleAreaLength < listCurrentHei) 
			{
				aniEndTime = SCROLLANI_TIME;
			}
		}
		else if(aniState == AniState.End)
		{
			// Marks the UI animation as finished, pops the OK button in and restores normal time
			// in case the skip button was held.
			m_UIAniState = UIAniState.End;
			// ok 버튼 띄우기.
			m_OkBtn.gameObject.SetActive(true);
			PunchScale.Do(m_OkBtn.gameObject, Vector3.one, 0.5f, 0);			
			
			TimeManager.instance.set_TimeState(TimeState.Normal);
		}		
	}
	
	/// <summary>
	/// Moves to the next battle row, or to the bonus row once every row has been revealed.
	/// </summary>
	void set_NextSweep()
	{
		sweepAniCount ++;
		if(sweepAniCount >= m_SweepItemList.Count)
		{
			set_AniState(AniState.EtcScroll);	
		}
		else
		{
			set_AniState(AniState.MoveScroll);
		}
	}
	
	void Update()
	{
		// 스킵 가능 설정.
		if(aniState != AniState.End)
		{
			if(Input.GetMouseButtonDown(0))
			{
				TimeManager.instance.set_TimeState(TimeState.UIFast);
			}			
			else if(Input.GetMouseButtonUp(0))
			{
				TimeManager.instance.set_TimeState(TimeState.Normal);
			}
		}
		
		if(aniState == AniState.MoveScroll)
		{
			runTime += Time.deltaTime;
			
			// Mathf.Lerp clamps t to [0, 1]; at runTime 0.01 of 0.02 the scroll is halfway between
			// the start value and the end.
			m_SweepItemScrollableAreaList.Value = Mathf.Lerp(aniScrollValue, 1.0f, runTime / aniEndTime);
								
			if(runTime >= aniEndTime)
			{
				set_AniState(AniState.ItemAni);
			}
		}
		else if(aniState == AniState.ItemAni)
		{
			runTime += Time.deltaTime;
			
			if(runTime >= aniEndTime)
			{
				// At most one icon appears per frame. runTime restarts for the next icon, and
				// after the last one the row moves on to its random cards.
				GameObject itemIconObj = m_SweepItemList[sweepAniCount].getItemIconObjList[itemAniCount].gameObject;
				itemIconObj.SetActive(true);
				set_ItemPunchAni(itemIconObj, ITEMPUNCH_TIME, Vector3.one);
				itemAniCount ++;
				
				if(itemAniCount >= m_SweepItemList[sweepAniCount].getItemIconObjList.Count)
				{					
					set_AniState(AniState.RandomAni);
				}
				else
				{
					runTime = 0.0f;	
				}
			}
		}
		else if(aniState == AniState.RandomAni)
		{
			runTime += Time.deltaTime;
						
			if(runTime >= aniEndTime)
			{
				// The random-choice list ends with the result item, so that item pops last before
				// the next battle.
				GameObject itemIconObj = m_SweepItemList[sweepAniCount].randomChoiceItemList[itemAniCount].gameObject;
				itemIconObj.SetActive(true);
				set_ItemPunchAni(itemIconObj, ITEMPUNCH_TIME, Vector3.one);
				itemAniCount ++;
				
				if(itemAniCount >= m_SweepItemList[sweepAniCount].randomChoiceItemList.Count)
				{					
					set_NextSweep();
				}
				else
				{
					runTime = 0.0f;	
				}
			}
		}
		else if(aniState == AniState.EtcScroll)
		{
			runTime += Time.deltaTime;
			
			m_SweepItemScrollableAreaList.Value = Mathf.Lerp(aniScrollValue, 1.0f, runTime / aniEndTime);
			
			if(runTime >= aniEndTime)
			{
				set_AniState(AniState.TotalScroll);
			}
		}
		else if(aniState == AniState.EtcAni)
		{
			runTime += Time.deltaTime;
			
			// Leaves for TotalScroll on the first frame in this state.
			set_AniState(AniState.TotalScroll);
		}		
		else if(aniState == AniState.TotalScroll)
		{
			runTime += Time.deltaTime;
			
			m_SweepItemScrollableAreaList.Value = Mathf.Lerp(aniScrollValue, 1.0f, runTime / aniEndTime);
			
			if(runTime >= aniEndTime)
			{
				set_AniState(AniState.End);
			}
		}		
	}
	
	/// <summary>
	/// Each revealed icon plays the result sound and a punch-scale to the given scale.
	/// </summary>
	void set_ItemPunchAni(GameObject _obj, float _punchTime, Vector3 _scale)
	{		
		SoundManager.instance.playFxSound(SoundIndex.Star_result);	
		PunchScale.Do(_obj, _scale, _punchTime, 0);
	}
	#endregion//애니 관련.	
}
