/*
 * Builds one history entry from a positional server list. Fields are read in a fixed order from
 * index 1: win flags, point gain, opponent ID, nickname and battle time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankBattle15HisData
{
	public bool[] m_bWinArr;
	public int   addPoint;
	public int   ptnID;
	public string ptnNickName;
	public DateTime battleTime;

	public RankBattle15HisData (List<System.Object> _pData)
	{
		int nValue = 1; // 로그 시점이라 인덱스는 0이지만 1부터 시작함

		string winValue = Convert.ToString(_pData[nValue++]);

		string[] sValue = winValue.Split(',');

		m_bWinArr = new bool[sValue.Length];

		for(int i = 0; i < sValue.Length; i++)
		{
			// A token is a win only when it compares equal to "1". Any other token, such as "0" or
			// an empty one, counts as a loss.
			m_bWinArr[i] = sValue[i].CompareTo("1") == 0 ? true : false;
		}

		addPoint = Convert.ToInt32(_pData[nValue++]);

		ptnID = Convert.ToInt32(_pData[nValue++]);

		ptnNickName = Convert.ToString(_pData[nValue++]);

		battleTime = TimeManager.instance.ParseExact(_pData[nValue++].ToString());

	}
}
