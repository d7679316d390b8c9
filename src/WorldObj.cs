/*
 * Builds one world map page. set_WorldObj picks a background type from the world number and
 * dungeon type and starts its texture load through AssetManager. It then places a StageObj icon on
 * each slot of m_aStageTr, filled from the stage tables and the user's stars, and registers each
 * icon with TutoManager. The load callback shows the background unless Release has run. Release
 * frees the texture and stage objects, while OnDestroy only drops references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldObj : MonoBehaviour
{
	public tk2dSpriteFromTexture 	m_BackImg;

	public Transform[] m_aStageTr;

	int				m_nWorldNum;
	StageObj[]		m_aStageObj;

	string			m_sMapAssetName;

	bool			m_bRelease;

	UnityEngine.Object stageObj;

	public StageObj[] aStageObj
	{
		get{ return m_aStageObj; }
	}

	public int worldNum
	{
		get{ return m_nWorldNum; }
	}

	public void set_WorldObj( DungeonType _dungeonType, int _worldNum, StageEventDel _del )
	{
		m_nWorldNum = _worldNum;
		m_BackImg.gameObject.SetActive( false );

		// Backgrounds cycle 1 to 4 by world: world 1 gives 1, world 5 gives 1 again and world 12
		// gives 4. Worlds 13, 14 and 15 or later override this to 5, 6 and 3.
		int bgType = ((worldNum - 1) % 4) + 1;

		if( _worldNum >= 15 )
		{
			bgType = 3;
		}
		else if( _worldNum >= 14 )
		{
			bgType = 6;
		}
		else if( _worldNum >= 13 )
		{
			bgType = 5;
		}

		// Dungeon variants offset the type, so Elite world 14 loads background 106 and Tribe world
		// 2 loads 202.
		if( _dungeonType == DungeonType.Elite ||
		    _dungeonType == DungeonType.CaptureDungeon )
		{
			bgType += 100;
		}
		else if( _dungeonType == DungeonType.TribeDungeon )
		{
			bgType += 200;
		}

		m_sMapAssetName = AssetManager.instance.LoadWorldMapTex( bgType, worldMapImgLoadComDel );

		// The Normal list decides which stages fill the slots; the dungeon's own list only
		// replaces the Boss stages among them.
		List<int> worldStageList		= TableDataManager.instance.get_WorldStageList( DungeonType.Normal, _worldNum );

		List<int> stageIndexList		= TableDataManager.instance.get_WorldStageList( _dungeonType, _worldNum );
		m_aStageObj = new StageObj[ m_aStageTr.Length ];


		if (stageObj == null) {
			stageObj = Resources.Load("UI_RH/WorldMapUI/StageObj");
		}

		// Walks the dungeon list in order, one entry per Boss stage met: the first Boss slot takes
		// stageIndexList[0], the second takes [1].
		int eliteStageIndex = 0;
		for( int i = 0; i < worldStageList.Count; i++ )
		{
			// Stages beyond the slot count get no icon.
			if( m_aStageObj.Length <= i ) continue;

			m_aStageObj[i] = ( GameObject.Instantiate( stageObj ) as GameObject ).GetComponent<StageObj>();

			int stageIndex = worldStageList[i];

			if( _dungeonType == DungeonType.Elite ||
			    _dungeonType == DungeonType.TribeDungeon ||
			    _dungeonType == DungeonType.CaptureDungeon )
			{
				StageTableData stageTableData = TableDataManager.instance.get_StageTableData( stageIndex );
				if( stageTableData.stageType == StageType.Boss )
				{
					if( stageIndexList.Count <= eliteStageIndex )
					{
						// When the dungeon list runs out, the slot keeps its Normal stage index
						// after these warnings.
						Debug.LogWarning( "stageIndexList.Count:" + stageIndexList.Count );
						Debug.LogWarning( "eliteStageIndex:" + eliteStageIndex );
						Debug.LogWarning( "Over StageCount Error:" + _dungeonType + " : " + _worldNum );
					}
					else
					{
						stageIndex = stageIndexList[ eliteStageIndex ];
						eliteStageIndex++;
					}
				}
			}
			 
			StageTableData	data	= TableDataManager.instance.get_StageTableData( stageIndex );
			int				nStar	= UserMain.instance.get_StageStarNum( stageIndex );
			m_aStageObj[i].set_StageIcon( _dungeonType, data.stageType, data.stageIndex, nStar, _del );
			
			m_aStageObj[i].gameObject.transform.parent		= m_aStageTr[i].transform;
			m_aStageObj[i].gameObject.transform.localPosition = Vector3.zero;

			// Tutorial buttons are keyed as 10000 plus the stage index.
			TutoManager.instance.BtnAdd( 10000 + stageIndex, m_aStageObj[ i ].GetStageObject().gameObject );
		}
	}
	public void Refresh_ExtraReward()
	{
		for( int i = 0; i < aStageObj.Length; i++ )
		{
			if( aStageObj[i] != null )
			{
				aStageObj[i].Refresh_ExtraReward();
			}			
		}
	}
	public void Release()
	{
		// Set first so that a load callback arriving later does not show the freed texture.
		m_bRelease = true;
		AssetManager.instance.ReleaseAsset( m_sMapAssetName );
		if( m_aStageObj != null )
		{
			for( int i = 0; i < m_aStageObj.Length; i++ )
			{
				if( m_aStageObj[i] != null )
				{
					m_aStageObj[i].Release();
				}
			}
		}
	}
	
	private void worldMapImgLoadComDel( string _imgName )
	{
		if( m_bRelease == false &&
		    m_BackImg != null )
		{
			m_BackImg.gameObject.SetActive( true );
			m_BackImg.Create ( tk2dSpriteCollectionSize.ForTk2dCamera(),
			                  AssetManager.instance.getAssetTexture( _imgName ),
			                  tk2dBaseSprite.Anchor.MiddleCenter,
			                  m_BackImg.transform );

			UIManager.instance.showLoading(false);
		}
	}

	void OnDestroy()
	{
		if( m_BackImg != null )
		{
			m_BackImg.Clear();
			m_BackImg = null;
		}

		if( m_aStageObj != null )
		{
			for( int i = 0; i < m_aStageObj.Length; i++ )
			{
				if( m_aStageObj[i] != null )
				{ 
					m_aStageObj[i] = null;
				}
			}
			m_aStageObj = null;
		}

		stageObj = null;
	}
}
