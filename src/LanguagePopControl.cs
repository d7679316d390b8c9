/*
 * Lets the player pick a language from a toggle group whose index matches SupportLanguage. Picking
 * the current language closes as No without a request. Any other pick is sent to the server, and
 * only the reply applies the language and closes the popup as Yes.
 */
using UnityEngine;

public class LanguagePopControl : PopupControl {

	public TextMesh m_TitleText;
	public TextMesh m_InfoText;

	public tk2dUIItem m_BtnOK;
	public tk2dUIItem m_BtnCancel;

	public TextMesh[] m_langaugeText;
	public tk2dUIToggleButtonGroup m_toggleGroub;

	#region init
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		m_BtnOK.OnClick += TouchYesButton;
		m_BtnCancel.OnClick += TouchNoButton;
		
		m_TitleText.text = _popupData.title;
		m_InfoText.text = _popupData.subtext;

		// The toggle index and Main.instance.language share one numbering, which the
		// SupportLanguage casts below depend on.
		m_toggleGroub.SelectedIndex = Main.instance.language;	

		for(int i = 0; i < m_langaugeText.Length; ++i)
		{
			// Label i shows LanguageText[2 + i].
			m_langaugeText[i].text = TextData.LanguageText[2 + i];
		}
	}

	public override void TouchYesButton()
	{
		if(m_toggleGroub.SelectedIndex == Main.instance.language)
		{
			base.TouchNoButton();
			return;
		}
		
		NetManager.instance.SendSetUserInfo((SupportLanguage)m_toggleGroub.SelectedIndex, resultSend);
	}
	
	private void resultSend(System.Collections.Generic.Dictionary<string,object> _pData)
	{
		Main.instance.setLanguage((SupportLanguage)m_toggleGroub.SelectedIndex);
		// The base is called because this class's TouchYesButton would send the request again.
		base.TouchYesButton();
	}
	#endregion
}
