/*
 * Builds a scrolling server list from NetManager.m_serverList on first open and marks the
 * last-played server. If the account has no server data, it picks the first server whose Status is
 * not 2 as current and fetches account info before refreshing the rows. Choosing a row makes that
 * server URLData.ServerData and closes the UI.
 */
using UnityEngine;
using System.Collections.Generic;

// 서버 선택 UI	

public class UI_SelectServer : UIBase
{
	public tk2dUIScrollableArea mainServerList;
	
	public Transform mainServerListParents;
	
	private List<ServerListItem> m_mainServerList = new List<ServerListItem>();
	
	private int m_nLastPlayServerIndex;
	
	public TextMesh m_lastLoginServerName;
	
	public TextMesh m_lastLoginServerStatus;
	
	public TextLabel m_lastLoginTitle;
	
	public tk2dUIItem			  m_outBtn;
	
	public TextMesh				  m_TitleServerName;
	public TextMesh				  m_TitleServerStatus;
	public TextMesh				  m_TitleServerLv;
	
	void TouchOut() {
		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
	}
	
	public override void BringIn()
	{
		base.BringIn();
		
		if( !m_bInit ) {
			m_bInit = true;
			
			m_outBtn.OnClick += TouchOut;
			
			m_TitleServerName.text = TextData.TitleText[12];
			m_TitleServerStatus.text = TextData.TitleText[13];
			m_TitleServerLv.text = TextData.GuildUIText[20];
			
			// Stays -1 if the last played server is not in the list; if it appears more than once,
			// the last match wins.
			m_nLastPlayServerIndex = -1;
			
			for(int i=0; i < NetManager.instance.m_serverList.Count; i++) {
				if( NetManager.instance.m_serverList[i].Index == URLData.LastPlayServer ){ 
					m_nLastPlayServerIndex = i;		
				}
			}
			
			m_lastLoginTitle.text = TextData.TitleText[14];
			
			MakeServerList();
		
		}
	}
	
	void MakeServerList() {
		// 리스트
		
		int listCount = NetManager.instance.m_serverList.Count;
		GameObject mainServerListObj = null;
		
		for (int i = 0; i < listCount; i++)
		{
			mainServerListObj = Instantiate(Resources.Load("UI_RH/TitleUI/ServerListItem")) as GameObject;
			mainServerListObj.transform.parent = mainServerListParents;
			// Rows step 50 units down from y 160, e.g. row 3 sits at y 10; ContentLength below
			// uses the same step.
			mainServerListObj.transform.localPosition = new Vector3(0, 160 - (i*50), 0);
			
			m_mainServerList.Add( mainServerListObj.GetComponent<ServerListItem>() );
			
			m_mainServerList[i].setServerData( NetManager.instance.m_serverList[i], subServerListSelectDel );			
		}
		
		mainServerList.ContentLength = listCount * 50;
		
		ServerData firstPlayServerData = null;
		
		for(int i=0; i < NetManager.instance.m_serverList.Count; i++) {
			if( i == m_nLastPlayServerIndex ) {
				// These labels show the current URLData.ServerData, and only when the last played
				// server was found in the list.
				m_lastLoginServerName.text = URLData.ServerData.serverText;
				m_lastLoginServerStatus.text = URLData.ServerData.statusText;	
			}
			
			// The first server in list order whose Status is not 2.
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
			// The rows are refreshed in the reply, which also runs when the data is null.
			NetManager.instance.getAccountInfo(reciveAccountInfo);	
		}else {
			UpdateServerList();	
		}	
	}
	
	void UpdateServerList(){		
		for (int i = 0; i < m_mainServerList.Count; i++){
			m_mainServerList[i].updateList();
			
		}
	}
	
	void subServerListSelectDel( int _nServerIdx ) {
		
		for(int i=0; i < NetManager.instance.m_serverList.Count; i++) {
			// Matches by server Index, not list position; an unknown index leaves the UI open and
			// unchanged.
			if(NetManager.instance.m_serverList[i].Index == _nServerIdx) {
				URLData.ServerData = NetManager.instance.m_serverList[i];
				TouchOut();
				break;		
			}
		}
	}
	
	void reciveAccountInfo( Dictionary<string, object> _pData) {
		if(_pData != null) {
			AccountManager.instance.reciveAccInfo( _pData );		
		}
	
		UpdateServerList();
	}
	

}
