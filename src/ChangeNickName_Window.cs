/*
 * Runs the nickname change popup. Text typed on the device keyboard is copied into m_InputText
 * every frame. OK checks the name and its cost, then sends the request, and ResultChangeNick acts
 * on the server's result code.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeNickName_Window : UIBase
{
	public GameObject m_Window;
	public TextMesh m_InputText;
	public tk2dUIItem m_InputBtn;
	TouchScreenKeyboard m_Keyboard;
	public TextMesh m_MainText;
	public TextLabel m_SubText;
	
	public tk2dUIItem m_OKBtn;
	public tk2dUIItem m_CancelBtn;
	
	
	public override void BringIn ()
	{
		base.BringIn ();
		
		if(!m_bInit)
		{
			m_OKBtn.OnClick += check_ChangeNickName;
			m_CancelBtn.OnClick += OutEvent;
			// A tap on the box opens the device keyboard; Update shows what is typed in m_InputText.
			m_InputBtn.OnClick += () => m_Keyboard = TouchScreenKeyboard.Open(m_InputText.text, TouchScreenKeyboardType.Default);


			m_MainText.text = TextData.UserInfoText[8];

			// While the first-nickname-change tutorial flag is set, the sub text shows a red
			// notice; otherwise it shows the cost line formatted with 100.
			bool _test = TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_NICK_CHANGE);
			
			if(_test)
			{
				m_SubText.text = TextData.UI_Red2( TextData.FormatText(TextData.StatInfoText[22], TextData.PopUpText[116] ) );
			}
			else
			{
				m_SubText.text = TextData.FormatText(TextData.UserInfoText[9], 100);
			}

		}

		m_bInit = true;
		
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f, 0, null);
	}
	
	void Update()
	{
		// m_Keyboard stays null until the input box is tapped, so nothing is copied before then.
		if (m_Keyboard != null) m_InputText.text = m_Keyboard.text;
	}

	void check_ChangeNickName()
	{
		// Nothing is sent unless checkUserNickStr accepts the name. After that, the request goes
		// out only when the tutorial flag is set or checkPlayerPoint returns true for 100 GoBell.
		if(TextData.checkUserNickStr( m_InputText.text ))
		{
			bool _test = TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_NICK_CHANGE);
			
			if( _test || UserMain.instance.checkPlayerPoint( MoneyType.GoBell, 100 ) )
			{
				NetManager.instance.SendChangeNick(m_InputText.text, ResultChangeNick);
			}
		}
	}
	
	void ResultChangeNick( Dictionary<string, object> _pData )
	{
		int nResultCode = 0;

		JsonDecode.Decode(ref nResultCode, JsonKey.ResultCode, _pData);
		
		switch( nResultCode )
		{
		// On success the new name, the money value returned by the server and the title flag are
		// stored, and the player info is redrawn.
		case  0:
			UserMain.instance.playerNickName = m_InputText.text;
			UserMain.instance.updateSeverPoint( (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData) , JsonDecode.toLong(JsonKey.ItNum, _pData));
			JsonDecode.CheckDecode(ref UserMain.instance.m_TtlFlg, JsonKey.TtlFlg, _pData);

			UIManager.instance.updatePlayerInfo ( TopUIControl.UpdateUserInfo.All );
			
			// Stores the time seven days from now under ChgNickTime, written in TimeManager's time
			// format.
			PlayerPrefs.SetString("ChgNickTime" , TimeManager.instance.Now.AddDays(7).ToString(TimeManager.instance.m_sTimeParser) );
			// Closes the socket and sets the reconnect timer to 2.0.
			NetSockets.instance.NetClose();
			NetSockets.instance.RetryServerConnectTimer = 2.0f;
			
			OutEvent();
			break;
		// Code 114 does not close the popup; it saves a nick time of 6 and runs the nickname
		// change time check.
		case 114:
			TimeManager.instance.saveNickTime( 6 );
			TimeManager.instance.isNickChange();
			break;
		default:
			PopUpManager.instance.addNetResultCodePopUp( NetManager.instance.ErrText.getResultCodeMsg(nResultCode) );
			break;
		}
	}
	
	/// <summary>
	/// After this popup is released, the UI now on top is brought in again if it is inactive;
	/// otherwise only the menu control is refreshed.
	/// </summary>
	void OutEvent()
	{
		UIManager.instance.release_UI();
		
		if( !UIManager.instance.NowUiBase().gameObject.activeSelf )
		{
			UIManager.instance.BringIn_UI();
		}
		else 
		{
			UIManager.instance.refreshMenuControl();
		}
	}
}
