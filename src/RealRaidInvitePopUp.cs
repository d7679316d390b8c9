using UnityEngine;

/// <summary>
/// Invite by id: title image, text and an input; OK runs the caller's check (TextCheckDel) and
/// answers OK with the entered id once it passes; Out answers No.
/// </summary>
public class RealRaidInvitePopUp : PopupControl
{
	public tk2dSprite m_TitleImg;
	public TextLabel m_SubText;
	public tk2dUITextInput m_InputText;
	public tk2dUIItem m_Btn_OK;
	public tk2dUIItem m_Btn_Out;

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;
		m_Btn_Out.OnClick += TouchNoButton;
		if (!string.IsNullOrEmpty(m_pPopupData.title))
			m_TitleImg.SetSprite(m_pPopupData.title);
		m_SubText.text = m_pPopupData.subtext;
		BringIn();
	}

	// The device back closes it as its out button does.
	public override void TouchBackButton()
	{
		TouchNoButton();
	}

	public override void TouchOkButton()
	{
		if (m_pPopupData.TextCheckDel == null)
			OkResult(true);
		else
			m_pPopupData.TextCheckDel(m_InputText.Text, OkResult);
	}

	void OkResult(bool _check)
	{
		if (_check)
			sendPopResult(PopResult.OK, m_InputText.Text);
	}
}
