/*
 * Holds the client's town state in a singleton created on first access, and offers static helpers
 * that turn a TownType or a production hour count into sprite names, icon paths and positions.
 * Server responses arrive through the Receive_ methods. Receive_Town rebuilds the town list and
 * clears the selection, Receive_PlunderStart applies reward differences to UserMain and fills the
 * battle room data, and the log and list receivers refill the defence and attack lists.
 * set_TownAlarm scans the town list for the earliest finish time, and check_TownLevel compares
 * that time with TimeManager's clock, so the alarm should be set after the list is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownManager
{
	public static bool check_MakeCom(System.DateTime _startTime, int _makeHour, System.DateTime _currentTime)
	{
		return false;
	}

	public static string get_TownLockImg()
	{
		// Uses the same index as the Empty room background: Empty's enum value plus one.
		return string.Format(TextData.TownImg, (int)TownType.Empty + 1);
	}

	public static string get_TownRoomBackImgName(TownType _type)
	{
		// Each type, Empty included, maps to its enum value plus one.
		int imgIndex = (int)_type + 1;
		if (_type == TownType.Empty)
			imgIndex = (int)TownType.Empty + 1;
		return string.Format(TextData.TownImg, imgIndex);
	}
	public static string get_MakeTimeTextImgName(int _makeHour)
	{
		// Integer division groups the hours in steps of three: 1 hour gives 0 + 112 = 112, 3 gives
		// 113 and 6 gives 114.
		int imgIndex = _makeHour / 3 + 112;
		return string.Format(TextData.ButtonText, imgIndex);
	}
	/// <summary>
	/// 타운 건물. 모자이크 이미지.
	/// </summary>
	public static string get_TownMakeObjImgSpName(TownType _type)
	{
		// Returns one fixed sprite name for every type; _type is not read.
		return "Town_08";		
	}
	/// <summary>
	/// 타운 이미지. 컬러풀 배경
	/// </summary>
	public static string get_TownMakeFullObjImgSpName(TownType _type)
	{
		// The type is offset by 10, so a type with value 2 formats index 12.
		int imgIndex = 10 + (int)_type;
		return string.Format(TextData.TownImg, imgIndex);
	}
	/// <summary>
	/// Indexed by the TownType integer value in get_TownMakeFullObjPos. Only the three mine types
	/// reach the lookup, and their values must fall within these four slots.
	/// </summary>
	static Vector3[] m_vComImgPosArr = new Vector3[] {Vector3.zero, new Vector3(0, 47, -0.1f), new Vector3(0, 59, -0.1f), new Vector3(5, 47, -0.1f)};
	
	public static Vector3 get_TownMakeFullObjPos(TownType _type)
	{
		switch(_type) {
		case TownType.GoldMine:
		case TownType.ExpMine:
		case TownType.EquipEnchantMine:
			return m_vComImgPosArr[(int)_type];
		default:

			return Vector3.zero;
		}
	}

	public static string get_TownTitleImgSpName(TownType _type)
	{
		int ImgIndex = ((int)_type + 1);

		// Formats StatInfoText[7] with a fixed image name and the type value plus one.
		return string.Format(TextData.StatInfoText[7], "ImageText_10", ImgIndex);
	}

	public static string get_TownTitleImgIconName(TownType _type)
	{
		if( _type == TownType.GoldMine)
		{
			get_IconSpName(_type, 1);		
		}

		// The returned name always comes from the icon lookup for a 6-hour job.
		return get_IconSpName(_type, 6);		
	}

	static public string get_IconSpName(TownType _type, int _makeHour)
	{
		string path = null;
		// level is hours / 3, so 1, 3 and 6 hours give 0, 1 and 2. ExpMine then uses icons 82 to
		// 84 and EquipEnchantMine uses 85 to 87. GoldMine only matches 1, 3 or 6 hours; any other
		// hour count leaves path null, and null is returned.
		int level = _makeHour / 3;
		switch (_type) {
		case TownType.GoldMine:
			switch(_makeHour){
			case 1:			path = string.Format(TextData.CommonIcon, 12);				break;
			case 3:			path = string.Format(TextData.CommonIcon, 80);				break;
			case 6:			path = string.Format(TextData.CommonIcon, 81);				break;
			}
			break;
		case TownType.ExpMine:
			path = string.Format(TextData.CommonIcon, 82 + level);
			break;
		case TownType.EquipEnchantMine:
			path = string.Format(TextData.CommonIcon, 85 + level);
			break;
		default:
			path = string.Format(TextData.CommonIcon, 130);
			break;
		}
		return path;
	}
	
	/// <summary>
	/// Creates the instance on the first read. init_Town and the receivers reset its lists rather
	/// than replacing it.
	/// </summary>
	public static TownManager instance
	{
		get{
			if( m_pTown == null )
			{
				m_pTown = new TownManager();	
			}
			return m_pTown;
		}
	}
	
	private static TownManager m_pTown = null;
	
	/// <summary>
	/// Cleared by init_Town and Receive_Town because the TownData objects it points to are thrown
	/// away there.
	/// </summary>
	private TownData m_SelectTownData;
	public List<TownData> townDataList { get { return m_TownDataList; } }
	List<TownData> m_TownDataList = new List<TownData>();

	public List<TownAttackData> townAttackDataList { get { return m_TownAttackDataList; } }
	List<TownAttackData> m_TownAttackDataList = new List<TownAttackData>();

	public List<TownDefenceData> townDefenceDataList { get { return m_TownDefenceDataList; } }
	List<TownDefenceData> m_TownDefenceDataList = new List<TownDefenceData>();

	public List<GetItemData> getItemDataList { get { return m_GetItemDataList; } }
	List<GetItemData> m_GetItemDataList = new List<GetItemData>();

	public TownBattleUserData townBattleUserData { get{ return m_TownBattleUserData; } }
	TownBattleUserData m_TownBattleUserData = new TownBattleUserData();

	/// <summary>
	/// Keyed by the integer form of the server's string keys. It is rebuilt on each
	/// Receive_PlunderStart, including an empty rebuild when the key is missing.
	/// </summary>
	public Dictionary<int, int> RewardPointLst = new Dictionary<int, int>();
	
	public System.DateTime townCheckTime{
		get{
			return m_TownCheckTime;
		}
		set
		{
			m_TownCheckTime = value;
		}
	}
	/// <summary>
	/// MinValue means no running town and no pending alarm.
	/// </summary>
	private System.DateTime m_TownCheckTime = System.DateTime.MinValue;
	
	public TownData selectTownData{
		get{
			return m_SelectTownData;
		}
		set{
			m_SelectTownData = value;
		}
	}
	
	public void init_Town()
	{
		m_TownDataList.Clear();
		m_SelectTownData = null;
	}
	
	public bool check_TownLevel()
	{
		// An unset time returns false. Otherwise the result turns true once the clock reaches the
		// stored finish time.
		if( townCheckTime.CompareTo(System.DateTime.MinValue) == 0 ){ return false; }
		if( townCheckTime <= TimeManager.instance.Now ){ return true; }
		return false;
	}
	
	public void set_TownAlarm()
	{
		System.DateTime reserveTime = System.DateTime.MinValue;
		System.DateTime townTime = System.DateTime.MinValue;
		for( int i = 0; i < m_TownDataList.Count; ++i )
		{
			// Skips both TownType.Empty and the raw value 0.
			if( m_TownDataList[i].townType != TownType.Empty && (int)m_TownDataList[i].townType != 0 )
			{
				// Finish time is start plus makeHour. For example, a 10:00 start with 6 hours
				// finishes at 16:00.
				townTime = m_TownDataList[i].startTime.AddHours(m_TownDataList[i].makeHour);
				// MinValue marks that no time has been taken yet; later towns replace it only with
				// an earlier finish. If no town is active, townCheckTime is set back to MinValue.
				if( reserveTime.CompareTo(System.DateTime.MinValue) == 0 ){
					reserveTime = townTime;
				}
				else if( reserveTime > townTime ){
					reserveTime = townTime;
				}
			}
		}
		townCheckTime = reserveTime;
	}
	
	public int get_TownAverageBattlePoint()
	{
		int count = 0;
		int totalBattlePoint = 0;
		for( int i = 0; i < m_TownDataList.Count; ++i )
		{
			if( m_TownDataList[i].townType != TownType.Empty && (int)m_TownDataList[i].townType != 0 )
			{
				totalBattlePoint += m_TownDataList[i].get_TotalBattlePoint();
				++count;
			}
		}
		// With more than three active towns the sum is returned undivided. With one to three it is
		// averaged by integer division, so 100 and 101 give 100. With none it returns 0.
		if (count > 3) {
		} else if (count > 0) {
			totalBattlePoint /= count;
		}
		
		return totalBattlePoint;
	}
	
	public int get_TownBattlePointForIndex(int _index)
	{
		// _index is matched against townIndex, not against the list position. An unknown index
		// yields 0.
		TownData townData = get_UserTownData(_index);
		if( townData != null ) {
			return townData.get_TotalBattlePoint();
		}
		
		return 0;
	}
	
	public TownData get_UserTownData(int _townIndex)
	{
		for( int i = 0; i < townDataList.Count; ++i ) {
			if( townDataList[i].townIndex == _townIndex ) {
				return townDataList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 확인하지 않은 마을 전투 내역을 받아옴.
	/// </summary>
	public void Receive_PlunderLog(Dictionary<string, object> _data)
	{
		// Each call replaces the log. Every entry is a raw list parsed by TownDefenceData, and the
		// list is then ordered by TownDefenceDataCompare.
		townDefenceDataList.Clear();
		List<object> list = JsonDecode.toList(JsonKey.Log, _data);
		for( int i = 0; i < list.Count; ++i )
		{
			List<object> dataList = (List<object>)list[i];
			townDefenceDataList.Add(new TownDefenceData(dataList));
		}
		
		townDefenceDataList.Sort(new TownDefenceDataCompare());
	}
	
	/// <summary>
	/// 결과 보상
	/// </summary>
	public void Receive_PlunderStart(Dictionary<string, object> _data)
	{
		getItemDataList.Clear();
		
		long _gold = JsonDecode.toLong(JsonKey.Gold, _data);
		// Gold is recorded only when the server total is higher, and the reward is the difference.
		// For example, local 500 and server 800 gives an item of 300. An equal or lower server
		// value updates nothing.
		if (UserMain.instance.playerPoint(MoneyType.Gold) < _gold)
		{
			long changeValue = _gold - UserMain.instance.playerPoint(MoneyType.Gold);
			UserMain.instance.updateSeverPoint(MoneyType.Gold, _gold);
			getItemDataList.Add(new GetItemData(MoneyType.Gold, 0, changeValue));
		}
		
		long _goBell = JsonDecode.toLong(JsonKey.GoBell, _data);
		if (UserMain.instance.playerPoint(MoneyType.GoBell) < _goBell)
		{
			long changeValue = _goBell - UserMain.instance.playerPoint(MoneyType.GoBell);
			UserMain.instance.updateSeverPoint(MoneyType.GoBell, _goBell);
			getItemDataList.Add(new GetItemData(MoneyType.GoBell, 0, changeValue));
		}
		
		List<object> list = JsonDecode.toList(JsonKey.EtcItLst, _data);
		for( int i = 0; i < list.Count; ++i )
		{
			List<object> dataList = (List<object>)list[i];
			// Each entry is [tableID, count]. The difference is taken before the update, and it is
			// added even when zero or negative.
			int tableID = System.Convert.ToInt32(dataList[0]);
			int _count = System.Convert.ToInt32(dataList[1]);
			int changeValue = _count - UserMain.instance.get_EtcItemCount(tableID);
			UserMain.instance.updateSeverPoint(MoneyType.EtcIt, tableID, _count);
			getItemDataList.Add(new GetItemData(MoneyType.EtcIt, tableID, changeValue));
		}
		
		int _tableID = 0;
		Dictionary<string, object> _plunderLst = null;
		TownType townType = TownType.Empty;
		int rivalPower = 0;
		Dictionary<string, object> dic = JsonDecode.toDic(JsonKey.PlunderLst, _data);
		// Keys are room table IDs sent as strings.
		foreach( KeyValuePair<string, object> data in dic )
		{
			_tableID = System.Convert.ToInt32(data.Key);
			_plunderLst =  (Dictionary<string, object>)data.Value;
			townType = (TownType)JsonDecode.toInt(JsonKey.AlbaKind, _plunderLst);
			
			// Reset for each room so that a room without RivalPower does not keep the previous
			// room's value.
			rivalPower = 0;
			if( _plunderLst.ContainsKey(JsonKey.RivalPower) ) {
				rivalPower = JsonDecode.toInt(JsonKey.RivalPower, _plunderLst);
			}
			
			if( townType != TownType.Empty && (int)townType != 0 )
			{
				List<object> unitDataList = JsonDecode.toList(JsonKey.MonLst, _plunderLst);
				List<UnitData> unitDatas = new List<UnitData>();
				for( int i = 0; i < unitDataList.Count; ++i )
				{
					Dictionary<string, object> data1 = (Dictionary<string, object>)unitDataList[i];
					unitDatas.Add(new UnitData(data1));
				}
				
				// Without a WinLose key the room result stays None.
				TownBattleResult result = TownBattleResult.None;
				if( _plunderLst.ContainsKey(JsonKey.WinLose) ) {
					bool isWin = JsonDecode.toBool(JsonKey.WinLose, _plunderLst);
					result = isWin ? TownBattleResult.Win : TownBattleResult.Lose;
				}
				
				townBattleUserData.set_TownBattleRoomData(_tableID, townType, result, unitDatas, rivalPower);
			}
			else {
				// Empty rooms are still stored, with no units and no result.
				townBattleUserData.set_TownBattleRoomData(_tableID, townType, TownBattleResult.None, null, rivalPower);
			}
		}
		
		UserMain.instance.set_PdCnt(JsonDecode.toInt(JsonKey.PdCnt, _data), JsonDecode.toString(JsonKey.PdTime, _data));
		
		// Cleared before reading, so a response without the key leaves the list empty.
		RewardPointLst.Clear();
		if (_data.ContainsKey(JsonKey.RewardPointLst)) {
			Dictionary<string, object> rewardPointLst = (Dictionary<string, object>)_data[JsonKey.RewardPointLst];
			foreach (var item in rewardPointLst) {
				RewardPointLst[System.Convert.ToInt32(item.Key)] = System.Convert.ToInt32(item.Value);
			}
		}
	}
	
	/// <summary>
	/// 내 성을 가진 플레이어 목록을 받아옴
	/// </summary>
	public void Receive_PlunderLst(Dictionary<string, object> _data)
	{
		// Each entry is a raw list parsed by TownAttackData, and the previous list is discarded.
		townAttackDataList.Clear();
		List<object> list = JsonDecode.toList(JsonKey.PlunderLst, _data);
		for( int i = 0; i < list.Count; ++i )
		{
			List<object> dataList = (List<object>)list[i];
			townAttackDataList.Add(new TownAttackData(dataList));
		}	
	}
	
	public void Receive_TownUIOpen(Dictionary<string, object> _data)
	{
		// The town data is refreshed before the current UI is dismissed and the town UI is added,
		// so the new menu reads the new list.
		Receive_Town(_data);

		UIManager.instance.Dismiss_UI();
		
		UIManager.instance.addUIMenu(UI_InfoType.TownUI, null);
	}

	/// <summary>
	/// 알바 정보를 받아옴
	/// </summary>
	public void Receive_Town(Dictionary<string, object> _data)
	{
		// The selection is cleared because it could point to a discarded TownData.
		m_TownDataList.Clear();
		selectTownData = null;

		int _townIndex = 0;
		Dictionary<string, object> town = null;
		List<object> dataList = null;
		Dictionary<string, object> dic = JsonDecode.toDic(JsonKey.AlbaLst, _data);
		foreach( KeyValuePair<string, object> data in dic ) {
			_townIndex = System.Convert.ToInt32(data.Key);
			town = (Dictionary<string, object>)data.Value;
			
			// MonLst is read for every town, empty or not, and converted to integer IDs;
			// check_UseUnit later searches these IDs through heroList.
			dataList = JsonDecode.toList(JsonKey.MonLst, town);
			List<int> list = new List<int>();
			for( int i = 0; i < dataList.Count; ++i ) {
				list.Add(System.Convert.ToInt32(dataList[i]));
			}
			
			// The presence of StartTime decides whether a town is active or built as Empty. PdTm
			// and DefCnt are optional and default to null and 0.
			if( town.ContainsKey(JsonKey.StartTime) ) {
				TownType type = (TownType)JsonDecode.toInt(JsonKey.AlbaKind, town);
				string startTime = JsonDecode.toString(JsonKey.StartTime, town);
				int makeHour = JsonDecode.toInt(JsonKey.AlbaHour, town);
				string reward = null;
				if( town.ContainsKey(JsonKey.PdTm) ){
					reward = JsonDecode.toString(JsonKey.PdTm, town);
				}
				int defCount = 0;
				if( town.ContainsKey(JsonKey.DefCnt) ) {
					defCount = JsonDecode.toInt(JsonKey.DefCnt, town);
				}
				m_TownDataList.Add(new TownData(_townIndex, list, type, startTime, makeHour, defCount, reward));
			}
			else {
				m_TownDataList.Add(new TownData(_townIndex, list, TownType.Empty));
			}
		}
	}

	public bool check_UseUnit(int _tableID)
	{
		// Returns true as soon as any town's heroList contains the table ID, and false when no
		// town holds it or the list is empty.
		for( int i = 0; i < townDataList.Count; ++i ) {
			for( int j = 0; j < townDataList[i].heroList.Count; ++j ) {
				if( townDataList[i].heroList[j] == _tableID ) {
					return true;
				}
			}
		}
		return false;
	}
}
