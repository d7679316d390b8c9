/*
 * Fills one colosseum battle record row: win or loss icon, point change with an arrow, opponent
 * nickname, time since the battle and the opponent's server name.
 */
using UnityEngine;

public class ColosseumBattleHistory_Obj : MonoBehaviour
{
	public tk2dSprite resultIcon;
	public tk2dSprite resultArrow;
	public TextMesh resultPoint;
	public TextMesh ptnNickName;
    public TextReSize battleTimeText;
    public TextReSize serverName;

	public void setData( ColosseumBattleHistoryData _pData )
	{
		// ImageText sprite 244 is used for a win and 245 for a loss.
		resultIcon.SetSprite(TextData.getSpriteName(TextData.ImageText, _pData.isWin ? 244 : 245 ));
        // The point text is hidden when the change is zero.
        resultPoint.gameObject.SetActive(_pData.addPoint != 0);

        if ( _pData.addPoint != 0 )
        {
            resultArrow.SetSprite(TextData.FormatText(TextData.CommonIcon, _pData.isWin ? 22 : 21));
            // On a win the arrow's current scale is multiplied by -1, which mirrors the sprite.
            resultArrow.scale *= _pData.isWin ? -1f : 1f;

			resultPoint.text = _pData.addPoint.ToString();
        }
        else
        {
            // With no point change, the minus icon is shown in place of an arrow.
            resultArrow.SetSprite( "CommonIcon_Minus" );
		}

		ptnNickName.text = _pData.ptnNickName;
        battleTimeText.text = TimeManager.instance.getPassTimeText(_pData.battleTime);
        serverName.text = NetManager.instance.get_ServerName(_pData.ptnServerIdx);
    }   
    
}
