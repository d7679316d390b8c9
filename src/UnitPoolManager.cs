using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 풀 매니저
/// </summary>
public class UnitPoolManager : MonoBehaviour 
{	
	// 로드된것들의 리스트
	public List<UnitPoolData> unitList = new List<UnitPoolData>();
	
	// 로드해야될 리스트
	List<int> unitTableIDList = new List<int>();
	
	private int assetLoadCnt;
	
	// 로딩이 끝나엇는가 확인
	private bool m_bLoadComplete;
	
	private Transform m_Trans;
	
	static UnitPoolManager pool = null;
	
	/// <summary>
	/// 인스탄스
	/// </summary>
	/// <value>The instance.</value>
	public static UnitPoolManager instance
	{
		get
		{
			if( pool == null ) 
			{
				GameObject gameObject = new GameObject("UnitPoolManager");
				
				pool = gameObject.AddComponent(typeof(UnitPoolManager)) as UnitPoolManager;
				// Keeps the created manager and its pooled children alive across scene changes.
				DontDestroyOnLoad( gameObject );
			}
			
			return pool; 
		}
	}
	
	public void OnApplicationQuit()
	{
		pool = null;
	}
	
	public void Awake()
	{
		m_Trans = this.transform;
	}
	
	public void init_UnitAsset()
	{
		assetLoadCnt = 0;
		m_bLoadComplete = false;
		
		// releasePool also empties unitTableIDList, so the next makePool calls start a fresh
		// request list.
		if( unitList.Count > 0 )
			releasePool();
	}
	
	public bool loadComplete
	{
		get{ return m_bLoadComplete; }
	}
	
	public void makePool( int unitAssetID )
	{
		// A repeated ID is ignored, so each asset is loaded only once per batch.
		if( !unitTableIDList.Contains( unitAssetID ) )
			unitTableIDList.Add( unitAssetID );
	}
	
	// 리스트에 넣어있는 유닛들을 로딩시작한다.
	// 오브젝트 생성후 포지션을 세팅하는것은 상위 (gameflow)에서 한다
	public void loadUnitAsset()
	{
		for( int i = 0; i < unitTableIDList.Count; ++i )
		{
			UnitPoolData data = new UnitPoolData( unitTableIDList[i] );
			unitList.Add( data );
			data.loadUnitAsset();
		}
	}
	
	
	// 다운로드시 유닛에셋을 읽는다.
	public void addDownloadUnitAsset( int assetID )
	{
		if( !unitTableIDList.Contains( assetID ) )
		{
			unitTableIDList.Add( assetID );
			
			UnitPoolData data = new UnitPoolData( assetID );
			unitList.Add( data );
			data.loadUnitAsset();
		}
	}
	
	/// <summary>
	/// 유닛의 에셋을 호출후 호출되는 델리게이트
	/// </summary>
	/// <param name="unitTrans">Unit trans.</param>
	public void battleUnitAssetLoadComDel(Transform unitTrans)
	{
		// Loaded models are parented under the manager, which survives scene loads.
		unitTrans.parent = m_Trans;
		
		// Every finished load of a requested ID counts once; units that getUnit added on its own
		// are not counted, so completion means every requested ID has finished loading.
		bool bCount = true;
		for( int i = 0; i < unitList.Count; ++i )
		{
			if( unitList[i].obj == unitTrans.gameObject )
			{
				bCount = unitList[i].m_bCountLoad;
				break;
			}
		}
		if( bCount && ( assetLoadCnt += 1 ) >= unitTableIDList.Count )
			m_bLoadComplete = true;
	
	}
	
	// 풀에 넣어둔 것들을 전부 해제
	public void releasePool()
	{
		for( int i = 0; i < unitList.Count; ++i )
		{
			Destroy( unitList[i].obj );
			// The release key is the ID as a string, the same key loadUnitAsset passes to
			// LoadUnit.
			AssetManager.instance.ReleaseAsset(unitList[i].assetID.ToString());
		}
		
		unitList.Clear();
		unitTableIDList.Clear();
	}
	
	
	/// <summary>
	/// 풀에서 오브젝트를 꺼낸다.
	/// </summary>
	/// <returns>The unit.</returns>
	/// <param name="nAssetID">N asset I.</param>
	public GameObject getUnit( int nAssetID )
	{
		// 우선 리스트를 탐색하여 없는지 확인한다.
		for( int i = 0; i < unitList.Count; ++i )
		{
			// 가지고잇으면서 사용하지 않는거면 리턴
			if( unitList[i].assetID == nAssetID && unitList[i].isUse == false )
			{

				unitList[i].isUse = true;
				return unitList[i].obj;
			}			
		}
		
		// 없으므로 새로 로드한다.
		UnitPoolData data = new UnitPoolData( nAssetID );				
		unitList.Add( data );
		data.m_bCountLoad = false;
		data.loadUnitAsset();
		data.isUse = true;

		// obj is set only inside the load callback, so this returns null unless LoadUnit has
		// already called back before this line.
		return data.obj;
	}
	
	/// <summary>
	/// 풀에 리턴한다.
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void releaseUnit( GameObject obj)
	{
		for( int i = 0; i < unitList.Count; ++i )
		{
			// 같은 오브젝트이면서 사용중인것이면
			if( unitList[i].obj == obj && unitList[i].isUse )
			{
				// 원위치
				obj.transform.parent = m_Trans;
				unitList[i].isUse = false;
				// Only the first in-use entry holding this object is returned to the pool.
				break;
			}			
		}
	}

	/// <summary>
	/// 에셋 로드 카운터
	/// </summary>
	/// <returns>The load count.</returns>
	public int GetLoadCount() 
	{
		return assetLoadCnt;
	} 
}

public class UnitPoolData
{
	public GameObject obj;

	int m_nAssetID;
	public bool m_bHaveHero;
	public bool m_bCountLoad = true;
	bool m_bUse;

	public UnitPoolData( int _id)
	{
		m_nAssetID = _id;
		m_bUse = false;
	}

	public int assetID
	{
		get{ return m_nAssetID; }
	}

	public void loadUnitAsset()
	{
		AssetManager.instance.LoadUnit( m_nAssetID.ToString(), battleUnitAssetLoadComDel);

	}
	
	/// <summary>
	/// 에셋의 로딩이 끝난후 곧바로 호출 오브젝트 셋팅은 이 이후에 한다.
	/// </summary>
	/// <param name="name">Name.</param>
	void battleUnitAssetLoadComDel(string name)
	{
		// 오브젝트 세팅하기
		obj = Object.Instantiate(AssetManager.instance.getAssetPrefab(name), Vector3.zero, Quaternion.identity) as GameObject;
		
		UnitPoolManager.instance.battleUnitAssetLoadComDel( obj.transform );
		
		// 생성후 비황성화
		obj.SetActive( false );
	}
	
	/// <summary>
	/// 오브젝트 활성화셋팅
	/// </summary>
	/// <returns><c>true</c> if this instance is use; otherwise, <c>false</c>.</returns>
	public bool isUse
	{
		set
		{
			m_bUse = value;
			
			// obj is still null until the load callback runs, so the flag can change before there
			// is a model to show or hide.
			if( obj != null )
				obj.SetActive( m_bUse );
		}
		
		get
		{
			return m_bUse;
		}
	}
}
