/*
 * Shows a popup for one chat user with buttons to whisper, block or unblock, and send a bro
 * invite. Initialize fills it and plays the open animation. Every close path goes through
 * OutEvent, whose shrink animation destroys the GameObject when it ends. The block toggle reads
 * the NetSockets block state before the request and flips the local BlockList when the reply
 * comes. The invite state is seeded from GameData.InviteBroList and added to it on success, so a
 * repeated invite shows a notice instead of the prompt.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chatting_UserInfoPop : MonoBehaviour {

    int m_nUserID = 0;
    string m_sUserName = string.Empty;
    string m_sGuildName = string.Empty;

	public GameObject m_Window;

    User_IconObj m_UserIcon = null;
    public TextMesh m_UserName = null;

    public tk2dUIItem m_FriendBtn;
    public tk2dUIItem m_WhisperBtn;
    public tk2dUIItem m_BlockBtn;
    public tk2dUIItem m_OutBtn;
    public tk2dUIItem m_Mask;

    WhisperDel m_WhisperDel;
    bool m_bInit = false;
    public tk2dSprite BlockText;

    public void Initialize( int _userID, int _userLv, int _borderIDX, int _monIDX, string _name, string _guildName, WhisperDel _WhisperDel) {

        // The m_bInit guard subscribes the handlers only once, so calling Initialize again on the
        // same instance does not make each click fire twice.
        if( m_bInit == false) {
            m_bInit = true;
            m_FriendBtn.OnClick += FriendBtn;
            m_WhisperBtn.OnClick += WhisperBtn;
            m_BlockBtn.OnClick += BlockBtn;
            m_Mask.OnClick += OutEvent;
            m_OutBtn.OnClick += OutEvent;
        }

	    transform.localPosition = new Vector3( -2000, 0, -1200);
        
        m_nUserID = _userID;
        m_sUserName = _name;
        m_sGuildName = _guildName;

        m_WhisperDel = _WhisperDel;

        m_UserName.text = m_sUserName;

        TextData.commonStringBuilder.Length = 0;
        TextData.commonStringBuilder.AppendFormat(TextData.ChattingUIText[10], m_sGuildName.Equals("0") ? TextData.GlovalText[47] : m_sGuildName);

        // Only the blocked case changes the label sprite; an unblocked user keeps the prefab's
        // default label.
        if( NetSockets.instance.Check_BlockUser( m_nUserID) == true) {
            BlockText.SetSprite( "ButtonText_85");
        }

        // A linear scan of the shared invite list; a match makes FriendBtn show the
        // already-invited notice instead of the invite prompt.
        m_bInvite = false;
        for( int i=0; i<GameData.InviteBroList.Count; i++)
        {
            if( GameData.InviteBroList[i] == _userID)
            {
                m_bInvite = true;
                break;
            }
        }
		// Opens by scaling the window from DefineClass.g0_1Vector to full size over 0.3 s with a
		// spring interpolator.
		AnimateScale.Do( m_Window, EZAnimation.ANIM_MODE.FromTo,DefineClass.g0_1Vector, Vector3.one , new EZAnimation.Interpolator(EZAnimation.spring), 0.3f, 0.0f);
    }

    void WhisperBtn() {
        m_WhisperDel( m_nUserID, m_sUserName);
        OutEvent();
    }
    void BlockBtn() {
        // Blocking yourself is refused with a notice, and no request is sent.
        if( m_nUserID == UserMain.instance.UserID) {
            PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[8]);
            return;
        }
        // Requests the opposite of the current state: a user who is not blocked sends true, and a
        // blocked one sends false.
        NetManager.instance.SendSetChatBlock(!NetSockets.instance.Check_BlockUser(m_nUserID), m_nUserID, BlockReceive);
    }
    /// <summary>
    /// Repeats the same check the request used and flips BlockList to match, so the local list
    /// mirrors the server toggle. The reply data is not read.
    /// </summary>
    void BlockReceive( Dictionary<string, object> data) {
        if( NetSockets.instance.Check_BlockUser( m_nUserID) == false) {
            NetSockets.instance.BlockList[m_nUserID] = m_sUserName;
        }
        else {
            NetSockets.instance.BlockList.Remove( m_nUserID);
        }
        OutEvent();
    }
    /// <summary>
    /// Shrinks to zero over 0.2 s, and AnimateComDel destroys the popup when the animation
    /// completes.
    /// </summary>
    void OutEvent() {
		AnimateScale.Do( m_Window, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.zero, new EZAnimation.Interpolator(EZAnimation.spring), 0.2f, 0.0f, null, AnimateComDel);
    }
	private void AnimateComDel(EZAnimation _anim) {
		Destroy( gameObject);
	}

    void FriendBtn() {
        if( m_bInvite == false)
        {
            PopupData _data = new PopupData(PopupType.Choise, "",  string.Format(TextData.BroUIText[9], m_sUserName), InvitePopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, _data);
        }
        else
        {
            PopUpManager.instance.addTimePopDialog(TextData.BroUIText[21]);
        }
    }
    bool m_bInvite = false;
    /// <summary>
    /// Only a Yes answer sends the invite; any other result leaves the popup as it is.
    /// </summary>
    void InvitePopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            NetManager.instance.SendBroInvite(m_nUserID, InviteReceive);
        }
    }
    /// <summary>
    /// Records the user in the shared GameData.InviteBroList, so later popups for the same user
    /// start with m_bInvite true.
    /// </summary>
    void InviteReceive(Dictionary<string, object> data)
    {
        SoundManager.instance.playFxSound( SoundIndex.Skill_levup);
        PopUpManager.instance.addTimePopDialog(TextData.BroUIText[15]);
        GameData.InviteBroList.Add(m_nUserID);
        m_bInvite = true;
    }
}
