/*
 * Component holding a unit's attack data: a skill list whose first entry is the normal attack,
 * plus an optional wide-area normal attack. Lookups search the list linearly, by skillID or by
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitAttackData : MonoBehaviour
{
    public AttackData m_NorWideAtkData;     //노멀공격 광역 스킬
    public List<AttackData> m_pAtkDataList = new List<AttackData>();

    /// <summary>
    /// Reads index 0 directly, so it throws when the list is empty.
    /// </summary>
    public AttackData getNorAtkData { get { return m_pAtkDataList[0]; } }           //노말 스킬

    public bool haveNorWideAtk { get { return m_NorWideAtkData != null; } }         //광역이 가지고 있는지??                                                                                                    //광역 스킬
    public AttackData getNorWideAtkData { get { return m_NorWideAtkData; } }

    public AttackData getSkillData( int _nSkillIDX )                                  //스킬 번호에  따른 스킬 정보
    {
        for ( int i = 0; i <  m_pAtkDataList.Count; i++ )
        {
            if(m_pAtkDataList[i].skillID == _nSkillIDX )
                return m_pAtkDataList[i];
        }
        return null;
    }
    /// <summary>
    /// Returns 0 when no skill matches, which is the same result as a match at the first entry.
    /// </summary>
    public int getSkillIndex(int _nSkillIDX)                                            //스킬 번호에  따른 리스트 인덱스
    {
        for ( int i = 0; i < m_pAtkDataList.Count; i++ )
        {
            if ( m_pAtkDataList[i].skillID == _nSkillIDX )
                return i;
        }
        return 0;
    }

    public int getSkillID(int _nIdx)                                                    //인덱스에 따른 스킬 번호
    {
        // An index past the end falls back to the first entry.
        if ( _nIdx >= m_pAtkDataList.Count )
            _nIdx = 0;
        
        return m_pAtkDataList[_nIdx].skillID;
    }
}
