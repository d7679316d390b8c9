/*
 * Fills one row of a three-round ranked battle history with round result icons, the point change,
 * the opponent's nickname and the time since the battle. The loop counts won rounds first, because
 * that count later decides whether the arrow points up or down.
 */
using UnityEngine;

public class RankBattle15History_Obj : MonoBehaviour 
{
	public tk2dSprite[] 	m_RoundResultIcon;
	public tk2dSprite 	 	m_ArrowIcon;
	public TextMesh 	 	m_Point;

	public TextMesh		 	m_PtnNickName;
	public TextMesh 		m_BattleTimeText;
	
	public void set_Battle15HisData(RankBattle15HisData _pData)
	{
		int nWinRoundCount = 0;
		for(int i=0; i<3; i++)
		{
			m_RoundResultIcon[i].SetSprite( TextData.getSpriteName(TextData.ImageText, 
			                                                       (_pData.m_bWinArr[i] == true ? 244 : 245)) );
			if( _pData.m_bWinArr[i] == true )
				nWinRoundCount++;
		}

		// A zero point change hides the number and shows a minus icon instead of an arrow; two or
		// more won rounds choose the up arrow.
		m_Point.gameObject.SetActive( _pData.addPoint != 0 );
		if( _pData.addPoint != 0 ) 
		{
			m_ArrowIcon.SetSprite( TextData.FormatText(TextData.CommonIcon, (nWinRoundCount >= 2) ? (int)TextData.eCommonIcon.ArrowUp : (int)TextData.eCommonIcon.ArrowDown ) );
			m_ArrowIcon.scale *= (nWinRoundCount >= 2) ? -1 : 1;
			m_Point.text = _pData.addPoint.ToString();
		}
		else
			m_ArrowIcon.SetSprite( "CommonIcon_Minus" );
        
		m_PtnNickName.text = _pData.ptnNickName;
		m_BattleTimeText.text = TimeManager.instance.getPassTimeText(_pData.battleTime);
	}
}
