/*
 * Shows a text popup whose buttons depend on the popup type: Notice shows only OK, Choise shows
 * Yes and No, and any other type shows none. Optional image names swap the sprite under each
 * button's first child. The title object is turned on only when a title is given. The body text
 * comes from subtext. The popup then animates in through BringIn.
 */
using UnityEngine;

public class ElbaTextPopControl : PopupControl
{
	public tk2dUIItem btn_OK;
	public tk2dUIItem btn_Yes;
	public tk2dUIItem btn_No;
	public TextLabel mainText;
	public TextMesh titleText;
    public GameObject titleObj;
	public tk2dSlicedSprite backImgSliceSp;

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

		// This method only turns titleObj on; an empty or null title leaves it as the scene set
		// it.
		if(!string.IsNullOrEmpty(_popupData.title))
		{
			titleText.text	= _popupData.title;
            titleObj.SetActive(true);
		}

		mainText.text		= m_pPopupData.subtext;
        // The wrap width is fixed at 560 for every message.
        mainText.maxWidth = 560;
		
		BringIn();
	}

	#endregion

}
