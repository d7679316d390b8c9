/*
 * Turns one table row into the requirements and rewards for one transcend count: stone cost, gold
 * cost, extra max level and extra stat amount. The values are kept in the anti-cheat library's
 * obscured types and convert implicitly to plain int and float in the properties.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TranscendTableData
{
    ObscuredInt transcendCount; // 초월횟수	
    ObscuredInt needTranscendStone; // 필요 초월석
    ObscuredInt needGold; // 필요금액	
    ObscuredInt addMaxLevel; // 추가 증가 레벨	
    ObscuredFloat addStatPer; // 추가 스탯 증가량

    public TranscendTableData(List<object> _values)
    {
        int iOpenArrayIdx = 0;
        transcendCount = Convert.ToInt32(_values[iOpenArrayIdx++]);
        needTranscendStone = Convert.ToInt32(_values[iOpenArrayIdx++]);
        needGold = Convert.ToInt32(_values[iOpenArrayIdx++]);
        addMaxLevel = Convert.ToInt32(_values[iOpenArrayIdx++]);
        // Read as an integer and then cast, with no scaling unlike TownPointTableData, so 15 in
        // the row becomes 15.0.
        addStatPer = (float)Convert.ToInt32(_values[iOpenArrayIdx++]);
    }

    public int TranscendCount { get { return transcendCount; } }
    public int NeedTranscendStone { get { return needTranscendStone; } }
    public int NeedGold { get { return needGold; } }
    public int AddMaxLevel { get { return addMaxLevel; } }
    public float AddStatPer { get { return addStatPer; } }

}
