/*
 * Fills one history row from a positional list, showing a message text and a parsed timestamp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BroHistoryListItem : MonoBehaviour {

    public TextMesh m_TimeText;
    public TextLabel m_MsgTextLabel;

    DateTime m_MsgTimeData;
    public DateTime msgTimeData
    {
        get { return m_MsgTimeData; }
    }

    public void set_HisListItem(List<object> _data)
    {
        // Slots 0 to 3 are skipped. The message is read from index 4 and the time string from
        // index 5, so the list needs at least six entries.
        int i = 0;
        i++;
        i++;
        i++;
        i++;
        m_MsgTextLabel.text = Convert.ToString(_data[i++]);
        m_MsgTimeData = TimeManager.instance.ParseExact(Convert.ToString(_data[i++]));
        // Shown as year-month-day and 24-hour time.
        m_TimeText.text = m_MsgTimeData.ToString("yyyy-MM-dd HH:mm:ss");
    }

}
