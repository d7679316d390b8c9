/*
 * Fills the grow pass header with its fixed info text and the given diamond and VIP point amounts.
 */
using UnityEngine;

public class GrowEventTopObj : MonoBehaviour 
{
	public TextLabel	m_InfoText;
	public TextMesh		m_GetDiaNum;
	public TextMesh		m_GetVipPointNum;
	
	public void set_Data ( MoneyType _type, int _getDia, int _getVipPoint )
	{
		m_InfoText.text = TextData.EventUIText[13];
		
		m_GetDiaNum.text = _getDia.ToString();
		m_GetVipPointNum.text = _getVipPoint.ToString();
	}
}
