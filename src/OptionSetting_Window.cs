/*
 * Settings window with two tabs: account (user id, login platform icon, logout, account binding,
 * support links, language, history, coupon, GDPR) and system options (music, sound effects, low
 * spec mode, notifications). BringIn attaches the handlers once, then shows the last used tab and
 * refreshes the account info each time. Music and effect changes take effect and are saved at
 * once. Low spec mode is only stored in m_aSystemOption[2] and is applied in OutEvent. Binding is
 * a chain of popups and callbacks: confirm, platform login, server binding, then result handling.
 */
using UnityEngine;

public class OptionSetting_Window : UIBase
{
	bool m_bOpMode;//false->acc mode, true->option mode

	//Acount--------
	public GameObject m_accPanel;

	public tk2dUIItem		m_accBtn;
	public tk2dSlicedSprite m_accBtnBack;
	public tk2dSprite		m_accBtnText;
	
	//Option----------
	public GameObject	m_opPanel;
	public tk2dUIItem	m_opBtn;
	public tk2dSlicedSprite	m_opBtnBack;
	public tk2dSprite		m_opBtnText;

	public tk2dUIItem m_OutBtn;

	//System option
	public TextMesh		m_systemOptionTitle;
	
	/// <summary>
	/// Indexed by SystemOption: 0 music, 1 sound effects, 2 low spec mode, 3 notifications.
	/// </summary>
	bool[]					m_aSystemOption;
	public tk2dUIItem[]		m_aSystemOptionBtn;
	public tk2dSlicedSprite[] m_aSystemOptionBtnImg;
	public tk2dSprite[]		m_aSystemOptionBtnText;
	public TextLabel[]		m_aSystemOptionText;

	public GameObject	m_EveryPlayObj;
	
	public tk2dUIItem m_NotiSetBtn;
	public TextMesh	  m_NotiSetText;
	
	//Account-------------
	public GameObject m_Window;

	public TextMesh			m_userIDText;
	public tk2dSprite		m_loginPlatfomIcon;
	public tk2dUIItem		m_LogOutBtn;
	public tk2dUIItem		m_mailBtn;
	public tk2dUIItem		m_bindingBtn;

	public tk2dUIItem		m_languageBtn;
	public tk2dUIItem		m_histroyBtn;
	public tk2dUIItem		m_CommunityBtn;

	public TextMesh			m_GameVerText;
	public tk2dUIItem		m_couponBtn;
	public tk2dUIItem 		m_GDPRBtn;

	//bing view
	public GameObject		m_pBindingView;
	public tk2dUIItem		m_bindingCloseBtn;
	public tk2dUIItem		m_gpgsLoginBtn;
	public tk2dUIItem		m_gameCenterLoginBtn;
	public tk2dUIItem		m_fbLoginBtn;
	
	public override void BringIn ()
	{
		base.BringIn ();

		if(!m_bInit)
		{
			m_bInit = true;
			m_systemOptionTitle.text = TextData.GlovalText[12];

			m_accBtn.OnClickUIItem += TouchMenuToggle;
			m_opBtn.OnClickUIItem += TouchMenuToggle;

			m_OutBtn.OnClick += OutEvent;

			

			// The options panel is switched on while its buttons and labels are filled and
			// switched off again afterwards. setOptionMenu below then sets the real visibility.
			m_opPanel.SetActive(true);
			set_SystemOptionBtn();
			m_NotiSetText.text =  TextData.GlovalText[26];
			m_opPanel.SetActive(false);


			for(int i=0; i<m_aSystemOptionBtn.Length; i++)
			{
				m_aSystemOptionBtn[i].OnClickUIItem += ButtonToggle;
			}

			m_NotiSetBtn.OnClick += NotiSetBtn;
			
			m_LogOutBtn.OnClick += TouchLogOut;

			m_couponBtn.OnClick += TouchCoupon;
			m_mailBtn.OnClick += TouchMail;
			
			m_bindingBtn.OnClick += TouchBinding;

			m_languageBtn.OnClick += TouchLanguage;
			m_histroyBtn.OnClick += TouchHistory;
			m_CommunityBtn.OnClick += TouchCommunity;

			m_gpgsLoginBtn.OnClick += TouchGpgsLogin;
			m_gameCenterLoginBtn.gameObject.SetActive(false);
			m_fbLoginBtn.OnClick += TouchFBLogin;

			m_bindingCloseBtn.OnClick += TouchBindingClose;

			int nMainVer = 4;
			int nProjectVer = 1;
			int nUpdateVer =  3;
			
			TextData.commonStringBuilder.Remove(0, TextData.commonStringBuilder.Length);
			TextData.commonStringBuilder.Append("Ver 1.");
			TextData.commonStringBuilder.Append(nMainVer);
			TextData.commonStringBuilder.Append(".");
			TextData.commonStringBuilder.Append(nProjectVer);
			TextData.commonStringBuilder.Append(".");
			TextData.commonStringBuilder.Append(nUpdateVer);
			TextData.commonStringBuilder.Append("a");
			m_GameVerText.text = TextData.commonStringBuilder.ToString();

			// The GDPR button is shown only when GameData.bEU_Country is set.
			m_GDPRBtn.gameObject.SetActive(GameData.bEU_Country);
			m_GDPRBtn.OnClick += TouchGDPRBtn;
		}
		
		// m_bOpMode starts false, so the first opening shows the account tab; later openings show
		// the tab that was last used.
		setOptionMenu(m_bOpMode);
		checkGuestUser();
	}



	/// <summary>
	/// The binding button is shown only in guest mode. The icon follows the login channel: SandBox
	/// and GPGS share one icon, and any unlisted channel keeps Guest_login.
	/// </summary>
	void checkGuestUser()
	{
		m_bindingBtn.gameObject.SetActive( PlatformManager.instance.isGuestMode );
		
		m_userIDText.text = "UserID:"+UserMain.instance.UserID;

        string platformIcon = "Guest_login";
        switch ((LgnChnID)PlatformManager.instance.LoginChID) {
        case LgnChnID.SandBox:
        case LgnChnID.GPGS:
            platformIcon = "Andriod_login";
            break;
        case LgnChnID.GameCenter:
            platformIcon = "ios_login";
            break;
        case LgnChnID.FB:
            platformIcon = "Facebook_login";
            break;
        }
        
		m_loginPlatfomIcon.SetSprite(platformIcon);
	}
	

	/// <summary>
	/// The selected tab's button is drawn white and the other is drawn in DisableColor; only the
	/// selected tab's panel is active.
	/// </summary>
	void setOptionMenu(bool _bOpMode)
	{
        m_bOpMode = _bOpMode;

        Color color = m_bOpMode ? DefineClass.DisableColor : Color.white;

        m_accBtnBack.color = color;
        m_accBtnText.color = color;

        color = m_bOpMode ? Color.white : DefineClass.DisableColor;

        m_opBtnBack.color = color;
        m_opBtnText.color = color;
        

        m_accPanel.SetActive(!_bOpMode);
        m_opPanel.SetActive(_bOpMode);
	}
	
	/// <summary>
	/// Only a tap on the tab that is not shown switches tabs; tapping the current tab does nothing.
	/// </summary>
	void TouchMenuToggle(tk2dUIItem _item)
	{
		if( m_bOpMode && m_accBtn == _item )
		{
			setOptionMenu(false);
		}
		else if( !m_bOpMode && m_opBtn == _item )
		{
			setOptionMenu(true);
		}
	}
	
	//system
	void set_SystemOptionBtn()
	{
		// Slot 3 follows the NCOff key: its presence means notifications are off.
		m_aSystemOption = new bool[4];
		m_aSystemOption[3] = !PlayerPrefs.HasKey("NCOff");
		for(int i=0; i<4; i++)
		{
			// The labels for slots 0 to 3 come from GlovalText 7 to 10.
			m_aSystemOptionText[i].text = TextData.GlovalText[7+i];
		}
		
		if( Main.instance.supportLanguage == SupportLanguage.ko )
		{
			m_EveryPlayObj.SetActive( false );
		}
		else
		{
			m_EveryPlayObj.SetActive( false );
		}
		
		m_aSystemOption[0] = SoundManager.instance.BgSoundOn;
		m_aSystemOption[1] = SoundManager.instance.EffSoundOn;
		
		m_aSystemOption[2] = Main.instance.isLowModeOption;
		
		
		for(int i=0; i<4; i++)
		{
			SystemOptionButtonSetting((SystemOption)i);
		}
	}
	
	
	void NotiSetBtn()
	{
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu( UI_InfoType.PushOptionWindow , null);
	}
	
	/// <summary>
	/// The tapped button is found by comparing it with each slot's button in turn.
	/// </summary>
	void ButtonToggle(tk2dUIItem _Btn)
	{
		if( _Btn == m_aSystemOptionBtn[0] )
		{
			m_aSystemOption[0] = !m_aSystemOption[0];
			SystemOptionButtonSetting(SystemOption.BgmSound);
			SoundManager.instance.BgmOn(m_aSystemOption[0]);
			// The saved value is read back from SoundManager after BgmOn, and stored as 1 or 0.
			PlayerPrefs.SetInt(TextData.BGSoundkey, SoundManager.instance.BgSoundOn ? 1 : 0 );
		}
		else if( _Btn == m_aSystemOptionBtn[1] )
		{
			m_aSystemOption[1] = !m_aSystemOption[1];
			SystemOptionButtonSetting(SystemOption.EffSound);
			SoundManager.instance.EffectOn(m_aSystemOption[1]);
			PlayerPrefs.SetInt(TextData.FXSoundKey, SoundManager.instance.EffSoundOn ? 1 : 0 );
		}
		else if( _Btn == m_aSystemOptionBtn[2] )
		{
			m_aSystemOption[2] = !m_aSystemOption[2];
			// Only the display changes here; OutEvent passes the value to setLowModeOption when
			// the window closes.
			SystemOptionButtonSetting(SystemOption.LowSpecMode);
		}
		else if( _Btn == m_aSystemOptionBtn[3] )
		{
			m_aSystemOption[3] = !m_aSystemOption[3];
			
			// The NCOff key is changed only when the language is Korean and the SDK level is 21 or
			// higher; otherwise an alert popup is shown.
			if(Main.instance.supportLanguage == SupportLanguage.ko && NativeBinding.GetSDKLevel() >= 21)
			{
				if(PlayerPrefs.HasKey("NCOff"))
					PlayerPrefs.DeleteKey("NCOff");
				else
					PlayerPrefs.SetInt("NCOff", 1);
				
				SystemOptionButtonSetting(SystemOption.SocialSDK);
			}
			else
			{
				PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[17]);
			}
		}
	}
	
	/// <summary>
	/// The SystemOption value is used as the index into the image, text and flag arrays, so it must
	/// match the slot order in m_aSystemOption.
	/// </summary>
	void SystemOptionButtonSetting(SystemOption _type)
	{
		m_aSystemOptionBtnImg[(int)_type].SetSprite( m_aSystemOption[(int)_type] ? TextData.CommonButton_02_off : TextData.CommonButton_Disable );
		m_aSystemOptionBtnText[(int)_type].SetSprite( m_aSystemOption[(int)_type] ? TextData.ButtonText_on : TextData.ButtonText_off );
	}
	
	/// <summary>
	/// Low spec mode is applied here, then the window is released and the UI underneath is brought
	/// in.
	/// </summary>
	void OutEvent()
	{
		Main.instance.setLowModeOption(m_aSystemOption[2]);
	    UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}
	
	
	/// <summary>
	/// Yes on the confirm popup calls the platform logout, and Main.set_LogOut runs only if that
	/// logout succeeds.
	/// </summary>
	public void TouchLogOut()
	{
		PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, 
			new PopupData( PopupType.Choise, string.Empty, TextData.PopUpText[45], logoutPopResult)
		);
	}

	void logoutPopResult(PopResult _res, object _param)
	{
		if(_res == PopResult.Yes)
		{
			PlatformManager.instance.Logout( platformLogoutResultDel );
		}
	}
	
	void platformLogoutResultDel(bool _result, string _msg)
	{
		if( _result ) {
			Main.instance.set_LogOut();
		}
	}
	
	
	/// <summary>
	/// Opens the coupon popup with an empty input box.
	/// </summary>
	void TouchCoupon()
	{
		// coupon pop 생성
		PopupData pdata = new PopupData(PopupType.Choise, TextData.PopUpText[57], TextData.PopUpText[58], TextData.PopUpText[59], null);
		pdata.InputBoxDefaultText = string.Empty;
		
		PopUpManager.instance.addPopDialog( PopUpUI.CouponPop, pdata);
	}
	
	/// <summary>
	/// Opens the support page for Korean when the language is Korean, and the English page for
	/// every other language.
	/// </summary>
	void TouchMail()
	{
		string url = null;
		switch( Main.instance.supportLanguage )
		{
		case SupportLanguage.ko:
			url = "https://support.example/hc/ko";
			break;
		default:
			url = "https://support.example/hc/en-us";
			break;
		}
		
		Application.OpenURL(url);
	}

	/// <summary>
	/// Korean players get the community page; every other language gets the social page.
	/// </summary>
	void TouchCommunity()
	{
		string url = "http://community.example/cafe";
		if( Main.instance.supportLanguage != SupportLanguage.ko )
		{
			url = "https://social.example/page";
		}
		
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Yes on the confirm popup shows the binding view with the platform login buttons.
	/// </summary>
	void TouchBinding()
	{
		PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, 
			new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[33], bindingPopResult)
		);
	}

	void TouchBindingClose()
	{
		m_pBindingView.SetActive( false );
	}

	void bindingPopResult(PopResult res, object pData)
	{
		if(res == PopResult.Yes)
		{
			m_pBindingView.SetActive( true );
		}
	}

	void TouchGpgsLogin()
	{
		// GPGS 로그인 요청
        PlatformManager.instance.Login(LgnChnID.GPGS, platformLoginResultDel);
	}

	void TouchFBLogin()
	{
		PlatformManager.instance.Login(LgnChnID.FB, platformLoginResultDel);
	}

	/// <summary>
	/// After a successful platform login, the server is asked to bind the account, and
	/// reciveBinding handles its reply.
	/// </summary>
	void platformLoginResultDel(bool _result, string _msg)
	{
		if(_result)
		{
			NetManager.instance.setBinding( reciveBinding );
		}
	}

	void reciveBinding(System.Collections.Generic.Dictionary<string, object> _pData)
	{
		m_pBindingView.SetActive(false);

		int netCode = 0;
		// A reply with no result code is treated as 0.
		if( _pData.ContainsKey( JsonKey.ResultCode ) ) {
			netCode = JsonDecode.toInt( JsonKey.ResultCode, _pData);
		}

		string showText = string.Empty;
		PopupResultDelegate delg = null;
		// Code 0 shows the success text and refreshes the guest state, which hides the binding
		// button once the account is no longer a guest. Code 104 shows text 47, and closing that
		// popup logs out. Any other code shows the message for result code 1 and then also logs
		// out.
		if( netCode == 0 || netCode == 104 ) {

			showText = TextData.PopUpText[ netCode == 0 ? 34 : 47 ];
			
			if( netCode == 0 ) {
				checkGuestUser();
			}
			else {
				delg = bindingErrPopResult;
			}
		}
		else {
			showText = NetManager.instance.ErrText.getResultCodeMsg(1);
			delg = bindingErrPopResult;
		}
		
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData( PopupType.Notice, string.Empty, showText, delg) );
	}

	void bindingErrPopResult(PopResult res, object pData)
	{
		PlatformManager.instance.Logout( platformLogoutResultDel );
	}
	
	
	void TouchLanguage()
	{
		PopupData pdata = new PopupData(PopupType.Choise, TextData.LanguageText[0], TextData.LanguageText[1], LaungePopResult);
		
		PopUpManager.instance.addPopDialog( PopUpUI.LanguagePop, pdata);
	}
	
	/// <summary>
	/// Yes shows a notice, and closing that notice restarts the game.
	/// </summary>
	void LaungePopResult(PopResult _res, object _o)
	{
		if(_res == PopResult.Yes)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData( PopupType.Notice, null, TextData.PopUpText[20], restartPopResult));
		}
	}
	
	/// <summary>
	/// The game restarts whatever result the notice returns.
	/// </summary>
	void restartPopResult(PopResult _res, object _o)
	{
		Main.instance.restartGame(true);
	}
	
	
	void TouchHistory()
	{
		UIManager.instance.addUIMenu( UI_InfoType.HistoryUI, null);
	}

	void TouchGDPRBtn() {
		PopUpManager.instance.addPopDialog(PopUpUI.GDPR_OptionPop, new PopupData(string.Empty) );
	}

}
