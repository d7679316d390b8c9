/*
 * State handed to the world map UI: how it was opened, the dungeon and world shown, an optional
 * marked and entered stage, and the last world viewed for each dungeon type. Four constructors
 * build it from a stage index, a dungeon type, explicit values or another instance; the rest are
 * plain get/set properties.
 */
using UnityEngine;

public class WorldUIData
{
	private WorldOpenType m_WorldOpenType;
	private DungeonType m_DungeonType;
	private int m_nWorldNum;

	private StageData m_MarkStage;
	private StageData m_EnterStage;

	private int m_nLastNormalWorldNum = 0;
	private int m_nLastEliteWorldNum = 0;
	private int m_nLastTribeWorldNum = 0;
	private int m_nLastCaptureWorldNum = 0;

	/// <summary>
	/// Dungeon and world come from the StageData built for the index, which also becomes the marked
	/// stage; no stage is entered yet.
	/// </summary>
	public WorldUIData( WorldOpenType _worldOpenType, int _stageIndex )
	{
		m_WorldOpenType	= _worldOpenType;

		StageData markStage	= new StageData( _stageIndex );
		m_DungeonType	= markStage.dungeonType;
		m_nWorldNum		= markStage.worldNum;
		
		m_MarkStage		= markStage;
		m_EnterStage	= null;

		m_nLastNormalWorldNum	= 0;
		m_nLastEliteWorldNum	= 0;

		m_nLastCaptureWorldNum	= 0;
	}

	public WorldUIData( WorldOpenType _worldOpenType, DungeonType _dungeonType )
	{
		m_WorldOpenType	= _worldOpenType;
		m_DungeonType	= _dungeonType;
		// Uses the user's current stage in this dungeon, so UserMain.instance must exist.
		m_nWorldNum		= UserMain.instance.get_NowStage( m_DungeonType ).worldNum;
		
		m_MarkStage		= null;
		m_EnterStage	= null;
		
		m_nLastNormalWorldNum	= 0;
		m_nLastEliteWorldNum	= 0;

		m_nLastCaptureWorldNum	= 0;
	}

	/// <summary>
	/// The tribe and capture last world numbers are not parameters, so they keep their initial 0.
	/// </summary>
	public WorldUIData( WorldOpenType _worldOpenType, DungeonType _dungeonType, int _worldNum, StageData _markStage, StageData _enterStage, int _lastNormalWorldNum, int _lastEliteWorldNum )
	{
		m_WorldOpenType	= _worldOpenType;
		m_DungeonType	= _dungeonType;
		m_nWorldNum		= _worldNum;

		m_MarkStage	= _markStage;
		m_EnterStage= _enterStage;

		m_nLastNormalWorldNum	= _lastNormalWorldNum;
		m_nLastEliteWorldNum	= _lastEliteWorldNum;
	}

	/// <summary>
	/// Shares the source's StageData references and copies neither lastTribeWorldNum nor
	/// lastCaptureWorldNum, which stay 0.
	/// </summary>
	public WorldUIData( WorldUIData _data )
	{
		m_WorldOpenType		= _data.worldOpenType;
		m_DungeonType		= _data.dungeonType;
		m_nWorldNum			= _data.worldNum;

		m_MarkStage			= _data.markStage;
		m_EnterStage		= _data.enterStage;

		m_nLastNormalWorldNum	= _data.lastNormalWorldNum;
		m_nLastEliteWorldNum= _data.lastEliteWorldNum;
	}

	public WorldOpenType worldOpenType
	{
		get{ return m_WorldOpenType; }
		set{ m_WorldOpenType = value; }
	}

	public DungeonType dungeonType
	{
		get{ return m_DungeonType; }
		set{ m_DungeonType = value; }
	}

	public int worldNum
	{
		get{ return m_nWorldNum; }
		set{ m_nWorldNum = value; }
	}
	
	public StageData enterStage
	{
		get{ return m_EnterStage; }
		set{ m_EnterStage = value; }
	}

	public StageData markStage
	{
		get{ return m_MarkStage; }
		set{ m_MarkStage = value; }
	}
	
	public int lastNormalWorldNum
	{
		get{ return m_nLastNormalWorldNum; }
		set{ m_nLastNormalWorldNum = value; }
	}
	
	public int lastEliteWorldNum
	{
		get{ return m_nLastEliteWorldNum; }
		set{ m_nLastEliteWorldNum = value; }
	}
	public int lastTribeWorldNum
	{
		get{ return m_nLastTribeWorldNum; }
		set{ m_nLastTribeWorldNum = value; }
	}

	public int lastCaptureWorldNum
	{
		get{ return m_nLastCaptureWorldNum; }
		set{ m_nLastCaptureWorldNum = value; }
	}

	public void refresh_Data()
	{
	}
}
