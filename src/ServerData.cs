/*
 * Holds one game server entry built from a decoded JSON dictionary, and gives its name, status and
 * a level line as text colored by status. The constructor sets a sort order from the status unless
 * the data carries its own, and for a busy server reads a notice and a countdown end time. Server
 * list items read these values when showing a row and when handling a tap.
 */
using UnityEngine;

public class ServerData {

	public int	Index;					//서버 인덱스
	public string Name;					//서버 이름
	public int	JoinOnOff = 1;			//접속 가능 여부
	public int	Status;					//상태값
	public string WebUrl;				//연결할 주소
	public string Msg;					//공지 
	public string SocketIP;
	public int SocketPort;
	public System.DateTime EndTime;
	public System.Collections.Generic.List<int> ChID = new System.Collections.Generic.List<int>();
	
	/// <summary>
	/// Default 9999 puts servers with no status match and no SortNum after New (0) and Good (1)
	/// ones.
	/// </summary>
	public int SortNo	= 9999;	//서버 순서
	
	public ServerData(System.Collections.Generic.Dictionary< string,object> _pData)
	{
		Index		= JsonDecode.toInt		("Index"	, _pData);
		// "@$" in the received name becomes a space; Msg below gets the same treatment.
		Name		= JsonDecode.toString	("Name"		, _pData).Replace("@$", " ");
		JoinOnOff	= JsonDecode.toInt		("JoinOnOff", _pData);
		Status		= JsonDecode.toInt		("Status"	, _pData);
		WebUrl		= JsonDecode.toString	("WebUrl"	, _pData);
		JsonDecode.CheckDecode(ref SocketIP, "SocketIP", _pData);
		JsonDecode.CheckDecode(ref SocketPort, "SocketPort", _pData);
		switch((ServerStatus)Status)
		{
		case ServerStatus.New:
			SortNo		= 0;
			break;
		case ServerStatus.Good:
			SortNo		= 1;
			break;
		}
		// An explicit SortNum wins over the order picked from Status.
		if(_pData.ContainsKey("SortNum")) 
		{
			SortNo		= JsonDecode.toInt("SortNum", _pData);
		}

		if(Status == 2 ) // busy
		{
			if(_pData.ContainsKey(JsonKey.Msg)) Msg		= JsonDecode.toString(JsonKey.Msg, _pData).Replace("@$", " ");
			if(_pData.ContainsKey(JsonKey.Len))
			{
				int ResetTime = JsonDecode.toInt(JsonKey.Len, _pData);
				// Len is in seconds from now, so 3600 gives an end time one hour after this object
				// is built.
				EndTime = System.DateTime.Now.AddSeconds(ResetTime);
			}
		}
	}

	/// <summary>
	/// Built without JSON: Status 0, JoinOnOff stays 1, SortNo stays 9999, and no socket or end
	/// time is set.
	/// </summary>
	public ServerData(int _index, string _name, string _url)
	{
		Index		= _index;
		Name		= _name;
		WebUrl		= _url;
		Status		= 0;
	}

	public string serverText
	{
		get
		{
			switch((ServerStatus)Status)
			{
			case ServerStatus.Busy: return TextData.Yellow(Name);
			case ServerStatus.Close: return TextData.UI_Gray(Name);
			case ServerStatus.New: 	return TextData.Green(Name);
			case ServerStatus.Full: 	return TextData.Red(Name);
			}
			// Any status not listed shows green, the same as New.
			return TextData.Green(Name);
		}
	}

	public string statusText
	{
		get
		{
			switch((ServerStatus)Status)
			{
			// Status doubles as the index into ServerStatusText, so the table needs an entry for
			// every status value received.
			case ServerStatus.Busy: return TextData.Yellow(TextData.ServerStatusText[Status]);
			case ServerStatus.Close: return TextData.UI_Gray(TextData.ServerStatusText[Status]);
			case ServerStatus.New: 	return TextData.Green(TextData.ServerStatusText[Status]);
			case ServerStatus.Full: 	return TextData.Red(TextData.ServerStatusText[Status]);
			}
			return TextData.Green(TextData.ServerStatusText[Status]);
		}
	}
	public string statusLvText(int _nLv)
	{
		switch((ServerStatus)Status)
		{
		case ServerStatus.Busy: return TextData.Yellow(TextData.FormatText(TextData.StatInfoText[16], _nLv));
		case ServerStatus.Close: return TextData.UI_Gray(TextData.FormatText(TextData.StatInfoText[16], _nLv));
		case ServerStatus.New: 	return TextData.Green(TextData.FormatText(TextData.StatInfoText[16], _nLv));
		case ServerStatus.Full: 	return TextData.Red(TextData.FormatText(TextData.StatInfoText[16], _nLv));
		}
		return TextData.Green(TextData.FormatText(TextData.StatInfoText[16], _nLv));
	}
	public bool isNewServer
	{
		get { return Status == 3; }
	}
}
