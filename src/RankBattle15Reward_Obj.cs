/*
 * Fills one row of a ranked reward table with a rank or rank-range label, an alternating
 * background highlight and up to three reward items with their counts.
 */
using UnityEngine;

public class RankBattle15Reward_Obj : MonoBehaviour 
{
	public tk2dSprite			m_RankingIcon;
	public TextMesh				m_RankingText;
	public TextMesh[]	 		m_ItemCount;
	public tk2dSprite[]			m_ItemIconType;

	public tk2dSlicedSprite		m_BackLite;
	
	public void set_Data(int _startRank, int _endRank, RankBattle15RewardTable _data, int _nliteType )
	{
		// A range shows text only; an _endRank of -1 means an open-ended range and is formatted
		// with the start rank alone.
		if( _startRank != _endRank )
		{
			m_RankingIcon.gameObject.SetActive(false);
			if( _endRank == -1 )
				m_RankingText.text = TextData.FormatText(TextData.StatInfoText[48], _startRank);
			else
				m_RankingText.text = TextData.FormatText(TextData.StatInfoText[18], _startRank, _endRank);
		}
		else
		{
			int nRank = _startRank;
			// Ranks 1 to 3 use consecutive icons counted from No1, so rank 2 uses No1 + 1; any
			// other single rank is shown as a number.
			if( nRank > 0 && nRank <= 3 ) 
			{
				m_RankingIcon.SetSprite( TextData.getSpriteName(TextData.CommonIcon, ((int)TextData.eCommonIcon.No1 + (nRank - 1) )) );
				m_RankingText.gameObject.SetActive( false );
			}
			else
			{
				m_RankingIcon.gameObject.SetActive( false );
				m_RankingText.text = nRank.ToString();
			}
		}
		
		// Even row indexes show the highlight, which gives alternating row backgrounds.
		m_BackLite.gameObject.SetActive( (_nliteType%2) == 0 ); 

		
		// Items past the third are ignored because there are three slots, and an icon type of 0
		// hides that slot's count.
		int nCount = (_data.getItemData.Count > 3)? 3 : _data.getItemData.Count;
		for( int i=0 ; i<nCount ; i++ ){
			if( _data.getItemData[i].itemIconType != 0 ){
				UIManager.set_UserPointIconType( m_ItemIconType[i], _data.getItemData[i].itemIconType, _data.getItemData[i].itemID );
				m_ItemCount[i].text = _data.getItemData[i].itemCount.ToString();
			}
			else{
				m_ItemCount[i].gameObject.SetActive(false);
			}
		}
		
	}
}
