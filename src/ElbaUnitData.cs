/*
 * Holds one unit's hp ratio and seven skill cooldown ratios for Elba, built either from two floats
 * or from a server list of integers. Server integers are divided by 10000. The refresh methods
 * overwrite the values in place, so every holder of the same instance sees the update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ElbaUnitData
{
    static ObscuredFloat m_fDivNum = 10000.0f;

    ObscuredFloat m_fHpPer;
    ObscuredFloat[] m_fSkillCoolPerArr = new ObscuredFloat[7];

    public float hpPer { get { return m_fHpPer; } }
    public ObscuredFloat[] skillCoolPerArr { get { return m_fSkillCoolPerArr; } }
    
    /// <summary>
    /// Only slot 0 of the cooldown array is set here and in the two-float refresh; slots 1 to 6 are
    /// left untouched.
    /// </summary>
    public ElbaUnitData(float _hpPer, float _skillCoolPer)
    {
        m_fHpPer = _hpPer;
        this.m_fSkillCoolPerArr[0] = _skillCoolPer;
    }

    /// <summary>
    /// Reads items 0 to 6 as cooldowns and item 7 as hp, so the list needs at least eight entries.
    /// For example, 2500 becomes 0.25 and 10000 becomes 1.
    /// </summary>
    public ElbaUnitData(List<object> _objList)
    {
        int index = 0;
        
        for (index = 0; index < 7; index++)
        {
            m_fSkillCoolPerArr[index] = Convert.ToInt32(_objList[index]) / (float)m_fDivNum;
        }

        m_fHpPer = Convert.ToInt32(_objList[index++]) / (float)m_fDivNum;
    }

    public void refresh_ElbaUnitData(float _hpPer, float _skillCoolPer)
    {
        m_fHpPer = _hpPer;
        this.m_fSkillCoolPerArr[0] = _skillCoolPer;
    }

    public void refresh_ElbaUnitData(ElbaUnitData _data)
    {
        m_fHpPer = _data.hpPer;

        for (int i = 0; i < _data.skillCoolPerArr.Length; i++)
        {
            this.m_fSkillCoolPerArr[i] = _data.skillCoolPerArr[i];
        }
    }

    public void refresh_ElbaUnitData(List<object> _objList)
    {
        int index = 0;

        for (index = 0; index < 7; index++)
        {
            m_fSkillCoolPerArr[index] = Convert.ToInt32(_objList[index]) / (float)m_fDivNum;
        }

        m_fHpPer = Convert.ToInt32(_objList[index++]) / (float)m_fDivNum;
    }
}
