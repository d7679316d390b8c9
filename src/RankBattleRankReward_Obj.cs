/*
 * Fills one row of a ranking reward table with a rank label and three reward amounts, or with a
 * dotted placeholder row when there is no data. set_Data falls back to set_NullData on null data,
 * and _nliteType drives the highlight: below 1 shows it, 2 shows it in yellow and adds a label
 * above the rank text.
 */
using UnityEngine;

public class RankBattleRankReward_Obj : MonoBehaviour 
{
	public tk2dSprite		m_RankingIcon;
	public TextMesh			m_RankingText;
	public TextMesh			m_GoBell;
	public TextMesh 		m_Gold;
	public TextMesh 		m_ActPw;
	public GameObject[]		m_aPointIcon;

	public tk2dSlicedSprite	m_BackLite;
	
	public void set_Data(int _ranking, UserBattleTableData _data, int _nliteType )
	{
		if( null == _data ){
			set_NullData( _nliteType );
			return;
		}

		if( _ranking > 0 && _ranking <= 3 ) 
		{
			m_RankingIcon.SetSprite( TextData.getSpriteName(TextData.CommonIcon, ((int)TextData.eCommonIcon.No1 + (_ranking - 1) )) );
			m_RankingText.gameObject.SetActive( false );
		}
		else
		{
			m_RankingIcon.gameObject.SetActive( false );
			// For type 2 a label line and a blank line go above the formatted rank.
			string _str = (_nliteType == 2)? TextData.GlovalText[21] + "\n\n" : string.Empty;
			m_RankingText.text = _str + string.Format(TextData.GlovalText[20], _ranking);
		}
		
		m_GoBell.text = _data.GoBell.ToString();
		m_Gold.text = _data.Gold.ToString();
		m_ActPw.text = _data.ActPw.ToString();
		
		// The type 2 branch overrides this line, which would otherwise hide the highlight because
		// 2 is not below 1.
		m_BackLite.gameObject.SetActive( _nliteType < 1 ); 
		if( _nliteType == 2 ){
			m_BackLite.gameObject.SetActive( true ); 
			m_BackLite.color = Color.yellow;
		}
	}

	public void set_NullData( int _nliteType )
	{
		for( int i=0 ; i<m_aPointIcon.Length ; i++ )
			m_aPointIcon[i].SetActive( false );
		
		string _text = "....";
		m_RankingText.text = _text;
		m_GoBell.text = _text;
		m_Gold.text = _text;
		m_ActPw.text = _text;
		
		// With the point icons hidden, the four dotted texts are spread across fixed x positions
		// -210, -70, 70 and 210.
		m_RankingText.transform.localPosition = new Vector3(-210, 0, 0);
		m_GoBell.transform.localPosition = new Vector3(-70, 0, 0);
		m_Gold.transform.localPosition = new Vector3(70, 0, 0);
		m_ActPw.transform.localPosition = new Vector3(210, 0, 0);
		
		m_BackLite.gameObject.SetActive( _nliteType < 1 ); 
	}

}
