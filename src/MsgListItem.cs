/*
 * Shows one line of the Chatting_Window list. set_Data fills in the text and, for guild messages,
 * a timestamp placed right after it. Click handlers are attached only on the first set_Data, so
 * the first message's data decides them even when the item is later reused. A line carrying a
 * unit, or sent by the local user, is clickable as a whole through ClickDel. Other lines
 * regenerate their text through TextClickDel, and a nickname-sized collider opens the user info
 * popup. That popup's whisper callback switches the window to the secret talk tab.
 */
using UnityEngine;
using System;

public class MsgListItem : MonoBehaviour {

    public const bool TestMode = false;

    ChattingKind m_ChatType;
    
    string m_sMsg;
    DateTime m_MsgTime;

    User_IconObj m_UserIcon;

	public TextMesh m_NickText;
    public TextMesh m_MsgTimeText;
    public TextLabel m_MsgText;

	public tk2dUIItem m_Collider;
	public GameObject m_NickCollider;

    ChattingData ChatData;

	bool ColliderInitFlag = false;
	bool TransLateFlag = false;

    public void set_Data( ChattingData _chat) {

        ChatData = _chat;

        m_MsgText.text = _chat.ViewText;
        m_MsgTime = _chat.time;

        m_MsgTimeText.gameObject.SetActive( _chat.NetKind == NETKIND.GUILD_MESSAGE);
        if( _chat.NetKind == NETKIND.GUILD_MESSAGE) {
            DateTime time = TimeManager.instance.Now;
            // Counts whole elapsed days, truncated, so a message 30 hours old gives 1. A value of
            // 0 shows the clock time shifted back by timeGapSec; anything else shows the day
            // count.
            int _day = (int)(time - m_MsgTime).TotalDays;
            if (_day == 0) {
                DateTime _local = m_MsgTime.AddSeconds(-TimeManager.instance.timeGapSec);
                m_MsgTimeText.text = string.Format(TextData.StatInfoText[28], _local.Hour, _local.Minute);
            }
            else {
                m_MsgTimeText.text = string.Format(TextData.StatInfoText[7], _day, string.Format(TextData.StatInfoText[0], TextData.TimeText[8], TextData.TimeText[12]));
            }

            Vector3 _localPos = m_MsgTimeText.transform.localPosition;
            // The timestamp's x position is the message width minus 440, so it follows the end of
            // the text.
            _localPos.x = m_MsgText.GetWidthSize() - 440f;
            m_MsgTimeText.transform.localPosition = _localPos;
        }

        if( ColliderInitFlag == false) {
            ColliderInitFlag = true;
            if( m_Collider != null) {
                if ( (ChatData.UnitEvol != 0 && ChatData.UnitTableID != 0) || ChatData.UserID == UserMain.instance.UserID) {
                    m_Collider.OnClick += ClickDel;
                }
                else {
                    m_Collider.OnClick += TextClickDel;
                    m_NickText.gameObject.SetActive( true);
                    m_NickText.text = _chat.ViewNickName;
                    // The nickname text is turned on just long enough to measure its width. The
                    // collider is sized to that width by 35, with its center at width/2 so it
                    // starts at the text's left edge, and the text is then hidden again.
                    float _nickWidth = m_NickText.renderer.bounds.size.x;
                    m_NickCollider.SetActive( true);
                    BoxCollider _nickCol = m_NickCollider.GetComponent<BoxCollider>();
                    _nickCol.size = new Vector3( _nickWidth, 35, 0);
                    _nickCol.center = new Vector3( _nickWidth/2, 0, 0);
                    m_NickCollider.GetComponent<tk2dUIItem>().OnClick += ClickDel;
                    m_NickText.gameObject.SetActive( false);
                }
            }
        }
    }
    
    void UserInfoPopDel( long _userID, int _userLv, int _borderIDX, int _monIDX, string _name, string _guidName) {
        // Messages without a name open no popup. The long ID is cast to int for Initialize.
        if( string.IsNullOrEmpty( _name) == true) {
            return;
        }
		GameObject _obj = Instantiate( Resources.Load( "UI_RH/ChattingUI/Chatting_UserInfoPop")) as GameObject;
        Chatting_UserInfoPop _pop = _obj.GetComponent<Chatting_UserInfoPop>();
        _pop.Initialize( (int)_userID, _userLv, _borderIDX, _monIDX, _name, _guidName, WhisperDel);
    }
    void WhisperDel( int _userID, string _name) {
        if (TextData.debug) {
            Debug.Log("_userID :" + _userID);
            Debug.Log("_name :" + _name);
        }
		if (Chatting_Window.instance == null) {
			Debug.Log("Chatting_Window.instance : is NULL");
			return;
		}
        // Stores the target first, then simulates a click on tab button 2, the secret talk tab,
        // which loads the stored name into the sub input.
        Chatting_Window.SecretTalkNickSave = _name;
        Chatting_Window.instance.set_TabButton( Chatting_Window.instance.m_aTabBtn[2]);
    }
    void ClickDel() { // 멘트 있는 놈들 누르면 ..
        // Unit messages open the unit popup for UnitTableID with SelectedUnit cleared. The local
        // user's own messages are ignored unless they are secret talk. For a secret message the
        // local user sent, the popup shows the other party, FromUserID and FromNickName.
        if( ChatData.UnitEvol != 0 && ChatData.UnitTableID != 0) {
            GameData.SelectedUnit = null;
            GameData.SelectedUnsummonedUnit = ChatData.UnitTableID;
            PopUpManager.instance.addPopDialog( PopUpUI.UnitPopup, new PopupData(""));
            return;
        }
        if( ChatData.NetKind != NETKIND.USER_SECRET_TALK && ChatData.UserID == UserMain.instance.UserID) {
            return;
        }
        if( ChatData.NetKind == NETKIND.USER_SECRET_TALK) {
            if( ChatData.UserID == UserMain.instance.UserID) {
                UserInfoPopDel( ChatData.FromUserID, 0, 0, 0, ChatData.FromNickName, string.Empty);
            }
            else {
                UserInfoPopDel( ChatData.UserID, 0, 0, 0, ChatData.NickName, string.Empty);
            }
        }
        else {
            UserInfoPopDel( ChatData.UserID, 0, 0, 0, ChatData.NickName, string.Empty);
        }
    }
    void TextClickDel() { // 멘트 없는놈들 누르면 대사가 바뀜...;;
        // Regenerates the message and runs set_Data again. ColliderInitFlag is already set, so no
        // handlers are added.
        ChatData.makeChatMsg();
        set_Data( ChatData);
    }
}
