/*
 * Confirms leaving: yes closes this popup and queues the account removal popup, and no only closes
 * it.
 */
using UnityEngine;

public class GDPR_AppQuitServer : PopupControl
{
    public tk2dUIItem m_YesBtn;
    public tk2dUIItem m_NoBtn;

    // Use this for initialization
    void Start ()
    {
        m_YesBtn.OnClick += YesBtnUI;
        m_NoBtn.OnClick += NoBtnUI;
    }

    // 알겠습니다.
    private void YesBtnUI()
    {
        // Released before the next popup is queued.
        Release();

        PopUpManager.instance.addPopDialog( PopUpUI.GDPR_RemoveAccountPop, new PopupData( string.Empty ) );
    }

    private void NoBtnUI()
    {
        Release();
    }
}
