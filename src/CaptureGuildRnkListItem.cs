/*
 * Fills one guild ranking row with rank, name and clear count, and manages an alternating
 * background stripe.
 */
using UnityEngine;

public class CaptureGuildRnkListItem : MonoBehaviour {

    public TextMesh m_RankText;
    public TextMesh m_GuildNameText;
    public TextMesh m_EnterCountText;
    public tk2dSlicedSprite m_BackImg;

	int m_nGuildIndex;
	
	public void set_Data(int _guildIndex, int _rankNum, int _clearCnt, string _name, int _index)
	{
		m_nGuildIndex = _guildIndex;
        // Rank 0 is shown as the minus text instead of a number.
        m_RankText.text = (_rankNum == 0) ? TextData.Minus : _rankNum.ToString();
		m_EnterCountText.text = _clearCnt.ToString();
		m_GuildNameText.text = _name;	

        // Only even-indexed rows show the background; set_BackColor forces it visible with a given
        // color.
        m_BackImg.gameObject.SetActive(_index % 2 == 0);	
	}

    public void set_BackColor(Color _color)
    {
        m_BackImg.gameObject.SetActive(true);
        m_BackImg.color = _color;
    }
}
