/*
 * Holds one request entry with its requester's profile, built either from a server dictionary plus
 * profile values passed in, or from a table row that carries everything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RequestData
{

    public RequestData(Dictionary<string, object> _data, long _userID, string _nickName, int _repMonIdx, int _userFrmIdx){

		// Without a request index the entry is a blank Wait request: index 0, minimum end time,
		// stage 0 and normal dungeon.
		if(!_data.ContainsKey(JsonKey.ReqIdx)) {
			requestIdx = 0;
			requestState = RequestState.Wait;
			requestEndTime = DateTime.MinValue;
			stgIdx = 0;
			requestDungeonType = DungeonType.Normal;
		} else {

	        requestIdx = JsonDecode.toInt(JsonKey.ReqIdx, _data);
	        requestState = (RequestState)JsonDecode.toInt(JsonKey.ReqFlg, _data);
	        requestEndTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.ReqDate, _data));
			
			stgIdx = JsonDecode.toInt(JsonKey.StgIdx, _data);
			// The dungeon type is taken from the stage table entry for stgIdx rather than read
			// from the data.
			requestDungeonType = TableDataManager.instance.get_StageTableData(stgIdx).dungeonType;
		}
		
        // Requester fields come from the arguments in both branches.
        requestUserID = _userID;
        requestUserNick = _nickName;
        requestRepMonIdx = _repMonIdx;
        requestUserFrmIdx = _userFrmIdx;
	}

	/// <summary>
	/// Column order is index, dungeon type, stage, user id, nickname, frame, representative
	/// monster, end time text and state; the user id is read as long.
	/// </summary>
	public RequestData(List<object> _data)
	{
		int ExceIndex = 0;
        requestIdx = Convert.ToInt32(_data[ExceIndex++]);
		requestDungeonType = (DungeonType)Convert.ToInt32(_data[ExceIndex++]);
        stgIdx = Convert.ToInt32(_data[ExceIndex++]);
        requestUserID = Convert.ToInt64(_data[ExceIndex++]);
        requestUserNick = Convert.ToString(_data[ExceIndex++]);
        requestUserFrmIdx = Convert.ToInt32(_data[ExceIndex++]);
        requestRepMonIdx = Convert.ToInt32(_data[ExceIndex++]);
		// The end time text goes through TimeManager.ParseExact, as in the dictionary path.
		requestEndTime = TimeManager.instance.ParseExact(Convert.ToString(_data[ExceIndex++]));
        requestState = (RequestState)Convert.ToInt32(_data[ExceIndex++]);
	}

    public int requestIdx { get; private set;}
	public DungeonType requestDungeonType { get; private set;}

    public RequestState requestState { get; private set;}

    public DateTime requestEndTime { get; private set;}

    public int stgIdx { get; private set;}

    public long requestUserID { get; private set;}

    public string requestUserNick { get; private set;}

    public int requestRepMonIdx { get; private set; }

    public int requestUserFrmIdx { get; private set; }
}
