/*
 * Standard notice or choice popup. Notice shows only OK, Choise shows Yes and No, and any other
 * type shows none. Optional image names swap the sprite under each button's first child. The Yes
 * and OK objects are registered with the tutorial manager. Yes plays a button sound and returns
 * popupObj as its result.
 */
using UnityEngine;

public class NormalPopControl : PopupControl
{
	public tk2dUIItem btn_OK;
	public tk2dUIItem btn_Yes;
	public tk2dUIItem btn_No;
	public TextLabel mainText;

	private tk2dSprite BtnTextSprite;

	#region init

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		btn_OK.OnClick += TouchOkButton;
		btn_Yes.OnClick += TouchYesButton;
		btn_No.OnClick += TouchNoButton;

		btn_OK.gameObject.SetActive(m_pPopupData.type == PopupType.Notice);
		btn_Yes.gameObject.SetActive(m_pPopupData.type == PopupType.Choise);
		btn_No.gameObject.SetActive(m_pPopupData.type == PopupType.Choise);

		if (_popupData.OkImgName != string.Empty && btn_OK.transform.childCount > 0)
		{
			// The sprite is looked for under the button's first child, not on the button itself.
			BtnTextSprite = btn_OK.transform.GetChild(0).GetComponentInChildren<tk2dSprite>();

			if (BtnTextSprite != null)
			{
				BtnTextSprite.SetSprite(_popupData.OkImgName);
			}
		}

		if (_popupData.YesImgName != string.Empty && btn_OK.transform.childCount > 0)
		{
			BtnTextSprite = btn_Yes.transform.GetChild(0).GetComponentInChildren<tk2dSprite>();
			
			if (BtnTextSprite != null)
			{
				BtnTextSprite.SetSprite(_popupData.YesImgName);
			}
		}

		if (_popupData.NoImgName != string.Empty && btn_OK.transform.childCount > 0)
		{
			BtnTextSprite = btn_No.transform.GetChild(0).GetComponentInChildren<tk2dSprite>();
			
			if (BtnTextSprite != null)
			{
				BtnTextSprite.SetSprite(_popupData.NoImgName);
			}
		}

		mainText.text = m_pPopupData.subtext;
		mainText.maxWidth = 560;
		
		// Registers the Yes and OK objects with the tutorial manager under ids 14 and 15.
		TutoManager.instance.BtnAdd(14, btn_Yes.gameObject);				// 가이드나비게이션.
		TutoManager.instance.BtnAdd(15, btn_OK.gameObject);
		
		BringIn();
	}
	
	#endregion

	public override void TouchYesButton()
	{
		SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
		// The Yes result carries the popupObj given at init.
		sendPopResult(PopResult.Yes, m_pPopupData.popupObj);
	}
}
