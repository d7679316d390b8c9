/*
 * Fills a fixed set of server slots from NetManager.m_serverList and highlights the current
 * server's slot. If the account has no server data, it first picks the first server whose Status
 * is not 2. Selecting a slot only changes the highlight and URLData.ServerData; the OK button
 * closes the UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SelectServer2 : UIBase
{
	public ServerListItem2[] 	m_ServerList;
	public tk2dUIItem			m_OkBtn;

	void TouchOk() {
		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
	}

	public override void BringIn()
	{
		base.BringIn();
		
		if( !m_bInit ) {
			m_bInit = true;
			m_OkBtn.OnClick += TouchOk;
			
			MakeServerList();
		}
	}
	
	void MakeServerList() {

		int listCount = NetManager.instance.m_serverList.Count;

		for (int i = 0; i < listCount; i++)
		{
			// Servers beyond the slot count are not shown, e.g. three servers with two slots leave
			// out the third.
			if( i >= m_ServerList.Length ) {
				break;
			}

			m_ServerList[i].setServerData( NetManager.instance.m_serverList[i], subServerListSelectDel );
			m_ServerList[i].set_SelectColor(false);
		}

		ServerData firstPlayServerData = null;
		
		for(int i=0; i < NetManager.instance.m_serverList.Count; i++) {

			if( firstPlayServerData == null && NetManager.instance.m_serverList[i].Status != 2 )
			{
				firstPlayServerData = NetManager.instance.m_serverList[i];
			}
		}
		
		// 유저 정보가 없다.
		if( !AccountManager.instance.haveServerData && firstPlayServerData != null ) {
			URLData.ServerData = firstPlayServerData;
			URLData.WebServerURL = firstPlayServerData.WebUrl;	
			SocketData.ServerIp = firstPlayServerData.SocketIP;
			SocketData.ServerPort = firstPlayServerData.SocketPort;				
			NetManager.instance.getAccountInfo(reciveAccountInfo);	
		}else {
			UpdateServerList();	
		}

		// Slot 0 is highlighted when there is no current server or no slot matches it.
		int selectIndex = 0;

		if(URLData.ServerData != null)
		{
			for(int i=0; i<m_ServerList.Length; i++){
				if(m_ServerList[i].serverData.Index == URLData.ServerData.Index){
					selectIndex = i;
					break;
				}
			}
		}

		m_ServerList[selectIndex].set_SelectColor(true);

	}
	
	void UpdateServerList(){		
		for (int i = 0; i < m_ServerList.Length; i++){
			m_ServerList[i].updateList();
		}
	}
	
	void subServerListSelectDel( int _nServerIdx ) {
		
		for(int i=0; i < m_ServerList.Length; i++) {
			// Every slot whose server Index matches is highlighted and all others are cleared.
			bool select = m_ServerList[i].serverData.Index == _nServerIdx;
			if(select) URLData.ServerData = m_ServerList[i].serverData;
			m_ServerList[i].set_SelectColor(select);
		}
	}
	
	void reciveAccountInfo( Dictionary<string, object> _pData) {
		if(_pData != null) {
			AccountManager.instance.reciveAccInfo( _pData );		
		}
	
		UpdateServerList();
	}
	

}
