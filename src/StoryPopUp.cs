/*
 * Shows a story notice with a title, body text and an optional unit icon, sizing the scroll area
 * to the rendered body text before sliding in. Release frees the icon it made.
 */
using UnityEngine;

public class StoryPopUp : PopupControl 
{
	public TextReSize m_TitleText;									//GUI 텍스트
	public TextLabel m_InfoText;
	public tk2dUIItem m_OkBtn;											//닫기버튼
	public tk2dUIScrollableArea m_ScrollArea;
	public Transform m_unitIconTrans;

	private Unit_IconObj m_unitIcon;
	
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_OkBtn.OnClick +=TouchOkButton;
		m_TitleText.text = _popupData.title;
		m_InfoText.text = _popupData.subtext;
		if( m_unitIconTrans != null )
		{
			m_unitIcon = UIManager.instance.MakeUnitIconObj( m_unitIconTrans, Vector3.zero );
						
			// popupObj must hold a boxed int unit table ID here, or the cast throws.
			int unitId = (int)_popupData.popupObj;
			m_unitIcon.set_UnitData( TableDataManager.instance.get_UnitTable( unitId ) );
			m_unitIcon.m_Mask2.SetActive( false );
		}

		// Content height follows the rendered body text plus 10 units of padding, so this must run
		// after the text is set.
		m_ScrollArea.ContentLength = m_InfoText.renderer.bounds.size.y + 10f;
		BringIn();
	}

	public override void Release()
	{
		base.Release();
		if( m_unitIcon != null )
		{
			m_unitIcon.Release();
			m_unitIcon = null;
		}
	}

}
