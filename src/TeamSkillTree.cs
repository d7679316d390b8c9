/*
 * Builds each team skill's runtime state by pairing the server-sent tree list with the table rows,
 * and keeps a total of the active skills' buff values for each buff type. The constructor and
 * set_TeamSkillTree both end by recomputing that total, which get_TeamSkillValue reads, returning
 * 0 for types no active skill grants. Entries are matched to table rows only by list position, so
 * the table order has to line up with the server list order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TeamSkillTree
/// </summary>
public class TeamSkillTree {
    private List<TeamSkillData> m_TeamSkillDataList = new List<TeamSkillData>();
    private Dictionary<StageEventType, int> m_TeamSkillValue = new Dictionary<StageEventType, int>();

    /// <summary>
    /// Reads the list under TeamSkTreeLst, falling back to PtnTeamSkTreeLst; when neither key
    /// exists it returns early with an empty skill list and no totals.
    /// </summary>
    public TeamSkillTree(Dictionary<string, object> _data) {
        List<object> TeamSkTreeLst = null;
        if (_data.ContainsKey(JsonKey.TeamSkTreeLst)) {
            TeamSkTreeLst = (List<object>)_data[JsonKey.TeamSkTreeLst];
        } else if (_data.ContainsKey(JsonKey.PtnTeamSkTreeLst)) {
            TeamSkTreeLst = (List<object>)_data[JsonKey.PtnTeamSkTreeLst];
        }

        if (TeamSkTreeLst == null)
            return;

        List<TeamSkillTableData> DataTable = TableDataManager.instance.List_TeamSkillTableData;
        for (int i = 0; i < DataTable.Count; ++i) {
            // One entry is created per table row, and rows beyond the server list's length get
            // null data, so the skill list ends up with the table's row count whenever a list was
            // found.
            if (i >= TeamSkTreeLst.Count) {
                m_TeamSkillDataList.Add(new TeamSkillData(null, DataTable[i]));
            } else {
                m_TeamSkillDataList.Add(new TeamSkillData((List<object>)TeamSkTreeLst[i], DataTable[i]));
            }
        }
        reset_TeamSkillValue();
    }

    public List<TeamSkillData> teamSkillDataList {
        get { return m_TeamSkillDataList; }
    }
    public Dictionary<StageEventType, int> teamSkillValue {
        get {
            return m_TeamSkillValue;
        }
    }


    /// <summary>
    /// TeamSkillTree 로딩 후 정보 갱신.
    /// </summary>
    /// <param name="_data"></param>
    public void set_TeamSkillTree(Dictionary<string, object> _data) {
        // Updates existing entries in place without creating new ones; without the TeamSkTreeLst
        // key nothing changes, but the totals are still recomputed.
        if (_data.ContainsKey(JsonKey.TeamSkTreeLst)) {
            List<object> TeamSkTreeLst =JsonDecode.toList( JsonKey.TeamSkTreeLst, _data);
            for (int i = 0; i < TeamSkTreeLst.Count; ++i) {
                // An incoming list longer than the current one logs an error and stops, leaving
                // the extra entries unused.
                if (m_TeamSkillDataList.Count <= i) {
                    Debug.LogError("Over Index [m_TeamSkillDataList.Count]:" + m_TeamSkillDataList.Count + " [i]:" + i);
                    break;
                }
                m_TeamSkillDataList[i].set_SkillIndex((List<object>)TeamSkTreeLst[i]);
            }
        }
        reset_TeamSkillValue();
    }

    public int get_TeamSkillValue(StageEventType _type) {
        if (teamSkillValue.ContainsKey(_type)) {
            return teamSkillValue[_type];
        }
        return 0;
    }

    private void reset_TeamSkillValue() {
        teamSkillValue.Clear();

        for (int i = 0; i < teamSkillDataList.Count; ++i) {
            int nPage = -1;
            // The top flag selects slot 0 and wins when both flags are set, the bottom flag alone
            // selects slot 1, and neither flag means the skill is treated as off.
            if (teamSkillDataList[i].bTopOn) {
                nPage = 0;
            } else if (teamSkillDataList[i].bBotOn) {
                nPage = 1;
            }

            if (nPage == -1) {
                continue;   // 꺼 있는 걸로 인식 (skip)
            }

            // Index i reads the table row at the same position as the skill entry, which the
            // constructor set up by building entries in table order.
            StageEventType eType = TableDataManager.instance.List_TeamSkillTableData[i].buffType[nPage];
            int nVal = TableDataManager.instance.List_TeamSkillTableData[i].buffValue[nPage];

            if (eType==StageEventType.None) {   // 버프 타입이 없음.(skip)
                continue;
            }

            if (!teamSkillValue.ContainsKey(eType)) {
                teamSkillValue.Add(eType, 0);
            }
            // Values of the same type add up, so two active gold buffs of 15 and 10 give a total
            // of 25.
            teamSkillValue[eType] += nVal;
        }
    }
}
