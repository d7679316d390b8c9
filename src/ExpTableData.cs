/*
 * Holds one level's row of an experience table and turns an absolute experience total into
 * progress within that level. The constructor reads the row's thresholds, and a set_Before call
 * then fixes where the level starts; the percentage and current-experience methods measure from
 * that start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpTableData
{
	int m_nLevel;
    int m_nMaxWtBellPoint;
    int m_nUnitExp;
    int m_nTeamExp;
    int m_nTeamStartExp;
    int m_nTeamLvUpExp;
    int m_nUnitStartExp;
    int m_nUnitLvUpExp;
    
	
	
	public ExpTableData(List<object> values)
	{	
		// Values are read by position in the order level, max point, unit exp, team exp. The start
		// and level-up fields stay zero until set_BeforeTeamExp or set_BeforeUnitExp runs.
		int iArrayIndex = 0;
		
        m_nLevel = System.Convert.ToInt32(values[iArrayIndex++]);
        m_nMaxWtBellPoint = System.Convert.ToInt32(values[iArrayIndex++]);
        m_nUnitExp = System.Convert.ToInt32(values[iArrayIndex++]);
        m_nTeamExp = System.Convert.ToInt32(values[iArrayIndex++]);
    }
	
	public int level { get { return m_nLevel; } }
	public int maxActionPoint { get { return m_nMaxWtBellPoint; } }
	public int unitExp { get { return m_nUnitExp; } }
    public int teamExp { get { return m_nTeamExp; } }

    public int teamStartExp { get { return m_nTeamStartExp; } }
    public int teamLvUpExp { get { return m_nTeamLvUpExp; } }
    public int unitStartExp { get { return m_nUnitStartExp; } }
    public int unitLvUpExp { get { return m_nUnitLvUpExp; } }

    /// <summary>
    /// For example, teamExp 1000 with a before value of 600 gives a span of 400, so a total of 800
    /// yields 200 current and 0.5 progress; totals outside the span clamp to 0 or 1.
    /// </summary>
    public void set_BeforeTeamExp(int nBeforeTeamExp)
    {
        m_nTeamStartExp = nBeforeTeamExp;
        m_nTeamLvUpExp = teamExp - nBeforeTeamExp;
    }

    public float get_TeamExpPer(int nNowExp)
    {
        return Mathf.Clamp( (float)(nNowExp - m_nTeamStartExp) / m_nTeamLvUpExp, 0f, 1f );
    }

    public int get_TeamCurrentExp(int nNowExp)
    {
        return nNowExp - m_nTeamStartExp;
    }

    /// <summary>
    /// Works the same way as the team version, but on unitExp and the unit fields.
    /// </summary>
    public void set_BeforeUnitExp(int nBeforeUnitExp)
    {
        m_nUnitStartExp = nBeforeUnitExp;
        m_nUnitLvUpExp = unitExp - nBeforeUnitExp;
    }

    public float get_UnitExpPer(int nNowExp)
    {
        return Mathf.Clamp((float)(nNowExp - m_nUnitStartExp) / m_nUnitLvUpExp, 0f, 1f);
    }

    public int get_UnitCurrentExp(int nNowExp)
    {
        return nNowExp - m_nUnitStartExp;
    }
}
