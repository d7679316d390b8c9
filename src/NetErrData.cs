/*
 * Loads a localized table that maps numeric result codes to message text, and formats messages for
 * those codes, falling back to a generic code string when a code is unknown. The table is read
 * once in the constructor from the text resource for the current language.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using MiniJSON;

public class NetErrData
{
    Dictionary<int, object> m_aErrResultText = new Dictionary<int, object>();
    string ResultMsgText = "{0}\n\n( {1} )";
    string ResultMsgCode = "CODE ( {0} )";

    string ErrorMsgText = "{0}\n\n( {1} )";
    string ErrorMsgCode = "ERROR ( {0} )";

    public NetErrData()
    {
        // A null parse result leaves the table empty, so every lookup uses the fallback format;
        // duplicate IDX values make Dictionary.Add throw.
        List<object> _list = (List<object>)Json.Deserialize(ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "NetErrCode"));
        
        if(_list != null)
        {
            for (int i = 0; i < _list.Count; ++i)
            {
                Dictionary<string, object> _dic = (Dictionary<string, object>)_list[i];

                m_aErrResultText.Add(Convert.ToInt32(_dic[JsonKey.IDX]), _dic[JsonKey.Text]);
            }
        }
    }

    public string getResultCodeMsg( int _nResCode )
    {
        if (m_aErrResultText.ContainsKey(_nResCode))
            return m_aErrResultText[_nResCode].ToString();
        else
            return string.Format(ResultMsgCode, _nResCode);
    }

    public string getErrMsg(int _nResultCode)
    {
        if (m_aErrResultText.ContainsKey(_nResultCode))
        {
            // For the ko and er languages only the text is returned; other languages get the text
            // followed by the code in parentheses in a separate paragraph.
            if (Main.instance.supportLanguage == SupportLanguage.ko || Main.instance.supportLanguage == SupportLanguage.er)
                return m_aErrResultText[_nResultCode].ToString();
            else
                return string.Format(ErrorMsgText, m_aErrResultText[_nResultCode], _nResultCode);
        }
        else
            return string.Format(ErrorMsgCode, _nResultCode);
    }
}
