/*
 * Parses one monster floor's server record into the opponent's nickname, level, representative
 * unit index, optional BdIdx, optional team skill tree and unit list. Each entry of the party list
 * becomes a UnitData. Their power values are summed into battlePoint while the list is built, so
 * the total covers exactly the units parsed in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElbaMonsterData : ElbaData
{
    // 유저 정보.
    string m_sUserNick;
    int m_nUserLevel;
    int m_nRepMonIdx;
    public int BdIdx;

    List<UnitData> m_MonsterDataList = new List<UnitData>();
    public TeamSkillTree teamSkillTree { get; private set; }

    int m_nBattlePoint = 0;

    public ElbaMonsterData(int _index, int _floor, Dictionary<string, object> _data, bool _bCom) : base(ElbaType.Monster, _index, _floor, _bCom)
    {
        m_sUserNick = JsonDecode.toString(JsonKey.NkNm, _data);
        m_nUserLevel = JsonDecode.toInt(JsonKey.UserLv, _data);
        if (_data.ContainsKey(JsonKey.RepMonIdx))
        {
            m_nRepMonIdx = JsonDecode.toInt(JsonKey.RepMonIdx, _data);
        }
        if (_data.ContainsKey(JsonKey.BdIdx))
        {
            this.BdIdx = JsonDecode.toInt(JsonKey.BdIdx, _data);
        }

        // Each element of this list must be a string-keyed dictionary, because the cast in the
        // loop throws for anything else.
        List<object> monLst = JsonDecode.toList(JsonKey.PartMonLst, _data);

        monsterDataList.Clear();
        m_nBattlePoint = 0;

        for (int i = 0; i < monLst.Count; i++)
        {
            Dictionary<string, object> monData = (Dictionary<string, object>)monLst[i];
            UnitData unit = new UnitData(monData, 0);
            monsterDataList.Add(unit);

            m_nBattlePoint += unit.power;
        }

        // A missing key leaves the field at 0, so an absent or zero representative index falls
        // back to 1.
        if(m_nRepMonIdx == 0)
        {
            m_nRepMonIdx = 1;
        }

        // Without this key teamSkillTree stays null, so readers of the property must handle null.
        if (_data.ContainsKey(JsonKey.TeamSkTreeLst))
        {
            this.teamSkillTree = new TeamSkillTree(_data);
        }
    }

    public string userNick { get { return m_sUserNick; } }
    public int userLevel { get { return m_nUserLevel; } }
    public int repMonIdx { get { return m_nRepMonIdx; } }

    public List<UnitData> monsterDataList { get { return m_MonsterDataList; } }
    public int battlePoint { get { return m_nBattlePoint; } }
};
