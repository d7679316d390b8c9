/*
 * Runs one battle at a time as a state machine held in a lazily created singleton. set_BattleState
 * does the one-time entry work for a BattleState, and Update_BattleManager, called every frame,
 * runs that state's per-frame work, which polls a condition (assets pooled, loading lock released,
 * camera animation over, a timer) and calls set_BattleState to move on. Load states pool unit
 * assets, Init states build the teams, time limit and music, Move states spawn the round's
 * monsters and walk heroes in, and the battle states tick timers, traps and waves before
 * check_BattleEnd picks a result that set_Win or set_Lose turns into the mode's result state. The
 * team counters are raised when units spawn and lowered by setUnitDie, and touch handling attaches
 * to the tk2d OnInputUpdate event between a touch down and TouchUp.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class BattleManager
{
	/// <summary>
	/// m_pBossCon is set for a WorldBoss, for a StgBoss in a boss-type stage or stage index 65, and
	/// by make_RealRaidBossMon; when it is non-null after the move, updateMoveBattle enters
	/// BossEffect instead of Start. m_pRaidBossCon is set for a raid-boss-type monster; while it is
	/// set, updateMoveBattle also updates monsters and waits for its animation to reach IDLE, and
	/// runTapSpSkill aims at it. Init_Battle, init_RealRaid and releaseBattle clear both.
	/// </summary>
	public ComponentController m_pBossCon,m_pRaidBossCon;

	/// <summary>
	/// Seconds the rank battle round result effect stays up before updateRankBattleRoundEnd
	/// destroys it and starts the next round or the final result.
	/// </summary>
	const float	m_fRankBattle15ResultEndTime = 2.0f;
	/// <summary>
	/// update_Trap shows a trap's warning area once its remaining time minus this value reaches
	/// zero, so with a start time of 5 the area appears at 3 seconds and the trap fires at 5.
	/// </summary>
	const float	m_fTrapReadyTime	= 2.0f;		// 함정 스킬 준비시간
	/// <summary>
	/// Distance from the scene center at which updateWinEffect places the final camera point; the
	/// point is renormalised after being raised, so it ends exactly this far away.
	/// </summary>
	const float endDis = 75f;
	/// <summary>
	/// Height added above the center before that renormalisation; getRandSummonPos also starts its
	/// clearance radius at this value.
	/// </summary>
	const float endY = 30f;
	/// <summary>
	/// Spacing shared by the victory formation depths in heroZArr, the x steps of
	/// get_GuildBattlePos and the height offset centerAddY the winning camera looks at.
	/// </summary>
	const float heroGap = 15f;
	/// <summary>
	/// updateBattle subtracts frame time from m_fAuraCheckRunTime and adds this period back when it
	/// crosses zero, so Update_Aura runs about twice a second and leftover time carries into the
	/// next period.
	/// </summary>
	const float m_fAuraCheckTime = 0.5f;	//버프, 디버프 체크

	/// <summary>
	/// Grace time for heroes walking into position; set to 10 on entering a Move state, and while
	/// above zero updateMoveBattle returns early whenever a live hero is still moving instead of
	/// snapping it with SetTargetPosJump.
	/// </summary>
	float	moveBattleRestTime	= 0;
	//----- UI관련------------
	InGameBossInfoUI	m_pInGameBossInfoUI		= null;
	/// <summary>
	/// The count is the number of time steps already granted and the percent equals the per-step
	/// percent times that count; guild battles and server world boss battles both use this pair,
	/// and Init_Battle and releaseBattle zero it.
	/// </summary>
	int					m_nGuildBattleTimeBuffAtkPer = 0;		// 시간, 공격력 버프
	int					m_nGuildBattleTimeBuffCnt = 0;
	/// <summary>
	/// The instantiated round result effect from set_RankBattleRoundEnd; updateRankBattleRoundEnd
	/// destroys its GameObject after m_fRankBattle15ResultEndTime.
	/// </summary>
	RankBattle15ResultEffect	m_ResultObj = null;
	float				m_fRankBattle15ResultRunTime = 0.0f;
	/// <summary>
	/// Passed into each hero's reset_UnitData in make_HeroTeam; releaseBattle sets it back to
	/// false.
	/// </summary>
	ObscuredBool		m_bStagePowerUp;				//버닝이벤트 효과 파워업.
	float				m_fAuraCheckRunTime	= 0;		//버프, 디버프 체크
	/// <summary>
	/// Set when a battle is decided by the clock; set_ElbaBattleResult then reports every hero's HP
	/// as zero. Init_Battle, init_RealRaid and releaseBattle reset it.
	/// </summary>
	bool				m_bTimeOver			= false;
	/// <summary>
	/// Overtime flag for a three battle against the AI; once set, updateBattle counts down from
	/// MAX_ThreeBattleAddTime and a second tied time-up ends as a draw.
	/// </summary>
	bool				m_bExtraTime		= false;
	/// <summary>
	/// Living counted members per side; raised when a unit is made or revived and lowered by
	/// setUnitDie. check_BattleEnd treats zero or less as a side wiped out.
	/// </summary>
	public int			m_nMyTeamCount		= 0;
	public int			m_nEnemyTeamCount	= 0;
	public int			m_nGuildBattleKillCount = 0;	// 처치한 수 카운트
	public bool			m_bTutoPause		= false;
	/// <summary>
	/// The unit whose main skill is running; EndHeroUnitMainSkillRun only restores the camera and
	/// resumes skill controls when the same unit ends its skill.
	/// </summary>
	private ComponentController m_pMainSkillUnit = null;
	/// <summary>
	/// Fractional-second accumulator: each time it reaches 1, one second is taken off and
	/// Set_HpPerSec runs, so with 0.4-second frames it fires on the third frame and keeps 0.2.
	/// </summary>
	float	m_fAddHpPerSec	= 0;
	/// <summary>
	/// Remaining seconds of the round; check_BattleEnd treats zero as time up, and updateBattle
	/// clamps it so it never goes below zero.
	/// </summary>
	float	m_fRoundPlayTime	= 0;
	/// <summary>
	/// Seconds since the round's waves started; make_MonsterWave spawns each pending entry whose
	/// delayTime is not above it.
	/// </summary>
	float		m_fWaveTime = 0;
	int			m_nTotalWaveCount		= 0;
	/// <summary>
	/// Set to 1 on entering a battle state when checkFirstSkill reports a first skill;
	/// isFirstSkillWait stays true until updateBattle counts it down past zero.
	/// </summary>
	float		m_fFirstSkWaitTime = 0;		// 일정 시간 대기.

	/// <summary>
	/// Number of three battle hero units and enemy units created so far; each also indexes the next
	/// unit to make.
	/// </summary>
	int			m_nThreeMakeUnitNum		= 0;
	int			m_nThreeMakeEnemyNum	= 0;
	/// <summary>
	/// Wall-clock time at which check_MakeHero may create the next three battle hero.
	/// </summary>
	System.DateTime	m_ThreeMakeUnitTime;

	UnitData	m_RealRaidBossUnitData;

	/// <summary>
	/// Boss skill slots, five entries each; init_RealRaid zeroes the counts, and the challenge
	/// tower AVOID mode fills only slot 0.
	/// </summary>
	int			m_nBossSkillIndex = 0;
	public int bossSkillIndex {get{return m_nBossSkillIndex;}set{m_nBossSkillIndex = value;}}
	int[]		m_nBossSkillIdxArr = new int[5];
	public int[] bossSkillIdxArr {get{return m_nBossSkillIdxArr;}set{m_nBossSkillIdxArr = value;}}
	int[]		m_nBossSkillLevelArr = new int[5];
	public int[] bossSkillLevelArr {get{return m_nBossSkillLevelArr;}set{m_nBossSkillLevelArr = value;}}
	int[]		m_nBossSkillCntArr = new int[5];
	public int[] bossSkillCntArr {get{return m_nBossSkillCntArr;}set{m_nBossSkillCntArr = value;}}
	/// <summary>
	/// Cast to int it indexes each side's partyDataList and RankBattle15Manager.bRoundResult, and
	/// the count UI shows it plus one.
	/// </summary>
	RankBattle15Round m_RankBattle15Round = RankBattle15Round.Round1;
	public RankBattle15Round rankBattle15Round {get{return m_RankBattle15Round;}set{m_RankBattle15Round = value;}}
	public UnitData			realRaidBossUnitData		{get{return m_RealRaidBossUnitData;}set{m_RealRaidBossUnitData=value;}}
	public float			waveTime			{get{return	m_fWaveTime;}	set{m_fWaveTime = value;}}
	public float			roundPlayTime		{get{return	m_fRoundPlayTime;}		set{m_fRoundPlayTime = value;}}
	public float			addHpPerSec		{get{return	m_fAddHpPerSec;}		set{m_fAddHpPerSec = value;}}
	/// <summary>
	/// Every timed sub-sequence reads or counts this; set_EffectState resets it to zero.
	/// </summary>
	float			runTime				{get{return m_fRunTime;}				set{m_fRunTime = value;}}		
	/// <summary>
	/// Sub-step of multi-frame sequences such as the guild intro, the victory camera and the result
	/// screens; set_BattleState resets it to Init.
	/// </summary>
	EffectState		effectState	= EffectState.Init;
	public int	guildBattleTimeBuffAtkPer{get{return m_nGuildBattleTimeBuffAtkPer;}set{m_nGuildBattleTimeBuffAtkPer = value;}}
	public int	guildBattleTimeBuffCnt{get{return m_nGuildBattleTimeBuffCnt;}set{m_nGuildBattleTimeBuffCnt = value;}}
	public ObscuredBool	bStagePowerUp {get{return m_bStagePowerUp;}set{m_bStagePowerUp = value;}}

	/// <summary>
	/// Parallel trap tables: index i of the countdown list, the trap data list, the area object
	/// array and the made-area flags all describe the same trap, so they are filled and cleared
	/// together.
	/// </summary>
	List<float>			m_fTrapTime = new List<float>();
	List<TrapData>		m_TrapData = new List<TrapData>();
	GameObject[]		m_TrapSkillAreaObject;
	bool[]				m_bMakeSkillArea;
	/// <summary>
	/// True when the current stage contains a raid-boss-type monster; it picks the boss UI,
	/// disables round sounds, sends Start to StgBossBattle and ends the stage after one round.
	/// </summary>
	bool				m_bRaidBossStg = false;
	bool				m_bAuto = false;
	/// <summary>
	/// Battle speed 1, 2 or 3, turned into a TimeState by get_TimeState; stored as an ObscuredInt.
	/// </summary>
	ObscuredInt			m_nSpeedUp;
	bool				m_bSkillCameraEffectOff = false;
	/// <summary>
	/// Pending delayed waves of the current round; entries are removed as they spawn, and
	/// check_BattleEnd treats an empty or null list as every wave out.
	/// </summary>
	List<WaveMonData>	m_WaveList;
	BattleRound			m_BattleRound;
	BattleState			m_BattleState;
	BattleResult		m_BattleResult;
	float				m_fRunTime = 0;

	public BattleManager()
	{
	}

	/// <summary>
	/// Created on first access through instance; the class itself reaches its own members through
	/// instance in several places.
	/// </summary>
	static BattleManager m_pBattle = null;
	public static BattleManager instance
	{
		get
		{
			if( m_pBattle == null )
				m_pBattle = new BattleManager();
			return m_pBattle;
		}
	}

	//함정관련
	List<float> trapTime{get{return m_fTrapTime;}}
	/// <summary>
	/// Private accessors for the trap tables; release_Trap and start_TrapData go through these when
	/// clearing and filling.
	/// </summary>
	List<TrapData> trapData{get{return m_TrapData;}}
	GameObject[] trapSkillAreaObj{get{return m_TrapSkillAreaObject;}}
	bool[] bMakeSkillArea {get{return m_bMakeSkillArea;}}


	//160920 자동개편
	void set_EffectState(EffectState _state)	{
		// Every sub-step starts with runTime at zero, so code that counts runTime down must assign
		// it after calling this, as updateWinEffect does.
		effectState	= _state;
		runTime	= 0;
	}
	public BattleState		battleState			{get{ return m_BattleState;}set{ m_BattleState = value;}}
	public bool				isRaidBossBattle	{get{ return m_bRaidBossStg;}}
	/// <summary>
	/// Tapping is off in guild raid and server world boss battles; TouchDownSelectUnit only rotates
	/// the camera on empty ground when this is true.
	/// </summary>
	public bool				isTapEnable			{get{ return battleState != BattleState.GuildRaid && battleState != BattleState.ServerWorldBossBattle; }} //탭하기 사용 가능한지
	public BattleRound		battleRound			{get{ return m_BattleRound;}}
	/// <summary>
	/// True for every state in which units fight; TouchUp, setUITouchSelectHero and
	/// setSurrenderBattle use it to ignore input outside combat.
	/// </summary>
	public bool				isBattleState()		{ return battleState == BattleState.Battle||
			battleState == BattleState.Battle_CTBoss ||
				battleState == BattleState.StgBossBattle ||
				battleState == BattleState.UIBattle || 
				battleState == BattleState.UserBattle || 
				battleState == BattleState.RankBattle15 || 
				battleState == BattleState.ElbaBattle || 
				battleState == BattleState.GuildBattle ||
				battleState == BattleState.GuildRaid || 
				battleState == BattleState.RealRaidBattle ||
				battleState == BattleState.ThreeBattle ||
				battleState == BattleState.ServerWorldBossBattle || 
				battleState == BattleState.ColosseumOfBloodBattle ||
				battleState == BattleState.ChallengeTowerBattle; }
	/// <summary>
	/// True for the states that follow a decided battle, from the waits before a result to each
	/// mode's result screen.
	/// </summary>
	public bool				isBattleResult()	{ 
		switch(battleState){
		case BattleState.WaitResult:
		case BattleState.WinEffect:
		case BattleState.Lose:
		case BattleState.Clear:
		case BattleState.UserBattleResult:
		case BattleState.RealRaidWin:
		case BattleState.RealRaidLose:
		case BattleState.RealRaidResult:
		case BattleState.ThreeBattleResultWait:
		case BattleState.ThreeBattleResult:
		case BattleState.RankBattle15Result:
		case BattleState.ElbaBattleResult:
		case BattleState.GuildBattleResult:
		case BattleState.GuildRaidResult:
		case BattleState.ServerWorldBossBattleResult:
		case BattleState.WaitResult_CTBoss:
		case BattleState.ColosseumOfBloodBattleResult:
		case BattleState.ChallengeTowerBattleResult:

			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Depends on the order of the BattleState enum: every value declared between
	/// WaitThreeBattleLoadCom and ThreeBattleResult counts as PvP, so inserting values in that
	/// range changes this test.
	/// </summary>
	public bool isPvpBattle()	{ return battleState >= BattleState.WaitThreeBattleLoadCom && battleState <= BattleState.ThreeBattleResult; }
	public bool				isUIBattle			{ get{ return battleState == BattleState.UIBattle;}}	//160920 자동전투
	/// <summary>
	/// Returns the tutorial pause flag that TutoPause_Battle sets and TutoResume_Battle clears.
	/// </summary>
	public bool isPauseBattle()	{ return m_bPauseGame; }  //160920 자동전투
	public bool				bAuto				{	get{ return m_bAuto;}		set{ m_bAuto = value;}	}	//160920 자동전투
	/// <summary>
	/// The cast stores the plain int as an ObscuredInt; the getter converts it back.
	/// </summary>
	public int				nSpeedUp			{	get{ return m_nSpeedUp;}		set{ m_nSpeedUp = (ObscuredInt)value;}	}		//x1,x2,x3배속
	/// <summary>
	/// Turning the skill zoom off also puts the battle camera back at its start position at once.
	/// </summary>
	public bool				bSkillCameraEffectOff	{get{ return m_bSkillCameraEffectOff;}	set{ m_bSkillCameraEffectOff = value;
			if(m_bSkillCameraEffectOff)
				CameraManager.instance.initBattleCameraPos();}}	//160920 스킬발동시 줌 옵션: true=off
	public BattleResult		battleResult		{ get{ return m_BattleResult; }}

	//// 인게임 UI 관련
	UI_InfoType get_InGameUIType(BattleState _state){
		// Chooses the in-game UI from the Load state. For LoadUnit and Load_CTBossUnit the answer
		// depends on m_bRaidBossStg, which set_loadBattleUnitAssetID sets just before
		// set_BattleState calls this, so those two calls must stay in that order. States not
		// listed fall back to the ordinary in-game UI.
		switch(_state){
		case BattleState.LoadUnit:
		case BattleState.Load_CTBossUnit:
			if(m_bRaidBossStg){
				return UI_InfoType.InGameBossUI;
			}else{
				return UI_InfoType.InGameUI;
			}
		case BattleState.LoadRankBattle15Unit:		return UI_InfoType.InGameRankBattle15UI;
		case BattleState.LoadServerWorldBossBattleUnit:	return UI_InfoType.InGameServerWorldBossUI;
		case BattleState.LoadUserBattleUnit:		return UI_InfoType.InGamePvpUI;
		case BattleState.LoadColosseumOfBloodBattleUnit:	return UI_InfoType.InGameColosseumUI;
		case BattleState.LoadElbaBattleUnit:		return UI_InfoType.InGameElbaUI;
		case BattleState.LoadGuildBattleUnit:		return UI_InfoType.InGameGuildUI;
		case BattleState.LoadGuildRaidUnit:		return UI_InfoType.InGameRaidUI;
		case BattleState.LoadRealRaidUnit:		return UI_InfoType.InGameRealRaidUI;
		case BattleState.LoadThreeBattleUnit:		return UI_InfoType.InGameThreeBattleUI;
		case BattleState.LoadChallengeTowerBattleUnit:		return UI_InfoType.InGameChallengeTowerUI;
		default:
			return UI_InfoType.InGameUI;
		}
	}

	
	/// <summary>
	/// Central transition: resets the effect sub-step, ends any drag in progress, stores the new
	/// state and then runs its entry work. Several entries call set_BattleState again
	/// (Start_CTBoss, Story through CheckStoryPlay, RankBattle15RoundStart), so the stored state
	/// may already differ when this call returns.
	/// </summary>
	public void set_BattleState(BattleState state)
	{
		// Done first so the timers of the state being entered start from zero.
		set_EffectState(EffectState.Init);

		// TouchUp removes the drag handlers from the input event and restores the time scale;
		// without it a drag could outlive the state it began in.
		if(touchMoveOn)
			TouchUp();

		battleState	= state;
		switch(state){
		case BattleState.WaitRealRaidLoadCom:
			// Tells the socket server this client finished loading the raid; the state then waits
			// for reciveSocketGameStart.
			NetSockets.instance.SendLoadingEnd(NETKIND.RAID_LOADEND);
			break;	
		case BattleState.WaitThreeBattleLoadCom:
			// ThreeBattleManager decides when both sides are loaded; reciveSocketGameStart then
			// moves the state on to ThreeBattle.
			ThreeBattleManager.instance.checkPvpLoadEnd();
			break;	
		case BattleState.LoadRealRaidUnit:
		case BattleState.LoadUnit:
		case BattleState.LoadUserBattleUnit:
		case BattleState.LoadElbaBattleUnit:
		case BattleState.LoadRankBattle15Unit:
		case BattleState.LoadGuildBattleUnit:
		case BattleState.LoadGuildRaidUnit:
		case BattleState.LoadThreeBattleUnit:
		case BattleState.LoadServerWorldBossBattleUnit:
		case BattleState.Load_CTBossUnit:
		case BattleState.LoadColosseumOfBloodBattleUnit:
		case BattleState.LoadChallengeTowerBattleUnit:
			
			// Memory is collected before the new battle's assets are pooled.
			Main.instance.memoryGC();
			
			// Registers and starts loading the assets; update_LoadUnit waits for
			// UnitPoolManager.loadComplete before leaving the Load state.
			set_loadBattleUnitAssetID();
			set_Battle(get_InGameUIType(state));
			EffectManager.instance.load_InGameEffect();
			break;
		case BattleState.InitRealRaidBattle:
			// The raid is built in one call and the loading screen hidden, and update_RealRaidInit
			// waits for the camera animation.
			init_RealRaid();
			UIManager.instance.showLoading(false);
			break;
		case BattleState.InitBattle:
		case BattleState.InitGuildRaid:
		case BattleState.Init_CTBoss:
			// PvE inits keep the loading screen; the per-frame update waits for loadingLock before
			// entering the Move state.
			Init_Battle();
			break;
		case BattleState.InitUserBattle:
		case BattleState.InitRankBattle15:
		case BattleState.InitElbaBattle:
		case BattleState.InitGuildBattle:
		case BattleState.InitThreeBattle:
		case BattleState.InitServerWorldBossBattle:
		case BattleState.InitColosseumOfBloodBattle:
		case BattleState.initChallengeTowerBattle:
			// PvP-style inits build both teams inside Init_Battle, so the loading screen can close
			// at once.
			Init_Battle();
			UIManager.instance.showLoading(false);
			break;
		case BattleState.MoveBattle:
		case BattleState.MoveRaidBattle:
		case BattleState.MoveServerWorldBossBattle:
		case BattleState.Move_CTBoss:
			// Raid boss stages skip the stage start and in-progress sounds; the start jingle only
			// plays in the first round.
			if(!isRaidBossBattle){
				if(battleRound == BattleRound.Round1)
					SoundManager.instance.playFxSound(SoundIndex.StgStart1);
				SoundManager.instance.playFxSound(SoundIndex.In_ing,true);
			}
			UIManager.instance.showLoading(false);
			UIManager.instance.m_pGameUI.set_ActiveNextBtn(false);
			CastleManager.instance.blockObjOn(false);
			// The camera runs from the first round's start (a boss's entrance needs it).
			if(battleState == BattleState.MoveBattle && battleRound == BattleRound.Round1)
				CameraManager.instance.start_Battle(battleRound, false);
			// Monsters for the round are made before UnitManager initialises the round, so the
			// round's units exist when it runs.
			makeMonster(m_BattleRound);
			UnitManager.instance.init_BattleRound(m_BattleRound);
			CastleManager.instance.playGameCameraAni(m_BattleRound);

			// Time limit by mode: the server world boss time, the raid time for MoveRaidBattle,
			// and the normal battle time for MoveBattle and Move_CTBoss.
			if(battleState == BattleState.MoveServerWorldBossBattle){
				roundPlayTime = DefineClass.MAX_SERVER_WORLD_BOSS_BATTLETIME;
			}else{
				roundPlayTime = battleState == BattleState.MoveRaidBattle ?  DefineClass.MAX_RaidBATTLETIME : DefineClass.MAX_BATTLETIME;
			}


			UIManager.instance.m_pGameUI.remove_RoundMon(battleRound);

			// A raid boss gets its own camera transform if its prefab carries RaidBossData, and is
			// put into SPAWN so its entrance plays; other stages just ease the orbit camera back
			// to its origin over the given time.
			if(m_bRaidBossStg && m_pRaidBossCon != null){
			
				RaidBossData _data = m_pRaidBossCon.get_Obj().GetComponentInChildren<RaidBossData>();
				
				if(_data != null){
					CameraManager.instance.initBattle(_data.CameraTrans);
				}
				
				m_pRaidBossCon.set_AIState(AIState.SPAWN);
				
			}else{
				
				CameraManager.instance.m_pTouchObit.set_MoveOriPos(2f);
			}

			// Refreshes the boss icon when a boss info UI has been registered through
			// set_InGameBossInfoUI.
			instance.reset_CtBossGameUI();

			//이동 시간 조정을 위해 추가.
			moveBattleRestTime = 10;
			
			break;
		case BattleState.Story:
			CheckStoryPlay();
			break;
		case BattleState.Cartoon:
		case BattleState.Cartoon_CTBoss:
			set_Cartoon();
			break;
		case BattleState.Start:
			start_Battle();
			break;
		case BattleState.Start_CTBoss:
			start_Battle();
			// The Start_CTBoss per-frame case is empty because entry moves straight on to
			// Battle_CTBoss here.
			set_BattleState(BattleState.Battle_CTBoss);
			break;

		// No entry work; the real raid goes from InitRealRaidBattle straight to RealRaidBattle.
		case BattleState.StartRealRaidBattle:

			break;
		case BattleState.Battle:
		case BattleState.StgBossBattle:
		case BattleState.UserBattle:
		case BattleState.RankBattle15:
		case BattleState.ElbaBattle:
		case BattleState.GuildBattle:
		case BattleState.GuildRaid:
		case BattleState.RealRaidBattle:
		case BattleState.ThreeBattle:
		case BattleState.ServerWorldBossBattle:
		case BattleState.Battle_CTBoss:
		case BattleState.ColosseumOfBloodBattle:
		case BattleState.ChallengeTowerBattle:
			CastleManager.instance.blockObjOn(true);
			m_fFirstSkWaitTime = 0;
			// The first-skill wait lasts one second only when checkFirstSkill reports one.
			if(UnitManager.instance.checkFirstSkill())	m_fFirstSkWaitTime = 1;
			// These modes stamp the battle start on the wall clock; updateBattle derives the three
			// battle and real raid remaining time from it, and the first three battle
			// reinforcement time is set from it too.
			if(state == BattleState.ThreeBattle || state == BattleState.GuildBattle || state == BattleState.UserBattle
				|| state == BattleState.RealRaidBattle || state == BattleState.ColosseumOfBloodBattle ||  state == BattleState.ChallengeTowerBattle){
				ThreeBattleManager.instance.BattleStartTime = TimeManager.instance.Now;
				m_ThreeMakeUnitTime = TimeManager.instance.Now.AddSeconds(DefineClass.NEXT_ThreeBattleUnitTime);
				Object _countUI = Object.Instantiate(Resources.Load("UI_RH/InGameUI/CountUI"));
			}else if(state == BattleState.RankBattle15){
				ThreeBattleManager.instance.BattleStartTime = TimeManager.instance.Now;
				GameObject _rankBattleCountUI = Object.Instantiate(Resources.Load("UI_RH/InGameUI/RankBattle15CountUI")) as GameObject;
				RankBattle15CountUI _countUI = _rankBattleCountUI.GetComponent<RankBattle15CountUI>();
				// The count UI gets a one-based round number, so the first round shows 1.
				_countUI.m_nRound = (int)rankBattle15Round + 1;
			}
			break;
		case BattleState.WaitResult:
			set_WaitResult();
			break;
		case BattleState.WaitResult_CTBoss:
			set_WaitResultCTBoss();
			break;
		case BattleState.BossEffect:
			startBossEffect();
			break;
		case BattleState.WinEffect:
			// The victory sequence starts with skills cleared, the camera released and every
			// monster and summon killed, so only heroes remain while updateWinEffect runs.
			SkillManager.instance.remove_SkillList();
			CameraManager.instance.finish_Round();

			CameraManager.instance.cancleFocusing();
			UnitManager.instance.set_TeamAllDie(TeamType.Monster);
			UnitManager.instance.set_SummonAllDie();
			break;
		case BattleState.Clear:
			set_BattleClear();
			break;
		case BattleState.NextMoveWait_CTBoss:
			// Same cleanup as WinEffect, plus every no-touch monster is turned back to its default
			// rotation and killed; updateNextMoveWaitCtBoss then waits until all of them are
			// tombstones.
			SkillManager.instance.remove_SkillList();
			CastleManager.instance.blockObjOn(false);
			CameraManager.instance.finish_Round();
			CameraManager.instance.cancleFocusing();
			UnitManager.instance.set_TeamAllDie(TeamType.Monster);
			UnitManager.instance.set_SummonAllDie();

			for (int i = 0; i < UnitManager.instance.noTouchMonList.Count; i++) {
				UnitManager.instance.noTouchMonList[i].get_Obj().transform.localRotation = Quaternion.identity;
			}

			UnitManager.instance.set_NoTouchMonDie();
			break;
		case BattleState.NextMoveWait:
			// Round cleanup before the next wave; the per-frame update enters MoveBattle once the
			// camera stops focusing.
			SkillManager.instance.remove_SkillList();
			CastleManager.instance.blockObjOn(false);
			CameraManager.instance.finish_Round();
			CameraManager.instance.cancleFocusing();
			break;
		case BattleState.ReleaseBattle:
			
			releaseBattle( );
			
			break;
		case BattleState.UserBattleResult:
			// Ends a rank battle with the result that set_Win or set_Lose stored.
			RankBattleManager.instance.endRankBattle(battleResult == BattleResult.Win);
			break;
		case BattleState.RankBattle15RoundStart:
			set_RankBattle15NextRound();
			break;
		case BattleState.RankBattle15RoundEnd:
			set_RankBattleRoundEnd();
			break;
		case BattleState.RankBattle15Result:
			// Passes the per-round wins that set_RankBattleRoundEnd recorded.
			RankBattle15Manager.instance.endRankBattle15(RankBattle15Manager.instance.bRoundResult);
			break;
		case BattleState.GuildBattleResult:
			// The sub-step is already Init from the top of this method; updateGuildBattleResult
			// waits one second from here and then sends the result.
			set_EffectState(EffectState.Init);
			break;
		case BattleState.ElbaBattleResult:
			set_ElbaBattleResult();
			break;
		case BattleState.GuildRaidResult:
			set_GuildRaidResult();
			break;
		case BattleState.ServerWorldBossBattleResult:
			set_ServerWorldBossResult();
			break;
		case BattleState.ColosseumOfBloodBattleResult:
			ColosseumOfBloodManager.instance.EndBattle(battleResult == BattleResult.Win);
			break;
		case BattleState.ChallengeTowerBattleResult:
			ChallengeTowerManager.instance.EndBattle(battleResult == BattleResult.Win);
			break;
		case BattleState.RealRaidWin:
			set_RealRaidWin();
			break;
		case BattleState.RealRaidLose:
			set_RealRaidLose();
			break;
		case BattleState.ThreeBattleResult:
			UIManager.instance.addUIMenu(UI_InfoType.RealPvPResult,null);
			break;
		}
	}
	
	/// <summary>
	/// Moves the rank battle to its next round: the round index goes up first because make_HeroTeam
	/// and makeRankBattle15Enemy read their parties by that index, then every unit of both sides is
	/// destroyed, both teams are rebuilt, the result, timer and UI are reset and the battle state
	/// is entered again.
	/// </summary>
	void set_RankBattle15NextRound(){
		rankBattle15Round = (RankBattle15Round)((int)rankBattle15Round + 1);

		Object	_endObj	= Resources.Load("Effect/Etc/GuildBattleChange");

		// Walking backwards keeps RemoveAt from shifting entries that have not been visited yet;
		// only live units get the change effect, but every entry is destroyed.
		for(int i = UnitManager.instance.heroUnitList.Count - 1; i>= 0; --i){
			if(UnitManager.instance.heroUnitList[i] != null && UnitManager.instance.heroUnitList[i].check_UnitLive()){
				Object.Instantiate(_endObj, UnitManager.instance.heroUnitList[i].get_transform.position, Quaternion.identity);
			}
			UnitManager.instance.heroUnitList[i].destroy_Unit();
			UnitManager.instance.heroUnitList.RemoveAt(i);
		}
		for(int i = UnitManager.instance.monUnitList.Count - 1; i>= 0; --i){
			if(UnitManager.instance.monUnitList[i] != null && UnitManager.instance.monUnitList[i].check_UnitLive()){
				Object.Instantiate(_endObj, UnitManager.instance.monUnitList[i].get_transform.position, Quaternion.identity);
			}
			UnitManager.instance.monUnitList[i].destroy_Unit();
			UnitManager.instance.monUnitList.RemoveAt(i);
		}
		
		// In the RankBattle15RoundStart state, make_HeroTeam rebuilds GameData.battlePartyList
		// from this round's own party.
		make_HeroTeam(BattleRound.Start);
		makeRankBattle15Enemy();
		set_BattleResult(BattleResult.None);
		
		roundPlayTime = DefineClass.MAX_RANKBATTLE15TIME;
		
		UIManager.instance.m_pGameUI.reset_RankBattle15();
		UIManager.instance.m_pGameUI.init_InGameUI();
		UIManager.instance.m_pGameUI.set_RoundStart();
		// Start
		SoundManager.instance.PlayBgm(SoundIndex.BGM_PVP);
		// Re-entering RankBattle15 stamps a new start time and shows the round count UI again.
		set_BattleState( BattleState.RankBattle15);
	}

	/// <summary>
	/// On a win the end-of-round story and all dropped items are collected; either way runTime is
	/// set to one second, which updateWaitResultCTBoss counts down before choosing the next state.
	/// </summary>
	void set_WaitResultCTBoss(){
		if(battleResult == BattleResult.Win){

			//Cartoon 이 존재한다.
			EndCheckStoryPlay();
			InGameItemManager.instance.get_AllItem();
			
			runTime = 1f;

		}else{

			runTime = 1f;
		}
	}

	/// <summary>
	/// Same one-second wait as the boss variant; on a win the round's end story is checked and
	/// every dropped item is collected first.
	/// </summary>
	void set_WaitResult()	{
		if( battleResult == BattleResult.Win )	{
			EndCheckStoryPlay();
			InGameItemManager.instance.get_AllItem();
			runTime	= 1f;
		}
		else{
			runTime	= 1f;
		}
	}
	/// <summary>
	/// Records the cleared stage. The star count comes from get_BattleStarNum unless a non-zero
	/// test value overrides it; first clear is judged before anything is stored, and the stored
	/// count only rises: stored 2 and earned 3 gives 3, stored 3 and earned 1 keeps 3.
	/// </summary>
	void set_BattleClear()	{
		GameData.StageStarNum = get_BattleStarNum();
		if(GameData.TestStarNum != 0){
			GameData.StageStarNum = GameData.TestStarNum;
		}
		if( UserMain.instance.get_StageStarNum( GameData.SelectStage.stageIndex ) <= 0 )
			GameData.bFirstClear = true;
		if( UserMain.instance.get_StageStarNum( GameData.SelectStage.stageIndex ) < GameData.StageStarNum )
			UserMain.instance.set_StageStarNum( GameData.SelectStage.stageIndex, GameData.StageStarNum );
		
		// Marked cleared whatever the star count, then the end of a successful dungeon is
		// reported.
		UserMain.instance.set_StageClear( GameData.SelectStage.dungeonType, GameData.SelectStage.stageIndex );
		

		ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.Sucess);
	}
	

	/// <summary>
	/// Resets tap data, opens the game UI of the chosen type and points the camera at the map's
	/// start transform.
	/// </summary>
	void set_Battle(UI_InfoType _type){
		//탭스킬 초기화
		TapManager.instance.initStageTapData();
		UIManager.instance.newUIMenu( UI_Type.GameUI , _type) ;

		
		if ( battleState == BattleState.LoadChallengeTowerBattleUnit){
			CameraManager.instance.initBattle( CastleManager.instance.MapCameraTrans( 1 ));		// 시작위치 1로 고정
		}else{
			// Every mode except the challenge tower uses the map camera index held in GameData.
			CameraManager.instance.initBattle( CastleManager.instance.MapCameraTrans( GameData.MapCameraTransNo ));
		}
	}


	/// <summary>
	/// Resets the pool's asset list, registers the assetID of every unit the coming battle can
	/// spawn, then starts the load that update_LoadUnit polls. It also decides m_bRaidBossStg for
	/// world boss and stage battles, which get_InGameUIType reads right after.
	/// </summary>
	void set_loadBattleUnitAssetID(){
		UnitPoolManager.instance.init_UnitAsset();

		if(battleState == BattleState.LoadRealRaidUnit){
			// Null raid members or members without unit data are skipped; the boss's own asset is
			// added after the loop.
			for(int i =0; i < raidUserArr.Length; ++i){
				if(raidUserArr[i] != null){
					UnitData _data = raidUserArr[i].unit;
					if(_data == null )	continue;
					UnitPoolManager.instance.makePool( _data.assetID );
				}
				
			}
			UnitPoolManager.instance.makePool(TableDataManager.instance.get_UnitTable(RaidManager.instance.BossTableID).assetID );
			
		}else if(battleState == BattleState.LoadRankBattle15Unit){
			// Both sides' assets are pooled for all of their parties, so later rounds need no new
			// loading.
			for(int i = 0; i < RankBattle15Manager.instance.myRankData.partyDataList.Count; ++i){
				for(int j = 0; j <RankBattle15Manager.instance.myRankData.partyDataList[i].unitLIst.Count; ++j){
					UnitPoolManager.instance.makePool(RankBattle15Manager.instance.myRankData.partyDataList[i].unitLIst[j].assetID);
				}
			}
			for(int i = 0; i < RankBattle15Manager.instance.battleEnemyUser.partyDataList.Count; ++i){
				for(int j = 0; j <RankBattle15Manager.instance.battleEnemyUser.partyDataList[i].unitLIst.Count; ++j){
					UnitPoolManager.instance.makePool(RankBattle15Manager.instance.battleEnemyUser.partyDataList[i].unitLIst[j].assetID);
				}
			}
		}else if(battleState == BattleState.LoadServerWorldBossBattleUnit){
			// 대상들 로드, 서버 몬스터 로드도 함께 한다.
			
			for(int i = 0; i < GameData.battlePartyList.Count; ++i ){
				UnitData  _unit = UserMain.instance.get_UnitData(GameData.battlePartyList[i]);
				UnitPoolManager.instance.makePool(_unit.assetID);
			}
			UnitPoolManager.instance.makePool(TableDataManager.instance.get_UnitTable(ServerWorldBossManager.instance.MonIndex).assetID );
			// The server world boss counts as a raid boss stage only when its table group is
			// ServerWorldBoss.
			if(TableDataManager.instance.get_UnitTable(ServerWorldBossManager.instance.MonIndex).monGroupType == MonGroupType.ServerWorldBoss){
				m_bRaidBossStg = true;
			}
		}else if(battleState == BattleState.LoadThreeBattleUnit){
			
			// The three battle uses the saved party for DungeonType.Three slot 0 and stores it as
			// the battle party.
			GameData.battlePartyList = UserMain.instance.get_PartyInfo( DungeonType.Three, 0 );
			for(int i = 0; i < GameData.battlePartyList.Count; ++i ){
				UnitData  _unit = UserMain.instance.get_UnitData(GameData.battlePartyList[i]);
				UnitPoolManager.instance.makePool(_unit.assetID);
			}
			for(int i = 0; i < ThreeBattleManager.instance.battleEnemyUser.unitList.Count; ++i ){
				
				UnitData  _unit = ThreeBattleManager.instance.battleEnemyUser.unitList[i];
				if(_unit == null)	continue;
				UnitPoolManager.instance.makePool(_unit.assetID);
			}
			
			//tower
			for(int i = 0; i < ThreeBattleManager.instance.myTowerList.Count; ++i){
				if(ThreeBattleManager.instance.myTowerList[i] != null )
					UnitPoolManager.instance.makePool(ThreeBattleManager.instance.myTowerList[i].assetID );
			}
			// The enemy's first tower's first skill decides extra assets: that skill's value at
			// (0, 1) names a unit table entry, and its assetID and the following assetID are both
			// pooled.
			int _skillTableId = 0;
			for(int i = 0; i < ThreeBattleManager.instance.enemyTowerList.Count; ++i){
				if(ThreeBattleManager.instance.enemyTowerList[i] != null ){
					UnitPoolManager.instance.makePool(ThreeBattleManager.instance.enemyTowerList[i].assetID );
					if(i == 0){
						_skillTableId = ThreeBattleManager.instance.enemyTowerList[0].unitTableData.aSkill[0];
					}
				}
			}
			if(_skillTableId > 0){ // 타워 스킬 토템, 코메트 로드.
				int _towerIndex = (int)TableDataManager.instance.get_SkillTableData (_skillTableId).get_SkillValue (0, 1);
				int _commetAssetIDStart = TableDataManager.instance.get_UnitTable (_towerIndex).assetID;
				UnitPoolManager.instance.makePool(_commetAssetIDStart);
				UnitPoolManager.instance.makePool(_commetAssetIDStart+1);
			}
			
		}else{
			// The flag is cleared here and raised again below only if a wave contains a
			// raid-boss-type monster.
			m_bRaidBossStg = false;
			// Guild battles pool from the guild unit lists further down instead of the battle
			// party.
			if(battleState != BattleState.LoadGuildBattleUnit){
				for(int i = 0; i < GameData.battlePartyList.Count; ++i ){
					// Empty party slots hold 0 and are skipped, as are IDs with no unit data.
					if(GameData.battlePartyList[i] == 0 )	continue;
					UnitData _data  = UserMain.instance.get_UnitData(GameData.battlePartyList[i]);
					if(_data == null)	continue;
					
					UnitPoolManager.instance.makePool(_data.assetID);
				}
			}
			
			switch( battleState)	{
			case BattleState.LoadUnit:
			case BattleState.LoadGuildRaidUnit:
			case BattleState.Load_CTBossUnit:
				 //어셋검색해서 로드
				if(GameData.SelectStage.dungeonType == DungeonType.Daily){
					for(int i = 0; i < StageManager.instance.waveTimeList.Count; ++i){
						UnitPoolManager.instance.makePool(TableDataManager.instance.get_UnitTable(StageManager.instance.waveTimeList[i].tableID).assetID); 
					}
					
				}else{
					
					List<WaveMonData>	_list = null;
					for( BattleRound i = BattleRound.Round1; i < BattleRound.Finish; ++i )					
					{
						_list = StageManager.instance.get_WaveList(i);
						
						for(int j = 0; j < _list.Count; ++j){
							UnitPoolManager.instance.makePool(TableDataManager.instance.get_UnitTable(_list[j].tableID).assetID);
							
							//보스레이드 체크
							if(UtilMain.Check_RaidBossType(TableDataManager.instance.get_UnitTable(_list[j].tableID).monGroupType)){
								
								m_bRaidBossStg = true;
							}
						}
					}
					
				}
				break;
			case BattleState.LoadUserBattleUnit:
				for( int i = 0; i < RankBattleManager.instance.battleEnemyUser.unitList.Count; ++i ){
					UnitData	_unit = RankBattleManager.instance.battleEnemyUser.unitList[i];
					if(_unit == null)	continue;
					UnitPoolManager.instance.makePool(_unit.assetID);
				}
				break;
			case BattleState.LoadElbaBattleUnit:
				ElbaMonsterData _elbaData = (ElbaMonsterData)ElbaManager.instance.selectElbaData;
				
				for( int i = 0; i < _elbaData.monsterDataList.Count; ++i ){
					UnitPoolManager.instance.makePool(_elbaData.monsterDataList[i].assetID);
				}
				break;
			case BattleState.LoadGuildBattleUnit:
				List<GuildUnitData> _guildUnitList = GuildManager.instance.myGuildUnitList;
				for(int i = 0; i < _guildUnitList.Count; ++i ){
					if(_guildUnitList[i].unitData != null){
						UnitPoolManager.instance.makePool(_guildUnitList[i].unitData.assetID);
					}
				}
				_guildUnitList = GuildManager.instance.enemyGuildUnitList;
				for(int i = 0; i < _guildUnitList.Count; ++i ){
					if(_guildUnitList[i].unitData != null){
						UnitPoolManager.instance.makePool(_guildUnitList[i].unitData.assetID);
					}
				}
				break;
			case BattleState.LoadColosseumOfBloodBattleUnit:
				// The colosseum rival list is read at exactly 15 slots, skipping empty ones.
				for( int i = 0; i < 15; ++i ){
					if(ColosseumOfBloodManager.instance.RivalData.unitList[i] != null){
						UnitData _data = ColosseumOfBloodManager.instance.RivalData.unitList[i];
						if(_data == null)	continue;
						UnitPoolManager.instance.makePool(_data.assetID);
					}
				}
				break;
			case BattleState.LoadChallengeTowerBattleUnit:
				List<ChallengeTowerWaveData> _cList = ChallengeTowerManager.instance.GetSelectWaveData();
				for(int i = 0; i < _cList.Count; ++i){
					UnitPoolManager.instance.makePool(TableDataManager.instance.get_UnitTable(_cList[i].MonIndex).assetID); 
				}
				break;
			}
		}	
		// Starts loading everything registered above; completion is reported through loadComplete.
		UnitPoolManager.instance.loadUnitAsset();
	}


	/// <summary>
	/// Polled every frame by the Load states; moves on only when the pool has finished and no UI
	/// holds the loading lock.
	/// </summary>
	void update_LoadUnit(BattleState _nextSta)	{
		if(UnitPoolManager.instance.loadComplete && !UIManager.instance.loadingLock)
			set_BattleState( _nextSta );
	}




	//송수신 함수 =====================================================


	void set_GuildBattleResult()
	{
		// Sends the guild battle end with the kill count and the identity of one random member of
		// the battle party; Random.Range with ints excludes the upper bound, so the index lies in
		// 0 to Count-1.
		int killCount= m_nGuildBattleKillCount;
		// 보상 획득 코드.
		int _randUnit = Random.Range(0,GameData.battlePartyList.Count);
		NetManager.instance.Send_BldAlcFightEnd(
			GuildManager.instance.enemyGuildData.ptnNum,
			GuildManager.instance.enemyGuildData.guildIndex,
			killCount,
			UserMain.instance.get_UnitData(GameData.battlePartyList[_randUnit]).unitTableID,
			UserMain.instance.get_UnitData(GameData.battlePartyList[_randUnit]).get_CheckData(),
			receive_BldAlcFightEnd,
			receive_BldResultCode);
	}


	/// <summary>
	/// Result-code callback: the battle is released and the main state goes to EndGame.
	/// </summary>
	void receive_BldResultCode(Dictionary<string, object> _data){
		instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}

	void receive_BldAlcFightEnd(Dictionary<string, object> _data)
	{
		// The coins gained are the server total minus the local total, so they must be taken
		// before updateSeverPoint overwrites the local value: local 100 and server 130 give 30.
		long   blackCoin= JsonDecode.toLong( JsonKey.BlkCo, _data);
		GuildManager.instance.getBlackCoin = (int)(blackCoin - UserMain.instance.playerPoint( MoneyType.BlkCo ));
		UserMain.instance.updateSeverPoint( MoneyType.BlkCo, blackCoin  );

		GuildManager.instance.getGuildPoint= JsonDecode.toInt(JsonKey.GetGudP,_data );

		int myGuildPoint = JsonDecode.toInt(JsonKey.totGudP,_data );
		GuildManager.instance.myGuildData.update_GuildPoint(myGuildPoint);

		// The result UI opens only after the guild points are stored, so it reads the new values.
		UIManager.instance.addUIMenu(UI_InfoType.Result_GuildBattle, null);
	}

	

	
	/// <summary>
	/// Opens the boss raid result screen.
	/// </summary>
	void set_GuildRaidResult(){
		UIManager.instance.addUIMenu(UI_InfoType.Result_BossRaid, null);
	}

	/// <summary>
	/// Opens the server world boss result screen.
	/// </summary>
	void set_ServerWorldBossResult(){
		UIManager.instance.addUIMenu(UI_InfoType.Result_ServerWorldBoss, null);
	}

	/// <summary>
	/// Records a finished rank battle round: the timer for the result effect is reset, the UI and
	/// bRoundResult get the outcome at this round's index, and the win or loss effect is created
	/// under the game UI.
	/// </summary>
	void set_RankBattleRoundEnd(){
		m_fRankBattle15ResultRunTime = 0f;
		UIManager.instance.m_pGameUI.set_RoundResult(rankBattle15Round, battleResult == BattleResult.Win);
		RankBattle15Manager.instance.bRoundResult[(int)rankBattle15Round] = battleResult == BattleResult.Win? true : false;
		GameObject _resultEffect = Object.Instantiate(Resources.Load("UI_RH/ResultUI/RankBattle15ResultEffect")) as GameObject;
		_resultEffect.transform.parent = UIManager.instance.m_pGameUI.transform;
		_resultEffect.transform.localPosition = new Vector3(0,0,-20);
		m_ResultObj = _resultEffect.GetComponent<RankBattle15ResultEffect>();
		m_ResultObj.set_Result(battleResult == BattleResult.Win);
	}
	/// <summary>
	/// Builds the Elba report the server and ElbaManager keep between fights. Each unit entry is
	/// the skill cooldown progress scaled to 10000, six zeros, HP scaled to 10000 and, for heroes,
	/// the table ID: a gauge of 0.25 gives 7500 and 300 of 1200 HP gives 2500.
	/// </summary>
	void set_ElbaBattleResult(){
		int _elbaIndex				= ElbaManager.instance.selectElbaData.elbaStageIndex;
		bool _uiSurvey				= battleResult == BattleResult.Win ? true : false;
		List<object> _survivorsList = new List<object>();
		
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
			if(UnitManager.instance.heroUnitList[i] != null){
				List<object> _unitData = new List<object>();
				// Only player-owned heroes are reported; summons and other owners are skipped.
				if(UnitManager.instance.heroUnitList[i].unitOwnerType != UNIT_OWNER.Player)	continue;
				int _skillCool			= (int)((1f - UnitManager.instance.heroUnitList[i].get_SkillCoolTimeGaugeValue()) * 10000);
				_unitData.Add(_skillCool);
				for(int j = 1; j < 7; ++j){
					_unitData.Add(0);
				}
				float _maxHp		= UnitManager.instance.heroUnitList[i].get_UnitData(StatType.MaxHp);
				float _hp		= UnitManager.instance.heroUnitList[i].get_UnitData(StatType.Hp);
				// A battle lost on time reports each hero's HP as zero.
				_hp					= m_bTimeOver ? 0 : _hp;
				int	_hpPer			= (int)((_hp / _maxHp) * 10000);
				_unitData.Add(_hpPer);
				int heroTableID = UnitManager.instance.heroUnitList[i].get_UnitTable().tableID;
				_unitData.Add(heroTableID);
				_survivorsList.Add(_unitData);
				
				ElbaManager.instance.get_HeroElbaUnitData(heroTableID).refresh_ElbaUnitData(_unitData);
			}
		}
		List<object> _monsterList	= new List<object>();
		ElbaMonsterData _monsterData = (ElbaMonsterData)ElbaManager.instance.selectElbaData;
		for(int i = 0; i < _monsterData.monsterDataList.Count; ++i){
			int _unitTableID = _monsterData.monsterDataList[i].unitTableID;
			List<object>_unitData = new List<object>();
			bool bFind = false;
			// The first live monster unit with the same table ID supplies the figures; one with no
			// match gets seven zeros and a zero HP, the same eight fields a found entry has.
			for(int j = 0; j < UnitManager.instance.monUnitList.Count; ++j){
				if(UnitManager.instance.monUnitList[j] != null && UnitManager.instance.monUnitList[j].get_UnitTable().tableID == _unitTableID){
					ComponentController _unit	= UnitManager.instance.monUnitList[j];
					int _skillCool				= (int)((1f - _unit.get_SkillCoolTimeGaugeValue()) * 10000);
					_unitData.Add(_skillCool);
					for(int k = 1; k < 7; ++k){
						_unitData.Add(0);
					}
					float _maxHp				= _unit.get_UnitData(StatType.MaxHp);
					float _hp					= _unit.get_UnitData(StatType.Hp);
					int	_hpPer					= (int)((_hp / _maxHp) * 10000);
					_unitData.Add(_hpPer);
					bFind	= true;
					break;
				}
			}
			if(!bFind){
				for(int j =0; j  < 7; ++j){
					_unitData.Add(0);
				}
				_unitData.Add(0);
			}
			_monsterList.Add(_unitData);
			
			if(_uiSurvey){	// 승리일 경우 몬스터는 무조건 체력 0.
				// On a win every monster is stored with HP zero; on a loss the measured entry is
				// stored.
				ElbaManager.instance.get_MonElbaUnitData(i).refresh_ElbaUnitData(1, 0);
			}else{
				ElbaManager.instance.get_MonElbaUnitData(i).refresh_ElbaUnitData(_unitData);
			}
			
		}
		// Only a win sends the identity of a random battle party member along with the lists.
		if(_uiSurvey){
			int randSeed			= Random.Range(0,GameData.battlePartyList.Count);
			NetManager.instance.Send_ElbaEnd(_elbaIndex,_uiSurvey,_survivorsList,_monsterList,
			                                 UserMain.instance.get_UnitData( GameData.battlePartyList[randSeed] ).unitTableID,
			                                 UserMain.instance.get_UnitData( GameData.battlePartyList[randSeed] ).get_CheckData(),
			                                 Receive_ElbaEnd);
		}else{
			NetManager.instance.Send_ElbaEnd(_elbaIndex,_uiSurvey,_survivorsList,_monsterList,Receive_ElbaEnd);
		}
	}
	/// <summary>
	/// Stores the updated Elba data from the reply before the success or failure screen opens.
	/// </summary>
	void Receive_ElbaEnd(Dictionary<string, object> _data){
		ElbaManager.instance.Receive_ElbaList(_data);
		UIManager.instance.addUIMenu((battleResult == BattleResult.Win ? UI_InfoType.ElbaSuccess : UI_InfoType.ElbaFailure), null);
	}

	/// <summary>
	/// Only stores the value; set_Win and set_Lose call this before changing state, and start code
	/// resets it to None.
	/// </summary>
	public void set_BattleResult( BattleResult result )
	{
		m_BattleResult	= result;
	}

	/// <summary>
	/// Called every frame. The touch timer always advances; a tapped monster loses its target arrow
	/// after 0.8 seconds. The switch then runs the current state's per-frame work, which is where
	/// every automatic state change happens.
	/// </summary>
	public void Update_BattleManager()
	{
		touchDownTime += Time.deltaTime;

		if(touchTapMonster != null){
			if(touchDownTime > 0.8f){
				touchTapMonster = null;
				EffectManager.instance.set_TargetArrow(touchTapMonster);
			}
		}
		// In-game items are updated in every state.
		InGameItemManager.instance.Update();
		switch( battleState )
		{
		case BattleState.LoadRealRaidUnit:			update_LoadUnit( BattleState.WaitRealRaidLoadCom);	break;			
		case BattleState.LoadUnit:					update_LoadUnit( BattleState.InitBattle );	break;			
		case BattleState.Load_CTBossUnit:					update_LoadUnit( BattleState.Init_CTBoss );	break;			
		case BattleState.LoadUserBattleUnit:		update_LoadUnit( BattleState.InitUserBattle );	break;			
		case BattleState.LoadRankBattle15Unit:		update_LoadUnit( BattleState.InitRankBattle15 );	break;			
		case BattleState.LoadElbaBattleUnit:		update_LoadUnit( BattleState.InitElbaBattle );	break;			
		case BattleState.LoadGuildBattleUnit:		update_LoadUnit( BattleState.InitGuildBattle );	break;			
		case BattleState.LoadGuildRaidUnit:			update_LoadUnit( BattleState.InitGuildRaid );	break;			
		case BattleState.LoadServerWorldBossBattleUnit:			update_LoadUnit( BattleState.InitServerWorldBossBattle );	break;
		case BattleState.LoadColosseumOfBloodBattleUnit:		update_LoadUnit( BattleState.InitColosseumOfBloodBattle );	break;	
		case BattleState.LoadChallengeTowerBattleUnit:		update_LoadUnit( BattleState.initChallengeTowerBattle );	break;	
		case BattleState.InitRealRaidBattle: 	update_RealRaidInit();				break;
		case BattleState.LoadThreeBattleUnit: 		update_LoadUnit( BattleState.InitThreeBattle );			break;
		case BattleState.InitBattle:
		case BattleState.InitGuildRaid:
			if(!UIManager.instance.loadingLock){
				// The shared InitBattle/InitGuildRaid case picks the Move state from which of the
				// two was entered.
				set_BattleState( battleState == BattleState.InitBattle ? BattleState.MoveBattle : BattleState.MoveRaidBattle );
			}
			break;
		case BattleState.Init_CTBoss:
			if(!UIManager.instance.loadingLock){
				set_BattleState(BattleState.Move_CTBoss);
			}
			break;

		case BattleState.InitServerWorldBossBattle:
			if(!UIManager.instance.loadingLock){
				set_BattleState(BattleState.MoveServerWorldBossBattle);
			}
			break;
		// The guild battle intro runs its own sub-steps before entering GuildBattle.
		case BattleState.InitGuildBattle:			update_GuildBattleInitWiat();						break;	
		case BattleState.InitUserBattle:			update_UserElbaBattleWait(BattleState.UserBattle);					break;
		case BattleState.InitRankBattle15:			update_UserElbaBattleWait(BattleState.RankBattle15);					break;
		case BattleState.InitElbaBattle:			update_UserElbaBattleWait(BattleState.ElbaBattle);					break;
		// A three battle goes on to WaitThreeBattleLoadCom, whose entry asks ThreeBattleManager to
		// check that both sides have loaded.
		case BattleState.InitThreeBattle:			update_UserElbaBattleWait(BattleState.WaitThreeBattleLoadCom);					break;
		case BattleState.InitColosseumOfBloodBattle:			update_UserElbaBattleWait(BattleState.ColosseumOfBloodBattle);					break;
		case BattleState.initChallengeTowerBattle:	update_UserElbaBattleWait(BattleState.ChallengeTowerBattle);					break;


		case BattleState.MoveBattle:
		case BattleState.MoveRaidBattle:
		case BattleState.MoveServerWorldBossBattle:
		case BattleState.Move_CTBoss:
			updateMoveBattle();	break;
		case BattleState.Start:		updateStart();								break;
		case BattleState.Start_CTBoss:
			
			// Nothing to poll: entering Start_CTBoss moves straight on to Battle_CTBoss.
			break;
		case BattleState.Story:		
			// The story state waits for any tutorial story to finish before starting.
			if(!TutoManager.instance.IsPlay)	{
				set_BattleState(BattleState.Start); 
			}
			break;
		case BattleState.Cartoon:
		case BattleState.Cartoon_CTBoss:
			updateCartoon();
			break;
			
		case BattleState.Battle:
		case BattleState.StgBossBattle:
		case BattleState.UserBattle:
		case BattleState.RankBattle15:
		case BattleState.ElbaBattle:
		case BattleState.GuildBattle:
		case BattleState.GuildRaid:
		case BattleState.RealRaidBattle:
		case BattleState.ThreeBattle:
		case BattleState.ServerWorldBossBattle:
		case BattleState.Battle_CTBoss:
		case BattleState.ColosseumOfBloodBattle:
		case BattleState.ChallengeTowerBattle:
			updateBattle();		break;
		case BattleState.RankBattle15RoundEnd:
			updateRankBattleRoundEnd();
			break;
		case BattleState.WaitResult:
			updateWaitResult();
			break;
		case BattleState.WaitResult_CTBoss:
			updateWaitResultCTBoss();
			break;
		case BattleState.GuildBattleResult:	
			updateGuildBattleResult();
			break;
		case BattleState.WinEffect:			
			updateWinEffect();	
			break;
		// Nothing polled here; endBossEffect leaves this state when it is called.
		case BattleState.BossEffect:		 break;
		case BattleState.NextMoveWait:
			// The next round's move waits until the camera has finished focusing.
			if(!CameraManager.instance.isCameraFocusing){
				set_BattleState(BattleState.MoveBattle );
			}
			break;
		case BattleState.NextMoveWait_CTBoss:
			updateNextMoveWaitCtBoss();		
			break;
		case BattleState.Clear:				
			updateBattleClear();		
			// After the clear or loss screen is up, units keep animating.
			updateBattleEnd();			
			break;
		case BattleState.Lose:				
			updateBattleLose();		
			updateBattleEnd();		
			break;
		// The real raid end states wait for death animations to finish before showing the result.
		case BattleState.RealRaidWin :	update_RealRaidWin();		break;
		case BattleState.RealRaidLose :	update_RealRaidLose();		break;
		}
	}

	//-----------------------------
	void start_Battle(){
		// Resets per-round values and starts the camera with the start flag off for raid boss
		// stages, then rebuilds the traps for the round now current.
		addHpPerSec = 0;
		bool bStart = true;
		if(isRaidBossBattle)
			bStart = false;
		set_BattleResult(BattleResult.None);
		CameraManager.instance.start_Battle(battleRound,bStart);
		UIManager.instance.m_pGameUI.set_RoundStart();     
		start_TrapData();
	}
	/// <summary>
	/// Empties both trap lists and drops the made-area flags before the area objects are destroyed.
	/// </summary>
	void release_Trap(){
		trapData.Clear();
		trapTime.Clear();
		m_bMakeSkillArea = null;
		destroy_TrapArea();
	}

	//함정 스킬 끔.
	void destroy_TrapArea()	{
		// Destroys every trap warning area still alive and then drops the array; does nothing when
		// no array exists.
		if( trapSkillAreaObj == null )				return;
		for( int i = 0; i < trapSkillAreaObj.Length; ++i ){		
			if( trapSkillAreaObj[i] != null )	
				Object.Destroy( trapSkillAreaObj[i] ) ;	
			trapSkillAreaObj[i] = null;
		}	
		m_TrapSkillAreaObject = null;
	}
	// 함정 스킬
	void start_TrapData(){
		// Rebuilds the round's traps from scratch. When the castle has no trap info, no stage is
		// selected or the stage table disables traps, it returns with the lists empty and the
		// arrays null, so update_Trap's loop does nothing. Only traps whose round equals the
		// current round are taken, each starting at its own start time.
		release_Trap();

		// Both sides are cast to UnityEngine.Object so Unity's overloaded equality also treats a
		// destroyed trap info as null.
		if((Object)CastleManager.instance.trapInfo == (Object)null)	return;
		if(GameData.SelectStage == null)	return;
		if(!TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).bUseTrap)	return;
		for(int i = 0; i < CastleManager.instance.trapInfo.m_TrapData.Length; ++i ){
			TrapData _data = CastleManager.instance.trapInfo.m_TrapData[i];
			if(_data.m_nRound == (int)battleRound){
				trapData.Add(_data);
				trapTime.Add(_data.m_fStartTime);
			}
		}
		m_TrapSkillAreaObject = new GameObject[trapData.Count];
		m_bMakeSkillArea = new bool[ trapData.Count ];
	}

	/// <summary>
	/// Counts every trap down by frame time. The warning area spawns once when the remaining time
	/// drops within m_fTrapReadyTime and a ready effect name is set; at zero the area is removed,
	/// the trap skill fires and the countdown restarts from the loop time. With start 5, loop 8:
	/// area at 3, fire at 5, area at 11, fire at 13.
	/// </summary>
	void update_Trap(){
		for(int i = 0; i < trapTime.Count; ++i ){
			trapTime[i] -= Time.deltaTime;	

			//Skill area spwan
			if(bMakeSkillArea[i] == false && trapTime[i] - m_fTrapReadyTime <= 0 
			   && string.IsNullOrEmpty(trapData[i].m_ReadyEffectName) == false)
				make_TrapSkillArea(trapData[i],i);

			if(trapTime[i] <= 0){	//Trap On;
				//Trap Area destroy
				if(trapSkillAreaObj[i] != null && trapSkillAreaObj[i].gameObject != null)
					destroy_TrapArea(i);				

				make_TrapSkill(trapData[i]);

				trapTime[i] = trapData[i].m_fLoopTime;
			}
		}
	}

	//Trap Area destroy
	void destroy_TrapArea(int _index)
	{
		// Clearing the made flag lets the next cycle spawn a fresh warning area for this trap.
		if( trapSkillAreaObj[_index] != null)	
			Object.Destroy( trapSkillAreaObj[_index] );

		m_TrapSkillAreaObject[_index] = null;
		bMakeSkillArea[_index] = false;
	}

	/// <summary>
	/// Builds the real raid in one pass: per-raid flags and boss skill counts are reset, speed is
	/// forced to 1x, auto and the skill zoom are off, then the member team and the server-supplied
	/// boss are made, the raid time is set and the UI and music start.
	/// </summary>
	void init_RealRaid(){
		NetSockets.instance.ResultUIOpen = false;
		RaidManager.instance.init_RealRaid();

		for(int i =0; i < bossSkillCntArr.Length; ++i)
			bossSkillCntArr[i] = 0;
		
		m_bTimeOver = false;
		m_bRaidBossStg = false;
		nSpeedUp			= 1;	//1x 속도
		bAuto				= false; // 시나리오 상 오토 안 해여 하므로.
		m_bSkillCameraEffectOff = true;
		CastleManager.instance.playGameCameraAni(BattleRound.Round1); //아군 좌우 포메이션에서 중앙으로 변경 샷

		//Start Sound.
		SoundManager.instance.playFxSound(SoundIndex.StgStart1);

		InGameItemManager.instance.init_InGameItemManager();
		GameData.bAllLive	= true;
		m_BattleRound = BattleRound.Round1;	
		set_BattleResult(BattleResult.None);

		UnitManager.instance.init_UnitManager();
		//MakeTeamUnit
		make_RealRaidTeam();
		
		// Boss references are cleared before make_RealRaidBossMon assigns m_pBossCon again.
		m_pBossCon = null;
		m_pRaidBossCon = null;
		make_RealRaidBossMon();
		roundPlayTime = DefineClass.MAX_REALRAIDBATTLETIME;
		//UI 초기화, 보스몬의 정보는 UnitManager 에서 자동으로 set 함.
		
		SoundIndex _bgmSoundType = SoundIndex.BGM_PVP;
		UIManager.instance.m_pGameUI.reset_RankBattle15();	
		UIManager.instance.m_pGameUI.init_InGameUI ();
		SoundManager.instance.PlayBgm(_bgmSoundType);
		
		//레이드 시작 기록
		ThirdPartyManager.instance.sendFirstTimeExperience((int)ThirdPartyTimeLog.FIRST_TIME_BOSS_RAID);
	}



	/// <summary>
	/// Shared setup for every Init state. It resets per-battle flags, chooses auto and speed, flags
	/// raid boss stages from the first round's waves, makes the hero team (except in the three
	/// battle, which makes heroes one by one later), builds the enemy team and time limit for the
	/// PvP-style modes, and starts the music and UI.
	/// </summary>
	void Init_Battle()	{
		m_bCTSlowStart = false;
		m_nGuildBattleTimeBuffAtkPer = 0;
		m_nGuildBattleTimeBuffCnt = 0;
		rankBattle15Round = RankBattle15Round.Round1;

		// The challenge tower AVOID mode clears all boss skill counts and then assigns a single
		// skill to slot 0 with a fixed ID and level.
		if ( battleState == BattleState.initChallengeTowerBattle)
		{
			ChallengeTowerConceptData _data =  ChallengeTowerManager.instance.GetSelectConceptData ();
			if ( _data.Mode == ChallengeTowerMode.AVOID ){
				for(int i =0; i < bossSkillCntArr.Length; ++i)
					bossSkillCntArr[i] = 0;
				bossSkillCntArr[0]	=	1;
				bossSkillIdxArr[0]		=	14361 ;
				bossSkillLevelArr[0]	=	55;
			}
		}
	
		
		
		
		m_nGuildBattleKillCount = 0;
		
		
		m_bTimeOver = false;
		m_bExtraTime = false;
		m_bRaidBossStg = false;

		// Auto is on and speed comes from GameData unless a later check overrides them.
		bAuto = true;
		nSpeedUp = GameData.nSpeedUp;

		if(battleState == BattleState.InitBattle){
			// inGameUI is the UI set_Battle opened during loading; a boss UI forces normal speed.
			if(UIManager.instance.m_pGameUI.inGameUI != null &&
			   UIManager.instance.m_pGameUI.inGameUI.uiInfoType == UI_InfoType.InGameBossUI){
				nSpeedUp = 1;
			}
		}

		if(battleState == BattleState.Init_CTBoss
		   || battleState == BattleState.InitThreeBattle
		   || battleState == BattleState.InitRealRaidBattle
		   || battleState == BattleState.initChallengeTowerBattle)
			nSpeedUp = 1;



		// Any raid-boss-type entry in the first round's waves flags the stage; the scan stops at
		// the first one found.
		if(battleState == BattleState.InitBattle ||  battleState == BattleState.Init_CTBoss||  battleState == BattleState.InitGuildRaid  || battleState == BattleState.InitServerWorldBossBattle){
			List<WaveMonData> _WaveList = StageManager.instance.get_WaveList(BattleRound.Round1);	//보스레이드 체크
			for(int i = 0 ; i < _WaveList.Count; ++i)
			{
				if(UtilMain.Check_RaidBossType(TableDataManager.instance.get_UnitTable(_WaveList[i].tableID).monGroupType))
				{
					m_bRaidBossStg = true;
					break; //보스몹 찾으면 중지
				}
			}
			bAuto = GameData.bBattleAuto;
		}else if(battleState == BattleState.InitElbaBattle ){
			bAuto = GameData.bBattleAuto;
		}else if(battleState == BattleState.InitUserBattle
		         || battleState == BattleState.InitThreeBattle
		         || battleState == BattleState.InitGuildBattle)
		{
			bAuto = GameData.bBattleAuto;
		}else if(battleState == BattleState.initChallengeTowerBattle )
		{
			//정책에 없음.
			bAuto = false;
		}
		
		InGameItemManager.instance.init_InGameItemManager();
		GameData.StageStarNum	= 0;
		GameData.TestStarNum	= 0;	//스테이지평가 냉무
		GameData.bFirstClear	= false;
		GameData.bAllLive	= true;
		m_BattleRound = BattleRound.Round1;	
		set_BattleResult(BattleResult.None);
		
		UnitManager.instance.init_UnitManager();
		//MakeTeamUnit
		if(battleState != BattleState.InitThreeBattle)
			make_HeroTeam( BattleRound.Start );

		
		
		m_pBossCon = null;
		m_pRaidBossCon = null;


		SoundIndex _bgmSoundType = SoundIndex.BGM_Battle;
		if(battleState == BattleState.InitBattle ||  battleState == BattleState.Init_CTBoss){
			// Odd stage numbers play the PvP track, and map IDs from 600 up to 699 switch to the
			// raid boss track.
			if(GameData.SelectStage.stageNum % 2 == 1){
				_bgmSoundType = SoundIndex.BGM_PVP;
			}
			int _nMapNum = TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).mapID;
			if(_nMapNum >= 600 && _nMapNum < 700 ){	//보스맵 1.
				_bgmSoundType = SoundIndex.BGM_RaidBoss;
			}
		}else if(battleState == BattleState.InitUserBattle || battleState == BattleState.InitColosseumOfBloodBattle)	{
			
			// PvP-style modes build the enemy team here, then start the camera animation, the
			// round time, the UI and the start sound in the same order.
			CastleManager.instance.blockObjOn(false);
			makeUserBattleEnemy(); 
			CastleManager.instance.playGameCameraAni(m_BattleRound);
			
			if(battleState == BattleState.InitUserBattle)
				roundPlayTime = DefineClass.MAX_BATTLETIME;
			else if(battleState == BattleState.InitColosseumOfBloodBattle)
				roundPlayTime = DefineClass.MAX_COLOSSEUM_BATTLETIME;	//피의 콜로세움 시간.

			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			SoundManager.instance.playFxSound(SoundIndex.StgStart1);
			CameraManager.instance.start_Battle(battleRound,true);
			_bgmSoundType = SoundIndex.BGM_PVP;
		} else if ( battleState == BattleState.initChallengeTowerBattle){
			CastleManager.instance.blockObjOn(false);
			makeChallengeTowerBattleEnemy(); 
			CastleManager.instance.playGameCameraAni(m_BattleRound);
			
			ChallengeTowerConceptData _data =  ChallengeTowerManager.instance.GetSelectConceptData();
			int _nMode = (int) _data.Mode;

			// The time table is indexed by mode value minus one, so mode value 1 reads index 0.
			roundPlayTime = DefineClass.MAX_CHALLENGE_TOWER_BATTLE_TIME[_nMode - 1];

			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			SoundManager.instance.playFxSound(SoundIndex.StgStart1);
			CameraManager.instance.start_Battle(battleRound,true);
			_bgmSoundType = SoundIndex.BGM_PVP;

		} else if(battleState == BattleState.InitRankBattle15) {
			CastleManager.instance.blockObjOn(false);
			makeRankBattle15Enemy();
			CastleManager.instance.playGameCameraAni(m_BattleRound);
			
			roundPlayTime = DefineClass.MAX_RANKBATTLE15TIME;
			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			SoundManager.instance.playFxSound(SoundIndex.StgStart1);
			CameraManager.instance.start_Battle(battleRound,true);
			_bgmSoundType = SoundIndex.BGM_PVP;
		}
		else if(battleState == BattleState.InitThreeBattle){
			
			
			CastleManager.instance.blockObjOn(false);
			makeThreeBattleEnemy();
			CastleManager.instance.playGameCameraAni(m_BattleRound);
			
			roundPlayTime = DefineClass.MAX_ThreeBattleTime;
			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			SoundManager.instance.playFxSound(SoundIndex.StgStart1);
			CameraManager.instance.start_Battle(battleRound,true);
			_bgmSoundType = SoundIndex.BGM_PVP;
			
			//3대3 레이드 시작 기록 추가
			ThirdPartyManager.instance.sendFirstTimeExperience((int)ThirdPartyTimeLog.FIRST_TIME_BOSS_RAID);
			
		}else if(battleState == BattleState.InitElbaBattle) {
			
			CastleManager.instance.blockObjOn(false);
			makeElbaBattleEnemy();
			
			
			SoundManager.instance.playFxSound(SoundIndex.StgStart1);
			CastleManager.instance.playGameCameraAni(m_BattleRound);
			roundPlayTime = DefineClass.MAX_BATTLETIME;
			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			CameraManager.instance.start_Battle(battleRound,true);
			
			//니드라 험 시작 기록 추가
			ThirdPartyManager.instance.sendFirstTimeExperience((int)ThirdPartyTimeLog.FIRST_TIME_ELBA);
		}else if(battleState == BattleState.InitGuildBattle) {
			
			CastleManager.instance.blockObjOn(false);
			makeGuildBattleEnemy();
			
			roundPlayTime = DefineClass.MAX_GUILDBATTLETIME;
			set_BattleResult(BattleResult.None);
			
			UIManager.instance.m_pGameUI.set_RoundStart();
			set_EffectState(EffectState.Init);
			CameraManager.instance.start_Battle(battleRound,true);
			
			// The guild battle hides the in-game UI during its intro; update_GuildBattleInitWiat
			// shows it again when the intro ends.
			UIManager.instance.m_pGameUI.hide_InGameUI(true);
			
		}else if(battleState == BattleState.InitGuildRaid){
			_bgmSoundType = SoundIndex.BGM_RaidBoss;
		}else if(battleState == BattleState.InitServerWorldBossBattle){
			_bgmSoundType = SoundIndex.BGM_RaidBoss;
			roundPlayTime = DefineClass.MAX_SERVER_WORLD_BOSS_BATTLETIME;
		}
		
		// Runs after both teams exist, so the UI is filled from the units just made.
		UIManager.instance.m_pGameUI.init_InGameUI ();		//들어오는 정보 바뀜으로 갱신 (init_InGameUI 호출 시기 변경.)
		SoundManager.instance.PlayBgm(_bgmSoundType);

		if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Daily){
			
			// Daily dungeons take all their monsters from the timed wave list, with waveTime
			// starting at zero.
			m_WaveList	= StageManager.instance.waveTimeList;	
			m_nTotalWaveCount = StageManager.instance.waveTimeList.Count;
			waveTime	= 0;	//몬스터 웨이브 시간.

		}
		
		// These modes always turn the skill zoom off; the others read the saved option, where 0
		// means the zoom stays on.
		if(battleState == BattleState.InitThreeBattle || battleState == BattleState.InitServerWorldBossBattle
		   || battleState == BattleState.InitGuildRaid || battleState == BattleState.InitRealRaidBattle){
			m_bSkillCameraEffectOff = true;
		}else{
			m_bSkillCameraEffectOff = PlayerPrefs.GetInt(TextData.SkillCameraKey) == 0 ? false : true;
		}
	}
	/// <summary>
	/// Tears down everything a battle made. Selections and touch references are dropped first, then
	/// the boss references, camera focus, items, UI, units, loop sounds, unit pool, effects,
	/// skills, camera and map are released, memory is collected and per-battle counters, fog and
	/// the time state are reset.
	/// </summary>
	void releaseBattle( ){
		GameData.SelRequestData = null;
		m_bCTSlowStart = false;
		release_Trap();
		m_bStagePowerUp = false;
		m_nGuildBattleTimeBuffAtkPer = 0;
		m_nGuildBattleTimeBuffCnt = 0;
		
		UIManager.instance.m_pGameUI.set_selectMonster(false,null);
		
		// The guild intro line effect may still exist if the battle ended during the intro.
		if(testEffect != null){
			Object.Destroy(testEffect.gameObject);
			testEffect = null;
		}
		// 쓰러지는 스타일. 강제 중지.
		touchTargetMonster = null;
		touchTapMonster = null;
		touchSelectHero = null;
		touchDownSelectUnit = null;
		touchDownSelectMon = null;
		
		m_pBossCon = null;
		m_pRaidBossCon = null;
		CameraManager.instance.LookAtFinish();
		CameraManager.instance.cancleFocusing();
		
		InGameItemManager.instance.Release();
		UIManager.instance.release_AllUI();
		UnitManager.instance.release_Unit();
		AssetManager.instance.releaseAllFxSound();
		SoundManager.instance.stopAllLoopSound();
		
		UnitPoolManager.instance.releasePool();
		
		
		//교전.
		ThreeBattleManager.instance.endBattle();
		
		EffectManager.instance.release_InGameEffect();
		SkillManager.instance.remove_SkillList();
		CameraManager.instance.endBattle();
		CastleManager.instance.releaseMap();
	    
	    //안 쓰는 에셋 정리
		Main.instance.memoryGC();

		// The wave list is emptied in place rather than replaced.
		if(m_WaveList != null )
			m_WaveList.Clear();
		waveTime = 0;
		m_nEnemyTeamCount = 0;
		if( RenderSettings.fog )	RenderSettings.fog		= false;
		m_bTimeOver	= false;
		LostPolygon.SwiftShadows.ShadowManager.Instance.Clear();
		
		TimeManager.instance.set_TimeState(TimeState.Normal);
	}

	//======================
	void update_GuildBattleInitWiat()	{
		// Guild battle intro in effect sub-steps. Init sets up a split-screen camera and the intro
		// line effect; Play waits at least two seconds and for the castle camera animation, then
		// restores the full screen, removes waiting units and walks the first team to their lines
		// at double speed; Play2 waits until every live unit stands idle, faces them to the center
		// and enters GuildBattle.
		if( effectState == EffectState.Init ){
			Vector3 _heroPos = DefineClass.gGuildBattleHeroPos;
			Vector3 _monPos = DefineClass.gGuildBattleMonPos;			
			// The scene center is the midpoint of the two team anchors, raised 25 units; units
			// face it at the end of the intro.
			centerPos	= (_heroPos + _monPos) / 2 + new Vector3(0,25,0);
			float _depth = _heroPos.z - _monPos.z;
			float _width = _heroPos.x - _monPos.x;
			
			effectTime = 2.0f;
			float angle	= Mathf.Atan2(_depth,_width) * Mathf.Rad2Deg;
			angle			+= 90;
			
			CastleManager.instance.playGameCameraAni(CastleManager.CameraAni.Start);
			SoundManager.instance.playFxSound(SoundIndex.Stage_G_Start, true);
			testCamera = CastleManager.instance.set_GuildBattleCamera();
			// The main camera is confined to the lower half of the screen while the intro runs;
			// Play sets the full rect back.
			CameraManager.instance.mainCamera.rect = new Rect(0,0,1,0.5f);
			
			
			testEffect = Object.Instantiate(Resources.Load("Effect/UI/PVP_Line_00")) as GameObject;
			testEffect.transform.parent = UIManager.instance.m_pGameUI.gameObject.transform;
			
			set_EffectState(EffectState.Play);
		}else if(effectState == EffectState.Play){
			runTime += Time.deltaTime;
			if(CastleManager.instance.isPlayAni)	return;
			if(runTime >= effectTime ){
				SoundManager.instance.stopFxSound(SoundIndex.Stage_G_Start);
				SoundManager.instance.playFxSound(SoundIndex.StgStart1);
				SoundManager.instance.playFxSound(SoundIndex.In_ing, true);
				set_EffectState( EffectState.Play2 );
				Object _endObj = Resources.Load("Effect/Etc/GuildBattleChange");
				CastleManager.instance.playGameCameraAni(CastleManager.CameraAni.MoveBattle2);
				CameraManager.instance.mainCamera.rect = new Rect(0,0,1,1);
				testCamera.rect = new Rect(0,effectValue,1,1);
				
				Object.Destroy(testCamera.gameObject);
				if(testEffect != null)
					Object.Destroy(testEffect);
				//히어로 필드 진입
				for(int i = UnitManager.instance.heroUnitList.Count - 1; i>= 0; --i){
					if(UnitManager.instance.heroUnitList[i].bWait){
						Object.Instantiate(_endObj, UnitManager.instance.heroUnitList[i].get_transform.position
						                   ,Quaternion.identity);
						UnitManager.instance.heroUnitList[i].destroy_Unit();
						UnitManager.instance.heroUnitList.RemoveAt(i);
					}
					else{
						UnitManager.instance.heroUnitList[i].set_Move(get_GuildBattlePos(i,TeamType.Hero),UnitManager.instance.heroUnitList[i].get_UnitData(StatType.MoveSpeed) * 2 );
						UnitManager.instance.heroUnitList[i].set_AIState(AIState.MovePoint);
					}
				}
				int _newMonIndex = 0;
				for(int i = UnitManager.instance.monUnitList.Count - 1; i>= 0; --i){
					if(UnitManager.instance.monUnitList[i].bWait){
						Object.Instantiate(_endObj, UnitManager.instance.monUnitList[i].get_transform.position
						                   ,Quaternion.identity);
						UnitManager.instance.monUnitList[i].destroy_Unit();
						UnitManager.instance.monUnitList.RemoveAt(i);
					}
					else{
						UnitManager.instance.monUnitList[i].set_Move(get_GuildBattlePos(_newMonIndex++,TeamType.Monster),UnitManager.instance.monUnitList[i].get_UnitData(StatType.MoveSpeed) * 2 );
						UnitManager.instance.monUnitList[i].set_AIState(AIState.MovePoint);
					}
				}
			}
		}else if(effectState == EffectState.Play2){
			runTime += Time.deltaTime;
			UnitManager.instance.Update_Hero();
			UnitManager.instance.Update_Monster();
			ComponentController _unit = null;
			for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
				_unit = UnitManager.instance.heroUnitList[i];
				if(_unit.check_UnitLive()){
					// A live unit still moving means the intro is not over; the method returns and
					// checks again next frame.
					if(_unit.get_AniState() != AniState.IDLE)		return;
					_unit.set_LookAtTarget(centerPos);
				}
			}
			for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i){
				_unit = UnitManager.instance.monUnitList[i];
				if(_unit.check_UnitLive()){
					if(_unit.get_AniState() != AniState.IDLE)		return;
					_unit.set_LookAtTarget(centerPos);
				}
			}
			if( CastleManager.instance.isPlayAni )					return;
			
			//End
			SoundManager.instance.stopFxSound(SoundIndex.In_ing);
			effectTime = 0.1f;
			effectValue = 0.5f;
			UIManager.instance.m_pGameUI.hide_InGameUI(false);
			// When the camera's world scale is not 1, its local scale is set to the reciprocal of
			// that scale.
			if(CameraManager.instance.m_mainCameraTrans.lossyScale != Vector3.one){
				CameraManager.instance.m_mainCameraTrans.localScale = new Vector3(1 / CameraManager.instance.m_mainCameraTrans.lossyScale.x
				                                                                  , 1 / CameraManager.instance.m_mainCameraTrans.lossyScale.y
				                                                                  , 1 / CameraManager.instance.m_mainCameraTrans.lossyScale.z);
			}
			// set_BattleState resets the sub-step to Init, so Play4 is set after it.
			set_BattleState(BattleState.GuildBattle);
			set_EffectState(EffectState.Play4);
		}else if(effectState == EffectState.Play3){
			runTime += Time.deltaTime;
			effectValue	= runTime / effectTime;
			effectValue = Mathf.Lerp(0.5f,1,effectValue);
			Debug.LogWarning("effectValue:" + effectValue);
			if(runTime >= effectTime){
				//end
				UIManager.instance.m_pGameUI.hide_InGameUI(false);
				CameraManager.instance.m_mainCameraTrans.localScale = new Vector3(1 / CameraManager.instance.m_mainCameraTrans.lossyScale.x
				                                                                  , 1 / CameraManager.instance.m_mainCameraTrans.lossyScale.y
				                                                                  , 1 / CameraManager.instance.m_mainCameraTrans.lossyScale.z);
				set_BattleState(BattleState.GuildBattle);
				set_EffectState(EffectState.Play4);
			}
		}else if(effectState == EffectState.Play4){
			runTime += Time.deltaTime;
			if(runTime >= effectTime){
				set_BattleState(BattleState.GuildBattle);
			}
		}
	}


	// 대기 상황 시 처리.
	void update_UserElbaBattleWait(BattleState _nextSta)	{
		// Heroes keep updating while the camera animation and loading lock finish; then the given
		// battle state is entered.
		UnitManager.instance.Update_Hero();		
		
		if( CastleManager.instance.isPlayAni || UIManager.instance.loadingLock)
			return;
		
		// 준비가 끝났다면 실제 게임 처리로 넘어감.
		set_BattleState(_nextSta);
	}

	/// <summary>
	/// Walks heroes into the round and decides how the battle begins. The grace timer counts down
	/// to zero; while it lasts, any moving hero makes the method return, and after it moving heroes
	/// are snapped with SetTargetPosJump. Once heroes are placed it waits for the raid boss to
	/// reach IDLE, or otherwise for the castle camera animation, then picks the next state by mode.
	/// </summary>
	void updateMoveBattle()	{
		if(moveBattleRestTime > 0 )
			moveBattleRestTime -= Time.deltaTime;
		if(moveBattleRestTime < 0 )
			moveBattleRestTime = 0;
		
		UnitManager.instance.Update_Hero();
		if(m_pRaidBossCon != null){
			UnitManager.instance.Update_Monster();
		}
		ComponentController _pCtrUnit = null;
		for( int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i ){
			_pCtrUnit = UnitManager.instance.heroUnitList[i];
			if(_pCtrUnit.check_UnitLive()){
				if(_pCtrUnit.get_AniState() != AniState.IDLE){
					if(moveBattleRestTime > 0)
						return;
					_pCtrUnit.SetTargetPosJump(battleRound);
				}else if(UnitManager.instance.monUnitList.Count > 0){
					_pCtrUnit.set_LookAtTarget(UnitManager.instance.monUnitList[0].get_Pos());
				}
			}
		}

		SoundManager.instance.stopFxSound(SoundIndex.In_ing);

		if(m_pRaidBossCon != null) {
			if(m_pRaidBossCon.get_AniState() != AniState.IDLE)	return;
		} else {
			if( CastleManager.instance.isPlayAni )		return;
		}
		// Server world bosses start at once; MoveBattle goes through BossEffect when a boss was
		// flagged; the boss-attack mode plays its cartoon in round one and fights at once later;
		// the remaining case, MoveRaidBattle, enters GuildRaid directly.
		if(battleState == BattleState.MoveServerWorldBossBattle){
			start_Battle();
			set_BattleState( BattleState.ServerWorldBossBattle );	//월드보스 싱글 배틀.

		} else if( battleState == BattleState.MoveBattle )	
			set_BattleState( m_pBossCon != null ? BattleState.BossEffect : BattleState.Start );
		else if(battleState == BattleState.Move_CTBoss){
			if(battleRound == BattleRound.Round1){
				set_BattleState(BattleState.Cartoon_CTBoss);
			}else{
				start_Battle();
				set_BattleState(BattleState.Battle_CTBoss);
			}
		}else
			set_BattleState(	BattleState.GuildRaid );	
	}

	/// <summary>
	/// Waits while the game is paused, then enters StgBossBattle for raid boss stages and Battle
	/// for the rest.
	/// </summary>
	void updateStart()
	{
		if(TimeManager.instance.timeState == TimeState.GamePause)
			return;
		if(isRaidBossBattle){
			set_BattleState( BattleState.StgBossBattle); //보스방 일 경우 Battle 로 변경
		}else 
			set_BattleState( BattleState.Battle);
	}

	/// <summary>
	/// When the cartoon reports its end it is released. The boss-attack mode starts in round one,
	/// and in later rounds clears the old monsters and no-touch units before moving again; every
	/// other mode goes on to the story check.
	/// </summary>
	void updateCartoon(){
		if(m_CartoonStory != null && m_CartoonStory.isEnd()){
			m_CartoonStory.Release();
			m_CartoonStory = null;
			Debug.LogError("battleState:" + battleState);
			if(battleState == BattleState.Cartoon_CTBoss){
				Debug.LogError("battleRound:" + battleRound);
				if(battleRound == BattleRound.Round1){
					
					set_BattleState(BattleState.Start_CTBoss);
				}else{
					UnitManager.instance.release_MonsterUnit();
					UnitManager.instance.release_NoTouchUnit();
					set_BattleState(BattleState.Move_CTBoss);
				}

			}else{
				set_BattleState(BattleState.Story);
			}
		}
	}
	
	
	/// <summary>
	/// The win screen is opened once; the End sub-step keeps it from opening again on later frames.
	/// </summary>
	void updateBattleClear(){
		runTime += Time.deltaTime;
		if( effectState == EffectState.Init ){
			UIManager.instance.addUIMenu(UI_InfoType.BattleWin,null);

			set_EffectState(EffectState.End);
		}
	}
	/// <summary>
	/// Same single-shot pattern for the loss screen.
	/// </summary>
	void updateBattleLose(){

		runTime += Time.deltaTime;
		if( effectState == EffectState.Init ){
			UIManager.instance.addUIMenu(UI_InfoType.BattleLose,null);
			set_EffectState(EffectState.End);
		}
	}
	/// <summary>
	/// Shared by the end states so units finish their animations.
	/// </summary>
	void updateBattleEnd()
	{
		UnitManager.instance.Update_Hero();
		UnitManager.instance.Update_Monster();
	}
	
	//====카메라 연출========//
	float	m_fWinEffectEndTime = 0;
	/// <summary>
	/// Elapsed time of the victory sequence; check_MoveEndPos forces the win pose once it passes
	/// m_fWinEffectEndTime, set to 7 seconds in updateWinEffect.
	/// </summary>
	float	m_fWinEffectRunTime = 0;

	/// <summary>
	/// Unit direction from the scene center to the final camera point.
	/// </summary>
	Vector3 endDir;

	bool m_bPauseState	= false;
	/// <summary>
	/// Set only by the tutorial pause; while true updateBattle stops the round clock, wave time and
	/// first-skill wait but keeps units, traps and auras updating.
	/// </summary>
	bool m_bPauseGame = false;

	/// <summary>
	/// Touch references; releaseBattle clears all five so none outlive the battle.
	/// </summary>
	ComponentController touchTargetMonster = null;
	ComponentController touchTapMonster = null;
	ComponentController touchSelectHero = null;
	ComponentController touchDownSelectUnit = null;
	ComponentController touchDownSelectMon = null;
	/// <summary>
	/// Seconds since the last touch down; a hold of one second or more turns a monster tap into a
	/// team attack.
	/// </summary>
	float	touchDownTime = 0;
	
	//--------------------------
	public	bool touchMoveOn = false;
	/// <summary>
	/// True once a drag from a hero has moved far enough to show the move line.
	/// </summary>
	bool m_bMoveLineShow = false;
	
	
	/// <summary>
	/// Drag destination on the navigation mesh; Vector3.zero means none, and TouchReleaseTapUnit
	/// then skips the move order.
	/// </summary>
	Vector3 m_bMoveLinePos = new Vector3();
	
	
	/// <summary>
	/// Screen position where the drag began, compared against Input.mousePosition;
	/// RealRaidTouchUpEvent stores a world position here instead.
	/// </summary>
	Vector3 touchStartPos = new Vector3();
	
	/// <summary>
	/// True while TouchUpdateCheckAllAtk is attached to the input event for a held monster.
	/// </summary>
	bool touchUpdateOn = false;

	
	
	/// <summary>
	/// The cartoon currently playing; updateCartoon polls it and skip_BossRaid releases it early.
	/// </summary>
	CartoonStory	m_CartoonStory = null;

	/// <summary>
	/// Turns an angle beyond half a turn into the same turn the other way, so the camera takes the
	/// shorter path: -270 becomes 90 and 270 becomes -90.
	/// </summary>
	float get_ReversAngle(float _angle){
		float _result = 0;
		if(_angle < 0)
			_result = 360 + _angle;
		else
			_result = -360 + _angle;
		return _result;
	}

	//---------------------------------------
	void updateWinEffect()
	{
		// Victory camera sequence. Init stops hero control, slows time and works out the orbit and
		// formation; Play orbits the camera for 0.75 seconds while heroes walk to their slots;
		// Play2 moves the camera to the final point over 0.5 seconds and waits for every hero to
		// stand; Play3 holds one more second and then calls set_Win.
		updateBattleEnd();

		if( effectState == EffectState.Init )
		{
			m_fWinEffectRunTime = 0.0f;
			// Upper limit of seven seconds for heroes to reach their slots; check_MoveEndPos
			// forces the end after it.
			m_fWinEffectEndTime = 7;
			{
				for( int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i )
				{
					ComponentController _pUnit = UnitManager.instance.heroUnitList[i];
					if(_pUnit == null)continue;
					if( _pUnit.check_UnitLive() ){
						_pUnit.set_ControllPos(false);
						if( _pUnit.get_AniState() == AniState.RUN
						   || _pUnit.get_AniState() == AniState.Move
						   || _pUnit.get_AIState() == AIState.Zhonya
						   || _pUnit.get_AIState() == AIState.Petrifying)
						{
							_pUnit.set_MoveStop();
							_pUnit.set_AIState(AIState.IDLE);
						}
						
						_pUnit.init_Component();
					}
					// In-game components are released for every non-null hero, living or not.
					_pUnit.release_IngameComponent();
				}
			}
			TimeManager.instance.set_TimeState(TimeState.Slow);
			set_EffectState(EffectState.Play);
			// set_EffectState already zeroed runTime, so the countdown is assigned after it.
			runTime = 0.75f;
			effectTime = runTime;
			
			startCameraPos = CameraManager.instance.m_mainCameraTrans.position;
			
			Vector3 _heroPos = CastleManager.instance.getHeroStartPos(battleRound,0);
			Vector3 _monPos = CastleManager.instance.getMonsterStartPos(battleRound,3);
			// The center is the midpoint of hero slot 0 and monster slot 3. The final point goes
			// endDis from it toward the heroes, is raised endY and renormalised to endDis: along a
			// flat line, (75, 30) becomes about (69.6, 27.9).
			centerPos	= (_heroPos + _monPos) / 2;
			targetObjPos = (_heroPos - _monPos).normalized * endDis + centerPos;
			targetObjPos.y = centerPos.y + endY;
			endDir = (targetObjPos - centerPos).normalized;
			targetObjPos = endDir * endDis + centerPos;
			
			
			float _depth = targetObjPos.z - centerPos.z;
			float _width = targetObjPos.x - centerPos.x;
			
			float angle	= Mathf.Atan2(_depth,_width) * Mathf.Rad2Deg;
			
			_depth = startCameraPos.z - centerPos.z;
			_width = startCameraPos.x - centerPos.x;
			
			float angle2	= Mathf.Atan2(_depth,_width) * Mathf.Rad2Deg;
			
			// Total yaw the camera must turn: its own bearing around the center minus the final
			// point's bearing.
			endAngle = angle2 - angle;
			
			if(Mathf.Abs(endAngle) > 180)
				endAngle = get_ReversAngle(endAngle);
			
			float _heroGap = 15;
			
			// Leftmost x that centers five slots 15 apart: (5 - 1) × -15 / 2 = -30, giving -30,
			// -15, 0, 15, 30 with depths from heroZArr, turned to face the final point and moved
			// to the center.
			float startGap = (endHeroPos.Length -1) * (-_heroGap) / 2;
			
			for(int i = 0; i < endHeroPos.Length; ++i){
				endHeroPos[i] = new Vector3(startGap + i * (_heroGap),0,heroZArr[i]);
				endHeroPos[i] = Quaternion.Euler(0,-angle + 90,0) * endHeroPos[i];
				endHeroPos[i] += centerPos;
			}
			
			//end set
			
		}
		else if( effectState == EffectState.Play )		//승리 연출 범위 확대 시.
		{
			runTime -= Time.deltaTime;
			effectValue = (effectTime - runTime) / effectTime;
			// Each frame turns endAngle × frame time / effectTime, so the steps add up to endAngle
			// over the 0.75 seconds: 60 degrees at 60 frames per second is about 1.33 degrees a
			// frame.
			effectAngle = endAngle * Time.deltaTime / effectTime;
			
			
			CameraManager.instance.m_mainCameraTrans.RotateAround(centerPos,Vector3.up,effectAngle);
			
			effectPos = CameraManager.instance.m_mainCameraTrans.position;
			CameraManager.instance.m_mainCameraTrans.LookAt(centerPos);
			
			if(runTime <= 0)	{
				// The camera's position after the orbit becomes the start of Play2's straight
				// move, and time returns to normal speed.
				startCameraPos = CameraManager.instance.m_mainCameraTrans.position;
				set_EffectState(EffectState.Play2);
				runTime = 0.5f;
				effectTime = runTime;
				TimeManager.instance.set_TimeState(TimeState.Normal);
			}else{
				check_MoveEndPos();
			}
		}else if( effectState == EffectState.Play2 )		//승리 연출 영웅 위치로 확대 시
		{
			
			runTime -= Time.deltaTime;
			if(runTime < 0)	runTime = 0;
			effectValue = (effectTime - runTime) / effectTime;
			// The camera slides from the orbit end to the final point and looks at the center
			// raised by heroGap.
			effectPos = Vector3.Lerp(startCameraPos,targetObjPos,effectValue);
			CameraManager.instance.m_mainCameraTrans.position = effectPos;
			CameraManager.instance.m_mainCameraTrans.LookAt(centerPos + centerAddY);
			
			// Both the move must be over and every living hero idle; until then heroes keep being
			// steered to their slots.
			if(runTime <= 0 && check_AllIdle()){
				for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i )
				{
					ComponentController _pHero = UnitManager.instance.heroUnitList[i];						
					if( _pHero != null && _pHero.check_UnitLive() ){	
						_pHero.set_AIState( AIState.WIN );																
						_pHero.set_LookAtTarget(new Vector3(CameraManager.instance.m_mainCameraTrans.position.x,_pHero.get_Pos().y,CameraManager.instance.m_mainCameraTrans.position.z));
					}
				}
				
				set_EffectState(EffectState.Play3);
				runTime = 1.0f;
				
			}else{
				check_MoveEndPos();
			}
		}else if( effectState == EffectState.Play3 )		//승리 연출 이후 기다림.
		{
			runTime -= Time.deltaTime;
			if(runTime <= 0){
				// set_Win in the WinEffect state advances the round and enters WaitResult.
				set_Win();
				set_EffectState(EffectState.End);
			}				
		}
	}//Idle. 인식
	/// <summary>
	/// True when no living, non-null hero is in a non-IDLE animation; an empty list gives true.
	/// </summary>
	bool check_AllIdle(){
		bool _result = true;
		{
			ComponentController _pHero;
			for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i )	{
				_pHero = UnitManager.instance.heroUnitList[i];
				if( _pHero != null && _pHero.check_UnitLive() ){	
					if( _pHero.get_AniState() != AniState.IDLE	){
						_result = false;
						break;
					}
				}
			}
		}
		return _result;
	}
	//목표 지점 오면 정지
	void check_MoveEndPos(){
		// Steers living heroes to the formation. _index counts living heroes only and heroSequence
		// maps it to a slot, so the first living hero takes the middle slot 2, then 1, 3, 0 and 4.
		// Within 2 units a hero stops and faces the final point; farther away an idle hero is sent
		// moving.
		int _index = 0;
		ComponentController _pHero;
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i )
		{
			_pHero = UnitManager.instance.heroUnitList[i];
			if(_pHero == null)	continue;
			if( _pHero.check_UnitLive() ){			
				if(Vector3.Distance(_pHero.get_Pos(),endHeroPos[heroSequence[_index]]) <= 2)
				{
					if(_pHero.get_AniState() != AniState.IDLE){
						_pHero.set_AIState( AIState.IDLE );														
						_pHero.set_LookAtTarget(new Vector3(targetObjPos.x,_pHero.get_Pos().y,targetObjPos.z));
					}
				}else
				{
					if( _pHero.get_AniState() == AniState.IDLE ){
						_pHero.set_AIState( AIState.MovePoint );
						_pHero.set_Move(endHeroPos[heroSequence[_index]]);
					}else if(_pHero.get_AIState() != AIState.MovePoint){
						_pHero.set_AIState( AIState.IDLE );
					}
				}					
				_index++;
			}
		}
		// When the seven-second limit passes, every living hero is put in the win pose facing the
		// camera and Play3 holds for two seconds.
		m_fWinEffectRunTime += Time.deltaTime;
		if(m_fWinEffectRunTime > m_fWinEffectEndTime)
		{
			for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i )
			{
				_pHero = UnitManager.instance.heroUnitList[i];						
				if( _pHero != null && _pHero.check_UnitLive() ){	
					_pHero.set_AIState( AIState.WIN );																
					_pHero.set_LookAtTarget(new Vector3(CameraManager.instance.m_mainCameraTrans.position.x,_pHero.get_Pos().y,CameraManager.instance.m_mainCameraTrans.position.z));
				}
			}
			
			set_EffectState(EffectState.Play3);
			runTime = 2f;
		}
	}
	
	
	//---------------------------------------
	void updateGuildBattleResult()
	{
		// After one second the result is sent once; Play2 has no branch here, so the send is not
		// repeated.
		if( effectState == EffectState.Init )		set_EffectState(EffectState.Play);
		else if( effectState == EffectState.Play )
		{
			runTime	+= Time.deltaTime;
			if( runTime >= 1f )
			{
				set_GuildBattleResult();
				set_EffectState( EffectState.Play2);
			}
		}
	}
	
	
	//
	void updateRankBattleRoundEnd(){
		// After the effect time, round index 2 or above (the third round, shown as 3) goes to the
		// final result; earlier rounds start the next one.
		m_fRankBattle15ResultRunTime += Time.deltaTime;
		if(m_fRankBattle15ResultRunTime >= m_fRankBattle15ResultEndTime){
			Object.Destroy(m_ResultObj.gameObject);
			if((int)rankBattle15Round >= 2){
				set_BattleState(BattleState.RankBattle15Result);
			}else{
				set_BattleState(BattleState.RankBattle15RoundStart);
			}
		}
	}

	/// <summary>
	/// After set_WaitResultCTBoss's one second, a win clears the stage when set_Win has pushed the
	/// round past StageManager.endRound, or else waits for the next move; with endRound 3, a win
	/// that lifts the round value to 4 clears. While a tutorial runs, a win waits.
	/// </summary>
	void updateWaitResultCTBoss()	{
		UnitManager.instance.Update_Hero();		
		UnitManager.instance.Update_Monster();

		runTime	-= Time.deltaTime;
		if( runTime <= 0)
		{
			if( battleResult == BattleResult.Win ){
				if(!TutoManager.instance.IsPlay)	{
					if((int)m_BattleRound > StageManager.instance.endRound){
						set_BattleState(BattleState.Clear);
					}else{
						set_BattleState(BattleState.NextMoveWait_CTBoss);
					}
				}
			}else if(battleResult == BattleResult.Lose){
				set_BattleState(BattleState.Lose);
			}
		}

	}

	/// <summary>
	/// After one second, a win in a Daily dungeon clears at once; other stages that are not raid
	/// boss stages go to the next round while the round value, already advanced by set_Win, is
	/// below 4, and otherwise clear. A loss goes to Lose.
	/// </summary>
	void updateWaitResult()	{
		UnitManager.instance.Update_Hero();		
		UnitManager.instance.Update_Monster();

		runTime	-= Time.deltaTime;
		if( runTime <= 0)
		{
			if( battleResult == BattleResult.Win ){
				if(!TutoManager.instance.IsPlay)	{
					if( GameData.SelectStage.dungeonType == DungeonType.Daily )
						set_BattleState(BattleState.Clear);
					else if( !m_bRaidBossStg && (int)m_BattleRound < 4 )
						set_BattleState(BattleState.NextMoveWait);
					else 
						set_BattleState(BattleState.Clear);
				}
			}else if(battleResult == BattleResult.Lose){
				set_BattleState(BattleState.Lose);
			}
		}
	}

	/// <summary>
	/// One battle frame: clocks and time buffs, then the HP-per-second tick, auras, traps, unit
	/// updates, waves and mode extras, and finally check_BattleEnd, so results read this frame's
	/// state.
	/// </summary>
	void updateBattle()	{
		
		if( battleState == BattleState.BossEffect )						return;
		if(!m_bPauseGame){
			// The three battle and real raid clocks come from wall time since BattleStartTime, so
			// slow motion does not stretch them; the other modes subtract frame time and also
			// advance waveTime.
			if(battleState == BattleState.ThreeBattle){
				roundPlayTime = (m_bExtraTime ? DefineClass.MAX_ThreeBattleAddTime : DefineClass.MAX_ThreeBattleTime) -
					(float)(TimeManager.instance.Now - ThreeBattleManager.instance.BattleStartTime).TotalSeconds;
			}else if(battleState == BattleState.RealRaidBattle){
				roundPlayTime =  DefineClass.MAX_REALRAIDBATTLETIME -
					(float)(TimeManager.instance.Now - ThreeBattleManager.instance.BattleStartTime).TotalSeconds;
			}else{
				roundPlayTime -= Time.deltaTime;	
				waveTime += Time.deltaTime;
			}
			if(roundPlayTime < 0)
				roundPlayTime	= 0;
			
			if(battleState == BattleState.GuildBattle){
				// A new step is granted once elapsed time passes the next multiple of the step
				// time, up to the step limit. With a step time of 60 and a step percent of 10, 61
				// seconds give step 1 at 10 percent and 121 seconds give step 2 at 20 percent.
				if(guildBattleTimeBuffCnt < DefineClass.GUILDBATTLE_BUFF_CNT){
					int _nTimeBuffLimiter = ( guildBattleTimeBuffCnt + 1 ) * DefineClass.GUILDBATTLE_BUFF_TIME;
					if((DefineClass.MAX_GUILDBATTLETIME - roundPlayTime) > _nTimeBuffLimiter){
						guildBattleTimeBuffCnt++;
						guildBattleTimeBuffAtkPer = DefineClass.GUILDBATTLE_BUFF_PER * ( guildBattleTimeBuffCnt );
						UIManager.instance.m_pGameUI.set_GuildBattleAtkUp(guildBattleTimeBuffAtkPer);
					}
				}
			}else if(battleState == BattleState.ServerWorldBossBattle){
				if(guildBattleTimeBuffCnt < DefineClass.SERVER_WORLD_BOSS_BUFF_NCT){
					int _nTimeBuffLimiter = ( guildBattleTimeBuffCnt + 1 ) * DefineClass.SERVER_WORLD_BOSS_TIME;
					if((DefineClass.MAX_SERVER_WORLD_BOSS_BATTLETIME - roundPlayTime) > _nTimeBuffLimiter){
						guildBattleTimeBuffCnt++;
						guildBattleTimeBuffAtkPer = DefineClass.SERVER_WORLD_BOSS_PER * ( guildBattleTimeBuffCnt );
						UIManager.instance.m_pGameUI.set_GuildBattleAtkUp(guildBattleTimeBuffAtkPer);
					}
				}
			}	

			// The first-skill wait only counts down while the tutorial pause is off.
			m_fFirstSkWaitTime -= Time.deltaTime;
		}
		// The HP-per-second tick and the aura timer below run even during the tutorial pause.
		addHpPerSec += Time.deltaTime;
		if(addHpPerSec >= 1){
			addHpPerSec -= 1;
			UnitManager.instance.Set_HpPerSec();
		}
		
		// 2. 오라 버프/ 디버프 체크
		m_fAuraCheckRunTime -= Time.deltaTime;
		if(m_fAuraCheckRunTime <= 0) {
			m_fAuraCheckRunTime += m_fAuraCheckTime;
			UnitManager.instance.Update_Aura();
		}

		// 함정 스킬 체크
		update_Trap();

		// 3. 유닛 위치 변경
		UnitManager.instance.Update_Hero();
		UnitManager.instance.Update_Monster();
		
		// 4. 웨이브 몬스터 셋팅
		make_MonsterWave();

		// The three battle adds reinforcements on their timer; a challenge tower drag is ended
		// after six wall-clock seconds of slow motion.
		if(battleState == BattleState.ThreeBattle){
			check_MakeHero();
		}else if(battleState == BattleState.ChallengeTowerBattle && m_bCTSlowStart){
			m_CTCheckSpan = TimeManager.instance.Now - m_CTSlowStartTime;
			if(m_CTCheckSpan.TotalSeconds > 6){
				TouchUp();
				setTouchSelectHero(null);
			}
		}
		
		// 7, 게임 승리 / 패배에 상관한 처리
		check_BattleEnd();

	}

	/// <summary>
	/// Places each raid member at the slot gUnitMapPosIndex gives for the array length and the
	/// member's index; null members keep their slot numbers. Only the local user's member gets that
	/// user's guild data, and each is made idle, facing 270 degrees, and counted.
	/// </summary>
	void make_RealRaidTeam(){
		m_nMyTeamCount = 0;
		int _nCurUnitNet	= 0;
		int maxNum			= raidUserArr.Length;
		TribeType tribeType =  TribeType.None;
		for(int i = 0; i < raidUserArr.Length; ++i){
			if(raidUserArr[i] == null)		continue;
			UnitData _data = raidUserArr[i].unit;
			if(_data == null )	continue;
			GuildData _guildData	= null;
			if(raidUserArr[i].UserID == UserMain.instance.UserID){
				_guildData = GuildManager.instance.myGuildData;
			}
			_data.reset_UnitData(false,true,false,tribeType,new GuildBuffData(_guildData),UserMain.instance.teamSkillTree,false);
			
			_nCurUnitNet		=	DefineClass.gUnitMapPosIndex[maxNum - 1,i];
			ComponentController _addCon		=	UnitManager.instance.make_RealRaidHeroUnit(_data,CastleManager.instance.getHeroStartPos(BattleRound.Round1,_nCurUnitNet),CastleManager.instance.getMonsterStartPos(BattleRound.Round2,3),_nCurUnitNet
			                                                                              ,i, raidUserArr[i].AiUserFlg);
			ComponentController _nCtr		= _addCon;
			_nCtr.set_AIState( AIState.IDLE );
			_nCtr.get_transform.localRotation = Quaternion.Euler(0,270,0);
			m_nMyTeamCount++;
		}
	}

	/// <summary>
	/// Builds the player's side and sets m_nMyTeamCount to the members made. Guild battles take the
	/// whole guild list in a line and leave all but the first team waiting; other modes use the
	/// battle party with a slot chosen by mode, and the challenge tower adds its scripted allies.
	/// </summary>
	void make_HeroTeam( BattleRound round ){
		m_nMyTeamCount = 0;

		GuildBuffData _GuildBuff = new GuildBuffData(GuildManager.instance.myGuildData);
		
		if(battleState == BattleState.InitGuildBattle){
			List<GuildUnitData>	_guildUnitList	=	GuildManager.instance.myGuildUnitList;
			int					_Max			=	_guildUnitList.Count;
			Vector3 _heroPos = DefineClass.gGuildBattleHeroPos;
			Vector3 _monPos = DefineClass.gGuildBattleMonPos;			
			float _depth = _heroPos.z - _monPos.z;
			float _width = _heroPos.x - _monPos.x;
			float angle	= Mathf.Atan2(_depth,_width) * Mathf.Rad2Deg;
			
			for(int			i=0; i<_Max;	++i)
			{
				if(_guildUnitList[i].unitData == null)	continue;
				// The line offset from get_GuildBattleStartPos is turned to face across the field
				// and added to the guild battle anchor.
				Vector3		_SpawnPos		=	get_GuildBattleStartPos(i,_Max);
				_SpawnPos = Quaternion.Euler(0,-angle + 90,0) * _SpawnPos;
				_SpawnPos	+=	_monPos;
				_guildUnitList[i].unitData.reset_UnitData(false,true,_GuildBuff,UserMain.instance.teamSkillTree );
				ComponentController	_addCon		=	UnitManager.instance.make_HeroUnit( _guildUnitList[i].unitData, _SpawnPos, _heroPos, m_nMyTeamCount,false,false);
				ComponentController	_nCtr		=	_addCon;
				_nCtr.set_AIState( AIState.IDLE );
				_nCtr.bFirstTeam = _guildUnitList[i].bFirst;
				// Units not in the first team wait; the intro removes them from the field and
				// setGuildBattleUnitDie brings reserves in.
				_nCtr.bWait		 = _nCtr.bFirstTeam ? false : true;
				m_nMyTeamCount++;
			}
		}else  {
			// Rank battles take this round's party, skipping null entries and table ID 0, and
			// store it as the battle party.
			if( battleState == BattleState.InitRankBattle15 || battleState == BattleState.RankBattle15RoundStart ){
				List<int>				_team		= new List<int>();
				for(int i = 0; i < RankBattle15Manager.instance.myRankData.partyDataList[(int)rankBattle15Round].unitLIst.Count; ++i){
					UnitData _unit = RankBattle15Manager.instance.myRankData.partyDataList[(int)rankBattle15Round].unitLIst[i];
					if(_unit != null && _unit.unitTableID != 0){
						_team.Add(_unit.unitTableID);
					}
				}	
				GameData.battlePartyList = _team;
			}
			int					_Max			= GameData.battlePartyList.Count;
			int _nCurUnitNet						= 0;
			
			TribeType tribeType =  TribeType.None;
			// Only stage battles apply the world's tribe type; every other mode uses None.
			if(battleState == BattleState.InitBattle || battleState == BattleState.Init_CTBoss){
				WorldTableData _worldData			= TableDataManager.instance.get_WorldTableData(GameData.SelectStage.worldIndex);
				tribeType = _worldData.tribeType;
			}
			
			
			UserMain.instance.setPartyCombieData(GameData.battlePartyList);
			for(int			i=0; i<_Max;	++i)
			{
				UnitData _data = UserMain.instance.get_UnitData( GameData.battlePartyList[i] );
				if(_data == null)	continue;
				_data.reset_UnitData(false,true,true,tribeType,_GuildBuff,UserMain.instance.teamSkillTree,(bool)bStagePowerUp);
				
				// The colosseum uses the party index as the slot, the challenge tower the
				// concept's one-based start slot minus one, and other modes the row of
				// gUnitMapPosIndex for the party size: a party of 3 reads row 2.
				if( battleState == BattleState.InitColosseumOfBloodBattle ){
					_nCurUnitNet		=	i;	
				}else if(battleState == BattleState.initChallengeTowerBattle){
					ChallengeTowerConceptData _cData = ChallengeTowerManager.instance.GetSelectConceptData (); 
					_nCurUnitNet		= _cData.HeroStartPos[i] - 1;		// 캐릭터가 놓인 위치는 고정.	//1부터 시작하기에 -1	
				}else{
					_nCurUnitNet		=	DefineClass.gUnitMapPosIndex[_Max - 1,i];	
				}
				// Each hero is made at its start slot for the round and given monster slot 3 of
				// the next round as its target point.
				ComponentController _addCon		=	UnitManager.instance.make_HeroUnit(_data,CastleManager.instance.getHeroStartPos(round,_nCurUnitNet),CastleManager.instance.getMonsterStartPos(round+1,3),_nCurUnitNet,false,false);
				// Elba heroes start with the HP and first skill gauge saved from earlier fights.
				if(battleState == BattleState.InitElbaBattle){
					ElbaUnitData _elbaUnitData = ElbaManager.instance.get_HeroElbaUnitData(_data.unitTableID);

					_addCon.set_ElbaHpGauge(_elbaUnitData.hpPer);
					_addCon.set_ElbaSkillGauge(_elbaUnitData.skillCoolPerArr[0]);
				}
				ComponentController	_nCtr		=	_addCon;
				_nCtr.set_AIState( AIState.IDLE );
				m_nMyTeamCount++;
				
			}

			//챌린지 전략 팀에 대해서 구현을 해줘야 한다.
			if ( battleState == BattleState.initChallengeTowerBattle){
				// Scripted challenge tower allies are made as heroes from the wave data with
				// one-based positions; mode targets are prepared before the fight, and in ARRIVE
				// and ESCORT modes they are left out of m_nMyTeamCount.
				ChallengeTowerConceptData _cData =  ChallengeTowerManager.instance.GetSelectConceptData ();

				List<ChallengeTowerWaveData> _wDatas = ChallengeTowerManager.instance.MyTeamWaveDataList;
				for(int i = 0; i <	_wDatas.Count;	++i)
				{
					UnitData _data = new UnitData(_wDatas[i].MonIndex	, _wDatas[i].MonEvolution, _wDatas[i].MonLevel, 0
					                              ,_wDatas[i].MonUpgrade, _wDatas[i].SkillList.ToArray ()
					                              ,_wDatas[i].MonEquipGrade, _wDatas[i].MonEquipUpgrade
					                              ,_wDatas[i].MonPolishing, null );

					if(_data == null)	continue;
					_data.reset_UnitData(false,true,true,tribeType,_GuildBuff,UserMain.instance.teamSkillTree,(bool)bStagePowerUp);

					_nCurUnitNet = _wDatas[i].Position - 1;
					ComponentController _addCon		=	UnitManager.instance.make_HeroUnit(_data,CastleManager.instance.getHeroStartPos(round,_nCurUnitNet),CastleManager.instance.getMonsterStartPos(round+1,3),_nCurUnitNet,true,false);
					ComponentController	_nCtr		=	_addCon;
					_nCtr.set_AIState( AIState.IDLE );
					_nCtr.ChallengeWaveData = _wDatas[i];
					if(_wDatas[i].IsModeTarget){
						// 1정적대상 , 회복 대상은 전투 시작전에  부여한다.
						_nCtr.InitTarget();
					}

					bool _bAcount = true;
					//정적대상 전투 계산 제외 부분
					if(_cData.Mode == ChallengeTowerMode.ARRIVE || _cData.Mode == ChallengeTowerMode.ESCORT){
						if(_wDatas[i].IsModeTarget ){
							_bAcount = false;
						}
					}
					if(_bAcount){
						m_nMyTeamCount++;
					}
				}

			}
		}
	}
	/// <summary>
	/// Spawns pending waves. The challenge tower spawns any entry that is due; when none spawned
	/// this frame and no enemy is left, waveTime jumps ahead by the smallest remaining delay, so at
	/// 12 with delays 20 and 30 it becomes 32 and both come next frame. Other modes only look at
	/// the front entry.
	/// </summary>
	void make_MonsterWave()	{
		if( m_WaveList != null && m_WaveList.Count > 0 ){
			if(battleState == BattleState.ChallengeTowerBattle){
				bool _bWaveEmpty = false;
				for(int i = m_WaveList.Count -1 ; i>= 0; --i ){
					if(m_WaveList[i].delayTime <= waveTime ){
						make_WaveMonster( m_WaveList[i] );
						UIManager.instance.m_pGameUI.remove_EnterMonIcon( m_WaveList[i] );
						m_WaveList.RemoveAt( i );	
						_bWaveEmpty = true;
					}
				}

				if(!_bWaveEmpty){
					if(m_nEnemyTeamCount <= 0){
						float	_nextWaveTime = 10000;
						for(int i = 0 ; i < m_WaveList.Count ; ++i){
							if(m_WaveList[i].delayTime < _nextWaveTime){
								_nextWaveTime = m_WaveList[i].delayTime;
							}
						}
						if(_nextWaveTime < 10000){
							waveTime += _nextWaveTime;
						}
					}
				}
				
			}else{
				if( m_WaveList[0].delayTime <= waveTime )
				{
					// Spawns from the front while the front entry is due, so the list is expected
					// in delay order; entries behind a later one wait their turn.
					for(int i = m_WaveList.Count,j= 0; j < i;++j){
						if(m_WaveList[0].delayTime <= waveTime )
						{
							make_WaveMonster( m_WaveList[0] );
							UIManager.instance.m_pGameUI.remove_EnterMonIcon( m_WaveList[0] );
							m_WaveList.RemoveAt( 0 );						
						}
					}

					if( GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Daily )
						UIManager.instance.m_pGameUI.set_WavePerText( ( m_nTotalWaveCount - m_WaveList.Count ) * 100 / m_nTotalWaveCount );
				}else if(m_nEnemyTeamCount <= 0){
					// With no enemy left, waveTime jumps to the next wave's delay so it spawns
					// next frame.
					waveTime = m_WaveList[0].delayTime;			
				}
			}
		}
	}
	/// <summary>
	/// Creates one delayed wave monster. Daily dungeons always use round one positions. Positions
	/// up to 120 enter with SPAWNCheck toward the hero anchor and a summon effect, higher positions
	/// use plain SPAWN; Breaker and no-touch monsters are not counted. In TimeTower and
	/// CaptureDungeon with the time tower buff active, the monster gets an unlimited shield whose
	/// command value depends on the dungeon type.
	/// </summary>
	void make_WaveMonster( WaveMonData _data )
	{
		BattleRound round = battleRound;
		if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Daily)
			round = BattleRound.Round1;
		Vector3		AllyPos		=	CastleManager.instance.getHeroStartPos(round ,1);
		
		UnitData	unit							= 	new UnitData( _data.tableID, _data.evolution, _data.level, 0, _data.upgrade, _data.skillLevelArr
		                                                         ,_data.equipmentGradeValue,_data.equipmentUpgradeValue,_data.polsCnt,_data.spSkillList);
		unit.set_DropItem(_data);
		Vector3		pos								=	CastleManager.instance.getMonsterStartPos(round ,_data.position);
		
		ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( unit, pos, AllyPos , _data.position,false,false,null);

		if( _data.position <= 120 ){
			makeUnitController.set_AIState( AIState.SPAWNCheck , AllyPos);
			EffectManager.instance.addUIOneShotEffect("WaveMonSummons",null,pos);
		}else{
			makeUnitController.set_AIState( AIState.SPAWN);
		}

		if( makeUnitController.get_UnitTable().monGroupType != MonGroupType.Breaker && !makeUnitController.bNoTouch) //타겟 고정이 아닐 경우 카운트에 잡히도록..
			m_nEnemyTeamCount++;

		if(GameData.SelectStage != null) {
				if(check_TribeBuffDungeon(GameData.SelectStage.dungeonType) && UnitManager.instance.m_bTimeTowerBuff ){
					makeUnitController.add_Shield((SkillCommandType) (UnitManager.instance.m_timeDgnType == TimeDungeonType.Assassin ? 33 : 32 ), int.MaxValue,0);
				}

		}
	}

	/// <summary>
	/// True only for TimeTower and CaptureDungeon; make_WaveMonster uses it before adding the tower
	/// buff shield.
	/// </summary>
	public static bool check_TribeBuffDungeon(DungeonType _type) {
		switch(_type)
		{
		case DungeonType.TimeTower:
		case DungeonType.CaptureDungeon:
			{
				return true;
			}
		default:
			break;
		}
		
		return false;
	}


	#region 메세지 받아 추가해 주는 형경우.
	// 몬스터 웨이브 위치 만들어 하기.
	
	void makeMonster( BattleRound round )	
	{
		// Removes the previous round's monsters, then spawns this round's immediate wave entries
		// and queues the delayed ones in m_WaveList. Daily dungeons return here unless the main
		// state is the server world boss battle, because their monsters come only from the timed
		// list.
		UnitManager.instance.release_MonsterUnit();

		if(Main.instance.mainState != MainState.ServerWorldBossBattle){				//월드보스 싱글 배틀.
			if(GameData.SelectStage.dungeonType == DungeonType.Daily )				return;
		}
		
		m_nEnemyTeamCount = 0;
		List<WaveMonData> _WaveList = StageManager.instance.get_WaveList(round);
		m_WaveList = StageManager.instance.get_waveTimeList(round);	//몬스터 웨이브 시간.
		
		m_nTotalWaveCount = m_WaveList.Count;
		
		waveTime	= 0;	//몬스터 웨이브 시간.

		//대기 몬스터 아이콘. 추가
		UIManager.instance.m_pGameUI.init_EnterMonIcon( );

		// Raid bosses of the boss-attack mode are marked not to hide.
		bool _useNoHide = instance.isRaidBossBattle && instance.battleState == BattleState.Move_CTBoss;
		Vector3		AllyPos		=	CastleManager.instance.getHeroStartPos(round, 1);
		
		for(int i = 0; i < _WaveList.Count; ++i )
		{
			// Only non-empty entries with delay 0 are made now; other non-empty entries just get
			// an incoming icon and spawn later from m_WaveList.
			if( _WaveList[i].tableID != 0 && _WaveList[i].delayTime == 0 )
			{
				UnitData	unit							= 	new UnitData( _WaveList[i].tableID, _WaveList[i].evolution, _WaveList[i].level, 0
				                                                         ,_WaveList[i].upgrade, _WaveList[i].skillLevelArr
				                                                         ,_WaveList[i].equipmentGradeValue
				                                                         ,_WaveList[i].equipmentUpgradeValue,_WaveList[i].polsCnt,_WaveList[i].spSkillList);
				unit.set_DropItem(_WaveList[i]);
				Vector3		pos								=	CastleManager.instance.getMonsterStartPos(round,_WaveList[i].position);
				// A raid boss ignores its table position and uses the castle's raid boss spawn
				// point; positions of 200 and up make sub units that cannot be touched and are not
				// counted.
				if(UtilMain.Check_RaidBossType(unit.unitTableData.monGroupType)) pos = CastleManager.instance.get_RaidBossSpwanPos;
				bool _bSub = _WaveList[i].position >= 200;
				bool _notouch = _bSub;
				
				ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( unit, pos, AllyPos , _WaveList[i].position , _bSub, _notouch,null);
				makeUnitController.bNoHide = _useNoHide;
				EffectManager.instance.addUIOneShotEffect("WaveMonSummons",null,pos);
				makeUnitController.set_AIState( AIState.IDLE);
				if(makeUnitController.get_UnitTable().monGroupType != MonGroupType.Breaker && !makeUnitController.bNoTouch) //타겟 고정이 아닐 경우 카운트에 잡히도록..
					m_nEnemyTeamCount++;

				

				// A raid boss becomes m_pRaidBossCon and enters SPAWN, with the guild raid or
				// server world boss setup chosen by the Move state; world bosses, and stage bosses
				// in boss-type stages or stage index 65, become m_pBossCon.
				if(UtilMain.Check_RaidBossType(unit.unitTableData.monGroupType)){
					m_pRaidBossCon = makeUnitController;
					makeUnitController.set_AIState( AIState.SPAWN );	
					if(battleState == BattleState.MoveRaidBattle){
						makeUnitController.init_GuildRaidUnit();
					}else if(battleState == BattleState.MoveServerWorldBossBattle){
						makeUnitController.Init_ServerWorldBossUnit();
					}
					SoundManager.instance.playUnitFxSound(m_pRaidBossCon.get_UnitTable().bossEnterSnd);
				}else if(unit.unitTableData.monGroupType == MonGroupType.WorldBoss){
					m_pBossCon = makeUnitController;
				}else if(unit.unitTableData.monGroupType == MonGroupType.StgBoss){
					if(GameData.SelectStage != null){
						StageTableData _stageData = TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex);
						if(_stageData != null){
							if(_stageData.stageType == StageType.Boss){		//보스방일때만
								m_pBossCon = makeUnitController;
							}
							if(_stageData.stageIndex == 65){
								m_pBossCon = makeUnitController;
							}
						}
					}
				}
			}					
			else if( _WaveList[i].tableID != 0 )
			{
				UIManager.instance.m_pGameUI.set_EnterMonIcon(_WaveList[i]);
			}
		}
	}
	#endregion
	//실제 보스 레이드 RaidManager의 유닛 데이터서버 도착 메세지와 연동.미리 계산해 놓음.
	void make_RealRaidBossMon(){
		// The real raid boss is made at the origin from the server's unit data, faces 90 degrees
		// and is the only counted enemy.
		m_nEnemyTeamCount = 0;

		Vector3		_spawnPos		=	Vector3.zero;
		
		ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( realRaidBossUnitData, _spawnPos, _spawnPos , 1,false,false,null);
		EffectManager.instance.addUIOneShotEffect("WaveMonSummons",null,_spawnPos);
		makeUnitController.set_AIState( AIState.IDLE);
		makeUnitController.get_transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
		m_nEnemyTeamCount++;
		
		m_pBossCon = makeUnitController;			
	}

	
	//유저 데이터 서버에서 가져와 직접 계산해 매칭 정보에 실제 몬스터로 맞춰놓음.
	void makeUserBattleEnemy()
	{
		// Builds the rival team. Ordinary user battles place units at monster slots 6 to 10 in
		// order, using the count as the index so null entries leave no gap; the colosseum uses
		// slot i + 1 for position and i as the slot argument.
		m_nEnemyTeamCount = 0;

		Vector3		AllyPos		=	CastleManager.instance.getHeroStartPos(BattleRound.Round1 ,1);
		//5개 고정. 혹시 모르니 개선 가능성 열어둡니다.
		int[] _mapIndexArr = new int[5]{6,7,8,9,10};
		UserMain.instance.setPartyCombieData(RankBattleManager.instance.battleEnemyUser.unitList);
				
		GuildBuffData _GuildBuff = new GuildBuffData(GuildManager.instance.enemyGuildData);
		for( int i = 0; i < RankBattleManager.instance.battleEnemyUser.unitList.Count; ++i )
		{
			UnitData unit = RankBattleManager.instance.battleEnemyUser.unitList[i];
			if(unit == null)	continue;
			Vector3		pos								=	Vector3.zero;
			if(instance.battleState == BattleState.InitColosseumOfBloodBattle){
				pos = CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,i+1);
			}else{
				pos = CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,_mapIndexArr[m_nEnemyTeamCount]);
			}
			// Alchemy options are set before reset_UnitData, so the recomputed stats include them.
			unit.reset_AlchemyOptionList(RankBattleManager.instance.battleEnemyUser.get_UnitAlchemyOptionList(unit.unitTableID));
			unit.reset_UnitData(false,true,true,TribeType.None,_GuildBuff,RankBattleManager.instance.battleEnemyUser.teamSkillTree,false);
			ComponentController	makeUnitController		= null;
			if(instance.battleState == BattleState.InitColosseumOfBloodBattle){
				makeUnitController = UnitManager.instance.make_MonUnit( unit, pos, AllyPos , i,false,false,null);
			}else{
				makeUnitController = UnitManager.instance.make_MonUnit( unit, pos, AllyPos , _mapIndexArr[m_nEnemyTeamCount],false,false,null);
			}
			makeUnitController.set_AIState( AIState.IDLE);
			m_nEnemyTeamCount++;
		}
	}

	//챌린지 전략 몬스터는 조금 다르게  대해서 처리를 해줘야 한다.
	void makeChallengeTowerBattleEnemy()
	{
		// 모든 팀에 대해서 처리 .
		ChallengeTowerConceptData _teamData = ChallengeTowerManager.instance.GetSelectConceptData ();



		// Rebuilds the challenge tower enemy side from the selected waves. Hero-team entries are
		// skipped, entries with no delay spawn now with mode-specific sub and no-touch flags, and
		// delayed entries go into m_WaveList for make_MonsterWave.
		UnitManager.instance.release_MonsterUnit();
		m_nEnemyTeamCount = 0;
		m_nTotalWaveCount = 1;
		
		waveTime	= 0;	//몬스터 웨이브 시간.

		// The wave list object is reused when it exists.
		if(m_WaveList == null){
			m_WaveList = new List<WaveMonData>();
		}else{
			m_WaveList.Clear();
		}

		//대기 몬스터 아이콘. 추가
		UIManager.instance.m_pGameUI.init_EnterMonIcon( );


		Vector3		pos								=	Vector3.zero;
		Vector3		AllyPos							=	CastleManager.instance.getHeroStartPos(BattleRound.Round1 ,163);

		List<ChallengeTowerWaveData> _cList = ChallengeTowerManager.instance.GetSelectWaveData();
		for(int i = 0; i <	_cList.Count; ++i)
		{
			if(_cList[i].ChallengeTowerTeam == ChallengeTowerTeam.HERO){
				continue;
			}

			UnitData units = new UnitData( _cList[i].MonIndex	, _cList[i].MonEvolution, _cList[i].MonLevel, 0, _cList[i].MonUpgrade, _cList[i].SkillList.ToArray (), _cList[i].MonEquipGrade, _cList[i].MonEquipUpgrade, _cList[i].MonPolishing, null );
			if(_cList[i].MonIndex	!= 0 && _cList[i].MonDelayTime == 0 )
			{
				pos							= CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,_cList[i].Position);
				bool _bSub					= false;
				bool _notouch				= false;
				
				// AVOID bosses and ARRIVE mode targets cannot be touched and do not count as
				// enemies; ARRIVE bosses are sub units that can still be touched.
				if(_teamData.Mode == ChallengeTowerMode.AVOID && _cList[i].ChallengeTowerTeam == ChallengeTowerTeam.BOSS){
					// 난투 보스 의 경우 타겟팅 블록,  방해 유닛으로 한다.
					_bSub = true;
					_notouch	= true;
				}else if(_teamData.Mode == ChallengeTowerMode.ARRIVE){
					// 간식 배달의 경우 보스는 무조건 보이는 방해자.
					// 간식의 경우 타겟팅 표식이 있다면 타겟 처리.
					if(_cList[i].ChallengeTowerTeam == ChallengeTowerTeam.BOSS){
						_bSub = true;
						_notouch = false;
					}else if(_cList[i].IsModeTarget){
						_bSub = true;
						_notouch = true;
					}
				}


				// Monster indexes 1155 to 1159 are always made as untouchable sub units.
				switch(_cList[i].MonIndex){
				case 1155:
				case 1156:
				case 1157:
				case 1158:
				case 1159:
				{
					_bSub	= true;
					_notouch	= true;
					break;
				}
				}
				// The entry index is stored before make_MonUnit runs.
				ChallengeTowerManager.instance.LoadingEnemyWaveDataIndex = i;
				ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( units, pos, AllyPos , _cList[i].Position , _bSub, _notouch,_cList[i]);
				makeUnitController.ChallengeWaveData = _cList[i];

				// A main skill cool time flag of 1 adds 1000 to the unit's skill cool time.
				if(_cList[i].MainSkillCoolTime == 1){
					makeUnitController.add_SkillCoolTime(1000);
				}
				
				if(_cList[i].IsModeTarget == true){
					makeUnitController.InitTarget();
					// In ARRIVE mode the target unit is registered with UnitManager;
					// check_BattleEnd measures hero distance to it.
					if(_teamData.Mode == ChallengeTowerMode.ARRIVE){
						UnitManager.instance.ChallengeTowerArriveModeTarget = makeUnitController;
					}
				}
				

				makeUnitController.bNoHide = false;
				
				EffectManager.instance.addUIOneShotEffect("WaveMonSummons",null,pos);
				makeUnitController.set_AIState( AIState.IDLE);
				
				if(makeUnitController.get_UnitTable().monGroupType != MonGroupType.Breaker && !makeUnitController.bNoTouch) //타겟 고정이 아닐 경우 카운트에 잡히도록..
					m_nEnemyTeamCount++;
				
			}					
			else if( _cList[i].MonIndex != 0 )
			{
				m_WaveList.Add(new WaveMonData(_cList[i]));

				waveTime = 0;
			}
		}
		// The total becomes the number of queued entries, replacing the 1 set above.
		m_nTotalWaveCount = m_WaveList.Count;
	}

	/// <summary>
	/// Builds this round's rival party at monster slots 6 to 10, using the enemy's alchemy options,
	/// guild buff and skill tree; null entries are skipped and leave no gap.
	/// </summary>
	void makeRankBattle15Enemy()
	{
		m_nEnemyTeamCount = 0;
		
		Vector3		AllyPos		=	CastleManager.instance.getHeroStartPos(BattleRound.Round1 ,1);
		//5개 고정. 혹시 모르니 개선 가능성 열어둡니다.
		int[] _mapIndexArr = new int[5]{6,7,8,9,10};
		UserMain.instance.setPartyCombieData(RankBattle15Manager.instance.battleEnemyUser.partyDataList[(int)rankBattle15Round].unitLIst);
		
		GuildBuffData _GuildBuff = new GuildBuffData(GuildManager.instance.enemyGuildData);
		for( int i = 0; i < RankBattle15Manager.instance.battleEnemyUser.partyDataList[(int)rankBattle15Round].unitLIst.Count; ++i )
		{
			UnitData unit = RankBattle15Manager.instance.battleEnemyUser.partyDataList[(int)rankBattle15Round].unitLIst[i];
			if(unit == null)	continue;
			Vector3		pos								=	CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,_mapIndexArr[m_nEnemyTeamCount]);
			unit.reset_AlchemyOptionList(RankBattle15Manager.instance.battleEnemyUser.get_UnitAlchemyOptionList(unit.unitTableID));
			unit.reset_UnitData(false,true,true,TribeType.None,_GuildBuff,RankBattle15Manager.instance.battleEnemyUser.teamSkillTree,false);
			ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( unit, pos, AllyPos , _mapIndexArr[m_nEnemyTeamCount],false,false,null);
			makeUnitController.set_AIState( AIState.IDLE);
			m_nEnemyTeamCount++;
		}
	}

	/// <summary>
	/// Starts the three battle: both sides' towers are made and counted, then the first hero and
	/// first enemy through make_ThreeBattleUnit.
	/// </summary>
	void makeThreeBattleEnemy(){
		m_nMyTeamCount = 0;
		m_nEnemyTeamCount = 0;
		Vector3 _towerPos;
		// The flag is true when the hero side's zone is Blue; it picks which side's tower
		// positions each team uses, and towers use index 0 of the opposite side as their target
		// point.
		bool _redTeamZone	=	ThreeBattleManager.instance.teamZone(TeamType.Hero) == TeamZone.Blue;	
		Vector3 _myPos	= CastleManager.instance.getHeroTowerPos(_redTeamZone ? TeamType.Hero : TeamType.Monster,0);
		Vector3 _enemyPos = Vector3.zero;		
		//아군 무적용 타워
		for(int i = 0; i < ThreeBattleManager.instance.myTowerList.Count; ++i){
			_enemyPos	= CastleManager.instance.getHeroTowerPos(_redTeamZone ? TeamType.Monster : TeamType.Hero ,i);
			ThreeBattleManager.instance.myTowerList[i].reset_UnitData(false,false,false,TribeType.None,null,null,false);
			ComponentController _tower = UnitManager.instance.make_HeroUnit(ThreeBattleManager.instance.myTowerList[i],_enemyPos, _myPos, i, false, false);
			// Each tower gets a network key so socket messages can refer to it.
			_tower.netUnitKey = ThreeBattleManager.instance.getNetUnitKey(TeamType.Hero);
			ThreeBattleManager.instance.addTower(TeamType.Hero,i,_tower);
			_tower.set_AIState(AIState.IDLE);
			m_nMyTeamCount++;
		}
		_redTeamZone = ThreeBattleManager.instance.teamZone(TeamType.Monster) == TeamZone.Blue;
		//최초 내 타워 위치만 미리 세팅.
		_towerPos	= CastleManager.instance.getHeroTowerPos(_redTeamZone ? TeamType.Hero : TeamType.Monster,0);

		for(int i = 0; i < ThreeBattleManager.instance.enemyTowerList.Count; ++i){
			_enemyPos	= CastleManager.instance.getHeroTowerPos(_redTeamZone ? TeamType.Monster : TeamType.Hero,i);
			ThreeBattleManager.instance.enemyTowerList[i].reset_UnitData(false,false,false,TribeType.None,null,null,false);
			ComponentController _tower = UnitManager.instance.make_MonUnit(ThreeBattleManager.instance.enemyTowerList[i], _enemyPos, _towerPos, i, false, false,null);
			_tower.netUnitKey = ThreeBattleManager.instance.getNetUnitKey(TeamType.Monster);
			ThreeBattleManager.instance.addTower(TeamType.Monster,i, _tower);
			_tower.set_AIState(AIState.IDLE);
			m_nEnemyTeamCount++;
		}
		m_nThreeMakeUnitNum		= 0;
		m_nThreeMakeEnemyNum	= 0;
		make_ThreeBattleUnit(m_nThreeMakeUnitNum, true);
	}

	/// <summary>
	/// Makes three battle hero number _nIndex. Its start point comes from the zone flag, either
	/// hero start slot _nIndex or a monster slot from pvpEnemyPos; the first unit gets no UI slot
	/// or revival effect, later ones get both. The next reinforcement time is set and the counter
	/// advanced.
	/// </summary>
	void make_ThreeBattleUnit(int _nIndex, bool bMakeEnemy){
		UserMain.instance.setPartyCombieData(GameData.battlePartyList);

		GuildBuffData _GuildBuff = new GuildBuffData(GuildManager.instance.myGuildData);
		//아군 유닛 생성
		bool		_redTeamZone		=	ThreeBattleManager.instance.teamZone(TeamType.Hero) == TeamZone.Blue;		
		UnitData _data = UserMain.instance.get_UnitData( GameData.battlePartyList[_nIndex] );
		_data.reset_UnitData(false,true,true,TribeType.None,_GuildBuff,UserMain.instance.teamSkillTree,false);
		Vector3		pos		= _redTeamZone ? CastleManager.instance.getHeroStartPos(BattleRound.Start ,_nIndex) : CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,pvpEnemyPos[_nIndex]);

		
		Vector3		AllyPos = _redTeamZone ? CastleManager.instance.getHeroTowerPos(TeamType.Monster ,0) : CastleManager.instance.getHeroTowerPos(TeamType.Hero ,0);
		
		
		ComponentController	_addCon		=	UnitManager.instance.make_HeroUnit(_data
		                                                                      ,pos
		                                                                      ,AllyPos,_redTeamZone ? _nIndex : pvpEnemyPos[_nIndex],false,false);
		_addCon.netUnitKey = ThreeBattleManager.instance.getNetUnitKey(TeamType.Hero);
		ComponentController	_nCtr		=	_addCon;
		_nCtr.set_AIState( AIState.IDLE );
		m_nMyTeamCount++;
		if(m_nThreeMakeUnitNum > 0){

			UIManager.instance.m_pGameUI.add_InGameUI(m_nThreeMakeUnitNum,_addCon);
			EffectManager.instance.make_SkCmdEffect(SkillCommandType.Revival, _addCon);	//부활 이펙트 추가.
		}
		
		// The first call always makes an enemy too; check_MakeHero passes the AI flag, so against
		// a player enemies are added only through make_ThreePvpEnemy.
		if(bMakeEnemy)
			make_ThreePvpEnemy();
		m_ThreeMakeUnitTime = TimeManager.instance.Now.AddSeconds(DefineClass.NEXT_ThreeBattleUnitTime);
		m_nThreeMakeUnitNum++;
	}
	
	/// <summary>
	/// Makes enemy number m_nThreeMakeEnemyNum from the rival's unit list, with the rival's guild
	/// and alchemy data. The revival effect depends on the hero counter, which is still 0 during
	/// the first make_ThreeBattleUnit call, so the first enemy enters without it.
	/// </summary>
	public void make_ThreePvpEnemy(){
		UserMain.instance.setPartyCombieData(ThreeBattleManager.instance.battleEnemyUser.unitList);

		// 서버에서 옴.
		GuildManager.instance.enemyGuildData.guildIndex = ThreeBattleManager.instance.battleEnemyUser.GudIdx;
		GuildManager.instance.enemyGuildData.Level = ThreeBattleManager.instance.battleEnemyUser.GudLv;

		int		_nIndex		= this.m_nThreeMakeEnemyNum;
		UnitData	unitData	= ThreeBattleManager.instance.battleEnemyUser.unitList[_nIndex];
		unitData.reset_AlchemyOptionList(ThreeBattleManager.instance.battleEnemyUser.get_UnitAlchemyOptionList(unitData.unitTableID));
		
		unitData.reset_UnitData(false,true,true,TribeType.None,new GuildBuffData(GuildManager.instance.enemyGuildData),ThreeBattleManager.instance.battleEnemyUser.teamSkillTree,false);
		
		bool			_redTeamZone		=	ThreeBattleManager.instance.teamZone(TeamType.Monster) == TeamZone.Blue;
		Vector3		pos		= _redTeamZone ? CastleManager.instance.getHeroStartPos(BattleRound.Start ,_nIndex) : CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,pvpEnemyPos[_nIndex]);
							
		Vector3		AllyPos		=	_redTeamZone ? CastleManager.instance.getHeroTowerPos(TeamType.Monster ,0) : CastleManager.instance.getHeroTowerPos(TeamType.Hero ,0);
		
		
		ComponentController	_addCon		=	UnitManager.instance.make_MonUnit(unitData
		                                                                     ,pos
		                                                                     ,AllyPos, _redTeamZone ? _nIndex : pvpEnemyPos[_nIndex],false,false,null);
		_addCon.netUnitKey = ThreeBattleManager.instance.getNetUnitKey(TeamType.Monster);
		ComponentController	_nCtr		=	_addCon;
		_nCtr.set_AIState( AIState.IDLE );
		m_nEnemyTeamCount++;
		
		if(m_nThreeMakeUnitNum > 0){
			EffectManager.instance.make_SkCmdEffect(SkillCommandType.Revival, _addCon);	//부활 이펙트 추가.
		}
		m_nThreeMakeEnemyNum++;
	}
	// 교전의 경우 유닛 자동 생성.
	void check_MakeHero(){
		// Reinforcements stop at three heroes; each arrives when the wall clock reaches the time
		// set by the previous one.
		if(m_nThreeMakeUnitNum < 3 && m_ThreeMakeUnitTime <= TimeManager.instance.Now )
			make_ThreeBattleUnit(m_nThreeMakeUnitNum, ThreeBattleManager.instance.aiEnemy);
		
	}

	/// <summary>
	/// Line offset along x for guild unit _index of _maxNum: even indexes go left, odd right, 20
	/// apart, and odd team sizes shift by 10. Five units get 0, 20, -20, 40, -40; four get -10, 10,
	/// -30, 30.
	/// </summary>
	Vector3 get_GuildBattleStartPos(int _index, int _maxNum){
		float _width = 20;
		float _gapX = _maxNum % 2 == 0 ? 0 : _width / 2;
		int _posX = _index % 2 == 0 ? (int)(-_width / 2): (int)(_width / 2);
		int _posZ = _index / 2;
		_posZ = _index % 2 == 0 ? -_posZ : _posZ;
		return new Vector3(_gapX + _posX + _posZ * _width,0,0);
	}
	/// <summary>
	/// Height offset above the center that the victory camera looks at.
	/// </summary>
	private Vector3 centerAddY = new Vector3(0,heroGap,0);
	
	private Vector3[] endHeroPos = new Vector3[5];
	/// <summary>
	/// Order in which living heroes fill the victory slots, middle first.
	/// </summary>
	private int[] heroSequence = new int[]{2,1,3,0,4};
	/// <summary>
	/// Monster start slots used for three battle units on the other zone; three entries for the
	/// three units.
	/// </summary>
	private int[]	pvpEnemyPos = new int[]{3,1,5};
	/// <summary>
	/// Depth of each victory and guild slot, giving a V shape of -15, 0, 15, 0, -15.
	/// </summary>
	private float[] heroZArr = new float[]{-heroGap,0,heroGap,0,-heroGap};
	
	
	/// <summary>
	/// Guild battle line slot for indexes 0 to 4: x goes from -30 to 30 in steps of 15 with depth
	/// from heroZArr; monster lines are turned half around and moved to z 63, heroes to z -63. Hero
	/// slot 0 is (-30, y, -78), monster slot 0 is (30, y, 78). Other indexes log an error and give
	/// zero.
	/// </summary>
	Vector3 get_GuildBattlePos(int _index, TeamType _teamType){
		
		Vector3 _centerPos = Vector3.zero;
		_centerPos.z = _teamType == TeamType.Hero ? -63 : 63;
		
		float _gap = heroGap;
		float _x = 0;
		switch(_index){
		case 0:		_x = _gap * -2;		break;
		case 1:		_x = -_gap;			break;
		case 2:		_x = 0;				break;
		case 3:		_x = _gap;			break;
		case 4:		_x = _gap * 2;		break;
		default:
			Debug.LogError("get_GuildBattlePos OutOfRange:" + _index + " : " + _teamType);
			return Vector3.zero;
		};
		Vector3 _pos = new Vector3(_x,1.574439f,heroZArr[_index]);
		_pos = Quaternion.Euler(0,_teamType == TeamType.Hero ? 0 : 180,0) * _pos;
		
		_pos += _centerPos;
		return _pos;
		
	}

	/// <summary>
	/// Places the enemy guild in a line around the guild battle hero anchor, turned by the angle
	/// from the hero anchor to the monster anchor, with only the first team active and the rest
	/// waiting.
	/// </summary>
	void makeGuildBattleEnemy()
	{
		m_nEnemyTeamCount = 0;

		Vector3		HeroPos = DefineClass.gGuildBattleHeroPos;
		Vector3 monPos = DefineClass.gGuildBattleMonPos;
		
		float _depth = monPos.z - HeroPos.z;
		float _width = monPos.x - HeroPos.x;
		
		float angle	= Mathf.Atan2(_depth,_width) * Mathf.Rad2Deg;
		
		int			_nMax			=	GuildManager.instance.enemyGuildUnitList.Count;
		GuildBuffData _GuildBuff = new GuildBuffData(GuildManager.instance.enemyGuildData);
		List<GuildUnitData>	_unitList	=	GuildManager.instance.enemyGuildUnitList;
		for(int i = 0; i < _nMax; ++i )
		{
			if(_unitList[i].unitData == null) continue;
			Vector3 _SpawnPos		=	get_GuildBattleStartPos(i,_nMax);
			_SpawnPos = Quaternion.Euler(0,-angle + 90,0) * _SpawnPos;
			_SpawnPos += HeroPos;
			
			_unitList[i].unitData.reset_AlchemyOptionList(GuildManager.instance.get_EnemyAlchemyOpList(_unitList[i].guildListIndex));
			_unitList[i].unitData.reset_UnitData(false,true,_GuildBuff,null );
			Vector3		_AllyPos		=	_SpawnPos + monPos;
			ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( _unitList[i].unitData, _SpawnPos, _AllyPos , m_nEnemyTeamCount,i,false,false,null);
			makeUnitController.set_AIState( AIState.IDLE);
			makeUnitController.bFirstTeam		= _unitList[i].bFirst; //first만 보여준다.
			makeUnitController.bWait				= makeUnitController.bFirstTeam ? false : true;
			
			m_nEnemyTeamCount++;
			
		}
	}

	/// <summary>
	/// Builds the Elba monster team from monsters whose saved HP is above zero, at slots 2, 6, 8,
	/// 10 and 14 in order, restoring saved HP and skill gauge.
	/// </summary>
	void makeElbaBattleEnemy(){
		if(GuildManager.instance.enemyGuildData != null){
			// The enemy guild index and level are cleared before the Elba units are made.
			GuildManager.instance.enemyGuildData.guildIndex = 0;
			GuildManager.instance.enemyGuildData.Level = 0;
		}
		m_nEnemyTeamCount = 0;
		
		Vector3		AllyPos		=	CastleManager.instance.getHeroStartPos(BattleRound.Round1 ,1);
		
		int[] _mapIndexArr = new int[5]{2,6,8,10,14};
		ElbaMonsterData _teamData = (ElbaMonsterData)ElbaManager.instance.selectElbaData;
		
		UserMain.instance.setPartyCombieData(_teamData.monsterDataList);			
		
		for( int i = 0; i < _teamData.monsterDataList.Count; ++i )
		{
			if(ElbaManager.instance.get_MonElbaUnitData(i).hpPer > 0){
				Vector3		pos								=	CastleManager.instance.getMonsterStartPos(BattleRound.Round1 ,_mapIndexArr[m_nEnemyTeamCount]);
				_teamData.monsterDataList[i].reset_UnitData(false,true,true,TribeType.None,null,_teamData.teamSkillTree,false );
				ComponentController	makeUnitController		=	UnitManager.instance.make_MonUnit( _teamData.monsterDataList[i], pos, AllyPos , _mapIndexArr[m_nEnemyTeamCount],false,false,null);
				makeUnitController.set_ElbaHpGauge(ElbaManager.instance.get_MonElbaUnitData(i).hpPer);
				makeUnitController.set_ElbaSkillGauge(ElbaManager.instance.get_MonElbaUnitData(i).skillCoolPerArr[0]);
				makeUnitController.set_AIState( AIState.IDLE);
				m_nEnemyTeamCount++;
			}
		}
	}

	//길드전
	public void setGuildBattleUnitDie( ComponentController _dieUnitCon)
	{
		
		//현재 같은 팀 캐릭터 소환중 지워짐을 방지하기 위해 다른 팀 체크
		TeamType teamType = _dieUnitCon.get_TeamType();
		// Replaces a fallen guild battle unit: the first unused reserve of the same side appears
		// where it fell, in its start slot, with change protection, skill cool time raised and its
		// main skill started. One reserve per death; on the enemy side the fallen entry is marked
		// dead and the kill is shown.
		if(teamType == TeamType.Hero){
			for(int i = 0; i < GuildManager.instance.myGuildUnitList.Count; ++i ){
				if(!GuildManager.instance.myGuildUnitList[i].bUse){
					Vector3 _dieUnitPos = _dieUnitCon.get_Pos();
					GuildManager.instance.myGuildUnitList[i].unitData.reset_UnitData(false,true,new GuildBuffData(GuildManager.instance.myGuildData),UserMain.instance.teamSkillTree);
					ComponentController _addCon
						= UnitManager.instance.make_HeroUnit(GuildManager.instance.myGuildUnitList[i].unitData
						                                     ,_dieUnitPos,
						                                     Vector3.zero, 
						                                     _dieUnitCon.roundStartPos,
															false,false);
					_addCon.set_AIState( AIState.IDLE );
					_addCon.bFirstTeam	= false;
					_addCon.bWait		= false;
					GuildManager.instance.myGuildUnitList[i].bUse = true;
					UIManager.instance.m_pGameUI.set_GuildBattleUnitDie(_dieUnitCon, _addCon, true);
					Object	_endObj	= Resources.Load("Effect/Etc/GuildBattleChange");
					Object.Instantiate(_endObj, _dieUnitPos,Quaternion.identity);
					_addCon.add_guildChangeUnbeatable(1);
					_addCon.add_SkillCoolTime(1000);
					_addCon.run_MainSkill(true);
					break;
				}
			}
		}else{
			if(_dieUnitCon.guildUnitListIndex >= 0 && _dieUnitCon.guildUnitListIndex < GuildManager.instance.enemyGuildUnitList.Count){
				GuildManager.instance.enemyGuildUnitList[_dieUnitCon.guildUnitListIndex].bDie = true;
			}
			for(int i = 0; i < GuildManager.instance.enemyGuildUnitList.Count; ++i ){
				if(!GuildManager.instance.enemyGuildUnitList[i].bUse){
					Vector3 _dieUnitPos = _dieUnitCon.get_Pos();
					GuildManager.instance.enemyGuildUnitList[i].unitData.reset_AlchemyOptionList(GuildManager.instance.get_EnemyAlchemyOpList(GuildManager.instance.enemyGuildUnitList[i].guildListIndex));
					GuildManager.instance.enemyGuildUnitList[i].unitData.reset_UnitData(false,true,new GuildBuffData(GuildManager.instance.enemyGuildData),null);
					ComponentController _addCon
						= UnitManager.instance.make_MonUnit(GuildManager.instance.enemyGuildUnitList[i].unitData
						                                    ,_dieUnitPos,
						                                    Vector3.zero, 
						                                    _dieUnitCon.roundStartPos,
						                                    i,
						                                    false,false,null);
					_addCon.set_AIState( AIState.IDLE );
					_addCon.bFirstTeam	= false;
					_addCon.bWait		= false;
					GuildManager.instance.enemyGuildUnitList[i].bUse = true;
					Object	_endObj	= Resources.Load("Effect/Etc/GuildBattleChange");
					Object.Instantiate(_endObj, _dieUnitPos,Quaternion.identity);
					_addCon.add_guildChangeUnbeatable(1);
					_addCon.add_SkillCoolTime(1000);
					_addCon.run_MainSkill(true);
					break;
				}
			}
			UIManager.instance.m_pGameUI.set_GuildBattleUnitDie(_dieUnitCon, null, false);
			UIManager.instance.m_pGameUI.set_GuildBattleKillInfo(_dieUnitCon,_dieUnitCon.lastAttacker);
		}
	}
	/// <summary>
	/// The team argument is the dying unit's team: a monster lowers the enemy count (the one
	/// makeMonster raises and check_BattleEnd reads), a hero the player's count. get_TeamUnitNum,
	/// get_TeamAllUnitNum and revival_Unit use the same mapping. In a guild battle, an enemy death
	/// that is not a revival also adds one to the kill count that set_GuildBattleResult sends.
	/// </summary>
	public void setUnitDie(TeamType _team, bool _bRevival)
	{
		// The counts can go below zero; check_BattleEnd treats zero or less as a side wiped out.
		if(_team == TeamType.Monster){
			m_nEnemyTeamCount--;
			if(battleState == BattleState.GuildBattle && !_bRevival)	m_nGuildBattleKillCount++;
		}else{
			m_nMyTeamCount--;
		}
	}
	public int get_TeamUnitNum(TeamType _team)
	{
		if(_team == TeamType.Monster){
			return m_nEnemyTeamCount;
		}
		return m_nMyTeamCount;
	}
	//소환 몹 남는 거 확인.
	public void setSummonUnitDie( TeamType _team )
	{
		// Counterpart of the summon increments in makeSummonUnit and makePvpSummonUnit, with the
		// same team mapping.
		if(_team == TeamType.Monster)
		{
			--m_nEnemySummonUnitNum;
		}else{
			--m_nMySummonUnitNum;
		}
	}
	

	/// <summary>
	/// In the PvP state range only counted members are returned; other battles add the side's
	/// summons.
	/// </summary>
	public int get_TeamAllUnitNum(TeamType _team)
	{
		if(isPvpBattle()  ){
			
			if(_team == TeamType.Monster){
				return m_nEnemyTeamCount;
			}
			return m_nMyTeamCount;
		}else{
			if(_team == TeamType.Monster){
				return m_nEnemySummonUnitNum + m_nEnemyTeamCount;
			}
			return m_nMySummonUnitNum + m_nMyTeamCount;
		}
	}


	//==========================
	public bool isFirstSkillWait		{get{ return m_fFirstSkWaitTime > 0;}}
	
	/// <summary>
	/// Living summons per side, separate from the member counts, so summons alone never decide
	/// check_BattleEnd.
	/// </summary>
	int m_nEnemySummonUnitNum = 0;
	int m_nMySummonUnitNum = 0;
	
	
	//--------------------------------------------------
	private Camera testCamera = null;
	/// <summary>
	/// Guild intro line effect, destroyed when the intro ends or in releaseBattle.
	/// </summary>
	private GameObject testEffect = null;
	Vector3 m_vStartPos = Vector3.zero;
	Quaternion m_qStarQuat = Quaternion.identity;
	
	/// <summary>
	/// Length of the current timed sub-step; the guild intro and the victory sequence share it.
	/// </summary>
	float effectTime = 0f;
	Vector3 startCameraPos = Vector3.zero;
	
	Vector3 targetObjPos = Vector3.zero;
	
	float	effectAngle = 0;
	/// <summary>
	/// Total yaw the victory orbit turns, already reduced to the shorter direction.
	/// </summary>
	float endAngle = 0;
	
	float   effectValue = 0;
	Vector3 effectPos = Vector3.zero;
	Vector3 endPos = Vector3.zero;
	
	/// <summary>
	/// Scene center shared by the guild intro and the victory sequence; units and the camera face
	/// it.
	/// </summary>
	Vector3 centerPos = Vector3.zero;
	
	/// <summary>
	/// Decides whether the battle ends this frame. A selected Daily dungeon is checked first
	/// whatever the state, then each mode in turn; the last branch covers stage, boss, user and
	/// similar battles. A result calls set_Win or set_Lose, or sends it to the server in socket
	/// modes.
	/// </summary>
	void check_BattleEnd()
	{
		if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Daily){
			// A Daily win needs every enemy down and no wave left to spawn.
			if(m_nEnemyTeamCount <= 0 && m_WaveList.Count <= 0){
				set_Win();
			}else if(m_nMyTeamCount <= 0){
				set_Lose();
				ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.Fail);
			}
		}
		else if(battleState == BattleState.GuildBattle){
			if(m_nEnemyTeamCount <= 0)
			{
				set_Win();
			}else if(m_nMyTeamCount <= 0)
			{
				set_Lose();
			}else	if(roundPlayTime <= 0){
				set_Lose();
			}
		}else if(battleState == BattleState.RealRaidBattle){
			// The boss's HP is kept by the server, which takes each member's damage and answers
			// RAID_RESULT when it falls (NetSockets); the team down or the time up loses here.
			NetSockets.instance.SendRaidGameData();
			// Losing is decided locally when the team is down or time is up.
			if(m_nMyTeamCount <= 0 || roundPlayTime <= 0){
				RaidManager.instance.result = RaidResult.LOSE;
				set_RaidBattleEnd();
			}
		}else if(battleState == BattleState.ThreeBattle){
			// Against the AI, a fallen main tower decides at once. At time up the side with more
			// living towers wins; the first tie starts overtime by restarting the clock, and a
			// second tie is a draw. During overtime any tower difference ends the battle.
			if(ThreeBattleManager.instance.aiEnemy){
				if(ThreeBattleManager.instance.enemyMainTower != null && ThreeBattleManager.instance.enemyMainTower.get_AIState() == AIState.TombStone){
					NetSockets.instance.Send_AiGameResult(1);	//승
				}else if(ThreeBattleManager.instance.myMainTower != null && ThreeBattleManager.instance.myMainTower.get_AIState() == AIState.TombStone){
					NetSockets.instance.Send_AiGameResult(0);	//패배
				}else{
					int _nAliveTeamTower = 0;
					for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i ){
						if(UnitManager.instance.heroUnitList[i] != null && UnitManager.instance.heroUnitList[i].isTowerUnit && UnitManager.instance.heroUnitList[i].check_UnitLive())
							++_nAliveTeamTower;
					}
					int _nAliveEnemyTeamTower = 0;
					for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i ){
						if(UnitManager.instance.monUnitList[i] != null && UnitManager.instance.monUnitList[i].isTowerUnit && UnitManager.instance.monUnitList[i].check_UnitLive())
							++_nAliveEnemyTeamTower;
					}
					if(roundPlayTime <= 0){
						if(_nAliveTeamTower > _nAliveEnemyTeamTower){
							NetSockets.instance.Send_AiGameResult(1);	//승
						}else if(_nAliveTeamTower < _nAliveEnemyTeamTower){
							NetSockets.instance.Send_AiGameResult(0);	//패배
						}else{
							if(!m_bExtraTime) {
								m_bExtraTime = true;
								ThreeBattleManager.instance.BattleStartTime = TimeManager.instance.Now;
								PopupData	_data = new PopupData(TextData.RaidText[RaidStringType.THREEBATTLE_OVERTIME_MESSAGE], null);
								PopUpManager.instance.addPopDialog(PopUpUI.ThreeBattleOverTimePop, _data);
							} else {
								NetSockets.instance.Send_AiGameResult(2);	//무승부
							}
						}
					}else if(m_bExtraTime){
						if(_nAliveTeamTower > _nAliveEnemyTeamTower){
							NetSockets.instance.Send_AiGameResult(1);	//승
						}else if(_nAliveTeamTower < _nAliveEnemyTeamTower){
							NetSockets.instance.Send_AiGameResult(0);	//패배
						}else if(roundPlayTime <= 0){
							NetSockets.instance.Send_AiGameResult(2);	//무승부
						}
					}
				}
			}else{
				// Against a player the result is the server's (PVP_GAME_RESULT): it relays the
				// game data to the rival and reads the towers' HP in it.
				ThreeBattleManager.instance.SendGameData();
			}
		}
		// 랭크전15분 체크
		else if(battleState == BattleState.RankBattle15){
			if(m_nEnemyTeamCount <= 0)	{
				set_Win();
			}else if(m_nMyTeamCount <= 0){
				set_Lose();
			}else	if(roundPlayTime <= 0){
				// At time up each side's living HP is summed as integers, and a tie goes to the
				// player: 1500 against 1500 is a win.
				int _nMyHp = 0;
				int _nEnemyHp = 0;
				for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
					if(UnitManager.instance.heroUnitList[i] != null && UnitManager.instance.heroUnitList[i].check_UnitLive()){
						_nMyHp += (int)UnitManager.instance.heroUnitList[i].get_UnitData(StatType.Hp);
					}
				}
				for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i){
					if(UnitManager.instance.monUnitList[i] != null && UnitManager.instance.monUnitList[i].check_UnitLive()){
						_nEnemyHp += (int)UnitManager.instance.monUnitList[i].get_UnitData(StatType.Hp);
					}
				}
				m_bTimeOver = true;
				if(_nMyHp >= _nEnemyHp){
					set_Win();
				}else{
					set_Lose();
				}
			}
		}else if(battleState == BattleState.ThreeBattleResultWait){
			// 아무것도 처리하지 않음.  나의 전투 결과.
		}else if(battleState == BattleState.Battle_CTBoss){
			
			// Boss-attack rounds are won when enemies and queued waves are both gone.
			if(m_nEnemyTeamCount <= 0 && (m_WaveList == null || m_WaveList.Count <= 0))
			{
				set_Win();
			}
			else if(m_nMyTeamCount <= 0)
			{
				set_Lose();
				ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.Fail);
			}else if(roundPlayTime <= 0){	
				m_bTimeOver = true;
				set_Lose();
				ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.TimeOut);
			}
		}else if(battleState == BattleState.ColosseumOfBloodBattle) {
			// 체력 바닥날 때까지 하고 시간이 다 지나면 결과 결정.
			if(m_nEnemyTeamCount <= 0 && m_nMyTeamCount > 0)
			{
				set_Win();
			}else if(m_nEnemyTeamCount > 0 && m_nMyTeamCount <= 0){
				set_Lose();
			}else if(roundPlayTime <= 0 || ( m_nEnemyTeamCount == 0  && m_nMyTeamCount == 0)){
					m_bTimeOver = true;
					ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.TimeOut);
					float _myHp = 0;
					float _myMaxHp = 0;
					float _enemyHp = 0;
					float _enemyMaxHp = 0;
					for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
						if(UnitManager.instance.heroUnitList[i]!=null) {
							_myHp += UnitManager.instance.heroUnitList[i].get_UnitData(StatType.Hp);
							_myMaxHp += UnitManager.instance.heroUnitList[i].get_UnitData(StatType.MaxHp);
						}
					}
					for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i){
						if(UnitManager.instance.monUnitList[i]!=null) {
							_enemyHp += UnitManager.instance.monUnitList[i].get_UnitData(StatType.Hp);
							_enemyMaxHp += UnitManager.instance.monUnitList[i].get_UnitData(StatType.MaxHp);
						}
					}
					float _myHpRatio = _myHp / _myMaxHp;
					float _enemyHpRatio = _enemyHp / _enemyMaxHp;
					if(_myHpRatio >= _enemyHpRatio){
						set_Win();
					}else if(_myHpRatio < _enemyHpRatio){
						set_Lose();
					}
			}
		}else if(battleState == BattleState.ChallengeTowerBattle){
			// Challenge tower results depend on the selected concept mode.
			ChallengeTowerConceptData _convData =  ChallengeTowerManager.instance.GetSelectConceptData();
			// AVOID is won by outlasting the clock with anyone left.
			if(_convData.Mode == ChallengeTowerMode.AVOID){
				//보스가 살아있는데 남은 내팀이 있으면 승리함.
				if(m_nMyTeamCount <= 0){
					set_Lose();
				}else if(roundPlayTime <= 0 && m_nMyTeamCount > 0 ){
					set_Win();
				}
			} else if(_convData.Mode == ChallengeTowerMode.ARRIVE){
				// 남은 목표를 배정받은 것이 남아 있는 경우 패배. 
				if(m_nMyTeamCount <= 0){
					set_Lose();
				}else if(roundPlayTime <= 0 ){
					set_Lose();
				}else{
					// ARRIVE is won when any other hero comes within 8 units of the target's local
					// position; with no target registered the check is skipped.
					ComponentController _target = UnitManager.instance.ChallengeTowerArriveModeTarget;
                    if (_target == null)
                    {
                        return;
                    }
					List<ComponentController> _heroUnitList = UnitManager.instance.heroUnitList;
					float _dis = 0f;
					for(int i = 0; i < _heroUnitList.Count; ++i ){
						if(_heroUnitList[i] !=_target){
							_dis = Mathf.Abs(Vector3.Distance(_heroUnitList[i].get_transform.localPosition, _target.get_transform.localPosition));
							if(_dis < 8f){
								set_Win();
								break;
							}
						}
					}
				}
			}else if(_convData.Mode == ChallengeTowerMode.BATTLE){
				//몬스터 전투		
				if(m_nEnemyTeamCount <= 0 && (m_WaveList == null || m_WaveList.Count <= 0)){
					set_Win();
				}else if(m_nMyTeamCount <= 0){
					set_Lose();
				}else if(roundPlayTime <= 0){	
					set_Lose();
				}
			}else if(_convData.Mode == ChallengeTowerMode.DESTRUCTION){
				if(roundPlayTime <= 0){
					set_Lose();
				}else if(m_nMyTeamCount <= 0){
					set_Lose();
				}else{
					//적 보스 늑대 가 없는지 확인한다.
					List<ComponentController>	_enemyList = UnitManager.instance.monUnitList;
					// DESTRUCTION is won when any enemy marked as the mode target is dead.
					for(int i = 0; i < _enemyList.Count ; ++i){
						if(_enemyList[i].ChallengeWaveData != null){
							if(_enemyList[i].ChallengeWaveData.IsModeTarget && !_enemyList[i].check_UnitLive()){
								set_Win();
								break;
							}
						}
					}
				}
			}else if(_convData.Mode == ChallengeTowerMode.ESCORT){
				//간식을 호위한다.
				if(roundPlayTime <= 0 ){
					set_Win();
				}else if(m_nEnemyTeamCount <= 0 && (m_WaveList == null || m_WaveList.Count <= 0)){
					set_Win();
				}else{
					List<ComponentController> _heroUnitList = UnitManager.instance.heroUnitList;
					for(int i = 0 ; i < _heroUnitList.Count ; ++i ){
						if(_heroUnitList[i].ChallengeWaveData != null){
							if(_heroUnitList[i].ChallengeWaveData.IsModeTarget && !_heroUnitList[i].check_UnitLive()){
								set_Lose();
								break;
							}
						}
					}
				}
			}


		}else{
			// Stage battles that run out of enemies win, except that Battle and StgBossBattle in
			// Round3 play the victory sequence first, and a tutorial case loses.
			if(m_nEnemyTeamCount <= 0 && (m_WaveList == null || m_WaveList.Count <= 0))
			{
				if((battleState == BattleState.Battle || battleState == BattleState.StgBossBattle) && battleRound == BattleRound.Round3)
					instance.set_BattleState(BattleState.WinEffect );
				else if(UserMain.instance.normalStageIndex == 0 && TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST))
					set_Lose();
				else
					set_Win();
			}else if(m_nMyTeamCount <= 0)
			{
				set_Lose();
				ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.Fail);
			}else if(roundPlayTime <= 0){	
				m_bTimeOver = true;
				set_Lose();
				ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.TimeOut);
			}
		}
	}
	
	/// <summary>
	/// Stores the win and enters the mode's next state. Battle, WinEffect and the boss-attack
	/// battle advance the round first, which updateWaitResult, updateWaitResultCTBoss and
	/// EndCheckStoryPlay rely on; StgBossBattle keeps its round. The three battle only sends the
	/// result to the socket server.
	/// </summary>
	void set_Win()
	{
		set_BattleResult(BattleResult.Win);


		if(battleState == BattleState.Battle || battleState == BattleState.WinEffect)
		{
			m_BattleRound = m_BattleRound + 1;			
			set_BattleState( BattleState.WaitResult );
		}else if(battleState == BattleState.Battle_CTBoss){
			m_BattleRound = m_BattleRound + 1;			
			set_BattleState( BattleState.WaitResult_CTBoss );
		}else if(battleState == BattleState.StgBossBattle){	//보스방일 경우
			set_BattleState( BattleState.WaitResult );
		}else if(battleState == BattleState.UserBattle){
			set_BattleState( BattleState.UserBattleResult );
		}else if(battleState == BattleState.RankBattle15){
			set_BattleState( BattleState.RankBattle15RoundEnd);
		}else if(battleState == BattleState.ElbaBattle){
			set_BattleState( BattleState.ElbaBattleResult );
		}else if(battleState == BattleState.GuildBattle){
				set_BattleState(BattleState.GuildBattleResult);
		}else if(battleState == BattleState.ServerWorldBossBattle){
			set_BattleState( BattleState.ServerWorldBossBattleResult );
		}else if(battleState == BattleState.ColosseumOfBloodBattle){
			set_BattleState( BattleState.ColosseumOfBloodBattleResult );
		}else if(battleState == BattleState.ChallengeTowerBattle){
			set_BattleState( BattleState.ChallengeTowerBattleResult );
		}else if(battleState == BattleState.GuildRaid){
			set_BattleState( BattleState.GuildRaidResult );
		}else if(battleState == BattleState.ThreeBattle){
			Debug.LogError("set_Win battleState ThreeBattle Result Only Socket Server");
			NetSockets.instance.Send_AiGameResult(1);
		}

	}
	/// <summary>
	/// Normal dungeon stages at index 67 or below, 70 and 73 always give three stars. Otherwise
	/// survivors decide: a full party gives 3, one member lost 2, more lost 1, so a party of 5 with
	/// 4 left earns 2.
	/// </summary>
	int get_BattleStarNum()
	{
		if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Normal ){
			if(GameData.SelectStage.stageIndex <= 67 || GameData.SelectStage.stageIndex == 70 || GameData.SelectStage.stageIndex == 73){
				return 3;
			}
		}
		if(m_nMyTeamCount >= GameData.battlePartyList.Count ) return 3;
		if(m_nMyTeamCount >= GameData.battlePartyList.Count -1) return 2;
		return 1;		
	}
	
	/// <summary>
	/// Stores the loss and enters the mode's next state; stage and boss-attack losses also zero the
	/// star count.
	/// </summary>
	void set_Lose()
	{
		set_BattleResult(BattleResult.Lose);

		if(battleState == BattleState.Battle || battleState == BattleState.StgBossBattle )
		{			
			set_BattleState( BattleState.WaitResult );
			GameData.StageStarNum = 0;
		}else if(battleState == BattleState.Battle_CTBoss){
			set_BattleState( BattleState.WaitResult_CTBoss );
			GameData.StageStarNum = 0;
		}else if(battleState == BattleState.UserBattle){
			set_BattleState( BattleState.UserBattleResult );
		}else if(battleState == BattleState.RankBattle15){
			set_BattleState( BattleState.RankBattle15RoundEnd );
		}else if(battleState == BattleState.ElbaBattle){
			set_BattleState( BattleState.ElbaBattleResult );
		}else if(battleState == BattleState.ServerWorldBossBattle){
			set_BattleState( BattleState.ServerWorldBossBattleResult );
		}else if(battleState == BattleState.ColosseumOfBloodBattle){
			set_BattleState( BattleState.ColosseumOfBloodBattleResult );
		}else if(battleState == BattleState.ChallengeTowerBattle){
			set_BattleState( BattleState.ChallengeTowerBattleResult );
		}else if(battleState == BattleState.GuildBattle){
			set_BattleState(BattleState.GuildBattleResult);
		}else if(battleState == BattleState.GuildRaid){
			set_BattleState(BattleState.GuildRaidResult);
		}else if(battleState == BattleState.ThreeBattle){
			Debug.LogError("set_Lose battleState ThreeBattle Result Only Socket Server");
			NetSockets.instance.Send_AiGameResult(0);
		}
	}
	
	/// <summary>
	/// Only acts during a battle whose result is still None. Most modes simply lose; the server
	/// world boss is released at once, and the three battle reports a loss to the AI or gives up
	/// against a player.
	/// </summary>
	public void setSurrenderBattle(){
		if(!isBattleState() )	return;
		if(battleResult != BattleResult.None )	return;
		
		if(battleState == BattleState.UserBattle){
			set_Lose();
		}else if(battleState == BattleState.RankBattle15){
			set_Lose();
		}else if(battleState == BattleState.GuildBattle){
			set_Lose();
		}else if(battleState == BattleState.GuildRaid){
			set_Lose();
		}else if(battleState == BattleState.ServerWorldBossBattle){
			instance.set_BattleState(BattleState.ReleaseBattle);
			Main.instance.set_State(MainState.EndGame);
		}else if(battleState == BattleState.ColosseumOfBloodBattle){
			set_Lose();
		}else if(battleState == BattleState.ChallengeTowerBattle){
			set_Lose();
		}else if(battleState == BattleState.ThreeBattle){
			if(ThreeBattleManager.instance.aiEnemy){
				NetSockets.instance.Send_AiGameResult(0);
			}else{
				NetSockets.instance.SendGiveUp();
			}
		}
	}

	/// <summary>
	/// Opens the pause popup unless a tutorial runs, an end or boss sequence is playing, or the
	/// game is already paused.
	/// </summary>
	public void pauseGamePop(){
		if(TutoManager.instance.IsPlay)	return;
		if(battleState == BattleState.WinEffect || battleState == BattleState.BossEffect
		   || battleState == BattleState.Clear || battleState == BattleState.Lose)	return;
		if(TimeManager.instance.timeState == TimeState.GamePause)	return;

		TimeManager.instance.set_TimeState(TimeState.GamePause);
		PopUpManager.instance.addPopDialog(PopUpUI.GamePausePopup, null);
	}
	
	
	/// <summary>
	/// Shows the hidden monster team and spawns the boss entrance effect; the state stays in
	/// BossEffect until endBossEffect.
	/// </summary>
	public void startBossEffect(){
		UnitManager.instance.hideMonsterTeam( false );
		Object.Instantiate(Resources.Load("Effect/BossEffect"));
	}
	
	/// <summary>
	/// Releases the boss spawn effect and goes on to the cartoon; Daily dungeons also resume units
	/// straight away.
	/// </summary>
	public void endBossEffect(){
		CameraManager.instance.releaseBossSpwanEffect( );
		set_BattleState( BattleState.Cartoon );
		if(GameData.SelectStage.dungeonType == DungeonType.Daily){		//일일던전 시 바로 재개할 수 있도록...
			UnitManager.instance.resume_Unit(null);
		}
	}
	/// <summary>
	/// Picks a cartoon from the chapter. Normal dungeon raid boss stages, and stage index 36993 as
	/// chapter 15, use the world number; boss-attack raid stages use worldNum × 10 + 100 + round
	/// value, so world 2 round value 1 gives 121. A missing texture skips to Story or Start_CTBoss;
	/// other stages go straight to Story.
	/// </summary>
	void set_Cartoon()	{
		bool stage99 = false;
		if(GameData.SelectStage != null && GameData.SelectStage.stageIndex == 36993){
			stage99 = true;
		}
		// && binds tighter than ||, so the stage index check alone is enough.
		if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.Normal && isRaidBossBattle || stage99)
		{
			int _chapter = GameData.SelectStage.worldNum;
			if(stage99)_chapter = 15;
			string _texPath = "UI_RH/" + TextData.TextureAssetPath(MoneyType.CartoonTex, _chapter);
			Object Texture = Resources.Load(_texPath);
			if(Texture == null){
				set_BattleState(BattleState.Story);
			}else{
				//카툰 초기화 ----------
				GameObject _cartoonObj = Object.Instantiate(Texture, new Vector3(-2000,0,-500), Quaternion.identity) as GameObject;
				m_CartoonStory = _cartoonObj.GetComponent<CartoonStory>();

				// updateCartoon polls the component each frame until it reports its end.
				m_CartoonStory.init(_chapter);
			}
		}else if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.CtAtk && isRaidBossBattle){
			
			int _chapter = GameData.SelectStage.worldNum * 10 + 100 + (int)battleRound;
			string _texPath = "UI_RH/" + TextData.TextureAssetPath(MoneyType.CartoonTex, _chapter);
			Object Texture = Resources.Load(_texPath);
			if(Texture == null){
				set_BattleState(BattleState.Start_CTBoss);
			}else{
				//카툰 초기화 ----------
				GameObject _cartoonObj = Object.Instantiate(Texture, new Vector3(-2000,0,-500), Quaternion.identity) as GameObject;
				m_CartoonStory = _cartoonObj.GetComponent<CartoonStory>();
				
				m_CartoonStory.init(_chapter);
			}
		}else{
			set_BattleState(BattleState.Story);
		}
	}
	//스토리 플레이
	void CheckStoryPlay()	
	{
		// A stage that already has stars, or a running tutorial, starts at once. Otherwise the
		// story key is stage index, round value and S, so stage 12 round value 1 checks 12_1_S; if
		// a story starts, its end delegate is set, and the Story update also starts once the
		// tutorial is over.
		int _starNum = UserMain.instance.get_StageStarNum( GameData.SelectStage.stageIndex );

		if( _starNum > 0 )	{
			if(battleState != BattleState.StgBossBattle)
				set_BattleState(BattleState.Start);
			return;
		}
		if(TutoManager.instance.IsPlay)	{
			set_BattleState(BattleState.Start);
			return;
		}
		
		string s = string.Format("{0}_{1}_{2}",System.Convert.ToString(GameData.SelectStage.stageIndex),(int)battleRound,"S");
		TutoManager.instance.TutoStoryStartCheck(s);
		
		
		if(!TutoManager.instance.IsPlay) 
			set_BattleState(BattleState.Start);
		else				TutoManager.instance.TutoEndDel = new voidDel(TutoManager.instance.BattleStart);
	}

	/// <summary>
	/// Runs after set_Win advanced the round, so round minus one names the round just won: winning
	/// round value 2 of stage 12 checks 12_2_E. Stages with stars skip it.
	/// </summary>
	void EndCheckStoryPlay(){
		int _starNum = UserMain.instance.get_StageStarNum( GameData.SelectStage.stageIndex );
		
		if( _starNum > 0 )	return;
		
		string s = string.Format("{0}_{1}_{2}",System.Convert.ToString(GameData.SelectStage.stageIndex),(int)battleRound - 1,"E");
		TutoManager.instance.TutoStoryStartCheck(s);
	}
//
	public void ElbaBattleRun(){
		
		// Saves and closes the current UI behind the loading screen, then switches the main state
		// to Elba battle loading.
		UIManager.instance.save_UI();
		
		UIManager.instance.showLoading( true );
		UIManager.instance.hide_BotBtn(true);
		
		UIManager.instance.release_AllUI();
		Main.instance.set_State( MainState.LoadElbaBattle );
	}
	
	
	//Make trap
	public void make_TrapSkillArea(TrapData _trapData,int _index)
	{
		// The flag is set first so update_Trap does not spawn a second area; the area is parented
		// to the trap's position transform with zero local offset and rotation.
		bMakeSkillArea[_index] = true;
		
		m_TrapSkillAreaObject[_index] = Object.Instantiate(SkillManager.instance.makeSkillEffectPath(_trapData.m_ReadyEffectName)) as GameObject;
		m_TrapSkillAreaObject[_index].transform.parent = _trapData.m_TrapPosTr;
		m_TrapSkillAreaObject[_index].transform.localPosition = Vector3.zero;
		m_TrapSkillAreaObject[_index].transform.localRotation = Quaternion.identity;
	}
	
	Vector3 TrapSkillAreaSize = Vector3.zero;
	/// <summary>
	/// Fires a trap as a non-hero linked skill at the trap's transform, with a single skill entry,
	/// then copies the transform's rotation onto the skill object.
	/// </summary>
	public void make_TrapSkill(TrapData _TrapData)
	{
		List<UnitSkillData> _effectSkillData = new List<UnitSkillData>();
		
		_effectSkillData.Add( new UnitSkillData(_TrapData.m_SkillIndex,100 ));
		
		UnitSkillCmdData data  = new UnitSkillCmdData(null,_effectSkillData,null,false,false,0);
		data.m_bHeroSkill = false;
		
		//스킬 실행.
		BaseSkillControl _ctr = SkillManager.instance.makeLinkSkill(_TrapData.m_EffectName,_TrapData.m_TrapPosTr.position,data,Quaternion.identity);
		_ctr.gameObject.transform.localRotation = _TrapData.m_TrapPosTr.rotation;
	}

	/// <summary>
	/// Casts the selected tap skill between monster slot 13 (or the raid boss) and hero slot 0: 40
	/// percent of the way for tap index 1, halfway otherwise, at hero height. The challenge tower
	/// casts at the origin, and the sound index is 36 plus tap index minus one.
	/// </summary>
	public void runTapSpSkill(){
		TapSpSkillTableData _tapData = TableDataManager.instance.get_TapSpSkillTableData(GameData.battleTapSkillIDX);
		if(_tapData == null)	return;

		string _effectName = "TapSkill/Tap_" + _tapData.TapIdx;
		Vector3 _monPos = CastleManager.instance.getMonsterStartPos(m_BattleRound, 13);
		if(isRaidBossBattle)
			_monPos = m_pRaidBossCon.get_Pos();
		Vector3 _heroPos = CastleManager.instance.getHeroStartPos(m_BattleRound, 0);
		Vector3 _skillPos = Vector3.Lerp(_monPos, _heroPos, _tapData.TapIdx == 1 ? 0.4f : 0.5f);
		_skillPos.y = _heroPos.y;

		List<UnitSkillData> _skillData = new List<UnitSkillData>();
		_skillData.Add( new UnitSkillData(_tapData.TapIdx, TapManager.instance.getSkillLv(3)));

		UnitSkillCmdData _cmdData = new UnitSkillCmdData(null,_skillData,null,false,false,0);
		_cmdData.m_bHeroSkill = true;

		if(battleState == BattleState.ChallengeTowerBattle)
			_skillPos = Vector3.zero;

		SkillManager.instance.makeLinkSkill(_effectName, _skillPos, _cmdData, Quaternion.identity);
		SoundManager.instance.playFxSound((SoundIndex)(36 + (_tapData.TapIdx - 1)));
	}
	

	/// <summary>
	/// Waits until every no-touch monster is a tombstone, then plays the next cartoon and refreshes
	/// the boss UI; an empty list proceeds at once.
	/// </summary>
	public void updateNextMoveWaitCtBoss(){
		UnitManager.instance.Update_Hero();		
		UnitManager.instance.Update_Monster();

		bool _bIsDes = true;
		for(int i = 0; i < UnitManager.instance.noTouchMonList.Count; ++i){
			AIState _stete = UnitManager.instance.noTouchMonList[i].get_AIState();
			if(_stete != AIState.TombStone){
				_bIsDes = false;
			}
		}

		if(_bIsDes){
			set_BattleState( BattleState.Cartoon_CTBoss );
			UIManager.instance.m_pGameUI.reset_CtBossGameUI();
		}
	}

	/// <summary>
	/// Sets the pause flag and pauses every hero, monster and no-touch unit.
	/// </summary>
	public void TutoPause_Battle(){
		m_bPauseGame = true;
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
			UnitManager.instance.heroUnitList[i].pauseUnit(true);
		}
		for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i){
			UnitManager.instance.monUnitList[i].pauseUnit(true);
		}
		for(int i = 0; i < UnitManager.instance.noTouchMonList.Count; ++i){
			UnitManager.instance.noTouchMonList[i].pauseUnit(true);
		}
	}

	/// <summary>
	/// Clears the pause flag and resumes the same three lists.
	/// </summary>
	public void TutoResume_Battle(){
		m_bPauseGame = false;
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
			UnitManager.instance.heroUnitList[i].pauseUnit(false);
		}
		for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i){
			UnitManager.instance.monUnitList[i].pauseUnit(false);
		}
		for(int i = 0; i < UnitManager.instance.noTouchMonList.Count; ++i){
			UnitManager.instance.noTouchMonList[i].pauseUnit(false);
		}
	}

	/// <summary>
	/// Starts a main skill outside raid boss and UI battles: the unit is recorded, a hero gets the
	/// camera look and skill slow motion unless zoom is off, and UnitManager pauses the other units
	/// while skill controls stop.
	/// </summary>
	public void HeroUnitMainSkillRun(ComponentController _pCon,bool _bGuildBattleChange){
		if(isRaidBossBattle || isUIBattle)	return;

		m_pMainSkillUnit = _pCon;
		if(_pCon.get_TeamType() == TeamType.Hero){
			CameraManager.instance.LookAtHero(m_bSkillCameraEffectOff, _pCon, _bGuildBattleChange);
			if(!m_bSkillCameraEffectOff){
				TimeManager.instance.set_TimeState(TimeState.SkillSlow);
			}
			
		}
		
		UnitManager.instance.pause_Unit(_pCon);
		SkillManager.instance.pauseSkillControl(true);
	}

	/// <summary>
	/// Only the recorded unit ends the camera look and restarts skill controls; time returns to the
	/// chosen speed unless a challenge tower drag is held.
	/// </summary>
	public void EndHeroUnitMainSkillRun(ComponentController _pCon){
		if(isRaidBossBattle || isUIBattle)	return;

		if(m_pMainSkillUnit == _pCon){
			if(_pCon.get_TeamType() == TeamType.Hero){
				CameraManager.instance.LookAtFinish();
			}
			
			SkillManager.instance.pauseSkillControl(false);
		}


		if(battleState != BattleState.ChallengeTowerBattle || !touchMoveOn){
			TimeManager.instance.set_TimeState(get_TimeState(nSpeedUp));
		}
	}

	/// <summary>
	/// Revives a tombstone of the given team and turns the reviver toward it; hero revivals are
	/// skipped in PvP against a player.
	/// </summary>
	public void revival_Unit(ComponentController _pOwner, TeamType _team, float _nHpPer){
		if(isPvpBattle() && !ThreeBattleManager.instance.aiEnemy && _team == TeamType.Hero)
			return;

		ComponentController _pCon = UnitManager.instance.get_TombStoneUnit(_team);
		if(_pCon != null){
			_pOwner.set_Target(_pCon, false);
			_pOwner.set_LookAtTarget(_pCon.get_Pos());
			revival_Unit(_pCon,_nHpPer);
		}
	}

	/// <summary>
	/// Only a tombstone revives, and its side's count goes back up.
	/// </summary>
	public void revival_Unit(ComponentController _pCon, float _nHpPer){
		if(_pCon != null && _pCon.get_AIState() == AIState.TombStone){
			_pCon.revival_Unit(_nHpPer);
			if(_pCon.get_TeamType() == TeamType.Monster){
				m_nEnemyTeamCount++;
			}else{
				m_nMyTeamCount++;
			}
		}
	}

	/// <summary>
	/// Makes a summon with evolution and upgrade 1; damage data overrides its AD and AP, PvP tower
	/// owners pick skin 0 or 1, three battle summons get a network key, and summons with a time
	/// limit face the owner's direction.
	/// </summary>
	ComponentController addSummonUnit(int _nTableID, int _nUnitLv,int _transcendLevel, ObscuredInt[] _skillLevelArr, ComponentController _pOwner, Vector3 _SummonPos,SkillCommandType _type,AIState _aiState,Vector3 _targetPos, DamageData _damage,float _summonTime){

		UnitData _data							= new UnitData( _nTableID, 1, _nUnitLv, _transcendLevel, 1, _skillLevelArr,0,0,0,null);
		if(_damage != null){
			_data.set_UnitStatDirect(StatType.AD,_damage.AD);
			_data.set_UnitStatDirect(StatType.AP,_damage.AP);
		}
		if(instance.isPvpBattle() && _pOwner.isTowerUnit)	_data.useSkinNo	= _pOwner.get_TeamType() == TeamType.Hero ? 0 : 1;	//pvp 소환수 스킨 표현 .
		ComponentController	_Ctrl		= UnitManager.instance.make_SummonUnit(_pOwner ,_data , _SummonPos, _targetPos,_summonTime);
		if(battleState == BattleState.ThreeBattle)
			_Ctrl.netUnitKey = ThreeBattleManager.instance.getNetSummonUnitKey(_pOwner.get_TeamType());
		_Ctrl.set_AIState( _aiState );
		if(_summonTime > 0){			//소환체 소환시 소환체도 바라보게 하기 위함.
			Vector3 seekDir = _pOwner.get_transform.forward;
			_Ctrl.get_transform.forward = seekDir;
		}
		EffectManager.instance.make_SkCmdEffect(_type,_SummonPos);	//소환체 소환 효과
		return _Ctrl;
	}

	/// <summary>
	/// A summon reported by the opponent: found through its owner's network ID and counted as an
	/// enemy summon.
	/// </summary>
	public void makePvpSummonUnit(int _nOwnerNetID, int _nUnitNetID,Vector3 _SummonPos,int _nTableID, int _nUnitLv,int _transcendLevel){
		ComponentController _ownerUnit = UnitManager.instance.get_NetHero(TeamType.Monster ,_nOwnerNetID);
		if(_ownerUnit != null){	//상대방이 소환한 유닛이 우리쪽 소환 몬스터로 소환
			ComponentController _UnitCon = addSummonUnit(_nTableID,_nUnitLv,_transcendLevel,null,_ownerUnit, _SummonPos,SkillCommandType.Revival, AIState.SPAWN,Vector3.zero,null, 0);
			_UnitCon.netUnitKey			= _nUnitNetID;
			m_nEnemySummonUnitNum++;
		}
	}
	
	/// <summary>
	/// Picks where a summon appears by type, makes it, then keeps at most 3 summons per owner (30
	/// for raid bosses and towers). Random.Range with ints excludes the top, so start slots run 1
	/// to 14 for monsters and 1 to 4 for heroes. Types not listed make nothing.
	/// </summary>
	public void makeSummonUnit(SummonType _type,ComponentController _pOwner, int _nTableID, int _nUnitLv, int _transcendLevel,Vector3 _pos, DamageData _damage , float _summonTime){
		if(isPvpBattle() && !ThreeBattleManager.instance.aiEnemy && _pOwner.get_TeamType() == TeamType.Hero)
			return;
		Vector3 _SummonPos = Vector3.zero;
		Vector3 _targetPos = Vector3.zero;
		
		TeamType _teamType = _pOwner.get_TeamType();
		SkillCommandType _cmdType = SkillCommandType.Summon;
		if(_type == SummonType.tomb){
			ComponentController _con = UnitManager.instance.get_TombStoneUnit(TeamType.Hero);
			
			if(_con == null){
			_con = UnitManager.instance.get_TombStoneUnit(TeamType.Monster);
			}
			if(_con == null){
				return;
			}
			_SummonPos = _con.get_Pos();
			
		}else if(_type == SummonType.StartPos){
			if(_teamType == TeamType.Hero){
				_SummonPos = CastleManager.instance.getMonsterStartPos(instance.battleRound ,_pOwner.roundStartPos);
			}else{
				_SummonPos = CastleManager.instance.getHeroStartPos(instance.battleRound ,_pOwner.roundStartPos);
			}
			_cmdType = SkillCommandType.Revival;
		}else if(_type == SummonType.StartPosIndex){
			if(_teamType == TeamType.Hero){
				_SummonPos = CastleManager.instance.getMonsterStartPos(instance.battleRound ,Random.Range(1,15));
			}else{
				_SummonPos = CastleManager.instance.getHeroStartPos(instance.battleRound ,Random.Range(1,5));
			}
			_cmdType = SkillCommandType.Revival;
		}else if(_type == SummonType.Owner){
			_SummonPos = _pOwner.get_Pos();
			_cmdType = SkillCommandType.Revival;
		
		}else if(_type == SummonType.SkillPos){			//스킬터치 위치
			_SummonPos = _pos;
			
			// The target lies past the touched point along the owner's line, the owner's distance
			// plus 10 beyond it: owner at the origin and point at (20,0,0) gives (50,0,0).
			Vector3 _dir = _SummonPos - _pOwner.get_Pos();
			
			float _distance = Vector3.Distance(_SummonPos,_pOwner.get_Pos()) + 10;
			
			
			_targetPos = _dir.normalized * _distance + _SummonPos;
			_cmdType = SkillCommandType.Revival;
		}else if(_type == SummonType.HighHpEnemyBack){
			ComponentController _nControl = UnitManager.instance.get_SkillTypeCondiUnit(_teamType == TeamType.Hero ? TeamType.Hero : TeamType.Monster , SkillTargetCondi.HpHigh,Vector3.zero,null);
			if(_nControl != null){
				_SummonPos = _nControl.get_BackPos();
			}else{
				_SummonPos = _pos;	//스킬 터치 했을 때.
			}
			_cmdType = SkillCommandType.Revival;
		}else{
			return;
		}
		if(_type != SummonType.SkillPos ){
			// Every type except the touched point is scattered up to 3 units on the ground plane.
			Vector3 _skillPos = Random.insideUnitSphere * 3f;
			_skillPos.y = 0;
			_SummonPos += _skillPos;
		}
		ComponentController _ctr = addSummonUnit(_nTableID,_nUnitLv,_transcendLevel,null, _pOwner,_SummonPos,_cmdType, AIState.SPAWN, _targetPos, _damage, _summonTime);
		
		int _nMax = _pOwner.isRaidBoss || _pOwner.isTowerUnit ? 30 : 3;		//공유 코드 보스 유닛 인식 처리.
		//내가 소환한 거
		List<ComponentController> _list = _teamType == TeamType.Hero ? UnitManager.instance.monUnitList : UnitManager.instance.heroUnitList;
		// Walking from the end keeps the newest summons of this owner; once the cap is passed,
		// older ones die at once.
		for(int i = _list.Count - 1; i >= 0; --i ){
			if(_list[i].unitOwnerType == UNIT_OWNER.SummonUnit && _list[i].summonOwner == _pOwner){
				if(--_nMax < 0){
					_list[i].set_UnitDie();		//한번에 사라지므로 이펙트 없음.
				}
			}
		}
		
		// Summons are counted with the same team mapping as setUnitDie. A Monster owner
		// raises the enemy summon number, and setSummonUnitDie(Monster) lowers it again.
		if(_teamType == TeamType.Monster )	m_nEnemySummonUnitNum++;
		else 							m_nMySummonUnitNum++;		
		
	}
	
	/// <summary>
	/// Spawns nNum units around monster slot 3 or on the raid map; for Summon_RaidMap units after
	/// the first two start dead, and towers in Summon_Various get a 5-second time skill component.
	/// </summary>
	public void makeVariousSummonUnit(SkillCommandType _cmdType,ComponentController _pOwner, int _nTableID, int _nUnitLv, int _transcendLevel, int nNum, ObscuredInt[] _skillLevelArr){
		//보스 소환 유닛 소환
		Vector3		_SummonPos			=	CastleManager.instance.getMonsterStartPos(instance.battleRound ,3);
		
		AIState _aiState = AIState.SPAWN;
		for(int i =0 ; i < nNum; ++i ){
			_aiState = _cmdType == SkillCommandType.Summon_RaidMap && i > 1 ? AIState.DIE : AIState.IDLE;
			ComponentController _unitCtrl = addSummonUnit(_nTableID,_nUnitLv,_transcendLevel,_skillLevelArr, _pOwner,getSummonPos(_cmdType, nNum, i,_SummonPos),_cmdType,_aiState, Vector3.zero, null, 0);
			if(_unitCtrl.isTowerUnit && _cmdType == SkillCommandType.Summon_Various)
				_unitCtrl.add_ComponentInGame(new TimeSkillComponent(_unitCtrl,5f));

		}
	}
	
	/// <summary>
	/// Raid map summons use even slots from (nNum % 7) × 2, the first half of nMax in Round2
	/// positions and the rest in Round3; with nMax 10, index 8 uses Round3 slot 2.
	/// </summary>
	Vector3 getSummonPos(SkillCommandType _cmdType,int nMax ,int nNum,Vector3 centerPos){
		if(_cmdType == SkillCommandType.Summon_RaidMap) {
			int _nNum = nNum % (7);
			return CastleManager.instance.getMonsterStartPos(nNum < (nMax >> 1) ? BattleRound.Round2 : BattleRound.Round3 ,_nNum * 2);
		}else{
			return getRandSummonPos(centerPos);
		}
	}
	
	/// <summary>
	/// Picks random points in a 90 by 90 square around the origin until checkSummonPos accepts one;
	/// after 100 failed tries the clearance radius shrinks by a quarter on each further try.
	/// </summary>
	Vector3 getRandSummonPos(Vector3 centerPos){
		float nWidth	= 90;
		float nHeight	= 90;
		float nRadius	= endY;
		
		int _nCount = 0;
		Vector3 _pos = Vector3.zero;
		while(true){
			_pos.x = Random.value * nWidth - nWidth * 0.5f;
			_pos.y = 0.1f;
			_pos.z = Random.value * nHeight - nHeight * 0.5f;
			if(checkSummonPos(_pos,nRadius))
				break;
			++_nCount;
			if(_nCount > 100){
				nRadius *= 0.75f;
			}
		}
		return centerPos + _pos;
	}
	//적 캐릭터 음으로부터 소환 위치가 가까우면 false
	bool checkSummonPos(Vector3 pos, float nRadius){
		// Snaps the point to the navigation mesh within 100 units and rejects it when a living
		// unit of either side is nearer than the radius; a point with no mesh nearby is accepted.
		float _test = 0;
		int _index = 0;

		NavMeshHit hit;
		if(NavMesh.SamplePosition(pos, out hit, 100.0f, 1)){
			pos	= hit.position;
			for(;_index < UnitManager.instance.heroUnitList.Count; ++_index){
				if(UnitManager.instance.heroUnitList[_index].check_UnitLive()) {
					_test = Vector3.Distance(pos, UnitManager.instance.heroUnitList[_index].get_Pos());
					if(_test < nRadius) return false;
				}
			}
			_index = 0;
			for(;_index < UnitManager.instance.monUnitList.Count; ++_index){
				if(UnitManager.instance.monUnitList[_index].check_UnitLive()) {
					_test = Vector3.Distance(pos, UnitManager.instance.monUnitList[_index].get_Pos());
					if(_test < nRadius) return false;
				}
			}
		}
		
		return true;
	}
	
	
	/// ////////////////////////////////////////////
	public void RealRaidTouchUpEvent(){
		// Runs a whole touch down, drag and release for the local raid unit in one call, aiming at
		// whatever is under the touch point.
		setTouchSelectHero(UnitManager.instance.get_NetHero(TeamType.Hero, RaidManager.instance.MyUnitIndex));
		touchStartPos = UnitManager.instance.get_NetHero(TeamType.Hero, RaidManager.instance.MyUnitIndex).get_Pos();
		touchMoveOn = true;
		m_bMoveLineShow = false;
		touchDownTime = 0;
		if(touchMoveOn){
			touchSelectHero.show_SelectHero(TargetLineMode.Select);
			UnitManager.instance.setMonsetSelect(false);
		}
		m_bMoveLineShow = true;
		m_bMoveLinePos = touchSelectHero.get_Pos();
		UnitManager.instance.setMonsetSelect(true);
		if(m_bMoveLineShow){
			GameObject _pObj = CameraManager.instance.check_TouchUnit(TeamType.Monster);
			ComponentController _selectMonster = UnitManager.instance.get_CompareMonsterChar(_pObj);
			if(_selectMonster == null){
				Vector3 _worldPos = CameraManager.instance.getTouchGroundPos();
				NavMeshHit hit;
				if(_worldPos != Vector3.zero && NavMesh.SamplePosition(_worldPos,out hit, 100, 1)){
					m_bMoveLinePos = hit.position;
				}
			}else{
				touchSelectHero.set_AIState(AIState.IDLE);
			}
			UIManager.instance.m_pGameUI.set_selectMonster(true, _selectMonster);
			touchSelectHero.show_TouchMoveLineRenderer(m_bMoveLinePos, _selectMonster);
		}
		if(m_bMoveLineShow){
			GameObject _pObj = CameraManager.instance.check_TouchUnit(TeamType.Monster);
			TouchReleaseTapUnit(_pObj);
		}
		EffectManager.instance.make_ctrTargetMark(null);
		touchMoveOn = false;
		m_bMoveLineShow = false;
	}

	/// <summary>
	/// Speeds 2 and 3 map to their speed-up states; any other value gives normal time.
	/// </summary>
	private TimeState get_TimeState(int _nSpeed){
		switch(_nSpeed){
		case 1:	return TimeState.Normal;
		case 2: return TimeState.SpeedUp2;
		case 3: return TimeState.SpeedUp3;
		default:return TimeState.Normal;
		}
	}
	
	//다중터치 고려하여 업으로 통합시킴.
	public void TouchUp(){
		// Ends every touch. A drag gives up its handler and restores the speed; a held monster
		// becomes a tap under one second or a team attack order after it, unless a tutorial stage
		// blocks it; a shown move line becomes an order; otherwise the hero selection clears.
		bool _isBattleState = isBattleState() ||  battleState ==  BattleState.Story;

		if(touchMoveOn){
			tk2dUIManager.Instance.OnInputUpdate  -= TouchMoveUpdate;
			UIManager.instance.m_pGameUI.set_selectMonster(false,null);
			UnitManager.instance.setMonsetSelect(false);
			if(_isBattleState){
				touchSelectHero.show_SelectHero(TargetLineMode.Select);	
				TimeManager.instance.set_TimeState(get_TimeState(nSpeedUp));
			}
		}
		if(touchUpdateOn)
		{
			touchUpdateOn = false;
			tk2dUIManager.Instance.OnInputUpdate  -= TouchUpdateCheckAllAtk;
			bool _bSubmitTutoDungeonTap		= true;		//클릭으로 넘어가기냐.
			bool _bNoBreakTutoDungeonTap	= true;		//길막하냐.
			if(TutoManager.instance.IsPlay && GameData.SelectStage != null){
				// In a tutorial, stage index 67 blocks the tap and stage index 65 blocks the team
				// attack.
				_bSubmitTutoDungeonTap = GameData.SelectStage.stageIndex != 67;			//20,21번 스테이지는 길막
				_bNoBreakTutoDungeonTap = GameData.SelectStage.stageIndex != 65;			//20,21번 스테이지는 길막
			}
			if(_isBattleState){
				if(touchDownTime < 1){
					if(_bSubmitTutoDungeonTap){
						EffectManager.instance.set_TargetArrow(touchDownSelectMon);
						TapManager.instance.setTapDamage(touchDownSelectMon);
					}
				}else if(_bNoBreakTutoDungeonTap){
					ComponentController _unitCon = null;
					for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
						_unitCon = UnitManager.instance.heroUnitList[i];
						if(!_unitCon.isTowerUnit && _unitCon.unitOwnerType == UNIT_OWNER.Player && _unitCon.check_UnitLive() && _unitCon.check_AvailableMove())
							UnitManager.instance.heroUnitList[i].set_ControlAtk(touchDownSelectMon);			//터치된 몬스터 대상 다른 유닛들 제어 공격
					}
				}
			}
		}
		if(m_bMoveLineShow && _isBattleState)
		{
			GameObject _pObj = CameraManager.instance.check_TouchUnit(TeamType.Monster);
			TouchReleaseTapUnit(_pObj);

		}else{
			setTouchSelectHero(null);
		}
		
		EffectManager.instance.make_ctrTargetMark(null);
		touchMoveOn = false;
		m_bMoveLineShow = false;
		set_ChallengeTowerBattleSlow(false);
	}
	// 다중터치 고려하여 다운으로 통합시킴.
	public void TouchDownSelectUnit(GameObject _obj = null)
	{
		// Starts a touch on a monster, a hero or empty ground. Monsters attach the hold checker,
		// heroes become selected and attach the drag handler, and empty ground rotates the camera
		// when tapping is on. No-touch units, and in a tutorial any hero other than the expected
		// one, are ignored.
		if(touchMoveOn){
			tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
		}
		GameObject _pObj = _obj;
		if(_pObj	== null)	_pObj = CameraManager.instance.check_TouchUnit(TeamType.Max);
		touchDownSelectUnit = null;
		touchDownSelectMon = null;
		touchDownTime = 0;
		touchMoveOn = false;
		touchUpdateOn = false;
		m_bMoveLineShow = false;
		if(_pObj != null)
		{
			touchDownSelectUnit = UnitManager.instance.get_CompareMonsterChar(_pObj);
			
			
			if(touchDownSelectUnit != null && touchDownSelectUnit.bNoTouch)	return;
			
			if(touchDownSelectUnit == null)
			{
				EffectManager.instance.make_ctrTargetMark(null);
				touchDownSelectUnit = UnitManager.instance.get_CompareHeroChar(_pObj);
				
				if(touchDownSelectUnit != null && touchDownSelectUnit.bNoTouch)	return;
				
				if(
					TutoManager.instance.IsPlay 
					&& 
					touchDownSelectUnit != null 
					&&
					TutoManager.instance.BattlMonIdx != 0 
					&&
					TutoManager.instance.BattlMonIdx != touchDownSelectUnit.get_UnitTable().tableID)
				{
					Debug.Log("Target Error : " + TutoManager.instance.BattlMonIdx + " != " + touchDownSelectUnit.get_UnitTable().tableID);
					return;
				}
				
				if(touchDownSelectUnit != null)	{
					touchStartPos = Input.mousePosition;
					touchMoveOn = true;
					tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
				}
				
				if(touchSelectHero != touchDownSelectUnit){
					setTouchSelectHero(touchDownSelectUnit);
				}
				TapManager.instance.set_TapHeal(touchSelectHero);
			}else
			{
				touchDownSelectMon = touchDownSelectUnit;
				touchUpdateOn = true;
				tk2dUIManager.Instance.OnInputUpdate  += TouchUpdateCheckAllAtk;
			}
		}else if(isTapEnable)
		{

			EffectManager.instance.make_ctrTargetMark(null);
			CameraManager.instance.updateRotateCamera();
		}
	}
	/// <summary>
	/// Returns the monster target reference, which releaseBattle clears.
	/// </summary>
	public ComponentController GettouchSelectMonster(){
		return touchTargetMonster;
	}
	/// <summary>
	/// Moves the selection marker from the previous hero to the new one and updates the UI; the
	/// same unit twice does nothing.
	/// </summary>
	public void setTouchSelectHero(ComponentController _pCon)
	{
		if(touchSelectHero != _pCon)
		{
			if(touchSelectHero != null)
				touchSelectHero.show_SelectHero(TargetLineMode.None);
			if(_pCon != null)
			{
				_pCon.show_SelectHero(TargetLineMode.Select);
			}
			touchSelectHero = _pCon;
			UIManager.instance.m_pGameUI.set_selectHero(true, touchSelectHero);
		}
		
	}
	
	/// <summary>
	/// A portrait tap selects its hero and starts a drag from the current pointer, the same as
	/// touching the hero in the scene.
	/// </summary>
	public void setUITouchSelectHero(ComponentController _pCon){
		
		bool _isBattleState = isBattleState() ||  battleState ==  BattleState.Story;
		
		if(_isBattleState){
			if(touchMoveOn){
				tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
			}
			setTouchSelectHero(_pCon);
			touchStartPos = Input.mousePosition;
			touchMoveOn = true;
			m_bMoveLineShow = false;
			touchDownTime = 0;
			tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
		}
		
	}
	
	
	
	/// <summary>
	/// Applies a finished drag. A living, movable hero attacks a targetable monster if it is a new
	/// target or a tutorial runs; otherwise, with a destination set, it moves there when more than
	/// 10 units away, and the touch effect is shown either way.
	/// </summary>
	public void TouchReleaseTapUnit(GameObject _obj)
	{
		ComponentController _pToControl = UnitManager.instance.get_CompareMonsterChar(_obj);
		
		if(touchSelectHero != null && touchSelectHero.check_UnitLive() && touchSelectHero.check_AvailableMove()){
			
			if(_pToControl != null && _pToControl.check_UnitLive() && _pToControl.tagetCheckOn()){
				if(touchSelectHero.get_TargetUnit() != _pToControl || TutoManager.instance.IsPlay)
					touchSelectHero.set_ControlAtk(_pToControl);
			}else if(m_bMoveLinePos != Vector3.zero){
				if(Vector3.Distance(touchSelectHero.get_Pos(), m_bMoveLinePos) > 10 ){ //무의미한 조작을 피하기 위함.
					touchSelectHero.set_AIState(AIState.ControlHero, m_bMoveLinePos);
					touchSelectHero.set_ControlAtk(null);
					touchSelectHero.show_MoveLineRenderer(m_bMoveLinePos);
				}
				EffectManager.instance.addMoveTouchEffect(m_bMoveLinePos);
			}
		}
	}
	
	/// <summary>
	/// Per-input update while a hero is dragged. After 5 pixels the move line appears and time
	/// slows, except in the three battle or when time is stopped; each frame the line then follows
	/// the monster or the ground point under the finger. If the hero is lost the line closes and
	/// speed returns to the saved setting.
	/// </summary>
	private void TouchMoveUpdate()
	{
		if(touchSelectHero != null && !m_bMoveLineShow && Vector3.Distance(Input.mousePosition,touchStartPos) >= 5){
			m_bMoveLineShow = true;
			m_bMoveLinePos = touchSelectHero.get_Pos();
			if(Time.timeScale != 0 && battleState != BattleState.ThreeBattle) {
				if(battleState == BattleState.ChallengeTowerBattle){
					// 터치 중인 경우가 남아 있는 지 본다.
					if(touchSelectHero.check_UnitLive()){
						TimeManager.instance.set_TimeState(TimeState.UserControl);
					}
				}else{
					TimeManager.instance.set_TimeState(TimeState.UserControl);
				}
				
			}
			UnitManager.instance.setMonsetSelect(true);
		}
		if(m_bMoveLineShow)
		{
			if(touchSelectHero == null)	{
				m_bMoveLineShow = false;
				UnitManager.instance.setMonsetSelect(false);
				UIManager.instance.m_pGameUI.set_selectMonster(false,null);
				TimeManager.instance.set_TimeState(get_TimeState(GameData.nSpeedUp));
				return;
			}
			GameObject _pObj = CameraManager.instance.check_TouchUnit(TeamType.Max);
			ComponentController _selectMonster = UnitManager.instance.get_CompareMonsterChar(_pObj);
			if(_selectMonster == null){
				Vector3 _worldPos = CameraManager.instance.getTouchGroundPos();
				NavMeshHit hit;
				if(_worldPos != Vector3.zero && NavMesh.SamplePosition(_worldPos,out hit, 100, 1)){
					m_bMoveLinePos = hit.position;
				}
			}
			UIManager.instance.m_pGameUI.set_selectMonster(true, _selectMonster);
			touchSelectHero.show_TouchMoveLineRenderer(m_bMoveLinePos, _selectMonster);
		}
	}
	
	/// <summary>
	/// Holding a targetable monster for one second ends the touch early through TouchUp, which then
	/// takes the team attack branch; tutorial stage index 65 keeps holding.
	/// </summary>
	private void TouchUpdateCheckAllAtk(){
		if(touchDownSelectMon != null && touchDownTime >= 1){
			if(touchDownSelectMon.check_UnitLive() && touchDownSelectMon.tagetCheckOn()){
				if(TutoManager.instance.IsPlay && GameData.SelectStage != null && GameData.SelectStage.stageIndex == 65)	return;
				TouchUp();
			}
		}
	}
	
	/// <summary>
	/// The boss shield bar only changes when a boss info UI has been registered.
	/// </summary>
	public void setRaidBossShildHpBar(bool isOn, int _nMaxHp){
		if(m_pInGameBossInfoUI != null){
			m_pInGameBossInfoUI.setShildHpBar(isOn,_nMaxHp);
		}
	}
	public void upDateRaidBossShieldHp(int nNow){
		if(m_pInGameBossInfoUI != null)
			m_pInGameBossInfoUI.set_ShieldGaugeValue(nNow);
	}

	public void set_InGameBossInfoUI(InGameBossInfoUI _pInfoUI){
		m_pInGameBossInfoUI = _pInfoUI;
	}
	public void reset_CtBossGameUI()
	{
		if(m_pInGameBossInfoUI != null){
			m_pInGameBossInfoUI.set_BossIcon();
		}
	}
	//실제 레이드 패킷 cmd로 날라오면 처리.
	public bool reciveSocketGameStart(){
		// Socket game start: raid loading goes to the raid init, and the three battle enters
		// combat and returns false against the AI; any other case returns true.
		if(battleState == BattleState.WaitRealRaidLoadCom){
			//레이드 입장 함.
			RaidManager.instance.roomState = RoomState.GAME_PLAY;
			set_BattleState(BattleState.InitRealRaidBattle);

		} else if(battleState == BattleState.WaitThreeBattleLoadCom){
			set_BattleState(BattleState.ThreeBattle);
			return !ThreeBattleManager.instance.aiEnemy;
		}
		return true;
	}
	/// <summary>
	/// Raid members from the server; a member may be null or lack unit data, and both are skipped.
	/// </summary>
	RaidUserData[] raidUserArr {get;set;}
	public void set_RealRaidUnit(RaidUserData[] userArr){
		raidUserArr	=	userArr;
	}
	
	//Raid 승패 결과 정보 대입.
	public void set_RaidBattleEnd() {
		// Maps the raid result to the win or lose state; a None result is only logged.
		if(RaidManager.instance.result == RaidResult.WIN){
			instance.set_BattleState(BattleState.RealRaidWin);
		}else if(RaidManager.instance.result == RaidResult.LOSE){
			instance.set_BattleState(BattleState.RealRaidLose);
		}else{
			Debug.LogError("set_RaidBattleEnd result is None");
		}
	}
	/// <summary>
	/// Puts living heroes in the win pose and kills every monster that is not already in DIE or
	/// DESTROY, then slows time; update_RealRaidWin waits for their death animations.
	/// </summary>
	void set_RealRaidWin(){
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i){
			ComponentController _Unit	= UnitManager.instance.heroUnitList[i];
			if( _Unit.check_UnitLive()){	
				_Unit.set_AIState( AIState.WIN );
			}
		}

		for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i)	{
			ComponentController _Unit	= UnitManager.instance.monUnitList[i];
			if(_Unit.check_UnitLive()){
				_Unit.set_AIState( AIState.DIE );
				_Unit.set_Hp(0);
				_Unit.set_UnitDie();
			}else if(_Unit.get_AIState() != AIState.DIE && _Unit.get_AIState() != AIState.DESTROY){
				_Unit.set_AIState( AIState.DIE );
				_Unit.set_Hp(0);
				_Unit.set_UnitDie();
			}
		}

		TimeManager.instance.set_TimeState(TimeState.Slow);
	}
	
	void set_RealRaidLose(){
	}
	/// <summary>
	/// The raid fight starts once the camera animation ends, with loading cancelled and the raid
	/// camera on.
	/// </summary>
	void update_RealRaidInit(){
		if(!CastleManager.instance.isPlayAni){
			UIManager.instance.loadingCancle();
			set_BattleState(BattleState.RealRaidBattle);
			CameraManager.instance.set_RealRaidCamera(true);
		}
	}
	/// <summary>
	/// Shows the result once no monster is still in its death animation; an empty list shows it at
	/// once.
	/// </summary>
	void update_RealRaidWin(){
		UnitManager.instance.Update_Hero();
		UnitManager.instance.Update_Monster();
		
		bool _bWinEnd = true;
		for(int i = 0; i < UnitManager.instance.monUnitList.Count; ++i ){	
			ComponentController _Unit	= UnitManager.instance.monUnitList[i];
			if(_Unit.get_AniState() == AniState.DIE){
				_bWinEnd = false;
			}
		}
		if(_bWinEnd) { 
			set_RaidResultUI();
		}
	}

	/// <summary>
	/// Same wait on the hero side after a loss.
	/// </summary>
	void update_RealRaidLose(){
		UnitManager.instance.Update_Hero();
		UnitManager.instance.Update_Monster();
		
		bool _bWinEnd = true;
		for(int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i ){
			ComponentController _Unit	= UnitManager.instance.heroUnitList[i];
			if(_Unit.get_AniState() == AniState.DIE){
				_bWinEnd = false;
			}
		}
		if(_bWinEnd) { 
			set_RaidResultUI();
		}
	}

	/// <summary>
	/// Leaves the socket room, restores normal time and opens the win or lose screen before
	/// entering RealRaidResult.
	/// </summary>
	void set_RaidResultUI(){
		NetSockets.instance.SendRoomOut();
		TimeManager.instance.set_TimeState(TimeState.Normal);
		if(battleState == BattleState.RealRaidWin){
			UIManager.instance.addUIMenu(UI_InfoType.RealRaidWinUI,null);
		}else if(battleState == BattleState.RealRaidLose){
			UIManager.instance.addUIMenu(UI_InfoType.RealRaidLoseUI,null);
		}
		instance.set_BattleState(BattleState.RealRaidResult);
	}
	
	/// <summary>
	/// True while a challenge tower drag runs in slow motion; updateBattle ends the drag after six
	/// seconds.
	/// </summary>
	bool m_bCTSlowStart	= false;

	/// <summary>
	/// Skips the boss entrance or cartoon: animations end, monsters go idle, the camera jumps to
	/// the raid view and heroes are placed, then the next state is entered at once. In later
	/// boss-attack rounds the cartoon case moves to Move_CTBoss and calls itself again, so the
	/// second pass takes the Move_CTBoss branch and starts the battle.
	/// </summary>
	public void skip_BossRaid(){

		if(m_CartoonStory != null){

			m_CartoonStory.Release();
			m_CartoonStory = null;
		}

		for(int i = 0 ; i < UnitManager.instance.monUnitList.Count ; ++i){
			UnitManager.instance.monUnitList[i].set_EndAni();
			UnitManager.instance.monUnitList[i].set_AIState(AIState.IDLE);
		}

		for(int i = 0 ; i < UnitManager.instance.noTouchMonList.Count ; ++i){
			UnitManager.instance.noTouchMonList[i].set_EndAni();
			UnitManager.instance.noTouchMonList[i].set_AIState(AIState.IDLE);
		}

		CameraManager.instance.setRaidBattleView();
		if(battleState == BattleState.Cartoon_CTBoss 
		   || battleState == BattleState.Move_CTBoss){
			for(int i = 0; i < UnitManager.instance.heroUnitList.Count ; ++i ){
				UnitManager.instance.heroUnitList[i].get_transform.position = CastleManager.instance.getHeroStartPos(battleRound,UnitManager.instance.heroUnitList[i].roundStartPos);
			}
		}else{
			for(int i = 0; i < UnitManager.instance.heroUnitList.Count ; ++i ){
				UnitManager.instance.heroUnitList[i].get_transform.position = UnitManager.instance.heroUnitList[i].get_TargetPos();
			}
		}
		SoundManager.instance.EffectSoundRelease();
		if(battleState == BattleState.MoveServerWorldBossBattle){
			set_BattleState( BattleState.ServerWorldBossBattle );
		} else if(battleState == BattleState.MoveRaidBattle){
			set_BattleState(BattleState.GuildRaid);
		}else if(battleState == BattleState.Cartoon_CTBoss 
		         || battleState == BattleState.Move_CTBoss){

			if(battleRound == BattleRound.Round1){
				set_BattleState(BattleState.Start_CTBoss);
			}else{
				if(battleState == BattleState.Cartoon_CTBoss){
					
					UnitManager.instance.release_MonsterUnit();
					UnitManager.instance.release_NoTouchUnit();
					set_BattleState(BattleState.Move_CTBoss);
					//Start
					skip_BossRaid();
					
				}else{
					start_Battle();
					set_BattleState(BattleState.Battle_CTBoss);
				}
				
			}
			
		}else{
			set_BattleState(BattleState.Story);
		}
	}

	/// <summary>
	/// Starting slow motion stamps the wall clock that updateBattle measures the six seconds from.
	/// </summary>
	public void set_ChallengeTowerBattleSlow(bool _bStart){
		m_bCTSlowStart = _bStart;
		if(m_bCTSlowStart){
			m_CTSlowStartTime = TimeManager.instance.Now;
		}
	}

	/// <summary>
	/// Start of the challenge tower slow motion and the span measured from it each frame.
	/// </summary>
	System.DateTime				m_CTSlowStartTime;
	System.TimeSpan				m_CTCheckSpan;

	/// <summary>
	/// Sub-steps of the timed sequences; set_EffectState switches between them and zeroes runTime.
	/// </summary>
	enum EffectState
	{
		Init,
		Play,
		Play2,
		Play3,
		Play4,
		End,
	}
}
