/*
 * Runs scripted tutorial sequences as one flat list of steps loaded from localized JSON, and
 * advances through them one step at a time. A step is chosen by ordinal (TutoStart) or by a string
 * key (TutoStoryStartCheck). TutoNext then runs the step's start handler, sets the arrow, block
 * and dark overlays, and acts on the step's kind. Update counts down delays, calls the step's
 * per-frame handler and turns qualifying clicks into advances. The numbered event handlers read
 * and change battle, UI and user state through the game's singletons. Several handlers share
 * FingerObj, SelectUnit, TouchCnt and the arrow line as per-step scratch state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class TutoManager : MonoBehaviour
{
    #region STATIC MEMBERS -------------------------
    /// <summary>디버그 출력 여부</summary>
    public const bool DebugLogShow = false;
    /// <summary>첫 보스 스테이지 인덱스</summary>
    public const int FirstBossStgIdx = 36993;

    /// <summary>
    /// Backing field for the lazily created singleton. It stays null until the instance getter
    /// first runs.
    /// </summary>
    static public TutoManager m_instance = null;
    /// <summary>
    /// TutoManager를 체크 및 반환합니다.
    /// </summary>
    static public TutoManager instance
    {
        get
        {
            // The first access builds a host object under Main's transform and keeps it across
            // scene loads, so every later access returns the same component.
            if (m_instance == null)
            {
                GameObject _pObj = new GameObject("TutoManager");
                _pObj.transform.parent = Main.instance.transform;
                DontDestroyOnLoad(_pObj);

                m_instance = (TutoManager)_pObj.AddComponent(typeof(TutoManager));
            }

            return m_instance;
        }
    }
    #endregion

    /// <summary>현재 진행중인 튜토리얼 데이터</summary>
    public TutoData TutoNowData
    {
        get
        {
            // Returns null when no step is selected (index -1) or when the index has moved past
            // the loaded list.
            if (TutoNowIndex >= 0 && TutoNowIndex < TutoDataList.Count)
                return TutoDataList[TutoNowIndex];
            return null;
        }
    }

    /// <summary>튜토리얼 진행 여부</summary>
    public bool IsPlay
    {
        // Only -1 counts as not playing. TutoNext wraps an index that runs off the end of the list
        // to 0, which this still reports as playing; only TutoInit sets -1.
        get { return TutoNowIndex != -1; }
    }

    /// <summary>
    /// Per-step marker that battle code can read. Touch-flow handlers set it to -1 and targeting
    /// handlers set it to a hero table ID. TutoNext and TutoEnd reset it to 0.
    /// </summary>
    public int BattlMonIdx
    {
        get { return m_BattlMonIdx; }
    }

    #region MEMBERS --------------------------------
    /// <summary>각종 종료 시점 델리게이트</summary>
    public voidDel TutoEndDel;

    /// <summary>튜토리얼의 화살표 UI</summary>
    public TutoArrowUi ArrowUi;
    /// <summary>튜토리얼에서 클릭을 막는 오브젝트</summary>
    public GameObject BlockObj;
    /// <summary>튜토리얼의 어두운 오브젝트</summary>
    public GameObject DrawImg;
    /// <summary>튜토리얼 핑거 오브젝트</summary>
    public GameObject FingerObj;
    /// <summary>
    /// Lazily created by GetTutoArrowline and destroyed by DeleteTutoArrowLine. It is hidden at the
    /// start of every step.
    /// </summary>
    public TutoLine tutoArrowline;
    /// <summary>
    /// Tutorial-addressable UI targets, keyed by an index that BtnAdd chooses. Adding with an
    /// existing key replaces the old entry.
    /// </summary>
    public Dictionary<int, TutoBtnClass> TutoObject = new Dictionary<int, TutoBtnClass>();
    /// <summary>튜토리얼 데이터 리스트</summary>
    public List<TutoData> TutoDataList = new List<TutoData>();
    /// <summary>
    /// Maps a TUTO_STARTPOINT step's Text value to that step object, so that TutoStoryStartCheck
    /// can find its position in TutoDataList by reference.
    /// </summary>
    public Dictionary<string, TutoData> StoryTutoPoint = new Dictionary<string, TutoData>();

    /// <summary>튜토리얼 이벤트 델리게이트</summary>
    public Dictionary<int, voidDelTutoData> TutoEvent = new Dictionary<int, voidDelTutoData>();
    /// <summary>나중에 실행할 튜토리얼 스타트 리스트</summary>
    public Queue<string> GameEndCallTutoList = new Queue<string>();

    /// <summary>최초 보스전 연출 여부</summary>
    private bool bFirstBattleCameraEffect = false;
    /// <summary>최초 보스전 연출 유지</summary>
    private float FirstBattleCameraTime = 1f;
    /// <summary>최초 보스전 연출 속도</summary>
    private float FirstBattleCameraRunTime;
    private Vector3 FirstBattleCameraStartPos;
    private Vector3 FirstBattleCameraTargetPos;
    private Quaternion FirstBattleCameraStartRot;
    private Quaternion FirstBattleCameraTargetRot;

    /// <summary>현재 튜토리얼 인덱스</summary>
    public int TutoNowIndex = -1;
    /// <summary>
    /// Key of the last story tutorial started by key. TutoEnd reports completion under this key
    /// whenever it is non-empty.
    /// </summary>
    public string TutoKey = string.Empty;
    /// <summary>레벨 업에 따른 튜토리얼 진행</summary>
    private Queue<string> LvUpTutoKey = new Queue<string>();
    /// <summary>튜토리얼 예약만 하는 데이터</summary>
    private Dictionary<string, bool> TutoReservationData = new Dictionary<string, bool>();

    //기타 튜토리얼 변수--------------------
    /// <summary>현재 딜레이 중인지 체크</summary>
    public float DelayTimer = 0;
    /// <summary>최초 영웅 수10% 일때 1% 주는거 튜토리얼</summary>
    public bool firstRankWin = false;
    /// <summary>디버그 출력용 스트링</summary>
    public string TutoTestString = string.Empty;
    /// <summary>
    /// Set by TOUCH_SHILED_SEC steps to now plus the step's seconds; for example, a text of "3"
    /// gives three seconds from the moment the step runs.
    /// </summary>
    public System.DateTime TouchBlockTimer = System.DateTime.Now;

    public int TestExeInt = 0;
    public int TestExeIdx = 0;

    /// <summary>수비 애니메이션 플래그</summary>
    public bool FlgChallengeIcon;
    /// <summary>가차 튜토리얼 몬스터 인덱스</summary>
    public int DrawItemMonIdx = 0;
    /// <summary>네트워크 수신</summary>
    bool NetRecvWaitFlag = false;
    /// <summary>
    /// Backing value for BattlMonIdx.
    /// </summary>
    int m_BattlMonIdx;
    /// <summary>
    /// True between a tutorial pause and resume. TutoEnd uses it to resume a battle that the
    /// tutorial itself paused.
    /// </summary>
    bool PauseFlag = false;
    /// <summary>로딩창 체크 여부</summary>
    public bool LodingChkFlag = false;

    /// <summary>튜토리얼 화면 표시 상태 저장</summary>
    private List<bool> TutoShowSaveData = new List<bool>();
    #endregion

    /// <summary>
    /// Runs in three phases each frame: the delay countdown, the step's per-frame handler, then
    /// click-driven advance for TOUCH_BTN steps.
    /// </summary>
    private void Update()
    {
        // 딜레이 시간 체크
        if (DelayTimer > 0)
        {
            // When the timer crosses zero it is clamped to 0 before advancing, so it fires only
            // once. For example, 0.05 left and a 0.1 frame ends at -0.05, which resets to 0 and
            // calls TutoNext.
            DelayTimer -= Time.deltaTime;
            if (DelayTimer <= 0)
            {
                DelayTimer = 0;
                TutoNext();
            }
        }

        if (TutoNowData != null)
        {
			if (TutoNowData.update != null)
			{
				// The per-frame handler gets the step's full Update code, not the thousand-rounded
				// key, so handlers such as UnitSkillFull can read an argument from the low digits.
				TutoNowData.update(TutoNowData.DelUpdateIndex, TutoNowData);
			}
        }

        // 클릭 체크
        if (Input.GetMouseButtonDown(0))
            if (TutoNowData != null)
                if (TutoNowData.kind == TutoKind.TOUCH_BTN)
                    if (TutoNowData.TouchCheck())
                        if (!NetManager.instance.bConnecting)
                        {
                            // A click counts only for a TOUCH_BTN step whose TouchCheck passes
                            // while no network request is in progress. The bound object's
                            // TouchEvent runs before the advance.
                            if (TutoNowData.touchObj != null)
                                TutoNowData.touchObj.TouchEvent();
                            TutoNext();
                        }
    }

    /// <summary>
    /// 튜토리얼 대상 연동 오브젝트 추가 코드
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_obj"></param>
    public TutoBtnClass BtnAdd(int _index, GameObject _obj)
    {
        // Both overloads overwrite any existing entry for the index and return the newly stored
        // wrapper.
        TutoObject[_index] = new TutoBtnClass(_obj);
        return TutoObject[_index];
    }
    public TutoBtnClass BtnAdd(int _index, GameObject _obj, Camera _uiCameara)
    {
        TutoObject[_index] = new TutoBtnClass(_obj);
        TutoObject[_index].UiCameara = _uiCameara;
        return TutoObject[_index];
    }

    /// <summary>
    /// 튜토리얼 대한 데이터 로드
    /// </summary>
    void LoadData()
    {
        // A non-empty step list means the handlers and data are already loaded. TutoEvent is
        // therefore filled only on the first load.
        if (TutoDataList.Count > 0) return;


        // Handler table keyed by event code. Codes of 1000 and above are looked up by their
        // thousand bucket, so 9000 serves every code from 9000 to 9999.
        TutoEvent[1] = PartyListAllNull;
        TutoEvent[2] = BattleStart;
        TutoEvent[3] = BattlePause;
        TutoEvent[4] = BattleResume;
        TutoEvent[6] = BattleEnd;
        TutoEvent[8] = AllUnitSkillGage10Sec;
        TutoEvent[9] = AllUnitSkillGageFull;
        TutoEvent[10] = LoadingEndCheck;
        TutoEvent[11] = set_TodoLstOpen;
        TutoEvent[12] = check_NmlStgClearCheck;
        TutoEvent[13] = SetTapFullGage;
        TutoEvent[14] = OpenSetMemberMonUI;
        TutoEvent[15] = GameDragWaitFlow;
        TutoEvent[16] = GameContinue2TouchFlow;
        TutoEvent[17] = UiUnitPmtFreeSet;
        TutoEvent[18] = UnitTargetTuto;
        TutoEvent[19] = SetTapSkillLevel;
        TutoEvent[20] = MoveToLobbyUI;
        TutoEvent[21] = Ui_StgEnter_UnitChange;
        TutoEvent[22] = SetTapSkillLevelZero;
        TutoEvent[24] = CheckDailyMissionBtn;
        TutoEvent[26] = SetUnitListScroll;
        TutoEvent[27] = SetLobbyuiScrollTop;
        TutoEvent[28] = SetMissionPopupOpen;
        TutoEvent[29] = Check_ArrowView;
        TutoEvent[30] = BtnAddEquiUnitIcon;
        TutoEvent[31] = BtnAddEquiUpBtn;
        TutoEvent[32] = CreateEquiRefItem;
        TutoEvent[33] = TowerFingerTuto;
        TutoEvent[34] = SetDeleteStarItem;
        TutoEvent[35] = GameContinue2TouchHeroFlow;
        TutoEvent[36] = SetTopEvolUnitListScroll;
        TutoEvent[40] = CreateCharRefItem;
        TutoEvent[41] = Set_PartyUIConnectUnit;
        TutoEvent[42] = SetUnitGoBackArrow;
        TutoEvent[43] = SetThumTouchUnitBack;
        TutoEvent[44] = TutoAutoActive;
        TutoEvent[45] = TutoSpeedBtnActive;
        TutoEvent[46] = SetEvUnitListScroll;
        TutoEvent[47] = PartyListAllNullElite;
        TutoEvent[48] = Check_GachaAniEnd;
        TutoEvent[49] = SetMissionScroll;
        TutoEvent[50] = NetRecvWait;
        TutoEvent[51] = TutoImagePopupOpen;
        TutoEvent[52] = setBossEnter;
        TutoEvent[53] = set_GameAutoOn;
        TutoEvent[54] = set_GameAutoOff;
        TutoEvent[55] = set_UnitTrumpKingMove;
        TutoEvent[56] = Tuto_FistBossEndProcess;
        TutoEvent[57] = Tuto_FistBossStart;
        TutoEvent[58] = Tuto_TodoHideAndSubOpen;

        TutoEvent[9000] = UnitSkillFull;

        //Load Data
        string _jData = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "TutoData");
        // The localized TutoData text is expected to be a JSON array of objects, one per step,
        // added in file order.
        List<object> _Data = Json.Deserialize(_jData) as List<object>;

        for (int i = 0; i < _Data.Count; i++)
        {
            //SUB
            Dictionary<string, object> _Sub = _Data[i] as Dictionary<string, object>;
            SubTutoData(_Sub);
        }
    }
    /// <summary>
    /// 튜토리얼 하나의 데이터 수집
    /// </summary>
    /// <param name="_sub"></param>
    void SubTutoData(Dictionary<string, object> _sub)
    {
        // Builds one step from a JSON object. A row with an empty Kind is not added at all.
        TutoData _data = new TutoData();
        if (!string.IsNullOrEmpty(_sub["Kind"].ToString()))
        {
            _data.kind = (TutoKind)Convert.ToInt32(_sub["Kind"]);

            //start
            if (!string.IsNullOrEmpty(_sub["Start"].ToString()))
            {
                int _fIndex = Convert.ToInt32(_sub["Start"]);
                int _tIndex = _fIndex;
                // Rounds codes of 1000 or more down to the thousand, for example 9012 to 9000, to
                // find the handler. The unrounded 9012 is kept in DelStartIndex and passed to the
                // handler. An unknown code leaves the delegate null.
                if (_tIndex >= 1000) _tIndex = (_tIndex / 1000) * 1000;
                if (TutoEvent.ContainsKey(_tIndex))
                {
                    _data.DelStartIndex = _fIndex;
                    _data.start = TutoEvent[_tIndex];
                }
            }
            //update
            if (!string.IsNullOrEmpty(_sub["Update"].ToString()))
            {
                int _fIndex = Convert.ToInt32(_sub["Update"]);
                int _tIndex = _fIndex;
                if (_tIndex >= 1000) _tIndex = (_tIndex / 1000) * 1000;
                if (TutoEvent.ContainsKey(_tIndex))
                {
                    _data.DelUpdateIndex = _fIndex;
                    _data.update = TutoEvent[_tIndex];
                }
            }
            //end
            if (!string.IsNullOrEmpty(_sub["End"].ToString()))
            {
                int _fIndex = Convert.ToInt32(_sub["End"]);
                int _tIndex = _fIndex;
                if (_tIndex >= 1000) _tIndex = (_tIndex / 1000) * 1000;
                if (TutoEvent.ContainsKey(_tIndex))
                {
                    _data.DelEndIndex = _fIndex;
                    _data.end = TutoEvent[_tIndex];
                }
            }

            //Idx 확인 하고 데이터 셋팅
            if (!string.IsNullOrEmpty(_sub["Idx"].ToString()))
                if (_data.kind != TutoKind.TUTO_STARTPOINT)
                {
                    // Start-point rows skip Idx because their Text is used as a lookup key and
                    // their speaker index is not read.
                    if (_sub.ContainsKey("Idx"))
                    {
                        JsonDecode.Decode(ref _data.UnitIndex, "Idx", _sub);
                    }
                }
            if (_sub.ContainsKey("Text"))
            {
                JsonDecode.Decode(ref _data.text, "Text", _sub);
            }

            // For touch steps the same Text value is also decoded into TouchIndex, which selects
            // which registered target the step refers to.
            if (_data.kind == TutoKind.TOUCH_BTN)
            {
                if (_sub.ContainsKey("Text"))
                {
                    JsonDecode.Decode(ref _data.TouchIndex, "Text", _sub);
                }
            }

            // 화살표 딜레이용
            if (_data.kind == TutoKind.ARROW_DELAY)
            {
                if (_sub.ContainsKey("Text"))
                {
                    JsonDecode.Decode(ref _data.TouchIndex, "Text", _sub);
                }
                // The delay is fixed at 2 seconds regardless of the data, because TutoNext parses
                // text as the delay; the row's own Text value goes into TouchIndex instead.
                _data.text = "2";
            }

            if (_data.kind == TutoKind.TUTO_STARTPOINT)
            {
                // A repeated start-point key overwrites the earlier mapping, so the last row with
                // that key wins.
                string _tutoBtnKey = _sub["Text"].ToString();
                if (!string.IsNullOrEmpty(_tutoBtnKey))
                {
                    StoryTutoPoint[_tutoBtnKey] = _data;
                }
            }
            TutoDataList.Add(_data);
        }
    }

    /// <summary>
    /// 튜토리얼 시작
    /// </summary>
    /// <param name="_tutoIndex">튜토리얼 인덱스</param>
    public void TutoStart(int _tutoIndex)
    {
        // Counts TUTO_STARTPOINT rows and stops at the one whose zero-based ordinal equals
        // _tutoIndex. If there are fewer start points, TutoNowIndex keeps its previous value.
        LoadData();
        for (int i = 0; i < TutoDataList.Count; i++)
            if (TutoDataList[i].kind == TutoKind.TUTO_STARTPOINT)
                if (_tutoIndex <= 0)
                {
                    TutoNowIndex = i;
                    break;
                }
                else
                    _tutoIndex--;


        // The overlay objects are created before the first advance so that TutoNext can toggle
        // them. The start-point step itself is skipped, because TutoNext increments first.
        CreateArrowSprite();
        CreateBlockObject();
        CreateDrawImgDark();
        TutoNext();
    }

    // true 시작 가능 false 무효
    private bool Check_TutoStart(string _tutoKey)
    {
        // Gate for starting keyed tutorials: returns false when the key's game-state condition is
        // not met, and true for any key with no rule.
        switch (_tutoKey)
        {
            case "LV_16": if (Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_NICK_CHANGE) == false) return false; break;
            case "Bonus_stage":
                {
                    if (UserMain.instance.SpDungeonFlag == false) return false;

                    if (UserMain.instance.normalStageIndex == 80)
                    {
                        if (UserMain.instance.eliteStageIndex == 0 && GameData.SelectStage.stageIndex == 4161)
                        {
                            return false;
                        }
                    }
                }
                break;
            case "69_0":
                // Rejects the key as soon as any owned unit has an upgradeNum above 1.
                Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();
                while (_iter.MoveNext())
                {
                    if (_iter.Current.Value.upgradeNum > 1)
                        return false;
                };

                break;//* 강화 횟수가 1 이하일때 만 실행*
            // This key starts only while its completion bit is still clear.
            case "74_0": return Get_TutoFlagCheck(TutoBitFlag.TUTO_DRAWITEM_FREE);
            case "LV_5": if (!UserMain.instance.check_UnitUIOpen()) return false; break; //* 영웅 UI 활성화 우선 체크*
        }
        return true;
    }
    public void Check_TutoStart()
    {
        // Shorthand that checks using the player's current normal stage index.
        int _normalIdx = UserMain.instance.normalStageIndex;

        Check_TutoStart(_normalIdx);
    }
    public void Check_TutoStart(int _normalStgIdx)
    {
        //로딩창 체크
        if (!LodingChkFlag)
            LodingChkFlag = true;
        else
        {
            // Only the first call after LodingChkFlag is cleared runs the full check; every later
            // call just tries to play one queued level-up tutorial.
            LevelLvUpTutoPlayCheck();//if the screen changed, it showed that it is not in Loading UI, Show the Other Tutorials in READY STATE.
            return;
        }

        // The main and party tutorials are considered only in the menu state with no tutorial
        // running.
        if (Main.instance.mainState == MainState.Menu && !IsPlay)
        {
            //메인 튜토리얼 체크
            if (UserMain.instance.normalStageIndex == 0)
            {
                //영웅 5인 튜토리얼 진행중 입장하면 다시 초대를 진행해줌
                int _otherHeroNum = UserMain.instance.get_UnitCount();
                // With normal stage 0, the unit count decides where to resume: 3 units resumes at
                // "select_unit_end", 4 at "stage_start", and any other count restarts from the
                // first start point.
                if (_otherHeroNum == 3)
                {
                    TutoStoryStartCheck("select_unit_end");
                }
                else
                    if (_otherHeroNum == 4)
                {
                    TutoStoryStartCheck("stage_start");
                }
                else
                {
                    TutoStart(0);
                    ThirdPartyManager.instance.sendFirstTimeExperience(52);
                }
            }

            //팟 튜토리얼 체크
            if (!IsPlay && _normalStgIdx >= 65)
            {
                // Opens the party member UI only while the TUTO_CHOICE_MONLST bit is still clear
                // and nothing else started.
                if (Get_TutoFlagCheck(TutoBitFlag.TUTO_CHOICE_MONLST))
                {
                    UIManager.instance.Dismiss_UI();
                    UIManager.instance.addUIMenu(UI_InfoType.SetMemberMonUI);
                }
            }
        }
    }

    void StageMenuMove()
    {
        UIBase _tBase = UIManager.instance.FindUIBase(UI_InfoType.NormalWorld);
        if (_tBase != null)
            return;

        GameData.WorldUIData = new WorldUIData(WorldOpenType.Scenario, DungeonType.Normal);
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.NormalWorld);
    }

    public void TutoStoryStartCheck(string _key)
    {
        // The key is reported before any check, so rejected or unknown keys are reported too.
        ThirdPartyManager.instance.SendTutoKeyStartCheck(_key);

        LoadData();
        // Both the key lookup and the Check_TutoStart gate must pass. Otherwise the current
        // tutorial state is untouched.
        if (!StoryTutoPoint.ContainsKey(_key)) return;
        if (!Check_TutoStart(_key)) return;

        // Locates the start-point step by reference so that TutoNext begins at the step right
        // after it.
        for (int i = 0; i < TutoDataList.Count; i++)
            if (TutoDataList[i] == StoryTutoPoint[_key])
            {
                TutoNowIndex = i;
                break;
            }

        TutoKey = _key;

        // Unlike TutoStart, this path does not create the dark overlay; it is used only if it
        // already exists.
        CreateArrowSprite();
        CreateBlockObject();
        TutoNext();
    }

    public void TutoLvUpCheck(string _key)
    {
        LoadData();
        if (!StoryTutoPoint.ContainsKey(_key)) return;

        // Queues a known key for later instead of starting it. Unknown keys are dropped, and a key
        // can be queued more than once.
        LvUpTutoKey.Enqueue(_key);
    }

    public void LevelLvUpTutoPlayCheck() { LevelLvUpTutoPlayCheck(string.Empty); }

    public void LevelLvUpTutoPlayCheck(string _debug)
    {
        // Starts at most one queued key, and only when nothing is playing. A dequeued key that
        // fails Check_TutoStart is lost.
        if (IsPlay)
        {
            return;
        }

        if (LvUpTutoKey.Count == 0)
        {
            return;
        }

        TutoStoryStartCheck(LvUpTutoKey.Dequeue());
    }

    public bool CheckReadyTuto()
    {
        if (LvUpTutoKey.Count > 0)
            return true;
        else
            return false;
    }

    public void TutoReservationStart(string _tutokey)
    {
        // Starts only keys that an earlier TUTO_RESERVATION step recorded, and consumes the
        // reservation so that it fires once.
        if (!TutoReservationData.ContainsKey(_tutokey))
            return;

        TutoReservationData.Remove(_tutokey);
        TutoStoryStartCheck(_tutokey);
    }

    /// <summary>
    /// 튜토리얼 초기화
    /// </summary>
    public void TutoInit()
    {
        // Resets only progress state; overlays and handler scratch objects are left for TutoEnd.
        TutoNowIndex = -1;
        DelayTimer = 0;
        NetRecvWaitFlag = false;
    }

    /// <summary>
    /// 튜토리얼 화면 감추기
    /// </summary>
    /// <param name="_show"></param>
    public void TutoShowHide(bool _show)
    {
        if (!IsPlay) return;

        // Hiding rebuilds four saved flags in the fixed order arrow, block, dark, talk. Showing
        // re-enables only the slots that were active at the last hide, so a show with no prior
        // hide does nothing.
        if (!_show) TutoShowSaveData.Clear();
        List<GameObject> _pList = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            if (!_show) TutoShowSaveData.Add(false);
            _pList.Add(null);
        }

        if (ArrowUi != null)
            _pList[0] = ArrowUi.gameObject;
        if (BlockObj != null)
            _pList[1] = BlockObj.gameObject;
        if (DrawImg != null)
            _pList[2] = DrawImg.gameObject;
        if (UITalkManager.instance != null)
            _pList[3] = UITalkManager.instance.gameObject;

        if (!_show)
        {
            for (int i = 0; i < _pList.Count; i++)
                if (_pList[i] != null)
                {
                    // A slot whose object is null keeps its saved value of false and is not
                    // restored later.
                    TutoShowSaveData[i] = _pList[i].activeSelf;
                    _pList[i].SetActive(false);
                }
        }
        else
        {
            for (int i = 0; i < TutoShowSaveData.Count; i++)
                if (_pList[i] != null)
                    if (TutoShowSaveData[i])
                        _pList[i].SetActive(true);
        }
    }

    /// <summary>
    /// 튜토리얼 완전 종료
    /// </summary>
    public void TutoEnd()
    {
        // Completion is reported before the IsPlay check, so calling this while idle still reports
        // the last key.
        if (!string.IsNullOrEmpty(TutoKey))
            ThirdPartyManager.instance.sendTutoCom(TutoKey);

        if (!IsPlay) return;

        // Clears progress, destroys the persistent overlays and line, clears the talk UI, then
        // runs the end delegate. The order ensures the delegate sees the tutorial as already
        // stopped.
        TutoInit();
        if (ArrowUi != null)
            GameObject.Destroy(ArrowUi.gameObject);
        if (BlockObj != null)
            GameObject.Destroy(BlockObj);
        if (DrawImg != null)
            GameObject.Destroy(DrawImg);
        DeleteTutoArrowLine();

        BlockObj = null;
        DrawImg = null;
        ArrowUi = null;
        m_BattlMonIdx = 0;
        NetRecvWaitFlag = false;

        UITalkManager.instance.DeleteTuto();

        //종료 델리게이트 실행
        if (TutoEndDel != null) TutoEndDel();

        // In the menu, a queued level-up tutorial starts only when no reservations are pending. If
        // none starts and the world map is showing, its arrows are refreshed.
        if (Main.instance.mainState == MainState.Menu)
        {
            //튜토리얼이 끝나면 메인메뉴로 왔을때 큐에 있는 튜토리얼 실행(Shop 이동동)
            if (TutoReservationData.Count == 0)
                LevelLvUpTutoPlayCheck();

            if (!IsPlay)
            {
                if (UIManager.instance.NowUiBase() != null)
                {
                    if (UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.NormalWorld)
                    {
                        Check_ArrowView(0, null);
                    }
                }

            }
        }
        else//배틀중에 끝날때
        {
            // In battle, resumes only a pause made by the tutorial, tracked by PauseFlag.
            if (BattleManager.instance.isPauseBattle() && PauseFlag)
                BattleResume(0, null);
        }
    }

    /// <summary>
    /// 튜토리얼 다음 스타트
    /// </summary>
    public void TutoNext()
    {

        // A pending network wait is dropped on every advance, so NetRecvNext can only advance the
        // step that set it.
        NetRecvWaitFlag = false;
        if (TutoNowIndex > 0)
            TutoDataList[TutoNowIndex].End();
        //count up
        TutoNowIndex++;
        // Past the last step the index wraps to 0 and nothing runs; the sequence's TUTO_END step
        // is expected to stop it first.
        if (TutoNowIndex >= TutoDataList.Count)
        { TutoNowIndex = 0; return; }
        //Data init

        DelayTimer = 0;
        m_BattlMonIdx = 0;
        // The step counters are reset before Start so that the new step's handlers begin from
        // zero.
        TutoData _tuto = TutoDataList[TutoNowIndex];

        if (FingerObj != null)
            FingerObj.SetActive(false);
        if (tutoArrowline != null)
            tutoArrowline.gameObject.SetActive(false);

        // Start runs before the overlays are set, and may itself advance. Next, the arrow shows
        // only for TOUCH_BTN and ARROW_DELAY, the click block hides only for TUTO_DELAY_TOUCH, and
        // the dark layer shows only for TOUCH_BTN whose Check_MoveObjZ is false.
        _tuto.Start();

        //화살표 이동처리
        if (ArrowUi != null)
            ArrowUi.gameObject.SetActive(_tuto.kind == TutoKind.TOUCH_BTN || _tuto.kind == TutoKind.ARROW_DELAY);
        //클릭 막기 오브젝트
        if (BlockObj != null)
            BlockObj.SetActive(!(_tuto.kind == TutoKind.TUTO_DELAY_TOUCH));
        //어둡게 표시 오브젝트
        if (DrawImg != null)
            DrawImg.SetActive((_tuto.kind == TutoKind.TOUCH_BTN && !_tuto.Check_MoveObjZ()));
        //Finger Delete
        DeleteFingerObj();

        switch (_tuto.kind)
        {
            case TutoKind.NONE: break;
            case TutoKind.TALK_TUTO:
                {
                    TalkData _Talk = null;
                    // The text is changed in place, so after substitution the stored step keeps
                    // the player's name.
                    if (_tuto.text.IndexOf("(%NICKNAME)") >= 0)
                    {
                        _tuto.text = _tuto.text.Replace("(%NICKNAME)", UserMain.instance.playerNickName);
                    }
                    // Speaker index 0 lines are coloured unless the text already starts with a
                    // colour tag. IndexOf != 0 also matches a tag found later in the string.
                    if (_tuto.UnitIndex == 0 && _tuto.text.IndexOf("<color=") != 0) //플레이어
                        _tuto.text = string.Format("<color=#00ff24>{0}</color>", _tuto.text);

                    _Talk = UITalkManager.instance.Add(_tuto.text, _tuto.UnitIndex);

                    // Consecutive talk steps are queued at once. For steps 5, 6 and 7, step 5 adds
                    // its line and advances, step 6 does the same, and only step 7 hooks the talk
                    // end to TutoNext.
                    if (TutoDataList.Count > TutoNowIndex + 1)
                        if (TutoDataList[TutoNowIndex + 1].kind == TutoKind.TALK_TUTO)
                        { TutoNext(); break; }

                    _Talk.EndDel = TutoNext;
                }
                break;
            case TutoKind.TOUCH_BTN:
                // A start handler may already have advanced, so the arrow is set up only if this
                // step is still current.
                if (_tuto == TutoNowData)
                {
                    CreateBlockObject();
                    ArrowUi.DataSetting(_tuto);
                }
                break;
            case TutoKind.TUTO_DELAY:
            case TutoKind.TUTO_DELAY_TOUCH:
                //딜레이 타이머 셋팅
                DelayTimer = Convert.ToSingle(_tuto.text);
                break;
            case TutoKind.TUTO_END: TutoEnd(); break;
            case TutoKind.ARROW_DELAY:
                DelayTimer = Convert.ToSingle(_tuto.text);
                ArrowUi.DataSetting(_tuto);
                break;
            case TutoKind.TUTO_RESERVATION:
                // Records the key for TutoReservationStart and continues straight on without
                // waiting.
                TutoReservationData[_tuto.text] = true;
                TutoNext();
                break;
            case TutoKind.TOUCH_SHILED_SEC:
                // Advances first, so the following steps run through recursion before the shield
                // time is stamped.
                TutoNext();
                TouchBlockTimer = System.DateTime.Now.AddSeconds(Convert.ToInt32(_tuto.text));
                break;
            case TutoKind.TUTO_NEXTSTART_RESERVATION:
                // Queues the key to run after this tutorial, then continues.
                TutoLvUpCheck(_tuto.text); TutoNext(); break;
            default: TutoNext(); break;
        }
    }

    /// <summary>
    /// ArrowUI 오브젝트를 생성
    /// </summary>
    void CreateArrowSprite()
    {
        if (ArrowUi != null)
            return;

        // Each overlay creator does nothing if its object exists. The created objects survive
        // scene loads until TutoEnd destroys them.
        GameObject _tempObj = Instantiate(Resources.Load("UI_RH/Tutorial/TutoArrow")) as GameObject;
        DontDestroyOnLoad(_tempObj);

        Transform _tran = _tempObj.transform;
        _tran.localScale = Vector3.one;

        ArrowUi = _tempObj.GetComponent<TutoArrowUi>();
    }
    /// <summary>
    /// BlockObj 오브젝트를 생성
    /// </summary>
    void CreateBlockObject()
    {
        if (BlockObj != null)
            return;

        BlockObj = Instantiate(Resources.Load("UI_RH/Tutorial/TutoBlock")) as GameObject;
        DontDestroyOnLoad(BlockObj);
    }
    /// <summary>
    /// DrawImg 오브젝트를 생성
    /// </summary>
    public void CreateDrawImgDark()
    {
        if (DrawImg != null)
            return;

        DrawImg = Instantiate(Resources.Load("UI_RH/Tutorial/TutoDark")) as GameObject;
        DontDestroyOnLoad(DrawImg);
    }

    /// <summary>
    /// Starts the tutorial tied to _bit when that bit is clear in _flg. Only bit value 2
    /// ("GOLD_BUY") has a tutorial.
    /// </summary>
    public void TutoFlagCheck(int _flg, int _bit)
    {
        bool _check = false;
        if ((_flg & _bit) == 0) _check = true;

        if (_check)
            switch (_bit)
            {
                case 2: TutoStoryStartCheck("GOLD_BUY"); break;
            }
    }

    public bool CheckGet_CompulsionTuto()
    {
        // True while stage 65 has no stars.
        return UserMain.instance.get_StageStarNum(65) == 0;
    }

    public bool CheckGet_RearUpCheck()
    {
        // Starting "70_0" is a side effect that happens whenever unit 47 has evolutionNum 1. The
        // return value also requires normal stage 70 with no stars on stage 71.
        bool _check = false;
        UnitData _pUnitData;
        _pUnitData = UserMain.instance.get_UnitData(47);//전설의 영웅 인덱스 47
        if (_pUnitData != null)
            if (_pUnitData.evolutionNum == 1)
            {
                TutoStoryStartCheck("70_0");
                _check = true;
            }
        return UserMain.instance.normalStageIndex == 70 &&
                UserMain.instance.get_StageStarNum(71) == 0 && _check;
    }

    /// <summary>
    /// 튜토리얼 실행 팔요 여부 반환
    /// </summary>
    /// <param name="_tuto">튜토리얼 비트 인덱스</param>
    public bool Get_TutoFlagCheck(TutoBitFlag _tuto)
    {
        // A clear bit means the tutorial is still needed. For example, m_TtlFlg 5 with flag 2
        // gives 5 & 2 = 0, so it returns true.
        int _flag = (int)_tuto;
        int _strFlag = UserMain.instance.m_TtlFlg;
        return (_strFlag & _flag) == 0;
    }
    /// <summary>
    /// 튜토리얼 완료
    /// </summary>
    /// <param name="_flag">튜토리얼 비트 인덱스</param>
    public void Set_TutoFlag(TutoBitFlag _flag)
    {
        // Marks completion locally by OR-ing the bit in, so setting it twice changes nothing.
        UserMain.instance.m_TtlFlg |= (int)_flag;
    }

    /// <summary>
    /// 장비 강화 최초 튜토리얼 실행 체크
    /// </summary>
    public void Set_EquiUpTutoStartCheck()
    {
        if (Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRSTEQUIUP))
        {
            // The bit is set only when a qualifying unit exists, so the check repeats on later
            // calls until one does.
            UnitData _data = Get_EquiUpUnit();

            if (_data != null)
            {
                Set_TutoFlag(TutoBitFlag.TUTO_FIRSTEQUIUP);
                string _text = "Equip_grade_first";
                // While another tutorial runs the key is queued, otherwise it starts at once.
                if (IsPlay)
                    TutoLvUpCheck(_text);
                else
                    TutoStoryStartCheck(_text);
            }
        }
    }

    /// <summary>
    /// 장비 재련 최초 튜토리얼 실행 체크
    /// </summary>
    public void Set_EquiRefTutoStartCheck()
    {
        if (Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRSTEQUIREF))
        {
            // Requires the unit main UI with its UI_UnitMain component. Any missing piece returns
            // before the completion bit is set.
            UIBase _pUI = UIManager.instance.FindUIBase(UI_InfoType.Unit_Main);

            if (_pUI == null) return;
            if (_pUI.gameObject == null) return;

            UI_UnitMain _pMain = _pUI.gameObject.GetComponent<UI_UnitMain>();
            if (_pMain == null) return;

            Set_TutoFlag(TutoBitFlag.TUTO_FIRSTEQUIREF);

            TutoStoryStartCheck("Equip_plus_2");
            // Binds target 122 to the equipment slot that matches the selected equipment's type.
            BtnAdd(122, _pMain.m_aEquipment[(int)GameData.SelectedEquip.table.equipmentType].gameObject);
        }
    }

    public void Check_UnitFirstEvolution()
    {
        // Runs once: it needs the bit clear, no tutorial running and the unit UI open.
        if (!instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_UNIT_EVOLUTION))
            return;

        if (instance.IsPlay) return;
        if (!UserMain.instance.check_UnitUIOpen()) return;
        Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();
        while (_iter.MoveNext())
        {
            if (_iter.Current.Value.Check_EvolutionHaveSoStn())
            {
                if (_iter.Current.Value.evolutionNum > 0)
                {
                    // The first matching unit's table ID is kept for SetEvUnitListScroll, which
                    // scrolls to it later in the sequence.
                    UnitEvTableID = _iter.Current.Value.unitTableID;
                    instance.Set_TutoFlag(TutoBitFlag.TUTO_FIRST_UNIT_EVOLUTION);
                    instance.TutoStoryStartCheck("Evolution_first");
                    break;
                }
            }
        };
    }

   
    //-----------------------------------------------------------
    // tuto event

    /// <summary>
    /// 튜토리얼 일단 몬스터 0마리
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void PartyListAllNull(int _index, TutoData _data)
    {
        // Clears the normal-dungeon party for stage 65 by saving an empty list.
        List<int> _tList = new List<int>();
        UserMain.instance.set_PartyInfo(DungeonType.Normal, 65, _tList);
    }
    void PartyListAllNullElite(int _index, TutoData _data)
    {
        List<int> _tList = new List<int>();
        UserMain.instance.set_PartyInfo(DungeonType.Elite, 3, _tList);
    }

    private void Check_GachaAniEnd(int _index, TutoData _data)
    {
        // Two-phase wait that uses PopupOpenFlag: first until any popup appears, then until the
        // count drops back to zero, and only then advances.
        int _popNum = PopUpManager.instance.get_PopNum();
        if (!PopupOpenFlag)
        {
            if (_popNum > 0)
            {
                PopupOpenFlag = true;
            }
        }
        else if (PopupOpenFlag && _popNum == 0)
        {
            PopupOpenFlag = false;
            TutoNext();
        }
    }
    /// <summary>
    /// 튜토리얼 배틀 시작
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    public void BattleStart() { BattleStart(0, null); }
    public void BattleStart(int _index, TutoData _data)
    {
        // Keeps WaitResult if the battle is already there, otherwise forces Start. It also drops
        // any end delegate, so TutoEnd will not run an earlier one.
        BattleState _state = BattleState.Start;
        if (BattleManager.instance.battleState == BattleState.WaitResult)
            _state = BattleState.WaitResult;

        BattleManager.instance.set_BattleState(_state);
        TutoEndDel = null;
    }
    /// <summary>
    /// 튜토리얼 일단 배틀 일시정지 (시간만)
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void BattlePause(int _index, TutoData _data)
    {
        // PauseFlag records that this pause came from the tutorial.
        PauseFlag = true;
        BattleManager.instance.TutoPause_Battle();
    }
    /// <summary>
    /// 튜토리얼 배틀 재시작
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void BattleResume(int _index, TutoData _data)
    {
        PauseFlag = false;
        BattleManager.instance.TutoResume_Battle();
    }
    /// <summary>
    /// 유닛 스킬 게이지 풀
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void UnitSkillFull(int _index, TutoData _data)
    {
        // The low three digits of the update code give the unit table ID. For example, code 9012
        // fills unit 12's gauge.
        int _unitTableID = _index % 1000;

        SelectUnitSkillGageFull(_unitTableID);
    }
    /// <summary>
    /// 손가락 오브젝트 생성 코드
    /// </summary>
    private void CreateFingerObj()
    {
        // Creating or deleting the finger also resets the shared touch counter, so each touch flow
        // starts counting from zero.
        TouchCnt = 0;
        FingerObj = Instantiate(Resources.Load("UI_RH/Tutorial/TutoFinger")) as GameObject;
        DontDestroyOnLoad(FingerObj);
    }
    /// <summary>
    /// 손가락 오브젝트 삭제 코드
    /// </summary>
    private void DeleteFingerObj()
    {
        TouchCnt = 0;
        Destroy(FingerObj);
        FingerObj = null;

        DeleteTutoArrowLine();
    }
    public TutoLine GetTutoArrowline()
    {
        if (tutoArrowline == null)
        {
            // Created on first request and reused until DeleteTutoArrowLine, which DeleteFingerObj
            // also calls.
            GameObject _pObj = Instantiate(Resources.Load("UI_RH/Tutorial/TutoLine")) as GameObject;
            tutoArrowline = _pObj.GetComponent<TutoLine>();
        }
        return tutoArrowline;
    }
    void DeleteTutoArrowLine()
    {
        if (tutoArrowline != null)
        {
            Destroy(tutoArrowline.gameObject);
            tutoArrowline = null;
        }
    }

    /// <summary>
    /// 튜토리얼 인게임 드레그 시키기
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void GameDragWaitFlow(int _index, TutoData _data)
    {
        // A new or hidden finger restarts the drag animation. It is shown again after a successful
        // drag hid it.
        bool _startTuto = false;
        if (FingerObj == null)
        {
            FingerObj = Instantiate(Resources.Load("UI_RH/Tutorial/TutoFinger")) as GameObject;
            DontDestroyOnLoad(FingerObj);
            _startTuto = true;
        }
        else if (!FingerObj.activeSelf)
        {
            _startTuto = true;
            FingerObj.SetActive(true);
        }

        if (_startTuto)
            FingerObj.GetComponent<TutoTouchAni>().DragFlow();

        // A press stores its x and a release compares against it. Pressing at x 100 and releasing
        // at 350 moves 250, which is over 200, so the finger hides. This handler does not advance
        // the step.
        if (Input.GetMouseButtonDown(0))
            DragCnt = Input.mousePosition.x;
        else if (Input.GetMouseButtonUp(0))
        {
            if (Input.mousePosition.x - DragCnt > 200f)
                FingerObj.SetActive(false);

            DragCnt = 0;
        }
    }

    /// <summary>
    /// Screen x where the last press began, used only by GameDragWaitFlow.
    /// </summary>
    float DragCnt = 0;
    /// <summary>
    /// Presses counted by the touch flows. Reset when the finger is created or deleted.
    /// </summary>
    int TouchCnt = 0;
    /// <summary>
    /// Unit that the current drag or touch step is waiting on. Shared by several handlers and
    /// cleared when they advance.
    /// </summary>
    ComponentController SelectUnit;
    /// <summary>
    /// 튜토리얼 인게임 터치 2번 종료까지
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void GameContinue2TouchFlow(int _index, TutoData _data)
    {
        // A null finger marks the first frame of the step, which sets up the animation once.
        if (FingerObj == null)
        {
            CreateFingerObj();
            FingerObj.GetComponent<TutoTouchAni>().TouchFlow();
            m_BattlMonIdx = -1;
        }

        if (Input.GetMouseButtonDown(0))
            TouchCnt++;

        //몹 찾기
        for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
        {
            // Each frame the finger follows the first monster in the list with HP above zero,
            // converted from the main camera's screen to GUI space with a (-30, -10) offset.
            ComponentController _con = UnitManager.instance.monUnitList[i];
            if (_con != null && _con.get_UnitData(StatType.Hp) > 0)
            {
                //맨 앞 몹 찾기
                Vector3 _pos = CameraManager.instance.mainCamera.WorldToScreenPoint(_con.get_transform.position);
                Vector3 _move = CameraManager.instance.GUICamera.ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0.0f))
                    + new Vector3(-30, -10, 0);

                FingerObj.transform.position = new Vector3(_move.x, _move.y, 0.0f);
                break;
            }
        }
        Main.instance.checkBattleTouchTarget(true);

        // Advances after eight counted presses.
        if (TouchCnt >= 8)
        {
            DeleteFingerObj();

            TutoNext();
        }
    }
    void SetUnitGoBackArrow(int _index, TutoData _data)
    {
        if (FingerObj == null)
        {
            CreateFingerObj();

            SelectUnit = null;
            // Picks the hero with the lowest current HP and guides a drag from that hero to its
            // start position for the current round.
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.NowHpLow, Vector3.zero);
            GameObject _heroObj = SelectUnit.get_Obj();

            Vector3 _EndPos = CastleManager.instance.getHeroStartPos(BattleManager.instance.battleRound, SelectUnit.roundStartPos);

            FingerObj.GetComponent<TutoTouchAni>().Set_DragGameObjectToVector(_heroObj, _EndPos);

            GetTutoArrowline().SetStart(_heroObj);
            GetTutoArrowline().SetEnd(_EndPos);
        }

        // If no unit was found, tries again and puts the new choice into a clean state. Reaching
        // ControlHero means the player dragged it, which ends the step.
        if (SelectUnit == null)
        {
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.NowHpLow, Vector3.zero);
            SelectUnit.Reset_Skill(false);
            SelectUnit.set_CleanUnit();
        }
        else if (SelectUnit.get_AIState() == AIState.ControlHero)
        {
            DeleteFingerObj();

            SelectUnit = null;
            TutoNext();
        }
    }

    void SetThumTouchUnitBack(int _index, TutoData _data)
    {
        if (FingerObj == null)
        {
            CreateFingerObj();

            // Same flow as SetUnitGoBackArrow, but it picks the highest-HP hero and drags from its
            // left-side icon, offset by (-40, 0, -30).
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.HpHigh, Vector3.zero);


            List<InGameLeftUnitIconObj> _HeroIconlist = UIManager.instance.FindUIBase(UI_InfoType.InGameUI).gameObject.GetComponent<InGameUI>().m_HeroInfoObjUI.leftHeroIconObjList;

            for (int i = 0; i < _HeroIconlist.Count; i++)
            {
                if (_HeroIconlist[i] != null && _HeroIconlist[i].con == SelectUnit)
                {
                    Vector3 _pos = _HeroIconlist[i].transform.position + new Vector3(-40, 0, -30);
                    Vector3 _endPos = CastleManager.instance.getHeroStartPos(BattleManager.instance.battleRound, SelectUnit.roundStartPos);

                    FingerObj.GetComponent<TutoTouchAni>().Set_DragGameObjectToVector2(_pos, _endPos);
                    GetTutoArrowline().SetStart(_pos, false);
                    GetTutoArrowline().SetEnd(_endPos);

                    // Exposes the chosen hero's table ID through BattlMonIdx for the rest of this
                    // step.
                    m_BattlMonIdx = SelectUnit.get_UnitTable().tableID;
                    break;
                }
            }
        }

        // Re-selects if the unit was lost. The step advances once the player has taken control of
        // the hero.
        if (SelectUnit == null)
        {
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.HpHigh, Vector3.zero);
            SelectUnit.Reset_Skill(false);
            SelectUnit.set_CleanUnit();
        }
        else if (SelectUnit.get_AIState() == AIState.ControlHero)
        {
            DeleteFingerObj();

            SelectUnit = null;
            TutoNext();
        }
    }

    void set_UnitTrumpKingMove(int _index, TutoData _data)
    {
        if (FingerObj == null)
        {
            CreateFingerObj();

            SelectUnit = null;
            // The loop does not break, so if several heroes have table ID 58 the last one is
            // chosen.
            for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
                if (UnitManager.instance.heroUnitList[i].get_UnitTable().tableID == 58)
                {
                    SelectUnit = UnitManager.instance.heroUnitList[i];
                }

            GameObject _pObj = SelectUnit.get_Obj();

            // Fixed world destination for the drag.
            var _pos = new Vector3(124f, 0, 70f);

            FingerObj.GetComponent<TutoTouchAni>().Set_DragGameObjectToVector(_pObj, _pos);
            GetTutoArrowline().SetStart(_pObj);
            GetTutoArrowline().SetEnd(_pos);
        }

        // The unit is cleaned every frame until the player controls it, and then the step
        // advances.
        if (SelectUnit != null)
        {
            SelectUnit.set_CleanUnit();

            if (SelectUnit.get_AIState() == AIState.ControlHero)
            {
                DeleteFingerObj();

                SelectUnit = null;
                TutoNext();
            }
        }
    }
    void SetTapSkillLevel(int _index, TutoData _data)
    {
        TapManager.instance.setTutoTapSkill(20);
    }
    void SetTapSkillLevelZero(int _index, TutoData _data)
    {
        TapManager.instance.setTutoTapSkill(0);
    }

    void CheckDailyMissionBtn(int _index, TutoData _data)
    {
        // Advances only when the mission UI's selected menu is index 0.
        MissionMainUI _pMission = UIManager.instance.FindUIBase(UI_InfoType.MissionList_Mission).gameObject.GetComponent<MissionMainUI>();
        if (_pMission.SelectMenuIndex == 0)
        {
            TutoNext();
        }
    }

    void GameContinue2TouchHeroFlow(int _index, TutoData _data)
    {
        if (FingerObj == null)
        {
            SelectUnit = null;
            CreateFingerObj();
            TutoTouchAni _tempData = FingerObj.GetComponent<TutoTouchAni>();
            // Mirrors the finger horizontally before the touch animation plays.
            _tempData.ScaleSize = new Vector3(-1, 1, 1);
            _tempData.TouchFlow();
            m_BattlMonIdx = -1;
        }

        if (Input.GetMouseButtonDown(0))
            TouchCnt++;

        //영웅 찾기
        if (UnitManager.instance.heroUnitList.Count > 0)
        {
            // Picks the lowest-HP hero once and keeps it for the rest of the step.
            if (SelectUnit == null)
            {
                SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.NowHpLow, Vector3.zero);
            }
            if (SelectUnit != null)
            {
                List<InGameLeftUnitIconObj> _HeroIconlist = UIManager.instance.FindUIBase(UI_InfoType.InGameUI).gameObject.GetComponent<InGameUI>().m_HeroInfoObjUI.leftHeroIconObjList;

                for (int i = 0; i < _HeroIconlist.Count; i++)
                {
                    // Moves the finger onto every left icon whose unit table ID matches, so the
                    // last match sets the final position, offset by (30, -20).
                    if (_HeroIconlist[i].con.get_UnitData().unitTableID == SelectUnit.get_UnitTable().tableID)
                    {
                        Vector3 _pos = _HeroIconlist[i].transform.position;

                        FingerObj.transform.position = new Vector3(_pos.x, _pos.y, 0.0f) + new Vector3(30, -20, 0);
                    }
                }
            }
        }

        Main.instance.checkBattleTouchTarget(true);

        // Advances after eight counted presses.
        if (TouchCnt >= 8)
        {
            DeleteFingerObj();
            TutoNext();
        }
    }

    void UiUnitPmtFreeSet(int _index, TutoData _data)
    {
        // Marks every upgrade material slot as set and then refreshes the UI, so the upgrade can
        // go ahead without supplying materials.
        UI_UnitMain _parseObj = UIManager.instance.FindUIBase(UI_InfoType.Unit_Main).gameObject.GetComponent<UI_UnitMain>();

        for (int i = 0; i < _parseObj.unitdata.upgradeUnitMat.Length; i++)
        {
            _parseObj.unitdata.upgradeUnitMat[i].state = UpgradeMatState.SET;
        }

        _parseObj.refreshValue();
    }

    /// <summary>
    /// Only the first hero with the table ID gets the cooldown boost.
    /// </summary>
    void SelectUnitSkillGageFull(int _tableID)
    {
        List<ComponentController> _hList = UnitManager.instance.heroUnitList;

        for (int i = 0; i < _hList.Count; i++)
        {
            if (_hList[i].get_UnitData().unitTableID == _tableID)
            {
                _hList[i].add_SkillCoolTime(1000f);
                break;
            }
        }
    }

    void AllUnitSkillGage10Sec(int _index, TutoData _data)
    {
        List<ComponentController> _hList = UnitManager.instance.heroUnitList;

        for (int i = 0; i < _hList.Count; i++)
        {
            // Every hero gets 30 cooldown units; AllUnitSkillGageFull gives 1000 instead.
            _hList[i].add_SkillCoolTime(30f);
        }
    }

    void AllUnitSkillGageFull(int _index, TutoData _data)
    {
        List<ComponentController> _hList = UnitManager.instance.heroUnitList;

        for (int i = 0; i < _hList.Count; i++)
        {
            _hList[i].add_SkillCoolTime(1000f);
        }
    }

    void LoadingEndCheck(int _index, TutoData _data)
    {
        // Used only on TUTO_DELAY steps, where it can end the delay early once the loading UI is
        // no longer active.
        if (_data.kind != TutoKind.TUTO_DELAY) return;

        if (!UIManager.instance.GetLoadingUIActive())
        {
            TutoNext();
        }
    }

    void set_TodoLstOpen(int _index, TutoData _data)
    {
        UIManager.instance.IsToDoListOpen = true;
    }

    void BattleEnd(int _index, TutoData _data)
    {
        // Rounds below 4 go on to the next wave; round 4 and later clear the stage.
        if ((int)BattleManager.instance.battleRound < 4)
        {
            BattleManager.instance.set_BattleState(BattleState.NextMoveWait);
        }
        else
        {
            BattleManager.instance.set_BattleState(BattleState.Clear);
        }
    }

    void UnitTargetTuto(int _index, TutoData _data)
    {
        if (FingerObj == null)
        {
            CreateFingerObj();

            SelectUnit = null;
            // Picks the highest-HP hero and the highest-attack monster, and guides a drag from one
            // to the other.
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.HpHigh, Vector3.zero);

            ComponentController _monUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Monster, SkillTargetCondi.ADHigh, Vector3.zero);
            FingerObj.GetComponent<TutoTouchAni>().Set_DragGameObject(SelectUnit.get_Obj(), _monUnit.get_Obj());

            GetTutoArrowline().SetStart(SelectUnit.get_Obj());
            GetTutoArrowline().SetEnd(_monUnit.get_Obj());

            m_BattlMonIdx = SelectUnit.get_UnitTable().tableID;
        }
        Main.instance.checkBattleTouchTarget(true);

        // Re-selects using the highest attack if no hero was found. The step advances once the
        // chosen hero has a control target.
        if (SelectUnit == null)
        {
            SelectUnit = UnitManager.instance.get_SkillTypeCondiUnit(TeamType.Hero, SkillTargetCondi.ADHigh, Vector3.zero);
        }
        else if (SelectUnit.get_ControlTargetUnit != null)
        {
            DeleteFingerObj();
            TutoNext();
        }
    }

    void TowerFingerTuto(int _index, TutoData _data)
    {
        // On setup the finger is placed over the first tower among the monsters, offset by (-30,
        // 20), with a 0.5 second animation timer.
        if (FingerObj == null)
        {
            CreateFingerObj();

            List<ComponentController> _monList = UnitManager.instance.monUnitList;
            TutoTouchAni _ani = FingerObj.GetComponent<TutoTouchAni>();
            for (int i = 0; i < _monList.Count; i++)
            {
                if (_monList[i] != null && _monList[i].isTowerUnit)
                {
                    //타워 찾기
                    Vector3 _pos = CameraManager.instance.mainCamera.WorldToScreenPoint(_monList[i].get_transform.position);
                    Vector3 _move = CameraManager.instance.GUICamera.ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0.0f))
                        + new Vector3(-30, 20, 0);

                    FingerObj.transform.position = new Vector3(_move.x, _move.y, 0.0f);
                    break;
                }
            }
            _ani.Timer = 0.5f;
            _ani.TouchFlow();
        }

        ComponentController _pCon = null;
        bool _bNextCheck = true;


        // Looks for any live, movable, non-tower hero of owner type 0 that has no control target.
        // If none is found, including with no heroes at all, the step advances.
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            _pCon = UnitManager.instance.heroUnitList[i];
            //타워 무시
            if (!_pCon.isTowerUnit &&
                (int)_pCon.unitOwnerType == 0 &&
                _pCon.check_UnitLive() &&
                _pCon.check_AvailableMove() &&
                _pCon.get_ControlTargetUnit == null
               )
            {
                _bNextCheck = false;
                break;
            }
        }

        if (_bNextCheck)
        {
            TutoNext();
        }
    }
    /// <summary>
    /// Returns the first monster with the table ID, or null if there is none.
    /// </summary>
    ComponentController Get_FindGameUnitCon(int _SelecttableID)
    {
        List<ComponentController> _monList = UnitManager.instance.monUnitList;
        ComponentController _selectCon = null;
        for (int i = 0; i < _monList.Count; i++)
        {
            if (_monList[i] != null && _monList[i].get_UnitTable().tableID == _SelecttableID)
            {
                _selectCon = _monList[i];
                break;
            }
        }
        return _selectCon;
    }

    void check_NmlStgClearCheck(int _index, TutoData _data)
    {
        // Ends the tutorial once normal stage progress is above 66.
        if (UserMain.instance.normalStageIndex > 66)
        {
            TutoEnd();
        }
    }

    void SetTapFullGage(int _index, TutoData _data)
    {
        TapManager.instance.initStageTapData();
    }
    void OpenSetMemberMonUI(int _index, TutoData _data)
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.SetMemberMonUI);
    }
    void MoveToLobbyUI(int _index, TutoData _data)
    {
        // From battle, releases the battle and ends the game state first. In the menu that part is
        // skipped, and both paths then rebuild the lobby and clear popups.
        if (Main.instance.mainState == MainState.Menu)
        {

        }
        else
        {
            BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
            Main.instance.set_State(MainState.EndGame);
        }

        UIManager.instance.release_AllUI();
        UIManager.instance.addUIMenu(UI_InfoType.Lobby_Menu);

        UIManager.instance.BotUiCont.update_ListButton();
        PopUpManager.instance.releaseAllPopUp();
    }

    void Ui_StgEnter_UnitChange(int _index, TutoData _data)
    {
        UI_NormalStgEnterSetParty _pUi = UIManager.instance.FindUIBase(UI_InfoType.NormalStageSetPartyEnter).gameObject.GetComponent<UI_NormalStgEnterSetParty>();

        // _index is the step's event code, compared directly with table IDs. If that unit is
        // already in the party nothing changes.
        for (int i = 0; i < _pUi.m_aPartyList.Count; i++)
        {
            if (_pUi.m_aPartyList[i].tableID == _index)
                return;
        }

        // A full party of five loses its weakest member by power before the unit is added.
        if (_pUi.m_aPartyList.Count >= 5)
        {
            Unit_IconObj _pObj = null;
            for (int i = 0; i < _pUi.m_aPartyList.Count; i++)
            {
                if (_pObj == null || _pObj.m_Data.power > _pUi.m_aPartyList[i].m_Data.power)
                    _pObj = _pUi.m_aPartyList[i];
            }
            if (_pObj != null)
            {
                _pObj.m_bIsSelect = true;
                GameData.SelectedUnit = _pObj.m_Data;
                _pUi.set_InOutPartyUnit(_pObj);
            }

        }

        // Adds the first roster unit whose table ID matches.
        for (int i = 0; i < _pUi.m_aUnitList.Count; i++)
        {
            if (_pUi.m_aUnitList[i].tableID == _index)
            {
                GameData.SelectedUnit = _pUi.m_aUnitList[i].m_Data;
                _pUi.set_InOutPartyUnit(_pUi.m_aUnitList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// 튜토리얼 파티방 Set
    /// </summary>
    /// <param name="_index">현재 튜토리얼 index</param>
    /// <param name="_data">튜토리얼 데이터</param>
    void Set_PartyUIConnectUnit(int _index, TutoData _data)
    {
        List<int> _tempList = new List<int>();

        // Saves a fixed two-unit party, 25 and 26, for the selected stage.
        _tempList.Add(25);
        _tempList.Add(26);

        UserMain.instance.set_PartyInfo(GameData.SelectStage.dungeonType, GameData.SelectStage.stageIndex, _tempList);

    }
    /// <summary>
    /// 유닛리스트 맨 오른쪽 이동
    /// </summary>
    void SetUnitListScroll(int _index, TutoData _data)
    {
        Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();

        // Takes the first upgraded unit in dictionary order. If none exists, it scrolls to 0 and
        // leaves TouchIndex unchanged.
        int _maxTableID = 0;


        while (_iter.MoveNext())
        {
            UnitData _pData = _iter.Current.Value;
            if (_pData != null)
                if (_pData.upgradeNum != 0)
                {
                    _maxTableID = _pData.unitTableID;
                    // The touch target index is the table ID plus 7000, so table ID 12 gives 7012.
                    _data.TouchIndex = _maxTableID + 7000;
                    break;
                }
        };
        UI_UnitList _pUi = UIManager.instance.FindUIBase(UI_InfoType.UnitUI).gameObject.GetComponent<UI_UnitList>();
        _pUi.SetUnitScroll(_maxTableID);
    }
    void SetTopEvolUnitListScroll(int _index, TutoData _data)
    {
        Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();

        // Keeps the upgraded unit with the highest evolution. Ties keep the first one found, and
        // units at evolution 0 are never chosen.
        int _maxEvolNum = 0;
        int _maxTableID = 0;


        while (_iter.MoveNext())
        {
            UnitData _pData = _iter.Current.Value;
            if (_pData != null)
                if (_pData.upgradeNum != 0)
                {
                    if (_pData.evolutionNum > _maxEvolNum)
                    {
                        _maxEvolNum = _pData.evolutionNum;
                        _maxTableID = _pData.unitTableID;
                        if (_data != null)
                            _data.TouchIndex = _maxTableID + 7000;
                        else
                            Debug.Log("SetTopEvolUnitListScroll : " + _maxTableID);
                    }
                }
        };
        UI_UnitList _pUi = UIManager.instance.FindUIBase(UI_InfoType.UnitUI).gameObject.GetComponent<UI_UnitList>();
        _pUi.SetUnitScroll(_maxTableID);
    }
    void SetLobbyuiScrollTop(int _index, TutoData _data)
    {
        SetLobbyUiScroll(100000);
    }
    void SetLobbyuiScrollBottom(int _index, TutoData _data)
    {
        SetLobbyUiScroll(0);
    }
    private void SetLobbyUiScroll(float _value)
    {
    }

    void SetMissionScroll(int _index, TutoData _data)
    {
        MissionMainUI _pUi = UIManager.instance.FindUIBase(UI_InfoType.MissionList_Mission).gameObject.GetComponent<MissionMainUI>();
        _pUi.TutoScroll(897);
    }
    private bool MissionCloseFlag = false;
    void SetMissionPopupOpen(int _index, TutoData _data)
    {
        // Arms a single advance that the mission popup's close path triggers through
        // SetMissionPopupCloseNext.
        MissionCloseFlag = true;
    }
    public void SetMissionPopupCloseNext()
    {
        if (!IsPlay)
        {
            return;
        }
        // Advances only if a step armed it, and disarms so that a second close does nothing.
        if (MissionCloseFlag == false) return;

        MissionCloseFlag = false;
        // The delay is cleared so that Update does not advance a second time.
        DelayTimer = 0;
        TutoNext();
    }

    void Check_ArrowView(int _index, TutoData _data)
    {

        UIBase _pBase = UIManager.instance.FindUIBase(UI_InfoType.NormalWorld);
        // Does nothing unless the world map UI and its WorldMapUI component exist.
        if (_pBase != null && _pBase.gameObject != null)
        {
            WorldMapUI _pWorldUI = _pBase.gameObject.GetComponent<WorldMapUI>();
            if (_pWorldUI != null)
            {
                _pWorldUI.Chueck_ArrowView();
            }
        }
    }


    void BtnAddEquiUnitIcon(int _index, TutoData _data)
    {
        UI_UnitList _pUi = UIManager.instance.FindUIBase(UI_InfoType.UnitUI).gameObject.GetComponent<UI_UnitList>();

        List<Unit_CardObj> _Objlist = _pUi.Get_UnitList;

        // Binds target 7000 to the card of the unit chosen by Get_EquiUpUnit and scrolls the list
        // to it.
        UnitData _Data = Get_EquiUpUnit();

        for (int i = 0; i < _Objlist.Count; i++)
        {
            if (_Objlist[i].m_Data.unitTableID == _Data.unitTableID)
            {
                BtnAdd(7000, _Objlist[i].m_UnitCardObj.gameObject);
                _pUi.SetUnitScroll(_Data.unitTableID);
                break;
            }
        }
    }

    void BtnAddEquiUpBtn(int _index, TutoData _data)
    {
        UI_UnitMain _pUnitUI = UIManager.instance.FindUIBase(UI_InfoType.Unit_Main).gameObject.GetComponent<UI_UnitMain>();

        // Binds target 65 to the first equipment slot whose next tier passes check_MakeNoCombine.
        for (int i = 0; i < _pUnitUI.m_UnitData.equipmentArr.Length; i++)
        {
            EquipmentData _pEquiData = _pUnitUI.m_UnitData.equipmentArr[i];
            EquipmentTableData _pEquiNextData = TableDataManager.instance.get_EquipmentTableData(_pEquiData.table.nextTableID);
            if (_pEquiNextData != null && _pEquiNextData.check_MakeNoCombine())
            {
                BtnAdd(65, _pUnitUI.m_aEquipment[i].gameObject);
                break;
            }
        }
    }

    void CreateEquiRefItem(int _index, TutoData _data)
    {
        // Gives 3 of item 18. SetDeleteStarItem later removes one of them.
        UserMain.instance.add_EtcItem(18, 3);
    }

    void CreateCharRefItem(int _index, TutoData _data)
    {
        // Gives 5 of item 3 and points the inventory UI's tutorial marker at item 3.
        UserMain.instance.add_EtcItem(3, 5);
        UIManager.instance.FindUIBase(UI_InfoType.Inventory_Main).gameObject.GetComponent<UI_Inventory>().Set_TutoOri(3);
    }

    // 장비 아이템 지급 강화석 제거
    void SetDeleteStarItem(int _index, TutoData _data)
    {
        UserMain.instance.add_EtcItem(18, -1);
    }

    UnitData Get_EquiUpUnit()
    {
        UnitData _pUnitData = null;
        EquipmentData _pEquip = null;
        // Returns the first upgraded unit in dictionary order that has an unlocked equipment piece
        // with a next tier, where that tier's level requirement is at most the unit's level and
        // check_MakeNoCombine passes. Returns null otherwise.
        Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();
        while(_iter.MoveNext())
        {
            _pUnitData = _iter.Current.Value;
            if (_pUnitData.upgradeNum > 0)
            {
                for (int i = 0; i < _pUnitData.equipmentArr.Length; i++)
                {
                    _pEquip = _pUnitData.equipmentArr[i];
                    if (_pEquip != null && _pUnitData.check_UnLockEquipment(_pEquip.table.equipmentType, _pUnitData.upgradeNum) && _pEquip.table.nextTableID != 0)
                    {
                        EquipmentTableData _pTable = TableDataManager.instance.get_EquipmentTableData(_pEquip.table.nextTableID);
                        if (_pTable != null && _pTable.needLevel <= _pUnitData.level && _pTable.check_MakeNoCombine())
                        {
                            return _pUnitData;
                        }
                    }
                }
            }
        }
        return null;
    }
    //------------------------------------------------------------
    // 자동 버튼 튜토리얼 활성화
    void TutoAutoActive(int _tutoIndex, TutoData _tuto)
    {
        InGameUI _pInGameUI = UIManager.instance.FindUIBase(UI_InfoType.InGameUI).gameObject.GetComponent<InGameUI>();

        _pInGameUI.m_AutoBtn.gameObject.SetActive(true);
    }
    //------------------------------------------------------------

    void TutoSpeedBtnActive(int _tutoIndex, TutoData _tuto)
    {
        InGameUI _pInGameUI = UIManager.instance.FindUIBase(UI_InfoType.InGameUI).gameObject.GetComponent<InGameUI>();

        _pInGameUI.m_SpeedBtn.gameObject.SetActive(true);
    }

    void SetEvUnitListScroll(int _index, TutoData _data)
    {
        UI_UnitList _pUi = UIManager.instance.FindUIBase(UI_InfoType.UnitUI).gameObject.GetComponent<UI_UnitList>();

        // Uses the unit stored by Check_UnitFirstEvolution, with the same plus-7000 target index
        // as the other list scrolls.
        _data.TouchIndex = UnitEvTableID + 7000;
        _pUi.SetUnitScroll(UnitEvTableID);
    }

    /// <summary>
    /// Table ID of the first evolved unit, set by Check_UnitFirstEvolution.
    /// </summary>
    public int UnitEvTableID = 0;//진화한 영웅 찾기
    /// <summary>
    /// Phase flag for Check_GachaAniEnd: true once a popup has been seen open.
    /// </summary>
    private bool PopupOpenFlag = false;

    /// <summary>
    /// 보스 스테이지 입장(타이머가 있어 네트워크 딜레이로 인해 문제가 발생할 수 있음)
    /// </summary>
    /// <param name="_tutoIndex"></param>
    /// <param name="_tuto"></param>
    void setBossEnter(int _tutoIndex, TutoData _tuto)
    {
        // Selects the boss stage and clears any pending request data before building the party.
        GameData.SelectStage = TableDataManager.instance.get_StageTableData(FirstBossStgIdx).stageData;
        GameData.SelRequestData = null;

        // The party holds the first five units in dictionary order. Unused slots stay 0, so three
        // units give {a, b, c, 0, 0}, zeros included.
        int[] _tBasePartyIdx = new int[5];
        int _i = 0;

        Dictionary<int, UnitData>.Enumerator _iter = UserMain.instance.get_UnitDataDic.GetEnumerator();
        while (_iter.MoveNext())
        {
            _tBasePartyIdx[_i++] = _iter.Current.Value.unitTableID;
            if (_i >= 5)
                break;
        };

        if (GameData.battlePartyList == null)
            GameData.battlePartyList = new List<int>();
        // The battle party list is rebuilt from the same five slots sent to the server.
        GameData.battlePartyList.Clear();
        for (int i = 0; i < _tBasePartyIdx.Length; i++)
            GameData.battlePartyList.Add(_tBasePartyIdx[i]);

        // The reply is handled by receive_StageStart, which loads the stage and switches into
        // battle loading.
        NetManager.instance.Send_StageStart(GameData.SelectStage.stageIndex, _tBasePartyIdx, false, receive_StageStart);
    }
    void receive_StageStart(Dictionary<string, object> _pData)
    {
        // Saves the current UI, applies the reply's stage event and currency data, loads the wave
        // list, then shows loading and switches the main state to LoadGame.
        UIManager.instance.save_UI();
        GameData.StageEventData.set_StageEventData(_pData);
        MoneyType _mType = (MoneyType)JsonDecode.toInt(JsonKey.CnsmGds, _pData);
        int _mValue = JsonDecode.toInt(JsonKey.CnsmGdsptn, _pData);
        UserMain.instance.updateSeverPoint(_mType, _mValue);

        List<object> _pWave = JsonDecode.toList(JsonKey.WvLst, _pData);
        StageManager.instance.load_StageData(_pWave);
        UIManager.instance.showLoading(true);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.release_AllUI();
        Main.instance.set_State(MainState.LoadGame);
    }

    /// <summary>	
    /// 네트워크 응답
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_data"></param>
    void NetRecvWait(int _index, TutoData _data)
    {
        // Arms NetRecvNext. The flag is cleared by TutoNext, TutoInit and TutoEnd.
        NetRecvWaitFlag = true;
    }


    /// <summary>
    /// 오토 전투 시작 set
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_data"></param>
    void set_GameAutoOn(int _index, TutoData _data)
    {
        GameData.bBattleAuto = true;
    }


    /// <summary>
    /// 오토 전투 끜 set
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_data"></param>
    void set_GameAutoOff(int _index, TutoData _data)
    {
        GameData.bBattleAuto = false;
    }

    /// <summary>
    /// 값을 수신했다면
    /// </summary>
    public void NetRecvNext()
    {
        // Advances once per armed wait, and only while a tutorial is playing.
        if (!IsPlay) return;
        if (!NetRecvWaitFlag) return;

        NetRecvWaitFlag = false;
        TutoNext();
    }

    public void TutoImagePopupOpen(int _index, TutoData _data)
    {
        string _lang = string.Empty;
        // Both Chinese variants share the "cn" image; other languages use their enum name.
        switch (Main.instance.supportLanguage)
        {
            case SupportLanguage.zh_cn:
            case SupportLanguage.zh_tw:
                _lang = "cn";
                break;
            default:
                _lang = Main.instance.supportLanguage.ToString();
                break;
        }
        // Closing the popup with any result advances the tutorial.
        PopupData _popupdata = new PopupData(String.Format("http://cdn.example/Notice/NewUserLevelReward/2018/LevelReward_{0}.png", _lang),
            (PopResult _result, object _param) => { TutoNext(); });
        ThirdPartyManager.instance.sendFirstTimeExperience(51);
        PopUpManager.instance.addPopDialog(PopUpUI.ImagePopup, _popupdata);
    }

    /// <summary>
    /// 초대 보스 연출용 카메라 세팅
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_data"></param>
    public void Tuto_FistBossStart(int _index, TutoData _data)
    {
        // Re-arms the boss camera effect and resets its elapsed time.
        bFirstBattleCameraEffect = false;
        FirstBattleCameraRunTime = 0;
    }

    /// <summary>
    /// 초대 보스 연출 연출
    /// </summary> 
    /// <param name="_index"></param>
    /// <param name="_data"></param>
    public void Tuto_FistBossEndProcess(int _index, TutoData _data)
    {
        // The setup runs once, when the hero list is non-empty and no hero has HP above zero. It
        // switches time to TutoSlow and records the start and target camera poses.
        if (bFirstBattleCameraEffect == false && UnitManager.instance.heroUnitList.Count > 0)
        {
            bool _bTowerCheck = true;
            for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
            {
                if (UnitManager.instance.heroUnitList[i] != null && UnitManager.instance.heroUnitList[i].get_UnitData(StatType.Hp) > 0)
                {
                    _bTowerCheck = false;
                }
            }

            if (_bTowerCheck)
            {
                bFirstBattleCameraEffect = true;
                TimeManager.instance.set_TimeState(TimeState.TutoSlow);

                //카메라 포지션 세팅
                FirstBattleCameraTargetPos = CameraManager.instance.mainCamera.transform.position - new Vector3(0f, 70f, 0f);

                // The target rotation comes from moving the camera 70 units down, looking at the
                // first monster, reading the rotation, then restoring the original pose. The
                // camera then interpolates toward that target.
                FirstBattleCameraStartPos = CameraManager.instance.mainCamera.transform.position;
                FirstBattleCameraStartRot = CameraManager.instance.mainCamera.transform.rotation;

                CameraManager.instance.mainCamera.transform.position -= new Vector3(0, 70, 0);
                CameraManager.instance.mainCamera.transform.LookAt(UnitManager.instance.monUnitList[0].get_UnitCenterPos());
                FirstBattleCameraTargetRot = CameraManager.instance.mainCamera.transform.rotation;
                CameraManager.instance.mainCamera.transform.rotation = FirstBattleCameraStartRot;
                CameraManager.instance.mainCamera.transform.position += new Vector3(0, 70, 0);
            }
        }

        // Interpolates over FirstBattleCameraTime using accumulated frame time. For example, at
        // 0.25 s of 1 s the ratio is 0.25. Once the time is reached, updates stop and the camera
        // stays where it is.
        if (bFirstBattleCameraEffect)
        {
            FirstBattleCameraRunTime += Time.deltaTime;
            if (FirstBattleCameraRunTime < FirstBattleCameraTime)
            {
                float _ratio = FirstBattleCameraRunTime / FirstBattleCameraTime;

                CameraManager.instance.mainCamera.transform.position = Vector3.Lerp(FirstBattleCameraStartPos, FirstBattleCameraTargetPos, _ratio);
                CameraManager.instance.mainCamera.transform.rotation = Quaternion.Lerp(FirstBattleCameraStartRot, FirstBattleCameraTargetRot, _ratio);
            }
        }
    }

    public void Tuto_TodoHideAndSubOpen(int _index, TutoData _data)
    {
        // Opens the lobby to-do list only when the current UI exists and the to-do flag, set by
        // set_TodoLstOpen, is on.
        LobbyUI3 _uiObj = (LobbyUI3)UIManager.instance.NowUiBase();
        if(_uiObj != null && UIManager.instance.IsToDoListOpen)
        {
            _uiObj.uiLobbyToDoList.OnClick_Open();
        }
    }

    /// <summary>
    /// Find UnitTableID in Gaming UnitList
    ///이 유닛이 게임 내에 있냐? true 없냐? false
    /// </summary>
    /// <param name="_tableID"></param>
    /// <returns>bool</returns>
    bool UnitCheckIsPlayGame(int _tableID)
    {
        // True if any hero on the field has the given unit table ID.
        List<ComponentController> _hList = UnitManager.instance.heroUnitList;

        for (int i = 0; i < _hList.Count; i++)
        {
            if (_hList[i].get_UnitData().unitTableID == _tableID)
            {
                return true;
            }
        }
        return false;
    }

    public void AllTalkMsgCheck()
    {
    }
    
}
