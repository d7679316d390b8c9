using UnityEngine;

/// <summary>
/// Per-server account summary, filled from server JSON or from the locally stored string that
/// getJsonStr writes.
/// </summary>
public class AccountData {
	public int m_nServerID;
	public string m_sNickName;
	public int m_nLv;
	public int m_nRepMonIdx;
	
	//유저 데이터 입성. 서버로부터 에러핸들을 받았을때
	public AccountData(int _nServerID)
	{
		m_nServerID		= _nServerID;
	}
	
	//유저 JSON 데이터가 Dictionary로 decode되어 왔을때
	public AccountData(System.Collections.Generic.Dictionary<string, object> _pData)
	{
		JsonDecode.CheckDecode(ref m_nServerID		, JsonKey.ServerID	, _pData);
		JsonDecode.CheckDecode(ref m_sNickName		, JsonKey.NkNm		, _pData);		//닉네임
		JsonDecode.CheckDecode(ref m_nLv			, JsonKey.UserLv	, _pData);		//유저레벨
		JsonDecode.CheckDecode(ref m_nRepMonIdx		, JsonKey.RepMonIdx	, _pData);		//대표몬스터 idx
	}
	
	//유저 데이터가 JSON String으로 왔을때 ------>주로 로컬 저장 버전 읽을때
	public AccountData(string _pData)
	{
		if( !string.IsNullOrEmpty(_pData) )
		{
			System.Collections.Generic.Dictionary< string,object> pTmp = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(_pData);
			if(pTmp != null)
			{
				JsonDecode.CheckDecode(ref m_nServerID		, JsonKey.ServerID	, pTmp);
				// The local copy stores the nickname under JsonKey.Name, not NkNm, so it must be
				// read back under the same key.
				JsonDecode.CheckDecode(ref m_sNickName		, JsonKey.Name		, pTmp);		//닉네임, 하지만 로컬일 경우 JsonKey.Name 로 저장되서 그렇게 읽게
				JsonDecode.CheckDecode(ref m_nLv			, JsonKey.UserLv	, pTmp);
				JsonDecode.CheckDecode(ref m_nRepMonIdx		, JsonKey.RepMonIdx	, pTmp);		//대표몬스터 idx
			}
		}
	}

	//자신이 반환될 경우에, 로컬에 쓸 제이슨 스트링 가져올 때
	public string getJsonStr()
	{	
		System.Collections.Generic.Dictionary<string, object> _pData = new System.Collections.Generic.Dictionary<string, object>();
		_pData.Add(JsonKey.ServerID	, m_nServerID);
		_pData.Add(JsonKey.Name		, m_sNickName);
		_pData.Add(JsonKey.UserLv	, m_nLv);
		_pData.Add(JsonKey.RepMonIdx, m_nRepMonIdx);
		return MiniJSON.Json.Serialize(_pData);
	}
}
