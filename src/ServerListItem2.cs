/*
 * Shows one server as an image row with its status, reports taps to the list through a delegate,
 * and can be shaded to mark the selected server. setServerData must come before a tap or
 * updateList, since both read the stored server.
 */
using UnityEngine;

public class ServerListItem2 : MonoBehaviour
{
	public tk2dUIItem			m_btn;
	public TextReSize			m_serverStatus;
	public TextMesh				m_serverCharLv;

	public tk2dSprite 			m_ServerImg;

	private ServerData			m_pServerData;
	private selectServerListDel	m_del;
	private AccountData			m_pAccData;
	
	public ServerData serverData
	{
		get { return m_pServerData; }
	}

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
		m_serverStatus.text 	= m_pServerData.statusText;
		m_del = _del;

		m_serverCharLv.gameObject.SetActive(false);
	}

	/// <summary>
	/// White marks the selected row, gray the others.
	/// </summary>
	public void set_SelectColor(bool _bSelect)
	{
		if(_bSelect)
		{
			m_ServerImg.color = Color.white;
		}
		else
		{
			m_ServerImg.color = Color.gray;
		}
	}

	void TouchSelect()
	{
		// Busy servers (Status 2) show a notice, or a countdown when the notice is under 3
		// characters, unless the debug channel flag is set.
		if(m_pServerData.Status == 2 && !GameData.Debug_ChannelIn)
		{
			int msglength = 0;
			if (string.IsNullOrEmpty(m_pServerData.Msg) == false)
				msglength = m_pServerData.Msg.Length;
			// 서버가 Busy일 경우 메시지 띄우자
			PopUpManager.instance.addAlertPopDialog( msglength < 3 ? get_ServerOpenStr() : m_pServerData.Msg);
		}
		// Not tied to the branch above, so the delegate runs after the busy alert too and a busy
		// server is still reported as selected.
		if(m_del != null) m_del(m_pServerData.Index);
	}
	
	string get_ServerOpenStr()
	{
		return string.Format(TextData.PopUpText[24], TimeManager.instance.getCountDownText(m_pServerData.EndTime));
	}

	public void updateList()
	{
		// Null here means no account on this server and hides the level line.
		m_pAccData = AccountManager.instance.getAccountData(m_pServerData.Index);
		m_serverCharLv.gameObject.SetActive(m_pAccData!= null);
		if(m_pAccData!= null) m_serverCharLv.text = m_pServerData.statusLvText(m_pAccData.m_nLv);
	}
}
