using UnityEngine;

/// <summary>
/// Confirms the guild boss target (popupObj: the boss index); Yes answers with it.
/// </summary>
public class BossRaidTargetSettingPop : PopupControl
{
	public TextLabel m_SubText;
	public tk2dUIItem m_Btn_Yes;
	public tk2dUIItem m_Btn_No;

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_Btn_Yes.OnClick += TouchYesButton;
		m_Btn_No.OnClick += TouchNoButton;
		m_SubText.text = m_pPopupData.subtext;
		BringIn();
	}

	public override void TouchYesButton()
	{
		sendPopResult(PopResult.Yes, m_pPopupData.popupObj);
	}
}
