/*
 * Holds the yes, no and learn-more button references only; it wires no handlers.
 */
using UnityEngine;

public class GDPR_AppQuit : PopupControl
{
    public tk2dUIItem m_YesBtn;
    public tk2dUIItem m_NoBtn;
    public tk2dUIItem m_Learnmore;
}
