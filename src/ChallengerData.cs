/*
 * Holds one opponent's league profile, built from the local player's own values, from a server
 * dictionary, or by copying another instance. setUnitData then fills the opponent's unit list and
 * groups the worn alchemy entries under each entry's Index, which GetAlchemyData looks up as a
 * unit id. setUnitData also resets and refills the enemy guild info held by GuildManager.
 * GetAlchemyData returns null for every unit until setUnitData has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengerData
{
    //private data 
    private List<UnitData> m_unitList = new List<UnitData>();
    /// <summary>
    /// Maps a unit id to all alchemy entries worn on that unit; several entries can share one key,
    /// so each value is a list.
    /// </summary>
    private Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>();

    /// <summary>
    /// Set only by the dictionary constructor, and only when the SerIdx key is present; otherwise
    /// it stays 0.
    /// </summary>
    public int        serverIdx { get; private set; }      //서버 인덱스
    
    //public data
    public int        leagueRank;       
    public long       userId;           //유저 아이디
    public int        userLv;             //유저 레벨
    public string     userNickname;     //유저 닉네임
    public string     guildName;        //유저 길드명
    public int        monPower;         //대표 몬스터 전투력
    public int        leagueGrade;      //유저 리그 등급
    public int        userBorderIdx;    //유저 프로필 보더
    public int        repMonIdx;        //대표 몬스터 인덱스 
    public int        leagueScore;      //혈투장 점수    
      
    /// <summary>
    /// Fills only id, level and nickname from the local player; the other fields keep their
    /// defaults.
    /// </summary>
    public ChallengerData()
    {
        userId = (int)UserMain.instance.UserID;
        userLv = UserMain.instance.playerLv;
        userNickname = UserMain.instance.playerNickName;
    }

    public ChallengerData(Dictionary<string, object> _data)
    {                
        if (_data.ContainsKey(JsonKey.SerIdx))
        {
            serverIdx = JsonDecode.toInt(JsonKey.SerIdx, _data);
        }
        
        leagueRank = JsonDecode.toInt(JsonKey.BldRk, _data);
        userId = JsonDecode.toLong(JsonKey.UserID, _data);
        userLv = JsonDecode.toInt(JsonKey.UserLv, _data);
        userNickname = JsonDecode.toString(JsonKey.NkNm, _data);
        guildName = JsonDecode.toString(JsonKey.GudNm, _data);
        monPower = JsonDecode.toInt(JsonKey.MonFP, _data);
        leagueGrade = JsonDecode.toInt(JsonKey.BldCls, _data);
        userBorderIdx = JsonDecode.toInt(JsonKey.BdIdx, _data);
        repMonIdx = JsonDecode.toInt(JsonKey.RepMonIdx, _data);
        leagueScore = JsonDecode.toInt(JsonKey.BldP, _data);
    }

    /// <summary>
    /// Copies the public profile fields but not serverIdx, the unit list or the alchemy map, so the
    /// copy starts with empty collections of its own.
    /// </summary>
    public ChallengerData(ChallengerData _data)
    {
        this.leagueRank = _data.leagueRank;
        this.userId = _data.userId;
        this.userLv = _data.userLv;
        this.userNickname = _data.userNickname;
        this.guildName = _data.guildName;
        this.monPower = _data.monPower;
        this.leagueGrade = _data.leagueGrade;
        this.userBorderIdx = _data.userBorderIdx;
        this.repMonIdx = _data.repMonIdx;
        this.leagueScore = _data.leagueScore;
    }

    //prop. start--------------------
    public List<UnitData> unitList
    {
        // Returns the live list, so changes made by callers affect this instance.
        get { return this.m_unitList; }
    }

    public Dictionary<int, List<AlchemyData>> EquipAlcyemyDic
    {
        get { return this.equipAlchemyDic; }
    }
    //prop. end--------------------
    

    public void setUnitData(Dictionary<string, object> _pData)
    {
        // Both collections are cleared first, so a repeated call replaces the previous opponent's
        // data instead of appending to it.
        this.m_unitList.Clear();
        this.equipAlchemyDic.Clear();

        Dictionary<string, object> data = JsonDecode.toDic(JsonKey.MonPartLst, _pData);

        //상대방 길드 정보 초기화
        GuildManager.instance.enemyGuildData.guildIndex = 0;
        GuildManager.instance.enemyGuildData.Level = 0;
        if (_pData.ContainsKey(JsonKey.PtnGudIdx))
        {
            GuildManager.instance.enemyGuildData.guildIndex = JsonDecode.toInt(JsonKey.PtnGudIdx, _pData);

            if (_pData.ContainsKey(JsonKey.PtnGudLv))
            {
                GuildManager.instance.enemyGuildData.Level = JsonDecode.toInt(JsonKey.PtnGudLv, _pData);
            }
        }

        // Each value in the MonPartLst dictionary is one unit's dictionary; the keys are ignored.
        var iter = data.GetEnumerator();
        while (iter.MoveNext())
        {
            this.m_unitList.Add(new UnitData((Dictionary<string, object>)iter.Current.Value));
        }

        // WearAlchemys is indexed directly, so the key must exist in _pData.
        List<object> alchemyDataList = (List<object>)_pData[JsonKey.WearAlchemys];

        for (int i = 0; i < alchemyDataList.Count; i++)
        {
            AlchemyData alchemyData = new AlchemyData((List<object>)alchemyDataList[i], false);

            // The list is created on the first entry for a key; later entries with the same Index
            // are appended.
            if (!equipAlchemyDic.ContainsKey(alchemyData.Index))
            {
                equipAlchemyDic.Add(alchemyData.Index, new List<AlchemyData>());
            }

            equipAlchemyDic[alchemyData.Index].Add(alchemyData);
        }
    }

    /// <summary>
    /// _typeNSlot packs the equipment type in the tens and the slot in the ones, e.g. 23 gives type
    /// 2, slot 3. An unknown unit id or a negative code returns null, and the first entry matching
    /// both values is returned.
    /// </summary>
    public AlchemyData GetAlchemyData(int _unitId, int _typeNSlot)
    {
        if (equipAlchemyDic.ContainsKey(_unitId) && _typeNSlot > -1)
        {
            EquipmentType equipType = (EquipmentType)(_typeNSlot / 10);
            int i = _typeNSlot % 10;

            for (int j = 0; j < equipAlchemyDic[_unitId].Count; j++)
            {
                if (equipAlchemyDic[_unitId][j].UnitEquipType == equipType && equipAlchemyDic[_unitId][j].SlotNo == i)
                {
                    return equipAlchemyDic[_unitId][j];
                }
            }
        }

        return null;
    }
}
