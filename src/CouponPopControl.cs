/*
 * Asks for a coupon code typed on the device keyboard and sends it to the server. The popup closes
 * with an OK result only after the server replies.
 */
using UnityEngine;
using System.Collections.Generic;

public class CouponPopControl : PopupControl {
	
	public TextMesh m_TitleText;
	public TextMesh m_MainText;
	public TextMesh m_SubText;
	public TextLabel m_InputText;
	public tk2dUIItem m_InputBtn;
	TouchScreenKeyboard m_Keyboard;

	public TextLabel m_DefaultText;
	public tk2dUIItem m_BtnOK;
	public tk2dUIItem m_BtnCancel;


	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		m_BtnOK.OnClick += TouchOkButton;
		m_BtnCancel.OnClick += TouchNoButton;
		// A tap on the box opens the device keyboard; Update shows what is typed in m_InputText.
		m_InputBtn.OnClick += () => m_Keyboard = TouchScreenKeyboard.Open(m_InputText.text, TouchScreenKeyboardType.Default);
		
		m_TitleText.text = _popupData.title;
		m_MainText.text = _popupData.infotext;
		m_SubText.text = _popupData.subtext;
		
		if (_popupData.InputBoxDefaultText != string.Empty)
		{
			m_DefaultText.text = _popupData.InputBoxDefaultText;
		}
	}

	void Update()
	{
		// Mirrors the keyboard text into the label every frame once the keyboard has been opened.
		if (m_Keyboard != null) m_InputText.text = m_Keyboard.text;
	}

	public override void TouchOkButton()
	{
		// An empty code does nothing, and the popup stays open.
		if (string.IsNullOrEmpty(m_InputText.text))
		{
			return;
		}

		NetManager.instance.SendGetCouponReward(m_InputText.text, GetCouponRewardReceive);
	}

	void GetCouponRewardReceive(Dictionary<string, object> data)
	{
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[43]);
		// The entered code is passed back with the OK result.
		sendPopResult(PopResult.OK, m_InputText.text);
	}
}
