/*
 * Shows the request board: tabs for normal, elite and tribe dungeons, a list of other players'
 * requests fetched from the server, and a panel for the player's own request. Selecting a tab
 * sends a list request. Its reply refreshes the own-request data through set_MyRequest, rebuilds
 * and sorts m_RequestDataList, and hands the count plus create and fill callbacks to m_Scroll.
 * Own-request buttons start cancel, continue and claim exchanges whose replies feed set_MyRequest
 * again. Update refreshes remaining-time texts every 60 seconds, and Release frees rows, tab icons
 * and the boss icon when the UI is popped.
 */
using UnityEngine;
using System.Collections.Generic;

public class StgRequestUI : UIBase
{
	/// <summary>
	/// Maps tab index to dungeon type; tab indices must stay within these three entries, since
	/// TouchRequestTabBtn and set_TabBtn index this array directly.
	/// </summary>
	DungeonType [] m_RequestTabType = new DungeonType[]
	{
		DungeonType.Normal,
		DungeonType.Elite,
		DungeonType.TribeDungeon
	};
	/// <summary>
	/// Selected tab, restored from GameData on first BringIn and written back on each tab touch.
	/// </summary>
	int m_SelectIndex = 0;

	public TextReSize m_TitleText;

	//Back
	public tk2dUIItem m_HelpBtn;
	public tk2dUIItem m_BackBtn;


	public UIScroll m_Scroll;

	public TextReSize m_RequestTabTitle;
	public RequestTabBtn[] m_RequestTabBtn;
	
	//MyReques.
	public TextReSize m_MyRequestTitle;
	public GameObject m_MyRequestObj;
	public TextReSize m_MyRequestLeftTime;
	public TextReSize m_MyRequestAreaName;
	public TextReSize m_MyRequestState;

	public tk2dUIItem m_MyRequestCancel;
	public tk2dUIItem m_MyRequestCom;
	public tk2dSlicedSprite m_MyRequestCancelBtnImg;
	public tk2dSlicedSprite m_MyRequestComBtnImg;
	public TextReSize m_MyRequestCancelText;
	public TextReSize m_MyRequestComText;
	public Transform m_BossIconTr;

	public TextReSize m_RequestListText;

	/// <summary>
	/// Row objects here are pooled and reused by m_Scroll, while m_RequestDataList holds the
	/// entries of the current tab that those rows display.
	/// </summary>
	List<RequestListItem> m_RequestListItem = new List<RequestListItem>();
	List<RequestData> m_RequestDataList  = new List<RequestData>();

	float m_fListGap = 145f;
	float m_fStartY = 175f;

	/// <summary>
	/// Row prefab, loaded on first use and kept for later list rebuilds.
	/// </summary>
	Object listObj = null;


	/// <summary>
	/// Seconds accumulated since the last time-text refresh; Update compares this against
	/// m_fRefreshTime.
	/// </summary>
	float m_fRunTime = 0;
	float m_fRefreshTime = 60; //60秒に一度更新
	FreeCompanyMonIcon m_BossIconObj;

	public override void BringIn (){
		base.BringIn();
		// Top UI and bottom buttons are hidden on every BringIn, but handler wiring and init run
		// only the first time, so click handlers are never added twice.
		UIManager.instance.hide_TopUI (true);
		UIManager.instance.hide_BotBtn (true);
		if (!m_bInit){
			m_bInit = true;
			
			// Restores the last chosen tab so the board reopens on it.
			m_SelectIndex = GameData.SelRequestDgnTabIndex;
			m_BackBtn.OnClick += OutBtnUI;
			m_MyRequestCancel.OnClick += MyRequestCancel;
			m_MyRequestCom.OnClick += MyRequestCom;
			m_HelpBtn.OnClick += HelpBtnUI;
			
			init ();
		}

	}
	void Update () 
	{
		m_fRunTime += Time.deltaTime;

		if (m_fRunTime >= m_fRefreshTime)
		{
			// Subtracting instead of zeroing keeps the overshoot, e.g. 60.02 seconds leaves 0.02
			// toward the next refresh, so refreshes stay on a 60-second cadence.
			m_fRunTime -= m_fRefreshTime;
			
			refresh_TimeText ();
		}
	}
	void init ()
	{
		init_Text ();

		// Tab buttons are set up before the first tab touch, because TouchRequestTabBtn tints them
		// and starts the first list request.
		set_TabBtn ();
		TouchRequestTabBtn (m_SelectIndex);
	}
	void init_Text ()
	{
		m_TitleText.text = TextData.RequestText[0];
		m_RequestTabTitle.text = TextData.RequestText[7];
		m_MyRequestTitle.text = TextData.RequestText[8];
		m_RequestListText.text = TextData.RequestText[25];
		m_MyRequestCancelText.text = TextData.RequestText[13];
		m_MyRequestComText.text = TextData.ReImageText[5];
	}
	public override void Save_UI ()
	{
		// Only the selected tab index goes into the saved form, which is queued under this UI's
		// info type.
		m_SaveFormData = new UISaveForm (m_uiInfoType, m_SelectIndex, SortType.Max, null, null, Vector3.zero);				 
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	public override void Load_UI ()
	{

	}


	public void TouchRequestTabBtn (int _idx)
	{
		m_SelectIndex = _idx;
		// Also stored in GameData so the choice survives the UI being closed and reopened.
		GameData.SelRequestDgnTabIndex = m_SelectIndex;
		
		for (int i=0; i<m_RequestTabBtn.Length; i++)
		{
			// The button at the selected index is tinted white and every other one gray.
			m_RequestTabBtn[i].set_Select (m_SelectIndex == i);
		}
		// The reply to this request arrives in Receive_NewReqBrdLst.
		reset_List(m_RequestTabType[_idx]);
	}
	void reset_List (DungeonType _dungeonType)
	{
		NetManager.instance.Send_NewReqBrdLst (_dungeonType, Receive_NewReqBrdLst);
	}
	void set_MyRequest (Dictionary<string, object> _data)
	{
		// app側で明示的にNULLを入れる対応をとる設定にしたので、null時の処理を追加
		if (_data != null && _data.ContainsKey (JsonKey.UserReqInfos))
		{
			UserMain.instance.set_MyRequestData (JsonDecode.toDic(JsonKey.UserReqInfos, _data));
		}
		else
		{	// null対応
			UserMain.instance.set_MyRequestData (null);
		}

		//血の契約
		if (UserMain.instance.myRequestData == null)
		{
			m_MyRequestObj.SetActive (false);
			return;
		}

		//募集していない
		if (UserMain.instance.myRequestData.requestIdx == 0)
		{
			m_MyRequestObj.SetActive (false);
			return;
		}

		//募集している
		m_MyRequestObj.SetActive (true);

		StageTableData tempTable = TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx);
		// Without stage data the panel stays visible but its texts are left as they were.
		if (tempTable == null)
			return;

		m_MyRequestAreaName.text = TextData.FormatText (TextData.StatInfoText[0], 
				TextData.get_ReqDungeonTypeText(tempTable.dungeonType),
				tempTable.stageName);

		//タイプに応じて文字色変更
		m_MyRequestAreaName.color = UtilMain.get_RequestAreaColor (tempTable.dungeonType);

		//募集があれば残り時間を更新
		refresh_MyRequestTime (UserMain.instance.myRequestData.requestEndTime);
		// Past the deadline without a clear, the status text is blanked; otherwise it shows the
		// cleared text in green or the in-progress text in yellow.
		if (UserMain.instance.myRequestData.requestEndTime < TimeManager.instance.Now
			&& UserMain.instance.myRequestData.requestState != RequestState.Clear)
				m_MyRequestState.text = string.Empty;
		else
		{
			//血の契約クリアしているなら"血の契約中" クリアしていないなら"スタック中"
			m_MyRequestState.text = (UserMain.instance.myRequestData.requestState == RequestState.Clear) ? TextData.RequestText[12] : TextData.RequestText[10];
			//文字色
			m_MyRequestState.color = (UserMain.instance.myRequestData.requestState == RequestState.Clear) ? Color.green : Color.yellow;
		}

		//BOSSモンスターの表示

		set_BossIcon(TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx));

		//ボタンの有無確認
		refresh_MyRequestBtn ();
	}
	/// <summary>
	/// Creates the boss icon from its prefab the first time and reuses it afterwards. It fills the
	/// icon from the stage's boss unit with a fixed rank of 4 and places it under m_BossIconTr at
	/// local origin with unit scale.
	/// </summary>
	void set_BossIcon(StageTableData _tempStageTable) 
	{
		if (_tempStageTable == null)
		{
			return;
		}
		
		if (m_BossIconObj == null)
        {
            GameObject frinedIcon = Object.Instantiate(Resources.Load("UI_RH/ListItem/FreeCompanyMonIcon")) as GameObject;
			m_BossIconObj = frinedIcon.GetComponent<FreeCompanyMonIcon>();
		}



        int nMonRank = 4; // 現状の設計では★の数=ランク

        UnitTableData tempMon = TableDataManager.instance.get_UnitTable(_tempStageTable.bossMonIndex);

        MonGroupType temptype = tempMon.monGroupType;
        switch (temptype)
        {
			case MonGroupType.WorldBoss:
            case MonGroupType.RaidBoss:
            case MonGroupType.ServerWorldBoss:
            case MonGroupType.CTBoss:

                break;
        }

        // The icon takes the asset ID integer-divided by 10, the same division RequestTabBtn
        // applies to its boss sprites.
        m_BossIconObj.set_UnitData(tempMon.assetID/10, nMonRank);
		m_BossIconObj.set_ActiveBossMark (true);
		m_BossIconObj.UnitIcon.set_TribeIcon (false, tempMon.tribeType);

		// Reparenting, then resetting scale and position, puts the icon on its anchor whether it
		// was just created or reused.
		m_BossIconObj.transform.parent = m_BossIconTr;
		m_BossIconObj.transform.localScale = Vector3.one;
		m_BossIconObj.transform.localPosition = Vector3.zero;
	}
		
	void refresh_MyRequestTime (System.DateTime _endTime)
	{
		m_MyRequestLeftTime.text = TimeManager.instance.get_RequestLeftTimeText (_endTime);
		m_MyRequestLeftTime.color = TimeManager.instance.get_RequestLeftTimeColor (_endTime);
	}


	void Receive_NewReqBrdLst (Dictionary<string, object> _data)
	{		
		// The own-request panel is refreshed from the same reply before the list is rebuilt.
		set_MyRequest (_data);

		//ここから下はギルドと同様
		if (listObj == null)
		{
			listObj = Resources.Load("UI_RH/ListItem/RequestListItem");
		}
		
		List<object> requestReceptionList = JsonDecode.toList (JsonKey.ReqInfosLst, _data);
		// Must run before entries are added: it clears m_RequestDataList and destroys every
		// existing row, so m_Scroll rebuilds rows through make_RequestListItemObj.
		Release_ListItem ();
		for (int i=0; i<requestReceptionList.Count; i++)
		{
			// Each entry is a list of fields passed to the RequestData constructor.
			RequestData temp = new RequestData ((List<object>)requestReceptionList[i]);
			m_RequestDataList.Add (temp);
		}
		
		// Entries are ordered with RequestSort before they reach the scroll.
		m_RequestDataList.Sort (new RequestSort ());
		m_Scroll.init (m_RequestDataList.Count, make_RequestListItemObj, set_RequestListItemData);
	}
	/// <summary>
	/// Same steps as Receive_NewReqBrdLst except that entries keep the server's order without
	/// sorting.
	/// </summary>
	void Receive_ReqBrdLst (Dictionary<string, object> _data)
	{
		set_MyRequest (_data);
		
		//ここから下はギルドと同様
		if (listObj == null)
		{
			listObj = Resources.Load("UI_RH/ListItem/RequestListItem");
		}

		List<object> requestReceptionList = JsonDecode.toList (JsonKey.ReqInfosLst, _data);
		Release_ListItem ();
		for (int i=0; i<requestReceptionList.Count; i++)
		{
			RequestData temp = new RequestData ((List<object>)requestReceptionList[i]);
			m_RequestDataList.Add (temp);
		}
		
		m_Scroll.init (m_RequestDataList.Count, make_RequestListItemObj, set_RequestListItemData);
	}
	/// <summary>
	/// Assumes myRequestData is non-null, which set_MyRequest checks before calling this. The claim
	/// button is shown first and is hidden again below only in the expired case.
	/// </summary>
	void refresh_MyRequestBtn ()
	{
		m_MyRequestCom.gameObject.SetActive (true);
		//キャンセルボタンは値を作って判定
		bool bCancelPossible = isPossibleReqCancel (UserMain.instance.myRequestData);
		// Cancel looks enabled only when isPossibleReqCancel allows it and the request is not
		// already cleared.
		m_MyRequestCancelBtnImg.SetSprite ((bCancelPossible && UserMain.instance.myRequestData.requestState != RequestState.Clear 
				? TextData.CommonButton_eOn : TextData.CommonButton_Disable));


		//血の契約ボタンは血の契約中かどうか
		bool bMyRequestCom = false;
		if (UserMain.instance.myRequestData.requestState == RequestState.Clear)
		{
			bMyRequestCom = true;
			//血の契約 クリア！
			m_MyRequestComText.text = TextData.ReImageText[5];
		}
		//制限時間内に終わってないなら「契約失敗」
		else if (UserMain.instance.myRequestData.requestEndTime < TimeManager.instance.Now)
		{
			bMyRequestCom = true;
			//契約失敗
			m_MyRequestComText.text = TextData.RequestText[22];

			// After expiry the claim button is hidden once the player has cleared the stage
			// themselves: 3 stars for a boss stage, at least 1 for any other.
			StageTableData tempStageTable = TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx);
			int nStageStarNum = UserMain.instance.get_StageStarNum (tempStageTable.stageIndex);
			if (tempStageTable.stageType == StageType.Boss)
			{
				if (nStageStarNum >= 3)
				{
					m_MyRequestCom.gameObject.SetActive(false);
				}
			}
			else
			{
				if (nStageStarNum >= 1)
				{
					m_MyRequestCom.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			//制限時間内 血の契約ボタンは「血の契約」
			m_MyRequestComText.text = TextData.ReImageText[5];
		}

		// The claim button looks enabled in the cleared and expired cases; within the time limit
		// it shows the disabled sprite.
		m_MyRequestComBtnImg.SetSprite (bMyRequestCom ? TextData.CommonButton_eOn : TextData.CommonButton_Disable);
	}



	//締め切り時間は過ぎているか
	//進行度が低すぎるとダメ
	bool isPossibleReqCancel (RequestData _myRequestData)
	{
		//データがnullだったらダメ
		if (_myRequestData == null)
			return false;
		
		
		// Cancelling is allowed at once if the player has already cleared the stage: 3 stars on a
		// boss stage, 1 on others.
		StageTableData tempStageT = TableDataManager.instance.get_StageTableData (_myRequestData.stgIdx);
		int nStageStarNum = UserMain.instance.get_StageStarNum (_myRequestData.stgIdx);
		
		//クリア済みならキャンセル OK
		bool bPossible = (tempStageT.stageType == StageType.Boss) ? ( nStageStarNum >= 3) :
		( nStageStarNum >= 1 ) ;
		// Otherwise the cutoff is the end time minus REQ_REMAIN_HOUR hours plus REQ_NOCANCEL_MIN
		// minutes; e.g. with values 24 and 30, a request ending 24 hours from its start becomes
		// cancellable 30 minutes after that start.
		if (bPossible)
			return true;
	
			
		//募集開始から一定時間が過ぎていればOK
		return (_myRequestData.requestEndTime.AddHours (- DefineClass.REQ_REMAIN_HOUR).AddMinutes (DefineClass.REQ_NOCANCEL_MIN) < TimeManager.instance.Now);
	}
	void refresh_TimeText ()
	{
		//自分の項目
		if (UserMain.instance.myRequestData != null)
		if (UserMain.instance.myRequestData.requestIdx != 0)
		{
			// The own time is refreshed only while a request exists with a nonzero index.
			refresh_MyRequestTime (UserMain.instance.myRequestData.requestEndTime);
		}

		//リスト項目
		for (int i=0; i<m_RequestListItem.Count; i++)
		{
			// Hidden pooled rows are skipped; only rows currently bound to an entry update their
			// time text.
			if (m_RequestListItem[i].gameObject.activeSelf)
			{
				m_RequestListItem[i].reset_TimeText ();
			}
		}
	}

	/// <summary>
	/// Releases each row before destroying its object, then empties both lists; rows are recreated
	/// on demand by make_RequestListItemObj.
	/// </summary>
	void Release_ListItem ()
	{
		m_RequestDataList.Clear ();
		for (int i=0; i<m_RequestListItem.Count; i++)
		{
			m_RequestListItem[i].Release ();
			Object.Destroy (m_RequestListItem[i].gameObject);
		}
		m_RequestListItem.Clear ();
	}

	void make_RequestListItemObj (int _makeCnt)
	{
		if (listObj == null)
		{
			listObj = Resources.Load("UI_RH/ListItem/RequestListItem");
		}

		// Starts from the current pool size, so only missing rows up to _makeCnt are created; an
		// existing pool is never shrunk here.
		for (int i=m_RequestListItem.Count; i<_makeCnt; i++)
		{
			GameObject gameObject = Object.Instantiate(listObj) as GameObject;
			RequestListItem requestListItem = gameObject.GetComponent <RequestListItem>();

            //親はスクロールエリアのオブジェクト
            gameObject.transform.parent = m_Scroll.contentContainer.transform;

			// Each row reports touches to TouchRequestListItem.
			requestListItem.init (TouchRequestListItem);

			m_RequestListItem.Add (requestListItem);
		}

	}


	void set_RequestListItemData (int _objIdx, int _dataListIdx)
	{
		RequestListItem obj = m_RequestListItem[_objIdx];
		// Rows whose data index is past the end are hidden and left unbound, e.g. data index 5
		// when there are 5 entries.
		obj.gameObject.SetActive (m_RequestDataList.Count > _dataListIdx);
		if (m_RequestDataList.Count <= _dataListIdx)
			return;

		obj.set_RequestListItem (m_RequestDataList[_dataListIdx]);

		// Position comes from m_Scroll for the data index, not the row index, because rows are
		// reused for different entries.
		obj.transform.localPosition = m_Scroll.get_ListItemPos (_dataListIdx);
	}


	void TouchRequestListItem (RequestData _data)
	{
		//攻略範囲チェック
		StageTableData tableData = TableDataManager.instance.get_StageTableData(_data.stgIdx);
		
		bool a_bFlag = false;
		
		// A boss stage is open only after the player has 3 stars on it; other stages are open when
		// their index does not exceed the player's progress index for that dungeon type, and any
		// other dungeon type is never blocked.
		if (tableData.stageType == StageType.Boss)
		{
			//ボスならそのステージ３つ星クリアチェック。
			if (UserMain.instance.get_StageStarNum (_data.stgIdx) < 3)
			{
				a_bFlag = true;
			}
		}
		else
		{
			//通常ステージならそのステージまで"選んでいるダンジョンタイプで"行ってたらOK
			switch (tableData.dungeonType)
			{
			case DungeonType.Normal:
				if(_data.stgIdx > UserMain.instance.normalStageIndex)
				{
					a_bFlag = true;
				}
				break;
			case DungeonType.Elite:
				if(_data.stgIdx > UserMain.instance.eliteStageIndex)
				{
					a_bFlag = true;
				}
				break;
			case DungeonType.TribeDungeon:
				if(_data.stgIdx > UserMain.instance.tribeStageIndex)
				{
					a_bFlag = true;
				}
				break;
			default:
				break;
			}
		}
		
		if (a_bFlag == true)
		{
			// A blocked stage shows a timed notice and sends nothing.
			PopUpManager.instance.addTimePopDialog(TextData.RequestText[15]);
			//攻略したステージのリクはマッチングするよ！！！
			return;
		}
		
		// Stored before sending because Receive_RequestCheck reads it to build the stage; on an
		// error reply Receive_RequestCheckResult clears it again.
		GameData.SelRequestData = _data;
		NetManager.instance.Send_ChkReqBrdStat (_data.requestIdx, _data.requestUserID, Receive_RequestCheck, Receive_RequestCheckResult);
	}
	void Receive_RequestCheckResult (Dictionary<string, object> _data)
	{
		//リクエストの参加チェックがエラーだったら、次のUIで使用するデータも削除しておく
		GameData.SelRequestData = null;
	}
	void Receive_RequestCheck (Dictionary<string, object> _data)
	{
		GameData.SelectStage = new StageData (GameData.SelRequestData.stgIdx);
		
		// Elite, tribe and capture dungeons open the elite stage-entry UI; every other type opens
		// the normal one.
		DungeonType dungeonType = GameData.SelectStage.dungeonType;
		
		// エリートステージ
		UIManager.instance.addUIMenu ((dungeonType == DungeonType.Elite || dungeonType == DungeonType.TribeDungeon || dungeonType == DungeonType.CaptureDungeon) ? UI_InfoType.EliteStageInfoEnter : UI_InfoType.NormalStageInfoEnter);
	}


	void OutBtnUI ()
	{
		UIManager.instance.release_UI ();
		UIManager.instance.BringIn_UI ();
	}
	void HelpBtnUI ()
	{
		UIManager.instance.addUIMenu (UI_InfoType.RequestRuleUI);
	}

	public override void backPopUp ()
	{
		base.backPopUp ();
		// Release runs after the base pop so rows, tab icons and the boss icon are freed whenever
		// this UI is dismissed.
		Release ();
	}
	void Release ()
	{
		Release_ListItem ();
		for (int i=0; i<m_RequestTabBtn.Length; i++)
		{
			m_RequestTabBtn[i].Release ();
		}
		if (m_BossIconObj != null)
			m_BossIconObj.Release ();
	}



	void set_TabBtn ()
	{
		for (int i=0; i<m_RequestTabBtn.Length; i++)
		{
			// Each tab label joins its dungeon type name with a shared suffix text, and each touch
			// comes back to TouchRequestTabBtn with that tab's index.
			m_RequestTabBtn[i].set_TabBtn (i, 
				TextData.FormatText(TextData.StatInfoText[0], 
					TextData.get_ReqDungeonTypeText(m_RequestTabType[i]),
					TextData.RequestText[26]),
				TouchRequestTabBtn);
		}
	}


	//リクエスト系
	//キャンセルボタンを押した
	void MyRequestCancel ()
	{
		// Nothing happens with no request or a cleared one, and a cancel that is too early shows a
		// notice instead of the confirmation.
		if (UserMain.instance.myRequestData == null)
			return;
		if (UserMain.instance.myRequestData.requestState == RequestState.Clear)
			return;
		if (isPossibleReqCancel (UserMain.instance.myRequestData) == false)
		{
			PopUpManager.instance.addTimePopDialog (TextData.RequestText[27]);
			return;
		}
		
		// The server call is made only after the player confirms, in RequestCancelPopResult.
		PopupData popData = new PopupData (PopupType.Choise, null, TextData.RequestText[19], RequestCancelPopResult);
		PopUpManager.instance.addPopDialog (PopUpUI.NormalPop, popData);
	}
	void RequestCancelPopResult (PopResult _result, object _param)
	{
		if (_result == PopResult.Yes)
		{
			//血の募集を取り下げる
			NetManager.instance.Send_ChgReqBrd (2, Receive_ReqCancel);
		}
	}
	void Receive_ReqCancel (Dictionary<string, object> _data)
	{
		// The own request is refreshed first so the panel reflects the cancellation before rewards
		// are handled.
		set_MyRequest (_data);
		if (_data.ContainsKey (JsonKey.Goods))
		{
			List<GetItemData> list = new List<GetItemData> ();
			UserMain.instance.Receive_CommonGetItem (_data, list);
			// A reward popup appears only when exactly one item was collected; any other count
			// shows none.
			if (list.Count == 1)
			{
				UIManager.instance.make_GetItemPopup (new GetItemData (list [0].itemIconType, list [0].itemID, list [0].itemCount));
			}
			list.Clear ();
		}
		// Re-requests the list for the current tab so the board reflects the cancellation.
		reset_List (m_RequestTabType[m_SelectIndex]);
	}

	//達成ボタンを押した。
	void MyRequestCom ()
	{
		// A cleared request is claimed, an expired one asks whether to continue, and within the
		// time limit nothing happens.
		if (UserMain.instance.myRequestData.requestState == RequestState.Clear)
		{
			//5回クリアなので受領
			NetManager.instance.Send_ClrReqBrd (Receive_ClrReqBrd);
		}
		else
		{
			//契約失敗ポップアップ
			if (UserMain.instance.myRequestData.requestEndTime < TimeManager.instance.Now)
			{
				PopupData popData = new PopupData (PopupType.Choise, null, TextData.RequestText[23], RequestContinuePopResult);
				PopUpManager.instance.addPopDialog (PopUpUI.NormalPop, popData);
				
			}
		}
	}
	void RequestContinuePopResult (PopResult _result, object _param)
	{
		if (_result == PopResult.Yes)
			NetManager.instance.Send_ChgReqBrd (1, Receive_ContinueRequest);
	}
	void Receive_ContinueRequest (Dictionary<string, object> _data)
	{
		//実際の時刻を反映
		set_MyRequest (_data);
		
		// Runs after set_MyRequest so the stage index sent comes from the refreshed request data.
		NetSockets.instance.Send_DGN_SUPOORT_REQUEST (UserMain.instance.myRequestData.stgIdx);
	}

	void Receive_ClrReqBrd (Dictionary<string, object> _data)
	{
		string strNickName = JsonDecode.toString (JsonKey.ClrNkNm, _data);
		Debug.LogError("clrNickName:" + strNickName);
		//アチーブがあれば更新してもらう
		if(_data.ContainsKey(JsonKey.AchiLst))
		{
			// Each achievement entry updates its index, reward index and execution count.
			List<object> lstAchive = JsonDecode.toList(JsonKey.AchiLst, _data);
			for (int i = 0; i < lstAchive.Count; ++i)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)lstAchive[i];
				
				int nAchiveIndex	= JsonDecode.toInt(JsonKey.AchiIdx, data);
				int nRwdAchiveIndex	= JsonDecode.toInt(JsonKey.RwdAchiIdx, data);
				int nExeCnt			= JsonDecode.toInt (JsonKey.ExeCnt, data);
				
				UserMain.instance.set_AchiData (nAchiveIndex, nRwdAchiveIndex, nExeCnt);
			}
		}
		
		// Marks the request's stage cleared under its own dungeon type, then applies any progress
		// indices the reply includes for normal, elite and tribe stages.
		UserMain.instance.set_StageClear (UserMain.instance.myRequestData.requestDungeonType, UserMain.instance.myRequestData.stgIdx);
		if (_data.ContainsKey (JsonKey.StgIdx))
		{
			UserMain.instance.set_StageClear (DungeonType.Normal, JsonDecode.toInt (JsonKey.StgIdx, _data));
		}
		if (_data.ContainsKey (JsonKey.EltStgIdx))
		{
			UserMain.instance.set_StageClear (DungeonType.Elite, JsonDecode.toInt (JsonKey.EltStgIdx, _data));
		}
		if (_data.ContainsKey (JsonKey.TribStgIdx))
		{
			UserMain.instance.set_StageClear (DungeonType.TribeDungeon, JsonDecode.toInt (JsonKey.TribStgIdx, _data));
		}
		StageTableData tableData = TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx);
		// Stars are raised to 3 when lower and never reduced.
		if (UserMain.instance.get_StageStarNum (UserMain.instance.myRequestData.stgIdx) < 3)
		{
			UserMain.instance.set_StageStarNum (UserMain.instance.myRequestData.stgIdx, 3);
		}
		
		// The announcement names the clearing player and the stage, both in green.
		PopupData popData = new PopupData (TextData.FormatText (TextData.RequestText[18], TextData.Green (strNickName), TextData.Green (TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx).stageName)));
		PopUpManager.instance.addPopDialog (PopUpUI.NormalPop, popData);
		
		
		if (GameData.SelectStage != null)
		{
			StageTableData tempTable = TableDataManager.instance.get_StageTableData (UserMain.instance.myRequestData.stgIdx);
			// When the selected stage shares the cleared stage's dungeon type and world, a flag
			// records whether a world-map UI is open; the same is done below for an open
			// stage-info UI of that exact stage.
			if (GameData.SelectStage.dungeonType == tempTable.dungeonType
				&& GameData.SelectStage.worldNum == tempTable.worldNum)
			{
				if (UIManager.instance.FindUIBase (UI_InfoType.NormalWorld) != null
					|| UIManager.instance.FindUIBase (UI_InfoType.EliteWorld) != null)
				{
					GameData.ResetWorldMapUI = true;
				}
				else
				{
					GameData.ResetWorldMapUI = false;
				}
			}
			
			if (GameData.SelectStage.stageIndex == tempTable.stageIndex)
			{
				if (UIManager.instance.FindUIBase (UI_InfoType.NormalStageInfoEnter) != null
					|| UIManager.instance.FindUIBase (UI_InfoType.EliteStageInfoEnter) != null)
				{
					GameData.ReleaseStgInfoUI = true;
				}
				else
				{
					GameData.ReleaseStgInfoUI = false;
				}
			}
		}
		
		
		// Clears the stored request and hides the panel; it comes last because every step above
		// reads myRequestData.
		set_MyRequest (null);
	}
}
