/*
 * Shows two linked scroll lists: the player's bros from BroManager, and the reward rows from the
 * bro reward table. Selecting a bro highlights it, rebinds every reward row to that bro's data and
 * sets the title to the bro's name. When Initialize ends with no reward rows, the empty message is
 * shown, and the table is listed with every row marked NotReward. Release destroys only the bro
 * rows, while the reward rows are kept and reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroRewardUI : BroUIBase
{	
	public tk2dUIScrollableArea m_BroScrollArea;
	public Transform 	m_BroListTr;
	public tk2dUIScrollableArea m_RewardScrollArea;
	public Transform	m_RewardListTr;
	public TextReSize	m_RewardTitleText;

	public GameObject	m_EmptyObj;
	public TextLabel	m_EmptyTitleText;
	public TextLabel	m_EmptyInfoText;

	// MyBro
	private float BRO_START_Y = 143f;
	/// <summary>
	/// Bro row i sits at 143 - 113 * i, so row 1 is at y=30.
	/// </summary>
	private float BRO_TERM	 = 113f;	

	private List<BroRewardListItem> m_BroRewardList = new List<BroRewardListItem>();
	private BroRewardListItem m_SelectBroItem;		// 선택된 대상


	// BroReward
	private float REWARD_START_Y = 149f;
	/// <summary>
	/// Reward row i sits at 149 - 101 * i, so row 2 is at y=-53.
	/// </summary>
	private float REWARD_TERM	 = 101f;
	private List<BroGetRewardListItem> m_BroGetRewardList = new List<BroGetRewardListItem>();

	/// <summary>
	/// The first bro is selected automatically. A null selection makes set_RewardList clear the
	/// reward rows, and that leads to the empty view.
	/// </summary>
	public override void Initialize()
	{
		m_MyBroDataList = BroManager.instance.myBroDataList;
		m_RewardTitleText.gameObject.SetActive( true );

		set_BroList();

		if( m_BroRewardList.Count > 0 )
		{
			m_SelectBroItem = m_BroRewardList[ 0 ];
		}
		
		set_RewardList();
		set_EmptyObj( m_BroGetRewardList.Count <= 0 );
	}

	private void set_BroList()
	{		
		for( int i = 0; i < m_MyBroDataList.Count; i++ )
		{
			make_MyBroListItem( m_MyBroDataList[ i ], i );
		}

		set_BroRewardListPosition();
		m_BroScrollArea.ContentLength = m_MyBroDataList.Count * BRO_TERM + 10f;
	}

	/// <summary>
	/// This is the callback each bro row receives, and it casts the sender back to
	/// BroRewardListItem.
	/// </summary>
	private void set_SelectDel( Object _obj )
	{
		set_SelectBroItem( (BroRewardListItem)_obj );
	}

	/// <summary>
	/// Clicking the bro that is already selected does nothing. Otherwise the old highlight is
	/// cleared, and set_RewardList highlights the new bro.
	/// </summary>
	private void set_SelectBroItem( BroRewardListItem _selectItem )
	{	
		// 선택된 대상과 전에 선택한 대상이 같으면 리턴
		if( _selectItem == m_SelectBroItem )
		{
			return;
		}

		// 선택된 이펙트 해제
		if( m_SelectBroItem != null )
		{
			m_SelectBroItem.set_Select( false );
		}

		// 선택 대상
		m_SelectBroItem = _selectItem;

		// 리워드 리스트
		set_RewardList();
	}


	/// <summary>
	/// The title is hidden only in the empty case, and a later set_RewardList call does not switch
	/// it back on.
	/// </summary>
	private void set_EmptyObj( bool _bEmpty )
	{	
		m_EmptyObj.SetActive( _bEmpty );

		if( _bEmpty )
		{
			m_RewardTitleText.gameObject.SetActive( false );
		}

		// empty가 아니면 리턴
		if( !_bEmpty )
		{
			return;
		}

		m_EmptyTitleText.text = TextData.PopUpText[ 103 ];
		m_EmptyInfoText.text = TextData.PopUpText[ 104 ];

		// Existing rows are removed first, so the table is not listed twice.
		remove_RewardListItem();

		Dictionary<int, BroRewardTableData>.Enumerator enumerator =  TableDataManager.instance.Dic_BroRewardTableData.GetEnumerator();
		int i = 0;
		
		while( enumerator.MoveNext() )
		{
			make_BroGetRewardItem( enumerator.Current.Value, i++ );
		}

		for( int x = 0; x < m_BroGetRewardList.Count; x++ )
		{
			m_BroGetRewardList[ x ].set_State( BroGetRewardListItem.RewardState.NotReward );
		}

		m_RewardScrollArea.ContentLength = m_BroGetRewardList.Count * REWARD_TERM;
	}
	
	// 우측 상단 리워드 텍스트
	// 보상 리스트 갱신
	private void set_RewardList()
	{	
		if( m_SelectBroItem != null )
		{
			m_SelectBroItem.set_Select( true );	
		}
		else
		{
			remove_RewardListItem();
			return;
		}

		if( m_BroGetRewardList.Count <= 0 )
		{
			Dictionary<int, BroRewardTableData>.Enumerator enumerator =  TableDataManager.instance.Dic_BroRewardTableData.GetEnumerator();
			int i = 0;
			
			while( enumerator.MoveNext() )
			{
				make_BroGetRewardItem( enumerator.Current.Value, i++ );
			}
		}

		m_RewardTitleText.text = TextData.FormatText( TextData.BroUIText[ 2 ], m_SelectBroItem.m_BroData.UserName );

		for( int x = 0; x < m_BroGetRewardList.Count; x++ )
		{
			m_BroGetRewardList[ x ].set_BroData( ref m_SelectBroItem.m_BroData );
		}

		m_RewardScrollArea.ContentLength = m_BroGetRewardList.Count * REWARD_TERM;
	}

	// 아이템 생성
	private void make_BroGetRewardItem( BroRewardTableData _data, int _idx )
	{	
		GameObject obj = Instantiate( Resources.Load( "UI_RH/ListItem/BroGetRewardListItem")) as GameObject;
		BroGetRewardListItem item = obj.GetComponent<BroGetRewardListItem>();
		item.transform.parent = m_RewardListTr;
		item.transform.localPosition = new Vector3( 0, REWARD_START_Y - ( REWARD_TERM * _idx ), -1 );
		
		item.set_TableData( _data );
		m_BroGetRewardList.Add( item );
	}

	/// <summary>
	/// The title and scroll length are cleared even when there are no rows to destroy.
	/// </summary>
	private void remove_RewardListItem()
	{	
		m_RewardTitleText.text = null;
		m_RewardScrollArea.ContentLength = 0;

		if( m_BroGetRewardList.Count <= 0 )
		{
			return;	
		}

		for( int i = 0; i < m_BroGetRewardList.Count; i++ )
		{
			Destroy( m_BroGetRewardList[ i ].gameObject );
		}
		
		m_BroGetRewardList.Clear();
	}

	// 아이템 생성
	private void make_MyBroListItem( BroData _data, int _idx )
	{
		GameObject obj = Instantiate( Resources.Load( "UI_RH/ListItem/BroRewardListItem")) as GameObject;
		BroRewardListItem item = obj.GetComponent<BroRewardListItem>();
		item.transform.parent = m_BroListTr;
		// The row gets its position later, from set_BroRewardListPosition.
		item.Initialize( ref _data, _idx, set_SelectDel );
		
		m_BroRewardList.Add( item );
	}
	
	private void set_BroRewardListPosition()
	{	
		for( int i = 0; i < m_BroRewardList.Count; i++ )
		{
			m_BroRewardList[ i ].transform.localPosition = new Vector3( 0, BRO_START_Y - ( BRO_TERM * i ), 0f );
		}
	}

	public override void Release()
	{
		base.Release();

		for( int i = 0; i < m_BroRewardList.Count; i++ )
		{
			m_BroRewardList[ i ].Release();

			Destroy( m_BroRewardList[ i ].gameObject );
		}

		m_BroRewardList.Clear();
	}

	/// <summary>
	/// Each bro row re-checks its own reward alarm. The reward rows are not rebuilt here.
	/// </summary>
	public override void Refresh()
	{	
		for( int i = 0; i < m_BroRewardList.Count; i++ )
		{	
			m_BroRewardList[ i ].check_RewardAlarm();
		}
	}
}
