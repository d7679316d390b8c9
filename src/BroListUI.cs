/*
 * Shows recommended bros, searches one bro by nickname, and limits list reloads to one every 5
 * seconds. The last load time is kept in PlayerPrefs under sRefKey, so the cooldown carries over
 * when the panel is reopened. Initialize reuses BroManager's cached list or asks the server for
 * one. While bUpdateFlag is set, Update redraws the remaining time every half second until
 * check_BroRefTime passes, and then it shows the refresh label again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroListUI : BroUIBase
{
	public tk2dUITextInput 	m_SearchText;
	public tk2dUIItem		m_SearchBtn;

	public tk2dUIItem		m_RefreshBtn;
	public GameObject		m_RefreshText;
	public tk2dTextMesh		m_RefreshTimeCnt;
	
	/// <summary>
	/// Rows sit at START_Y - TERM * index, so index 0 is at y=130 and index 2 is at y=-130.
	/// </summary>
	private List<BroInviteListItem> m_BroList = new List<BroInviteListItem>();
	private float START_Y = 130f;
	private float TERM		= 130f;

	private System.DateTime		m_LastLoadTime;
	private string				sRefKey = "BroRefTime";
	
	public tk2dUIScrollableArea ScrollObj;
	public Transform			m_ListTr;

	private float fRunTime;	
	private bool bUpdateFlag;

	private System.Text.StringBuilder	stringBuilder	= new System.Text.StringBuilder();

	void Update()
	{
		if( bUpdateFlag )
		{
			fRunTime += Time.deltaTime;
			
			// This throttles the countdown text to two updates per second instead of one every
			// frame.
			if( fRunTime >= 0.5f )
			{
				fRunTime = 0;

				if( check_BroRefTime() )
				{
					bUpdateFlag = false;
					m_RefreshText.SetActive( true );
					m_RefreshTimeCnt.gameObject.SetActive( false );
				}
				else
				{
					// Example: with the last load at 12:00:00 and now at 12:00:02, leftTime is 3
					// s, shown as 0 minutes and 3 seconds.
					System.TimeSpan leftTime = m_LastLoadTime.AddSeconds( 5f ) - TimeManager.instance.Now ;

					stringBuilder.Length = 0;
					stringBuilder.AppendFormat( TextData.StatInfoText[ 29 ],  leftTime.Minutes, leftTime.Seconds );

					m_RefreshTimeCnt.text = stringBuilder.ToString();
				}
			}
		}
	}
	/// <summary>
	/// The button handlers and the placeholder text are wired once, guarded by m_bInit. The list is
	/// rebuilt on every call.
	/// </summary>
	public override void Initialize()
	{
		if( m_bInit == false )
		{
			m_bInit = true;
			m_SearchBtn.OnClick += BroSearch;
			m_RefreshBtn.OnClick += ResetList;
			m_SearchText.emptyDisplayLabel.text = TextData.BroUIText[3];
		}

		if( BroManager.instance.recBroDataList.Count == 0 )
		{
			bUpdateFlag = false;
			load_RecommendBroList();
		}
		else
		{

			if( PlayerPrefs.HasKey( sRefKey ) )
			{
				m_LastLoadTime = TimeManager.instance.ParseExact( PlayerPrefs.GetString( sRefKey ) ); 
			}
			else
			{
				// MinValue makes check_BroRefTime true at once, so a refresh is allowed right
				// away.
				m_LastLoadTime = System.DateTime.MinValue; 
			}

			// When the cooldown has already passed, the first countdown tick turns the refresh
			// label straight back on.
			CountUpdateOn();
			set_RecBroList( BroManager.instance.recBroDataList );
		}
	}
	
	private void load_RecommendBroList()
	{
		NetManager.instance.SendBroListRecommend( RecommendBroListReceive );
	}
	
	/// <summary>
	/// Stores the parsed rows in BroManager so the next Initialize can reuse them without a
	/// request. save_BroRefTime then starts the 5-second cooldown.
	/// </summary>
	private void RecommendBroListReceive( Dictionary<string, object> data )
	{
		m_SearchText.emptyDisplayLabel.text = TextData.BroUIText[3];
		
		Dictionary<string, object>	dic = JsonDecode.toDic( JsonKey.ApprntLst, data );		
		List<object> _reclist = (List<object>)dic[ JsonKey.Data ];
		List<BroData>	recBroDataList	= new List<BroData>() ;
		
		for( int i = 0; i < _reclist.Count; i++ )
		{
			recBroDataList.Add( new BroData( (List<object>) _reclist[ i ], BroDataType.RecommendBro ) );
		}
		
		BroManager.instance.set_RecommendBroList( recBroDataList );		
		set_RecBroList( recBroDataList );

		save_BroRefTime();
	}

	
	private void set_RecBroList( List<BroData> recBroList )
	{
		for( int i = 0; i < recBroList.Count; i++ )
		{
			make_BroInviteListItem( recBroList[ i ], i );
		}

		// Content length is TERM per row, and the list is scrolled back to the top.
		ScrollObj.ContentLength = TERM * recBroList.Count ;
		Vector3 vec = m_ListTr.localPosition;
		vec.y = 0f;
		m_ListTr.localPosition = vec;
	}

	private void make_BroInviteListItem( BroData _data, int _idx )
	{
		GameObject obj = Instantiate( Resources.Load( "UI_RH/ListItem/BroInviteListItem")) as GameObject;
		BroInviteListItem item = obj.GetComponent<BroInviteListItem>();
		item.transform.parent = m_ListTr;
		item.transform.localPosition = new Vector3( 0, START_Y - ( TERM * _idx ), 0f );

		item.Initialize( _data );
		m_BroList.Add( item );
	}
	
	/// <summary>
	/// Rejects an empty query or the player's own nickname with an alert. Otherwise it clears the
	/// current rows before sending, so the result replaces the list.
	/// </summary>
	private void BroSearch()
	{
		if( string.IsNullOrEmpty( m_SearchText.Text ) )
		{
			PopUpManager.instance.addAlertPopDialog( TextData.BroUIText[ 7 ] );
			return;
		}
		else if( m_SearchText.Text.Equals( UserMain.instance.playerNickName ) )
		{
			PopUpManager.instance.addAlertPopDialog( TextData.BroUIText[ 8 ] );
			return;
		}

		Release();
		NetManager.instance.SendBroSearch( m_SearchText.Text, BroSearchReceive, null );
	}
	
	private void BroSearchReceive( Dictionary<string, object> data )
	{
		Dictionary<string, object>	dic = JsonDecode.toDic( JsonKey.UserInfo, data );
		// Only the first user entry of the reply is shown, as row 0.
		List<object> _user = (List<object>)( (List<object>)dic[ JsonKey.Data ] )[ 0 ];

		make_BroInviteListItem( new BroData( (List<object>) _user, BroDataType.RecommendBro ), 0 );
	}

	private void ResetList()
	{
		// A reload is allowed only after the cooldown. Otherwise a timed popup is shown and
		// nothing is sent.
		if( check_BroRefTime() )
		{	
			Release();

			load_RecommendBroList();
			CountUpdateOn();
		}
		else
		{
			PopUpManager.instance.addTimePopDialog( TextData.BroUIText[ 22 ] );
		}
	}

	public override void Refresh()
	{
		
	}

	public override void Release()
	{
		base.Release();

		// Each row releases its icon asset before its object is destroyed.
		for( int i = 0; i < m_BroList.Count; i++ )
		{
			m_BroList[ i ].Release();

			Destroy( m_BroList[ i ].gameObject );
		}

		m_BroList.Clear();
	}

	private bool check_BroRefTime()
	{
		// True once 5 seconds have passed since m_LastLoadTime.
		return m_LastLoadTime.AddSeconds( 5f ) <= TimeManager.instance.Now;
	}

	private void save_BroRefTime()
	{

		PlayerPrefs.SetString( sRefKey, TimeManager.instance.Now.ToString( TimeManager.instance.m_sTimeParser ) );
		m_LastLoadTime = TimeManager.instance.Now;
		CountUpdateOn();
	}

	private void CountUpdateOn()
	{
		// Starting at 0.5 makes the very next Update tick draw the countdown, without waiting half
		// a second.
		fRunTime = 0.5f;
		bUpdateFlag = true;

		m_RefreshText.SetActive( false );
		m_RefreshTimeCnt.gameObject.SetActive( true );
	}
}
