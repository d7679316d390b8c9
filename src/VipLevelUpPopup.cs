/*
 * Popup announcing the VIP level passed in popupObj, with text from that level's VIP table row. It
 * grows its background from zero height, accepts a click only after half a second and closes
 * itself after ten seconds.
 */
using UnityEngine;

public class VipLevelUpPopup : PopupControl
{
	#region Variable
	public tk2dSlicedSprite m_BackPopSliced;
	public TextLabel m_VipInfoText;
	public tk2dTextMesh m_VipLevelText;

	float m_fRunTime = 0;
	float m_fCloseTime = 10f;
	float m_fClickTime = 0.5f;
	#endregion

	float runTime
	{
		get{ return m_fRunTime; }
		set{ m_fRunTime = value; }
	}

	public override void BringIn()
	{
		// The level-up sound plays only when the object was inactive, so calling BringIn on an
		// open popup just replays the animation.
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive( true );
			SoundManager.instance.playFxSound(SoundIndex.levelupSound);

		}

		AnimateScale.Do( m_BackPopSliced.gameObject , EZAnimation.ANIM_MODE.FromTo , new Vector3(1,0,1)
		                , Vector3.one , new EZAnimation.Interpolator( EZAnimation.spring ) , 0.3f , 0 );
	}

	#region Initiailize
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		int level = (int)m_pPopupData.popupObj;
		m_VipLevelText.text = string.Format(TextData.GlovalText[42],level);
		VIPTableData vipData = TableDataManager.instance.get_VIPTableData(level);
		m_VipInfoText.text = vipData.vipLvUpText;

		m_BackPopSliced.gameObject.transform.localScale = new Vector3(1,0,1);

		BringIn();
	}
	#endregion

	void Update()
	{
		runTime += Time.deltaTime;

		// Clicks during the first 0.5 seconds are ignored. After 10 seconds the popup closes even
		// without a click.
		if( runTime > m_fClickTime && Input.GetMouseButtonDown(0) )
			TouchOkButton();

		if( runTime > m_fCloseTime )
			TouchOkButton();
	}

}
