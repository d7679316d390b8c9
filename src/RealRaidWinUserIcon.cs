/*
 * Shows one player on a raid result screen with nickname, rank sprite, total damage, unit icon and
 * room-master mark, coloring the own name yellow. set_Rank can later change the rank and its
 * sprite alone.
 */
using UnityEngine;

public class RealRaidWinUserIcon : MonoBehaviour 
{
	public Transform	m_UnitIconTr;
	public tk2dSprite	m_RankSp;
	public TextMesh		m_NickNameText;
	public TextMesh		m_TotalDmgText;
	public GameObject	m_RoomMasterIcon;

	private RaidUserData m_RaidUserData;
	private Unit_IconObj m_UnitIconObj;
	private int m_nRankNum;

	public int rankNum {
		get { return m_nRankNum; }
	}
	
	public RaidUserData raidUserData {
		get { return m_RaidUserData; }
	}
	
	public void set_ListItem(RaidUserData _raidUserData, int _rankNum, bool _bRoomMaser, bool _bMe)
	{
		m_RaidUserData = _raidUserData;
		m_nRankNum = _rankNum;
		
		m_NickNameText.text = raidUserData.NickName;
		// Rank sprites sit at a fixed offset: rank 1 uses sprite 16, rank 2 uses 17.
		int rankTextSpriteIndex = 15 + rankNum;
		
		m_RankSp.SetSprite( TextData.FormatText( TextData.NetDungeon, rankTextSpriteIndex) );
		
		m_TotalDmgText.text = raidUserData.ResultDmg.ToString();
		
		m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
		m_UnitIconObj.set_UnitData(raidUserData.unit);

		// Only the own entry gets a color here; other entries keep their current color.
		if( _bMe ){
			m_NickNameText.color = Color.yellow;
		}

		m_RoomMasterIcon.SetActive( _bRoomMaser );
	}

	public void set_Rank( int _rnk )
	{
		m_nRankNum = _rnk;
		int rankTextSpriteIndex = 15 + rankNum;

		m_RankSp.SetSprite( TextData.FormatText( TextData.NetDungeon, rankTextSpriteIndex ) );
	}

	/// <summary>
	/// Frees the unit icon made in set_ListItem.
	/// </summary>
	public void Release()
	{
		if( m_UnitIconObj != null ) m_UnitIconObj.Release();
	}

}
