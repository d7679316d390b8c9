/*
 * Holds one extra-reward row. The row gives the stage index, UI direction, money type, item index
 * and item count, in that order. The stage index is then split into dungeon type, world number and
 * stage number using the same bit layout as StageData.
 */
using System.Collections.Generic;

/// <summary>
/// Chapter extra reward table.
/// </summary>
public class StageExtraRewardTable
{
	private int m_nStageIndex;
	private ExtraRewardDir m_UIDir;
	private MoneyType m_MoneyType;
	private int m_nItemIndex;
	private int m_nItemCount;
	private DungeonType m_DungeonType;
	private int m_nWorldNum;
	private int m_nStageNum;

	public StageExtraRewardTable( List<object> _values )
	{
		int i = 0;
		m_nStageIndex = System.Convert.ToInt32( _values[ i++ ] );
		m_UIDir = (ExtraRewardDir)System.Convert.ToInt32( _values[ i++ ] );
		m_MoneyType = (MoneyType)System.Convert.ToInt32( _values[ i++ ] );
		m_nItemIndex = System.Convert.ToInt32( _values[ i++ ] );
		m_nItemCount = System.Convert.ToInt32( _values[ i++ ] );
		// The getters read fields that are already set, so the decoding must come after the stage
		// index and follow this order. For example, 8260 = 8192+64+4 gives dungeon type 2, world
		// 1, stage 4.
		m_DungeonType = (DungeonType)(stageIndex>>12);
		m_nWorldNum = ( stageIndex - ((int)dungeonType<<12)) >>6;
		// The world bits are removed along with the dungeon bits, leaving only the low 6 bits as
		// the stage number.
		m_nStageNum = ( stageIndex - ((int)dungeonType<<12)) - ( worldNum<<6 );
	}

	public int stageIndex
	{
		get { return m_nStageIndex; }
	}

	public ExtraRewardDir uiDir
	{
		get { return m_UIDir; }
	}

	public MoneyType moneyType
	{
		get { return m_MoneyType; }
	}

	public int itemIndex
	{
		get { return m_nItemIndex; }
	}

	public int itemCount
	{
		get { return m_nItemCount; }
	}

	public DungeonType dungeonType
	{
		get { return m_DungeonType; }
	}

	public int worldNum
	{
		get { return m_nWorldNum; }
	}

	public int stageNum
	{
		get { return m_nStageNum; }
	}
}
