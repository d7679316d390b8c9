/*
 * Holds the result of one town room battle: room index, town type, result, the monster unit list
 * and the enemy battle point. set_TownBattleData overwrites all five at once. init puts the index,
 * type and result back to Empty/None defaults and empties the monster list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownBattleData
{
    private int m_nTownIndex;                                    // 거점관련
    private TownType m_TownType;                                 // 거점타입
    private TownBattleResult m_TownResult;                       // 거점결과
    private List<UnitData> m_MonList = new List<UnitData>();     // 몬스터 리스트
    private int m_nEnemyBattlePoint;

    public int townIndex
    {
        get { return m_nTownIndex; }
    }

    public TownType townType
    {
        get { return m_TownType; }
    }

    public TownBattleResult townResult
    {
        get { return m_TownResult; }
    }

    public List<UnitData> monList
    {
        get { return m_MonList; }
    }

    public int enemyBattlePoint
    {
        get { return m_nEnemyBattlePoint; }
    }

    public void set_TownBattleData(int _townIndex, TownType _type, TownBattleResult _result, List<UnitData> _unitList, int _enemyBattlePoint)
    {
        m_nTownIndex = _townIndex;
        m_TownType = _type;
        m_TownResult = _result;
        // Stores the caller's list object itself, not a copy, so a later init clears the list that
        // was passed in.
        m_MonList = _unitList;
        m_nEnemyBattlePoint = _enemyBattlePoint;
    }

    // 리셋
    public void init()
    {
        m_nTownIndex = 0;
        m_TownType = TownType.Empty;
        m_TownResult = TownBattleResult.None;

        // The null check is needed because set_TownBattleData can store a null list.
        if (m_MonList != null)
            m_MonList.Clear();
    }
}
