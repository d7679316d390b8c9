/*
 * A damage area that hits each overlapping object at most once per pulse, between the check start
 * and end times. OnUpdate counts m_nLoopTime down; when it drops below zero, OnUpdate refills it
 * from m_nCheckLoopTime and clears m_HitObjList. The stay callbacks may only hit while m_nLoopTime
 * is at or below zero. The area's lifetime can come from the command data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshLoopSkillControl : BaseSkillControl
{
    private float m_nLoopTime;
    public float m_nCheckLoopTime = 1.0f;
    

    List<GameObject> m_HitObjList = new List<GameObject>();


    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);

        if (_data != null)
        {
            for (int i = 0; i < _data.unitSkillDataList.Count; i++)
            {
                if (_data.unitSkillDataList[i].cmdType == SkillCommandType.Damage_Zone ||
                    _data.unitSkillDataList[i].cmdType == SkillCommandType.Totem_Heal ||
                    _data.unitSkillDataList[i].cmdType == SkillCommandType.Totem_debuff)
                {
                    // The duration comes from the matched entry,
                    // and the zone is extended by the start delay.
                    if (0 < _data.unitSkillDataList[i].timeValue)
                    {
                        // With timeValue 5 and m_nCheckStartTime 0.5, the area lasts and checks
                        // until 5.5 seconds; a zero or negative timeValue keeps the prefab's
                        // times.
                        m_nEffRunTime = _data.unitSkillDataList[i].timeValue + m_nCheckStartTime;
                        m_nCheckEndTime = m_nEffRunTime;
                    }
                    // Only the first matching entry is read, even when its timeValue leaves the
                    // times unchanged.
                    break;
                }
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;

            if (m_nRunTime >= m_nCheckStartTime && m_nRunTime <= m_nCheckEndTime)
            {
                if (m_nLoopTime < 0)
                {
                    m_nLoopTime = m_nCheckLoopTime;
                    m_HitObjList.Clear();

                }
                m_nLoopTime -= Time.deltaTime;
            }


            if (m_nEffRunTime <= m_nRunTime)
            {
                m_HitObjList.Clear();
                this.Release();
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (m_bDestroy || !m_bUpdateOn)
            return;

        // m_nLoopTime starts at zero, so contacts early in the window can hit before the first
        // refill.
        if (m_nLoopTime <= 0 && m_nRunTime >= m_nCheckStartTime && m_nRunTime <= m_nCheckEndTime)
        {

            if (!m_HitObjList.Contains(col.gameObject))
            {
                sendSkillEventUnit(col.gameObject);
                m_HitObjList.Add(col.gameObject);
            }

            
        }
    }

    void OnCollisionStay(Collision col)
    {
        // Solid contacts go through the same path as trigger contacts.
        OnTriggerStay(col.collider);
    }
}
