/*
 * Runs the raid room chat panel. Start registers Receive_Msg for RAID_ROOM_CHATTING, and Release
 * clears it by registering null. Each notification appends the last entry of
 * NetSockets.raidChattingList, drops the oldest item above 30 and lays the items out top-down. It
 * scrolls to the bottom only if the view was already there, and sending happens only through the
 * keyboard's Done.
 */
using UnityEngine;
using System.Collections.Generic;

public class RealRaidChatting_Window : MonoBehaviour {

    public tk2dUITextInput m_InputText;
    public tk2dUIItem m_SendBtn;

    public tk2dUIScrollableArea m_ScrollArea;
    public Transform m_Tr;

    Object m_MsgObj = null;

    float m_BottmY = 0;
    float m_StartY;

    List<RealRaidMsgListItem> m_ChatList = new List<RealRaidMsgListItem>();

    void Start()
    {
        m_SendBtn.OnClick += send_Chatting;
        // The send button is hidden, so messages are sent only from Update when the keyboard
        // reports Done.
        m_SendBtn.gameObject.SetActive(false);
        NetSockets.instance.AddEventCall( NETKIND.RAID_ROOM_CHATTING, Receive_Msg);

        m_StartY = m_ScrollArea.VisibleAreaLength / 2;
        m_ScrollArea.Value = 1;
    }

    void Receive_Msg()
    {
        if( NetSockets.instance.raidChattingList.Count <= 0)
            return;

        bool isMoveDown = false;
        // The scroll position is read before the new item is added, so a user reading older lines
        // is not pulled to the bottom.
        if(m_ScrollArea.Value >= 1)
        {
            isMoveDown = true;
        }

        make_Msg( NetSockets.instance.raidChattingList[NetSockets.instance.raidChattingList.Count-1]);

        if( m_ChatList.Count > 30) {
            Destroy(m_ChatList[0].gameObject);
            m_ChatList.RemoveAt(0);
        }

        set_ChatListPos();

        if( isMoveDown)
            m_ScrollArea.Value = 1;
    }

    void make_Msg( string _msg)
    {
        // The item prefab is loaded on first use and kept for later messages.
        if( m_MsgObj == null)
            m_MsgObj = Resources.Load("UI_RH/ChattingUI/RealRaidMsgListItem");

        GameObject m_Obj = Instantiate(m_MsgObj) as GameObject;
        m_Obj.transform.parent = m_Tr;

        RealRaidMsgListItem script = m_Obj.GetComponent<RealRaidMsgListItem>();
        script.set_ListItem(_msg);
        m_ChatList.Add(script);
    }

    void set_ChatListPos()
    {
        // Places each item below the ones before it. With heights 30 and 20, the first goes to
        // m_StartY, the second to m_StartY-30, and ContentLength becomes 60.
        m_BottmY = 0;
        for(int i=0; i<m_ChatList.Count; i++)
        {
            m_ChatList[i].transform.localPosition = new Vector3( 0, m_StartY - m_BottmY, 0);
            m_BottmY += m_ChatList[i].listHei;
        }
        m_ScrollArea.ContentLength = m_BottmY + 10;
    }

    public void Release() {
        NetSockets.instance.AddEventCall( NETKIND.RAID_ROOM_CHATTING, null);
    }

    void Update()
    {
        if( m_InputText.KeyboardDone() == true) {
            send_Chatting();
        }
    }
    
    void send_Chatting() {
        string _sendText = m_InputText.Text;
        // The 1 to 60 character limit and checkWords filtering match the main chat window.
        if( _sendText.Length == 0) {
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[0]);
            return;
        }
        if( _sendText.Length > 60) {    // 글자 수 체크.
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[6]);
            return;
        }

        _sendText = ChattingData.checkWords(_sendText);
        NetSockets.instance.SendRaidChattingMsg(_sendText);

        m_InputText.InputTextReset();
    }
}
