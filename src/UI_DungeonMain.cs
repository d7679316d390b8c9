/*
 * Runs the lobby dungeon screen. BringIn makes sure map 1 is loaded and then polls every 0.1 s
 * until the map reports its info. Once it does, initBtn places the 12 Dungeon_UIBtn instances at
 * the map's anchors and refreshes their lock state. Update turns a mouse press and release on the
 * same 3D object into a tap, shrinking the object while it is held. TouchUIObj maps the tapped
 * object back to its button index, which doubles as the DungeonMapType. It checks entry, in some
 * cases waits for a server reply, then RunUIOpenAni turns the camera toward the building and
 * openUI opens the matching menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_DungeonMain : UIBase {

	public GameObject m_btnObj;
	public GameObject m_TouchLockObj;

	/// <summary>
	/// True while a map load is pending. OnEnable restarts the polling coroutine because Unity
	/// stops coroutines when the object is deactivated.
	/// </summary>
	private bool checkEnableLoadingEnd = false;
	/// <summary>
	/// Index i holds the button for (DungeonMapType)i; makeBtn creates all 12 once.
	/// </summary>
	List<Dungeon_UIBtn> m_DungeBtns = new List<Dungeon_UIBtn>();

	private DungeonMapType m_selectType;

	/// <summary>
	/// The first finished load plays the Round1 camera animation, and later loads play Battle1.
	/// </summary>
	bool m_bAniPlay = false;

	/// <summary>
	/// Holds each touched object's first-seen scale. Each press starts from that scale, so quick
	/// repeated presses do not compound the 0.9 shrink.
	/// </summary>
	Dictionary<Object, Vector3> m_BtnScaleDic = new Dictionary<Object, Vector3>();

	GameObject m_selectObj;
	Vector3 m_selObjScale;

	// 랭킹전 등 터치락.
	bool m_bTouchLock = false;

	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_BotBtn(false);
		UIManager.instance.BotUiCont.update_ListButton();

		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);

		// Field of view is 30 by default, 36 for 4:3 and 33 for 3:2; backPopUp restores 52.
		float fieldValue = 30f;
		switch(UIManager.instance.resolutionType)
		{
			case ResolutionType.Resolution4_3 : fieldValue = 36f; break;
			case ResolutionType.Resolution3_2 : fieldValue = 33f; break;
		}
		CameraManager.instance.mainCamera.fieldOfView = fieldValue;

		// If any other map is loaded, it is released and map 1 is loaded, and initBtn runs from
		// the coroutine once loading ends. If map 1 is already ready, only the camera is placed
		// here.
		if(CastleManager.instance.nowMapID != 1)
		{
			UIManager.instance.showLoading(true);
			CameraManager.instance.endBattle();
			CastleManager.instance.releaseMap();
			
			CastleManager.instance.LoadMap(1);

			checkEnableLoadingEnd = true;
			StartCoroutine(checkLoadingEnd());
		}
		else if(CastleManager.instance.isMapInfo())
		{
			CameraManager.instance.setMainCameraTrans(CastleManager.instance.MapCameraTrans(GameData.MapCameraTransNo));
		}

		// The first call only creates the buttons, which are positioned later by initBtn. Later
		// calls release the touch lock left by the open animation and refresh the lock state.
		if(!m_bInit)
		{
			m_bInit = true;
			makeBtn();
		}
		else
		{
			set_TouchLock(false);
			refreshValue();
		}
		
		GuildManager.instance.check_CaptureRankReset();
	}

	/// <summary>
	/// Besides blocking taps and showing the lock overlay, this sets the UI animation state to Run
	/// while locked and End otherwise.
	/// </summary>
	void set_TouchLock(bool _bLock)
	{
		m_bTouchLock = _bLock;
		m_TouchLockObj.SetActive(_bLock);
		m_UIAniState = _bLock ? UIAniState.Run : UIAniState.End;
	}

	/// <summary>
	/// Assumes all 12 buttons exist and that each index matches its map type.
	/// </summary>
	public override void refreshValue()
	{
		base.refreshValue();
		for(int i = 0; i < 12; i ++)
		{
			m_DungeBtns[i].updateBtn(getEnterLv((DungeonMapType)i));
		}
	}

	public override void backPopUp()
	{
		base.backPopUp();
		CameraManager.instance.endBattle();
		CastleManager.instance.releaseMap();

		CameraManager.instance.mainCamera.fieldOfView = 52f;
	}

	/// <summary>
	/// Saves only the UI type with default form values, and ends the camera battle state.
	/// </summary>
	public override void Save_UI()
	{
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);

		CameraManager.instance.endBattle();
	}

	/// <summary>
	/// FreeCompanyOut is set by openUI for Guardian. On returning from there the flag is cleared
	/// instead of hiding the loading screen.
	/// </summary>
	public override void Load_UI()
	{
		base.Load_UI();
		if(GameData.FreeCompanyOut)
		{
			GameData.FreeCompanyOut = false;
		}
		else
		{
			UIManager.instance.showLoading(false);
		}
	}

	void OnEnable()
	{
		if(checkEnableLoadingEnd)
		{
			StartCoroutine(checkLoadingEnd());
		}
	}

	/// <summary>
	/// The buttons are only parented here; initBtn positions them once the map is loaded.
	/// </summary>
	void makeBtn()
	{
		GameObject obj = null;
		Transform tr = transform;
		for(int i = 0; i < 12; i ++)
		{
			obj = Instantiate(m_btnObj) as GameObject;
			obj.transform.parent = tr;

			Dungeon_UIBtn btnCont = obj.GetComponent<Dungeon_UIBtn>();
			m_DungeBtns.Add(btnCont);
		}
	}

	/// <summary>
	/// The loop checks every 0.1 s and ends only when the map reports info. It then hides loading,
	/// places the camera and buttons, clears the pending flag and plays a camera animation.
	/// </summary>
	IEnumerator checkLoadingEnd()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.1f);
			
			if(CastleManager.instance.isMapInfo())
			{
				UIManager.instance.loadingCancle();
				UIManager.instance.showLoading(false);
				CameraManager.instance.setMainCameraTrans(CastleManager.instance.MapCameraTrans(GameData.MapCameraTransNo));
				initBtn(CastleManager.instance.get_mapObj().GetComponent<DungeonMapPosData>());
				checkEnableLoadingEnd = false;
				if(!m_bAniPlay)
				{
					CastleManager.instance.playGameCameraAni(BattleRound.Round1);
				}
				else
				{
					CastleManager.instance.playGameCameraAni(CastleManager.CameraAni.Battle1);
				}
				m_bAniPlay = true;
				break;
			}
		}
	}

	/// <summary>
	/// Buttons beyond the map's anchor count are not set up. DungeonEffectObjs is read with the
	/// same index. Tutorial button ids run from 17 to 28.
	/// </summary>
	void initBtn(DungeonMapPosData pDungeonPosData)
	{
		for(int i = 0; i < 12; i ++)
		{
			if(i < pDungeonPosData.DungeonObjPos.Length)
			{
				m_DungeBtns[i].setBtn(pDungeonPosData.DungeonObjPos[i], pDungeonPosData.DungeonEffectObjs[i], (DungeonMapType)i);

				if(TutoManager.instance.IsPlay)
				{
					TutoManager.instance.BtnAdd(17 + i, m_DungeBtns[i].UIObj).SetPosChangeFlag(false).SetViewCamera(CameraManager.instance.mainCamera).ChangeArrowPos = new Vector3(47f, 48f, 0f);
				}
			}
		}
		
		refreshValue();
	}
	
	/// <summary>
	/// A press counts only when the pointer is not over a UI event or a tutorial is running, and
	/// objects on the GUI layer are ignored.
	/// </summary>
	void Update()
	{
		if(Input.GetMouseButtonDown(0) && (!CameraManager.instance.checkUIEvent(Input.mousePosition) || TutoManager.instance.IsPlay))
		{
			m_selectObj = CameraManager.instance.check_TouchObj();
			if(m_selectObj != null)
			{
				if(m_selectObj.layer == LayerMask.NameToLayer(TextData.GUILayer))
				{
					m_selectObj = null;
					return;
				}

				if(!m_BtnScaleDic.ContainsKey(m_selectObj))
					m_BtnScaleDic.Add(m_selectObj, m_selectObj.transform.localScale);

				m_selectObj.transform.localScale = m_BtnScaleDic[m_selectObj];
				m_selObjScale = m_BtnScaleDic[m_selectObj];

				TransAni.Scale(m_selectObj).set(m_selObjScale * 0.9f, 0.2f);
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			// The saved scale is restored first. A tap then fires only if the release hits the
			// same object as the press.
			if(m_selectObj != null)
			{
				m_selectObj.transform.localScale = m_selObjScale;
				
				if(!CameraManager.instance.checkUIEvent(Input.mousePosition) || TutoManager.instance.IsPlay)
				{
					GameObject obj = CameraManager.instance.check_TouchObj();
					if(obj != null)
					{
						if(obj == m_selectObj)
						{
							TouchUIObj(m_selectObj);
						}
					}
				}
				m_selectObj = null;
			}
		}
	}

	/// <summary>
	/// Taps are ignored while locked. During a tutorial, only the object the current TOUCH_BTN step
	/// expects is accepted, and accepting it advances the tutorial.
	/// </summary>
	void TouchUIObj(GameObject touchObj)
	{
		if(m_bTouchLock)
			return;
		
		bool bEnable = true;
		if(TutoManager.instance.IsPlay)
		{
			bEnable = false;
			TutoData tutoData = TutoManager.instance.TutoNowData;

			if(tutoData.kind == TutoKind.TOUCH_BTN)
			{
				if(tutoData.touchObj.Obj == touchObj)
				{
					bEnable = true;
					TutoManager.instance.TutoNext();
				}
			}
		}
		
		if(!bEnable)
			return;
		
		for(int i = 0; i < 12; i ++)
		{
			if(m_DungeBtns[i].UIObj == touchObj)
			{
				// 입장 가능?
				m_selectType = (DungeonMapType)i;
				// DrawItem and Guild have no case, so tapping them does nothing here.
				switch(m_selectType)
				{
					case DungeonMapType.TimeTower :
						TimeDungeonBtnUI();
						break;
					case DungeonMapType.Market :
						if(checkMenuEnter(TableDataManager.instance.getDungeonShopOpenLv(), 6))
						{
							RunUIOpenAni();
						}
						break;
					case DungeonMapType.EquipDungeon :
						EquipDungeonBtnUI();
						break;
					case DungeonMapType.Elba :
						ElbaBtnUI();
						break;
					case DungeonMapType.DayDungeon :
						DailyDungeonBtnUI();
						break;
					case DungeonMapType.RankBattle :
						m_RankBattleBtnUI();
						break;
					case DungeonMapType.Alchemy :
						TownBtnUI();
						break;
					case DungeonMapType.Guardian :
						FreeCompanyUI();
						break;
					case DungeonMapType.NetMode :
						NetModeUI();
						break;
					case DungeonMapType.ServerWorldBoss :
						WorldBossBtnUI();
						break;
				}
				
				break;
			}
		}
	}

	bool checkMenuEnter(int nLimitLv, int nKeepOutIndex)
	{
		return PopUpManager.instance.checkMenuEnter(nLimitLv, nKeepOutIndex);
	}

	/// <summary>
	/// Returns the entry level if it is above the player's level, otherwise 0. Example: Elba needs
	/// 25, so a level-24 player gets 25 (locked) and a level-25 player gets 0. Types without a
	/// case, DrawItem and Guild, always return 0.
	/// </summary>
	int getEnterLv(DungeonMapType _type)
	{
		int nLv = 0;
		switch(_type)
		{
			case DungeonMapType.TimeTower	: nLv = 17; break;
			case DungeonMapType.Market		: nLv = TableDataManager.instance.getDungeonShopOpenLv(); break;
			case DungeonMapType.EquipDungeon: nLv = 15; break;
			case DungeonMapType.Elba		: nLv = 25; break;
			case DungeonMapType.DayDungeon	: nLv = 13; break;
			case DungeonMapType.RankBattle	: nLv = 12; break;
			case DungeonMapType.Alchemy		: nLv = 30; break;
			case DungeonMapType.Guardian	: nLv = 9; break;
			case DungeonMapType.NetMode		: nLv = 28; break;
			case DungeonMapType.ServerWorldBoss		: nLv = 35; break;
		}

		return nLv > UserMain.instance.playerLv ? nLv : 0;
	}

	void DailyDungeonBtnUI()
	{
		if(checkMenuEnter(13, 1))
		{
			RunUIOpenAni();
		}
	}

	void EquipDungeonBtnUI()
	{
		if(checkMenuEnter(15, 2))
		{
			RunUIOpenAni();
		}
	}

	void TimeDungeonBtnUI()
	{
		if(checkMenuEnter(17, 10))
		{
			RunUIOpenAni();
		}
	}

	void ElbaBtnUI()
	{
		if(checkMenuEnter(25, 3))
		{
			RunUIOpenAni();
		}
	}

	/// <summary>
	/// Locks touch and sends the request. The data callback runs the open animation, and the result
	/// callback releases the lock.
	/// </summary>
	void m_RankBattleBtnUI()
	{
		if(checkMenuEnter(12, 0))
		{
			set_TouchLock(true);
			NetManager.instance.Send_PvpEnter(reciveRankBattleData, receiveRankBattleResult);
		}
	}

	void reciveRankBattleData(Dictionary<string, object> _pData)
	{
		RankBattleManager.instance.setRankUserBattleData(_pData);
		RunUIOpenAni();
	}

	void receiveRankBattleResult(Dictionary<string, object> _pData)
	{
		set_TouchLock(false);
	}

	void FreeCompanyUI()
	{
		if(checkMenuEnter(9, 9))
		{
			set_TouchLock(true);
			NetManager.instance.Send_FreCmyEnter(false, Receive_FreeCmyEnter);
		}
	}

	void Receive_FreeCmyEnter(Dictionary<string, object> _data)
	{
		FreeCompanyManager_2.instance.Receive_FreeCompanyEnter(_data);
		RunUIOpenAni();
	}

	void TownBtnUI()
	{		
		if(checkMenuEnter(30, 7))
		{
			set_TouchLock(true);
			NetManager.instance.Send_TownEnter(recive_TownData);
		}
	}

	void recive_TownData(Dictionary<string, object> _pData)
	{
		TownManager.instance.Receive_Town(_pData);
		RunUIOpenAni();
	}

	void NetModeUI()
	{
		if(checkMenuEnter(28, 11))
		{
			RunUIOpenAni();
		}
	}

	/// <summary>
	/// This also locks the top UI, which is released in ReceiveWorldBossResult or when openUI opens
	/// the world boss menu.
	/// </summary>
	void WorldBossBtnUI()
	{
		if(checkMenuEnter(35, 12))
		{
			set_TouchLock(true);
			UIManager.instance.TopUiCont.TouchLock = true;
			NetManager.instance.Send_WorldBossEnter(ReceiveWorldBossData, ReceiveWorldBossResult);
		}
	}

	void ReceiveWorldBossData(Dictionary<string, object> _data)
	{
		ServerWorldBossManager.instance.SetServerWorldBossData(_data);
		RunUIOpenAni();
	}

	void ReceiveWorldBossResult(Dictionary<string, object> _data)
	{
		set_TouchLock(false);
		UIManager.instance.TopUiCont.TouchLock = false;
	}

	/// <summary>
	/// Locks touch, then tweens the camera toward the selected building over 0.8 s, and openUI runs
	/// when the rotation tween completes.
	/// </summary>
	void RunUIOpenAni()
	{
		set_TouchLock(true);

		//camera move and local rot
		Vector3 dstPos = m_DungeBtns[(int)m_selectType].UIObj.transform.position;
		if(m_selectType == DungeonMapType.ServerWorldBoss) dstPos += new Vector3(0.0f, 20.0f, 0.0f);
		
		// The target rotation is found by briefly calling LookAt on the camera and then restoring
		// the original rotation, so the tween starts from the camera's current pose. For the world
		// boss the target is raised 20 units.
		Quaternion oriRot = CameraManager.instance.m_mainCameraTrans.rotation;
		CameraManager.instance.m_mainCameraTrans.LookAt(dstPos);
		
		Vector3 rot1 = CameraManager.instance.m_mainCameraTrans.rotation.eulerAngles;
		Vector3 pos1 = CameraManager.instance.m_mainCameraTrans.position;
		// The target position is 60% of the way to the building. Example: camera at (0,0,0) and
		// building at (10,0,0) give (6,0,0).
		Vector3 pos2 = Vector3.Lerp(pos1, dstPos, 0.6f);
		
		CameraManager.instance.m_mainCameraTrans.rotation = oriRot;

		TransManager.instance.Get(CameraManager.instance.mainCameraTrans.gameObject).Rotation.set(rot1, 0.8f, openUI);
		TransManager.instance.Get(CameraManager.instance.mainCameraTrans.gameObject).position.set(pos2, 0.8f);
	}
	
	/// <summary>
	/// Most types dismiss the current UI and add their menu.
	/// </summary>
	void openUI(Trans _trans)
	{
		switch(m_selectType)
		{
			case DungeonMapType.TimeTower :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.TimeTowerUI);
				break;
			}
			case DungeonMapType.Market :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
				break;
			}
			case DungeonMapType.EquipDungeon :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.EquipDungeon);
				break;
			}
			case DungeonMapType.Elba :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.ElbaUI);
				break;
			}
			case DungeonMapType.DayDungeon :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.DailyDungeon);
				break;
			}
			case DungeonMapType.RankBattle :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Main);
				break;
			}
			case DungeonMapType.Alchemy :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.TownUI);
				break;
			}
			// Guardian does not dismiss; it sets FreeCompanyOut, which Load_UI checks later, and
			// starts free company mode.
			case DungeonMapType.Guardian :
			{
				GameData.FreeCompanyOut = true;
				FreeCompanyManager_2.instance.startFreeCompany();
				break;
			}
			case DungeonMapType.NetMode :
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.NetDungeonMainUI);
				break;
			}
			case DungeonMapType.ServerWorldBoss :
			{
				UIManager.instance.TopUiCont.TouchLock = false;
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.ServerWorldBossUITitle);
				break;
			}
		}
	}
	
}
