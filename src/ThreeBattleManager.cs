/*
 * Holds the state of one three-tower PvP match as a lazily created singleton. SetSocketData reads
 * the match packet, fills both users and builds the tower lists, and opens the entry screen.
 * startBattle resets the unit key counters and switches the main state. During play, SendGameData
 * packs the local hero and monster units into one reused buffer, and ReceiveGameData unpacks the
 * same layout from the other side. setPvpResult stores the outcome and hands it to BattleManager,
 * and endBattle clears the towers, the rival and the keys for the next match.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ThreeBattleManager
{
	/// <summary>
	/// Rebuilt on every SetSocketData from the local user id, with 0 as the second argument.
	/// </summary>
	private RankUserData m_pMyRankBattleData;
	//보는이 등급 변경 시 컨버팅 필요 없음.
	//보는 이 기준으로 값을 할당
	private RankUserData m_pBattleUser;

	/// <summary>
	/// Cleared by endBattle and setPvpResult. UpdateFriendMatchOutCheck reads it to decide whether
	/// a friendly match has to be abandoned.
	/// </summary>
	public bool JoinPvp = false;
	public System.DateTime BattleStartTime;
	public RoomState roomstate = RoomState.CheckRoomState;


	//---------------------------------------------------
	//Tower
	//---------------------------------------------------
	public List<UnitData>		myTowerList = new List<UnitData>();
	public List<UnitData>		enemyTowerList = new List<UnitData>();
	
	/// <summary>
	/// Slot 0 is the main tower read by myMainTower, and slots 1 and 2 are the side towers checked
	/// by check_Unbeatable. addTower fills the slots and endBattle nulls them.
	/// </summary>
	private ComponentController[] myTowerUnitList = new ComponentController[3];
	private ComponentController[] enemyTowerUnitList = new ComponentController[3];

	//PVP Packet
	//2KB  최대 Packet Max 4KB
	private int MaxLen = 2048;
	/// <summary>
	/// Shared send buffer, cleared over MaxLen bytes and rewritten on every SendGameData call, so
	/// MaxLen must not exceed its length.
	/// </summary>
	private byte[] m_makePacketArr = new byte[2048];

	//Friend Match 여부 확인
	public bool FriendlyMatch = false;

	//실제 패킷을 담는 곳 List Size는 최대 값에 대해서 0, 1, 2, 3, 4, 5
	private List<PvpPacketData> m_UnitPacketList = new List<PvpPacketData>();
	//적 유닛의 정보 List Size는 최대 값에 대해서 0, 1, 2, 3, 4, 5
	private List<PvpEnemyInfoPacket> m_EnemyUnitPacketList = new List<PvpEnemyInfoPacket>();

	private ThreeBattleManager() {}

	private static ThreeBattleManager m_pMain = null;
	/// <summary>
	/// The private constructor leaves this getter as the only way to create the object. It builds
	/// the object on first access.
	/// </summary>
	public static ThreeBattleManager instance
	{
		get {
			if( m_pMain == null ) m_pMain = new ThreeBattleManager();
			return m_pMain;
		}
	}
	
	public ComponentController myMainTower { get { return myTowerUnitList[0]; } }
	public ComponentController enemyMainTower { get { return enemyTowerUnitList[0]; } }
	/// <summary>
	/// _index must be 0, 1 or 2. Any team other than Hero is stored in the enemy array.
	/// </summary>
	public void addTower( TeamType _team, int _index, ComponentController _pCon )
	{
		if ( _team == TeamType.Hero ) myTowerUnitList[_index] = _pCon;
		else enemyTowerUnitList[_index] = _pCon;
	}

	public RankUserData myRankData { get { return m_pMyRankBattleData; } set { m_pMyRankBattleData = value; } }
	public RankUserData battleEnemyUser { get { return m_pBattleUser; } set { m_pBattleUser = value; } }




	private bool m_bAIEnemy;
	public bool aiEnemy { get { return m_bAIEnemy; } set { m_bAIEnemy = value; } }

	private int m_nHeroTeamUnitKey;
	private int m_nHeroTeamSummonUnitKey;
	private int m_nEnemyTeamUnitKey;
	private int m_nEnemyTeamSummonUnitKey;
	
	private bool m_bHome = false;
	public bool isHome { get { return m_bHome; } set { m_bHome = value; } }

	/// <summary>
	/// Against AI, Hero is always zone 0 and the enemy zone 1. Otherwise the home flag decides:
	/// with isHome false, Hero gets zone 1 and the enemy zone 0.
	/// </summary>
	public TeamZone teamZone( TeamType _team ) 
	{ 
		if ( m_bAIEnemy ) return (TeamZone)(_team == TeamType.Hero ? 0 : 1);

		if ( _team == TeamType.Hero )
			return (TeamZone)(isHome ? 0 : 1);
		else return (TeamZone)(isHome ? 1 : 0);
	}
	
	/// <summary>
	/// The match (PVP_MATCH_RESULT): an AI rival or not, the home side, the rival's id, level and
	/// nick, the towers' level. The rival's three heroes come from the web server; the entry screen
	/// counts down once they are there.
	/// </summary>
	public void SetSocketData( NETPACKET _recv )
	{
		// Reads the fields in the order the packet carries them: AI flag, home flag, rival id
		// (int), rival level (byte), nickname, tower level (byte). Changing the order
		// desynchronises every later read.
		m_pBattleUser = new RankUserData();
		m_pMyRankBattleData = new RankUserData( UserMain.instance.UserID, 0 );
		_recv.OutPutVariable( ref m_bAIEnemy );
		_recv.OutPutVariable( ref m_bHome );
		m_pBattleUser.UserID = _recv.Getint();
		m_pBattleUser.UserLv = _recv.Getbyte();
		_recv.OutPutVariable( ref m_pBattleUser.NkNm );
		// The tower level from the packet is used for both sides, with transcend level 0.
		SetTowerLst( _recv.Getbyte(), 0 );
		// The rival's units arrive asynchronously through setThreeBattleUnitData, so the entry
		// screen opened below can appear before they are filled.
		NetManager.instance.GetPartyInfo( m_pBattleUser.UserID, 0, m_pBattleUser.setThreeBattleUnitData );

		UIManager.instance.release_UI();
		UIManager.instance.addUIMenu( UI_InfoType.ThreeBattle_GameEnter, null );
	}

	/// <summary>
	/// Rebuilds three towers per side from scratch, so calling it twice never grows the lists.
	/// </summary>
	public void SetTowerLst( int _nLv, int _transcendLevel )
	{
		myTowerList.Clear();
		enemyTowerList.Clear();

		// The first entry uses a different unit id from the two after it. Every tower carries _nLv
		// both as its level and in the first slot of its value array.
		myTowerList.Add( new UnitData( 777, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );
		myTowerList.Add( new UnitData( 779, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );
		myTowerList.Add( new UnitData( 779, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );

		enemyTowerList.Add( new UnitData( 778, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );
		enemyTowerList.Add( new UnitData( 780, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );
		enemyTowerList.Add( new UnitData( 780, 1, _nLv, _transcendLevel, 1, new ObscuredInt[] { _nLv, 1, 1, 1, 0, 0 }, 0, 0, 0, null ) );
	}

	public void startBattle() 
	{
		// Regular unit keys count from 1 and summon keys from 32, separately for each team, so a
		// summoned unit's key sits in its own range.
		m_nHeroTeamUnitKey = 1;
		m_nEnemyTeamUnitKey = 1;
		m_nHeroTeamSummonUnitKey = 32;
		m_nEnemyTeamSummonUnitKey = 32;

		UIManager.instance.save_UI();
		UIManager.instance.showLoading( true );
		UIManager.instance.hide_BotBtn( true );
		UIManager.instance.release_AllUI();

		Main.instance.set_State( MainState.LoadThreeUserBattle );
	}


	/// <summary>
	/// Clears the match state but leaves pvpResultDic and aiEnemy as they were.
	/// </summary>
	public void endBattle() 
	{ 
		pvpResult = BattleResult.None;
		m_pBattleUser = null;
		myTowerList.Clear();
		enemyTowerList.Clear();
		for ( int i=0; i<3; i++ ) { myTowerUnitList[i] = null; enemyTowerUnitList[i] = null; }

		// Summon keys are not reset here. They restart only in the next startBattle.
		m_nHeroTeamUnitKey = 1;
		m_nEnemyTeamUnitKey = 1;

		JoinPvp = false;
	}


	public BattleResult pvpResult = BattleResult.None;

	/// <summary>
	/// Skips slot 0, the main tower. It returns false as soon as a registered side tower reports it
	/// is not alive; empty slots count as standing.
	/// </summary>
	public bool check_Unbeatable( TeamType _team )
	{
		ComponentController[] _con = ( _team == TeamType.Hero )? myTowerUnitList : enemyTowerUnitList;
		for ( int i=1; i<_con.Length; i++ )
			if ( _con[i] != null && _con[i].check_UnitLive() == false ) return false;

		return true;
	}

	public int getNetUnitKey( TeamType _team )
	{
		// Post-increment: after startBattle the first Hero call returns 1 and the next returns 2.
		return ( _team == TeamType.Hero )? m_nHeroTeamUnitKey++ : m_nEnemyTeamUnitKey++;
	}

	public int getNetSummonUnitKey( TeamType _team )
	{
		return ( _team == TeamType.Hero )? m_nHeroTeamSummonUnitKey++ : m_nEnemyTeamSummonUnitKey++;
	}

	/// <summary>
	/// Peeks at the next key that getNetUnitKey would hand out, without advancing it.
	/// </summary>
	public int NowTeamUnitKey( TeamType _team ) { return ( _team == TeamType.Hero )? m_nHeroTeamUnitKey : m_nEnemyTeamUnitKey; }
	public int NowTeamSummonUnitKey(TeamType _team) { return (_team == TeamType.Hero)? m_nHeroTeamSummonUnitKey : m_nEnemyTeamSummonUnitKey; }
	
	public void SendGameData()
	{
		List<ComponentController> _unitLst = UnitManager.instance.heroUnitList;

		System.Array.Clear( m_makePacketArr, 0, MaxLen );
		// The first 4 bytes are reserved for the size, which is written last once the payload
		// length is known.
		int _index = 4;
		int _nextIndex = _index;
		//첫 바이트는 패킷 사이즈를 저장한다.

		NETPACKET.InPutByte( m_makePacketArr, ref _nextIndex, (byte)_unitLst.Count );
		// Packet objects are pooled: the list only grows, and entries beyond the current unit
		// count are kept but not written.
		for( int i = 0; i < _unitLst.Count; ++i )
		{
			if( i >= m_UnitPacketList.Count )
			{
				m_UnitPacketList.Add( new PvpPacketData() );
			}

			m_UnitPacketList[i].updatePvpPacketData( _unitLst[i] );
			m_UnitPacketList[i].getPvpByteData( m_makePacketArr, ref _nextIndex );
		}

		_unitLst = UnitManager.instance.monUnitList;

		//패킷 사이즈 확보
		NETPACKET.InPutByte( m_makePacketArr, ref _nextIndex, ( byte )_unitLst.Count );

		// Same layout as the hero section: a count byte, then one PvpEnemyInfoPacket per monster.
		// Each count is cast to byte, so one section can hold at most 255 entries.
		for( int i = 0; i < _unitLst.Count; ++i )
		{
			if( i >= m_EnemyUnitPacketList.Count )
			{
				m_EnemyUnitPacketList.Add( new PvpEnemyInfoPacket() );
			}

			m_EnemyUnitPacketList[i].updatePvpPacketData( _unitLst[i] );
			m_EnemyUnitPacketList[i].getPvpByteData( m_makePacketArr, ref _nextIndex );
		}

		int _nIndex = 0;
		// The size written at offset 0 counts only the payload after the header. For example, 2
		// count bytes plus 40 bytes of units gives _nextIndex 46 and a size of 42.
		NETPACKET.InPutByte( m_makePacketArr, ref _nIndex, (_nextIndex - _index) );

		// Only the written length _nextIndex is passed along with the buffer, not the full 2048
		// bytes.
		NetSockets.instance.sendPvpGameData( NETPACKET.ArrayCopy( m_makePacketArr, _nextIndex ) );
	}

	public void ReceiveGameData( byte[] _data )
	{
		// Packets are dropped unless the battle is running or both sides are still loading.
		if(BattleManager.instance.isBattleState() == false &&
	   BattleManager.instance.battleState != BattleState.WaitThreeBattleLoadCom)
			return;

		// Starts after the 4-byte size header, mirroring SendGameData. Both sections must be read
		// in the same order they were written.
		int _index = 4;

		byte _Unitlength = 0;
		NETPACKET.OutPutVariable( _data, ref _index, ref _Unitlength );

		for( int i = 0; i < _Unitlength; ++i )
		{
			//넘겨받은 데이터를 적용하는 부분
			PvpPacketData _unit = new PvpPacketData( _data, ref _index );
			UnitManager.instance.ReceivePVPData( _unit );
		}

		byte _EnemyUnitLength = 0;
		NETPACKET.OutPutVariable( _data, ref _index, ref _EnemyUnitLength );

		for( int i = 0; i < _EnemyUnitLength; ++i )
		{
			//넘겨받은 데이터를 적용하는 부분
			PvpEnemyInfoPacket _unit = new PvpEnemyInfoPacket( _data, ref _index );
			UnitManager.instance.ReceivePvpHpData( _unit );
		}
	}

	public Dictionary<string, object> pvpResultDic = new Dictionary<string, object>();
	public void setPvpResult( Dictionary<string, object> _resultDic )
	{
		JoinPvp = false;
		pvpResultDic = _resultDic;

		pvpResult = BattleResult.Draw;
		// WinFlg 0 maps to Lose and 1 to Win. Any other value leaves the Draw set just above.
		switch( JsonDecode.toInt( JsonKey.WinFlg, _resultDic ) )
		{
		case 0 : pvpResult = BattleResult.Lose; break;
		case 1 : pvpResult = BattleResult.Win; break;
		}

		// When "Con" is true the result is shown at once. Otherwise a popup is shown, but only
		// during the battle or its loading; in any other state the result is just stored.
		if ( JsonDecode.toBool( "Con", _resultDic ) )
		{
			showResultUI( PopResult.OK, null );
		}
		else if ( BattleManager.instance.battleState == BattleState.ThreeBattle ||
		     BattleManager.instance.battleState == BattleState.WaitThreeBattleLoadCom )
		{
			PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, new PopupData( TextData.RaidText[18], showResultUI )  );
		}
	}

	/// <summary>
	/// Has the popup callback signature and ignores both arguments. It passes the stored pvpResult
	/// to BattleManager and moves to the result state.
	/// </summary>
	private void showResultUI(PopResult _res, object _param)
	{
		BattleManager.instance.set_BattleResult( pvpResult );
		BattleManager.instance.set_BattleState( BattleState.ThreeBattleResult );
	}

	public void BattleEnemyRoomOutPopup()
	{
		PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, new PopupData( TextData.RaidText[18], showResultUI ) );
	}

	/// <summary>
	/// PvP 씬 이동 전 체크
	/// </summary>
	public void checkPvpLoadEnd()
	{
		//정상적인 연결
		if( (int)pvpResult == 0 )
		{
			//전투 씬으로 넘어가기 전에
			NetSockets.instance.SendLoadingEnd( NETKIND.PVP_MATCH_LOADEND );
		}
		else
		{
			// Reached when pvpResult is not the enum's zero value, for example after setPvpResult
			// ran before loading finished. The room-out popup is shown instead of reporting load
			// end.
			BattleEnemyRoomOutPopup();
		}
	}

	/// <summary>
	/// Acts only for friendly matches. A missing rival, a rival id of 0 or a cleared JoinPvp means
	/// the match is stale: the room is left and the UI goes back to the lobby.
	/// </summary>
	public void UpdateFriendMatchOutCheck()
	{
		//매칭이 되면 PVP_JOIN_ALIVE_NTF, PVP_RANK_JOIN_ALIVE_NTF
		//매칭 중 방 나간다고 서버에 보내주긴 하지만 방이 꼬이는 부분 때문에 많은 코드가 짜여짐
		//WTT-8562
		if( FriendlyMatch )
		{
			//PVP_MATCH_LOADEND 던 PVP_ROOM_READY_NTF 가 애매할 때
			//저장된 정보가 없다면 되돌려야할 것
			if( battleEnemyUser == null || battleEnemyUser.UserID == 0 ||
			    ( !ThreeBattleManager.instance.JoinPvp ) )
			{
				if( TextData.debug )
				{
					Debug.Log( "battleEnemyUser is NULL : " + (battleEnemyUser == null) );
					if(battleEnemyUser != null)
						Debug.Log( "battleEnemyUser.UserID : " + battleEnemyUser.UserID );

					Debug.Log( "ThreeBattleManager.instance.JoinPvp :" + ThreeBattleManager.instance.JoinPvp );
				}

				//여기탄다는 건...
				//이전에 배틀을 종료했던 데이터가 남아있다는거고 (PVP_JOIN_ALIVE_NTF)
				//이전의 친선전 매칭 되었다().
				NetSockets.instance.PvpRoomOut();

				//서버에서 메시지가 아직 오지 않아 처리하지 못한 상태
				if(NetSockets.instance.ConnectCheck())
				{
					// The notice is shown only while the socket still reports a connection.
					PopUpManager.instance.addPopDialog( PopUpUI.NormalPop
					                                   , new PopupData( TextData.RaidText[18], null ) );
				}

				UIManager.instance.release_AllUI();
				UIManager.instance.addUIMenu( UI_InfoType.Lobby_Menu, null );
			}
		}
	}
}
