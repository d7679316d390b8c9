/*
 * Builds the pre-battle screen for a colosseum match. When brought in, it hides the shared top and
 * bottom UI and fills both players' names, icons, servers, league marks and party unit icons from
 * UserMain and the manager's RivalData. It also shows each side's party combo icons and the
 * player's total power. Setup runs only once per instance, guarded by m_bInit. A three-second
 * countdown drives StartTimeList in LateUpdate, while an Invoke of the same length calls
 * UserBattleStart, which hands the party to GameData and starts the battle through the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class ColosseumOfBloodGameEnter : UIBase
{
	ColosseumOfBloodManager				colosseumMng = null;
    /// <summary>
    /// Wraps m_PartyUnitTableList. LoadPartyData fills it from the player's saved party, and
    /// UserBattleStart passes the same list on to GameData.
    /// </summary>
    public List<int> partyUnitTableList 
    { 
		get
		{
			return m_PartyUnitTableList;
		}
		set
		{
			m_PartyUnitTableList = value;
		}
	}
	
	[Header("[Time]")]
	public List<GameObject>	StartTimeList = new List<GameObject>() ;
	
	UserMain	m_pUser;
	/// <summary>
	/// Seconds until the battle starts. It serves both as the Invoke delay in BringIn and as the
	/// countdown value that LateUpdate decreases each frame.
	/// </summary>
	private float       battleStartTime = 3.0f;
	
	public TextReSize m_MyServerName;
	public TextReSize m_EnemyServerName;

	[Header("[My Info]")]
	public Transform m_UserIconTrans;
	public TextReSize m_UserName;
	public TextMesh TxtUserPowerTitle;
	public tk2dSprite[] m_aUserCombieIcon;
	User_IconObj m_pUserIcon;

	[Header("[Rival Info]")]
	public Transform m_RivalIconTrans;
	public TextReSize m_RivalName;
	public TextMesh TxtRivalPowerTitle;
	public tk2dSprite[] m_aRivalCombieIcon;
	User_IconObj m_pRivalUserIcon;



	[Header("[My League Info]")]
	public TextReSize TxtMyLeagueName;
	public TextReSize TxtMyLeagueScore;
	public Transform MyLeagueMarkTr;

	[Header("[Rival League Info]")]
	public TextReSize TxtRivalLeagueName;
	public TextReSize TxtRivalLeagueScore;
	public Transform RivalLeagueMarkTr;
	
	[Header("[My Party List]")]
	public List<Unit_IconObj>       m_aPartyList;
    public Transform[] m_aPartyTr;
	public List<int> m_PartyUnitTableList;
	

	[Header("[Rival Party List]")]
	public List<Unit_IconObj>       m_aRivalPartyList;
	public Transform[] m_aRivalPartyTr;

	[Header("[Btn Alchemy Info]")]
    public tk2dUIItem RivalBtnAlchemyInfo;
    public tk2dUIItem MyBtnAlchemyInfo;

	private float START_X = -230;
	private float START_Y = 170;
	private float TERM = 115;
	private Vector3 paritUnitListPos;

	float minScale = 1.0f;
	float maxScale = 1.5f;
	float runTime = 1.0f;

	RankUserData myData;
	RankUserData enemyData;
	
	Vector3 timeSpeedVector = Vector3.zero ;
	float timeSpeed;
	Color timeColor;
	/// <summary>
	/// Whole-second part of battleStartTime at the last countdown change. It starts at 0, so the
	/// first frame (3.0 minus one frame, truncated to 2) already counts as a change.
	/// </summary>
	int beforeBattleStarrTime = 0;

	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_TopUI( true );
		UIManager.instance.hide_BotBtn( true );

		m_pUser	= UserMain.instance;
		colosseumMng = ColosseumOfBloodManager.instance;
		if ( !m_bInit )
		{
			timeSpeed = (maxScale-minScale)/runTime;
			
			TxtUserPowerTitle.text = TextData.RankBattleUIText[7];
			TxtRivalPowerTitle.text = TextData.RankBattleUIText[7];
			// enemyData must be set before the Set and Load calls below, all of which read it.
			enemyData = colosseumMng.RivalData;
			SetUserInfo();
			SetLeagueInfo();
			// LoadPartyData must run before SetPartyData because it fills m_aPartyList, which
			// SetPartyData reads. SetPartyData then recomputes the shared combo list from the
			// player's units after the rival's combos have been drawn.
			LoadPartyData();
			SetPartyData();
			m_bInit = true;

			// All countdown images start hidden; LateUpdate turns on the one for the current
			// second.
			for(int i = 0 ; i < StartTimeList.Count ; ++i)
			{
				StartTimeList[i].SetActive(false);
			}
		}

		// Scheduled on every BringIn, not only the first. It fires UserBattleStart after
		// battleStartTime seconds, in step with the countdown shown by LateUpdate.
		Invoke("UserBattleStart",battleStartTime);
	}

	public override void backPopUp()
	{
		Release();
		base.backPopUp();
	}

	public override bool Check_BackKeyEvent()
	{
		return false;
	}

	
	void LateUpdate() 
	{
		battleStartTime -= Time.deltaTime;
		
		// Acts only when the truncated seconds value changes. With a 3.0 start, 2.x gives Index 0,
		// 1.x gives Index 1 and 0.x gives Index 2. The cast truncates toward zero, so values just
		// below zero still give 0, and nothing changes until -1.0 is reached.
		if((int)battleStartTime != beforeBattleStarrTime)
		{
			beforeBattleStarrTime = (int)battleStartTime;
			
			int Index = 2 - beforeBattleStarrTime;
			
			// Shows only the entry whose position equals Index and hides the rest; an Index
			// outside the list hides every entry.
			for(int i = 0 ; i < StartTimeList.Count ; ++i)
			{
				StartTimeList[i].SetActive(i == Index ? true : false);
			}
		}
	}
	
	
	#region Method_GameEnter
	void SetUserInfo()
	{
		m_UserName.text             = m_pUser.playerNickName;
        // Creates the icon on first use. If it already exists, only its old asset is released and
        // the same object is reused.
        if( m_pUserIcon == null )
			m_pUserIcon       = UIManager.instance.MakeUserIconObj( m_UserIconTrans, Vector3.zero );
        else
            m_pUserIcon.Release_Asset();
        m_pUserIcon.set_UserIcon( m_pUser.RepMonIdx, m_pUser.FrmIdx );
        m_MyServerName.text = NetManager.instance.get_ServerName( URLData.ServerData.Index );

		m_RivalName.text = ( enemyData.NkNm );
		// Rival power comes straight from enemyData.MonFP, whereas the player's power is computed
		// from the party in SetPartyData.
		TxtRivalPowerTitle.text = System.String.Format( TextData.StatInfoText[12], TextData.RankBattleUIText[7], enemyData.MonFP );
        if( m_pRivalUserIcon == null )
			m_pRivalUserIcon  = UIManager.instance.MakeUserIconObj( m_RivalIconTrans, Vector3.zero );
        else
            m_pRivalUserIcon.Release_Asset();
        m_pRivalUserIcon.set_UserIcon( enemyData.RepMonIdx, enemyData.FrmIdx );
		m_EnemyServerName.text = NetManager.instance.get_ServerName( enemyData.ServerIdx );
	}

	void SetLeagueInfo()
	{
		// 마이 리그 정보
		int nLeagueTableIdx = colosseumMng.MyLeage;
		// Challenger and Diamond status override the stored league number with 6 and 5
		// respectively.
		if(ColosseumOfBloodManager.instance.IsChallenger(UserMain.instance.UserID))
		{
			nLeagueTableIdx = 6;
		}
		else if(ColosseumOfBloodManager.instance.IsDiamond(UserMain.instance.UserID))
		{
			nLeagueTableIdx = 5;
		}
		
		// The mark prefab name uses the league number minus one, so league 6 loads RankMark_5 and
		// league 3 loads RankMark_2.
		GameObject rankMark = (GameObject)Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + (nLeagueTableIdx - 1)));
		rankMark.transform.parent = MyLeagueMarkTr;
		rankMark.transform.localPosition = Vector3.zero;
		rankMark.transform.localScale = Vector3.one;
		
		List<object> floorDataObj = (List<object>) Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));
		// Floor entries are indexed in reverse at position 6 minus the league, so league 6 reads
		// entry 0, league 5 reads entry 1 and league 3 reads entry 3. The Challenger and Diamond
		// overrides below pick those same entries, 0 and 1.
		Dictionary<string, object> Dicdata = (Dictionary<string, object>)floorDataObj[6 - nLeagueTableIdx];
		if(ColosseumOfBloodManager.instance.IsChallenger(UserMain.instance.UserID))
		{
			Dicdata = (Dictionary<string, object>)floorDataObj[0];
		}
		else if(ColosseumOfBloodManager.instance.IsDiamond(UserMain.instance.UserID))
		{
			Dicdata = (Dictionary<string, object>)floorDataObj[1];
		}
		
		string strFloor = JsonDecode.toString(JsonKey.FloorName, Dicdata);
		// Only the first line of the floor name is shown.
		TxtMyLeagueName.text = strFloor.Split('\n')[0];
		TxtMyLeagueScore.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[14], colosseumMng.LeagueRankScore.ToString());

		// 라이벌 리그 정보
		nLeagueTableIdx = (int)enemyData.leagueInfo;
		if(ColosseumOfBloodManager.instance.IsChallenger(enemyData.UserID))
		{
			nLeagueTableIdx = 6;
		}
		else if(ColosseumOfBloodManager.instance.IsDiamond(enemyData.UserID))
		{
			nLeagueTableIdx = 5;
		}
		
		rankMark = (GameObject)Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + (nLeagueTableIdx - 1)));
		rankMark.transform.parent = RivalLeagueMarkTr;
		rankMark.transform.localPosition = Vector3.zero;
		rankMark.transform.localScale = Vector3.one;
		
		if(ColosseumOfBloodManager.instance.IsChallenger(enemyData.UserID))
		{
			Dicdata = (Dictionary<string, object>)floorDataObj[0];
		}
		else if(ColosseumOfBloodManager.instance.IsDiamond(enemyData.UserID))
		{
			Dicdata = (Dictionary<string, object>)floorDataObj[1];
		}
		else
		{
			Dicdata = (Dictionary<string, object>)floorDataObj[6 - nLeagueTableIdx];
		}

		strFloor = JsonDecode.toString(JsonKey.FloorName, Dicdata);
		TxtRivalLeagueName.text = strFloor.Split('\n')[0];
		TxtRivalLeagueScore.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[14], enemyData.RkNum);
	}
	
	void Release()
	{
		// Releases every unit icon, then the two user icons, nulling the latter so SetUserInfo
		// would build fresh ones.
		for( int i = m_aPartyList.Count - 1; i >= 0; --i )
		{
			m_aPartyList[ i ].Release();
		}
		for( int i = m_aRivalPartyList.Count - 1; i >= 0; --i )
		{
			m_aRivalPartyList[ i ].Release();
		}
		
		if( m_pUserIcon != null )
        {
            m_pUserIcon.Release_Asset();
        }
        m_pUserIcon = null;

		if( m_pRivalUserIcon != null )
        {
            m_pRivalUserIcon.Release_Asset();
        }
        m_pRivalUserIcon = null;
    }

	void LoadPartyData()
	{
		// Expects enemyData.unitList to have at least 15 entries. The slot index i picks the
		// matching rival transform, so null slots leave their transforms empty.
		for(int  i = 0 ; i < 15; i++)
		{
			if(enemyData.unitList[i] != null)
				make_enemyPartyIcon(i, enemyData.unitList[i]);
		}
		
		// setPartyCombieData fills the shared UserMain.partyCombieList. Here it is fed the rival's
		// units so the loop below shows the rival's combos; SetPartyData later refills it with the
		// player's.
		UserMain.instance.setPartyCombieData(enemyData.unitList);
		bool bStartJump = false;
		for( int i = 0; i < m_aRivalCombieIcon.Length; ++i )
		{
			// bStartJump is true only for icons that were hidden and are about to be shown, so the
			// punch-scale animation plays as an icon appears. Icons past the combo count are
			// hidden.
			bStartJump = ( i < UserMain.instance.partyCombieList.Count ) && !m_aRivalCombieIcon[ i ].gameObject.activeSelf;
			m_aRivalCombieIcon[ i ].gameObject.SetActive( ( i < UserMain.instance.partyCombieList.Count ) );
			if( i < UserMain.instance.partyCombieList.Count )
			{
				m_aRivalCombieIcon[ i ].SetSprite( TextData.getSpriteName( TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData( UserMain.instance.partyCombieList[ i ] ).statType ) );
				
				if( bStartJump )
				{
					PunchScale.Do( m_aRivalCombieIcon[ i ].gameObject, DefineClass.gJJumOVector, .5f,0f );
				}
			}
		}
		
		partyUnitTableList		= UserMain.instance.get_PartyInfo( DungeonType.ColosseumOfBlood, 0 );
        // Walks slots from last to first, skipping IDs of 0 or less and IDs with no unit data.
        // Each unit is placed under the transform of the same slot, so m_aPartyList ends up in
        // reverse slot order.
        for ( int i = partyUnitTableList.Count - 1; i >=0; --i )
        {
			if(partyUnitTableList[ i ] > 0 &&UserMain.instance.get_UnitData(partyUnitTableList[ i ]) != null)
			{
	            make_PartyIcon( UserMain.instance.get_UnitData(partyUnitTableList[ i ]), m_aPartyTr[i]);
			}
        }
	}
	
	void SetPartyData()
	{
		List<int> aUnitList = new List<int>();
		// Collects the unit table IDs of the icons built by LoadPartyData.
		for( int i = 0; i < m_aPartyList.Count; ++i )
		{
			aUnitList.Add( m_aPartyList[ i ].m_Data.unitTableID );
		}
		UserMain.instance.setPartyCombieData( aUnitList );

		bool bStartJump = false;

		for( int i = 0; i < m_aUserCombieIcon.Length; ++i )
		{
			bStartJump = ( i < UserMain.instance.partyCombieList.Count ) && !m_aUserCombieIcon[ i ].gameObject.activeSelf;
			m_aUserCombieIcon[ i ].gameObject.SetActive( ( i < UserMain.instance.partyCombieList.Count ) );
			if( i < UserMain.instance.partyCombieList.Count )
			{
				m_aUserCombieIcon[ i ].SetSprite( TextData.getSpriteName( TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData( UserMain.instance.partyCombieList[ i ] ).statType ) );

				if( bStartJump )
				{
					PunchScale.Do( m_aUserCombieIcon[ i ].gameObject, DefineClass.gJJumOVector, .5f,0f );
				}
			}
		}
		
		// Total power adds each unit's power and its combo battle point. For example, units of
		// 1000 + 50 and 800 + 40 give 1890. The result replaces the plain title set in BringIn.
		int nTotalFP = 0;
		for( int i = 0; i < aUnitList.Count; ++i )
			nTotalFP += UserMain.instance.get_UnitData( aUnitList[ i ] ).power + UserMain.instance.get_UnitData( aUnitList[ i ] ).get_UnitCombieBattlePoint();
			
		TxtUserPowerTitle.text = System.String.Format( TextData.StatInfoText[12], TextData.RankBattleUIText[7], nTotalFP );
	}
		
	Unit_IconObj make_PartyIconObj( Transform _parent )
	{
		return UIManager.instance.MakeUnitIconObj( _parent, DefineClass.gUIZFrontPos );
	}
	
	void make_PartyIcon( UnitData _data, Transform _parent )
    {
        Unit_IconObj missionIconObj = make_PartyIconObj( _parent);
        missionIconObj.set_UnitData( _data );

        m_aPartyList.Add( missionIconObj );
    }
	
	void make_enemyPartyIcon( int nIndex, UnitData _data )
	{
        Unit_IconObj missionIconObj = make_PartyIconObj( m_aRivalPartyTr[nIndex].transform);
        missionIconObj.set_UnitData( _data );

        m_aRivalPartyList.Add( missionIconObj );
    }
	
	/// <summary>
	/// Runs through the Invoke in BringIn after the countdown. GameData's dungeon type and party
	/// list are set before the manager's UserBattleRun is called.
	/// </summary>
	void UserBattleStart()
	{
		GameData.SelectedDungeonType = DungeonType.ColosseumOfBlood;
        GameData.battlePartyList = partyUnitTableList;
		ColosseumOfBloodManager.instance.UserBattleRun();
	}
	#endregion
}
