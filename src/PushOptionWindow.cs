/*
 * Push notification settings screen with six on/off options. The values are copied from UserMain
 * once, on the first bring-in, changed here by single taps or by the all button, and written back
 * to UserMain in backPopUp. When the language is Korean, turning notifications on or off as a
 * whole also shows a dated consent notice.
 */
using UnityEngine;
using System;

public class PushOptionWindow : UIBase
{
	public TextReSize		m_TitleText;
	
	public tk2dUIItem		m_BackBtn;
	public tk2dUIItem		m_OkBtn;

	public TextLabel[]		m_PushText;
	
	bool[]					m_aNotification = new bool[6];
	public tk2dUIItem[]		m_PushBtn;
	public tk2dSprite[]		m_OnOffText;
	public tk2dSlicedSprite[] m_OnOffBtnBackImg;
	
	public tk2dUIItem		m_AllBtn;
	public TextMesh			m_AllBtnText;
	
	public override void BringIn ()
	{
		base.BringIn ();
		
		if(!m_bInit)
		{
			m_bInit = true;
			
			// init runs once, so a later bring-in keeps the edited values instead of reloading
			// them from UserMain.
			init();
		}
		
		// These subscriptions sit outside the init guard, so each handler is removed before it is added again.
		m_BackBtn.OnClick -= OutEvent;
		m_BackBtn.OnClick += OutEvent;
		m_OkBtn.OnClick -= OutEvent;
		m_OkBtn.OnClick += OutEvent;
		
		m_AllBtn.OnClick -= AllEvent;
		m_AllBtn.OnClick += AllEvent;
		for(int i=0; i<m_PushBtn.Length; i++)
		{
			m_PushBtn[i].OnClickUIItem -= TouchPushToglle;
			m_PushBtn[i].OnClickUIItem += TouchPushToglle;
		}
	}
	
	void init()
	{
		m_TitleText.text = TextData.GlovalText[26];
		
		m_AllBtnText.text = TextData.NotificationText[40];
		
		// Labels come from NotificationText 20 to 25.
		for(int i = 0 ; i < 6; i++)
		{
			m_PushText[i].text = TextData.NotificationText[i+20];
				
			m_aNotification[i] = UserMain.instance.NotificationOptionValue[i];
			NotificationButtonSetting((NotificationOption)i);
		}
	}
	
	void OutEvent()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	/// <summary>
	/// The six values are saved to UserMain before the base back handling runs.
	/// </summary>
	public override void backPopUp ()
	{
		UserMain.instance.set_NotificationOption( m_aNotification );
		base.backPopUp ();
	}

	/// <summary>
	/// If any option is on, every option is turned off; only when all six are off are they all
	/// turned on. For example, with one option on, all six go off.
	/// </summary>
	void AllEvent()
	{
		bool bAllOn = true;
		for(int i=0; i<6 && bAllOn; i++)
		{
			if( m_aNotification[i] ) bAllOn = false;
		}
		
		for(int i=0; i<m_PushBtn.Length; i++)
		{
			m_aNotification[i] = bAllOn;
			NotificationButtonSetting((NotificationOption)i);
		}

		KoreaPushAgreePop( bAllOn );
	}

	void KoreaPushAgreePop(bool _bAgree) {
		if( Main.instance.supportLanguage != SupportLanguage.ko ) {
			return;
		}
		// The notice text is PushAgreeBase formatted with today's year, month and day, followed by
		// the agree or decline text.
		PopUpManager.instance.addTimePopDialog(string.Format(TextData.PushAgreeBase, System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) + (_bAgree ? TextData.PushAgreeOk : TextData.PushAgreeNo ) );
	}
	
	void TouchPushToglle(tk2dUIItem _item)
	{
		bool bOnOff = false;
		int nOnCount = 0;

		// Each row is counted after the toggle, so nOnCount is the number of options on after this
		// tap.
		for(int i=0; i<m_PushBtn.Length; i++)
		{
			if( _item == m_PushBtn[i] )
			{
				m_aNotification[i] = !m_aNotification[i];
				bOnOff = m_aNotification[i];
				NotificationButtonSetting((NotificationOption)i);
			}
			if( m_aNotification[i] ) {
				nOnCount += 1;
			}
		}

		if( Main.instance.supportLanguage == SupportLanguage.ko  ) {
			// On Korean builds, the agree notice is shown when this tap turns on the only enabled
			// option (for example, all off, tap one, count is 1). The decline notice is shown when
			// the count drops to 0.
			if( bOnOff && nOnCount == 1 ) {
				KoreaPushAgreePop( true );
			}

			if( nOnCount == 0 ) {
				KoreaPushAgreePop( false );
			}
		}
	}


	void NotificationButtonSetting(NotificationOption _type)
	{
		m_OnOffBtnBackImg[(int)_type].SetSprite( m_aNotification[(int)_type] ? TextData.CommonButton_02_off : TextData.CommonButton_Disable );
		m_OnOffText[(int)_type].SetSprite( m_aNotification[(int)_type] ? TextData.ButtonText_on : TextData.ButtonText_off );
	}
}
