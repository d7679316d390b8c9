/*
 * Builds one history record (win flag, point change, opponent id and nickname, battle time) from a
 * positional list, reading from index 1 so element 0 is skipped.
 */
using System;
using System.Collections.Generic;

public class RankHisData
{
	public bool isWin;
	public int addPoint;
	public int ptnID;
	public string ptnNickName;
	public DateTime battleTime;
	public RankHisData(List<object> _pData)
	{
		int nIndex = 1;

		isWin = Convert.ToInt32(_pData[nIndex++]) == 1;
		addPoint = Convert.ToInt32(_pData[nIndex++]);
		ptnID = Convert.ToInt32(_pData[nIndex++]);
		ptnNickName = Convert.ToString(_pData[nIndex++]);
		battleTime = TimeManager.instance.ParseExact(_pData[nIndex++].ToString());
	}
}
