/*
 * Brief timed message that closes itself with an OK result after about two seconds. A tap on the
 * mask closes it sooner, unless the caller blocks that.
 */
using UnityEngine;
using System;

public class TimePopControl : PopupControl 
{
	private DateTime PopupTime;
	public TextLabel infoText;
	public tk2dUIItem m_Mask;

	public override void initPopUp(PopupData _popupData)
	{	
		base.initPopUp(_popupData);
		m_Mask.OnClick += OutEvent;
		this.transform.localPosition = new Vector3(0,0,-3950f);
		PopupTime = TimeManager.instance.Now;
		infoText.text = m_pPopupData.subtext;

		// popupObj and popupObj2 must both hold boxed bools: the first toggles the shared backdrop
		// and the second disables tap-to-close.
		bool isBack = (bool)_popupData.popupObj;
		PopUpManager.instance.m_backImg.gameObject.SetActive(isBack);

		bool notOut = (bool)_popupData.popupObj2;
		if(notOut)
		{
			m_Mask.enabled = false;
		}

		BringIn();
	}
	private void Update()
	{
		DateTime now = TimeManager.instance.Now;
		if((now - PopupTime).Seconds >= 2f)
		{
			sendPopResult(PopResult.OK,null);
		}
	}

	private void OutEvent()
	{
		sendPopResult(PopResult.OK,null);
	}
}
