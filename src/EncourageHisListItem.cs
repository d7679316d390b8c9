/*
 * Fills one encouragement history row from a server JSON dictionary: a message naming the sender,
 * a currency icon, the sender's user icon and the time since it was sent. An encouragement kind of
 * 2 picks text entry 26 and icon 11. Any other kind picks 25 and 12.
 */
using UnityEngine;
using System.Collections.Generic;

public class EncourageHisListItem : MonoBehaviour {
    public TextLabel m_InfoText;
    public Transform m_UserIconTr;
    public TextMesh m_TimeText;
    public tk2dSprite m_MoneyTypeIcon;

    private User_IconObj m_UserIcon;

    public void set_ListItem(Dictionary<string, object> _data)
    {
        string nickName = JsonDecode.toString(JsonKey.NkNm, _data);
        int bossIdx = JsonDecode.toInt(JsonKey.BdIdx, _data);
        int repMonIdx = JsonDecode.toInt(JsonKey.RepMonIdx, _data);
        int encgKind = JsonDecode.toInt(JsonKey.EncgKind, _data);
        string encgTm = JsonDecode.toString(JsonKey.EncgTm, _data);
        int textIdx = encgKind == 2 ? 26:25;

        m_InfoText.text = TextData.FormatText(TextData.GuildUIText[textIdx], TextData.UI_Yellow(nickName));
        m_MoneyTypeIcon.SetSprite(TextData.FormatText(TextData.CommonIcon, encgKind == 2 ? 11:12));

        m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
        m_UserIcon.transform.localScale = Vector3.one;
        m_UserIcon.set_UserIcon(repMonIdx, bossIdx);
        // EncgTm is parsed into a DateTime and shown as time elapsed.
        m_TimeText.text = TimeManager.instance.getPassTimeText(TimeManager.instance.ParseExact(encgTm));
    }

    public void Release()
    {
        // Expects set_ListItem to have created m_UserIcon first.
        m_UserIcon.Release_Asset();
    }
}
