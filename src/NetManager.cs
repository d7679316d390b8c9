/*
 * Sends the game's HTTP requests to the server one at a time and routes each JSON reply back to
 * the caller. InitNet first fetches the server list from URLData.BaseURL and picks a server;
 * Update sends nothing until that succeeds and URLData.WebServerURL is set. The many Send and Get
 * helpers only build a PacketForm and enqueue a NetData through sendMessage. Update dequeues one
 * whenever nothing is in flight, connectServer performs it with Unity's WWW, and checkReciveData
 * parses the reply and calls the request's del or resultDel. The shared www, sendData,
 * m_bConnecting and m_bShowRetryPop fields keep a single request in flight, while Update also runs
 * a 20-second timeout, a periodic heartbeat and the upload of queued error reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using MiniJSON;


/// <summary>
/// Callback type for replies. checkReciveData passes the reply's Data object, but a reply without
/// Data, SetMemberCheck errors, SetMemberCheck or DrawItemNotice timeouts and getBaseURL's success
/// all call it with null, so handlers have to accept null.
/// </summary>
public delegate void netReceiveDataDel ( Dictionary<string, object> dic_reciveData);
/// <summary>
/// Lives on a DontDestroyOnLoad GameObject created by the instance getter. Its flags work as a
/// small state machine: m_bConnecting is true while connectServer or Send_ErrLog waits on www,
/// m_bShowRetryPop is true while a timeout popup awaits an answer, and Update dequeues no request
/// while either one holds.
/// </summary>
public class NetManager : MonoBehaviour
{
	private void Start()
	{	
    }	
    /// <summary>
    /// Message table for server error and result codes. InitNet creates it only when it is missing,
    /// and checkReciveData falls back to it whenever a reply carries no Msg text, so InitNet has to
    /// run before any reply with a code arrives.
    /// </summary>
    private NetErrData m_ErrText = null;
    public NetErrData ErrText { get { return m_ErrText; } }
	
	private netReceiveDataDel resultDel;
	/// <summary>
	/// Servers parsed from the base-URL reply, kept in reply order. InitNet clears the list,
	/// getBaseURL fills it, and updateServerList, get_ServerName and haveServerList search it by
	/// ServerData.Index.
	/// </summary>
	public List<ServerData>	m_serverList = new List<ServerData>();
	
	private bool	m_bInit = false;
	
	/// <summary>
	/// The one in-flight WWW, shared by getBaseURL, connectServer and Send_ErrLog; null means idle.
	/// Whichever path finishes or aborts a request disposes it and sets it to null, and
	/// connectServer compares it with its own saved reference to learn whether it was replaced
	/// while waiting.
	/// </summary>
	private WWW	www = null;
	private bool m_bConnecting = false;
	private string	m_sURL;
	public bool bConnecting { get { return m_bConnecting;}}
	/// <summary>
	/// Seconds since the current request started. connectServer and Send_ErrLog reset it to 0, and
	/// Update adds Time.deltaTime while m_bConnecting is true and treats more than 20 as a timeout.
	/// </summary>
	private float	m_nConnectTime = 0;
	/// <summary>
	/// The request now being sent or waiting on the retry popup. It stays set after a timeout so
	/// TimeOutPopResult can resend it; the error paths destroy it and set it to null, and after a
	/// normal reply it stays until the next dequeue replaces it.
	/// </summary>
	private NetData sendData = null;
	
	/// <summary>
	/// Last parsed reply, overwritten by each checkReciveData call; dic_reciveData is the same
	/// object when the reply is a JSON object and null otherwise.
	/// </summary>
	private object dic_reciveObject = null;
	private Dictionary<string, object> dic_reciveData = null;

    /// <summary>
    /// FIFO of requests built by the sendMessage overloads. Update takes one at a time, and
    /// disconnectWWW empties it, which drops every pending request without calling its callbacks.
    /// </summary>
    private Queue<NetData> waitQueue = new Queue<NetData>();
	/// <summary>
	/// Idle time toward the next heartbeat. connectServer resets it to 0 whenever a request starts,
	/// so a heartbeat goes out only after more than 360 seconds of counted idle frames.
	/// </summary>
	private float	m_nHeartBitTime = 0f;

	/// <summary>
	/// True from the moment setTimeOutError shows its retry popup until TimeOutPopResult receives
	/// the answer; while it is true, Update dequeues no request.
	/// </summary>
	private bool	m_bShowRetryPop = false;
	/// <summary>
	/// True while Send_ErrLog waits on its upload; Update skips the 20-second timeout for that
	/// time, and disconnectWWW resets it.
	/// </summary>
	private bool	m_bSendingErrLog = false;
	
	private static NetManager netMain = null;
	/// <summary>
	/// Lazily creates the single instance on a new GameObject that survives scene loads. After
	/// OnApplicationQuit clears the static reference, the next access creates a fresh object.
	/// </summary>
	public static NetManager instance
	{
    	get
    	{
    		if ( netMain == null)
    		{
    			netMain = new GameObject( "NetManagerObject").AddComponent( typeof ( NetManager)) as NetManager;
    			DontDestroyOnLoad ( netMain.gameObject);
    		}
    		return netMain;
    	}
    }
    public void OnApplicationQuit()
    {
        netMain = null;
    }
    /// <summary>
    /// After this, InitNet recreates the table on its next run; until then replies whose codes need
    /// local text have no table to use.
    /// </summary>
    public void releaseNetErrText()
    {
        m_ErrText = null;
    }
	
	/// <summary>
	/// Starts initialization: init reads false and the server list is empty until getBaseURL gets a
	/// non-empty list. _comDel is called with null once the list arrives; when _comDel is null, a
	/// failed attempt is not retried.
	/// </summary>
	public void	InitNet(int nChannelID, netReceiveDataDel _comDel)
	{
		m_bInit = false;
        if (m_ErrText == null)
        {
        	m_ErrText = new NetErrData();
        }
        // Cleared first so that a repeated InitNet does not append a second copy of the server
        // list.
        m_serverList.Clear();
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.Market, nChannelID);
        form.AddData(NetJsonKey.Version, 41);
        form.AddData(NetJsonKey.OS, (int)URLData.SystemOS);
        // MakeJsonData runs once here, before getBaseURL reads form() and sendJsonData; every
        // retry of getBaseURL reuses this same form without building it again.
        form.MakeJsonData();
		StartCoroutine(getBaseURL(nChannelID, form, _comDel));
	}
    /// <summary>
    /// Linear search that returns the name of the first server whose Index matches, or an empty
    /// string when none does, which includes any call made before init.
    /// </summary>
    public string get_ServerName(int nServerID)
    {
    	for ( int i=0; i<this.m_serverList.Count; ++i)
    	{
    		if ( this.m_serverList[i].Index == nServerID)
    		{
    			return this.m_serverList[i].Name;
    		}
    	}
        return string.Empty;
    }
    /// <summary>
    /// Same lookup as get_ServerName, answering only whether a matching Index exists.
    /// </summary>
    public bool haveServerList(int nServerID)
    {
    	for ( int i=0; i<this.m_serverList.Count; ++i)
    	{
    		if ( this.m_serverList[i].Index == nServerID)
    		{
    			return true;
    		}
    	}
        return false;
    }

	/// <summary>
	/// Posts the form to URLData.BaseURL and turns the reply into m_serverList. On success it
	/// selects URLData.ServerData through updateServerList and then calls _comDel(null); on a
	/// network error or an empty list it restarts itself at once, with no delay, as long as _comDel
	/// is non-null.
	/// </summary>
	private IEnumerator	getBaseURL(int _nChannelID, PacketForm _form, netReceiveDataDel _comDel)
	{
		www = new WWW(URLData.BaseURL, _form.form());
		if ( TextData.debug == true)
		{
			Debug.Log("URLData.BaseURL : " + URLData.BaseURL + ": " + _form.sendJsonData);
		}
		yield return www;
		if ( string.IsNullOrEmpty(www.error))
		{
			if ( TextData.debug == true)
			{
				Debug.Log("GetBase : " + www.text);
			}
			// The reply is read as a JSON array whose entries are objects; each entry becomes one
			// ServerData, appended in reply order.
			List<object> baseURLDicList = (List<object>)Json.Deserialize(www.text);
			for ( int i=0; i<baseURLDicList.Count; ++i)
			{
				this.m_serverList.Add( new ServerData((Dictionary<string, object>)baseURLDicList[i]));
			}
			// An empty array leaves m_bInit false, so it counts as a failure exactly like a
			// network error. In both cases nothing was added to the list, so a retry starts again
			// from an empty list.
			m_bInit = (this.m_serverList.Count > 0);
		}
		else {
			Debug.Log(www.error);
		}
		// www is disposed on both outcomes before the retry decision, so a new attempt can assign
		// it again.
		www.Dispose();
		www = null;

		if ( m_bInit == false)
		{
			if ( TextData.debug == true)
			{
				Debug.LogError ( "NetMain Init Fail");
			}
			if ( _comDel != null)
			{
				// Retries immediately with the same form and callback; with a null callback the
				// failure is final and init stays false.
				StartCoroutine(getBaseURL(_nChannelID, _form, _comDel));
			}
		}
		else {
			updateServerList(_nChannelID);
			if ( _comDel != null)
			{
				// Success is reported with null: callers read the result through m_serverList and
				// URLData.ServerData, not through the callback argument.
				_comDel(null);
			}
		}
	}
    /// <summary>
    /// Chooses URLData.ServerData by walking m_serverList from the end. The last entry is the
    /// default. If LastPlayServer is positive, the entry with that Index wins, and the default
    /// stays when none matches; otherwise the open entry (JoinOnOff &gt; 0) with the smallest
    /// SortNo wins, ties going to the later entry, and the default stays when no entry is open. An
    /// empty list leaves ServerData null.
    /// </summary>
    public void updateServerList(int _nChID)
    {
    	int _nSvID = URLData.LastPlayServer;
    	URLData.ServerData = null;
    	int nSortNo = 9999;
    	// Example with LastPlayServer 0 and entries A (SortNo 3, open), B (SortNo 1, closed), C
    	// (SortNo 2, open): C is visited first and taken with SortNo 2, B is skipped as closed,
    	// A's 3 is not lower, so C is chosen.
    	for ( int i=this.m_serverList.Count-1; i >= 0; --i)
    	{
    		if ( URLData.ServerData == null)
    		{
    			URLData.ServerData = this.m_serverList[i];
    		}
    		if ( _nSvID > 0)
    		{
    			if ( this.m_serverList[i].Index == _nSvID)
    			{
    				URLData.ServerData = this.m_serverList[i];
    				break;
    			}
    		}
    		else if ((this.m_serverList[i].JoinOnOff > 0) && (this.m_serverList[i].SortNo < nSortNo))
    		{
    			nSortNo = this.m_serverList[i].SortNo;
    			URLData.ServerData = this.m_serverList[i];
    		}
    	}
    }
	/// <summary>
	/// True once a base-URL reply produced at least one server.
	/// </summary>
	public bool init
	{
		get {
			return m_bInit;
		}
	}

    /// <summary>
    /// Drives all sending, once per frame, and only after init and a web-server URL exist. With
    /// requests queued and nothing in flight or awaiting a retry answer, it builds the next
    /// request's JSON and starts connectServer, which sets m_bConnecting before its first yield, so
    /// the next frame already sees the send in progress. Otherwise, when idle, it uploads a queued
    /// error report or counts toward a heartbeat, and while a send is in flight it checks the
    /// timeout.
    /// </summary>
    private void Update()
    {
		if ( m_bInit == false || string.IsNullOrEmpty(URLData.WebServerURL))
		{
			return;
		}

		if ( waitQueue.Count > 0 && !m_bConnecting && !m_bShowRetryPop)
		{
            sendData = waitQueue.Dequeue();
            // The JSON is built here, at send time, from whatever the sender method added to the
            // form when it was called.
            sendData.data.MakeJsonData();
			StartCoroutine(connectServer(sendData));
		}
		else if ( m_bConnecting == false)
		{
            // Error reports go out only when no request is queued and www is free, one per frame
            // at most; returning here skips the heartbeat count for this frame.
            if (waitQueue.Count == 0 && www == null && waitErrQueue.Count > 0)
            {
                StartCoroutine(Send_ErrLog(waitErrQueue.Dequeue()));
                return;
            }
			// Heart Beat.
			if ( Main.instance != null
				&& Main.instance.mainState >= MainState.Menu
				&& string.IsNullOrEmpty( URLData.SessionID) == false)
			{
				// Counts only while Main exists, is at or past MainState.Menu and has a session
				// ID. After more than 360 seconds the counter restarts at 0 and a HeartBeat
				// request is enqueued like any other.
				this.m_nHeartBitTime += Time.deltaTime;
				if ( this.m_nHeartBitTime > 360f)
				{
					this.m_nHeartBitTime = 0f;
					this.SendSessionUpdate();
				}
			}
		}
		else {
			// While a send is in flight, more than 20 seconds without completion counts as a
			// timeout, except during an error-report upload; it then takes the same path as a
			// failed network reply.
			m_nConnectTime += Time.deltaTime;
			// 타임아웃 시간 20초
			if ( m_nConnectTime > 20f && !m_bSendingErrLog)
			{
				m_bConnecting = false;
		    	tk2dUIManager.Instance.InputEnabled = true;
				setTimeOutError(sendData);
			}
		}
    }

	/// <summary>
	/// Type of the request currently held in sendData, or NetRequest.BaseURL when none is held.
	/// </summary>
	public NetRequest getNowNetReq
	{
		get {
			if ( sendData != null)
			{
				return sendData.type;
			}
			return NetRequest.BaseURL;
		}
	}

	/// <summary>
	/// Performs one request: it resolves the page URL for the request type, marks the manager busy,
	/// shows the connecting indicator and turns off tk2d input, then sends POST or GET according to
	/// isPostData. A null URL goes straight to setTimeOutError. After the reply, a network error is
	/// handled like a timeout; otherwise checkReciveData dispatches the text. When called from
	/// TimeOutPopResult it reuses a NetData whose JSON was already built.
	/// </summary>
	private IEnumerator	connectServer (NetData pData)
	{
		string sUrlPage = URLData.getURL(pData.type);
		if ( TextData.debug == true)
		{
			Debug.Log(string.Format("connectServer : {0}", sUrlPage));
		}
		if ( sUrlPage != null)
		{
			// Resetting these here gives each send a fresh 20-second timeout and postpones the
			// heartbeat.
			m_nConnectTime = 0;
			m_bConnecting = true;
			m_nHeartBitTime = 0f;
			UIManager.instance.showNetConnecting(true);
			// Input stays off until the reply is handled or a timeout or error path turns it back
			// on.
			tk2dUIManager.Instance.InputEnabled = false;
			if ( pData.data.isPostData)
			{
				www = new WWW(sUrlPage, pData.data.form());
			}
			else {
				www = new WWW(sUrlPage);
			}
			WWW request = www;
			yield return www;

			// www may have been disposed, set to null or replaced by a newer send (setTimeOutError,
			// disconnectWWW, a retry) while this coroutine was waiting; then this send stops here.
			if ( www != request)
			{
				yield break;
			}
			if( www != null)
			{
	        	// The indicator stays up when more requests are queued, since the next send shows
	        	// it again a frame later.
	        	if ( waitQueue.Count <= 0)
		        {
			        UIManager.instance.showNetConnecting(false);
		        }
		        m_bConnecting = false;
		    	tk2dUIManager.Instance.InputEnabled = true;
				
				// WWW완료 후 네트워크 에러가 아닐 경우 데이터 파싱.
				if( string.IsNullOrEmpty(www.error) == false)
				{
					// 에러로 들어 왔을 경우.
					setTimeOutError(sendData);
				}
				else {
					checkReciveData(pData, www.text);
													
					// checkReciveData can end in disconnectWWW, which already disposes www and
					// sets it to null, hence the check before disposing here.
					if( www != null)
					{
						www.Dispose();
						www = null;			
					}	
				}
			}
		}
		else {
			Debug.Log ( "Can't Connect Server.. sUrlPage : " + sUrlPage);
			setTimeOutError(sendData);
		}
		// Reached on every path that does not break out early, including the null-URL branch.
		m_bConnecting = false;
	}
	
	/// <summary>
	/// Dispatches one reply text. Checks run in order: gift purchases (CashBuyItem with no del) and
	/// heartbeats are ignored; an empty body returns without any callback or popup; a body that is
	/// not a JSON object is logged and shown as an error; a top-level error code is logged and
	/// shown; otherwise the Data object goes to del or resultDel according to its ResultCode. A
	/// request with a null del gets no dispatch past the error-code check.
	/// </summary>
	private void checkReciveData(NetData data, string text)
	{
		if ( data.type == NetRequest.CashBuyItem && data.del == null)
		{
			// Gift Buy Action
			return;
		}
		if ( data.type == NetRequest.HeartBeat)
		{
			return;
		}
		if ( string.IsNullOrEmpty(text))
		{
			return;
		}
		dic_reciveObject = Json.Deserialize( text);
		dic_reciveData = dic_reciveObject as Dictionary<string, object>;
		// Non-object replies: a body containing the empty HTML marker gets the same retry choice
		// popup as a timeout, while anything else ends the request through setNetworkSytaxError.
		if ( dic_reciveObject == null || dic_reciveData == null)
		{
			if ( text.Contains("<HTML></HTML>"))
			{
				this.addNetErrLog( this.sendData, text);
				// 오류 발생시 창에 보여주는 방식으로 변경
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, TextData.PopUpText[2], TimeOutPopResult));
			}
			else {
				// Only the first 320 characters are logged and shown: a 1000-character body keeps
				// characters 0 to 319, and a 50-character body is kept whole.
				text = text.Substring( 0, (text.Length > 320 ? 320 : text.Length));
				this.addNetErrLog( this.sendData, text);
				this.setNetworkSytaxError(PopUpUI.BigPop, this.sendData, text);
			}
			return;
		}

		// 성공 실패 여부 처리는 Lobby나 서버 호출 쪽에서 Del 함수 내에서 처리
		// 치명적인 오류는 null 값으로 처리하기도함
		
		// 서버 결과 값 처리 
		if ( dic_reciveData.ContainsKey( URLData.getKey(NetJsonKey.ErrCode)))
		{
			// A top-level error code ends the request: setNetworkErrorCode shows the server's Msg
			// when there is one, otherwise the local text for the code, then clears the queue and
			// destroys sendData. del is not called, except that SetMemberCheck gets del(null).
			this.addNetErrLog( this.sendData, text);
			int nErrCode = System.Convert.ToInt32( dic_reciveData[URLData.getKey(NetJsonKey.ErrCode)]);
			string serverMsg = GetServerMsg(dic_reciveData);
			if( string.IsNullOrEmpty(serverMsg) == false)
			{
				this.setNetworkErrorCode(PopUpUI.NormalPop, serverMsg);
			}
			else
			{
				this.setNetworkErrorCode(PopUpUI.NormalPop, m_ErrText.getErrMsg(nErrCode));
			}
			return;
		}
		if ( data.del != null)
		{
			if ( dic_reciveData.ContainsKey( URLData.getKey(NetJsonKey.Data)))
			{
				// Data has to be a JSON object; its ResultCode defaults to 0 when absent.
				Dictionary<string, object> ret = (Dictionary<string, object>)dic_reciveData[ URLData.getKey(NetJsonKey.Data)];
				int nResultCode = 0;
				if ( ret.ContainsKey( JsonKey.ResultCode))
				{
					nResultCode = JsonDecode.toInt( JsonKey.ResultCode, ret);
				}
				// Request types whose numeric value lies strictly between 300 and 400 get del
				// whatever the result code, and skip reciveUpdateMiEvt. For example a type with
				// value 350 reaches del here even with a non-zero code, while values 300 and 400
				// follow the result-code rule below.
				if ( ((int)data.type > 300) && ((int)data.type < 400))
				{
					data.del(ret);
				}
				else if ( nResultCode == 0)
				{
					// A zero result is success: del receives Data first, then reciveUpdateMiEvt
					// applies any mission, event, post and timer lists it carries.
					data.del(ret);
					reciveUpdateMiEvt(ret);
				}
				else {
					// A non-zero result calls resultDel only when the sender supplied one, and del
					// is not called. The indicator is hidden here too, because connectServer
					// leaves it up while other requests are queued.
					if ( data.resultDel != null)
					{
						data.resultDel(ret);
					}

                    UIManager.instance.showNetConnecting(false);

					// 데일리 퀘스트 : SetMemberCheck
					// 서버시간 동기화 때는 출력 1305
					if ( data.type != NetRequest.SetMemberCheck
					    && nResultCode != 876
					    && nResultCode != 1305)
					{
						string serverMsg = GetServerMsg(ret);
						if ( string.IsNullOrEmpty(serverMsg) == false)
						{
							PopUpManager.instance.addNetResultCodePopUp(serverMsg);
						}
						else
						{
							PopUpManager.instance.addNetResultCodePopUp(m_ErrText.getResultCodeMsg( nResultCode));
						}
					}
				}
			}
			else {
				// A reply without Data still reaches del, as null.
				data.del(null);
			}
			// The callback is cleared after dispatch, so a later pass over the same NetData has
			// none to run.
			data.del = null;
		}
	}
	
	/// <summary>
	/// Applies side data that a successful reply may carry, each part only when its key is present:
	/// the mission list, mission event counts, the last post time, and timed entries.
	/// </summary>
	public void reciveUpdateMiEvt(Dictionary<string, object> _dicData)
	{
		// 미션 데이터.
		if ( _dicData.ContainsKey( JsonKey.MsnLst))
		{
			MissionManager.instance.updateMissionData( JsonDecode.toList( JsonKey.MsnLst, _dicData));
		}
		// 이벤트 데이터.
		if ( _dicData.ContainsKey( JsonKey.MsnEvLst))
		{
			EventManager.instance.update_MissionEventCount( JsonDecode.toList( JsonKey.MsnEvLst, _dicData));
		}
		// POST
		if ( _dicData.ContainsKey( JsonKey.PostLastTime))
		{
			UserMain.instance.set_PostTime( JsonDecode.toString( JsonKey.PostLastTime, _dicData));
		}
		// 시간 제한 이벤트
		if ( _dicData.ContainsKey( JsonKey.TmLst))
		{
			// Each TmLst entry is itself a list whose first element is the timer type; types 1 to
			// 3 pass the whole entry to their manager and other types are ignored. For example an
			// entry [2, ...] goes in full to BroManager.check_UpdateBroData.
			List<object> dataList = JsonDecode.toList(JsonKey.TmLst, _dicData);
			for ( int i=0; i<dataList.Count; ++i)
			{
				int nType = System.Convert.ToInt32(((List<object>)dataList[i])[0]);
				switch ( nType)
				{
				case 1:// 길드 재가입 타이머
					GuildManager.instance.check_UpdateGuildData((List<object>)dataList[i]);
					break;
				case 2:// 브로 재요청 타이머
					BroManager.instance.check_UpdateBroData((List<object>)dataList[i]);
					break;
				case 3:// 길드 보스레이드 보상 타이머
					GuildManager.instance.check_BossRaidReward((List<object>)dataList[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns the reply's Msg text, or an empty string so that callers fall back to the local code
	/// table.
	/// </summary>
	private string GetServerMsg(Dictionary<string, object> _DicRecData)
	{
		if(_DicRecData.ContainsKey(JsonKey.Msg))
			return JsonDecode.toString(JsonKey.Msg, _DicRecData);
		return string.Empty;
	}

	/// <summary>
	/// Ends the current request after an error-code reply. It reads the field sendData, so it must
	/// run while that request is still set. SetMemberCheck gets del(null) with no popup; other
	/// types get an alert showing param. disconnectWWW then drops the queue and stops every
	/// coroutine on this object, sendData is destroyed, and the tutorial is ended.
	/// </summary>
	private void setNetworkErrorCode(PopUpUI _popUi, string param)
	{
    	tk2dUIManager.Instance.InputEnabled = true;
		if ( sendData.type == NetRequest.SetMemberCheck)
		{
			if ( sendData.del != null)
				sendData.del(null);
		}
		else {
			PopUpManager.instance.addNetworkAlertPopDialog(param);
		}
		disconnectWWW();
		sendData.Destroy();
		sendData = null;
		TutoManager.instance.TutoEnd();
	}
	/// <summary>
	/// Same ending as setNetworkErrorCode for an unparsable reply, except that the type and
	/// callback come from data and the alert is PopUpText[1] formatted with the request type. The
	/// field sendData is what gets destroyed, so data and sendData have to be the same request, as
	/// checkReciveData passes them.
	/// </summary>
	private void setNetworkSytaxError(PopUpUI _popUi, NetData data, string param)
	{
    	tk2dUIManager.Instance.InputEnabled = true;
		if ( data.type == NetRequest.SetMemberCheck)
		{
			if ( data.del != null)
				data.del(null);
		}
		else {
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[1], data.type, "NetworkSytaxError"));
		}
		disconnectWWW();
		sendData.Destroy();
		sendData = null;
		
		TutoManager.instance.TutoEnd();
	}

	// 타임아웃이 되면 Del이 호출되지 않고는 접속 재시도 팝업
	private void setTimeOutError(NetData data)
	{
		// Shared by timeouts, network errors and missing URLs: www is dropped and the busy state,
		// input and indicator are restored before the outcome is chosen. Gift purchases end
		// silently; a null request goes to the declined-retry path; SetMemberCheck and
		// DrawItemNotice get del(null) with no popup; every other type raises a retry popup
		// (Notice while a tutorial plays, Choise otherwise) answered by TimeOutPopResult, and sets
		// m_bShowRetryPop so Update holds the queue. sendData is kept for a possible resend.
		StopCoroutine("connectServer");
		if( www != null)
		{
			www.Dispose();
			www = null;
		}
		m_bConnecting = false;
    	tk2dUIManager.Instance.InputEnabled = true;
		UIManager.instance.showNetConnecting(false);

		if ( data != null && data.type == NetRequest.CashBuyItem && data.del == null)
		{
			// Gift Buy Action
			return;
		}
		if ( data == null)
		{
			// With no request to resend, this behaves as a declined retry, which leads to
			// NetErrorReLogin unless sendData holds GetReferenceDB, GetVersion or GetNotice2.
			TimeOutPopResult( PopResult.No, null);
			return;
		}
		// 충전소는 수동 접속 시도
		if ( data.type == NetRequest.SetMemberCheck || data.type == NetRequest.DrawItemNotice)
		{
			// These two types report a timeout to their callback as null and do not set
			// m_bShowRetryPop, so the queue keeps moving.
			if ( data.del != null)
				data.del(null);
		}
		else {
			if ( TutoManager.instance.IsPlay)
			{
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, null, TextData.PopUpText[2], TimeOutPopResult));
			}
			else {
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, TextData.PopUpText[2], TimeOutPopResult));
			}
			TutoManager.instance.TutoEnd();
			m_bShowRetryPop = true;
		}

		TutoManager.instance.TutoEnd();
	}
	
	/// <summary>
	/// Answer to the retry popup. Yes resends sendData directly through connectServer, bypassing
	/// the queue and reusing its built JSON. Any other answer drops the request and the queue;
	/// GetReferenceDB, GetVersion and GetNotice2 then quit the application, and any other type goes
	/// to NetErrorReLogin.
	/// </summary>
	private void TimeOutPopResult(PopResult res, object o)
	{
		m_bShowRetryPop = false;
		
		if ( res == PopResult.Yes)
		{
			StartCoroutine(connectServer( sendData));
		}
		else {
			// The type is read before disconnectWWW and Destroy, since sendData is set to null
			// right after.
			bool isNotLogin = (sendData != null) && ((sendData.type == NetRequest.GetReferenceDB) || (sendData.type == NetRequest.GetVersion) || (sendData.type == NetRequest.GetNotice2));
			disconnectWWW();
			if ( sendData != null)
			{
				sendData.Destroy();
			}
			sendData = null;
			tk2dUIManager.Instance.InputEnabled = true;
			if ( isNotLogin)
			{
				Main.instance.ApplicationQuit();
			}
			else {
				Main.instance.NetErrorReLogin( PopResult.Yes, null);
			}
		}
	}
	
	/// <summary>
	/// Ends the current request with an alert naming its type and the NetResult, then drops the
	/// queue and destroys sendData.
	/// </summary>
	private void setNetworkError(NetData data, NetResult error)
	{
		TutoManager.instance.TutoEnd();
    	tk2dUIManager.Instance.InputEnabled = true;
		PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[1], data.type, error));
		disconnectWWW();
		sendData.Destroy();
		sendData = null;
	}
	
	/// <summary>
	/// Hard reset of the sending state: empties waitQueue, stops every coroutine on this component
	/// (a pending getBaseURL, connectServer or Send_ErrLog included), disposes www and clears both
	/// busy flags. Queued reports in waitErrQueue and the current sendData are left alone; callers
	/// destroy sendData themselves.
	/// </summary>
	private void disconnectWWW()
	{
		waitQueue.Clear();
		StopAllCoroutines();
		if( www != null)
		{
			www.Dispose();
			www = null;
		}
		UIManager.instance.showNetConnecting(false);
		m_bConnecting = false;
		m_bSendingErrLog = false;
	}
	
	private void connectErrorDel(PopResult res)
	{
		// Ignores the popup answer and only resets the sending state.
		disconnectWWW();
	}
	// 다른 액션한 걸로 바꿀 수도있으며, PacketForm을 어떤걸 쓰느냐에 상당히 리스크가 생김
	// 웹은 Post로만을 하지만 Emulator는 Post/Get 둘다 지원할 수 있으니.. Post로 가자.
	// 전송 성능 문제에 따라 달리하면됨
	public void sendMessage(NetRequest type, PacketForm form)
	{
		// Enqueues with no callback; the reply is still parsed and error codes still shown, but
		// nothing receives the data.
		sendMessage(type, form, null);
	}
	public void sendMessage(NetRequest type, PacketForm form, netReceiveDataDel del)
	{
		// Only enqueues: nothing goes out until Update runs with init done, and queued requests
		// leave in call order.
		waitQueue.Enqueue(new NetData(type, form, del));
	}
	public void sendMessage(NetRequest type, PacketForm form, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		// Same, with resultDel, which checkReciveData calls instead of del when Data carries a
		// non-zero ResultCode.
		waitQueue.Enqueue(new NetData(type, form, del, resultDel));
	}
	
	// Request Lobby Agree
	public void getAgree(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetAgree, new PacketForm(), del);
	}
	public void getServerVersion(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData(NetJsonKey.Market, PlatformManager.instance.MarketID);
		// Declining a timeout retry on GetVersion quits the application rather than going to
		// relogin.
		sendMessage( NetRequest.GetVersion, form, del);
	}

    public void getAccountInfo(netReceiveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.KakaoID, PlatformManager.instance.userID);
        form.AddData(NetJsonKey.Market, PlatformManager.instance.MarketID);
        form.AddData(NetJsonKey.OS, (int)URLData.SystemOS);
        form.AddData(NetJsonKey.LgnChn, PlatformManager.instance.LoginChID);
        // SetMemberCheck gets special treatment throughout: its error codes, syntax failures and
        // timeouts call del(null) without a popup, it is never written to the error log, and a
        // non-zero ResultCode shows no popup.
        sendMessage(NetRequest.SetMemberCheck, form, del);
    }

    public void getNotice(int _nLanguageCode, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData("PFIdx", PlatformManager.instance.MarketID);
		form.AddData(NetJsonKey.Version, 41);
		form.AddData(NetJsonKey.LggCd, _nLanguageCode);
		
		// GetNotice2 is one of the three types whose declined timeout retry quits the application.
		sendMessage(NetRequest.GetNotice2, form, del);
	}
	
	public void GetAGResult(string _result, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Info, _result);
		sendMessage(NetRequest.GetNoticeData, form, del);
	}
	
	public void getTableData(int _nLanguageCode, int _nMarketID, int id, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData(NetJsonKey.TableId, id);
		form.AddData(NetJsonKey.Market, _nMarketID);
		form.AddData(NetJsonKey.Version, 41);
		form.AddData(NetJsonKey.LggCd, _nLanguageCode);
		// GetReferenceDB also quits the application when a timeout retry is declined.
		sendMessage(NetRequest.GetReferenceDB, form, del);		
	}

	// 서버에 있는 모든 테이블 데이터를 다운로드 받습니다.
	public void getTableData(int _nLanguageCode, int _nMarketID, List<int> IDList, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		string strTableID = string.Empty;
		// IDs are joined with commas and no spaces: [3, 7, 12] becomes "3,7,12", a single ID gives
		// "3", and an empty list sends an empty string.
		for (int i = 0; i < IDList.Count; ++i)
		{
			strTableID += IDList[i];
			if (i < IDList.Count - 1)
				strTableID += ",";
		}
		form.AddData(NetJsonKey.TableLst, strTableID);
		form.AddData(NetJsonKey.Market, _nMarketID);
		form.AddData(NetJsonKey.Version, 41);
		form.AddData(NetJsonKey.LggCd, _nLanguageCode);
		sendMessage(NetRequest.GetReferenceDB, form, del);	
	}
    // 서버에서 현재 유효한 테이블 목록을 가저옵니다.
	public void getTablePassLstData(netReceiveDataDel del)
	{
        PacketForm form = new PacketForm();

        sendMessage(NetRequest.GetReferenceDBTime, form, del);
	}
	public void getServerTime(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetSerTm, new PacketForm(), del);
	}

	/// <summary>
	/// Enqueues a heartbeat with no callback. checkReciveData ignores its reply entirely, but a
	/// timeout on it still goes through setTimeOutError and its retry popup.
	/// </summary>
	private void SendSessionUpdate()
	{
		// * Heart Beat
		sendMessage(NetRequest.HeartBeat, new PacketForm(true), null);
	}

    /// <summary>
    /// Error reports waiting to be uploaded. Update drains it one at a time when the request queue
    /// is empty and www is free, and disconnectWWW does not clear it.
    /// </summary>
    private Queue<NetData> waitErrQueue = new Queue<NetData>();
    /// <summary>
    /// Queues a report of a failed exchange: user ID, request type, the JSON that was sent and the
    /// received text. SetMemberCheck is never reported. _pSendData must be non-null with its JSON
    /// already built, which holds for the current sendData inside checkReciveData.
    /// </summary>
    private void addNetErrLog(NetData _pSendData, string reciveData)
    {
    	if ( _pSendData.type == NetRequest.SetMemberCheck)
    	{
    		return;
    	}
        PacketForm _applyForm = new PacketForm();
        _applyForm.AddData(NetJsonKey.UserID, UserMain.instance.UserID);
        _applyForm.AddData(NetJsonKey.protocol, _pSendData.type);
        _applyForm.AddData(NetJsonKey.send, _pSendData.data.sendJsonData);
        _applyForm.AddData(NetJsonKey.receive, reciveData);
        waitErrQueue.Enqueue(new NetData(NetRequest.ErrLog, _applyForm, null));
    }

    /// <summary>
    /// Uploads one report outside the normal dispatch. It sets m_bConnecting so Update dequeues
    /// nothing meanwhile and m_bSendingErrLog so no timeout fires, builds the JSON at send time,
    /// and ignores the reply except for logging a network error. A null URL drops the report.
    /// </summary>
    private IEnumerator Send_ErrLog(NetData _pData)
    {
        string sUrlPage = URLData.getURL(_pData.type);
        if (sUrlPage != null)
        {
            m_nConnectTime = 0;
            m_bConnecting = true;
            m_bSendingErrLog = true;
            _pData.data.MakeJsonData();
            www = new WWW(sUrlPage, _pData.data.form());
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
            }
            m_bConnecting = false;
            m_bSendingErrLog = false;
            www.Dispose();
            www = null;
        }
    }
    private Dictionary<string, string> SaveNetProtocol;
    private string SaveFileName = "TestNetProtocol";

    private void SingleGame()
    {
        if (SaveNetProtocol == null &&
            PlayerPrefs.HasKey(SaveFileName))
        {
            string data = PlayerPrefs.GetString(SaveFileName);
        }
        if (SaveNetProtocol == null)
        {
            SaveNetProtocol = new Dictionary<string, string>();
        }
    }


#region - Item Shop - 

	/// <summary>
	/// 주어진 상점 타입의 상점 아이템 목록 얻기
	/// </summary>
	public void SendLoadItemList(ShopType _type, netReceiveDataDel del)
	{
		// Like most senders from here on this builds PacketForm(true); InitNet, getAgree,
		// getServerVersion, getAccountInfo, getNotice, getTableData, getTablePassLstData,
		// getServerTime, registerReq and login build it with no argument.
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.ShopTp, (int)_type);
		sendMessage(NetRequest.ItemLst, form, del);
	}
	/// <summary>
	/// 주어진 종류 상점의 리스트 갱신 ( 유료/골드 )
	/// </summary>
	public void SendRefreshItemList(ShopType _type, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.ShopTp, (int)_type);
		sendMessage(NetRequest.RsShop, form, del);
	}
	
	/// <summary>
	/// 아이템 구입.
	/// </summary>
	public void SendBuyItem(ShopType _type, int _idx, int _nPrice, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.ShopTp, (int)_type);
		form.AddData(NetJsonKey.ShopIdx, _idx);
        form.AddData(NetJsonKey.Price, _nPrice);
		// resultDel receives the Data of a reply with a non-zero ResultCode, so del only sees
		// successful purchases.
		sendMessage(NetRequest.BuyItem, form, del, resultDel);
	}
	public void SendBuyWtBell(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BuyWtBell, form, del);
	}
	
	// _IsMultuse값이 fasle면 1회구매 true면 1개 구매 합쳐서 4000원
	public void SendBuyGold(bool _IsMultiUse, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MultiUse, _IsMultiUse);
		sendMessage(NetRequest.GoGs, form, del);
	}
	public void SendBuySkPo(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);		
		sendMessage(NetRequest.BuySkP, form, del);
	}
	// 구슬소환
	public void SendDrawItem(int _drawCnt, bool _isFree, MoneyType _goods, int _conFlg, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		// IsPlay is read when this method runs, not when Update later sends the request.
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		form.AddData(NetJsonKey.DrawCnt, _drawCnt);
		form.AddData(NetJsonKey.FreeFlg, _isFree);
		form.AddData(NetJsonKey.ItTp, (int)_goods);
		form.AddData(NetJsonKey.ConFlg, _conFlg);
		sendMessage(NetRequest.DrawItem, form, del);
	}
	public void SendSelDrawItem(int _monCft, int _jobTp, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.MonCft, _monCft);
		form.AddData(NetJsonKey.JobTp, _jobTp);
		sendMessage(NetRequest.SelDrawItem, form, del);
	}
	public void SendAlchemysDrawItem(MoneyType _itTp, int _price, int _drawCnt, int _reGacha, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.ItTp, (int)_itTp);
		form.AddData(NetJsonKey.Price, _price);
		form.AddData(NetJsonKey.DrawCnt, _drawCnt);
		form.AddData(NetJsonKey.RandKind, _reGacha);
		
		sendMessage(NetRequest.AlchemysDrawItem, form, del);
	}

	#region - Cash Shop -
	public void SendBuyCash(int _nEvtIdx, string _result, string _signature, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.EvIdx, _nEvtIdx);
		form.AddData(NetJsonKey.Result, _result);
		form.AddData(NetJsonKey.Signature, _signature);
		// With a null del, CashBuyItem replies are ignored and its timeouts end silently without
		// the retry popup; with a del it is handled like any other request.
		sendMessage(NetRequest.CashBuyItem, form, del);
	}
	public void SendBuyCashEditor(int _nEvtIdx, int _itType, int _itIDX, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.EvIdx, _nEvtIdx);
		form.AddData(NetJsonKey.ItTp, _itType);
		form.AddData(NetJsonKey.ItIdx, _itIDX);
		// CashBuyItem_dev is a separate request type, so the null-del special cases for
		// CashBuyItem do not apply to it.
		sendMessage(NetRequest.CashBuyItem_dev, form, del);
	}
    public void SendFirstBuyRewardList(netReceiveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.FirstBuyRwdLst, form, del);
    }
	
	public void SendGetShopEventList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.ShopNumEvtLst, form, del);
	}
	// 젬이벤트 교환 리스트 호출
	public void SendGetTradeEventList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.ChgItemLst, form, del);
	}
	
	// 젬이벤트 교환 구매
	public void SendBuyTradeEventItem(int _shopIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ShopIdx, _shopIdx);
		sendMessage(NetRequest.BuyChgItem, form, del);
	}
	
	public void SendLoadVIPItemList(ShopType _type, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ShopTp, (int) _type);
		sendMessage(NetRequest.VIPItemLst, form, del);
	}
	
	public void SendBuyVIPItem(ShopType _type, int _shopIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ShopTp, (int)_type);
		form.AddData(NetJsonKey.ShopIdx, _shopIdx);
		sendMessage(NetRequest.BuyVIPItem, form, del);
	}
	
	// 초과 샀을 때 고지값 
	public void SendDrawItemNotice(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		// DrawItemNotice timeouts call del(null) instead of raising the retry popup.
		sendMessage(NetRequest.DrawItemNotice, form, del);
	}

	public void SendDrawItemDoubleEventLst(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.DrawItemEventLst, form, _del);
	}
	
	public void SendChlTwShopBuyLst(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		sendMessage(NetRequest.ChlTwShopBuyLst, form, del);
	}
	
	public void SendChlTwShopBuyItem(int _slotNum, int _itTp, int _itIdx, int _itNum, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(JsonKey.SlotNum, _slotNum);
		form.AddData(JsonKey.ItTp, _itTp);
		form.AddData(JsonKey.ItIdx, _itIdx);
		form.AddData(JsonKey.ItNum, _itNum);
		sendMessage(NetRequest.ChlTwShopBuyItem, form, _del);
	}
	#endregion
#endregion
	
#region - Guild -
	public void SendCreateGuild(string _sName, string _sIntro, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudNm, _sName);
		form.AddData(NetJsonKey.GudDec, _sIntro);
		sendMessage(NetRequest.CreateBldAlc, form, del);
	}

	public void SendGuildJoin(int _nGudIdx, int _nMainPartyPower, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.GudIdx, _nGudIdx);
		form.AddData(NetJsonKey.MainPtnFP, _nMainPartyPower);
		sendMessage(NetRequest.BldAlcJoin, form, del);
	}

	public void SendGuildOut(long _lUserID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.OutUserID, _lUserID);
		sendMessage(NetRequest.BldAlcOut, form, del);
	}

	public void SendSetGuildName(string _name, netReceiveDataDel del)
	{
		// BldAlcChgOpt carries all five guild fields, so this re-sends the current intro, notice,
		// join type and minimum level from GuildManager's myGuildData with only the name replaced;
		// myGuildData has to be loaded first.
		GuildData myGuild = GuildManager.instance.myGuildData;
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudNm, _name);
		form.AddData(NetJsonKey.GudDec, myGuild.info);
		form.AddData(NetJsonKey.GudNoti, myGuild.notice);
		form.AddData(NetJsonKey.NowJoinFlg, myGuild.joinType);
		form.AddData(NetJsonKey.MinUserLv, myGuild.limitLevel);
		sendMessage(NetRequest.BldAlcChgOpt, form, del);
	}

	public void SendSetGuildOption(	string _intro, 
									string _notice, 
									int _joinType, 
									int _minLv, netReceiveDataDel del)
	{
		// Counterpart of SendSetGuildName: the stored guild name is re-sent unchanged and the
		// other four fields come from the arguments.
		GuildData myGuild = GuildManager.instance.myGuildData;
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudNm, myGuild.name);
		form.AddData(NetJsonKey.GudDec, _intro);
		form.AddData(NetJsonKey.GudNoti, _notice);
		form.AddData(NetJsonKey.NowJoinFlg, _joinType);
		form.AddData(NetJsonKey.MinUserLv, _minLv);
		sendMessage(NetRequest.BldAlcChgOpt, form, del);		
	}

	public void SendGuildLeaderLeave(long _userID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.HeadUserID, _userID);
		sendMessage(NetRequest.ChgBldAlcHead, form, del);		
	}

	public void SendChgSubHeadUser(List<long> _userIDList, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.SubUserLst, _userIDList);
		sendMessage(NetRequest.ChgSubHeadUser, form, del);		
	}
	
	public void SendRecommendGuildList(int _nCallCnt, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.CallCnt, _nCallCnt);
		sendMessage(NetRequest.FindBldAlcLst, form, del);
	}

	public void SendGuildInfo(int _nGudIdx, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcLobby, form, del, resultDel);
	}

	public void SendGuildRecruitList(int _nGudIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudIdx, _nGudIdx);
		sendMessage(NetRequest.BldAlcJoinLst, form, del);
	}

	public void SendGuildJoinAccept(long _nUserID, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ApprvlUserID, _nUserID);
		sendMessage(NetRequest.BldAlcApprvl, form, del, resultDel);
	}

	public void SendGuildJoinReject(long _nUserID, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.RjctnUserID, _nUserID);
		sendMessage(NetRequest.BldAlcRjctn, form, del, resultDel);
	}

	public void SendGuildSearch(string _sGudName, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudNm, _sGudName);
		sendMessage(NetRequest.FindBldAlc, form, del);
	}

	public void SendGuildDetailInfo(int _nGudIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudIdx, _nGudIdx);
		sendMessage(NetRequest.BldAlcDetail, form, del);
	}

	public void SendGuildRankingList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcRank, form, del);
	}

	public void SendGuildDispatch(int _nMonIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nMonIdx);
		sendMessage(NetRequest.MonDsp, form, del);
	}

	public void SendGetGuildRaidInfo(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcRaid, form, del);
	}

	public void SendGuildEncourage(long[] _userID, int _kind, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.EncgUserIDLst, _userID);
		form.AddData(NetJsonKey.EncgKind, _kind);
		sendMessage(NetRequest.BldAlcUserEncg, form, del);
	}
	
	// 용기 얻기
	public void SendGuildGetEncouragePoint(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcGetEncg, form, del);
	}
	
	// 용기 기록
	public void Send_BldAlcEncgHis(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		
		sendMessage(NetRequest.BldAlcEncgHis, form, del);
	}
	
	public void Send_GuildRaidStart( int _nStgIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIdx);
		sendMessage(NetRequest.BldAlcRaidStart, form, del);
	}
	public void Send_GuildRaidEnd( int _nStgIdx, int _nDmg, int _checkID,List<int> _checkData, netReceiveDataDel del)
	{
		// Damage of 0 or less is sent as 1: -5 and 0 both become 1, while 250 stays 250.
		if ( _nDmg <= 0)
		{
			_nDmg = 1;
		}
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIdx);
		form.AddData(NetJsonKey.RaidDmg, _nDmg);
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkData);
		sendMessage(NetRequest.BldAlcRaidResult, form, del);
	}
	
	public void Send_GuildRaidTarget ( int _nStgIdx, int _nNowStgIdx, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.SetStgIdx, _nStgIdx);
		form.AddData(NetJsonKey.NowStgIdx, _nNowStgIdx);
		
		sendMessage(NetRequest.BldAlcSetRaidStg, form, del, resultDel);
	}
	
	// 주간 전 주 보스를 잡은 길드원들을 대상으로 한 기존 기여도 기반 랭킹에
	// 지난 주간 보스레이드 당시 보여준 스테이지 번호 만큼의 추가 보상을 받을 수 있는 랭킹 추가
	public void Send_BldAlcRaidRwdRk(netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcRaidRwdRk, form, del, resultDel);
	}
	#region - Guild Match - 
	// 랭킹전 상대 리스트 얻기
	public void Send_GuildBattleMatchList(netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		
		sendMessage( NetRequest.BldAlcMatchPtn, form, _del, _resultDel);
	}
	// 랭킹전 상대 리스트 리셋하기
	public void Send_GuildBattleMatchListReset(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Ofs, 0);
		
		sendMessage(NetRequest.BldAlcMatchReset, form, _del);
	}
	// 6연습전 시작
	public void Send_BldAlcFightStart(int _ptnNum, netReceiveDataDel _del)
	{
 		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnNum, _ptnNum);
		
		sendMessage(NetRequest.BldAlcFightStart, form, _del);
	}
	// 6연습전 종료
	public void Send_BldAlcFightEnd(int _ptnNum, int _winGudIdx, int _killCount, int _checkID, List<int> _checkData, netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
 		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnNum, _ptnNum);
		form.AddData(NetJsonKey.WinGudIdx, _winGudIdx);
		form.AddData(NetJsonKey.KillMonCnt, _killCount);
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkData);
		sendMessage(NetRequest.BldAlcFightEnd, form, _del, _resultDel);
	}
	// 돌격대 설정
	public void Send_BldAlcVanguard(List<int> _firstTeamLst, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudMemLst, _firstTeamLst);

		sendMessage(NetRequest.BldAlcVanguard, form, _del);
	}
	// 일일 랭킹전 횟수 리셋
	public void Send_RsGudRkCnt(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.RsGudRkCnt, form, _del);
	}
	#endregion - Guild Match -
	
	// 길드 전투 히스토리
	public void SendGuildBattleHistory(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BldAlcFightHis, form, _del);
	}
#endregion	

#region - Bro Function -
	// 브로추천 리스트 불러오기
	public void SendBroListRecommend(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		
		sendMessage( NetRequest.BroLstRecm, form, _del);
	}
	
	// 브로 검색
	public void SendBroSearch( string _name, netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.NickName, _name);
		
		sendMessage( NetRequest.BroNickFind, form, _del, _resultDel);
	}

	// 브로 초대
	public void SendBroInvite( long _userID, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.SBUserID, _userID);
		
		sendMessage( NetRequest.BroInvite, form, _del);
	}
	
	// 브로 끊기
	public void SendBroCut( int _conIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.ConIdx, _conIdx);
		
		sendMessage( NetRequest.BroCut, form, _del);
	}
	
	// 브로 리스트 불러오기
	public void SendMyBroList( netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		
		sendMessage( NetRequest.MyBroLst, form, _del);
	}
	
	// 브로 보상 정보
	public void SendBroRewardView( netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		
		sendMessage( NetRequest.BroRewardView, form, _del);
	}

	// 브로 보상 받기
	public void SendGetBroReward( int _conIdx, int _rwdLv, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.ConIdx, _conIdx);
		form.AddData( NetJsonKey.RwdUserLv, _rwdLv);
		
		sendMessage( NetRequest.BroRewardRecv, form, _del);
	}

	// 브로 히스토리
	public void Send_BroHis( netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		
		sendMessage( NetRequest.BroHis, form, _del);
	}
	
	// 브로 전투력 선물
	public void Send_BroActPwGift( int _conIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.ConIdx, _conIdx);		
		sendMessage( NetRequest.BroActPwGift, form, _del);
	}
	
	// 브로 일괄 전투력 선물
	public void Send_BroActPwGift( List<int> _conIdx, netReceiveDataDel _del)
	{
		// Built by concatenation starting from null, which C# string concatenation treats as
		// empty: [3, 5] becomes "3,5" and [8] becomes "8", while an empty list leaves it null. The
		// other overload sends a single int under the same ConIdx key.
		string sConIdxList = null;
		for ( int i=0; i<_conIdx.Count; ++i)
		{
			sConIdxList += _conIdx[i].ToString();
			if ( i != (_conIdx.Count - 1))
			{
				sConIdxList += ",";
			}
		}
		
		PacketForm form = new PacketForm( true);
		form.AddData( NetJsonKey.ConIdx, sConIdxList);
		sendMessage( NetRequest.BroActPwGift, form, _del);
	}
#endregion
#region - Guild Raid -
	// 길드 레이드 Info
	public void Send_BldAlcRaidJoinInfo( netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);	
		sendMessage( NetRequest.BldAlcRaidJoinInfo, form, _del, _resultDel);		
	}
#endregion 
#region - PVP Scene -
	// 메인 정보 조회 - 
	public void Send_TownEnter(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		
		sendMessage( NetRequest.AlbaEnter, form, del);
	}
	
	// 알바 시작
    public void Send_AlbaStart(TownType _type, int _albaIndex, int _makeHour, List<int> _monLst, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.AlbaKind, (int)_type);
		form.AddData(NetJsonKey.AlbaIdx, _albaIndex);
		form.AddData(NetJsonKey.AlbaHour, _makeHour);
		form.AddData(NetJsonKey.MonLst, _monLst);
		sendMessage( NetRequest.AlbaStart, form, del);
	}
	// 알바 보상받기
	public void Send_AlbaReward(int _albaIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.AlbaIdx, _albaIndex);
		
		sendMessage( NetRequest.AlbaReward, form, del);
	}
	
	// 약탈자 목록
	public void Send_PlunderLst( netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage( NetRequest.PlunderLst, form, del);
	}
	
	// 약탈시작
	public void Send_PlunderStart( long _targetUserID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.Target, _targetUserID);
		sendMessage( NetRequest.PlunderStart, form, del);
	}
	
	// 약탈 로그
	public void Send_PlunderLog( netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage( NetRequest.PlunderLog, form, del);
	}
#endregion
#region - Free Combat -
	// 자유 전투 들어 가기 (일일 횟수 체크)
	public void Send_FreCmyEnter(bool _bReset, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Reset, _bReset);
		sendMessage( NetRequest.FreCmyEnter, form, del);
	}
	
	// 자유전투 보상
	public void Send_FreCmyRwd(int _listIndex, bool _bReward, double _damage, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.LstIdx, _listIndex);
		form.AddData(NetJsonKey.Reward, _bReward);
		form.AddData(NetJsonKey.TapDmg, _damage);
		
		sendMessage( NetRequest.FreCmyRwd, form, del);
	}

	// 자유전투 시작
	public void Send_FreCmyStart(List<int> monList, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.MonLst, monList);
		sendMessage( NetRequest.FreCmyStart, form, del);
	}
	
	// 자유전투 보스대장간
	public void FreCmyBossReset(bool _bCommit, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm( true);
		form.AddData(NetJsonKey.Commit, _bCommit);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		sendMessage( NetRequest.FreCmyBossReset, form, del);
	}
#endregion
#region - Login -

	public void	registerReq(string _nickname, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData(NetJsonKey.KakaoID, PlatformManager.instance.userID);
		form.AddData(NetJsonKey.Market, PlatformManager.instance.MarketID);
		// PNID is fetched from NativeBinding.getCUID only when URLData has none, and stored there
		// so later registration or login calls reuse it.
		if ( string.IsNullOrEmpty ( URLData.PNID) == true)
		{
			URLData.PNID = NativeBinding.getCUID();
		}
		form.AddData(NetJsonKey.PNID, URLData.PNID);
		form.AddData(NetJsonKey.NickName, _nickname);
		form.AddData(NetJsonKey.UserURL, "");
		form.AddData(NetJsonKey.LggCd, Main.instance.language);
		form.AddData(NetJsonKey.CtyCd, NativeBinding.getCountry().ToLower());
		form.AddData(NetJsonKey.LgnChn, PlatformManager.instance.LoginChID);
		// 디바이스의 Local time - GM time => UTC - device time
		form.AddData(NetJsonKey.DiffMin, (int)(System.DateTime.Now-System.DateTime.UtcNow).TotalMinutes);
		
		sendMessage(NetRequest.SetMemberJoin, form, del);
	}
	
	public void GetUserInfo(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetUserInfo, new PacketForm(true),  del);
	}
	public void setBinding(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.KakaoID, PlatformManager.instance.userID);
		form.AddData(NetJsonKey.LgnChn, PlatformManager.instance.LoginChID);
		sendMessage(NetRequest.ChgLgnChn, form, del);
	}
	
	public void login(string _sID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData(NetJsonKey.KakaoID, PlatformManager.instance.userID);
		form.AddData(NetJsonKey.Market, PlatformManager.instance.MarketID);
		// Reuses the PNID stored by registerReq or an earlier login, fetching it only when none is
		// stored.
		if ( string.IsNullOrEmpty ( URLData.PNID) == true)
		{
			URLData.PNID = NativeBinding.getCUID();
		}
		form.AddData(NetJsonKey.PNID, URLData.PNID);
		form.AddData(NetJsonKey.UserURL, "");
		form.AddData(NetJsonKey.Version, 41);
		form.AddData(NetJsonKey.LgnChn, PlatformManager.instance.LoginChID);
		sendMessage(NetRequest.SetMemberLogin, form, del);
	}	
#endregion
#region - Post -
	public void GetPostData( netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetPostLst, new PacketForm(true), del);
	}
	
	public void GetAddedItem(string _postIDX, int _month, netReceiveDataDel del, int _flag)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GbPstIdx, _postIDX);
		form.AddData(NetJsonKey.Month, _month);
		form.AddData(NetJsonKey.GetFlg, _flag);
		sendMessage(NetRequest.GetPostRecv, form, del);
	}
#endregion

#region - Mission -
	
	public void GetMissionData( MissionType _type, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.MsnTp, (int)_type);
		sendMessage(NetRequest.GetMsnLst, form, del);
	}
	
	public void GetAllMissionData( netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetAllMsnLst, form, del);
	}
	
	public void GetMissionReward(int _nIdx, netReceiveDataDel del, netReceiveDataDel resultDel = null)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MsnIdx, _nIdx);
		sendMessage(NetRequest.GetMissionReward, form, del, resultDel);
	}
	
	// 스페셜 컴플릿 미션
	public void GetSpComMissionReward(int _nType, netReceiveDataDel del, netReceiveDataDel resultDel = null)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.RwdMsnTp, _nType);
		sendMessage(NetRequest.GetMsnComRwd, form, del, resultDel);
	}
#endregion
#region - OPTION -
	public void SendMemeberQuit(netReceiveDataDel del)
	{
		sendMessage (NetRequest.SetMemberQuit, new PacketForm(true), del);
	}
	public void GetThumbnailList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetTbnLst,  form, del);
	}
	
	// 유저 옵션 정보 수정
	public void SendSetUserInfo(SupportLanguage _language = SupportLanguage.Max, netReceiveDataDel del = null)	
	{
		PacketForm form = new PacketForm(true);
		// TbnTp is RepMonIdx shifted right by 7 bits, which for non-negative values is division by
		// 128 rounded down: 300 gives 2 and 127 gives 0.
		form.AddData(JsonKey.TbnTp, (UserMain.instance.RepMonIdx >> 7));
		form.AddData(JsonKey.RepMonIdx, (UserMain.instance.RepMonIdx));
		form.AddData(JsonKey.BdIdx, UserMain.instance.FrmIdx);
		// PFlg sets bit i for every notification option that is false: options [true, false,
		// false, true] set bits 1 and 2, giving 6, and all-true options give 0.
		int byteValue = 0;
		for ( int i=0; i<UserMain.instance.NotificationOptionValue.Length; ++i)
		{
			if ( UserMain.instance.NotificationOptionValue[i] == false)
			{
				byteValue += 1 << (i & 31);
			}
		}
		form.AddData(JsonKey.PFlg, byteValue);

		// The default Max is replaced by Main's current supportLanguage before sending.
		if ( _language == SupportLanguage.Max)
			_language = Main.instance.supportLanguage;
		
		form.AddData( JsonKey.LggCd, (int)_language);
		sendMessage(NetRequest.SetUserInfo,  form, del);
	}
#endregion

#region - Chat ? -
	public void SendGetChat( int _chatType, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(JsonKey.ChatTp, _chatType);
		sendMessage(NetRequest.GetChat, form, del);
	}
	
	public void SendSetChat( int _chatType, int _sendUserID, string _msg, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(JsonKey.ChatTp, _chatType);
		form.AddData(JsonKey.SndUserID, _sendUserID);
		form.AddData(JsonKey.Msg, _msg);
		sendMessage(NetRequest.SetChat, form, del);
	}
	
	public void SendGetChatBlock( netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetChatBlc, form, del);
	}
	
	public void SendSetChatBlock( bool _block, int _userID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		// Blocking sends BlcClrTp 0, unblocking sends 1.
		form.AddData(JsonKey.BlcClrTp, (_block==true)?0:1);
		form.AddData(JsonKey.BlcClrUserID, _userID);
		sendMessage(NetRequest.SetChatBlc, form, del);
	}
#endregion


#region - 기타 기능 -
    public void SendChangeNick(string _sNickName, netReceiveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.NickName, _sNickName);
        
        sendMessage(NetRequest.ChgNkNm, form, del);
    }
#endregion

#region - TEST -
    public void Send_RemoveMember(netReceiveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        
        sendMessage(NetRequest.RemoveMember, form, del);
    }
#endregion

#region - PvP 전투력 강화 관련
	// 스킬 배열에 대한 Setting 메시지 전송
	public void Send_LearnTapSkill(string _tapInfo, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.TapLst, _tapInfo);
		
		sendMessage( NetRequest.TapRfnmnt, form, del);
	}
	public void Send_SetTabUI( int _bit, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.TutoBit, _bit);
		
		sendMessage( NetRequest.SetTabUI, form, del);
	}
#endregion
#region - EVENT BOARD
	// 타이틀 정보
	public void SendGetEventTitleInfo(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetMsnTitInfo, form, del);
	}
	// 일반 이벤트
	public void SendGetAllEventList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetAllMsnEvLst, form, del);
	}
	
	// 접속 이벤트 리스트 가져 오기
	public void SendGetLoginEventList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetLgnEvLst, form, del);
	}
	
	// 접속 이벤트 보상 받기
	public void SendGetLoginEventReward(int _idx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.EvIdx, _idx);
		sendMessage(NetRequest.GetLgnEvRwd, form, del);
	}
	
	// 미션 이벤트 정보
	public void SendGetEventMissionInfo(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetMsnEvInfo, form, del);
	}

	// 미션 이벤트 리스트
	public void SendGetEventMissionList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetMsnEvLst, form, del);
	}

	// 미션 이벤트 보상
	public void SendGetEventMissionReward(int _idx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.MsnEvIdx, _idx);
		sendMessage(NetRequest.GetMsnEvRwd, form, del);
	}

	// 패키지 이벤트 리스트
	public void SendGetPackageEventList(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetPkgEvLst, form, del);
	}

	// 레벨 전투력 패키지 구매.
	public void SendBuyLevelEvent(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.SetGwEvt,  form, del);
	}
#endregion

#region - Cooopon - 
	public void SendGetCouponReward(string _coupon, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.CpNum, _coupon);
		sendMessage(NetRequest.GetCooponReward, form, del);
	}
#endregion
#region - Achievement
	// 업적 리스트
	public void Send_GetAchiLst(netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.GetAchiLst, form, del);
	}
	
	public void Send_GetAchiReward(int _achiIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.AchiIdx, _achiIdx);
		sendMessage(NetRequest.GetAchiReward, form, del);
	}
#endregion
	// 테스트용 로그 아웃
	public void TestOut(netReceiveDataDel del)
	{
		sendMessage(NetRequest.TestOut, new PacketForm(true), del);
	}

	public void Send_SetMemberMon(string _UnitLst, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData( NetJsonKey.ChoMonLst, _UnitLst);

		sendMessage( NetRequest.SetMemberMon, form, del);
	}

	#region - 메인 화면 UI 해금 -
		public void Send_GetUIRwd( int _uiType, netReceiveDataDel del)
		{
			PacketForm form = new PacketForm( true);
			form.AddData( NetJsonKey.MemIdx, _uiType);
	
			sendMessage( NetRequest.GetUIRwd, form, del);
		}
	#endregion

	#region - attendance -
		public void SendGetAtdEvRwd(int _atdEvIdx, netReceiveDataDel _del)
		{
			PacketForm form = new PacketForm(true);
			form.AddData(NetJsonKey.AtdEvIdx, _atdEvIdx);
			sendMessage(NetRequest.GetAtdEvRwd, form, _del);
		}
	#endregion
	
	#region - 인접 스킬 관련 -
		public void Send_SetTeamSkill(List<List<int>> skillList, netReceiveDataDel _del)
		{
			PacketForm form = new PacketForm(true);
			form.AddData(NetJsonKey.TeamSkillLst, skillList);
			sendMessage(NetRequest.SetTeamSkill, form, _del);
		}
	#endregion

#region - Elba -
	public void Send_ElbaEnter(bool _bReset, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Reset, _bReset);
		sendMessage(NetRequest.ElbaEnter, form, del);
	}
	public void Send_ElbaEnd(int _elbaIndex, bool _bClear, List<object> _heroStatus, List<object> _monStatus, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ElbaIdx, _elbaIndex);
		form.AddData(NetJsonKey.ElbaClr, _bClear);
		form.AddData(NetJsonKey.MonStatus, _heroStatus);
		form.AddData(NetJsonKey.ElbaMonStatus, _monStatus);
		sendMessage(NetRequest.ElbaEnd, form, del);
	}
	public void Send_ElbaEnd(int _elbaIndex, bool _bClear, List<object> _heroStatus, List<object> _monStatus, int _checkID, List<int> _checkData, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ElbaIdx, _elbaIndex);
		form.AddData(NetJsonKey.ElbaClr, _bClear);
		form.AddData(NetJsonKey.MonStatus, _heroStatus);
		form.AddData(NetJsonKey.ElbaMonStatus, _monStatus);
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkData);
		sendMessage(NetRequest.ElbaEnd, form, del);
	}
	public void Send_ElbaReward(int _elbaIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ElbaIdx, _elbaIndex);
		sendMessage(NetRequest.ElbaReward, form, del);
	}
	public void Send_ElbaSntmBuf(int _elbaIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ElbaIdx, _elbaIndex);
		sendMessage(NetRequest.ElbaSntmBuf, form, del);
	}
#endregion

#region - Stage -
	public void Send_StageStart(int _nStgIDX, int[] aPartyUnits, bool bPartySend, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.MonLst, aPartyUnits);
		// SetPtFlg is added, as 0, only when bPartySend is true; otherwise the key is absent.
		if ( bPartySend)
		{
			form.AddData(NetJsonKey.SetPtFlg, 0);
		}
		sendMessage(NetRequest.StgStart, form, del);
	}
	public void Send_ReqStageStart(int _nStgIDX, int[] aPartyUnits, bool bPartySend, long _requestUserID, int _requestIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.MonLst, aPartyUnits);
		form.AddData(NetJsonKey.ReqUserID, _requestUserID);
		form.AddData(NetJsonKey.ReqIdx, _requestIdx);
		if ( bPartySend)
		{
			form.AddData(NetJsonKey.SetPtFlg, 0);
		}
		sendMessage(NetRequest.StgStart, form, del);
	}
	public void SendEliteEnterReset(int _nStgIDX, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		sendMessage(NetRequest.RsDgnCnt, form, del);
	}
	public void Send_UseTicket(int _nStgIDX, int _nStgMode, int _nTicketCount, netReceiveDataDel del)
	{
		Send_UseTicket(_nStgIDX, _nStgMode, _nTicketCount, del, null);
	}
	public void Send_UseTicket(int _nStgIDX, int _nStgMode, int _nTicketCount, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.StgMd, _nStgMode);
		form.AddData(NetJsonKey.ClkCnt, _nTicketCount);
		form.AddData(NetJsonKey.ClrTk, true);
		sendMessage(NetRequest.ClrTk, form, del, _resultDel);
	}
	public void Send_StageEnd(int _nStgIDX, int _nStgStarNum, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.StgClr, _nStgStarNum);
		sendMessage(NetRequest.StgEnd, form, del, _resultDel);
	}
	public void Send_ReqStageEnd(int _nStgIDX, int _nStgStarNum, long _requestUser, int _ReqIdx, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.StgClr, _nStgStarNum);
		form.AddData(NetJsonKey.ReqUserID, _requestUser);
		form.AddData(NetJsonKey.ReqIdx, _ReqIdx);
		sendMessage(NetRequest.StgEnd, form, del, _resultDel);
	}
	public void Send_ReqStageEnd(int _nStgIDX, int _nStgStarNum, int _checkID, List<int> _checkList, long _requestUser, int _ReqIdx, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.StgClr, _nStgStarNum);
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkList);
		form.AddData(NetJsonKey.ReqUserID, _requestUser);
		form.AddData(NetJsonKey.ReqIdx, _ReqIdx);
		sendMessage(NetRequest.StgEnd, form, del, _resultDel);
	}
	public void Send_StageEnd(int _nStgIDX, int _nStgStarNum, int _checkID, List<int> _checkList, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _nStgIDX);
		form.AddData(NetJsonKey.StgClr, _nStgStarNum);
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkList);
		sendMessage(NetRequest.StgEnd, form, del, _resultDel);
	}
	public void Send_Adv(netReceiveDataDel del)
	{
		sendMessage(NetRequest.Adv, new PacketForm(true), del);
	}
	public void Send_RdCho(int nStgIndex, int nRdChoCnt, string sColor, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, nStgIndex);
		form.AddData(NetJsonKey.RdChoCnt, nRdChoCnt);
		form.AddData(NetJsonKey.BlueORRed, sColor);
		sendMessage(NetRequest.RdCho, form, del);
	}
#endregion

#region - Rank Battle 15 -
	public void Send_RankBattle15Enter(netReceiveDataDel del)
	{
		sendMessage(NetRequest.Rk15_Enter, new PacketForm(true), del);
	}
	public void Send_getRankMatchUsers15(netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		sendMessage(NetRequest.Rk15MatchPtn, new PacketForm(true), del, resultDel);
	}
	public void Send_getRankMatchUsers15(netReceiveDataDel del)
	{
		Send_getRankMatchUsers15(del, null);
	}
	public void SendRankBattle15EnterReset(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RsRk15Cnt, new PacketForm(true), del);
	}
	public void SendRankBattle15CoolReset(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RsRk15CTm, new PacketForm(true), del);
	}
	public void GetRankBattle15His(netReceiveDataDel del)
	{
		sendMessage(NetRequest.Rk15His, new PacketForm(true), del);
	}
	public void Send_RankBattle15Start(long _userID, int _battlePower, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnID, _userID);
		form.AddData(NetJsonKey.PtnMonFP, _battlePower);
		sendMessage(NetRequest.Rk15Fight, form, del);
	}
	public void Send_RankBattleEnd(long _userID, bool[] _bWinArr, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		// The results become 1 and 0 joined by commas: [true, false, true] gives "1,0,1". Starting
		// from null, an empty array leaves it null; winList only feeds this string.
		string sWinList = null;
		List<int> winList = new List<int>();
		for ( int i=0; i<_bWinArr.Length; ++i)
		{
			winList.Add(_bWinArr[i] ? 1 : 0);
			sWinList += winList[i].ToString();
			if ( i != (_bWinArr.Length - 1))
			{
				sWinList += ",";
			}
		}
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnID, _userID);
		form.AddData(NetJsonKey.WinLst, sWinList);
		sendMessage(NetRequest.Rk15End, form, del, _resultDel);
	}
#endregion

#region - Rank Battle -
	public void Send_PvpEnter(netReceiveDataDel del)
	{
		sendMessage(NetRequest.Enter, new PacketForm(true), del);
	}
	public void Send_PvpEnter(netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		sendMessage(NetRequest.Enter, new PacketForm(true), del, resultDel);
	}
	public void Send_RankFight(long _enemyUserID, int _nRkIdx, int _nMonFP, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnUserID, _enemyUserID);
		form.AddData(NetJsonKey.PtnRkIdx, _nRkIdx);
		form.AddData(NetJsonKey.PtnMonFP, _nMonFP);
		sendMessage(NetRequest.RkFight, form, del);
	}
	public void Send_RankFightEnd(int _nPtnNum, bool _bWin, int _checkID, List<int> _checkData, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnNum, _nPtnNum);
		form.AddData(NetJsonKey.WinFlg, (_bWin ? 1 : 0));
		form.AddData(NetJsonKey.CheckID, _checkID);
		form.AddData(NetJsonKey.CheckData, _checkData);
		sendMessage(NetRequest.RkEnd, form, del, resultDel);
	}
	public void Send_getRankMatchUsers(netReceiveDataDel del)
	{
		Send_getRankMatchUsers(del, null);
	}
	public void Send_getRankMatchUsers(netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		sendMessage(NetRequest.MatchPtn, new PacketForm(true), del, resultDel);
	}
	public void GetRankHis(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RkHIs, new PacketForm(true), del);
	}
	public void SendRankCoolReset(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RsRkCTm, new PacketForm(true), del);
	}
	public void SendRankEnterReset(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RsRkCnt, new PacketForm(true), del);
	}
	public void Send_RankList(NetRequest _type, netReceiveDataDel del)
	{
		// Sends whichever ranking request type the caller names, with an empty body.
		sendMessage(_type, new PacketForm(true), del);
	}
	public void Send_RankList(NetRequest _type, int _stageIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _stageIndex);
		sendMessage(NetRequest.BldAlcRaidWeekRkLst, form, del);
	}
#endregion

#region - Dungeon -
	public void Send_GetDgnLst(DungeonType _type, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.DgnTp, (int)_type);
		sendMessage(NetRequest.GetDgnLst, form, del);
	}
	public void Send_ResetDungeonCnt(DungeonType _type, int _stgIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.DgnTp, (int)_type);
		form.AddData(NetJsonKey.StgIdx, _stgIdx);
		sendMessage(NetRequest.RsSpcDgnCnt, form, del);
	}
	public void Send_CbrStart(int _enterLevel, int _worldNum, netReceiveDataDel del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.InUserLv, _enterLevel);
		form.AddData(NetJsonKey.CbrIdx, _worldNum);
		sendMessage(NetRequest.CbrStart, form, del, _resultDel);
	}
	public void Send_CbrEnd(bool _bWin, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		// Level and world come from the raid table entry for RaidManager's current RaidStageIndex
		// rather than from arguments, so that entry has to exist; they fill the same two keys
		// Send_CbrStart sends.
		RealRaidTableData raidData = TableDataManager.instance.get_RealRaidTableData(RaidManager.instance.RaidStageIndex);
		form.AddData(NetJsonKey.WinFlg, (_bWin ? 1 : 0));
		form.AddData(NetJsonKey.InUserLv, raidData.enterUserLevel);
		form.AddData(NetJsonKey.CbrIdx, raidData.worldNum);
		sendMessage(NetRequest.CbrEnd, form, del);
	}
	public void Send_GetStgBns(int _stageIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _stageIndex);
		sendMessage(NetRequest.GetStgBns, form, del);
	}
#endregion

#region - Occupation -
	public void Send_GetOcptGud(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetOcptGud, new PacketForm(true), del);
	}
	public void Send_OcptRkLst(int _worldIndex, netReceiveDataDel del, netReceiveDataDel resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.WrdIdx, _worldIndex);
		sendMessage(NetRequest.OcptRkLst, form, del, resultDel);
	}
	public void Send_RsOcptCnt(netReceiveDataDel del)
	{
		sendMessage(NetRequest.RsOcptCnt, new PacketForm(true), del);
	}
	public void Send_GetOcptGudMem(int _worldIndex, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.WrdIdx, _worldIndex);
		sendMessage(NetRequest.GetOcptGudMem, form, del, resultDel);
	}
#endregion

#region - World Boss -
	public void Send_WorldBossEnter(netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		sendMessage(NetRequest.WorldBossEnter, new PacketForm(true), _del, _resultDel);
	}
	public void Send_WorldBossTodayReward(netReceiveDataDel _del)
	{
		sendMessage(NetRequest.WorldBossTodayReward, new PacketForm(true), _del);
	}
	public void Send_WorldBossCombatStar(int[] _partyUnitList, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonLst, _partyUnitList);
		sendMessage(NetRequest.WorldBossCombatStart, form, _del);
	}
	public void Send_WorldBossCombatEnd(List<int[]> _unitDeal, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.DmgLst, _unitDeal);
		sendMessage(NetRequest.WorldBossCombatEnd, form, _del);
	}
#endregion

#region - Guild Contribution -
	public void Send_BldAclLvContributionList(netReceiveDataDel _del)
	{
		sendMessage(NetRequest.BldAclLvContributionLst, new PacketForm(true), _del);
	}
	public void Send_BldAclLvContributionView(int _gldIdx, int _gldMemberIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.GudIdx, _gldIdx);
		form.AddData(NetJsonKey.GudMemIdx, _gldMemberIdx);
		sendMessage(NetRequest.BldAclLvContributionView, form, _del);
	}
#endregion

#region - Bloods -
	public void SendBloodsEnter(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BloodsEnter, form, _del);
	}
	public void SendBloodsGetPartner(netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BloodsGetPartner, form, _del, _resultDel);
	}
	public void SendBloodsCombatStart(long _rivalId, int _serverIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnID, _rivalId);
		form.AddData(NetJsonKey.PtnSerIdx, _serverIdx);
		sendMessage(NetRequest.BloodsCombatStart, form, _del);
	}
	public void SendBloodsCombatEnd(long _rivalId, int _serverIdx, bool _isWin, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnSerIdx, _serverIdx);
		form.AddData(NetJsonKey.PtnID, _rivalId);
		form.AddData(NetJsonKey.WinFlg, _isWin);
		sendMessage(NetRequest.BloodsCombatEnd, form, _del);
	}
	public void SendBloodsRecords(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BloodsCombatRecords, form, _del);
	}
	public void SendBloodsCombatTicketReset(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BloodsCombatTicketReset, form, _del);
	}
	public void SendBloodsChallengersList(netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.BloodsChallengersLst, form, _del, _resultDel);
	}
#endregion

#region - Challenge Tower -
	public void SendChlTwGetLst(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.ChlTwGetLst, form, _del);
	}
	public void SendChlTwReset(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.ChlTwReset, form, _del);
	}
	public void SendChlTwCombatStart(int _stgListIndex, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgNum, _stgListIndex);
		sendMessage(NetRequest.ChlTwCombatStart, form, _del);
	}
	public void SendChlTwCombatEnd(int _stgListIndex, int _stgNo, bool _battleWin, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgNum, _stgListIndex);
		form.AddData(NetJsonKey.StgIdx, _stgNo);
		form.AddData(NetJsonKey.StgClr, _battleWin);
		sendMessage(NetRequest.ChlTwCombatEnd, form, _del);
	}
#endregion

#region - User Info / Unit -
	public void GetUserInfoEtcItemList(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetEtcItLst, new PacketForm(true), del);
	}
	public void GetUserInfoPmtMtrList(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetPmtMtrList, new PacketForm(true), del);
	}
	public void GetUserInfoUpMtrList(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetUpMtrList, new PacketForm(true), del);
	}
	public void GetUserInfoMonList(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetMonLst, new PacketForm(true), del);
	}
	public void GetAlchemysList(netReceiveDataDel del)
	{
		sendMessage(NetRequest.GetAlchemys, new PacketForm(true), del);
	}
	public void GetUserInfoMonPower(int _tableID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _tableID);
		form.AddData(NetJsonKey.MonLst, new List<UnityEngine.Object>());
		sendMessage(NetRequest.GetMonPowerCheck, form, del);
	}
	public void SendEvolutionUnit(int _nTableID, bool _bAnySoStn, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		// AnySoStnFlg is added only when true; otherwise the key is absent.
		if ( _bAnySoStn)
		{
			form.AddData(NetJsonKey.AnySoStnFlg, true);
		}
		sendMessage(NetRequest.MonEv, form, del);
	}
	public void SendUpgradeUnit(int _nTableID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		sendMessage(NetRequest.MonPmt, form, del);
	}
	public void Send_EquipMentUpgrade(int _nUnitTableID, int _nEquipSlotIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nUnitTableID);
		form.AddData(NetJsonKey.EquiSlotIdx, _nEquipSlotIdx);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		sendMessage(NetRequest.EquiUp, form, del);
	}
	public void Send_combinePmtMtr(int _nTableID, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PmtMtrIdx, _nTableID);
		sendMessage(NetRequest.PmtMtrSnts, form, del);
	}
	public void Send_EquipMaterial(int _nTableID, int _nSlotIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		form.AddData(NetJsonKey.PmtMtrSlotIdx, _nSlotIdx);
		sendMessage(NetRequest.PmtMtrWr, form, del);
	}
	public void Send_SkillLvUp(int _nTableID, int _nSkillSlotIdx, int _nSkillUpCnt, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		// Slot indices are zero-based here and one-based in the request: slot 0 is sent as 1.
		form.AddData(NetJsonKey.MonSkIdx, _nSkillSlotIdx + 1);
		form.AddData(NetJsonKey.UseSkPo, _nSkillUpCnt);
		sendMessage(NetRequest.MonSkLvUp, form, del);
	}
	public void Send_RdSpcIdx(int _nTableID, int _SpcSkIdx, int _RandKind, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		form.AddData(NetJsonKey.SpcSkIdx, _SpcSkIdx + 1);
		form.AddData(NetJsonKey.RandKind, _RandKind);
		// Price starts at DefineClass.get_SPC_SK_PRICE for the slot; RandKind 0 sends 0, RandKind
		// 2 sends 90 percent, and any other kind the full amount. With a base of 100, kind 2 sends
		// about 90 and kind 1 sends 100.
		float fPrice = DefineClass.get_SPC_SK_PRICE(_SpcSkIdx);
		switch ( _RandKind)
		{
		case 0:
			fPrice = 0f;
			break;
		case 2:
			fPrice *= 0.9f;
			break;
		}
		form.AddData(NetJsonKey.Price, fPrice);
		sendMessage(NetRequest.MonRdSpcIdx, form, del);
	}
	public void Send_CmtSpcIdx(int _nTableID, int _SpcSkIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		form.AddData(NetJsonKey.SpcSkIdx, _SpcSkIdx + 1);
		sendMessage(NetRequest.MonCmtSpcIdx, form, del);
	}
	public void Send_ItemSale(int _nType, int _nTableID, long _nCount, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ItTp, _nType);
		form.AddData(NetJsonKey.ItIdx, _nTableID);
		form.AddData(NetJsonKey.ItNum, _nCount);
		sendMessage(NetRequest.SaleItem, form, del);
	}
	public void Send_SoStnSale(int _nTableID, long _nCount, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nTableID);
		form.AddData(NetJsonKey.SoStn, _nCount);
		sendMessage(NetRequest.ChgSvBell, form, del);
	}
	public void Send_UseEtcIt(int _type, int _tableID, int _cnt, int _unitIDX, int _target, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.EtcItClssfctn, _type);
		form.AddData(NetJsonKey.EtcItIdx, _tableID);
		form.AddData(NetJsonKey.EtcItCnt, _cnt);
		form.AddData(NetJsonKey.MonIdx, _unitIDX);
		form.AddData(NetJsonKey.TarIdx, _target);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		sendMessage(NetRequest.UseEtcIt, form, del);
	}
	public void SendEquipmentReinforce(int _tableID, int _equipIDX, List<List<int>> _upmtrList, List<List<int>> _pmtmtrList, List<List<int>> _etcitList, int _GoBell, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _tableID);
		form.AddData(NetJsonKey.TarIdx, _equipIDX);
		form.AddData(NetJsonKey.UpMtrLst, _upmtrList);
		form.AddData(NetJsonKey.PmtMtrLst, _pmtmtrList);
		form.AddData(NetJsonKey.EtcItLst, _etcitList);
		form.AddData(NetJsonKey.GoBell, _GoBell);
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		sendMessage(NetRequest.EquiRef, form, del);
	}
	public void GetPartyInfo(long _UserID, int nParyType, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnID, _UserID);
		form.AddData(NetJsonKey.MonPtTp, nParyType);
		sendMessage(NetRequest.GetMonParties, form, del);
	}
	/// <summary>
	/// Same request as GetPartyInfo with the partner's server index added.
	/// </summary>
	public void GetPartyBloodInfo(long _UserID, int _serverIdx, int nParyType, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.PtnID, _UserID);
		form.AddData(NetJsonKey.PtnSerIdx, _serverIdx);
		form.AddData(NetJsonKey.MonPtTp, nParyType);
		sendMessage(NetRequest.GetMonParties, form, del);
	}
	public void send_SetParties(int nParyType, List<int> _partyList, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonPtTp, nParyType);
		// A single party is still wrapped in a list of lists, so both overloads send MonLst in the
		// same nested shape: one inner list here, three in round order below.
		List<List<int>> partyLists = new List<List<int>>();
		partyLists.Add(_partyList);
		form.AddData(NetJsonKey.MonLst, partyLists);
		sendMessage(NetRequest.SetParties, form, del);
	}
	public void send_SetParties(int nParyType, List<int> _round1, List<int> _round2, List<int> _round3, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonPtTp, nParyType);
		List<List<int>> partyLists = new List<List<int>>();
		partyLists.Add(_round1);
		partyLists.Add(_round2);
		partyLists.Add(_round3);
		form.AddData(NetJsonKey.MonLst, partyLists);
		sendMessage(NetRequest.SetParties, form, del);
	}
	public void send_UnitPolsRand(int _tableID, int _nStar, int _idx, int _cnt, bool _bPlusFlg, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _tableID);
		form.AddData(NetJsonKey.EvIdx, _nStar);
		// The item index is offset by 64: _idx 0 sends 64 and _idx 3 sends 67. PlusFlg is added
		// only when true.
		form.AddData(NetJsonKey.EtcItIdx, 64 + _idx);
		form.AddData(NetJsonKey.EtcItCnt, _cnt);
		if ( _bPlusFlg)
		{
			form.AddData(NetJsonKey.PlusFlg, _bPlusFlg);
		}
		form.AddData(NetJsonKey.Tuto, TutoManager.instance.IsPlay);
		sendMessage(NetRequest.MonPolsSetRand, form, del);
	}
	public void send_UnitPolsCommit(int _tableID, int _nStar, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _tableID);
		form.AddData(NetJsonKey.EvIdx, _nStar);
		sendMessage(NetRequest.MonPolsComit, form, del);
	}
	public void send_BuySkin(int _nSkinIdx, int _price, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.SknIdx, _nSkinIdx);
		form.AddData(NetJsonKey.Price, _price);
		sendMessage(NetRequest.BuySkn, form, del);
	}
	public void send_ChangeSkin(int _nSkinIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.SknIdx, _nSkinIdx);
		sendMessage(NetRequest.ChgSkn, form, del);
	}
#endregion

#region - Unit Board -
	public void Send_UnitBoardList(int _MonIdx, netReceiveDataDel del)
	{
		// Default query with date and board index both 0.
		Send_UnitBoardList(_MonIdx, 0, 0, del);
	}
	public void Send_UnitBoardList(int _MonIdx, int _nDate, int _nBoardIDX, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _MonIdx);
		form.AddData(NetJsonKey.In_Date, _nDate);
		form.AddData(NetJsonKey.BrdIdx, _nBoardIDX);
		sendMessage(NetRequest.BrdLst, form, del);
	}
	public void Send_writeBoard(int _nMonIdx, string _text, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nMonIdx);
		form.AddData(NetJsonKey.BrdTxt, _text);
		// The device's system language is sent as its enum integer value.
		form.AddData(NetJsonKey.IdxCd, (int)Application.systemLanguage);
		sendMessage(NetRequest.SetBrd, form, del);
	}
	public void SendSetUnitStar(int _nMonIdx, int _nStar, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nMonIdx);
		form.AddData(NetJsonKey.ItrNum, _nStar);
		sendMessage(NetRequest.ChkMon, form, del);
	}
	public void Send_DeleteUserBoard(int _nMonIdx, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nMonIdx);
		sendMessage(NetRequest.DelBrd, form, del);
	}
	public void Send_ChkUnitBoard(int _nMonIdx, int _nInDate, int _nBoardIdx, int _nBrdFlag, int n_CalcFlg, netReceiveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _nMonIdx);
		form.AddData(NetJsonKey.In_Date, _nInDate);
		form.AddData(NetJsonKey.BrdIdx, _nBoardIdx);
		form.AddData(NetJsonKey.BrdFlg, _nBrdFlag);
		form.AddData(NetJsonKey.CalcFlg, n_CalcFlg);
		sendMessage(NetRequest.ChkBrd, form, del);
	}
	public void Send_SetReqBrd(int _stageIndex, netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.StgIdx, _stageIndex);
		sendMessage(NetRequest.SetReqBrd, form, _del, _resultDel);
	}
	public void Send_ReqBrdLst(DungeonType _dungeonType, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.DgnTp, (int)_dungeonType);
		sendMessage(NetRequest.ReqBrdLst, form, _del);
	}
	public void Send_NewReqBrdLst(DungeonType _dungeonType, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.DgnTp, (int)_dungeonType);
		sendMessage(NetRequest.NewReqBrdLst, form, _del);
	}
	public void Send_ChgReqBrd(int chgFlg, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ChgFlg, chgFlg);
		sendMessage(NetRequest.ChgReqBrd, form, _del);
	}
	public void Send_ChkReqBrdStat(int _requestIndex, long _requestUserID, netReceiveDataDel _del, netReceiveDataDel _resultDel)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ReqIdx, _requestIndex);
		form.AddData(NetJsonKey.ReqUserID, _requestUserID);
		sendMessage(NetRequest.ChkReqBrdStat, form, _del, _resultDel);
	}
	public void Send_ClrReqBrd(netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.ClrReqBrd, form, _del);
	}
#endregion

#region - Alchemy -
	public void SendAlchemysDis(MoneyType _itTp, int[] _acmIdxLst, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.ItTp, (int)_itTp);
		form.AddData(NetJsonKey.AcmIdxLst, _acmIdxLst);
		sendMessage(NetRequest.AlchemysDis, form, _del);
	}
	public void SendAlchemysBagUp(int _needGoBell, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.Price, _needGoBell);
		sendMessage(NetRequest.AlchemysBagUp, form, _del);
	}
	public void SendAlchemysWr(int _monIdx, int _acmIdx, int _tarIdx, int _wrslIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _monIdx);
		form.AddData(NetJsonKey.AcmIdx, _acmIdx);
		// Target and slot indices go from zero-based to one-based: _tarIdx 0 and _wrslIdx 2 are
		// sent as 1 and 3.
		form.AddData(NetJsonKey.TarIdx, _tarIdx + 1);
		form.AddData(NetJsonKey.WrSlIdx, _wrslIdx + 1);
		sendMessage(NetRequest.AlchemysWr, form, _del);
	}
	public void SendAlchemysStrip(int _monIdx, int _tarIdx, int _wrSlIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _monIdx);
		// Same one-based conversion of target and slot as SendAlchemysWr.
		form.AddData(NetJsonKey.TarIdx, _tarIdx + 1);
		form.AddData(NetJsonKey.WrSlIdx, _wrSlIdx + 1);
		sendMessage(NetRequest.AlchemysStrip, form, _del);
	}
	public void SendGetTrdStnBreakSoStn(int _unitIdx, int _soStnCnt, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _unitIdx);
		form.AddData(NetJsonKey.SoStn, _soStnCnt);
		sendMessage(NetRequest.GetTrdStnBreakSoStn, form, _del);
	}
	public void SendSetMonTrans(int _unitIdx, netReceiveDataDel _del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.MonIdx, _unitIdx);
		sendMessage(NetRequest.SetMonTrans, form, _del);
	}
#endregion
}
