/*
 * Shows one player who can be invited and handles the invite flow. Initialize marks the row as
 * already invited when the player's UserID is in the shared GameData.InviteBroList. Pressing
 * invite opens a yes/no popup, and on Yes a network request is sent. Its response adds the ID to
 * that list and greys out the button. The info button loads party data for the player into
 * BroManager and opens the detail menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroInviteListItem : MonoBehaviour {

    BroData m_BroData;
    bool m_bInvite;

    public BroInfo m_BroInfo;

    public tk2dUIItem m_InviteBtn;
    public tk2dSlicedSprite m_InviteBtnSprite;
    public tk2dUIItem m_broInfoBtn;

    void Start()
    {
        m_InviteBtn.OnClick += Invite;
        m_broInfoBtn.OnClick += TouchBroInfo;
    }
	
    public void Initialize(BroData _data)
    {
        m_BroData = _data;
        m_BroInfo.set_Data(m_BroData);
        // The flag is cleared first and set again only if this UserID is found in the shared
        // invite list.
        m_bInvite = false;
        for(int i = 0; i < GameData.InviteBroList.Count; i++)
        {
            if (GameData.InviteBroList[i] == m_BroData.UserID)
            {
                m_bInvite = true;
                m_InviteBtnSprite.SetSprite(TextData.CommonButton_Disable);
                break;
            }
        }
    }

    void Invite()
    {
        // The button itself is never disabled; this flag chooses between the confirm popup and an
        // already-invited notice.
        if (!m_bInvite)        
        {
            PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.BroUIText[9], m_BroData.UserName), InvitePopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
        }
        else
        {
            PopUpManager.instance.addTimePopDialog(TextData.BroUIText[21]);
        }
    }
    void InvitePopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            NetManager.instance.SendBroInvite(m_BroData.UserID, InviteReceive);
        }
    }
    void InviteReceive(Dictionary<string, object> data)
    {
        //사운드
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
        PopUpManager.instance.addTimePopDialog(TextData.BroUIText[15]);
        // Recording the ID in the shared list lets rows built later by Initialize show this player
        // as already invited.
        GameData.InviteBroList.Add(m_BroData.UserID);

        m_bInvite = true;
        m_InviteBtnSprite.SetSprite(TextData.CommonButton_Disable);
    }

    public void Release()
    {
        m_BroInfo.Release();
    }

    void TouchBroInfo()
    {
        NetManager.instance.GetPartyInfo(m_BroData.UserID, 2, this.recivePartyData);
    }

    void recivePartyData(Dictionary<string, object> _pData)
    {
        // The shared UIBroData is replaced with this row's data and filled with the received unit
        // data before the detail menu is added.
        BroManager.instance.UIBroData = m_BroData;
        BroManager.instance.UIBroData.setUnitData(_pData);

        UIManager.instance.addUIMenu(UI_InfoType.BroDetailInfo, null);
    }
}
