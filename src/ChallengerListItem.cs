/*
 * One row of the challenger ranking list. SetData fills in the rank, server, nickname, guild and
 * league score, and redraws only when a different data object is passed. The detail button fetches
 * that player's party data and stores it as the manager's RankUiUserData. It then opens the
 * ChallengerEnemyInfo panel, which reads that data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengerListItem : MonoBehaviour {
	
	public int ListIndex;
	
	private ChallengerData m_pData;

	public tk2dTextMesh m_Ranking;
	public tk2dSprite m_RankingIcon;
	public tk2dTextMesh m_ChangeRank;

	private int m_nThumbnailIDX;
	public Transform m_UserPicTrans;
	public TextReSize TxtNickname;
	public TextMesh TxtGuildName;
	public TextReSize TxtLeagueScore;
	public TextReSize TxtServerName;

	public tk2dUIItem BtnDetail;
	public TextReSize TxtBtnDetail;

	private User_IconObj m_pUserIcon;

	private RankingTabType m_MainTabType;
	private RankingSmallTabType m_SubTabType;
	
	/// <summary>
	/// Sets the click handler on every call, keeping a single subscription across repeated SetData calls.
	/// </summary>
	public void SetData( ChallengerData _pData )
	{
		BtnDetail.OnClick -= OnClick_DetailInfo;
		BtnDetail.OnClick += OnClick_DetailInfo;
		TxtBtnDetail.text = TextData.GuildLvText[14];

		// Passing the same object again skips all redrawing, and passing null leaves the shown
		// values as they are.
		if( m_pData != _pData )
		{
			m_pData = _pData;

			if( null != m_pData )
			{
				// Ranks 1 to 3 show a CommonIcon sprite at index 42 plus the rank, e.g. rank 2
				// uses 44. Other ranks show text: rank 0 appears as the Minus text, and ranks of
				// 10000 or more are shrunk to 0.7 scale.
				bool isTopRank = ( 1 <= m_pData.leagueRank && 3 >= m_pData.leagueRank );
				TxtServerName.text = NetManager.instance.get_ServerName( m_pData.serverIdx );

				m_Ranking.gameObject.SetActive( !isTopRank );
				m_RankingIcon.gameObject.SetActive( isTopRank );
				
				if( isTopRank )
				{
					m_RankingIcon.SetSprite( TextData.getSpriteName( TextData.CommonIcon, ( 42 + m_pData.leagueRank ) ) );
				}
				else
				{
					m_Ranking.text = ( 0 == m_pData.leagueRank ) ? TextData.Minus : m_pData.leagueRank.ToString();
					m_Ranking.scale = ( m_pData.leagueRank < 10000 ) ? Vector3.one : Vector3.one * 0.7f;
				}


				if( m_nThumbnailIDX != m_pData.repMonIdx )	// 썸네일 이미지 인덱스가 다를 때만 새로이 생성해준다.
				{
					if( null == m_pUserIcon )
					{
						m_pUserIcon = UIManager.instance.MakeUserIconObj( m_UserPicTrans, Vector3.zero );
					}
					else
					{
						// A reused icon drops its old asset before the new one is set.
						m_pUserIcon.Release_Asset();		
					}

					m_pUserIcon.set_UserIcon( m_pData.repMonIdx, m_pData.userBorderIdx );

					m_nThumbnailIDX = m_pData.repMonIdx;
				}

				TxtNickname.text = m_pData.userNickname;
				
				bool isGuildNameDisplay = ( false == string.IsNullOrEmpty( m_pData.guildName ) );
				TxtGuildName.gameObject.SetActive( isGuildNameDisplay );
				if( isGuildNameDisplay )
				{
					TxtGuildName.text = string.Format( TextData.StatInfoText[22], m_pData.guildName );
				}

				TxtLeagueScore.text = string.Format( TextData.StatInfoText[8], TextData.CounterAttackUIText[14], m_pData.leagueScore );
			}			
		}
	}

	private void OnClick_DetailInfo()
	{
		NetManager.instance.GetPartyBloodInfo( m_pData.userId, m_pData.serverIdx, 4, recivePartyData );
	}

	private void recivePartyData( Dictionary< string, object > _pData )
	{
		// RankUiUserData must be set before addUIMenu, because ChallengerEnemyInfo reads it when
		// it opens.
		ColosseumOfBloodManager.instance.RankUiUserData = new ChallengerData( m_pData );
		ColosseumOfBloodManager.instance.RankUiUserData.setUnitData( _pData );

		UIManager.instance.addUIMenu( UI_InfoType.ChallengerEnemyInfo, null );
	}

	public void Release()
	{
		if( null != m_pUserIcon )
		{
			m_pUserIcon.Release_Asset();
		}

		m_pUserIcon = null;
	}
}
