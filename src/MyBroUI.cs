/*
 * Lists the player's registered bros and the bro history, built from two server requests sent by
 * Initialize. A single button sends a WtBell gift to every bro not yet gifted today, after the
 * player confirms a popup. The reply marks those bros and hides the button once nobody is left.
 * m_MyBroDataList is the same list object as BroManager's, so removing a row also changes the
 * shared data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signature of the callback a row uses to ask the panel to remove it.
/// </summary>
public delegate void DeleteMyBroListItemDel( MyBroListItem _item );
	
public class MyBroUI :BroUIBase 
{
	private const float m_fHisListHei = 100f;
	/// <summary>
	/// History row i sits at 150 - 100 * i, so row 2 is at y=-50.
	/// </summary>
	private const float m_fHisStartY = 150f;

	public tk2dUIScrollableArea m_Scroll;
	public Transform	m_ListTr;
	public TextMesh		m_BroCountText;		// 브로등록 수

	public tk2dUIItem	m_AllSendWtBell;	// 웨이티 벨 일일 지급
	public tk2dTextMesh m_SendWtBellCnt;	// 웨이티 벨 카운트

	public tk2dUIScrollableArea m_HisScrollArea;
	public Transform	m_HisListTr;

	private List<MyBroListItem> m_MyBroList = new List<MyBroListItem>();
	private float START_Y = 125f;
	private float TERM		= 152f;

	private List<BroHistoryListItem> m_HistoryList = new List<BroHistoryListItem>();
	
	void Start()
	{
		// Wired in Start, so the handler is attached once for the component's lifetime.
		m_AllSendWtBell.OnClick += AllSendBtnUI;
	}

	public override void Initialize ()
	{
		NetManager.instance.SendMyBroList( BroListReceive );
		NetManager.instance.Send_BroHis( Receive_BroHis );
		
		// The count 20 matches the 20 shown in the confirmation popup text.
		m_SendWtBellCnt.text = 20.ToString();
	}

	private void AllSendBtnUI()
	{
		PopupData popUpdata = new PopupData( PopupType.Choise, string.Empty, string.Format( TextData.BroUIText[ 13 ], 20 ), WtBellPresentPopResult );
		PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, popUpdata );
	}

	private void WtBellPresentPopResult( PopResult _result, object _param )
	{	
		// Only Yes sends the gift; closing the popup sends nothing.
		if( _result == PopResult.Yes )
		{	
			NetManager.instance.Send_BroActPwGift( get_AllSendList(), WtBellPresentReceive );
		}
	}

	private void WtBellPresentReceive( Dictionary<string, object>	data )
	{	
		// The reply lists the connection indexes that received the gift. Only the first matching
		// bro of each index is marked, because of the break.
		List<object> _list = JsonDecode.toList( JsonKey.ApprntInfo, data );

		for( int i = 0; i < _list.Count; i++ )
		{
			int _idx = System.Convert.ToInt32( _list[ i ] );

			for( int j = 0; j < m_MyBroDataList.Count; j++ )
			{
				if( m_MyBroDataList[ j ].ConnectionIdx == _idx )
				{
					m_MyBroDataList[ j ].TodayPresent = true;

					break;
				}
			}
		}

		for( int i = 0; i < m_MyBroList.Count; i++ )
		{
			m_MyBroList[ i ].Refresh();
		}

		
		// The button's visibility is recomputed from the updated TodayPresent flags.
		SendWtDel();
	}

	// 보낼 리스트
	// 리스트를 갱신하거나 지급 결과값으로 처리
	private List<int>	get_AllSendList()
	{
		List<int>	 _broList = new List<int>();
		
		for( int i = 0; i < m_MyBroDataList.Count; i++ )
		{
			if( !m_MyBroDataList[ i ].TodayPresent ) // 당일 지급을 받지 않았다면
			{	// 추가
				_broList.Add( m_MyBroDataList[ i ].ConnectionIdx );
			}
		}

		// Returns an empty list when every bro has already been gifted today.
		return _broList;
	}

	private void SendWtDel()
	{
		// Rows also get this method as a callback, so a gift from a single row can hide the
		// button.
		m_AllSendWtBell.gameObject.SetActive( get_AllSendList().Count > 0 );
	}

	private void BroListReceive( Dictionary<string, object> data )
	{
		Dictionary<string, object>	dic = JsonDecode.toDic( JsonKey.ApprntInfo, data );		
		List<object> _list = (List<object>)dic[ JsonKey.Data ];
		// The shared list is refilled in place, and m_MyBroDataList then points to that same list.
		BroManager.instance.myBroDataList.Clear();

		for( int i = 0; i < _list.Count; i++ )
		{
			BroData _data = new BroData( (List<object>)_list[ i ], BroDataType.MyBro );
			BroManager.instance.myBroDataList.Add( _data );			
		}

		m_MyBroDataList = BroManager.instance.myBroDataList;
		set_MyBroList();
		SendWtDel();
		// Shows the current bro count against DefineClass.MAX_BROCOUNT.
		m_BroCountText.text = TextData.FormatText( TextData.StatInfoText[ 35 ],  m_MyBroDataList.Count, DefineClass.MAX_BROCOUNT ) ;
	}
	
	#region ##### 브로 히스토리 #####
	private void Receive_BroHis( Dictionary< string , object >	_obj )
	{
		// Old history rows are destroyed first, so a repeated reply replaces the list instead of
		// adding to it.
		remove_HisListItem();
		
		Dictionary<string, object>	dic = JsonDecode.toDic( JsonKey.ApprntHis, _obj );
		List<object> data = JsonDecode.toList( JsonKey.Data, dic );

		for( int i = 0; i < data.Count; i++ )
		{
			GameObject obj = Instantiate( Resources.Load( "UI_RH/ListItem/BroHistoryListItem")) as GameObject;
			BroHistoryListItem item = obj.GetComponent<BroHistoryListItem>();
			item.transform.parent = m_HisListTr;
			item.transform.localPosition = get_ListItemPos( i );
			item.transform.localScale = Vector3.one;

			item.set_HisListItem(  (List<object>)data[ i ] );
			m_HistoryList.Add( item );
		}


		// Example: 3 rows give a content length of 100 * 3 + 10 = 310.
		m_HisScrollArea.ContentLength = m_fHisListHei * m_HistoryList.Count + 10f;

		m_HistoryList.Sort( new BroHistoryListCompare() );

		// Sorting changes the list order, so every row is placed again by its sorted index.
		for( int i = 0; i < m_HistoryList.Count; i++ )
		{
			m_HistoryList[ i ].transform.localPosition = get_ListItemPos( i ); 
		}
	}

	private void remove_HisListItem()
	{
		for( int i = 0; i < m_HistoryList.Count; i++ )
		{
			Destroy( m_HistoryList[ i ].gameObject );
		}
		
		m_HistoryList.Clear();
	}

	private Vector3 get_ListItemPos( int _index )
	{
		return new Vector3( 0, m_fHisStartY - ( m_fHisListHei * _index ), 0f );
	}
	#endregion

	#region ##### 브로 리스트 #####
	private void set_MyBroList()
	{		
		// 생성
		for( int i = 0; i < m_MyBroDataList.Count; i++ )
		{
			make_MyBroListItem( m_MyBroDataList[ i ], i );
		}
		
		set_MyBroListPosition();
	}

	// 아이템 생성
	private void make_MyBroListItem( BroData _data, int _idx )
	{
		GameObject obj = Instantiate( Resources.Load( "UI_RH/ListItem/MyBroListItem")) as GameObject;
		MyBroListItem item = obj.GetComponent<MyBroListItem>();
		item.transform.parent = m_ListTr;

		item.Initialize( _data, delete_MyBroListItem, SendWtDel );

		m_MyBroList.Add( item );
	}
	
	private void set_MyBroListPosition()
	{	
		for( int i = 0; i < m_MyBroList.Count; i++ )
		{
			// Row i sits at 125 - 152 * i, so row 1 is at y=-27.
			m_MyBroList[ i ].transform.localPosition = new Vector3( 0, START_Y - ( TERM * i ), 0f );
		}

		m_Scroll.ContentLength = m_MyBroList.Count * TERM + 10f;
	}

	/// <summary>
	/// Drops the row and its data, then lays out the rest again to close the gap. The row object is
	/// not destroyed here.
	/// </summary>
	private void delete_MyBroListItem( MyBroListItem _item )
	{
		m_MyBroDataList.Remove( _item.broData );
		m_MyBroList.Remove( _item );

		set_MyBroListPosition();
	}
	#endregion

	public override void Release()
	{
		base.Release();

		for( int i = 0; i < m_MyBroList.Count; i++ )
		{
			m_MyBroList[ i ].Release();

			Destroy( m_MyBroList[ i ].gameObject );
		}

		m_MyBroList.Clear();
	}
}
