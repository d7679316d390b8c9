/*
 * Runs a town battle screen as a state machine that Update advances once per frame. Init waits
 * until every room has loaded. Start schedules each room that has a battle result, staggering
 * their start times, and links each fighting room's unit controller to the previous one. Battle
 * waits until those rooms reach End. End waits about a second and then opens the result popup.
 * BringIn records room positions, hides the shared top UI and bottom buttons, and on first entry
 * loads data through set_Init and wires the buttons. BattleSkip forces every room to its end state
 * and jumps to End.
 */
using UnityEngine;
using System;

public class TownBattleUI : UIBase {
	public enum TownBattleState {
		None,
		Init,
		Start,
		Battle,
		End,
		Result
	}
	
	/// <summary>
	/// Set by BringIn and refreshValue; Update and BattleSkip read room positions and objects
	/// through it rather than through this.
	/// </summary>
	static public TownBattleUI instance = null;
	
	/// <summary>
	/// Indexed in parallel with the battle data array in set_Init; every loop in this class skips
	/// null slots.
	/// </summary>
	public TownBattleRoomObj[] m_TownRoomObjArr;
	
	public PvPPlayerInfo[] m_PlayerInfoArr;
	
	TownBattleUI.TownBattleState m_TownBattleState;
	float m_fRunTime;
	
	TownBattleUserData m_TownBattleUserData;
	
	public tk2dUIItem OkBtn;
	public tk2dUIItem SkipBtn;
	public tk2dUIItem ReceiveBtn;
	
	public Transform m_ItemTr;
	
	public tk2dSprite[] RewardIconLst;
	public TextMesh[] RewardTextLst;
	
	public GameObject TopUIParent;
	public GameObject[] RoomObjLst;
	
	/// <summary>
	/// Local positions of RoomObjLst taken in BringIn; used as tween targets when the rooms move
	/// back after the battle.
	/// </summary>
	Vector3[] m_RoomPosLst;
	
	public TownBattleState townBattleState{
		get{return m_TownBattleState;}
		set{m_TownBattleState = value;}
	}
	
	/// <summary>
	/// Seconds between the starts of successive fighting rooms; the third fighting room starts
	/// after 2 * 4 = 8 seconds.
	/// </summary>
	float m_fStartDelay = 4.0f;
	
	float runTime{
		get{return m_fRunTime;}
		set{m_fRunTime = value;}
	}
	
	TownBattleUserData townBattleUserData{
		get{return m_TownBattleUserData;}
	}
	
	public Vector3[] RoomPosLst
	{
		get{return m_RoomPosLst;}
	}
	
	/// <summary>
	/// Unlike the public townBattleState setter, this path also hides SkipBtn on entering End, so
	/// skipping cannot be triggered again.
	/// </summary>
	void set_TownBattleState(TownBattleUI.TownBattleState _state)
	{
		m_TownBattleState = _state;
		
		if(m_TownBattleState == TownBattleState.End)
		{
			SkipBtn.gameObject.SetActive(false);
		}
	}

	public override void backPopUp(){
		// Room resources are released before the base class closes the popup.
		Release();
		base.backPopUp();
	}
	
	void Release()
	{
		for(int i=0; i<m_TownRoomObjArr.Length; ++i)
		{
			if(m_TownRoomObjArr[i] != null)
			{
				m_TownRoomObjArr[i].Release();
			}
		}
	}
	
	public override void BringIn(){
		base.BringIn();
		TownBattleUI.instance = this;
		
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.hide_BotBtn(true);
		
		// Rebuilt on every BringIn. RoomObjLst needs at least two entries, because the second
		// room's stored z is forced to 0. That same room is the one given a z offset when the
		// rooms tween back.
		m_RoomPosLst = new Vector3[RoomObjLst.Length];
		for(int i=0; i<RoomObjLst.Length; ++i)
		{
			m_RoomPosLst[i] = RoomObjLst[i].transform.localPosition;
		}
	
		m_RoomPosLst[1].z = 0.0f;
		
		// The base class's m_bInit gates this block. The loading overlay shown here is hidden by
		// Update once every room reports bLoadCom.
		if (m_bInit == false)
		{
			UIManager.instance.showLoading(true);
			
			set_Init();
			set_TownBattleState(TownBattleState.Init);
			
			OkBtn.OnClick += OkBtnUIOut;
			ReceiveBtn.OnClick += Touch_ReceiveBtn;
			SkipBtn.OnClick += SkipBtnUI;
		}
	}

	public override void refreshValue(){
		base.refreshValue();
		TownBattleUI.instance = this;
	}

	void Update()
	{
		#region Init

		// Null slots count as loaded, so an array with no live rooms moves to Start on the first
		// frame.
		if(townBattleState == TownBattleState.Init)
		{
			// 자원 로딩 체크
			bool bCheck = true;
			for(int i=0; i<m_TownRoomObjArr.Length; ++i)
			{
				if(m_TownRoomObjArr[i] != null && !m_TownRoomObjArr[i].bLoadCom)
				{
					bCheck = false;
					break;
				}
			}
			
			if(bCheck)
			{
				UIManager.instance.loadingCancle();
				UIManager.instance.showLoading(false);
				
				set_TownBattleState(TownBattleState.Start);
			}
		}
		
		#endregion Init

		#region Start

		else if(townBattleState == TownBattleState.Start)
		{
			
			
			// Counts only rooms that fight, so rooms without a result leave no gap. If rooms 0 and
			// 2 fight and room 1 does not, room 0 starts at 0 s and room 2 at 4 s.
			int iStaggerTurn = 0;
			
			//전투
			TownBattleUnitCon FloorCon = null;
			
			for(int i=0; i<m_TownRoomObjArr.Length; ++i)
			{
				
				if(m_TownRoomObjArr[i] != null && m_TownRoomObjArr[i].townBattleData.townResult != TownBattleResult.None)
				{
					m_TownRoomObjArr[i].set_BattleData(iStaggerTurn*m_fStartDelay);
					iStaggerTurn++;
					
					// The first fighting room gets null here. Each later one points to the
					// controller of the fighting room before it, in array order.
					m_TownRoomObjArr[i].m_TownBattleUnitCon.BeforeFloor = FloorCon;
					FloorCon= m_TownRoomObjArr[i].m_TownBattleUnitCon;
									
				}
				else if(m_TownRoomObjArr[i] != null)
				{
					// Rooms without a battle result are put in their no-battle look instead of
					// being scheduled.
					m_TownRoomObjArr[i].set_NoneBattle();
				}
			}
			
			// Start lasts exactly one frame, because the scheduling above must run only once.
			set_TownBattleState(TownBattleState.Battle);
		}
		
		#endregion Start
		
		#region Battle
		
		else if(townBattleState == TownBattleState.Battle)
		{
			
			// Rooms whose result is None are ignored. The loop has no break, but any single
			// unfinished fighting room keeps the state at Battle.
			bool bBattleCheck = true;
			for(int i=0; i<m_TownRoomObjArr.Length; ++i)
			{
				if(m_TownRoomObjArr[i] != null && m_TownRoomObjArr[i].townBattleData.townResult != TownBattleResult.None && m_TownRoomObjArr[i].get_TownBattleRoomState () != TownBattleRoomState.End)
				{
					bBattleCheck = false;
				}
			}
			
			if(bBattleCheck)
			{
				Vector3[] RoomPosLst = instance.RoomPosLst;
				GameObject[] RoomObjLst = instance.RoomObjLst;
				for(int i=0; i<RoomObjLst.Length; ++i)
				{

					// Each room scales to one and moves back to its stored position over 0.5 s.
					// The second room (index 1) gets an extra -400 on z.
					TransManager.instance.Get(RoomObjLst[i]).Scale.Init().set(Vector3.one, 0.5f);
					if(i == 1)
						TransManager.instance.Get(RoomObjLst[i]).position.Init().set(RoomPosLst[i]+(new Vector3(0.0f, 0.0f, -400.0f)), 0.5f);
					else
						TransManager.instance.Get(RoomObjLst[i]).position.Init().set(RoomPosLst[i], 0.5f);
					
				}
				
				// Shows the reward panel, the grandparent of m_ItemTr, which set_Init hid.
				m_ItemTr.transform.parent.parent.gameObject.SetActive(true);
				set_TownBattleState(TownBattleState.End);
			}
			
		}
		
		#endregion Battle

		#region End
		
		else if(townBattleState == TownBattleState.End)
		{
			// runTime starts at 0 and only grows here. The popup opens on the first frame after
			// about one second in End, and switching to Result stops further counting.
			runTime += Time.deltaTime;
			
			if(runTime > 1.0f)
			{
				set_TownBattleState(TownBattleState.Result);
				// The callback given to the popup, PopupResultTownAttack, has an empty body, so
				// closing the popup causes no action here.
				PopUpManager.instance.addPopDialog(PopUpUI.TownAttackResultPopUp, new PopupData(PopupType.Notice, "", "", "", PopupResultTownAttack));
			}
		}
		
		#endregion End
		
		#region Result
		
		else if(townBattleState == TownBattleState.Result)
		{
			
		}
		
		#endregion Result
	}
	
	/// <summary>
	/// Performs the same tween-back as the end of Battle. It then marks every non-null room as
	/// ended with its result image, including rooms that had no battle. Because the state becomes
	/// End, Update still opens the result popup about a second later.
	/// </summary>
	public void BattleSkip()
	{
		Vector3[] RoomPosLst = instance.RoomPosLst;
		GameObject[] RoomObjLst = instance.RoomObjLst;
		for(int i=0; i<RoomObjLst.Length; ++i)
		{

			TransManager.instance.Get(RoomObjLst[i]).Scale.Init().set(Vector3.one, 0.5f);
			if(i == 1)
				TransManager.instance.Get(RoomObjLst[i]).position.Init().set(RoomPosLst[i]+(new Vector3(0.0f, 0.0f, -400.0f)), 0.5f);
			else
				TransManager.instance.Get(RoomObjLst[i]).position.Init().set(RoomPosLst[i], 0.5f);
			
		}
		
		for(int i=0; i<m_TownRoomObjArr.Length; ++i)
		{
			if(m_TownRoomObjArr[i] != null)
			{
				m_TownRoomObjArr[i].m_TownBattleUnitCon.ShowResultImg();
				m_TownRoomObjArr[i].m_TownBattleUnitCon.state = TownBattleRoomState.End;
			}
		}
		
		m_ItemTr.transform.parent.parent.gameObject.SetActive(true);
		set_TownBattleState(TownBattleState.End);
	}

	void OkBtnUIOut()
	{
		
	}

	void PopupResultTownAttack(PopResult _result, System.Object _param)
	{
	}

	#region UIEvent
	
	void Touch_ReceiveBtn()
	{
		// Ignored while rooms are still fighting. Otherwise the main UI is torn down and rebuilt
		// through UIManager.
		if(townBattleState == TownBattleState.Battle)
			return;
		
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
		UIManager.instance.refreshMenuControl();
	}
	
	// Skip btn
	private void SkipBtnUI() 
	{
		// Skipping is refused until room loading has finished and Start has been reached.
		if (townBattleState == TownBattleState.None || townBattleState == TownBattleState.Init)
			return;
		
		BattleSkip();
	}
	
	#endregion UIEvent

	/// <summary>
	/// Needs battleDataArr to be at least as long as m_TownRoomObjArr and RewardIconLst, and needs
	/// two player info slots. Slot 0 shows the user stored in TownManager's battle data as the
	/// Monster team. Slot 1 shows the local player as Hero.
	/// </summary>
	public void set_Init()
	{
		m_TownBattleUserData = TownManager.instance.townBattleUserData;
		
		TownBattleData[] battleDataArr = TownManager.instance.townBattleUserData.townBattleDataArr;
		
		// 타운 전투
		for(int i=0; i<m_TownRoomObjArr.Length; ++i)
		{
			if(m_TownRoomObjArr[i] != null)
			{
				m_TownRoomObjArr[i].set_TownBattleRoom(battleDataArr[i]);
			}
		}
		
		m_PlayerInfoArr[0].setPlayer(townBattleUserData.userNickName, TeamType.Monster, townBattleUserData.userRepMonIndex, townBattleUserData.userOutLineNum);
		m_PlayerInfoArr[1].setPlayer(UserMain.instance.playerNickName, TeamType.Hero, UserMain.instance.RepMonIdx, UserMain.instance.FrmIdx);
		
		
		for(int i=0; i<RewardIconLst.Length; ++i)
		{
			// Reward slot i pairs with battle data i. When that data is null, the icon's parent is
			// hidden and the slot is skipped.
			if(battleDataArr[i] == null)
			{
				if(RewardIconLst[i] != null)
				{
					RewardIconLst[i].transform.parent.gameObject.SetActive(false);
				}
				continue;
			}
			
			RewardIconLst[i].SetSprite(TownManager.get_TownTitleImgIconName(battleDataArr[i].townType));
			int iValue = 0;
			// Reward points are keyed by slot index, and a missing key shows 0.
			if(TownManager.instance.RewardPointLst.ContainsKey(i))
			{
				iValue = TownManager.instance.RewardPointLst[i];
			}
			RewardTextLst[i].text = Convert.ToString(iValue);
		}
		
		// The reward panel stays hidden until the battle ends or is skipped.
		m_ItemTr.transform.parent.parent.gameObject.SetActive(false);
	}
}
