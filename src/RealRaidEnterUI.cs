/*
 * Runs the real-raid waiting room. On the first BringIn it registers DataSetting and KickOutEvent
 * as socket callbacks, and each room packet from the server rebuilds the five user slots from
 * RaidManager.instance.RoomUser. The same rebuild picks which start, ready, cancel, out and invite
 * controls show, based on whether the local player is room master and ready. When the room state
 * becomes LOAD_WAIT, the start request is sent once; Update waits at least START_DELAYTIME seconds
 * and then for the reply before handing the room users to BattleManager and switching to the raid
 * loading state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RealRaidEnterUI : UIBase {
	//--------------------------------
	// 채팅 윈도우
	public RealRaidChatting_Window m_ChattingWindow;
	// 나가기 버튼
	public tk2dUIItem m_OutBtn;
	// 룸 체인지
	public tk2dUIItem m_RoomChangeBtn;
	/// <summary>
	/// Parents of the right and left button groups; DataSetting centers both when the invite button
	/// shows, and otherwise moves the right group to x -90 and the left to x +90.
	/// </summary>
	public Transform m_RightBtnTr;
	public Transform m_LeftBtnTr;
	// 초대 버튼
	public tk2dUIItem m_InviteBtn;
	// 출격 버튼
	public tk2dUIItem m_StartBtn;
	// 준비 버튼
	public tk2dUIItem m_ReadyBtn;
	public tk2dUIItem m_ReadyCancelBtn;
	// 출격 버튼 내부 오브젝트
	public tk2dSlicedSprite m_StartBtnBack;
	public tk2dSprite m_StartBtnText;
	// 준비 버튼 내부 오브젝트
	public tk2dSlicedSprite m_ReadyBtnBack;
	public tk2dSprite m_ReadyBtnText;
	// 유닛 아이콘 붙을 곳
	public Transform m_UnitObjTr;
	// 방장인 경우 적이 있는 곳에 붙는 버튼
	public GameObject m_LockObj;
	public TextLabel m_WarningText;
	//--------------------------------
	private float START_X = -400.0f;
	private float GAP_X = 200.0f;
	/// <summary>
	/// Minimum seconds Update waits after the start request is sent before it checks whether the
	/// reply has arrived.
	/// </summary>
	private float START_DELAYTIME = 1.0f;

	/// <summary>
	/// One list item per room slot, indexed like RaidManager.instance.RoomUser; null means the slot
	/// has no item. DataSetting indexes this array with RoomUser's indexes, so RoomUser must hold
	/// at most five entries.
	/// </summary>
	private RealRaidEnterListItem[] m_RaidUserListItem = new RealRaidEnterListItem[5];

	// 방장 여부
	private bool m_bRoomMaster = false;
	/// <summary>
	/// Table index of the raid stage, copied from RaidManager in init_Room; read for the start
	/// request and for the boss unit's level.
	/// </summary>
	private int m_nStageIndex = 0;
	// 준비버튼을 눌렀는지
	private bool m_bReady = false;
	// 출격 버튼을 누르고 패킷 보냈는지
	private bool m_bSendStart = false;
	// 출격 버튼을 누르고 네트워크적으로 성공했는지
	private bool m_bReceiveStart = false;

	// 1명이 나갔을 때 10초 후에 자동으로 방장이 나가지게
	private float m_fTimeOutCount = 0.0f;
	/// <summary>
	/// Counts down in Update after the start request; while it is positive, the leave countdown is
	/// not processed.
	/// </summary>
	private float m_fStartDelayTime = 0.0f;
	// 강제 퇴장 체크용
	private int m_nKickUserIndex = -1;

	//--------------------------------
	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_TopUI( true );

		// Handlers and socket callbacks are attached only on the first BringIn, so opening the
		// screen again does not add duplicate OnClick handlers.
		if (m_bInit == false)
		{
			m_bInit = true;

			m_bSendStart = false;

			m_ReadyBtn.OnClick += ReadyBtnUI;
			m_ReadyCancelBtn.OnClick += ReadyCancelUI;
			m_OutBtn.OnClick += OutBtnUI;
			m_StartBtn.OnClick += StartBtnUI;
			m_RoomChangeBtn.OnClick += ChangeNormalRoomBtnUI;
			m_InviteBtn.OnClick += InviteBtnUI;

			init_Room();
		}
	}

	//-------------------------------------------------------------------------------------------
	/** Func :Update
	 *  Desc :UI 관련 갱신 처리.
	 */
	void Update () {
		// The start wait takes priority over the leave countdown, so only one of them advances in
		// a frame.
		if (0.0f < m_fStartDelayTime)
		{
			m_fStartDelayTime -= Time.deltaTime;
			if (m_fStartDelayTime <= 0.0f)
			{
				// If the reply has not arrived when the wait runs out, the check repeats every 0.1
				// seconds until receive_CbrStart sets m_bReceiveStart.
				if (m_bReceiveStart == true)
				{
					// 응답이 왔음
					m_fStartDelayTime = 0.0f;
					// 배틀에 사용하기 위한 정보를 넘겨준다
					BattleManager.instance.set_RealRaidUnit( RaidManager.instance.RoomUser );
					// The room's boss at the raid's entry level; its HP is the room's (RaidManager.BossMaxHp).
					BattleManager.instance.realRaidBossUnitData = new UnitData( RaidManager.instance.BossTableID, TableDataManager.instance.get_RealRaidTableData( m_nStageIndex ).enterUserLevel, 1, true );
					// The current UI stack is saved before every UI is released, and then the main
					// state moves to loading the raid.
					UIManager.instance.save_UI();
					UIManager.instance.showLoading( true );
					UIManager.instance.release_AllUI();
					Main.instance.set_State( MainState.LoadRealRaid );
				}
				else
					m_fStartDelayTime = 0.1f;
			}
		}
		else if (0.0f < m_fTimeOutCount)
		{
			m_fTimeOutCount -= Time.deltaTime;
			// The cast truncates to whole seconds, so 7.8 seconds left shows as 7.
			int nTimeout = (int)m_fTimeOutCount;
			m_WarningText.text = TextData.FormatText(TextData.RaidText[22], nTimeout);
			if (m_fTimeOutCount <= 0.0f)
			{
				m_fTimeOutCount = 0.0f;
				m_WarningText.gameObject.SetActive(false);

				// 방장이었으면 방장도 타임 아웃
				if (true == m_bRoomMaster)
				{
					// The room master leaves through OutBtnUI and sees the same popup text that
					// KickOutEvent shows.
					OutBtnUI();
					PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,new PopupData(TextData.RaidText[8]));
				}
			}
		}
	}

	//--------------------------------
	// 강제 퇴장 이벤트 추가 함수
	private void KickOutDel(DelNetReceiveCall _del)
	{
		// backPopUp calls this with null when the screen closes.
		NetSockets.instance.AddEventCall( NETKIND.RAID_ROOM_FORCE_OUT, _del );
	}
	// 기타 강퇴 또는 재접속때 인포 갱신을 위한 패킷 들어올 때 리프레쉬
	private void SetSocketDel(DelNetReceiveCall _del)
	{
		// User-change and room-out packets both go to the same handler, so DataSetting reruns on
		// either one.
		NetSockets.instance.AddEventCall( NETKIND.MATCH_SET_USER, _del );
		NetSockets.instance.AddEventCall( NETKIND.ROOM_OUT, _del );
	}
	// 강제 퇴장 이벤트 알림창 등 추가 이벤트 함수
	private void KickOutEvent()
	{
		// 강제 퇴장 되었습니다
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,new PopupData(TextData.RaidText[8]));
		NetSockets.instance.RaidInit();
		OutBtnUI();
	}
	//--------------------------------
	private void DataSetting()
	{
		// With no connected users the screen leaves at once and builds nothing.
		if (RaidManager.instance.ConnectCount == 0)
		{
			OutBtnUI();
			return;
		}

		// 볼륨 프리팹 로드
		UnityEngine.GameObject pItemobj;
		// The prefab is loaded on every call, but it is instantiated only for slots that do not
		// yet have an item.
		Object pPrefabVolume = Resources.Load("UI_RH/ListItem/RealRaidEnterListItem");

		// m_bRoomMaster is only ever set to true, never back to false, so the flag stays set for
		// the rest of this screen's life.
		if (RaidManager.instance.MyUnitIndex == RaidManager.instance.RoomMasterIdx)
			m_bRoomMaster = true;

		// Only the master of a secret room gets the lock object and the invite button.
		if (true == m_bRoomMaster && RaidManager.instance.roomState == RoomState.SECRET_ROOM)
		{
			m_LockObj.SetActive(true);
			m_InviteBtn.gameObject.SetActive(true);
			m_RightBtnTr.localPosition = Vector3.zero;
			m_LeftBtnTr.localPosition = Vector3.zero;
		}
		else
		{
			m_LockObj.SetActive(false);
			m_InviteBtn.gameObject.SetActive(false);
			m_RightBtnTr.localPosition = new Vector3(-90f, 0f, 0f);
			m_LeftBtnTr.localPosition = new Vector3(90f, 0f, 0f);
		}

		RealRaidEnterListItem pListItem;
		int nReadyCount = 0;
		// Each slot is reconciled against RoomUser: an empty slot destroys its item, and an
		// occupied slot reuses or creates one, so repeated packets never duplicate items.
		for (int i = 0; i < RaidManager.instance.RoomUser.Length; ++i)
		{
			RaidUserData readyData = RaidManager.instance.RoomUser[i];
			if (null == readyData)
			{
				if (null != m_RaidUserListItem[i])
				{
					m_RaidUserListItem[i].Release();
					UnityEngine.Object.Destroy(m_RaidUserListItem[i].gameObject);
					m_RaidUserListItem[i] = null;
				}
				continue;
			}
			bool bActiveKickout = false;
			bool bIsMine = i == RaidManager.instance.MyUnitIndex;
			// Only the master sees kick buttons, and never on their own slot.
			if (m_bRoomMaster == true)
				bActiveKickout = !bIsMine;

			if (null == m_RaidUserListItem[i])
			{
				pItemobj = Object.Instantiate(pPrefabVolume) as UnityEngine.GameObject;
				pListItem = pItemobj.GetComponent<RealRaidEnterListItem>();
				pItemobj.transform.parent = m_UnitObjTr;
				// For example, slot 3 is placed at x = -400 + 3 * 200 = 200.
				pItemobj.transform.localPosition = get_IconPos(i);
				pListItem.set_ListItem(readyData, i, UnitChangeDel, KickoutDel);
				m_RaidUserListItem[i] = pListItem;
			}
			else
			{
				m_RaidUserListItem[i].set_ListItem( readyData, i, UnitChangeDel, KickoutDel );
			}
			m_RaidUserListItem[i].set_ActiveKickoutBtn( bActiveKickout );

			if (readyData.ReadyFlg == true)
				++nReadyCount;
		}

		if (true == m_bRoomMaster)
		{
			Debug.Log( "RaidManager.instance.RoomUser : " + (RaidManager.instance.RoomUser == null) );
			Debug.Log( "RaidManager.instance.RoomUser Length : " + RaidManager.instance.RoomUser.Length );
			Debug.Log( "RaidManager.instance.MyUnitIndex : " + RaidManager.instance.MyUnitIndex );
			// If the master's own slot has no unit, the start button stays hidden.
			if (RaidManager.instance.RoomUser[RaidManager.instance.MyUnitIndex].unit != null)
			{
				// 출격 버튼을 눌러 출격할 수 있는지에 대한 체크
				bool bReady = false;
				// Start needs the ready count to be at least ConnectCount minus one; with 4
				// connected, 3 ready players are enough.
				if( nReadyCount >= RaidManager.instance.ConnectCount-1 )
				{
					bReady = true;
				}
				set_ActiveStartBtn( bReady );
			}
			else
				set_ActiveStartBtn( false );
			m_ReadyBtn.gameObject.SetActive(false);
			m_ReadyCancelBtn.gameObject.SetActive(false);
			m_OutBtn.gameObject.SetActive(true);
		}
		else
		{
			// 방장이 아닌 입장자
			set_ActiveStartBtn(false);
			// A non-master's ready state is read from server data, so the buttons follow the
			// server rather than local clicks.
			m_bReady = RaidManager.instance.RoomUser[RaidManager.instance.MyUnitIndex].ReadyFlg;

			if (m_bReady)
			{
				m_ReadyBtn.gameObject.SetActive(false);
				m_ReadyCancelBtn.gameObject.SetActive(true);
				m_OutBtn.gameObject.SetActive(false);
			}
			else
			{
				m_OutBtn.gameObject.SetActive(true);
				m_ReadyCancelBtn.gameObject.SetActive(false);
				m_ReadyBtn.gameObject.SetActive(true);

				// The ready button responds only when the player's slot has a unit; the gray tint
				// marks it as inactive.
				bool bReal = RaidManager.instance.RoomUser[RaidManager.instance.MyUnitIndex].unit != null;
				m_ReadyBtn.enabled = bReal;
				if (bReal == true)
				{
					m_ReadyBtnBack.color = Color.white;
					m_ReadyBtnText.color = Color.white;
				}
				else
				{
					m_ReadyBtnBack.color = Color.gray;
					m_ReadyBtnText.color = Color.gray;
				}
			}
		}

		// m_bSendStart makes the start request go out only once, even though later packets rerun
		// DataSetting while the state is LOAD_WAIT.
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
		{
			// 마지막 루틴이었으면 스타트 버튼을 비활성화 시키고 시작 패킷을 보낸다
			if (m_bSendStart == false)
			{
				m_bSendStart = true;
				m_fStartDelayTime = START_DELAYTIME;

				// 서버에서 정상적으로 받아들여졌을 시에 방 입장
				// 실패시 중간에 나간 놈이 있다는것이므로 로그(없음)와 UI(대기실로) 처리
				RealRaidTableData pRealRaidTableData = TableDataManager.instance.get_RealRaidTableData( m_nStageIndex );
				// receive_CbrStart marks success for Update to poll; the second callback leaves
				// the room and returns to the previous UI.
				NetManager.instance.Send_CbrStart( pRealRaidTableData.enterUserLevel, pRealRaidTableData.worldNum, receive_CbrStart, receive_ResultCode );

				m_WarningText.gameObject.SetActive(false);
				// The leave countdown and the start button are cleared so that nothing competes
				// with the pending start.
				m_fTimeOutCount = 0.0f;
				set_ActiveStartBtn(false);
			}
		}
		else
		{
			// 1명이라도 나갔다면 타임 카운트 체크
			if (nReadyCount >= 4)
			{
				// The countdown starts at 10 seconds only when none is already running, so
				// repeated packets do not restart it.
				if (m_fTimeOutCount <= 0.0f)
				{
					m_fTimeOutCount = 10.0f;
					m_WarningText.gameObject.SetActive(true);
				}
			}
			else
			{
				// 모두 입장해있으면 체크 꺼줌
				m_fTimeOutCount = 0.0f;
				m_WarningText.gameObject.SetActive(false);
			}
		}
	}

	private void receive_CbrStart(Dictionary<string, object> _pData)
	{
		// Update polls this flag once the start delay runs out; the reply also carries the user's
		// updated free entry count.
		m_bReceiveStart = true;

		int nCbrFreCnt = JsonDecode.toInt( JsonKey.CbrFreCnt, _pData );
		UserMain.instance.set_RealraidFreeCnt( nCbrFreCnt );
	}
	
	private void receive_ResultCode(Dictionary<string, object> _pData)
	{
		// On this callback the room is left on the server and the UI returns to the previous
		// screen.
		NetSockets.instance.SendRoomOut();

		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	private void set_ActiveStartBtn(bool _bActive)
	{
		m_StartBtn.gameObject.SetActive(_bActive);
	}

	//--------------------------------
	// 1. 유닛 변경 델리게이트
	private void UnitChangeDel(int _index)
	{
		// Only the local player's own slot opens the hero change screen; taps on other slots do
		// nothing.
		if (_index == RaidManager.instance.MyUnitIndex)
		{
			UIManager.instance.addUIMenu( UI_InfoType.RealRaidHeroChangeUI, null );
		}
	}
	//--------------------------------
	// 2. 강제 퇴장 델리게이트
	private void KickoutDel(int _index)
	{
		// The index is stored because the popup answer arrives later, in KickOutPopResult.
		m_nKickUserIndex = _index;
		if (RaidManager.instance.RoomUser[m_nKickUserIndex] != null)
		{
			// 해당플레이어를 방에서 내보내시겠습니까? (%1)
			PopupData pData = new PopupData(PopupType.Choise,null, TextData.FormatText(TextData.RaidText[7],RaidManager.instance.RoomUser[_index].NickName), KickOutPopResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, pData);
		}
	}

	private void KickOutPopResult(PopResult res,object o)
	{
		// The slot is checked again because RoomUser may have changed while the popup was open.
		if(RaidManager.instance.RoomUser[m_nKickUserIndex] != null && res == PopResult.Yes)
		{
			NetSockets.instance.SendRaidRoomForceOut(RaidManager.instance.RoomUser[m_nKickUserIndex].UserID);
		}
	}
	//--------------------------------
	// 아이템 위치
	private Vector3 get_IconPos(int _index)
	{
		Vector3 pos = new Vector3(START_X, 0.0f, 0.0f);
		pos.x += _index * GAP_X;
		return pos;
	}
	//--------------------------------
	private void init_Room()
	{
		// The stage index is set before the callbacks are registered, because the start request in
		// DataSetting reads it.
		m_nStageIndex = RaidManager.instance.RaidStageIndex;
		//--------------------------------
		this.SetSocketDel(DataSetting);
		this.KickOutDel(KickOutEvent);
	}

	public override void backPopUp()
	{
		base.backPopUp();

		// No room-out is sent during LOAD_WAIT, so closing the screen for the raid load keeps the
		// room.
		if( RaidManager.instance.roomState != RoomState.LOAD_WAIT )
		{
			NetSockets.instance.SendRoomOut();
		}

		m_ChattingWindow.Release();
		SetSocketDel(null);
		KickOutDel(null);

		// Release frees each item's contents but does not destroy the item objects.
		Release();
	}

	private void Release()
	{
		for (int i = 0; i < m_RaidUserListItem.Length; ++i)
		{
			if (null != m_RaidUserListItem[i])
				m_RaidUserListItem[i].Release();
		}
	}

	// The device back leaves as the out button does (not while the raid loads).
	public override void DeviceBackBtn()
	{
		OutBtnUI();
	}

	public override bool Check_BackKeyEvent()
	{
		return false;
	}

	//--------------------------------
	private void OutBtnUI()
	{
		// Leaving is blocked once loading has begun; the same LOAD_WAIT guard appears on the other
		// buttons.
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
			return;

		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}
	//--------------------------------
	private void ReadyBtnUI()
	{
		// Only the flag is sent; the buttons change when the server's packet reruns DataSetting.
		NetSockets.instance.SendReadyFlag(true);
	}
	//--------------------------------
	private void ReadyCancelUI()
	{
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
			return;

		NetSockets.instance.SendReadyFlag(false);
	}
	//--------------------------------
	private void StartBtnUI()
	{
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
			return;

		if (RaidManager.instance.ConnectCount < 1)
		{
			// %1 명이 입장해있지 않아 출격할 수 없습니다.
			PopUpManager.instance.addTimePopDialog(TextData.FormatText(TextData.RaidText[6], 1));
			return;
		}

		// The master sends its own ready flag rather than a separate start packet; the start
		// request goes out later, when the room reaches LOAD_WAIT.
		NetSockets.instance.SendReadyFlag(true);

		//--------------------------------
		set_ActiveStartBtn(false);
	}
	//--------------------------------
	private void ChangeNormalRoomBtnUI()
	{
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
			return;

		// Turning the room into a normal room applies only to secret rooms.
		if (RaidManager.instance.roomState != RoomState.SECRET_ROOM)
			return;

		// 룸 해제
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.RaidText[10], PopupResultChangeNormalRoom));
	}

	private void PopupResultChangeNormalRoom(PopResult res,object o)
	{
		if (res != PopResult.Yes )
			return;

		// The state is checked again because it may have changed while the popup was open.
		if (RaidManager.instance.roomState != RoomState.SECRET_ROOM)
			return;

		NetSockets.instance.ReceiveRaidRoomRecruit();
	}

	//--------------------------------
	private void InviteBtnUI()
	{
		if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
			return;

		// 아이디 입력창 업
		PopupData pData = new PopupData(PopupType.None, "ImageText_297",  TextData.RaidText[2]);
		pData.TextCheckDel = FriendIdCheck;
		PopUpManager.instance.addPopDialog( PopUpUI.RealRaidInvitePopUp, pData );
	}

	private void FriendIdCheck(string _text, PopupTextCheckReturn _del)
	{
		// Empty input returns without calling _del, so the popup receives no result.
		if(string.IsNullOrEmpty(_text)) return;
		NetSockets.instance.SendFriendInvite(_text);
		if(null != _del) _del(true);
	}
}
