/*
 * Keeps the account records for one user and market in PlayerPrefs as a JSON array whose items are
 * themselves JSON strings. The merge paths add at most one record per server ID. init reloads that
 * list and drops entries for servers NetManager does not list. reciveAccInfo adds server-sent
 * entries not yet known and records that the server answered, while updateLocalAccInfo creates or
 * refreshes the current server's entry from UserMain. Both writers persist through
 * saveAccountInfo, which rewrites the whole list; the instance is created lazily and released in
 * OnApplicationQuit.
 */
using System;
using System.Collections.Generic;

public class AccountManager
{
    /// <summary>
    /// accountList returns this same list, so changes made through it are written out by the next
    /// save.
    /// </summary>
    private List<AccountData> m_accountList = new List<AccountData>();

    string UserDataLst = "UserDataLst";

    #region singleton

    //----------------------------------------------------
    //use to implement singleton
    //----------------------------------------------------
    private static AccountManager m_pAccoutMain = null;
    public static AccountManager instance
    {
        get
        {
            if (m_pAccoutMain == null)
            {
                m_pAccoutMain = new AccountManager();
            }
            return m_pAccoutMain;
        }
    }
    public void OnApplicationQuit()
    {
        m_pAccoutMain = null;
    }

    #endregion


    public string ServerAccKey
    {
        // Flag key written by reciveAccInfo; for userID 7 and MarketID 2 it is "SAcc7_2".
        get { return string.Format("SAcc{0}_{1}", PlatformManager.instance.userID, PlatformManager.instance.MarketID); }
    }

    public string AccKey
    {
        // Same scoping for the saved list, e.g. "AccInfo7_2", so each user and market keeps its
        // own list.
        get { return  string.Format("AccInfo{0}_{1}", PlatformManager.instance.userID, PlatformManager.instance.MarketID); }
    }
    public void init()
    {
        m_accountList.Clear();

        if( UnityEngine.PlayerPrefs.HasKey(AccKey) )
        {
            List<object> accListData = (List<object>)MiniJSON.Json.Deserialize(UnityEngine.PlayerPrefs.GetString(AccKey));
            if( accListData != null )
            {
                AccountData accData = null;
                for (int i = 0; i < accListData.Count; i++)
                {
					accData = new AccountData (accListData [i].ToString ());
					// Entries for servers missing from NetManager's list are not loaded, so the
					// next save drops them from storage.
					if (NetManager.instance.haveServerList (accData.m_nServerID)) {
						m_accountList.Add (accData);
					}
                }
            }
        }
    }

	public bool haveServerData
    {
        get { return UnityEngine.PlayerPrefs.HasKey(ServerAccKey); }
    }

    public void reciveAccInfo(Dictionary<string,object> _serverData)
    {
        if( _serverData.ContainsKey(UserDataLst) )
        {
            Boolean addAccount = false;
            List<object> serverList = JsonDecode.toList(UserDataLst, _serverData);
            AccountData accData = null;
            for (int i = 0; i < serverList.Count; i++)
            {
                accData = new AccountData((Dictionary<string,object>)serverList[i]);

                // A server entry whose server ID is already held is ignored; the local entry is
                // kept unchanged.
                if( getAccountData(accData.m_nServerID) == null )
                {
                    m_accountList.Add(accData);
                    addAccount = true;
                }
            }

            if (addAccount)
            {
                saveAccountInfo();
            }
        }
        // Set even when the payload has no list, so haveServerData turns true after any reply.
        UnityEngine.PlayerPrefs.SetInt(ServerAccKey, 1);
    }


    /// <summary>
    /// 서버에 계정정보가 없을 때 저장하도록  
    /// </summary>
    public void updateLocalAccInfo(bool isLoginUpdate)
    {
        AccountData accData = getAccountData(URLData.ServerData.Index);
        if(accData == null)
        {
            accData = new AccountData(URLData.ServerData.Index);
            m_accountList.Add(accData);
        }
        else
        {
            // With isLoginUpdate an existing entry is left alone and nothing is saved; a missing
            // entry is still created, filled and saved.
            if(isLoginUpdate)
                return;
        }

        accData.m_sNickName = UserMain.instance.playerNickName;
        accData.m_nRepMonIdx = UserMain.instance.RepMonIdx;
        accData.m_nLv = UserMain.instance.playerLv;
        saveAccountInfo();
    }

    private void saveAccountInfo()
    {
        List<string> serverData = new List<string>();
        for (int i = 0; i < m_accountList.Count; i++)
        {
            serverData.Add(m_accountList[i].getJsonStr());
        }

        UnityEngine.PlayerPrefs.SetString(AccKey, MiniJSON.Json.Serialize(serverData));
    }

    public AccountData getAccountData(int nServerID)
    {
        for (int i = 0; i < m_accountList.Count; i++)
        {
            if( m_accountList[i].m_nServerID == nServerID)
            {
                return m_accountList[i];
            }
        }

        return null;
    }

    public List<AccountData> accountList
    {
        get { return m_accountList; }
    }
}
