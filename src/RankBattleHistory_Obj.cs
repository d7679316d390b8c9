/*
 * Fills one row of a single-battle ranked history with a win or loss icon, the point change with
 * an arrow chosen by the win flag, the opponent's nickname and the time since the battle.
 */
using UnityEngine;

public class RankBattleHistory_Obj : MonoBehaviour 
{
	public tk2dSprite 	resultIcon;
	public tk2dSprite 	resultArrow;
	public TextMesh 	resultPoint;

	public TextMesh		ptnNickName;
	public TextMesh 	battleTimeText;
	
	public void setData(RankHisData _pData)
	{
		resultIcon.SetSprite( TextData.getSpriteName(TextData.ImageText, 
		                                             (_pData.isWin == true ? 244 : 245)) );

		// When no points changed, the number is hidden and the arrow slot shows a minus icon.
		resultPoint.gameObject.SetActive( _pData.addPoint != 0 );
		if( _pData.addPoint != 0 ) 
		{
			resultArrow.SetSprite( TextData.FormatText(TextData.CommonIcon, 
			                                           (_pData.isWin == true ? (int)TextData.eCommonIcon.ArrowUp : (int)TextData.eCommonIcon.ArrowDown )) );
			resultArrow.scale *= (_pData.isWin == true) ? -1 : 1;
			resultPoint.text = _pData.addPoint.ToString();
		}
		else
			resultArrow.SetSprite( "CommonIcon_Minus" );
        
		ptnNickName.text = _pData.ptnNickName;
		battleTimeText.text = TimeManager.instance.getPassTimeText(_pData.battleTime);
	}
}
