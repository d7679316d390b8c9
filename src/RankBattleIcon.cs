/*
 * Shows a rank number sprite, numbered startSpriteNum plus the rank, and hides it for negative
 * ranks.
 */
using UnityEngine;

public class RankBattleIcon : MonoBehaviour 
{
	public tk2dSprite m_numSprite ;
	public int startSpriteNum ;

	public void setRankMark(int _nNum)
	{
		if(m_numSprite != null)
		{
			m_numSprite.gameObject.SetActive(_nNum >= 0 ) ;
			if(_nNum >= 0)
			{
				m_numSprite.SetSprite(TextData.getSpriteName(TextData.RankBattle, startSpriteNum + _nNum)) ; 
			}
		}
	}

}
