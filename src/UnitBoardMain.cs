/*
 * Holds the client copy of a unit's message board: the best posts, the user's own post, a paged
 * list of normal posts, and which posts the user rated good or bad. reciveBoardData replaces
 * everything from a server response and opens the board menu. addBoardData appends the next page,
 * and the other methods patch the lists after votes, a deletion or a best-status check. Posts are
 * matched by the pair BrdIdx and In_Date. Board text is escaped with EncodeBoardText and unescaped
 * in the BoardData constructor. A single shared instance is created on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitBoardMain
{
	public int nTableID = 0;
	public BoardData myBoardData = null;
	public List<BoardData> bestList = new List<BoardData>();
	public List<BoardData> normalList = new List<BoardData>();
	public int[] goodBoardInfo = new int[2];
	public int[] badBoardInfo = new int[2];
	public float ItrNum = 0;
	private static UnitBoardMain boardMain = null;
	/// <summary>
	/// Created on first use and never replaced afterward.
	/// </summary>
	public static UnitBoardMain instance
	{
		get{
			if(boardMain == null)
			{
				boardMain = new UnitBoardMain();
			}
			return boardMain;
		}
	}

	public bool isAddList = false;

	public int m_nLastNorDate = 0;
	public int m_nLastBrdIdx = 0;

	private void initData()
	{
		bestList.Clear();
		myBoardData = null;		
		normalList.Clear();

		for(int i = 0; i < 2; i ++)
		{
			goodBoardInfo[i] = 0;
			badBoardInfo[i] = 0;
		}
		ItrNum = 0.0f;
	}

	/// <summary>
	/// Each entry is a list holding a type and then two values. Good entries fill goodBoardInfo and
	/// Bad entries fill badBoardInfo; any other type is ignored, and the arrays keep their previous
	/// values.
	/// </summary>
	private void updateMyboardInfo(Dictionary<string, object> _pData)
	{
		Dictionary<string,object> dataDic = JsonDecode.toDic(JsonKey.MyBrdInfo, _pData);
		List<object> lists = JsonDecode.toList(JsonKey.Data, dataDic);

		if(lists.Count > 0)
		{
			for(int i = 0; i < lists.Count; i ++)
			{
				List<object> infoData = (List<object>)lists[i];

				int nType = System.Convert.ToInt32(infoData[0]);
				if(nType == (int)BrdRewardTag.Good)
				{
					goodBoardInfo[0] = System.Convert.ToInt32(infoData[1]);
					goodBoardInfo[1] = System.Convert.ToInt32(infoData[2]);
				}
				else if(nType == (int)BrdRewardTag.Bad)
				{
					badBoardInfo[0] = System.Convert.ToInt32(infoData[1]);
					badBoardInfo[1] = System.Convert.ToInt32(infoData[2]);
				}
			}
		}
	}

	#region 데이터 받아서 리스트 리프레쉬
	/// <summary>
	/// The order matters here. initData must clear the lists first, and bestList must be filled
	/// before the normal list so that checkBest can drop normal entries that duplicate best posts.
	/// </summary>
	public void reciveBoardData(Dictionary<string, object> _pData)
	{				
		initData();

		updateMyboardInfo(_pData);

		//////////////////////////////////////////////// 베스트 게시물
		Dictionary<string,object> dataDic = JsonDecode.toDic(JsonKey.BstLst, _pData);
		List<object> lists = JsonDecode.toList(JsonKey.Data, dataDic);

		for(int i = 0; i < lists.Count; i ++)
		{
			bestList.Add(new BoardData((List<object>)lists[i]));
		}				

		//////////////////////////////////////////////// 내글 확인				
		dataDic = JsonDecode.toDic(JsonKey.MyBrd, _pData);
		lists = JsonDecode.toList(JsonKey.Data, dataDic);
		if(lists.Count > 0)
		{			
			myBoardData = new BoardData((List<object>)lists[0]);
		}		

		//////////////////////////////////////////////// 일반 리스트
		dataDic = JsonDecode.toDic(JsonKey.BrdLst, _pData);
		lists = JsonDecode.toList(JsonKey.Data, dataDic);
		int normalCnt = 0;

        m_nLastNorDate = 0;
        m_nLastBrdIdx = 0;
        BoardData pBrdData = null;
		// The last raw entry's date and index are kept even when that entry was dropped as a best
		// post.
		for(int i = 0; i < lists.Count; i ++)
		{
			pBrdData = new BoardData((List<object>)lists[i]);
			if(checkBest(pBrdData) == false)
			{
				normalList.Add(pBrdData);
				normalCnt ++;
			}

			if (i == lists.Count - 1)
			{
				m_nLastNorDate = pBrdData.In_Date;
				m_nLastBrdIdx = pBrdData.BrdIdx;
			}
		}		

		// Fewer than 10 raw entries means no further page. Posts filtered out as best still
		// count toward this, so a full page keeps paging.
		if(lists.Count < 10)
		{
			isAddList = false;
		}
		else
		{
			isAddList = true;
		}

		#region >>++ 무제한 스크롤
		ItrNum = JsonDecode.toFloat(JsonKey.ItrInfo, _pData);
		#endregion
		
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.UnitBoard);
	}

	public void setWriteResult(string _text, Dictionary<string, object> _pData)
	{
		myBoardData = new BoardData(_text, JsonDecode.toInt(JsonKey.In_Date, _pData), JsonDecode.toInt(JsonKey.BrdIdx, _pData));		
	}

	/// <summary>
	/// Appends the next page to normalList without clearing it. It uses the same best-post filter,
	/// last-entry tracking and page-size rule as reciveBoardData.
	/// </summary>
	public void addBoardData(Dictionary<string, object> _pData)
	{
		Dictionary<string,object> dataDic = JsonDecode.toDic(JsonKey.BrdLst, _pData);
		List<object> lists = JsonDecode.toList(JsonKey.Data, dataDic);
		int normalCnt = 0;

        m_nLastNorDate = 0;
        m_nLastBrdIdx = 0;
        BoardData pBrdData = null;
		for(int i = 0; i < lists.Count; i ++)
		{
			pBrdData = new BoardData((List<object>)lists[i]);
			if(checkBest(pBrdData) == false)
			{
				normalList.Add(pBrdData);
				normalCnt ++;
			}

			if (i == lists.Count - 1)
			{
				m_nLastNorDate = pBrdData.In_Date;
				m_nLastBrdIdx = pBrdData.BrdIdx;
				
                Debug.LogError("m_nLastBrdIdx : "+m_nLastBrdIdx + " m_nLastNorDate:"+m_nLastNorDate);
			}
		}

		if(lists.Count < 10)
		{
			isAddList = false;
		}
		else
		{
			isAddList = true;
		}

		#region >>++ 무제한 스크롤
		ItrNum = JsonDecode.toFloat(JsonKey.ItrInfo, _pData);
		#endregion
	}
	#endregion	

	/// <summary>
	/// The same instance counts as a match; any other post must have equal BrdIdx and In_Date.
	/// </summary>
	public bool checkMyBoard(BoardData _pData)
	{
		if(myBoardData != null)
		{
			if(_pData == myBoardData)
			{
				return true;
			}
			else
			{
				return _pData.BrdIdx == myBoardData.BrdIdx && _pData.In_Date == myBoardData.In_Date;
			}
		}

		return false;
	}

	public bool checkBest(BoardData _pData)
	{
		for(int i = 0; i < bestList.Count; i ++)
		{
			if(_pData.BrdIdx == bestList[i].BrdIdx && _pData.In_Date == bestList[i].In_Date)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies the new counts into every place that holds the post: the user's own post, and the
	/// first match in each of the best and normal lists.
	/// </summary>
	public void updateGoodBad(BoardData _pData, int _nGood, int _nBad)
	{
		if(myBoardData != null)
		{		
			if(_pData.BrdIdx == myBoardData.BrdIdx && _pData.In_Date == myBoardData.In_Date)
			{
				myBoardData.NcNum = _nGood;
				myBoardData.BadNum = _nBad;
			}
		}

		for(int i = 0; i < bestList.Count; i ++)
		{
			if(_pData.BrdIdx == bestList[i].BrdIdx && _pData.In_Date == bestList[i].In_Date)
			{
				bestList[i].NcNum = _nGood;
				bestList[i].BadNum = _nBad;
				break;
			}
		}

		for(int i = 0; i < normalList.Count; i ++)
		{
			if(_pData.BrdIdx == normalList[i].BrdIdx && _pData.In_Date == normalList[i].In_Date)
			{
				normalList[i].NcNum = _nGood;
				normalList[i].BadNum = _nBad;
				break;
			}
		}
	}

	/// <summary>
	/// Reads the two slots through BrdRewardIdx. A null post never matches.
	/// </summary>
	public bool checkMyGoodBoard(BoardData _pData)
	{
		if(_pData != null)
		{
			return (_pData.In_Date == goodBoardInfo[(int)BrdRewardIdx.Date] && _pData.BrdIdx == goodBoardInfo[(int)BrdRewardIdx.Index]);
		}
		return false;
	}

	public bool checkMyBadBoard(BoardData _pData)
	{
		if(_pData != null)
		{
			return (_pData.In_Date == badBoardInfo[(int)BrdRewardIdx.Date] && _pData.BrdIdx == badBoardInfo[(int)BrdRewardIdx.Index]);
		}
		return false;
	}

	public void deleteMyWrite()
	{
		NetManager.instance.Send_DeleteUserBoard(instance.nTableID, reciveDelete);		
	}

	/// <summary>
	/// Runs on the server reply and removes the first copy of the user's post from each list.
	/// myBoardData must still be set when the reply arrives.
	/// </summary>
	void reciveDelete(Dictionary<string, object> _param)
	{
		for(int i = 0; i < bestList.Count; i ++)
		{
			if(myBoardData.BrdIdx == bestList[i].BrdIdx && myBoardData.In_Date == bestList[i].In_Date)
			{
				bestList.RemoveAt(i);
				break;
			}
		}

		for(int i = 0; i < normalList.Count; i ++)
		{
			if(myBoardData.BrdIdx == normalList[i].BrdIdx && myBoardData.In_Date == normalList[i].In_Date)
			{
				normalList.RemoveAt(i);
				break;
			}
		}

		myBoardData = null;
		UIManager.instance.refreshMenuControl();
	}

	/// <summary>
	/// An InsBstFlg of 1 means the post is now best. If that differs from the list the post is in,
	/// the post moves, the menu refreshes and the method returns false; true means nothing changed.
	/// List.Remove matches by reference because BoardData does not override Equals, so the caller
	/// must pass the instance held in the list.
	/// </summary>
	public bool setCheckBoardResult(BoardData _pBoardData, Dictionary<string, object> _pData)
	{		
		bool isBest = JsonDecode.toInt(JsonKey.InsBstFlg, _pData) == 1;
		bool isOldBest = checkBest(_pBoardData);

		updateMyboardInfo(_pData);

		if(isOldBest == true)
		{
			if(isBest == false)
			{
				normalList.Add(_pBoardData);
				bestList.Remove(_pBoardData);
				
				UIManager.instance.refreshMenuControl();
				return false;
			}
		}
		else
		{
			if(isBest == true)
			{
				bestList.Add(_pBoardData);
				normalList.Remove(_pBoardData);

				UIManager.instance.refreshMenuControl();
				return false;
			}
		}

		return true;
	}

	#region ++ 인코딩
	private Dictionary<string, string> SpCh = new Dictionary<string, string>();
	/// <summary>
	/// The table is filled once, on first use, and both encoding directions share it.
	/// </summary>
	private void SetEncodeData()
	{
		if(SpCh.Count == 0)
		{
			SpCh["*"] = "@074#";
			SpCh["%"] = "@069#";
			SpCh["\'"] = "@039#";
			SpCh["\""] = "@034#";
			SpCh["\\"] = "@124#";
		}
	}
	/// <summary>
	/// Replaces each special character with its token in turn; DecodeBoardText swaps the tokens
	/// back.
	/// </summary>
	public string EncodeBoardText(string _text)
	{
		SetEncodeData();

		foreach(KeyValuePair<string, string> encdoeData in SpCh)
		{
			_text = _text.Replace(encdoeData.Key, encdoeData.Value);
		}

		return _text;
	}
	
	public string DecodeBoardText(string _text)
	{
		SetEncodeData();
		foreach(KeyValuePair<string, string> encdoeData in SpCh)
		{
			_text = _text.Replace(encdoeData.Value, encdoeData.Key);
		}

		return _text;
	}	
	#endregion
}




/// <summary>
/// One post, either parsed from the server or built locally after writing.
/// </summary>
public class BoardData
{
	public int BrdIdx = 0;
	public int In_Date = 0;
	public int NcNum = 0;
	public int BadNum = 0;
	public int UserLv = 0;
	public string NkNm = "";
	public string BrdTxt = "";
	public int LanguageCode = 0;

	/// <summary>
	/// Reads eight fields from fixed positions 0 to 7, so the list must hold at least eight
	/// entries. The post text is unescaped on the way in.
	/// </summary>
	public BoardData(List<object> _pData)
	{
		int i = 0;
		BrdIdx    = System.Convert.ToInt32(_pData[i++]);
		In_Date   = System.Convert.ToInt32(_pData[i++]);
		NcNum     = System.Convert.ToInt32(_pData[i++]);
		BadNum    = System.Convert.ToInt32(_pData[i++]);
		UserLv    = System.Convert.ToInt32(_pData[i++]);
		NkNm      = _pData[i++].ToString();
		BrdTxt = UnitBoardMain.instance.DecodeBoardText(_pData[i++].ToString());

		LanguageCode = System.Convert.ToInt32(_pData[i++]);
	}

	/// <summary>
	/// Builds the user's own new post locally, with the player's level and nickname and zero votes.
	/// The text is stored as given, without unescaping.
	/// </summary>
	public BoardData(string _text, int _Date, int _BrdIdx)
	{
		BrdIdx = _BrdIdx;
		In_Date = _Date;
		UserLv = UserMain.instance.playerLv;
		NkNm = UserMain.instance.playerNickName;
		BrdTxt = _text;

        LanguageCode = (int)Application.systemLanguage;
	}
}
