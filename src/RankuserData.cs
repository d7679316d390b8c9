/*
 * Describes a user shown in rankings or matchups, filled from a table row, the local player, a
 * RankingData entry or a server dictionary. The dictionary path and setUnitData also load units,
 * alchemy entries grouped by unit, and team skill tree data. setUnitData and
 * setThreeBattleUnitData replace the unit list for other match layouts, and setUnitData also
 * writes the enemy guild index and level on GuildManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankUserData {

	public long  UserID;  
	public int   UserLv;
	public string NkNm;

	public int   MonFP;

	public int  RepMonIdx;
	public int  FrmIdx;

	public int RkNum; 
	public string GuildNm;

	public int    GudIdx;
	public byte	  GudLv;

	public int	 ServerIdx { get; private set; }
	
	public LeagueInfo leagueInfo;
	
	List<UnitData>  m_unitList = new List<UnitData>();
	public TeamSkillTree teamSkillTree { get; private set;}
	
	Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>();


	public RankUserData()
	{
		
	}
	
	// 초기셋팅 세팅
	public RankUserData(List<object> _valus)
	{
		int ExceIndex = 0;
		UserID = Convert.ToInt64(_valus[ExceIndex++]);
		UserLv = Convert.ToInt32(_valus[ExceIndex++]);
		// One column between level and nickname is skipped.
		++ExceIndex;
		NkNm = Convert.ToString(_valus[ExceIndex++]);
		
		RkNum = Convert.ToInt32(_valus[ExceIndex++]);
        MonFP = Convert.ToInt32(_valus[ExceIndex++]);
        RepMonIdx = Convert.ToInt32(_valus[ExceIndex++]);
		FrmIdx = Convert.ToInt32(_valus[ExceIndex++]);
		GuildNm = Convert.ToString(_valus[ExceIndex++]);
	}

	public RankUserData(long _nUserID, int _nRkNum)
	{
		UserID = _nUserID;
		
		// Profile fields are filled only for the local user; for anyone else only the id and rank
		// are set.
		if(UserID == UserMain.instance.UserID)
		{
			UserLv = UserMain.instance.playerLv;
			RepMonIdx = UserMain.instance.RepMonIdx;
			FrmIdx = UserMain.instance.FrmIdx;
			NkNm = UserMain.instance.playerNickName;
			
			// The guild name is taken only when the player has a positive guild index and guild
			// data is loaded.
			if(UserMain.instance.GuildIdx > 0 && GuildManager.instance.myGuildData != null)
			{
				GuildNm = GuildManager.instance.myGuildData.name;
			}

		}
		
		setRankData(_nRkNum);
	}

	public RankUserData(RankingData _pData) {
		UserID = _pData.UserID;
		UserLv = _pData.UserLv;
		RepMonIdx = _pData.RepMonIdx;
		FrmIdx =  _pData.FrmIdx;
		NkNm = _pData.NkNm;
		RkNum = _pData.UserRk;
		MonFP = (int)_pData.RkVal;
		GuildNm = _pData.GuildName;
	}

	public RankUserData(Dictionary<string, object> _data)
	{
		FrmIdx = JsonDecode.toInt(JsonKey.BdIdx, _data);
		RepMonIdx = JsonDecode.toInt(JsonKey.PtnRepMonIdx, _data);
		leagueInfo = (LeagueInfo)JsonDecode.toInt(JsonKey.PtnBldCls, _data);
		// 메달
		RkNum  = JsonDecode.toInt(JsonKey.PtnBldP, _data);
		
		UserID = JsonDecode.toInt(JsonKey.PtnID, _data);
		NkNm = JsonDecode.toString(JsonKey.PtnNkNm, _data);
		MonFP = JsonDecode.toInt(JsonKey.PtnMonFP, _data);

		if(_data.ContainsKey(JsonKey.PtnSerIdx)) {
			ServerIdx = JsonDecode.toInt(JsonKey.PtnSerIdx, _data);
		}
		
		if(_data.ContainsKey(JsonKey.PtnGudIdx)) {
			GudIdx = JsonDecode.toInt(JsonKey.PtnGudIdx, _data);
		}

		if(_data.ContainsKey(JsonKey.PtnGudLv)) {
			GudLv = (byte)JsonDecode.toInt(JsonKey.PtnGudLv, _data);
		}
		
		m_unitList.Clear();
		
		Dictionary<string, object> unitData = JsonDecode.toDic(JsonKey.PartMonLst, _data);
		
		string pm = null;
		// All fifteen slots are kept: a missing key adds null, so m_unitList[i] is the unit for
		// key i+1; e.g. with only key "3" present, every slot but index 2 is null.
		for(int i = 0; i < 15; i++) {
			pm = ( i + 1).ToString();
			if(unitData.ContainsKey(pm)) {
				Dictionary<string, object> data = (Dictionary<string, object>)unitData[pm];
				m_unitList.Add(new UnitData((Dictionary<string, object>)unitData[pm]));
				// MonFP starts from the server value, and each present unit's power is added on
				// top.
				MonFP += m_unitList[i].power;
			} else {
				m_unitList.Add(null);
			}
		}
		
		// 연금 정보
		if(_data.ContainsKey(JsonKey.WearAlchemys)) {
			List<System.Object> _alchemysData = (List<System.Object>)_data[JsonKey.WearAlchemys];
			for(int i = 0; i < _alchemysData.Count; i++) {
				AlchemyData _a = new AlchemyData((List<object>)_alchemysData[i], false);
				if(!equipAlchemyDic.ContainsKey(_a.Index)) {
					equipAlchemyDic.Add(_a.Index,  new List<AlchemyData>());
				}
				equipAlchemyDic[_a.Index].Add(_a);
			}
		}

		// 팀 트리 스킬 정보
		if(_data.ContainsKey(JsonKey.PtnTeamSkTreeLst)) {
			teamSkillTree = new TeamSkillTree(_data);
		}
	}
	
	public void setRankData(int _nRkNum)
	{
		RkNum = _nRkNum;
	}

	/// <summary>
	/// After the dictionary constructor this is true even with no units, because null slots count.
	/// </summary>
	public bool haveUnitData {
		get { return m_unitList.Count > 0; }
	}

	public List<UnitData> unitList {
		get { return m_unitList; }
	}

	public Dictionary<int, List<AlchemyData>> EquipAlcyemyDic {
		get { return equipAlchemyDic; }
	}


	// 유닛별 구분
	public List<AlchemyData> UnitAlchemyList(int _unitIndex) {
		if(equipAlchemyDic.ContainsKey(_unitIndex)) {
			return equipAlchemyDic[_unitIndex];
		}
		return null;
	}

	/// <summary>
	/// Returns null when the unit has no alchemy entry, otherwise every option of its entries in
	/// one new list.
	/// </summary>
	public List<AlchemyOptionData> get_UnitAlchemyOptionList(int _unitTableID) {
		List<AlchemyData> dataList = UnitAlchemyList(_unitTableID);
		if(dataList == null) {
			return null;
		}

		List<AlchemyOptionData> returnList = new List<AlchemyOptionData>();
		for(int i = 0; i < dataList.Count; i++) {
			for(int j = 0; j < dataList[i].OptionList.Count; j++) {
				returnList.Add(dataList[i].OptionList[j]);
			}
		}
		return returnList;
	}

	public void setUnitData(Dictionary<string, object> _pData)
	{
		// Unlike the dictionary constructor, missing keys are skipped, so the list holds at most
		// five units with no gaps.
		m_unitList.Clear();
		
		Dictionary<string, object> unitData = JsonDecode.toDic(JsonKey.MonPartLst, _pData);
		// Guild index and level are zeroed first; the level is read only when an index is present.
		GuildManager.instance.enemyGuildData.guildIndex = 0;
		GuildManager.instance.enemyGuildData.Level = 0;

		if(_pData.ContainsKey(JsonKey.PtnGudIdx)) {
			GuildManager.instance.enemyGuildData.guildIndex = JsonDecode.toInt(JsonKey.PtnGudIdx, _pData);
			if(_pData.ContainsKey(JsonKey.PtnGudLv)) {
				GuildManager.instance.enemyGuildData.Level = JsonDecode.toInt(JsonKey.PtnGudLv, _pData);
			}
		}

		
		string pm = null;
		for(int i = 0; i < 5; i++) {
			pm = ( i + 1).ToString();
			if(unitData.ContainsKey(pm)) {
				m_unitList.Add(new UnitData((Dictionary<string, object>)unitData[pm]));
			}
		}

		// 연금 정보
		equipAlchemyDic.Clear();
		// Alchemy data is rebuilt from scratch, and WearAlchemys must be present because it is
		// read without a key check.
		List<System.Object> _alchemysData = (List<System.Object>)_pData[JsonKey.WearAlchemys];
		for(int i = 0; i < _alchemysData.Count; i++) {
			AlchemyData _a = new AlchemyData((List<object>)_alchemysData[i], false);
			if(!equipAlchemyDic.ContainsKey(_a.Index)) {
				equipAlchemyDic.Add(_a.Index,  new List<AlchemyData>());
			}
			equipAlchemyDic[_a.Index].Add(_a);
		}
		// 팀 트리 정보
		if(_pData.ContainsKey(JsonKey.PtnTeamSkTreeLst)) {
			teamSkillTree = new TeamSkillTree(_pData);
		}
	}


    /// <summary>
    /// Replaces the units with up to three from keys "1" to "3", leaving alchemy, guild and team
    /// skill data untouched.
    /// </summary>
    public void setThreeBattleUnitData(Dictionary<string, object> _pData) {
        m_unitList.Clear();

        Dictionary<string, object> unitData = JsonDecode.toDic(JsonKey.MonPartLst, _pData);
        string pm = null;
        for (int i = 0; i < 3; i++) {
            pm = (i + 1).ToString();
            if (unitData.ContainsKey(pm)) {
                m_unitList.Add(new UnitData((Dictionary<string, object>)unitData[pm]));
            }
        }
    }
	
	public AlchemyData GetAlchemyData(int _unitId, int _typeNSlot) {

		// _typeNSlot holds the type in the tens and the slot in the ones; e.g. 15 gives type 1,
		// slot 5. A negative value or an unknown unit returns null.
		if (equipAlchemyDic.ContainsKey(_unitId) && _typeNSlot > -1) {
			EquipmentType type = (EquipmentType)(_typeNSlot / 10);
			int slotNo = _typeNSlot % 10;

			for(int i = 0; i < equipAlchemyDic[_unitId].Count; i++) {
				if(equipAlchemyDic[_unitId][i].UnitEquipType == type && equipAlchemyDic[_unitId][i].SlotNo == slotNo) {
					return equipAlchemyDic[_unitId][i];
				}
			}
		}
		return null;
	}
}
