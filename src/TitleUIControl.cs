/*
 * Drives the title screen from the TitleManager state each frame. Update mirrors the state into a
 * status text and reacts to platform login progress. Once a server is known, it shows the
 * game-login panel and refreshes its server name and status. Button handlers start a platform or
 * guest login, open the server picker, or start the game with the chosen server. Starting copies
 * the server's web and socket addresses into URLData and SocketData before logging in. The
 * join-check reply then either moves TitleManager to VersionCheck or shows a popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TitleUIControl : UIBase
{
	public TextMesh		 	statusText;	 // 상태 표시
	
	public tk2dUIItem              m_platformViewBtn; // 플랫폼 로그인 창 열기
	public tk2dUIItem              m_platformViewCloseBtn; // 플랫폼 로그인 창 닫기
	
	public GameObject			   m_pLoginView; // 로그인 목록 
	public tk2dUIItem              m_gpgsLoginButton;
	public tk2dUIItem              m_fbLoginButton;
	public tk2dUIItem              m_GuestLogin;
	
	
	/// <summary>
	/// Last state shown in statusText; compared each frame so the text is only rewritten when
	/// TitleManager changes state.
	/// </summary>
	private TITLESTATE 				m_uiTitleState;
	
	private TitleManager            titleMain;
	
	public GameObject             m_gameLoginObj;	

	public TextReSize              m_serverNameText;

	public TextLabel			m_serverStatusText;

	public tk2dUIItem              m_ServerButton;

	public tk2dUIItem              m_GameStartButton;	

	public tk2dSpriteFromTexture   m_back1;

	public TextMesh m_gameVersion;

	public GameObject m_titleAniObj;

	/// <summary>
	/// Seconds left before the next server recheck in refreshValue; set back to 30 after each
	/// recheck.
	/// </summary>
	private float             m_ncloseUpdate = 30f;
	
	void Start() {
		titleMain = TitleManager.instance;
		m_ServerButton.OnClick                  +=TouchServerSelect;
        m_GameStartButton.OnClick               +=TouchGameStart;
        m_platformViewBtn.OnClickUIItem         += TouchPlatformOpenBtn;
        m_platformViewCloseBtn.OnClickUIItem    += TouchPlatformOpenBtn;
		m_gpgsLoginButton.OnClick               += TouchGpgsGCLogin ;
		m_fbLoginButton.OnClick                 += TouchFBLogin ;
		m_GuestLogin.OnClick                    += TouchGuestLogin;
		
		int clientVersion = 4;
		int clientRevision = 1;
		TextData.commonStringBuilder.Remove(0, TextData.commonStringBuilder.Length);
		TextData.commonStringBuilder.Append("Ver 1.");
		TextData.commonStringBuilder.Append(clientVersion);
		TextData.commonStringBuilder.Append(".");
		TextData.commonStringBuilder.Append(clientRevision);
		TextData.commonStringBuilder.Append(".");
		TextData.commonStringBuilder.Append(3);
		TextData.commonStringBuilder.Append("a");

		// Picks the Google Play button art by device language, using the English art for every
		// language other than Japanese and Korean.
		switch(Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				m_gpgsLoginButton.gameObject.GetComponent<tk2dSprite>().SetSprite("GooglePlay_jp");
			break;
			case SystemLanguage.Korean:
				m_gpgsLoginButton.gameObject.GetComponent<tk2dSprite>().SetSprite("GooglePlay_ko");
			break;
			default:
				m_gpgsLoginButton.gameObject.GetComponent<tk2dSprite>().SetSprite("GooglePlay_en");
			break;
		}

		m_gameVersion.text = TextData.commonStringBuilder.ToString();
		// Initial status text; UpdateTitleState later replaces it using key 14 plus the state
		// value.
		statusText.text = TextData.TitleText[15];
	}

	void OnDestroy()
	{
		// Releases the background texture and drops references when the title object is destroyed.
		m_back1.Clear();
		m_back1 = null;
		m_gameLoginObj = null;
	}
	
	void Update (){
		// Runs first so titleMain is fetched again if still null before the state checks below
		// read it.
		UpdateTitleState();
		
		if( titleMain.state == TITLESTATE.PlatformLogin ) {
			// While login is in progress the list is hidden; on success the list is closed and
			// TitleManager moves to InitNet; any other login state brings back the button that
			// opens the list.
			switch(PlatformManager.instance.logInState)
			{
				case LogInState.ProgressLogIn:
					if(m_pLoginView.activeSelf)
					{
						m_platformViewBtn.gameObject.SetActive(false);
						m_pLoginView.SetActive(false);							
					}
				break;
				case LogInState.LogIn:
					m_pLoginView.SetActive(false);
					m_platformViewBtn.gameObject.SetActive(false);
					titleMain.setState(TITLESTATE.InitNet);
					break;
				default:
					if(!m_platformViewBtn.gameObject.activeSelf)
					{
						m_platformViewBtn.gameObject.SetActive(true);
					}
				break;
			}	

		}else if( titleMain.state == TITLESTATE.GameLoginWait && URLData.ServerData != null ) {			
			// Shown only once URLData.ServerData exists, so refreshValue below can read it.
			if( !m_gameLoginObj.activeSelf ) {
				m_gameLoginObj.SetActive(true);
			}
			refreshValue();

		}
		// The title animation is switched on once the state passes BeforeTitle and is not switched
		// off again here.
		if(titleMain.state > TITLESTATE.BeforeTitle && !m_titleAniObj.activeSelf)
			m_titleAniObj.SetActive(true);
	}
	
	public override void refreshValue(){
		base.refreshValue();
		if( titleMain.state == TITLESTATE.GameLoginWait ) {
			m_serverNameText.text = URLData.ServerData.serverText;
			m_serverStatusText.text = URLData.ServerData.statusText;

			// While the shown server has Status 2, Update calls this every frame, so the timer
			// falls by frame time; after 30 s the server index is saved as last played and InitNet
			// runs again, with a fixed id of 5 under the review flag and the platform market ID
			// otherwise.
			if(URLData.ServerData.Status == 2) {
				// 30초마다 서버 접근해서 체크
				m_ncloseUpdate -= Time.deltaTime;
				if( m_ncloseUpdate < 0f) { 
					URLData.LastPlayServer = URLData.ServerData.Index; 

					// 심사용
					if (GameData.isReveiwTestVersion) {
						NetManager.instance.InitNet(5, null);
					} else {
						NetManager.instance.InitNet(PlatformManager.instance.MarketID, null);
					}
					
					m_ncloseUpdate = 30f;
				}	
			}
						
		} 
	}

	void CheckTitleMain() {
		if(titleMain == null) {
			titleMain = TitleManager.instance;
		}
	}

	void UpdateTitleState() {	
		CheckTitleMain();
		
		// States of None or above UnSupprtDevice return before m_uiTitleState is updated, so they
		// are checked again every frame.
		if(m_uiTitleState != titleMain.state) {
			// 범위 체크
			if( titleMain.state == TITLESTATE.None 
				|| titleMain.state > TITLESTATE.UnSupprtDevice)
			{				
				return;
			}
									
			// string 코드화
			if(TextData.TitleText.ContainsKey(14+(int)titleMain.state)) {
				statusText.text = TextData.TitleText[14+(int)titleMain.state];
			}
			
			m_uiTitleState = titleMain.state;
		}
	}

	/// <summary>
	/// Shared by the open and close buttons; the item passed in tells which one was tapped.
	/// </summary>
	void TouchPlatformOpenBtn(tk2dUIItem _item)
	{
        if (_item == m_platformViewBtn)
        {
            m_pLoginView.SetActive(true);
            m_platformViewBtn.gameObject.SetActive(false);

            // Kept in PlayerPrefs, so the first-time event below is sent only on the first open
            // across app runs.
            string a_firstSendTime = PlayerPrefs.GetString("FirstSendTime");
            if (string.IsNullOrEmpty(a_firstSendTime))
            {
                ThirdPartyManager.instance.setFirstSendTime();
                PlayerPrefs.SetString("FirstSendTime", ThirdPartyManager.instance.FirstSendTime.ToString());
                ThirdPartyManager.instance.sendFirstTimeExperience(46);
            }
        }
		else
		{
            m_pLoginView.SetActive(false);
            m_platformViewBtn.gameObject.SetActive(true);
		}
	}

	void TouchGpgsGCLogin(){
       	// Login only starts when the platform is not already valid; its result goes to a
       	// TitleManager delegate.
       	if(!PlatformManager.instance.IsPlatformValid())
		{
            PlatformManager.instance.Login(LgnChnID.GPGS, titleMain.platformGpgsLoginResultDel);
        }
    }

	void TouchFBLogin(){
    	Debug.Log("TouchFBLogin");
		if(!PlatformManager.instance.IsPlatformValid()){
	      	PlatformManager.instance.Login(LgnChnID.FB, titleMain.platformFBLoginResultDel);
		} 
    }

	void TouchGuestLogin(){
		Debug.Log("TouchGuestLogin");

		// Guest login asks for confirmation first; only a Yes answer reaches TitleManager.
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[65] , new PopupResultDelegate(guestPopResult)));
	} 


	void guestPopResult(PopResult _res, System.Object param)
	{
		if( _res == PopResult.Yes ) {

			titleMain.TouchGuestLoginButton();
		}
	}
	
	void TouchGameStart(){
		// 점검중
		if(URLData.ServerData.Status != 2 || GameData.Debug_ChannelIn) {
			
			// Starting on a server other than the saved one, when the saved index is positive,
			// triggers a channel change.
			if( URLData.LastPlayServer > 0 && URLData.LastPlayServer != URLData.ServerData.Index ) {
				Main.instance.set_ChannelChange();
			}
			
			URLData.LastPlayServer = URLData.ServerData.Index;
			URLData.WebServerURL = URLData.ServerData.WebUrl;	
			
			SocketData.ServerIp = URLData.ServerData.SocketIP;
			SocketData.ServerPort = URLData.ServerData.SocketPort;		
			
			// The panel stays hidden after this; Update or the join-check notice shows it again.
			m_gameLoginObj.SetActive(false);
			// JoinOnOff 0 needs a server login check first; any other value goes straight to
			// VersionCheck.
			if(URLData.ServerData.JoinOnOff == 0) {
				NetManager.instance.login(PlatformManager.instance.userID, ResultJoinChkLogin);	
			}else {
				titleMain.setState(TITLESTATE.VersionCheck);
			}
			
		}else {
			// message 3자리 이상이면 메세지 우선
			int messageLength = 0;
			// A null or empty message counts as length 0, so "" or "ab" shows the countdown text
			// while "abc" shows the server message.
			if(!string.IsNullOrEmpty(URLData.ServerData.Msg)) {
				messageLength = URLData.ServerData.Msg.Length;
			}

			PopUpManager.instance.addAlertPopDialog(messageLength < 3 ? get_ServerOpenStr() : URLData.ServerData.Msg);
		}
	
	}

	string get_ServerOpenStr(){
		// Fills the popup template with a countdown to the server EndTime.
		return string.Format(TextData.PopUpText[24], TimeManager.instance.getCountDownText(URLData.ServerData.EndTime));
	}


	void ResultJoinChkLogin(Dictionary<string, object> data) {
		int code = JsonDecode.toInt(JsonKey.ResultCode, data);
		// Code 0 proceeds; 105 shows a notice whose close reopens the login panel; 107 deletes the
		// GDPR consent key and shows a popup that quits the app whatever the answer; other codes
		// are only logged and the panel stays hidden.
		switch( code ) {
		case 0:
			titleMain.setState(TITLESTATE.VersionCheck);
			m_gameLoginObj.SetActive(false);
			break;
		case 105:
			PopupData popData = new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[70], new PopupResultDelegate(serverJoinPopResult));
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
			break;
		case 107:
			PlayerPrefs.DeleteKey(TextData.GDPR_AgreeKey);
			PopUpManager.instance.addPopDialog(PopUpUI.GDPR_LeavePop, new PopupData(string.Empty, removeUserPop ));
			break;
		default:
			Debug.LogError("ResultJoinChkLogin "+code+" Code Not Define!!");
			break;
		}
	}

	void removeUserPop(PopResult res, object o)
	{
		Application.Quit();
	}
	
	void serverJoinPopResult(PopResult _res, object o) {
		m_gameLoginObj.SetActive(true);
	}
	
	void TouchServerSelect(){
		// Exactly two servers open the two-slot picker; any other count opens the scrolling list.
		UIManager.instance.addUIMenu(((NetManager.instance.m_serverList.Count == 2)? UI_InfoType.SelectServer2 : UI_InfoType.SelectServer), null);
	}
}
