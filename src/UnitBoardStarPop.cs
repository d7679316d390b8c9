/*
 * Lets the player pick a star rating by tapping star buttons, with five stars as the default. OK
 * sends the rating for the current unit board table ID. After the server reply updates ItrNum, the
 * popup closes with a Yes result.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitBoardStarPop : PopupControl
{
	public TextMesh m_TitleText;
	public TextMesh m_SubText;
	public tk2dUIItem m_BtnOK;
	public tk2dUIItem m_BtnNo;

	public tk2dUIItem[] m_aStarBtn;
	public GameObject[] m_aStarIcon;

	int m_nStar;

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_BtnOK.OnClick += TouchOkButton;
		m_BtnNo.OnClick += TouchNoButton;

		m_TitleText.text = _popupData.title;
		m_SubText.text = _popupData.infotext;

		for(int i=0;i<m_aStarBtn.Length;i++)
		{
			m_aStarBtn[i].OnClickUIItem += TouchStar;
		}

		setStar(5);
	}

	private void TouchStar(tk2dUIItem _item)
	{
		for(int i=0;i<m_aStarBtn.Length;i++)
		{
			if(_item==m_aStarBtn[i])
			{
				// Star button i sets i+1 stars, so tapping the third button lights icons 0 to 2.
				setStar(i+1);
				break;
			}
		}
	}

	private void setStar(int _nStar)
	{
		for(int i=0;i<m_aStarIcon.Length;i++)
		{
			m_aStarIcon[i].SetActive(i<_nStar);
		}

		m_nStar = _nStar;	
	}

	/// <summary>
	/// OK does not close the popup directly; closing waits for the server reply.
	/// </summary>
	public override void TouchOkButton()
	{
		NetManager.instance.SendSetUnitStar(UnitBoardMain.instance.nTableID,m_nStar,new netReceiveDataDel(GetSetUnitStarReceive));
	}

	void GetSetUnitStarReceive(Dictionary<string,object> data)
	{
		SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);

		UnitBoardMain.instance.ItrNum = JsonDecode.toFloat(JsonKey.ItrInfo, data);

		TouchYesButton();
	}
}
