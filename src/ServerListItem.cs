/*
 * Shows one server row and reports a tap to the list through a delegate. setServerData must come
 * before a tap or updateList, since both read the stored server. A busy server (Status 2) shows an
 * alert instead of being selected unless the debug channel flag is set.
 */
using UnityEngine;

public class ServerListItem : MonoBehaviour
{

	public tk2dUIItem		m_btn;
	public TextMesh			m_serverNameText;
	public TextReSize		m_serverStatus;
	public GameObject		m_newIcon;
	public TextMesh			m_serverCharLv;
	private ServerData		m_pServerData;

	selectServerListDel		m_del;
	
	AccountData m_pAccData;
	void Start () 
	{
		m_btn.OnClick += TouchSelect;
	}
	
	/// <summary>
	/// 서버 데이터로 셋 setServerList
	/// </summary>
	/// <param name="pData">P data.</param>
	public void setServerData(ServerData pData, selectServerListDel _del)
	{
		m_pServerData		= pData; 
		m_serverNameText.text 	= m_pServerData.serverText;
		m_serverStatus.text 	= m_pServerData.statusText;
		m_del = _del;

		// The character level line stays hidden until updateList finds account data for this
		// server.
		m_newIcon.SetActive(pData.isNewServer);
		m_serverCharLv.gameObject.SetActive(false);
	}
	
	void TouchSelect()
	{
		if(m_pServerData.Status == 2 && !GameData.Debug_ChannelIn)
		{
			int msglength = 0;
			if (string.IsNullOrEmpty(m_pServerData.Msg) == false)
				msglength = m_pServerData.Msg.Length;
			// 서버가 Busy일 경우 넘어가지 않고 메시지 띄우자
			PopUpManager.instance.addAlertPopDialog( msglength < 3 ? get_ServerOpenStr() : m_pServerData.Msg);
		}
		else if(m_del != null) m_del(m_pServerData.Index);
	}
	
	string get_ServerOpenStr()
	{
		return string.Format(TextData.PopUpText[24], TimeManager.instance.getCountDownText(m_pServerData.EndTime));
	}

	public void updateList()
	{
		// Returns null when the player has no account on this server, which hides the level line.
		m_pAccData = AccountManager.instance.getAccountData(m_pServerData.Index);
		m_serverCharLv.gameObject.SetActive(m_pAccData!= null);
		if(m_pAccData!= null) m_serverCharLv.text = m_pServerData.statusLvText(m_pAccData.m_nLv);
	}
}
