using System;

/// <summary>
/// One diamond-to-gold exchange shown in the exchange history.
/// </summary>
[Serializable]
public class ChangeGoldLog
{
	public int useDia;
	public int getGold;
	public int multiNum;
	public DateTime logTime;

	public ChangeGoldLog( int _useDia, int _getGold, int _multiNum, DateTime _logTime )
	{
		useDia = _useDia;
		getGold = _getGold;
		multiNum = _multiNum;
		logTime = _logTime;
	}
}
