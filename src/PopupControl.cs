using UnityEngine;

/// <summary>
/// Base of every popup. PopUpManager makes it, sets popupID and calls initPopUp; the popup answers
/// once through sendPopResult, which closes it and hands the result to the caller's delegate, or
/// closes itself by Release, with no answer.
/// </summary>
public class PopupControl : MonoBehaviour
{
	public PopUpUI		popupID = PopUpUI.None;

	protected PopupData	m_pPopupData;
	protected bool		m_bInit;
	bool				m_bSent;

	public PopupData popupData { get { return m_pPopupData; } }

	public virtual void initPopUp(PopupData _popupData)
	{
		m_pPopupData = (_popupData != null) ? _popupData : new PopupData();
	}

	public virtual void BringIn()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	public virtual void Dismiss()
	{
		gameObject.SetActive(false);
	}

	public virtual void Release()
	{
		PopUpManager.instance.removePopUp(this);
		Destroy(gameObject);
	}

	public virtual void TouchOkButton()
	{
		sendPopResult(PopResult.OK, null);
	}

	public virtual void TouchYesButton()
	{
		sendPopResult(PopResult.Yes, null);
	}

	protected virtual void TouchNoButton()
	{
		sendPopResult(PopResult.No, null);
	}

	/// <summary>
	/// Device back: a choice answers No, anything else OK.
	/// </summary>
	public virtual void TouchBackButton()
	{
		if (m_pPopupData != null && m_pPopupData.type == PopupType.Choise)
			TouchNoButton();
		else
			TouchOkButton();
	}

	protected void sendPopResult(PopResult _result, object _param = null)
	{
		if (m_bSent)
			return;
		m_bSent = true;
		PopUpManager.instance.popResult(this, _result, _param);
	}
}
