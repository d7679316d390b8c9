/*
 * Holds one mailbox entry built from a 21-value server row: identifiers, sender, text, a read
 * flag, five item slots and a creation date. The constructor parses the date into a DateTime, then
 * shortens the date string for display, looks up the matching post table row and records whether
 * any slot carries an item. Sender and content text come from that table row with placeholder keys
 * replaced through one shared StringBuilder, so each getter overwrites what the builder held
 * before.
 */
using UnityEngine;
using System.Text;

using System.Collections.Generic;

[System.Serializable]
public class PostData
{
    PostTableData m_TableData;
    bool          m_bHaveItem                = false;

    string m_sPostIndex;
    string m_sSendName;
    int    m_nPstPasIdx;
    string m_PstTxt;
    bool   m_bGetFlag;

    System.DateTime m_CTime;
    string          m_DateStr;

    MoneyType [] m_aItemType = new MoneyType [5];
    int[] m_aItemIDX = new int[5];
    long[] m_aItemNum = new long[5];

    /// <summary>
    /// Reused by every text replacement in this object; callers receive a separate string through
    /// ToString.
    /// </summary>
    StringBuilder ReplaceText = new StringBuilder(256);

    public PostData(List<object> _values)
    {
        int i = 0;

        m_sPostIndex     = System.Convert.ToString(_values[i++]);
        m_sSendName      = System.Convert.ToString(_values[i++]);
        m_PstTxt         = System.Convert.ToString(_values[i++]);
        // Numeric fields go through ToString and int.Parse, so both numeric and string values are
        // accepted, while a non-numeric string throws FormatException.
        m_nPstPasIdx     = int.Parse(System.Convert.ToString(_values[i++]));
        // Any nonzero value sets the read flag.
        m_bGetFlag   = int.Parse(System.Convert.ToString(_values[i++])) == 0 ? false : true;

        // Slots are read as type, index, count, five times over; counts are 64-bit.
        m_aItemType[0]   = (MoneyType)(int.Parse(System.Convert.ToString(_values[i++])));
        m_aItemIDX[0]    = int.Parse(System.Convert.ToString(_values[i++]));
        m_aItemNum[0]    = System.Convert.ToInt64(System.Convert.ToString(_values[i++]));

        m_aItemType[1]   = (MoneyType)(int.Parse(System.Convert.ToString(_values[i++])));
        m_aItemIDX[1]    = int.Parse(System.Convert.ToString(_values[i++]));
        m_aItemNum[1]    = System.Convert.ToInt64(System.Convert.ToString(_values[i++]));

        m_aItemType[2]   = (MoneyType)(int.Parse(System.Convert.ToString(_values[i++])));
        m_aItemIDX[2]    = int.Parse(System.Convert.ToString(_values[i++]));
        m_aItemNum[2]    = System.Convert.ToInt64(System.Convert.ToString(_values[i++]));

        m_aItemType[3]   = (MoneyType)(int.Parse(System.Convert.ToString(_values[i++])));
        m_aItemIDX[3]    = int.Parse(System.Convert.ToString(_values[i++]));
        m_aItemNum[3]    = System.Convert.ToInt64(System.Convert.ToString(_values[i++]));

        m_aItemType[4]   = (MoneyType)(int.Parse(System.Convert.ToString(_values[i++])));
        m_aItemIDX[4]    = int.Parse(System.Convert.ToString(_values[i++]));
        m_aItemNum[4]    = System.Convert.ToInt64(System.Convert.ToString(_values[i++]));

        m_DateStr        = System.Convert.ToString(_values[i++]);

        // Parsed before Replace_TimeText runs, because that call overwrites m_DateStr with the
        // shortened form.
        m_CTime = TimeManager.instance.ParseExact(m_DateStr );

        m_TableData = TableDataManager.instance.get_PostTableData(m_nPstPasIdx);

        // True when at least one of the five slot types differs from MoneyType.None.
        m_bHaveItem = (this.m_aItemType[0] != MoneyType.None ||
                       this.m_aItemType[1] != MoneyType.None ||
                       this.m_aItemType[2] != MoneyType.None ||
                       this.m_aItemType[3] != MoneyType.None ||
                       this.m_aItemType[4] != MoneyType.None);

        Replace_TimeText();
    }


    public PostTableData tableData
    {
        get { return m_TableData; }
    }

    public bool bHaveItem
    {
        get { return m_bHaveItem; }
    }

    public string postIDX
    {
        get { return m_sPostIndex; }
    }

    public int pstPasIDX
    {
        get { return m_nPstPasIdx; }
    }

    public string pstTxt
    {
        get { return m_PstTxt; }
    }

    public bool isRead
    {
        get { return m_bGetFlag; }

        set { m_bGetFlag = value; }
    }

    public MoneyType[] itemType
    {
        get { return m_aItemType; }
    }

    public int[] itemIDX
    {
        get { return m_aItemIDX; }
    }

    public long[] itemNum
    {
        get { return m_aItemNum; }
    }

    public System.DateTime cTime
    {
        get { return m_CTime; }
    }

    public string date
    {
        get { return m_DateStr; }
    }

    /// <summary>
    /// Needs a table row for pstPasIDX; a null row makes this getter throw.
    /// </summary>
    public string sendName
    {
        get { return replace_ContentText(m_TableData.sender); }
    }

    public string content
    {
        get { return replace_ContentText(m_TableData.content); }
    }

    public string oriSendName
    {
        get { return m_sSendName; }
    }

    /// <summary>
    /// Turns dashes into dots and keeps the first ten characters, e.g. yyyy-MM-dd hh:mm:ss becomes
    /// yyyy.MM.dd; a string shorter than ten characters makes Remove throw.
    /// </summary>
    void Replace_TimeText()
    {
        StringBuilder ReplaceDate = new StringBuilder(256);

        ReplaceDate.Remove(0, ReplaceDate.Length);
        ReplaceDate.Append(m_DateStr);
        ReplaceDate.Replace("-", ".");
        ReplaceDate.Remove(10, (ReplaceDate.Length - 10));

        m_DateStr = ReplaceDate.ToString();
    }

    /// <summary>
    /// Replaces the placeholder at UnitSkillInfoKey[4] with the sender name from the server row,
    /// not with the table's sender.
    /// </summary>
    string replace_ContentText(string _baseText)
    {
        ReplaceText.Remove(0, ReplaceText.Length);
        ReplaceText.Append(_baseText);
        ReplaceText.Replace(TextData.UnitSkillInfoKey[4], m_sSendName);

        return ReplaceText.ToString();
    }

    /// <summary>
    /// For the leader reward, _data must hold at least two comma-separated parts, which fill keys 1
    /// and 2; the territory reward puts the player's nickname in key 4 and all of _data in key 1;
    /// both put the first slot's count in key 3.
    /// </summary>
    public string get_ReplaceGuildRewardText(int _idx, string _data)
    {
        if(_idx == (int)PostTableIndexKey.GuildLeaderMissionReward)
        {
            string[] _values = _data.Split(',');
            ReplaceText.Remove(0, ReplaceText.Length);
            ReplaceText.Append(m_TableData.content);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[1], _values[0]);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[2], _values[1]);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[3],  m_aItemNum[0].ToString());
        }
        else if (_idx == (int)PostTableIndexKey.GuildTerritoryMissionReward)
        {
            ReplaceText.Remove(0, ReplaceText.Length);
            ReplaceText.Append(m_TableData.content);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[4], UserMain.instance.playerNickName);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[1], _data);
            ReplaceText.Replace(TextData.UnitSkillInfoKey[3], m_aItemNum[0].ToString());
        }
        return ReplaceText.ToString();
    }
}
