//-----------------------------------------------------------------------------
//	설명 : 레벨업시 던전, 던전입장에 따른 팝업
//-----------------------------------------------------------------------------

using UnityEngine;

/// <summary>
/// Announces a newly opened menu or dungeon chosen by the index in popupObj. That index picks the
/// icon at nIdx - 1, a DungeonMain text sprite through a fixed switch, and the info text, which is
/// GlovalText[nIdx + 32] or UIInfoText[98] for index 10. The backing starts flat and animates open.
/// Update closes the popup through OK on a click after 1 s, or on its own after 2 s.
/// </summary>
public class NewMenuOpenPopup : PopupControl
{
	public tk2dSlicedSprite m_BackPopSliced;
	public tk2dSprite m_NewMenuIcon;
	public tk2dSprite m_NewMenuTextSp;
	public TextLabel m_InfoText;
	
	private float run_Time { get { return m_fRunTime; } set { m_fRunTime = value; } }
	private float m_fRunTime;
	
	private float m_fCloseTime = 2.0f;
	private float m_fClickTime = 1.0f;
	
	#region init
	
	public override void BringIn()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		AnimateScale.Do(m_BackPopSliced.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(1, 0, 1), Vector3.one, EZAnimation.spring, 0.3f, 0);
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		int nIdx		= (int)m_pPopupData.popupObj;
		// For example, index 3 uses GlovalText[35].
		int nTextIdx	= nIdx + 32;
		
		m_NewMenuIcon.SetSprite( TextData.getSpriteName( TextData.OpenIcon, nIdx - 1 ));
		
		int nDungeonTextIndex = 0;
		
		// Indexes not listed, such as 6, keep 0, the same sprite as index 5.
		switch(nIdx)
		{
		case 1:		nDungeonTextIndex = 6;		
			break;
			
		case 2:		nDungeonTextIndex  = 7;
			break;
		
		case 3:		nDungeonTextIndex = 1;
			break;
		case 4:		nDungeonTextIndex = 3;
			break;
		case 5:		nDungeonTextIndex = 0;
			break;
		case 7:		nDungeonTextIndex = 4;
			break;
		case 8:		nDungeonTextIndex = 2;
			break;
		case 9:		nDungeonTextIndex = 5;
			break;
		case 10:	nDungeonTextIndex = 8;
			break;
		}
		
		m_NewMenuTextSp.SetSprite( TextData.FormatText(TextData.DungeonMain, nDungeonTextIndex) );
		
		m_InfoText.text = TextData.FormatText(TextData.PopUpText[48], 
		                                      (nIdx == 10) ?	TextData.UIInfoText[98]	//이터니티던전 오픈처리 
		                                                   :	TextData.GlovalText[nTextIdx]
		                                     );
		
		// Flattened first so BringIn's scale animation opens it vertically.
		m_BackPopSliced.gameObject.transform.localScale = new Vector3(1, 0, 1);
		BringIn();
	}

	#endregion

	private void Update()
	{
		run_Time += Time.deltaTime;
		
		// A click in the first second is ignored.
		if(run_Time > m_fClickTime && Input.GetMouseButtonDown(0))
		{	// 클릭해서 넘어갈 수 있는 대기시간이 지났는가.
			TouchOkButton();
		}
		
		if(run_Time > m_fCloseTime)
		{	// 팝업이 닫힐수 있는 최대 시간이 지났는가.
			TouchOkButton();
		}
	}
}
