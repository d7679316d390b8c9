/*
 * Runs the main chat screen. Its tab buttons select channel, lobby, secret talk, guild and system
 * chat, and it shows and sends messages for the selected tab. BringIn restores the saved tab and
 * hooks Rec_Chatting and the channel-move callback into NetSockets; backPopUp removes both. A real
 * tab change rebuilds the list from NetSockets.GetListData. New messages reuse the oldest item
 * once the list is full, and the layout is recomputed from the bottom after every change. The sub
 * input field serves as the channel number, the whisper target nickname or a guild name display,
 * depending on the tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Chatting_Window : UIBase {

	/// <summary>
	/// Set in both Start and BringIn; MsgListItem uses it to switch the open window to the secret
	/// talk tab.
	/// </summary>
	public static Chatting_Window instance = null;

	ChattingKind m_CurrentTabType = ChattingKind.Chanel;
	DateTime m_LastChatTime;

	public GameObject m_Window;

    public tk2dUIItem[] m_aTabBtn;

	public tk2dSprite[] m_aTabBtnSprite;

	public TextMesh[] m_aTabBtnText;

    public tk2dUIScrollableArea m_Scroll;
    public Transform m_List;
    public GameObject MsgInputBoxObj;

    public tk2dUITextInput m_SubInputText;
    public tk2dUITextInput m_InputText;
    public TextLabel m_DefaultText;

    public GameObject m_SendText;
    public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_BlkListBtn;
	public tk2dUIItem m_ShotBtn;
    public GameObject Prefab_MsgItem;

	GameObject m_pChatting_BlockList = null;
	GameObject m_pChatting_shout = null;

    List<object> m_ChatData = new List<object>();
    List<MsgListItem> m_ChatList = new List<MsgListItem>();

	/// <summary>
	/// The last whisper target. Because it is static it outlives window instances, and the secret
	/// talk tab refills the sub input from it.
	/// </summary>
	public static string SecretTalkNickSave = string.Empty;

    void Start() {
		instance = this;

        // Every tab button calls set_TabButton, which tells the tabs apart by comparing button
        // references.
        for( int i=0; i<m_aTabBtn.Length; i++) {
             m_aTabBtn[i].OnClickUIItem += set_TabButton;
        }

		m_OutBtn.OnClick += OutEvent;
		m_BlkListBtn.OnClick += BtnEventBlkList;
		m_ShotBtn.OnClick += BtnEventShot;
    }

	/// <summary>
	/// Polls both inputs every frame. Done on the main input runs the send checks. Done on the sub
	/// input moves channel on the channel tab or refreshes the whisper label on the secret talk
	/// tab. While a tutorial plays, the window closes itself.
	/// </summary>
	void Update() {
		if (m_InputText.KeyboardDone()) {
			check_ChattingGoods();
        }
        if( m_SubInputText.KeyboardDone()) {
            if( m_CurrentTabType == ChattingKind.Chanel) {
                ChanelMove();
            }
            else if( m_CurrentTabType == ChattingKind.SecretTalk) {
                set_DefaultText();
            }
        }

        if (TutoManager.instance.IsPlay == true) {
            OutEvent();
        }
	}

    /// <summary>
    /// Empty input is ignored. Otherwise the text is sent as a channel number and the field is
    /// cleared; the new placeholder arrives later through ChannelMoveSuccess.
    /// </summary>
    void ChanelMove() {
        if( string.IsNullOrEmpty(m_SubInputText.Text) == true) {
            return;
        }

        NetSockets.instance.SendChanelMove( System.Convert.ToInt32(m_SubInputText.Text));
        m_SubInputText.InputTextReset();
    }
    // 채널이동 성공시
    void ChannelMoveSuccess() {
        // Ignored if the user has already left the channel tab; otherwise the placeholder shows
        // NetSockets.ChanelPosSave.
        if( m_CurrentTabType != ChattingKind.Chanel) {
            return;
        }
        m_SubInputText.emptyDisplayText = string.Format(TextData.ChattingText[3], NetSockets.instance.ChanelPosSave);
		m_SubInputText.emptyDisplayLabel.text = m_SubInputText.emptyDisplayText;
    }

    /// <summary>
    /// Message delivery uses += while the channel-move callback is assigned with =, so only one
    /// channel-move handler exists at a time. set_Tab loads the list first; set_TabButton for the
    /// same tab then only sets up the sub input and returns early, so the list is not built twice.
    /// Indexing m_aTabBtn by the tab value requires each ChattingKind value to equal its button
    /// index.
    /// </summary>
    public override void BringIn() {
        base.BringIn();
        instance = this;
		transform.localPosition = new Vector3(0, 0, -1100);
        m_CurrentTabType = GameData.ChattingTab;
        // A user without a guild cannot open the guild tab, so both the current and the saved tab
        // are reset to value 0.
        if( UserMain.instance.GuildIdx == 0 && m_CurrentTabType == ChattingKind.Guild) {
            m_CurrentTabType = GameData.ChattingTab = 0;
        }
        NetSockets.instance.delServerMessage += Rec_Chatting;
        NetSockets.instance.delChanelMove = ChannelMoveSuccess;

        m_aTabBtnText[0].text = TextData.NewStageUIText[5];
        m_aTabBtnText[1].text = TextData.ChattingText[9];
        m_aTabBtnText[2].text = TextData.ChattingText[12];
        m_aTabBtnText[3].text = TextData.ChattingText[5];
        m_aTabBtnText[4].text = TextData.ChattingText[13];

        set_Tab();
        set_TabButton( m_aTabBtn[(int)m_CurrentTabType]);
    }

	/// <summary>
	/// An open block list or shout popup is closed first and false is returned, which keeps the
	/// window open; true comes back only when neither popup is open.
	/// </summary>
	public override bool Check_BackKeyEvent() {
        if (m_pChatting_BlockList != null)
        {
            Destroy(m_pChatting_BlockList);
			m_pChatting_BlockList = null;
            return false;
        }
		if (m_pChatting_shout != null) {
			Destroy(m_pChatting_shout);
			m_pChatting_shout = null;
			return false;
		}

        return true;
	}

	public override void backPopUp() {
		base.backPopUp();
		// Unsubscribes so a closed window stops receiving server messages.
		NetSockets.instance.delServerMessage -= Rec_Chatting;
        NetSockets.instance.delChanelMove = null;
	}
    // 버튼 클릭시
    public void set_TabButton( tk2dUIItem _Btn) {
        // Each branch sets the sub input's text and placeholder for its tab. The guild button
        // without a guild shows a notice and returns before any state changes.
        ChattingKind _tabType = ChattingKind.Chanel;
        if (_Btn == m_aTabBtn[0]) {	// 전체
            _tabType = ChattingKind.Chanel;
            m_SubInputText.Text = string.Empty;
            m_SubInputText.emptyDisplayText = string.Format(TextData.ChattingText[3],NetSockets.instance.ChanelPosSave);

        } else if (_Btn == m_aTabBtn[3]) {	// 길드
            if( UserMain.instance.GuildIdx != 0) {
                _tabType = ChattingKind.Guild;
            }
            else {
                PopUpManager.instance.addTimePopDialog(TextData.PopUpText[88]);
                return;
            }
            m_SubInputText.Text = string.Empty;
            m_SubInputText.emptyDisplayText = GuildManager.instance.myGuildData.name;

        } else if (_Btn == m_aTabBtn[2]) {
            _tabType = ChattingKind.SecretTalk;
            // Refills the saved whisper target, and reprocesses the label only when there is a
            // name to show.
            m_SubInputText.Text = SecretTalkNickSave;
            if( string.IsNullOrEmpty( SecretTalkNickSave) == false) {
                m_SubInputText.inputLabel.ProcessText();
            }

            m_SubInputText.emptyDisplayText = TextData.ChattingText[4];
            m_SubInputText.KeyboardTypeKind = TouchScreenKeyboardType.Default;
		} else if (_Btn == m_aTabBtn[1]) {
			_tabType = ChattingKind.Lobby;
			m_SubInputText.Text = string.Empty;
            m_SubInputText.emptyDisplayText = string.Empty;
            m_SubInputText.KeyboardTypeKind = TouchScreenKeyboardType.Default;
		} else if (_Btn == m_aTabBtn[4]) {
			_tabType = ChattingKind.System;
			m_SubInputText.Text = string.Empty;
			m_SubInputText.emptyDisplayText = string.Empty;
        }

        // The system tab hides the input box. On the guild tab the sub input is disabled, so the
        // guild name placeholder cannot be edited.
        MsgInputBoxObj.SetActive( _tabType != ChattingKind.System);
		m_SubInputText.emptyDisplayLabel.text = m_SubInputText.emptyDisplayText;
        m_SubInputText.enabled = _tabType != ChattingKind.Guild;

        // The tab is saved even when it has not changed. A real change resets the list to its
        // start position and reloads through set_Tab.
        GameData.ChattingTab = _tabType;
        if (m_CurrentTabType == _tabType) {
            return;
        }
        m_CurrentTabType = _tabType;
        m_List.localPosition = new Vector3( 0, 0, 0);
        
        set_Tab();
    }
    // 탭 초기화
    void set_Tab()
    {
        // Turns every tab sprite off, then turns on the current one, so exactly one tab looks
        // selected.
        for (int i = 0; i < m_aTabBtn.Length; i++) {
			m_aTabBtnSprite[i].SetSprite( TextData.CommonButton_nOff);
        }
		m_aTabBtnSprite[(int)m_CurrentTabType].SetSprite( TextData.CommonButton_nOn);

        load_ChatList();
    }
	
	void load_ChatList() {
		set_DefaultText();
        ChattingListLoad();
	}
    /// <summary>
    /// Clears the main input. On the secret talk tab with a target, both labels name the target in
    /// orange and the name is saved. With no target, only m_DefaultText changes.
    /// </summary>
    void set_DefaultText() {
        m_InputText.Text = string.Empty;
        if( m_CurrentTabType == ChattingKind.SecretTalk) {
            if( string.IsNullOrEmpty( m_SubInputText.Text) == true) {
                m_DefaultText.text = TextData.ChattingUIText[1];
            }
            else {
                m_DefaultText.text = string.Format(TextData.ChattingUIText[2], TextData.UI_Orange(m_SubInputText.Text));
                m_InputText.emptyDisplayText = string.Format(TextData.ChattingUIText[2], TextData.UI_Orange(m_SubInputText.Text));
                SecretTalkNickSave = m_SubInputText.Text;
            }
        }
        else {
            m_DefaultText.text = TextData.ChattingUIText[0];
            m_InputText.emptyDisplayText = TextData.ChattingUIText[0];
        }
    }
    void ChattingListLoad() {
        // Destroys every shown item and recreates the list from the NetSockets list for the
        // current tab.
        for( int i=0; i<m_ChatList.Count; i++) {
            Destroy( m_ChatList[i].gameObject);
        }
        m_ChatList.Clear();

        List<ChattingData> _aList = NetSockets.instance.GetListData( m_CurrentTabType);

        for( int i=0; i<_aList.Count; i++) {
            CreateChattingObj( _aList[i]);
        }
        SetChattingListPosition();
    }
    void Rec_Chatting( ChattingData _chat) {
        // On the guild tab only guild messages are shown. On any other tab, every incoming message
        // is appended whatever its kind.
        if( m_CurrentTabType == ChattingKind.Guild && _chat.NetKind != NETKIND.GUILD_MESSAGE) {
            return;
        }
        CreateChattingObj(_chat);
        SetChattingListPosition();
    }
    void CreateChattingObj( ChattingData _chat) {
        MsgListItem _item = null;
        // Once more than 30 items exist, the oldest is reused and moved to the end, so at most 31
        // exist. For example, at Count 31 item [0] is removed and re-added, and the count stays
        // 31.
        if( m_ChatList.Count > 30) {
            _item = m_ChatList[0];
            m_ChatList.RemoveAt(0);
        }
        else {
            GameObject _obj = Instantiate(Prefab_MsgItem) as GameObject;
            _item = _obj.GetComponent<MsgListItem>();
        }

        _item.transform.parent = m_List;
        _item.transform.localScale = Vector3.one;
        _item.set_Data( _chat);
		m_ChatList.Add( _item);
    }
    
    /// <summary>
    /// Stacks items upward from the newest one. With a newest item 40 high and the one before it 20
    /// high: _height becomes 47, so the newest goes to -217; then 74, so the older goes to -190;
    /// ContentLength becomes 234.
    /// </summary>
    void SetChattingListPosition() {       
        float _topPos = -264;
        float _height = 0;

        for( int i=(m_ChatList.Count-1); i>=0; i--) {
            _height += m_ChatList[i].m_MsgText.GetHeightSize()+7f;
            m_ChatList[i].transform.localPosition = new Vector3( 0, _topPos + _height, 0);
        }
        m_Scroll.ContentLength = _height + 160;
    }
    
	void check_ChattingGoods() {
        // Whispering to your own nickname is refused, and players below level 10 cannot chat.
        if (m_SubInputText.Text == UserMain.instance.playerNickName) {
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[7]);
        }
		else if (UserMain.instance.playerLv < 10) {
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4], 10));
		}
        else {
            send_Chatting();
        }
	}
	void PopupResultReceive(PopResult _result, object _param) {
		if (_result == PopResult.Yes) {
			send_Chatting();
		}
	}
    // 말하기
	void send_Chatting() {
		string _sendText = m_InputText.Text;
        if( _sendText.Length == 0) {
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[0]);
            return;
        }
        if( _sendText.Length > 60) {    // 글자 수 체크.
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[6]);
            return;
        }
        _sendText = ChattingData.checkWords(_sendText);

        switch (m_CurrentTabType) {
            case ChattingKind.Chanel: {
                    NetSockets.instance.ChattingMessageSend(NETKIND.CHANEL_MESSAGE, _sendText);
                }
                break;
            case ChattingKind.Guild: {
                    NetSockets.instance.ChattingMessageSend(NETKIND.GUILD_MESSAGE, _sendText);
                }
                break;
            case ChattingKind.SecretTalk: {
				SecretTalkNickSave = m_SubInputText.Text;
                        NetSockets.instance.SendSecretMessage( m_SubInputText.Text, _sendText);
                    }
                    break;
			case ChattingKind.Lobby: {
					NetSockets.instance.ChattingMessageSend(NETKIND.LOBBY_CHANEL_MESSAGE, _sendText);
				}
                break;
        }

        m_InputText.InputTextReset();
	}
    
    void SendChattingReceive(Dictionary<string, object> data)
    {
        // Applies the server's currency and free chat count, then rebuilds the list for the
        // current tab.
        long _gobell = JsonDecode.toLong( JsonKey.GoBell, data);
        UserMain.instance.updateSeverPoint( MoneyType.GoBell, _gobell);

        UserMain.instance.FreeChatCnt = JsonDecode.toInt(JsonKey.Freechatcnt, data);
        m_LastChatTime = TimeManager.instance.Now;
		load_ChatList();
    }

	void OutEvent() {
		UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
	}

	void BtnEventBlkList() {
        // The instance is kept so that Check_BackKeyEvent can close it.
        m_pChatting_BlockList = Instantiate(Resources.Load("UI_RH/ChattingUI/Chatting_BlockList")) as GameObject;
	}

	void BtnEventShot() {
		// The shout popup has the same level 10 gate as sending chat.
		if (UserMain.instance.playerLv < 10) {
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4], 10));
		}
		else {
			m_pChatting_shout = Instantiate(Resources.Load("UI_RH/ChattingUI/Chatting_shout")) as GameObject;
		}
	}
}
