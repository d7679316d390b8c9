/*
 * Fills one guild member ranking row with nickname, an optional unit icon, a rank shown as icon or
 * number, the entry count and the contribution value. The unit icon is created here and freed in
 * Release.
 */
using UnityEngine;

public class CaptureUserRankListItem : MonoBehaviour {
    public TextMesh m_ContributePerText;
	public TextMesh m_EnterCount;
	public tk2dTextMesh m_RankNumText;
	public tk2dSprite m_RankIcon;	
    public TextReSize m_NickName;
	public Transform m_UnitIconTr;
    public GameObject m_BackDeco;
	
	Unit_IconObj m_UnitIcon;
	GuildUserData m_GuildUserData;
	
	GuildUserData guildUserData
	{
		get{ return m_GuildUserData; }
	}


	/// <summary>
	/// Only an icon that set_ListItem actually created is released.
	/// </summary>
	public void Release()
	{
		if(m_UnitIcon != null){
            m_UnitIcon.Release();
		}
	}
	
	public void set_ListItem(int _index, GuildUserData _data, int _rank, int _perNum, int _enterCnt)
	{
		m_GuildUserData = _data;

		// 배경
        m_BackDeco.SetActive( _index%2 == 0);
		
		// 닉네임 
		m_NickName.text = guildUserData.userNick;
		
		// 유닛 아이콘 
		if(_data.guildUnitData.unitData.unitTableID > 0)
		{
			// An icon is made only when the unit table ID is positive. Its collider is turned off
			// so it does not catch touches.
			m_UnitIcon = UIManager.instance.MakeUnitIconObj( m_UnitIconTr, Vector3.zero );
            m_UnitIcon.collider.enabled = false;

            m_UnitIcon.set_UnitData(_data.guildUnitData.unitData);
            m_UnitIcon.hide_Level(true);
            m_UnitIcon.hide_Effect();	
		}	

        // Zero entries shows the minus text whatever the rank. Ranks up to 3 use CommonIcon
        // sprites 43 to 45 (rank 2 gives 44). Higher ranks show the number.
        if (_enterCnt == 0)
        {
            m_RankNumText.gameObject.SetActive(true);
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.text = TextData.Minus;
        }
        else if (_rank <= 3)
        {
            m_RankNumText.gameObject.SetActive(false);
            m_RankIcon.gameObject.SetActive(true);
            m_RankIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + _rank));
        }
        else
        {
            m_RankNumText.gameObject.SetActive(true);
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.text = _rank.ToString();
        }

		m_EnterCount.text = _enterCnt.ToString();
		m_ContributePerText.text = TextData.FormatText(TextData.StatInfoText[3], _perNum);	
	}
}
