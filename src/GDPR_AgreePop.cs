using UnityEngine;

/// <summary>
/// Consent popup. Closing or pressing Escape quits the app; agreeing saves the flag and moves on to
/// platform login.
/// </summary>
public class GDPR_AgreePop : PopupControl
{
    public tk2dUIItem m_CloseBtn;
    public tk2dUIItem m_LearnMoreBtn;
    public tk2dUIItem m_AgreeBtn;

    // Use this for initialization
    void Start ()
    {
        m_CloseBtn.OnClick += CloseBtnUI;
        m_LearnMoreBtn.OnClick += LearnMoreBtnUI;
        m_AgreeBtn.OnClick += AgreeBtnUI;
	}

    // 닫기
    private void CloseBtnUI()
    {
        Application.Quit();
    }

    private void LearnMoreBtnUI()
    {
        Application.OpenURL( TextData.GDPR_LearnMoreURL );
    }

    private void AgreeBtnUI()
    {
        // A value of 1 records consent. Account removal resets it to 0.
        PlayerPrefs.SetInt( TextData.GDPR_AgreeKey, 1 );

        move_NextScene();
    }

    private void move_NextScene()
    {
        base.Release();

        TitleManager.instance.setState( TITLESTATE.PlatformLogin );
    }

    // The back key is answered by Update alone, so the device back doesn't close this popup too.
    public override void TouchBackButton()
    {
    }

    void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            CloseBtnUI();
        }
    }
}
