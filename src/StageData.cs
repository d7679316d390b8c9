/// <summary>
/// Encodes a stage as one integer: the dungeon type from bit 12 up, the world number in bits 6–11
/// and the stage number in bits 0–5. One constructor decodes an index and the other builds one, and
/// worldIndex is the same value with the stage bits cleared. For example, 4226 =
/// (1&lt;&lt;12)+(2&lt;&lt;6)+2 decodes to type 1, world 2, stage 2, with world index 4224.
/// </summary>
public class StageData
{
	private DungeonType m_DungeonType;
	private int m_nWorldNum;
	private int m_nStageNum;
	private int m_nStageIndex;
	private int m_nWorldIndex;

	public StageData( int _stageIndex )
	{
		m_nStageIndex = _stageIndex;
		m_DungeonType = (DungeonType)(stageIndex>>12);
		m_nWorldNum = ( stageIndex - ((int)dungeonType<<12)) >>6;
		m_nStageNum = ( stageIndex - ((int)dungeonType<<12)) - ( worldNum<<6 );
		m_nWorldIndex = ( (int)dungeonType << 12 ) + ( worldNum << 6 );
	}

	public StageData( DungeonType _dungeonType, int _worldNum, int _stageNum )
	{
		m_DungeonType = _dungeonType;
		m_nWorldNum = _worldNum;
		m_nStageNum = _stageNum;
		m_nStageIndex = stageNum + ( (int)dungeonType << 12 ) + ( worldNum << 6 );
		m_nWorldIndex = ( (int)dungeonType << 12 ) + ( worldNum << 6 );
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

	public int stageIndex
	{
		get { return m_nStageIndex; }
	}

	public int worldIndex
	{
		get{ return m_nWorldIndex; }
	}
}
