/*
 * Account removal popup: the remove button stays hidden until the typed text equals the
 * confirmation phrase, which is checked when the on-screen keyboard finishes. Pressing the button
 * clears the stored consent flag and sends the removal request, and the reply quits the app.
 */
using UnityEngine;
using System.Collections.Generic;

public class GDPR_RemoveAccountPop : PopupControl
{
    public tk2dUIItem m_NoBtn;
    public tk2dUIItem m_AccountRemoveBtn;
    public TextMesh m_CheckText;
    public tk2dUITextInput m_InputText;

	void Start ()
    {
        m_NoBtn.OnClick += DisagreeBtnUI;
        m_AccountRemoveBtn.OnClick += AccountRemoveBtnUI;

        m_AccountRemoveBtn.gameObject.SetActive( false );
	}

    void Update()
    {
        // Polled every frame, so the text is checked only when KeyboardDone returns true, not on
        // each keystroke.
        if(m_InputText.KeyboardDone() == true)
        {
            Debug.LogError( "11111111111" );
            check_Text();
        }
    }

    // 아니요.
    private void DisagreeBtnUI()
    {
        Release();
    }

    // 텍스트 에디트 체크.
    private void check_Text()
    {
        m_CheckText.text = m_InputText.Text;
        if ( 0 == string.Compare( "Remove my account", m_CheckText.text ) )
        {
            m_AccountRemoveBtn.gameObject.SetActive( true );
        }
        else
        {
            m_AccountRemoveBtn.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Quits whatever the reply contains.
    /// </summary>
    private void receive_RemoveMember(Dictionary<string, object> _data) { Application.Quit(); }
    private void AccountRemoveBtnUI()
    {
        PlayerPrefs.SetInt( TextData.GDPR_AgreeKey, 0 );
        NetManager.instance.Send_RemoveMember( receive_RemoveMember );
    }
}
