/*
 * Shows a cross-promotion banner for the first entry in PlatformManager's cross list. The image
 * comes from a downloaded local file, and the yes button opens that app's market page. Every close
 * path calls ReleaseBanner after the base handler to clear the sprite and bring the main UI back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrossBannerPopUp : PopupControl {

	public tk2dSpriteFromTexture	m_backImg;
	public tk2dUIItem				m_openURLBtn;
	public tk2dUIItem				m_closeBtn;
	
	string m_sAppKey;
	string m_sAppMarketURL;

	// Use this for initialization
	void Start()
	{
		m_closeBtn.OnClick	+= TouchNoButton;
		m_openURLBtn.OnClick	+= TouchYesButton;
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		m_backImg.gameObject.SetActive(false);
		
		// Only the first dictionary entry is used, because the loop breaks after one pass.
		if(PlatformManager.instance.crossList.Count > 0)
		{
			// 지금은 리스트 첫번째꺼만 SetActive
			foreach (KeyValuePair<string, string> item in PlatformManager.instance.crossList)
			{
				m_sAppKey = item.Key;
				m_sAppMarketURL = string.Format("market://details?id={0}", m_sAppKey);

				// The local file name is the Base64 form of the entry's value, placed under the
				// CrossBanner folder.
				string strFileName = DefineClass.FileDownUrl + "/CrossBanner/" + UtilMain.getBase64String(item.Value);
		
				if(FileDownManager.instance.FileExist(strFileName))
				{
					StartCoroutine(loadCrossImg("file://" + strFileName));
				}
				else
				{
					Debug.LogError("FileNotFound:" + item.Value);
					// If no file exists the popup closes at once and no image is loaded.
					base.TouchNoButton();
				}

				break;
			}
		}
		else
		{
			base.TouchNoButton();
		}
	}
	
	IEnumerator loadCrossImg (string url)
	{
		WWW www = new WWW(url);
		yield return www;
		
		// A load error closes the popup; on success the texture becomes a centered sprite on
		// m_backImg.
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError( www.error );
			base.TouchNoButton();
		}
		else if(www.isDone)
		{
			m_backImg.gameObject.SetActive(true);

			tk2dSpriteCollectionSize spSizeInfo = tk2dSpriteCollectionSize.ForTk2dCamera();
			spSizeInfo.pixelsPerMeter	= 0.78f ;
			m_backImg.Create(spSizeInfo, www.texture, tk2dBaseSprite.Anchor.MiddleCenter, m_backImg.transform);
		}		
		
		www.Dispose ();
		www = null;
	}
	
	void ReleaseBanner()
	{
		m_backImg.Clear();
		// m_backImg is set to null, so ReleaseBanner can run only once.
		m_backImg = null;
		UIManager.instance.BringIn_UI();
	}
	
	public override void TouchBackButton()
	{
		base.TouchBackButton();
		ReleaseBanner();
	}

	protected override void TouchNoButton()
	{
		base.TouchNoButton();
		ReleaseBanner();
	}

	public override void TouchYesButton()
	{
		base.TouchYesButton();
		
		if(!string.IsNullOrEmpty(m_sAppMarketURL)) {
			Application.OpenURL(m_sAppMarketURL);
		}

		ReleaseBanner();
	}
}
