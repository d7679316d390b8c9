/*
 * Holds one chat line: SetData parses it from a received packet, and ViewText lazily builds the
 * display string in makeChatMsg from NetKind, nicknames and the TextData.ChattingText format
 * strings. Static members keep two filter tables shared by all instances. loadChatText fills
 * WordChtDic from a comma-separated text resource, and checkWords masks whole words found there.
 * LoadChattingDataText builds a character trie in ChtDic that ChtDataCheck scans for matching
 * substrings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChattingData
{
    //비속어 체크 true면 채팅금지어 체크
    const bool Checkword = true;

    public int UserID;                  //id
    public int FromUserID;              //FromId
    public string NickName = string.Empty;           //닉네임
    public string FromNickName = string.Empty;       //from 닉네임
    public string Message = string.Empty;            //메세지 
    public DateTime time = DateTime.Now;
    public SystemLanguage systemLanguage = Application.systemLanguage;
    public NETKIND NetKind;
    public string ViewNickName = string.Empty;
    
    public int UnitTableID;          //유니트 테이블 아이디.(멀티 SD 유니트 채팅 아이콘)
    public int UnitEvol;            //들어있는 유닛의 진화(멀티 SD 유니트 채팅 아이콘)
    public TranslteTextDel TransLateDel;

    public ChattingData()
    {

    }

    public ChattingData(string _text)
    {
        Message = _text;
    }

    private string m_ViewText = string.Empty;

	/// <summary>
	/// Whole-word filter set; only the keys are read, and the value is always true.
	/// </summary>
	static Dictionary<string, bool> WordChtDic = new Dictionary<string, bool>();
	/// <summary>
	/// Character trie: each value is the Dictionary&lt;char, object&gt; of following characters,
	/// and an empty child marks the end of a listed word.
	/// </summary>
	static Dictionary<char, object> ChtDic = new Dictionary<char, object>();

    /// <summary>
    /// Masks hide length only coarsely: words of 1 or 2 chars become "**", longer ones "***".
    /// </summary>
    static string doubleStar = "**";
    static string threeStar = "***";

    //보낼 채팅
    public string UseMsg
    {
        get
        {
			return Message;
		}
	}

	public string ViewText
	{
        get
        {
            // The built text is cached. If makeChatMsg leaves it empty, as for a channel message
            // with UserID 0, every read rebuilds it and still returns empty.
            if(string.IsNullOrEmpty(m_ViewText))
            {
                makeChatMsg();
            }

            return m_ViewText;
        }
	}

	/// <summary>
	/// Reads fields in a fixed order and advances OutPutStartIndex past them, so the order must
	/// match the packet layout and the caller can keep reading after it.
	/// </summary>
	public void SetData(NETKIND _kind, byte[] OutPutData, ref int OutPutStartIndex)
	{
		NetKind = _kind;

		// Secret-talk layout: nickname, id, a language byte only if the id is nonzero, then the
		// same for the other party, then the message. There is no timestamp here, so time keeps
		// its construction value.
		if (NetKind == NETKIND.USER_SECRET_TALK)
		{
            byte tempSystemLanguageIdx = 0;

            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref NickName);
            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref UserID);

            if (UserID != 0)
            {
                NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref tempSystemLanguageIdx);
            }

            // The language is taken from whichever party is not the local user; the second
            // assignment wins if both qualify. If the local user is FromUserID, the first byte is
            // used.
            if (UserID != 0 && UserID != UserMain.instance.UserID) systemLanguage = (SystemLanguage)tempSystemLanguageIdx;

            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref FromNickName);
			NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref FromUserID);

            if (FromUserID != 0)
            {
                NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref tempSystemLanguageIdx);
            }

            if (FromUserID != 0 && FromUserID != UserMain.instance.UserID) systemLanguage = (SystemLanguage)tempSystemLanguageIdx;

            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref Message);
        }
		else
        {
			// Other kinds always carry id, language byte, nickname, message and a long read as
			// DateTime ticks.
			NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref UserID);
            
            byte tempSystemLanguageIdx = 0;
            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref tempSystemLanguageIdx);
            systemLanguage = (SystemLanguage)tempSystemLanguageIdx;

            NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref NickName);
			NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref Message);

            long dataTime = 0;

			NETPACKET.OutPutVariable(OutPutData, ref OutPutStartIndex, ref dataTime);
            // new DateTime(long) throws ArgumentOutOfRangeException for ticks outside the DateTime
            // range.
            time = new DateTime(dataTime);
        }
	}

    public static void loadChatText()
    {
		// Once either table holds entries, later calls return without loading anything.
		if (ChtDic.Count != 0 || WordChtDic.Count != 0)
            return;

		string text = string.Empty;

		if (ResourceManager.instance != null)
		{
			text = ResourceManager.instance.LoadLocalText("ChattingData");
		}
		else
		{
			text = (Resources.Load("LocalTxt/ChattingData") as TextAsset).text;
		}

        string[] textArr = null;
        if (!string.IsNullOrEmpty(text))
        {
            // Only Environment.NewLine sequences are removed, and entries are not trimmed: "foo,
            // ,bar" yields "foo", " " and "bar", keeping the space entry.
            text = text.Replace(System.Environment.NewLine, string.Empty);
            textArr = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

		if (textArr != null)
		{
			LoadChattingDataTextWord(textArr);
		}
    }

	public static void LoadChattingDataTextWord(string[] m_textdata)
	{
		for (int i = 0; i < m_textdata.Length; ++i)
		{
			// Duplicate words just overwrite the same key.
			WordChtDic[m_textdata[i]] = true;
		}
	}

	public static void LoadChattingDataText(string[] m_textdata)
	{
		for (int i = 0; i < m_textdata.Length; ++i)
		{
			char[] c = m_textdata[i].ToCharArray();
			Dictionary<char, object> tmpDic = ChtDic;
			for (int j = 0; j < c.Length; ++j)
			{
				char key = c[j];
				if (!tmpDic.ContainsKey(key))
				{
					tmpDic[key] = new Dictionary<char, object>();
				}
				else
				{
					// A shorter word wins over longer ones. If the existing node is already a
					// leaf, the longer word is not inserted. If this is the word's last char, the
					// node is reset to a leaf, cutting longer branches. Example: "abc" then "ab"
					// leaves a leaf at "b", and "ab" then "abc" stops at "b".
					if (((Dictionary<char, object>)tmpDic[key]).Count == 0 || j + 1 == c.Length)
					{
						tmpDic[key] = new Dictionary<char, object>();
						break;
					}
				}
				tmpDic = (Dictionary<char, object>)tmpDic[key];
			}
		}
	}

	/// <summary>
	/// Tries every start index and records each substring that reaches a leaf. Matches may overlap
	/// or repeat: with "ab" listed, "abab" gives ["ab","ab"], and an empty string gives an empty
	/// list.
	/// </summary>
	public static List<string> ChtDataCheck(string _txt)
	{
		List<string> checkList = new List<string>();
		char[] txt = _txt.ToCharArray();
		for (int i = 0; i < txt.Length; ++i)
		{
			Dictionary<char, object> tmpdic = ChtDic;
			for (int j = i; j < txt.Length;)
			{
				char key = txt[j];
				if (!tmpdic.ContainsKey(key))
				{
					break;
				}
				tmpdic = (Dictionary<char, object>)tmpdic[key];
				// A leaf has no children, so the next lookup breaks out of the inner loop.
				if (tmpdic.Count == 0)
				{
					string check = string.Empty;
					for (int k = i; k <= j; ++k)
					{
						check += txt[k];
					}
					checkList.Add(check);
				}
				j++;
			}
		}
		return checkList;
	}

	public static string checkWords(string _checkText)
	{
		loadChatText();
		// Splits on single spaces only, so punctuation stays attached ("bad!" does not match
		// "bad") and repeated spaces give empty entries. Lookups are exact and case-sensitive.
		string[] checkText = _checkText.Split(' ');
		bool check = false;
		for (int i = 0; i < checkText.Length; ++i)
		{			
			if (WordChtDic.ContainsKey(checkText[i]))
			{
				check = true;
				checkText[i] = checkText[i].Length <= 2 ? doubleStar : threeStar;
			}
		}
        
		// The text is rebuilt only when something was masked, with a space after every word. "you
		// bad" with "bad" listed becomes "you *** " with a trailing space; otherwise the input
		// returns unchanged.
		if (check)
		{
			_checkText = string.Empty;
			for (int i = 0; i < checkText.Length; ++i)
			{
				_checkText += checkText[i] + ' ';
			}
		}

		return _checkText;
	}
	
    public void makeChatMsg()
    {
        
		string checkdNickName = NickName;
		// Nicknames of users flagged as challengers are wrapped with format 11 for every kind that
		// uses checkdNickName.
		if (ColosseumOfBloodManager.instance.IsChallenger(UserID))
        {
			checkdNickName = string.Format(TextData.ChattingText[11], NickName); // 도전자
		}

        switch (NetKind)
        {
            case NETKIND.NONE:
            case NETKIND.LOGIN:
			case NETKIND.CHANEL_MOVE:
			case NETKIND.GUILD_LOGIN_LOGOUT:
                // UseMsg returns Message as received; no word filtering is applied in this method.
                m_ViewText = UseMsg;
                break;

            case NETKIND.CHANEL_MESSAGE:
                // Chat kinds build a text only for a nonzero UserID; otherwise m_ViewText stays as
                // it was.
                if (UserID != 0)
                {
                    ViewNickName = string.Format(TextData.ChattingText[0], NetSockets.instance.ChanelPosSave, checkdNickName); //현재채널
                    m_ViewText = ViewNickName + UseMsg;
                }
                break;

			case NETKIND.GUILD_MESSAGE:
                if (UserID != 0)
				{
					ViewNickName = string.Format(TextData.ChattingText[1], GuildManager.instance.myGuildData.name, checkdNickName);
					m_ViewText = ViewNickName + UseMsg;
                }
				break;

			case NETKIND.USER_SECRET_TALK:
                if (UserID != 0)
                {
					// If NickName is the local player's, the line reads "to (FromNickName)";
					// otherwise it reads "from (sender)" with the challenger-checked name.
					ViewNickName = string.Format(TextData.ChattingText[2], (NickName == UserMain.instance.playerNickName ? string.Format("to ({0})", FromNickName) : string.Format("from ({0})", checkdNickName)));
                    m_ViewText = ViewNickName + UseMsg;
                }
                else
                {
                    // With UserID 0, whatever ViewNickName already holds, empty by default,
                    // becomes the prefix.
                    m_ViewText = ViewNickName + UseMsg;
                }
                break;

            case NETKIND.SHOUT_MESSAGE:
                if (UserID != 0)
				{
					ViewNickName = string.Format(TextData.ChattingText[7], checkdNickName);
					m_ViewText = ViewNickName + UseMsg;
                }
				break;

			case NETKIND.ALLMESSAGESEND:
				m_ViewText = UseMsg;
				break;

			case NETKIND.LOBBY_CHANEL_MESSAGE:
				if (UserID != 0)
                {
					ViewNickName = string.Format(TextData.ChattingText[10], TextData.ChattingText[9], checkdNickName); // 가까운 접속자
                    m_ViewText = ViewNickName + UseMsg;
                }
				break;

            default:
                // Unknown kinds only log an error, leaving the view text empty.
                Debug.LogError("UniDefine Chatting Kind : " + NetKind);
                break;
        }
    }
}
