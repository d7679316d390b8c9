/*
 * Turns one table row into a town type and four stat values. Each stat is stored as an integer in
 * the row and divided by 10000 to get a fraction, so a row needs at least five entries in the
 * order type, STR, DEX, INT, CON.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TownPointTableData
{
    private TownType m_TownType;
    private float m_fSTRValue;
    private float m_fDEXValue;
    private float m_fINTValue;
    private float m_fCONValue;

    public TownPointTableData(List<object> values)
    {
        int iOpenArrayIdx = 0;
		// Because an int is divided by a float, the fraction is kept: 2500 becomes 0.25 and 10000
		// becomes 1.0.
		float fPer = 10000f;
        m_TownType = (TownType)Convert.ToInt32(values[iOpenArrayIdx++]);
        m_fSTRValue = Convert.ToInt32(values[iOpenArrayIdx++]) / fPer;
        m_fDEXValue = Convert.ToInt32(values[iOpenArrayIdx++]) / fPer;
        m_fINTValue = Convert.ToInt32(values[iOpenArrayIdx++]) / fPer;
        m_fCONValue = Convert.ToInt32(values[iOpenArrayIdx++]) / fPer;
    }

    public TownType townType
    {
        get { return m_TownType; }
    }

    public float strValue
    {
        get { return m_fSTRValue; }
    }

    public float dexValue
    {
        get { return m_fDEXValue; }
    }

    public float intValue
    {
        get { return m_fINTValue; }
    }

    public float conValue
    {
        get { return m_fCONValue; }
    }
}
