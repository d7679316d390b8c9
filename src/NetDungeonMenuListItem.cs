/*
 * Turns one network-dungeon menu entry on or off. It swaps the status sprite, tints the deco and
 * back sprites white or gray, and enables the button to match.
 */
using UnityEngine;

public class NetDungeonMenuListItem : MonoBehaviour 
{
	public TextLabel 	m_InfoText;
	public tk2dSprite	m_OnOffSp;
	public TextMesh		m_TimeText;
	public tk2dUIItem	m_Btn;
	public tk2dSprite	m_TopDecoSp;
	public tk2dSprite	m_BottomDecoSp;
	public tk2dSlicedSprite m_BackImgSp;


	// check var
	private Color			m_ChangeColor;

	public void set_OnOff(bool _bOn)
	{
		SysOpConEvtData allOpenEvt = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.NET_ALLOPEN);
		// An active NET_ALLOPEN event forces the entry on, whatever was passed in.
		if(allOpenEvt != null)
		{
			_bOn = true;
		}

		m_OnOffSp.SetSprite ( TextData.FormatText( TextData.ImageText, _bOn ? 73 : 313 ) );
		m_ChangeColor = _bOn ? Color.white : Color.gray;
		
		m_TopDecoSp.color = m_ChangeColor;
		m_BottomDecoSp.color = m_ChangeColor;
		m_BackImgSp.color = m_ChangeColor;
		m_Btn.enabled = _bOn;
	}
}
