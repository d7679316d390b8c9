/*
 * Downloads an image from the URL held in subtext and shows it as a sprite, with a connecting
 * indicator while waiting. On a download error the popup closes through the OK path. On success
 * the OK button appears and the texture is built into the sprite. While a tutorial plays, Escape
 * closes it through Update.
 */
using UnityEngine;
using System.Collections;

public class ImagePopup : PopupControl
{
    public tk2dUIItem btn_OK;
    public tk2dSpriteFromTexture texture;

	#region init

	private void Start()
	{
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
	
        btn_OK.OnClick += TouchOkButton;
        // OK stays hidden until the download succeeds.
        btn_OK.gameObject.SetActive(false);

		StartCoroutine(DownLoadImage());		
	}

    IEnumerator DownLoadImage()
    {
		WWW www = new WWW(m_pPopupData.subtext);
		UIManager.instance.showNetConnecting(true);
		yield return www;
		// The indicator is turned off before the branch, so both outcomes clear it.
		UIManager.instance.showNetConnecting(false);

		if (!string.IsNullOrEmpty (www.error))
		{
			TouchOkButton();
		}
		else
		{

			btn_OK.gameObject.SetActive(true);
			texture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, texture.transform);
			texture.transform.localPosition = new Vector3(0,0,-1);
		}
    }

	// The back key is answered by Update alone, so the device back doesn't close this popup too.
	public override void TouchBackButton()
	{
	}

	private void Update()
	{
		// Escape closes the popup only while a tutorial is playing.
		if(TutoManager.instance.IsPlay && Input.GetKeyDown(KeyCode.Escape)) TouchOkButton();		// 백키 버튼.
	}
	#endregion
}
