/*
 * A row in the sub-leader selection list. It shows the same member details as the leader-leave
 * row: unit icon or placeholder, name, level, power with VIP level, and last login time. Pressing
 * the set button passes this row to the owner's delegate. check_Active sets the check mark and the
 * bCheck flag together, and the owner reads those back.
 */
using System;
using UnityEngine;

public class GuildSubLeaderSetListItem : MonoBehaviour
{
    public Transform m_UnitIconTr;
    public TextReSize m_UserName;
    public TextMesh m_UserLv;
    public TextReSize m_BattlePointVip;
    public TextReSize m_LastLoginTime;
    public TextMesh m_NullUnitText;
    public GameObject m_CheckObj;
    public tk2dUIItem m_SetBtn;

    private GuildUserData m_UserData;
    private Unit_IconObj m_UnitIcon = null;

    /// <summary>
    /// Changed only through check_Active and read through bCheck.
    /// </summary>
    private bool m_bCheck;

    private SubLeaderSetDel m_Del;

    public bool bCheck
    {
        get { return m_bCheck; }
    }
    public GuildUserData guildUserData
    {
        get { return m_UserData; }
    }

    void Start()
    {
        // Clicks are forwarded through Set to the delegate.
        m_SetBtn.OnClick += Set;
    }

    public void set_Data(GuildUserData _data, SubLeaderSetDel _del)
    {
        m_UserData = _data;
        m_Del = _del;

        // An icon is made only when the unit exists with a nonzero table ID; otherwise the
        // placeholder text shows.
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
        // Shows the largest whole unit: 30 hours gives 1 day, 2 h 10 min gives 2 hours, and 59 min
        // gives 59 minutes.
        TimeSpan time = TimeManager.instance.Now - m_UserData.lastLoginTime;
        if (time.Days >= 1)
        {
            return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Days,
                TextData.TimeText[8]), TextData.TimeText[12]);
        }
        else if (time.Hours >= 1)
        {
            return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Hours,
                TextData.TimeText[9]), TextData.TimeText[12]);
        }

        return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], time.Minutes,
            TextData.TimeText[10]), TextData.TimeText[12]);
    }

    void Set()
    {
        // A click is ignored when no delegate was given. The row passes itself, so the receiver
        // can read guildUserData and call check_Active.
        if (m_Del != null)
        {
            m_Del(this);
        }
    }

    public void check_Active(bool _bActive)
    {
        // The flag and the check mark are set together so the stored state matches what is shown.
        m_bCheck = _bActive;
        m_CheckObj.SetActive(_bActive);
    }

    public void Release()
    {
        // Frees the icon only if set_Data created one.
        if (m_UnitIcon != null)
            m_UnitIcon.Release();
    }
}
