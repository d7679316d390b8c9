/*
 * One row of the frame list. It shows the player's representative monster framed by one border
 * and, for an owned frame, an equip button. A tap flips UserMain.FrmIdx between this frame and 0,
 * then calls the window's callback so that every row redraws from the new FrmIdx.
 */
using UnityEngine;

public class FrameListItem : MonoBehaviour
{

	private	User_IconObj	m_UserIcon;
	public	Transform		m_UserIconTr;

	public	TextLabel		m_MissionText;
	public	tk2dUIItem		m_Button;
	public	tk2dSprite		m_ButtonSprite;
	public	GameObject		m_useDeco;

	int	m_nTableID;

	bool m_bHave = false;
	bool m_bEquip = false;

	voidDel	m_updateDel;

	void Start()
	{
		m_Button.OnClick += TouchSelect;
	}

	public void set_ListItem( int _tableID, bool _isHave, voidDel _updateDel )
	{
		m_nTableID = _tableID;

		m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
		m_UserIcon.set_UserIcon(UserMain.instance.RepMonIdx, _tableID, 1f, false, null);

		m_MissionText.text = TableDataManager.instance.Dic_BorderTable[m_nTableID];

		m_bHave = _isHave;

		// The callback is kept only for owned frames, so TouchSelect does nothing on a frame that
		// is not owned.
		if(m_bHave)
		{
			m_updateDel = _updateDel;
		}

		m_Button.gameObject.SetActive(_isHave);

		updateListItem();
	}


	public int tableID
	{
		get{ return  m_nTableID;	}
	}
	

	public void updateListItem()
	{
		if( m_bHave )
		{
			// The equipped state is always taken from UserMain.FrmIdx, so a row cleared by another
			// row's tap is corrected here.
			m_bEquip = ( UserMain.instance.FrmIdx == m_nTableID );

			// Button text sprite 103 when this frame is equipped, 102 otherwise.
			m_ButtonSprite.SetSprite( TextData.getSpriteName(TextData.ButtonText, m_bEquip ? 103 : 102 ) );


			m_useDeco.SetActive( m_bEquip );
		}
	}


	void TouchSelect()
	{
		if( m_updateDel != null )
		{
			m_bEquip = !m_bEquip;

			// Tapping the equipped frame unequips it by setting FrmIdx to 0.
			UserMain.instance.FrmIdx = m_bEquip ? m_nTableID : 0;

			Debug.Log( UserMain.instance.FrmIdx + "   Test");

			m_updateDel();
		}
	}
}
