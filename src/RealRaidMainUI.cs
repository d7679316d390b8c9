/*
 * Lists the real-raid bosses open at the current day and hour, or every boss when an open-all
 * event exists, and lets the player create a secret room or join a room for the selected boss.
 * Both entry paths check the selection and the free entry count, reset the raid socket, copy the
 * stage index into RaidManager, and replace this screen with RealRaidEnterUI. Save_UI and Load_UI
 * keep the selected boss index across leaving the screen, and Load_UI also scrolls the list back
 * to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RealRaidMainUI : UIBase {
	//--------------------------------
	public tk2dUIScrollableArea m_ScrollArea;
	public Transform m_Tr;

	// 방 만들기 버튼
	public tk2dUIItem m_RoomMakeBtn;
	// 바로 입장 버튼
	public tk2dUIItem m_EnterBtn;
	// 입장권 횟수 표시
	public TextMesh m_EnterCountText;
	// 레이드웹 표식
	public GameObject m_WtBellMark;
	//--------------------------------
	//--------------------------------
	private int m_nSelectUnitTableID = 0;	// 들어갈 영웅
	private int m_nSelectBossIndex = 0;		// 들어갈 보스

	private int m_nFreeCount = 0;		// 보스 입장권

	/// <summary>
	/// Only open bosses get an item, so a list index is not a table index; set_RaidData maps back
	/// through each item's realRaidTableData.
	/// </summary>
	private List< RealRaidBossListItem > m_RaidBossList = new List<RealRaidBossListItem>();
	//--------------------------------
	private float START_X = -315.0f;
	/// <summary>
	/// Boss item n sits at x = START_X + n * GAP_X, so the third item (n 2) sits at 315; GAP_SE is
	/// the margin at each end.
	/// </summary>
	private float GAP_X = 315.0f;
	private float GAP_SE = 5.0f;
	private Vector3 m_ListItemPos = Vector3.zero;
	//--------------------------------
	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn( true );

		UIManager.instance.SetTopUserKind( TopUIType.GoBell_Gold_WtBell );

		if (m_bInit == false)
		{
			m_bInit = true;

			init_DefaultValue();
			set_BtnEvent();
			set_RaidBossList();
			load_RealRaidMyUnitID();
			reset_EnterPrice();


			// The tab packet is sent only when the first-raid tutorial flag check passes; its
			// reply refreshes the tutorial flags and starts that story.
			if( TutoManager.instance.Get_TutoFlagCheck( TutoBitFlag.TUTO_FIRST_RAID_ENTER ) )
			{
				NetManager.instance.Send_SetTabUI( 4194304, ReceiveFirstUIEnter );
			}
		}
	}

	void ReceiveFirstUIEnter(Dictionary<string, object> _data )
	{
		JsonDecode.CheckDecode( ref UserMain.instance.m_TtlFlg, JsonKey.TtlFlg, _data );
		TutoManager.instance.TutoStoryStartCheck( "FIRST_RAID_ENTER" );
	}
	//--------------------------------
	// 입장권 횟수를 체크하여 가격을 조정합니다
	//--------------------------------
	private void reset_EnterPrice()
	{
		m_nFreeCount = UserMain.instance.get_RealRaidFreeCnt();

		m_WtBellMark.SetActive( false );
		m_EnterCountText.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
		m_EnterCountText.text = TextData.FormatText( TextData.RaidText[5], m_nFreeCount );
	}
	
	public override void backPopUp()
	{
		base.backPopUp();

		Release();
	}
	//--------------------------------
	private void Release()
	{
		for (int i = 0; i < m_RaidBossList.Count; ++i)
		{
			m_RaidBossList[i].Release();
		}
	}
	
	public override void Save_UI()
	{
		// Only the selected boss index is saved, in the tab index field.
		m_SaveFormData = new UISaveForm(m_uiInfoType, m_nSelectBossIndex, SortType.Max, null, null, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}

	public override void Load_UI()
	{
		m_nSelectBossIndex = m_SaveFormData.TabIndex;
		BossListSelectDelReceive( m_nSelectBossIndex );
		//--------------------------------
		// 스크롤 값을 현재 리스트 값에 따라 보낸다
		float fGapHalf = GAP_X / 2;
		float fVisibleHalf = m_ScrollArea.VisibleAreaLength / 2;
		float fScrollRange = m_ScrollArea.ContentLength - m_ScrollArea.VisibleAreaLength;
		// The selected item's center, minus half the visible length, is divided by the scrollable
		// range; with 5 items (content 1585) and 630 visible, index 2 gives (630 + 157.5 + 5 -
		// 315) / 955 = 0.5.
		m_ScrollArea.Value = ((m_nSelectBossIndex * GAP_X) + fGapHalf + GAP_SE - fVisibleHalf) / fScrollRange;
		//--------------------------------
		reset_EnterPrice();
	}

	private void init_DefaultValue()
	{
		m_nSelectBossIndex = 0;
	}

	//--------------------------------
	// Id별 이지/노멀/헬 보스 리스트
	//--------------------------------
	private void set_RaidBossList()
	{
		Dictionary<int, RealRaidTableData>.Enumerator pEnum = TableDataManager.instance.get_RealRaidTableDic().GetEnumerator();

		// 볼륨 프리팹 로드
		UnityEngine.Object pPrefabVolume = Resources.Load("UI_RH/ListItem/RealRaidBossListItem");

		UnityEngine.GameObject pItemobj;
		RealRaidBossListItem pListItem;
		int nSetCount = 0;
		RealRaidTableData pTableData;

		// A non-null open-all event makes every table entry show regardless of its schedule.
		SysOpConEvtData pOpenEventData = EventManager.instance.get_SysOpConEvtData( ConType.NORMAL, Con_Nomal_Idx.NET_ALLOPEN);
		while (pEnum.MoveNext())
		{
			pTableData = pEnum.Current.Value;

			// 오픈 요일 및 시간을 판단하여 UI 배치
			if( true == TimeManager.instance.checkDayWeekHourBit( pTableData.weekValue, pTableData.hourValue ) || null != pOpenEventData )
			{
				pItemobj = UnityEngine.Object.Instantiate( pPrefabVolume ) as UnityEngine.GameObject;
				pItemobj.transform.parent = m_Tr;
				pItemobj.transform.localScale = Vector3.one;

				m_ListItemPos.x = START_X + GAP_X * nSetCount;

				pItemobj.transform.localPosition = m_ListItemPos;

				pListItem = pItemobj.GetComponent<RealRaidBossListItem>();
				pListItem.set_ListItem( pTableData, nSetCount, BossListSelectDelReceive );

				m_RaidBossList.Add( pListItem );
				++nSetCount;
			}
		}

		// The content length is the total item width plus a GAP_SE margin on each side.
		m_ScrollArea.ContentLength = (m_RaidBossList.Count * GAP_X) + GAP_SE * 2;
		//--------------------------------
		BossListSelectDelReceive( m_nSelectBossIndex );
	}

	private void BossListSelectDelReceive(int _listIndex)
	{
		m_nSelectBossIndex = _listIndex;

		for (int i = 0; i < m_RaidBossList.Count; ++i)
		{
			m_RaidBossList[i].set_SelectIcon(i == m_nSelectBossIndex);
		}
	}

	//--------------------------------
	// 선택한 유닛 TableID
	private void load_RealRaidMyUnitID()
	{
		// Falls back to 0, meaning no hero is chosen, when nothing has been saved.
		RaidManager.instance.RaidUnitTableID = PlayerPrefs.GetInt( UserMain.instance.SaveRealRaidName, 0 );
	}
	//--------------------------------
	// 버튼 이벤트 등록
	//--------------------------------
	private void set_BtnEvent()
	{
		m_RoomMakeBtn.OnClick += RoomMakeBtnUI;
		m_EnterBtn.OnClick += EnterBtnUI;
	}

	private void set_RaidData()
	{
		RaidManager.instance.RaidStageIndex = m_RaidBossList[m_nSelectBossIndex].realRaidTableData.index;
		// Rooms made from this screen are always sized for five users, which matches the five
		// slots on the room screen.
		RaidManager.instance.MaxUserCnt = 5;
	}

	//--------------------------------
	private void RoomMakeBtnUI()
	{
		if( false == check_Point()) return;

		// 1. 시크릿 방으로 입장 처리
		if( false == NetSockets.instance.Check_RaidConnect() ) return;

		// 2. 만들어진 방이 있든 없든 초기화 한다
		NetSockets.instance.RaidInit();

		// 3. 데이터 정리
		set_RaidData();

		// 3. 방을 만든다 방입장 입장 실패시 방은 로비에 남아있고 UI는 그대로
		NetSockets.instance.Send_RaidJoin( NETKIND.RAID_SCERET_ROOMCREATE, TableDataManager.instance.get_RealRaidTableData( RaidManager.instance.RaidStageIndex).index);

		// 입장 성공시 방 UI 표시
		UIManager.instance.Dismiss_UI();
		// The room screen opens right after the join packet is sent, before any reply arrives.
		UIManager.instance.addUIMenu( UI_InfoType.RealRaidEnterUI, null );
	}

	private bool check_Point()
	{
		// An out-of-range selection, for example when no boss is open, blocks entry without a
		// message.
		if (m_nSelectBossIndex < 0 || m_nSelectBossIndex >= m_RaidBossList.Count) return false;
		// With no free entries left, an alert is shown instead of entering.
		if (m_nFreeCount <= 0)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
			return false;
		}
		return true;
	}

	//--------------------------------
	// 이건 빠른 방 입장
	private void EnterBtnUI()
	{
		// Follows the same steps as RoomMakeBtnUI, but joins an existing room for the boss through
		// RAID_ROOMJOIN.
		if( false == check_Point()) return;

		// 1. 로비방 룸 입장 처리
		if( false == NetSockets.instance.Check_RaidConnect() ) return;

		// 2. 만들어진 방이 있든 없든 초기화 한다
		NetSockets.instance.RaidInit();

		// 3. 데이터 정리
		set_RaidData();

		// 3. 해당 보스의 방을 찾아서 방에 입장한다. 방입장 입장 실패시 방은 로비에 남아있고 UI는 그대로
		NetSockets.instance.Send_RaidJoin( NETKIND.RAID_ROOMJOIN, TableDataManager.instance.get_RealRaidTableData( RaidManager.instance.RaidStageIndex).index);

		// 입장 성공시 방 UI 표시
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu( UI_InfoType.RealRaidEnterUI, null );
	}
	//--------------------------------
}
