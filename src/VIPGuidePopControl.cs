/*
 * Popup that shows its PopupData subtext, with a button that queues the VIP benefit guide popup
 * and then closes this one the same way as the exit button.
 */
using UnityEngine;

public class VIPGuidePopControl : PopupControl 
{

	#region Variable
	public TextLabel m_MainText;
	public tk2dUIItem m_VIPGuideBtn;
	public tk2dUIItem m_ExitBtn;
	#endregion

	#region Initiailize
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		m_VIPGuideBtn.OnClick += VIPGuide;
		m_ExitBtn.OnClick += TouchNoButton;
		
		m_MainText.text = _popupData.subtext;
		
		BringIn();
	}
	#endregion

	void VIPGuide()
	{
		PopUpManager.instance.addPopDialog( PopUpUI.VIPBenefitGuide2 );
		TouchNoButton();
	}
}
