/*
 * Input popup: OK checks the typed text through TextCheckDel, when one is set, and sends an OK
 * result with the text only if the check passes. Both the out button and the device back send OK
 * with null and restart the game.
 */
using UnityEngine;

public class MemberJoinPopControl : PopupControl
{
	public TextMesh m_MainText;
	public TextMesh m_SubText;
	public tk2dUITextInput m_InputText;
	public tk2dUIItem m_Btn_OK;
	public tk2dUIItem m_Btn_Out;
	

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		m_Btn_OK.OnClick += TouchOkButton;
		m_Btn_Out.OnClick += OutBtnUI;
		
		m_MainText.text = _popupData.infotext;
		m_SubText.text = _popupData.subtext;

		// The placeholder is replaced only when a default text is given.
		if(_popupData.InputBoxDefaultText != string.Empty)
		{
			m_InputText.emptyDisplayLabel.text = _popupData.InputBoxDefaultText;
		}
	}

	public override void TouchBackButton ()
	{
		OutBtnUI();
	}


	#region btn event

	private void OutBtnUI()
	{
		sendPopResult(PopResult.OK, null);
		// The result is sent before the game restarts.
		Main.instance.restartGame(false);
	}
	#endregion

	public override void TouchOkButton()
	{
		if (m_pPopupData.TextCheckDel == null)
		{
			OkResult(true);
		}
		else
		{
			m_pPopupData.TextCheckDel(m_InputText.Text, OkResult);
		}
	}

	private void OkResult(bool _check)
	{
		// A failed check sends nothing and leaves the popup open.
		if (_check)
		{
			sendPopResult(PopResult.OK, m_InputText.Text);
		}
		
	}
}
