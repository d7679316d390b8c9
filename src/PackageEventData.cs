using System;
using System.Collections.Generic;

/// <summary>
/// Package sale event. Row: [index, title code, nBuyItIdx (cash store item), nVwCh (shown price
/// multiplier), max buys, buys done, start, end, rewards].
/// </summary>
public class PackageEventData : GSEventData
{
	public int nBuyItIdx;
	public float nVwCh;
	public int nMaxBuyCnt;
	public int nBuyCnt;

	public PackageEventData( List<object> _values ) : base( KEventType.BuyCashEvent )
	{
		int i = 0;
		nIDX = Convert.ToInt32( _values[i++] );
		nTitleCode = Convert.ToInt32( _values[i++] );
		nBuyItIdx = Convert.ToInt32( _values[i++] );
		nVwCh = Convert.ToSingle( _values[i++] );
		nMaxBuyCnt = Convert.ToInt32( _values[i++] );
		nBuyCnt = Convert.ToInt32( _values[i++] );
		i = read_Period( _values, i );
		read_Rewards( _values, i );
		m_ComSta = nBuyCnt >= nMaxBuyCnt ? KEventComSta.RewardCom : KEventComSta.Run;
		updateEventState();
	}

	public int PossibleBuyCnt()
	{
		return Math.Max( 0, nMaxBuyCnt - nBuyCnt );
	}

	public string saveKey()
	{
		return "PkgEv_" + nIDX;
	}
}
