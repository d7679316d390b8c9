using UnityEngine;

/// <summary>
/// The OK button is wired to the base popup OK handler.
/// </summary>
public class GDPR_LeavePop : PopupControl
{
    public tk2dUIItem m_OkBtn;

    // Use this for initialization
    void Start ()
    {
        m_OkBtn.OnClick += TouchOkButton;
    }
}
