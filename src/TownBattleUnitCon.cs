/*
 * Plays the animated battle for one town room. It loads the monster and hero unit assets, places
 * the units in two facing rows, and runs a timed state machine in Update that moves through Init,
 * WaitStart, MakeHero, Battle and End. Callers first call set_TownUnit, which creates the parent
 * objects and starts the loading coroutine, and then set_BattleData, which supplies the start
 * delay, the result and the room data. A floor linked through BeforeFloor waits for that floor to
 * reach End, so rooms play one after another. Release frees the assets this component loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class TownBattleUnitCon : MonoBehaviour
{
    // 랜덤위치값
    private const float m_MinX = -185.0f;
    private const float m_MaxX = 185.0f;
    /// <summary>
    /// MinY and MaxY are both 0, so the random y that get_Pos produces is always 0.
    /// </summary>
    private const float m_MinY = 0.0f;
    private const float m_MaxY = 0.0f;
    /// <summary>
    /// get_Pos steps each unit 100 further into negative z than the one before it.
    /// </summary>
    private const float addZ = -100.0f;

    /// <summary>
    /// Hidden on every state change and shown only by ShowResultImg.
    /// </summary>
    public tk2dSprite m_ResultImg;
    public GameObject m_RootedGoods;

    private TownBattleResult m_Result;                                              // 결과
    private TownBattleRoomState m_State;                                            // 상태
    /// <summary>
    /// Reset to 0 on every state change and accumulated only while in WaitStart and Battle, so each
    /// timed wait counts from its own start.
    /// </summary>
    private float m_fRunTime;                                                       // 대기 시간

    // 로드완료
    private bool m_bLoadCom;
    /// <summary>
    /// Set by make_UIUnit after every unit has a control, so callers can poll this to know loading
    /// has finished.
    /// </summary>
    public bool bLoadCom
    {
        get { return m_bLoadCom; }
    }

    /// <summary>
    /// Counts load requests across both lists, monsters first. It also indexes m_AssetNameList,
    /// because each request appends exactly one name.
    /// </summary>
    private int m_nLoadCnt;                                                         // 로드 숫자
    private List<string> m_AssetNameList = new List<string>();                      // 유닛 어사인리스트
    private List<UnitData> m_TownBattleMonUnitList;                                 // 거점전투 몬스터 유닛 정보리스트
    public List<UnitData> townMonUnitList
    {
        get { return m_TownBattleMonUnitList; }
    }
    private List<UnitData> m_TownBattleHeroUnitList;                                // 거점전투 히어로 유닛 정보리스트
    public List<UnitData> townHeroUnitList
    {
        get { return m_TownBattleHeroUnitList; }
    }
    /// <summary>
    /// The load callbacks append to this list in the order loads complete, and the n-th entry is
    /// bound to the n-th UnitData of townMonUnitList.
    /// </summary>
    private List<UIUnit_TownBattleControl> m_EnemyTownBattleUnitCon = new List<UIUnit_TownBattleControl>();  // 거점전투 몬스터 유닛리스트
    public List<UIUnit_TownBattleControl> enemyTownBattleUnitCon
    {
        get { return m_EnemyTownBattleUnitCon; }
    }
    private List<UIUnit_TownBattleControl> m_HeroTownBattleUnitCon = new List<UIUnit_TownBattleControl>();   // 거점전투 히어로 유닛리스트
    public List<UIUnit_TownBattleControl> heroTownBattleUnitCon
    {
        get { return m_HeroTownBattleUnitCon; }
    }

    private Vector3 unitScale = new Vector3(47.0f, 47.0f, 47.0f);                    // 유닛 스케일

    private GameObject effectObj;

    /// <summary>
    /// Holds the start delay while in WaitStart. When MakeHero finishes it is replaced by the
    /// battle length, and Battle then waits until this value plus 0.5 seconds.
    /// </summary>
    private float m_fEndTime;
    private float endTime
    {
        get { return m_fEndTime; }
    }

    private TownBattleResult result
    {
        get { return m_Result; }
    }

    /// <summary>
    /// When set, WaitStart does not advance until that floor's state is End. When null, only the
    /// start delay gates the start.
    /// </summary>
    public TownBattleUnitCon BeforeFloor;

    private TownBattleData m_TownBattleData;

    private GameObject heroObj;
    private GameObject monObj;

    /// <summary>
    /// Punch strength used on the player icon in winGetEffect.
    /// </summary>
    private Vector3 magnitude = new Vector3(0.3f, 0.3f, 0.3f);

    /// <summary>
    /// Parent transform passed to set_TownUnit; the plunder effect is anchored to it.
    /// </summary>
    private Transform m_CenterTr;

    /// <summary>
    /// Setting this directly skips set_TownBattleRoomState, so runTime is not reset and the result
    /// image is not hidden.
    /// </summary>
    public TownBattleRoomState state
    {
        get { return m_State; }
        set { m_State = value; }
    }

    /// <summary>
    /// Every state change inside this class goes through here. The reset of runTime makes each
    /// timed state count from zero. Because the result image is hidden here, ShowResultImg has to
    /// run after the switch to End.
    /// </summary>
    private void set_TownBattleRoomState(TownBattleRoomState _state)
    {
        switch (_state)
        {
            case TownBattleRoomState.MakeHero:
                SoundManager.instance.playFxSound(SoundIndex.StgStart1);
                break;
        }
        m_State = _state;
        m_fRunTime = 0;

        m_ResultImg.gameObject.SetActive(false);
    }

    private float runTime
    {
        get { return m_fRunTime; }
        set { m_fRunTime = value; }
    }

    // 팀유닛세팅
    public void set_TownUnit(List<UnitData> _monUnitList, List<UnitData> _heroUnitList, Transform _tr)
    {
        // Both lists must be in place before load_TownUnit runs, because the coroutine gets them
        // as arguments and the load callbacks read them through the properties to bind UnitData.
        m_TownBattleMonUnitList = _monUnitList;
        m_TownBattleHeroUnitList = _heroUnitList;

        heroObj = new GameObject(TextData.HERO);
        heroObj.transform.parent = _tr;
        heroObj.transform.localPosition = Vector3.zero;
        heroObj.transform.localRotation = Quaternion.identity;
        heroObj.transform.localScale = Vector3.one;

        monObj = new GameObject(TextData.MONSTER);
        monObj.transform.parent = _tr;
        monObj.transform.localPosition = Vector3.zero;
        monObj.transform.localRotation = Quaternion.identity;
        monObj.transform.localScale = Vector3.one;

        // Starts the loading coroutine. The callbacks parent new units under heroObj and monObj,
        // so both parents are created above this call.
        load_TownUnit();
        m_CenterTr = _tr;
    }

    // 비공습
    public void set_NoneBattle()
    {
        // Only the monsters are set to idle facing right; the heroes are left as they are.
        for (int i = 0; i < enemyTownBattleUnitCon.Count; i++)
        {
            enemyTownBattleUnitCon[i].set_State(TownBattleMonState.IdleRight);
        }
    }

    public void Release()
    {
        // Releases every asset name queued by make_UIUnit, then clears the list so a second
        // Release frees nothing twice.
        for (int i = 0; i < m_AssetNameList.Count; i++)
        {
            AssetManager.instance.ReleaseAsset(m_AssetNameList[i]);
        }
        m_AssetNameList.Clear();

        AssetManager.instance.releaseAllFxSound();
    }

    // 거점전투
    public void set_BattleData(float _fStartDelay, TownBattleResult _result, TownBattleData _TownBattleData)
    {
        // _fStartDelay becomes the WaitStart timeout. With 1.5, for example, the room holds for
        // 1.5 seconds of accumulated frame time after Init before it may start.
        m_TownBattleData = _TownBattleData;
        m_fEndTime = _fStartDelay;
        m_Result = _result;

        for (int i = 0; i < m_EnemyTownBattleUnitCon.Count; i++)
        {
            m_EnemyTownBattleUnitCon[i].set_State(TownBattleMonState.IdleRight);
        }

        for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
        {
            heroTownBattleUnitCon[i].set_State(TownBattleMonState.IdleLeft);
            // Heroes stay hidden until the staggered summon set in WaitStart.
            heroTownBattleUnitCon[i].set_ActiveObj(false);
        }

        // Init lasts a single frame; the next Update moves the room on to WaitStart.
        set_TownBattleRoomState(TownBattleRoomState.Init);
    }

    public void load_TownUnit()
    {
        StartCoroutine(make_UIUnit(townMonUnitList, townHeroUnitList));
    }

    /// <summary>
    /// Only one state branch runs per frame, so each transition takes effect on the following
    /// Update.
    /// </summary>
    private void Update()
    {
        // 초기화
        if (state == TownBattleRoomState.Init)
        {
            set_TownBattleRoomState(TownBattleRoomState.WaitStart);
        }

        // 히어로유닛 생성대기중
        else if (state == TownBattleRoomState.WaitStart)
        {
            runTime += Time.deltaTime;

            if (runTime >= endTime)
            {
                // If the previous floor has not ended, runTime keeps growing and the check repeats
                // every frame until that floor reaches End.
                if (BeforeFloor == null || BeforeFloor.state == TownBattleRoomState.End)
                {
                    Vector3[] eRoomPos = TownBattleUI.instance.RoomPosLst;
                    GameObject[] eRoomObj = TownBattleUI.instance.RoomObjLst;

                    for (int i = 0; i < eRoomObj.Length; i++)
                    {
                        // Room indices are 1-based here: array slot i matches townIndex i + 1.
                        if (i + 1 == m_TownBattleData.townIndex)
                        {
                            // The matched room scales to 1 and moves 420 toward the camera over
                            // 0.5 seconds. The completion callbacks then grow it to scale 2 and
                            // centre it at (0, -38, -420), but only while the UI is still in its
                            // Battle state.
                            TransManager.instance.Get(eRoomObj[i]).Scale.set(Vector3.one, 0.5f, delegate (Trans _trans) { if(TownBattleUI.instance.townBattleState == TownBattleUI.TownBattleState.Battle) TransManager.instance.Get(_trans.Obj).Scale.set(Vector3.one * 2.0f, 0.5f); });
                            TransManager.instance.Get(eRoomObj[i]).position.set(eRoomPos[i] + new Vector3(0, 0, -420.0f), 0.5f, delegate (Trans _trans) { if (TownBattleUI.instance.townBattleState == TownBattleUI.TownBattleState.Battle) TransManager.instance.Get(_trans.Obj).position.set(new Vector3(0, -38.0f, -420.0f), 0.5f); });
                        }
                        else
                        {
                            // Every other room is tweened back to its stored position at scale 1.
                            // Init clears any tween already running on that room.
                            TransManager.instance.Get(eRoomObj[i]).Scale.Init().set(Vector3.one, 0.5f);
                            TransManager.instance.Get(eRoomObj[i]).position.Init().set(eRoomPos[i], 0.5f);
                        }
                    }

                    for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
                    {
                        // Summons are staggered by 0.3 seconds per hero: hero 0 at 0, hero 1 at
                        // 0.3, hero 2 at 0.6.
                        heroTownBattleUnitCon[i].set_State(TownBattleMonState.WaitSummon, i * 0.3f);
                    }
                    set_TownBattleRoomState(TownBattleRoomState.MakeHero);
                }
            }
        }

        // 히어로 유닛이 생성됨
        else if (state == TownBattleRoomState.MakeHero)
        {
            // The battle starts only when every hero reports EndSummon. With no heroes the check
            // passes at once.
            bool bEndMake = true;

            for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
            {
                if (heroTownBattleUnitCon[i].get_State() != TownBattleMonState.EndSummon)
                    bEndMake = false;
            }

            if (bEndMake)
            {
                float Endtime = 3.0f; // 전투시간
                if (result == TownBattleResult.Win)         // 승리
                {
                    // Random.Range with int bounds excludes the maximum, so at most Count - 1
                    // heroes are picked. They are drawn without repeats by removing each choice
                    // from _cList.
                    int _winloseCnt = UnityEngine.Random.Range(0, heroTownBattleUnitCon.Count);
                    List<int> _WinList = new List<int>();
                    List<int> _cList = new List<int>();

                    for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
                    {
                        _cList.Add(i);
                    }

                    // 유저는 승리한다.
                    for (int i = 0; i < _winloseCnt; i++)
                    {
                        int _num = UnityEngine.Random.Range(0, _cList.Count);
                        _WinList.Add(_cList[_num]);
                        _cList.RemoveAt(_num);
                    }

                    for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
                    {
                        // Picked heroes get a finite end time from Random.Range(3.0f, Endtime -
                        // 0.5f). The others get 999999, which lies far beyond the 3-second battle.
                        float time = 999999.0f;
                        bool isContainsWinList = _WinList.Contains(i);
                        if (isContainsWinList)
                        {
                            time = UnityEngine.Random.Range(3.0f, Endtime - 0.5f); // random 하게 유닛마다 전투 종료시점 부여함               
                        }

                        heroTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, time);

                    }

                    // 상대는 진다.
                    int enemyfinalWinCnt = UnityEngine.Random.Range(0, enemyTownBattleUnitCon.Count);

                    for (int i = 0; i < enemyTownBattleUnitCon.Count; i++)
                    {
                        float time = UnityEngine.Random.Range(2.0f, Endtime);

                        if (i == enemyfinalWinCnt)
                        {
                            enemyTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, Endtime);
                        }
                        else
                        {
                            enemyTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, time);
                        }
                    }
                    // Replaces the start delay, so Battle runs until 3 + 0.5 = 3.5 seconds after
                    // it begins.
                    m_fEndTime = Endtime;

                }
                else                                       // 패배
                {
                    // Mirrors the win branch with the roles swapped: some enemies are picked to
                    // get finite end times, and the heroes get the 2 to 3 second times with one
                    // lasting the full Endtime.
                    int _winloseCnt = UnityEngine.Random.Range(0, enemyTownBattleUnitCon.Count);
                    List<int> _WinList = new List<int>();
                    List<int> _cList = new List<int>();

                    for (int i = 0; i < enemyTownBattleUnitCon.Count; i++)
                    {
                        _cList.Add(i);
                    }

                    // 상대는 승리한다.
                    for (int i = 0; i < _winloseCnt; i++)
                    {
                        int _num = UnityEngine.Random.Range(0, _cList.Count);
                        _WinList.Add(_cList[_num]);
                        _cList.RemoveAt(_num);
                    }

                    for (int i = 0; i < enemyTownBattleUnitCon.Count; i++)
                    {
                        float time = 999999.0f;
                        bool isContainsWinList = _WinList.Contains(i);
                        if (isContainsWinList)
                        {
                            time = UnityEngine.Random.Range(3.0f, Endtime - 0.5f); // random 하게 유닛마다 전투 종료시점 부여함               
                        }

                        enemyTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, time);

                    }

                    // 유저는 진다.
                    int finalWinCnt = UnityEngine.Random.Range(0, heroTownBattleUnitCon.Count);
                    for (int i = 0; i < heroTownBattleUnitCon.Count; i++)
                    {
                        float time = UnityEngine.Random.Range(2.0f, Endtime); // random 하게 유닛마다 전투 종료시점 부여함
                        if (i == finalWinCnt)
                        {
                            heroTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, Endtime);
                        }
                        else
                        {
                            heroTownBattleUnitCon[i].set_State(TownBattleMonState.Battle, Endtime, time);
                        }
                    }
                    m_fEndTime = Endtime;
                }

                // Kept in effectObj so it can be destroyed when Battle ends.
                effectObj = EffectManager.instance.addUIOneShotEffect("plunder", m_CenterTr, new Vector3(0f, 5.0f, -600.0f));

                set_TownBattleRoomState(TownBattleRoomState.Battle);
            }
        }

        // 전투중
        else if (state == TownBattleRoomState.Battle)
        {
            runTime += Time.deltaTime;

            // runTime was reset on entering Battle, so with Endtime 3 this fires after 3.5
            // seconds.
            if (runTime >= endTime + 0.5f)
            {
                UnityEngine.Object.Destroy(effectObj);

                // The state becomes End before the image is shown, because the state change hides
                // the image. Reaching End also releases any floor waiting on this one as its
                // BeforeFloor.
                set_TownBattleRoomState(TownBattleRoomState.End);
                ShowResultImg();
                PunchScale.Do(m_ResultImg.gameObject, Vector3.one * 1.5f, 0.5f);
                EffectManager.instance.addUIOneShotEffect((result == TownBattleResult.Win) ? "crapshoot_00" : "crapshoot_01", m_ResultImg.transform);
                if (result == TownBattleResult.Win)
                {
                    SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
                    // The orb flies from the current TownBattleUI's screen position to the icon of
                    // player entry 1, and winGetEffect reacts on that icon after a delay.
                    TownBattleUI _beforeTownUI = UIManager.instance.NowUiBase().gameObject.GetComponent<TownBattleUI>();
                    if (_beforeTownUI != null)
                    {
                        Vector3 startPos = CameraManager.instance.GUICameraScreenToWorldPoint(_beforeTownUI.transform.position);
                        Vector3 endPos = _beforeTownUI.m_PlayerInfoArr[1].m_UserIconTrans.position;

                        EffectManager.instance.make_TownGetOrb(startPos, endPos);

                        StartCoroutine(winGetEffect(_beforeTownUI));
                    }
                }
                else
                {
                    SoundManager.instance.playFxSound(SoundIndex.in_fail);
                }
            }
        }
    }
    public void ShowResultImg()
    {
        m_ResultImg.SetSprite(result == TownBattleResult.Win ? TextData.WinTextImg : TextData.LoseTextImg);
        m_ResultImg.gameObject.SetActive(true);
    }
    private IEnumerator winGetEffect(TownBattleUI pTownUI)
    {
        // The 0.95-second wait delays the icon punch, star effect and sound after the orb is
        // launched.
        yield return new WaitForSeconds(0.95f);
        PunchScale.Do(pTownUI.m_PlayerInfoArr[1].m_UserIconTrans.gameObject, magnitude, 0.5f);
        EffectManager.instance.addUIOneShotEffect("star_ui_Eff", pTownUI.m_PlayerInfoArr[1].m_UserIconTrans, new Vector3(0, 0, -5.0f));
        SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
    }

    /// <summary>
    /// Issues one load request per frame, all monsters first and then all heroes, using m_nLoadCnt
    /// as the shared cursor. It then waits until the callbacks have made one control per unit
    /// before setting m_bLoadCom. With a null monster list it sets m_bLoadCom at once.
    /// </summary>
    private IEnumerator make_UIUnit(List<UnitData> _monUnitList, List<UnitData> _heroUnitList)
    {
        if (_monUnitList != null)
        {
            while (true)
            {
                if (_monUnitList.Count <= m_nLoadCnt) break;
                // 에셋리스트에 추가함
                m_AssetNameList.Add(_monUnitList[m_nLoadCnt].assetID.ToString());
                AssetManager.instance.LoadUnit(m_AssetNameList[m_nLoadCnt], monUnitLoadComDel);

                m_nLoadCnt++;
                yield return null;
            }

            while (true)
            {
                if (_heroUnitList.Count + _monUnitList.Count <= m_nLoadCnt) break;
                // 에셋리스트에 추가함
                m_AssetNameList.Add(_heroUnitList[m_nLoadCnt - _monUnitList.Count].assetID.ToString());
                AssetManager.instance.LoadUnit(m_AssetNameList[m_nLoadCnt], heroUnitLoadComDel);

                m_nLoadCnt++;
                yield return null;
            }

            while (true)
            {
                // Load requests finish asynchronously, so these loops poll each frame until the
                // callbacks have filled both control lists.
                if (_monUnitList.Count == enemyTownBattleUnitCon.Count) break;
                yield return null;
            }

            while (true)
            {
                if (_heroUnitList.Count == heroTownBattleUnitCon.Count) break;
                yield return null;
            }
        }
        m_bLoadCom = true;
    }


    /// <summary>
    /// Builds one hero from a loaded asset. The current count of hero controls is the new unit's
    /// slot, so get_Pos runs before the Add. After the Add, Count - 1 gives the same slot for
    /// binding its UnitData.
    /// </summary>
    private void heroUnitLoadComDel(string _name)
    {
        // 로딩된 프리팹이 없을경우
        UnityEngine.Object pre = AssetManager.instance.getAssetPrefab(_name);
        // A missing prefab returns without a control and without logging, unlike the monster path.
        if (pre == null) return;

        GameObject parent = new GameObject(_name);
        parent.transform.parent = heroObj.transform;
        parent.transform.localPosition = Vector3.zero;
        parent.transform.localScale = Vector3.one;
        parent.transform.localRotation = Quaternion.identity;
        // 유닛을 카메라 밑에 생성
        GameObject unitObj = UnitManager.instance.make_GUIUnit(_name, get_Pos(TeamType.Hero, heroTownBattleUnitCon.Count), new Vector3(0, 0, 0), parent.transform, TextData.GUILayer, false);
        unitObj.transform.localScale = unitScale;

        UIUnit_TownBattleControl con = parent.AddComponent<UIUnit_TownBattleControl>();
        con.set_UnitPos(get_Pos(TeamType.Hero, heroTownBattleUnitCon.Count));

        heroTownBattleUnitCon.Add(con);

        con.set_UITownBattleUnit(unitObj, townHeroUnitList[heroTownBattleUnitCon.Count - 1]);                                                         // 유닛정보 셋팅
    }

    /// <summary>
    /// Same steps as heroUnitLoadComDel, but under monObj, on the Monster side of get_Pos, and with
    /// the error logged when the prefab is missing.
    /// </summary>
    private void monUnitLoadComDel(string _name)
    {
        // 로딩된 프리팹이 없을경우
        UnityEngine.Object pre = AssetManager.instance.getAssetPrefab(_name);
        if (pre == null)
        {
            Debug.LogError("unitLoadComDel Error :" + _name);
            return;
        }

        GameObject parent = new GameObject(_name);
        parent.transform.parent = monObj.transform;
        parent.transform.localPosition = Vector3.zero;
        parent.transform.localScale = Vector3.one;
        parent.transform.localRotation = Quaternion.identity;
        // 유닛을 카메라 밑에 생성
        GameObject unitObj = UnitManager.instance.make_GUIUnit(_name, get_Pos(TeamType.Monster, enemyTownBattleUnitCon.Count), new Vector3(0, 0, 0), parent.transform, TextData.GUILayer, false);

        unitObj.transform.localScale = unitScale;

        UIUnit_TownBattleControl con = parent.AddComponent<UIUnit_TownBattleControl>();
        con.set_UnitPos(get_Pos(TeamType.Monster, enemyTownBattleUnitCon.Count));

        enemyTownBattleUnitCon.Add(con);

        con.set_UITownBattleUnit(unitObj, townMonUnitList[enemyTownBattleUnitCon.Count - 1]);                                                         // 유닛정보 셋팅
    }

    // 유닛위치 세팅
    private Vector3 get_Pos(TeamType _team, int _index)
    {
        // Heroes get positive x and monsters negative x, with 50 between neighbours, and z drops
        // by 100 per index. Hero index 2 gives (150, 0, -300); monster index 0 gives (-50, 0,
        // -100).
        int iTeam = (_team == TeamType.Hero) ? 1 : -1;
        float x = iTeam * 50 * (_index + 1);
        float y = UnityEngine.Random.Range(m_MinY, m_MaxY);
        float z = addZ * _index + addZ;
        Vector3 posVec = new Vector3(x, y, z);
        return posVec;
    }
}
