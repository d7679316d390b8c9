/*
 * Shows a guild battle kill count with an icon, green for attack and red for defence. The icon,
 * the text position and whether the text shows depend on the side, the count and the all-kill
 * flag.
 */
using UnityEngine;

public class GuildBattleCountObj : MonoBehaviour {

    public tk2dTextMesh m_CountText;
    public tk2dSprite m_IconSp;
	
	private Color AttackColor = new Color(0.0f,0.7f,0.0f);
	private Color DefenceColor = new Color(0.78f,0.0f,0.0f);
	
	/// <summary>
	/// Entries 0 and 1 are attack positions and 2 and 3 defence positions; the second of each pair
	/// is used for an all-kill.
	/// </summary>
	Vector3[] TextPos = new Vector3[]{new Vector3(-5,-14,0),new Vector3(-4,-23,0),new Vector3(-4,-15,0),new Vector3(-4,-25,0)};

	public void set_Count(bool _bAttack, int _count, bool _bAllKill)
	{
		m_CountText.color = _bAttack ? AttackColor : DefenceColor;
		
		if(_bAttack)
		{
			m_IconSp.SetSprite(TextData.FormatText(TextData.ImageText,_bAllKill ? 110 : 111));
			
			m_CountText.text = _count.ToString();
			m_CountText.transform.localPosition = TextPos[_bAllKill ? 1 : 0];
		}
		else
		{
			int attackImage = 112;
			
			// Zero kills takes precedence over the all-kill image, and the count text is hidden
			// further down.
			if(_count == 0)
			{
				attackImage = 113;
			}
			else
			if(_bAllKill)
			{
				attackImage = 271;
			}
			
			m_IconSp.SetSprite(TextData.FormatText(TextData.ImageText,attackImage));
			
			m_CountText.text = _count.ToString();		
			m_CountText.transform.localPosition = TextPos[_bAllKill ? 3 : 2];
			
			m_CountText.gameObject.SetActive(_count != 0);
		}
	}
}
