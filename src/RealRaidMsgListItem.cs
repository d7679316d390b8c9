/*
 * Shows one raid chat line and caches the label height measured as soon as the text is set;
 * RealRaidChatting_Window stacks items by that listHei.
 */
using UnityEngine;

public class RealRaidMsgListItem : MonoBehaviour {
    
    string m_sMsg;
    public TextLabel m_TextLabel;

    float m_MsgHeight;

    public float listHei
    {
        get { return m_MsgHeight; }
    }

    public void set_ListItem(string _msg)
    {
        m_sMsg = _msg;
        m_TextLabel.text = m_sMsg;
        m_MsgHeight = m_TextLabel.GetHeightSize();
    }

}
