/*
 * Holds the signed-in player's client-side state as one lazily created singleton: balances and
 * counters, stage progress, units, materials, etc items, mail, alchemy, party setups and local
 * options. Server replies arrive as JSON-decoded dictionaries and lists. The set_ and update
 * methods copy them into fields and dictionaries, often replacing a whole collection. The getters
 * and check methods then derive progress, unlocks and crafting feasibility from that state and
 * from TableDataManager tables. WtBell, PdCnt and SkPo regenerate locally from an anchor time that
 * is advanced in whole periods whenever a timer or completion time is read. Party lists,
 * notification flags, the post time and two completion times persist in PlayerPrefs under keys
 * built from UserID and the server index, so UserID should be set before those keys are used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class UserMain
{
	

	#region UserMain Private Property

	long				m_UserID;				// 캐릭터 Index Number

	string				m_UserNickName;			// 캐릭터 이름
	int					m_UserRepMonIdx;		// 대표 몬스터
	int					m_UserFrmIdx;			// 대표 몬스터 테두리
	int					m_UserLevel;			// 유저 레벨
	int					m_UserExp;				// 유저의 경험이
	int					m_ActPw;				// 전투력
	long				m_Gold;					// 골드
	int					m_GoBell;				// 뽑기 종
	int					alchemyPowder;			// 연금가루
	int					alchemyBagSize;			// 연금주머니 사이즈
	int					m_WtBell;				// 던전입장 종 
	int					m_SvBell;				// 광고 보상 종
	int					m_BlkCo;				// 다크 코인
	int					m_RedCo;				// 몬스터 코인
	int					m_SkPo;					// 스킬 포인트
	int					m_RsWkDgnCnt;			// 정기 던전 초기화 아이템 갯수
	int					m_RsEquiDgnCnt;			// 장비 던전 초기화 아이템 갯수
	int					m_RsTmTwrCnt;			// 타임 타워 초기화 아이템 갯수
	int					m_DwTk;					// 내려가는 시간의 탑 티켓
	int					m_DiaDwTk;				// 내려가는 시간의 탑 다이아몬드 티켓
	int					m_ElbaIDX;				// 여관 아이디
	int					m_PdCnt;				// 파도의 신전 티켓
	int					m_ClrTk;				// 색 티켓
	int					m_AnySoStn;				// 모든 영혼 포인트
	int					m_HnrCo;				// 토핑 교환 코인
	int 				m_TranscendStone;		// 초월석
	int					m_challengeStone;		//도전의 돌
	int					m_challengePortalReset;	//도전의 포탈 초기화 횟수
	int					m_EternityStone;		//영겁의 보석 
    public int m_TtlFlg;				// 칭호 완성별

    int m_nGuildIDX;					// 길드 정보
    int					m_nDailyDungeonCnt;		// 정기 몬스터 레이드 입장 횟수
    int					m_nEquipmentDungeonCnt;	// 장비 던전 입장 횟수
    int					m_nTmTwrCnt;			// 타임 타워 입장 횟수
    int					m_nRealRaidFreeCnt;		// 진짜 진짜 보스 남은 시도 횟수
	int 				m_nRealPVPFreeCnt;		// 진짜 진짜 PVP 레이드 남은 횟수
	/// <summary>
	/// Day stamp for the PvP free count, which get_RealPVPFreeCnt compares by day-of-month with
	/// now. Unlike the raid stamp it has no initializer, so it starts at default(DateTime) until
	/// set_RealPVPFreeCnt runs.
	/// </summary>
	System.DateTime		m_RealPVPFreeCntTime;


	/// <summary>
	/// Highest cleared stage index per mode. set_StageClear only ever raises these. A value of 0
	/// means nothing is cleared, which get_NowStage turns into world 1 stage 1 for Normal.
	/// </summary>
	int					m_NormalStageIndex = 0;	// 마지막 클리어 지역
	int					m_EliteStageIndex = 0;	// 마지막 클리어 지역
	int					m_TribeStageIndex = 0;	// 마지막 클리어 지역
	int					m_CaptureStageIndex = 0;// 마지막 클리어 지역
	int					m_CtAtkStageIndex = 0;	// 마지막 클리어 지역

	/// <summary>
	/// Cached caps at which regeneration stops. The WtBell cap comes from the experience table row
	/// for the player level (updateMaxWtBellPoint). The SkPo cap comes from the VIP table row
	/// (updateMaxSkPo).
	/// </summary>
	int					m_MaxWtBellPoint;		// 던전 입장 종 최대치
	int					m_MaxSkPo;				// 스킬 포인트 최대치
	int					m_VIPLv;				// VIP 레벨
	int					m_VIPPoint;				// VIP 포인트
	int					m_RsWtBellCnt;			// 종 최대 충전량 초기화 횟수
	int					m_GoGsCnt;				// 황금 거위 출현 
	int					m_BuySkPCnt;			// 스킬 포인트 구입 횟수
	/// <summary>
	/// These three monthly payment times are kept as the raw strings from the reply and are not
	/// parsed in this class.
	/// </summary>
	string				m_MonthPayTime;			// 월정액 남은 시간
	string              m_AnySoulMonthPayTime;  // 엔젤 또는 데빌 프리미엄 결제 남은 시간	
	string              m_PremiumMonthPayTime;  // 개성 날개 프리미엄 결제 남은 시간
	//스페셜 던전 입장 가능 게이지, 포인트
	public int 			SpDungeonGauge;  		// 스페셜 던전 입장 가능 게이지
	public bool			SpDungeonFlag;			// 스페셜 던전 입장 가능 여부

	int					m_PrmDrawItemCnt;		// 보석 뽑기 주간 제품 갯수
	int 				m_GachaMileageGauge;	// 뽑기시스템에 표시될 게이지
	int 				m_SaleGoBellDrawItem;	// 보석 뽑기 주간 제품 갯수
	int					m_FirstDrawItem;		// 첫 개이 방지 마일리지


	int					m_FreeChatCnt;			// 무료 채팅권
	bool[]				m_aSystemOptionArr;		// On / Off .. 3개
	/// <summary>
	/// The constructor fills this from PlayerPrefs through get_NotificationOption, so it normally
	/// holds six flags indexed by NotificationOption.
	/// </summary>
	bool[]				m_aNotificationOptionArr;// On / Off ..
	long				m_lLvPkgBuyValue;		// 레벨 패키지 룰렛 가격. 레벨업에 관련된 변동이 생겼을 때 변경된다.		
	#endregion

	#region UserMain MyRequestData
	/// <summary>
	/// Built by set_MyRequestData. A null value means there is no request, and isMyRequestData also
	/// treats a requestIdx of 0 as no request.
	/// </summary>
	public RequestData	myRequestData { get; private set; }
	
	public void set_MyRequestData(Dictionary<string, object> _data)
	{
		if(_data == null)
		{
			myRequestData = null;
			return;
		}
		
		// The request is wrapped together with the current identity fields, so UserID, the
		// nickname and the display indices should already be loaded. set_UserData calls this at
		// its very end, after decoding them.
		myRequestData = new RequestData(_data, UserID, playerNickName, RepMonIdx, FrmIdx);
	}
	
	public bool isMyRequestData()
	{
		if(myRequestData == null)
		{
			return false;
		}
		
		if(myRequestData.requestIdx == 0)
		{
			return false;
		}
		
		return true;
	}
	#endregion
	
	#region UserMain Team Skill Tree Data-->
	
	/// <summary>
	/// Created only when user info carries a team skill tree list. The team skill accessors further
	/// down dereference it directly, so they expect set_UserData to have built it.
	/// </summary>
	TeamSkillTree		m_TeamSkillTree;
	
	public TeamSkillTree		teamSkillTree		{ get{ return m_TeamSkillTree;		} }
	
	#endregion
	
	#region UserMain behavior time variable
	
	/// <summary>
	/// Anchor times for locally tracked counters. The raid and PvP free counts compare
	/// day-of-month. WtBell, SkPo and PdCnt gain one unit per period counted from their anchor, and
	/// the TimeCheck methods move the anchor forward by whole periods.
	/// </summary>
	System.DateTime		m_RealRaidFreeCntTime = System.DateTime.Now; //보스 무료 시도 횟수

	System.DateTime		WtBellatime = System.DateTime.Now;
	public System.DateTime		SkPoTime  = System.DateTime.Now;	
	System.DateTime		PdCntTime = System.DateTime.Now;

	System.DateTime		m_GoldGachaTime = System.DateTime.Now;
	System.DateTime		m_GoBellGachaTime = System.DateTime.Now;
	/// <summary>
	/// Stays at MinValue until a reply carries MonEv4GageTm; it is replaced only when that key is
	/// present and _CashCheck is false.
	/// </summary>
	System.DateTime 	m_MonEv4GageTm = System.DateTime.MinValue; // 뽑기 시스템 게이지 이벤트 남은 시간
	System.DateTime		m_PrmDrawItemTm = System.DateTime.Now;

	System.DateTime		m_GoblinShopCloseTime = System.DateTime.Now;
	System.DateTime		m_BlackMarketCloseTime = System.DateTime.Now;

	/// <summary>
	/// Latest post time string from the server. isNewPost compares it with the copy saved in
	/// PlayerPrefs by savePostTime.
	/// </summary>
	string				m_postTime;
	
	#endregion
	
	#region UserMain Management Data-->

	/// <summary>
	/// Units keyed by unit table ID. An entry can exist with shards only. Ownership means
	/// evolutionNum is above zero, which is what haveUnit and get_UnitCount test.
	/// </summary>
	Dictionary<int, UnitData> m_DicUnitData = new Dictionary<int, UnitData>();
	/// <summary>
	/// Pull history, replaced by each set_UnitData call and updated in place by
	/// setUnitPolRandResult.
	/// </summary>
	public		UnitPolHis			m_UnitPolHis;
	Dictionary<int, UpgradeUnitMatData> m_DicUpgradeUnitMatData = new Dictionary<int, UpgradeUnitMatData>();
	Dictionary<int, EquipmentMatData> m_DicEquipmentMatData = new Dictionary<int, EquipmentMatData>();
	/// <summary>
	/// Etc items map a table ID straight to a count, with no wrapper object.
	/// </summary>
	Dictionary<int, int> m_DicEtcItemData = new Dictionary<int, int>();

	/// <summary>
	/// Bag records are keyed by AlchemyData.Index. Equipped records are grouped into lists under
	/// the Index of each record, one list per key.
	/// </summary>
	Dictionary<int, AlchemyData> dicBagAlchemy = new Dictionary<int, AlchemyData>();
	Dictionary<int, List<AlchemyData>> dicEquipAlchemy = new Dictionary<int, List<AlchemyData>>();	// key : int unitId
	
	List<PostData> m_ListPostData = new List<PostData>();

	/// <summary>
	/// Enter counts are keyed by the index taken from each ComStgLst entry. get_DungeonEnterCount
	/// and the world-table loops read them by worldIndex.
	/// </summary>
	Dictionary<int, int> m_DicDungeonEnterCount = new Dictionary<int, int>();
	Dictionary<int, int> m_DicStageStarNumData = new Dictionary<int, int>();
	Dictionary<int, bool> m_DicStageExtraReward = new Dictionary<int, bool>();
	Dictionary<int, int> m_DicClearCountData = new Dictionary<int, int>();
	Dictionary<int, int> m_DicStageResetCountData = new Dictionary<int, int>();
	/// <summary>
	/// Bit sets of owned thumbnails, one row per type and 64 IDs per long. setHaveThumbnailList
	/// replaces this default 3×2 array with one sized from server data.
	/// </summary>
	long[,] m_nHaveThumbnails = new long[3, 2];	// 보유 썸네일

	public NoticeData noticeData = new NoticeData();
	List<object> m_BuffEventData = new List<object>();
	Dictionary<int, AchieveData> m_AchieveDataDic = new Dictionary<int, AchieveData>();
	#endregion

	#region UserMain Setting Data Info Text-->
	
	/// <summary>
	/// PlayerPrefs key for the notification flags, which are stored as underscore-joined
	/// bool.ToString text.
	/// </summary>
	string NotiKey = "GSNoti";
	
	#endregion
	
	#region PartyCombie Data
	/// <summary>
	/// Combination IDs whose member units are all in the last party passed to setPartyCombieData.
	/// The list is rebuilt from scratch on each call.
	/// </summary>
	List<int> m_PartyCombieList = new List<int>();
	
	/// <summary>
	/// setPartyCombieData assigns the very list it receives to this field, not a copy.
	/// </summary>
	public List<int>	UINowPartyUnitList = new List<int>();
	#endregion
	
	#region Achieve Data
	/// <summary>
	/// Filled from the RwdUITcLst [type, value] pairs, where a value of 1 means true.
	/// set_UIClickReward can also add types the server never sent.
	/// </summary>
	Dictionary<int, bool> m_DicClickUIReward = new Dictionary<int, bool>();	//클릭했을때 보상 지급
	#endregion

	#region UpEvent Male and Female reward list

	/// <summary>
	/// Rebuilt from RwdUpEvtLst only when that key is present in a set_UserData reply.
	/// </summary>
	public List<EventRewardData> m_upEvtRewardList = new List<EventRewardData>();

	#endregion

	/// <summary>
	/// Backing field for instance. It is created on first access and set back to null by
	/// releasePlayerData, after which the next access builds a fresh object holding only default
	/// values.
	/// </summary>
	static UserMain m_pUser			= null;

	#region StringBuilder

	/// <summary>
	/// Reused by PdCntTimer, which clears it by setting Length to 0 before each format.
	/// </summary>
	StringBuilder PdCntStringBuilder = new StringBuilder();
	
	#endregion
	
	/// <summary>
	/// PlayerPrefs keys for the completion times used by AlbaComTime and freeCompanyComTime. They
	/// contain no user ID, so every account on the device reads the same values.
	/// </summary>
	string albaComTimeKey			= "ALCTime";						//알바 보상받으세요 시간저장.
	string freeCompanyComTimeKey	= "FCCTime";						//프리컴퍼니 보상받으세요 시간저장.

	#region StringBuilder

	/// <summary>
	/// Reused by WtBellTimer and SkPoTimer in the same way as the PdCnt builder.
	/// </summary>
	StringBuilder WtBellCntStringBuilder = new StringBuilder();
StringBuilder SkPoCntStringBuilder = new StringBuilder();

	#endregion 

	/// <summary>
	/// Runs once per instance. It only loads the notification flags and leaves all game state at
	/// defaults until set_UserData and the other setters receive server data.
	/// </summary>
	private UserMain()
	{
		NotificationOptionValue = get_NotificationOption();		
	}

	#region UserMain Instance

	public long UserID
	{
		get { return m_UserID; }
		set { m_UserID = value; }
	}

	/// <summary>
	/// PlayerPrefs key for the chosen tap skill slot, formatted from a text template with the
	/// market ID and UserID. The key therefore changes if either of them changes.
	/// </summary>
	public string SaveTapSlotName
	{
		get
		{
			return string.Format(TextData.StatInfoText[15], PlatformManager.instance.MarketID, UserID);
		}
	}

	public string SaveRealRaidName
	{
		get
		{
			return string.Format(TextData.StatInfoText[12], PlatformManager.instance.MarketID, UserID);
		}
	}

	public long lvPkgBuyValue
	{
		get { return m_lLvPkgBuyValue; }
	}

	/// <summary>
	/// Per-package key built on get_PlayerPrefsSaveName, so it is separate for each market, server
	/// and user.
	/// </summary>
	public string get_SaveLevelPackageName(int _packageIndex)
	{
		return TextData.FormatText(TextData.StatInfoText[44], "LevelPackage", get_PlayerPrefsSaveName(), _packageIndex);
	}

	public string get_GrowPackageSaveName()
	{
		return TextData.FormatText(TextData.StatInfoText[12], "GrowPackage", get_PlayerPrefsSaveName());
	}

	public string get_OverlapPackageSaveName()
	{
		return TextData.FormatText(TextData.StatInfoText[12], "OverlapPackage", get_PlayerPrefsSaveName());
	}

	/// <summary>
	/// Returns true only when a level event exists, its GwFlg is 0, and the grow-package key does
	/// not already hold today's value.
	/// </summary>
	public bool check_GrowPackagePop()
	{
		LevelEventData levelEventData = EventManager.instance.levelEventData;
		if(levelEventData == null)
		{
			return false;
		}

		if(levelEventData.GwFlg != 0)
		{
			return false;
		}

		if(check_SameTodayValue(get_GrowPackageSaveName()))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns true when the key exists and its stored int equals TimeManager's value for today. A
	/// missing key counts as not today.
	/// </summary>
	public bool check_SameTodayValue(string _saveKeyName)
	{
		if(!PlayerPrefs.HasKey(_saveKeyName))
		{
			return false;
		}

		if(TimeManager.instance.get_TodayValue() == PlayerPrefs.GetInt(_saveKeyName))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Common base for per-account PlayerPrefs keys, formatted from the market ID, the current
	/// server index and UserID.
	/// </summary>
	public string get_PlayerPrefsSaveName()
	{
		return TextData.FormatText(TextData.StatInfoText[44], PlatformManager.instance.MarketID, URLData.ServerData.Index, UserID);
	}

	/// <summary>
	/// Creates the single instance on first access; there is no locking.
	/// </summary>
	public static UserMain instance
	{
		get
		{
			if(m_pUser == null)
			{
				m_pUser = new UserMain();
			}
			return m_pUser;
		}
	}

	/// <summary>
	/// Only clears the static reference. Nothing is saved or removed from PlayerPrefs.
	/// </summary>
	public void releasePlayerData()
	{
		m_pUser = null;
	}

	#endregion
	
	/// <summary>
	/// Rebuilds the per-stage clear count map from [stageIndex, count] pairs. If a stage index
	/// repeats, the first pair wins. An empty list leaves the map empty.
	/// </summary>
	public void set_ClearCount( List<object> stgEnterList )
	{
		m_DicClearCountData.Clear();

		for( int i = 0; i < stgEnterList.Count; i++ )
		{
			List<object>	OneStg = (List<object>)stgEnterList[i];
			
			int StgIndex = Convert.ToInt32(OneStg[0]);
			int stgValue = Convert.ToInt32(OneStg[1]);
			
			if( !m_DicClearCountData.ContainsKey( StgIndex ) )
			{
				m_DicClearCountData.Add( StgIndex, stgValue );
			}
		}
	}

	/// <summary>
	/// Rebuilds the per-stage reset counts from [stageIndex, count] pairs. If a stage index
	/// repeats, the first pair wins.
	/// </summary>
	public void set_StageResetCount( List<object> stgResetList )
	{
		m_DicStageResetCountData.Clear();

		for( int i = 0; i < stgResetList.Count; i++ )
		{
			List<object>	OneStg = (List<object>)stgResetList[i];
			
			int StgIndex = Convert.ToInt32(OneStg[0]);
			int ResetValue = Convert.ToInt32(OneStg[1]);
			
			if( !m_DicStageResetCountData.ContainsKey( StgIndex ) )
			{
				m_DicStageResetCountData.Add( StgIndex, ResetValue );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the bonus reward flags from [stageIndex, flag] pairs, where 1 means true. This uses
	/// Add, so a repeated stage index throws ArgumentException instead of being skipped.
	/// </summary>
	public void set_StageBonusRewardData( List<object> stgBonusList )
	{
		m_DicStageExtraReward.Clear();

		for( int i = 0; i < stgBonusList.Count; i++ )
		{
			List<object>	OneBns = (List<object>)stgBonusList[i];
			int		bnsStgIndex = Convert.ToInt32(OneBns[0]);
			bool	IsBnsGet = Convert.ToInt32(OneBns[1]) == 1?true:false;
			
			m_DicStageExtraReward.Add( bnsStgIndex, IsBnsGet );
		}
	}
	/// <summary>
	/// Updates an existing achievement in place or creates a new one, so it works for both known
	/// and new indices.
	/// </summary>
	public void set_AchiData(int _achiIndex, int _rwdAchiIndex, int _exeCnt)
	{
		if(m_AchieveDataDic.ContainsKey(_achiIndex))
		{
			m_AchieveDataDic[_achiIndex].rwdIndex = _rwdAchiIndex;
			m_AchieveDataDic[_achiIndex].achieveCnt = _exeCnt;
		}
		else
		{
			m_AchieveDataDic.Add(_achiIndex, new AchieveData(_achiIndex, _rwdAchiIndex,	_exeCnt));
		}
	}

	/// <summary>
	/// Adds every AchiLst entry without clearing first. An index already present makes
	/// Dictionary.Add throw, so this expects an empty map; set_AchiData is the method that handles
	/// later updates.
	/// </summary>
	public void set_AchiList(Dictionary<string,object> _data)
	{
		List<object> _list = JsonDecode.toList(JsonKey.AchiLst, _data);
		for (int i = 0; i < _list.Count; i++)
		{
			Dictionary<string, object> _tmpDic = (Dictionary<string, object>) _list[i];
			int _achiIndex = JsonDecode.toInt(JsonKey.AchiIdx, _tmpDic);
			int _rwdAchiIndex = JsonDecode.toInt(JsonKey.RwdAchiIdx, _tmpDic);
			int _exeCnt = JsonDecode.toInt(JsonKey.ExeCnt, _tmpDic);
			m_AchieveDataDic.Add(_achiIndex, new AchieveData( _achiIndex, _rwdAchiIndex, _exeCnt));
		}
	}

	/// <summary>
	/// Rebuilds star counts from [stageIndex, stars] pairs, keeping the first pair for a repeated
	/// index. Many unlock checks read these counts through get_StageStarNum.
	/// </summary>
	public void set_StageStarData(List<object> stageStarList)
	{		
		m_DicStageStarNumData.Clear();

		for(int i = 0; i < stageStarList.Count; i++)
		{
			List<object>	OneStar = (List<object>)stageStarList[i];
			
			int StgIndex = Convert.ToInt32(OneStar[0]);
			int StarNum  = Convert.ToInt32(OneStar[1]);
			
			if(!m_DicStageStarNumData.ContainsKey(StgIndex))
			{
				m_DicStageStarNumData.Add(StgIndex, StarNum);
			}
		}
	}

	/// <summary>
	/// Full refresh. It passes false so the gacha, shop and draw-item block is decoded too, then
	/// asks AccountManager to update its local account info.
	/// </summary>
	public void set_UserData( Dictionary<string, object> _data )
	{
		set_UserData( _data, false );
		
		AccountManager.instance.updateLocalAccInfo( true );
	}

	/// <summary>
	/// Copies the UserInfo block and several top-level keys of a reply into fields and into other
	/// managers. When _CashCheck is true, the block of gacha, shop and draw-item times and counts
	/// is skipped and those fields keep their values. The order matters in two places: the WtBell
	/// cap is recomputed after the level is read, and the SkPo cap after the VIP level is read.
	/// </summary>
	public void set_UserData( Dictionary<string, object> _data, bool _CashCheck  )
	{
		// The cast and indexer throw if UserInfo is absent. Most fields come from this block. Shop
		// times, events, monthly payments, dungeon counts and guild data come from the outer _data
		// instead.
		Dictionary<string, object>	pUserInfo = (Dictionary<string, object>)_data[JsonKey.UserInfo];

		JsonDecode.CheckDecode(ref m_UserNickName,  JsonKey.NkNm, pUserInfo);
		JsonDecode.CheckDecode(ref m_UserLevel,		JsonKey.UserLv, pUserInfo);
		JsonDecode.CheckDecode(ref m_UserExp,		JsonKey.UserExp, pUserInfo);
		JsonDecode.CheckDecode(ref m_ActPw,			JsonKey.ActPw, pUserInfo);
		JsonDecode.CheckDecode(ref m_Gold,			JsonKey.Gold, pUserInfo);
		JsonDecode.CheckDecode(ref m_GoBell,		JsonKey.GoBell, pUserInfo);
		JsonDecode.CheckDecode(ref alchemyPowder,	JsonKey.AcmPwd, pUserInfo); 
		JsonDecode.CheckDecode(ref alchemyBagSize,	JsonKey.AlchemyBagSize, pUserInfo);
		JsonDecode.CheckDecode(ref m_WtBell,		JsonKey.WtBell, pUserInfo);
		JsonDecode.CheckDecode(ref m_SvBell,		JsonKey.SvBell, pUserInfo);
		JsonDecode.CheckDecode(ref m_BlkCo,			JsonKey.BlkCo, pUserInfo);
		JsonDecode.CheckDecode(ref m_RedCo,			JsonKey.RedCo, pUserInfo);
		JsonDecode.CheckDecode(ref m_SkPo,			JsonKey.SkPo, pUserInfo);
		JsonDecode.CheckDecode(ref m_RsWkDgnCnt,	JsonKey.RsWkDgnCt, pUserInfo);
		JsonDecode.CheckDecode(ref m_RsEquiDgnCnt,	JsonKey.RsEquiDgnCnt, pUserInfo);
		JsonDecode.CheckDecode(ref m_RsTmTwrCnt,	JsonKey.RsTmTwrCnt, pUserInfo);
		JsonDecode.CheckDecode(ref m_DwTk,			JsonKey.GoldTwTk, pUserInfo);
		JsonDecode.CheckDecode(ref m_DiaDwTk,		JsonKey.DiaDwTk, pUserInfo);
		JsonDecode.CheckDecode(ref m_ClrTk,			JsonKey.ClrTk, pUserInfo);
		JsonDecode.CheckDecode(ref m_AnySoStn,		JsonKey.AnySoStn, pUserInfo);
		JsonDecode.CheckDecode(ref m_HnrCo,			JsonKey.HnrCo, pUserInfo);
		JsonDecode.CheckDecode(ref m_TranscendStone,	JsonKey.TrdStn, pUserInfo);
		JsonDecode.CheckDecode(ref m_EternityStone,	JsonKey.ChallengeTowerRubyCnt, pUserInfo);
		JsonDecode.CheckDecode(ref m_TtlFlg,		JsonKey.TtlFlg, pUserInfo);
        JsonDecode.CheckDecode(ref m_ElbaIDX,		JsonKey.ElbaIdx, pUserInfo);
		// The rank battle count is stored in RankBattleManager, not in this class; RankCnt reads
		// it back from there.
		if(pUserInfo.ContainsKey(JsonKey.DayRkCnt))
			RankBattleManager.instance.todayBattleCnt = JsonDecode.toInt(JsonKey.DayRkCnt, pUserInfo);	// 랭크전 횟수

		JsonDecode.CheckDecode(ref m_PdCnt, JsonKey.PdCnt, pUserInfo);
		// The PdCnt regeneration anchor is replaced only when the reply carries PdTime.
		if(pUserInfo.ContainsKey(JsonKey.PdTime))
		{
			PdCntTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.PdTime, pUserInfo));
		}


		// Must follow the level decode above, because the cap is looked up by m_UserLevel.
		updateMaxWtBellPoint();

		if(pUserInfo.ContainsKey(JsonKey.WtBellatime))
		{
			WtBellatime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.WtBellatime, pUserInfo));
		}
		if(pUserInfo.ContainsKey(JsonKey.SkPoTime))
		{
			SkPoTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.SkPoTime, pUserInfo));
		}
		
		JsonDecode.CheckDecode(ref m_NormalStageIndex,	JsonKey.StgIdx, pUserInfo);
            JsonDecode.CheckDecode(ref m_EliteStageIndex,	JsonKey.EltStgIdx, pUserInfo);
            JsonDecode.CheckDecode(ref m_TribeStageIndex,	JsonKey.TribStgIdx, pUserInfo);
            JsonDecode.CheckDecode(ref m_CaptureStageIndex,	JsonKey.OcptStgIdx, pUserInfo);
            JsonDecode.CheckDecode(ref m_CtAtkStageIndex,	JsonKey.CtAtkStgIdx, pUserInfo);
            // Capture counts are stored on GuildManager and are written only when their keys are
            // present.
            if(pUserInfo.ContainsKey(JsonKey.OcptCnt))
                GuildManager.instance.dayCaptureCtn = JsonDecode.toInt(JsonKey.OcptCnt, pUserInfo);				// 요일 점령전 남은 횟수
            if(pUserInfo.ContainsKey(JsonKey.RsOcptCnt))
                GuildManager.instance.rsCaptureCtn = JsonDecode.toInt(JsonKey.RsOcptCnt, pUserInfo);			// 리셋 점령전 남은 횟수
            
            JsonDecode.CheckDecode(ref m_UserRepMonIdx,		JsonKey.RepMonIdx, pUserInfo);
            JsonDecode.CheckDecode(ref m_UserFrmIdx,		JsonKey.BdIdx, pUserInfo);

            JsonDecode.CheckDecode(ref m_VIPLv,				JsonKey.VIPLv, pUserInfo);
            JsonDecode.CheckDecode(ref m_VIPPoint,			JsonKey.VIPP, pUserInfo);

            JsonDecode.CheckDecode(ref m_RsWtBellCnt,		JsonKey.RsWtBellCnt, pUserInfo);
            JsonDecode.CheckDecode(ref m_GoGsCnt,			JsonKey.GoGsCnt, pUserInfo);
            JsonDecode.CheckDecode(ref m_BuySkPCnt,			JsonKey.BuySkPCnt, pUserInfo);


            // These three decodes write into static fields of GameData and DefineClass, so they
            // change shared settings rather than this object.
            JsonDecode.CheckDecode(ref GameData.InAppOn,	JsonKey.ChShopBlc, pUserInfo);
            JsonDecode.CheckDecode(ref DefineClass.FreeCompanyBossFreeResetCount, JsonKey.CmyFreeCnt, pUserInfo);
            JsonDecode.CheckDecode(ref DefineClass.FreeCompanyBossResetDia, JsonKey.CmyPrice, pUserInfo);


            // Placed after VIPLv is decoded, because the cap comes from the VIP table row for that
            // level.
            updateMaxSkPo();
            update_SpDoyeonData(pUserInfo);
            if(pUserInfo.ContainsKey(JsonKey.TapInfo))
                TapManager.instance.set_TapData(pUserInfo);
            // Restores the last chosen tap skill from PlayerPrefs and raises anything below 1 to
            // 1, so an absent or zero value ends up as slot 1.
            if(PlayerPrefs.HasKey(SaveTapSlotName))
                GameData.battleTapSkillIDX = PlayerPrefs.GetInt(SaveTapSlotName);
            if(GameData.battleTapSkillIDX < 1)
				GameData.battleTapSkillIDX = 1;

            if (!_CashCheck)
            {
                // Without the key, the free gacha time falls back to now. The goblin shop and
                // black market close times below use the same fallback.
                if (pUserInfo.ContainsKey(JsonKey.GoldFreeTime))
                {
                    m_GoldGachaTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoldFreeTime, pUserInfo));
                }
                else
                {
                    m_GoldGachaTime = TimeManager.instance.Now;
                }
                
                if (pUserInfo.ContainsKey(JsonKey.GoBellFreeTime))
                {
                    m_GoBellGachaTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoBellFreeTime, pUserInfo));
                }
                else
                {
                    m_GoBellGachaTime = TimeManager.instance.Now;
                }
                
                if (_data.ContainsKey(JsonKey.GoblinShopTime))
                {
                    m_GoblinShopCloseTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoblinShopTime, _data));
                }
                else
                {
					m_GoblinShopCloseTime = TimeManager.instance.Now;
                }                
                if (_data.ContainsKey(JsonKey.BlackShopTime))
                {
                    m_BlackMarketCloseTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BlackShopTime, _data));
                }
                else
                {
                    m_BlackMarketCloseTime = TimeManager.instance.Now;
                }
                
                
                if(_data.ContainsKey(JsonKey.MonEv4GageTm))
                {
                    m_MonEv4GageTm = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.MonEv4GageTm, _data));
                }				
                if( pUserInfo.ContainsKey( JsonKey.SelTime ) )
                {
                    m_PrmDrawItemTm = TimeManager.instance.ParseExact( JsonDecode.toString( JsonKey.SelTime, pUserInfo ) );
                }
                else
                {
                    // Without a SelTime, the draw-item time is set to one day before now.
                    m_PrmDrawItemTm = TimeManager.instance.Now.AddDays( -1 ); 
                }
                
                JsonDecode.CheckDecode( ref m_PrmDrawItemCnt,				JsonKey.SelCnt, pUserInfo );

                // Set to 0 when the key is absent.
                if( pUserInfo.ContainsKey( JsonKey.FirstDrawItem ) )
                {
                    JsonDecode.Decode( ref m_FirstDrawItem,                JsonKey.FirstDrawItem, pUserInfo );
                }
                else
                {
                    m_FirstDrawItem = 0;
                }
            }
            
            JsonDecode.CheckDecode( ref m_GachaMileageGauge,			JsonKey.Gage, pUserInfo );
            JsonDecode.CheckDecode( ref m_SaleGoBellDrawItem,			JsonKey.SaleDrawGoBell, pUserInfo );

            JsonDecode.CheckDecode( ref m_FreeChatCnt,			JsonKey.Freechatcnt, pUserInfo );

            // Up to six level event blocks are forwarded one by one to
            // EventManager.set_LevelEventData, in key order.
            if(_data.ContainsKey(JsonKey.GwEvt))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt, _data));
            }
            if(_data.ContainsKey(JsonKey.GwEvt2))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt2, _data));
            }
            if(_data.ContainsKey(JsonKey.GwEvt3))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt3, _data));
            }
            if(_data.ContainsKey(JsonKey.GwEvt4))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt4, _data));
            }
            if(_data.ContainsKey(JsonKey.GwEvt5))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt5, _data));
            }
            if(_data.ContainsKey(JsonKey.GwEvt6))
            {
                EventManager.instance.set_LevelEventData( JsonDecode.toDic(JsonKey.GwEvt6, _data));
            }

            JsonDecode.CheckDecode(ref m_MonthPayTime, JsonKey.MonthPay, _data);
            JsonDecode.CheckDecode(ref m_PremiumMonthPayTime, JsonKey.MonthPrmPay, _data);
            JsonDecode.CheckDecode(ref m_AnySoulMonthPayTime, JsonKey.MonthAnySoStn, _data);
            JsonDecode.CheckDecode(ref m_BuffEventData, JsonKey.BufEvtLst, _data);

            JsonDecode.CheckDecode(ref m_nDailyDungeonCnt,				JsonKey.WkEnterCnt, _data);
            JsonDecode.CheckDecode(ref m_nEquipmentDungeonCnt,			JsonKey.EquiEnterCnt, _data);
            JsonDecode.CheckDecode(ref m_nTmTwrCnt,						JsonKey.TmTwrCnt, _data);
            // A raid free count from the reply also restamps its day to now, so
            // get_RealRaidFreeCnt will not reset it until the day-of-month changes.
            if(_data.ContainsKey(JsonKey.CbrFreCnt))
            {
                int realRaidFreeCnt = 0;
                JsonDecode.CheckDecode(ref realRaidFreeCnt,				JsonKey.CbrFreCnt, _data);	// 진짜진짜 무료 횟수
                set_RealraidFreeCnt(realRaidFreeCnt);
            }
            if(pUserInfo.ContainsKey(JsonKey.PvpTk))
            {
                set_RealPVPFreeCnt(JsonDecode.toInt(JsonKey.PvpTk, pUserInfo));
            }
            if(pUserInfo.ContainsKey(JsonKey.JoinTime))
            {
                TimeManager.instance.setJoinTime(JsonDecode.toString(JsonKey.JoinTime, pUserInfo));
            }
            if (_data.ContainsKey(JsonKey.GudInfo))
            {
                Dictionary<string, object> gudData = (Dictionary<string, object>)_data[JsonKey.GudInfo];
                JsonDecode.CheckDecode(ref m_nGuildIDX,					JsonKey.GudIdx, gudData);
            }

            // The town and free company check times are parsed into TownManager and
            // FreeCompanyManager_2, not stored in this class.
            string town = null;
            JsonDecode.CheckDecode(ref town, JsonKey.FreFstComTime, pUserInfo);
            TownManager.instance.townCheckTime = TimeManager.instance.ParseExact(town);

            string company = null;
            JsonDecode.CheckDecode(ref company, JsonKey.FreCmyTime, pUserInfo);
            FreeCompanyManager_2.instance.checkTimeData = TimeManager.instance.ParseExact(company);
            // The map is cleared and refilled only when the key is present. A value of 1 becomes
            // true and anything else becomes false.
            if(_data.ContainsKey(JsonKey.RwdUITcLst))
            {
                List<object> clickUIList = (List<object>)_data[JsonKey.RwdUITcLst];
                m_DicClickUIReward.Clear();
                for(int i = 0; i < clickUIList.Count; i++)
                {
                    List<object>	OneCUR = (List<object>)clickUIList[i];
                    int tcIndex = System.Convert.ToInt32(OneCUR[0]);
                    int tcValue = System.Convert.ToInt32(OneCUR[1]);
                    
                    m_DicClickUIReward.Add(tcIndex, tcValue == 1);
                }
            }
            // The team skill tree is rebuilt from the whole user info block whenever its list key
            // is present.
            if(pUserInfo.ContainsKey(JsonKey.TeamSkTreeLst))
            {
                m_TeamSkillTree = new TeamSkillTree(pUserInfo);
            }
            // A relay dungeon reset count of 0 is not written, so ElbaManager keeps its previous
            // value in that case.
            int relayDngRst = 0;
            JsonDecode.CheckDecode(ref relayDngRst,		JsonKey.RelayDgnRst, pUserInfo);
            if(relayDngRst != 0)
                ElbaManager.instance.elbaLeftResetCount = relayDngRst;
            bool RewardWorldBossDMG = false;
            JsonDecode.CheckDecode(ref RewardWorldBossDMG, JsonKey.RewardWorldBossDMG, pUserInfo); //월드보스 데미지 보상 전달 여부.
			ServerWorldBossManager.instance.RewardWorldBossDamage = RewardWorldBossDMG;

            // The guild raid enter count is applied only when it is positive. GuildManager's raid
            // data is created first if it is null.
            if(pUserInfo.ContainsKey(JsonKey.RaidEnterCnt))//길드레이드 입장 횟수
            {
                int _raidCnt = 0;
                JsonDecode.CheckDecode(ref _raidCnt, JsonKey.RaidEnterCnt, pUserInfo);
                if(_raidCnt > 0)
                {
                    if(GuildManager.instance.guildRaidData == null)
                        GuildManager.instance.guildRaidData = new GuildRaidData();
                    GuildManager.instance.guildRaidData.RaidEnterCnt = _raidCnt;
                }
            }
            // Up-event rewards arrive as [eventIdx, rewardM, rewardF]. Entries with event 0 or
            // female reward 0 are dropped: [4, 10, 0] is skipped, while [4, 0, 12] is kept.
            if(_data.ContainsKey(JsonKey.RwdUpEvtLst))
            {
                m_upEvtRewardList.Clear();

                List<object> evetList = (List<object>)_data[JsonKey.RwdUpEvtLst];

                for (int i = 0; i < evetList.Count; i++)
                {
                    List<object> data = (List<object>)evetList[i];

                    int eventIDX = System.Convert.ToInt32(data[0]);
                    int rewardIdxM = System.Convert.ToInt32(data[1]);
                    int rewardIdxF = System.Convert.ToInt32(data[2]);


                    if (eventIDX != 0 && rewardIdxF != 0)
                    {
                        m_upEvtRewardList.Add(new EventRewardData(eventIDX, rewardIdxM, rewardIdxF));
                    }
                }
            }
            if (_data.ContainsKey(JsonKey.LvPkg))
            {
                m_lLvPkgBuyValue = JsonDecode.toLong(JsonKey.LvPkg, _data);
            }

            //친구목록들 초기화

            GameData.InviteBroList.Clear();
            // The player's own request is rebuilt only when UserReqInfos is present. Otherwise the
            // previous myRequestData stays.
            if(pUserInfo.ContainsKey(JsonKey.UserReqInfos))
            {
                //자신의 의뢰
                Dictionary<string, object> RequestData = JsonDecode.toDic(JsonKey.UserReqInfos, pUserInfo);
                set_MyRequestData(RequestData);
            }

}

	#region Dungeon
	/// <summary>
	/// Saves the old WtBell into GameData.PreTeamWtBell before overwriting it, so the earlier value
	/// is still available after the update. The anchor time is replaced only when the reply carries
	/// one.
	/// </summary>
	public void updateRealRaidResult(Dictionary<string,object> _pData)
	{
		GameData.PreTeamWtBell = (int)instance.playerPoint(MoneyType.WtBell);
		
		JsonDecode.CheckDecode(ref m_WtBell,			JsonKey.WtBell, _pData);
		if(_pData.ContainsKey(JsonKey.WtBellatime))
		{
			WtBellatime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.WtBellatime, _pData));
		}
	}
	/// <summary>
	/// PvP variant. It first stores the ticket count, which restamps its day, then does the same
	/// WtBell bookkeeping as updateRealRaidResult.
	/// </summary>
	public void updatePvpResult(Dictionary<string,object> _pData)
	{
		if(_pData.ContainsKey(JsonKey.PvpTk))
		{
			set_RealPVPFreeCnt(JsonDecode.toInt(JsonKey.PvpTk, _pData));
		}

		GameData.PreTeamWtBell = (int)instance.playerPoint(MoneyType.WtBell);
		
		JsonDecode.CheckDecode(ref m_WtBell,			JsonKey.WtBell, _pData);
		if(_pData.ContainsKey(JsonKey.WtBellatime))
		{
			WtBellatime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.WtBellatime, _pData));
		}
	}
    public void setUserVipData(Dictionary<string,object> _data)
    {
        JsonDecode.Decode(ref m_VIPLv, JsonKey.VIPLv, _data);
        JsonDecode.Decode(ref m_VIPPoint, JsonKey.VIPP, _data);
    }

    /// <summary>
    /// Merges completed-stage entries into both the world table and the enter-count map, without
    /// clearing either. Each non-empty entry starts with the index used for both lookups and ends
    /// with the enter count; for example, [1203, …, 2] records 2 for index 1203. Empty entries are
    /// skipped.
    /// </summary>
    public void set_DungeonData( Dictionary<string, object> _data )
    {
        List<object>	stgEnterLst = JsonDecode.toList( JsonKey.ComStgLst, _data );

        for( int i = 0; i < stgEnterLst.Count; i++ )
        {
            if( 0 < ( (List<object>)stgEnterLst[i] ).Count )
            {
                List<object>	OneStg = (List<object>)stgEnterLst[i];
					
                int stageIndex = Convert.ToInt32( OneStg[0] );

					WorldTableData worldTableData = TableDataManager.instance.get_WorldTableData( stageIndex );
                if( worldTableData != null )
                {
                    worldTableData.reset_WorldData( OneStg );
                }
                else
                {
						TableDataManager.instance.add_WorldTableData( OneStg );
                }

					int Count = Convert.ToInt32( OneStg[OneStg.Count-1] );

					if( m_DicDungeonEnterCount.ContainsKey( stageIndex ) )
                {
						m_DicDungeonEnterCount[stageIndex] = Count;
                }
                else
                {
						m_DicDungeonEnterCount.Add( stageIndex, Count );
                }
            }
        }
    }

	/// <summary>
	/// Recomputes the cached counter for one dungeon type by summing the enter counts of its
	/// currently open worlds. Worlds are grouped by worldNum / 8, and only the first open world
	/// seen in each group is counted; worlds 8 and 12, for example, are both group 1. A TimeTower
	/// world with no record sets m_nTmTwrCnt to 0. If nothing was summed, the Daily and Equip
	/// counters keep their old values.
	/// </summary>
	public void reset_LobbyDungeonEnterCount( DungeonType _dungeonType )
	{
		Dictionary< DungeonType, int > dungeonEntryCount = new Dictionary< DungeonType, int >();
		Dictionary< int, WorldTableData > dicWorldTable = TableDataManager.instance.get_WorldTableDic();
		List< int > checkWorldNum = new List< int >();
		WorldTableData worldTableData = null;

		foreach( KeyValuePair< int, WorldTableData > kvp in dicWorldTable )
		{
			worldTableData = kvp.Value;
			if( worldTableData.dungeonType != _dungeonType )
			{
				continue;
			}

			// Worlds closed at this weekday and hour are skipped before grouping, so a closed
			// world does not claim its group.
			bool check = TimeManager.instance.checkDayWeekHourBit( worldTableData.weekValue, worldTableData.openTime );

			if( !check )
			{
				continue;
			}

			int worldNum = worldTableData.worldNum / 8;

			if( checkWorldNum.Contains( worldNum ) )
			{
				continue;
			}

			if( worldTableData.dungeonType == _dungeonType )
			{
				if( !m_DicDungeonEnterCount.ContainsKey( worldTableData.worldIndex ) )
				{
					if( _dungeonType == DungeonType.TimeTower )
						m_nTmTwrCnt = 0;
				}
				else
				{
					if( !dungeonEntryCount.ContainsKey( worldTableData.dungeonType ) )
					{
						dungeonEntryCount[worldTableData.dungeonType] = 0;
					}
					dungeonEntryCount[worldTableData.dungeonType] += get_DungeonEnterCount( worldTableData.worldIndex );
				}
			}

			checkWorldNum.Add( worldNum );
		}

		if( _dungeonType == DungeonType.Daily )
		{
			if( dungeonEntryCount.ContainsKey( DungeonType.Daily ) )
			{
				m_nDailyDungeonCnt = dungeonEntryCount[DungeonType.Daily];
			}
		}
		else if( _dungeonType == DungeonType.Equip )
		{
			if( dungeonEntryCount.ContainsKey( DungeonType.Equip ) )
			{
				m_nEquipmentDungeonCnt = dungeonEntryCount[DungeonType.Equip];
			}
		}
		else if( _dungeonType == DungeonType.TimeTower )
		{
			if( dungeonEntryCount.ContainsKey( DungeonType.TimeTower ) )
			{
				m_nTmTwrCnt = dungeonEntryCount[DungeonType.TimeTower];
			}
		}
	}
	
	/// <summary>
	/// Returns the live map, not a copy, so callers that change it change this state.
	/// </summary>
	public Dictionary<int, int> get_DungeonEnterCountDic()
	{
		return m_DicDungeonEnterCount;
	}
	
	public int get_DungeonEnterCount(int _worldIndex)
	{
		if(m_DicDungeonEnterCount.ContainsKey(_worldIndex))
		{
			return m_DicDungeonEnterCount[_worldIndex];
		}
		return 0;
	}

	/// <summary>
	/// Copies one count onto every recorded entry that belongs with _worldIndex. For Equip and
	/// Daily that means every entry of the same dungeon type. For other types it means only entries
	/// with the same worldNum / 8, so world 17 updates recorded worlds 16 to 23. Entries are never
	/// added, so a target that was never recorded stays absent.
	/// </summary>
	public void set_DungeonEnterCount( DungeonType _type, int _worldIndex, int _cnt )
	{
		StageData stageData = new StageData( _worldIndex );

		List< int > dungeonWorldNum = new List< int >();
		foreach( KeyValuePair< int, int > data in m_DicDungeonEnterCount )
		{
			StageData tmp = new StageData( data.Key );

			if( tmp.dungeonType == stageData.dungeonType )
			{
				if( stageData.dungeonType == DungeonType.Equip || stageData.dungeonType == DungeonType.Daily )
				{
					dungeonWorldNum.Add( data.Key );
				}
				else
				{
					// The recorded and target world numbers are grouped the same way, in blocks
					// of 8.
					tmp = new StageData( tmp.dungeonType, tmp.worldNum, tmp.stageNum );

					int num1 = tmp.worldNum / 8;
					int num2 = stageData.worldNum / 8;

					if( num1 == num2 )
					{
						dungeonWorldNum.Add( data.Key );
					}
				}
			}
		}

		for( int i = 0; i < dungeonWorldNum.Count; i++ )
		{
			m_DicDungeonEnterCount[ dungeonWorldNum[ i ] ] = _cnt;
		}
	}

	/// <summary>
	/// Returns early if the gauge key is absent. When the gauge is at least 100, the flag is true
	/// and TutoManager's check of TUTO_SPCDGNGGE returns true, it triggers the Bonus_stage tutorial
	/// step and sets that flag.
	/// </summary>
	public void update_SpDoyeonData( Dictionary<string, object> _UserInfo )
	{
		if( !_UserInfo.ContainsKey( JsonKey.SpcDgnGage ) )
		{
			return;
		}
		JsonDecode.Decode( ref SpDungeonGauge, JsonKey.SpcDgnGage, _UserInfo );
		JsonDecode.Decode( ref SpDungeonFlag, JsonKey.SpcDgnFlg, _UserInfo );

		if(SpDungeonGauge >= 100 && SpDungeonFlag == true && TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_SPCDGNGGE))
		{
			TutoManager.instance.TutoLvUpCheck("Bonus_stage");
			TutoManager.instance.Set_TutoFlag(TutoBitFlag.TUTO_SPCDGNGGE);
		}
	}

	/// <summary>
	/// Records a clear only when the stage is past the stored index, so replaying earlier stages
	/// changes nothing. Types other than the four listed, CtAtk included, are ignored.
	/// </summary>
	public void set_StageClear(DungeonType _dungeonType, int stageIndex)
	{
		if( _dungeonType == DungeonType.Normal )
		{
			if( normalStageIndex < stageIndex )
			{
				normalStageIndex = stageIndex;
			}
		}
		else if( _dungeonType == DungeonType.Elite )
		{
			if( eliteStageIndex < stageIndex )
			{
				eliteStageIndex = stageIndex;
			}
		}
		else if( _dungeonType == DungeonType.TribeDungeon )
		{
			if( tribeStageIndex < stageIndex )
			{
				tribeStageIndex = stageIndex;
			}
		}
		else if( _dungeonType == DungeonType.CaptureDungeon )
		{
			if( captureStageIndex < stageIndex )
			{
				captureStageIndex = stageIndex;
			}
		}
	}
	
	public bool check_UnitUIOpen()
	{
		return check_UnitUIOpen( true );
	}
	
	/// <summary>
	/// The unit UI counts as open once the fixed stage 69 has at least one star. Otherwise the
	/// method can show a popup naming that stage's number, and returns false.
	/// </summary>
	public bool check_UnitUIOpen(bool _openPopup)
	{
		int _stageIndex = 69;
		
		StageData stageData = new StageData(_stageIndex);
		
		if( get_StageStarNum( _stageIndex ) > 0 )
		{
            return true;
        }
		
		if( _openPopup == true )
		{
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[92], stageData.stageNum));
        }

		return false;
	}
	
	public bool check_GachaOpen()
	{		
		return check_GachaOpen( true );
	}
	
	public bool check_GachaOpen( bool _openPopup )
	{
		return true;
	}
	
	#endregion
	
	#region Get / Set

	public string playerNickName { get{ return m_UserNickName; } set{ m_UserNickName = value; } }
	public int RepMonIdx 		 { get{ return m_UserRepMonIdx;} set{ m_UserRepMonIdx=value; } }
	public int FrmIdx			 { get{ return m_UserFrmIdx; } set{ m_UserFrmIdx=value; } }

	public int playerLv		{ get{ return m_UserLevel; } }
	/// <summary>
	/// Player level capped at DefineClass.MAX_UNITLEVEL; checkUnitLvUp adds the transcend bonus on
	/// top of this.
	/// </summary>
	public int unitMaxLv
	{
		get
		{
			if( playerLv > DefineClass.MAX_UNITLEVEL )
				return DefineClass.MAX_UNITLEVEL;
			return playerLv;
		}
	}

	public int playerExp 		 {	get { return m_UserExp;		} set { m_UserExp = value; } }
	
	public int maxWtBellPoint	 
	{
		get
		{
			return m_MaxWtBellPoint;
		} 
	}
	/// <summary>
	/// Cap from the VIP table row for the current VIP level. When no row exists it is 0, in which
	/// case any PdCnt counts as full.
	/// </summary>
	public int maxPdCtn
	{
		get
		{
			VIPTableData vipTableData = TableDataManager.instance.get_VIPTableData(VIPLv);
			if (vipTableData == null) return 0;
			return TableDataManager.instance.get_VIPTableData(VIPLv).maxPldCnt;
		}
	}
	public int maxSkPo
	{
		get
		{
			return m_MaxSkPo;
		}
	}	
	public int normalStageIndex 		{	get { return m_NormalStageIndex;	}	set { m_NormalStageIndex = value;	} }
	public int eliteStageIndex 			{	get { return m_EliteStageIndex;		}	set { m_EliteStageIndex = value;	} }
	public int tribeStageIndex 			{	get { return m_TribeStageIndex;		}	set { m_TribeStageIndex = value;	} }
	public int captureStageIndex 		{	get { return m_CaptureStageIndex;	}	set { m_CaptureStageIndex = value;	} }
	public int ctAtkStageIndex 			{	get { return m_CtAtkStageIndex;		}	set { m_CtAtkStageIndex = value;	} }


	public int equipmentDungeonCnt	{ get{ return m_nEquipmentDungeonCnt; } set{ m_nEquipmentDungeonCnt = value; } }
	public int dailyDungeonCnt { get { return m_nDailyDungeonCnt; } set { m_nDailyDungeonCnt = value; } }
	public int TmTwrCnt			{ get{ return m_nTmTwrCnt;			  } set{ m_nTmTwrCnt = value;			} }

	/// <summary>
	/// Resets the free raid count to 5 when now's day-of-month differs from the stored one. Only
	/// the Day field is compared, so the same date number in a different month does not trigger a
	/// reset.
	/// </summary>
	public int get_RealRaidFreeCnt() {
		if(TimeManager.instance.Now.Day != m_RealRaidFreeCntTime.Day)
		{
			m_RealRaidFreeCntTime = TimeManager.instance.Now;
			m_nRealRaidFreeCnt = 5;
		}
		return m_nRealRaidFreeCnt;
	}

	/// <summary>
	/// Same daily reset rule for the PvP free count, using its own stamp.
	/// </summary>
	public int get_RealPVPFreeCnt()
	{
		if( TimeManager.instance.Now.Day != m_RealPVPFreeCntTime.Day )
        {
		m_RealPVPFreeCntTime = TimeManager.instance.Now;
		m_nRealPVPFreeCnt = 5;
		}
		return m_nRealPVPFreeCnt;
	}
	
	/// <summary>
	/// Sets the count and restamps the day to now, so the daily reset waits for the next day
	/// change.
	/// </summary>
	public void set_RealraidFreeCnt(int _cnt) {
		m_RealRaidFreeCntTime = TimeManager.instance.Now;
		m_nRealRaidFreeCnt = _cnt;
        
    }

	public void set_RealPVPFreeCnt( int _cnt )
	{
		m_RealPVPFreeCntTime = TimeManager.instance.Now;
		m_nRealPVPFreeCnt = _cnt;
	}
	
	public int			VIPLv				{	get { return m_VIPLv;				} }
	public int			VIPPoint			{	get { return m_VIPPoint;			} }
	
	public int ElbaIDX {
        get { return m_ElbaIDX; }
        set { m_ElbaIDX = value; }
    }

	public int RankCnt
	{
		get { return RankBattleManager.instance.todayBattleCnt; }
	}
	public int resetWtBellCount	{	get { return m_RsWtBellCnt;	} set{ m_RsWtBellCnt = value; } }
	public string monthPayEndTime { get { return m_MonthPayTime; } }
	public string anySoulMonthPayTime { get { return m_AnySoulMonthPayTime; } }
    public string premiumMonthPayTime { get { return m_PremiumMonthPayTime; } }
	public int			GoldGooseCount		{	get { return m_GoGsCnt; } set{ m_GoGsCnt=value; } }

	public int EliteStgResetCnt( int _nStgIdx )
	{
		if( m_DicStageResetCountData.ContainsKey( _nStgIdx ) )
		{
			return m_DicStageResetCountData[_nStgIdx];
		}
		return 0;
	}
	
	public int			BuySkPoCnt			{	get { return m_BuySkPCnt;		} set{ m_BuySkPCnt=value;		} }
	
	public System.DateTime GoldGachaTime
	{
		get { return m_GoldGachaTime; }
		set { m_GoldGachaTime = value; }
	}
	
	public System.DateTime GoBellGachaTime
	{
		get { return m_GoBellGachaTime; }
		set { m_GoBellGachaTime = value; }
	}

	public System.DateTime PrmDrawItemTm
	{
		get { return m_PrmDrawItemTm; }
		set { m_PrmDrawItemTm = value; }
	}

	public int PrmDrawItemCnt
	{
		get { return m_PrmDrawItemCnt; }
		set { m_PrmDrawItemCnt = value; }
	}
	
	public int GachaMileageGauge
	{
		get { return m_GachaMileageGauge; }
		set { m_GachaMileageGauge = value; }
	}
	
	public int SaleGoBellDrawItem
	{
		get { return m_SaleGoBellDrawItem; }
		set { m_SaleGoBellDrawItem = value; }
	}


	public int FirstDrawItem
	{
		get { return m_FirstDrawItem; }
		set { m_FirstDrawItem = value; }
	}



	public System.DateTime GoblinShopCloseTime
	{
		get { return m_GoblinShopCloseTime; }
		set { m_GoblinShopCloseTime = value; }
	}

	public System.DateTime MonEv4GageTm
	{
		get { return m_MonEv4GageTm; }
		set { m_MonEv4GageTm = value; }
	}

	public System.DateTime BlackMarketCloseTime
	{
		get { return m_BlackMarketCloseTime; }
		set { m_BlackMarketCloseTime = value; }
	}

	public int FreeChatCnt
	{
		get { return m_FreeChatCnt; }
		set { m_FreeChatCnt = value; }
	}
	
	/// <summary>
	/// The setter replaces the array reference. get_NotificationOptionValue indexes it by the enum
	/// value without a bounds check.
	/// </summary>
	public bool[] NotificationOptionValue
	{
		get { return m_aNotificationOptionArr; }
		set { m_aNotificationOptionArr = value; }
	}
	
	public bool get_NotificationOptionValue( NotificationOption _type )
	{
		return m_aNotificationOptionArr[(int)_type];
	}

	

	/// <summary>
	/// Returns the live list decoded from BufEvtLst, not a copy.
	/// </summary>
	public List<object> get_BuffEventData
	{
		get { return m_BuffEventData; }
	}

    public int GuildIdx
    {
        get { return m_nGuildIDX; }
        set { m_nGuildIDX = value; }
    }

	#endregion
	
	#region Player Update

	/// <summary>
	/// Applies the server's level and exp. Exp is always written. The level-up work runs only when
	/// nLv is above the current level, and runs once per gained level because m_UserLevel changes
	/// only after the loop; going from 10 to 12 runs it for 11 and 12. Afterwards
	/// GameData.PreTeamLevel holds the old level, the WtBell cap matches the new level, and tap
	/// data, account info and the analytics level are refreshed.
	/// </summary>
	public void updatePlayerLvExp( int nLv, int nExp )
	{
		playerExp = nExp;
		
		if( playerLv < nLv )
		{
			for(int i=1; i <= nLv-playerLv; i++)
			{
				int playerLvI = playerLv + i;
				
				TutoManager.instance.TutoLvUpCheck("LV_"+playerLvI);

				NetSockets.instance.Send_ChtNtcSht( ChtNtcKind.LEVEL_UP, playerLvI );

				//신기능 오픈 팝업
				check_NewMenuOpen(playerLvI);
			}

			GameData.PreTeamLevel = playerLv;
			m_UserLevel = nLv;
			
			// The tutorial UI is hidden either way. LevelupPopupResult shows it again when the
			// popup closes, so when the popup is skipped during a tutorial it stays hidden here.
			if( TutoManager.instance.IsPlay == false )
				PopUpManager.instance.addPopDialog( PopUpUI.TeamLevelUpPop, new PopupData(string.Empty, LevelupPopupResult) );
			
			TutoManager.instance.TutoShowHide(false);
			
			updateMaxWtBellPoint();
			

			AccountManager.instance.updateLocalAccInfo( false );
			
			TapManager.instance.updateTapData();
			
			ThirdPartyManager.instance.setUserLevel( playerLv );
		}
		
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Exp);
	}
	
	void LevelupPopupResult( PopResult _result, object _param )
	{
		TutoManager.instance.TutoShowHide(true);
	}
	
	
	/// <summary>
	/// Maps a reached level to a new-menu popup type. The checks run in sequence and a later match
	/// overwrites an earlier one, so if the table's dungeon shop level equals a level checked after
	/// it, the later type wins. A level with no match shows nothing.
	/// </summary>
	void check_NewMenuOpen(int _playerLv)
	{
		int _sendType = 0;
		if(_playerLv == 30)					//클월드
			_sendType = 1;
		if(_playerLv == 9)				//PVP
			_sendType = 2;
		if(_playerLv == TableDataManager.instance.getDungeonShopOpenLv()) //던전상점
			_sendType = 3;
		if(_playerLv == 25)			//우편함
			_sendType = 4;
		if(_playerLv == 17)			//전우도감
			_sendType = 5;
		if(_playerLv == 13)			//점령전
			_sendType = 7;
		if(_playerLv == 15)			//보스레이드
			_sendType = 8;
		if(_playerLv == 12)			//멀티보스
			_sendType = 9;
		if(_playerLv == 28)			//여관 + 부스터
            _sendType = 10;

		if(_sendType != 0)
		{
			PopupData pd = new PopupData(PopupType.Notice, string.Empty, string.Empty);
			pd.set_Object(_sendType);
			PopUpManager.instance.addPopDialog( PopUpUI.NewMenuOpenPopup, pd );
		}
		
	}

	/// <summary>
	/// The cap is read from the experience table row for m_UserLevel, so the level must be set
	/// first; the top UI's WtBell display is then refreshed.
	/// </summary>
	void updateMaxWtBellPoint()
	{
		m_MaxWtBellPoint = TableDataManager.instance.get_ExpTableData(m_UserLevel).maxActionPoint;
		
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.WtBell);
	}

	void updateMaxSkPo()
	{
		m_MaxSkPo = TableDataManager.instance.get_VIPTableData(VIPLv).maxSkPo;
	}
	/// <summary>
	/// Single lookup for scalar balances. Types not listed, including item kinds that need an
	/// index, return 0. Int fields are widened to long.
	/// </summary>
	public long playerPoint(MoneyType _type)
	{
		switch(_type)
		{
		case MoneyType.Gold:		return m_Gold;
		case MoneyType.GoBell:		return m_GoBell;
		case MoneyType.WtBell:		return m_WtBell;
		case MoneyType.SvBell:		return m_SvBell;
		case MoneyType.AlchemyPowder:	return alchemyPowder;	// 가루
		case MoneyType.AlchemyBagSize:	return alchemyBagSize;
		case MoneyType.ActPw:		return m_ActPw;
		case MoneyType.SkPo:		return m_SkPo;
		case MoneyType.ClrTk:		return m_ClrTk;
		case MoneyType.AnySoStn:	return m_AnySoStn;
		case MoneyType.HnrCo:		return m_HnrCo;
		case MoneyType.RedCo:		return m_RedCo;
		case MoneyType.BlkCo:		return m_BlkCo;
		case MoneyType.RsWkDgnCnt:	return m_RsWkDgnCnt;
		case MoneyType.RsEquiDgnCnt:	return m_RsEquiDgnCnt;
		case MoneyType.RsTmTwrCnt:	return m_RsTmTwrCnt;
		case MoneyType.DwTk:		return m_DwTk;
		case MoneyType.DiaDwTk:		return m_DiaDwTk;
		case MoneyType.PdCnt:		return m_PdCnt;
		case MoneyType.VIP_Point:	return m_VIPPoint;
		case MoneyType.PrmSelCnt:	return m_PrmDrawItemCnt;

		case MoneyType.TranscendStone:	return m_TranscendStone;
		case MoneyType.ChallegeStone:	return m_challengeStone;
		case MoneyType.ChallegePortalReset:	return m_challengePortalReset;
		case MoneyType.EternityStone:	return m_EternityStone;

		default: break;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Compares a balance with a cost and, when it falls short, opens the buy popup with the
	/// shortfall; holding 300 Gold against a cost of 500 asks for 200. Types not in the switch
	/// compare as 0, so any positive cost fails for them. Unlike playerPoint, this switch has no
	/// VIP_Point, PrmSelCnt or reset counters.
	/// </summary>
	public bool checkPlayerPoint(MoneyType _type, int nUsePoint)
	{
		long compareValue = 0;
		
		switch(_type)
		{
		case MoneyType.Gold:		compareValue = m_Gold;		break;
		case MoneyType.GoBell:		compareValue = m_GoBell;	break;
		case MoneyType.SvBell:		compareValue = m_SvBell;	break;
		case MoneyType.WtBell:		compareValue = m_WtBell;	break;
		case MoneyType.AlchemyPowder:	compareValue = alchemyPowder;	break;
		case MoneyType.AlchemyBagSize:	compareValue = alchemyBagSize;	break;
		case MoneyType.ActPw:		compareValue = m_ActPw;		break;
		case MoneyType.SkPo:		compareValue = m_SkPo;		break;
		case MoneyType.ClrTk:		compareValue = m_ClrTk;		break;
		case MoneyType.AnySoStn:	compareValue = m_AnySoStn;		break;
		case MoneyType.HnrCo:		compareValue = m_HnrCo;		break;
		case MoneyType.RedCo:		compareValue = m_RedCo;		break;
		case MoneyType.BlkCo:		compareValue = m_BlkCo;		break;
		case MoneyType.DwTk:		compareValue = m_DwTk;		break;
		case MoneyType.DiaDwTk:		compareValue = m_DiaDwTk;	break;
		case MoneyType.PdCnt:		compareValue = m_PdCnt;		break;
		case MoneyType.TranscendStone:	compareValue = m_TranscendStone;		break;
		case MoneyType.ChallegeStone:	compareValue = m_challengeStone;		break;
		case MoneyType.ChallegePortalReset:	compareValue = m_challengePortalReset;		break;
		case MoneyType.EternityStone:	compareValue = m_EternityStone;		break;
		default: break;
		}
		
		if(compareValue < nUsePoint)
		{
			PopUpManager.instance.addPointBuyPopDialog(_type, nUsePoint - (int)compareValue);
		}
		
		return (compareValue >= nUsePoint);
	}

	/// <summary>
	/// Count held for any reward type. Scalar balances go through playerPoint, and indexed kinds
	/// use their own maps with _index as the table ID. Alchemy always returns 1, and types outside
	/// the switch return 0.
	/// </summary>
	public long get_ItemCount( MoneyType _type, int _index )
	{
		switch( _type )
		{
		case MoneyType.GoBell:
		case MoneyType.Gold:
		case MoneyType.ActPw:
		case MoneyType.SvBell:
		case MoneyType.BlkCo:
		case MoneyType.RedCo:
		case MoneyType.WtBell:
		case MoneyType.RsWkDgnCnt:
		case MoneyType.RsEquiDgnCnt:
		case MoneyType.DwTk:
		case MoneyType.DiaDwTk:
		case MoneyType.ClrTk:
		case MoneyType.SkPo:
		case MoneyType.AlchemyPowder:
		case MoneyType.TranscendStone:
		case MoneyType.AnySoStn:
		case MoneyType.HnrCo:
			return playerPoint( _type );
		case MoneyType.SoStn:
			return get_UnitPiece( _index );
		case MoneyType.PmtMtr:
		case MoneyType.MTRPMTMTR:
			return get_UpgradeUnitMatCount( _index );
		case MoneyType.UpMtr:
			return get_EquipmentMatCount( _index );
		case MoneyType.EtcIt:
			return get_EtcItemCount( _index );
		case MoneyType.Alchemy:
			return 1;	// 알케미는 무조건 가진거로
		}
		return 0;
	}
	
	public void set_PdCnt(int _point, string _time)
	{
		m_PdCnt = _point;
		PdCntTime = TimeManager.instance.ParseExact(_time);
	}
	
	/// <summary>
	/// Applies an absolute new value, not a delta. The change (new minus old) is computed before
	/// the switch and reported together with the new total to ThirdPartyManager. SoStn, PmtMtr,
	/// MTRPMTMTR and UpMtr go to their maps and return true. EtcIt also goes to its map but returns
	/// false.
	/// </summary>
	public bool updateSeverPoint(MoneyType _type, int nIdx, long nPoint)
	{
		bool bItem = false;
		
		long chagePoint = nPoint - playerPoint(_type);
		
		switch(_type)
		{
		case MoneyType.Gold:		m_Gold = nPoint;		break;
		case MoneyType.GoBell:		m_GoBell = (int)nPoint;	break;
		case MoneyType.AlchemyPowder:	alchemyPowder = (int)nPoint;	break;
		case MoneyType.AlchemyBagSize:	alchemyBagSize = (int)nPoint;	break;
		// Reaching the cap restarts the regeneration anchor at now, so the next hour is counted
		// only from this moment.
		case MoneyType.PdCnt:
			// 보석 충전 시각 확인.
			m_PdCnt = (int)nPoint;
			if(m_PdCnt >= maxPdCtn)
			{
				PdCntTime = TimeManager.instance.Now;
			}
			
			UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.PdCnt);
			break;

		case MoneyType.WtBell:
			// 최대치에서 최대치 이하로 사용했을때는 현재 시간부터 시작.
			if(m_WtBell >= m_MaxWtBellPoint && (int)nPoint < m_MaxWtBellPoint)
			{
				WtBellatime = TimeManager.instance.Now;
			}
			else if(m_WtBell < m_MaxWtBellPoint)
			{
				// When already below the cap, whole elapsed periods are applied to the anchor
				// only, limited so the count would not pass the cap, and then the count is
				// replaced by the new value. With a 5 minute period and 12 minutes elapsed, the
				// anchor moves 10 minutes and the remaining 2 minutes carry over.
				int nCalcTime = (int)((TimeManager.instance.Now-WtBellatime).TotalMinutes / DefineClass.gWTTIME_MINITE);
				
				if(nCalcTime > 0)
				{
					if( m_WtBell+nCalcTime > m_MaxWtBellPoint )
					{
						nCalcTime = m_MaxWtBellPoint - m_WtBell;
					}
					WtBellatime = WtBellatime.AddMinutes(nCalcTime*DefineClass.gWTTIME_MINITE);
				}
			}
			m_WtBell = (int)nPoint;
			
			UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.WtBell);
			break;
		case MoneyType.SvBell:		m_SvBell = (int)nPoint;	break;
		// For SkPo only the anchor restart applies; unlike WtBell, elapsed periods are not caught
		// up before the value is replaced.
		case MoneyType.SkPo:
			
			if(m_SkPo >= m_MaxSkPo && (int)nPoint < m_MaxSkPo)
			{
				SkPoTime = TimeManager.instance.Now;
			}
			
			m_SkPo = (int)nPoint;
			break;
		case MoneyType.ClrTk:		m_ClrTk = (int)nPoint;	break;
		case MoneyType.AnySoStn:		m_AnySoStn = (int)nPoint;	break;
		case MoneyType.HnrCo:		m_HnrCo	= (int)nPoint;	break;
		case MoneyType.ActPw:		m_ActPw = (int)nPoint;		break;
		case MoneyType.BlkCo:		m_BlkCo = (int)nPoint;		break;
		case MoneyType.RedCo:		m_RedCo = (int)nPoint;		break;
		case MoneyType.RsWkDgnCnt:	m_RsWkDgnCnt = (int)nPoint;		break;
		case MoneyType.RsEquiDgnCnt:	m_RsEquiDgnCnt = (int)nPoint;		break;
		case MoneyType.RsTmTwrCnt:	m_RsTmTwrCnt = (int)nPoint;		break;
		case MoneyType.DwTk:		m_DwTk = (int)nPoint;		break;
		case MoneyType.DiaDwTk:		m_DiaDwTk = (int)nPoint;	break;
		case MoneyType.SoStn:		set_UpdateUnitPiece(nIdx,	(int)nPoint);		bItem = true;		break;
		case MoneyType.PmtMtr:
		case MoneyType.MTRPMTMTR: set_UpdateUpgradeUnitMat(nIdx, (int)nPoint);	bItem = true;	break;
		case MoneyType.UpMtr:		set_UpdateEquipmentMat(nIdx, (int)nPoint);	bItem = true;	break;
		case MoneyType.EtcIt:
			set_UpdateEtcItem(nIdx, (int)nPoint);
			break;
		case MoneyType.Alchemy:
			break;
		case MoneyType.TranscendStone:	m_TranscendStone = (int)nPoint;		break;
		case MoneyType.ChallegeStone:	m_challengeStone = (int)nPoint;		break;
		case MoneyType.ChallegePortalReset:	m_challengePortalReset = (int)nPoint;		break;
		case MoneyType.EternityStone:	m_EternityStone = (int)nPoint;		break;
		}
		
		ThirdPartyManager.instance.setMoneyGain(_type, chagePoint, playerPoint(_type), NetManager.instance.getNowNetReq);
		
		// Only MoneyType values up to 8 trigger the Money refresh of the top UI.
		if((int)_type<=8)
			UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Money);
		
		return bItem;
	}
	
	public void updateSeverPoint(MoneyType _type, long nPoint)
	{
		updateSeverPoint(_type, 0, nPoint);
	}

	/// <summary>
	/// Adds a local delta; the regeneration checks use this method. Types not listed, such as
	/// ChallegeStone, ChallegePortalReset and item kinds, are ignored, yet the whole top UI is
	/// refreshed in every case. Nothing here clamps the result at a cap or at zero.
	/// </summary>
	public void addPlayerPoint(MoneyType _type, int nAddPoint)
	{
		switch(_type)
		{
		case MoneyType.Gold:	m_Gold	+= nAddPoint;				 			 break;
		case MoneyType.GoBell:	m_GoBell 	+= nAddPoint;				 			 break;
		case MoneyType.WtBell:
			m_WtBell += nAddPoint;
			break;
		case MoneyType.AlchemyPowder:	alchemyPowder	+= nAddPoint; 			 break;
		case MoneyType.AlchemyBagSize:	alchemyBagSize += nAddPoint;			 break;
		case MoneyType.SvBell:	m_SvBell 	+= nAddPoint;				 			 break;
		case MoneyType.SkPo:	m_SkPo 	+= nAddPoint;			 				 break;
		case MoneyType.ClrTk:	m_ClrTk += nAddPoint;							 break;
		case MoneyType.AnySoStn:m_AnySoStn += nAddPoint;							 break;
		case MoneyType.HnrCo:	m_HnrCo += nAddPoint;							 	 break;
		case MoneyType.RedCo:	m_RedCo += nAddPoint;							 break;
		case MoneyType.ActPw:	m_ActPw += nAddPoint;							 break;
		case MoneyType.RsWkDgnCnt:	m_RsWkDgnCnt += nAddPoint;						 break;
		case MoneyType.RsEquiDgnCnt:m_RsEquiDgnCnt += nAddPoint;							 break;
		case MoneyType.RsTmTwrCnt:m_RsTmTwrCnt += nAddPoint;							 break;
		case MoneyType.DwTk:	m_DwTk += nAddPoint;							 break;
		case MoneyType.DiaDwTk:	m_DiaDwTk += nAddPoint;							 break;
		case MoneyType.PdCnt:	m_PdCnt += nAddPoint;							 break;
		case MoneyType.TranscendStone:	m_TranscendStone += nAddPoint;							 break;
		case MoneyType.EternityStone:	m_EternityStone += nAddPoint;			break;
		default:	break;
		}
		
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
	}
	
	/// <summary>
	/// Forwards only the listed item-like types to updateSeverPoint, and _itemCount is the new
	/// total. GoBell and every other type are ignored.
	/// </summary>
	public void set_UpdateItemCount( MoneyType _moneyType, int _itemID, int _itemCount )
	{
		switch( _moneyType )
		{
			case MoneyType.ClrTk:
			case MoneyType.SoStn:
			case MoneyType.PmtMtr:
			case MoneyType.UpMtr:
			case MoneyType.EtcIt:
			case MoneyType.AnySoStn:
			case MoneyType.HnrCo:
			updateSeverPoint( _moneyType, _itemID, _itemCount );
				break;
			case MoneyType.GoBell:
				break;
		}
	}

	public void set_UpdateItemCount( GetItemData _getItemData )
	{
		set_UpdateItemCount( _getItemData.itemIconType, _getItemData.itemID, (int)_getItemData.itemCount );
	}
	
	/// <summary>
	/// Returns how much a reward raises a holding: the reported total minus what is held now, so a
	/// total of 12 with 9 held gives 3. It must be called before the holding is updated, or the
	/// result is 0. Types not listed give 0.
	/// </summary>
	public int get_AddItemCount( GetItemData _getItemData )
	{
		MoneyType moneyType = _getItemData.itemIconType;
		int itemID = _getItemData.itemID;
		int itemCount = (int)_getItemData.itemCount;
		int addCount = 0;
		switch( moneyType )
		{
			case MoneyType.PmtMtr:
				addCount = itemCount - get_UpgradeUnitMatCount( itemID );
				break;
			case MoneyType.UpMtr:
				addCount = itemCount - get_EquipmentMatCount( itemID );
				break;
			case MoneyType.EtcIt:
				addCount = itemCount - get_EtcItemCount( itemID );
				break;
			case MoneyType.SoStn:
				addCount = itemCount - get_UnitPiece( itemID );
				break;
			case MoneyType.ClrTk:
				addCount = itemCount - (int)instance.playerPoint( MoneyType.ClrTk );
				break;
			case MoneyType.AnySoStn:
				addCount = itemCount - (int)instance.playerPoint( MoneyType.AnySoStn );
				break;
			case MoneyType.HnrCo:
				addCount = itemCount - (int)instance.playerPoint( MoneyType.HnrCo );
				break;
			case MoneyType.TranscendStone:
				addCount = itemCount - (int)instance.playerPoint( MoneyType.TranscendStone );
				break;
		}
		return addCount;
	}
	
	#endregion
	
	#region Player ComTime
	
	/// <summary>
	/// Time when PdCnt will be full. It first credits elapsed hours, then adds 60 minutes per
	/// missing point to the anchor; holding 2 of 5 with the anchor at 10:20 gives 13:20. MinValue
	/// means already full.
	/// </summary>
	public System.DateTime	PdCntComTime
	{
		get
		{
			PdCntTimeCheck((int)playerPoint(MoneyType.PdCnt));
			
			if(m_PdCnt >= maxPdCtn)
			{
				return System.DateTime.MinValue;
			}
			
			return PdCntTime.AddMinutes(60*(maxPdCtn-m_PdCnt));
		}
	}
	/// <summary>
	/// Countdown to the next single point, as minutes and seconds through a format template, or the
	/// MAX text when full. Only TimeSpan Minutes and Seconds are used, so whole hours are not
	/// shown.
	/// </summary>
	public string			PdCntTimer()
	{
		PdCntTimeCheck((int)playerPoint(MoneyType.PdCnt));
		
		int nPdCnt = (int)playerPoint(MoneyType.PdCnt); 
		
		if(nPdCnt >= maxPdCtn)
		{
			return TextData.MAXStr;
		}
		else
		{
			TimeSpan remainTime = PdCntTime.AddMinutes(60) - TimeManager.instance.Now;
			
			PdCntStringBuilder.Length = 0;
			PdCntStringBuilder.AppendFormat(TextData.StatInfoText[28], remainTime.Minutes, remainTime.Seconds);
			return PdCntStringBuilder.ToString();
		}
	}
	
	/// <summary>
	/// Credits whole hours since the anchor, never past the cap, and moves the anchor by exactly
	/// the credited hours so leftover minutes carry over. With a cap of 5, 3 held and 150 minutes
	/// elapsed, 2 points are added and the anchor moves 120 minutes. It does nothing when full or
	/// when less than an hour has passed.
	/// </summary>
	void PdCntTimeCheck(int pdCnt)
	{
		if(pdCnt >= maxPdCtn)	return;
		int nCalcTime = (int)((TimeManager.instance.Now-PdCntTime).TotalMinutes / 60);
		if(nCalcTime < 1) return;
		if(pdCnt+nCalcTime > maxPdCtn)
		{
			nCalcTime = maxPdCtn - pdCnt;
		}
		
		addPlayerPoint(MoneyType.PdCnt, nCalcTime);
		
		PdCntTime = PdCntTime.AddMinutes(nCalcTime*60);
	}

	/// <summary>
	/// Stored as text with TimeManager's time format string and read back with ParseExact; MinValue
	/// means never set. addLocalTimeNoti uses it to schedule notification 5.
	/// </summary>
	public System.DateTime	AlbaComTime
	{
		get
		{
			if(PlayerPrefs.HasKey(albaComTimeKey))
			{
				return TimeManager.instance.ParseExact(PlayerPrefs.GetString(albaComTimeKey));
			}
			return System.DateTime.MinValue;
		}
		set
		{
			PlayerPrefs.SetString(albaComTimeKey, value.ToString(TimeManager.instance.m_sTimeParser));
		}
	}

	public System.DateTime	freeCompanyComTime
	{
		get
		{
			if(PlayerPrefs.HasKey(freeCompanyComTimeKey))
			{
				return TimeManager.instance.ParseExact(PlayerPrefs.GetString(freeCompanyComTimeKey));
			}
			return System.DateTime.MinValue;
		}
		set
		{
			PlayerPrefs.SetString(freeCompanyComTimeKey, value.ToString(TimeManager.instance.m_sTimeParser));
		}
	}
	
	/// <summary>
	/// Time when WtBell will be full: pending periods are credited first, then the anchor plus one
	/// period per missing point. MinValue means already full.
	/// </summary>
	public System.DateTime WtBellComTime
	{
		get
		{
			WtBellTimeCheck(m_WtBell);
			
			if(m_WtBell >= m_MaxWtBellPoint)
			{
				return System.DateTime.MinValue;
			}
			return WtBellatime.AddMinutes(DefineClass.gWTTIME_MINITE*(m_MaxWtBellPoint-m_WtBell));
		}
	}
	
	public string		WtBellTimer()
	{
		WtBellTimeCheck( (int)playerPoint( MoneyType.WtBell ) );
		
		int nfWtBell = (int)playerPoint(MoneyType.WtBell);
		
		if(nfWtBell >= m_MaxWtBellPoint)
		{
			return TextData.MAXStr;
		}
		else
		{
			TimeSpan remainTime = WtBellatime.AddMinutes(DefineClass.gWTTIME_MINITE) - TimeManager.instance.Now;
			
			WtBellCntStringBuilder.Length = 0;
			WtBellCntStringBuilder.AppendFormat(TextData.StatInfoText[28], remainTime.Minutes, remainTime.Seconds);
			return WtBellCntStringBuilder.ToString();
		}
	}
	
	/// <summary>
	/// Same catch-up as PdCnt, using DefineClass.gWTTIME_MINITE as the period. With a cap of 50, 45
	/// held, a 5 minute period and 23 minutes elapsed, 4 points are added and the anchor moves 20
	/// minutes, keeping 3 minutes of progress.
	/// </summary>
	void WtBellTimeCheck(int WtBell)
	{
		if(WtBell >= m_MaxWtBellPoint)	return;
		int nCalcTime = (int)((TimeManager.instance.Now-WtBellatime).TotalMinutes / DefineClass.gWTTIME_MINITE);
		
		if(nCalcTime < 1) return;
		
		if( WtBell+nCalcTime > m_MaxWtBellPoint )
		{
			nCalcTime = m_MaxWtBellPoint - WtBell;
		}
		
		addPlayerPoint( MoneyType.WtBell, nCalcTime );
		
		WtBellatime = WtBellatime.AddMinutes(nCalcTime*DefineClass.gWTTIME_MINITE);
	}
	
	/// <summary>
	/// SkPo gains one point every 10 minutes. The full time is the anchor plus 10 minutes per
	/// missing point, for example 6 missing gives anchor + 60 minutes.
	/// </summary>
	public System.DateTime SkPoComTime
	{
		get
		{
			SkPoTimeCheck(m_SkPo);
			if(m_SkPo >= m_MaxSkPo)
			{
				return System.DateTime.MinValue;
			}
			return SkPoTime.AddMinutes(10*(m_MaxSkPo-m_SkPo));
		}
	}
	/// <summary>
	/// When SkPo is full the text shows the count only. Otherwise it also shows minutes and seconds
	/// until the next point, measured from the anchor plus 10 minutes.
	/// </summary>
	public string SkPoTimer()
	{
		SkPoTimeCheck((int)playerPoint(MoneyType.SkPo));

		int nfSkPo = (int)playerPoint(MoneyType.SkPo); 
		
		if(nfSkPo >= m_MaxSkPo)
		{
			SkPoCntStringBuilder.Length = 0;
			SkPoCntStringBuilder.AppendFormat(TextData.StatInfoText[33], TextData.UnitUIText[12], nfSkPo);
			
			return SkPoCntStringBuilder.ToString();	
		}
		else
		{
			TimeSpan remainTime = SkPoTime.AddMinutes(10) - TimeManager.instance.Now;
			
			SkPoCntStringBuilder.Length = 0;
			SkPoCntStringBuilder.AppendFormat(TextData.StatInfoText[34], TextData.UnitUIText[12], nfSkPo, remainTime.Minutes, remainTime.Seconds);
			
			return SkPoCntStringBuilder.ToString();
		}
	}
	
	/// <summary>
	/// Credits pending regeneration before reading, so the returned value includes points earned
	/// since the anchor.
	/// </summary>
	public int get_SkPoint()
	{
		SkPoTimeCheck( (int)playerPoint( MoneyType.SkPo ) );
		
		return (int)playerPoint( MoneyType.SkPo );
	}

	/// <summary>
	/// Credits whole 10 minute periods since the anchor, never past the cap, and moves the anchor
	/// by the credited amount. 35 minutes elapsed with 2 points missing adds 2 and moves the anchor
	/// 20 minutes.
	/// </summary>
	void SkPoTimeCheck(int SkPo)
	{
		if(SkPo >= m_MaxSkPo)	return;
		int nCalcTime = (int)((TimeManager.instance.Now-SkPoTime).TotalMinutes / 10);
		
		if(nCalcTime < 1) return;
		
		if( SkPo+nCalcTime > m_MaxSkPo )
		{
			nCalcTime = m_MaxSkPo - SkPo;
		}
		
		addPlayerPoint( MoneyType.SkPo, nCalcTime );
		
		SkPoTime = SkPoTime.AddMinutes(nCalcTime*10);
	}

	#endregion
	
	#region Get / Set UnitData Info

	/// <summary>
	/// Replaces every unit from MonLst, then builds a fresh pull history and fills it when UserPols
	/// is present. A repeated unit ID in the list makes the Add in set_UnitData throw.
	/// </summary>
	public void set_UnitData( Dictionary<string, object> _data )
	{
		m_DicUnitData.Clear();
		
		List<object>	unitList = (List<object>)_data[JsonKey.MonLst];
		UnitData unitData = null;
		
		for( int i = 0; i < unitList.Count; i++ )
		{
			unitData = new UnitData( (Dictionary<string, object>)unitList[ i ] );
			set_UnitData( unitData.unitTableID, unitData );
		}
		
		m_UnitPolHis = new UnitPolHis();
		
		if( _data.ContainsKey( JsonKey.UserPols ) )
		{
			m_UnitPolHis.updateHis( (Dictionary<string, object>)_data[JsonKey.UserPols] );
		}
	}

	/// <summary>
	/// Uses Add, so the ID must not already be present; set_UpdateUnitPiece is the path that
	/// changes existing entries.
	/// </summary>
	public void set_UnitData( int _nIdx, UnitData _data )
	{
		m_DicUnitData.Add( _nIdx, _data );
	}
		
	public Dictionary<int, UnitData> get_UnitDataDic { get { return m_DicUnitData; } }
	
	/// <summary>
	/// Counts only units with evolutionNum of at least 1, so shard-only entries are not counted.
	/// </summary>
	public int get_UnitCount()
	{
		int count = 0;
		
		Dictionary<int, UnitData>.Enumerator it = m_DicUnitData.GetEnumerator();
		while( it.MoveNext() )
		{
			if( it.Current.Value.evolutionNum >= 1 )
				count++;
		}
		
		return count;
	}
	public UnitData get_UnitData( int _nIdx )
	{
		if( m_DicUnitData.ContainsKey( _nIdx ) )
		{
			return m_DicUnitData[ _nIdx ];
		}

		return null;
	}
	
	public bool haveUnit( int _nIdx )
	{
		return ( ( m_DicUnitData.ContainsKey( _nIdx ) == true ) && ( get_UnitData( _nIdx ).evolutionNum > 0 ) );
	}
	
	public int get_UnitPiece( int _tableID )
	{
		if( m_DicUnitData.ContainsKey( _tableID ) )
		{
			return m_DicUnitData[ _tableID ].piece;
		}
		return 0;
	}
	
	/// <summary>
	/// Makes sure an entry exists, creating it with 0 shards when absent, then marks it as a new
	/// unit with the given evolution. A known unit keeps its shard count.
	/// </summary>
	public void set_NewUnit( int _tableID, int _evolutionNum )
	{
		if(!get_UnitDataDic.ContainsKey(_tableID))
		{
			set_UpdateUnitPiece(_tableID, 0);
			get_UnitData(_tableID).set_NewUnit(_tableID, _evolutionNum);
		}
		else
		{
			get_UnitData(_tableID).set_NewUnit(_tableID, _evolutionNum);
		}
	}
	
	/// <summary>
	/// Same as above from a server dictionary. An unknown unit is first created with the reported
	/// shard count, then set_Unit fills in the rest.
	/// </summary>
	public void set_NewUnit( Dictionary<string, object> tempMonDic )
	{
		int nIdx = JsonDecode.toInt(JsonKey.MonIdx, tempMonDic);
		int nPiece = JsonDecode.toInt(JsonKey.SoStn, tempMonDic);
		if(!get_UnitDataDic.ContainsKey(nIdx))
		{
			set_UpdateUnitPiece(nIdx, nPiece);
			
			get_UnitData(nIdx).set_Unit(tempMonDic);			
		}
		else
		{
			get_UnitData( nIdx ).set_Unit( tempMonDic );
		}
	}
	/// <summary>
	/// Sets the absolute shard count. An unknown unit gets a shard-only entry, which is not owned
	/// until its evolutionNum rises.
	/// </summary>
	private void set_UpdateUnitPiece( int _tableID, int _nPiece )
	{
		if( m_DicUnitData.ContainsKey( _tableID ) )
		{
			m_DicUnitData[ _tableID ].setUnitPiece( _nPiece );
		}
		else
		{
			m_DicUnitData.Add( _tableID, new UnitData( _tableID, _nPiece ) );
		}
	}


	public UnitPolHis getUnitPolHis()
	{
		return m_UnitPolHis;
	}

	/// <summary>
	/// Relies on set_UnitData having run first, since m_UnitPolHis is created there.
	/// </summary>
	public void setUnitPolRandResult(Dictionary<string, object> _pData)
	{
		if( _pData.ContainsKey( JsonKey.UserPols ) )
		{
			m_UnitPolHis.updateHis( (Dictionary<string, object>)_pData[JsonKey.UserPols] );
		}
	}
	#endregion

	#region Get / Set EquipmentMat Data Info
	
	/// <summary>
	/// Replaces all equipment materials from UpMtrLst.Data. A repeated table ID throws on Add.
	/// </summary>
	public void set_EquipmentMatData( Dictionary<string, object> _data )
	{
		m_DicEquipmentMatData.Clear();
		
		Dictionary<string, object> tempDic = (Dictionary<string, object>)_data[JsonKey.UpMtrLst];
		List<object>	tempList = (List<object>)tempDic[JsonKey.Data];
		EquipmentMatData equipmentMatData = null;
		
		for( int i = 0; i < tempList.Count; i++ )
		{
			equipmentMatData = new EquipmentMatData( (List<object>)tempList[i] );
			m_DicEquipmentMatData.Add( equipmentMatData.tableID, equipmentMatData );
		}
	}

	public Dictionary<int, EquipmentMatData> get_EquipmentMatDataDic()
	{
		return m_DicEquipmentMatData;
	}

	public int get_EquipmentMatCount( int _tableID )
	{
		if( m_DicEquipmentMatData.ContainsKey( _tableID ) )
		{
			return m_DicEquipmentMatData[ _tableID ].count;
		}
		return 0;
	}
	
	private void set_UpdateEquipmentMat( int _tableID, int count )
	{
		if( m_DicEquipmentMatData.ContainsKey( _tableID ) )
		{
			m_DicEquipmentMatData[ _tableID ].set_Count( count );
		}
		else
		{
			m_DicEquipmentMatData.Add( _tableID, new EquipmentMatData( _tableID, count ) );
		}
	}
	
	#endregion

	#region Get / Set UpgradeUnitMat Data Info
	
	public void set_UpgradeUnitMatData( Dictionary<string, object> _data )
	{
		m_DicUpgradeUnitMatData.Clear();
		
		Dictionary<string, object> tempDic	= (Dictionary<string, object>)_data[JsonKey.PmtMtrLst];		
		List<object>	tempList   			= (List<object>)tempDic[JsonKey.Data];
		
		UpgradeUnitMatData	upgradeUnitMatData;
		
		for( int i = 0; i < tempList.Count; i++ )
		{
			upgradeUnitMatData = new UpgradeUnitMatData( (List<object>)tempList[i] );
			m_DicUpgradeUnitMatData.Add( upgradeUnitMatData.tableID, upgradeUnitMatData );
		}
	}
	
	public Dictionary<int, UpgradeUnitMatData> get_UpgradeUnitMatDataDic()
	{
		return m_DicUpgradeUnitMatData;
	}
	
	public int get_UpgradeUnitMatCount(int _tableID)
	{
		if( m_DicUpgradeUnitMatData.ContainsKey( _tableID ) )
		{
			return m_DicUpgradeUnitMatData[ _tableID ].count;
		}
		
		return 0;
	}
	
	/// <summary>
	/// A material that is not yet known is created with state UpgradeMatState.None.
	/// </summary>
	private void set_UpdateUpgradeUnitMat( int _tableID, int _count )
	{
		if( m_DicUpgradeUnitMatData.ContainsKey( _tableID ) )
		{
			m_DicUpgradeUnitMatData[ _tableID ].set_Count( _count );
		}
		else
		{
			m_DicUpgradeUnitMatData.Add( _tableID, new UpgradeUnitMatData( _tableID, UpgradeMatState.None, _count ) );
		}
	}

	/// <summary>
	/// Linear search for an achievement matching both type and world. If several match, dictionary
	/// order decides which one is returned. Returns null when none match.
	/// </summary>
	public AchieveData get_AchieveData(AchieveType _achieveType, int _worldNum)
	{
		Dictionary<int, AchieveData>.Enumerator it = m_AchieveDataDic.GetEnumerator();

		while(it.MoveNext())
		{
			if(it.Current.Value.achieveType == _achieveType)
			{
				if(it.Current.Value.worldNum == _worldNum)
				{
					return it.Current.Value;
				}
			}
		}

		return null;
	}
	
	#endregion
	
	#region Get / Set EtcItem Data Info
	
	/// <summary>
	/// Uses indexer assignment, so a repeated table ID overwrites the earlier count instead of
	/// throwing.
	/// </summary>
	public void set_EtcItemData( Dictionary<string, object> _data )
	{
		m_DicEtcItemData.Clear();
		
		Dictionary<string, object>	tempDic		= (Dictionary<string, object>)_data[JsonKey.EtcItLst];		
		List<object>	tempList	= (List<object>)tempDic[JsonKey.Data];

		List<object> TmpObj;
		int tableID = 0;
		int count = 0;
		for( int i = 0; i < tempList.Count; i++ )
		{
			TmpObj = (List<object>)tempList[i];
			tableID = System.Convert.ToInt32(TmpObj[0]);
			count = System.Convert.ToInt32(TmpObj[1]);
			m_DicEtcItemData[tableID] = count;
		}
	}
	
	public Dictionary<int, int> get_EtcItemDataDic()
	{
		return m_DicEtcItemData;
	}
	
	public int get_EtcItemCount( int _tableID )
	{
		if( m_DicEtcItemData.ContainsKey( _tableID ) ) return m_DicEtcItemData[_tableID];
		return 0;
	}
	
	/// <summary>
	/// Adds a delta, creating the entry at 0 first; a negative count subtracts.
	/// </summary>
	public void add_EtcItem( int _tableID, int _count )
	{
		if( !m_DicEtcItemData.ContainsKey( _tableID ) )
		{
			m_DicEtcItemData[_tableID] = 0;
		}
		m_DicEtcItemData[_tableID] += _count;
	}
	
	private void set_UpdateEtcItem( int _tableID, int count )
	{
		m_DicEtcItemData[_tableID] = count;
	}
	
	/// <summary>
	/// Reads the etc item at table ID 64 + _idx, so _idx 2 reads ID 66. Returns 0 when that ID is
	/// absent.
	/// </summary>
	public int get_PolishingTk( int _idx )
	{
		int tableID = 64 + _idx;

		if( m_DicEtcItemData.ContainsKey( tableID ) )
		{
			return m_DicEtcItemData[tableID];
		}
		return 0;
	}
	
	#endregion

	#region PostData

		public void set_PostData(Dictionary<string,object> _data)
		{
			m_ListPostData.Clear();
			
			List<object> tempList	= (List<object>)_data[JsonKey.PostLst];
			
			PostData postData;
			
			for( int i = 0; i < tempList.Count; i++ )
			{
				postData = new PostData((List<object>)tempList[i]);
				m_ListPostData.Add(postData);
			}
		}
		
		public List<PostData> get_PostDataList()
		{
			return m_ListPostData;
		}
		
		/// <summary>
		/// Refreshes the Post display only when the time string actually changes.
		/// </summary>
		public void set_PostTime(string _time)
		{
			if( _time != m_postTime )
			{
				m_postTime = _time;
				UIManager.instance.updatePlayerInfo( TopUIControl.UpdateUserInfo.Post );
			}
		}
		
		/// <summary>
		/// Marks the current posts as seen by saving m_postTime under postKey. A null or empty time
		/// is not saved.
		/// </summary>
		public void savePostTime()
		{
			if( string.IsNullOrEmpty( m_postTime ) == false )
			{
					PlayerPrefs.SetString( postKey, m_postTime );
			}
		}
		
		/// <summary>
		/// With no saved key, any post in the list counts as new. Otherwise posts are new whenever
		/// the saved time string differs from the latest one.
		/// </summary>
		public bool isNewPost
		{
			get
			{
				bool isKey = PlayerPrefs.HasKey(postKey);
				
				if(isKey==false)
				{
					return m_ListPostData.Count > 0;
				}

				return PlayerPrefs.GetString(postKey).Equals(m_postTime) == false;
			}
		}
		
		public string postKey
		{
			get
			{
				return TextData.FormatText(TextData.StatInfoText[7], JsonKey.PostLst, UserID);
			}
		}
	
	#endregion

	#region Evolution Equipment Check 진화에필요한 재료 검색
	/// <summary>
	/// Returns true when held materials, counting craftable ones through their recipes, cover every
	/// upgrade material of the equipment. The needs are accumulated into needItemDic and then each
	/// is compared with the held count. Any shortfall returns false, as does an equipment ID with
	/// no table row.
	/// </summary>
	public bool check_MakeEvolutionEquipment( int _equipmentID )
	{
		bool isGoodsLack = true;
		
		Dictionary<int,int> needItemDic = new Dictionary<int, int>();
		
		EquipmentTableData equipmentTableData = TableDataManager.instance.get_EquipmentTableData( _equipmentID );
		
		if( equipmentTableData == null )
			return false;
		
		for( int i = 0; i < equipmentTableData.aUpgradeMat.Length; ++i )
		{
			if( equipmentTableData.aUpgradeMat[i] == null || equipmentTableData.aUpgradeMat[i].matID == 0 )
				continue;
			
			_check_MakeEvolutionEquipment( needItemDic, equipmentTableData.aUpgradeMat[i].matID, equipmentTableData.aUpgradeMat[i].matCount );
		}
		
		int itemID = 0;
		int needNum = 0;
		
		Dictionary<int, int>.Enumerator it = needItemDic.GetEnumerator();
		while( it.MoveNext() )
		{
			itemID = it.Current.Key;
			needNum = it.Current.Value;
			
			if( instance.get_EquipmentMatCount( itemID ) < needNum )
			{
				isGoodsLack = false;
				break;
			}
		}
		
		return isGoodsLack;
	}
	
	/// <summary>
	/// Recursive expansion of one need. When enough is held, the full need is recorded. When short
	/// and not craftable, the full need is recorded so the final check fails. When short and
	/// craftable, the held amount is recorded and the missing amount is pushed through the recipe:
	/// needing 3 and holding 1, with a recipe of 2 of B, records 1 and recurses with 4 of B.
	/// </summary>
	private void _check_MakeEvolutionEquipment( Dictionary<int,int> _needItemDic, int _tableID, int _needNum )
	{
		int have = instance.get_EquipmentMatCount( _tableID );
		
		if( have < _needNum )
		{
			EquipmentMatTableData equipmentMatTableData = TableDataManager.instance.get_EquipmentMatTableData( _tableID );
			
			if(equipmentMatTableData.bMake == true)
			{
				int lack = _needNum - have;
				
				if( 0 < have )
				{
					_add_DicCount( _needItemDic, _tableID, have );
				}
				
				for(int i = 0; i < equipmentMatTableData.matID.Length; ++i)
				{
					if( equipmentMatTableData.matID[i] > 0 )
					{
						_check_MakeEvolutionEquipment( _needItemDic, equipmentMatTableData.matID[i], ( lack * equipmentMatTableData.matCount[i] ) );
					}
				}
			}
			else
			{
				_add_DicCount( _needItemDic, _tableID, _needNum );
			}
		}
		else
		{
			_add_DicCount( _needItemDic, _tableID, _needNum );
		}
	}
	
	#endregion

	public void check_ActiveActionAllUnit()
	{
		Dictionary<int, UnitData>.Enumerator it = m_DicUnitData.GetEnumerator();
		while( it.MoveNext() )
		{
			it.Current.Value.check_ActiveAction();
		}
	}

	/// <summary>
	/// Cached index of the third stage of Normal world 1. A value of 0 means it has not been found
	/// yet, or the world has fewer than three stages.
	/// </summary>
	int m_n1World3StageIndex = 0;

	public bool check_MinimumTutoStageClear()
	{
		if(m_n1World3StageIndex == 0)
		{
			List<int> worldStageList = TableDataManager.instance.get_WorldStageList(DungeonType.Normal, 1);
			if(worldStageList.Count > 2)
			{
				m_n1World3StageIndex = worldStageList[2];
			}
		}

		if(m_n1World3StageIndex == 0) return false;

		if(get_StageStarNum( m_n1World3StageIndex ) <= 0)
		{
			return false;
		}		

		return true;
	}

	/// <summary>
	/// Cached last stage indices of world 1 for Normal and Elite. A value of 0 means not looked up
	/// yet.
	/// </summary>
	int m_n1WorldLastStageIndex = 0;

	int m_n1EliteWorldLastStageIndex = 0;

	/// <summary>
	/// True when the last stage of world 1 for the given type has a star. The table lookup runs
	/// only while the cache is 0. Types other than Elite share the Normal cache, so a
	/// CaptureDungeon check reads Normal world 1.
	/// </summary>
	public bool check_1WorldClear(DungeonType _checkDungeonType = DungeonType.Normal)
	{
		if( get_1WorldLastStageIndex( _checkDungeonType ) == 0)
		{
			List<int> worldStageList = TableDataManager.instance.get_WorldStageList(_checkDungeonType, 1);
			set_1WorldLastStageIndex( _checkDungeonType, worldStageList[worldStageList.Count-1] );
		}

		if( get_1WorldLastStageIndex( _checkDungeonType ) == 0)
			return false;

		if(get_StageStarNum( get_1WorldLastStageIndex( _checkDungeonType ) ) <= 0)
		{
			return false;
		}		

		return true;
	}

	int get_1WorldLastStageIndex( DungeonType _type )
	{
		switch( _type )
		{
		case DungeonType.Elite	: return m_n1EliteWorldLastStageIndex;
		case DungeonType.Normal	:
		default	: return m_n1WorldLastStageIndex;
		}
	}

	void set_1WorldLastStageIndex( DungeonType _type , int _value )
	{
		switch( _type )
		{
		case DungeonType.Elite	: m_n1EliteWorldLastStageIndex = _value; break;
		case DungeonType.Normal	:
		default	: m_n1WorldLastStageIndex = _value; break;
		}
	}
	
	/// <summary>
	/// Highest world open for the tribe dungeon. It takes the current Elite world, subtracts one if
	/// that world's last Elite stage has no star, and caps the result at MAX_TRIBEWORLDNUM. For
	/// example, Elite world 4 with its last stage unstarred gives 3.
	/// </summary>
	public int get_MaxTribeWorldNum()
	{
		int worldNum = get_NowStage(DungeonType.Elite).worldNum;
		
		List<int> worldStageList = TableDataManager.instance.get_WorldStageList(DungeonType.Elite, worldNum);
		int checkStageIndex = worldStageList[worldStageList.Count-1];
		
		if(get_StageStarNum(checkStageIndex) <= 0)
		{
			worldNum -= 1;
		}
		
		if(worldNum > DefineClass.MAX_TRIBEWORLDNUM)
		{
			worldNum = DefineClass.MAX_TRIBEWORLDNUM;
		}
		
		return worldNum;
	}
	
	/// <summary>
	/// Highest Elite world: the current Normal world, minus one unless that world's last Normal
	/// stage has a star. get_MaxCaptureWorldNum below computes the same value.
	/// </summary>
	public int get_MaxEliteWorldNum()
	{
		int worldNum = get_NowStage(DungeonType.Normal).worldNum;
		
		List<int> worldStageList = TableDataManager.instance.get_WorldStageList(DungeonType.Normal, worldNum);
		int checkStageIndex = worldStageList[worldStageList.Count-1];
		
		if(get_StageStarNum(checkStageIndex) <= 0)
		{
			return ( worldNum-1 );
		}
		
		return worldNum;
	}
	
	public int get_MaxCaptureWorldNum()
	{
		int worldNum = get_NowStage(DungeonType.Normal).worldNum;
		
		List<int> worldStageList = TableDataManager.instance.get_WorldStageList(DungeonType.Normal, worldNum);
		int checkStageIndex = worldStageList[worldStageList.Count-1];
		
		if(get_StageStarNum(checkStageIndex) <= 0)
		{
			return ( worldNum-1 );
		}
		
		return worldNum;
	}
	
	/// <summary>
	/// Finds the stage after _stageData in the same mode, or null. Normal and CtAtk step past
	/// starred stages. Elite, Tribe and Capture convert to Normal coordinates, ask the table for
	/// the next boss stage and convert back, returning null when that is the same stage or lies in
	/// a world beyond the mode's unlocked maximum. A result whose world needs a higher player level
	/// is also null.
	/// </summary>
	public StageData get_NextStage(StageData _stageData)
	{
		StageData newData = new StageData(_stageData.stageIndex);
		
		if(newData.dungeonType == DungeonType.Normal)
		{
			newData = get_NextNoramlStage(newData);
			if(newData == null) return null;
		}
		else if(newData.dungeonType == DungeonType.Elite)
		{
			newData = new StageData(DungeonType.Normal, newData.worldNum,newData.stageNum);
			
			newData = TableDataManager.instance.get_NextBossStage(newData);
			newData = new StageData(DungeonType.Elite, newData.worldNum,newData.stageNum);
			
			if(_stageData.stageIndex == newData.stageIndex)
			{
				return null;
			}
			
			if(_stageData.worldNum < newData.worldNum && get_MaxEliteWorldNum() < newData.worldNum)
			{
				return null;
			}
		}
		else if(newData.dungeonType == DungeonType.TribeDungeon)
		{
			newData = new StageData(DungeonType.Normal, newData.worldNum,newData.stageNum);
			
			newData = TableDataManager.instance.get_NextBossStage(newData);
			newData = new StageData(DungeonType.TribeDungeon, newData.worldNum,newData.stageNum);
			
			if(_stageData.stageIndex == newData.stageIndex)
			{
				return null;
			}
			
			if(_stageData.worldNum < newData.worldNum && get_MaxTribeWorldNum() < newData.worldNum)
			{
				return null;
			}
		}
		else if(newData.dungeonType == DungeonType.CaptureDungeon)
		{
			newData = new StageData(DungeonType.Normal, newData.worldNum,newData.stageNum);
			
			newData = TableDataManager.instance.get_NextBossStage(newData);
			newData = new StageData(DungeonType.CaptureDungeon, newData.worldNum,newData.stageNum);
			
			if(_stageData.stageIndex == newData.stageIndex)
			{
				return null;
			}
			
			if(_stageData.worldNum < newData.worldNum && get_MaxEliteWorldNum() < newData.worldNum)
			{
				return null;
			}
		}
		else if(newData.dungeonType == DungeonType.CtAtk)
		{
			newData = get_NextNoramlStage(newData);
			if(newData == null) return null;
		}
		else
		{
			return null;
		}
		
		WorldTableData worldTableData = TableDataManager.instance.get_WorldTableData(newData.worldIndex);
		if(worldTableData.enterLevel > playerLv) return null;
		
		return newData;
	}
	
	/// <summary>
	/// Starts one stage after the given stage. CtAtk is bounded by MAX_CTWORLDNUM and every other
	/// type by MAX_WORLDNUM.
	/// </summary>
	StageData get_NextNoramlStage(StageData _stageData)
	{
		if(_stageData == null) return null;
		
		int maxWorldNum = (_stageData.dungeonType == DungeonType.CtAtk) ? DefineClass.MAX_CTWORLDNUM : DefineClass.MAX_WORLDNUM;
		
		StageData stageData = _get_NextNoramlStage(new StageData(_stageData.dungeonType, _stageData.worldNum,_stageData.stageNum+1), maxWorldNum);

		return stageData;
	}
	
	/// <summary>
	/// Walks forward to the first unstarred stage. A stage absent from the table jumps to stage 1
	/// of the next world while within _maxWorldNum, or ends with null. A starred Normal-type stage
	/// is stepped past. An unstarred Normal stage, or any non-Normal stage type, is returned as
	/// found.
	/// </summary>
	StageData _get_NextNoramlStage(StageData _stageData, int _maxWorldNum)
	{
		StageTableData stageTableData = TableDataManager.instance.get_StageTableData(_stageData.stageIndex);
		
		if(stageTableData == null)
		{
			if(_stageData.worldNum+1 <= _maxWorldNum)
			{
				return _get_NextNoramlStage(new StageData(_stageData.dungeonType, _stageData.worldNum+1,1), _maxWorldNum);
			}
			return null;
		}
		else
		{
			if(stageTableData.stageType == StageType.Normal)
			{
				if(get_StageStarNum(stageTableData.stageIndex) > 0)
				{
					return _get_NextNoramlStage(new StageData(_stageData.dungeonType, _stageData.worldNum,_stageData.stageNum+1), _maxWorldNum);
				}
				else
				{
					return _stageData;
				}
			}
		}
		
		return _stageData;
	}
	
	/// <summary>
	/// Stage to play next in a mode. For Normal it is the stage after the last clear, or world 1
	/// stage 1 with nothing cleared; at a world's end it moves to the next world only below
	/// MAX_WORLDNUM and when the player meets its enter level, else stays on the last clear. Other
	/// modes take the next boss stage through Normal coordinates, falling back to the stored index
	/// when past the unlocked world or below the level. Any type not named is handled as
	/// CaptureDungeon.
	/// </summary>
	public StageData get_NowStage(DungeonType _type)
	{
		int checkStageIndex = 0;
		
		switch(_type)
		{
		case DungeonType.Normal:		checkStageIndex = instance.normalStageIndex;	break;
		case DungeonType.Elite:			checkStageIndex = instance.eliteStageIndex;		break;
		case DungeonType.TribeDungeon:	checkStageIndex = instance.tribeStageIndex;		break;
		case DungeonType.CaptureDungeon:checkStageIndex = instance.captureStageIndex;		break;
		}
		
		if(checkStageIndex == 0 && _type == DungeonType.Normal)
		{
			return new StageData(_type, 1, 1);
		}
		
		if(_type == DungeonType.Normal)
		{
			StageData newStageData = new StageData(checkStageIndex);
			newStageData = new StageData(_type, newStageData.worldNum,newStageData.stageNum+1);
			
			if(TableDataManager.instance.get_StageTableData(newStageData.stageIndex) == null)
			{
				if(newStageData.worldNum >= DefineClass.MAX_WORLDNUM)
				{
					return new StageData(_type, newStageData.worldNum, newStageData.stageNum-1);
				}
				
				StageData tmpStageData = new StageData(_type, newStageData.worldNum+1,1);
				if(TableDataManager.instance.get_WorldTableData(tmpStageData.worldIndex).enterLevel <= playerLv)
				{
					return tmpStageData;
				}
				else
				{
					return new StageData(_type, newStageData.worldNum, newStageData.stageNum-1);
				}
			}
			else
			{
				return newStageData;
			}
		}
		else if(_type == DungeonType.Elite)
		{
			StageData newStageData = new StageData(eliteStageIndex);
			
			newStageData = new StageData(DungeonType.Normal, newStageData.worldNum,newStageData.stageNum);
			
			newStageData = TableDataManager.instance.get_NextBossStage(newStageData);
			newStageData = new StageData(DungeonType.Elite, newStageData.worldNum,newStageData.stageNum);
			
			if(get_MaxEliteWorldNum() < newStageData.worldNum)
			{
				return new StageData(eliteStageIndex);
			}
			
			if(TableDataManager.instance.get_WorldTableData(newStageData.worldIndex).enterLevel <= playerLv)
			{
				return newStageData;
			}
			else
			{
				return new StageData(eliteStageIndex);
			}
		}
		else if(_type == DungeonType.TribeDungeon)
		{
			StageData newStageData = new StageData(tribeStageIndex);
			
			newStageData = new StageData(DungeonType.Normal, newStageData.worldNum,newStageData.stageNum);
			
			newStageData = TableDataManager.instance.get_NextBossStage(newStageData);
			newStageData = new StageData(DungeonType.TribeDungeon, newStageData.worldNum,newStageData.stageNum);
			
			if(get_MaxTribeWorldNum() < newStageData.worldNum)
			{
				return new StageData(tribeStageIndex);
			}
			
			if(TableDataManager.instance.get_WorldTableData(newStageData.worldIndex).enterLevel <= playerLv)
			{
				return newStageData;
			}
			else
			{
				return new StageData(tribeStageIndex);
			}
		}
		else
		{
			StageData newStageData = new StageData(captureStageIndex);
			
			newStageData = new StageData(DungeonType.Normal, newStageData.worldNum,newStageData.stageNum);
			newStageData = TableDataManager.instance.get_NextBossStage(newStageData);
			newStageData = new StageData(DungeonType.CaptureDungeon, newStageData.worldNum,newStageData.stageNum);
			
			if(get_MaxEliteWorldNum() < newStageData.worldNum)
			{
				return new StageData(captureStageIndex);
			}
			
			if(TableDataManager.instance.get_WorldTableData(newStageData.worldIndex).enterLevel <= playerLv)
			{
				return newStageData;
			}
			else
			{
				return new StageData(captureStageIndex);
			}
		}
	}
	
	/// <summary>
	/// Allows a stage whose index is at or before the mode's frontier stage, comparing indices
	/// directly. Sp is always allowed. Elite needs Normal world 1 cleared, Tribe needs Elite world
	/// 1 cleared, and Capture needs Normal world 1 cleared; failing that the result is false. Types
	/// not handled also return false.
	/// </summary>
	public bool check_EnterStage(StageData _checkStageData)
	{
		StageTableData checkStageTableData = TableDataManager.instance.get_StageTableData(_checkStageData.stageIndex);
		
		if(_checkStageData.dungeonType == DungeonType.Sp)
		{
			return true;
		}

		// The Normal frontier is the stage after the last clear, or world 1 stage 1 when nothing
		// is cleared. Past a world's end it is the next world's first stage, except at
		// MAX_WORLDNUM where it stays on the last clear. No player level check is made here.
		if(checkStageTableData.dungeonType == DungeonType.Normal)
		{
			StageData nowStage = new StageData(normalStageIndex);
			
			if(nowStage.worldNum == 0)
			{
				nowStage = new StageData(DungeonType.Normal, 1,1);
			}
			else
			{
				nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, (nowStage.stageNum + 1));
				
				if(TableDataManager.instance.get_StageTableData(nowStage.stageIndex) == null)
				{
					if(DefineClass.MAX_WORLDNUM <= nowStage.worldNum)
					{
						nowStage = new StageData(normalStageIndex);
					}
					else
					{
						nowStage = new StageData(DungeonType.Normal, nowStage.worldNum+1, 1);
					}
				}
			}
			
			if(_checkStageData.stageIndex <= nowStage.stageIndex)
			{
				return true;
			}
		}
		else if(checkStageTableData.dungeonType == DungeonType.Elite)
		{
			StageData nowStage = new StageData(eliteStageIndex);
			
			if(check_1WorldClear())
			{
				// With no Elite clear yet, the frontier is Elite 1-1 if that is a boss stage.
				// Otherwise it is the next boss stage, falling back to the stored index when past
				// the unlocked Elite world.
				if(nowStage.worldNum == 0)
				{
					nowStage = new StageData(DungeonType.Elite, 1,1);
					
					if(TableDataManager.instance.get_StageTableData(nowStage.stageIndex) == null ||
					   TableDataManager.instance.get_StageTableData(nowStage.stageIndex).stageType != StageType.Boss)
					{
						nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
						nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
						nowStage = new StageData(DungeonType.Elite, nowStage.worldNum, nowStage.stageNum);
						
						if(get_MaxEliteWorldNum() < nowStage.worldNum)
						{
							nowStage = new StageData(eliteStageIndex);
						}
					}
				}
				else
				{
					nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
					nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
					nowStage = new StageData(DungeonType.Elite, nowStage.worldNum, nowStage.stageNum);
					
					if(get_MaxEliteWorldNum() < nowStage.worldNum)
					{
						nowStage = new StageData(eliteStageIndex);
					}
				}
			}
			else
			{
				return false;
			}
			
			if(_checkStageData.stageIndex <= nowStage.stageIndex)
			{
				return true;
			}
		}
		else if(checkStageTableData.dungeonType == DungeonType.TribeDungeon)
		{
			StageData nowStage = new StageData(tribeStageIndex);
			
			if(check_1WorldClear(DungeonType.Elite))
			{
				if(nowStage.worldNum == 0)
				{
					nowStage = new StageData(DungeonType.TribeDungeon, 1,1);
					
					if(TableDataManager.instance.get_StageTableData(nowStage.stageIndex) == null ||
					   TableDataManager.instance.get_StageTableData(nowStage.stageIndex).stageType != StageType.Boss)
					{
						nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
						nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
						nowStage = new StageData(DungeonType.TribeDungeon, nowStage.worldNum, nowStage.stageNum);
						
						if(get_MaxEliteWorldNum() < nowStage.worldNum)
						{
							nowStage = new StageData(tribeStageIndex);
						}
					}
				}
				else
				{
					nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
					nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
					nowStage = new StageData(DungeonType.TribeDungeon, nowStage.worldNum, nowStage.stageNum);
					
					if(get_MaxEliteWorldNum() < nowStage.worldNum)
					{
						nowStage = new StageData(tribeStageIndex);
					}
				}
			}
			else
			{
				return false;
			}
			
			if(_checkStageData.stageIndex <= nowStage.stageIndex)
			{
				return true;
			}
		}
		else if(checkStageTableData.dungeonType == DungeonType.CaptureDungeon)
		{
			StageData nowStage = new StageData(captureStageIndex);
			
			if(check_1WorldClear(DungeonType.Normal))
			{
				if(nowStage.worldNum == 0)
				{
					nowStage = new StageData(DungeonType.CaptureDungeon, 1,1);
					
					if(TableDataManager.instance.get_StageTableData(nowStage.stageIndex) == null ||
					   TableDataManager.instance.get_StageTableData(nowStage.stageIndex).stageType != StageType.Boss)
					{
						nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
						nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
						nowStage = new StageData(DungeonType.CaptureDungeon, nowStage.worldNum, nowStage.stageNum);
						
						if(get_MaxEliteWorldNum() < nowStage.worldNum)
						{
							nowStage = new StageData(captureStageIndex);
						}
					}
				}
				else
				{
					nowStage = new StageData(DungeonType.Normal, nowStage.worldNum, nowStage.stageNum);
					nowStage = TableDataManager.instance.get_NextBossStage(nowStage);
					nowStage = new StageData(DungeonType.CaptureDungeon, nowStage.worldNum, nowStage.stageNum);
					
					if(get_MaxEliteWorldNum() < nowStage.worldNum)
					{
						nowStage = new StageData(captureStageIndex);
					}
				}
			}
			else
			{
				return false;
			}
			
			if(_checkStageData.stageIndex <= nowStage.stageIndex)
			{
				return true;
			}
		}
		
		return false;
	}		
	
	/// <summary>
	/// The team skill methods all go through m_TeamSkillTree, which exists only after user info has
	/// carried a tree list.
	/// </summary>
	public int get_TeamSkillValue(StageEventType _type)
	{
		return m_TeamSkillTree.get_TeamSkillValue(_type);
	}
	
	public void set_TeamSkillIndex(Dictionary<string, object> _data)
	{
		m_TeamSkillTree.set_TeamSkillTree(_data);
	}
	
	/// <summary>
	/// _index indexes teamSkillDataList directly. Bottom reads the bottom flag and every other
	/// position reads the top flag.
	/// </summary>
	public bool get_TeamSkillOn(int _index, TeamSkillPosType _posType)
	{
		if(_posType == TeamSkillPosType.Bottom)
		{
			return m_TeamSkillTree.teamSkillDataList[_index].bBotOn;
		}
		else
		{
			return m_TeamSkillTree.teamSkillDataList[_index].bTopOn;
		}
	}
	
	public bool get_TeamSkillPossibleLearn(int _index)
	{
		//오픈이 가능한 레벨이 아닌.
		if(m_TeamSkillTree.teamSkillDataList[_index].teamSkillTable.openLevel > m_UserLevel)
		{
			return false;
		}

		// 남은 탭 하나를 이미 찍었으면.
		if(m_TeamSkillTree.teamSkillDataList[_index].bTopOn || m_TeamSkillTree.teamSkillDataList[_index].bBotOn)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Same feasibility check as for equipment, applied to upgrade materials. It returns false at
	/// once when the target itself is not craftable; otherwise each recipe input is expanded and
	/// compared with holdings.
	/// </summary>
	public bool check_MakeUpgradeUnitMat(int _upgradeUnitMatID)
	{ 
		bool isGoodsLack = true;
		
		Dictionary<int,int> needItemDic = new Dictionary<int, int>();
		
		UpgradeUnitMatTableData upgradeUnitMatTableData = TableDataManager.instance.get_UpgradeUnitMatTableData(_upgradeUnitMatID);
		if(upgradeUnitMatTableData.bMake == true)
		{
			for(int i = 0; i < upgradeUnitMatTableData.aMatID.Length; ++i)
			{
				_check_makeUpgradeUnitMat( needItemDic, upgradeUnitMatTableData.aMatID[i], upgradeUnitMatTableData.aMatNum[i] );
			}
		}
		else
		{
			return false;
		}
		
		int itemID = 0;
		int needNum = 0;
		
		Dictionary<int, int>.Enumerator it = needItemDic.GetEnumerator();
		while( it.MoveNext() )
		{
			itemID = it.Current.Key;
			needNum = it.Current.Value;
			
			if( instance.get_UpgradeUnitMatCount( itemID ) < needNum )
			{
				isGoodsLack = false;
				break;
			}
		}
		
		return isGoodsLack;
	}
	
	/// <summary>
	/// Accumulates needs per table ID, so a material reached through several recipes is checked
	/// against its total.
	/// </summary>
	private void _add_DicCount( Dictionary<int,int> _needItemDic, int _tableID, int _needNum )	
    {		
        if( _needItemDic.ContainsKey( _tableID ) )
        {
		    _needItemDic[_tableID] += _needNum;
        }
        else
        {
		    _needItemDic.Add( _tableID, _needNum );
		}
	}
	
	public void _check_makeUpgradeUnitMat( Dictionary<int,int> _needItemDic, int _tableID, int _needNum )
	{
		int have = instance.get_UpgradeUnitMatCount( _tableID );
		
		if( have < _needNum )
		{
			UpgradeUnitMatTableData upgradeUnitMatTableData = TableDataManager.instance.get_UpgradeUnitMatTableData(_tableID);
			
			if(upgradeUnitMatTableData.bMake == true)
			{
				int lack = _needNum - have;				
				if( 0 < have )
				{
					_add_DicCount( _needItemDic, _tableID, have );
				}
				
				for(int i = 0; i < upgradeUnitMatTableData.aMatID.Length; ++i)
				{
					if( upgradeUnitMatTableData.aMatID[i] > 0 )
						_check_makeUpgradeUnitMat( _needItemDic, upgradeUnitMatTableData.aMatID[i], ( lack * upgradeUnitMatTableData.aMatNum[i] ) );
				}
			}
			else
			{
				_add_DicCount( _needItemDic, _tableID, _needNum );
			}		
		}
		else
		{
			_add_DicCount( _needItemDic, _tableID, _needNum );
		}
	}
	
	public List<int> get_PartyInfo(DungeonType _dungeonType)
	{
		return get_PartyInfo( _dungeonType ,0);	
	}
	
	/// <summary>
	/// Reads the saved party for a mode as unit table IDs. Returns an empty list when nothing is
	/// saved.
	/// </summary>
	public List<int> get_PartyInfo(DungeonType _dungeonType , int _stageIndex )
	{
		return get_PartyStrToList(get_PartyInfoSaveName(_dungeonType,_stageIndex));
	}
	
	/// <summary>
	/// These keys are the user ID plus a fixed suffix, without the server index that the other
	/// party keys include.
	/// </summary>
	public List<int> get_GuildBattleParty(bool _bFirstParty)
	{
		string strSaveName = m_UserID+ (_bFirstParty ? "GuildBattleFirstParty" : "GuildBattleBackupParty");
		
		return get_PartyStrToList(strSaveName);
	}
	
	public void set_GuildBattleParty(bool _bFirstParty,List<int> _tableList)
	{
		string strSaveName = m_UserID+ (_bFirstParty ? "GuildBattleFirstParty" : "GuildBattleBackupParty");
		
		PlayerPrefs.SetString(strSaveName, get_PartyListToStr(_tableList));
	}
	
	public void set_PartyInfo(DungeonType _dungeonType, int _stageIndex,List<int> _tableList)
	{
		string strSaveName = get_PartyInfoSaveName( _dungeonType, _stageIndex );
		
		PlayerPrefs.SetString( strSaveName, get_PartyListToStr( _tableList ) );
	}
	
	/// <summary>
	/// Sums the power of the saved party's units, skipping units that are not owned.
	/// </summary>
	public int get_PartyPower(DungeonType _type)
	{
		int totlePower = 0;
		
		List<int> selectParty = instance.get_PartyInfo(_type);
		for(int i=0; i<selectParty.Count; ++i)
		{
			if(haveUnit(selectParty[i]) == false) continue;
			if(instance.get_UnitData(selectParty[i])!=null)
				totlePower += instance.get_UnitData(selectParty[i]).power;
		}
		
		return totlePower;
	}
	
	/// <summary>
	/// Parses an underscore-separated ID string, so 12_40_7 becomes [12, 40, 7]. An absent or empty
	/// value gives an empty list, and a non-numeric token makes Convert throw.
	/// </summary>
	List<int> get_PartyStrToList(string saveName)
	{
		List<int> partyTableList = new List<int>();
		
		string strPartyInfo = PlayerPrefs.GetString( saveName );
		if(PlayerPrefs.HasKey(saveName) == true && string.IsNullOrEmpty(strPartyInfo) == false)
		{
			string[] strGetPartyData = strPartyInfo.Split( new char[]{'_'} );			
			for(int i = 0; i < strGetPartyData.Length; ++i)
			{				
				partyTableList.Add(System.Convert.ToInt32(strGetPartyData[i]));
			}
			
		}
		
		return partyTableList;
	}
	
	/// <summary>
	/// Joins IDs with underscores, the reverse of get_PartyStrToList. An empty list yields null.
	/// </summary>
	string get_PartyListToStr(List<int> _tableList)
	{
		string strPartyInfo = null;
		
		for(int i = 0; i < _tableList.Count; ++i)
		{
			strPartyInfo += _tableList[i].ToString();
			
			if( i < _tableList.Count-1)
				strPartyInfo += "_";
		}
		
		return strPartyInfo;
	}
	
	/// <summary>
	/// Builds the party key from the user ID, a mode label and the server index. Normal and Sp
	/// share one key, and both raid types share another. TimeTower adds worldNum / 8, so each block
	/// of eight worlds keeps its own party, and Rank15 appends _stageIndex as the round. Types not
	/// listed return null.
	/// </summary>
	string get_PartyInfoSaveName(DungeonType _dungeonType, int _stageIndex )
	{
		if(_dungeonType == DungeonType.Normal || _dungeonType == DungeonType.Sp)
		{
			return m_UserID+"NormalParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Elite)
		{
			return m_UserID+"EliteParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.TribeDungeon)
		{
			return m_UserID+"TribeParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.CaptureDungeon)
		{
			return m_UserID+"CaptureParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Daily)
		{
			return m_UserID+"DailyParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Equip)
		{
			return m_UserID+"EquipParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Rank)
		{
			return m_UserID+"RankParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Elba)
		{
			return m_UserID+"ElbaParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.RaidBoss || _dungeonType == DungeonType.JinRaidBoss)
		{
			return m_UserID+"RaidParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.TimeTower)
		{
			StageData stageData = new StageData( _stageIndex );

			int num = stageData.worldNum/8;
			return m_UserID+"TimeTower"+num+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Three)
		{
			return m_UserID+"ThreeParty"+URLData.ServerData.Index;
		}
		else if(_dungeonType == DungeonType.Rank15)
		{
			return m_UserID+"Rank15"+URLData.ServerData.Index + "Round" + _stageIndex;
		}
		else if(_dungeonType == DungeonType.CtAtk)
		{
			return m_UserID+"CtAtk"+URLData.ServerData.Index;
		}
        else if (_dungeonType == DungeonType.ColosseumOfBlood)
        {
			return m_UserID + "ColosseumOfBlood" + URLData.ServerData.Index;
        }
		else if (_dungeonType == DungeonType.ChallengeTower)
		{
			return m_UserID + "ChallengeTower" + URLData.ServerData.Index;
		}


		return null;
	}
	
	#region ExtraReward
	
	public void set_StageExtraReward( int _stageIndex )
	{
		if( !m_DicStageExtraReward.ContainsKey( _stageIndex ) )
		{
			m_DicStageExtraReward.Add( _stageIndex, true );
		}

		m_DicStageExtraReward[_stageIndex] = true;
	}
	
	public bool get_StageExtraReward( int _stageIndex )
	{
		if(m_DicStageExtraReward.ContainsKey(_stageIndex))
			return m_DicStageExtraReward[_stageIndex];
		return false;
	}
	
	#endregion
	
	#region Get / Set StageStarData Info
	
	public int get_StageStarNum(int _stageIndex)
	{
		if(m_DicStageStarNumData.ContainsKey(_stageIndex))
			return m_DicStageStarNumData[_stageIndex];
		
		return 0;
	}	

	/// <summary>
	/// Adds to the same per-stage map that set_ClearCount fills and get_EliteTribeStageEnterCount
	/// reads.
	/// </summary>
	public void add_EliteStageEnterCount(int _stageIndex, int _enterCount)
	{
		if( m_DicClearCountData.ContainsKey( _stageIndex ) )
		{
			m_DicClearCountData[ _stageIndex ] += _enterCount;
		}
		else
		{
			m_DicClearCountData.Add( _stageIndex, _enterCount );
		}
	}
	
	/// <summary>
	/// Handles a stage reset reply. It zeroes the stored count if one exists, applies the new total
	/// of the item given by ItTp and ItNum, and stores the server's reset count for the stage.
	/// </summary>
	public void reset_ElitStageEnterCount(int _stageIndex, Dictionary<string, object> _pData)
	{
		if( m_DicClearCountData.ContainsKey( _stageIndex ) )
		{
			m_DicClearCountData[ _stageIndex ] = 0;
		}

		MoneyType itemType = (MoneyType)JsonDecode.toInt( JsonKey.ItTp, _pData );
		instance.updateSeverPoint( itemType, JsonDecode.toLong( JsonKey.ItNum, _pData ) );

		int count = JsonDecode.toInt(JsonKey.RsElCnt, _pData);

		if(m_DicStageResetCountData.ContainsKey( _stageIndex ))
		{
			m_DicStageResetCountData[_stageIndex] = count;
		}
		else
		{
			m_DicStageResetCountData.Add(_stageIndex,count);
		}
	}
	
	public int get_EliteTribeStageEnterCount(int _stageIndex)
	{
		if(m_DicClearCountData.ContainsKey(_stageIndex))
			return m_DicClearCountData[_stageIndex];
		
		return 0;
	}

	public void set_StageStarNum(int _stageIndex, int _starNum)
	{
		m_DicStageStarNumData[_stageIndex] = _starNum;
	}

	
	#endregion
	
	#region Setting Data Info
	/// <summary>
	/// Sends a user info update only if some flag differs, checked over _arr's length. It then
	/// always stores the array, saves it to PlayerPrefs and reschedules local notifications from
	/// the device clock.
	/// </summary>
	public void set_NotificationOption(bool[] _arr)
	{
		bool sendSeqver = false;
		
		for(int i = 0; i < _arr.Length; ++i)
		{
			if(_arr[i] != NotificationOptionValue[i])
			{
				sendSeqver = true;
				break;
			}
		}
		
		if(sendSeqver == true)
		{
			NotificationOptionValue = _arr;
			
			NetManager.instance.SendSetUserInfo( SupportLanguage.Max );
		}
		
		NotificationOptionValue = _arr;
		PlayerPrefs.SetString( NotiKey, get_OptionArrayToStr(_arr) );
		
		addLocalTimeNoti( System.DateTime.Now );
	}
	
	/// <summary>
	/// Six flags, all true by default or when nothing is saved. A saved value with a single token
	/// sets all six from it. Otherwise tokens fill the flags in order and any past the sixth are
	/// ignored, so True_False leaves flags 2 to 5 true.
	/// </summary>
	public bool[] get_NotificationOption()
	{
		bool[] arr = new bool[6];
		
		for(int i = 0; i < arr.Length; ++i)
		{
			arr[i] = true;
		}
		
		if(PlayerPrefs.HasKey(NotiKey) == false)
		{
			return arr;
		}
		
		string strNoti = PlayerPrefs.GetString(NotiKey);
		string[] splitStr = strNoti.Split(new char[]{ '_' });
		if(splitStr.Length == 1)
		{
			bool loopValue = System.Convert.ToBoolean(splitStr[0]);
			for(int i = 0; i < arr.Length; ++i)
			{
				arr[i] = loopValue;
			}
		}
		else
		{
			for(int i = 0; i < splitStr.Length; ++i)
			{
				if(i < arr.Length)
				{
					arr[i] = System.Convert.ToBoolean(splitStr[i]);
				}
			}
		}
		return arr;
	}
	
	string get_OptionArrayToStr(bool[] _arr)
	{
		string strPartyInfo = null;
		
		for(int i = 0; i < _arr.Length; ++i)
		{
			strPartyInfo += _arr[i].ToString();
			
			if( i < _arr.Length-1)
				strPartyInfo += "_";
		}
		
		return strPartyInfo;
	}
	
	/// <summary>
	/// Enables push if any flag is set; with none set, or no array, it cancels ids 1 to 6 and
	/// stops. Reminders at 12, 18 and 21 o'clock use ids 1 to 3 and repeat every 86400 seconds, and
	/// a slot whose hour has passed moves to tomorrow: at 19:30 the 18 o'clock slot fires in 81000
	/// seconds. Ids 4 to 6 fire at the WtBell full time and the two stored completion times, only
	/// when more than a minute ahead.
	/// </summary>
	public void addLocalTimeNoti(System.DateTime localTime)
	{
		bool isNotiOn = false;
		if(NotificationOptionValue != null)
		{
			for(int i = 0; i < NotificationOptionValue.Length; ++i)
			{
				if(NotificationOptionValue[i])
				{
					isNotiOn = true;
					break;
				}
			}
		}
		
		ThirdPartyManager.instance.setPushEnable(isNotiOn);
		
		if(NotificationOptionValue == null || isNotiOn == false)
		{
			for(int i = 0; i < 6; ++i)
			{
				NativeBinding.CancelNotification(i+1);
			}
			return;
		}
		
		int nowHour = localTime.Hour;
		System.DateTime notiTime = localTime;		
		
		int dateTime = 0;
		int notiIndex = 0;
		
		if(get_NotificationOptionValue( NotificationOption.WtBell_12 ))
		{
			dateTime = 12;
			notiIndex = 0;
			
			if(nowHour >= dateTime) { notiTime = getDateFixedHour(localTime.AddDays(1), dateTime); }
			else {	notiTime = getDateFixedHour(localTime, dateTime);	}
			
			NativeBinding.SetLocalNotification(notiIndex+1, (int)(notiTime - localTime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
		}
		
		if(get_NotificationOptionValue( NotificationOption.WtBell_18 ))
		{
			dateTime = 18;
			notiIndex = 1;
			
			if(nowHour >= dateTime) { notiTime = getDateFixedHour(localTime.AddDays(1), dateTime); }
			else {	notiTime = getDateFixedHour(localTime, dateTime);	}
			
			NativeBinding.SetLocalNotification(notiIndex+1, (int)(notiTime - localTime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
		}
		
		if(get_NotificationOptionValue( NotificationOption.WtBell_21 ))
		{
			dateTime = 21;
			notiIndex = 2;
			
			if(nowHour >= dateTime) { notiTime = getDateFixedHour(localTime.AddDays(1), dateTime); }
			else {	notiTime = getDateFixedHour(localTime, dateTime);	}
			
			NativeBinding.SetLocalNotification(notiIndex+1, (int)(notiTime - localTime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
		}
		
		System.DateTime targetCheckTime = System.DateTime.MinValue;
		System.DateTime nowtime = TimeManager.instance.Now;
		
		if(get_NotificationOptionValue( NotificationOption.WtBellMax ))
		{
			notiIndex = 3;
			
			targetCheckTime = instance.WtBellComTime;
			
			if(targetCheckTime > nowtime.AddMinutes(1))
			{
				NativeBinding.SetLocalNotification(notiIndex+1, (int)(targetCheckTime - nowtime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
			}
		}
		
		if(get_NotificationOptionValue( NotificationOption.TownComplete ))
		{
			notiIndex = 4;
			
			targetCheckTime = instance.AlbaComTime;
			
			if(targetCheckTime > nowtime.AddMinutes(1))
			{
				NativeBinding.SetLocalNotification(notiIndex+1, (int)(targetCheckTime - nowtime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
			}
		}
		
		if(get_NotificationOptionValue( NotificationOption.CompanyComplete ))
		{
			notiIndex = 5;
			
			targetCheckTime = instance.freeCompanyComTime;
			
			if(targetCheckTime > nowtime.AddMinutes(1))
			{
				NativeBinding.SetLocalNotification(notiIndex+1, (int)(targetCheckTime - nowtime).TotalSeconds, TextData.GlovalText[10], TextData.NotificationText[notiIndex], TextData.NotificationText[notiIndex] , 86400);
			}
		}
	}
	
	/// <summary>
	/// Returns the same calendar date at the given hour, with minutes and seconds set to zero.
	/// </summary>
	private System.DateTime getDateFixedHour(System.DateTime _time, int nFixHour)
	{
		return new System.DateTime(_time.Year, _time.Month, _time.Day, nFixHour, 0, 0);
	}
	
	#endregion
	
	#region HaveThumbnail
	
	/// <summary>
	/// Lists the set bits in a type's row of longs. Bit c of the long at position r gives c + r ×
	/// 64 plus the shifted type term, so bit 5 of the second long gives 69 plus that term. It reads
	/// GetLength(1) longs and all 64 bits of each.
	/// </summary>
	public List<int> get_haveThumbnailList(int _nType)
	{
		List<int> tmpList = new List<int>();
		
		for(int row = 0; row < m_nHaveThumbnails.GetLength(1);++row)
		{
			long element = m_nHaveThumbnails[_nType, row];
			
			for(int column = 0; column < 64;++column)
			{
				if( ((element >> column) & 0x0000000000000001) != 0)
				{
					tmpList.Add( (_nType >> 7) + column + (row * 64));	
				}
			}
		}
		
		return tmpList;
	}

	/// <summary>
	/// Replaces the bit array with one sized by the number of server rows and the length of the
	/// first row, then copies the values in order, logging each one. With an empty list the field
	/// is left null.
	/// </summary>
	public void setHaveThumbnailList(Dictionary<string,object> _pData)
	{
		List<object> tmpList = JsonDecode.toList(JsonKey.thumbnails, _pData);

		int row = 0;
		int column = 0;

		List<object> tmpLelem;

		m_nHaveThumbnails = null;

		for(int i = 0 ; i < tmpList.Count; ++i)
		{
			tmpLelem = (List<object>) tmpList[i];
			column = 0;

			if(m_nHaveThumbnails == null)
				m_nHaveThumbnails = new long[tmpList.Count, tmpLelem.Count];

			for(int j = 0 ; j < tmpLelem.Count; ++j)
			{
				Debug.Log("m_nHaveThumbnails["+row+", "+column+"] = " + System.Convert.ToInt64(tmpLelem[j]));
				m_nHaveThumbnails[row, column] = System.Convert.ToInt64(tmpLelem[j] );

				++column;
			}

			++row;
		}
	}
	#endregion

	// 포스팅 & 채팅 메시지 수신 시 클수 클릭하면 띄워지는 URL <- payload에 담아줄 정보 json
	public string getSocialPayLoadData()
	{
		// Serializes the user ID and the web server URL to JSON and returns the result
		// Base64-encoded through UtilMain.
		Dictionary<string, object> _tmpParam = new Dictionary<string, object>();
		
		_tmpParam.Add(JsonKey.UserID, UserID);
		_tmpParam.Add("URL", URLData.WebServerURL);
		
		return UtilMain.getBase64String(MiniJSON.Json.Serialize(_tmpParam));
	}

	public int get_ClearWorldStarAchieveCount(DungeonType _dungeonType, int _worldNum)
	{
		AchieveData tmp = get_AchieveData(get_DungeonTypeToAchieveType(_dungeonType), _worldNum);

		if(tmp != null)
		{
			return tmp.achieveCnt;
		}

		return 0;
	}

	/// <summary>
	/// Three dungeon types map to named achievement types. Every other type is cast across by
	/// number, so those cases depend on the two enums sharing numeric values.
	/// </summary>
	public static AchieveType get_DungeonTypeToAchieveType(DungeonType _dungeonType)
	{
		switch(_dungeonType)
		{
			case DungeonType.TribeDungeon:
				return AchieveType.TribeWorldClear;
			case DungeonType.CaptureDungeon:
				return AchieveType.CaptureWorldClear;
			case DungeonType.CtAtk:
				return AchieveType.CounterAttack;
			default:
				return (AchieveType)_dungeonType;
		}
	}

	//캐릭터 합체 데이타.
	#region PartyCombie Data
	
	//캐릭터 합체 데이타 목록 1->2
	public void setPartyCombieData(List<UnitData> _partyUnit)
	{
		// Reduces the units to their table IDs, dropping nulls and ID 0, then hands them to the ID
		// overload.
		List<int> tempList = new List<int>();
		for(int i = 0; i < _partyUnit.Count; i++)
		{
			if(_partyUnit[i] != null)
			{
				if(_partyUnit[i].unitTableID != 0)
				{
					tempList.Add(_partyUnit[i].unitTableID);
				}
			}
		}

		setPartyCombieData(tempList);
	}

	/// <summary>
	/// Rebuilds the active combinations. For each positive unit ID, each of its three aPartyCombie
	/// slots names a combination, which becomes active when every nonzero member is in the party. A
	/// combination with members 5 and 9 is active for party [5, 9, 14] but not for [5, 14]. Each
	/// combination is added only once.
	/// </summary>
	public void setPartyCombieData(List<int> _partyUnit)
	{
		//유닛 합체 idx 저장
		m_PartyCombieList.Clear();

		UINowPartyUnitList = _partyUnit;

		PartyCombieTableData targetPartyCombie = null;
		int fCombie = 0;
		bool iscocuz = true;

		for(int i=0; i<_partyUnit.Count ; ++i)
		{
			if(_partyUnit[i] > 0)
			{
				for(int col = 0; col<3; ++col)
				{
					fCombie = TableDataManager.instance.get_UnitTable(_partyUnit[i]).aPartyCombie[col];

					if(fCombie > 0)
					{
						targetPartyCombie = TableDataManager.instance.get_PartyCombieData(fCombie);
						if(targetPartyCombie != null)
						{
							iscocuz = true;
							for(int p=0; p<targetPartyCombie.aCombieUnit.Length; ++p)
							{
								if(targetPartyCombie.aCombieUnit[p] != 0)
								{
									if(_partyUnit.Contains(targetPartyCombie.aCombieUnit[p]) == false)
									{
										iscocuz = false;
										break;
									}
								}
							}

							if(iscocuz && m_PartyCombieList.Contains(fCombie) == false)
							{
								m_PartyCombieList.Add(fCombie);
							}
						}
					}
				}
			}
		}
	}

	public List<int> partyCombieList	{	get { return m_PartyCombieList;	} }
	#endregion

	public bool checkGuideNavigationList(DungeonType _type)
	{
		return checkGuideNavigationList(_type, 0);
	}

	/// <summary>
	/// True when any of the guide checks for the saved party is true.
	/// </summary>
	public bool checkGuideNavigationList(DungeonType _type, int _stageIDX )
	{
		List<bool> ischeck = getGuideNavigationCheckList(_type, _stageIDX);

		for(int i = 0; i < ischeck.Count; ++i)
		{
			if(ischeck[i])
			{
				return true;
			}
		}

		return false;
	}

	public List<bool> getGuideNavigationCheckList(DungeonType _type)
	{
		return getGuideNavigationCheckList( _type, 0 );
	}

	/// <summary>
	/// Returns seven flags in a fixed order: checkUnitEvolution, checkUnitUpgradeMat,
	/// checkEquipUpgrade, checkUnitLvUp and checkUnitSkillLvUp on the saved party, then the mission
	/// alarm state, then whether any tap points remain.
	/// </summary>
	public List<bool> getGuideNavigationCheckList( DungeonType _type, int _stageIDX )
	{
		List<bool> ischeck = new List<bool>();

		List<int> mainParty = new List<int>();
		mainParty = get_PartyInfo(_type, _stageIDX);

		ischeck.Add(checkUnitEvolution(mainParty));
		ischeck.Add(checkUnitUpgradeMat(mainParty));
		ischeck.Add(checkEquipUpgrade(mainParty));
		ischeck.Add(checkUnitLvUp(mainParty));
		ischeck.Add(checkUnitSkillLvUp(mainParty));
		ischeck.Add(MissionManager.instance.check_MissionAlramState());
		ischeck.Add(TapManager.instance.haveTapPoint>0);

		return ischeck;
	}


	bool checkUnitEvolution(List<int> _mainParty)
	{
		for(int i=0; i<_mainParty.Count; ++i)
		{
			if(haveUnit(_mainParty[i]))
			{
				if(get_UnitData(_mainParty[i]).Check_EvolutionHaveSoStn() == true)
				{
					return true;
				}
			}		
		}
		
		return false;
	}

	/// <summary>
	/// Uses the return value of reset_UpgradeUnitMatState for each owned party unit, and the first
	/// true ends the scan. checkEquipUpgrade below does the same with reset_EquipmentState.
	/// </summary>
	bool checkUnitUpgradeMat(List<int> _mainParty)
	{
		for(int i=0; i<_mainParty.Count; ++i)
		{
			if(haveUnit(_mainParty[i]))
			{
				if(get_UnitData(_mainParty[i]).reset_UpgradeUnitMatState() == true)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	bool checkEquipUpgrade(List<int> _mainParty)
	{
		for(int i=0; i<_mainParty.Count; ++i)
		{
			if(haveUnit(_mainParty[i]))
			{
				if(get_UnitData(_mainParty[i]).reset_EquipmentState() == true)
				{
					return true;
				}				
			}
		}
		
		return false;
	}

	/// <summary>
	/// True when at least one etc item with table ID 0 to 15 is held and some owned party unit is
	/// below its level cap. The cap is unitMaxLv plus 5 per transcend, so 50 with 2 transcends
	/// gives 60.
	/// </summary>
	bool checkUnitLvUp(List<int> _mainParty)
	{
		bool checkEtcItem = false;

		for(int i=0; i<16; ++i)
		{
			if(get_EtcItemCount(i) > 0)
			{
				checkEtcItem = true;
				break;
			}
		}

		for(int i=0; i<_mainParty.Count; ++i)
		{
			if(haveUnit(_mainParty[i]))
			{
				UnitData unitData = get_UnitData(_mainParty[i]);
				int maxLv = unitMaxLv + unitData.TranscendCount*5;
				
				if( maxLv > unitData.level && checkEtcItem )
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// False when there is no SkPo or the player is below level 5. A skill qualifies when the unit
	/// level exceeds the skill's level shifted by (100 minus its max level), and the skill's level
	/// is under that slot's MaxSkillLevel. For example, a max of 80 and a level of 30 give 50, so a
	/// level 55 unit qualifies.
	/// </summary>
	bool checkUnitSkillLvUp(List<int> _mainParty)
	{
		if(instance.playerPoint(MoneyType.SkPo) == 0 || instance.playerLv < 5)
			return false;

		for(int i=0; i<_mainParty.Count; ++i)
		{
			UnitData unitData = get_UnitData(_mainParty[i]);
			if(unitData == null)	continue;
			for(int skillIndex = 0; skillIndex < unitData.haveSkillNum; ++skillIndex)
			{
				SkillTableData skillTableData = TableDataManager.instance.get_SkillTableData(unitData.unitTableData.aSkill[skillIndex]);
				int skillLevel = unitData.skillLevelArr[skillIndex] + (100 - skillTableData.maxSkillLv);
				
				if(unitData.level > skillLevel)
				{
					if((int)unitData.skillLevelArr[skillIndex] < DefineClass.MaxSkillLevel[skillIndex])
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// True when any held etc item has a table ID whose value shifted right by 4 equals 2, that is,
	/// IDs 32 to 47.
	/// </summary>
	public bool check_SellItem()
	{
		Dictionary<int, int>.Enumerator enumeratorEtcItem = instance.get_EtcItemDataDic().GetEnumerator();
		while( enumeratorEtcItem.MoveNext() )
		{
			if( instance.get_EtcItemCount( enumeratorEtcItem.Current.Key ) > 0 )
			{
				if( ( enumeratorEtcItem.Current.Key >> 4 ) == 2 )
				{
					return true;
				}
			}
		}

		return false;
	}
	

	
	#region ClickReward

	/// <summary>
	/// Reads with the indexer, so a type that was never stored throws KeyNotFoundException.
	/// </summary>
	public bool get_UIClickReward(ClickUIType _type)
	{
		return m_DicClickUIReward[(int)_type];
	}
	
	public void set_UIClickReward(ClickUIType _type, bool _bReward)
	{
		m_DicClickUIReward[(int)_type] = _bReward;
	}
	
	#endregion

	#region AdvPayload

	/// <summary>
	/// Every value is stored as a string before serialization. Gold and GoBell are the raw field
	/// values at call time.
	/// </summary>
	public string		make_Payload(int _nEvtIdx, int _nItemType, int _nItemIdx)
	{
		Dictionary<string, object> jsonBase = new Dictionary<string, object>();

		jsonBase.Add( JsonKey.EvIdx, _nEvtIdx.ToString() );
		jsonBase.Add( JsonKey.ItTp,  _nItemType.ToString() );
		jsonBase.Add( JsonKey.ItNum, _nItemIdx.ToString() );
		jsonBase.Add( JsonKey.VIPLv, VIPLv.ToString() );
		jsonBase.Add( JsonKey.UserLv, playerLv.ToString() );
		jsonBase.Add( JsonKey.UserID, UserID.ToString() );
		jsonBase.Add( JsonKey.Gold,  m_Gold.ToString() );
		jsonBase.Add( JsonKey.GoBell, m_GoBell.ToString() );

		return MiniJSON.Json.Serialize(jsonBase);
	}

	#endregion

	#region SkinData

	/// <summary>
	/// Sums the RedCoin option values of skins held by owned units. Skin 0 is skipped because the
	/// loop starts at 1.
	/// </summary>
	public int get_SkinPlusRedCoin()
	{
		Dictionary<int, UnitData>.Enumerator it = m_DicUnitData.GetEnumerator();
		UnitData unitData;
		int plusRedCoin = 0;
		while(it.MoveNext())
		{
			unitData = it.Current.Value;
			if(unitData != null)
			{
				if(unitData.evolutionNum > 0)
				{
					List<UnitSkinTableData> tmpskinList = unitData.unitTableData.getSkinList();
					for(int j = 1; j < tmpskinList.Count; ++j)
					{
						if(unitData.haveSkinNum(j))
						{
							if(tmpskinList[j].optionType == SkinOptionType.RedCoin)
								plusRedCoin += tmpskinList[j].optionValue;
						}
					}
				}
			}
		}

		return plusRedCoin;
	}

	#endregion

	#region Alchemy

	public Dictionary<int, AlchemyData> GetBagAlchemyDic()
	{
		return dicBagAlchemy;
	}

	/// <summary>
	/// Gets the alchemy data.
	/// </summary>
	/// <returns>The alchemy data.</returns>
	/// <param name="_index">Index.</param>
	/// <param name="_typeNSlot">Equipment type * 10 + slot number; -1 looks in the bag.</param>
	public AlchemyData GetAlchemyData(int _index, int _typeNSlot = -1)
	{
		// With the default -1 only the bag is searched. Any non-negative value searches the
		// equipped list under _index, so 23 means type 2, slot 3. Returns null when nothing
		// matches.
		if(dicBagAlchemy.ContainsKey(_index) && _typeNSlot == -1)
		{
			return dicBagAlchemy[_index];
		}
		if(dicEquipAlchemy.ContainsKey(_index) && _typeNSlot > -1)
		{
			EquipmentType type = (EquipmentType)(_typeNSlot / 10);
			int slotNo = _typeNSlot % 10;

			for(int i = 0; i < dicEquipAlchemy[_index].Count; i++)
			{
				if(dicEquipAlchemy[_index] [i].UnitEquipType == type &&
				   dicEquipAlchemy[_index] [i].SlotNo == slotNo)
				{
					return dicEquipAlchemy[_index] [i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 장착확인.
	/// </summary>
	/// <returns><c>true</c> if the unit has equipped alchemy, <c>false</c> otherwise.</returns>
	/// <param name="_unitData">Unit data.</param>
	public bool isEquipAlchemyExist(UnitData _unitData)
	{
		// True once any equipped record was added under the unit's table ID, even after
		// RemoveEquipAlchemy has emptied its list. Only RemoveAllEquipAlchemy removes the key.
		if(dicEquipAlchemy.ContainsKey(_unitData.unitTableID))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 장착연금 데이터 리스트.
	/// </summary>
	/// <returns>The equip alchemy data list.</returns>
	/// <param name="_unitId">Unit id.</param>
	public List<AlchemyData> GetEquipAlchemyDataList(int _unitId)
	{
		if(dicEquipAlchemy.ContainsKey(_unitId))
		{
			return dicEquipAlchemy[_unitId];
		}
		return null;
	}

	/// <summary>
	/// 장착연금 정보 리스트.
	/// </summary>
	/// <returns>The equip alchemy option list.</returns>
	/// <param name="_unitId">Unit id.</param>
	public List<AlchemyOptionData> GetEquipAlchemyOptionList(int _unitId)
	{
		// Builds a new list of every option on every equipped record for the unit, sorted with
		// AlchemyOptionDataCompare. Returns null when the unit has no equipped records.
		if(dicEquipAlchemy.ContainsKey(_unitId))
		{
			List<AlchemyOptionData> newOpList = new List<AlchemyOptionData>();

			for(int i = 0; i < dicEquipAlchemy[_unitId].Count; i++)
			{
				List<AlchemyOptionData> list = dicEquipAlchemy[_unitId][i].OptionList;
				for(int j = 0; j < list.Count; j++)
				{
					newOpList.Add(list[j]);
				}
			}
			newOpList.Sort(new AlchemyOptionDataCompare());
			return newOpList;
		}
		return null;
	}

	/// <summary>
	/// Gets the equip alchemy option value.
	/// </summary>
	/// <returns>The equip alchemy option value.</returns>
	/// <param name="_unitId">Unit id.</param>
	/// <param name="_option">Option.</param>
	public int GetEquipAlchemyOptionValue(int _unitId, AlchemyOption _option)
	{
		// Sums matching option values as a float and truncates the total, so 2.5 and 3.7 give 6.
		List<AlchemyOptionData> optionList = GetEquipAlchemyOptionList(_unitId);

		if(optionList != null)
		{
			float optionValue = 0;
			for(int i = 0; i < optionList.Count; i++)
			{
				if(optionList[i].Option == _option)
				{
					optionValue += optionList[i].Value;
				}
			}
			return (int)optionValue;
		}
		return 0;
	}

	public bool IsAlchemyBagAddPossible()
	{
		// Subtracts the VIP level's bag allowance from the bag size and allows another expansion
		// while the remainder is below MAX_ACM_BAG_SIZE_UP. A size of 30 with a VIP allowance of
		// 10 leaves 20.
		VIPTableData vipTableData = TableDataManager.instance.get_VIPTableData(VIPLv);
		if(playerPoint(MoneyType.AlchemyBagSize) - vipTableData.AlchemyVipBagCnt < DefineClass.MAX_ACM_BAG_SIZE_UP)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 연금주머니에 아이템넣기.
	/// </summary>
	public AlchemyData AddBagAlchemy(List<object> _data)
	{
		// Returns the parsed record even when its index is already in the bag. In that case the
		// stored record is kept and the new one is not added.
		AlchemyData alData = new AlchemyData(_data, true);
		if(!dicBagAlchemy.ContainsKey(alData.Index))
		{
			dicBagAlchemy.Add(alData.Index, alData);
		}

		return alData;
	}

	public void RemoveBagAlchemy(int _bagIdx)
	{
		if(dicBagAlchemy.ContainsKey(_bagIdx))
		{
			dicBagAlchemy.Remove(_bagIdx);
		}
	}

	public void AddEquipAlchemy(List<object> _data)
	{
		// Groups equipped records by their Index, creating the list on first use. Repeated records
		// are appended.
		AlchemyData alData = new AlchemyData(_data, false);
		if(!dicEquipAlchemy.ContainsKey(alData.Index))
		{
			dicEquipAlchemy.Add(alData.Index, new List<AlchemyData>());
		}

		dicEquipAlchemy[alData.Index].Add(alData);
	}

	//ServerIndex
	public void RemoveEquipAlchemy(int _unitIdx, EquipmentType _equipType, int _slotNo)
	{
		// Removes only the first record matching the equipment type and slot. The key stays even
		// if its list becomes empty.
		if(dicEquipAlchemy.ContainsKey(_unitIdx))
		{
			for(int i = 0; i < dicEquipAlchemy[_unitIdx].Count; i++)
			{
				if(dicEquipAlchemy[_unitIdx] [i].UnitEquipType == _equipType &&
				                           dicEquipAlchemy[_unitIdx] [i].SlotNo == _slotNo)
				{
					dicEquipAlchemy[_unitIdx].RemoveAt(i);
					break;
				}
			}
		}
	}

	public void RemoveAllEquipAlchemy(int _unitIdx)
	{
		if(dicEquipAlchemy.ContainsKey(_unitIdx))
		{
			dicEquipAlchemy[_unitIdx].Clear();
		}
		dicEquipAlchemy.Remove(_unitIdx);
	}

	/// <summary>
	/// Replaces bag and equipped alchemy from the Alchemys and WearAlchemys lists. It then pushes
	/// each unit's combined options into its UnitData and recalculates that unit. Units not yet in
	/// m_DicUnitData are skipped, so this call belongs after set_UnitData.
	/// </summary>
	public void SetAlchemysData(Dictionary<string, object> _data)
	{
		dicBagAlchemy.Clear();
		dicEquipAlchemy.Clear();

		List<object> bagAlList = (List<object>)_data[JsonKey.Alchemys];
		for(int i = 0; i < bagAlList.Count; i++)
		{
			AddBagAlchemy((List<object>)bagAlList[i]);
		}

		List<object> equipAlList = (List<object>)_data[JsonKey.WearAlchemys];
		for(int i = 0; i < equipAlList.Count; i++)
		{
			AddEquipAlchemy((List<object>)equipAlList[i]);
		}

		Dictionary<int, List<AlchemyData>>.Enumerator it = dicEquipAlchemy.GetEnumerator();

		while(it.MoveNext())
		{
			if(m_DicUnitData.ContainsKey(it.Current.Key))
			{
				m_DicUnitData[it.Current.Key].reset_AlchemyOptionList(instance.GetEquipAlchemyOptionList(it.Current.Key));
				m_DicUnitData[it.Current.Key].reset_UnitData();
			}
		}
	}

	/// <summary>
	/// The eight tribe options pick text 42 or 43 and insert a tribe name into it. The four stat
	/// options use texts 14 to 17 directly.
	/// </summary>
	public string AlchemyOptionName(AlchemyOption _option)
	{
		int tableIndex = -1;
		int tribeIndex = -1;
		switch(_option)
		{
		case AlchemyOption.MAN_ADD_DAMAGE:
			tableIndex = 42;
			tribeIndex = 2;
			break;
		case AlchemyOption.MAN_ADD_DEF:
			tableIndex = 43;
			tribeIndex = 2;
			break;
		case AlchemyOption.WOMAN_ADD_DAMAGE:
			tableIndex = 42;
			tribeIndex = 1;
			break;
		case AlchemyOption.WOMAN_ADD_DEF:
			tableIndex = 43;
			tribeIndex = 1;
			break;
		case AlchemyOption.MON_ADD_DAMAGE:
			tableIndex = 42;
			tribeIndex = 3;
			break;
		case AlchemyOption.MON_ADD_DEF:
			tableIndex = 43;
			tribeIndex = 3;
			break;
		case AlchemyOption.DEVIL_ADD_DAMAGE:
			tableIndex = 42;
			tribeIndex = 4;
			break;
		case AlchemyOption.DEVIL_ADD_DEF:
			tableIndex = 43;
			tribeIndex = 4;
			break;
		case AlchemyOption.STR_UP:
			tableIndex = 14;
			break;
		case AlchemyOption.DEX_UP:
			tableIndex = 15;
			break;
		case AlchemyOption.INT_UP:
			tableIndex = 16;
			break;
		case AlchemyOption.CON_UP:
			tableIndex = 17;
			break;
		}

		string optionName = string.Empty;
		if(tribeIndex > -1)
		{
			optionName = string.Format(TextData.AlchemyUIText[tableIndex], TextData.TribeTypeText[tribeIndex]);
		}
		else
		{
			optionName = TextData.AlchemyUIText[tableIndex];
		}
		return optionName;
	}

	#endregion

	/// <summary>
	/// Rewards carry totals, so the shown amount is the total minus the current holding, for
	/// example 10 reported with 7 held shows 3. Non-positive gains are not listed, though the count
	/// is still rewritten. Alchemy skips the subtraction because get_ItemCount always reports 1 for
	/// it.
	/// </summary>
	void add_GetItemList(List<GetItemData> _GetItemList, GetItemData _itemData)
	{
		if(_GetItemList == null) return;

		if (_itemData.itemIconType == MoneyType.Alchemy)
		{
			_GetItemList.Add(_itemData);
			return;
		}

		long addCount = _itemData.itemCount - instance.get_ItemCount(_itemData.itemIconType, _itemData.itemID);
		_itemData.reset_ItemCount(addCount);

		if(addCount <= 0) return;

		_GetItemList.Add(_itemData);
	}
	
	/// <summary>
	/// Applies a reward reply. In each section, every entry is added to the display list as a gain
	/// before updateSeverPoint writes the new total, since after the write the gain would be 0.
	/// Shards and materials arrive as [id, total], and Goods as [moneyType, total] with index 0.
	/// Alchemy records are added to the bag. A null _GetItemList only skips the display list.
	/// </summary>
	public void Receive_CommonGetItem(Dictionary<string, object> data, List<GetItemData> _GetItemList)
	{
		int itemID = 0;
		long itemCount = 0;
		
		// Unit SoStn
		if(data.ContainsKey(JsonKey.SoStn))
		{
			List<object> tmpDataList = JsonDecode.toList(JsonKey.SoStn, data);
			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				List<object> tmpRecieveData = (List<object>) tmpDataList[i];
				
				itemID   = System.Convert.ToInt32(tmpRecieveData[0]);
				itemCount = System.Convert.ToInt32(tmpRecieveData[1]);
				
				add_GetItemList( _GetItemList, new GetItemData( MoneyType.SoStn, itemID, itemCount ) );
				
				updateSeverPoint( MoneyType.SoStn, itemID, itemCount );
			}
		}
		
		// Upgrade Unit Material
		if(data.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> tmpDataList = JsonDecode.toList(JsonKey.PmtMtrLst, data);
			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				List<object> tmpRecieveData = (List<object>) tmpDataList[i];
				
				itemID   = System.Convert.ToInt32(tmpRecieveData[0]);
				itemCount = System.Convert.ToInt32(tmpRecieveData[1]);
				
				add_GetItemList( _GetItemList, new GetItemData( MoneyType.PmtMtr, itemID, itemCount ) );
				
				updateSeverPoint( MoneyType.PmtMtr, itemID, itemCount );
			}
		}
		
		// equipment Material
		if(data.ContainsKey(JsonKey.UpMtrLst))
		{
			List<object> tmpDataList = JsonDecode.toList(JsonKey.UpMtrLst, data);
			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				List<object> tmpRecieveData = (List<object>) tmpDataList[i];
				
				itemID   = System.Convert.ToInt32(tmpRecieveData[0]);
				itemCount = System.Convert.ToInt32(tmpRecieveData[1]);
				
				add_GetItemList( _GetItemList, new GetItemData( MoneyType.UpMtr, itemID, itemCount ) );
				
				updateSeverPoint( MoneyType.UpMtr, itemID, itemCount );
			}
		}
		
		// EtcItem
		if(data.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> tmpDataList = JsonDecode.toList(JsonKey.EtcItLst, data);
			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				List<object> tmpRecieveData = (List<object>) tmpDataList[i];
				
				itemID   = System.Convert.ToInt32(tmpRecieveData[0]);
				itemCount = System.Convert.ToInt32(tmpRecieveData[1]);
				
				add_GetItemList( _GetItemList, new GetItemData( MoneyType.EtcIt, itemID, itemCount ) );
				
				updateSeverPoint( MoneyType.EtcIt, itemID, itemCount );
			}
		}
		
		// other
		if(data.ContainsKey(JsonKey.Goods))
		{
			List<object> tmpDataList = JsonDecode.toList(JsonKey.Goods, data);
			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				List<object> tmpRecieveData = (List<object>) tmpDataList[i];
				
				MoneyType itemType = (MoneyType)System.Convert.ToInt32( tmpRecieveData[0] );
				itemID   = 0;
				itemCount = System.Convert.ToInt64(tmpRecieveData[1]);
				
				add_GetItemList( _GetItemList, new GetItemData( itemType, itemID, itemCount ) );
				
				updateSeverPoint( itemType, itemCount );
			}
		}

		if(data.ContainsKey(JsonKey.Alchemys))
		{
			List<object> tmpDataList = (List<object>) data[JsonKey.Alchemys];

			for(int i = 0; i < tmpDataList.Count; ++i)
			{
				// Two AlchemyData objects are parsed from the same entry: one goes to the display
				// list and AddBagAlchemy stores the other.
				AlchemyData newAlchemy = new AlchemyData((List<object>) tmpDataList[i], true);

				add_GetItemList( _GetItemList, new GetItemData( newAlchemy, true ) );
				AddBagAlchemy((List<object>) tmpDataList[i]);
			}
		}
	}
}
