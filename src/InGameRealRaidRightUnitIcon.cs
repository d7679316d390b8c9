/*
 * Extends the unit icon with nickname, rank and damage-percentage labels. set_Init shows 0
 * percent, and set_DamageRank refreshes both numbers.
 */
using UnityEngine;

public class InGameRealRaidRightUnitIcon : InGameLeftUnitIconObj
{
	public	TextMesh		m_NickName;
	
	public tk2dTextMesh 	m_RankNum;
	public tk2dTextMesh 	m_DmgPer;
	
	public void set_Init(string _nickName, int _tempRank)
	{
		m_NickName.text = _nickName;
		m_RankNum.text = _tempRank.ToString();
		m_DmgPer.text = TextData.FormatText(TextData.StatInfoText[3], 0);
	}
	
	public void set_DamageRank( int _dmgPer, int _rank)
	{
		m_RankNum.text = _rank.ToString();
		m_DmgPer.text = TextData.FormatText(TextData.StatInfoText[3], _dmgPer);	
	}
}
