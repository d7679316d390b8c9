using UnityEngine;

/// <summary>
/// Holder of a capture stage: name fields and portrait slot; src sends no request for its data, so
/// it opens with them blank and OK closes it.
/// </summary>
public class CaptureUserInfoPopup : PopupControl
{
	public TextMesh m_GuildNameText;
	public TextMesh m_UserNameText;
	public Transform m_UserIconTr;
	public tk2dUIItem m_Btn_OK;

	User_IconObj m_UserIcon;

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_OK.OnClick += TouchOkButton;
		BringIn();
	}

	public override void Release()
	{
		if (m_UserIcon != null)
			m_UserIcon.Release_Asset();
		base.Release();
	}
}
