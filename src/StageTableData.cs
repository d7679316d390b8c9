/*
 * Parses one stage row into scalar fields and six integer lists. The second column packs a trap
 * flag and the stage type together. The list columns are JSON array text decoded by get_ArrayData.
 * A StageData built from the stage index supplies dungeonType, worldNum and stageNum. get_clrtkCnt
 * uses the player's point balances from UserMain.instance to work out how many runs the player can
 * take at once.
 */
using System.Collections.Generic;

public class StageTableData
{
	private StageData m_StageData;
	private int m_nStageIndex;
	private StageType m_StageType;
	private bool m_bUseTrap;
	private int m_nNeedPoint;
	private int m_nMapID;
	private int m_nRecommendBattlePoint;
	private string m_sStageName;
	private string m_sStageInfo;
	private int m_nBossMonIndex;
	private int[] m_aMonIndex;			// 등장 몬스터 idx
	private int[] m_aDropItemType;		// 아이템 리스트
	private int[] m_aUpgradeUnitMatIndex;
	private int[] m_aEquipmentMatIndex;
	private int[]m_aUnitPieceIndex;
	private int[]m_aEtcItemIndex;

	public StageTableData( List<object> _values )
	{
		int i = 0;
		m_nStageIndex = System.Convert.ToInt32(_values[i++]);
		int nType = System.Convert.ToInt32(_values[i++]);
		// The bits above the low two hold the trap flag; only the value 1 there turns traps on.
		int nTypeAbi = nType>>2;
		m_bUseTrap = (nTypeAbi==1);

		// The low two bits give the stage type. nType 6 gives trap on and type 2, while nType 9
		// gives 2 in the high part, so trap is off, and type 1.
		m_StageType = (StageType)(nType - (nTypeAbi<<2) );
		m_nNeedPoint = System.Convert.ToInt32(_values[i++]);
		m_nMapID = System.Convert.ToInt32(_values[i++]);
		m_nRecommendBattlePoint = System.Convert.ToInt32(_values[i++]);
		m_sStageName = System.Convert.ToString(_values[i++]);
		m_sStageInfo = System.Convert.ToString(_values[i++]);
		m_nBossMonIndex = System.Convert.ToInt32(_values[i++]);
		// These six columns are read as text and must hold JSON arrays of numbers.
		m_aMonIndex = get_ArrayData(System.Convert.ToString(_values[i++]));
		m_aDropItemType = get_ArrayData(System.Convert.ToString(_values[i++]));
		m_aUpgradeUnitMatIndex = get_ArrayData(System.Convert.ToString(_values[i++]));
		m_aEquipmentMatIndex = get_ArrayData(System.Convert.ToString(_values[i++]));
		m_aUnitPieceIndex = get_ArrayData(System.Convert.ToString(_values[i++]));
		m_aEtcItemIndex = get_ArrayData(System.Convert.ToString(_values[i++]));
		// This is built last, from the already-parsed index, and the three getters below forward
		// to it.
		m_StageData = new StageData( stageIndex );

	}


	public int stageIndex
	{
		get { return m_nStageIndex; }
	}
	public StageType stageType
	{
		get { return m_StageType; }
	}
	public bool bUseTrap
	{
		get { return m_bUseTrap; }
	}
	public int needPoint
	{
		get { return m_nNeedPoint; }
	}

	public int mapID
	{
		get { return m_nMapID; }
	}

	public int recommendBattlePoint
	{
		get { return m_nRecommendBattlePoint; }
	}

	public string stageName
	{
		get { return m_sStageName; }
	}

	public string stageInfo
	{
		get { return m_sStageInfo; }
	}

	public int bossMonIndex
	{
		get { return m_nBossMonIndex; }
	}

	public int[] aMonIndex
	{
		get { return m_aMonIndex; }
	}
	public int[] aDropItemType
	{
		get { return m_aDropItemType; }
	}
	public int[] aUpgradeUnitMat
	{
		get { return m_aUpgradeUnitMatIndex; }
	}

	public int[] aEquipmentMat
	{
		get { return m_aEquipmentMatIndex; }
	}

	public int[] aUnitPiece
	{
		get { return m_aUnitPieceIndex; }
	}

	public int[] aEtcItem
	{
		get { return m_aEtcItemIndex; }
	}

	public StageData stageData
	{
		get { return m_StageData; }
	}

	public DungeonType dungeonType
	{
		get { return stageData.dungeonType; }
	}

	public int worldNum
	{
		get { return stageData.worldNum; }
	}

	public int stageNum
	{
		get { return stageData.stageNum; }
	}

	/// <summary>
	/// 배열 데이터 가져 오덷
	/// </summary>
	private int[] get_ArrayData( object _values )
	{
		string strSum = _values.ToString();
		// The zero marker text and an empty JSON array both give a one-element array holding 0, so
		// callers never receive an empty array from this method.
		if( strSum.Equals( TextData.ZeroText ) )
			return new int[1];
		List<object> lstList = (List<object>)MiniJSON.Json.Deserialize( strSum );

		if( lstList.Count == 0 )	return new int[1];

		// Each element goes through Convert.ToInt32, since MiniJSON returns numbers as long or
		// double.
		int[] aArray = new int[ lstList.Count ];
		for( int i=0; i<lstList.Count; ++i )
			aArray[ i ] = System.Convert.ToInt32( lstList[ i ] );
		return aArray;
	}

	public int get_clrtkCnt()
	{
		// The result is the smallest of three limits: the ClrTk tickets held, the cap of 10, and
		// how many runs the WtBell points can pay for.
		int nHaveClrTk = (int)UserMain.instance.playerPoint( MoneyType.ClrTk );
		int nBaseCnt = 10;
		int nMaxCnt = 0;
		// With a needPoint of 0 or less, the affordable count stays 0, so the result is 0.
		if( needPoint > 0 )
			nMaxCnt = (int)(UserMain.instance.playerPoint( MoneyType.WtBell ) / needPoint );

		int nCnt = 0;
		nCnt = ( nHaveClrTk < nBaseCnt )? nHaveClrTk : nBaseCnt;
		// For example, 25 tickets and 30 WtBell at a cost of 6 give min(25, 10) = 10 and then
		// min(5, 10) = 5.
		nCnt = ( nMaxCnt < nCnt )? nMaxCnt : nCnt;
		return nCnt;
	}
}
