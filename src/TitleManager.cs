/*
 * Drives the game's start-up as a chain of steps: each setState call records a TITLESTATE and at
 * once runs that step's method, and each step's network, platform or popup callback calls setState
 * with the next state, so control moves by callbacks rather than by a loop. The chain covers
 * platform init, viewing and GDPR consent, the version check, balance table loading with a local
 * cache, server time, account login or registration, a fixed series of player, mission, event,
 * mail, chat block, guild and notice requests, and finally the chat socket and the end of the
 * title UI. A few states run nothing and wait until setState is called again. Fields such as the
 * table batch counters and the nickname callback carry state from a request to its reply, and one
 * shared object is reached through instance. Every exception caught in a reply handler ends in an
 * error popup that quits the app.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the start-up state between callbacks. OnceGetCount (5) is the table batch size.
/// GetReferenceCount is overwritten with URLData.REQUEST_MAX_TABLE_ID before each table load.
/// SendRefData is the highest table id already fed in ascending order. PendingTableReply counts the
/// batch replies not yet handled. LoadDataTableErr makes later replies be dropped after a failure.
/// FileRecvData keeps locally stored tables until they are replayed.
/// </summary>
public class TitleManager{
    
    #region 변수 선언부
    #region Definition
    /// <summary>
    /// 기본 데이타 id
    /// </summary>
    const int ReferenceStartCount = 1;

    /// <summary>
    /// 한번에 받아오는 데이타 수
    /// </summary>
    const int OnceGetCount = 5;
    #endregion Definition

    /// <summary>
    /// 타이틀 상태(Enum)
    /// </summary>
    TITLESTATE m_titleState;

    /// <summary>
    /// 네트워크(통신 객체)
    /// </summary>
    NetManager m_pNetMain;

    /// <summary>
    /// 게임 동의 키(플레이어 정보에서)
    /// </summary>
    string GameAgreeKey = "GA";

    /// <summary>
    /// 밸런스 값 가져오는 갯수
    /// </summary>
    int GetReferenceCount = 47;

    /// <summary>
    /// 가져온 밸런스 횟수
    /// </summary>
    int SendRefData;

    /// <summary>
    /// Number of table batch replies still awaited
    /// </summary>
    int PendingTableReply;

    /// <summary>
    /// 밸런스 깨졌는지 체크
    /// </summary>
    bool LoadDataTableErr = false;

    /// <summary>
    /// 유저 닉네임 설정시 체크 리턴
    /// </summary>
    PopupTextCheckReturn NickNameCheckResult;

    /// <summary>
    /// 다운로드한 파일 메모리에 올림
    /// </summary>
    Dictionary<int, Dictionary<string, object>> FileRecvData = new Dictionary<int, Dictionary<string, object>>();

    /// <summary>
    /// Set only by ReloadTableData. When true, finishing the table load clears it and stops there
    /// instead of going on to sounds and the server time step.
    /// </summary>
    bool isReloadData;
    #endregion 변수 선언부

    #region 클래스 접근 함수 모음
    private TitleManager()
    {
        // The constructor stores itself in the static, which is why the bare 'new TitleManager()'
        // in the getter is enough to create the single instance.
        titleMain = this;

        // The network object is read once here. The version check and the table requests use this
        // reference, while the other steps read NetManager.instance each time.
        m_pNetMain = NetManager.instance;
    }

    private static TitleManager titleMain = null;

    public static TitleManager instance
    {
        get
        {
            if (titleMain == null)
            {
                new TitleManager();
            }
            return titleMain;
        }
    }

    public void OnApplicationQuit()
    {
        // Dropping the static lets the next access to instance build a fresh object with reset
        // fields and counters.
        titleMain = null;
    }
    #endregion 클래스 접근 함수 모음

    /// <summary>
    /// Read-only view of the current step; inside this class only setState changes it.
    /// </summary>
    public TITLESTATE state
    {
        get { return m_titleState; }
    }

    /// <summary>
    /// 상태변경
    /// </summary>
    /// <param name="_sta"></param>
    public void setState(TITLESTATE _sta)
    {
        if(TextData.debug) Debug.Log(_sta);
        // The state is stored before the step runs because ErrorPopup reads m_titleState. A step
        // may also call setState again before this call returns, so nested transitions overwrite
        // it in order.
        m_titleState = _sta;

        // Each case starts its step synchronously. Example: ResourceDown runs ResourceDownload,
        // which at once sets ResourceLoad, which sets LoadTableData, so three states pass within
        // one call.
        switch (m_titleState)
        {
            case TITLESTATE.Init: // 플랫폼 초기화
                InitPlatform();
                break;

            case TITLESTATE.VersionCheck: // 버전 체크
                getVersionCheck();
                break;

            case TITLESTATE.GameAgree: // 보는 환경 동의 체크
                checkGameAgree();
                break;

            case TITLESTATE.GDPR:

                checkGDPR();
                break;

            case TITLESTATE.PlatformLogin:
                platformLogin();
                break;

            case TITLESTATE.InitNet: // 네트워크 초기화
                InitNet();
                break;

            // GameLoginWait and DeteConCheck run nothing, so the chain stays in them until
            // setState is called again.
            case TITLESTATE.GameLoginWait:
                break;

            case TITLESTATE.ResourceDown:
                ResourceDownload();
                break;

            case TITLESTATE.ResourceLoad:
                resourceLoad();
                break;
            case TITLESTATE.LoadTableData: // 밸런스 데이타
                loadTableData();
                break;

            case TITLESTATE.GetServerTime: // 서버 시간 갱신
                SendGetServerTime();
                break;

            case TITLESTATE.MemberLogin:
                gameLogin();
                break;

            // The loading indicator is switched on here, at the start of the player data chain
            // that follows a successful login.
            case TITLESTATE.UserInfo_PmtMtrList: // 강화재료 현황
                UIManager.instance.showLoading(true);
                GetUserInfoPmtMtrList(); 
                break;

            case TITLESTATE.UserInfo_UpMtrList: // 장비제작재료 현황
                GetUserInfoUpMtrList(); 
                break;

            case TITLESTATE.UserInfo_EtcItLst: // 잡화현황
                GetUserInfoEtcList(); 
                break;

            case TITLESTATE.UserInfo_MonList: // 유닛현황
                GetUserInfoMonList(); 
                break;

            case TITLESTATE.UserInfoResult: // 인포
                userInfoRequest();
                break;

            case TITLESTATE.GetMissionData: // 미션정보 가져오기
                GetMissionData();
                break;

            case TITLESTATE.GetEventData: // 이벤트정보 가져오기
                GetEventData();
                break;

            case TITLESTATE.DeteConCheck: // 데테콘 안내
                break;

            case TITLESTATE.GetPostData: // 우편데이타 가져오기
                GetPostDataList();
                break;
            case TITLESTATE.GetChatBlc:
                GetBlockUserList();
                break;
            case TITLESTATE.GetGuildData: // 길드 정보 가져옴
                GetGuildData();
                break;
            case TITLESTATE.GetBroData: // 브로 정보 가져옴
                GetBroData();
                break;
            case TITLESTATE.GetNotice: // 공지사항 가져옴
                GetNotice();
                break;

            case TITLESTATE.End:
                LoadingEnd();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 서버 시간 갱신
    /// </summary>
    void SendGetServerTime()
    {
        // The server time request is only started; the state moves to MemberLogin without waiting
        // for its reply.
        TimeManager.instance.GetServerTime();
        setState(TITLESTATE.MemberLogin);
    }

    /// <summary>
    /// 에러 팝업
    /// </summary>
    /// <param name="_Msg"></param>
    void ErrorPopup(string _Msg)
    {
        // The current state is put in front of the message, so both the popup and the log show
        // which step failed, e.g. "(LoadTableData :System.InvalidCastException ...)".
        string ErrorMessage = string.Format("({0} :{1})", m_titleState, _Msg);

        // The popup's only result handler quits the application, so any error shown this way ends
        // the session whatever the player presses.
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop
            , new PopupData(PopupType.Notice, "ERROR", ErrorMessage, new PopupResultDelegate(ErrorPopupResut)));
    
        Debug.Log(ErrorMessage);
    }

    /// <summary>
    /// 에러시 앱 종료
    /// </summary>
    /// <param name="res"></param>
    /// <param name="data"></param>
    void ErrorPopupResut(PopResult res, object data)
    {
        Main.instance.ApplicationQuit();
    }

    #region 버전체크 & 업데이트 안내

    /// <summary>
    /// 버전체크
    /// </summary>
    void getVersionCheck()
    {
        // The reply is handled in getVersionRecive, where any parsing failure goes to ErrorPopup.
        m_pNetMain.getServerVersion(new netReceiveDataDel(getVersionRecive));
    }

    /// <summary>
    /// 버전체크 후 처리
    /// </summary>
    /// <param name="data"></param>
    void getVersionRecive(Dictionary<string, object> data)
    {
        try
        {
            // A missing key or a non-numeric value throws here and lands in the catch below, which
            // shows the quitting error popup.
            int version = System.Convert.ToInt32(data[NetJsonKey.Version.ToString()]);

            URLData.MarketURL = data[NetJsonKey.MktUrl.ToString()].ToString();
            // Reset first, so a reply with no terms link, or a null one, leaves TermsUrl null
            // instead of keeping an older value.
            URLData.TermsUrl = null;

            if(data.ContainsKey(JsonKey.TermsUrl))
            {
                if (data[NetJsonKey.TermsUrl.ToString()] != null)
                {
                    URLData.TermsUrl = data[NetJsonKey.TermsUrl.ToString()].ToString();
                }
            }

            // A server version above 41 shows the update popup unless GameData.Debug_VersionIn is
            // set; otherwise the flow goes on to resources. Example: version 42 shows the popup,
            // version 41 continues.
            if (version > 41 && !GameData.Debug_VersionIn)
            {
                URLData.MarketURL = data[NetJsonKey.MktUrl.ToString()].ToString();
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop
                    , new PopupData(PopupType.Choise, null, TextData.PopUpText[0], new PopupResultDelegate(noticeUpdatePopResult)));
            }
            else
            {
                setState(TITLESTATE.ResourceDown);
            }
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }

    /// <summary>
    /// 안내 팝업에 업데이트버튼 혹은 x버튼 클릭시 처리
    /// </summary>
    /// <param name="res"></param>
    /// <param name="o"></param>
    void noticeGameQuitPopResult(PopResult res, object o)
    {
        // Any result quits the application.
        Main.instance.ApplicationQuit();
    }

    /// <summary> 
    /// 업데이트 버튼 클릭
    /// </summary>
    /// <param name="res"></param>
    /// <param name="o"></param>
    void noticeUpdatePopResult(PopResult res, object o)
    {
        // 업데이트 버튼 누르면
        // 스토어가 오픈된다
        // Yes / No
        if (res == PopResult.Yes)
        {
            // Only Yes opens the store page saved from the version reply; either answer then
            // quits.
            Application.OpenURL(URLData.MarketURL);
        }

        // 그리고 무조건 앱 종료
        Main.instance.ApplicationQuit();
    }

    #endregion 버전체크 & 업데이트 안내

    #region 아이팟에서 게임 화면을 볼 것이냐 안내
    /// <summary>
    /// 동의 팝업여부 확인
    /// </summary>
    void checkGameAgree()
    {
        // The viewing consent popup applies only when Main.instance.language is 1 and the flag
        // under GameAgreeKey is not yet 1. Every other case goes straight to the GDPR step.
        if (Main.instance.language == 1)
        {
            if (PlayerPrefs.GetInt(GameAgreeKey) != 1)
            {// 일본일때만, 처음 실행할때만 
                // The flow pauses here until the popup's result calls GameAgreePopResult.
                PopUpManager.instance.addPopDialog(PopUpUI.AgreePop,
                    new PopupData(string.Empty, new PopupResultDelegate(GameAgreePopResult)));
            }
            else
            {
                setState(TITLESTATE.GDPR);
            }
        }
        else
        {
            setState(TITLESTATE.GDPR);
        }
    }

    /// <summary>
    /// 게임 동의 팝업 처리후 종료 혹은 다음 단계로
    /// </summary>
    /// <param name="res"></param>
    /// <param name="_obj"></param>
    void GameAgreePopResult(PopResult res, object _obj)
    {
        // The answer is not checked: closing the popup in any way stores 1, so the popup is not
        // shown again on this device.
        PlayerPrefs.SetInt(GameAgreeKey, 1);
        setState(TITLESTATE.GDPR);
    }

    #endregion 아이팟에서 게임 화면을 볼 것이냐 안내

    #region 게임 내 계정관련

    /// <summary>
    /// 계정 로그인 체크
    /// </summary>
    void gameLogin()
    {
        // The flag is cleared before each login attempt. Login can run more than once, for example
        // again after a registration succeeds.
        TutoManager.instance.LodingChkFlag = false;
        // Logs in with the platform user id; ResultgameLogin branches on the server's result code.
        NetManager.instance.login(PlatformManager.instance.userID, new netReceiveDataDel(ResultgameLogin));
    }

    void ResultgameLogin(Dictionary<string, object> data)
    {
        int rc = 0;

        JsonDecode.Decode(ref rc, JsonKey.ResultCode, data);

        switch (rc)
        {
            case 0: // 정상(로그인 성공)
            {
                    // The server-assigned user id is stored first because the push key and stats
                    // login below build on it.
                    UserMain.instance.UserID = JsonDecode.toLong(JsonKey.UserID, data);

                    if (TextData.debug) Debug.Log(TextData.Red(UserMain.instance.UserID.ToString()));

                    JsonDecode.Decode(ref URLData.SessionID, JsonKey.SessionID, data);

                    // 세션 아이디
                    NativeBinding.SetE(URLData.SessionID);

                    // 일단 결제해놓고 창끄거나, 지워진 경우
                    PlatformManager.instance.CheckConsumPayment();

                    // 로컬 푸쉬 세팅
                    NativeBinding.setJ(URLData.ServerData.Index.ToString() + "_" + UserMain.instance.UserID, "GuardianSoul", 41 + "_" + 3);

                    // 자체 통계
                    ThirdPartyManager.instance.login(UserMain.instance.UserID);

                    // The player's data chain follows the login.
                    setState(TITLESTATE.UserInfo_PmtMtrList);
                    break;
            }
            case 105: // 회원가입 정보 없음(계정 만들어야 함)
            {
                // No account exists, so a registration with an empty nickname is sent.
                // NickNameCheckResult is not set on this path, so a refusal in ResultregisterReq
                // opens the nickname popup instead of calling back.
                NetManager.instance.registerReq(string.Empty, new netReceiveDataDel(ResultregisterReq));

                break;
            }
            case 107: // GDPR정책에 따라 탈퇴함.
                {
                    // Deleting the stored GDPR agreement makes checkGDPR treat this device as not
                    // yet agreed on the next run.
                    PlayerPrefs.DeleteKey(TextData.GDPR_AgreeKey);
                    // Closing this popup runs removeUserPop, which quits with Application.Quit,
                    // and login does not continue.
                    PopUpManager.instance.addPopDialog(PopUpUI.GDPR_LeavePop, new PopupData(string.Empty, new PopupResultDelegate(removeUserPop)));
                }
                break;
            case 109: // 영구 정지.
                {
                    // For a permanent suspension, closing the notice runs blockUserPop, which
                    // calls Main.instance.init_IOS; login does not continue.
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[118]
                            , new PopupResultDelegate(blockUserPop)));

                }
                break;
            default:
                {
                    // Any other code is only logged, so the start-up chain stops at MemberLogin.
                    Debug.LogError("ResultgameLogin " + rc + " Code Not Define!!");
                }
                break;
        }
    }

    void blockUserPop(PopResult res, object o)
    {
        Main.instance.init_IOS();
    }

    // GDPR 사용자 탈퇴.
    void removeUserPop(PopResult res, object o)
    {
        // 계정 탈퇴. 팝업 띄워주고 끝.
        Application.Quit();
    }

    /// <summary>
    /// 닉네임 팝업에서 체크 
    /// </summary>
    /// <param name="_text"></param>
    /// <param name="_del"></param>
    void NickNameCheck(string _text, PopupTextCheckReturn _del)
    {
        // Names rejected by TextData.checkUserNickStr get false from the callback at once, and no
        // request is sent.
        if (TextData.checkUserNickStr(_text))
        {
            // The popup's callback is kept until ResultregisterReq answers. It also tells that
            // handler the request came from the nickname popup and not from login code 105.
            NickNameCheckResult = _del;
            NetManager.instance.registerReq(_text, new netReceiveDataDel(ResultregisterReq));
        }
        else
        {
            _del.Invoke(false);
        }
    }
    void ResultregisterReq(Dictionary<string, object> data)
    {
        int rc = 0;

        JsonDecode.Decode(ref rc, JsonKey.ResultCode, data);

        switch (rc)
        {
            case 0: // 정상 (계정 만들어짐!)
            // Code 104 is handled the same way as 0.
            case 104:
                {
                    // A registration started by login code 105 has no callback, hence the null
                    // check.
                    if (NickNameCheckResult != null)
                    {
                        NickNameCheckResult(true);
                    }
                    NickNameCheckResult = null;

                    UIManager.instance.showLoading(true);
                    // Login is sent again now that the account exists, after the loading indicator
                    // is shown.
                    instance.setState(TITLESTATE.MemberLogin);
                    ThirdPartyManager.instance.setFirstSendTime();
                    // The first send time is stored as a string under "FirstSendTime" after
                    // ThirdPartyManager sets it.
                    PlayerPrefs.SetString("FirstSendTime", ThirdPartyManager.instance.FirstSendTime.ToString());

                    break;
                }
            default:
                {
                    // The popup for the result code is shown on every failure, before the branch
                    // below decides what follows.
                    PopUpManager.instance.addNetResultCodePopUp(NetManager.instance.ErrText.getResultCodeMsg(rc));

                    // A refused name keeps the name popup open for another try; a refused
                    // registration without a chosen name asks for one.
                    if (NickNameCheckResult != null)
                    {
                        NickNameCheckResult(false);
                        NickNameCheckResult = null;
                    }
                    else
                    {
                        // The join popup gets NickNameCheck as its text check, so each name the
                        // player types goes back through registerReq.
                        PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Empty, string.Empty, null);
                        popData.TextCheckDel = NickNameCheck;
                        PopUpManager.instance.addPopDialog(PopUpUI.MemberJoinPop, popData);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 공지사항 가져오기(jsp 확인완료)
    /// </summary>
    void GetNotice()
    {
        // 공용 공지 가져오기
        NetManager.instance.getNotice(Main.instance.language, new netReceiveDataDel(ReceiveNoticeData));
    }

    void ReceiveNoticeData(Dictionary<string, object> _data)
    {
        // The notice list is stored only when the count is above 0. With no notices, noticeData is
        // left as it was, and the chain ends either way.
        if (JsonDecode.toInt("NoticeCnt", _data) > 0)
        {
            UserMain.instance.noticeData.setData( JsonDecode.toList("NoticeLst",_data));
        }
        setState(TITLESTATE.End);
    }

    /// <summary>
    /// 로딩 끝 처리
    /// </summary>
    void LoadingEnd()
    {
        // The chat socket is set up and connected outside the try, using the user id cast to int
        // and the player's nickname.
        NetSockets.instance.Init();
        NetSockets.instance.ConnectServer((int)UserMain.instance.UserID, UserMain.instance.playerNickName);

        // Only asset setup and the end of the title UI are guarded here; an exception there shows
        // the quitting error popup.
        try
        {
            AssetManager.instance.initAlwaysLoadAsset();
            Main.instance.endTitleUI();
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }
    #endregion 게임 내 계정관련

    #region 앱 버전 체크

    /// <summary>
    /// 스토어 계정 초기화
    /// </summary>
    void InitPlatform()
    {
        PlatformManager.instance.init(new PlatformResultDel(initPlatformResultDel));
    }

    void initPlatformResultDel(bool bSucess, string param)
    {
        if (bSucess)
        {
            setState(TITLESTATE.GameAgree);
        }
        else
        {
            // A failed init is retried at once with the same callback, with no delay and no limit,
            // so the flow leaves Init only after a success.
            PlatformManager.instance.init(new PlatformResultDel(initPlatformResultDel));
        }
    }
    #endregion 앱 버전 체크 끝

    #region 게스트 로그인 처리

    void checkGDPR()
    {
        // A missing key counts the same as a stored value other than 1: the device has not agreed.
        int a_keyValue = 0;
        if (PlayerPrefs.HasKey(TextData.GDPR_AgreeKey))
        {
            a_keyValue = PlayerPrefs.GetInt(TextData.GDPR_AgreeKey);
        }

        // A stored agreement marks the player as in the EU and moves straight on to platform
        // login.
        if (a_keyValue == 1)
        {
            GameData.bEU_Country = true;
            move_NextScene();
        }
        else
        {
            // 기존 국가로 체크.
            string userCountry = NativeBinding.getCountry();

            // No branch below calls setState. With no country code, or one TextData.check_EU
            // rejects, the check goes to Main.checkEU; an EU code opens the agreement popup
            // through Main. Further progress comes from those calls.
            if (string.IsNullOrEmpty(userCountry))
            {
                check_EU();
            }
            else
            {
                if (TextData.check_EU(userCountry))
                {
                    Main.instance.make_AgreePopup();
                }
                else
                {
                    //국가체크.
                    check_EU();
                }
            }
        }
    }

    private void check_EU()
    {
        Main.instance.checkEU();
    }
  
    private void move_NextScene()
    {
        // Goes through instance rather than this; while one object is live they are the same.
        instance.setState(TITLESTATE.PlatformLogin);
    }

    /// <summary>
    /// 로그인  (jsp 확인 완료)
    /// </summary>
    void platformLogin()
    {
        // A last-login check starts only when the platform session is not valid. A valid session
        // does nothing here, and the state stays PlatformLogin.
        if (!PlatformManager.instance.IsPlatformValid())
        {
            PlatformManager.instance.checkLastLogin(checkPlatformLoginResultDel);
        }
    }

    void checkPlatformLoginResultDel(bool _result, string _msg)
    {
        if (!_result)
        {
        }
    }

    public void TouchGuestLoginButton()
    {
        // A tap does nothing while the platform session is valid, so no second guest login starts
        // after one has succeeded.
        if (!PlatformManager.instance.IsPlatformValid())
        {
            PlatformManager.instance.Login(LgnChnID.Guest, new PlatformResultDel(platformGuestLoginResultDel));
        }
    }
    #endregion 게스트 로그인 처리

    public void platformGpgsLoginResultDel(bool _result, string _msg)
    {
        // Each platform result handler sends its own first-time-experience number (47 for Gpgs, 48
        // for FB, 49 for guest), then shares PlatformLoginResult.
        ThirdPartyManager.instance.sendFirstTimeExperience(47);
        PlatformLoginResult(_result, _msg);        
    }

    public void platformFBLoginResultDel(bool _result, string _msg)
    {
        ThirdPartyManager.instance.sendFirstTimeExperience(48);
        PlatformLoginResult(_result, _msg);        
    }

    public void platformGuestLoginResultDel(bool _result, string _msg)
    {
        ThirdPartyManager.instance.sendFirstTimeExperience(49);
        PlatformLoginResult(_result, _msg);        
    }


    public void PlatformLoginResult(bool _result, string _msg)
    {
        // Only a failure with a message shows a popup, and that popup has no result handler.
        // Success and silent failure do nothing here, so no state change follows from this method.
        if (!_result && !string.IsNullOrEmpty(_msg))
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop
                , new PopupData(PopupType.Notice, string.Empty, _msg, null));
        }
    }


    #region 네트워크 초기화
    /// <summary>
    /// 서버 선택후 다시 호출하는 네트워크 초기화 발동 (jsp 확인완료)
    /// </summary>
    void InitNet()
    {
        if(GameData.isReveiwTestVersion)
        {
            // Review test builds pass 5 where other builds pass PlatformManager's MarketID.
            NetManager.instance.InitNet(5, new netReceiveDataDel(netInitComDel)); // 리뷰용
        }
        else
        {
            NetManager.instance.InitNet(PlatformManager.instance.MarketID
            , new netReceiveDataDel(netInitComDel));
        }

    }

    /// <summary>
    /// 네트워크 초기화 응답
    /// </summary>
    /// <param name="_pData"></param>
    void netInitComDel(Dictionary<string, object> _pData)
    {
        // The reply payload is not read. Account setup runs and the flow parks in GameLoginWait,
        // which has no step of its own.
        AccountManager.instance.init();
        setState(TITLESTATE.GameLoginWait);
    }
    #endregion 네트워크 초기화

    #region 아이템
    #region 잡화
    /// <summary>
    /// 잡화 요청 (jsp 확인완료)
    /// </summary>
    void GetUserInfoEtcList()
    {
        NetManager.instance.GetUserInfoEtcItemList(new netReceiveDataDel(ReceiveEtcList));
    }

    /// <summary>
    /// 잡화 응답
    /// </summary>
    /// <param name="_data"></param>
    void ReceiveEtcList(Dictionary<string, object> _data)
    {
        try
        {
            UserMain.instance.set_EtcItemData(_data);
            // Next in the chain are the equipment materials.
            setState(TITLESTATE.UserInfo_UpMtrList);
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }
    #endregion

    #region 강화재료
    /// <summary>
    /// 강화재료 요청 (jsp 확인완료)
    /// </summary>
    void GetUserInfoPmtMtrList()
    {
        // First request of the player data chain. The order runs enhancement materials, misc
        // items, equipment materials, units, alchemy wells, then basic user info; each reply
        // stores its data and sets the next state.
        NetManager.instance.GetUserInfoPmtMtrList(new netReceiveDataDel(ReceivePmtMtrList));
    }
    /// <summary>
    /// 강화재료 응답
    /// </summary>
    /// <param name="_data"></param>
    void ReceivePmtMtrList(Dictionary<string, object> _data)
    {
        try
        {
            // If storing throws, setState is skipped and the quitting error popup is shown, so the
            // chain does not move on; the other item replies behave the same way.
            UserMain.instance.set_UpgradeUnitMatData(_data);
            setState(TITLESTATE.UserInfo_EtcItLst);
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }
    #endregion

    #region 장비제작재료
    /// <summary>
    /// 장비제작재료 요청 (jsp 확인완료)
    /// </summary>
    void GetUserInfoUpMtrList()
    {
        NetManager.instance.GetUserInfoUpMtrList(new netReceiveDataDel(ReceiveUpMtrList));
    }

    /// <summary>
    /// 장비제작재료 응답
    /// </summary>
    /// <param name="_data"></param>
    void ReceiveUpMtrList(Dictionary<string, object> _data)
    {
        try
        {
            UserMain.instance.set_EquipmentMatData(_data);
            setState(TITLESTATE.UserInfo_MonList);
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }
    #endregion

    #region 유닛

    /// <summary>
    /// 유닛 데이타 요청 (jsp 확인완료)
    /// </summary>
    void GetUserInfoMonList()
    {
        NetManager.instance.GetUserInfoMonList(new netReceiveDataDel(ReceiveMonsterList));
    }

    /// <summary>
    /// 유닛 응답 데이타 처리
    /// </summary>
    /// <param name="_data"></param>
    void ReceiveMonsterList(Dictionary<string, object> _data)
    {
        try
        {
            UserMain.instance.set_UnitData(_data);
            // Alchemy wells are fetched directly, without a state of their own, before
            // UserInfoResult.
            GetAlchemysList();
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }

    /// <summary>
    /// 연금우물 리스트 가져오기.
    /// </summary>
    void GetAlchemysList()
    {
        NetManager.instance.GetAlchemysList(new netReceiveDataDel(ReceiveAlchemysList));
    }

    void ReceiveAlchemysList(Dictionary<string, object> _data)
    {
        try
        {
            UserMain.instance.SetAlchemysData(_data);
            setState(TITLESTATE.UserInfoResult);
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }

    #endregion
    #endregion 아이템

    #region 유저 정보

    /// <summary>
    /// 유저 기본 정보 가져옴 ( jsp 확인완료)
    /// </summary>
    void userInfoRequest()
    {
        NetManager.instance.GetUserInfo(new netReceiveDataDel(ReceiveUserinfoData));
    }

    /// <summary>
    /// 유저 기본 정보 처리
    /// </summary>
    /// <param name="_data"></param>
    void ReceiveUserinfoData(Dictionary<string, object> _data)
    {
        try
        {
            // Basic user data is stored first because the party check below reads it.
            UserMain.instance.set_UserData(_data);

            // With no normal party stored and the player level above 3, party class 2 is requested
            // and its reply goes to receive_UserNormalParty. Example: level 4 with an empty party
            // sends the request, level 3 does not. The request is not awaited.
            if (UserMain.instance.get_PartyInfo(DungeonType.Normal).Count == 0)
            {
                if (UserMain.instance.playerLv > 3)
                {
                    NetManager.instance.GetPartyInfo(UserMain.instance.UserID, 2, receive_UserNormalParty);
                }
            }

            // Sent right away, without waiting for the party reply. It starts a further callback
            // chain: adventure, achievements, occupied guild, then GetMissionData.
            NetManager.instance.Send_Adv(new netReceiveDataDel(Receive_AdvData));
        }
        catch (Exception e)
        {
            ErrorPopup(e.ToString());
        }
    }

    void receive_UserNormalParty(Dictionary<string, object> _data)
    {
        //class key = 1 : 디펜스 파티 1~6
        //class key = 2 : 일반 파티 1~5
        //class key = 3 : 화고리 파티 1~1
        List<int> AF_dFormation = new List<int>();

        // Without MonPartLst in the reply, no party is stored.
        if (_data.ContainsKey(JsonKey.MonPartLst))
        {
            Dictionary<string, object> tMonPartLst = JsonDecode.toDic(JsonKey.MonPartLst, _data);

            string partyIndex = null;
            // Slots are read as the string keys "1" to "5". Missing slots and units the player no
            // longer has are skipped, so the list keeps slot order but can be shorter. Example:
            // slots "1" and "3" holding owned units 101 and 205 give [101, 205].
            for (int index = 0; index < 5; ++index)
            {
                partyIndex = (index + 1).ToString();

                if (tMonPartLst.ContainsKey(partyIndex))
                {
                    // Only the table id is kept from each slot's unit data.
                    int unit_id = new UnitData((Dictionary<string, object>)tMonPartLst[partyIndex]).unitTableID;
                    if (UserMain.instance.haveUnit(unit_id))
                    {
                        AF_dFormation.Add(unit_id);
                    }
                }
            }
            UserMain.instance.set_PartyInfo(DungeonType.Normal, 65, AF_dFormation);
        }
    }

    void Receive_AdvData(Dictionary<string, object> _data)
    {
        // Each of the four keys is cast straight to a list, so a missing key or another value type
        // throws here.
        UserMain.instance.set_StageStarData((List<object>)_data[JsonKey.ComStgLst]);
        UserMain.instance.set_ClearCount((List<object>)_data[JsonKey.EnterStgLst]);
        UserMain.instance.set_StageResetCount((List<object>)_data[JsonKey.RstStgLst]);
        UserMain.instance.set_StageBonusRewardData((List<object>)_data[JsonKey.GetBnsLst]);

        NetManager.instance.Send_GetAchiLst(new netReceiveDataDel(Receive_GetAchiLst));
    }

    void Receive_GetAchiLst(Dictionary<string, object> _data)
    {
        UserMain.instance.set_AchiList(_data);

        NetManager.instance.Send_GetOcptGud(new netReceiveDataDel(Receive_GetOcptGud));
    }

    void Receive_GetOcptGud(Dictionary<string, object> _data)
    {
        GuildManager.instance.set_CaptureGuildData(_data);

        // Stage, achievement and occupied guild data are stored; mission loading comes next.
        setState(TITLESTATE.GetMissionData);
    }

    void GetPostDataList()
    {
        NetManager.instance.GetPostData(new netReceiveDataDel(ReceivePostDataDel));
    }

    void ReceivePostDataDel(Dictionary<string, object> _data)
    {
        UserMain.instance.set_PostData(_data);
        // Mail is stored; the chat block list comes next.
        setState(TITLESTATE.GetChatBlc);
    }

    void GetBlockUserList()
    {
        NetManager.instance.SendGetChatBlock(new netReceiveDataDel(BlockUserListReceive));
    }

    void BlockUserListReceive(Dictionary<string, object> data)
    {
        // The block list arrives as ChatBlcLst then Data: a list of rows where column 0 is the
        // user id and column 4 the nickname.
        Dictionary<string, object> tDic = JsonDecode.toDic(JsonKey.ChatBlcLst, data);
        List<object> tChatBlcLst = (List<object>)tDic[JsonKey.Data];

        // Cleared first, so the server's list replaces all earlier entries.
        NetSockets.instance.BlockList.Clear();

        for (int i = 0; i < tChatBlcLst.Count; ++i)
        {
            List<object> tObj = (List<object>)tChatBlcLst[i];
            int tUID = System.Convert.ToInt32(tObj[0]);
            string tUNick = System.Convert.ToString(tObj[4]);

            // Rows with user id 0 are skipped, and a repeated id keeps the last nickname because
            // the indexer overwrites. Example: rows [12, ..., "ab"] and [12, ..., "cd"] leave
            // BlockList[12] = "cd".
            if(tUID != 0)
            {
                NetSockets.instance.BlockList[tUID] = tUNick;
            }
        }

        setState(TITLESTATE.GetGuildData);
    }

    void GetGuildData()
    {
        // Guild data is only started when the user has a guild index. Either way the state moves
        // on without waiting.
        if(UserMain.instance.GuildIdx != 0)
        {
            GuildManager.instance.load_MyGuildData();
        }
        else
        {
            if(GuildManager.instance.myGuildData != null)
            {
                // With no guild, an existing myGuildData object is zeroed in index and level
                // instead of being removed.
                GuildManager.instance.myGuildData.guildIndex = 0;
                GuildManager.instance.myGuildData.Level = 0;
            }
        }

        setState(TITLESTATE.GetBroData);
    }

    void GetBroData()
    {
        // Both loads are started and not awaited; the notice step begins at once.
        BroManager.instance.load_BroDataList();
        // The colosseum's challengers load the same way; the lobby refreshes them once a day after.
        ColosseumOfBloodManager.instance.SendChallengersList();

        setState(TITLESTATE.GetNotice);
    }

    // 미션 정보 요청.
    void GetMissionData()
    {
        // The flow waits here until MissionManager calls getMissionLoadComDel.
        MissionManager.instance.get_AllEventData(getMissionLoadComDel);
    }

    void getMissionLoadComDel()
    {
        setState(TITLESTATE.GetEventData);
    }

    // 이벤트 정보 요청
    void GetEventData()
    {
        // 이벤트 요청 응답 됐다면 이벤트 정보 요청
        EventManager.instance.initEvent();
        // initEvent runs before set_EventData, whose callback EventLoadEndDel moves on to mail.
        EventManager.instance.set_EventData(EventLoadEndDel);
    }

    void EventLoadEndDel()
    {
        setState(TITLESTATE.GetPostData);
    }
    #endregion 유저 정보

    #region 리소스 관련

    /// <summary>
    /// 리소스 다운로드
    /// </summary>
    void ResourceDownload()
    {
        // setState runs synchronously, so ResourceLoad and then LoadTableData have already sent
        // the table requests before the cross-promotion data is asked for. On return the state
        // reads LoadTableData.
        setState(TITLESTATE.ResourceLoad);

        // 크로스 프로모션(Promotion). 다른게임 홍보
        PlatformManager.instance.getCrossPromotionData();
    }

    /// <summary>
    /// 리소스 로드
    /// </summary>
    void resourceLoad()
    {
        // No resources are loaded in this step; it passes straight to table loading.
        setState(TITLESTATE.LoadTableData);
    }

    /// <summary>
    /// 밸런스 데이타 
    /// </summary>
    void loadTableData()
    {
        // Saved table times are loaded before the server's list is requested, so Check_RefDataTime
        // in the reply can compare against them.
        TableDataManager.instance.LoadRefTimeLst();
        m_pNetMain.getTablePassLstData(new netReceiveDataDel(loadTableTimeRecive));
    }

    /// <summary>
    /// 밸런스 데이타 응답 및 처리
    /// </summary>
    /// <param name="data"></param>
    void loadTableTimeRecive(Dictionary<string, object> data)
    {
        // 테이블 시간 정보 먼저 가져온다.
        TableDataManager.instance.Check_RefDataTime(data);

        // Only after the times are compared does LoadTableData choose which tables come from local
        // storage.
        LoadTableData();
    }

    /// <summary>
    /// 밸런스 데이타 다시 받기
    /// </summary>
    public void ReloadTableData()
    {
        // A reload skips LoadRefTimeLst and the pass list request, reusing the times already
        // compared, and clears TableDataManager's table dictionary first. At completion the flag
        // keeps the flow from running sounds and the later states again.
        isReloadData = true;
        TableDataManager.instance.ReloadTableDataDicClear();
        LoadTableData();
    }

    /// <summary>
    /// 밸런스 데이타 처리
    /// </summary>
    void LoadTableData()
    {
        // Each load starts with the error flag cleared, the replay counter at 0 and the cache map
        // empty.
        LoadDataTableErr = false;

        GetReferenceCount = URLData.REQUEST_MAX_TABLE_ID;

        List<int> reqTableId = new List<int>();
        List<List<int>> reqMultiTableId = new List<List<int>>();
        SendRefData = 0;

        FileRecvData.Clear();

        #region 1번 / 39번 테이블
        // Table 39 is always requested and always sits in the first batch; the loop below never
        // adds it.
        reqTableId.Add(39);
        #endregion 1번 / 39번 테이블

        #region TableDataManager : LoadData
        // GetReferenceCount : URLData.REQUEST_MAX_TABLE_ID

        for (int i = 1; i <= GetReferenceCount; i++)
        {
            if (i != 39)
            {
                bool bGetData = false;

                // The last id always comes from the server: completion waits for its reply.
                if (i < GetReferenceCount && TableDataManager.instance.Check_RefTime(i))
                {
                    // When Check_RefTime passes, the stored copy is read; a null read falls back
                    // to a server request.
                    Dictionary<string, object> LoadData = TableDataManager.instance.LoadRefData(i);

                    if (LoadData != null)
                    {
                        FileRecvData[i] = LoadData;
                        bGetData = true;
                    }
                }

                if (!bGetData)
                {
                    reqTableId.Add(i);
                }
            }

            // A batch is cut once it holds OnceGetCount ids, and whatever is left is cut at the
            // last id. Example with 47 tables and nothing stored: [39,1,2,3,4], then [5,6,7,8,9],
            // and so on. With all stored except table 2: one batch [39,2,47].
            if (reqTableId.Count >= OnceGetCount || (i == GetReferenceCount && reqTableId.Count > 0))
            {
                // A copy is stored because reqTableId is cleared and reused for the next batch.
                List<int> aList = new List<int>();
                for (int j = 0; j < reqTableId.Count; j++)
                {
                    aList.Add(reqTableId[j]);
                }

                reqMultiTableId.Add(aList);
                reqTableId.Clear();
            }
        }
        #endregion TableDataManager : LoadData

        // All batch requests go out together, and each reply is handled in loadMultiTableRecive;
        // completion is judged by the count of replies still awaited.
        PendingTableReply = reqMultiTableId.Count;
        // PendingTableReply is set before any request goes out, so an early reply cannot bring it
        // to 0 while batches are still unsent.
        for (int i = 0; i < reqMultiTableId.Count; i++)
        {
            m_pNetMain.getTableData(Main.instance.language, PlatformManager.instance.MarketID, reqMultiTableId[i]
            , new netReceiveDataDel(loadMultiTableRecive));
        }
    }

    /// <summary>
    /// 밸런스 데이타 응답
    /// </summary>
    /// <param name="data"></param>
    void loadTableRecive(Dictionary<string, object> data)
    {
        try
        {
            // After a failure every further table is dropped with a log line, until the next
            // LoadTableData clears the flag.
            if (LoadDataTableErr)
            {
                Debug.LogError("==== loadTableReceive() err return");
                return;
            }

            // For a stored table this id is read from the stored dictionary itself.
            int tableid = System.Convert.ToInt32(data[NetJsonKey.TableId.ToString()]);

            // Table 39 is loaded as it arrives: it neither replays stored tables nor moves
            // SendRefData.
            if (tableid != 39)
            {
                // Before a server table is loaded, stored tables with ids between SendRefData and
                // it are fed in ascending order through a recursive call, whose own loop is empty.
                // Example: SendRefData 3, a reply for 8, and stored tables 5 and 6 load 5, then 6,
                // then 8, and SendRefData becomes 8.
                for (int i = SendRefData + 1; i < tableid; i++)
                {
                    if (FileRecvData.ContainsKey(i))
                    {
                        SendRefData = i;
                        loadTableRecive(FileRecvData[i]);
                    }
                }

                // Max keeps the counter from going back when a lower id arrives late. Example: a
                // reply for 4 after 8 replays nothing and is just loaded.
                SendRefData = Math.Max(SendRefData, tableid);
            }

            TableDataManager.instance.loadData(tableid, data);
        }
        catch (Exception e)
        {
            // The flag makes the remaining replies be ignored, and the error popup quits.
            LoadDataTableErr = true;
            ErrorPopup(e.ToString());
        }
    }

    void loadMultiTableRecive(Dictionary<string, object> data)
    {
        try
        {
            // A reply after a failure returns before the counter drops, so completion is never
            // reached for this load.
            if (LoadDataTableErr)
            {
                return;
            }

            // Each value in a batch reply is one table's dictionary, handled in turn by
            // loadTableRecive.
            var pairs = data.GetEnumerator();
            while (pairs.MoveNext())
            {
                loadTableRecive((Dictionary<string, object>)pairs.Current.Value);
            }

            // Counted only after every table in this reply has been loaded.
            PendingTableReply--;

            // Completion means every batch reply has arrived. Cached tables above the highest
            // server id are replayed here before the tables are saved.
            if (PendingTableReply <= 0)
            {
                for (int i = SendRefData + 1; i <= GetReferenceCount; i++)
                {
                    if (FileRecvData.ContainsKey(i))
                    {
                        loadTableRecive(FileRecvData[i]);
                    }
                }
                // 메모리 반환
                FileRecvData.Clear();

                // 저장
                TableDataManager.instance.SaveRefTimeLst();

                // The times are saved and the tables updated once, after all tables are loaded.
                TableDataManager.instance.updateTableData();

                // A reload ends here; a first load goes on to sounds, which lead to the server
                // time step.
                if (isReloadData)
                {
                    isReloadData = false;
                }
                else
                {
                    loadUnitSoundData();
                }
            }
        }
        catch (Exception e)
        {
            LoadDataTableErr = true;
            ErrorPopup(e.ToString());
        }
    }

    /// <summary>
    /// 사운드 데이타 처리
    /// </summary>
    void loadUnitSoundData()
    {
        // Stops if any table load failed, so the chain never reaches the server time.
        if (LoadDataTableErr)
        {
            return;
        }

        // Three local JSON lists in the supported language are read in turn. UnitSound and
        // BossSound entries go to loadUnitSound, UnitVoice entries to loadUnitVoice, and a list
        // that deserializes to null is skipped.
        List<object> soundList = (List<object>)MiniJSON.Json.Deserialize(ResourceManager.instance.LoadLocalSoundText(Main.instance.supportLanguage, "UnitSound"));

        if (soundList != null)
        {
            for (int i = 0; i < soundList.Count; i++)
            {
                TableDataManager.instance.loadUnitSound((Dictionary<string, object>)soundList[i]);
            }

            soundList.Clear();
        }

        soundList = null;

        soundList = (List<object>)MiniJSON.Json.Deserialize(ResourceManager.instance.LoadLocalSoundText(Main.instance.supportLanguage, "BossSound"));
        if (soundList != null)
        {
            for (int i = 0; i < soundList.Count; i++)
            {
                TableDataManager.instance.loadUnitSound((Dictionary<string, object>)soundList[i]);
            }

            soundList.Clear();
        }

        soundList = null;

        soundList = (List<object>)MiniJSON.Json.Deserialize(ResourceManager.instance.LoadLocalSoundText(Main.instance.supportLanguage, "UnitVoice"));
        if (soundList != null)
        {
            for (int i = 0; i < soundList.Count; i++)
            {
                TableDataManager.instance.loadUnitVoice((Dictionary<string, object>)soundList[i]);
            }

            soundList.Clear();
        }

        soundList = null;

        if (LoadDataTableErr)
        {
            return;
        }

        // Table and sound loading end by moving to GetServerTime, which leads into login.
        setState(TITLESTATE.GetServerTime);
    }
    #endregion 리소스 관련
}
