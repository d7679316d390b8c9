/*
 * Fills one row of the town attack and defence log from a TownDefenceData. The row shows the other
 * user's icon, name and level, a monster FP value, an attack or defence icon, how long ago it
 * happened, and a loss value for each town. Loss values are coloured by whether every fight was
 * won. A row whose losses total zero shows a single result image instead of the loss list. Release
 * frees the user icon asset.
 */
using UnityEngine;
using System;

public class TownDefenceListItem : MonoBehaviour {
	public TextMesh m_UserNameText;
	public TextMesh m_UserLevelText;
	
	public TextLabel m_AttackTimeText;
	
	public tk2dSprite[] m_TownItemIconSpArr;
	public TextMesh[] m_ItemLostCountTextArr;
	public Transform[] m_TownLostItemTr;
	TownDefenceData m_TownDefenceData;

	public Transform m_UserIconTr;
	User_IconObj m_UserIcon;
	
	public tk2dSprite AtkDefIconImg;
	public TextMesh MonFpText;
	
	public GameObject GetReceiveLstParent;
	public tk2dSprite PerWinLoseImg;
	
	TownDefenceData townDefenceData {
		get { return m_TownDefenceData; }
	}
	
	public void set_TownDefenceItem(TownDefenceData _data)
	{
		m_TownDefenceData = _data;
		
		MonFpText.text = _data.PdMonFP.ToString(); 
		AtkDefIconImg.SetSprite(TextData.FormatText(TextData.ImageText,_data.AtkFlag == KindAtkDef.Atk?108:109));
		
		m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
		m_UserIcon.set_UserIcon(_data.userRepMonIndex, _data.userOutLineNum);
		m_UserIcon.transform.localScale = DefineClass.g0_8Vectro;
		
		m_UserNameText.text = townDefenceData.userNickName;
		m_UserLevelText.text = townDefenceData.teamLevel.ToString();
		
		// Measured from TimeManager.Now and truncated to whole units. Under an hour shows minutes
		// (45 min gives 45), under a day shows hours, and otherwise shows days (26.5 h gives 1).
		TimeSpan elapsedTime = TimeManager.instance.Now - townDefenceData.attackTime;

		string strHelp;
		if(_data.AtkFlag == KindAtkDef.Atk)
			strHelp = TextData.TownText[26];
		else
			strHelp = TextData.TownText[7];
		
		if(elapsedTime.TotalHours >= 1)
		{
			if(elapsedTime.TotalDays >= 1)
			{
				m_AttackTimeText.text = string.Format(strHelp, string.Format(TextData.TownText[6], (int)elapsedTime.TotalDays));
			}
			else
			{
				m_AttackTimeText.text = string.Format(strHelp, string.Format(TextData.TownText[5], (int)elapsedTime.TotalHours));
			}
		}
		else
		{
			m_AttackTimeText.text = string.Format(strHelp, string.Format(TextData.TownText[4], (int)elapsedTime.TotalMinutes));
		}
		
		// Applied to every loss count in the row: green only when bAllWin is true, red otherwise.
		Color SetColor = townDefenceData.bAllWin == true ? Color.green : Color.red;
		
		int nTotalLostValue = 0;
		// m_TownLostItemTr, m_TownItemIconSpArr, m_ItemLostCountTextArr and lostValueArr must each
		// be at least as long as townTypeArr. A Mercenary slot hides its item, yet its value is
		// still written and added to the total.
		for(int i=0; i<townDefenceData.townTypeArr.Length; ++i)
		{
			switch(townDefenceData.townTypeArr[i])
			{
			case TownType.Mercenary:
				m_TownLostItemTr[i].gameObject.SetActive(false);
				break;
			case TownType.GoldMine:
				m_TownItemIconSpArr[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon,12));
				m_TownItemIconSpArr[i].scale = DefineClass.g0_7Vector;
				break;
			case TownType.ExpMine:
				m_TownItemIconSpArr[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon,83));
				m_TownItemIconSpArr[i].scale = DefineClass.g0_8Vectro;
				break;
			case TownType.EquipEnchantMine:
				m_TownItemIconSpArr[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon, 87));
				m_TownItemIconSpArr[i].scale = DefineClass.g0_8Vectro;
				break;
			default:
				break;
			}

			m_ItemLostCountTextArr[i].text = townDefenceData.lostValueArr[i].ToString();
			nTotalLostValue += townDefenceData.lostValueArr[i];


			m_ItemLostCountTextArr[i].color = SetColor;
		}
		
		// Losses of [0, 0, 0] total 0, so the list is hidden and the result image is shown, picked
		// by the attack flag. Any nonzero loss shows the list instead.
		GetReceiveLstParent.SetActive(nTotalLostValue != 0);
		PerWinLoseImg.gameObject.SetActive(nTotalLostValue == 0);
		if(nTotalLostValue == 0)
		{
			PerWinLoseImg.SetSprite(_data.AtkFlag == KindAtkDef.Atk ? "ImageText_275":"ImageText_113");
		}
	}
	
	public void Release()
	{	
		// Calling this before set_TownDefenceItem does nothing, because no icon exists yet.
		if (m_UserIcon != null)
		{
			m_UserIcon.Release_Asset();
		}
	}
}
