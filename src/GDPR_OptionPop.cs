/*
 * Consent options popup: close and agree both only close it, learn-more opens the external page,
 * and disagree closes it and then queues the server-side quit popup.
 */
using UnityEngine;

public class GDPR_OptionPop : PopupControl 
{
    public tk2dUIItem m_CloseBtn;
    public tk2dUIItem m_AgreeBtn;
    public tk2dUIItem m_DisagreeBtn;
    public tk2dUIItem m_Learnmore;

	// Use this for initialization
	void Start ()
    {
        m_CloseBtn.OnClick += CloseBtnUI;
        m_AgreeBtn.OnClick += AgreeBtnUI;
        m_DisagreeBtn.OnClick += DisagreeBtnUI;
        m_Learnmore.OnClick += LearnmoreBtnUI;
	}

    // 닫기.
    private void CloseBtnUI()
    {
        Release();
    }

    // 동의합니다.
    private void AgreeBtnUI()
    {
        // Agreeing stores nothing here; it behaves the same as closing.
        CloseBtnUI();
    }
    
    // 자세히 보기.
    private void LearnmoreBtnUI()
    {
        Application.OpenURL( TextData.GDPR_LearnMoreURL );
    }

    // 동의하지 않습니다.
    private void DisagreeBtnUI()
    {
        CloseBtnUI();

        PopUpManager.instance.addPopDialog( PopUpUI.GDPR_AppQuit_Server, new PopupData( string.Empty ) );
    }
}
