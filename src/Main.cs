using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Most battle modes pair a loading state with the battle state that follows it; FreeCompany has no
/// loading state.
/// </summary>
public enum MainState
{
    None,            //스테이트 , 노인드
    CheckLang,      // 국가체크
    Init,            //초기화
    Title,           //타이틀.
    Intro,           //인트로.

    Menu,           //메인메뉴.

    LoadGame ,      //게임로드.
    Game,           //게임.
    // 유저 배틀..
    LoadUserBattle, //유저배틀로드.
    UserBattle,     //유저배틀.

    //── 엘바
    LoadElbaBattle, //엘바배틀로드
    ElbaBattle,     //엘바배틀

    //── 동맹 배틀
    LoadGuildBattle,    // 동맹전 로드
    GuildBattle,        // 동맹전

    //FreeCompany
    FreeCompany,        // 프리 컴퍼니

    //GuildRaid
    LoadRaidBattle,
    GuildRaid,

    //RealRaid
    LoadRealRaid,
    RealRaid,

    //── 3:3
    LoadThreeUserBattle, //유저배틀로드.  ThreeUser
    ThreeUserBattle,     //유저배틀.      ThreeUser

    //── 15:15
    LoadRankBattle15,       //유저배틀로드.  Rank15
    RankBattle15,           //유저배틀.      Rank15

    ServerWorldBoss,
    ServerWorldBossBattle,

    // 차원의 틈
    LoadCTBoss,
    CTBossBattle,

    LoadColosseumOfBloodBattle,
    ColosseumOfBloodBattle,

    //도전의 탑
    LoadChallengeTower,
    ChallengeTowerBattle,

    //게임 종료.
    EndGame,      //게임종료.
}

/// <summary>
/// The game's root (the rest is in MainFlow.cs).
/// </summary>
public partial class Main : MonoBehaviour
{
    public static Main instance = null;

    public MainState m_state;

    public MainState mainState
    {
        get
        {
            return m_state;
        }
    }

    void Awake()
    {
        // This setting stays in force until another call changes it.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        instance = this;
        
        // Starts at Init, so None and CheckLang are never the state on wake.
        m_state = MainState.Init;
        // The controller survives scene loads, so its state carries across them.
        DontDestroyOnLoad(this);
    }
}
