/*
 * Shows server notices one at a time in a native web view and remembers, per notice index, whether
 * the user asked not to see it again today. setData registers notices, showNotice opens the first
 * eligible one, and the close callback records the checkbox result and calls showNotice again, so
 * the chain goes on until none remain. The flag dictionary is then saved to PlayerPrefs with the
 * current day, and the constructor reloads it only when the saved day of the month matches
 * today's.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class NoticeData
{
    //UI에서 신규로 표시할 리스트 (m_bshow값으로 신규 표시 변경하며 사용해야함)
    Dictionary<string, object> todayOpenPassURL;
    public List<NoticeInfo> noticeData = new List<NoticeInfo>();
    string m_nShowIdx;

    public NoticeData()
    {
        checkNoticeSaveData();

        if (todayOpenPassURL == null)
            todayOpenPassURL = new Dictionary<string, object>();
    }

    /// <summary>
    /// Must run before showNotice, because showNotice reads the flag dictionary by each notice's
    /// index; flags already loaded for today are kept.
    /// </summary>
    public void setData(List<object> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            noticeData.Add(new NoticeInfo((Dictionary<string, object>)_data[i]));

            if (!todayOpenPassURL.ContainsKey(noticeData[i].m_nIDx))
                todayOpenPassURL.Add(noticeData[i].m_nIDx, false);
        }
    }

    //오늘 안보는걸 체크하기 위한 점검 로직
    private void checkNoticeSaveData()
    {
        if (PlayerPrefs.HasKey("NoticeDay") && PlayerPrefs.HasKey("Notice"))
        {
            if (DateTime.Now.Day == PlayerPrefs.GetInt("NoticeDay"))
            {
                string _str = PlayerPrefs.GetString("Notice");

                todayOpenPassURL = Json.Deserialize(_str) as Dictionary<string, object>;
            }
        }
    }

    public void showNotice()
    {
        // Cleared first so that an empty value after the loop means no notice was opened and the
        // flags can be saved.
        m_nShowIdx = null;

        for (int i = 0; i < noticeData.Count; i++)
        {
            if (!noticeData[i].m_bshow && !Convert.ToBoolean(todayOpenPassURL[noticeData[i].m_nIDx]))
            {
                
                NativeListener.instance.webCloseEventDel = noticeViewClose;
                string URL = string.Format("{0}/Info/GetNotice2/popup/{1}/{2}", URLData.WebServerURL, noticeData[i].m_nIDx, noticeData[i].m_nSubIdx);
                NativeBinding.StartWebView(URL, Screen.width, Screen.height, true, string.Empty);

                noticeData[i].m_bshow = true;
                m_nShowIdx = noticeData[i].m_nIDx;
                break;
            }
        }

        if (noticeData.Count > 0 && string.IsNullOrEmpty(m_nShowIdx))
        {
            PlayerPrefs.SetInt("NoticeDay", DateTime.Now.Day);

            string _strValue = Json.Serialize(todayOpenPassURL);

            PlayerPrefs.SetString("Notice", _strValue);
        }
    }

    public void noticeViewClose(string param)
    {
        NativeListener.instance.webCloseEventDel = null;

        if (!string.IsNullOrEmpty(param))
        {
            bool _bcloseCh = false;

            // Only the exact string True sets the flag; any other non-empty value stores false,
            // and an empty value leaves the flag unchanged.
            if (param.Equals("True")) //체크 되었을 경우
                _bcloseCh = true;

            todayOpenPassURL[m_nShowIdx] = _bcloseCh;
        }

        showNotice();
    }
}

//단순 데이터용
public class NoticeInfo
{
    public string m_nIDx;
    public string m_nSubIdx;
    public bool m_todayMark;
    public bool m_bshow;

    public NoticeInfo(Dictionary<string, object> _data)
    {
        m_nIDx = JsonDecode.toString("Idx", _data);
        m_nSubIdx = JsonDecode.toString("SubIdx", _data);
        m_todayMark = true;
    }
}
