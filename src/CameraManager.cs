/*
 * Drives the battle's main camera and answers touch raycasts. While camera updating is enabled and
 * the battle isn't paused, Update runs a focus state machine: in None it may run the auto walk
 * control, in Focusing or BossFocusing it eases toward a target, and in Back it eases back to a
 * saved base pose. LookAtHero and LookAtBoss save that base pose and set the target; the easing
 * methods switch to WaitBack once close enough; LookAtFinish or finish_Round starts Back, and
 * BackLookAt calls cancleFocusing when the base rotation is reached. The shared instance is found
 * in the scene on first access and cleared on quit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Update has no case for WaitBack or OffRun, so in those states the camera holds still until
    /// LookAtFinish (or, for WaitBack, finish_Round) moves it to Back.
    /// </summary>
    public enum FocusState
    {
        None = 0,
        Focusing,
        BossFocusing,
        WaitBack,
        Back,
        OffRun,
    };

    public Camera mainCamera;

    public Camera GUICamera;

    public Camera focusCamera;

    public tk2dCamera m_UItk2dCamera;
    ///////////////////////////////////////////////////////////
    public AutoCameraWalkControl m_autoControl;

    public Transform m_mainCameraTrans;

    public CameraTouchOrbit m_pTouchObit;

    /// <summary>
    /// Pose BackLookAt returns to; captured at each round start, when a focus begins from None, by
    /// LookAtBoss, or by SetFocusBasePosChange.
    /// </summary>
    Vector3 m_basePos;
    Quaternion m_baseRot;

    Vector3 m_LookAtPos;
    /// <summary>
    /// For hero focus this is added to m_LookAtPos to get the camera destination; for boss focus it
    /// is used as the destination itself.
    /// </summary>
    Vector3 m_LookAtOffset;
    /// <summary>
    /// Multiplied by the forward vector toward the target, a negative length puts the destination
    /// on the camera's side of the target: camera at z=0, target at z=100, forward (0,0,1) gives
    /// target + (0,0,-105), so z=-5.
    /// </summary>
    float m_LookAtOffsetLength = -105f;
    float m_LookAtOffsetLengthGuildBattleChange = -105f;


    FocusState m_focusSta = FocusState.None;
    public GameObject m_pfocusFilterObj;
    public tk2dSprite m_focusFilterSp;

    /// <summary>
    /// Seconds spent in Back; reset to 0 whenever Back starts and divided by m_fFocusOutTime to get
    /// the blend factor.
    /// </summary>
    float m_fFocusOutRunTime = 0f;

    Quaternion m_BackStartQuat;
    Vector3 m_BackStartPos;

    bool m_bAutoCameraOn = false;  //초기 오토회전 없음.
    bool m_bUpdateCamera = false;

    bool m_bRealRaidCamemra;

    bool m_bUserCameraRotate = false;

    /// <summary>
    /// Multiplies Time.deltaTime to form the Slerp/Lerp fraction; Unity clamps that fraction to 1,
    /// so a huge value snaps in one frame while 5 at 60 fps moves about 8% of the remaining gap per
    /// frame.
    /// </summary>
    float m_nLookDamping = 8.0f;
    float m_nBackDamping = 4.0f;
    float m_fFocusOutTime = 0.5f;

    // 흔들기 실험 진행중.
    public CameraShake m_cameraShake;

    //===============================================================
    private static CameraManager cameraMain = null;
    public static CameraManager instance
    {
        get
        {
            if (cameraMain == null)
            {
                // Stays null when no CameraManager exists in the scene, and the next access
                // searches again.
                CameraManager camera = FindObjectOfType(typeof(CameraManager)) as CameraManager;
                cameraMain = camera;
            }

            return cameraMain;
        }
    }

    public void OnApplicationQuit()
    {
        // Dropping the static reference makes the next access search the scene instead of
        // returning a destroyed object.
        cameraMain = null;
    }

    void Awake()
    {
        mainCamera.fieldOfView = 52.0f;
        focusCamera.fieldOfView = 52.0f;
        m_pfocusFilterObj.SetActive(false);
        focusCamera.gameObject.SetActive(false);

        // Must run before Update can call m_autoControl.OnUpdate or OnUpdateRealRaid.
        m_autoControl.Init(mainCamera, m_mainCameraTrans);
    }

    // Update is called once per frame
    void Update()
    {
        // While paused nothing advances, including the Back timer, so the return blend resumes
        // where it stopped.
        if (BattleManager.instance.isPauseBattle())
        {
            return;
        }

        // The real-raid camera only runs when focus updating is off; the two never run in the same
        // frame.
        if (m_bUpdateCamera)
        {
            switch (m_focusSta)
            {
                case FocusState.None:
                    if (m_bAutoCameraOn)
                    {
                        m_autoControl.OnUpdate();
                    }
                    break;
                case FocusState.Focusing:
                    SmoothLookAt();
                    break;
                case FocusState.BossFocusing:
                    SmoothBossLookAt();
                    break;
                case FocusState.Back:
                    BackLookAt();
                    break;
            }
        }
        else if (m_bRealRaidCamemra)
        {
            m_autoControl.OnUpdateRealRaid();
        }
    }


    public void updateFreeCompanyCamera()
    {
        m_pTouchObit.setTarget(true, Vector3.zero);
    }

    public void updateRotateCamera()
    {

        // Outside battle, or with auto camera off, the orbit target is left unchanged.
        if (BattleManager.instance.isBattleState() && m_bAutoCameraOn)
        {
            m_pTouchObit.setTarget(true, m_autoControl.get_ViewPortCenterPos());
            return;
        }
    }

    public void setMainCameraTrans(Transform _CameraAniTrans)
    {
        if (_CameraAniTrans != null)
        {


            // Zeroing the local pose after reparenting makes the camera sit exactly on the
            // animated transform.
            m_mainCameraTrans.parent = _CameraAniTrans;
            m_mainCameraTrans.localPosition = Vector3.zero;
            m_mainCameraTrans.localRotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// 전투시 최초 한번만 실행되는 함수.
    /// </summary>
    public void initBattle(Transform _CameraAniTrans)
    {
        setMainCameraTrans(_CameraAniTrans);
        if (_CameraAniTrans != null)
        {
            // Order matters: setMainCameraTrans zeroes the rotation first, then it is replaced
            // with DefineClass.Rotate180.
            m_mainCameraTrans.localRotation = DefineClass.Rotate180;
        }

    }

    /// <summary>
    /// Input이벤트 방해 문제.
    /// </summary> 
    public void SetFocusBasePosChange()
    {
        if (m_focusSta != FocusState.None)
        {
            // Only mid-focus, so the Back phase returns to the camera's current pose rather than
            // the one saved when the focus began.
            m_basePos = mainCameraPos;
            m_baseRot = mainCameraRot;
        }
    }

    /// <summary>
    /// 레이드전에서 돌아가기 전 호출되어 레이드 전 CameraAni 처리로 바뀜.
    /// </summary>
    public void setRaidBattleView()
    {
        m_mainCameraTrans.parent = transform;
    }

    /// <summary>
    /// 전투 이후 레이드시 원래 카메라 에니로 복귀.
    /// </summary>
    public void initBattleCameraPos()
    {
        m_mainCameraTrans.localPosition = Vector3.zero;
        m_mainCameraTrans.localRotation = DefineClass.Rotate180;
    }

    /// <summary>
    /// Battle완료후 ParentObj을 자식경기에서 본부로 되돌림.
    /// </summary>
    public void endBattle()
    {
        // Resets the camera component's own local pose, separate from m_mainCameraTrans, which is
        // reparented to this object only when it currently sits elsewhere.
        instance.mainCamera.transform.localPosition = Vector3.zero;
        instance.mainCamera.transform.localRotation = Quaternion.identity;
        m_bUpdateCamera = false;
        m_bAutoCameraOn = false;

        if (m_mainCameraTrans.parent != transform)
        {
            m_mainCameraTrans.parent = transform;
            m_mainCameraTrans.localPosition = Vector3.zero;
            m_mainCameraTrans.localRotation = Quaternion.identity;
        }

        // Also calls init_RealRaidCamera on the auto control, not just the flag.
        set_RealRaidCamera(false);

    }

    /// <summary>
    /// System_GardenData에 설정 유무에서 가져옴.
    /// </summary>
    public void set_UpdateCamera(bool _bUpdate)
    {
        m_bUpdateCamera = _bUpdate;
    }

    /// <summary>
    /// 진짜 레이드에서 보여주는 카메라 설정.
    /// </summary>
    public void set_RealRaidCamera(bool _bRaidCamera)
    {
        m_bRealRaidCamemra = _bRaidCamera;
        m_autoControl.init_RealRaidCamera();
    }

    /// <summary>
    /// 매 라운드 시작시 한번씩 호출.
    /// </summary>
    /// <param name="_round"></param>
    public void start_Battle(BattleRound _round, bool _bAutoCameraOn)
    {
        m_bUpdateCamera = true;

        // Base pose is re-captured every round so Back returns to where this round started.
        m_basePos = mainCameraPos;
        m_baseRot = mainCameraRot;
        m_bAutoCameraOn = false;
        m_autoControl.initWalkTime();
    }

    /// <summary>
    /// 매 라운드 종료시 한번씩 호출.
    /// </summary>
    public void finish_Round()
    {
        // Only hero focus states are sent back here; BossFocusing and OffRun carry past the round
        // end until LookAtFinish is called.
        if (m_focusSta == FocusState.Focusing || m_focusSta == FocusState.WaitBack)
        {
            m_focusSta = FocusState.Back;
            m_fFocusOutRunTime = 0f;
            // The blend starts from the camera's current world pose, so there is no jump when Back
            // begins.
            m_BackStartQuat = m_mainCameraTrans.rotation;
            m_BackStartPos = m_mainCameraTrans.position;
        }

        // Runs on every round end whatever the focus state.
        m_autoControl.setMoveBasePos();
    }

    public bool isCameraFocusing
    {
        get
        {
            // True for any state other than None, including WaitBack, Back and OffRun.
            return m_focusSta != FocusState.None;
        }
    }

    public void cancleFocusing()
    {
        m_focusSta = FocusState.None;
        m_pfocusFilterObj.SetActive(false);
        focusCamera.gameObject.SetActive(false);
        // Resumes units with a null argument after the focus filter and focus camera are hidden.
        UnitManager.instance.resume_Unit(null);
    }


    /// <summary>
    /// function of Checking touch event position on ui is true or false
    /// </summary>
    /// <param name="position"> input position </param>
    /// <returns> return value that receive touch evnet is true or false </returns>
    public bool checkUIEvent(Vector3 position)
    {
        // During a tutorial in FreeCompany the touch is reported as not on UI.
        if (Main.instance.mainState == MainState.FreeCompany)
        {
            if (TutoManager.instance.IsPlay)
            {
                return false;
            }
        }

        Ray ray = GUICamera.ScreenPointToRay(position);
        RaycastHit hit;
        // Any collider hit by the GUI camera ray counts as UI, with no distance limit or layer
        // mask.
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform)
            {
                return true;
            }
        }

        return false;
    }



    /// <summary>
    /// function of Checking touch event position on ui is true or false
    /// </summary>
    /// <param name="position"> input position </param>
    /// <returns> return value that receive touch evnet is true or false </returns>
    public tk2dUIItem checkUIItemEvent(Vector3 position)
    {
        Ray ray = GUICamera.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform)
            {
                // Also returns null when the hit object has no tk2dUIItem.
                return hit.transform.gameObject.GetComponent<tk2dUIItem>();
            }

        }

        return null;
    }

    public Quaternion mainCameraRot
    {
        get
        {
            // Falls back to this object's rotation; mainCameraPos has no such fallback.
            if (m_mainCameraTrans == null)
            {
                return transform.rotation;
            }

            return m_mainCameraTrans.rotation;
        }
    }

    public Vector3 mainCameraPos
    {
        get
        {
            return m_mainCameraTrans.position;
        }
    }

    public Transform mainCameraTrans
    {
        get
        {
            return m_mainCameraTrans;
        }
    }

    public Vector3 mainCameraWorldToScreenPoint(Vector3 pos)
    {
        return this.mainCamera.WorldToScreenPoint(pos);
    }

    public Vector3 GUICameraScreenToWorldPoint(Vector3 pos)
    {
        return this.GUICamera.ScreenToWorldPoint(pos);
    }

    public FocusState focusState
    {
        get
        {
            return m_focusSta;
        }
    }

    //// camera는 camera로 계산하는 model 위치에 서로 다른 transformation 이 들어가게 됩니다.
    #region focus function
    //---------------------------------------------------
    //	여기서 변수명은 focusCamera 의미임. 과거에 LookAt(타격 보이게 하는) 의미가 Camera의 Focus로
    //	보인 것 같음. 개념상 혼동이 있으니 유의 요함.
    //---------------------------------------------------
    public void LookAtHero(bool isEffOff, ComponentController _pCon, bool _bGuildBattleChange)
    {
        // Saving only from None means chained hero focuses still return to the pose held before
        // the first one.
        if (m_focusSta == FocusState.None)
        {
            m_basePos = mainCameraPos;
            m_baseRot = mainCameraRot;
        }

        if (isEffOff)
        {
            // OffRun moves nothing and shows no filter or focus camera, but LookAtFinish still
            // sends it through Back.
            m_focusSta = FocusState.OffRun;
            return;
        }

        m_nLookDamping = 99999;

        m_LookAtPos = _pCon.get_Pos();
        // LookAt is used only to read the forward direction toward the target; the rotation is
        // restored so SmoothLookAt does the actual turning.
        Quaternion saveRot = m_mainCameraTrans.rotation;
        m_mainCameraTrans.LookAt(m_LookAtPos);

        //길드전.
        float cameraXOffsetLength = _bGuildBattleChange ? m_LookAtOffsetLengthGuildBattleChange : m_LookAtOffsetLength;
        m_LookAtOffset = m_mainCameraTrans.forward * cameraXOffsetLength;
        m_mainCameraTrans.rotation = saveRot;
        m_focusSta = FocusState.Focusing;

        m_pfocusFilterObj.SetActive(true);
        // Starts black; BackLookAt then sets it to white with alpha fading from 1 to 0.
        m_focusFilterSp.color = Color.black;
        focusCamera.gameObject.SetActive(true);
    }

    public void LookAtBoss(ComponentController _pCon, Vector3 cameraOffSet)
    {
        // Unlike LookAtHero, the base pose is overwritten even when a focus is already running.
        m_basePos = mainCameraPos;
        m_baseRot = mainCameraRot;

        m_LookAtPos = _pCon.get_UnitCenterPos();
        m_nLookDamping = 5;
        Quaternion saveRot = m_mainCameraTrans.rotation;
        m_mainCameraTrans.LookAt(m_LookAtPos);
        m_LookAtOffset = cameraOffSet;
        m_mainCameraTrans.rotation = saveRot;
        m_focusSta = FocusState.BossFocusing;
        focusCamera.gameObject.SetActive(true);
    }

    public void LookAtFinish()
    {
        if (m_focusSta != FocusState.None)
        {
            m_focusSta = FocusState.Back;
            m_fFocusOutRunTime = 0f;
            m_BackStartQuat = m_mainCameraTrans.rotation;
            m_BackStartPos = m_mainCameraTrans.position;
        }
    }

    private void SmoothLookAt()
    {
        Quaternion lookRot = Quaternion.LookRotation(m_LookAtPos - m_mainCameraTrans.position);
        // With the 99999 damping from LookAtHero the fraction exceeds 1, so rotation and position
        // snap in a single frame.
        m_mainCameraTrans.rotation = Quaternion.Slerp(m_mainCameraTrans.rotation, lookRot, Time.deltaTime * m_nLookDamping);
        m_mainCameraTrans.position = Vector3.Lerp(m_mainCameraTrans.position, m_LookAtPos + m_LookAtOffset, Time.deltaTime * m_nLookDamping);

        float angle = Quaternion.Angle(m_mainCameraTrans.rotation, lookRot);
        // Below 0.5 degrees the state becomes WaitBack and easing stops; the camera then holds
        // until Back starts.
        if (Mathf.Abs(angle) < 0.5f)
        {
            m_focusSta = FocusState.WaitBack;
        }
    }

    private void SmoothBossLookAt()
    {
        Quaternion lookRot = Quaternion.LookRotation(m_LookAtPos - m_mainCameraTrans.position);
        m_mainCameraTrans.rotation = Quaternion.Slerp(m_mainCameraTrans.rotation, lookRot, Time.deltaTime * m_nLookDamping);
        // Lerps to m_LookAtOffset directly, the absolute position passed to LookAtBoss.
        m_mainCameraTrans.position = Vector3.Lerp(m_mainCameraTrans.position, m_LookAtOffset, Time.deltaTime * m_nLookDamping);

        float angle = Quaternion.Angle(m_mainCameraTrans.rotation, lookRot);
        // Boss focus uses a looser 1 degree threshold than the hero's 0.5.
        if (Mathf.Abs(angle) < 1f)
        {
            m_focusSta = FocusState.WaitBack;
        }
    }

    private void BackLookAt()
    {
        m_fFocusOutRunTime += Time.deltaTime;
        // Raw t runs 0 to 1 over m_fFocusOutTime (0.5 s): after 0.25 s it is 0.5, before easing by
        // TransType.easeInCubic.
        float t = Mathf.Clamp01(m_fFocusOutRunTime / m_fFocusOutTime);
        t = TransType.easeInCubic(0, 1, t);
        m_focusFilterSp.color = new Color(1, 1, 1, 1 - t);
        m_mainCameraTrans.rotation = Quaternion.Slerp(m_BackStartQuat, m_baseRot, t);
        m_mainCameraTrans.position = Vector3.Lerp(m_BackStartPos, m_basePos, t);

        // Unity's quaternion equality allows a tiny tolerance; once t reaches 1 the Slerp returns
        // m_baseRot, so focusing ends after about 0.5 s.
        if (m_mainCameraTrans.rotation == m_baseRot)
        {
            cancleFocusing();
        }
    }

    #endregion

    public GameObject check_TouchUnit(TeamType _type = TeamType.Max)
    {
        // Uses 3000 units and TeamType.Max, which falls to the default branch and accepts either
        // hero or monster tags.
        return check_TouchUnit(mainCamera, 3000, _type);
    }

    public GameObject check_TouchUnit(Camera _camera, float _distance, TeamType _type = TeamType.Max)
    {
        Ray ray;
        if (Input.touchCount > 0)
        {
            ray = _camera.ScreenPointToRay(Input.touches[0].position);
        }
        else
        {
            ray = _camera.ScreenPointToRay(Input.mousePosition);
        }
        // RaycastAll results are not sorted by distance, so they are sorted here and the nearest
        // matching tag is returned.
        RaycastHit[] hit = Physics.RaycastAll(ray, _distance);
        System.Array.Sort(hit, (a, b) => a.distance.CompareTo(b.distance));

        for (int i = 0; i < hit.Length; ++i)
        {
            switch (_type)
            {
                // A hero-side caller can only pick monsters; heroes in front are skipped.
                case TeamType.Hero:
                    if (hit[i].transform.gameObject.CompareTag(TextData.MONSTER))
                    {
                        return hit[i].transform.gameObject;
                    }
                    break;
                default:
                    if (hit[i].transform.gameObject.CompareTag(TextData.HERO) || hit[i].transform.gameObject.CompareTag(TextData.MONSTER))
                    {
                        return hit[i].transform.gameObject;
                    }
                    break;
            }
        }
        return null;
    }

    public GameObject check_TouchObj()
    {
        // Uses Camera.main rather than mainCamera; the first touch, if any, replaces the mouse
        // position.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Input.touchCount > 0)
        {
            ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
        }

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 3000))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    public GameObject check_TouchObj( List<Dungeon_UIBtn> _objlst)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Input.touchCount > 0)
        {
            ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
        }

        // RaycastAll results are unsorted here, so the first listed match wins, not necessarily
        // the nearest.
        RaycastHit[] hit = Physics.RaycastAll(ray, 3000);
        for (int i = 0; i < hit.Length; ++i)
        {
            // Compares the hit's name, not its tag, with TextData.HERO.
            if (hit[i].transform.name != TextData.HERO)
            {
                for (int j = 0; j < _objlst.Count; j++)
                {
                    if (_objlst[j].UIObj == hit[i].transform.gameObject)
                    {
						return _objlst[j].UIObj;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// BossSpawnEffect.cs에서 호출함, 카메라로 오브젝트가 가리워지지 않도록 설정.
    /// </summary>
    /// <returns></returns>
    public Vector3 getTouchAvoidPos()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Returns the first ground-tagged hit within 1000 units in array order; Vector3.zero is
        // returned when nothing matches, which looks the same as a hit at the origin.
        RaycastHit[] hit = Physics.RaycastAll(ray, 1000);
        for (int i = 0; i < hit.Length; ++i)
        {
            if (hit[i].transform.tag.CompareTo(TextData.GROUND) == 0)
            {
                return hit[i].point;
            }
        }
        return Vector3.zero;
    }

    public Vector3 getTouchGroundPos()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // No distance limit; the first non-hero, non-monster hit in array order is returned.
        RaycastHit[] hit = Physics.RaycastAll(ray);

        for (int i = 0; i < hit.Length; ++i)
        {
            if (hit[i].transform.CompareTag(TextData.HERO) || hit[i].transform.CompareTag(TextData.MONSTER))
            {
                continue;
            }
            return hit[i].point;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 보스등장 연출이 끝나고 호출됨.
    /// </summary>
    public void releaseBossSpwanEffect()
    {
        // Pairs with moveMainCameraBossSpwanPos, which disabled the GUI camera.
        GUICamera.enabled = true;
    }

    /// <summary>
    /// 보스등장연출 카 메라이동 및 GUI 카메라는 Off.
    /// </summary>
    /// <param name="_pCon"></param>
    /// <param name="_pos"></param>
    public void moveMainCameraBossSpwanPos(ComponentController _pCon, Vector3 _pos)
    {
        // Puts the camera in BossFocusing with _pos as the absolute destination, then hides the
        // GUI until releaseBossSpwanEffect.
        LookAtBoss(_pCon, _pos);

        GUICamera.enabled = false;
    }

    /// <summary>
    /// 보스스폰,사냥터 범위 유저컨트롤 온 오프시에만 사용.
    /// </summary>
    public void shakeCamera(float _nTime, float _nAmount)
    {
        m_cameraShake.Shake(_nTime, _nAmount);
    }
}
