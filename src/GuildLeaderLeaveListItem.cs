/*
 * One row in the guild leader's member-removal list. set_Data shows the member's unit icon or a
 * placeholder text, along with name, level, power with VIP level, and time since last login.
 * Pressing the leave button opens a yes/no popup. A yes sends the removal request, and when the
 * server answers, the row releases its icon and calls the delegate given to set_Data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildLeaderLeaveListItem : MonoBehaviour
{
    private GuildUserData m_UserData = null;
    private Unit_IconObj m_UnitIcon = null;

    public Transform m_UnitIconTr;
    public TextReSize m_UserName;
    public TextMesh m_UserLv;
    public TextReSize m_BattlePointVip;
    public TextReSize m_LastLoginTime;
    public TextMesh m_NullUnitText;
    public tk2dUIItem m_LeaveBtn;
    /// <summary>
    /// Invoked from LeaveReceive once the server has answered the removal request.
    /// </summary>
    private voidDel m_Del;

    void Start()
    {
        // Clicks go through Leave, so removal always passes the confirmation popup first.
        m_LeaveBtn.OnClick += Leave;
    }

    public void set_Data(GuildUserData _data, voidDel _del)
    {
        m_UserData = _data;
        m_Del = _del;

        // An icon is made only when the unit exists with a nonzero table ID; otherwise the
        // placeholder text takes its place.
        if (_data.guildUnitData.unitData != null && _data.guildUnitData.unitData.unitTableID != 0)
        {
            m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
            m_UnitIcon.set_UnitData(_data.guildUnitData.unitData);
            m_NullUnitText.gameObject.SetActive(false);
        }
        else
        {
            m_NullUnitText.gameObject.SetActive(true);
            m_NullUnitText.text = TextData.GuildUIText[15];
        }

        m_UserName.text = string.Format(TextData.StatInfoText[8], TextData.GlovalText[44], _data.userNick);
        // Power falls back to 0 when there is no unit data.
        int uPower = (_data.guildUnitData != null && _data.guildUnitData.unitData != null) ? _data.guildUnitData.unitData.power : 0;
        m_BattlePointVip.text = TextData.FormatText(TextData.StatInfoText[9], uPower, TextData.FormatText(TextData.GuildUIText[18], m_UserData.userVIPLv));
        m_UserLv.text = _data.userLv.ToString();
        m_LastLoginTime.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[35], LastLoginTimeText());
    }
    
    string LastLoginTimeText()
    {
        // Shows the largest whole unit of the elapsed time: 26 hours gives 1 day, 3 h 20 min gives
        // 3 hours, and 45 min gives 45 minutes.
        TimeSpan time = TimeManager.instance.Now - m_UserData.lastLoginTime;
        if (time.Days >= 1)
        {
            return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Days, TextData.TimeText[8]), TextData.TimeText[12]);
        }
        else if (time.Hours >= 1)
        {
            return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Hours, TextData.TimeText[9]), TextData.TimeText[12]);
        }
        return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Minutes, TextData.TimeText[10]), TextData.TimeText[12]);
    }

    void Leave()
    {
        // Choice popup whose answer goes to LeavePopResult.
        PopupData data = new PopupData(PopupType.Choise, string.Empty, TextData.GuildUIText[79], LeavePopResult);
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data);
    }

    void LeavePopResult(PopResult _result, object _param)
    {
        // Only Yes sends the request; any other answer leaves the member in place.
        if (_result == PopResult.Yes)
        {
            NetManager.instance.SendGuildLeaderLeave(m_UserData.userID, LeaveReceive);
        }
    }

    void LeaveReceive(Dictionary<string, object> data)
    {
        // The icon is released before the owner's delegate runs.
        Release();
        m_Del();
    }

    public void Release()
    {
        if (m_UnitIcon != null)
            m_UnitIcon.Release();
    }
}
