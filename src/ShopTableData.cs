/*
 * Parses one shop row. The row holds six scalar columns, then ten reset costs, then five monster
 * indices, so it needs at least 21 values. get_ResetNum maps how many times a shop has been reset
 * to one of the ten cost tiers. check_ShopOpen chooses its test by the shop index read as a
 * ShopType, comparing the thresholds against the team level and VIP level from UserMain.instance.
 */
using System.Collections.Generic;

public class ShopTableData
{
	private int m_ShopIndex;	 		// shopTables index
	private int m_OpenVIPLv;			// Open VIPLevel
	private int m_OpenTeamLv;			// Open Team Level
	private MoneyType m_ResetItemType;	// Reset ItemType
	private int m_ResetBaseTime;		// Reset BaseTime
	private int m_ResetTerm;			// reset term time
	/// <summary>
	/// One cost per bracket in get_ResetNum; index 9 covers every count of 200 or more.
	/// </summary>
	private int[] m_ResetNum = new int[ 10 ];		// Reset Cost
	private int[] m_MonIdx = new int[5];			// Sale MonIDX



	public ShopTableData( List<object> values )
	{
		int i = 0;
		m_ShopIndex = System.Convert.ToInt32( values[i++] );
		m_OpenVIPLv = System.Convert.ToInt32( values[i++] );
		m_OpenTeamLv = System.Convert.ToInt32( values[i++] );
		// Base time and term are read before the reset type, which is not the order the fields are
		// declared in.
		m_ResetBaseTime = System.Convert.ToInt32(values[i++]);
		m_ResetTerm = System.Convert.ToInt32(values[i++]);
		m_ResetItemType = (MoneyType)System.Convert.ToInt32( values[i++] );

		// Both arrays are filled from consecutive columns, so costs occupy values 6–15 and monster
		// indices values 16–20.
		for( int n=0; n<m_ResetNum.Length; ++n )
		{
			m_ResetNum[ n ] = System.Convert.ToInt32( values[i++] );
		}
		for( int n=0; n<m_MonIdx.Length; ++n )
		{
			m_MonIdx[ n ] = System.Convert.ToInt32( values[i++] );
		}
	}

	public int shopIDX
	{
		get { return m_ShopIndex; }
	}

	public int openVIPLv
	{
		get { return m_OpenVIPLv; }
	}

	public int openTeamLv
	{
		get { return m_OpenTeamLv; }
	}

	public MoneyType resetType
	{
		get { return m_ResetItemType; }
	}

	public int[] monIDX
	{
		get { return m_MonIdx; }
	}

	public int baseTime
	{
		get { return m_ResetBaseTime; }
	}

	public int resetTerm
	{
		get { return m_ResetTerm; }
		// Unlike the other values, the term can be changed after loading.
		set { m_ResetTerm = value; }
	}

	public int get_ResetNum( int _resetCnt )
	{
		// Brackets: 0–1→0, 2–4→1, 5–8→2, 9–13→3, 14–19→4, 20–29→5, 30–49→6, 50–99→7, 100–199→8,
		// 200 and up→9. A count of 10 gives tier 3, and negative counts fall into tier 0.
		if( _resetCnt < 2 )
			return m_ResetNum[ 0 ];
		else if( _resetCnt < 5 )
			return m_ResetNum[ 1 ];
		else if( _resetCnt < 9 )
			return m_ResetNum[ 2 ];
		else if( _resetCnt < 14 )
			return m_ResetNum[ 3 ];
		else if( _resetCnt < 20 )
			return m_ResetNum[ 4 ];
		else if( _resetCnt < 30 )
			return m_ResetNum[ 5 ];
		else if( _resetCnt < 50 )
			return m_ResetNum[ 6 ];
		else if( _resetCnt < 100 )
			return m_ResetNum[ 7 ];
		else if( _resetCnt < 200 )
			return m_ResetNum[ 8 ];
		else
			return m_ResetNum[ 9 ];

	}



	/// <summary>
	/// Checks the shop open.
	/// </summary>
	/// <returns><c>true</c>, if shop open was checked, <c>false</c> otherwise.</returns>
	public bool check_ShopOpen()
	{
		switch( (ShopType)m_ShopIndex )
		{
			// The VIP shops report open without checking either threshold here.
			case ShopType.VIPSpecialShop :
			case ShopType.VIPShop :	// VIP
				return true;

			case ShopType.GuildShop : // 길드 : 레벨
				if( check_ShopOpenLv())
					return true;
				else
					return false;

			case ShopType.ElbaShop : // 엘바
			case ShopType.RankShop : // 랭크
				if( check_ShopOpenLv())
					return true;
				else
					return false;

			case ShopType.SoStnShop :
				// This shop opens when either the VIP level or the team level meets its threshold.
				if( check_ShopOpenVIPLv() || check_ShopOpenLv() )
					return true;
				else
					return false;

			// Shop types not listed count as open.
			default:
				return true;
		}
	}

	private bool check_ShopOpenLv()
	{
		// The test uses >=, so a player exactly at the threshold level qualifies.
		return ( ( UserMain.instance.playerLv >= openTeamLv ));
	}

	private bool check_ShopOpenVIPLv()
	{
		return ( ( UserMain.instance.VIPLv >= openVIPLv ));
	}
}
